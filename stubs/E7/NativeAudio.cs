// Stand-in for the E7 Native Audio plug-in (device audio, not available here): initializes; loading, preparing and playing make no sound.
namespace E7.Native
{
    public static class NativeAudio
    {
        public class InitializationOptions
        {
            public int androidAudioTrackCount = 3;
        }

        public static bool Initialized { get; private set; }
        public static void Initialize(InitializationOptions options) { Initialized = true; }
        public static NativeAudioPointer Load(string audioPath) => new NativeAudioPointer();
    }

    public class NativeAudioPointer
    {
        public void Prepare() { }
        public NativeAudioController Play() => new NativeAudioController();
        public void Unload() { }
    }

    public class NativeAudioController { }
}
