using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace KnotMaker
{
    /// <summary>
    /// Lets the user pick Alt, Ctrl and Shift and one key or mouse button for a shortcut, named as
    /// MainForm_KeyUp and the canvas mouse handlers name them ("Ctrl+Shift+" and "F5", "UpArrow",
    /// "LeftClick" ...).
    /// </summary>
    public class ShortcutSelectionForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CheckBox AltCheckBox;
        private CheckBox CtrlCheckBox;
        private CheckBox ShiftCheckBox;
        private ComboBox KeysComboBox;
        private Label label1;
        private Button OKButton;
        private Button CancelButton;
        private bool _altSelected;
        private bool _ctrlSelected;
        private bool _shiftSelected;
        private string _selectedKeys = "";

        public bool AltSelected
        {
            get { return _altSelected; }
        }

        public bool CtrlSelected
        {
            get { return _ctrlSelected; }
        }

        public bool ShiftSelected
        {
            get { return _shiftSelected; }
        }

        /// <summary>
        /// The key or mouse button without the modifiers, "None" to clear the shortcut, or "" when
        /// nothing was picked.
        /// </summary>
        public string SelectedKeys
        {
            get { return _selectedKeys; }
        }

        /// <summary>
        /// Menu shortcuts get only the keys that ApplyTheShortcuts can turn into a Keys value, so
        /// no mouse buttons, punctuation or Backspace.
        /// </summary>
        public ShortcutSelectionForm(bool menuShortcuts)
        {
            InitializeComponent();

            List<string> keys = new List<string>();

            // "None" is first and is offered in both modes, so a shortcut can always be cleared.
            keys.Add("None");

            if (!menuShortcuts)
            {
                keys.Add("LeftClick");
                keys.Add("RightClick");
            }

            for (char letter = 'A'; letter <= 'Z'; letter++)
            {
                keys.Add(letter.ToString());
            }

            for (int digit = 0; digit <= 9; digit++)
            {
                keys.Add(digit.ToString());
            }

            for (int function = 1; function <= 12; function++)
            {
                keys.Add("F" + function.ToString());
            }

            keys.AddRange(new string[] { "UpArrow", "DownArrow", "LeftArrow", "RightArrow", "PageUp", "PageDown", "Home", "End", "Insert", "Delete", "Enter", "Spacebar" });

            if (!menuShortcuts)
            {
                keys.AddRange(new string[] { "Backspace", "+", "-", "*", "/", ".", ",", ";", "'", "[", "]", @"\", "~" });
            }

            // The items keep this order, so "None" is item 0 and the mouse buttons come before the
            // letters.
            KeysComboBox.Items.AddRange(keys.ToArray());
        }



        /// <summary>
        /// KeyPreview is on, so Escape closes the dialog whichever control has focus.
        /// </summary>
        private void ShortcutSelectionForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape uses the Cancel path, so the three modifiers stay false and no key is
                // taken.
                CancelButton_Click(sender, e);
            }
        }



        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }



        /// <summary>
        /// With no key picked SelectedKeys stays "", which the caller takes as no change.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            // The modifiers are read only on OK. Cancel and Escape leave them at their default of
            // false.
            _altSelected = AltCheckBox.Checked;
            _ctrlSelected = CtrlCheckBox.Checked;
            _shiftSelected = ShiftCheckBox.Checked;

            // In a DropDownList, SelectedIndex is -1 until an item is picked, and SelectedItem is
            // then null and must not be read.
            if (KeysComboBox.SelectedIndex >= 0)
            {
                _selectedKeys = KeysComboBox.SelectedItem.ToString();
            }

            // The designer gives OKButton DialogResult.OK, so a modal caller sees OK after this
            // Close.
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
            this.AltCheckBox = new System.Windows.Forms.CheckBox();
            this.CtrlCheckBox = new System.Windows.Forms.CheckBox();
            this.ShiftCheckBox = new System.Windows.Forms.CheckBox();
            this.KeysComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AltCheckBox
            // 
            this.AltCheckBox.AutoSize = true;
            this.AltCheckBox.Location = new System.Drawing.Point(23, 20);
            this.AltCheckBox.Name = "AltCheckBox";
            this.AltCheckBox.Size = new System.Drawing.Size(43, 21);
            this.AltCheckBox.TabIndex = 0;
            this.AltCheckBox.Text = "Alt";
            this.AltCheckBox.UseVisualStyleBackColor = true;
            // 
            // CtrlCheckBox
            // 
            this.CtrlCheckBox.AutoSize = true;
            this.CtrlCheckBox.Location = new System.Drawing.Point(93, 20);
            this.CtrlCheckBox.Name = "CtrlCheckBox";
            this.CtrlCheckBox.Size = new System.Drawing.Size(47, 21);
            this.CtrlCheckBox.TabIndex = 1;
            this.CtrlCheckBox.Text = "Ctrl";
            this.CtrlCheckBox.UseVisualStyleBackColor = true;
            // 
            // ShiftCheckBox
            // 
            this.ShiftCheckBox.AutoSize = true;
            this.ShiftCheckBox.Location = new System.Drawing.Point(163, 20);
            this.ShiftCheckBox.Name = "ShiftCheckBox";
            this.ShiftCheckBox.Size = new System.Drawing.Size(54, 21);
            this.ShiftCheckBox.TabIndex = 2;
            this.ShiftCheckBox.Text = "Shift";
            this.ShiftCheckBox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "Key or mouse button:";
            // 
            // KeysComboBox
            // 
            this.KeysComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.KeysComboBox.FormattingEnabled = true;
            this.KeysComboBox.Location = new System.Drawing.Point(23, 80);
            this.KeysComboBox.MaxDropDownItems = 20;
            this.KeysComboBox.Name = "KeysComboBox";
            this.KeysComboBox.Size = new System.Drawing.Size(194, 24);
            this.KeysComboBox.TabIndex = 4;
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(55, 125);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(78, 27);
            this.OKButton.TabIndex = 5;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(139, 125);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(78, 27);
            this.CancelButton.TabIndex = 6;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ShortcutSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(242, 172);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.KeysComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ShiftCheckBox);
            this.Controls.Add(this.CtrlCheckBox);
            this.Controls.Add(this.AltCheckBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShortcutSelectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select a Shortcut";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ShortcutSelectionForm_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
