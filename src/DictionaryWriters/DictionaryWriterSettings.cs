namespace SQLDataDictionary.DictionaryWriters
{
    /// <summary>
    /// Settings every writer takes.
    /// </summary>
    public class DictionaryWriterSettings
    {
        /// <summary>
        /// Adds the date and time of generation to the output.
        /// </summary>
        public bool IncludeGeneratedDate { get; set; }
    }
}
