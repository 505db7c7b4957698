/*
 * A UI control for one whitelist entry, holding a title, url, domain and possible-malware flag;
 * only the url is shown on screen. It implements ISerializable so that only these four fields are
 * written and read. GetObjectData and the deserialization constructor pair them up by matching
 * keys.
 */
namespace BankingBrowser.View.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Runtime.Serialization;

    /// <summary>
    /// Interaktionslogik für WhiteListEntry.xaml
    /// </summary>

    [Serializable()]
    public partial class WhiteListEntry : UserControl, ISerializable {

        public string _url = "";
        public string _title;
        public bool _isPossibleMalware;
        public string _domain;

        public RoutedEventHandler clickEvent;

        public WhiteListEntry(string title, string url, bool isPossibleMalware,string domain) {
            this.InitializeComponent();
            this._url = url;
            this._title = title;
            this._isPossibleMalware = isPossibleMalware;
            this._domain = domain;
            this.url.Content = url;
        }

        public WhiteListEntry() {
            this.InitializeComponent();
            // _url still holds its empty initial value here, so the label starts empty.
            this.url.Content = this._url;
        }

        //Deserialisierungskonstruktor
        public WhiteListEntry(SerializationInfo info, StreamingContext context) {
            // Each key must equal the one written in GetObjectData, or GetValue throws for the
            // missing name.
            this._url = (string)info.GetValue("_url", typeof(string));
            this._title = (string)info.GetValue("_title", typeof(string));
            this._domain = (string)info.GetValue("_domain", typeof(string));
            this._isPossibleMalware = (bool)info.GetValue("_isPossibleMalware", typeof(bool));
        }

        //implementierung von ISerializable nötig wegen eventHandler
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("_url", this._url, typeof(string));
            info.AddValue("_title", this._title, typeof(string));
            info.AddValue("_domain", this._domain, typeof(string));
            // Uses the bool overload of AddValue; the constructor reads the value back as bool.
            info.AddValue("_isPossibleMalware", this._isPossibleMalware);
        }
    }
}
