/*
 * Writes the database model as a folder of HTML pages: fixed files copied from embedded resources,
 * a tree page, a database page, and one page per table, view, procedure and function. Each page is
 * an XSLT transform run through ObjectTransformBuilder. All pages share one argument list, so the
 * IsDemo parameter added on the first GetOutput call is found on later calls rather than added
 * again. Files with the same names are overwritten.
 */
using SQLDataDictionary.Builders;
using System.Collections.Generic;
using System.IO;
using System.Xml.Xsl;

namespace SQLDataDictionary.DictionaryWriters.HTMLTree
{
    public class HTMLTreeDictionaryWriter : BaseDictionaryWriter
    {
        Containers.Database database;
        HTMLTreeDictionaryWriterSettings settings;

        public HTMLTreeDictionaryWriter(Containers.Database database, HTMLTreeDictionaryWriterSettings settings)
        {
            this.database = database;
            this.settings = settings;
        }

        //The output folder should not contain any unwanted .html files as they will be replaced if they have the same name as a file in the database model.
        public override void WriteDictionary()
        {
            //Create the folder
            if (!Directory.Exists(settings.Folder))
            {
                // CreateDirectory also creates any missing parent folders, and the message shows
                // the full path resolved against the current directory.
                OnStatusUpdate("Creating output folder " + new DirectoryInfo(settings.Folder).FullName);
                Directory.CreateDirectory(settings.Folder);
            }

            OnStatusUpdate("Creating static HTML files in directory " + new DirectoryInfo(settings.Folder).FullName);
            // The index page's {DatabaseName} placeholder is filled with database.Name.
            WriteStaticContent("index.html", new Dictionary<string, string> { { "DatabaseName", database.Name } });
            WriteStaticContent("reset.css", null);
            WriteStaticContent("style.css", null);

            //Add any required stylesheet arguments
            XsltArgumentList argList = new XsltArgumentList();
            // Now is added only when IncludeGeneratedDate is set.
            if (settings.IncludeGeneratedDate)
            {
                argList.AddParam("Now", "", GetNowAsFormattedString());
            }

            //Output tree and database information
            using (StreamWriter sw = new StreamWriter(settings.Folder + "/tree.html"))
            {
                // The tree page uses an embedded DatabaseTree.xslt from this writer's resource
                // namespace, not TransformBuilder.
                sw.Write(new ObjectTransformBuilder().GetOutput(database,
                    ResourceBuilder.GetResourceString(this, ResourceBuilder.GetResourceNamespace(GetType()) + ".ObjectTransforms.DatabaseTree.xslt"), argList));
            }

            using (StreamWriter sw = new StreamWriter(settings.Folder + "/database.html"))
            {
                sw.Write(new ObjectTransformBuilder().GetOutput(database,
                    TransformBuilder.GetTransform(this, database), argList));
            }

            //Output database objects
            OnStatusUpdate("Creating object HTML files in directory " + new DirectoryInfo(settings.Folder).FullName);

            //Tables
            for (int i = 0; i < database.Tables.Count; i++)
            {
                var table = database.Tables[i];
                // Page names join SchemaID and ObjectID, so schema 1 and object 245 give
                // 1.245.html. Views, procedures and functions use the same pattern, so an equal id
                // pair writes the same file. Each list must be non-null or Count throws.
                using (StreamWriter sw = new StreamWriter(settings.Folder + "/" + table.SchemaID.ToString() + "." + table.ObjectID.ToString() + ".html"))
                {
                    sw.Write(new ObjectTransformBuilder().GetOutput(table,
                        TransformBuilder.GetTransform(this, table), argList));
                }
            }

            //Views
            for (int i = 0; i < database.Views.Count; i++)
            {
                var view = database.Views[i];
                using (StreamWriter sw = new StreamWriter(settings.Folder + "/" + view.SchemaID.ToString() + "." + view.ObjectID.ToString() + ".html"))
                {
                    sw.Write(new ObjectTransformBuilder().GetOutput(view,
                        TransformBuilder.GetTransform(this, view), argList));
                }
            }

            //Procedures
            for (int i = 0; i < database.Procedures.Count; i++)
            {
                var procedure = database.Procedures[i];
                using (StreamWriter sw = new StreamWriter(settings.Folder + "/" + procedure.SchemaID.ToString() + "." + procedure.ObjectID.ToString() + ".html"))
                {
                    sw.Write(new ObjectTransformBuilder().GetOutput(procedure,
                        TransformBuilder.GetTransform(this, procedure), argList));
                }
            }

            //Functions
            for (int i = 0; i < database.Functions.Count; i++)
            {
                var function = database.Functions[i];
                using (StreamWriter sw = new StreamWriter(settings.Folder + "/" + function.SchemaID.ToString() + "." + function.ObjectID.ToString() + ".html"))
                {
                    sw.Write(new ObjectTransformBuilder().GetOutput(function,
                        TransformBuilder.GetTransform(this, function), argList));
                }
            }

            OnStatusUpdate("Done");
        }

        /// <summary>
        /// Copies one embedded static file into the output folder, replacing each {key} token with
        /// its value. The file is created or truncated before the resource is read. A null value,
        /// such as a null database name, removes the token, because string.Replace treats a null
        /// replacement as removal.
        /// </summary>
        private void WriteStaticContent(string resource, Dictionary<string, string> replacements)
        {
            using (StreamWriter sw = new StreamWriter(settings.Folder + "/" + resource))
            {
                // Resource names are the writer's namespace plus StaticContent and the file name,
                // for example ending in StaticContent.reset.css.
                string s = ResourceBuilder.GetResourceString(this, ResourceBuilder.GetResourceNamespace(GetType()) + ".StaticContent." + resource);

                if (replacements != null)
                {
                    foreach (string key in replacements.Keys)
                    {
                        s = s.Replace("{" + key + "}", replacements[key]);
                    }
                }

                sw.Write(s);
            }
        }
    }
}
