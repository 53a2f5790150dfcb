/*
 * Event arguments whose constructor writes a colour-apply flag and a layer count into static
 * fields shared across instances.
 */
using System;

namespace KnotMaker
{
    public class NotifyMainForm : EventArgs
    {
        public static bool ApplyTheColors;
        public static int NumberOfLayers;

        public NotifyMainForm(bool applyTheColors, int numberOfLayers)
        {
            ApplyTheColors = applyTheColors;
            NumberOfLayers = numberOfLayers;
        }
    }
}
