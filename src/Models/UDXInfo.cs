using System.Runtime.Remoting.Activation;
using System.Security.Cryptography.X509Certificates;

namespace GaldaTo.Models
{
    /// <summary>
    /// Identifies one class definition and property pair; isValid starts false, so a new instance
    /// reads as invalid until a caller sets it.
    /// </summary>
    public class UDXInfo
    { public bool isValid { get; set; } = false;

        //Property to hold the class definitionName
        public string ClassDefinition { get; set; } = "";

        //Property to hold property name.
        public string PropertyName { get; set; } = "";

        public override string ToString()
        {
            // Gives the form "Valid:True | Class.Prop" for display and logging.
            string calc = "Valid:" + isValid.ToString() + " | "+ ClassDefinition + "." + PropertyName;

            return calc;
        }
    }
}
