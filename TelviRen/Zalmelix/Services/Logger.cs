using Zalmelix.Interface;

namespace Zalmelix.Services
{
    /// <summary>
    /// Writes the shared code's log lines to the console, for the web view client it was made for.
    /// </summary>
    public class Logger : ILogger
    {
        public Logger(CustomWebViewClient client)
        {
        }

        public void Log(string message)
        {
            System.Console.WriteLine(message);
        }

        public void Error(string message)
        {
            System.Console.WriteLine($"error: {message}");
        }
    }
}
