/*
 * Modal dialog with a text block loaded from resources, a purchase link and a single button that
 * closes it.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SQLDataDictionary.Views.Base;

namespace SQLDataDictionary.Views
{
    public class NagForm : Form, INagView
    {
        private IContainer components;
        private Label label1;
        private Button continueButton;
        private LinkLabel buyLinkLabel;

        public NagForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Blocks the caller until the dialog closes. The continue button carries
        /// DialogResult.Cancel and is both AcceptButton and CancelButton, so Enter, Esc or a click
        /// all close it.
        /// </summary>
        public void Show(Form parentView)
        {
            ShowDialog(parentView);
        }

        private void buyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hands the address to the shell, which opens it in the default browser.
            Process.Start("https://www.shop-vendor.example/purchase.php");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NagForm));
            this.label1 = new Label();
            this.continueButton = new Button();
            this.buyLinkLabel = new LinkLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.Location = new Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(394, 179);
            this.label1.TabIndex = 0;
            this.label1.Text = resources.GetString("label1.Text");
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // continueButton
            // 
            this.continueButton.Anchor = AnchorStyles.Bottom;
            this.continueButton.BackColor = Color.White;
            this.continueButton.DialogResult = DialogResult.Cancel;
            this.continueButton.FlatStyle = FlatStyle.Popup;
            this.continueButton.Location = new Point(150, 224);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new Size(118, 23);
            this.continueButton.TabIndex = 1;
            this.continueButton.Text = "Continue Evaluation";
            this.continueButton.UseVisualStyleBackColor = false;
            // 
            // buyLinkLabel
            // 
            this.buyLinkLabel.Anchor = AnchorStyles.Top;
            this.buyLinkLabel.AutoSize = true;
            this.buyLinkLabel.Location = new Point(161, 196);
            this.buyLinkLabel.Name = "buyLinkLabel";
            this.buyLinkLabel.Size = new Size(97, 13);
            this.buyLinkLabel.TabIndex = 6;
            this.buyLinkLabel.TabStop = true;
            this.buyLinkLabel.Text = "Purchase Licenses";
            this.buyLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.buyLinkLabel_LinkClicked);
            // 
            // NagForm
            // 
            this.AcceptButton = this.continueButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.CancelButton = this.continueButton;
            this.ClientSize = new Size(419, 259);
            this.Controls.Add(this.buyLinkLabel);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NagForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
