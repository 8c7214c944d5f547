/*
 * Small borderless-style window that shows a single status line while other work runs. Each update
 * is also appended, with a UTC timestamp, to a text file under the user's local application data
 * folder.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SQLDataDictionary.Core.Util;

namespace SQLDataDictionary.Views
{



    public class StatusPopup : Form
    {
        private IContainer components;
        private Label statusText;

        public StatusPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event handler with the signature of a status event. Any failure while writing the log
        /// file is swallowed, so logging never stops the on-screen update.
        /// </summary>
        public void UpdateStatus(object sender, StatusUpdateEventArgs args)
        {
            try
            {
                var localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                // Create on the folder lookup only makes the base folder. StreamWriter does not
                // create the subfolders, so until they exist every write fails and is silently
                // skipped.
                var statusFile = new FileInfo(localPath + "/Ralnenix_Inc/SQLDataDictionary/status.txt");
                using (var sw = new StreamWriter(statusFile.FullName, true))
                {
                    sw.WriteLine(DateTime.UtcNow.ToString("R") + ": " + args.Status);
                }
            }
            catch (Exception)
            {
            }
            // Invoke runs the label change on the window's own thread, which lets background work
            // raise the event. DoEvents then lets the label repaint even while that thread is
            // busy.
            this.Invoke((MethodInvoker)delegate
            {
                this.statusText.Text = args.Status;
                Application.DoEvents();
            });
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
            this.statusText = new Label();
            this.SuspendLayout();
            // 
            // statusText
            // 
            this.statusText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.statusText.Location = new Point(12, 9);
            this.statusText.Name = "statusText";
            this.statusText.Size = new Size(256, 47);
            this.statusText.TabIndex = 0;
            this.statusText.Text = "label1";
            this.statusText.TextAlign = ContentAlignment.MiddleCenter;
            this.statusText.UseWaitCursor = true;
            // 
            // StatusPopup
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(280, 65);
            this.ControlBox = false;
            this.Controls.Add(this.statusText);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "StatusPopup";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.UseWaitCursor = true;
            this.ResumeLayout(false);
        }
    }
}
