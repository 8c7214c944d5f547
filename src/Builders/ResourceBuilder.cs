using System;
using System.IO;

namespace SQLDataDictionary.Builders
{
    /// <summary>
    /// Reads text resources embedded in the program, named after the folders they sit in.
    /// </summary>
    public static class ResourceBuilder
    {
        /// <summary>
        /// The text of the named resource of the owner's assembly.
        /// </summary>
        public static string GetResourceString(object owner, string name)
        {
            using (Stream stream = owner.GetType().Assembly.GetManifestResourceStream(name))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The prefix under which the resources beside a type are embedded: its namespace, which
        /// follows its folder, e.g. SQLDataDictionary.DictionaryWriters.HTMLTree.
        /// </summary>
        public static string GetResourceNamespace(Type type)
        {
            return type.Namespace;
        }
    }
}
