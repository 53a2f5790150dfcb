/*
 * Runs the Options dialog, where the user edits keyboard and mouse shortcuts, menu shortcuts,
 * seventeen interface colors, the drawing-zones transparency and the layer count. On Load it reads
 * four "shortcut=label" files from the tileset folder into parallel current and default lists. It
 * also fills the color lists from IniData and from fixed default names. Shortcut edits pass
 * through ShortcutSelectionForm and ValidateTheKeyCombination, then go both into this form's lists
 * and straight into StaticLists.KeyboardAndMouse or StaticLists.MenuShortcuts, so later
 * validations see them at once. ApplyTheColors converts the color names back into IniData and
 * raises NotificationEventHandler. OK saves the two shortcut lists beside the executable, rebuilds
 * StaticLists.KnotMakerFunctions and reports the layer count, while Cancel reloads the static
 * lists from disk.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.IO;

namespace KnotMaker
{
    /// <summary>
    /// Every list here is matched by position: row i of a list box, entry i of the matching current
    /// and default lists, and entry i of the matching StaticLists list all describe the same
    /// function, menu item or color.
    /// </summary>
    public class OptionsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Raised with a NotifyMainForm argument: ApplyTheColors sends true with -1, and
        /// OKButton_Click sends false with the chosen layer count, so one OK click raises it twice.
        /// </summary>
        public event EventHandler NotificationEventHandler;

        /// <summary>
        /// Color names, one per row of ColorControlsListBox, in the same order ApplyTheColors
        /// assigns them to IniData; CurrentColorComboBox_SelectedIndexChanged overwrites the entry
        /// for the selected row.
        /// </summary>
        List<string> _currentColorNames = new List<string>();
        /// <summary>
        /// Shortcut text per row of KeyboardFunctionsListBox, either one combination or two joined
        /// by " OR "; an empty string means no shortcut.
        /// </summary>
        List<string> _currentKeyboardShortcuts = new List<string>();
        /// <summary>
        /// Shortcut text per row of MenuItemsListBox; menu items hold at most one combination
        /// because only Replace exists on that tab.
        /// </summary>
        List<string> _currentMenuShortcuts = new List<string>();
        /// <summary>
        /// Fixed default color names, shown read-only and never written back to IniData by this
        /// form.
        /// </summary>
        List<string> _defaultColorNames = new List<string>();
        /// <summary>
        /// Left-hand parts of the defaults file, shown read-only; they pair with rows of
        /// KeyboardFunctionsListBox by position only.
        /// </summary>
        List<string> _defaultKeyboardShortcuts = new List<string>();
        List<string> _defaultMenuShortcuts = new List<string>();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox ColorControlsListBox;
        private System.Windows.Forms.Panel CurrentColorPanel;
        private System.Windows.Forms.TabControl OptionsTabControl;
        private System.Windows.Forms.TabPage ColorsTabPage;
        private System.Windows.Forms.TabPage KeyboardAndMouseTabPage;
        private System.Windows.Forms.Panel DefaultColorPanel;
        private System.Windows.Forms.Button CurrentColorApplyButton;
        private System.Windows.Forms.GroupBox DefaultColorGroupBox;
        private System.Windows.Forms.GroupBox CurrentColorGroupBox;
        private System.Windows.Forms.ComboBox CurrentColorComboBox;
        private System.Windows.Forms.Label DefaultColorLabel;
        private System.Windows.Forms.GroupBox CurrentShortcutsGroupBox;
        private System.Windows.Forms.GroupBox DefaultShortcutsGroupBox;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.ListBox KeyboardFunctionsListBox;
        private System.Windows.Forms.Button CurrentShortcutsAddButton;
        private System.Windows.Forms.Button CurrentShortcutsReplaceButton;
        private System.Windows.Forms.TabPage MenuShortcutsTabPage;
        private System.Windows.Forms.GroupBox CurrentMenuShortcutGroupBox;
        private System.Windows.Forms.Button CurrentMenuShortcutReplaceButton;
        private System.Windows.Forms.TextBox CurrentMenuShortcutTextBox;
        private System.Windows.Forms.GroupBox DefaultMenuShortcutGroupBox;
        private System.Windows.Forms.TextBox DefaultMenuShortcutTextBox;
        private System.Windows.Forms.ListBox MenuItemsListBox;
        private System.Windows.Forms.ComboBox NumberOfLayersCombobox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox CurrentShortcutsTextBox;
        private System.Windows.Forms.TextBox DefaultShortcutsTextBox;
        private System.Windows.Forms.Button HelpButton;
        private System.Windows.Forms.Label DirectDrawZonesTransparencyDefaultLabel;
        private System.Windows.Forms.Label DirectDrawZonesTransparencyLabel;
        private System.Windows.Forms.NumericUpDown DirectDrawZonesNumericUpDown;
        private System.Windows.Forms.Label DirectDrawZonesTransparencyPercentLabel;
        /// <summary>
        /// Folder that Load reads the four shortcut files from; OK writes to the startup folder
        /// instead.
        /// </summary>
        string _tilesetFolder;

        /// <summary>
        /// The folder is only stored here and is read later in OptionsForm_Load, so the lists stay
        /// empty until the form is shown.
        /// </summary>
        public OptionsForm(string tilesetFolder)
        {
            InitializeComponent();

            _tilesetFolder = tilesetFolder;
        }

        /// <summary>
        /// Returns focus to the keyboard list when it has no selection or its first row is
        /// selected, which is the state right after Load.
        /// </summary>
        private void OptionsForm_Activated(object sender, EventArgs e)
        {
            if (KeyboardFunctionsListBox.SelectedIndex <= 0)
                KeyboardFunctionsListBox.Focus();
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so Escape reaches this handler even when a
        /// child control has focus, and it takes the same reload-and-close path as the Cancel
        /// button.
        /// </summary>
        private void OptionsForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CancelButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Order matters here: every list is filled before any SelectedIndex is set, because each
        /// SelectedIndexChanged handler indexes straight into these lists.
        /// </summary>
        private void OptionsForm_Load(object sender, EventArgs e)
        {
            bool dontSplit = true;
            string label;
            int index;
            string shortcut;
            List<string> contents = new List<string>();

            // Each line is expected in the form "shortcut=label"; the label fills the list box and
            // the shortcut goes into the parallel list.
            contents = Utility.LoadAStaticList(_tilesetFolder, "KeyboardAndMouse.txt", dontSplit);

            for (int i = 0; i <= contents.Count - 1; i++)
            {
                // The split is at the first "=", so "Ctrl+Z=Undo" gives shortcut "Ctrl+Z" and
                // label "Undo". A line with no "=" makes IndexOf return -1, and Substring(0, -1)
                // then throws ArgumentOutOfRangeException.
                index = contents[i].IndexOf("=");
                shortcut = contents[i].Substring(0, index);
                label = contents[i].Substring(index + 1, contents[i].Length - index - 1);

                _currentKeyboardShortcuts.Add(shortcut);
                KeyboardFunctionsListBox.Items.Add(label);
            }

            // Only the shortcut half of each default line is kept, so the defaults file must list
            // functions in the same order as the current file for row i to show the right default.
            contents = Utility.LoadAStaticList(_tilesetFolder, "KeyboardAndMouse - Defaults.txt", dontSplit);

            for (int i = 0; i <= contents.Count - 1; i++)
            {
                index = contents[i].IndexOf("=");
                shortcut = contents[i].Substring(0, index);

                _defaultKeyboardShortcuts.Add(shortcut);
            }

            // Same parsing as the keyboard file; the labels here fill the menu list and are later
            // compared with MenuShortcuts entries in ValidateTheKeyCombination.
            contents = Utility.LoadAStaticList(_tilesetFolder, "MenuShortcuts.txt", dontSplit);

            for (int i = 0; i <= contents.Count - 1; i++)
            {
                index = contents[i].IndexOf("=");
                shortcut = contents[i].Substring(0, index);
                label = contents[i].Substring(index + 1, contents[i].Length - index - 1);

                _currentMenuShortcuts.Add(shortcut);
                MenuItemsListBox.Items.Add(label);
            }

            contents = Utility.LoadAStaticList(_tilesetFolder, "MenuShortcuts - Defaults.txt", dontSplit);

            for (int i = 0; i <= contents.Count - 1; i++)
            {
                index = contents[i].IndexOf("=");
                shortcut = contents[i].Substring(0, index);

                _defaultMenuShortcuts.Add(shortcut);
            }

            // These seventeen rows must stay in step with _currentColorNames, _defaultColorNames
            // and the assignment order in ApplyTheColors, since all four are matched by index.
            ColorControlsListBox.Items.Add("Canvas Background Color");
            ColorControlsListBox.Items.Add("Canvas Grid Line Color");
            ColorControlsListBox.Items.Add("Cell Border Color");
            ColorControlsListBox.Items.Add("Drawing Methods First Click Color");
            ColorControlsListBox.Items.Add("Drawing Methods Zones Color");
            ColorControlsListBox.Items.Add("Drawing Options Background Color");
            ColorControlsListBox.Items.Add("Drawing Options Font Color");
            ColorControlsListBox.Items.Add("Individual Ropes Background Color");
            ColorControlsListBox.Items.Add("Individual Ropes Font Color");
            ColorControlsListBox.Items.Add("Layer Inspector Cell Border Color");
            ColorControlsListBox.Items.Add("Layers Background Color");
            ColorControlsListBox.Items.Add("Layers Font Color");
            ColorControlsListBox.Items.Add("Layers Icon Border Color");
            ColorControlsListBox.Items.Add("Selection Border Color");
            ColorControlsListBox.Items.Add("Toolbox Background Color");
            ColorControlsListBox.Items.Add("Toolbox Font Color");
            ColorControlsListBox.Items.Add("Toolbox Icon Border Color");

            // ColorConverter turns a named color into its name, for example Color.White becomes
            // "White", which is what the combo search below looks for. A color that has no name
            // converts to its component values, matches no combo item, and leaves the combo
            // without a selection.
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.CanvasBackgroundColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.CanvasGridLineColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.CellBorderColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.DirectDrawFirstClickColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.DirectDrawZonesColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.DrawingOptionsPanelBackgroundColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.DrawingOptionsPanelFontColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.IndividualRopesBackgroundColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.IndividualRopesFontColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.LayerInspectorCellBorderColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.LayersPanelBackgroundColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.LayersPanelFontColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.LayersPanelIconBorderColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.SelectionBorderColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.ToolboxBackgroundColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.ToolboxFontColor));
            _currentColorNames.Add((new ColorConverter()).ConvertToString(IniData.ToolboxIconBorderColor));

            // Names must be ones ColorConverter can parse, because
            // ColorControlsListBox_SelectedIndexChanged converts them to paint DefaultColorPanel.
            _defaultColorNames.Add("White");        // "Canvas Background Color"
            _defaultColorNames.Add("LightGray");    // "Canvas Grid Line Color"
            _defaultColorNames.Add("Black");        // "Cell Border Color"
            _defaultColorNames.Add("Black");        // "Drawing Methods First Click Color"
            _defaultColorNames.Add("Gray");         // "Drawing Methods Zones Color"
            _defaultColorNames.Add("LightSteelBlue");       // "Drawing Options Background Color"
            _defaultColorNames.Add("Black");                // "Drawing Options Font Color"
            _defaultColorNames.Add("BurlyWood");            // "Individual Ropes Background Color"
            _defaultColorNames.Add("Black");                // "Individual Ropes Font Color"
            _defaultColorNames.Add("DarkTurquoise");        // "Layer Inspector Cell Border Color"
            _defaultColorNames.Add("LightSteelBlue");       // "Layers Background Color"
            _defaultColorNames.Add("Black");                // "Layers Font Color"
            _defaultColorNames.Add("Black");                // "Layers Icon Border Color"
            _defaultColorNames.Add("Red");                  // "Selection Border Color"
            _defaultColorNames.Add("BurlyWood");            // "Toolbox Background Color"
            _defaultColorNames.Add("Black");                // "Toolbox Font Color"
            _defaultColorNames.Add("Black");                // "Toolbox Icon Border Color"

            // The combo must hold its items before the search below, which selects the entry that
            // matches the first color row.
            PopulateTheColors(CurrentColorComboBox);

            // Setting SelectedIndex here fires CurrentColorComboBox_SelectedIndexChanged while
            // ColorControlsListBox still has no selection (-1), so that handler paints the swatch
            // but skips writing into _currentColorNames.
            for (int i = 0; i <= CurrentColorComboBox.Items.Count - 1; i++)
            {
                if (CurrentColorComboBox.Items[i].ToString() == _currentColorNames[0])
                {
                    CurrentColorComboBox.SelectedIndex = i;
                    break;
                }
            }

            // Each assignment fires the matching SelectedIndexChanged handler, which fills the
            // Current and Default boxes for row 0; all three lists must therefore be non-empty or
            // the handlers index out of range.
            KeyboardFunctionsListBox.SelectedIndex = 0;
            MenuItemsListBox.SelectedIndex = 0;
            ColorControlsListBox.SelectedIndex = 0;

            // The layer combo holds "2" through "15", so index is count minus 2; for example 5
            // layers gives index 3, which shows "5". A count outside 2 to 15 throws
            // ArgumentOutOfRangeException.
            NumberOfLayersCombobox.SelectedIndex = IniData.NumberOfLayers - 2;

            // The control uses the default 0 to 100 range, so a stored value outside it throws
            // ArgumentOutOfRangeException when assigned here.
            DirectDrawZonesNumericUpDown.Value = IniData.DirectDrawZonesTransparency;
        }

        /// <summary>
        /// Adds a second combination to the selected function, giving "X OR Y"; once used, the
        /// button stays disabled for that row because KeyboardFunctionsListBox_SelectedIndexChanged
        /// disables it whenever " OR " is present.
        /// </summary>
        private void CurrentShortcutsAddButton_Click(object sender, EventArgs e)
        {
            int index;
            string label, keyCombination;

            ShortcutSelectionForm form = new ShortcutSelectionForm(false);
            if (form.ShowDialog() == DialogResult.OK)
            {
                keyCombination = ValidateTheKeyCombination(form.AltSelected, form.CtrlSelected, form.ShiftSelected, form.SelectedKeys);
                // An empty result means there was no key or there was a conflict that
                // ValidateTheKeyCombination has already reported, so nothing changes.
                if (keyCombination != "")
                {
                    // A "None" choice has nothing to append, so Add leaves the shortcut as it was;
                    // on Replace the same choice clears it.
                    if (keyCombination.Contains("None"))
                    {
                        return;
                    }
                    else
                    {
                        // For example "Ctrl+Z" becomes "Ctrl+Z OR Alt+Z".
                        CurrentShortcutsTextBox.Text += (" OR " + keyCombination);

                        _currentKeyboardShortcuts[KeyboardFunctionsListBox.SelectedIndex] = CurrentShortcutsTextBox.Text;

                        // The label is taken from the StaticLists entry rather than the list box,
                        // then rejoined with the new shortcut text, so the entry keeps its
                        // "shortcut=label" shape for later parsing and conflict checks.
                        string currentShortcut = StaticLists.KeyboardAndMouse[KeyboardFunctionsListBox.SelectedIndex];
                        index = currentShortcut.IndexOf("=");
                        label = currentShortcut.Substring(index + 1, currentShortcut.Length - index - 1);

                        StaticLists.KeyboardAndMouse[KeyboardFunctionsListBox.SelectedIndex] = CurrentShortcutsTextBox.Text + "=" + label;

                        CurrentShortcutsAddButton.Enabled = false;
                    }
                }
            }

            KeyboardFunctionsListBox.Focus();
        }

        /// <summary>
        /// Replaces all of the selected function's combinations with one new combination, or with
        /// none when "None" is chosen. Add is enabled only when exactly one combination remains.
        /// </summary>
        private void CurrentShortcutsReplaceButton_Click(object sender, EventArgs e)
        {
            int index;
            string label, keyCombination;

            ShortcutSelectionForm form = new ShortcutSelectionForm(false);
            if (form.ShowDialog() == DialogResult.OK)
            {
                keyCombination = ValidateTheKeyCombination(form.AltSelected, form.CtrlSelected, form.ShiftSelected, form.SelectedKeys);
                if (keyCombination != "")
                {
                    if (keyCombination.Contains("None"))
                    {
                        CurrentShortcutsTextBox.Text = "";
                        CurrentShortcutsAddButton.Enabled = false;
                    }
                    else
                    {
                        CurrentShortcutsTextBox.Text = keyCombination;
                        CurrentShortcutsAddButton.Enabled = true;
                    }

                    // Both the form's list and StaticLists are updated, so the next
                    // ValidateTheKeyCombination call treats the new combination as taken.
                    _currentKeyboardShortcuts[KeyboardFunctionsListBox.SelectedIndex] = CurrentShortcutsTextBox.Text;

                    string currentShortcut = StaticLists.KeyboardAndMouse[KeyboardFunctionsListBox.SelectedIndex];
                    index = currentShortcut.IndexOf("=");
                    label = currentShortcut.Substring(index + 1, currentShortcut.Length - index - 1);

                    StaticLists.KeyboardAndMouse[KeyboardFunctionsListBox.SelectedIndex] = CurrentShortcutsTextBox.Text + "=" + label;
                }
            }

            KeyboardFunctionsListBox.Focus();
        }

        /// <summary>
        /// Shows the current and default shortcut text for the newly selected function and enables
        /// Add only while it has fewer than two combinations.
        /// </summary>
        private void KeyboardFunctionsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_currentKeyboardShortcuts[KeyboardFunctionsListBox.SelectedIndex].Contains(" OR "))
            {
                CurrentShortcutsAddButton.Enabled = false;
            }
            else
            {
                CurrentShortcutsAddButton.Enabled = true;
            }

            CurrentShortcutsTextBox.Text = _currentKeyboardShortcuts[KeyboardFunctionsListBox.SelectedIndex];
            DefaultShortcutsTextBox.Text = _defaultKeyboardShortcuts[KeyboardFunctionsListBox.SelectedIndex];
        }

        /// <summary>
        /// Builds a combination string with modifiers in the fixed order Alt, Ctrl, Shift, so Alt
        /// and Shift with key "F" give "Alt+Shift+F". It returns that string if no list claims it,
        /// or returns "" after showing a message box naming the owner. An empty key returns ""
        /// without a message. A "None" key is checked like any other, and only the callers treat it
        /// specially.
        /// </summary>
        private string ValidateTheKeyCombination(bool altChecked, bool ctrlChecked, bool shiftChecked, string key)
        {
            int index;
            string compareTo, label, keyCombination = "";

            if (key == "")
                return "";

            if (altChecked)
                keyCombination += "Alt+";

            if (ctrlChecked)
                keyCombination += "Ctrl+";

            if (shiftChecked)
                keyCombination += "Shift+";

            keyCombination += key;

            // Conflicts with the selected keyboard function itself are allowed only while the
            // keyboard tab is showing.
            for (int i = 0; i <= StaticLists.KeyboardAndMouse.Count - 1; i++)
            {
                compareTo = StaticLists.KeyboardAndMouse[i];
                // A combination conflicts when it is the whole entry, the first of an "X OR Y"
                // pair, or the second of one; the "=" and " OR " delimiters keep "Ctrl+A" from
                // matching "Ctrl+Alt" style prefixes. A hit on the function's own label is not a
                // conflict when the request comes from the keyboard tab, so reassigning the same
                // key to the selected item passes.
                if (compareTo.StartsWith(keyCombination + "=") || (compareTo.StartsWith(keyCombination + " OR ") || (compareTo.Contains(" OR " + keyCombination + "="))))
                {
                    index = compareTo.IndexOf("=");
                    label = compareTo.Substring(index + 1, compareTo.Length - index - 1);

                    if (label != KeyboardFunctionsListBox.SelectedItem.ToString() || OptionsTabControl.SelectedTab != KeyboardAndMouseTabPage)
                    {
                        MessageBox.Show("'" + keyCombination + "' is assigned to the following function:" + "\n\n'" + label + "'", "KnotMaker");
                        return "";
                    }
                }
            }

            // The menu check also relies on StaticLists.MenuShortcuts keeping the "shortcut=label"
            // shape that the Replace handler rebuilds.
            for (int i = 0; i <= StaticLists.MenuShortcuts.Count - 1; i++)
            {
                compareTo = StaticLists.MenuShortcuts[i];
                // A match on the selected menu item's label is treated as its own and passes only
                // when the request comes from the menu tab.
                if (compareTo.StartsWith(keyCombination + "=") || (compareTo.StartsWith(keyCombination + " OR ") || (compareTo.Contains(" OR " + keyCombination + "="))))
                {
                    index = compareTo.IndexOf("=");
                    label = compareTo.Substring(index + 1, compareTo.Length - index - 1);

                    if (label != MenuItemsListBox.SelectedItem.ToString() || OptionsTabControl.SelectedTab != MenuShortcutsTabPage)
                    {
                        MessageBox.Show("'" + keyCombination + "' is assigned to the following menu item:" + "\n\n'" + label + "'", "KnotMaker");
                        return "";
                    }
                }
            }

            // Reserved shortcuts always conflict, whatever tab or row is selected, and only a full
            // "combination=" prefix counts as a match here.
            for (int i = 0; i <= StaticLists.ReservedShortcuts.Count - 1; i++)
            {
                compareTo = StaticLists.ReservedShortcuts[i];
                if (compareTo.StartsWith(keyCombination + "="))
                {
                    index = compareTo.IndexOf("=");
                    label = compareTo.Substring(index + 1, compareTo.Length - index - 1);

                    MessageBox.Show("'" + keyCombination + "' is assigned to" + "\n\n" + label, "KnotMaker");
                    return "";
                }
            }

            return keyCombination;
        }

        /// <summary>
        /// Same flow as keyboard Replace, but for menu items; the true flag sent to
        /// ShortcutSelectionForm is the only difference in the dialog request.
        /// </summary>
        private void CurrentMenuShortcutReplaceButton_Click(object sender, EventArgs e)
        {
            int index;
            string label, keyCombination;

            ShortcutSelectionForm form = new ShortcutSelectionForm(true);
            if (form.ShowDialog() == DialogResult.OK)
            {
                keyCombination = ValidateTheKeyCombination(form.AltSelected, form.CtrlSelected, form.ShiftSelected, form.SelectedKeys);
                if (keyCombination != "")
                {
                    if (keyCombination.Contains("None"))
                    {
                        CurrentMenuShortcutTextBox.Text = "";
                    }
                    else
                    {
                        CurrentMenuShortcutTextBox.Text = keyCombination;
                    }

                    // Writing back into StaticLists.MenuShortcuts means the next validation sees
                    // this item's new combination and no longer reserves its old one.
                    _currentMenuShortcuts[MenuItemsListBox.SelectedIndex] = CurrentMenuShortcutTextBox.Text;

                    string currentShortcut = StaticLists.MenuShortcuts[MenuItemsListBox.SelectedIndex];
                    index = currentShortcut.IndexOf("=");
                    label = currentShortcut.Substring(index + 1, currentShortcut.Length - index - 1);

                    StaticLists.MenuShortcuts[MenuItemsListBox.SelectedIndex] = CurrentMenuShortcutTextBox.Text + "=" + label;
                }
            }

            MenuItemsListBox.Focus();
        }

        /// <summary>
        /// Shows the current and default shortcut text for the selected menu item; there is no Add
        /// button to enable or disable on this tab.
        /// </summary>
        private void MenuItemsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CurrentMenuShortcutTextBox.Text = _currentMenuShortcuts[MenuItemsListBox.SelectedIndex];
            DefaultMenuShortcutTextBox.Text = _defaultMenuShortcuts[MenuItemsListBox.SelectedIndex];
        }

        /// <summary>
        /// Copies every color name back into IniData in the same order as the color list, starting
        /// at index 0 because index begins at -1 and is incremented before each use. The names come
        /// only from combo items or from IniData colors converted in Load, so each one converts
        /// back.
        /// </summary>
        private void ApplyTheColors()
        {
            bool applyTheColors = true;

            int index = -1;

            index++;
            IniData.CanvasBackgroundColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.CanvasGridLineColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.CellBorderColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.DirectDrawFirstClickColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.DirectDrawZonesColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.DrawingOptionsPanelBackgroundColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.DrawingOptionsPanelFontColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.IndividualRopesBackgroundColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.IndividualRopesFontColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.LayerInspectorCellBorderColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.LayersPanelBackgroundColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.LayersPanelFontColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.LayersPanelIconBorderColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.SelectionBorderColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.ToolboxBackgroundColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.ToolboxFontColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            index++;
            IniData.ToolboxIconBorderColor = (Color)((new ColorConverter()).ConvertFromString(_currentColorNames[index]));

            // The transparency value is committed alongside the colors, so Apply and Enter on the
            // Colors tab save it as well as OK.
            IniData.DirectDrawZonesTransparency = Convert.ToInt32(DirectDrawZonesNumericUpDown.Value);

            // The event fires only when a handler is attached; with none, IniData is still
            // updated.
            if (NotificationEventHandler != null)
            {
                int newLayerCount = -1;
                NotificationEventHandler(this, new NotifyMainForm(applyTheColors, newLayerCount));
            }
        }

        /// <summary>
        /// Shows the default name and swatch for the chosen row, selects the matching current color
        /// in the combo, and enables the transparency controls only for the zones color row.
        /// </summary>
        private void ColorControlsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DefaultColorLabel.Text = _defaultColorNames[ColorControlsListBox.SelectedIndex];
            DefaultColorPanel.BackColor = (Color)((new ColorConverter()).ConvertFromString(_defaultColorNames[ColorControlsListBox.SelectedIndex]));

            // Selecting the combo entry fires its handler, which repaints the current swatch and
            // writes the same name back into this row, so the list value does not change.
            for (int i = 0; i <= CurrentColorComboBox.Items.Count - 1; i++)
            {
                if (CurrentColorComboBox.Items[i].ToString() == _currentColorNames[ColorControlsListBox.SelectedIndex])
                {
                    CurrentColorComboBox.SelectedIndex = i;
                    break;
                }
            }

            // For a ListBox, Text is the selected item's text, so this compares against the exact
            // row label added in Load.
            if (ColorControlsListBox.Text == "Drawing Methods Zones Color")
            {
                DirectDrawZonesTransparencyLabel.Enabled = true;
                DirectDrawZonesNumericUpDown.Enabled = true;
                DirectDrawZonesTransparencyPercentLabel.Enabled = true;
                DirectDrawZonesTransparencyDefaultLabel.Enabled = true;
            }
            else
            {
                DirectDrawZonesTransparencyLabel.Enabled = false;
                DirectDrawZonesNumericUpDown.Enabled = false;
                DirectDrawZonesTransparencyPercentLabel.Enabled = false;
                DirectDrawZonesTransparencyDefaultLabel.Enabled = false;
            }
        }

        private void CurrentColorApplyButton_Click(object sender, EventArgs e)
        {
            ApplyTheColors();
            CurrentColorComboBox.Focus();
        }

        /// <summary>
        /// Enter in the combo applies the colors directly; the form's AcceptButton is also the
        /// Apply button.
        /// </summary>
        private void CurrentColorComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ApplyTheColors();
                CurrentColorComboBox.Focus();
            }
        }

        /// <summary>
        /// Paints the current swatch and records the chosen name for the selected color row;
        /// nothing reaches IniData until ApplyTheColors runs.
        /// </summary>
        private void CurrentColorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CurrentColorPanel.BackColor = (Color)(new ColorConverter()).ConvertFromString(CurrentColorComboBox.SelectedItem.ToString());

            // This guard is needed during Load, when the combo gets a selection before
            // ColorControlsListBox has one (index -1).
            if ((ColorControlsListBox.SelectedIndex >= 0)
                    &&
                (ColorControlsListBox.SelectedIndex < _currentColorNames.Count))
            {
                _currentColorNames[ColorControlsListBox.SelectedIndex] = CurrentColorComboBox.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Each entry is a color name ColorConverter can parse, which
        /// CurrentColorComboBox_SelectedIndexChanged needs in order to paint the swatch; an
        /// unparsable entry would throw there.
        /// </summary>
        private void PopulateTheColors(ComboBox comboBox)
        {
            comboBox.Items.Add("AliceBlue");
            comboBox.Items.Add("AntiqueWhite");
            comboBox.Items.Add("Aqua");
            comboBox.Items.Add("Aquamarine");
            comboBox.Items.Add("Azure");
            comboBox.Items.Add("Black");
            comboBox.Items.Add("BlanchedAlmond");
            comboBox.Items.Add("Blue");
            comboBox.Items.Add("BlueViolet");
            comboBox.Items.Add("Brown");
            comboBox.Items.Add("BurlyWood");
            comboBox.Items.Add("CadetBlue");
            comboBox.Items.Add("Chartreuse");
            comboBox.Items.Add("Chocolate");
            comboBox.Items.Add("Coral");
            comboBox.Items.Add("CornflowerBlue");
            comboBox.Items.Add("Cornsilk");
            comboBox.Items.Add("Crimson");
            comboBox.Items.Add("Cyan");
            comboBox.Items.Add("DarkBlue");
            comboBox.Items.Add("DarkCyan");
            comboBox.Items.Add("DarkGoldenrod");
            comboBox.Items.Add("DarkGray");
            comboBox.Items.Add("DarkGreen");
            comboBox.Items.Add("DarkKhaki");
            comboBox.Items.Add("DarkMagenta");
            comboBox.Items.Add("DarkOliveGreen");
            comboBox.Items.Add("DarkOrange");
            comboBox.Items.Add("DarkOrchid");
            comboBox.Items.Add("DarkRed");
            comboBox.Items.Add("DarkSalmon");
            comboBox.Items.Add("DarkSeaGreen");
            comboBox.Items.Add("DarkSlateBlue");
            comboBox.Items.Add("DarkSlateGray");
            comboBox.Items.Add("DarkTurquoise");
            comboBox.Items.Add("DarkViolet");
            comboBox.Items.Add("DeepSkyBlue");
            comboBox.Items.Add("DimGray");
            comboBox.Items.Add("DodgerBlue");
            comboBox.Items.Add("Firebrick");
            comboBox.Items.Add("FloralWhite");
            comboBox.Items.Add("ForestGreen");
            comboBox.Items.Add("Fuchsia");
            comboBox.Items.Add("Gainsboro");
            comboBox.Items.Add("GhostWhite");
            comboBox.Items.Add("Gold");
            comboBox.Items.Add("Goldenrod");
            comboBox.Items.Add("Gray");
            comboBox.Items.Add("Green");
            comboBox.Items.Add("GreenYellow");
            comboBox.Items.Add("Honeydew");
            comboBox.Items.Add("HotPink");
            comboBox.Items.Add("IndianRed");
            comboBox.Items.Add("Indigo");
            comboBox.Items.Add("Ivory");
            comboBox.Items.Add("Khaki");
            comboBox.Items.Add("Lavender");
            comboBox.Items.Add("LavenderBlush");
            comboBox.Items.Add("LawnGreen");
            comboBox.Items.Add("LemonChiffon");
            comboBox.Items.Add("LightBlue");
            comboBox.Items.Add("LightCoral");
            comboBox.Items.Add("LightCyan");
            comboBox.Items.Add("LightGoldenrodYellow");
            comboBox.Items.Add("LightGray");
            comboBox.Items.Add("LightGreen");
            comboBox.Items.Add("LightPink");
            comboBox.Items.Add("LightSalmon");
            comboBox.Items.Add("LightSeaGreen");
            comboBox.Items.Add("LightSkyBlue");
            comboBox.Items.Add("LightSlateGray");
            comboBox.Items.Add("LightSteelBlue");
            comboBox.Items.Add("LightYellow");
            comboBox.Items.Add("Lime");
            comboBox.Items.Add("LimeGreen");
            comboBox.Items.Add("Linen");
            comboBox.Items.Add("Magenta");
            comboBox.Items.Add("Maroon");
            comboBox.Items.Add("MediumAquamarine");
            comboBox.Items.Add("MediumBlue");
            comboBox.Items.Add("MediumOrchid");
            comboBox.Items.Add("MediumPurple");
            comboBox.Items.Add("MediumSeaGreen");
            comboBox.Items.Add("MediumSlateBlue");
            comboBox.Items.Add("MediumSpringGreen");
            comboBox.Items.Add("MediumTurquoise");
            comboBox.Items.Add("MediumVioletRed");
            comboBox.Items.Add("MidnightBlue");
            comboBox.Items.Add("MintCream");
            comboBox.Items.Add("MistyRose");
            comboBox.Items.Add("Moccasin");
            comboBox.Items.Add("NavajoWhite");
            comboBox.Items.Add("Navy");
            comboBox.Items.Add("OldLace");
            comboBox.Items.Add("Olive");
            comboBox.Items.Add("OliveDrab");
            comboBox.Items.Add("Orange");
            comboBox.Items.Add("OrangeRed");
            comboBox.Items.Add("Orchid");
            comboBox.Items.Add("PaleGoldenrod");
            comboBox.Items.Add("PaleGreen");
            comboBox.Items.Add("PaleTurquoise");
            comboBox.Items.Add("PaleVioletRed");
            comboBox.Items.Add("PapayaWhip");
            comboBox.Items.Add("PeachPuff");
            comboBox.Items.Add("Peru");
            comboBox.Items.Add("Pink");
            comboBox.Items.Add("Plum");
            comboBox.Items.Add("PowderBlue");
            comboBox.Items.Add("Purple");
            comboBox.Items.Add("Red");
            comboBox.Items.Add("RosyBrown");
            comboBox.Items.Add("RoyalBlue");
            comboBox.Items.Add("SaddleBrown");
            comboBox.Items.Add("Salmon");
            comboBox.Items.Add("SandyBrown");
            comboBox.Items.Add("SeaGreen");
            comboBox.Items.Add("SeaShell");
            comboBox.Items.Add("Sienna");
            comboBox.Items.Add("Silver");
            comboBox.Items.Add("SkyBlue");
            comboBox.Items.Add("SlateBlue");
            comboBox.Items.Add("SlateGray");
            comboBox.Items.Add("Snow");
            comboBox.Items.Add("SpringGreen");
            comboBox.Items.Add("SteelBlue");
            comboBox.Items.Add("Tan");
            comboBox.Items.Add("Teal");
            comboBox.Items.Add("Thistle");
            comboBox.Items.Add("Tomato");
            comboBox.Items.Add("Transparent");
            comboBox.Items.Add("Turquoise");
            comboBox.Items.Add("Violet");
            comboBox.Items.Add("Wheat");
            comboBox.Items.Add("White");
            comboBox.Items.Add("WhiteSmoke");
            comboBox.Items.Add("Yellow");
            comboBox.Items.Add("YellowGreen");
        }

        /// <summary>
        /// Edits written into StaticLists by Replace or Add are undone by reading the files again.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Colors already sent to IniData by Apply stay in effect, because only the static
            // lists are reloaded here.
            Utility.LoadTheApplicationStaticLists();
            this.Close();
        }

        private void HelpButton_Click(object sender, EventArgs e)
        {
            Utility.DisplayAWebsite("Options");
        }

        /// <summary>
        /// Saves both shortcut lists, rebuilds the combined function list, applies colors and
        /// reports the layer count, then closes the form.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            bool applyTheColors = false;
            string initialDirectory = "", fileFilter = "", fileDialogTitle = "";

            // Files are written to the startup folder with mode "save"; the three empty strings
            // fill the remaining filter, directory and title parameters.
            FileHandler.WriteATextFile(Path.Combine(Application.StartupPath, "KeyboardAndMouse.txt"), "save", StaticLists.KeyboardAndMouse, fileFilter, initialDirectory, fileDialogTitle);
            FileHandler.WriteATextFile(Path.Combine(Application.StartupPath, "MenuShortcuts.txt"), "save", StaticLists.MenuShortcuts, fileFilter, initialDirectory, fileDialogTitle);

            // The combined list is rebuilt from the three lists in a fixed order (keyboard, menu,
            // reserved) so it reflects the edits made in this dialog.
            StaticLists.KnotMakerFunctions.Clear();
            StaticLists.KnotMakerFunctions.AddRange(StaticLists.KeyboardAndMouse);
            StaticLists.KnotMakerFunctions.AddRange(StaticLists.MenuShortcuts);
            StaticLists.KnotMakerFunctions.AddRange(StaticLists.ReservedShortcuts);

            // ApplyTheColors raises its own notification (true, -1) before the layer notification
            // below.
            ApplyTheColors();

            if (NotificationEventHandler != null)
            {
                // The layer count is index plus 2, so index 3 sends 5.
                NotificationEventHandler(this, new NotifyMainForm(applyTheColors, NumberOfLayersCombobox.SelectedIndex + 2));
            }

            this.Close();
        }

        /// <summary>
        /// Moves focus to the list on the newly shown tab; the case strings must match the TabPage
        /// Text values set in InitializeComponent, or no case runs.
        /// </summary>
        private void OptionsTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (OptionsTabControl.SelectedTab.Text)
            {
                case "Keyboard and Mouse":
                    KeyboardFunctionsListBox.Focus();
                    break;

                case "Menu Shortcuts":
                    MenuItemsListBox.Focus();
                    break;

                case "Colors":
                    ColorControlsListBox.Focus();
                    break;
            }
        }

        /// <summary>
        /// Disposes the components container when it exists, then hands over to the base Form
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every event handler used above. KeyPreview lets the form see
        /// Escape from any control, AcceptButton makes Enter trigger Apply rather than OK, and the
        /// transparency box steps by 5 from a starting value of 100 that Load then replaces.
        /// </summary>
        private void InitializeComponent()
        {
            ColorControlsListBox = new System.Windows.Forms.ListBox();
            CurrentColorPanel = new System.Windows.Forms.Panel();
            OptionsTabControl = new System.Windows.Forms.TabControl();
            KeyboardAndMouseTabPage = new System.Windows.Forms.TabPage();
            CurrentShortcutsGroupBox = new System.Windows.Forms.GroupBox();
            CurrentShortcutsTextBox = new System.Windows.Forms.TextBox();
            CurrentShortcutsAddButton = new System.Windows.Forms.Button();
            CurrentShortcutsReplaceButton = new System.Windows.Forms.Button();
            DefaultShortcutsGroupBox = new System.Windows.Forms.GroupBox();
            DefaultShortcutsTextBox = new System.Windows.Forms.TextBox();
            KeyboardFunctionsListBox = new System.Windows.Forms.ListBox();
            MenuShortcutsTabPage = new System.Windows.Forms.TabPage();
            CurrentMenuShortcutGroupBox = new System.Windows.Forms.GroupBox();
            CurrentMenuShortcutReplaceButton = new System.Windows.Forms.Button();
            CurrentMenuShortcutTextBox = new System.Windows.Forms.TextBox();
            DefaultMenuShortcutGroupBox = new System.Windows.Forms.GroupBox();
            DefaultMenuShortcutTextBox = new System.Windows.Forms.TextBox();
            MenuItemsListBox = new System.Windows.Forms.ListBox();
            ColorsTabPage = new System.Windows.Forms.TabPage();
            DefaultColorGroupBox = new System.Windows.Forms.GroupBox();
            DirectDrawZonesTransparencyDefaultLabel = new System.Windows.Forms.Label();
            DefaultColorLabel = new System.Windows.Forms.Label();
            DefaultColorPanel = new System.Windows.Forms.Panel();
            CurrentColorGroupBox = new System.Windows.Forms.GroupBox();
            DirectDrawZonesTransparencyPercentLabel = new System.Windows.Forms.Label();
            DirectDrawZonesTransparencyLabel = new System.Windows.Forms.Label();
            DirectDrawZonesNumericUpDown = new System.Windows.Forms.NumericUpDown();
            CurrentColorComboBox = new System.Windows.Forms.ComboBox();
            CurrentColorApplyButton = new System.Windows.Forms.Button();
            CancelButton = new System.Windows.Forms.Button();
            OKButton = new System.Windows.Forms.Button();
            NumberOfLayersCombobox = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            HelpButton = new System.Windows.Forms.Button();
            OptionsTabControl.SuspendLayout();
            KeyboardAndMouseTabPage.SuspendLayout();
            CurrentShortcutsGroupBox.SuspendLayout();
            DefaultShortcutsGroupBox.SuspendLayout();
            MenuShortcutsTabPage.SuspendLayout();
            CurrentMenuShortcutGroupBox.SuspendLayout();
            DefaultMenuShortcutGroupBox.SuspendLayout();
            ColorsTabPage.SuspendLayout();
            DefaultColorGroupBox.SuspendLayout();
            CurrentColorGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DirectDrawZonesNumericUpDown).BeginInit();
            SuspendLayout();
            //
            //ColorControlsListBox
            //
            ColorControlsListBox.FormattingEnabled = true;
            ColorControlsListBox.ItemHeight = 16;
            ColorControlsListBox.Location = new System.Drawing.Point(13, 21);
            ColorControlsListBox.Name = "ColorControlsListBox";
            ColorControlsListBox.Size = new System.Drawing.Size(258, 276);
            ColorControlsListBox.TabIndex = 11;
            ColorControlsListBox.SelectedIndexChanged += new EventHandler(ColorControlsListBox_SelectedIndexChanged);
            //
            //CurrentColorPanel
            //
            CurrentColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            CurrentColorPanel.Location = new System.Drawing.Point(211, 32);
            CurrentColorPanel.Name = "CurrentColorPanel";
            CurrentColorPanel.Size = new System.Drawing.Size(85, 24);
            CurrentColorPanel.TabIndex = 1;
            //
            //OptionsTabControl
            //
            OptionsTabControl.Controls.Add(KeyboardAndMouseTabPage);
            OptionsTabControl.Controls.Add(MenuShortcutsTabPage);
            OptionsTabControl.Controls.Add(ColorsTabPage);
            OptionsTabControl.Location = new System.Drawing.Point(12, 12);
            OptionsTabControl.Name = "OptionsTabControl";
            OptionsTabControl.SelectedIndex = 0;
            OptionsTabControl.Size = new System.Drawing.Size(627, 352);
            OptionsTabControl.TabIndex = 10;
            OptionsTabControl.SelectedIndexChanged += new EventHandler(OptionsTabControl_SelectedIndexChanged);
            //
            //KeyboardAndMouseTabPage
            //
            KeyboardAndMouseTabPage.BackColor = System.Drawing.SystemColors.Control;
            KeyboardAndMouseTabPage.Controls.Add(CurrentShortcutsGroupBox);
            KeyboardAndMouseTabPage.Controls.Add(DefaultShortcutsGroupBox);
            KeyboardAndMouseTabPage.Controls.Add(KeyboardFunctionsListBox);
            KeyboardAndMouseTabPage.Location = new System.Drawing.Point(4, 25);
            KeyboardAndMouseTabPage.Name = "KeyboardAndMouseTabPage";
            KeyboardAndMouseTabPage.Padding = new System.Windows.Forms.Padding(3);
            KeyboardAndMouseTabPage.Size = new System.Drawing.Size(619, 323);
            KeyboardAndMouseTabPage.TabIndex = 1;
            KeyboardAndMouseTabPage.Text = "Keyboard and Mouse";
            //
            //CurrentShortcutsGroupBox
            //
            CurrentShortcutsGroupBox.Controls.Add(CurrentShortcutsTextBox);
            CurrentShortcutsGroupBox.Controls.Add(CurrentShortcutsAddButton);
            CurrentShortcutsGroupBox.Controls.Add(CurrentShortcutsReplaceButton);
            CurrentShortcutsGroupBox.Location = new System.Drawing.Point(371, 21);
            CurrentShortcutsGroupBox.Name = "CurrentShortcutsGroupBox";
            CurrentShortcutsGroupBox.Size = new System.Drawing.Size(227, 150);
            CurrentShortcutsGroupBox.TabIndex = 1;
            CurrentShortcutsGroupBox.TabStop = false;
            CurrentShortcutsGroupBox.Text = "Current";
            //
            //CurrentShortcutsTextBox
            //
            CurrentShortcutsTextBox.BackColor = System.Drawing.Color.White;
            CurrentShortcutsTextBox.Location = new System.Drawing.Point(13, 35);
            CurrentShortcutsTextBox.Multiline = true;
            CurrentShortcutsTextBox.Name = "CurrentShortcutsTextBox";
            CurrentShortcutsTextBox.ReadOnly = true;
            CurrentShortcutsTextBox.Size = new System.Drawing.Size(204, 42);
            CurrentShortcutsTextBox.TabIndex = 2;
            CurrentShortcutsTextBox.TabStop = false;
            //
            //CurrentShortcutsAddButton
            //
            CurrentShortcutsAddButton.Location = new System.Drawing.Point(132, 100);
            CurrentShortcutsAddButton.Name = "CurrentShortcutsAddButton";
            CurrentShortcutsAddButton.Size = new System.Drawing.Size(85, 28);
            CurrentShortcutsAddButton.TabIndex = 4;
            CurrentShortcutsAddButton.Text = "Add";
            CurrentShortcutsAddButton.UseVisualStyleBackColor = true;
            CurrentShortcutsAddButton.Click += new EventHandler(CurrentShortcutsAddButton_Click);
            //
            //CurrentShortcutsReplaceButton
            //
            CurrentShortcutsReplaceButton.Location = new System.Drawing.Point(13, 100);
            CurrentShortcutsReplaceButton.Name = "CurrentShortcutsReplaceButton";
            CurrentShortcutsReplaceButton.Size = new System.Drawing.Size(85, 28);
            CurrentShortcutsReplaceButton.TabIndex = 3;
            CurrentShortcutsReplaceButton.Text = "Replace";
            CurrentShortcutsReplaceButton.UseVisualStyleBackColor = true;
            CurrentShortcutsReplaceButton.Click += new EventHandler(CurrentShortcutsReplaceButton_Click);
            //
            //DefaultShortcutsGroupBox
            //
            DefaultShortcutsGroupBox.Controls.Add(DefaultShortcutsTextBox);
            DefaultShortcutsGroupBox.Location = new System.Drawing.Point(371, 198);
            DefaultShortcutsGroupBox.Name = "DefaultShortcutsGroupBox";
            DefaultShortcutsGroupBox.Size = new System.Drawing.Size(227, 99);
            DefaultShortcutsGroupBox.TabIndex = 5;
            DefaultShortcutsGroupBox.TabStop = false;
            DefaultShortcutsGroupBox.Text = "Default";
            //
            //DefaultShortcutsTextBox
            //
            DefaultShortcutsTextBox.BackColor = System.Drawing.Color.White;
            DefaultShortcutsTextBox.Location = new System.Drawing.Point(13, 35);
            DefaultShortcutsTextBox.Multiline = true;
            DefaultShortcutsTextBox.Name = "DefaultShortcutsTextBox";
            DefaultShortcutsTextBox.ReadOnly = true;
            DefaultShortcutsTextBox.Size = new System.Drawing.Size(204, 42);
            DefaultShortcutsTextBox.TabIndex = 4;
            DefaultShortcutsTextBox.TabStop = false;
            //
            //KeyboardFunctionsListBox
            //
            KeyboardFunctionsListBox.FormattingEnabled = true;
            KeyboardFunctionsListBox.ItemHeight = 16;
            KeyboardFunctionsListBox.Location = new System.Drawing.Point(13, 21);
            KeyboardFunctionsListBox.Name = "KeyboardFunctionsListBox";
            KeyboardFunctionsListBox.Size = new System.Drawing.Size(345, 276);
            KeyboardFunctionsListBox.TabIndex = 0;
            KeyboardFunctionsListBox.SelectedIndexChanged += new EventHandler(KeyboardFunctionsListBox_SelectedIndexChanged);
            //
            //MenuShortcutsTabPage
            //
            MenuShortcutsTabPage.BackColor = System.Drawing.SystemColors.Control;
            MenuShortcutsTabPage.Controls.Add(CurrentMenuShortcutGroupBox);
            MenuShortcutsTabPage.Controls.Add(DefaultMenuShortcutGroupBox);
            MenuShortcutsTabPage.Controls.Add(MenuItemsListBox);
            MenuShortcutsTabPage.Location = new System.Drawing.Point(4, 25);
            MenuShortcutsTabPage.Name = "MenuShortcutsTabPage";
            MenuShortcutsTabPage.Size = new System.Drawing.Size(619, 323);
            MenuShortcutsTabPage.TabIndex = 2;
            MenuShortcutsTabPage.Text = "Menu Shortcuts";
            //
            //CurrentMenuShortcutGroupBox
            //
            CurrentMenuShortcutGroupBox.Controls.Add(CurrentMenuShortcutReplaceButton);
            CurrentMenuShortcutGroupBox.Controls.Add(CurrentMenuShortcutTextBox);
            CurrentMenuShortcutGroupBox.Location = new System.Drawing.Point(371, 21);
            CurrentMenuShortcutGroupBox.Name = "CurrentMenuShortcutGroupBox";
            CurrentMenuShortcutGroupBox.Size = new System.Drawing.Size(227, 150);
            CurrentMenuShortcutGroupBox.TabIndex = 7;
            CurrentMenuShortcutGroupBox.TabStop = false;
            CurrentMenuShortcutGroupBox.Text = "Current";
            //
            //CurrentMenuShortcutReplaceButton
            //
            CurrentMenuShortcutReplaceButton.Location = new System.Drawing.Point(13, 100);
            CurrentMenuShortcutReplaceButton.Name = "CurrentMenuShortcutReplaceButton";
            CurrentMenuShortcutReplaceButton.Size = new System.Drawing.Size(85, 28);
            CurrentMenuShortcutReplaceButton.TabIndex = 9;
            CurrentMenuShortcutReplaceButton.Text = "Replace";
            CurrentMenuShortcutReplaceButton.UseVisualStyleBackColor = true;
            CurrentMenuShortcutReplaceButton.Click += new EventHandler(CurrentMenuShortcutReplaceButton_Click);
            //
            //CurrentMenuShortcutTextBox
            //
            CurrentMenuShortcutTextBox.BackColor = System.Drawing.Color.White;
            CurrentMenuShortcutTextBox.Location = new System.Drawing.Point(13, 35);
            CurrentMenuShortcutTextBox.Multiline = true;
            CurrentMenuShortcutTextBox.Name = "CurrentMenuShortcutTextBox";
            CurrentMenuShortcutTextBox.ReadOnly = true;
            CurrentMenuShortcutTextBox.Size = new System.Drawing.Size(204, 42);
            CurrentMenuShortcutTextBox.TabIndex = 8;
            CurrentMenuShortcutTextBox.TabStop = false;
            //
            //DefaultMenuShortcutGroupBox
            //
            DefaultMenuShortcutGroupBox.Controls.Add(DefaultMenuShortcutTextBox);
            DefaultMenuShortcutGroupBox.Location = new System.Drawing.Point(371, 198);
            DefaultMenuShortcutGroupBox.Name = "DefaultMenuShortcutGroupBox";
            DefaultMenuShortcutGroupBox.Size = new System.Drawing.Size(227, 99);
            DefaultMenuShortcutGroupBox.TabIndex = 11;
            DefaultMenuShortcutGroupBox.TabStop = false;
            DefaultMenuShortcutGroupBox.Text = "Default";
            //
            //DefaultMenuShortcutTextBox
            //
            DefaultMenuShortcutTextBox.BackColor = System.Drawing.Color.White;
            DefaultMenuShortcutTextBox.Location = new System.Drawing.Point(13, 35);
            DefaultMenuShortcutTextBox.Multiline = true;
            DefaultMenuShortcutTextBox.Name = "DefaultMenuShortcutTextBox";
            DefaultMenuShortcutTextBox.ReadOnly = true;
            DefaultMenuShortcutTextBox.Size = new System.Drawing.Size(204, 42);
            DefaultMenuShortcutTextBox.TabIndex = 8;
            DefaultMenuShortcutTextBox.TabStop = false;
            //
            //MenuItemsListBox
            //
            MenuItemsListBox.FormattingEnabled = true;
            MenuItemsListBox.ItemHeight = 16;
            MenuItemsListBox.Location = new System.Drawing.Point(13, 21);
            MenuItemsListBox.Name = "MenuItemsListBox";
            MenuItemsListBox.Size = new System.Drawing.Size(345, 276);
            MenuItemsListBox.TabIndex = 6;
            MenuItemsListBox.SelectedIndexChanged += new EventHandler(MenuItemsListBox_SelectedIndexChanged);
            //
            //ColorsTabPage
            //
            ColorsTabPage.BackColor = System.Drawing.SystemColors.Control;
            ColorsTabPage.Controls.Add(DefaultColorGroupBox);
            ColorsTabPage.Controls.Add(CurrentColorGroupBox);
            ColorsTabPage.Controls.Add(ColorControlsListBox);
            ColorsTabPage.Location = new System.Drawing.Point(4, 25);
            ColorsTabPage.Name = "ColorsTabPage";
            ColorsTabPage.Padding = new System.Windows.Forms.Padding(3);
            ColorsTabPage.Size = new System.Drawing.Size(619, 323);
            ColorsTabPage.TabIndex = 0;
            ColorsTabPage.Text = "Colors";
            //
            //DefaultColorGroupBox
            //
            DefaultColorGroupBox.Controls.Add(DirectDrawZonesTransparencyDefaultLabel);
            DefaultColorGroupBox.Controls.Add(DefaultColorLabel);
            DefaultColorGroupBox.Controls.Add(DefaultColorPanel);
            DefaultColorGroupBox.Location = new System.Drawing.Point(290, 182);
            DefaultColorGroupBox.Name = "DefaultColorGroupBox";
            DefaultColorGroupBox.Size = new System.Drawing.Size(311, 115);
            DefaultColorGroupBox.TabIndex = 17;
            DefaultColorGroupBox.TabStop = false;
            DefaultColorGroupBox.Text = "Default";
            //
            //DirectDrawZonesTransparencyDefaultLabel
            //
            DirectDrawZonesTransparencyDefaultLabel.AutoSize = true;
            DirectDrawZonesTransparencyDefaultLabel.Location = new System.Drawing.Point(12, 75);
            DirectDrawZonesTransparencyDefaultLabel.Name = "DirectDrawZonesTransparencyDefaultLabel";
            DirectDrawZonesTransparencyDefaultLabel.Size = new System.Drawing.Size(136, 17);
            DirectDrawZonesTransparencyDefaultLabel.TabIndex = 23;
            DirectDrawZonesTransparencyDefaultLabel.Text = "Transparency:  75%";
            //
            //DefaultColorLabel
            //
            DefaultColorLabel.BackColor = System.Drawing.Color.White;
            DefaultColorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            DefaultColorLabel.Location = new System.Drawing.Point(15, 32);
            DefaultColorLabel.Name = "DefaultColorLabel";
            DefaultColorLabel.Size = new System.Drawing.Size(184, 24);
            DefaultColorLabel.TabIndex = 10;
            //
            //DefaultColorPanel
            //
            DefaultColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            DefaultColorPanel.Location = new System.Drawing.Point(211, 32);
            DefaultColorPanel.Name = "DefaultColorPanel";
            DefaultColorPanel.Size = new System.Drawing.Size(85, 24);
            DefaultColorPanel.TabIndex = 5;
            //
            //CurrentColorGroupBox
            //
            CurrentColorGroupBox.Controls.Add(DirectDrawZonesTransparencyPercentLabel);
            CurrentColorGroupBox.Controls.Add(DirectDrawZonesTransparencyLabel);
            CurrentColorGroupBox.Controls.Add(DirectDrawZonesNumericUpDown);
            CurrentColorGroupBox.Controls.Add(CurrentColorComboBox);
            CurrentColorGroupBox.Controls.Add(CurrentColorPanel);
            CurrentColorGroupBox.Controls.Add(CurrentColorApplyButton);
            CurrentColorGroupBox.Location = new System.Drawing.Point(290, 21);
            CurrentColorGroupBox.Name = "CurrentColorGroupBox";
            CurrentColorGroupBox.Size = new System.Drawing.Size(311, 115);
            CurrentColorGroupBox.TabIndex = 12;
            CurrentColorGroupBox.TabStop = false;
            CurrentColorGroupBox.Text = "Current";
            //
            //DirectDrawZonesTransparencyPercentLabel
            //
            DirectDrawZonesTransparencyPercentLabel.AutoSize = true;
            DirectDrawZonesTransparencyPercentLabel.Location = new System.Drawing.Point(171, 77);
            DirectDrawZonesTransparencyPercentLabel.Name = "DirectDrawZonesTransparencyPercentLabel";
            DirectDrawZonesTransparencyPercentLabel.Size = new System.Drawing.Size(20, 17);
            DirectDrawZonesTransparencyPercentLabel.TabIndex = 23;
            DirectDrawZonesTransparencyPercentLabel.Text = "%";
            //
            //DirectDrawZonesTransparencyLabel
            //
            DirectDrawZonesTransparencyLabel.AutoSize = true;
            DirectDrawZonesTransparencyLabel.Location = new System.Drawing.Point(12, 77);
            DirectDrawZonesTransparencyLabel.Name = "DirectDrawZonesTransparencyLabel";
            DirectDrawZonesTransparencyLabel.Size = new System.Drawing.Size(100, 17);
            DirectDrawZonesTransparencyLabel.TabIndex = 22;
            DirectDrawZonesTransparencyLabel.Text = "Transparency:";
            //
            //DirectDrawZonesNumericUpDown
            //
            DirectDrawZonesNumericUpDown.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            DirectDrawZonesNumericUpDown.Location = new System.Drawing.Point(114, 75);
            DirectDrawZonesNumericUpDown.Name = "DirectDrawZonesNumericUpDown";
            DirectDrawZonesNumericUpDown.Size = new System.Drawing.Size(56, 22);
            DirectDrawZonesNumericUpDown.TabIndex = 14;
            DirectDrawZonesNumericUpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
            //
            //CurrentColorComboBox
            //
            CurrentColorComboBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            CurrentColorComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            CurrentColorComboBox.FormattingEnabled = true;
            CurrentColorComboBox.Location = new System.Drawing.Point(15, 32);
            CurrentColorComboBox.Name = "CurrentColorComboBox";
            CurrentColorComboBox.Size = new System.Drawing.Size(184, 24);
            CurrentColorComboBox.TabIndex = 13;
            CurrentColorComboBox.SelectedIndexChanged += new EventHandler(CurrentColorComboBox_SelectedIndexChanged);
            CurrentColorComboBox.KeyDown += new KeyEventHandler(CurrentColorComboBox_KeyDown);
            //
            //CurrentColorApplyButton
            //
            CurrentColorApplyButton.Location = new System.Drawing.Point(211, 71);
            CurrentColorApplyButton.Name = "CurrentColorApplyButton";
            CurrentColorApplyButton.Size = new System.Drawing.Size(85, 28);
            CurrentColorApplyButton.TabIndex = 15;
            CurrentColorApplyButton.Text = "Apply";
            CurrentColorApplyButton.UseVisualStyleBackColor = true;
            CurrentColorApplyButton.Click += new EventHandler(CurrentColorApplyButton_Click);
            //
            //CancelButton
            //
            CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            CancelButton.Location = new System.Drawing.Point(463, 391);
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new System.Drawing.Size(85, 28);
            CancelButton.TabIndex = 18;
            CancelButton.Text = "Cancel";
            CancelButton.UseVisualStyleBackColor = true;
            CancelButton.Click += new EventHandler(CancelButton_Click);
            //
            //OKButton
            //
            OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            OKButton.Location = new System.Drawing.Point(372, 391);
            OKButton.Name = "OKButton";
            OKButton.Size = new System.Drawing.Size(85, 28);
            OKButton.TabIndex = 17;
            OKButton.Text = "OK";
            OKButton.UseVisualStyleBackColor = true;
            OKButton.Click += new EventHandler(OKButton_Click);
            //
            //NumberOfLayersCombobox
            //
            NumberOfLayersCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            NumberOfLayersCombobox.FormattingEnabled = true;
            NumberOfLayersCombobox.Items.AddRange(new object[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15" });
            NumberOfLayersCombobox.Location = new System.Drawing.Point(160, 392);
            NumberOfLayersCombobox.Name = "NumberOfLayersCombobox";
            NumberOfLayersCombobox.Size = new System.Drawing.Size(52, 24);
            NumberOfLayersCombobox.TabIndex = 16;
            NumberOfLayersCombobox.Text = "5";
            //
            //label1
            //
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(29, 394);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(125, 17);
            label1.TabIndex = 21;
            label1.Text = "Number of Layers:";
            //
            //HelpButton
            //
            HelpButton.Location = new System.Drawing.Point(554, 392);
            HelpButton.Name = "HelpButton";
            HelpButton.Size = new System.Drawing.Size(85, 28);
            HelpButton.TabIndex = 19;
            HelpButton.Text = "Help";
            HelpButton.UseVisualStyleBackColor = true;
            HelpButton.Click += new EventHandler(HelpButton_Click);
            //
            //OptionsForm
            //
            AcceptButton = this.CurrentColorApplyButton;
            AutoScaleDimensions = new System.Drawing.SizeF(8.0f, 16.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(651, 436);
            Controls.Add(HelpButton);
            Controls.Add(label1);
            Controls.Add(NumberOfLayersCombobox);
            Controls.Add(OptionsTabControl);
            Controls.Add(CancelButton);
            Controls.Add(OKButton);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OptionsForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Options";
            Activated += new EventHandler(OptionsForm_Activated);
            Load += new EventHandler(OptionsForm_Load);
            KeyUp += new System.Windows.Forms.KeyEventHandler(OptionsForm_KeyUp);
            OptionsTabControl.ResumeLayout(false);
            KeyboardAndMouseTabPage.ResumeLayout(false);
            CurrentShortcutsGroupBox.ResumeLayout(false);
            CurrentShortcutsGroupBox.PerformLayout();
            DefaultShortcutsGroupBox.ResumeLayout(false);
            DefaultShortcutsGroupBox.PerformLayout();
            MenuShortcutsTabPage.ResumeLayout(false);
            CurrentMenuShortcutGroupBox.ResumeLayout(false);
            CurrentMenuShortcutGroupBox.PerformLayout();
            DefaultMenuShortcutGroupBox.ResumeLayout(false);
            DefaultMenuShortcutGroupBox.PerformLayout();
            ColorsTabPage.ResumeLayout(false);
            DefaultColorGroupBox.ResumeLayout(false);
            DefaultColorGroupBox.PerformLayout();
            CurrentColorGroupBox.ResumeLayout(false);
            CurrentColorGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DirectDrawZonesNumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
