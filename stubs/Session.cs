// Stand-in for the host program (MicroStation's MstnPlatformNET session and add-in loader), not
// the host's code. It holds one open design file, loads an add-in as "mdl load" does, and runs
// the key-ins that the add-in registered in its embedded commands.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Bentley.DgnPlatformNET;

namespace Bentley.MstnPlatformNET
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AddInAttribute : Attribute
    {
        public string MdlTaskID { get; set; }
    }

    public abstract class AddIn
    {
        protected AddIn(IntPtr mdlDesc) { }

        protected abstract int Run(string[] commandLine);

        internal int Start(string[] commandLine)
        {
            return Run(commandLine);
        }
    }

    public class Session
    {
        private readonly Dictionary<string, MethodInfo> m_keyins = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private DgnFile m_activeFile;

        public static Session Instance { get; } = new Session();

        public DgnFile GetActiveDgnFile()
        {
            return m_activeFile;
        }

        public DgnModel GetActiveDgnModel()
        {
            return m_activeFile.ActiveModel;
        }

        /// <summary>Opens a design file of the stand-in's XML format as the active file.</summary>
        public void OpenDesignFile(string path)
        {
            m_activeFile = DgnFile.Open(path);
        }

        /// <summary>
        /// The host's "mdl load": creates the assembly's [AddIn] class through its IntPtr
        /// constructor, calls Run, and registers the key-ins of its embedded commands.xml.
        /// </summary>
        public AddIn LoadAddIn(string assemblyPath)
        {
            Assembly assembly = Assembly.LoadFrom(assemblyPath);
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that need an assembly the machine lacks (WPF under Mono) are left out.
                types = e.Types;
            }
            Type type = types.First(t => t != null && t.IsSubclassOf(typeof(AddIn)) && t.GetCustomAttribute<AddInAttribute>() != null);
            var addIn = (AddIn)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { IntPtr.Zero }, null);
            if (addIn.Start(new[] { Path.GetFileNameWithoutExtension(assemblyPath) }) != 0)
                throw new InvalidOperationException(type.FullName + " failed to start");
            using (Stream table = assembly.GetManifestResourceStream("commands.xml"))
            {
                foreach (XElement handler in XDocument.Load(table).Descendants().Where(x => x.Name.LocalName == "KeyinHandler"))
                {
                    string function = (string)handler.Attribute("Function");
                    int dot = function.LastIndexOf('.');
                    MethodInfo method = assembly.GetType(function.Substring(0, dot), true).GetMethod(function.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    m_keyins[string.Join(" ", Words((string)handler.Attribute("Keyin")))] = method;
                }
            }
            return addIn;
        }

        /// <summary>
        /// The handler of a typed key-in, matched word by word without regard to case, and the
        /// rest of the text that it is handed ("" when there is none); null when none matches.
        /// </summary>
        public MethodInfo FindKeyin(string keyin, out string unparsed)
        {
            string[] words = Words(keyin);
            for (int count = words.Length; count > 0; count--)
            {
                if (m_keyins.TryGetValue(string.Join(" ", words.Take(count)), out MethodInfo method))
                {
                    unparsed = string.Join(" ", words.Skip(count));
                    return method;
                }
            }
            unparsed = "";
            return null;
        }

        /// <summary>Runs a key-in registered by a loaded add-in; any other is reported and does nothing.</summary>
        public void Keyin(string keyin)
        {
            MethodInfo method = FindKeyin(keyin, out string unparsed);
            if (method == null)
            {
                Console.WriteLine("Key-in \"" + keyin + "\" is not available in the stand-in host.");
                return;
            }
            try
            {
                method.Invoke(null, new object[] { unparsed });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static string[] Words(string text)
        {
            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}

namespace Bentley.MstnPlatformNET.WPF
{
    /// <summary>Gives a WPF window the host's main window as parent; the stand-in has no main window.</summary>
    public class WPFInteropHelper : IDisposable
    {
        public WPFInteropHelper(System.Windows.Window window) { }

        public void Attach(AddIn addIn, bool isModeless, string windowName) { }

        public void Detach() { }

        public void Dispose() { }
    }
}
