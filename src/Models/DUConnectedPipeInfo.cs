/*
 * Holds one connected pipe's in/out flag, name, direction, size and invert as plain strings.
 */
namespace GaldaTo.Models
{
    public class DUConnectedPipeInfo
    {
        public string strInOut { get; set; }
        public string strPipeName { get; set; }
        public string strDirection { get; set; }
        public string strSize { get; set; }
        public string strpipeInvert { get; set; }
    }
}
