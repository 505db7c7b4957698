/*
 * Holds the state of one download. Name, address, save path, list position and id are text; byte
 * counts, percentage and speed are longs that start at -1 for unknown. Completion and cancel flags
 * are kept as bools and also as the strings iscomplete and iscanceled, which the encrypting
 * container fills.
 */
using LanleTor.SecureHandling;

namespace LanleTor.Downloads
{
    public class SecureDownload
    {
        public string name = "";
        public string url = "";
        public string position = "";
        public string savePath = "";

        public string iscomplete;
        public string iscanceled;

        public string id = "-1";

        public long receivedBytes=-1;
        public long totalBytes=-1;
        public long percentComplete=-1;
        public long currentSpeed=-1;

        public bool isCanceled=false;
        public bool isComplete=false;

        public bool _cancel=false;
        public bool cancel
        {
            get
            {
                return _cancel;
            }
            set
            {
                _cancel = value;
            }
        }

        public SecureDownload(string name, string url, string savePath, string id)
        {
            this.id = id;
            this.savePath = savePath;
            this.name = name;
            this.url = url;
        }

        public SecureDownload()
        {

        }


        public override string ToString()
        {

            // Sizes use integer division, so 5,500,000 received bytes shows as Mb:5 and the
            // unknown value -1 shows as 0.
            return name+ "\r\nMb:"+(receivedBytes/1024/1024)+" from:"+(totalBytes/1024/1024) +"\r\nSpeed:"+currentSpeed+"\r\nCompleted:"+percentComplete+"%";
        }
        
    }
}
