/*
 * Collects server, database, user name and password for a SQL Server login, builds a connection
 * string from them and tries to open it when OK is pressed. A failed open shows the error and
 * keeps the dialog up. A successful one stores the string in ConnectionString and sets
 * DialogResult to OK, which closes the dialog. Cancel closes it and leaves ConnectionString null.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using SQLDataDictionary.Views.Base;

namespace SQLDataDictionary.Views
{
    /// <summary>
    /// Asks for the server, database and login, and closes with OK only once a connection with
    /// them has opened.
    /// </summary>
    public class ConnectForm : BaseForm
    {
        private Label serverLabel;
        private TextBox serverTextBox;
        private Label databaseLabel;
        private TextBox databaseTextBox;
        private Label userLabel;
        private TextBox userTextBox;
        private Label passwordLabel;
        private TextBox passwordTextBox;
        private Button okButton;
        private Button cancelButton;

        public string ConnectionString { get; private set; }

        /// <summary>
        /// A null or empty string leaves the four boxes blank; otherwise its parts prefill them,
        /// the password included.
        /// </summary>
        public ConnectForm(string connectionString)
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(connectionString))
            {
                var builder = new SqlConnectionStringBuilder(connectionString);
                serverTextBox.Text = builder.DataSource;
                databaseTextBox.Text = builder.InitialCatalog;
                userTextBox.Text = builder.UserID;
                passwordTextBox.Text = builder.Password;
            }
        }

        /// <summary>
        /// The OK button has no DialogResult of its own, so clicking it never closes the form by
        /// itself; only the assignment at the end does, after the test open succeeds.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = serverTextBox.Text,
                InitialCatalog = databaseTextBox.Text,
                UserID = userTextBox.Text,
                Password = passwordTextBox.Text
            };

            try
            {
                Cursor = Cursors.WaitCursor;
                // The connection is opened only as a test, and the using block closes it again at
                // once.
                using (var connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Connection failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            ConnectionString = builder.ConnectionString;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.serverLabel = new Label();
            this.serverTextBox = new TextBox();
            this.databaseLabel = new Label();
            this.databaseTextBox = new TextBox();
            this.userLabel = new Label();
            this.userTextBox = new TextBox();
            this.passwordLabel = new Label();
            this.passwordTextBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            AddField(this.serverLabel, "&Server:", this.serverTextBox, 0);
            AddField(this.databaseLabel, "&Database:", this.databaseTextBox, 1);
            AddField(this.userLabel, "&User name:", this.userTextBox, 2);
            AddField(this.passwordLabel, "&Password:", this.passwordTextBox, 3);
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // okButton
            // 
            this.okButton.Location = new Point(152, 136);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 8;
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(233, 136);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            // 
            // ConnectForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(320, 171);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Connect to SQL Server";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Places rows 0 to 3 at 29 pixels apart, each label 3 pixels lower than its box so their
        /// text lines up. For example, row 2 puts its box at y 70 and its label at 73. Tab indexes
        /// run row*2 for the label and row*2+1 for the box, so the password row takes 6 and 7,
        /// ahead of OK at 8. Each label's &amp; mnemonic therefore moves focus to its own box, the
        /// next control in tab order.
        /// </summary>
        private void AddField(Label label, string text, TextBox textBox, int row)
        {
            label.AutoSize = true;
            label.Location = new Point(12, 15 + row * 29);
            label.TabIndex = row * 2;
            label.Text = text;
            textBox.Location = new Point(98, 12 + row * 29);
            textBox.Size = new Size(210, 20);
            textBox.TabIndex = row * 2 + 1;
            this.Controls.Add(label);
            this.Controls.Add(textBox);
        }
    }
}
