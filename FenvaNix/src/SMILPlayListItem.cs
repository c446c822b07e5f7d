/*
 * Holds one playlist entry: its source URL, local path, duration, file number, extension, type and
 * publish date as strings, plus a validity flag. Every accessor is a plain field read or write
 * except the Local setter, which first takes the public mutex mut5, so writes to the local path
 * wait for any other holder of that mutex; the getter does not take it.
 */
using System.Threading;

namespace FenvaNix {
    public class SMILPlayListItem 
    {
        string sUrlItem;
        string localItem;
        string sDurationItem;
        string sFileNumberItem;
        string sExtItem;
        /// <summary>
        /// Starts true, so an item counts as valid media until something sets ValidMedia to false.
        /// </summary>
        bool bValidMedia = true;
        /// <summary>
        /// Public so outside code can hold it across several steps. While another thread holds it,
        /// the Local setter blocks until it is released.
        /// </summary>
        public System.Threading.Mutex mut5 = new Mutex();
        /// <summary>
        /// Public and also the backing field of Pubdate, so writes through either route change the
        /// same value.
        /// </summary>
        public string sPicPubDate;
        public string type;

        public SMILPlayListItem()
        {

        }

        public string Url
        {
            get
            {
                return sUrlItem;
            }
            set
            {
                sUrlItem = value;
            }
        }
        public string Local
        {
            get
            {
                return localItem;
            }
            set
            {
                mut5.WaitOne();
                localItem = value;
                mut5.ReleaseMutex();

            }
        }
        public string Duration
        {
            get
            {
                return sDurationItem;
            }
            set
            {
                sDurationItem = value;
            }
        }
        public string FileNumber
        {
            get
            {
                return sFileNumberItem;
            }
            set
            {
                sFileNumberItem = value;
            }
        }
        public string Ext
        {
            get
            {
                return sExtItem;
            }
            set
            {
                sExtItem = value;
            }
        }

        public bool ValidMedia
        {
            get
            {
                return bValidMedia;
            }
            set
            {
                bValidMedia = value;
            }
        }
        public string Pubdate
        {
            get
            {
                return sPicPubDate;
            }
            set
            {
                sPicPubDate = value;
            }
        }
    }

}
