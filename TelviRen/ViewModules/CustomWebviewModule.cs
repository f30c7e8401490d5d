/*
 * Holds what a web-view page binds to: the target Uri, the HybridWebView, the title, the filter
 * and toolbar labels and icons, and commands for filtering templates and going back.
 */
using System;
using System.Windows.Input;
using TelviRen.Objects.Authentication;

namespace TelviRen.ViewModules
{
    public class CustomWebviewModule : BaseViewModule
    {

        public string Uri { get; set; }
        public CustomRenderer.HybridWebView HybridWebView { get; set; }
        public string Title { get; set; }

        public string FilterTemplatesText { get; set; }
        public string ToolbarIconSource { get; set; }
        public string ToolbarIcon { get; set; }

        public ICommand FilterTemplatesCommand { get; set; }

        public ICommand OnBackCommand { get; set; }

        public CustomWebviewModule()
        {
        }

    }
}
