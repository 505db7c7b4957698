namespace BrowserSubProcess
{
    /// <summary>
    /// The proxy set by BankingBrowser; connectiontries counts the proxy logins.
    /// </summary>
    class Proxy
    {
        public string dnsName;
        public int serialId;
        public object id;
        public string country;
        public int connectiontries = 0;
    }
}
