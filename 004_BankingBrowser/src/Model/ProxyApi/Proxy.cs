namespace BankingBrowser.Model.ProxyApi {
    /// <summary>
    /// A proxy server as BrowserSubProcess receives it with setProxy.
    /// </summary>
    public class Proxy {
        public string dnsName;
        public int serialId;
        public object id;
        public string country;
    }
}
