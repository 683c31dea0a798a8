using System.Reflection;

namespace GaldaTo
{
    /// <summary>
    /// The add-in's own assembly attributes, as the About windows show them; an attribute that is
    /// not set gives an empty text.
    /// </summary>
    public class AssemblyInfo
    {
        private readonly Assembly m_assembly = typeof(AssemblyInfo).Assembly;

        public string Title
        {
            get { return m_assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? ""; }
        }

        public string AssemblyVersion
        {
            get { return m_assembly.GetName().Version.ToString(); }
        }

        public string Copyright
        {
            get { return m_assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? ""; }
        }

        public string Company
        {
            get { return m_assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? ""; }
        }

        public string Description
        {
            get { return m_assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description ?? ""; }
        }
    }
}
