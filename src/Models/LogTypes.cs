/*
 * Four log severities: message, success, warning and error.
 */
namespace GaldaTo.Models
{
    public enum LogTypes
    {
        Message,
        Success,
        Warning,
        Error
    }
}
