#region Using directives

using RectangularGameBoard;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Media;
using System.Reflection;
using System.Windows.Forms;

#endregion

namespace KnotMaker
{
  #region MainForm

  #region MainForm class

  /// <summary>
  /// The main form in the Knot Maker application.
  /// </summary>
  public partial class MainForm : Form
  {
    #region Constructor

    #region MainForm(commandLineArguments)

    /// <summary>
    /// Instantiates a new instance of the MainForm class.
    /// </summary>
    /// 
    /// <param name="commandLineArguments">
    /// Any command line arguments that the user specified when they started the
    /// application.
    /// </param>

    public MainForm(string[] commandLineArguments)
    {
      // Some flags need to be set before the form loads.

      _flags.StillLoadingTheForm = true;

      // Initialize the form.

      InitializeComponent();

      // If this application was run with a command line argument, it's probably a
      // .KM file that the user wants to load.  No other command-line arguments are
      // supported.

      IniData.CurrentKmFilename = "";
      // Only the first argument is used, and it is treated as a drawing path.  Any other arguments
      // are ignored.
      if (commandLineArguments.GetLength(0) > 0)
        IniData.CurrentKmFilename = Path.GetFullPath(commandLineArguments[0]);
    } // End of MainForm(commandLineArguments)

    #endregion

    #endregion

    #region Methods

    #region UseTheTileInTheCurrentLayer(tileNumber, colorNumber)

    /// <summary>
    /// Makes the specified tile and color the active ones, and selects the toolbox
    /// icon that the tile belongs to.
    /// </summary>
    /// 
    /// <param name="tileNumber">
    /// The number of the tile to use.  Nothing happens if it isn't positive.
    /// </param>
    /// 
    /// <param name="colorNumber">
    /// The zero-based number of the color to use.
    /// </param>

    private void UseTheTileInTheCurrentLayer(int tileNumber, int colorNumber)
    {
      if (tileNumber <= 0)
        return;

      // Make the tile and its color the active ones.

      _activeTile.TileNumber = tileNumber;
      _activeTile.ColorNumber = colorNumber;

      // Color numbers outside 0 to 4 leave the color radio buttons as they were, but the number is
      // still stored in _activeTile.
      switch (_activeTile.ColorNumber)
      {
        case 0:
          Color1RadioButton.Checked = true;
          break;
        case 1:
          Color2RadioButton.Checked = true;
          break;
        case 2:
          Color3RadioButton.Checked = true;
          break;
        case 3:
          Color4RadioButton.Checked = true;
          break;
        case 4:
          Color5RadioButton.Checked = true;
          break;
      } // End of color number switch

      // Find the toolbox icon that the tile belongs to.

      Panel iconPanel = null;

      // IconMapping is indexed by tile number, so tileNumber must be inside its bounds.  A mapping
      // outside 1 to 8 leaves iconPanel null, and the tile is then made active without any toolbox
      // icon being selected.
      switch (StaticLists.IconMapping[tileNumber])
      {
        case 1:
          iconPanel = TailEndPanel;
          break;
        case 2:
          iconPanel = StandingPartPanel;
          break;
        case 3:
          iconPanel = StraightPanel;
          break;
        case 4:
          iconPanel = WideCurvePanel;
          break;
        case 5:
          iconPanel = RightAngleCurvePanel;
          break;
        case 6:
          iconPanel = SharpCurvePanel;
          break;
        case 7:
          iconPanel = PolePanel;
          break;
        case 8:
          iconPanel = CustomPanel;
          break;
      } // End of icon mapping switch

      // Put the tile into that icon, and then act as if the user clicked on it.

      if (iconPanel != null)
      {
        // The panel's Tag holds the tile number.  It is set before the click is
        // simulated so that ProcessAnIconClick sees the new tile.
        iconPanel.Tag = tileNumber;
        ProcessAnIconClick(iconPanel);
      } // End of if the tile belongs to an icon
    } // End of UseTheTileInTheCurrentLayer(tileNumber, colorNumber)

