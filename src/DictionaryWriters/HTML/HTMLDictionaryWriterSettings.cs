/*
 * Settings for the single-file HTML writer, adding the output file path.
 */
namespace SQLDataDictionary.DictionaryWriters.HTML
{
    public class HTMLDictionaryWriterSettings : DictionaryWriterSettings
    {
        public string FileName { get; set; }
    }
}
