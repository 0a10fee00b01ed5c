// Stands in for the Google Play OBB downloader plug-in (global GooglePlayDownloader), called by
// AndroidPlatformManager.CheckOBB. Headless there is no expansion file to fetch: external storage
// is there and the main expansion file is present, so the start goes on without polling.
using System.IO;

public static class GooglePlayDownloader
{
    /// <summary>The folder that holds the expansion files (never null: storage is available).</summary>
    public static string GetExpansionFilePath()
    {
        return Path.Combine(Path.GetTempPath(), "obb");
    }

    /// <summary>The main expansion file's path in expansionFilePath (never null: it is present).</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        return Path.Combine(expansionFilePath, "main.obb");
    }

    /// <summary>Nothing to download: the main file is already present.</summary>
    public static void FetchOBB()
    {
    }
}