    #endregion

    #endregion

    #region Event handlers

    #region Custom event handlers

    #region MainForm_FormClosing

    /// <summary>
    /// Handles the MainForm FormClosing event.
    /// </summary>
    /// 
    /// <param name="sender">
    /// The object that raised the event.
    /// </param>
    /// 
    /// <param name="e">
    /// The FormClosingEventArgs object for the event.
    /// </param>

    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // If we're playing the easter egg animation, stop it.

      if (EasterEggPanel.Visible)
        StopTheEasterEggAnimation();

      // If the drawing was modified, ask the user if they want to continue.

      if (_flags.DrawingWasModified)
      {
        // Cancelling stops the close and also skips saving the ini file below, so the settings are
        // saved only when the form actually closes.
        if (Utility.PromptTheUser() == DialogResult.Cancel)
        {
          e.Cancel = true;
          return;
        } // End of if the user cancelled
      } // End of if the drawing was modified

      // Save the current settings.

      Utility.SaveTheIniFile(LayersPanel.Left, LayersPanel.Top, DrawingOptionsPanel.Left, DrawingOptionsPanel.Top);
    } // End of MainForm_FormClosing

    #endregion

    #region MainForm_KeyUp

    /// <summary>
    /// Handles the MainForm KeyUp event.
    /// </summary>
    /// 
    /// <param name="sender">
    /// The object that raised the event.
    /// </param>
    /// 
    /// <param name="e">
    /// The KeyEventArgs object for the event.
    /// </param>

    private void MainForm_KeyUp(object sender, KeyEventArgs e)
    {
      string keyString;

      #region Create a key string from the user's keystroke

      // Start off by initializing the key string based on whether the user is holding
      // down any modifier keys.

      keyString = "";

      // Modifiers are always added in the order Alt, Ctrl, Shift, so a combination produces a
      // single string such as "Ctrl+Shift+L".  Shortcut strings must be written in that same order
      // to match.
      if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
        keyString = keyString + "Alt+";

      if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
        keyString = keyString + "Ctrl+";

      if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
        keyString = keyString + "Shift+";

      // Got to grab the main key, which can be anything on the keyboard except one of
      // the modifier keys.

      switch (e.KeyCode)
      {
        case Keys.Add:
        case Keys.Oemplus:
          keyString = keyString + "+";
          break;
        case Keys.Back:
          keyString = keyString + "Backspace";
          break;
        case Keys.D0:
        case Keys.NumPad0:
          keyString = keyString + "0";
          break;
        case Keys.D1:
        case Keys.NumPad1:
          keyString = keyString + "1";
          break;
        case Keys.D2:
        case Keys.NumPad2:
          keyString = keyString + "2";
          break;
        case Keys.D3:
        case Keys.NumPad3:
          keyString = keyString + "3";
          break;
        case Keys.D4:
        case Keys.NumPad4:
          keyString = keyString + "4";
          break;
        case Keys.D5:
        case Keys.NumPad5:
          keyString = keyString + "5";
          break;
        case Keys.D6:
        case Keys.NumPad6:
          keyString = keyString + "6";
          break;
        case Keys.D7:
        case Keys.NumPad7:
          keyString = keyString + "7";
          break;
        case Keys.D8:
        case Keys.NumPad8:
          keyString = keyString + "8";
          break;
        case Keys.D9:
        case Keys.NumPad9:
          keyString = keyString + "9";
          break;
        case Keys.Decimal:
        case Keys.OemPeriod:
          keyString = keyString + ".";
          break;
        case Keys.Divide:
        case Keys.OemQuestion:
          keyString = keyString + "/";
          break;
        case Keys.Down:
          keyString = keyString + "DownArrow";
          break;
        case Keys.Left:
          keyString = keyString + "LeftArrow";
          break;
        case Keys.Multiply:
          keyString = keyString + "*";
          break;
        case Keys.OemCloseBrackets:
          keyString = keyString + "]";
          break;
        case Keys.Oemcomma:
          keyString = keyString + ",";
          break;
        case Keys.OemOpenBrackets:
          keyString = keyString + "[";
          break;
        case Keys.OemPipe:
          keyString = keyString + @"\";
          break;
        case Keys.OemQuotes:
          keyString = keyString + "'";
          break;
        case Keys.OemSemicolon:
          keyString = keyString + ";";
          break;
        case Keys.Oemtilde:
          keyString = keyString + "~";
          break;
        case Keys.Next:
          keyString = keyString + "PageDown";
          break;
        case Keys.Prior:
          keyString = keyString + "PageUp";
          break;
        case Keys.Return:
          keyString = keyString + "Enter";
          break;
        case Keys.Right:
          keyString = keyString + "RightArrow";
          break;
        case Keys.Space:
          keyString = keyString + "Spacebar";
          break;
        case Keys.Subtract:
        case Keys.OemMinus:
          keyString = keyString + "-";
          break;
        case Keys.Up:
          keyString = keyString + "UpArrow";
          break;
        default:
          // Any key not listed uses the Keys enum name, for example "F5" or "Delete".
          keyString = keyString + e.KeyCode.ToString();
          break;
      } // End of keycode switch

      #endregion

      #region Process the user's input

      // If the user did any kind of a swap, do that.  Otherwise process the user's
      // input, unless it's a Ctrl+U while the Use button is disabled.

      if (keyString == "Ctrl+L" && LayersPanelSwapLayersButton.Enabled)
        InitializeSwapping("Layers");
      else
        if (keyString == "Ctrl+C" && LayersPanelSwapColorsButton.Enabled)
          InitializeSwapping("Colors");
        else
          if (keyString != "Ctrl+U" || LayersPanelUseButton.Enabled)
            ProcessTheUsersInput(keyString, 0, 0, false);

      #endregion

      // Return the focus to the canvas (unless the user is doing a find and replace,
      // in which case the TopLeftCornerTextBox is visible).

      if (!TopLeftCornerTextBox.Visible)
        CanvasPanel.Focus();
    } // End of MainForm KeyUp

