/*
 * Runs a three-tab wizard (objects, options, location) that turns the user's choices into a data
 * dictionary file or folder. Previous and Next move the tab index, and the tab-change handler
 * keeps those buttons in range and fills a default output path on the last tab. Choosing specific
 * objects reads object names from the database into a checkable tree; each node carries its schema
 * and name, which become the object filter when the dictionary is built. Create checks for
 * overwrites, then builds objects, then a database model, then a writer for the chosen format,
 * with status events feeding a popup throughout. The connection string set by the second
 * constructor is read by the builders and used to derive default file and folder names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using SQLDataDictionary.Builders;
using SQLDataDictionary.Containers;
using SQLDataDictionary.DictionaryWriters;
using SQLDataDictionary.Properties;
using SQLDataDictionary.Views.Base;

namespace SQLDataDictionary.Views
{
	public partial class DictionaryWizard : BaseControl
	{
		/// <summary>
		/// Output formats, one per radio button on the Location tab.
		/// </summary>
		private enum FileType
		{
			PDF,
			HTML,
			XML,
			HTMLTree,
		}

		/// <summary>
		/// Save-dialog filter, in the dialog's "description|pattern" pair format, and the extension
		/// without its leading dot.
		/// </summary>
		private struct FileTypeSetting
		{
			public string Filter;
			public string Extension;
		}

		/// <summary>
		/// Stored in each object tree node's Tag so the schema and name can be read back without
		/// parsing the node text.
		/// </summary>
		private struct NodeObject
		{
			public string Schema;
			public string Name;
		}

		#region Variable Declarations

		/// <summary>
		/// Stays null when the parameterless constructor is used; the builders and every
		/// default-name calculation read it.
		/// </summary>
		private string connectionString;

		/// <summary>
		/// Has entries for PDF, HTML and XML only; the HTML tree format writes to a folder and
		/// never calls SetFileTypeSettings.
		/// </summary>
		private readonly Dictionary<FileType, FileTypeSetting> fileTypeSettings =
			new Dictionary<FileType, FileTypeSetting>
				{
					{
						FileType.PDF,
						new FileTypeSetting { Filter = "PDF files|*.pdf|All files|*.*", Extension = "pdf" }
					},
					{
						FileType.HTML,
						new FileTypeSetting { Filter = "HTML files|*.html|All files|*.*", Extension = "html" }
					},
					{
						FileType.XML,
						new FileTypeSetting { Filter = "XML files|*.xml|All files|*.*", Extension = "xml" }
					}
				};

		#endregion

		#region Constructors

		public DictionaryWizard()
		{
			InitializeComponent();
		}

		public DictionaryWizard(string connectionString) : this()
		{
			this.connectionString = connectionString;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Moving the index raises tabs_SelectedIndexChanged, which disables this button on the
		/// first tab, so the index stays in range.
		/// </summary>
		private void previousButton_Click(object sender, EventArgs e)
		{
			tabs.SelectedIndex--;
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			tabs.SelectedIndex++;
		}

		/// <summary>
		/// Each time the button becomes checked, the descriptions are reloaded and all four groups
		/// are cleared and refilled, so earlier ticks are lost.
		/// </summary>
		private void specificObjectsButton_CheckedChanged(object sender, EventArgs e)
		{
			if (specificObjectsButton.Checked)
			{
				Execute(
					() =>
						{
							var builder = new DescriptionsBuilder(new DescriptionsBuilderSettings { ConnectionString = connectionString });
							builder.FillDescriptions(descriptions);

							// For each type of descriptions, fill the object tree
							objectList.Nodes["tableList"].Nodes.Clear();
							// Nodes are sorted by schema, then by name, and shown as
							// "schema.name".
							objectList.Nodes["tableList"].Nodes.AddRange(
								descriptions.tables.Cast<Models.Descriptions.tablesRow>()
								.OrderBy(table => table.Schema)
								.ThenBy(table => table._Table)
								.Select(
									table =>
										{
											var parentNode = new TreeNode(string.Format("{0}.{1}", table.Schema, table._Table));
											parentNode.Tag = new NodeObject { Schema = table.Schema, Name = table._Table };
											return parentNode;
										})
								.ToArray());

							objectList.Nodes["viewList"].Nodes.Clear();
							objectList.Nodes["viewList"].Nodes.AddRange(
								descriptions.views.Cast<Models.Descriptions.viewsRow>()
								.OrderBy(view => view.Schema)
								.ThenBy(view => view.View)
								.Select(
									view =>
										{
											var parentNode = new TreeNode(string.Format("{0}.{1}", view.Schema, view.View));
											parentNode.Tag = new NodeObject { Schema = view.Schema, Name = view.View };
											return parentNode;
										})
								.ToArray());

							objectList.Nodes["procedureList"].Nodes.Clear();
							objectList.Nodes["procedureList"].Nodes.AddRange(
								descriptions.procedures.Cast<Models.Descriptions.proceduresRow>()
								.OrderBy(procedure => procedure.Schema)
								.ThenBy(procedure => procedure.Procedure)
								.Select(
									procedure =>
										{
											var parentNode = new TreeNode(string.Format("{0}.{1}", procedure.Schema, procedure.Procedure));
											parentNode.Tag = new NodeObject { Schema = procedure.Schema, Name = procedure.Procedure };
											return parentNode;
										})
								.ToArray());

							objectList.Nodes["functionList"].Nodes.Clear();
							objectList.Nodes["functionList"].Nodes.AddRange(
								descriptions.functions.Cast<Models.Descriptions.functionsRow>()
								.OrderBy(function => function.Schema)
								.ThenBy(function => function.Function)
								.Select(
									function =>
										{
											var parentNode = new TreeNode(string.Format("{0}.{1}", function.Schema, function.Function));
											parentNode.Tag = new NodeObject { Schema = function.Schema, Name = function.Function };
											return parentNode;
										})
								.ToArray());
						});

				// Both branches tie the tree's enabled state to this button, so choosing "all
				// objects" greys the tree out again.
				objectList.Enabled = specificObjectsButton.Checked;
			}
			else
			{
				objectList.Enabled = specificObjectsButton.Checked;
			}
		}

		/// <summary>
		/// The sub-option stays checked while disabled; LoadDatabaseUsingFormSettings ANDs it with
		/// its parent, so it has no effect then.
		/// </summary>
		private void indexesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			selectivityCheckBox.Enabled = indexesCheckBox.Checked;
		}

		private void referencesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			referencedByCheckBox.Enabled = referencesCheckBox.Checked;
		}

		private void usedByCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			usedColumnsCheckBox.Enabled = usedByCheckBox.Checked;
		}

		/// <summary>
		/// With three tabs, index 0 disables Previous and index 2 disables Next.
		/// </summary>
		private void tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			previousButton.Enabled = tabs.SelectedIndex > 0;
			nextButton.Enabled = tabs.SelectedIndex < tabs.TabCount - 1;

			// On the last tab an empty file name gets a default, e.g. Initial Catalog "Sales" with
			// DefaultExt "pdf" gives "<Documents>\Sales.pdf".
			if (tabs.SelectedIndex == tabs.TabCount - 1 && fileNameTextBox.Text == "")
			{
				fileNameTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
				                       + "\\" + new SqlConnectionStringBuilder(connectionString).InitialCatalog
				                       + "." + saveFileDialog.DefaultExt;
			}
		}

		/// <summary>
		/// A declined overwrite ends here with nothing written.
		/// </summary>
		private void createButton_Click(object sender, EventArgs e)
		{
			if (ValidateOverwrite())
			{
				// Set only after WriteDictionary returns, so the view prompt appears only after a
				// successful write.
				var fileWritten = false;
				Execute(
					() =>
					{
						var status = new StatusPopup();

						try
						{
							// Clear out status file
							try
							{
								// Removes the previous status file so it holds only errors from
								// this run.
								var status_file = new FileInfo(
									Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create)
									+ "/Ralnenix_Inc/SQLDataDictionary/status.txt");
								if (!status_file.Directory.Exists)
								{
									status_file.Directory.Create();
								}

								if (status_file.Exists)
								{
									status_file.Delete();
								}
							}
							catch (Exception ex)
							{
								// If this fails...who cares?
							}


							status.Show(this);

							// The database is fully loaded before the writer is built; both report
							// progress to the same popup.
							var db = LoadDatabaseUsingFormSettings(status);
							var writer = GetDictionaryWriterUsingFormSettings(db, status);
							writer.WriteDictionary();
							fileWritten = true;

							status.Close();
						}
						catch (Exception ex)
						{
							// The popup is closed before the message box so it does not sit over
							// the error.
							status.Close();
							try
							{
								var status_file = new FileInfo(
									Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create)
									+ "/Ralnenix_Inc/SQLDataDictionary/status.txt");
								using (var w = new StreamWriter(status_file.FullName, true))
								{
									// Appends the full exception text with a UTC timestamp in RFC
									// 1123 form ("R").
									w.WriteLine(DateTime.UtcNow.ToString("R") + ": " + ex.ToString());
								}
							}
							catch (Exception e2)
							{
								// If this fails...who cares?
							}
							MessageBox.Show(this, ex.Message, "Dictionary creation error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}

						// Ask user if he/she wants to view the document
						if (fileWritten && MessageBox.Show(this, "Would you like to view the data dictionary now?", "View data dictionary", MessageBoxButtons.YesNo) == DialogResult.Yes)
						{
							if (PDFSelection.Checked || HTMLSelection.Checked || XMLSelection.Checked)
							{
								// Opens the written file with whatever program the system
								// associates with its extension.
								Process.Start(fileNameTextBox.Text);
							}
							else if (HTMLTreeSelection.Checked)
							{
								// The tree output is opened through its index.html in the chosen
								// folder.
								Process.Start(folderNameTextBox.Text + @"\index.html");
							}
						}
					});
			}
		}

		/// <summary>
		/// Picks the writer by which format radio button is checked; only PDF receives the
		/// separate-page option.
		/// </summary>
		private IDictionaryWriter GetDictionaryWriterUsingFormSettings(Database db, StatusPopup status)
		{
			// Generate dictionary writer
			IDictionaryWriter dictionaryWriter = null;
			if (HTMLSelection.Checked)
			{
				dictionaryWriter = new DictionaryWriters.HTML.HTMLDictionaryWriter(
					db,
					new DictionaryWriters.HTML.HTMLDictionaryWriterSettings
						{
							FileName = fileNameTextBox.Text,
							IncludeGeneratedDate = dateCheckBox.Checked
						});
			}
			else if (PDFSelection.Checked)
			{
				dictionaryWriter = new DictionaryWriters.PDF.PDFDictionaryWriter(
					db,
					new DictionaryWriters.PDF.PDFDictionaryWriterSettings
						{
							FileName = fileNameTextBox.Text,
							IncludeGeneratedDate = dateCheckBox.Checked,
							PutEachObjectOnSeparatePage = separatePageCheckBox.Checked
						});
			}
			else if (XMLSelection.Checked)
			{
				dictionaryWriter = new DictionaryWriters.XML.XMLDictionaryWriter(
					db,
					new DictionaryWriters.XML.XMLDictionaryWriterSettings
						{
							FileName = fileNameTextBox.Text,
							IncludeGeneratedDate = dateCheckBox.Checked
						});
			}
			else if (HTMLTreeSelection.Checked)
			{
				dictionaryWriter = new DictionaryWriters.HTMLTree.HTMLTreeDictionaryWriter(
					db,
					new DictionaryWriters.HTMLTree.HTMLTreeDictionaryWriterSettings
					{
						Folder = folderNameTextBox.Text,
						IncludeGeneratedDate = dateCheckBox.Checked
					});
			}

			// Wire up status events from dictionary writer
			dictionaryWriter.StatusUpdate += status.UpdateStatus;

			return dictionaryWriter;
		}

		/// <summary>
		/// Objects are gathered first by ObjectsBuilder, then DatabaseBuilder builds the model from
		/// them and LoadDatabase returns it.
		/// </summary>
		private Database LoadDatabaseUsingFormSettings(StatusPopup status)
		{
			// Generate database objects builder
			var objectsBuilder =
				new ObjectsBuilder(
					new ObjectsBuilderSettings
						{
							// Connection string
							ConnectionString = connectionString,
							// Dictionary options
							IncludeTriggers = triggersCheckBox.Checked,
							IncludeIndexSelectivity = (indexesCheckBox.Checked && selectivityCheckBox.Checked),
							IncludeReferences = referencesCheckBox.Checked,
							IncludeUsedBy = usedByCheckBox.Checked,
							// Indexes are already included
							IncludeViews = true,
							IncludeProcedures = true,
							IncludeFunctions = true,
							// Objects
							OnlyObjects = (allObjectsButton.Checked
								? null
								: objectList.Nodes["tableList"].Nodes.Cast<TreeNode>().Where(node => node.Checked).Select(node => new DatabaseObject { Schema = ((NodeObject)node.Tag).Schema, Name = ((NodeObject)node.Tag).Name })
									.Union(objectList.Nodes["viewList"].Nodes.Cast<TreeNode>().Where(node => node.Checked).Select(node => new DatabaseObject { Schema = ((NodeObject)node.Tag).Schema, Name = ((NodeObject)node.Tag).Name }))
									.Union(objectList.Nodes["procedureList"].Nodes.Cast<TreeNode>().Where(node => node.Checked).Select(node => new DatabaseObject { Schema = ((NodeObject)node.Tag).Schema, Name = ((NodeObject)node.Tag).Name }))
									.Union(objectList.Nodes["functionList"].Nodes.Cast<TreeNode>().Where(node => node.Checked).Select(node => new DatabaseObject { Schema = ((NodeObject)node.Tag).Schema, Name = ((NodeObject)node.Tag).Name }))
									.ToArray()),
							// Exclude objects
							ExcludeObjects = null,
						});

			// Wire up status events from objects builder
			objectsBuilder.StatusUpdate += status.UpdateStatus;

			// Generate database builder
			var databaseBuilder =
				new DatabaseBuilder(
					new DatabaseBuilderSettings
						{
							// Dictionary options
							IncludeIndexes = indexesCheckBox.Checked,
							IncludeRowCounts = rowCountsCheckBox.Checked,
							IncludeUsedColumns = (usedByCheckBox.Checked && usedColumnsCheckBox.Checked),
							IncludeReferencedBy = (referencesCheckBox.Checked && referencedByCheckBox.Checked)
						},
					objectsBuilder.GetObjects());

			// Wire up status events from database builder
			databaseBuilder.StatusUpdate += status.UpdateStatus;

			return databaseBuilder.LoadDatabase();
		}

		/// <summary>
		/// Disables the parent form and shows a wait cursor while the action runs; finally restores
		/// both even when the action throws, and the exception still propagates. Needs the control
		/// to be hosted in a form.
		/// </summary>
		private void Execute(Action action)
		{
			ParentForm.Cursor = Cursors.WaitCursor;
			ParentForm.Enabled = false;

			try
			{
				action();
			}
			finally
			{
				ParentForm.Cursor = Cursors.Default;
				ParentForm.Enabled = true;
			}
		}

		/// <summary>
		/// Checking a top-level group sets every child to the same state. Each child change raises
		/// this event again at level 1, where it does nothing, so it does not recurse further.
		/// </summary>
		private void objectList_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Level == 0)
			{
				foreach (TreeNode node in e.Node.Nodes)
				{
					node.Checked = e.Node.Checked;
				}
			}
		}

		/// <summary>
		/// Fires for both the button being unchecked and the one being checked; it reads the
		/// current radio state rather than the sender, so both calls give the same result.
		/// </summary>
		private void Selection_CheckedChanged(object sender, EventArgs e)
		{
			if (PDFSelection.Checked)
			{
				SetFileTypeSettings(FileType.PDF);
				separatePageCheckBox.Enabled = true;
			}
			else if (HTMLSelection.Checked)
			{
				SetFileTypeSettings(FileType.HTML);
				separatePageCheckBox.Enabled = false;
			}
			else if (XMLSelection.Checked)
			{
				SetFileTypeSettings(FileType.XML);
				separatePageCheckBox.Enabled = false;
			}
			else if (HTMLTreeSelection.Checked)
			{
					// The tree format writes to a folder, so the file inputs are disabled and the
					// folder inputs enabled.
					fileNameLabel.Enabled = false;
					fileNameTextBox.Enabled = false;
					browseButton.Enabled = false;
					separatePageCheckBox.Enabled = false;

					folderNameLabel.Enabled = true;
					folderNameTextBox.Enabled = true;
					browseFolderButton.Enabled = true;

					// An empty folder defaults to "<Documents>\<Initial Catalog>".
					if (folderNameTextBox.Text.Length == 0)
					{
						folderNameTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
						+ "\\" + new SqlConnectionStringBuilder(connectionString).InitialCatalog;
					}
			}
		}

		/// <summary>
		/// Updates the save dialog for the format, rewrites the typed path's extension, and enables
		/// the file inputs in place of the folder inputs.
		/// </summary>
		private void SetFileTypeSettings(FileType type)
		{
			var extension = fileTypeSettings[type].Extension;
			saveFileDialog.Filter = fileTypeSettings[type].Filter;
			saveFileDialog.DefaultExt = extension;

			var path = fileNameTextBox.Text;
			if (path != "" && new FileInfo(path).Extension != extension)
			{
				var file = new FileInfo(path);
				var oldExtension = file.Extension;
				// E.g. "C:\docs\Sales.pdf" switched to HTML: removing ".pdf" gives
				// "C:\docs\Sales", TrimEnd leaves it unchanged, and the result is
				// "C:\docs\Sales.html".
				var newPath = path.Substring(0, path.Length - oldExtension.Length);
				newPath = newPath.TrimEnd('.');
				newPath += "." + extension;
				fileNameTextBox.Text = newPath;
			}

			fileNameLabel.Enabled = true;
			fileNameTextBox.Enabled = true;
			browseButton.Enabled = true;

			folderNameLabel.Enabled = false;
			folderNameTextBox.Enabled = false;
			browseFolderButton.Enabled = false;
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			// If the typed path's folder exists, the dialog opens there with just the file name;
			// otherwise the whole text is offered as the name.
			if (fileNameTextBox.Text != "")
			{
				if (new FileInfo(fileNameTextBox.Text).Directory.Exists)
				{
					saveFileDialog.InitialDirectory = new FileInfo(fileNameTextBox.Text).Directory.FullName;
					saveFileDialog.FileName = new FileInfo(fileNameTextBox.Text).Name;
				}
				else
				{
					saveFileDialog.FileName = fileNameTextBox.Text;
				}
			}
			else
			{
				// With no path typed yet, the suggested name is "<Initial Catalog>.<current
				// extension>".
				saveFileDialog.FileName = new SqlConnectionStringBuilder(connectionString).InitialCatalog
				                          + "." + saveFileDialog.DefaultExt;
			}

			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				fileNameTextBox.Text = saveFileDialog.FileName;
			}
		}

		private void browseFolderButton_Click(object sender, EventArgs e)
		{
			// Pre-selects the current folder so the dialog opens on it.
			if (folderNameTextBox.Text.Length > 0)
				folderBrowserDialog.SelectedPath = folderNameTextBox.Text;

			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				folderNameTextBox.Text = folderBrowserDialog.SelectedPath;
			}
		}

		/// <summary>
		/// Create is enabled only when the input for the selected format is non-empty: the folder
		/// box for the HTML tree, the file box for PDF, HTML and XML.
		/// </summary>
		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			var newCreateEnabledValue =
				(HTMLTreeSelection.Checked && folderNameTextBox.Text.Length > 0)
					||
					((PDFSelection.Checked || HTMLSelection.Checked || XMLSelection.Checked) && fileNameTextBox.Text.Length > 0);

			if (createButton.Enabled != newCreateEnabledValue)
			{
				createButton.Enabled = newCreateEnabledValue;
			}
		}

		/// <summary>
		/// Returns true when the target does not exist or the user agrees to replace it; if no
		/// format is checked it returns false.
		/// </summary>
		private bool ValidateOverwrite()
		{
			var response = false;

			if (PDFSelection.Checked || HTMLSelection.Checked || XMLSelection.Checked)
			{
				if (File.Exists(fileNameTextBox.Text))
				{
					response = (MessageBox.Show(
							this,
							new FileInfo(fileNameTextBox.Text).Name + " already exists.\nDo you want to replace it?",
							"Confirm overwrite?",
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Warning) == DialogResult.Yes);
				}
				else
				{
					response = true;
				}
			}
			else if (HTMLTreeSelection.Checked)
			{
				if (Directory.Exists(folderNameTextBox.Text))
				{
					// For a folder, FileInfo.Name gives its last path segment for the prompt.
					response = (MessageBox.Show(
							this,
							new FileInfo(folderNameTextBox.Text).Name + " already exists.\nDo you want to replace it?",
							"Confirm overwrite?",
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Warning) == DialogResult.Yes);
				}
				else
				{
					response = true;
				}
			}

			return response;
		}

		private void DictionaryWizard_Load(object sender, EventArgs e)
		{
			// In demo mode only PDF stays selectable; PDF is checked by default in the designer,
			// so a valid format remains selected.
			if( Settings.Default.IsDemo )
			{
				// Disable non-PDF output formats
				HTMLSelection.Enabled = false;
				HTMLSelection.Text += " (disabled in demo version)";

				XMLSelection.Enabled = false;
				XMLSelection.Text += " (disabled in demo version)";

				HTMLTreeSelection.Enabled = false;
				HTMLTreeSelection.Text += " (disabled in demo version)";

			}
		}

		#endregion
	}
}
