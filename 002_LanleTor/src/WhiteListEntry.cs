namespace LanleTor
{
    /// <summary>
    /// One whitelisted site, as WhitelistGlobal stores it and the default lists hold it as JSON.
    /// </summary>
    public class WhiteListEntry
    {
        public string domain;
        public string url;
        public string title;
        public byte[] favicon;
        public object image;
        public bool display = true;
        public bool canSearch = true;
    }
}
