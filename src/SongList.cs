/*
 * Builds and holds the single DanceTree catalog, created lazily the first time danceTree is read.
 * Init defines three albums with their songs and sets each Index from array position. On the very
 * first run it unlocks the three albums and two starter songs. On every run it unlocks songs
 * listed for each player level reached so far. GetAlbum and GetSong search the catalog by asset
 * ID, case-insensitively.
 */
using System;
using System.Linq;
using UnityEngine;

public static class SongList
{
    /// <summary>
    /// Null until Init runs; reassigned by each Init call.
    /// </summary>
    static DanceTree _danceTree;
    public static DanceTree danceTree
    {
        get
        {
            if (_danceTree == null)
            {
                Init();
            }
            return _danceTree;
        }
    }

    /// <summary>
    /// Persisted flag that marks the first-run unlocks as done, so later runs never repeat them.
    /// </summary>
    static GameBooleanPreference InitPref = new GameBooleanPreference("init", false);

    /// <summary>
    /// Public, so calling it again replaces the catalog with fresh objects. Preference-backed state
    /// survives because keys depend only on asset IDs, but each song's cached track is lost.
    /// </summary>
    public static void Init()
    {
        // The code below addresses Albums[0], [1] and [2] and Albums[0].Songs[0] and [1] directly,
        // so the catalog needs at least three albums and two songs in the first.
        _danceTree = new DanceTree()
        {
            CloudFile = new []{
                "http://songs.example/BeatTiles/"
            },
            Albums = new[]{
                new DanceTree.Album()
                {
                    // This ID forms the album's preference keys and icon names such as
                    // "Album1.icon". No CoinPrice or ScorePrice is given, so both stay 0.
                    AlbumAssetID = "Album1",
                    Name = "Amateur",
                    PurchasePrice = 5.99f,
                    Songs = new[]
                    {
                        new DanceTree.Song()
                        {
                            // The first five songs of this album are built in and load from
                            // Resources; the rest are bundles. Songs given a CoinPrice and no
                            // lvRequiredUnlock keep that field at 0.
                            AssetID = "unity",
                            BuiltinAsset = true,
                            SongName = "Unity",
                            Author = "TheFatRat",
                            BPM = 105,
                            EasyRate = 1,
                            HardRate = 5,
                            CoinPrice = 0,
                            lvRequiredUnlock = 1,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "worthatry",
                            BuiltinAsset = true,
                            SongName = "Worth A Try",
                            Author = "Leon Cassio",
                            BPM = 80,
                            EasyRate = 1,
                            HardRate = 5,
                            CoinPrice = 0,
                            lvRequiredUnlock = 1,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "tokyotakedown",
                            BuiltinAsset = true,
                            SongName = "Tokyo Takedown",
                            Author = "Boom Kitty",
                            BPM = 128,
                            EasyRate = 2,
                            HardRate = 7,
                            CoinPrice = 0,
                            lvRequiredUnlock = 2,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "memories",
                            BuiltinAsset = true,
                            SongName = "Memories",
                            Author = "Jens East, Lotta Rasva",
                            BPM = 126,
                            EasyRate = 1,
                            HardRate = 7,
                            CoinPrice = 0,
                            lvRequiredUnlock = 2,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "bassknight",
                            BuiltinAsset = true,
                            SongName = "Bass Knight",
                            Author = "Boom Kitty",
                            BPM = 132,
                            EasyRate = 3,
                            HardRate = 7,
                            CoinPrice = 0,
                            lvRequiredUnlock = 3,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "chillsax",
                            BuiltinAsset = false,
                            SongName = "Chill S.A.X",
                            Author = "Esteban Orlando",
                            BPM = 124,
                            EasyRate = 2,
                            HardRate = 6,
                            CoinPrice = 0,
                            lvRequiredUnlock = 3,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "electricvibes",
                            BuiltinAsset = false,
                            SongName = "Electric Vibes",
                            Author = "HookSound",
                            BPM = 125,
                            EasyRate = 4,
                            HardRate = 8,
                            CoinPrice = 2500,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "memoryofsummer",
                            BuiltinAsset = false,
                            SongName = "Memory Of Summer",
                            Author = "KOMODOi",
                            BPM = 90,
                            EasyRate = 4,
                            HardRate = 7,
                            CoinPrice = 0,
                            lvRequiredUnlock = 4,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "surge",
                            BuiltinAsset = false,
                            SongName = "Surge",
                            Author = "STRYV, Ivory",
                            BPM = 128,
                            EasyRate = 3,
                            HardRate = 7,
                            CoinPrice = 0,
                            lvRequiredUnlock = 5,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "skystrike",
                            BuiltinAsset = false,
                            SongName = "Sky Strike",
                            Author = "Hinkik",
                            BPM = 128,
                            EasyRate = 3,
                            HardRate = 7,
                            CoinPrice = 3000,
                        },
                    }
                },

                new DanceTree.Album()
                {
                    AlbumAssetID = "Album2",
                    Name = "Expert",
                    PurchasePrice = 5.99f,
                    CoinPrice = 50000,
                    ScorePrice = 10000,
                    Songs = new[]
                    {
                        new DanceTree.Song()
                        {
                            // Every song in this album has BuiltinAsset false, so each needs a
                            // "song." plus AssetID bundle on disk or a download before play.
                            AssetID = "moveon",
                            BuiltinAsset = false,
                            SongName = "Move On",
                            Author = "Francios F",
                            BPM = 126,
                            EasyRate = 2,
                            HardRate = 7,
                            CoinPrice = 0,
                            lvRequiredUnlock = 7,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "amber",
                            BuiltinAsset = false,
                            SongName = "Amber",
                            Author = "The Loyalist",
                            BPM = 160,
                            EasyRate = 4,
                            HardRate = 8,
                            CoinPrice = 10000,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "infinitecosmos",
                            BuiltinAsset = false,
                            SongName = "Infinite Cosmos",
                            Author = "Digital Math",
                            BPM = 128,
                            EasyRate = 2,
                            HardRate = 7,
                            CoinPrice = 0,
                            lvRequiredUnlock = 8,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "heycomeon",
                            BuiltinAsset = false,
                            SongName = "Hey Come On",
                            Author = "Kevin Santiago",
                            BPM = 125,
                            EasyRate = 2,
                            HardRate = 7,
                            CoinPrice = 7500,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "hopup",
                            BuiltinAsset = false,
                            SongName = "Hop Up",
                            Author = "Digital Math",
                            BPM = 110,
                            EasyRate = 3,
                            HardRate = 9,
                            CoinPrice = 0,
                            lvRequiredUnlock = 10,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "kombat",
                            BuiltinAsset = false,
                            SongName = "Kombat",
                            Author = "Rush Konsept",
                            BPM = 128,
                            EasyRate = 2,
                            HardRate = 7,
                            CoinPrice = 0,
                            lvRequiredUnlock = 11,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "echo",
                            BuiltinAsset = false,
                            SongName = "Echo",
                            Author = "Broken Elegance",
                            BPM = 140,
                            EasyRate = 3,
                            HardRate = 8,
                            CoinPrice = 0,
                            lvRequiredUnlock = 13,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "funkyouup",
                            BuiltinAsset = false,
                            SongName = "Funk You Up",
                            Author = "Lev Arko",
                            BPM = 128,
                            EasyRate = 3,
                            HardRate = 6,
                            CoinPrice = 0,
                            lvRequiredUnlock = 15,
                        },
                    }
                },

                new DanceTree.Album()
                {
                    AlbumAssetID = "Album3",
                    Name = "Master",
                    PurchasePrice = 5.99f,
                    CoinPrice = 50000,
                    ScorePrice = 10000,
                    Songs = new[]
                    {
                        new DanceTree.Song()
                        {
                            // IDs here are plain strings even when numeric, so "150" yields keys
                            // such as "status150" and bundle "song.150".
                            AssetID = "zaphkiel",
                            BuiltinAsset = false,
                            SongName = "Zaphkiel",
                            Author = "Kolkian",
                            BPM = 128,
                            EasyRate = 3,
                            HardRate = 8,
                            CoinPrice = 0,
                            lvRequiredUnlock = 18,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "150",
                            BuiltinAsset = false,
                            SongName = "150 Supreme",
                            Author = "Levi",
                            BPM = 160,
                            EasyRate = 4,
                            HardRate = 9,
                            CoinPrice = 15000,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "dragonstrike",
                            BuiltinAsset = false,
                            SongName = "Dragon Strike",
                            Author = "Wontolla",
                            BPM = 140,
                            EasyRate = 4,
                            HardRate = 9,
                            CoinPrice = 0,
                            lvRequiredUnlock = 20,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "smash",
                            BuiltinAsset = false,
                            SongName = "Smash",
                            Author = "Astrostep",
                            BPM = 175,
                            EasyRate = 4,
                            HardRate = 10,
                            CoinPrice = 0,
                            lvRequiredUnlock = 22,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "firewall",
                            BuiltinAsset = false,
                            SongName = "Fire Wall",
                            Author = "Boom Kitty",
                            BPM = 175,
                            EasyRate = 5,
                            HardRate = 10,
                            CoinPrice = 0,
                            lvRequiredUnlock = 25,
                        },
                        new DanceTree.Song()
                        {
                            AssetID = "realms",
                            BuiltinAsset = false,
                            SongName = "Realms",
                            Author = "Hinkik & A Himitsu",
                            BPM = 174,
                            EasyRate = 6,
                            HardRate = 10,
                            CoinPrice = 25000,
                        },
                    }
                },
            }
        };

        // Index values come from array positions and overwrite anything set in the initializer;
        // e.g. "infinitecosmos" gets song Index 2 in album Index 1.
        for (int albumIndex = 0; albumIndex < _danceTree.Albums.Length; albumIndex++)
        {
            _danceTree.Albums[albumIndex].Index = albumIndex;
            for (int songIndex = 0; songIndex < _danceTree.Albums[albumIndex].Songs.Length; songIndex++)
            {
                _danceTree.Albums[albumIndex].Songs[songIndex].Index = songIndex;
            }
        }

        // Statuses persist, so a later Init does not lock anything again; the flag is set only
        // after the unlocks are written.
        if (!InitPref.value)
        {
            _danceTree.Albums[0].status = DanceTree.Album.AlbumStatus.Available;
            _danceTree.Albums[1].status = DanceTree.Album.AlbumStatus.Available;
            _danceTree.Albums[2].status = DanceTree.Album.AlbumStatus.Available;
            // These are the first two songs of the first album, "unity" and "worthatry".
            _danceTree.Albums[0].Songs[0].status = DanceTree.Song.SongStatus.Available;
            _danceTree.Albums[0].Songs[1].status = DanceTree.Song.SongStatus.Available;
            InitPref.value = true;
        }

        UserLevelList.Level level = UserLevelList.GetLevel();
        // The bound is inclusive: a player at level Index 2 unlocks the songs of levels 0, 1 and
        // 2. This expects UserLevelList.Levels to hold an entry for every index up to the current
        // one.
        for (int levelIndex = 0; levelIndex <= level.Index; levelIndex++)
        {
            // GetSong reads danceTree, but _danceTree is already assigned here, so this does not
            // re-enter Init.
            foreach (DanceTree.Song song in UserLevelList.Levels[levelIndex].songs.Select(name => GetSong(name)))
            {
                // Names that match no catalog song resolve to null and are skipped.
                if (song != null)
                {
                    // Only ever raises status to Available; a lower level never locks a song
                    // again.
                    song.status = DanceTree.Song.SongStatus.Available;
                }
            }
        }
    }

    public static DanceTree.Album GetAlbum(string assetID)
    {
        foreach (DanceTree.Album album in danceTree.Albums)
        {
            // Ordinal, case-insensitive match; the first match wins, and reading danceTree runs
            // Init on first use.
            if (album.AlbumAssetID.Equals(assetID, StringComparison.OrdinalIgnoreCase))
            {
                return album;
            }
        }
        // Returns null when no album has the ID.
        return null;
    }

    public static DanceTree.Song GetSong(string assetID)
    {
        foreach (DanceTree.Album album in danceTree.Albums)
        {
            foreach (DanceTree.Song song in album.Songs)
            {
                // Albums and songs are scanned in catalog order, so if two songs share an ID the
                // one found first is returned.
                if (song.AssetID.Equals(assetID, StringComparison.OrdinalIgnoreCase))
                {
                    return song;
                }
            }
        }
        // Returns null when no song has the ID, which Init relies on to skip unknown level
        // entries.
        return null;
    }
}
