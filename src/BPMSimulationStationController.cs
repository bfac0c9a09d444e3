using UnityEngine;

/// <summary>
/// Scrolls a row of beat tiles past the origin so each tile arrives as its clap plays; BPM and
/// Pitch must be nonzero because both divide below.
/// </summary>
public class BPMSimulationStationController : MonoBehaviour
{
    public float MoveSpeed = 5f;        // 타일이 이동하는 속도 -> 기본 기준은 5f. 높을 수록 빠르고, 모든 타일에 동일하게 적용됨
    public float Pitch;                 // time scale 을 의미함. 노트의 간격이 곧 time이기 때문에 속도에도 동일하게 적용됨
    public float Seek = 0f;             // 노트에서 재생할 음악의 시작시간
    public float BPM;  // BPM(BeatPerMin) = CPM(ClapPerMin), Clap 개수
    /////////////////////////////////////////////////////////////////////////// Setting variables


    public BeatNote Music;              // Music에 필요한 데이터들을 가지고 있는 BeatNote
    public AudioSource MusicAudioSource;// Music을 재생할 audiosource
    public BeatNote Clap;               // 박수에 필요한 데이터를 가지고 있는 BeatNote
    public AudioSource ClapAudioSource; // 박수를 재생할 audiosource

    public BPMSimulationCenterController Center;
    public BPMSimulationTileController Prefab;   // 타일 프리펩 -> 모든 타일은 아래로 놓여짐


    private void Awake()
    {
        // The template stays inactive, so Instantiate copies start inactive and each one is turned
        // on itself.
        Prefab.gameObject.SetActive(false);
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        float length = Music.Clip.length;
        float move_distance_by_1m = BPM / 60f * 180f;
        // This reduces to 60 / |BPM|, the seconds per beat: at 120 BPM, 0.5 s.
        float tile_width = 1 / (Mathf.Abs(move_distance_by_1m) / 360) / 2;
        // For a 10 s clip at 120 BPM this gives 20 tiles.
        int tile_count = Mathf.CeilToInt(length / tile_width);

        for (int i = 0; i < tile_count; i++)
        {
            var t = Instantiate(Prefab, transform, false);
            // Tile i sits as far along as the row travels in i beats at MoveSpeed.
            float dx = i * MoveSpeed * tile_width;
            t.transform.localPosition = new Vector3(dx - Music.Offset * MoveSpeed, 0, 0);
            t.gameObject.SetActive(true);

            // Offset cancels, leaving (i * tile_width - Seek) / Pitch: with tile_width 0.5, Seek 0
            // and Pitch 1, tile 3 claps at 1.5 s.
            float ClapTime = (dx - Music.Offset * MoveSpeed) / (MoveSpeed * Pitch) - Seek / Pitch + Music.Offset / Pitch;

            StartCoroutine(FuncGO.JumpFrame(() =>
            {
                Clap.PlayNote(this, ClapAudioSource, ClapTime);
                StartCoroutine(FuncGO.delayCoroutine(() => { Center.Glow(); }, ClapTime)); // DOTween 없이 구현 가능함
            }, 2));
        }

        BlankBehaviour MoveBehaviour = gameObject.AddComponent<BlankBehaviour>();
        StartCoroutine(FuncGO.JumpFrame(() =>
        {
            // The music rate must match the scroll rate, MoveSpeed * Pitch, or the tiles drift
            // from the beat.
            MusicAudioSource.pitch = Pitch;
            float delay = (-Seek + Music.Offset) / Pitch;
            Debug.Log(delay);
            if (delay >= 0) // 음수가 되면 안됨. 현재 비트가 어떠하든 처음 실행시에는 Seek 만큼 시간 지난 후에 비트를 틀어야 하기 때문에, 음수 일 때 처리도 필요함
            {
                StartCoroutine(FuncGO.delayCoroutine(() =>
                {
                    MusicAudioSource.Stop();
                    MusicAudioSource.clip = Music.Clip;
                    MusicAudioSource.time = 0f;
                    MusicAudioSource.Play();
                }, delay));
            }
            else
            {
                MusicAudioSource.Stop();
                MusicAudioSource.clip = Music.Clip;
                // This skips the music to Seek - Offset: with Seek 5, Offset 1 and Pitch 2, delay
                // is -2 and playback starts at 4 s.
                MusicAudioSource.time = (-delay) * Pitch; // delay가 음수 일 때 지나가는 시간을 음악의 시간에 추가해줌 -> Update()에서 곱한 값 만큼 음수 -> delay 에 pitch 를 곱해줌으로써 음악의 시간을 늘려주기 위함이다. 굳이 함수를 따로 만들지 않아도 된다.
                MusicAudioSource.Play();
            }

            MoveBehaviour.events.onUpdate.AddListener(() =>
            {
                transform.localPosition = new Vector3(transform.localPosition.x - MoveSpeed * Pitch * Time.deltaTime, transform.localPosition.y, transform.localPosition.z);
            });

        }, 2));

        // This runs at once, before movement starts, so each tile begins at i * MoveSpeed *
        // tile_width - MoveSpeed * Seek and reaches x = 0 exactly at its ClapTime.
        transform.localPosition = new Vector3(transform.localPosition.x - MoveSpeed * Seek + MoveSpeed * Music.Offset, transform.localPosition.y, transform.localPosition.z);
    }

    private void Update()
    {
        Center.time.text = MusicAudioSource.time.ToString();
    }

}
