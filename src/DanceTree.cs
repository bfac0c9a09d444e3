/*
 * Describes a catalog of albums and songs and loads the playable track for a song. Per-player
 * state such as lock status, last play, rank, score, hit counts and downloaded size is not held in
 * plain fields. It lives in preference objects that are created on first access and keyed by a
 * short prefix plus the asset ID. Song.LoadTrack picks the track for the current ModePref mode:
 * built-in songs come from Resources through a coroutine, and other songs load a stored asset
 * bundle or download it first. Progress goes to onLoading and the outcome goes to onDone, after
 * which GetTrack returns the cached prefab.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class DanceTree
{
    /// <summary>
    /// Prepended to a song's AssetID to form both the bundle name given to FuncLevelBundle and the
    /// file name that DeleteAsset removes; for example "song." + "chillsax" gives "song.chillsax",
    /// so changing it makes bundles stored under the old name unfindable.
    /// </summary>
    public static string AssetBundlePrefix = "song.";
     

    public string[] CloudFile;

    /// <summary>
    /// Order matters: SongList.Init sets each album's Index from its position here and unlocks
    /// albums by position.
    /// </summary>
    public Album[] Albums;

    public class Album
    {
        public enum AlbumStatus
        {
            Locked, Available
        }

        /// <summary>
        /// Position of the album within DanceTree.Albums, assigned by SongList.Init rather than by
        /// the catalog initializer.
        /// </summary>
        public int Index;
        public string AlbumAssetID;
        public string Name;
        public Song[] Songs;
        public float PurchasePrice;
        public int CoinPrice;
        public int ScorePrice;

        #region Preferences
        GameIntegerPreference _statusPreference;
        #endregion
        #region Preferences Property
        /// <summary>
        /// Reads and writes go straight through StatusPreference, so there is no separate field to
        /// keep in sync; the stored int is cast to the enum unchecked.
        /// </summary>
        public AlbumStatus status
        {
            get
            {
                return (AlbumStatus)StatusPreference.value;
            }
            set
            {
                StatusPreference.value = (int)value;
            }
        }

        public GameIntegerPreference StatusPreference
        {
            get
            {
                if (_statusPreference == null)
                {
                    // The key is built once and cached, so AlbumAssetID must be set before the
                    // first access; for "Album1" the key is "statusAlbum1", defaulting to Locked.
                    _statusPreference = new GameIntegerPreference("status" + AlbumAssetID, (int)AlbumStatus.Locked);
                }
                return _statusPreference;
            }
        }
        #endregion

        private GameIntegerPreference _lastPlayPreference;
        public GameIntegerPreference LastPlayPreference
        {
            get
            {
                if (_lastPlayPreference == null)
                {
                    // Key is "lastplay" plus the album ID, with default 0 when nothing has been
                    // stored yet.
                    _lastPlayPreference = new GameIntegerPreference("lastplay" + AlbumAssetID, 0);
                }
                return _lastPlayPreference;
            }
        }

        public Sprite GetIcon()
        {
            // Resources path is the album ID plus ".icon", e.g. "Album1.icon"; the lock variant
            // below appends ".icon.lock".
            return Resources.Load<Sprite>(AlbumAssetID + ".icon");
        }

        public Sprite GetLockIcon()
        {
            return Resources.Load<Sprite>(AlbumAssetID + ".icon.lock");
        }

        public Sprite GetBackground()
        {
            // Ignores this album's ID and picks one of five shared backgrounds; Random.Range with
            // int arguments excludes the upper bound, so it yields 0 to 4 and every case is
            // covered.
            switch (UnityEngine.Random.Range(0, 5))
            {
                case 0:
                    return Resources.Load<Sprite>("Album1.background");
                case 1:
                    return Resources.Load<Sprite>("Album2.background");
                case 2:
                    return Resources.Load<Sprite>("Album3.background");
                case 3:
                    return Resources.Load<Sprite>("Album4.background");
                case 4:
                    return Resources.Load<Sprite>("Album5.background");
                default:
                    return Resources.Load<Sprite>("Album5.background");
            }
        }

    }

    
    public class Song
    {
        /// <summary>
        /// None is 0, which is also the stored default, so a song never ranked reads back as None.
        /// </summary>
        public enum SongRank
        {
            None, D, C, B, A, S
        }

        public enum SongStatus
        {
            Locked, Available
        }

        public int Index;
        public string AssetID;
        /// <summary>
        /// Chooses the loading path: true means the track comes from Resources and isAssetAvailable
        /// always reports true; false means an asset bundle on disk or a download.
        /// </summary>
        public bool BuiltinAsset;
        public string SongName;
        public string Author;
        public float BPM;
        public int EasyRate;
        public int HardRate;
        public int CoinPrice;
        public int VideoAdsPrice;
        public float PurchasePrice;
        public int lvRequiredUnlock;

        #region Preferences
        /// <summary>
        /// Each field stays null until its property first runs; the property then builds the
        /// preference with its key and keeps it for later calls.
        /// </summary>
        GameIntegerPreference _videoAdsPreference;
        GameIntegerPreference _statusPreference;
        GameStringPreference _lastPlayTimePreference;

        GameIntegerPreference _easyRankPreference;
        GameIntegerPreference _easyScorePreference;
        GameIntegerPreference _easyPerfectPreference;
        GameIntegerPreference _easyGreatPreference;
        GameIntegerPreference _easyBadPreference;
        GameIntegerPreference _easyComboPreference;

        GameIntegerPreference _hardRankPreference;
        GameIntegerPreference _hardscorePreference;
        GameIntegerPreference _hardperfectPreference;
        GameIntegerPreference _hardgreatPreference;
        GameIntegerPreference _hardbadPreference;
        GameIntegerPreference _hardcomboPreference;

        GameFloatPreference _assetSizePreference;
        #endregion
        #region Preferences Property
        public SongStatus status
        {
            get
            {
                // Default stored value 0 maps to Locked.
                return (SongStatus)StatusPreference.value;
            }
            set
            {
                StatusPreference.value = (int)value;
            }
        }

        /// <summary>
        /// Kept as a string preference because the value is a millisecond count; e.g.
        /// DateTime.Now.Ticks / 10000 is about 6e13, far above the int range. The default "-1"
        /// stands for never played.
        /// </summary>
        public long LastPlayTime
        {
            get
            {
                return FuncStr.parseLong(LastPlayTimePreference.value);
            }
            set
            {
                LastPlayTimePreference.value = value.ToString();
            }
        }

        public GameIntegerPreference VideoAdsPreference
        {
            get
            {
                if (_videoAdsPreference == null)
                {
                    // Key is "songads" plus the asset ID, default 0.
                    _videoAdsPreference = new GameIntegerPreference("songads" + AssetID, 0);
                }
                return _videoAdsPreference;
            }
        }

        public GameIntegerPreference StatusPreference
        {
            get
            {
                if (_statusPreference == null)
                {
                    // Default 0 is SongStatus.Locked; SongList.Init raises it to Available for
                    // unlocked songs.
                    _statusPreference = new GameIntegerPreference("status" + AssetID, 0);
                }
                return _statusPreference;
            }
        }

        GameStringPreference LastPlayTimePreference
        {
            get
            {
                if (_lastPlayTimePreference == null)
                {
                    _lastPlayTimePreference = new GameStringPreference("lastplay" + AssetID, "-1");
                }
                return _lastPlayTimePreference;
            }
        }

        /// <summary>
        /// Getter and setter each create the preference if needed, so writing a rank before ever
        /// reading it still uses the "erank" key.
        /// </summary>
        public SongRank EasyRank
        {
            get
            {
                if (_easyRankPreference == null)
                {
                    _easyRankPreference = new GameIntegerPreference("erank" + AssetID, 0);
                }
                return (SongRank)_easyRankPreference.value;
            }
            set
            {
                if (_easyRankPreference == null)
                {
                    _easyRankPreference = new GameIntegerPreference("erank" + AssetID, 0);
                }
                _easyRankPreference.value = (int)value;
            }
        }

        /// <summary>
        /// The easy-mode result counters share one pattern: key prefix "escore", "eperfect",
        /// "egreat", "ebad" or "ecombo" plus AssetID, default 0, created on first access.
        /// </summary>
        public GameIntegerPreference EasyScorePreference
        {
            get
            {
                if (_easyScorePreference == null)
                {
                    _easyScorePreference = new GameIntegerPreference("escore" + AssetID, 0);
                }
                return _easyScorePreference;
            }
        }

        public GameIntegerPreference EasyPerfectPreference
        {
            get
            {
                if (_easyPerfectPreference == null)
                {
                    _easyPerfectPreference = new GameIntegerPreference("eperfect" + AssetID, 0);
                }
                return _easyPerfectPreference;
            }
        }

        public GameIntegerPreference EasyGreatPreference
        {
            get
            {
                if (_easyGreatPreference == null)
                {
                    _easyGreatPreference = new GameIntegerPreference("egreat" + AssetID, 0);
                }
                return _easyGreatPreference;
            }
        }

        public GameIntegerPreference EasyBadPreference
        {
            get
            {
                if (_easyBadPreference == null)
                {
                    _easyBadPreference = new GameIntegerPreference("ebad" + AssetID, 0);
                }
                return _easyBadPreference;
            }
        }

        public GameIntegerPreference EasyComboPreference
        {
            get
            {
                if (_easyComboPreference == null)
                {
                    _easyComboPreference = new GameIntegerPreference("ecombo" + AssetID, 0);
                }
                return _easyComboPreference;
            }
        }
        

        /// <summary>
        /// Mirrors EasyRank with the "hrank" key; the hard-mode counters below likewise use
        /// "hscore", "hperfect", "hgreat", "hbad" and "hcombo".
        /// </summary>
        public SongRank HardRank
        {
            get
            {
                if (_hardRankPreference == null)
                {
                    _hardRankPreference = new GameIntegerPreference("hrank" + AssetID, 0);
                }
                return (SongRank)_hardRankPreference.value;
            }
            set
            {
                if (_hardRankPreference == null)
                {
                    _hardRankPreference = new GameIntegerPreference("hrank" + AssetID, 0);
                }
                _hardRankPreference.value = (int)value;
            }
        }

        public GameIntegerPreference HardScorePreference
        {
            get
            {
                if (_hardscorePreference == null)
                {
                    _hardscorePreference = new GameIntegerPreference("hscore" + AssetID, 0);
                }
                return _hardscorePreference;
            }
        }

        public GameIntegerPreference HardPerfectPreference
        {
            get
            {
                if (_hardperfectPreference == null)
                {
                    _hardperfectPreference = new GameIntegerPreference("hperfect" + AssetID, 0);
                }
                return _hardperfectPreference;
            }
        }

        public GameIntegerPreference HardGreatPreference
        {
            get
            {
                if (_hardgreatPreference == null)
                {
                    _hardgreatPreference = new GameIntegerPreference("hgreat" + AssetID, 0);
                }
                return _hardgreatPreference;
            }
        }

        public GameIntegerPreference HardBadPreference
        {
            get
            {
                if (_hardbadPreference == null)
                {
                    _hardbadPreference = new GameIntegerPreference("hbad" + AssetID, 0);
                }
                return _hardbadPreference;
            }
        }

        public GameIntegerPreference HardComboPreference
        {
            get
            {
                if (_hardcomboPreference == null)
                {
                    _hardcomboPreference = new GameIntegerPreference("hcombo" + AssetID, 0);
                }
                return _hardcomboPreference;
            }
        }

        public GameFloatPreference AssetSizePreference
        {
            get
            {
                if (_assetSizePreference == null)
                {
                    // The key includes a space, "asset size" plus AssetID; LoadTrack stores the
                    // downloaded byte size here and DeleteAsset resets it to 0.
                    _assetSizePreference = new GameFloatPreference("asset size" + AssetID, 0);
                }

                return _assetSizePreference;
            }
        }


        #endregion

        /// <summary>
        /// Cached track set only by LoadTrack's completion callbacks; it stays null before a load
        /// finishes or after a failed one.
        /// </summary>
        private TrackController Prefab;
        public List<string> CloudFile = new List<string>();

        /// <summary>
        /// The mode is read when loading starts, so switching ModePref.mode later needs another
        /// call. Completion is asynchronous and onDone runs exactly once on each path shown here:
        /// from the coroutine, from the cached-bundle load, or from the download's onDestroy.
        /// </summary>
        public void LoadTrack(Action<float> onLoading, Action<bool, string> onDone)
        {
            if (BuiltinAsset)
            {
                onLoading(0);
                // Song is not a MonoBehaviour, so a throwaway GameObject hosts the coroutine and
                // is destroyed in the completion callback.
                BlankBehaviour blank = new GameObject("Load Async " + AssetID).AddComponent<BlankBehaviour>();
                blank.StartCoroutine(loadResourcesTrackAsync(ModePref.mode == ModePref.Mode.Easy, (progress) =>
                {
                    // Mathf.Lerp clamps its third argument to 0..1, so this passes the request
                    // progress through unchanged within that range.
                    onLoading(Mathf.Lerp(0, 1, progress));
                }, (track) =>
                {
                    Prefab = track;
                    // Full progress once the load has finished.
                    onLoading(1);
                    // Success is judged only by whether a TrackController was found; a missing
                    // resource gives null and a false result with an empty message.
                    onDone(Prefab != null, "");
                    UnityEngine.Object.Destroy(blank.gameObject);
                }));
                return;
            }

            onLoading(0);

            // Built but run only when no bundle is on disk or the stored bundle yields no track;
            // success, size and error are captured fresh on each run.
            Action DownloadAssetBundleAction = () =>
            {
                bool success = false;
                float DownloadedSize = 0;
                string error = "";

                LevelBundleDownloadController download = LevelBundleDownloadController.DownloadSong(this);

                download.onDownloading += operation =>
                {
                    // Download progress fills 0 to 0.8; for example 0.5 becomes 0.4, leaving 0.8
                    // to 1 for LoadAssetBundle.
                    onLoading(Mathf.Lerp(0, 0.8f, operation.progress));
                };

                download.onFinishDownload += finish =>
                {

                };

                download.onSaved += (size, message) =>
                {
                    // A positive saved size is the success signal; the size is kept so it can be
                    // recorded once the bundle actually loads.
                    if (size > 0)
                    {
                        success = true;
                        DownloadedSize = size;
                    }
                    else
                    {
                        error = message;
                    }
                };

                // The time-out is reported once, by onDestroy below.
                download.onTimeOut += () =>
                {
                    UnityEngine.Object.Destroy(download.gameObject);
                    error = "Time out";
                };

                // Final step of a download attempt; it decides between loading the saved bundle
                // and reporting failure with the collected message.
                download.onDestroy += () =>
                {
                    if (success)
                    {
                        // The bundle is loaded from disk after saving, so progress continues from
                        // 0.8 to 1.
                        LoadAssetBundle((process) =>
                        {
                            onLoading(process);
                        }, (track, bundle) =>
                        {
                            Prefab = track;
                            // Size, last-play time and cleanup are recorded only when both the
                            // download and the bundle load succeeded.
                            if (DownloadedSize > 0 && Prefab != null)
                            {
                                AssetSizePreference.value = DownloadedSize;

                                // Milliseconds of local time since the DateTime epoch: Ticks are
                                // 100 ns units and TicksPerMillisecond is 10000.
                                LastPlayTime = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

                                // Runs after this song's size and last-play time are stored, so
                                // those values are already in place when it runs.
                                DeleteUnuseAsset.Delete();
                            }
                            onDone(Prefab != null, "");

                        });
                    }
                    else
                    {
                        if (error == null) { error = "Download Canceled"; }
                        // Reports the message from onSaved or "Time out".
                        onDone(false, error);
                    }
                };
            };

            // A stored bundle is tried first; if it loads but holds no track, the code falls back
            // to downloading a fresh copy.
            if (isAssetAvailable())
            {
                LoadAssetBundle((process) =>
                {
                    onLoading(process);
                }, (track, bundle) =>
                {
                    Prefab = track;
                    if (Prefab != null)
                    {
                        onDone(true, "");
                    }
                    else
                    {
                        DownloadAssetBundleAction();
                    }
                });
            }
            else
            {
                DownloadAssetBundleAction();
            }
        }

        void LoadAssetBundle(Action<float> onLoading, Action<TrackController, AssetBundle> onDone)
        {
            // Track name is the asset ID plus ".e" or ".h" by current mode, and the bundle name is
            // AssetBundlePrefix plus the asset ID; e.g. "amber.h" from "song.amber".
            FuncLevelBundle.loadTrackBundle(AssetID + (ModePref.mode == ModePref.Mode.Easy ? ".e" : ".h"),
                AssetBundlePrefix + AssetID, (process) =>
                {
                    // Bundle progress fills 0.8 to 1; for example 0.5 becomes 0.9.
                    onLoading(Mathf.Lerp(0.8f, 1f, process));
                }, (track, bundle) =>
                {
                    onDone(track, bundle);
                }
            );
        }

        /// <summary>
        /// Returns null until a LoadTrack call has completed successfully.
        /// </summary>
        public TrackController GetTrack()
        {
            return Prefab;
        }

        public AudioClip GetBackgroundMusic()
        {
            // Loads a clip whose Resources path is exactly the asset ID, with no mode suffix.
            return Resources.Load<AudioClip>(AssetID);
        }

        public bool isAssetAvailable()
        {
            if (BuiltinAsset) return true;
            // Only existence of the bundle file is checked here; a bundle that exists but lacks
            // the track is handled by LoadTrack's fallback.
            return FuncLevelBundle.isExist(AssetBundlePrefix + AssetID);
        }

        System.Collections.IEnumerator loadResourcesTrackAsync(bool easy, Action<float> onLoading, Action<TrackController> onDone)
        {
            // Same ".e"/".h" naming as the bundle path, so built-in tracks for "unity" are
            // "unity.e" and "unity.h".
            ResourceRequest request = Resources.LoadAsync<TrackController>(AssetID + (easy ? ".e" : ".h"));

            // Progress is reported once per frame while loading; the final 1 is sent by
            // LoadTrack's completion handler.
            while (!request.isDone)
            {
                onLoading(request.progress);
                yield return null;
            }

            // A missing resource leaves asset null, which LoadTrack reports as failure.
            onDone((TrackController)request.asset);
        }

        public void DeleteAsset()
        {
            // File.Delete does not throw when the file is absent, so this can run for a song never
            // downloaded; the stored size is then reset to 0.
            File.Delete(Application.persistentDataPath + "/" + AssetBundlePrefix + AssetID);
            AssetSizePreference.value = 0;
        }
    }

}
