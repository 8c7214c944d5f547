/*
 * Main window of the program. The left panel of a fixed split holds three buttons: Connect, Create
 * and Edit. The right panel hosts one work control at a time, either a DictionaryWizard or a
 * DescriptionEditor, and each is built from the current connection string. On load the connect
 * dialog opens at once. Accepting it stores the connection string, enables the other two buttons,
 * fills the status bar and opens the Create view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SQLDataDictionary.Views.Base;
using System.Data.SqlClient;

namespace SQLDataDictionary.Views
{
    public class MainForm : BaseForm, IMainView, IView
    {
        /// <summary>
        /// Connection string from the last accepted ConnectForm. It is null until the first accept.
        /// It is passed back into ConnectForm as the starting value and into every hosted control,
        /// so changing it without rebuilding the hosted control leaves that control on the old
        /// database.
        /// </summary>
        private string connectionString;

        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private Button descriptionsButton;
        private SplitContainer splitContainer;
        private Button dictionaryButton;
        private StatusStrip statusStrip1;
        private Button connectButton;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripStatusLabel connectionStatusLabel;
        private ToolStripStatusLabel serverStatusLabel;
        private ToolStripStatusLabel databaseStatusLabel;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem loadToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem importExportToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem importDescriptionsToolStripMenuItem;
        private ToolStripMenuItem exportDescriptionsToolStripMenuItem;
        
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the right panel's content with a DescriptionEditor. Panel2 is disabled during
        /// the swap and re-enabled in the finally block, even if the editor's constructor throws.
        /// </summary>
        private void descriptionsButton_Click(object sender, EventArgs e)
        {
            splitContainer.Panel2.Enabled = false;
            try
            {
                clearSelectedControl();

                Control newControl = new DescriptionEditor(connectionString);
                // Sizing to the panel and anchoring on all four sides makes the control fill
                // Panel2 and follow it when the window resizes.
                newControl.Width = splitContainer.Panel2.Width;
                newControl.Height = splitContainer.Panel2.Height;
                newControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                newControl.Location = new Point(0, 0);


                splitContainer.Panel2.Controls.Add(newControl);
            }
            finally
            {
                splitContainer.Panel2.Enabled = true;
            }


        }

        /// <summary>
        /// Nothing changes on Cancel. On OK the old hosted control is removed, because it was built
        /// with the previous connection string.
        /// </summary>
        private void connectButton_Click(object sender, EventArgs e)
        {
            ConnectForm connectForm = new ConnectForm(connectionString);
            if(connectForm.ShowDialog(this) == DialogResult.OK)
            {
                connectionString = connectForm.ConnectionString;
                clearSelectedControl();
                dictionaryButton.Enabled = true;
                descriptionsButton.Enabled = true;
                
                connectionStatusLabel.Text = "Connected.";
                // The string is parsed only to show its DataSource and InitialCatalog in the two
                // status labels, which stay hidden until the first successful connect.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
                serverStatusLabel.Text = builder.DataSource;
                serverStatusLabel.Visible = true;
                databaseStatusLabel.Text = builder.InitialCatalog;
                databaseStatusLabel.Visible = true;

                dictionaryButton.Focus();
                // Opens the Create view straight away, so a fresh connection never leaves the
                // right panel empty.
                dictionaryButton.PerformClick();
                  
                
            }
            connectForm.Dispose();

        }

        /// <summary>
        /// The button handlers clear the panel before adding anything, so Panel2 holds at most one
        /// control. Disposing index 0 releases it, and Clear then detaches it.
        /// </summary>
        private void clearSelectedControl()
        {
            if(splitContainer.Panel2.Controls.Count > 0)
            {
                splitContainer.Panel2.Controls[0].Dispose();
            }
            splitContainer.Panel2.Controls.Clear();
            // force garbage collection
            GC.Collect();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows only the exception's message, in a modal error box owned by this window.
        /// </summary>
        public void ShowException(Exception ex)
        {
            MessageBox.Show(this, ex.Message, "Unexpected Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        

        private void dictionaryButton_Click(object sender, EventArgs e)
        {
            splitContainer.Panel2.Enabled = false;
            try
            {
                clearSelectedControl();

                Control newControl = new DictionaryWizard(connectionString);
                newControl.Width = splitContainer.Panel2.Width;
                newControl.Height = splitContainer.Panel2.Height;
                newControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                newControl.Location = new Point(0, 0);


                splitContainer.Panel2.Controls.Add(newControl);
            }
            finally
            {
                splitContainer.Panel2.Enabled = true;
            }

        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var aboutForm = new AboutForm())
            {
                aboutForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Clicking Connect here makes the connect dialog the first thing the user sees. Create and
        /// Edit start disabled in the designer and are enabled only after a connection is accepted.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            bool showTips = Properties.Settings.Default.ShowTips;
            this.connectButton.PerformClick();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The Settings and Import/Export menu entries and both separators
        /// are hidden. Only Exit, About and the three buttons have click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.settingsToolStripMenuItem = new ToolStripMenuItem();
            this.loadToolStripMenuItem = new ToolStripMenuItem();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.importExportToolStripMenuItem = new ToolStripMenuItem();
            this.importDescriptionsToolStripMenuItem = new ToolStripMenuItem();
            this.exportDescriptionsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.descriptionsButton = new Button();
            this.splitContainer = new SplitContainer();
            this.connectButton = new Button();
            this.dictionaryButton = new Button();
            this.statusStrip1 = new StatusStrip();
            this.connectionStatusLabel = new ToolStripStatusLabel();
            this.serverStatusLabel = new ToolStripStatusLabel();
            this.databaseStatusLabel = new ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = Color.WhiteSmoke;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(584, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.settingsToolStripMenuItem,
                this.toolStripSeparator2,
                this.importExportToolStripMenuItem,
                this.toolStripSeparator1,
                this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.loadToolStripMenuItem,
                this.saveToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new Size(154, 22);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Visible = false;
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Size = new Size(145, 22);
            this.loadToolStripMenuItem.Text = "Load Settings";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new Size(145, 22);
            this.saveToolStripMenuItem.Text = "Save Settings";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(151, 6);
            this.toolStripSeparator2.Visible = false;
            // 
            // importExportToolStripMenuItem
            // 
            this.importExportToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.importDescriptionsToolStripMenuItem,
                this.exportDescriptionsToolStripMenuItem});
            this.importExportToolStripMenuItem.Name = "importExportToolStripMenuItem";
            this.importExportToolStripMenuItem.Size = new Size(154, 22);
            this.importExportToolStripMenuItem.Text = "Import / Export";
            this.importExportToolStripMenuItem.Visible = false;
            // 
            // importDescriptionsToolStripMenuItem
            // 
            this.importDescriptionsToolStripMenuItem.Name = "importDescriptionsToolStripMenuItem";
            this.importDescriptionsToolStripMenuItem.Size = new Size(178, 22);
            this.importDescriptionsToolStripMenuItem.Text = "Import Descriptions";
            // 
            // exportDescriptionsToolStripMenuItem
            // 
            this.exportDescriptionsToolStripMenuItem.Name = "exportDescriptionsToolStripMenuItem";
            this.exportDescriptionsToolStripMenuItem.Size = new Size(178, 22);
            this.exportDescriptionsToolStripMenuItem.Text = "Export Descriptions";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(151, 6);
            this.toolStripSeparator1.Visible = false;
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(154, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(52, 20);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // descriptionsButton
            // 
            this.descriptionsButton.Anchor = AnchorStyles.Top;
            this.descriptionsButton.BackColor = Color.White;
            this.descriptionsButton.Enabled = false;
            this.descriptionsButton.FlatStyle = FlatStyle.Flat;
            this.descriptionsButton.ForeColor = SystemColors.ControlText;
            this.descriptionsButton.Image = ((Image)(resources.GetObject("descriptionsButton.Image")));
            this.descriptionsButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.descriptionsButton.Location = new Point(3, 74);
            this.descriptionsButton.Name = "descriptionsButton";
            this.descriptionsButton.Padding = new Padding(5, 0, 0, 0);
            this.descriptionsButton.Size = new Size(95, 36);
            this.descriptionsButton.TabIndex = 2;
            this.descriptionsButton.Text = " &Edit";
            this.descriptionsButton.TextAlign = ContentAlignment.MiddleLeft;
            this.descriptionsButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.descriptionsButton.UseVisualStyleBackColor = false;
            this.descriptionsButton.Click += new EventHandler(this.descriptionsButton_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer.BackColor = Color.WhiteSmoke;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.IsSplitterFixed = true;
            this.splitContainer.Location = new Point(0, 27);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.BackColor = Color.WhiteSmoke;
            this.splitContainer.Panel1.Controls.Add(this.connectButton);
            this.splitContainer.Panel1.Controls.Add(this.dictionaryButton);
            this.splitContainer.Panel1.Controls.Add(this.descriptionsButton);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = Color.WhiteSmoke;
            this.splitContainer.Size = new Size(580, 310);
            this.splitContainer.SplitterDistance = 98;
            this.splitContainer.TabIndex = 3;
            // 
            // connectButton
            // 
            this.connectButton.Anchor = AnchorStyles.Top;
            this.connectButton.BackColor = Color.White;
            this.connectButton.BackgroundImageLayout = ImageLayout.None;
            this.connectButton.FlatStyle = FlatStyle.Flat;
            this.connectButton.ForeColor = SystemColors.ControlText;
            this.connectButton.Image = ((Image)(resources.GetObject("connectButton.Image")));
            this.connectButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.connectButton.Location = new Point(3, 0);
            this.connectButton.Name = "connectButton";
            this.connectButton.Padding = new Padding(5, 0, 0, 0);
            this.connectButton.Size = new Size(95, 36);
            this.connectButton.TabIndex = 0;
            this.connectButton.Text = " &Connect";
            this.connectButton.TextAlign = ContentAlignment.MiddleLeft;
            this.connectButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.connectButton.UseVisualStyleBackColor = false;
            this.connectButton.Click += new EventHandler(this.connectButton_Click);
            // 
            // dictionaryButton
            // 
            this.dictionaryButton.Anchor = AnchorStyles.Top;
            this.dictionaryButton.BackColor = Color.White;
            this.dictionaryButton.Enabled = false;
            this.dictionaryButton.FlatStyle = FlatStyle.Flat;
            this.dictionaryButton.ForeColor = SystemColors.ControlText;
            this.dictionaryButton.Image = ((Image)(resources.GetObject("dictionaryButton.Image")));
            this.dictionaryButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.dictionaryButton.Location = new Point(3, 37);
            this.dictionaryButton.Name = "dictionaryButton";
            this.dictionaryButton.Padding = new Padding(5, 0, 0, 0);
            this.dictionaryButton.Size = new Size(95, 36);
            this.dictionaryButton.TabIndex = 1;
            this.dictionaryButton.Text = " C&reate";
            this.dictionaryButton.TextAlign = ContentAlignment.MiddleLeft;
            this.dictionaryButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.dictionaryButton.UseVisualStyleBackColor = false;
            this.dictionaryButton.Click += new EventHandler(this.dictionaryButton_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = Color.WhiteSmoke;
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
                this.connectionStatusLabel,
                this.serverStatusLabel,
                this.databaseStatusLabel});
            this.statusStrip1.Location = new Point(0, 340);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(584, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // connectionStatusLabel
            // 
            this.connectionStatusLabel.BackColor = Color.WhiteSmoke;
            this.connectionStatusLabel.BorderStyle = Border3DStyle.Etched;
            this.connectionStatusLabel.Name = "connectionStatusLabel";
            this.connectionStatusLabel.Size = new Size(569, 17);
            this.connectionStatusLabel.Spring = true;
            this.connectionStatusLabel.Text = "Disconnected.";
            this.connectionStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // serverStatusLabel
            // 
            this.serverStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.Left;
            this.serverStatusLabel.BorderStyle = Border3DStyle.Etched;
            this.serverStatusLabel.Name = "serverStatusLabel";
            this.serverStatusLabel.Size = new Size(116, 19);
            this.serverStatusLabel.Text = "server\\instance:port";
            this.serverStatusLabel.Visible = false;
            // 
            // databaseStatusLabel
            // 
            this.databaseStatusLabel.BorderSides = ToolStripStatusLabelBorderSides.Left;
            this.databaseStatusLabel.BorderStyle = Border3DStyle.Etched;
            this.databaseStatusLabel.Name = "databaseStatusLabel";
            this.databaseStatusLabel.Size = new Size(58, 19);
            this.databaseStatusLabel.Text = "database";
            this.databaseStatusLabel.Visible = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.ClientSize = new Size(584, 362);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.statusStrip1);
            this.DoubleBuffered = true;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new Size(600, 400);
            this.Name = "MainForm";
            this.Text = "SQL Data Dictionary";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.MainForm_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
