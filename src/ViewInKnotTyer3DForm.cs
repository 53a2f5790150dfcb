using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace KnotMaker
{
    /// <summary>
    /// Asks for the KnotTyer3D program and the crossing depth, writes the knot as a .kt3 file with
    /// IndividualRopesHandler.BuildTheKnotTyer3DFile and starts KnotTyer3D with that file. Both
    /// values are kept in IniData, and from there in the ini file.
    /// </summary>
    public class ViewInKnotTyer3DForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private TextBox ProgramTextBox;
        private Button BrowseButton;
        private Label label2;
        private TextBox DepthTextBox;
        private Label label3;
        private Button ViewButton;
        private Button CancelButton;
        private Button HelpButton;

        /// <summary>
        /// The canvas whose ropes are written. The rope tracer resets the InARope flags of its
        /// cells.
        /// </summary>
        public CellData[,] CanvasArray { get; set; }

        /// <summary>
        /// Must not be more than IniData.MaxNumberOfLayers.
        /// </summary>
        public int NumberOfLayers { get; set; }

        public ViewInKnotTyer3DForm()
        {
            InitializeComponent();

            ProgramTextBox.Text = IniData.KnotTyer3DFilename;
            DepthTextBox.Text = IniData.KnotTyer3DDepth.ToString();
        }



        /// <summary>
        /// KeyPreview is on, so Escape closes the dialog whichever control has focus.
        /// </summary>
        private void ViewInKnotTyer3DForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CancelButton_Click(sender, e);
            }
        }



        private void BrowseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "All files (*.*)|*.*";
            openFileDialog.Title = "Select the KnotTyer3D program:";

            // InitialDirectory is set only when the box names an existing file. Otherwise the
            // dialog opens in its own default folder.
            if (File.Exists(ProgramTextBox.Text))
            {
                openFileDialog.InitialDirectory = Path.GetDirectoryName(ProgramTextBox.Text);
            }

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                ProgramTextBox.Text = openFileDialog.FileName;
            }
        }



        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }



        private void HelpButton_Click(object sender, EventArgs e)
        {
            Utility.DisplayAWebsite("View in KnotTyer3D");
        }



        /// <summary>
        /// The .kt3 file goes to KmFolder as From_KnotMaker.kt3 and is handed to the program as
        /// its one quoted argument. BuildTheKnotTyer3DFile shows its own messages (more than 3
        /// ropes, Pole tiles, no Tail End tiles) and returns null when nothing was written, and
        /// then the dialog stays open.
        /// </summary>
        private void ViewButton_Click(object sender, EventArgs e)
        {
            double depth;
            string kt3Filename;

            // Trim makes a path of spaces count as empty. The trimmed path is the one checked,
            // saved and started.
            if (ProgramTextBox.Text.Trim() == "")
            {
                MessageBox.Show("Please select the KnotTyer3D program.", "KnotMaker");
                return;
            }

            if (!File.Exists(ProgramTextBox.Text.Trim()))
            {
                MessageBox.Show("The KnotTyer3D program was not found:\n\n" + ProgramTextBox.Text.Trim(), "KnotMaker");
                return;
            }

            // The text is parsed with the current culture's number format, so the decimal
            // separator depends on the user's settings.
            if (!double.TryParse(DepthTextBox.Text, out depth))
            {
                MessageBox.Show("The depth must be a number, for example -0.5.", "KnotMaker");
                return;
            }

            // Both values are saved before the file is built, so they are kept even if building or
            // starting fails afterwards.
            IniData.KnotTyer3DFilename = ProgramTextBox.Text.Trim();
            IniData.KnotTyer3DDepth = depth;

            // Nothing else creates KmFolder, and the file is written there.
            if (!Directory.Exists(IniData.KmFolder))
            {
                Directory.CreateDirectory(IniData.KmFolder);
            }

            // The depth comes from IniData, which was just set to the parsed value.
            kt3Filename = IndividualRopesHandler.BuildTheKnotTyer3DFile(CanvasArray, NumberOfLayers, IniData.KnotTyer3DDepth);
            if (kt3Filename == null)
            {
                return;
            }

            // Process.Start throws when the file cannot be run. The message is shown and the
            // dialog stays open for another try.
            try
            {
                // The quotes keep a path with spaces as one argument.
                Process.Start(IniData.KnotTyer3DFilename, "\"" + kt3Filename + "\"");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to start KnotTyer3D:\n\n" + ex.Message, "KnotMaker");
                return;
            }

            // ViewButton has no DialogResult of its own, unlike Cancel, so OK is set here for the
            // caller.
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.ProgramTextBox = new System.Windows.Forms.TextBox();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.DepthTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ViewButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.HelpButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "KnotTyer3D program:";
            // 
            // ProgramTextBox
            // 
            this.ProgramTextBox.Location = new System.Drawing.Point(23, 42);
            this.ProgramTextBox.Name = "ProgramTextBox";
            this.ProgramTextBox.Size = new System.Drawing.Size(300, 22);
            this.ProgramTextBox.TabIndex = 1;
            // 
            // BrowseButton
            // 
            this.BrowseButton.Location = new System.Drawing.Point(329, 39);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new System.Drawing.Size(78, 27);
            this.BrowseButton.TabIndex = 2;
            this.BrowseButton.Text = "Browse...";
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 17);
            this.label2.TabIndex = 3;
            this.label2.Text = "Depth:";
            // 
            // DepthTextBox
            // 
            this.DepthTextBox.Location = new System.Drawing.Point(76, 82);
            this.DepthTextBox.Name = "DepthTextBox";
            this.DepthTextBox.Size = new System.Drawing.Size(80, 22);
            this.DepthTextBox.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(20, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(387, 40);
            this.label3.TabIndex = 5;
            this.label3.Text = "How far the ropes bend away from the front of the knot at each layer: -1 bends farther away than -0.5.";
            // 
            // ViewButton
            // 
            this.ViewButton.Location = new System.Drawing.Point(161, 170);
            this.ViewButton.Name = "ViewButton";
            this.ViewButton.Size = new System.Drawing.Size(78, 27);
            this.ViewButton.TabIndex = 6;
            this.ViewButton.Text = "View";
            this.ViewButton.UseVisualStyleBackColor = true;
            this.ViewButton.Click += new System.EventHandler(this.ViewButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(245, 170);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(78, 27);
            this.CancelButton.TabIndex = 7;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // HelpButton
            // 
            this.HelpButton.Location = new System.Drawing.Point(329, 170);
            this.HelpButton.Name = "HelpButton";
            this.HelpButton.Size = new System.Drawing.Size(78, 27);
            this.HelpButton.TabIndex = 8;
            this.HelpButton.Text = "Help";
            this.HelpButton.UseVisualStyleBackColor = true;
            this.HelpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // ViewInKnotTyer3DForm
            // 
            this.AcceptButton = this.ViewButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(430, 215);
            this.Controls.Add(this.HelpButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.ViewButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.DepthTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.BrowseButton);
            this.Controls.Add(this.ProgramTextBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewInKnotTyer3DForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "View in KnotTyer3D";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ViewInKnotTyer3DForm_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
