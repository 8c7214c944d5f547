/*
 * Fixed dialog that shows the product name and version on two lines from the assembly's
 * attributes, with one OK button that answers both Enter and Escape.
 */
using System.Drawing;
using System.Windows.Forms;
using SQLDataDictionary.Views.Base;

namespace SQLDataDictionary.Views
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public class AboutForm : BaseForm
    {
        private Label nameLabel;
        private Button okButton;

        public AboutForm()
        {
            InitializeComponent();
            nameLabel.Text = Application.ProductName + "\nVersion " + Application.ProductVersion;
        }

        private void InitializeComponent()
        {
            this.nameLabel = new Label();
            this.okButton = new Button();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.Location = new Point(12, 12);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new Size(256, 48);
            this.nameLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(102, 70);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.Text = "OK";
            // 
            // AboutForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.okButton;
            this.ClientSize = new Size(280, 105);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
