// Stand-in for Acr.UserDialogs (not served by any registry here): a device's toasts, alerts and
// confirms, written to the console. Instance is settable, so a run can put its own dialogs in place.
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable Toast(ToastConfig config);
        Task AlertAsync(AlertConfig config);
        IDisposable Confirm(ConfirmConfig config);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleDialogs();
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public Color BackgroundColor { get; set; }
        public Color MessageTextColor { get; set; }
        public TimeSpan Duration { get; set; }
    }

    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        public Action<bool> OnAction { get; set; }
    }

    /// <summary>
    /// Writes each dialog as one console line; an alert is closed at once and a confirm waits for
    /// nobody, so its OnAction is left to the caller.
    /// </summary>
    class ConsoleDialogs : IUserDialogs
    {
        public IDisposable Toast(ToastConfig config)
        {
            Console.WriteLine($"[toast] {config.Message}");
            return null;
        }

        public Task AlertAsync(AlertConfig config)
        {
            Console.WriteLine($"[alert] {config.Title}: {config.Message} [{config.OkText}]");
            return Task.CompletedTask;
        }

        public IDisposable Confirm(ConfirmConfig config)
        {
            Console.WriteLine($"[confirm] {config.Title} [{config.OkText}/{config.CancelText}]");
            return null;
        }
    }
}
