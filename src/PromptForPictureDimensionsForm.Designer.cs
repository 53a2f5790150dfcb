using System;
using System.Windows.Forms;

namespace KnotMaker
{
    /// <summary>
    /// A form used to ask the user for the exported picture's width and height in pixels
    /// </summary>
    public class PromptForPictureDimensionsForm : Form
    {
        bool dontDoAnything;
        int originalImageHeight;
        int originalImageWidth;
        string previousPercentHeight;
        string previousPixelHeight;
        string previousPercentWidth;
        string previousPixelWidth;
        int screenHeight;
        int screenWidth;

        private System.ComponentModel.IContainer components = null;
        private CheckBox MaintainAspectRatioCheckBox;
        private TextBox PixelWidthTextBox;
        private Button OKButton;
        private Label WidthLabel;
        private Label HeightLabel;
        private TextBox PixelHeightTextBox;
        private Button CancelButton;
        private TextBox PercentHeightTextBox;
        private TextBox PercentWidthTextBox;
        private Label PixelsLabel;
        private Label PercentLabel;
        private Label ScreenWidthLabel;
        private Label ScreenHeightLabel;
        private Label label1;
        private Label OriginalHeightLabel;
        private Label OriginalWidthLabel;
        private Label label2;
        private void InitializeComponent()
        {
            this.MaintainAspectRatioCheckBox = new System.Windows.Forms.CheckBox();
            this.PixelWidthTextBox = new System.Windows.Forms.TextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.WidthLabel = new System.Windows.Forms.Label();
            this.HeightLabel = new System.Windows.Forms.Label();
            this.PixelHeightTextBox = new System.Windows.Forms.TextBox();
            this.CancelButton = new System.Windows.Forms.Button();
            this.PercentHeightTextBox = new System.Windows.Forms.TextBox();
            this.PercentWidthTextBox = new System.Windows.Forms.TextBox();
            this.PixelsLabel = new System.Windows.Forms.Label();
            this.PercentLabel = new System.Windows.Forms.Label();
            this.ScreenWidthLabel = new System.Windows.Forms.Label();
            this.ScreenHeightLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.OriginalHeightLabel = new System.Windows.Forms.Label();
            this.OriginalWidthLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // MaintainAspectRatioCheckBox
            // 
            this.MaintainAspectRatioCheckBox.AutoSize = true;
            this.MaintainAspectRatioCheckBox.Checked = true;
            this.MaintainAspectRatioCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.MaintainAspectRatioCheckBox.Location = new System.Drawing.Point(47, 365);
            this.MaintainAspectRatioCheckBox.Name = "MaintainAspectRatioCheckBox";
            this.MaintainAspectRatioCheckBox.Size = new System.Drawing.Size(167, 21);
            this.MaintainAspectRatioCheckBox.TabIndex = 0;
            this.MaintainAspectRatioCheckBox.Text = "Maintain Aspect Ratio";
            this.MaintainAspectRatioCheckBox.UseVisualStyleBackColor = true;
            this.MaintainAspectRatioCheckBox.CheckedChanged += new System.EventHandler(this.MaintainAspectRatioCheckBox_CheckedChanged);
            // 
            // PixelWidthTextBox
            // 
            this.PixelWidthTextBox.Location = new System.Drawing.Point(156, 291);
            this.PixelWidthTextBox.Name = "PixelWidthTextBox";
            this.PixelWidthTextBox.Size = new System.Drawing.Size(61, 22);
            this.PixelWidthTextBox.TabIndex = 1;
            this.PixelWidthTextBox.TextChanged += new System.EventHandler(this.PixelWidthTextBox_TextChanged);
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(47, 408);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 30);
            this.OKButton.TabIndex = 2;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // WidthLabel
            // 
            this.WidthLabel.AutoSize = true;
            this.WidthLabel.Location = new System.Drawing.Point(44, 294);
            this.WidthLabel.Name = "WidthLabel";
            this.WidthLabel.Size = new System.Drawing.Size(48, 17);
            this.WidthLabel.TabIndex = 3;
            this.WidthLabel.Text = "Width:";
            // 
            // HeightLabel
            // 
            this.HeightLabel.AutoSize = true;
            this.HeightLabel.Location = new System.Drawing.Point(44, 323);
            this.HeightLabel.Name = "HeightLabel";
            this.HeightLabel.Size = new System.Drawing.Size(53, 17);
            this.HeightLabel.TabIndex = 6;
            this.HeightLabel.Text = "Height:";
            // 
            // PixelHeightTextBox
            // 
            this.PixelHeightTextBox.Location = new System.Drawing.Point(156, 320);
            this.PixelHeightTextBox.Name = "PixelHeightTextBox";
            this.PixelHeightTextBox.Size = new System.Drawing.Size(61, 22);
            this.PixelHeightTextBox.TabIndex = 7;
            this.PixelHeightTextBox.TextChanged += new System.EventHandler(this.PixelHeightTextBox_TextChanged);
            // 
            // CancelButton
            // 
            this.CancelButton.Location = new System.Drawing.Point(142, 408);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 31);
            this.CancelButton.TabIndex = 8;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // PercentHeightTextBox
            // 
            this.PercentHeightTextBox.Location = new System.Drawing.Point(105, 320);
            this.PercentHeightTextBox.Name = "PercentHeightTextBox";
            this.PercentHeightTextBox.Size = new System.Drawing.Size(34, 22);
            this.PercentHeightTextBox.TabIndex = 11;
            this.PercentHeightTextBox.TextChanged += new System.EventHandler(this.PercentHeightTextBox_TextChanged);
            // 
            // PercentWidthTextBox
            // 
            this.PercentWidthTextBox.Location = new System.Drawing.Point(105, 291);
            this.PercentWidthTextBox.Name = "PercentWidthTextBox";
            this.PercentWidthTextBox.Size = new System.Drawing.Size(34, 22);
            this.PercentWidthTextBox.TabIndex = 10;
            this.PercentWidthTextBox.TextChanged += new System.EventHandler(this.PercentWidthTextBox_TextChanged);
            // 
            // PixelsLabel
            // 
            this.PixelsLabel.AutoSize = true;
            this.PixelsLabel.Location = new System.Drawing.Point(164, 268);
            this.PixelsLabel.Name = "PixelsLabel";
            this.PixelsLabel.Size = new System.Drawing.Size(44, 17);
            this.PixelsLabel.TabIndex = 12;
            this.PixelsLabel.Text = "Pixels";
            // 
            // PercentLabel
            // 
            this.PercentLabel.AutoSize = true;
            this.PercentLabel.Location = new System.Drawing.Point(111, 268);
            this.PercentLabel.Name = "PercentLabel";
            this.PercentLabel.Size = new System.Drawing.Size(20, 17);
            this.PercentLabel.TabIndex = 13;
            this.PercentLabel.Text = "%";
            // 
            // ScreenWidthLabel
            // 
            this.ScreenWidthLabel.AutoSize = true;
            this.ScreenWidthLabel.Location = new System.Drawing.Point(44, 205);
            this.ScreenWidthLabel.Name = "ScreenWidthLabel";
            this.ScreenWidthLabel.Size = new System.Drawing.Size(97, 17);
            this.ScreenWidthLabel.TabIndex = 14;
            this.ScreenWidthLabel.Text = "Screen Width:";
            // 
            // ScreenHeightLabel
            // 
            this.ScreenHeightLabel.AutoSize = true;
            this.ScreenHeightLabel.Location = new System.Drawing.Point(44, 224);
            this.ScreenHeightLabel.Name = "ScreenHeightLabel";
            this.ScreenHeightLabel.Size = new System.Drawing.Size(102, 17);
            this.ScreenHeightLabel.TabIndex = 15;
            this.ScreenHeightLabel.Text = "Screen Height:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(235, 45);
            this.label1.TabIndex = 16;
            this.label1.Text = "Enter the width and height for the saved picture(s):";
            // 
            // OriginalHeightLabel
            // 
            this.OriginalHeightLabel.AutoSize = true;
            this.OriginalHeightLabel.Location = new System.Drawing.Point(44, 173);
            this.OriginalHeightLabel.Name = "OriginalHeightLabel";
            this.OriginalHeightLabel.Size = new System.Drawing.Size(106, 17);
            this.OriginalHeightLabel.TabIndex = 18;
            this.OriginalHeightLabel.Text = "Original Height:";
            // 
            // OriginalWidthLabel
            // 
            this.OriginalWidthLabel.AutoSize = true;
            this.OriginalWidthLabel.Location = new System.Drawing.Point(44, 154);
            this.OriginalWidthLabel.Name = "OriginalWidthLabel";
            this.OriginalWidthLabel.Size = new System.Drawing.Size(101, 17);
            this.OriginalWidthLabel.TabIndex = 17;
            this.OriginalWidthLabel.Text = "Original Width:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(235, 75);
            this.label2.TabIndex = 19;
            this.label2.Text = "To make an animated GIF, upload the saved picture files to any website which creat" +
    "es animated GIFs.";
            // 
            // PromptForPictureDimensionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(259, 456);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.OriginalHeightLabel);
            this.Controls.Add(this.OriginalWidthLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ScreenHeightLabel);
            this.Controls.Add(this.ScreenWidthLabel);
            this.Controls.Add(this.PercentLabel);
            this.Controls.Add(this.PixelsLabel);
            this.Controls.Add(this.PercentHeightTextBox);
            this.Controls.Add(this.PercentWidthTextBox);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.PixelHeightTextBox);
            this.Controls.Add(this.HeightLabel);
            this.Controls.Add(this.WidthLabel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.PixelWidthTextBox);
            this.Controls.Add(this.MaintainAspectRatioCheckBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "PromptForPictureDimensionsForm";
            this.Text = "Save Picture As";
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the selected height
        /// </summary>
        public string Height { get; set; }

        /// <summary>
        /// Gets the selected width
        /// </summary>
        public string Width { get; set; }

        /// <summary>
        /// Initializes a new instance of the PromptForPictureDimensionsForm class
        /// </summary>
        /// <param name="imageWidth">The image's width</param>
        /// <param name="imageHeight">The image's height</param>
        public PromptForPictureDimensionsForm(int imageWidth, int imageHeight)
        {
            // Initialization
            this.InitializeComponent();
            this.dontDoAnything = true;
            this.originalImageWidth = imageWidth;
            this.originalImageHeight = imageHeight;
            this.OriginalWidthLabel.Text = "Original Width:  " + this.originalImageWidth.ToString();
            this.OriginalHeightLabel.Text = "Original Height: " + this.originalImageHeight.ToString();

            // Find the screen width and height so they can be displayed in the new form
            System.Drawing.Rectangle screenWorkingArea = Screen.FromControl(this).WorkingArea;
            this.screenWidth = screenWorkingArea.Width;
            this.screenHeight = screenWorkingArea.Height;
            this.ScreenWidthLabel.Text = "Screen Width:  " + this.screenWidth.ToString();
            this.ScreenHeightLabel.Text = "Screen Height: " + this.screenHeight.ToString();

            // Start with 100 percent for the width and height
            this.previousPercentWidth = "100";
            this.previousPercentHeight = "100";
            this.PercentWidthTextBox.Text = "100";
            this.PercentHeightTextBox.Text = "100";

            // Set the width and height to the original values
            this.Width = this.originalImageWidth.ToString();
            this.Height = this.originalImageHeight.ToString();
            this.previousPixelWidth = this.originalImageWidth.ToString();
            this.previousPixelHeight = this.originalImageHeight.ToString();
            this.PixelWidthTextBox.Text = this.originalImageWidth.ToString();
            this.PixelHeightTextBox.Text = this.originalImageHeight.ToString();
            this.dontDoAnything = false;
        }

        /// <summary>
        /// Return dialog result of 'cancel' when Cancel button is clicked
        /// </summary>
        /// <param name="sender">Standard Sender parameter</param>
        /// <param name="e">Standard EventArgs parameter</param>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Returns True if TestValue can be converted to an Int32 data type
        /// </summary>
        /// <param name="testValue">Value to be tested</param>
        private bool IsNumeric(string testValue)
        {
            try
            {
                Convert.ToInt32(testValue);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copy percent width to percent height when user is using the maintain aspect ratio
        /// check box.
        /// </summary>
        /// <param name="sender">Standard Sender parameter</param>
        /// <param name="e">Standard EventArgs parameter</param>
        private void MaintainAspectRatioCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.MaintainAspectRatioCheckBox.Checked)
            {
                this.PercentHeightTextBox.Text = this.PercentWidthTextBox.Text;
            }
        }

        /// <summary>
        /// Set Width and Height properties to users' pixel width and height.
        /// Return OK dialog result and close the form when user selects OK button.
        /// Confirm there are no zeros in the Width or Height values.
        /// </summary>
        /// <param name="sender">Standard Sender parameter</param>
        /// <param name="e">Standard EventArgs parameter</param>
        private void OKButton_Click(object sender, EventArgs e)
        {
            this.Width = this.PixelWidthTextBox.Text;
            this.Height = this.PixelHeightTextBox.Text;
            
            // Confirm Width and Height are whole numbers (a box may
            // have been cleared) and are not zero
            if (!this.IsNumeric(this.Width) || !this.IsNumeric(this.Height) || Convert.ToInt32(this.Width) < 1 || Convert.ToInt32(this.Height) < 1)
            {
                if (MessageBox.Show("You entered 0 pixels for the width or height.  Do you want " +
                            "to change the width or height?\n\nClick 'Yes' to change the values, or click 'No' " +
                            "to cancel saving the picture to a file.", "Save Picture As",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    this.Width = "0";
                    this.Height = "0";
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }   
        }

        /// <summary>
        /// Calculate height in pixels when user changes the percent height
        /// </summary>
        /// <param name="sender">Standard Sender parameter</param>
        /// <param name="e">Standard EventArgs parameter</param>
        private void PercentHeightTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.dontDoAnything)
            {
                return;
            }
            if (this.PercentHeightTextBox.Text.Trim() == "")
            {
                this.OKButton.Enabled = false;
                return;
            }
            try
            {
                this.dontDoAnything = true;
                if (!this.IsNumeric(this.PercentHeightTextBox.Text))
                {
                    this.PercentHeightTextBox.Text = this.previousPercentHeight;
                    return;
                }

                // Calculate pixels and display them in the pixel height textbox
                int pixelHeight = checked(this.originalImageHeight * Convert.ToInt32(this.PercentHeightTextBox.Text)) / 100;
                this.PixelHeightTextBox.Text = pixelHeight.ToString();

                // If maintain aspect ratio checkbox is checked, copy percent height
                // to percent width
                if (this.MaintainAspectRatioCheckBox.Checked)
                {
                    this.PercentWidthTextBox.Text = this.PercentHeightTextBox.Text;
                    int pixelWidth = checked(this.originalImageWidth * Convert.ToInt32(this.PercentWidthTextBox.Text)) / 100;
                    this.PixelWidthTextBox.Text = pixelWidth.ToString();
                }
                this.previousPercentWidth = this.PercentWidthTextBox.Text;
                this.previousPixelWidth = this.PixelWidthTextBox.Text;
                this.previousPercentHeight = this.PercentHeightTextBox.Text;
                this.previousPixelHeight = this.PixelHeightTextBox.Text;
            }
            catch (OverflowException)
            {
                // Too large a number goes back to the last valid one, which resets the other boxes
                this.dontDoAnything = false;
                this.PercentHeightTextBox.Text = this.previousPercentHeight;
            }
            finally
            {
                this.dontDoAnything = false;
                this.OKButton.Enabled = true;
            }
        }

        /// <summary>
        /// Calculate width in pixels when user changes the percent width
        /// </summary>
        /// <param name="sender">Standard Sender parameter</param>
        /// <param name="e">Standard EventArgs parameter</param>
        private void PercentWidthTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.dontDoAnything)
            {
                return;
            }
            if (this.PercentWidthTextBox.Text.Trim() == "")
            {
                this.OKButton.Enabled = false;
                return;
            }
            try
            {
                this.dontDoAnything = true;
                if (!this.IsNumeric(this.PercentWidthTextBox.Text))
                {
                    this.PercentWidthTextBox.Text = this.previousPercentWidth;
                    return;
                }

                // Calculate pixels and display them in the pixel width textbox
                int pixelWidth = checked(this.originalImageWidth * Convert.ToInt32(this.PercentWidthTextBox.Text)) / 100;
                this.PixelWidthTextBox.Text = pixelWidth.ToString();

                // If maintain aspect ratio checkbox is checked, copy percent width
                // to percent height
                if (this.MaintainAspectRatioCheckBox.Checked)
                {
                    this.PercentHeightTextBox.Text = this.PercentWidthTextBox.Text;
                    int pixelHeight = checked(this.originalImageHeight * Convert.ToInt32(this.PercentHeightTextBox.Text)) / 100;
                    this.PixelHeightTextBox.Text = pixelHeight.ToString();
                }
                this.previousPercentWidth = this.PercentWidthTextBox.Text;
                this.previousPixelWidth = this.PixelWidthTextBox.Text;
                this.previousPercentHeight = this.PercentHeightTextBox.Text;
                this.previousPixelHeight = this.PixelHeightTextBox.Text;
            }
            catch (OverflowException)
            {
                // Too large a number goes back to the last valid one, which resets the other boxes
                this.dontDoAnything = false;
                this.PercentWidthTextBox.Text = this.previousPercentWidth;
            }
            finally
            {
                this.dontDoAnything = false;
                this.OKButton.Enabled = true;
            }
        }

        /// <summary>
        /// Calculate percent height when user changes the pixel height
        /// </summary>
        /// <param name="sender">Standard Sender parameter</param>
        /// <param name="e">Standard EventArgs parameter</param>
        private void PixelHeightTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.dontDoAnything)
            {
                return;
            }
            if (this.PixelHeightTextBox.Text.Trim() == "")
            {
                this.OKButton.Enabled = false;
                return;
            }
            try
            {
                this.dontDoAnything = true;
                if (!this.IsNumeric(this.PixelHeightTextBox.Text))
                {
                    this.PixelHeightTextBox.Text = this.previousPixelHeight;
                    return;
                }

                // Calculate percent and display it in the percent height textbox
                int percentHeight;
                if (this.originalImageHeight > 0)
                {
                    percentHeight = Convert.ToInt32(Convert.ToDouble(this.PixelHeightTextBox.Text) /
                        this.originalImageHeight * 100);
                }
                else
                {
                    percentHeight = 0;
                }
                this.PercentHeightTextBox.Text = percentHeight.ToString();

                // If maintain aspect ratio checkbox is checked, copy percent height
                // to percent width
                if (this.MaintainAspectRatioCheckBox.Checked)
                {
                    this.PercentWidthTextBox.Text = this.PercentHeightTextBox.Text;
                    int pixelWidth = checked(this.originalImageWidth * Convert.ToInt32(this.PercentWidthTextBox.Text)) / 100;
                    this.PixelWidthTextBox.Text = pixelWidth.ToString();
                }
                this.previousPercentHeight = this.PercentHeightTextBox.Text;
                this.previousPixelHeight = this.PixelHeightTextBox.Text;
                this.previousPercentWidth = this.PercentWidthTextBox.Text;
                this.previousPixelWidth = this.PixelWidthTextBox.Text;
            }
            catch (OverflowException)
            {
                // Too large a number goes back to the last valid one, which resets the other boxes
                this.dontDoAnything = false;
                this.PixelHeightTextBox.Text = this.previousPixelHeight;
            }
            finally
            {
                this.dontDoAnything = false;
                this.OKButton.Enabled = true;
            }
        }

        /// <summary>
        /// Calculate percent width when user changes the pixel width
        /// </summary>
        /// <param name="sender">Standard Sender parameter</param>
        /// <param name="e">Standard EventArgs parameter</param>
        private void PixelWidthTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.dontDoAnything)
            {
                return;
            }
            if (this.PixelWidthTextBox.Text.Trim() == "")
            {
                this.OKButton.Enabled = false;
                return;
            }

            try
            {
                this.dontDoAnything = true;
                if (!this.IsNumeric(this.PixelWidthTextBox.Text))
                {
                    this.PixelWidthTextBox.Text = this.previousPixelWidth;
                    return;
                }

                // Calculate percent and display it in the percent width textbox
                int percentWidth = Convert.ToInt32(Convert.ToDouble(this.PixelWidthTextBox.Text) / 
                    this.originalImageWidth * 100);
                this.PercentWidthTextBox.Text = percentWidth.ToString();

                // If maintain aspect ratio checkbox is checked, copy percent width
                // to percent height
                if (this.MaintainAspectRatioCheckBox.Checked)
                {
                    this.PercentHeightTextBox.Text = this.PercentWidthTextBox.Text;
                    int pixelHeight = checked(this.originalImageHeight * Convert.ToInt32(this.PercentHeightTextBox.Text)) / 100;
                    this.PixelHeightTextBox.Text = pixelHeight.ToString();
                }
                this.previousPercentWidth = this.PercentWidthTextBox.Text;
                this.previousPixelWidth = this.PixelWidthTextBox.Text;
                this.previousPercentHeight = this.PercentHeightTextBox.Text;
                this.previousPixelHeight = this.PixelHeightTextBox.Text;
            }
            catch (OverflowException)
            {
                // Too large a number goes back to the last valid one, which resets the other boxes
                this.dontDoAnything = false;
                this.PixelWidthTextBox.Text = this.previousPixelWidth;
            }
            finally
            {
                this.dontDoAnything = false;
                this.OKButton.Enabled = true;
            }
        }
    }
}
