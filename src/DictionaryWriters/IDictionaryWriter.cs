using SQLDataDictionary.Core.Util;

namespace SQLDataDictionary.DictionaryWriters
{
    /// <summary>
    /// Writes a loaded database model to its output, reporting progress as it goes.
    /// </summary>
    public interface IDictionaryWriter : IStatusNotifier
    {
        void WriteDictionary();
    }
}
