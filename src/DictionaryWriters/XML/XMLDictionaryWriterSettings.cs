namespace SQLDataDictionary.DictionaryWriters.XML
{
    /// <summary>
    /// Settings for the XML writer.
    /// </summary>
    public class XMLDictionaryWriterSettings : DictionaryWriterSettings
    {
        /// <summary>
        /// Output path; relative paths resolve against the working directory.
        /// </summary>
        public string FileName { get; set; }
    }
}
