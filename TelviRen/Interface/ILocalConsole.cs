/*
 * Writes a message to a console at an info, warning or error level and returns a Boolean result;
 * MessageType holds the level enum.
 */
using System.Threading.Tasks;

namespace TelviRen.Interface
{
    public interface ILocalConsole
    {
        Task<bool> WriteToConsole(string message, MessageType.Option type);
    }

    public static class MessageType
    {
        public enum Option
        {
            Info,
            Warn,
            Error,
        }
    }
}
