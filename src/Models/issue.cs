/*
 * Pairs a message text with a DUFeature error type.
 */
namespace GaldaTo.Models
{
    public class issue
    {
        public issue() { }
        public string message { get; set; }
        public DUFeature.errorTypes errorType { get; set; }
    }
}
