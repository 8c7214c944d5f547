using System;

namespace SQLDataDictionary.Core.Util
{
    /// <summary>
    /// Anything that reports its progress as status messages.
    /// </summary>
    public interface IStatusNotifier
    {
        event EventHandler<StatusUpdateEventArgs> StatusUpdate;
    }
}
