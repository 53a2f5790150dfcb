/*
 * Shows the running version, then fetches an XML update list from the web while the form loads,
 * and reveals the hidden label and link pairs for a newer release, a newer test build, or newer
 * drawings or tilesets. The load handler does all the work in one pass. It encodes each dotted
 * version as a comparable integer and reads the remote values over defaults. It then compares them
 * with the current version and with the executable's last write date, and shows or moves the
 * designer controls to match. Any failure is reported in a message box.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace KnotMaker //2011.11.17 - Check for Updates
{
  public partial class CheckForUpdatesForm : Form
  {
    //2012.10.28 - Support 2 decimal points in each
    // version number (Form 1 AND 2)

    public CheckForUpdatesForm()
    {
      InitializeComponent();
    }
    private void CheckForUpdatesForm_Load(object sender, EventArgs e)
    {
      string currName = "";
      bool noUpdates;
      // After encoding, "0.0" becomes 9999 and "0.0.0" becomes 0, so a version missing from the
      // XML compares as older than any version with a major number above zero.
      string releaseVersion = "0.0";
      string testVersion = "0.0.0";

      int applicationDate, drawingsDateInt, tilesetsDateInt;

      int currentVersionInt, releaseVersionInt, testVersionInt;

      try
      {
        // Showing the form and pumping messages first lets the wait cursor and the checking text
        // appear before the blocking network read starts.
        Cursor = Cursors.WaitCursor;

        Show();

        Application.DoEvents();

        //2012.10.28 - Support 2 decimal points in each version number (Form 1 AND 2)

        string[] words = IniData.Version.Split('.');

        CurrentVersionLabel.Text = "Current version: " + IniData.Version;
        CurrentVersionLabel.Visible = true;

        // A two-part version is a release, and appending .9999 as its maintenance number makes it
        // outrank every test build of the same major.minor: 2.1 encodes as 2019999, while test
        // 2.1.3 encodes as 2010003.
        if (words.Length == 2)
        {
          words = (IniData.Version + ".9999").Split('.');
          UpcomingReleaseLabel.Visible = false;
        }
        else
        {
          UpcomingReleaseLabel.Text = "This is test build #" + words[2] + " for the upcoming " + words[0] + "." + words[1] + " release.";
          UpcomingReleaseLabel.Visible = true;
        }

        // The integer is the major number, then the minor padded to two digits, then the
        // maintenance padded to four, so numeric order matches version order while minor stays
        // below 100 and maintenance below 10000. A non-numeric part throws into the catch.
        string strMajorNumber = words[0];
        string strMinorNumber = Convert.ToInt32(words[1]).ToString("00");
        string strMaintenanceNumber = Convert.ToInt32(words[2]).ToString("0000");

        currentVersionInt = Convert.ToInt32(strMajorNumber + strMinorNumber + strMaintenanceNumber);

        // The date becomes a yyyyMMdd integer, so a plain integer comparison orders it correctly
        // against the dates read from the XML.
        applicationDate = Convert.ToInt32(System.IO.File.GetLastWriteTime(Application.ExecutablePath).ToString("yyyyMMdd"));

        releaseVersion = "0.0";
        testVersion = "0.0.0";
        drawingsDateInt = 20120101;
        tilesetsDateInt = 20120101;
        
        XmlTextReader reader = new XmlTextReader("http://knotmaker.example/knotmaker/Updates.xml");
        reader.DtdProcessing = DtdProcessing.Ignore;
        
        reader.MoveToContent();
        
        // Only a root element of the expected name is scanned; otherwise every value keeps its
        // default. Each text node is assigned to the most recent element name, so nesting is
        // ignored and a repeated element keeps its last value.
        if (reader.NodeType == XmlNodeType.Element && reader.Name == "KnotMaker")
        {
          while (reader.Read())
          {
            if (reader.NodeType == XmlNodeType.Element)
              { currName = reader.Name; }
            else
            {
              if (reader.NodeType == XmlNodeType.Text && reader.HasValue)
              {
                if (currName == "Release_Version") { releaseVersion = reader.Value; }
                else if (currName == "Test_Version") { testVersion = reader.Value; }
                else if (currName == "Drawings_Date") { drawingsDateInt = Convert.ToInt32(reader.Value); }
                else if (currName == "Tilesets_Date") { tilesetsDateInt = Convert.ToInt32(reader.Value); }
              }
            }
            
            // Keeps the form responsive while the reader pulls the document.
            Application.DoEvents();
          }
        }
        
        reader.Close();
        
        // A release string needs at least two parts and a test string three, or the indexing below
        // throws into the catch.
        string[] releaseWords = releaseVersion.Split('.');
        string[] testWords = testVersion.Split('.');

        strMajorNumber = releaseWords[0];
        strMinorNumber = Convert.ToInt32(releaseWords[1]).ToString("00");
        // A release always gets maintenance 9999, the same way a two-part current version was
        // encoded above.
        strMaintenanceNumber = "9999";

        releaseVersionInt = Convert.ToInt32(strMajorNumber + strMinorNumber + strMaintenanceNumber);

        strMajorNumber = testWords[0];
        strMinorNumber = Convert.ToInt32(testWords[1]).ToString("00");
        strMaintenanceNumber = Convert.ToInt32(testWords[2]).ToString("0000");

        testVersionInt = Convert.ToInt32(strMajorNumber + strMinorNumber + strMaintenanceNumber);
        
        // No update means the current version is at least both remote versions and the executable
        // is no older than either content date.
        if (currentVersionInt >= releaseVersionInt && currentVersionInt >= testVersionInt && applicationDate >= drawingsDateInt && applicationDate >= tilesetsDateInt)
        {
          CheckingForUpdatesLabel.Text = "There are no updates available.";
          CheckingForUpdatesLabel.Left = 108;
        }
        else
        {
          CheckingForUpdatesLabel.Visible = false;
          
          // From here, noUpdates records whether a version notice has been shown yet. The drawings
          // and tilesets notices appear only if no version notice was shown.
          noUpdates = true;
          
          if (currentVersionInt < releaseVersionInt)
          {
            UpcomingReleaseLabel.Text = "This is test build #" + words[2] + " for the upcoming " + words[0] + "." + words[1] + " release.";

            UpperLabel.Text = "Version " + releaseVersion + " is now available at:";
            UpperLabel.Visible = true;
            UpperLinkLabel.Visible = true;
            
            noUpdates = false;
          }
          
          // A test build is offered only if it is newer than both the running version and the
          // release. For example, release 2.1 (2019999) suppresses test 2.1.4 (2010004).
          if (currentVersionInt < testVersionInt && releaseVersionInt < testVersionInt)
          {
            UpcomingReleaseLabel.Text = "This is test build #" + words[2] + " for the upcoming " + words[0] + "." + words[1] + " release.";
            
            LowerLabel.Text = "Test build #" + testWords[2] + " for the upcoming " + testWords[0] + "." + testWords[1] + " release";
            
            LowerLabel.Visible = true;
            IsNowAvailableAtLabel.Visible = true;
            LowerLinkLabel.Visible = true;
            
            // With no release shown, the test notice takes over the upper slot. Its text moves
            // into UpperLabel, the caption takes the upper link's position, and the test link sits
            // 18 pixels lower, so clicks still reach the test handler.
            if (noUpdates)
            {
              // Move the lower link stuff to the upper since the upper stuff is not visible.
              
              LowerLabel.Visible = false;
              UpperLinkLabel.Visible = false;
              
              IsNowAvailableAtLabel.Top = UpperLinkLabel.Top;
              LowerLinkLabel.Top = UpperLinkLabel.Top + 18;
              
              UpperLabel.Text = LowerLabel.Text;
              UpperLabel.Visible = true;
              
              IsNowAvailableAtLabel.Visible = true;
            }
            
            noUpdates = false;
          }
          
          // The drawings notice reuses the upper slot and the release link.
          if (noUpdates && applicationDate < drawingsDateInt)
          {
            UpperLabel.Text = "One or more new drawings are now available at:";
            UpperLabel.Visible = true;
            UpperLinkLabel.Visible = true;
          }
          
          // The tilesets notice uses the lower slot with a copy of the upper link's text, and it
          // can appear together with the drawings notice.
          if (noUpdates && applicationDate < tilesetsDateInt)
          {
            IsNowAvailableAtLabel.Text = "One or more new tilesets are now available at:";
            LowerLinkLabel.Text = UpperLinkLabel.Text;
            
            // Replace the lower stuff with the upper stuff.
            
            LowerLabel.Visible = false;
            IsNowAvailableAtLabel.Visible = true;
            LowerLinkLabel.Visible = true;
          }
        }
      }
      catch(Exception ex)
      {
        // A message mentioning a proxy gets a specific text. Any other failure, including network,
        // XML or number conversion errors, shows its own message.
        if (ex.Message.ToLower().Contains("proxy"))
          MessageBox.Show("Error:  Can't get through the proxy to check for updates.", "Check for Updates");
        else
          MessageBox.Show("Error:\n\n" + ex.Message, "Check for Updates");
          
        // Hides the waiting text so the form does not keep claiming a check is under way.
        CheckingForUpdatesLabel.Visible = false;
      }
      finally
      {
        // Restores the cursor whether or not the check succeeded.
        Cursor = Cursors.Default;
      }
    }
    /// <summary>
    /// The site is chosen by the name passed, not by the link label's text.
    /// </summary>
    private void ReleaseVersionLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Utility.DisplayAWebsite("KnotMaker Downloads");
    }
    private void TestVersionLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Utility.DisplayAWebsite("KnotMaker Test Downloads");
    }
  }
}
