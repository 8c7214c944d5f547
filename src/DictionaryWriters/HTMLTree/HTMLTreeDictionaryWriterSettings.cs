/*
 * Settings for the folder-based HTML writer, adding the output folder path.
 */
namespace SQLDataDictionary.DictionaryWriters.HTMLTree
{
    public class HTMLTreeDictionaryWriterSettings : DictionaryWriterSettings
    {
        public string Folder { get; set; }
    }
}
