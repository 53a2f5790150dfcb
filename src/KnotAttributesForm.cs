/*
 * Dialog for editing a knot's names and comments, which the caller keeps as single lines that use
 * "~" in place of line breaks. The constructor expands each "~" into a line break for the two
 * multiline text boxes. OK folds the breaks back into KnotNames and Comments and closes. Cancel,
 * Escape and the window's close box shut the form without setting them. Help opens a web page
 * through Utility.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace KnotMaker
{
    /// <summary>
    /// Summary description for KnotAttributesForm.
    /// </summary>
    public class KnotAttributesForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button OKButton;
        private TextBox KnotNamesTextBox;
        private Label label1;
        private Label label2;
        private TextBox CommentsTextBox;
        private Button CancelButton;
        private Button HelpButton;
        /// <summary>
        /// Both stay null unless OK was clicked, so callers should read them only after an OK
        /// result, which OKButton's DialogResult supplies.
        /// </summary>
        private string _comments;
        private string _knotNames;

        public string Comments
        {
            get { return _comments; }
        }

        public string KnotNames
        {
            get { return _knotNames; }
        }

        public KnotAttributesForm(string knotNames, string comments)
        {
            InitializeComponent();

            // Neither argument may be null, since Replace is called on each; "Bowline~Hitch" shows
            // as two lines.
            KnotNamesTextBox.Text = knotNames.Replace("~", "\r\n");
            CommentsTextBox.Text = comments.Replace("~", "\r\n");
        }



        private void KnotAttributesForm_KeyDown(object sender, KeyEventArgs e)
        {
            #region Handling the ShiftKey/Tilde key combo, to disable it from suppressing the ShiftKeyUp event

            // KeyPreview is set, so this runs before the focused text box sees the key, and Shift
            // with the tilde key types nothing. Any "~" that did get in would turn into a line
            // break the next time the text is loaded.
            if ((ModifierKeys & Keys.Shift) == Keys.Shift && e.KeyCode == Keys.Oemtilde)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }

            #endregion // Handling the ShiftKey/Tilde key combo, to disable it from suppressing the ShiftKeyUp event
        }



        private void KnotAttributesForm_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:

                    #region Escape key

                    // Escape reuses the Cancel path on key release, so nothing typed is kept.
                    CancelButton_Click(sender, e);

                    break;

                #endregion // Escape key
            }
        }



        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Closing here leaves _knotNames and _comments unset.
            Close();
        }



        private void HelpButton_Click(object sender, EventArgs e)
        {
            Utility.DisplayAWebsite("Knot Attributes");
        }



        private void OKButton_Click(object sender, EventArgs e)
        {
            // Line breaks fold back to "~", e.g. "Bowline\r\nHitch" becomes "Bowline~Hitch"; Mono's
            // text boxes end a typed line with "\n" alone.
            _knotNames = KnotNamesTextBox.Text.Replace("\r\n", "~").Replace("\n", "~");
            _comments = CommentsTextBox.Text.Replace("\r\n", "~").Replace("\n", "~");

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
            this.OKButton = new System.Windows.Forms.Button();
            this.KnotNamesTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.CommentsTextBox = new System.Windows.Forms.TextBox();
            this.CancelButton = new System.Windows.Forms.Button();
            this.HelpButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(149, 441);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(78, 27);
            this.OKButton.TabIndex = 2;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // KnotNamesTextBox
            // 
            this.KnotNamesTextBox.Location = new System.Drawing.Point(23, 44);
            this.KnotNamesTextBox.Multiline = true;
            this.KnotNamesTextBox.Name = "KnotNamesTextBox";
            this.KnotNamesTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.KnotNamesTextBox.Size = new System.Drawing.Size(372, 124);
            this.KnotNamesTextBox.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "Knot Names:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 197);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 17);
            this.label2.TabIndex = 4;
            this.label2.Text = "Comments:";
            // 
            // CommentsTextBox
            // 
            this.CommentsTextBox.Location = new System.Drawing.Point(23, 219);
            this.CommentsTextBox.Multiline = true;
            this.CommentsTextBox.Name = "CommentsTextBox";
            this.CommentsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.CommentsTextBox.Size = new System.Drawing.Size(372, 187);
            this.CommentsTextBox.TabIndex = 1;
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(233, 441);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(78, 27);
            this.CancelButton.TabIndex = 3;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // HelpButton
            // 
            this.HelpButton.Location = new System.Drawing.Point(317, 441);
            this.HelpButton.Name = "HelpButton";
            this.HelpButton.Size = new System.Drawing.Size(78, 27);
            this.HelpButton.TabIndex = 4;
            this.HelpButton.Text = "Help";
            this.HelpButton.UseVisualStyleBackColor = true;
            this.HelpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // KnotAttributesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(423, 500);
            this.Controls.Add(this.HelpButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CommentsTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.KnotNamesTextBox);
            this.Controls.Add(this.OKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KnotAttributesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Knot Attributes";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KnotAttributesForm_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.KnotAttributesForm_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
