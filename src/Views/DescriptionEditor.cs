/*
 * Reads the description tables of one database when the control first loads and shows each in its
 * own tab, as a grid bound straight to the model's DataTable. The same Descriptions object backs
 * both the grids and the Model property, so an edit in a grid changes the rows that Model exposes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SQLDataDictionary.Builders;
using SQLDataDictionary.Controllers;
using SQLDataDictionary.Models;
using SQLDataDictionary.Views.Base;

namespace SQLDataDictionary.Views
{
    /// <summary>
    /// Shows the descriptions of the connected database, one tab a kind of object; only the
    /// Description column can be edited, and each edit is written back through the model.
    /// </summary>
    public class DescriptionEditor : BaseControl, IDescriptionEditorView
    {
        private readonly string connectionString;
        private readonly Descriptions descriptions = new Descriptions();
        private TabControl tabs;

        public DescriptionEditor(string connectionString)
        {
            this.connectionString = connectionString;
            InitializeComponent();
        }

        public string ConnectionString
        {
            get { return connectionString; }
        }

        public IDescriptionsModel Model
        {
            get { return descriptions; }
        }

        /// <summary>
        /// The model is filled before the controller registers its events, so loading writes
        /// nothing back.
        /// </summary>
        private void DescriptionEditor_Load(object sender, EventArgs e)
        {
            // The database is read in Load rather than in the constructor, so creating the control
            // runs no query, and any error from the builder is thrown out of the Load handler.
            new DescriptionsBuilder(new DescriptionsBuilderSettings { ConnectionString = connectionString }).FillDescriptions(descriptions);
            new DescriptionController(this);

            // Tabs appear in the order of these calls, so Database is the first tab and the one
            // selected at start.
            AddTab("Database", descriptions.databases);
            AddTab("Tables", descriptions.tables);
            AddTab("Columns", descriptions.columns);
            AddTab("Indexes", descriptions.indexes);
            AddTab("Views", descriptions.views);
            AddTab("View Columns", descriptions.view_columns);
            AddTab("Procedures", descriptions.procedures);
            AddTab("Functions", descriptions.functions);
        }

        private void AddTab(string text, DataTable table)
        {
            var grid = new DataGridView();
            // Rows can be neither added nor deleted, so each grid only edits the rows the builder
            // read.
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            grid.BackgroundColor = Color.White;
            grid.Dock = DockStyle.Fill;
            grid.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.grid_DataBindingComplete);
            grid.DataSource = table;

            var page = new TabPage(text);
            page.Controls.Add(grid);
            tabs.TabPages.Add(page);
        }

        /// <summary>
        /// The columns exist only once bound, so this is where all but Description are locked.
        /// </summary>
        private void grid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewColumn column in ((DataGridView)sender).Columns)
            {
                // The name test is exact and case-sensitive, so a table without a column named
                // Description shows fully read-only. The handler runs again on each rebinding and
                // locks the columns anew.
                column.ReadOnly = column.DataPropertyName != "Description";
            }
        }

        private void InitializeComponent()
        {
            this.tabs = new TabControl();
            this.SuspendLayout();
            // 
            // tabs
            // 
            this.tabs.Dock = DockStyle.Fill;
            this.tabs.Location = new Point(0, 0);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.Size = new Size(480, 310);
            this.tabs.TabIndex = 0;
            // 
            // DescriptionEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.Controls.Add(this.tabs);
            this.Name = "DescriptionEditor";
            this.Size = new Size(480, 310);
            this.Load += new EventHandler(this.DescriptionEditor_Load);
            this.ResumeLayout(false);
        }
    }
}
