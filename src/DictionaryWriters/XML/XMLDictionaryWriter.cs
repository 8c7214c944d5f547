/*
 * Writes the model to one UTF-8 XML file. ObjectTransformBuilder applies the XSLT resource named
 * after the model's type, and passes the formatted local time as the Now parameter when the
 * settings ask for it.
 */
using SQLDataDictionary.Builders;
using System.IO;
using System.Text;
using System.Xml.Xsl;

namespace SQLDataDictionary.DictionaryWriters.XML
{
    /// <summary>
    /// Writes the whole database model to a single XML file, adding the generated date when asked.
    /// </summary>
    public class XMLDictionaryWriter : BaseDictionaryWriter
    {
        Containers.Database database;
        XMLDictionaryWriterSettings settings;

        public XMLDictionaryWriter(Containers.Database database, XMLDictionaryWriterSettings settings)
        {
            this.database = database;
            this.settings = settings;
        }

        public override void WriteDictionary()
        {
            XsltArgumentList argList = new XsltArgumentList();
            if (settings.IncludeGeneratedDate)
            {
                // The empty namespace URI makes this the stylesheet's plain Now parameter.
                argList.AddParam("Now", "", GetNowAsFormattedString());
            }

            OnStatusUpdate("Converting model to XML");
            string output = new ObjectTransformBuilder().GetOutput(database,
                TransformBuilder.GetTransform(this, database), argList);

            OnStatusUpdate("Saving XML to " + new FileInfo(settings.FileName).FullName);
            // append is false, so an existing file is overwritten; a relative name resolves
            // against the working directory, as FullName above shows.
            using (StreamWriter sw = new StreamWriter(settings.FileName, false, Encoding.UTF8))
            {
                sw.Write(output);
            }
            OnStatusUpdate("Done");
        }
    }
}
