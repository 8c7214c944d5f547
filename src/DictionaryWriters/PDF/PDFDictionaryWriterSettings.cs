namespace SQLDataDictionary.DictionaryWriters.PDF
{
    /// <summary>
    /// Settings for the PDF writer.
    /// </summary>
    public class PDFDictionaryWriterSettings : DictionaryWriterSettings
    {
        /// <summary>
        /// Output path; relative paths resolve against the working directory.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Starts each object after the first of its kind on a new page.
        /// </summary>
        public bool PutEachObjectOnSeparatePage { get; set; }
    }
}
