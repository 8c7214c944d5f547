using SQLDataDictionary.Core.Util;
using System;

namespace SQLDataDictionary.DictionaryWriters
{
    /// <summary>
    /// Common part of the writers: the status event and the generated date text.
    /// </summary>
    public abstract class BaseDictionaryWriter : IDictionaryWriter
    {
        public event EventHandler<StatusUpdateEventArgs> StatusUpdate;

        public abstract void WriteDictionary();

        protected void OnStatusUpdate(string status)
        {
            StatusUpdate?.Invoke(this, new StatusUpdateEventArgs(status));
        }

        /// <summary>
        /// The local time the dictionary is generated, as shown in its "generated on" note.
        /// </summary>
        protected string GetNowAsFormattedString()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }
    }
}
