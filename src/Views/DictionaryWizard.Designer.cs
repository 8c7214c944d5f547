namespace SQLDataDictionary.Views
{
	partial class DictionaryWizard
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Tables");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Views");
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Procedures");
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Functions");
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.createButton = new System.Windows.Forms.Button();
			this.nextButton = new System.Windows.Forms.Button();
			this.previousButton = new System.Windows.Forms.Button();
			this.tabs = new System.Windows.Forms.TabControl();
			this.objectsTab = new System.Windows.Forms.TabPage();
			this.allObjectsButton = new System.Windows.Forms.RadioButton();
			this.specificObjectsButton = new System.Windows.Forms.RadioButton();
			this.objectList = new System.Windows.Forms.TreeView();
			this.optionsTab = new System.Windows.Forms.TabPage();
			this.triggersCheckBox = new System.Windows.Forms.CheckBox();
			this.dateCheckBox = new System.Windows.Forms.CheckBox();
			this.indexesCheckBox = new System.Windows.Forms.CheckBox();
			this.selectivityCheckBox = new System.Windows.Forms.CheckBox();
			this.referencesCheckBox = new System.Windows.Forms.CheckBox();
			this.referencedByCheckBox = new System.Windows.Forms.CheckBox();
			this.usedByCheckBox = new System.Windows.Forms.CheckBox();
			this.usedColumnsCheckBox = new System.Windows.Forms.CheckBox();
			this.rowCountsCheckBox = new System.Windows.Forms.CheckBox();
			this.locationTab = new System.Windows.Forms.TabPage();
			this.separatePageCheckBox = new System.Windows.Forms.CheckBox();
			this.folderNameLabel = new System.Windows.Forms.Label();
			this.folderNameTextBox = new System.Windows.Forms.TextBox();
			this.browseFolderButton = new System.Windows.Forms.Button();
			this.HTMLTreeSelection = new System.Windows.Forms.RadioButton();
			this.XMLSelection = new System.Windows.Forms.RadioButton();
			this.HTMLSelection = new System.Windows.Forms.RadioButton();
			this.PDFSelection = new System.Windows.Forms.RadioButton();
			this.fileNameLabel = new System.Windows.Forms.Label();
			this.fileNameTextBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.descriptions = new SQLDataDictionary.Models.Descriptions();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tabs.SuspendLayout();
			this.objectsTab.SuspendLayout();
			this.optionsTab.SuspendLayout();
			this.locationTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.descriptions)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.IsSplitterFixed = true;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.createButton);
			this.splitContainer1.Panel1.Controls.Add(this.nextButton);
			this.splitContainer1.Panel1.Controls.Add(this.previousButton);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.tabs);
			this.splitContainer1.Size = new System.Drawing.Size(584, 471);
			this.splitContainer1.SplitterDistance = 25;
			this.splitContainer1.SplitterWidth = 1;
			this.splitContainer1.TabIndex = 0;
			// 
			// createButton
			// 
			this.createButton.BackColor = System.Drawing.Color.White;
			this.createButton.Enabled = false;
			this.createButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.createButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.createButton.Location = new System.Drawing.Point(165, 0);
			this.createButton.Name = "createButton";
			this.createButton.Size = new System.Drawing.Size(75, 23);
			this.createButton.TabIndex = 2;
			this.createButton.Text = "Create";
			this.createButton.UseVisualStyleBackColor = false;
			this.createButton.Click += new System.EventHandler(this.createButton_Click);
			// 
			// nextButton
			// 
			this.nextButton.BackColor = System.Drawing.Color.White;
			this.nextButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.nextButton.Location = new System.Drawing.Point(84, 0);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(75, 23);
			this.nextButton.TabIndex = 1;
			this.nextButton.Text = "&Next >";
			this.nextButton.UseVisualStyleBackColor = false;
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// previousButton
			// 
			this.previousButton.BackColor = System.Drawing.Color.White;
			this.previousButton.Enabled = false;
			this.previousButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.previousButton.Location = new System.Drawing.Point(3, 0);
			this.previousButton.Name = "previousButton";
			this.previousButton.Size = new System.Drawing.Size(75, 23);
			this.previousButton.TabIndex = 0;
			this.previousButton.Text = "< &Previous";
			this.previousButton.UseVisualStyleBackColor = false;
			this.previousButton.Click += new System.EventHandler(this.previousButton_Click);
			// 
			// tabs
			// 
			this.tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabs.Controls.Add(this.objectsTab);
			this.tabs.Controls.Add(this.optionsTab);
			this.tabs.Controls.Add(this.locationTab);
			this.tabs.Location = new System.Drawing.Point(3, 3);
			this.tabs.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.Size = new System.Drawing.Size(578, 440);
			this.tabs.TabIndex = 0;
			this.tabs.SelectedIndexChanged += new System.EventHandler(this.tabs_SelectedIndexChanged);
			// 
			// objectsTab
			// 
			this.objectsTab.BackColor = System.Drawing.Color.WhiteSmoke;
			this.objectsTab.Controls.Add(this.allObjectsButton);
			this.objectsTab.Controls.Add(this.specificObjectsButton);
			this.objectsTab.Controls.Add(this.objectList);
			this.objectsTab.Location = new System.Drawing.Point(4, 22);
			this.objectsTab.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.objectsTab.Name = "objectsTab";
			this.objectsTab.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.objectsTab.Size = new System.Drawing.Size(570, 414);
			this.objectsTab.TabIndex = 0;
			this.objectsTab.Text = "Objects";
			// 
			// allObjectsButton
			// 
			this.allObjectsButton.AutoSize = true;
			this.allObjectsButton.Checked = true;
			this.allObjectsButton.Location = new System.Drawing.Point(6, 6);
			this.allObjectsButton.Name = "allObjectsButton";
			this.allObjectsButton.Size = new System.Drawing.Size(149, 17);
			this.allObjectsButton.TabIndex = 0;
			this.allObjectsButton.TabStop = true;
			this.allObjectsButton.Text = "Script all database objects";
			this.allObjectsButton.UseVisualStyleBackColor = true;
			// 
			// specificObjectsButton
			// 
			this.specificObjectsButton.AutoSize = true;
			this.specificObjectsButton.Location = new System.Drawing.Point(6, 29);
			this.specificObjectsButton.Name = "specificObjectsButton";
			this.specificObjectsButton.Size = new System.Drawing.Size(197, 17);
			this.specificObjectsButton.TabIndex = 1;
			this.specificObjectsButton.Text = "Script only specific database objects";
			this.specificObjectsButton.UseVisualStyleBackColor = true;
			this.specificObjectsButton.CheckedChanged += new System.EventHandler(this.specificObjectsButton_CheckedChanged);
			// 
			// objectList
			// 
			this.objectList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.objectList.BackColor = System.Drawing.Color.White;
			this.objectList.CheckBoxes = true;
			this.objectList.Enabled = false;
			this.objectList.Location = new System.Drawing.Point(4, 53);
			this.objectList.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.objectList.Name = "objectList";
			treeNode1.Name = "tableList";
			treeNode1.Text = "Tables";
			treeNode2.Name = "viewList";
			treeNode2.Text = "Views";
			treeNode3.Name = "procedureList";
			treeNode3.Text = "Procedures";
			treeNode4.Name = "functionList";
			treeNode4.Text = "Functions";
			this.objectList.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4});
			this.objectList.ShowLines = false;
			this.objectList.Size = new System.Drawing.Size(563, 354);
			this.objectList.TabIndex = 2;
			this.objectList.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.objectList_AfterCheck);
			// 
			// optionsTab
			// 
			this.optionsTab.BackColor = System.Drawing.Color.WhiteSmoke;
			this.optionsTab.Controls.Add(this.triggersCheckBox);
			this.optionsTab.Controls.Add(this.dateCheckBox);
			this.optionsTab.Controls.Add(this.indexesCheckBox);
			this.optionsTab.Controls.Add(this.selectivityCheckBox);
			this.optionsTab.Controls.Add(this.referencesCheckBox);
			this.optionsTab.Controls.Add(this.referencedByCheckBox);
			this.optionsTab.Controls.Add(this.usedByCheckBox);
			this.optionsTab.Controls.Add(this.usedColumnsCheckBox);
			this.optionsTab.Controls.Add(this.rowCountsCheckBox);
			this.optionsTab.Location = new System.Drawing.Point(4, 22);
			this.optionsTab.Name = "optionsTab";
			this.optionsTab.Padding = new System.Windows.Forms.Padding(3);
			this.optionsTab.Size = new System.Drawing.Size(570, 420);
			this.optionsTab.TabIndex = 1;
			this.optionsTab.Text = "Options";
			// 
			// triggersCheckBox
			// 
			this.triggersCheckBox.AutoSize = true;
			this.triggersCheckBox.Checked = true;
			this.triggersCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.triggersCheckBox.Location = new System.Drawing.Point(7, 53);
			this.triggersCheckBox.Name = "triggersCheckBox";
			this.triggersCheckBox.Size = new System.Drawing.Size(98, 17);
			this.triggersCheckBox.TabIndex = 9;
			this.triggersCheckBox.Text = "Include triggers";
			this.triggersCheckBox.UseVisualStyleBackColor = true;
			// 
			// dateCheckBox
			// 
			this.dateCheckBox.AutoSize = true;
			this.dateCheckBox.Checked = true;
			this.dateCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.dateCheckBox.Location = new System.Drawing.Point(7, 192);
			this.dateCheckBox.Name = "dateCheckBox";
			this.dateCheckBox.Size = new System.Drawing.Size(85, 17);
			this.dateCheckBox.TabIndex = 8;
			this.dateCheckBox.Text = "Include date";
			this.dateCheckBox.UseVisualStyleBackColor = true;
			// 
			// indexesCheckBox
			// 
			this.indexesCheckBox.AutoSize = true;
			this.indexesCheckBox.Checked = true;
			this.indexesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.indexesCheckBox.Location = new System.Drawing.Point(7, 7);
			this.indexesCheckBox.Name = "indexesCheckBox";
			this.indexesCheckBox.Size = new System.Drawing.Size(126, 17);
			this.indexesCheckBox.TabIndex = 0;
			this.indexesCheckBox.Text = "Include table indexes";
			this.indexesCheckBox.UseVisualStyleBackColor = true;
			this.indexesCheckBox.CheckedChanged += new System.EventHandler(this.indexesCheckBox_CheckedChanged);
			// 
			// selectivityCheckBox
			// 
			this.selectivityCheckBox.AutoSize = true;
			this.selectivityCheckBox.Location = new System.Drawing.Point(26, 30);
			this.selectivityCheckBox.Name = "selectivityCheckBox";
			this.selectivityCheckBox.Size = new System.Drawing.Size(147, 17);
			this.selectivityCheckBox.TabIndex = 1;
			this.selectivityCheckBox.Text = "Calculate index selectivity";
			this.selectivityCheckBox.UseVisualStyleBackColor = true;
			// 
			// referencesCheckBox
			// 
			this.referencesCheckBox.AutoSize = true;
			this.referencesCheckBox.Checked = true;
			this.referencesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.referencesCheckBox.Location = new System.Drawing.Point(7, 76);
			this.referencesCheckBox.Name = "referencesCheckBox";
			this.referencesCheckBox.Size = new System.Drawing.Size(140, 17);
			this.referencesCheckBox.TabIndex = 2;
			this.referencesCheckBox.Text = "Include table references";
			this.referencesCheckBox.UseVisualStyleBackColor = true;
			this.referencesCheckBox.CheckedChanged += new System.EventHandler(this.referencesCheckBox_CheckedChanged);
			// 
			// referencedByCheckBox
			// 
			this.referencedByCheckBox.AutoSize = true;
			this.referencedByCheckBox.Checked = true;
			this.referencedByCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.referencedByCheckBox.Location = new System.Drawing.Point(26, 99);
			this.referencedByCheckBox.Name = "referencedByCheckBox";
			this.referencedByCheckBox.Size = new System.Drawing.Size(129, 17);
			this.referencedByCheckBox.TabIndex = 3;
			this.referencedByCheckBox.Text = "Include referenced by";
			this.referencedByCheckBox.UseVisualStyleBackColor = true;
			// 
			// usedByCheckBox
			// 
			this.usedByCheckBox.AutoSize = true;
			this.usedByCheckBox.Checked = true;
			this.usedByCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.usedByCheckBox.Location = new System.Drawing.Point(7, 122);
			this.usedByCheckBox.Name = "usedByCheckBox";
			this.usedByCheckBox.Size = new System.Drawing.Size(125, 17);
			this.usedByCheckBox.TabIndex = 4;
			this.usedByCheckBox.Text = "Include object usage";
			this.usedByCheckBox.UseVisualStyleBackColor = true;
			this.usedByCheckBox.CheckedChanged += new System.EventHandler(this.usedByCheckBox_CheckedChanged);
			// 
			// usedColumnsCheckBox
			// 
			this.usedColumnsCheckBox.AutoSize = true;
			this.usedColumnsCheckBox.Location = new System.Drawing.Point(26, 145);
			this.usedColumnsCheckBox.Name = "usedColumnsCheckBox";
			this.usedColumnsCheckBox.Size = new System.Drawing.Size(144, 17);
			this.usedColumnsCheckBox.TabIndex = 6;
			this.usedColumnsCheckBox.Text = "Include usage by column";
			this.usedColumnsCheckBox.UseVisualStyleBackColor = true;
			// 
			// rowCountsCheckBox
			// 
			this.rowCountsCheckBox.AutoSize = true;
			this.rowCountsCheckBox.Checked = true;
			this.rowCountsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.rowCountsCheckBox.Location = new System.Drawing.Point(7, 168);
			this.rowCountsCheckBox.Name = "rowCountsCheckBox";
			this.rowCountsCheckBox.Size = new System.Drawing.Size(142, 17);
			this.rowCountsCheckBox.TabIndex = 5;
			this.rowCountsCheckBox.Text = "Include table row counts";
			this.rowCountsCheckBox.UseVisualStyleBackColor = true;
			// 
			// locationTab
			// 
			this.locationTab.BackColor = System.Drawing.Color.WhiteSmoke;
			this.locationTab.Controls.Add(this.separatePageCheckBox);
			this.locationTab.Controls.Add(this.folderNameLabel);
			this.locationTab.Controls.Add(this.folderNameTextBox);
			this.locationTab.Controls.Add(this.browseFolderButton);
			this.locationTab.Controls.Add(this.HTMLTreeSelection);
			this.locationTab.Controls.Add(this.XMLSelection);
			this.locationTab.Controls.Add(this.HTMLSelection);
			this.locationTab.Controls.Add(this.PDFSelection);
			this.locationTab.Controls.Add(this.fileNameLabel);
			this.locationTab.Controls.Add(this.fileNameTextBox);
			this.locationTab.Controls.Add(this.browseButton);
			this.locationTab.Location = new System.Drawing.Point(4, 22);
			this.locationTab.Name = "locationTab";
			this.locationTab.Size = new System.Drawing.Size(570, 420);
			this.locationTab.TabIndex = 2;
			this.locationTab.Text = "Location";
			// 
			// separatePageCheckBox
			// 
			this.separatePageCheckBox.AutoSize = true;
			this.separatePageCheckBox.Location = new System.Drawing.Point(26, 29);
			this.separatePageCheckBox.Name = "separatePageCheckBox";
			this.separatePageCheckBox.Size = new System.Drawing.Size(146, 17);
			this.separatePageCheckBox.TabIndex = 10;
			this.separatePageCheckBox.Text = "Separate page per object";
			this.separatePageCheckBox.UseVisualStyleBackColor = true;
			// 
			// folderNameLabel
			// 
			this.folderNameLabel.AutoSize = true;
			this.folderNameLabel.Enabled = false;
			this.folderNameLabel.Location = new System.Drawing.Point(3, 154);
			this.folderNameLabel.Name = "folderNameLabel";
			this.folderNameLabel.Size = new System.Drawing.Size(39, 13);
			this.folderNameLabel.TabIndex = 7;
			this.folderNameLabel.Text = "Folder:";
			// 
			// folderNameTextBox
			// 
			this.folderNameTextBox.BackColor = System.Drawing.Color.White;
			this.folderNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.folderNameTextBox.Enabled = false;
			this.folderNameTextBox.Location = new System.Drawing.Point(63, 151);
			this.folderNameTextBox.Name = "folderNameTextBox";
			this.folderNameTextBox.Size = new System.Drawing.Size(291, 20);
			this.folderNameTextBox.TabIndex = 8;
			this.folderNameTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
			// 
			// browseFolderButton
			// 
			this.browseFolderButton.BackColor = System.Drawing.Color.White;
			this.browseFolderButton.Enabled = false;
			this.browseFolderButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.browseFolderButton.ForeColor = System.Drawing.Color.Black;
			this.browseFolderButton.Location = new System.Drawing.Point(360, 151);
			this.browseFolderButton.Name = "browseFolderButton";
			this.browseFolderButton.Size = new System.Drawing.Size(26, 20);
			this.browseFolderButton.TabIndex = 9;
			this.browseFolderButton.Text = "...";
			this.browseFolderButton.UseVisualStyleBackColor = false;
			this.browseFolderButton.Click += new System.EventHandler(this.browseFolderButton_Click);
			// 
			// HTMLTreeSelection
			// 
			this.HTMLTreeSelection.AutoSize = true;
			this.HTMLTreeSelection.Location = new System.Drawing.Point(6, 128);
			this.HTMLTreeSelection.Name = "HTMLTreeSelection";
			this.HTMLTreeSelection.Size = new System.Drawing.Size(80, 17);
			this.HTMLTreeSelection.TabIndex = 3;
			this.HTMLTreeSelection.Text = "HTML Tree";
			this.HTMLTreeSelection.UseVisualStyleBackColor = true;
			this.HTMLTreeSelection.CheckedChanged += new System.EventHandler(this.Selection_CheckedChanged);
			// 
			// XMLSelection
			// 
			this.XMLSelection.AutoSize = true;
			this.XMLSelection.Location = new System.Drawing.Point(6, 74);
			this.XMLSelection.Name = "XMLSelection";
			this.XMLSelection.Size = new System.Drawing.Size(47, 17);
			this.XMLSelection.TabIndex = 2;
			this.XMLSelection.Text = "XML";
			this.XMLSelection.UseVisualStyleBackColor = true;
			this.XMLSelection.CheckedChanged += new System.EventHandler(this.Selection_CheckedChanged);
			// 
			// HTMLSelection
			// 
			this.HTMLSelection.AutoSize = true;
			this.HTMLSelection.Location = new System.Drawing.Point(6, 51);
			this.HTMLSelection.Name = "HTMLSelection";
			this.HTMLSelection.Size = new System.Drawing.Size(55, 17);
			this.HTMLSelection.TabIndex = 1;
			this.HTMLSelection.Text = "HTML";
			this.HTMLSelection.UseVisualStyleBackColor = true;
			this.HTMLSelection.CheckedChanged += new System.EventHandler(this.Selection_CheckedChanged);
			// 
			// PDFSelection
			// 
			this.PDFSelection.AutoSize = true;
			this.PDFSelection.Checked = true;
			this.PDFSelection.Location = new System.Drawing.Point(6, 6);
			this.PDFSelection.Name = "PDFSelection";
			this.PDFSelection.Size = new System.Drawing.Size(46, 17);
			this.PDFSelection.TabIndex = 0;
			this.PDFSelection.TabStop = true;
			this.PDFSelection.Text = "PDF";
			this.PDFSelection.UseVisualStyleBackColor = true;
			this.PDFSelection.CheckedChanged += new System.EventHandler(this.Selection_CheckedChanged);
			// 
			// fileNameLabel
			// 
			this.fileNameLabel.AutoSize = true;
			this.fileNameLabel.Location = new System.Drawing.Point(3, 105);
			this.fileNameLabel.Name = "fileNameLabel";
			this.fileNameLabel.Size = new System.Drawing.Size(55, 13);
			this.fileNameLabel.TabIndex = 4;
			this.fileNameLabel.Text = "File name:";
			// 
			// fileNameTextBox
			// 
			this.fileNameTextBox.BackColor = System.Drawing.Color.White;
			this.fileNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.fileNameTextBox.Location = new System.Drawing.Point(63, 102);
			this.fileNameTextBox.Name = "fileNameTextBox";
			this.fileNameTextBox.Size = new System.Drawing.Size(291, 20);
			this.fileNameTextBox.TabIndex = 5;
			this.fileNameTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
			// 
			// browseButton
			// 
			this.browseButton.BackColor = System.Drawing.Color.White;
			this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.browseButton.Location = new System.Drawing.Point(360, 102);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(26, 20);
			this.browseButton.TabIndex = 6;
			this.browseButton.Text = "...";
			this.browseButton.UseVisualStyleBackColor = false;
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "pdf";
			this.saveFileDialog.Filter = "PDF files|*.pdf|All files|*.*";
			this.saveFileDialog.OverwritePrompt = false;
			this.saveFileDialog.Title = "Data Dictionary File Location";
			// 
			// descriptions
			// 
			this.descriptions.DataSetName = "Data";
			this.descriptions.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// DictionaryWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.Name = "DictionaryWizard";
			this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this.Size = new System.Drawing.Size(584, 473);
			this.Load += new System.EventHandler(this.DictionaryWizard_Load);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.tabs.ResumeLayout(false);
			this.objectsTab.ResumeLayout(false);
			this.objectsTab.PerformLayout();
			this.optionsTab.ResumeLayout(false);
			this.optionsTab.PerformLayout();
			this.locationTab.ResumeLayout(false);
			this.locationTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.descriptions)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TabControl tabs;
		private System.Windows.Forms.TabPage objectsTab;
		private System.Windows.Forms.TabPage optionsTab;
		private System.Windows.Forms.Button previousButton;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button createButton;
		private System.Windows.Forms.TabPage locationTab;
		private System.Windows.Forms.RadioButton specificObjectsButton;
		private System.Windows.Forms.RadioButton allObjectsButton;
		private System.Windows.Forms.CheckBox usedByCheckBox;
		private System.Windows.Forms.CheckBox rowCountsCheckBox;
		private System.Windows.Forms.CheckBox selectivityCheckBox;
		private System.Windows.Forms.CheckBox referencedByCheckBox;
		private System.Windows.Forms.CheckBox referencesCheckBox;
		private System.Windows.Forms.CheckBox indexesCheckBox;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.TextBox fileNameTextBox;
		private System.Windows.Forms.Label fileNameLabel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private Models.Descriptions descriptions;
		private System.Windows.Forms.TreeView objectList;
		private System.Windows.Forms.CheckBox usedColumnsCheckBox;
		private System.Windows.Forms.RadioButton HTMLSelection;
		private System.Windows.Forms.RadioButton PDFSelection;
		private System.Windows.Forms.CheckBox dateCheckBox;
		private System.Windows.Forms.RadioButton XMLSelection;
		private System.Windows.Forms.Label folderNameLabel;
		private System.Windows.Forms.TextBox folderNameTextBox;
		private System.Windows.Forms.Button browseFolderButton;
		private System.Windows.Forms.RadioButton HTMLTreeSelection;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.CheckBox separatePageCheckBox;
		private System.Windows.Forms.CheckBox triggersCheckBox;
	}
}
