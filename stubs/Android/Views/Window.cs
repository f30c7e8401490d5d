// Stands in for android.view.Window: the features and size a dialog's window asks for.
using System.Collections.Generic;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        public List<WindowFeatures> Features { get; } = new List<WindowFeatures>();

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// Always true here; Android throws if content was already added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId)
        {
            Features.Add(featureId);
            return true;
        }

        public void SetLayout(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }
}
