/*
 * Runs the PDF, HTML, XML and HTML tree writers on one model of the sample database and checks
 * their files in a temporary folder. The model is built once, as the wizard builds it with every
 * option on, and cached in a static field. Each test gets a new folder: the constructor creates it
 * and Dispose deletes it with its contents. PDF text comes from an external pdftotext process and
 * HTML text from stripping tags; both are whitespace-normalized before being searched for the
 * Headings and Parts strings, and HTML links are followed to check that their targets exist.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using SQLDataDictionary.Builders;
using SQLDataDictionary.Containers;
using SQLDataDictionary.DictionaryWriters;
using SQLDataDictionary.DictionaryWriters.HTML;
using SQLDataDictionary.DictionaryWriters.HTMLTree;
using SQLDataDictionary.DictionaryWriters.PDF;
using SQLDataDictionary.DictionaryWriters.XML;
using Xunit;

namespace SQLDataDictionary.Tests
{
    /// <summary>
    /// The four dictionary writers, each given the model loaded from the sample database as the
    /// wizard loads it with every option checked.
    /// </summary>
    [Collection("SqlServer")]
    public class DictionaryWriterTests : IDisposable
    {
        readonly SqlServerFixture fixture;
        /// <summary>
        /// A new GUID per instance keeps folders apart, and xUnit builds a new instance for each
        /// test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "writers-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Each object's heading, with what follows it where the same words also name the object
        /// in another one's usages.
        /// </summary>
        static readonly string[] Headings =
        {
            "Table dbo.Customers (3 rows)", "Table dbo.Products (4 rows)", "Table Sales.OrderLines (8 rows)",
            "Table Sales.Orders (5 rows)", "Table Sales.Shipments (2 rows)", "View Sales.OrderSummary One row per order",
            "Procedure dbo.GetCustomerOrders Orders of one customer", "Procedure Sales.AddOrder Parameter",
            "Scalar Function dbo.OrderTotal Total of an order", "Inline Table Valued Function Sales.CustomerOrders Parameter"
        };

        /// <summary>
        /// Parts every output shows: descriptions, keys, defaults, indexes, references, triggers,
        /// usages with their columns, parameters and results.
        /// </summary>
        static readonly string[] Parts =
        {
            "Sample shop database", "People who buy", "Customer key", "Full name", "nvarchar(200)", "getdate()",
            "PK_Customers", "UX_Customers_Email", "IX_Products_Name", "Finds orders by customer", "PK_OrderLines",
            "trOrders_Status", "Keeps status valid", "One row per order", "Name of the customer", "LineCount",
            "Orders of one customer", "Whose orders", "@OrderCount", "@Since", "Total of an order", "decimal(18,2)", "@Status"
        };

        public DictionaryWriterTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Loaded once: the writers only read it.
        /// </summary>
        static Database model;

        /// <summary>
        /// The static cache is shared by every test of the class. Whichever test calls Load first
        /// builds it, and later calls return it without querying the database again.
        /// </summary>
        Database Load()
        {
            if (model != null)
                return model;
            var objectsBuilder = new ObjectsBuilder(new ObjectsBuilderSettings
            {
                ConnectionString = fixture.ConnectionString,
                IncludeTriggers = true,
                IncludeIndexSelectivity = true,
                IncludeReferences = true,
                IncludeUsedBy = true,
                IncludeViews = true,
                IncludeProcedures = true,
                IncludeFunctions = true
            });
            // The assignment both stores the model in the cache and returns it.
            return model = new DatabaseBuilder(new DatabaseBuilderSettings
            {
                IncludeIndexes = true,
                IncludeRowCounts = true,
                IncludeUsedColumns = true,
                IncludeReferencedBy = true
            }, objectsBuilder.GetObjects()).LoadDatabase();
        }

        static string Normalize(string text)
        {
            // Turns non-breaking spaces into ordinary ones and collapses every run of whitespace
            // to one space. A heading split by a non-breaking space and a line break therefore
            // reads "Table dbo.Customers (3 rows)" and matches the Headings entry.
            return Regex.Replace(text.Replace('\u00A0', ' '), @"\s+", " ");
        }

        /// <summary>
        /// The PDF's text, one string a page, read with pdftotext (Debian package poppler-utils).
        /// </summary>
        static string[] PdfPages(string file)
        {
            // The trailing "-" sends the text to standard output, which is redirected so it can be
            // read here.
            var p = Process.Start(new ProcessStartInfo("pdftotext", "-enc UTF-8 \"" + file + "\" -")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            });
            // Standard output is read to the end before WaitForExit, so a large output cannot
            // stall the process on a full pipe.
            var text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            // pdftotext separates pages with a form feed, so splitting on it gives one string per
            // page.
            return text.Split('\f').Select(Normalize).ToArray();
        }

        string WritePdf(Database db, bool date = false, bool separatePages = false)
        {
            // Each writer helper uses a fixed file name, so a later call in the same test
            // overwrites the earlier output.
            var file = Path.Combine(folder, "dictionary.pdf");
            new PDFDictionaryWriter(db, new PDFDictionaryWriterSettings { FileName = file, IncludeGeneratedDate = date, PutEachObjectOnSeparatePage = separatePages }).WriteDictionary();
            return file;
        }

        string WriteHtml(Database db, bool date = false)
        {
            var file = Path.Combine(folder, "dictionary.html");
            new HTMLDictionaryWriter(db, new HTMLDictionaryWriterSettings { FileName = file, IncludeGeneratedDate = date }).WriteDictionary();
            return file;
        }

        string WriteXml(Database db, bool date = false)
        {
            var file = Path.Combine(folder, "dictionary.xml");
            new XMLDictionaryWriter(db, new XMLDictionaryWriterSettings { FileName = file, IncludeGeneratedDate = date }).WriteDictionary();
            return file;
        }

        string WriteTree(Database db, bool date = false)
        {
            var tree = Path.Combine(folder, "tree");
            // The tree writer takes a folder rather than a file, and fills it with several pages.
            new HTMLTreeDictionaryWriter(db, new HTMLTreeDictionaryWriterSettings { Folder = tree, IncludeGeneratedDate = date }).WriteDictionary();
            return tree;
        }

        /// <summary>
        /// Every link of an HTML file leads to a file that exists and, with a fragment, to an
        /// element of that id there.
        /// </summary>
        static void AssertLinksResolve(string file)
        {
            foreach (Match link in Regex.Matches(File.ReadAllText(file), "href=\"([^\"]*)\""))
            {
                // A link such as "#Sales.Orders" has an empty path part and points into the same
                // file, while "page.html#id" points into a sibling file. Only the text after the
                // first '#' is checked as an id.
                var parts = link.Groups[1].Value.Split('#');
                var target = parts[0] == "" ? file : Path.Combine(Path.GetDirectoryName(file), parts[0]);
                Assert.True(File.Exists(target), file + ": " + link.Value);
                if (parts.Length > 1)
                    Assert.Contains("id=\"" + parts[1] + "\"", File.ReadAllText(target));
            }
        }

        [Fact]
        public void PdfJob_WritesCoverContentsAndEveryObjectWithItsParts()
        {
            var statuses = new List<string>();
            // Separate pages is on here. The status handler is attached before WriteDictionary so
            // the saving message is caught.
            var writer = new PDFDictionaryWriter(Load(), new PDFDictionaryWriterSettings { FileName = Path.Combine(folder, "d.pdf"), PutEachObjectOnSeparatePage = true });
            writer.StatusUpdate += (s, e) => statuses.Add(e.Status);
            writer.WriteDictionary();

            var pages = PdfPages(Path.Combine(folder, "d.pdf"));
            // Page 0 is the cover and page 1 the contents. Object headings are therefore searched
            // from page 2 on, while Parts may also appear on the cover.
            Assert.Contains("demo version", pages[0]);
            Assert.Contains("Sample Sample shop database", pages[0]);
            Assert.Contains("dbo.Customers (3 rows)", pages[1]);
            Assert.Contains("Sales.CustomerOrders", pages[1]);
            var body = string.Join(" ", pages.Skip(2));
            Assert.All(Headings, h => Assert.Contains(h, body));
            Assert.All(Parts, p => Assert.Contains(p, string.Join(" ", pages)));
            // These strings check the key markers, included columns, and the layout of references,
            // triggers and usages in the normalized PDF text.
            Assert.Contains("PK, FK OrderID", body);
            Assert.Contains("UK Email", body);
            Assert.Contains("Price (Included)", body);
            Assert.Contains("References: dbo.Products (ProductID) Sales.Orders (OrderID)", body);
            Assert.Contains("Sales.Shipments (LineNumber, OrderID)", body);
            Assert.Contains("Referenced by: Sales.OrderLines (OrderID)", body);
            Assert.Contains("trOrders_Status (After Insert, Update)", body);
            Assert.Contains("Used by: Function dbo.OrderTotal Price ProductID", body);
            Assert.Contains("Procedure dbo.GetCustomerOrders CustomerID OrderDate OrderID Status", body);
            Assert.Contains("Uses: Table dbo.Customers CustomerID Name", body);
            Assert.Contains("Saving PDF to", string.Join("\n", statuses));
        }

        [Fact]
        public void HtmlJob_WritesEveryObjectWithItsPartsAndLinksThatResolve()
        {
            var file = WriteHtml(Load());

            var html = File.ReadAllText(file);
            // Tags are replaced by spaces rather than removed, so text from adjacent elements
            // stays separated before normalizing.
            var text = Normalize(Regex.Replace(html, "<[^>]+>", " "));
            Assert.Contains("demo version", text);
            Assert.All(Headings, h => Assert.Contains(h, text));
            Assert.All(Parts, p => Assert.Contains(p, text));
            Assert.Contains("Uses Table dbo.Customers CustomerID Name", text);
            Assert.Contains("Referenced by Sales.Shipments (LineNumber, OrderID)", text);
            // This check runs on the raw HTML: the object must be linked by its schema-qualified
            // fragment, which AssertLinksResolve then has to find as an id.
            Assert.Contains("<a href=\"#Sales.Orders\">", html);
            AssertLinksResolve(file);
        }

        [Fact]
        public void XmlJob_WritesTheModel()
        {
            var db = Load();
            var file = WriteXml(db);

            Database read;
            using (var reader = File.OpenText(file))
                read = (Database)new XmlSerializer(typeof(Database)).Deserialize(reader);
            // Comparing the serialized strings of the written model and the one read back checks
            // the whole round trip in one assertion; the lines after it spot-check nested parts.
            Assert.Equal(SerializedStringBuilder.AsSerializedString(db), SerializedStringBuilder.AsSerializedString(read));
            var orders = read.Tables.Single(t => t.Name == "Orders");
            Assert.Equal("Keeps status valid", orders.Triggers.Single().Description);
            Assert.Equal("Customers", orders.References.Single().ReferencedTable);
        }

        [Fact]
        public void HtmlTreeJob_WritesAPageForEveryObjectWithLinksThatResolve()
        {
            var db = Load();
            var tree = WriteTree(db);

            var index = File.ReadAllText(Path.Combine(tree, "index.html"));
            Assert.Contains("<title>Sample</title>", index);
            Assert.Contains("src=\"tree.html\"", index);
            var treePage = File.ReadAllText(Path.Combine(tree, "tree.html"));
            // Builds one list of every object with its kind, so the same checks cover tables,
            // views, procedures and functions.
            foreach (var o in db.Tables.Select(t => new { t.SchemaID, t.ObjectID, t.Schema, t.Name, Kind = "Table" })
                .Concat(db.Views.Select(t => new { t.SchemaID, t.ObjectID, t.Schema, t.Name, Kind = "View" }))
                .Concat(db.Procedures.Select(t => new { t.SchemaID, t.ObjectID, t.Schema, t.Name, Kind = "Procedure" }))
                .Concat(db.Functions.Select(t => new { t.SchemaID, t.ObjectID, t.Schema, t.Name, Kind = "Function" })))
            {
                // A page name joins schema id and object id with a dot. The tree must link to each
                // page with the schema-qualified name and target the content frame.
                var page = o.SchemaID + "." + o.ObjectID + ".html";
                Assert.Contains("<a href=\"" + page + "\" target=\"content\">" + o.Schema + "." + o.Name + "</a>", treePage);
                Assert.Contains(o.Kind + " " + o.Schema + "." + o.Name, File.ReadAllText(Path.Combine(tree, page)));
            }
            var pages = Directory.GetFiles(tree, "*.html");
            // Thirteen is the ten object pages plus three others, index.html and tree.html among
            // them.
            Assert.Equal(13, pages.Length);
            var text = Normalize(string.Join(" ", pages.Select(f => Regex.Replace(File.ReadAllText(f), "<[^>]+>", " "))));
            Assert.All(Parts, p => Assert.Contains(p, text));
            foreach (var f in pages)
                AssertLinksResolve(f);
        }

        [Fact]
        public void GeneratedDate_IsShownOnlyWhenAsked()
        {
            var db = Load();
            // Both passes write to the same file names, so the second pass's assertions see only
            // files written with the date turned on.
            foreach (var date in new[] { false, true })
            {
                var pdf = string.Join(" ", PdfPages(WritePdf(db, date)));
                var html = File.ReadAllText(WriteHtml(db, date));
                var xml = File.ReadAllText(WriteXml(db, date));
                var tree = WriteTree(db, date);
                // index.html is left out of the date check.
                var treePages = Directory.GetFiles(tree, "*.html").Where(f => !f.EndsWith("index.html"))
                    .Select(f => File.ReadAllText(f).Contains("Last updated on")).ToList();

                // The PDF text is searched with the opening parenthesis, matching the date as the
                // PDF prints it.
                Assert.Equal(date, pdf.Contains("(Last updated on "));
                Assert.Equal(date, html.Contains("Last updated on"));
                Assert.Equal(date, xml.Contains("<Generated>"));
                Assert.All(treePages, shown => Assert.Equal(date, shown));
            }
        }

        [Fact]
        public void PutEachObjectOnSeparatePage_StartsEveryObjectOnItsOwnPage()
        {
            var db = Load();
            foreach (var separate in new[] { false, true })
            {
                var pages = PdfPages(WritePdf(db, separatePages: separate));
                // Counts how many headings appear on each page.
                var headingsPerPage = pages.Select(p => Headings.Count(h => p.Contains(h))).ToList();

                // The total must equal the number of headings, so each heading appears exactly
                // once. With separate pages no page may hold two headings; without them, at least
                // one page must.
                Assert.Equal(Headings.Length, headingsPerPage.Sum());
                Assert.Equal(separate, headingsPerPage.All(n => n <= 1));
            }
        }

        [Fact]
        public void Writers_ReplaceAnExistingFileRatherThanAppend()
        {
            var db = Load();
            // This long stale content means that any writer that appended, or that overwrote only
            // the start of the file without truncating, would leave x's behind.
            var stale = new string('x', 200000);
            var files = new[] { "dictionary.pdf", "dictionary.html", "dictionary.xml", "tree/tree.html", "tree/database.html" }
                .Select(f => Path.Combine(folder, f)).ToList();
            // The tree folder must exist before the stale files can be written into it.
            Directory.CreateDirectory(Path.Combine(folder, "tree"));
            files.ForEach(f => File.WriteAllText(f, stale));

            WritePdf(db);
            WriteHtml(db);
            WriteXml(db);
            WriteTree(db);

            Assert.All(files, f => Assert.DoesNotContain("xxxxxxxxxx", File.ReadAllText(f)));
            // The PDF must start with its header and still parse, so nothing may be left in front
            // of the new content.
            Assert.StartsWith("%PDF", File.ReadAllText(files[0]));
            Assert.Contains("Table dbo.Customers", string.Join(" ", PdfPages(files[0])));
        }
    }
}
