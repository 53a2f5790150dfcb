using System;
using System.Windows.Forms;

namespace KnotMaker
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Selects the clicked layer by panel name, then, if a swap mode is armed, swaps the old
		/// and new layers or their colours.
		/// </summary>
		private void LayerIcons_Click(object sender, EventArgs e)
		{
			// NOTE: The LayerIcons_Click and LayerIcons_MouseUp methods go together, but only one of them will ever perform an action.

			int oldLayerNumber = _activeTile.Layer;
			// The old layer is read first because the swap actions need both the previous and the
			// newly chosen layer numbers.
			string layerName = ((Control)sender).Name;

			// An unlisted name leaves the layer unchanged, so any swap below would act on the same
			// layer twice.
			switch (layerName)
			{
			case "Layer1Panel":  _activeTile.Layer = 0;  break;
			case "Layer2Panel":  _activeTile.Layer = 1;  break;
			case "Layer3Panel":  _activeTile.Layer = 2;  break;
			case "Layer4Panel":  _activeTile.Layer = 3;  break;
			case "Layer5Panel":  _activeTile.Layer = 4;  break;
			case "Layer6Panel":  _activeTile.Layer = 5;  break;
			case "Layer7Panel":  _activeTile.Layer = 6;  break;
			case "Layer8Panel":  _activeTile.Layer = 7;  break;
			case "Layer9Panel":  _activeTile.Layer = 8;  break;
			case "Layer10Panel": _activeTile.Layer = 9;  break;
			case "Layer11Panel": _activeTile.Layer = 10; break;
			case "Layer12Panel": _activeTile.Layer = 11; break;
			case "Layer13Panel": _activeTile.Layer = 12; break;
			case "Layer14Panel": _activeTile.Layer = 13; break;
			case "Layer15Panel": _activeTile.Layer = 14; break;
			}

			// SPECIAL CASE
			if (_flags.SwapColorsWasClicked)
				ProcessTheUsersInput("Swap the colors", oldLayerNumber, _activeTile.Layer, true);
			else if (_flags.SwapLayersWasClicked)
				ProcessTheUsersInput("Swap the layers", oldLayerNumber, _activeTile.Layer, true);

			DrawTheLayers(_canvas.CurrentArrayColumn, _canvas.CurrentArrayRow);
		}
	}
}
