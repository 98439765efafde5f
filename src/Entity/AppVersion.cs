namespace ElviMex.MagicCard.Entity
{
    /// <summary>
    /// One build of an app for one platform.
    /// </summary>
    public class AppVersion
    {
        public string Bundleid { get; set; }
        public AppPlatForm Platform { get; set; }
        public string Version { get; set; }
        public int Build { get; set; }
        public string Url { get; set; }
    }
}
