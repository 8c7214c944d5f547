namespace SQLDataDictionary.Views
{
    /// <summary>
    /// Creates the views that controllers show.
    /// </summary>
    public static class Factory
    {
        public static INagView NagView
        {
            get { return new NagForm(); }
        }
    }
}
