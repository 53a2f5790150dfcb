/*
 * A dialog for choosing a tileset folder and building a tileset from it in an image format picked
 * from a list. A folder counts as valid when it holds "Tileset Config/BuildInstructions.txt". The
 * form checks this when Browse returns, on every text change, and again when Build is clicked. The
 * Build button is enabled only while the check passes. The chosen format is kept in
 * _imageFileFormat and passed to TilesetHandler.BuildATileset as a lowercase extension. Escape
 * closes the form because KeyPreview routes key presses to the form first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace KnotMaker
{
    public class BuildATilesetForm : Form
    {

        #region Members, Properties, Constructors

        /// <summary>
        /// Set only by SaveAsComboBox_SelectedIndexChanged. The Load handler selects index 2, so
        /// this holds "PNG" before the user can click Build.
        /// </summary>
        private string _imageFileFormat;
        public string ImageFileFormat
        {
            get { return _imageFileFormat; }
        }

        private System.ComponentModel.IContainer components;
        private Button BuildButton;
        private Label label1;
        private Button CloseButton;
        private Button HelpButton;
        private TextBox InputFolderTextBox;
        private Button BrowseButton;
        private ComboBox SaveAsComboBox;
        private Label label2;

        public BuildATilesetForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// This handler receives keys typed into any child control because InitializeComponent sets
        /// KeyPreview to true.
        /// </summary>
        private void BuildATilesetForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CloseButton_Click(sender, e);
            }
        }

        private void BuildATilesetForm_Load(object sender, EventArgs e)
        {
            SaveAsComboBox.Items.Add("BMP");
            SaveAsComboBox.Items.Add("GIF");
            SaveAsComboBox.Items.Add("PNG");
            SaveAsComboBox.Items.Add("TIFF");

            // Index 2 is "PNG" in the order added above. Assigning SelectedIndex raises
            // SelectedIndexChanged, which copies the text into _imageFileFormat.
            SaveAsComboBox.SelectedIndex = 2;
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            // Opens in the Tilesets folder under the application's startup path. New folders can't
            // be created from the dialog, because only existing tileset folders can pass the check
            // below.
            FolderBrowserDialog dialog = new FolderBrowserDialog
            {
                ShowNewFolderButton = false,
                SelectedPath = Path.Combine(Application.StartupPath, "Tilesets")
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (File.Exists(Path.Combine(dialog.SelectedPath, "Tileset Config", "BuildInstructions.txt")))
                {
                    InputFolderTextBox.Text = dialog.SelectedPath;
                    BuildButton.Enabled = true;
                }
                else
                {
                    MessageBox.Show("Please enter a valid tileset folder (i.e. a folder which contains the Tileset Config folder).", "KnotMaker");
                }
            }
        }

        private void BuildButton_Click(object sender, EventArgs e)
        {
            // The folder is checked again here because its contents on disk can change between
            // typing the path and clicking Build. A failed check also disables the button.
            if (!File.Exists(Path.Combine(InputFolderTextBox.Text, "Tileset Config", "BuildInstructions.txt")))
            {
                MessageBox.Show("Please enter a valid tileset folder (i.e. a folder which contains the Tileset Config folder).", "KnotMaker");
                BuildButton.Enabled = false;
            }
            else
            {
                Cursor = Cursors.WaitCursor;

                try
                {
                    // The format text becomes an extension with a dot, e.g. "TIFF" gives ".tiff".
                    // The message box appears only when BuildATileset returns true.
                    if (TilesetHandler.BuildATileset(InputFolderTextBox.Text, "." + _imageFileFormat.ToLower()))
                    {
                        MessageBox.Show("Your new tileset is now available under the 'View/Tilesets' menu.", "KnotMaker");
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Restores the cursor and closes the dialog after a successful build, a false
                    // result or an exception alike.
                    Cursor = Cursors.Default;
                    Close();
                }
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void HelpButton_Click(object sender, EventArgs e)
        {
            Utility.DisplayAWebsite("Custom Tiles and Tilesets");
        }

        /// <summary>
        /// Runs on every keystroke and also when BrowseButton_Click assigns Text, so the button
        /// state always follows the current path.
        /// </summary>
        private void InputFolderTextBox_TextChanged(object sender, EventArgs e)
        {
            if (File.Exists(Path.Combine(InputFolderTextBox.Text, "Tileset Config", "BuildInstructions.txt")))
            {
                BuildButton.Enabled = true;
            }
            else
            {
                BuildButton.Enabled = false;
            }
        }

        private void SaveAsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _imageFileFormat = SaveAsComboBox.Text;
        }
        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            BuildButton = new Button();
            label1 = new Label();
            CloseButton = new Button();
            HelpButton = new Button();
            InputFolderTextBox = new TextBox();
            BrowseButton = new Button();
            SaveAsComboBox = new ComboBox();
            label2 = new Label();
            SuspendLayout();
            // 
            // BuildButton
            // 
            BuildButton.Enabled = false;
            BuildButton.Location = new Point(502, 117);
            BuildButton.Name = "BuildButton";
            BuildButton.Size = new Size(86, 27);
            BuildButton.TabIndex = 3;
            BuildButton.Text = "Build";
            BuildButton.UseVisualStyleBackColor = true;
            BuildButton.Click += new EventHandler(BuildButton_Click);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 36);
            label1.Name = "label1";
            label1.Size = new Size(510, 17);
            label1.TabIndex = 2;
            label1.Text = "Path for your tileset (i.e. the folder which contains the Tileset Config sub-folder):";
            // 
            // CloseButton
            // 
            CloseButton.DialogResult = DialogResult.Cancel;
            CloseButton.Location = new Point(594, 117);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new Size(86, 27);
            CloseButton.TabIndex = 4;
            CloseButton.Text = "Close";
            CloseButton.UseVisualStyleBackColor = true;
            CloseButton.Click += new EventHandler(CloseButton_Click);
            // 
            // HelpButton
            // 
            HelpButton.Location = new Point(686, 117);
            HelpButton.Name = "HelpButton";
            HelpButton.Size = new Size(86, 27);
            HelpButton.TabIndex = 5;
            HelpButton.Text = "Help";
            HelpButton.UseVisualStyleBackColor = true;
            HelpButton.Click += new EventHandler(HelpButton_Click);
            // 
            // InputFolderTextBox
            // 
            InputFolderTextBox.Location = new Point(12, 57);
            InputFolderTextBox.Name = "InputFolderTextBox";
            InputFolderTextBox.Size = new Size(668, 22);
            InputFolderTextBox.TabIndex = 0;
            InputFolderTextBox.TextChanged += new EventHandler(InputFolderTextBox_TextChanged);
            // 
            // BrowseButton
            // 
            BrowseButton.Location = new Point(686, 55);
            BrowseButton.Name = "BrowseButton";
            BrowseButton.Size = new Size(86, 27);
            BrowseButton.TabIndex = 1;
            BrowseButton.Text = "Browse...";
            BrowseButton.UseVisualStyleBackColor = true;
            BrowseButton.Click += new EventHandler(BrowseButton_Click);
            // 
            // SaveAsComboBox
            // 
            SaveAsComboBox.FormattingEnabled = true;
            SaveAsComboBox.Location = new Point(12, 119);
            SaveAsComboBox.Name = "SaveAsComboBox";
            SaveAsComboBox.Size = new Size(83, 24);
            SaveAsComboBox.TabIndex = 2;
            SaveAsComboBox.SelectedIndexChanged += new EventHandler(SaveAsComboBox_SelectedIndexChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(11, 98);
            label2.Name = "label2";
            label2.Size = new Size(64, 17);
            label2.TabIndex = 6;
            label2.Text = "Save As:";
            // 
            // BuildATilesetForm
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(787, 163);
            Controls.Add(label2);
            Controls.Add(SaveAsComboBox);
            Controls.Add(BrowseButton);
            Controls.Add(InputFolderTextBox);
            Controls.Add(HelpButton);
            Controls.Add(CloseButton);
            Controls.Add(label1);
            Controls.Add(BuildButton);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BuildATilesetForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Build a Tileset";
            Load += new EventHandler(BuildATilesetForm_Load);
            KeyUp += new KeyEventHandler(BuildATilesetForm_KeyUp);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
