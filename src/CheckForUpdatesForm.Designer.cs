namespace KnotMaker
{
  partial class CheckForUpdatesForm
  {
    private System.ComponentModel.IContainer components = null;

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
      this.UpperLabel = new System.Windows.Forms.Label();
      this.UpperLinkLabel = new System.Windows.Forms.LinkLabel();
      this.LowerLinkLabel = new System.Windows.Forms.LinkLabel();
      this.LowerLabel = new System.Windows.Forms.Label();
      this.CheckingForUpdatesLabel = new System.Windows.Forms.Label();
      this.CurrentVersionLabel = new System.Windows.Forms.Label();
      this.UpcomingReleaseLabel = new System.Windows.Forms.Label();
      this.IsNowAvailableAtLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // UpperLabel
      // 
      this.UpperLabel.AutoSize = true;
      this.UpperLabel.Location = new System.Drawing.Point(35, 98);
      this.UpperLabel.Name = "UpperLabel";
      this.UpperLabel.Size = new System.Drawing.Size(203, 17);
      this.UpperLabel.TabIndex = 0;
      this.UpperLabel.Text = "Version 2.1 is now available at:";
      this.UpperLabel.Visible = false;
      // 
      // UpperLinkLabel
      // 
      this.UpperLinkLabel.AutoSize = true;
      this.UpperLinkLabel.Location = new System.Drawing.Point(35, 121);
      this.UpperLinkLabel.Name = "UpperLinkLabel";
      this.UpperLinkLabel.Size = new System.Drawing.Size(355, 17);
      this.UpperLinkLabel.TabIndex = 0;
      this.UpperLinkLabel.TabStop = true;
      this.UpperLinkLabel.Text = "http://knotmaker.example/knotmaker/DownloadByName.htm";
      this.UpperLinkLabel.Visible = false;
      this.UpperLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ReleaseVersionLinkLabel_LinkClicked);
      // 
      // LowerLinkLabel
      // 
      this.LowerLinkLabel.AutoSize = true;
      this.LowerLinkLabel.Location = new System.Drawing.Point(35, 223);
      this.LowerLinkLabel.Name = "LowerLinkLabel";
      this.LowerLinkLabel.Size = new System.Drawing.Size(268, 17);
      this.LowerLinkLabel.TabIndex = 1;
      this.LowerLinkLabel.TabStop = true;
      this.LowerLinkLabel.Text = "http://knotmaker.example/knotmaker/test.htm";
      this.LowerLinkLabel.Visible = false;
      this.LowerLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.TestVersionLinkLabel_LinkClicked);
      // 
      // LowerLabel
      // 
      this.LowerLabel.AutoSize = true;
      this.LowerLabel.Location = new System.Drawing.Point(35, 178);
      this.LowerLabel.Name = "LowerLabel";
      this.LowerLabel.Size = new System.Drawing.Size(245, 17);
      this.LowerLabel.TabIndex = 3;
      this.LowerLabel.Text = "Test version 2.1.4 is now available at:";
      this.LowerLabel.Visible = false;
      // 
      // CheckingForUpdatesLabel
      // 
      this.CheckingForUpdatesLabel.AutoSize = true;
      this.CheckingForUpdatesLabel.Location = new System.Drawing.Point(140, 156);
      this.CheckingForUpdatesLabel.Name = "CheckingForUpdatesLabel";
      this.CheckingForUpdatesLabel.Size = new System.Drawing.Size(154, 17);
      this.CheckingForUpdatesLabel.TabIndex = 5;
      this.CheckingForUpdatesLabel.Text = "Checking for updates...";
      // 
      // CurrentVersionLabel
      // 
      this.CurrentVersionLabel.AutoSize = true;
      this.CurrentVersionLabel.Location = new System.Drawing.Point(35, 26);
      this.CurrentVersionLabel.Name = "CurrentVersionLabel";
      this.CurrentVersionLabel.Size = new System.Drawing.Size(145, 17);
      this.CurrentVersionLabel.TabIndex = 6;
      this.CurrentVersionLabel.Text = "Current version: 2.1.3";
      this.CurrentVersionLabel.Visible = false;
      // 
      // UpcomingReleaseLabel
      // 
      this.UpcomingReleaseLabel.AutoSize = true;
      this.UpcomingReleaseLabel.Location = new System.Drawing.Point(35, 48);
      this.UpcomingReleaseLabel.Name = "UpcomingReleaseLabel";
      this.UpcomingReleaseLabel.Size = new System.Drawing.Size(349, 17);
      this.UpcomingReleaseLabel.TabIndex = 7;
      this.UpcomingReleaseLabel.Text = "This was test version #3 for the upcoming 2.1 release.";
      this.UpcomingReleaseLabel.Visible = false;
      // 
      // IsNowAvailableAtLabel
      // 
      this.IsNowAvailableAtLabel.AutoSize = true;
      this.IsNowAvailableAtLabel.Location = new System.Drawing.Point(37, 201);
      this.IsNowAvailableAtLabel.Name = "IsNowAvailableAtLabel";
      this.IsNowAvailableAtLabel.Size = new System.Drawing.Size(127, 17);
      this.IsNowAvailableAtLabel.TabIndex = 8;
      this.IsNowAvailableAtLabel.Text = "is now available at:";
      this.IsNowAvailableAtLabel.Visible = false;
      // 
      // CheckForUpdatesForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(428, 321);
      this.Controls.Add(this.IsNowAvailableAtLabel);
      this.Controls.Add(this.UpcomingReleaseLabel);
      this.Controls.Add(this.CurrentVersionLabel);
      this.Controls.Add(this.CheckingForUpdatesLabel);
      this.Controls.Add(this.LowerLinkLabel);
      this.Controls.Add(this.LowerLabel);
      this.Controls.Add(this.UpperLinkLabel);
      this.Controls.Add(this.UpperLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
      this.MaximizeBox = false;
      this.Name = "CheckForUpdatesForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Check for Updates";
      this.Load += new System.EventHandler(this.CheckForUpdatesForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Label UpperLabel;
    private System.Windows.Forms.LinkLabel UpperLinkLabel;
    private System.Windows.Forms.LinkLabel LowerLinkLabel;
    private System.Windows.Forms.Label LowerLabel;
    private System.Windows.Forms.Label CheckingForUpdatesLabel;
    private System.Windows.Forms.Label CurrentVersionLabel;
    private System.Windows.Forms.Label UpcomingReleaseLabel;
    private System.Windows.Forms.Label IsNowAvailableAtLabel;
  }
}
