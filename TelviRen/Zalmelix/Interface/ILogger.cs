namespace Zalmelix.Interface
{
    /// <summary>
    /// Interface to setup logging calls
    /// </summary>
    public interface ILogger
    {
        // Logging Calls
        void Log(string message);
        /// <summary>
        /// Error-level counterpart of Log. Both take an already formatted message.
        /// </summary>
        void Error(string message);
    }
}
