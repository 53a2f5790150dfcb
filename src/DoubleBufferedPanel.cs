using System.Windows.Forms;

namespace KnotMaker
{
    /// <summary>
    /// A panel that paints through a back buffer, so the canvas and the dragged options panel do
    /// not flicker.
    /// </summary>
    public class DoubleBufferedPanel : Panel
    {
        public DoubleBufferedPanel()
        {
            DoubleBuffered = true;
        }
    }
}
