namespace SQLDataDictionary.Views.Base
{
    /// <summary>
    /// Marks a view that a controller talks to.
    /// </summary>
    public interface IView
    {
    }
}
