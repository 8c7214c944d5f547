/*
 * Writes the whole database model as a single HTML file. The model is transformed with the
 * stylesheet TransformBuilder returns for the database, then saved as UTF-8, with progress
 * reported through OnStatusUpdate.
 */
using SQLDataDictionary.Builders;
using System.IO;
using System.Text;
using System.Xml.Xsl;

namespace SQLDataDictionary.DictionaryWriters.HTML
{
    public class HTMLDictionaryWriter : BaseDictionaryWriter
    {
        Containers.Database database;
        HTMLDictionaryWriterSettings settings;

        public HTMLDictionaryWriter(Containers.Database database, HTMLDictionaryWriterSettings settings)
        {
            this.database = database;
            this.settings = settings;
        }

        public override void WriteDictionary()
        {
            string output;

            XsltArgumentList argList = new XsltArgumentList();
            // The Now parameter is passed only when a generated date is wanted, and GetOutput also
            // adds IsDemo to this list.
            if (settings.IncludeGeneratedDate)
            {
                argList.AddParam("Now", "", GetNowAsFormattedString());
            }

            OnStatusUpdate("Converting model to HTML");
            output = new ObjectTransformBuilder().GetOutput(database,
                TransformBuilder.GetTransform(this, database), argList);

            OnStatusUpdate("Saving HTML to " + new FileInfo(settings.FileName).FullName);
            // Append is false, so an existing file is overwritten.
            using (StreamWriter sw = new StreamWriter(settings.FileName, false, Encoding.UTF8))
            {
                sw.Write(output);
            }
            OnStatusUpdate("Done");
        }
    }
}