    #endregion

    #region MainForm_Load

    /// <summary>
    /// Handles the MainForm load event.
    /// </summary>
    /// 
    /// <param name="sender">
    /// The object that raised the event.
    /// </param>
    /// 
    /// <param name="e">
    /// The EventArgs object for the event.
    /// </param>

    private void MainForm_Load(object sender, EventArgs e)
    {
      #region Initialize things

      // Get the current assembly version.

      IniData.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
      while (IniData.Version.EndsWith(".0"))
        IniData.Version = IniData.Version.Substring(0, IniData.Version.Length - 2);
      if (IniData.Version.Length == 1)
        IniData.Version = IniData.Version + ".0";

      // Initialize some variables based on their structures.

      _canvas.Array = new CellData[102, 102];
      _canvas.CurrentArrayColumn = 1;
      _canvas.CurrentArrayRow = 1;
      _canvas.CurrentVisibleColumn = 1;
      _canvas.CurrentVisibleRow = 1;
      _canvas.GameBoardInstance = new GenericGameBoard();

      _cypherString = "";
      _easterEgg = null;

      _flags.DrawingWasModified = false;
      _flags.HighlightTheTopLayer = false;
      _flags.IgnoreCheckedChanged = false;
      _flags.IgnoreEscape = false;
      _flags.IgnoreScrollBars = false;
      _flags.SwapColorsWasClicked = false;
      _flags.SwapLayersWasClicked = false;

      _individualRopes.CanvasWasModified = false;
      _flags.PinMessageHasBeenDisplayed = false;
      // A value of -1 means no individual rope has been given an index yet.
      _individualRopes.HighestRopeIndex = -1;
      _individualRopes.NextRopeIndex = -1;
      _individualRopes.PictureFilename = "";
      _individualRopes.PictureHeight = 0;
      _individualRopes.PictureWidth = 0;
      _individualRopes.VisibleRopes = new List<int>();

      _knotAttributes.Comments = "";
      _knotAttributes.KnotNames = "";

      _mouse.CurrentVisibleColumn = -1;
      _mouse.CurrentVisibleRow = -1;
      _mouse.LeftButtonIsDown = false;
      _mouse.Offset = new Point(0, 0);
      _mouse.PreviousColumn = -1;
      _mouse.PreviousRow = -1;
      _mouse.RightButtonIsDown = false;

      _pinnedLayers = "";

      _selectionBorder.Bitmap = null;
      // -1 values mark that there is no selection yet.
      _selectionBorder.CellRectangle = new Rectangle(-1, -1, -1, -1);
      _selectionBorder.IsBeingDrawn = false;
      _selectionBorder.IsVisible = false;
      _selectionBorder.StartingColumn = -1;
      _selectionBorder.StartingRow = -1;
      _selectionBorder.WasJustNowRemoved = false;

      _tuckedCorners = "";

      // Set up the animation speed scroll bar.

      AnimationSpeedScrollBar.SmallChange = 20;
      // The speed ranges from 1 to 2000 and starts at the fastest-looking end, 1.  Arrow clicks
      // move it by 20 and page clicks by 200.
      AnimationSpeedScrollBar.LargeChange = 200;
      AnimationSpeedScrollBar.Minimum = 1;
      AnimationSpeedScrollBar.Maximum = 2000;
      AnimationSpeedScrollBar.Value = 1;

      // Instantiate IniData variables that aren't stored in the Ini file, and then
      // default them.

      IniData.ShowGridLines = ViewShowGridLinesMenuItem.Checked.ToString();
      IniData.ShowShadowing = ViewShowShadowingMenuItem.Checked.ToString();
      IniData.AnimationSpeed = AnimationSpeedScrollBar.Value.ToString();

      // Hide some of the things that could be visible.

      CellSizeLabel.Visible = false;
      CellSizeTextBox.Visible = false;
      PixelsLabel1.Visible = false;
      TileSizeLabel.Visible = false;
      TileSizeTextBox.Visible = false;
      PixelsLabel2.Visible = false;
      TopLeftCornerLabel.Visible = false;
      TopLeftCornerTextBox.Visible = false;
      PixelsLabel3.Visible = false;
      ReloadTheTilesetButton.Visible = false;
      HideButton.Visible = false;

      // Hide debugging information.

      _flags.ShowDebugMessages = false;
      _debugIndentation = "";

      #endregion

      #region Open the Knot Maker initialization file and restore the colors that were last used in the application

      // Cache the Knot Maker initialization file.

      Utility.LoadTheIniFile();

      // Restore the colors and options last used, but as part of the Ini file, and not
      // as part of a .KM or .KMA file.

      RestoreTheColorsAndOptions(false);

      #endregion

      #region Reopen the MruMenuItems filenames in the ini file in the File menu

      // Add the most recently used filenames as menu items in the File menu.  These
      // don't actually get loaded until the user clicks on the menu item.

      AddTheMruFilenamesToTheFileMenu();

      #endregion

      #region Initialize the dragable panels

      // Initialize the DrawingOptionsPanel.  It has sizing handles, but no header, and
      // it can be dragged.

      DrawingOptionsPanel.BackColor = IniData.DrawingOptionsPanelBackgroundColor;
      DrawingOptionsPanel.ForeColor = IniData.DrawingOptionsPanelFontColor;
      DrawingOptionsPanel.Left = IniData.DrawingOptionsPanelLeft;
      DrawingOptionsPanel.Top = IniData.DrawingOptionsPanelTop;

      // Initialize the LayersPanel.

      LayersPanel.BackColor = IniData.LayersPanelBackgroundColor;
      LayersPanel.ForeColor = IniData.LayersPanelFontColor;
      LayersPanel.Left = IniData.LayersPanelLeft;
      LayersPanel.Top = IniData.LayersPanelTop;

      // Initialize the IndividualRopesPanel.  Its location is fixed.

      IndividualRopesPanel.BackColor = IniData.IndividualRopesBackgroundColor;
      IndividualRopesPanel.ForeColor = IniData.IndividualRopesFontColor;

      // Initialize the ToolboxPanel.  Its location is fixed.

      ToolboxPanel.BackColor = IniData.ToolboxBackgroundColor;
      ToolboxPanel.ForeColor = IniData.ToolboxFontColor;

      #endregion

      #region Calculate maximum number of columns/rows, set the canvas size, and initialize the keyboard shortcuts list

      // Calculate the maximum number of columns and rows that the canvas could possibly
      // have.  The user could (theoretically) be using only the view tiles, which are
      // 1x1 grid cells, so the maximum number of columns and rows must be equal to the
      // maximum canvas size.

      _canvas.NumberOfLayers = IniData.NumberOfLayers;
      // Only the part before the "x" is read, so a canvas size of "100x100" gives 100 columns, and
      // the rows are set to the same value.  A canvas size with no "x" makes IndexOf return -1 and
      // Substring throw.
      _canvas.MaximumNumberOfColumns = Convert.ToInt32(IniData.CanvasSize.Substring(0, IniData.CanvasSize.IndexOf("x")));
      _canvas.MaximumNumberOfRows = _canvas.MaximumNumberOfColumns;

      // If the user specified a canvas size in the Knot Maker initialization file,
      // change the canvas size now.

      ChangeTheCanvasSize(IniData.CanvasSize);

      // Load the application's static lists, which are lists that don't need to ever
      // change, regardless of what file the user opens.

      Utility.LoadTheApplicationStaticLists();

      // Initialize the shortcuts for the menu items
      // This needs to happen after the static lists are loaded.

      ApplyTheShortcuts();

      #endregion

      #region Initialize the direct DrawValue values

      // The direct DrawValue value of a cell won't be known until a tile is put into
      // it, but by that time only the variable's IconNumber, not its DirectDrawValue,
      // is initialized.  This sets the DirectDrawValue variable based on the
      // IconNumber variable.

      InitializeTheDirectDrawValues();

      #endregion

      #region Initialize the undoable lists

      // Initialize the undoable lists, and then save the undoable changes as the drawing
      // is loaded in.  This is so that if the user makes changes to the drawing as it
      // comes up, he can undo those changes, even if all of the originally loaded
      // drawing changes fall off the bottom of the can-undo list.

      InitializeTheUndoAndRedoLists(false);

      #endregion

      #region Create bitmaps for the clockwise and counter-clockwise buttons

      int buttonWidth;
      // The button images are square, 10 pixels smaller than the smaller side of the clockwise
      // button.  For example, a 40x36 button gives 26x26 bitmaps.  A button smaller than 11 pixels
      // would give a width of zero or less, and creating the Bitmap would fail.
      buttonWidth = Math.Min(BendingRopesClockwiseButton.Size.Width, BendingRopesClockwiseButton.Size.Height) - 10;

      _canvas.ClockwiseBitmap = new Bitmap(buttonWidth, buttonWidth);
      _canvas.ClockwiseDisabledBitmap = new Bitmap(buttonWidth, buttonWidth);
      _canvas.CounterClockwiseBitmap = new Bitmap(buttonWidth, buttonWidth);
      _canvas.CounterClockwiseDisabledBitmap = new Bitmap(buttonWidth, buttonWidth);

      // Double the backslashes in the filename from the command line, and then make
      // the application's folder the current directory, so that the button images
      // can be found.

      IniData.CurrentKmFilename = IniData.CurrentKmFilename.Replace(@"\", @"\\");
      // The button images below are opened by bare file names, so they resolve against the current
      // directory.  That directory must be the application folder before the first Bitmap is
      // loaded.
      Directory.SetCurrentDirectory(Application.StartupPath);

      using (Graphics g = Graphics.FromImage(_canvas.ClockwiseBitmap))
      using (Bitmap image = new Bitmap("Clockwise.png"))
      {
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.DrawImage(image, 0, 0, buttonWidth, buttonWidth);
      }

      using (Graphics g = Graphics.FromImage(_canvas.ClockwiseDisabledBitmap))
      using (Bitmap image = new Bitmap("Clockwise_Disabled.png"))
      {
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.DrawImage(image, 0, 0, buttonWidth, buttonWidth);
      }

      using (Graphics g = Graphics.FromImage(_canvas.CounterClockwiseBitmap))
      using (Bitmap image = new Bitmap("CounterClockwise.png"))
      {
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.DrawImage(image, 0, 0, buttonWidth, buttonWidth);
      }

      using (Graphics g = Graphics.FromImage(_canvas.CounterClockwiseDisabledBitmap))
      using (Bitmap image = new Bitmap("CounterClockwise_Disabled.png"))
      {
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.DrawImage(image, 0, 0, buttonWidth, buttonWidth);
      }

      #endregion

      #region Move and resize the form

      // Move and resize the form as requested in the Knot Maker initialization file.
      // Note that if the user's Knot Maker initialization file says to maximize the
      // form, do exactly that.

      if (IniData.MainFormDimensions.Left <= -1)
      {
        WindowState = FormWindowState.Maximized;
        // A negative Left marks a maximized form.  All four values are reset to -1 so that the
        // maximized state is saved the same way MainForm_Move and MainForm_Resize save it.
        IniData.MainFormDimensions = new Rectangle(-1, -1, -1, -1);
      }
      else
      {
        Location = new Point(IniData.MainFormDimensions.Left, IniData.MainFormDimensions.Top);
        Size = new Size(IniData.MainFormDimensions.Width, IniData.MainFormDimensions.Height);
      } // End of if we're maximizing the form or else not

      #endregion

      #region Finish initializing things after the form has come up

      // The window will be either bigger or smaller now, but until now the size of the
      // form hasn't been known.  Initialize the canvas array such that the size of the
      // canvas is created.

      _canvas.Array = Utility.InitializeAnArray(_canvas.Array, _canvas.NumberOfLayers, true);

      // Load the attributes of the available tilesets, and then display the selected
      // tileset.

      _infoForAllTilesets = LoadAllOfTheTilesetConfigFiles("");
      _currentTileset = DisplayATileset(_currentSettings.TilesetNumber);

      #endregion

      #region Set up the visibilities of things

      // Show the user interface, and make its controls visible.

      CanvasPanel.Visible = true;
      DrawingOptionsPanel.Visible = true;
      EasterEggButton.Visible = true;
      HorizontalScrollBar.Visible = true;
      LayersPanel.Visible = true;
      ToolboxPanel.Visible = true;
      VerticalScrollBar.Visible = true;
      CanvasPanel.Focus();

      // The first tile, the Tail End tile, will be the current tile.

      _activeTile.PanelControl = TailEndPanel;
      // The active tile number is read from the Tail End panel's Tag, so that Tag must hold an
      // integer string at this point.
      _activeTile.TileNumber = Convert.ToInt32(_activeTile.PanelControl.Tag);

      // Draw the toolbox icons.

      DrawTheToolboxIcons();

      // From here on, Move and Resize events stop returning early and begin recording the form's
      // dimensions.  This has to stay after the form has been moved and sized above; otherwise the
      // size set during loading would overwrite the saved dimensions.
      _flags.StillLoadingTheForm = false;

      #endregion

      #region Open a .KM or .KMA file if one was specified on the command line

      // Users start Knot Maker with a command line argument to load a .KM or .KMA file.

      LayerInspectorLabel3.Text = "Read-only: OFF";
      // A drawing is loaded only if the name is non-empty, its extension is .KM or .KMA in any
      // case, and the file exists.  Anything else is ignored without a message.
      if (IniData.CurrentKmFilename != "" && IniData.CurrentKmFilename != null)
        if (Path.GetExtension(IniData.CurrentKmFilename).ToUpper() == ".KM" || Path.GetExtension(IniData.CurrentKmFilename).ToUpper() == ".KMA")
          if (File.Exists(IniData.CurrentKmFilename))
            LoadADrawing(IniData.CurrentKmFilename, false);

      #endregion
    } // End of MainForm_Load

    #endregion

    #region MainForm_Move

    /// <summary>
    /// Handles the MainForm Move event.
    /// </summary>
    /// 
    /// <param name="sender">
    /// The object that raised the event.
    /// </param>
    /// 
    /// <param name="e">
    /// The EventArgs object for the event.
    /// </param>

    private void MainForm_Move(object sender, EventArgs e)
    {
      // When the form is moving, such as when it is loading, but before it is visible,
      // the MainFormDimensions rectangle is set to (0, 0, 0, 0).  By the time the user
      // can move the form, it will no longer be loading, so resetting the
      // MainFormDimensions rectangle will work.

      if (_flags.StillLoadingTheForm)
        return;

      // Keep track of where the user has the form, so the next time he opens it, it'll
      // be there, unless he has the form maximized, in which case both the X and Y
      // coordinates are set to -1.

      if (WindowState == FormWindowState.Maximized)
        IniData.MainFormDimensions = new Rectangle(-1, -1, -1, -1);
      else
        IniData.MainFormDimensions = new Rectangle(Location.X, Location.Y, Size.Width, Size.Height);
    } // End of MainForm_Move

    #endregion

    #region MainForm_Resize

    /// <summary>
    /// Handles the MainForm Resize event.
    /// </summary>
    /// 
    /// <param name="sender">
    /// The object that raised the event.
    /// </param>
    /// 
    /// <param name="e">
    /// The EventArgs object for the event.
    /// </param>

    private void MainForm_Resize(object sender, EventArgs e)
    {
      // When the form is resizing, such as when it is loading, but before it is visible,
      // the MainFormDimensions rectangle is set to (0, 0, 0, 0).  By the time the user
      // can resize the form, it will no longer be loading, so resetting the
      // MainFormDimensions rectangle will work.

      if (_flags.StillLoadingTheForm)
        return;

      // If the form is resizing, but there's a selection border visible, remove it.

      if (_selectionBorder.IsVisible)
        RemoveTheSelectionBorder();

      // Keep track of where the user has the form, so the next time he opens it, it'll
      // be there, unless he has the form maximized, in which case both the X and Y
      // coordinates are set to -1.

      if (WindowState == FormWindowState.Maximized)
        IniData.MainFormDimensions = new Rectangle(-1, -1, -1, -1);
      else
        IniData.MainFormDimensions = new Rectangle(Location.X, Location.Y, Size.Width, Size.Height);

      // Create a new canvas, and then display the tiles in it, unless the form has
      // been minimized.

      if (WindowState != FormWindowState.Minimized)
      {
        // The canvas is rebuilt for the new size.  This is skipped while minimized, when the
        // client area has no usable size.
        CreateANewCanvas(false);
        DisplayTheTiles(_canvas.FirstVisibleColumn, _canvas.LastVisibleColumn, _canvas.FirstVisibleRow, _canvas.LastVisibleRow, false, false);
      } // End of if the form hasn't been minimized
    } // End of MainForm_Resize

    #endregion

    #endregion

    #endregion
  } // End of MainForm class

  #endregion

  #endregion
} // End of namespace
