/*
 * Renders a database's schema description as a PDF using MigraDocCore for layout and PdfSharpCore
 * for output. WriteDictionary has WriteDatabase build a MigraDoc document of three sections in
 * order: a centered title page, a table of contents, and the body, where tables, views, procedures
 * and functions each go through their own per-object writer. Objects are tied together by bookmark
 * names of the form schema.name: each object writer bookmarks its heading, and TOC entries,
 * reference lists and usage lists aim hyperlinks and page-reference fields at those names. Grid
 * column widths come from measuring cell text against a shared measurement context. The finished
 * document is rendered, its outline collapsed, and saved to the settings file name.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Pdf;
using SQLDataDictionary.Containers;
using SQLDataDictionary.Models.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Table = SQLDataDictionary.Containers.Table;
using Column = SQLDataDictionary.Containers.Column;

namespace SQLDataDictionary.DictionaryWriters.PDF
{
    /// <summary>
    /// Holds one database and one settings object for its lifetime and writes them out when
    /// WriteDictionary is called, reporting progress through the inherited OnStatusUpdate.
    /// </summary>
    public class PDFDictionaryWriter : BaseDictionaryWriter
    {
        /// <summary>
        /// Non-breaking space, placed where a line wrap should not split text that belongs
        /// together: after a TOC entry's name and row count before the tab, and between key labels
        /// such as PK and FK in the column grid.
        /// </summary>
        private const char NBSP = '\u00A0';

        /// <summary>
        /// The database being documented; WriteDatabase receives it as a parameter, while the
        /// reference writers reach it through this field.
        /// </summary>
        private Database database;
        /// <summary>
        /// Supplies the output file name and the flags for the generated-date footer and the
        /// one-object-per-page layout.
        /// </summary>
        private PDFDictionaryWriterSettings settings;

        /// <summary>
        /// Text is measured against this context to fit the grid columns.
        /// </summary>
        private static readonly PdfSharpCore.Drawing.XGraphics measureContext = PdfSharpCore.Drawing.XGraphics.CreateMeasureContext(
            new PdfSharpCore.Drawing.XSize(2000, 2000), PdfSharpCore.Drawing.XGraphicsUnit.Point, PdfSharpCore.Drawing.XPageDirection.Downwards);

        /// <summary>
        /// Runs once per process, before the first instance is created or a static member is used;
        /// the resolver assignment is process-wide, so every PdfSharpCore font lookup in the
        /// program goes through it afterwards.
        /// </summary>
        static PDFDictionaryWriter()
        {
            // Set once, before any font is used: a family not installed here is drawn with one that is.
            PdfSharpCore.Fonts.GlobalFontSettings.FontResolver = new FallbackFontResolver();
        }

        /// <summary>
        /// Only stores the two arguments; nothing is built or rendered until WriteDictionary runs.
        /// </summary>
        public PDFDictionaryWriter(Database database, PDFDictionaryWriterSettings settings)
        {
            this.database = database;
            this.settings = settings;
        }



        /// <summary>
        /// Builds the whole document in memory, renders it to PDF and writes the file. Rendering
        /// has to come before the outline loop, because the PdfDocument outline entries are only
        /// created when RenderDocument lays out the pages and turns each OutlineLevel paragraph
        /// into an entry. Exceptions from building, rendering or saving are not caught here and
        /// reach the caller.
        /// </summary>
        public override void WriteDictionary()
        {
            // Initialize the Document object
            var document = new MigraDocCore.DocumentObjectModel.Document();

            // write database
            WriteDatabase(document, database);

            // Unicode output embeds the fonts, so the PDF shows them even where they are not
            // installed.
            MigraDocCore.Rendering.PdfDocumentRenderer renderer = new MigraDocCore.Rendering.PdfDocumentRenderer(true);
            // The renderer works from the document object model as it stands when RenderDocument
            // runs, so all writing must be finished before that call.
            renderer.Document = document;

            OnStatusUpdate("Finalizing PDF");
            // Pagination happens here; page fields, section-page counts and the TOC page-reference
            // fields aimed at bookmarks get their numbers during this step.
            renderer.RenderDocument();

            // close the outline entry levels
            foreach (PdfOutline outline in renderer.PdfDocument.Outlines)
            {
                // The document's outline collection holds the top-level entries, the category
                // names written at Level1; marking them closed makes a viewer show the per-object
                // Level2 entries collapsed beneath them.
                outline.Opened = false;
            }
            // save the PDF
            OnStatusUpdate("Saving PDF to " + new FileInfo(settings.FileName).FullName);
            // A relative FileName is resolved against the current working directory, the same full
            // path the status message above reports.
            renderer.PdfDocument.Save(settings.FileName);
        }

        /// <summary>
        /// Appends three sections to d in a fixed order. The first holds the title page, the second
        /// the table of contents, whose page numbers are roman and restart at 1, and the third the
        /// object pages, numbered from 1 as "Page n of m". Inside the third section each non-empty
        /// category is written under its own heading and bookmark, objects sorted by schema then
        /// name, so the TOC links written earlier resolve to bookmarks added here.
        /// </summary>
        private void WriteDatabase(Document d, Database database)
        {
            // main page
            d.AddSection();

            // Letter-size page, 8.5 by 11 inches, with one-inch side margins, which leaves 6.5
            // inches of text width on the title page.
            d.LastSection.PageSetup.TopMargin = Unit.FromInch(0.5);
            d.LastSection.PageSetup.RightMargin = Unit.FromInch(1.0);
            d.LastSection.PageSetup.LeftMargin = Unit.FromInch(1.0);
            d.LastSection.PageSetup.PageHeight = Unit.FromInch(11.0);
            d.LastSection.PageSetup.PageWidth = Unit.FromInch(8.5);
            d.LastSection.PageSetup.BottomMargin = Unit.FromInch(0.5);
            // The footer sits a quarter inch above the bottom edge, inside the half-inch bottom
            // margin.
            d.LastSection.PageSetup.FooterDistance = Unit.FromInch(0.25);

            // write splash page
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(14));
            d.LastSection.LastParagraph.Format.Alignment = ParagraphAlignment.Center;

            // The credit line mixes plain text and an underlined web hyperlink inside one
            // paragraph; the two trailing newlines in the last text part leave space before the
            // database name.
            d.LastSection.LastParagraph.AddText("Generated using ");
            d.LastSection.LastParagraph.AddHyperlink("https://www.product-site.example", HyperlinkType.Web).AddFormattedText("SQL Data Dictionary", TextFormat.Underline);
            d.LastSection.LastParagraph.AddText(" demo version.\n\n");


            // write database name
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(16));
            d.LastSection.LastParagraph.Format.Font.Bold = true;
            d.LastSection.LastParagraph.Format.Font.Underline = Underline.Single;
            d.LastSection.LastParagraph.Format.Alignment = ParagraphAlignment.Center;

            // The five leading newlines push the bold, underlined 16 pt name further down the
            // title page, below the credit line.
            d.LastSection.LastParagraph.AddText("\n\n\n\n\n" + database.Name);


            // The description appears only when non-empty, as its own centered italic paragraph
            // one blank line below the name.
            if (!string.IsNullOrEmpty(database.Description))
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(14));
                d.LastSection.LastParagraph.Format.Alignment = ParagraphAlignment.Center;

                d.LastSection.LastParagraph.AddFormattedText("\n" + database.Description, TextFormat.Italic);
            }

            // write generated date if specified in settings
            if (settings.IncludeGeneratedDate)
            {
                // This footer belongs to the title section's primary footer; the TOC and body
                // sections each add their own primary footer, so the date line is tied to the
                // title section.
                var footer = d.LastSection.Footers.Primary.AddParagraph();
                footer.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                footer.Format.Alignment = ParagraphAlignment.Center;
                // The date text comes from the inherited GetNowAsFormattedString, wrapped as
                // "(Last updated on ...)" in italics.
                footer.AddFormattedText(string.Format("(Last updated on {0})", GetNowAsFormattedString()), TextFormat.Italic);
            }


            // for table of contents
            OnStatusUpdate("Writing table of contents to PDF");
            // A separate section gives the TOC its own page setup and footer and lets its page
            // numbering restart independently of the body.
            d.AddSection();
            d.LastSection.AddPageBreak();

            d.LastSection.PageSetup.TopMargin = Unit.FromInch(0.5);
            d.LastSection.PageSetup.RightMargin = Unit.FromInch(1.0);
            d.LastSection.PageSetup.LeftMargin = Unit.FromInch(1.0);
            d.LastSection.PageSetup.PageHeight = Unit.FromInch(11.0);
            d.LastSection.PageSetup.PageWidth = Unit.FromInch(8.5);
            d.LastSection.PageSetup.BottomMargin = Unit.FromInch(0.5);
            d.LastSection.PageSetup.FooterDistance = Unit.FromInch(0.25);

            // Restarts numbering at 1 for this section, so with the ROMAN format on the footer
            // field the first TOC page shows I, the second II.
            d.LastSection.PageSetup.StartingNumber = 1;

            // The TOC footer is bold 8 pt and holds only the page number.
            var tocFooter = d.LastSection.Footers.Primary.AddParagraph();
            tocFooter.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            tocFooter.Format.Font.Bold = true;
            tocFooter.Format.Alignment = ParagraphAlignment.Center;
            tocFooter.AddPageField().Format = "ROMAN";

            // write contents of database
            WriteTablesToTOC(d, database.Tables);
            WriteViewsToTOC(d, database.Views);
            WriteProceduresToTOC(d, database.Procedures);
            WriteFunctionsToTOC(d, database.Functions);


            // main document
            d.AddSection();

            // The body uses half-inch margins on every side, leaving 7.5 inches (540 pt) of width,
            // the bound the grid writers use when they clamp their widest column.
            d.LastSection.PageSetup.TopMargin = Unit.FromInch(0.5);
            d.LastSection.PageSetup.RightMargin = Unit.FromInch(0.5);
            d.LastSection.PageSetup.LeftMargin = Unit.FromInch(0.5);
            d.LastSection.PageSetup.PageHeight = Unit.FromInch(11.0);
            d.LastSection.PageSetup.PageWidth = Unit.FromInch(8.5);
            d.LastSection.PageSetup.BottomMargin = Unit.FromInch(0.5);
            d.LastSection.PageSetup.FooterDistance = Unit.FromInch(0.25);

            // Body pages restart at 1 independently of the roman-numbered TOC pages before them.
            d.LastSection.PageSetup.StartingNumber = 1;

            var bodyFooter = d.LastSection.Footers.Primary.AddParagraph();
            bodyFooter.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            bodyFooter.Format.Font.Bold = true;
            bodyFooter.Format.Alignment = ParagraphAlignment.Center;
            // Produces text such as "Page 3 of 42"; the section-pages field counts only this
            // section's pages, so neither number includes the title or TOC pages.
            bodyFooter.AddText("Page ");
            bodyFooter.AddPageField();
            bodyFooter.AddText(" of ");
            bodyFooter.AddSectionPagesField();

            // write tables
            if (database.Tables.Count > 0)
            {
                OnStatusUpdate("Writing tables to PDF");

                // The Level1 outline entry is written before the heading so both land on the same
                // page; the Level2 entries written by WriteTable nest under it.
                WriteOutlineEntry(d, OutlineLevel.Level1, "Tables");

                var font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                font.Underline = Underline.Single;
                font.Bold = true;

                d.LastSection.AddParagraph();
                // The bookmark name "Tables" is the target of the category link written by
                // WriteTablesToTOC; the two strings have to stay equal for the link to resolve.
                d.LastSection.LastParagraph.AddBookmark("Tables");
                d.LastSection.LastParagraph.AddFormattedText("Tables:\n\n", font);

                // skipSpacing is true only for the first object in the category, so no separator
                // precedes it. Every later object is preceded by a page break when
                // PutEachObjectOnSeparatePage is set, or otherwise by an empty 12 pt paragraph as
                // a gap. For three tables on separate pages that makes two breaks, before the
                // second and the third.
                var skipSpacing = true;
                // Sorted by schema then name, the same keys the TOC uses, so TOC entries and body
                // pages come in the same order; string ordering follows the default comparer of
                // the current culture.
                foreach (var table in database.Tables.OrderBy(t => t.Schema).ThenBy(t => t.Name))
                {
                    if (settings.PutEachObjectOnSeparatePage)
                    {
                        if (!skipSpacing)
                        {
                            d.LastSection.AddPageBreak();
                        }
                    }
                    else
                    {
                        if (!skipSpacing)
                        {
                            // An empty 12 pt paragraph is the whole separator when objects share
                            // pages.
                            d.LastSection.AddParagraph().Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                        }
                    }

                    skipSpacing = false;
                    WriteTable(d, table);
                }
            }

            // write views
            if (database.Views.Count > 0)
            {
                OnStatusUpdate("Writing views to PDF");

                // extra spacing
                if (database.Tables.Count > 0)
                {
                    d.LastSection.AddPageBreak();
                }

                WriteOutlineEntry(d, OutlineLevel.Level1, "Views");

                var font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                font.Underline = Underline.Single;
                font.Bold = true;

                d.LastSection.AddParagraph();
                // Target of the "Views" category link in WriteViewsToTOC.
                d.LastSection.LastParagraph.AddBookmark("Views");
                d.LastSection.LastParagraph.AddFormattedText("Views:\n\n", font);

                // Same separator rule as for tables: nothing before the first view, then a page
                // break or a 12 pt gap before each later one.
                var skipSpacing = true;
                foreach (var view in database.Views.OrderBy(v => v.Schema).ThenBy(v => v.Name))
                {
                    if (settings.PutEachObjectOnSeparatePage)
                    {
                        if (!skipSpacing)
                        {
                            d.LastSection.AddPageBreak();
                        }
                    }
                    else
                    {
                        if (!skipSpacing)
                        {
                            d.LastSection.AddParagraph().Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                        }
                    }

                    skipSpacing = false;
                    WriteView(d, view);
                }
            }

            // write procedures
            if (database.Procedures.Count > 0)
            {
                OnStatusUpdate("Writing procedures to PDF");

                // extra spacing
                if (database.Tables.Count > 0 || database.Views.Count > 0)
                {
                    d.LastSection.AddPageBreak();
                }

                WriteOutlineEntry(d, OutlineLevel.Level1, "Procedures");

                var font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                font.Underline = Underline.Single;
                font.Bold = true;

                d.LastSection.AddParagraph();
                // Target of the "Procedures" category link in WriteProceduresToTOC.
                d.LastSection.LastParagraph.AddBookmark("Procedures");
                d.LastSection.LastParagraph.AddFormattedText("Procedures:\n\n", font);

                // Same first-object rule as the other categories.
                var skipSpacing = true;
                foreach (var proc in database.Procedures.OrderBy(proc => proc.Schema).ThenBy(proc => proc.Name))
                {
                    if (settings.PutEachObjectOnSeparatePage)
                    {
                        if (!skipSpacing)
                        {
                            d.LastSection.AddPageBreak();
                        }
                    }
                    else
                    {
                        if (!skipSpacing)
                        {
                            d.LastSection.AddParagraph().Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                        }
                    }

                    skipSpacing = false;
                    WriteProcedure(d, proc);
                }
            }

            // write functions
            if (database.Functions.Count > 0)
            {
                OnStatusUpdate("Writing functions to PDF");

                // extra spacing
                if (database.Tables.Count > 0 || database.Views.Count > 0 || database.Procedures.Count > 0)
                {
                    d.LastSection.AddPageBreak();
                }

                WriteOutlineEntry(d, OutlineLevel.Level1, "Functions");

                var font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                font.Underline = Underline.Single;
                font.Bold = true;

                d.LastSection.AddParagraph();
                // Target of the "Functions" category link in WriteFunctionsToTOC.
                d.LastSection.LastParagraph.AddBookmark("Functions");
                d.LastSection.LastParagraph.AddFormattedText("Functions:\n\n", font);

                // Same first-object rule as the other categories.
                var skipSpacing = true;
                foreach (var function in database.Functions.OrderBy(function => function.Schema).ThenBy(function => function.Name))
                {
                    if (settings.PutEachObjectOnSeparatePage)
                    {
                        if (!skipSpacing)
                        {
                            d.LastSection.AddPageBreak();
                        }
                    }
                    else
                    {
                        if (!skipSpacing)
                        {
                            d.LastSection.AddParagraph().Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                        }
                    }

                    skipSpacing = false;
                    WriteFunction(d, function);
                }
            }
        }

        /// <summary>
        /// Opens an 8 pt paragraph, starts it with a line break, then lets WriteReferenceBranch
        /// append every outgoing foreign key of parentTable into that same paragraph, one entry per
        /// line with a blank line between entries. WriteTableReferences calls this after writing
        /// the "References:" heading.
        /// </summary>
        private void WriteReferences(Document d, Database database, Table parentTable)
        {
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            d.LastSection.LastParagraph.AddLineBreak();

            // A fresh dictionary for each table; the branch records each table it writes as a
            // schema.name key.
            var displayedTables = new Dictionary<string, string>();
            WriteReferenceBranch(d, database, parentTable, 1, displayedTables);
        }

        /// <summary>
        /// Appends to the current last paragraph one entry per item in parentTable.References,
        /// sorted by referenced schema then table. Each entry is a bold hyperlink to the referenced
        /// table's bookmark, indented by currentLevel tabs, followed by the column pairing in
        /// italics. With currentLevel 1, as WriteReferences passes it, each entry starts with a
        /// single tab.
        /// </summary>
        private void WriteReferenceBranch(Document d, Database database, Table parentTable, int currentLevel, Dictionary<string, string> displayedTables)
        {
            // Indexer assignment adds the key or overwrites it, so a key written twice does not
            // throw.
            displayedTables[$"{parentTable.Schema}.{parentTable.Name}"] = null;

            // write references
            foreach (var reference in parentTable.References.OrderBy(r => r.ReferencedSchema).ThenBy(r => r.ReferencedTable))
            {
                // The link target is the referenced table's schema.name, the same string
                // WriteTable uses for its heading bookmark.
                var hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{reference.ReferencedSchema}.{reference.ReferencedTable}");
                hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                hyperlink.AddFormattedText(new string('\t', currentLevel) + $"{reference.ReferencedSchema}.{reference.ReferencedTable}", TextFormat.Bold);

                // Builds two parallel comma-separated lists, both in the order of the local column
                // names, so the nth name in each list belongs to the same column pair.
                var columns = "";
                var referenced = "";
                foreach (var column in reference.Columns.OrderBy(c => c.Column))
                {
                    if (columns != "")
                    {
                        columns += ", ";
                        referenced += ", ";
                    }

                    columns += column.Column;
                    referenced += column.ReferencedColumn;
                }
                var text = columns;
                // When every local column maps to a same-named column the two lists are equal and
                // only one is shown: OrderId referencing OrderId gives " (OrderId)", while
                // CustomerId referencing Id gives " (CustomerId -> Id)". With no column pairs both
                // lists are empty and the text is " ()".
                if (referenced != columns)
                {
                    text += " -> " + referenced;
                }

                text = " (" + text + ")";

                d.LastSection.LastParagraph.AddFormattedText(text, TextFormat.Italic);

                // Two line breaks leave a blank line after each entry while all entries stay in
                // one paragraph.
                d.LastSection.LastParagraph.AddLineBreak();
                d.LastSection.LastParagraph.AddLineBreak();
            }
        }

        /// <summary>
        /// Same layout as WriteReferences, but for incoming foreign keys: each entry names and
        /// links the table whose reference points at parentTable.
        /// </summary>
        private void WriteReferencedBy(Document d, Database database, Table parentTable)
        {
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            d.LastSection.LastParagraph.AddLineBreak();

            var displayedTables = new Dictionary<string, string>();
            WriteReferencedByBranch(d, database, parentTable, 1, displayedTables);
        }

        /// <summary>
        /// Walks parentTable.ReferencedBy sorted by the referencing schema then table; the link and
        /// bold name are that other table's schema.name, and its column pairs are listed, compared
        /// and formatted exactly as in WriteReferenceBranch.
        /// </summary>
        private void WriteReferencedByBranch(Document d, Database database, Table parentTable, int currentLevel, Dictionary<string, string> displayedTables)
        {
            displayedTables[$"{parentTable.Schema}.{parentTable.Name}"] = null;

            // write references
            foreach (var reference in parentTable.ReferencedBy.OrderBy(r => r.Schema).ThenBy(r => r.Table))
            {
                var hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{reference.Schema}.{reference.Table}");
                hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                hyperlink.AddFormattedText(new string('\t', currentLevel) + $"{reference.Schema}.{reference.Table}", TextFormat.Bold);

                var columns = "";
                var referenced = "";
                foreach (var column in reference.Columns.OrderBy(c => c.Column))
                {
                    if (columns != "")
                    {
                        columns += ", ";
                        referenced += ", ";
                    }

                    columns += column.Column;
                    referenced += column.ReferencedColumn;
                }
                var text = columns;
                if (referenced != columns)
                {
                    text += " -> " + referenced;
                }

                text = " (" + text + ")";

                d.LastSection.LastParagraph.AddFormattedText(text, TextFormat.Italic);

                d.LastSection.LastParagraph.AddLineBreak();
                d.LastSection.LastParagraph.AddLineBreak();
            }
        }

        /// <summary>
        /// Writes the Tables block of the TOC: a header that links to the "Tables" bookmark, then
        /// one entry per table, sorted like the body, with name and row count on the left and a dot
        /// leader running to the right-aligned page number of the table's bookmark. Nothing is
        /// written for an empty list.
        /// </summary>
        private static void WriteTablesToTOC(Document d, List<Table> tables)
        {
            if (tables.Count > 0)
            {
                d.LastSection.AddParagraph();
                // The right tab stop sits at the full text width of the current section, page
                // width minus both margins: 215.9 − 25.4 − 25.4 = 165.1 mm in the TOC section, so
                // page numbers line up at the right margin.
                d.LastSection.LastParagraph.Format.AddTabStop(Unit.FromMillimeter(d.LastSection.PageSetup.PageWidth.Millimeter - d.LastSection.PageSetup.LeftMargin.Millimeter - d.LastSection.PageSetup.RightMargin.Millimeter), TabAlignment.Right, TabLeader.Dots);
                d.LastSection.LastParagraph.Format.LineSpacingRule = LineSpacingRule.OnePtFive;
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                // The leading line break adds space above the category header.
                d.LastSection.LastParagraph.AddLineBreak();

                var titleFont = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                titleFont.Underline = Underline.Single;
                titleFont.Bold = true;

                // Clicking the category header jumps to the heading bookmarked in WriteDatabase.
                var hyperlink = d.LastSection.LastParagraph.AddHyperlink("Tables");
                hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
                hyperlink.AddFormattedText("Tables:\n", titleFont);

                foreach (var table in tables.OrderBy(t => t.Schema).ThenBy(t => t.Name))
                {
                    // Each entry gets its own paragraph with the same tab stop, because tab stops
                    // belong to a paragraph's format and are not shared.
                    d.LastSection.AddParagraph();
                    d.LastSection.LastParagraph.Format.AddTabStop(Unit.FromMillimeter(d.LastSection.PageSetup.PageWidth.Millimeter - d.LastSection.PageSetup.LeftMargin.Millimeter - d.LastSection.PageSetup.RightMargin.Millimeter), TabAlignment.Right, TabLeader.Dots);
                    d.LastSection.LastParagraph.Format.LineSpacingRule = LineSpacingRule.OnePtFive;
                    d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                    hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{table.Schema}.{table.Name}");
                    hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
                    // All of the entry's text is added inside the hyperlink, so the whole line,
                    // including the dots and page number, is clickable.
                    hyperlink.AddFormattedText($"{table.Schema}.{table.Name}" + NBSP, TextFormat.Bold);

                    // The row count is shown only when known; 1 gives "(1 row)", any other value
                    // such as 0 or 1234 gives "(0 rows)" or "(1,234 rows)", using the group
                    // separator of the current culture.
                    if (table.RowCount.HasValue)
                    {
                        if (table.RowCount.Value == 1)
                        {
                            hyperlink.AddFormattedText("(" + table.RowCount.Value.ToString("#,##0") + " row)" + NBSP, TextFormat.Italic);
                        }
                        else
                        {
                            hyperlink.AddFormattedText("(" + table.RowCount.Value.ToString("#,##0") + " rows)" + NBSP, TextFormat.Italic);
                        }
                    }

                    // The tab jumps to the right-aligned stop and fills the gap with dots; the
                    // page-reference field gets its number at render time, from the page where the
                    // bookmark with this schema.name falls.
                    hyperlink.AddTab();
                    hyperlink.AddPageRefField($"{table.Schema}.{table.Name}");

                    d.LastSection.LastParagraph.AddLineBreak();

                    // A description becomes its own italic paragraph, indented by the leading tab
                    // and followed by a blank line.
                    if (!string.IsNullOrEmpty(table.Description))
                    {
                        d.LastSection.AddParagraph();
                        // Only the size is changed; the paragraph's other font settings are left
                        // as they are.
                        d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                        d.LastSection.LastParagraph.AddFormattedText("\t" + table.Description + "\n\n", TextFormat.Italic);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as WriteTablesToTOC but without a row count; entries link to the schema.name
        /// bookmarks set by WriteView, and the header links to the "Views" bookmark.
        /// </summary>
        private static void WriteViewsToTOC(Document d, List<View> views)
        {
            if (views.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.AddTabStop(Unit.FromMillimeter(d.LastSection.PageSetup.PageWidth.Millimeter - d.LastSection.PageSetup.LeftMargin.Millimeter - d.LastSection.PageSetup.RightMargin.Millimeter), TabAlignment.Right, TabLeader.Dots);
                d.LastSection.LastParagraph.Format.LineSpacingRule = LineSpacingRule.OnePtFive;
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                d.LastSection.LastParagraph.AddLineBreak();

                var titleFont = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                titleFont.Underline = Underline.Single;
                titleFont.Bold = true;

                var hyperlink = d.LastSection.LastParagraph.AddHyperlink("Views");
                hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
                hyperlink.AddFormattedText("Views:\n", titleFont);

                foreach (var view in views.OrderBy(v => v.Schema).ThenBy(v => v.Name))
                {
                    d.LastSection.AddParagraph();
                    d.LastSection.LastParagraph.Format.AddTabStop(Unit.FromMillimeter(d.LastSection.PageSetup.PageWidth.Millimeter - d.LastSection.PageSetup.LeftMargin.Millimeter - d.LastSection.PageSetup.RightMargin.Millimeter), TabAlignment.Right, TabLeader.Dots);
                    d.LastSection.LastParagraph.Format.LineSpacingRule = LineSpacingRule.OnePtFive;
                    d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                    hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{view.Schema}.{view.Name}");
                    hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
                    hyperlink.AddFormattedText($"{view.Schema}.{view.Name}" + NBSP, TextFormat.Bold);

                    hyperlink.AddTab();
                    hyperlink.AddPageRefField($"{view.Schema}.{view.Name}");

                    d.LastSection.LastParagraph.AddLineBreak();

                    if (!string.IsNullOrEmpty(view.Description))
                    {
                        d.LastSection.AddParagraph();
                        d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                        d.LastSection.LastParagraph.AddFormattedText("\t" + view.Description + "\n\n", TextFormat.Italic);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as WriteViewsToTOC; entries link to the schema.name bookmarks set by
        /// WriteFunction, and the header to the "Functions" bookmark. WriteDatabase calls it last,
        /// after procedures.
        /// </summary>
        private static void WriteFunctionsToTOC(Document d, List<Function> functions)
        {
            if (functions.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.AddTabStop(Unit.FromMillimeter(d.LastSection.PageSetup.PageWidth.Millimeter - d.LastSection.PageSetup.LeftMargin.Millimeter - d.LastSection.PageSetup.RightMargin.Millimeter), TabAlignment.Right, TabLeader.Dots);
                d.LastSection.LastParagraph.Format.LineSpacingRule = LineSpacingRule.OnePtFive;
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                d.LastSection.LastParagraph.AddLineBreak();

                var titleFont = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                titleFont.Underline = Underline.Single;
                titleFont.Bold = true;

                var hyperlink = d.LastSection.LastParagraph.AddHyperlink("Functions");
                hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
                hyperlink.AddFormattedText("Functions:\n", titleFont);

                foreach (var function in functions.OrderBy(function => function.Schema).ThenBy(function => function.Name))
                {
                    d.LastSection.AddParagraph();
                    d.LastSection.LastParagraph.Format.AddTabStop(Unit.FromMillimeter(d.LastSection.PageSetup.PageWidth.Millimeter - d.LastSection.PageSetup.LeftMargin.Millimeter - d.LastSection.PageSetup.RightMargin.Millimeter), TabAlignment.Right, TabLeader.Dots);
                    d.LastSection.LastParagraph.Format.LineSpacingRule = LineSpacingRule.OnePtFive;
                    d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                    hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{function.Schema}.{function.Name}");
                    hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
                    hyperlink.AddFormattedText($"{function.Schema}.{function.Name}" + NBSP, TextFormat.Bold);

                    hyperlink.AddTab();
                    hyperlink.AddPageRefField($"{function.Schema}.{function.Name}");

                    d.LastSection.LastParagraph.AddLineBreak();

                    if (!string.IsNullOrEmpty(function.Description))
                    {
                        d.LastSection.AddParagraph();
                        d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                        d.LastSection.LastParagraph.AddFormattedText("\t" + function.Description + "\n\n", TextFormat.Italic);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as WriteViewsToTOC; entries link to the schema.name bookmarks set by
        /// WriteProcedure, and the header to the "Procedures" bookmark.
        /// </summary>
        private static void WriteProceduresToTOC(Document d, List<Procedure> procedures)
        {
            if (procedures.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.AddTabStop(Unit.FromMillimeter(d.LastSection.PageSetup.PageWidth.Millimeter - d.LastSection.PageSetup.LeftMargin.Millimeter - d.LastSection.PageSetup.RightMargin.Millimeter), TabAlignment.Right, TabLeader.Dots);
                d.LastSection.LastParagraph.Format.LineSpacingRule = LineSpacingRule.OnePtFive;
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                d.LastSection.LastParagraph.AddLineBreak();

                var titleFont = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(12));
                titleFont.Underline = Underline.Single;
                titleFont.Bold = true;

                var hyperlink = d.LastSection.LastParagraph.AddHyperlink("Procedures");
                hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
                hyperlink.AddFormattedText("Procedures:\n", titleFont);

                foreach (var proc in procedures.OrderBy(proc => proc.Schema).ThenBy(proc => proc.Name))
                {
                    d.LastSection.AddParagraph();
                    d.LastSection.LastParagraph.Format.AddTabStop(Unit.FromMillimeter(d.LastSection.PageSetup.PageWidth.Millimeter - d.LastSection.PageSetup.LeftMargin.Millimeter - d.LastSection.PageSetup.RightMargin.Millimeter), TabAlignment.Right, TabLeader.Dots);
                    d.LastSection.LastParagraph.Format.LineSpacingRule = LineSpacingRule.OnePtFive;
                    d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                    hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{proc.Schema}.{proc.Name}");
                    hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
                    hyperlink.AddFormattedText($"{proc.Schema}.{proc.Name}" + NBSP, TextFormat.Bold);

                    hyperlink.AddTab();
                    hyperlink.AddPageRefField($"{proc.Schema}.{proc.Name}");

                    d.LastSection.LastParagraph.AddLineBreak();

                    if (!string.IsNullOrEmpty(proc.Description))
                    {
                        d.LastSection.AddParagraph();
                        d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                        d.LastSection.LastParagraph.AddFormattedText("\t" + proc.Description + "\n\n", TextFormat.Italic);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one table's block in the body: a Level2 outline entry, a bookmarked heading with
        /// an optional row count, the optional description, then the column grid followed by the
        /// index, reference, referenced-by, trigger and used-by lists. The column grid is written
        /// even for a table with no columns, leaving just its header row; each list writes nothing
        /// when it is empty.
        /// </summary>
        private void WriteTable(Document d, Table table)
        {
            // The outline entry comes before the bookmarked heading so both land on the same page,
            // and the outline title is the table's schema.name.
            WriteOutlineEntry(d, OutlineLevel.Level2, $"{table.Schema}.{table.Name}");

            // write table
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
            // This bookmark is the target of the TOC entry, of reference and referenced-by links
            // and of used-by links; they all build the same schema.name string.
            d.LastSection.LastParagraph.AddBookmark($"{table.Schema}.{table.Name}");
            // The heading reads e.g. "Table dbo.Orders (1,234 rows)"; Table has no case of its own
            // in GetObjectTypeFriendlyName, so its enum name is the label.
            d.LastSection.LastParagraph.AddFormattedText(GetObjectTypeFriendlyName(ObjectType.Table) + " ", TextFormat.Bold | TextFormat.Underline);
            d.LastSection.LastParagraph.AddFormattedText($"{table.Schema}.{table.Name}", TextFormat.Bold | TextFormat.Underline);

            if (table.RowCount.HasValue)
            {
                if (table.RowCount.Value == 1)
                {
                    d.LastSection.LastParagraph.AddFormattedText(" (" + table.RowCount.Value.ToString("#,##0") + " row)", TextFormat.Italic);
                }
                else
                {
                    d.LastSection.LastParagraph.AddFormattedText(" (" + table.RowCount.Value.ToString("#,##0") + " rows)", TextFormat.Italic);
                }
            }

            // An empty 10 pt line separates the heading from what follows.
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
            d.LastSection.LastParagraph.AddText("\n");

            // write table description if populated
            if (!string.IsNullOrEmpty(table.Description))
            {
                // After a description, an 11 pt blank line gives the gap before the column grid.
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                d.LastSection.LastParagraph.AddFormattedText("\t" + table.Description + "\n", TextFormat.Italic);

                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(11));
                d.LastSection.LastParagraph.AddText("\n");
            }

            // write columns
            WriteTableColumns(d, table);

            // write indexes
            WriteTableIndexes(d, table);

            // write references
            WriteTableReferences(d, table);

            // write referenced by
            WriteTableReferencedBy(d, table);

            // write triggers
            WriteTriggers(d, table.Triggers, table.Schema);

            // write used by
            WriteUsedBy(d, table.UsedBy);
        }

        /// <summary>
        /// Lists the triggers of a table or view, sorted by name, each as a bookmarked bold name
        /// with its timing and events in italics and an optional description indented two tabs. The
        /// bookmark combines the owning object's schema with the trigger name, the same schema.name
        /// form WriteUsedBy links trigger entries to.
        /// </summary>
        private static void WriteTriggers(Document d, List<Trigger> triggers, string schema)
        {
            if (triggers.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(9));
                d.LastSection.LastParagraph.AddFormattedText("Triggers:\n\n", TextFormat.Bold);
                foreach (var trigger in triggers.OrderBy(t => t.Name))
                {
                    d.LastSection.AddParagraph();
                    d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                    d.LastSection.LastParagraph.AddBookmark($"{schema}.{trigger.Name}");
                    d.LastSection.LastParagraph.AddFormattedText("\t" + trigger.Name, TextFormat.Bold);

                    // Timing comes first: "Instead Of" when IsInsteadOf is set, "After" otherwise.
                    // Each set event flag follows in the order Insert, Update, Delete, with a
                    // comma before Update or Delete if an earlier event was written, and ")"
                    // closes the list. A trigger with none of the three flags shows only its
                    // timing.
                    var details = "";
                    if (trigger.IsInsteadOf)
                    {
                        details += " (Instead Of";
                    }
                    else
                    {
                        details += " (After";
                    }

                    if (trigger.IsInsert)
                    {
                        details += " Insert";
                    }

                    if (trigger.IsUpdate)
                    {
                        if (trigger.IsInsert)
                        {
                            details += ", ";
                        }

                        details += " Update";
                    }

                    if (trigger.IsDelete)
                    {
                        if (trigger.IsInsert || trigger.IsUpdate)
                        {
                            details += ", ";
                        }

                        details += " Delete";
                    }
                    details += ")";

                    d.LastSection.LastParagraph.AddFormattedText(details + "\n\n", TextFormat.Italic);

                    if (!string.IsNullOrEmpty(trigger.Description))
                    {
                        d.LastSection.AddParagraph();
                        d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                        // The description is indented one level deeper than the trigger name.
                        d.LastSection.LastParagraph.AddFormattedText("\t\t" + trigger.Description + "\n\n", TextFormat.Italic);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the six-column grid of a table's columns: keys, name, data type, identity,
        /// nullable and default. Rows are written first while the widest text of each measured
        /// column is tracked; widths are set only after all rows exist, from those maxima. A column
        /// with a description gets a second, shaded row spanning all six cells. An empty paragraph
        /// after the grid separates it from the next list.
        /// </summary>
        private static void WriteTableColumns(Document d, Table table)
        {
            d.LastSection.AddTable();
            // The 0.8 pt left indent is subtracted twice in the remaining-width calculation below,
            // once for each side.
            d.LastSection.LastTable.Rows.LeftIndent = Unit.FromPoint(0.8);
            d.LastSection.LastTable.Borders.Width = Unit.FromPoint(0.5);
            d.LastSection.LastTable.Borders.Color = new MigraDocCore.DocumentObjectModel.Color(128, 128, 128);
            d.LastSection.LastTable.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));

            // Left and right padding of 3 pt each; the width formula adds 2 × spacing so measured
            // text fits inside that padding.
            var spacing = Unit.FromPoint(3);

            d.LastSection.LastTable.TopPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.BottomPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.LeftPadding = spacing;
            d.LastSection.LastTable.RightPadding = spacing;

            // The keys column is bold and centered for the PK, UK and FK labels; its header cell
            // stays empty.
            var colKeys = d.LastSection.LastTable.AddColumn();
            colKeys.Format.Font.Bold = true;
            colKeys.Format.Alignment = ParagraphAlignment.Center;

            var colColumn = d.LastSection.LastTable.AddColumn();

            var colDataType = d.LastSection.LastTable.AddColumn();

            var colIdentity = d.LastSection.LastTable.AddColumn();
            colIdentity.Format.Alignment = ParagraphAlignment.Center;

            var colNullable = d.LastSection.LastTable.AddColumn();
            colNullable.Format.Alignment = ParagraphAlignment.Center;

            var colDefault = d.LastSection.LastTable.AddColumn();
            colDefault.Format.Alignment = ParagraphAlignment.Center;

            Row row;

            // Header row: bold 8 pt, which is why header labels are measured with their own
            // measurer.
            row = d.LastSection.LastTable.AddRow();
            row.Format.Alignment = ParagraphAlignment.Center;
            row.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            row.Format.Font.Bold = true;
            row.Cells[colColumn.Index].AddParagraph("Column");
            row.Cells[colDataType.Index].AddParagraph("Data Type");
            row.Cells[colIdentity.Index].AddParagraph("Identity");
            row.Cells[colNullable.Index].AddParagraph("Nullable");
            row.Cells[colDefault.Index].AddParagraph("Default");
            row.Shading.Color = Colors.LightGray;

            // bodyMeasure uses the table's regular 8 pt font and headerMeasure the header row's
            // bold font; each running width starts at the bold width of its header label, so a
            // column never ends up narrower than its label.
            var bodyMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Format.Font);
            var headerMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Rows[0].Format.Font);

            // The keys column has no label, so it starts from the bold width of "PK".
            var keysWidth = headerMeasure.MeasureString("PK").Width;
            var colsWidth = headerMeasure.MeasureString("Column").Width;
            var typeWidth = headerMeasure.MeasureString("Data Type").Width;
            var defaultWidth = headerMeasure.MeasureString("Default").Width;

            // Rows follow the columns' Position order.
            foreach (var column in table.Columns.OrderBy(c => c.Position))
            {
                row = d.LastSection.LastTable.AddRow();
                var keys = "";
                if (column.IsPrimaryKey)
                {
                    keys = "PK";
                }

                // UK is added when any index that is unique but not the primary key contains a
                // column with this name; FK is added below when any outgoing reference uses it. A
                // primary-key column that is also in a foreign key shows "PK, FK" with a
                // non-breaking space after the comma, so the cell does not wrap between labels.
                if (table.Indexes.Count(i => !i.IsPrimaryKey && i.IsUnique && i.Columns.Count(c => c.Name == column.Name) > 0) > 0)
                {
                    if (keys != "")
                        keys += "," + NBSP;
                    keys += "UK";
                }

                if (table.References.Count(r => r.Columns.Count(c => c.Column == column.Name) > 0) > 0)
                {
                    if (keys != "")
                        keys += "," + NBSP;
                    keys += "FK";
                }

                if (keys != "")
                {
                    row.Cells[colKeys.Index].AddParagraph(keys);
                }
                // Measured even when empty; an empty string cannot raise the running maximum.
                keysWidth = Math.Max(keysWidth, bodyMeasure.MeasureString(keys).Width);

                row.Cells[colColumn.Index].AddParagraph(column.Name);
                colsWidth = Math.Max(colsWidth, bodyMeasure.MeasureString(column.Name).Width);

                row.Cells[colDataType.Index].AddParagraph(column.DataType);
                typeWidth = Math.Max(typeWidth, bodyMeasure.MeasureString(column.DataType).Width);

                // Identity and Nullable cells hold a centered "X" when set and stay empty
                // otherwise.
                if (column.IsIdentity)
                {
                    row.Cells[colIdentity.Index].AddParagraph("X");
                }

                if (column.IsNullable)
                {
                    row.Cells[colNullable.Index].AddParagraph("X");
                }

                row.Cells[colDefault.Index].AddParagraph(column.DefaultValue);
                defaultWidth = Math.Max(defaultWidth, bodyMeasure.MeasureString(column.DefaultValue).Width);

                // The description row merges cell 0 with the five cells to its right, spanning all
                // six grid columns; the leading tab indents the italic text, and NotBold cancels
                // the bold format inherited from the keys column that cell 0 belongs to.
                if (!string.IsNullOrEmpty(column.Description))
                {
                    row = d.LastSection.LastTable.AddRow();
                    row.Shading.Color = new MigraDocCore.DocumentObjectModel.Color(216, 239, 243);
                    row.Cells[0].MergeRight = 5;
                    var p = row.Cells[0].AddParagraph();
                    p.Format.Alignment = ParagraphAlignment.Left;
                    p.AddFormattedText("\t" + column.Description, TextFormat.NotBold | TextFormat.Italic);
                }
            }

            // Each width is the widest measured text plus 3 pt padding on both sides plus 1: a
            // name measuring 100 pt gives 100 + 6 + 1 = 107 pt. Identity and Nullable cells only
            // ever hold "X", so their widths come from the header labels alone.
            colColumn.Width = colsWidth + 2 * spacing + 1;
            colKeys.Width = keysWidth + 2 * spacing + 1;
            colDataType.Width = typeWidth + 2 * spacing + 1;
            colIdentity.Width = headerMeasure.MeasureString("Identity").Width + 2 * spacing + 1;
            colNullable.Width = headerMeasure.MeasureString("Nullable").Width + 2 * spacing + 1;
            colDefault.Width = defaultWidth + 2 * spacing + 1;

            // Space left for the name column after the other five columns and the indent on both
            // sides, within the body's 540 pt text width; if the other columns take 200 pt,
            // remaining is 540 − 200 − 1.6 = 338.4 pt.
            var remaining = d.LastSection.PageSetup.PageWidth - d.LastSection.PageSetup.LeftMargin - d.LastSection.PageSetup.RightMargin - colKeys.Width - colDataType.Width - colIdentity.Width - colNullable.Width - colDefault.Width - 2 * d.LastSection.LastTable.Rows.LeftIndent;
            // A name column wider than the space left is cut down to it so the grid fits the page,
            // and long names then wrap within the cell.
            if ((double)colColumn.Width > remaining)
            {
                colColumn.Width = remaining;
            }
            else
            {
                // Otherwise 400 pt is the floor for the whole grid: if all six widths add up to
                // less, the name column grows until the total is exactly 400 pt. With the other
                // five at 150 pt and names at 60 pt, the name column becomes 250 pt.
                int minWidth = 400;
                if ((colColumn.Width + colKeys.Width + colDataType.Width + colIdentity.Width + colNullable.Width + colDefault.Width) < minWidth)
                {
                    colColumn.Width = minWidth - colKeys.Width - colDataType.Width - colIdentity.Width - colNullable.Width - colDefault.Width;
                }
            }

            d.LastSection.AddParagraph();
        }

        /// <summary>
        /// Lists every index under an "Indexes:" heading, or nothing when the table has none.
        /// Indexes are ordered primary key first, then unique, clustered, columnstore and XML, each
        /// flag sorting true before false, and finally by name, so a unique clustered index
        /// precedes a unique nonclustered one.
        /// </summary>
        private static void WriteTableIndexes(Document d, Table table)
        {
            if (table.Indexes.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(9));
                d.LastSection.LastParagraph.AddFormattedText("Indexes:\n\n", TextFormat.Bold);
                foreach (var index in table.Indexes.OrderBy(i => i.IsPrimaryKey ? 1 : 2).ThenBy(i => i.IsUnique ? 1 : 2).ThenBy(i => i.IsClustered ? 1 : 2).ThenBy(i => i.IsColumnstore ? 1 : 2).ThenBy(i => i.IsXML ? 1 : 2).ThenBy(i => i.Name))
                {
                    d.LastSection.AddParagraph();
                    d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                    d.LastSection.LastParagraph.AddFormattedText("\t" + index.Name, TextFormat.Bold);

                    // "Primary Key" and "Unique" exclude each other, the primary key taking
                    // precedence; Clustered, XML and Columnstore are added independently, in that
                    // order.
                    var details = "";
                    if (index.IsPrimaryKey)
                    {
                        details += " (Primary Key)";
                    }
                    else if (index.IsUnique)
                    {
                        details += " (Unique)";
                    }

                    if (index.IsClustered)
                    {
                        details += " (Clustered)";
                    }
                    if (index.IsXML)
                    {
                        details += " (XML)";
                    }
                    if (index.IsColumnstore)
                    {
                        details += " (Columnstore)";
                    }
                    // Selectivity is a fraction formatted as a percent with up to two decimals:
                    // 0.25 gives "(25% Selectivity)", 0.123456 gives "(12.35% Selectivity)". A
                    // value below 0.0001 would round to "0%", so it is shown as "(< 0.01%
                    // Selectivity)" instead.
                    if (index.Selectivity.HasValue)
                    {
                        if (index.Selectivity.Value < 0.0001)
                        {
                            details += " (< " + (0.0001).ToString("0.##%") + " Selectivity)";
                        }
                        else
                        {
                            details += " (" + (index.Selectivity.Value).ToString("0.##%") + " Selectivity)";
                        }
                    }

                    d.LastSection.LastParagraph.AddFormattedText(details + "\n\n", TextFormat.Italic);

                    if (!string.IsNullOrEmpty(index.Description))
                    {
                        d.LastSection.AddParagraph();
                        d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                        // The index description is indented two tabs, under the index name.
                        d.LastSection.LastParagraph.AddFormattedText("\t\t" + index.Description + "\n\n", TextFormat.Italic);
                    }

                    // write index columns
                    foreach (var column in index.Columns.OrderBy(i => i.Position))
                    {
                        d.LastSection.AddParagraph();
                        d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                        d.LastSection.LastParagraph.AddText("\t\t" + column.Name);

                        if (column.IsDescending)
                        {
                            d.LastSection.LastParagraph.AddFormattedText(" (Descending)", TextFormat.Italic);
                        }

                        d.LastSection.LastParagraph.AddLineBreak();
                    }

                    // write included columns
                    foreach (var column in index.IncludedColumns.OrderBy(i => i))
                    {
                        d.LastSection.AddParagraph();
                        d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                        d.LastSection.LastParagraph.AddText("\t\t" + column);
                        d.LastSection.LastParagraph.AddFormattedText(" (Included)\n", TextFormat.Italic);
                    }

                    // spacing between indexes
                    d.LastSection.LastParagraph.AddLineBreak();
                }
            }
        }

        /// <summary>
        /// Writes the "References:" heading and the outgoing foreign-key list only when the table
        /// has at least one; it is an instance method because it passes the database field on to
        /// WriteReferences.
        /// </summary>
        private void WriteTableReferences(Document d, Table table)
        {
            if (table.References.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(9));
                d.LastSection.LastParagraph.AddFormattedText("References:", TextFormat.Bold);

                WriteReferences(d, database, table);
            }
        }

        /// <summary>
        /// Writes the "Referenced by:" heading and the incoming foreign-key list only when another
        /// table references this one.
        /// </summary>
        private void WriteTableReferencedBy(Document d, Table table)
        {
            if (table.ReferencedBy.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(9));
                d.LastSection.LastParagraph.AddFormattedText("Referenced by:", TextFormat.Bold);

                WriteReferencedBy(d, database, table);
            }
        }

        /// <summary>
        /// Writes one view's block: outline entry, bookmarked heading, optional description, the
        /// three-column grid, then the trigger, used-by and uses lists in that order. Views get no
        /// row count, index or reference lists here.
        /// </summary>
        private static void WriteView(Document d, View view)
        {
            WriteOutlineEntry(d, OutlineLevel.Level2, $"{view.Schema}.{view.Name}");

            // write view
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
            d.LastSection.LastParagraph.AddBookmark($"{view.Schema}.{view.Name}");
            // The label "View" comes from the fixed case in GetObjectTypeFriendlyName.
            d.LastSection.LastParagraph.AddFormattedText(GetObjectTypeFriendlyName(ObjectType.View) + " ", TextFormat.Bold | TextFormat.Underline);
            d.LastSection.LastParagraph.AddFormattedText($"{view.Schema}.{view.Name}", TextFormat.Bold | TextFormat.Underline);

            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
            // An empty 10 pt line separates the heading from what follows.
            d.LastSection.LastParagraph.AddText("\n");

            // write view description if populated
            if (!string.IsNullOrEmpty(view.Description))
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                d.LastSection.LastParagraph.AddFormattedText("\t" + view.Description + "\n", TextFormat.Italic);

                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(11));
                d.LastSection.LastParagraph.AddText("\n");
            }

            // write columns
            WriteViewColumns(d, view);

            // write triggers
            WriteTriggers(d, view.Triggers, view.Schema);

            // write used by
            WriteUsedBy(d, view.UsedBy);

            // write uses
            WriteUses(d, view.Uses);
        }

        /// <summary>
        /// Uses the same sizing scheme as WriteTableColumns with three columns: name, data type and
        /// nullable. The name column absorbs the slack: it is cut down to the width left on the
        /// page, or widened so the three add up to at least 300 pt.
        /// </summary>
        private static void WriteViewColumns(Document d, View view)
        {
            d.LastSection.AddTable();
            d.LastSection.LastTable.Rows.LeftIndent = Unit.FromPoint(0.8);
            d.LastSection.LastTable.Borders.Width = Unit.FromPoint(0.5);
            d.LastSection.LastTable.Borders.Color = new MigraDocCore.DocumentObjectModel.Color(128, 128, 128);
            d.LastSection.LastTable.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));

            var spacing = Unit.FromPoint(3);

            d.LastSection.LastTable.TopPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.BottomPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.LeftPadding = spacing;
            d.LastSection.LastTable.RightPadding = spacing;

            var colColumn = d.LastSection.LastTable.AddColumn();

            var colDataType = d.LastSection.LastTable.AddColumn();

            var colNullable = d.LastSection.LastTable.AddColumn();
            colNullable.Format.Alignment = ParagraphAlignment.Center;

            Row row;

            row = d.LastSection.LastTable.AddRow();
            row.Format.Alignment = ParagraphAlignment.Center;
            row.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            row.Format.Font.Bold = true;
            row.Cells[colColumn.Index].AddParagraph("Column");
            row.Cells[colDataType.Index].AddParagraph("Data Type");
            row.Cells[colNullable.Index].AddParagraph("Nullable");
            row.Shading.Color = Colors.LightGray;

            // Body text is measured in the regular table font, header labels in the bold header
            // font.
            var bodyMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Format.Font);
            var headerMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Rows[0].Format.Font);

            var colsWidth = headerMeasure.MeasureString("Column").Width;
            var typeWidth = headerMeasure.MeasureString("Data Type").Width;

            foreach (var column in view.Columns.OrderBy(c => c.Position))
            {
                row = d.LastSection.LastTable.AddRow();

                row.Cells[colColumn.Index].AddParagraph(column.Name);
                colsWidth = Math.Max(colsWidth, bodyMeasure.MeasureString(column.Name).Width);

                row.Cells[colDataType.Index].AddParagraph(column.DataType);
                typeWidth = Math.Max(typeWidth, bodyMeasure.MeasureString(column.DataType).Width);

                if (column.IsNullable)
                {
                    row.Cells[colNullable.Index].AddParagraph("X");
                }

                if (!string.IsNullOrEmpty(column.Description))
                {
                    row = d.LastSection.LastTable.AddRow();
                    row.Shading.Color = new MigraDocCore.DocumentObjectModel.Color(216, 239, 243);
                    // Merging two cells to the right spans all three grid columns.
                    row.Cells[0].MergeRight = 2;
                    var p = row.Cells[0].AddParagraph();
                    p.Format.Alignment = ParagraphAlignment.Left;
                    p.AddFormattedText("\t" + column.Description, TextFormat.NotBold | TextFormat.Italic);
                }
            }

            colColumn.Width = colsWidth + 2 * spacing + 1;
            colDataType.Width = typeWidth + 2 * spacing + 1;
            colNullable.Width = headerMeasure.MeasureString("Nullable").Width + 2 * spacing + 1;

            // Example: a data type column of 80 pt and a nullable column of 50 pt leave 540 − 130
            // − 1.6 = 408.4 pt for names.
            var remaining = d.LastSection.PageSetup.PageWidth - d.LastSection.PageSetup.LeftMargin - d.LastSection.PageSetup.RightMargin - colDataType.Width - colNullable.Width - 2 * d.LastSection.LastTable.Rows.LeftIndent;
            if ((double)colColumn.Width > remaining)
            {
                colColumn.Width = remaining;
            }
            else
            {
                // With names at 60 pt and the other two at 130 pt the total is 190 pt, so the name
                // column grows to 300 − 130 = 170 pt.
                int minWidth = 300;
                if ((colColumn.Width + colDataType.Width + colNullable.Width) < minWidth)
                {
                    colColumn.Width = minWidth - colDataType.Width - colNullable.Width;
                }
            }

            d.LastSection.AddParagraph();
        }

        /// <summary>
        /// Lists the objects that depend on the current one, sorted by type, schema, parent name
        /// and name. Each entry shows the type and name in bold, then " on " and a link to the
        /// parent when ParentName is set, then any referenced columns, one per line and indented
        /// two tabs. Nothing is written for an empty list.
        /// </summary>
        private static void WriteUsedBy(Document d, List<Usage> usedBy)
        {
            if (usedBy.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(9));
                d.LastSection.LastParagraph.AddFormattedText("Used by:\n\n", TextFormat.Bold);

                foreach (var dependency in usedBy.OrderBy(dep => dep.Type).ThenBy(dep => dep.Schema).ThenBy(dep => dep.ParentName).ThenBy(dep => dep.Name))
                {
                    d.LastSection.AddParagraph();
                    d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));

                    // Types whose label matches a body object link to its schema.name bookmark.
                    // StoredProcedure maps to "Procedure" and the three function kinds to
                    // "Function", while the CLR kinds keep their enum names, so Type is compared
                    // against those exact strings; any other type is written as plain bold text
                    // without a link.
                    if (dependency.Type == GetObjectTypeFriendlyName(ObjectType.Table) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.View) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.StoredProcedure) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.CLRStoredProcedure) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.InlineTableValuedFunction) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.ScalarFunction) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.TableValuedFunction) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.CLRAggregateFunction) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.CLRScalarFunction) ||
                        dependency.Type == GetObjectTypeFriendlyName(ObjectType.CLRTableValuedFunction)
                        )
                    {
                        var hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{dependency.Schema}.{dependency.Name}");
                        hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                        // An entry reads e.g. a tab followed by "Procedure dbo.usp_Load".
                        hyperlink.AddFormattedText($"\t" + dependency.Type + $" {dependency.Schema}.{dependency.Name}", TextFormat.Bold);
                    }
                    else if (dependency.Type == GetObjectTypeFriendlyName(ObjectType.Trigger))
                    {
                        // Triggers link to schema.name like other objects but show only their
                        // name, matching the bookmark WriteTriggers places for the trigger.
                        var hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{dependency.Schema}.{dependency.Name}");
                        hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                        hyperlink.AddFormattedText($"\t" + dependency.Type + $" {dependency.Name}", TextFormat.Bold);
                    }
                    else
                    {
                        d.LastSection.LastParagraph.AddFormattedText($"\t" + dependency.Type + $" {dependency.Schema}.{dependency.Name}", TextFormat.Bold);
                    }

                    // The parent link reuses the dependency's own schema, producing e.g. "Trigger
                    // trg_Audit on dbo.Orders" with dbo.Orders clickable.
                    if (!string.IsNullOrEmpty(dependency.ParentName))
                    {
                        d.LastSection.LastParagraph.AddText(" on ");

                        var hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{dependency.Schema}.{dependency.ParentName}");
                        hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                        hyperlink.AddFormattedText($"{dependency.Schema}.{dependency.ParentName}", TextFormat.Bold);
                    }

                    // The newlines end the entry's line and leave a blank line before the next
                    // paragraph.
                    d.LastSection.LastParagraph.AddText("\n\n");

                    // Column names are sorted alphabetically; after the last one, an extra line
                    // break adds a gap before the next entry.
                    if (dependency.Columns.Count > 0)
                    {
                        foreach (var column in dependency.Columns.OrderBy(c => c))
                        {
                            d.LastSection.AddParagraph();
                            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                            d.LastSection.LastParagraph.AddText("\t\t" + column + "\n");
                        }

                        d.LastSection.LastParagraph.AddLineBreak();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of WriteUsedBy for the objects this one depends on, with the same sort and the
        /// same column list. There is no trigger or parent case here, so any type outside the
        /// linkable list is written as plain bold text.
        /// </summary>
        private static void WriteUses(Document d, List<Usage> uses)
        {
            if (uses.Count > 0)
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(9));
                d.LastSection.LastParagraph.AddFormattedText("Uses:\n\n", TextFormat.Bold);

                foreach (var usage in uses.OrderBy(dep => dep.Type).ThenBy(dep => dep.Schema).ThenBy(dep => dep.ParentName).ThenBy(dep => dep.Name))
                {
                    d.LastSection.AddParagraph();
                    d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));

                    if (usage.Type == GetObjectTypeFriendlyName(ObjectType.Table) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.View) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.StoredProcedure) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.CLRStoredProcedure) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.InlineTableValuedFunction) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.ScalarFunction) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.TableValuedFunction) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.CLRAggregateFunction) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.CLRScalarFunction) ||
                        usage.Type == GetObjectTypeFriendlyName(ObjectType.CLRTableValuedFunction)
                        )
                    {
                        var hyperlink = d.LastSection.LastParagraph.AddHyperlink($"{usage.Schema}.{usage.Name}");
                        hyperlink.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                        // Linkable uses point at the used object's schema.name bookmark, the same
                        // target scheme as in WriteUsedBy.
                        hyperlink.AddFormattedText($"\t" + usage.Type + $" {usage.Schema}.{usage.Name}", TextFormat.Bold);
                    }
                    else
                    {
                        d.LastSection.LastParagraph.AddFormattedText($"\t" + usage.Type + $" {usage.Schema}.{usage.Name}", TextFormat.Bold);
                    }

                    d.LastSection.LastParagraph.AddText("\n\n");

                    if (usage.Columns.Count > 0)
                    {
                        foreach (var column in usage.Columns.OrderBy(c => c))
                        {
                            d.LastSection.AddParagraph();
                            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                            d.LastSection.LastParagraph.AddText("\t\t" + column + "\n");
                        }

                        d.LastSection.LastParagraph.AddLineBreak();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one function's block: outline entry, bookmarked heading, optional description,
        /// the parameter grid or a "No parameters." note, the result, and the used-by and uses
        /// lists.
        /// </summary>
        private void WriteFunction(Document d, Function function)
        {
            WriteOutlineEntry(d, OutlineLevel.Level2, $"{function.Schema}.{function.Name}");

            // write function
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
            d.LastSection.LastParagraph.AddBookmark($"{function.Schema}.{function.Name}");
            // The heading is built from the kind plus "Function": an inline table-valued function
            // reads "Inline Table Valued Function dbo.fn", a multistatement one "Multistatement
            // Table Valued Function dbo.fn", and anything else "Scalar Function dbo.fn".
            var desc = "";
            if (function.IsTableValued)
            {
                if (function.IsInlineTableValued)
                {
                    desc += "Inline ";
                }
                else
                {
                    desc += "Multistatement ";
                }
                desc += "Table Valued ";
            }
            else
            {
                desc += "Scalar ";
            }
            // GetObjectTypeFriendlyName(ScalarFunction) returns "Function" whatever the function
            // kind, so the kind comes only from desc.
            d.LastSection.LastParagraph.AddFormattedText(desc + GetObjectTypeFriendlyName(ObjectType.ScalarFunction) + " ", TextFormat.Bold | TextFormat.Underline);
            d.LastSection.LastParagraph.AddFormattedText($"{function.Schema}.{function.Name}", TextFormat.Bold | TextFormat.Underline);

            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
            d.LastSection.LastParagraph.AddText("\n");

            // write function description if populated
            if (!string.IsNullOrEmpty(function.Description))
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                d.LastSection.LastParagraph.AddFormattedText("\t" + function.Description + "\n", TextFormat.Italic);

                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(11));
                d.LastSection.LastParagraph.AddText("\n");
            }

            // write parameters
            if (function.Parameters.Count > 0)
            {
                WriteFunctionParameters(d, function);
            }
            else
            {
                // Without parameters an italic note replaces the grid, followed by an empty
                // paragraph, the same spacing the grid writers leave after their table.
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                d.LastSection.LastParagraph.AddFormattedText("\tNo parameters.\n", TextFormat.Italic);
                d.LastSection.AddParagraph();
            }

            // write results
            if (function.Results.Count > 0)
            {
                // Table-valued functions list the lowest-Position result set's columns; scalar
                // ones show the data type and nullability of the first column of the first result,
                // so that result needs at least one column.
                if (function.IsTableValued)
                {
                    WriteResults(d, function.Results);
                }
                else
                {
                    WriteSingleResult(d, function.Results[0].Columns[0]);
                }
            }

            // write used by
            WriteUsedBy(d, function.UsedBy);

            // write uses
            WriteUses(d, function.Uses);
        }

        /// <summary>
        /// Builds a three-column grid of parameter, data type and default, rows in Position order.
        /// Sizing matches the other grids: the parameter column is cut down to the page width left
        /// or widened to a 300 pt total, and a parameter with a description gets a shaded row
        /// spanning all three cells.
        /// </summary>
        private static void WriteFunctionParameters(Document d, Function function)
        {
            d.LastSection.AddTable();
            d.LastSection.LastTable.Rows.LeftIndent = Unit.FromPoint(0.8);
            d.LastSection.LastTable.Borders.Width = Unit.FromPoint(0.5);
            d.LastSection.LastTable.Borders.Color = new MigraDocCore.DocumentObjectModel.Color(128, 128, 128);
            d.LastSection.LastTable.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));

            var spacing = Unit.FromPoint(3);

            d.LastSection.LastTable.TopPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.BottomPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.LeftPadding = spacing;
            d.LastSection.LastTable.RightPadding = spacing;

            var colParameter = d.LastSection.LastTable.AddColumn();

            var colDataType = d.LastSection.LastTable.AddColumn();

            var colDefault = d.LastSection.LastTable.AddColumn();
            colDefault.Format.Alignment = ParagraphAlignment.Center;

            Row row;

            row = d.LastSection.LastTable.AddRow();
            row.Format.Alignment = ParagraphAlignment.Center;
            row.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            row.Format.Font.Bold = true;
            row.Cells[colParameter.Index].AddParagraph("Parameter");
            row.Cells[colDataType.Index].AddParagraph("Data Type");
            row.Cells[colDefault.Index].AddParagraph("Default");
            row.Shading.Color = Colors.LightGray;

            var bodyMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Format.Font);
            var headerMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Rows[0].Format.Font);

            var paramWidth = headerMeasure.MeasureString("Parameter").Width;
            var typeWidth = headerMeasure.MeasureString("Data Type").Width;
            var defaultWidth = headerMeasure.MeasureString("Default").Width;

            foreach (var param in function.Parameters.OrderBy(param => param.Position))
            {
                row = d.LastSection.LastTable.AddRow();
                row.Cells[colParameter.Index].AddParagraph(param.Name);
                paramWidth = Math.Max(paramWidth, bodyMeasure.MeasureString(param.Name).Width);

                row.Cells[colDataType.Index].AddParagraph(param.DataType);
                typeWidth = Math.Max(typeWidth, bodyMeasure.MeasureString(param.DataType).Width);

                row.Cells[colDefault.Index].AddParagraph(param.DefaultValue);
                defaultWidth = Math.Max(defaultWidth, bodyMeasure.MeasureString(param.DefaultValue).Width);

                if (!string.IsNullOrEmpty(param.Description))
                {
                    row = d.LastSection.LastTable.AddRow();
                    row.Shading.Color = new MigraDocCore.DocumentObjectModel.Color(216, 239, 243);
                    // Merging two cells to the right spans all three grid columns.
                    row.Cells[0].MergeRight = 2;
                    var p = row.Cells[0].AddParagraph();
                    p.Format.Alignment = ParagraphAlignment.Left;
                    p.AddFormattedText("\t" + param.Description, TextFormat.NotBold | TextFormat.Italic);
                }
            }

            colParameter.Width = paramWidth + 2 * spacing + 1;
            colDataType.Width = typeWidth + 2 * spacing + 1;
            colDefault.Width = defaultWidth + 2 * spacing + 1;

            // Space left for the parameter column within the 540 pt body width after the data type
            // and default columns and the indent on both sides.
            var remaining = d.LastSection.PageSetup.PageWidth - d.LastSection.PageSetup.LeftMargin - d.LastSection.PageSetup.RightMargin - colDataType.Width - colDefault.Width - 2 * d.LastSection.LastTable.Rows.LeftIndent;
            if ((double)colParameter.Width > remaining)
            {
                colParameter.Width = remaining;
            }
            else
            {
                int minWidth = 300;
                if ((colParameter.Width + colDataType.Width + colDefault.Width) < minWidth)
                {
                    colParameter.Width = minWidth - colDataType.Width - colDefault.Width;
                }
            }

            d.LastSection.AddParagraph();
        }

        /// <summary>
        /// Writes one procedure's block like WriteFunction, but the heading reads "Procedure
        /// schema.name" and results always go through WriteResults, which writes nothing when the
        /// procedure reports no result sets.
        /// </summary>
        private void WriteProcedure(Document d, Procedure proc)
        {
            WriteOutlineEntry(d, OutlineLevel.Level2, $"{proc.Schema}.{proc.Name}");

            // write procedure
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
            d.LastSection.LastParagraph.AddBookmark($"{proc.Schema}.{proc.Name}");
            d.LastSection.LastParagraph.AddFormattedText(GetObjectTypeFriendlyName(ObjectType.StoredProcedure) + " ", TextFormat.Bold | TextFormat.Underline);
            d.LastSection.LastParagraph.AddFormattedText($"{proc.Schema}.{proc.Name}", TextFormat.Bold | TextFormat.Underline);

            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(10));
            d.LastSection.LastParagraph.AddText("\n");

            // write proc description if populated
            if (!string.IsNullOrEmpty(proc.Description))
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                d.LastSection.LastParagraph.AddFormattedText("\t" + proc.Description + "\n", TextFormat.Italic);

                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(11));
                d.LastSection.LastParagraph.AddText("\n");
            }

            // write parameters
            if (proc.Parameters.Count > 0)
            {
                WriteProcedureParameters(d, proc);
            }
            else
            {
                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font.Size = Unit.FromPoint(8);
                d.LastSection.LastParagraph.AddFormattedText("\tNo parameters.\n", TextFormat.Italic);
                d.LastSection.AddParagraph();
            }

            // write results
            WriteResults(d, proc.Results);

            // write used by
            WriteUsedBy(d, proc.UsedBy);

            // write uses
            WriteUses(d, proc.Uses);
        }

        /// <summary>
        /// Builds a four-column grid of parameter, data type, default and an "Is Output" mark, rows
        /// in Position order. The output column's width comes only from its header label, since its
        /// cells hold at most "X"; the parameter column absorbs the slack as in the other grids.
        /// </summary>
        private static void WriteProcedureParameters(Document d, Procedure proc)
        {
            d.LastSection.AddTable();
            d.LastSection.LastTable.Rows.LeftIndent = Unit.FromPoint(0.8);
            d.LastSection.LastTable.Borders.Width = Unit.FromPoint(0.5);
            d.LastSection.LastTable.Borders.Color = new MigraDocCore.DocumentObjectModel.Color(128, 128, 128);
            d.LastSection.LastTable.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));

            var spacing = Unit.FromPoint(3);

            d.LastSection.LastTable.TopPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.BottomPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.LeftPadding = spacing;
            d.LastSection.LastTable.RightPadding = spacing;

            var colParameter = d.LastSection.LastTable.AddColumn();

            var colDataType = d.LastSection.LastTable.AddColumn();

            var colDefault = d.LastSection.LastTable.AddColumn();
            colDefault.Format.Alignment = ParagraphAlignment.Center;

            var colIsOutput = d.LastSection.LastTable.AddColumn();
            colIsOutput.Format.Alignment = ParagraphAlignment.Center;

            Row row;

            row = d.LastSection.LastTable.AddRow();
            row.Format.Alignment = ParagraphAlignment.Center;
            row.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            row.Format.Font.Bold = true;
            row.Cells[colParameter.Index].AddParagraph("Parameter");
            row.Cells[colDataType.Index].AddParagraph("Data Type");
            row.Cells[colDefault.Index].AddParagraph("Default");
            row.Cells[colIsOutput.Index].AddParagraph("Is Output");
            row.Shading.Color = Colors.LightGray;

            var bodyMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Format.Font);
            var headerMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Rows[0].Format.Font);

            var paramWidth = headerMeasure.MeasureString("Parameter").Width;
            var typeWidth = headerMeasure.MeasureString("Data Type").Width;
            var defaultWidth = headerMeasure.MeasureString("Default").Width;

            foreach (var param in proc.Parameters.OrderBy(param => param.Position))
            {
                row = d.LastSection.LastTable.AddRow();
                row.Cells[colParameter.Index].AddParagraph(param.Name);
                paramWidth = Math.Max(paramWidth, bodyMeasure.MeasureString(param.Name).Width);

                row.Cells[colDataType.Index].AddParagraph(param.DataType);
                typeWidth = Math.Max(typeWidth, bodyMeasure.MeasureString(param.DataType).Width);

                // The output mark is added before the default cell; cells are addressed by column
                // index, so call order does not change their position.
                if (param.IsOutput)
                {
                    row.Cells[colIsOutput.Index].AddParagraph("X");
                }

                row.Cells[colDefault.Index].AddParagraph(param.DefaultValue);
                defaultWidth = Math.Max(defaultWidth, bodyMeasure.MeasureString(param.DefaultValue).Width);

                if (!string.IsNullOrEmpty(param.Description))
                {
                    row = d.LastSection.LastTable.AddRow();
                    row.Shading.Color = new MigraDocCore.DocumentObjectModel.Color(216, 239, 243);
                    // Merging three cells to the right spans all four grid columns.
                    row.Cells[0].MergeRight = 3;
                    var p = row.Cells[0].AddParagraph();
                    p.Format.Alignment = ParagraphAlignment.Left;
                    p.AddFormattedText("\t" + param.Description, TextFormat.NotBold | TextFormat.Italic);
                }
            }

            colParameter.Width = paramWidth + 2 * spacing + 1;
            colDataType.Width = typeWidth + 2 * spacing + 1;
            colDefault.Width = defaultWidth + 2 * spacing + 1;
            colIsOutput.Width = headerMeasure.MeasureString("Is Output").Width + 2 * spacing + 1;

            // Space left for the parameter column after the other three columns and the indent on
            // both sides.
            var remaining = d.LastSection.PageSetup.PageWidth - d.LastSection.PageSetup.LeftMargin - d.LastSection.PageSetup.RightMargin - colDataType.Width - colDefault.Width - colIsOutput.Width - 2 * d.LastSection.LastTable.Rows.LeftIndent;
            if ((double)colParameter.Width > remaining)
            {
                colParameter.Width = remaining;
            }
            else
            {
                int minWidth = 300;
                if ((colParameter.Width + colDataType.Width + colDefault.Width + colIsOutput.Width) < minWidth)
                {
                    colParameter.Width = minWidth - colDataType.Width - colDefault.Width - colIsOutput.Width;
                }
            }

            d.LastSection.AddParagraph();
        }

        /// <summary>
        /// Writes a "Result:" heading and a two-column grid with a single data row for a scalar
        /// function's return value. There is no page-width clamp here; the only adjustment widens
        /// the data type column so the two columns add up to at least 100 pt.
        /// </summary>
        private static void WriteSingleResult(Document d, Column column)
        {
            d.LastSection.AddParagraph();
            d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(9));
            d.LastSection.LastParagraph.AddFormattedText("Result:\n\n", TextFormat.Bold);

            d.LastSection.AddTable();
            d.LastSection.LastTable.Rows.LeftIndent = Unit.FromPoint(0.8);
            d.LastSection.LastTable.Borders.Width = Unit.FromPoint(0.5);
            d.LastSection.LastTable.Borders.Color = new MigraDocCore.DocumentObjectModel.Color(128, 128, 128);
            d.LastSection.LastTable.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));

            var spacing = Unit.FromPoint(3);

            d.LastSection.LastTable.TopPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.BottomPadding = Unit.FromPoint(1);
            d.LastSection.LastTable.LeftPadding = spacing;
            d.LastSection.LastTable.RightPadding = spacing;

            var colDataType = d.LastSection.LastTable.AddColumn();

            var colNullable = d.LastSection.LastTable.AddColumn();
            colNullable.Format.Alignment = ParagraphAlignment.Center;

            Row row;

            row = d.LastSection.LastTable.AddRow();
            row.Format.Alignment = ParagraphAlignment.Center;
            row.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
            row.Format.Font.Bold = true;
            row.Cells[colDataType.Index].AddParagraph("Data Type");
            row.Cells[colNullable.Index].AddParagraph("Nullable");
            row.Shading.Color = Colors.LightGray;

            var bodyMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Format.Font);
            var headerMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Rows[0].Format.Font);

            var typeWidth = headerMeasure.MeasureString("Data Type").Width;

            row = d.LastSection.LastTable.AddRow();
            row.Cells[colDataType.Index].AddParagraph(column.DataType);
            typeWidth = Math.Max(typeWidth, bodyMeasure.MeasureString(column.DataType).Width);

            if (column.IsNullable)
            {
                row.Cells[colNullable.Index].AddParagraph("X");
            }

            colDataType.Width = typeWidth + 2 * spacing + 1;
            colNullable.Width = headerMeasure.MeasureString("Nullable").Width + 2 * spacing + 1;

            // Example: with measured widths of 40 pt for the data type and 45 pt for nullable, the
            // data type column becomes 100 − 45 = 55 pt.
            int minWidth = 100;
            if ((colDataType.Width + colNullable.Width) < minWidth)
            {
                colDataType.Width = minWidth - colNullable.Width;
            }

            d.LastSection.AddParagraph();
        }

        /// <summary>
        /// Writes only the result set with the lowest Position, under a "Result:" heading, as a
        /// column, data type and nullable grid, and nothing at all for an empty list. Sizing
        /// follows WriteViewColumns: the column-name column is cut down to the page width left or
        /// widened to a 300 pt total.
        /// </summary>
        private static void WriteResults(Document d, List<Result> results)
        {
            if (results.Count > 0)
            {
                // With several result sets, OrderBy plus First picks the lowest Position; equal
                // positions keep list order because OrderBy is stable.
                var result = results.OrderBy(r => r.Position).First();

                d.LastSection.AddParagraph();
                d.LastSection.LastParagraph.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(9));
                d.LastSection.LastParagraph.AddFormattedText("Result:\n\n", TextFormat.Bold);

                d.LastSection.AddTable();
                d.LastSection.LastTable.Rows.LeftIndent = Unit.FromPoint(0.8);
                d.LastSection.LastTable.Borders.Width = Unit.FromPoint(0.5);
                d.LastSection.LastTable.Borders.Color = new MigraDocCore.DocumentObjectModel.Color(128, 128, 128);
                d.LastSection.LastTable.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));

                var spacing = Unit.FromPoint(3);

                d.LastSection.LastTable.TopPadding = Unit.FromPoint(1);
                d.LastSection.LastTable.BottomPadding = Unit.FromPoint(1);
                d.LastSection.LastTable.LeftPadding = spacing;
                d.LastSection.LastTable.RightPadding = spacing;

                var colColumn = d.LastSection.LastTable.AddColumn();

                var colDataType = d.LastSection.LastTable.AddColumn();

                var colNullable = d.LastSection.LastTable.AddColumn();
                colNullable.Format.Alignment = ParagraphAlignment.Center;

                Row row;

                row = d.LastSection.LastTable.AddRow();
                row.Format.Alignment = ParagraphAlignment.Center;
                row.Format.Font = new MigraDocCore.DocumentObjectModel.Font("Verdana", Unit.FromPoint(8));
                row.Format.Font.Bold = true;
                row.Cells[colColumn.Index].AddParagraph("Column");
                row.Cells[colDataType.Index].AddParagraph("Data Type");
                row.Cells[colNullable.Index].AddParagraph("Nullable");
                row.Shading.Color = Colors.LightGray;

                var bodyMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Format.Font);
                var headerMeasure = new TextMeasurement(measureContext, d.LastSection.LastTable.Rows[0].Format.Font);

                var colsWidth = headerMeasure.MeasureString("Column").Width;
                var typeWidth = headerMeasure.MeasureString("Data Type").Width;

                foreach (var column in result.Columns.OrderBy(c => c.Position))
                {
                    row = d.LastSection.LastTable.AddRow();
                    var name = column.Name;
                    // An unnamed result column, reported with an empty name, gets a placeholder so
                    // its cell is not blank; a null name is not replaced.
                    if (name == "")
                    {
                        name = "(No column name)";
                    }
                    row.Cells[colColumn.Index].AddParagraph(name);
                    colsWidth = Math.Max(colsWidth, bodyMeasure.MeasureString(name).Width);

                    row.Cells[colDataType.Index].AddParagraph(column.DataType);
                    typeWidth = Math.Max(typeWidth, bodyMeasure.MeasureString(column.DataType).Width);

                    if (column.IsNullable)
                    {
                        row.Cells[colNullable.Index].AddParagraph("X");
                    }
                }

                colColumn.Width = colsWidth + 2 * spacing + 1;
                colDataType.Width = typeWidth + 2 * spacing + 1;
                colNullable.Width = headerMeasure.MeasureString("Nullable").Width + 2 * spacing + 1;

                // Space left for the column-name column after the data type and nullable columns
                // and the indent on both sides.
                var remaining = d.LastSection.PageSetup.PageWidth - d.LastSection.PageSetup.LeftMargin - d.LastSection.PageSetup.RightMargin - colDataType.Width - colNullable.Width - 2 * d.LastSection.LastTable.Rows.LeftIndent;
                if ((double)colColumn.Width > remaining)
                {
                    colColumn.Width = remaining;
                }
                else
                {
                    int minWidth = 300;
                    if ((colColumn.Width + colDataType.Width + colNullable.Width) < minWidth)
                    {
                        colColumn.Width = minWidth - colDataType.Width - colNullable.Width;
                    }
                }

                d.LastSection.AddParagraph();
            }
        }

        /// <summary>
        /// Adds a paragraph holding entryText whose only role is to give the PDF outline a node at
        /// the given level; rendering turns paragraphs that carry an OutlineLevel into outline
        /// entries pointing at their position on the page. Called right before a bookmarked
        /// heading, so the outline entry and the heading land on the same page.
        /// </summary>
        private static void WriteOutlineEntry(Document d, OutlineLevel level, string entryText)
        {
            d.LastSection.AddParagraph(entryText);

            // Make the created outline entry tiny and white to hide it
            d.LastSection.LastParagraph.Format.Font.Color = new MigraDocCore.DocumentObjectModel.Color(255, 255, 255);
            // At 0.0001 pt the line takes almost no vertical space, so the heading that follows
            // stays where it would be without the entry.
            d.LastSection.LastParagraph.Format.Font.Size = .0001;
            d.LastSection.LastParagraph.Format.OutlineLevel = level;
        }

        /// <summary>
        /// Maps an ObjectType to the label used in headings and compared against Usage.Type in
        /// WriteUsedBy and WriteUses. StoredProcedure gives "Procedure", the three T-SQL function
        /// kinds give "Function", and View, Trigger and CheckConstraint get fixed words.
        /// </summary>
        private static string GetObjectTypeFriendlyName(ObjectType type)
        {
            switch (type)
            {
                case ObjectType.StoredProcedure:
                    return "Procedure";
                case ObjectType.ScalarFunction:
                case ObjectType.InlineTableValuedFunction:
                case ObjectType.TableValuedFunction:
                    return "Function";
                case ObjectType.View:
                    return "View";
                case ObjectType.Trigger:
                    return "Trigger";
                case ObjectType.CheckConstraint:
                    return "Constraint";
            }

            // Every other value falls back to its enum name, e.g. Table gives "Table" and
            // CLRScalarFunction gives "CLRScalarFunction".
            return type.ToString();
        }
    }
}
