using System;

namespace SQLDataDictionary.Core.Util
{
    /// <summary>
    /// Carries one progress message from a builder or writer to whoever shows it.
    /// </summary>
    public class StatusUpdateEventArgs : EventArgs
    {
        public StatusUpdateEventArgs(string status)
        {
            Status = status;
        }

        public string Status { get; private set; }
    }
}
