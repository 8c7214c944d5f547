namespace SQLDataDictionary.Builders
{
    /// <summary>
    /// Finds the stylesheet a writer uses for one kind of model object.
    /// </summary>
    public static class TransformBuilder
    {
        /// <summary>
        /// The text of the writer's ObjectTransforms stylesheet named after the model's type, e.g.
        /// SQLDataDictionary.DictionaryWriters.HTMLTree.ObjectTransforms.Table.xslt.
        /// </summary>
        public static string GetTransform(object writer, object model)
        {
            return ResourceBuilder.GetResourceString(writer,
                ResourceBuilder.GetResourceNamespace(writer.GetType()) + ".ObjectTransforms." + model.GetType().Name + ".xslt");
        }
    }
}
