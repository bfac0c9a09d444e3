using System.Linq;

/// <summary>
/// Keeps downloaded bundles within the cache size set in Settings (CachePref, MB): the most
/// recently played are kept and older ones deleted once their total passes it. The latest is
/// always kept.
/// </summary>
public static class DeleteUnuseAsset
{
    public static void Delete()
    {
        float total = 0;
        bool latest = true;
        foreach (DanceTree.Song song in SongList.danceTree.Albums.SelectMany(album => album.Songs)
            .Where(song => song.AssetSizePreference.value > 0)
            .OrderByDescending(song => song.LastPlayTime))
        {
            total += song.AssetSizePreference.value;
            if (total > CachePref.cache && !latest)
                song.DeleteAsset();
            latest = false;
        }
    }
}
