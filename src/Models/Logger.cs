/*
 * Pairs a log type and message with a display brush; ToString joins the type name and message with
 * a bar.
 */
using System;
using System.Windows.Media;


namespace GaldaTo.Models
{
    public class Logger
    {
        public LogTypes Type { get; set; }

        public SolidColorBrush BrushColor { get; set; }

        public string message { get; set; }

        public override string ToString()
        {
            return Type.ToString() + "|" + message;
        }

    }
}
