using Bentley.MstnPlatformNET;
using GaldaTo.Views;
using System;
using System.Resources;

namespace GaldaTo
{
    /// <summary>
    /// AddIn class implementation
    /// </summary>
    [AddIn(MdlTaskID = "GaldaToApp")]
    public class GaldaToApp : AddIn
    {
        /// <summary>
        /// Set only in Run, so this stays null until MicroStation has run the add-in.
        /// </summary>
        private static GaldaToApp s_GaldaToApp;
        private static ResourceManager s_ResourceManager;
        /// <summary>
        /// AddIn constructor
        /// </summary>
        /// <param name="mdlDesc">MDL descriptor</param>
        private GaldaToApp(IntPtr mdlDesc) : base(mdlDesc)
        {
        }
        /// <summary>
        /// The run method overridden from the base addin.
        /// Run is always called by MicroStation regardless 
        /// of the MDL loading method that is, Run is called
        /// even if the MDL is loaded by a KeyIn (e.g. mdl load <dotnetmdlname>).
        /// </summary>
        /// <param name="commandLine">Command line with which
        /// the MDL was loaded</param>
        /// <returns>Zero for success and a nonzero value for failure</returns>
        protected override int Run(String[] commandLine)
        {
            // Instance and ResourceManager read these statics, so before Run they return null.
            s_GaldaToApp = this;
            s_ResourceManager = Properties.Resources.ResourceManager;
            return 0;
        }

        /// <summary>
        /// Gives other classes the single loaded add-in without passing it around.
        /// </summary>
        internal static GaldaToApp Instance
        {
            get { return s_GaldaToApp; }
        }
        internal static ResourceManager ResourceManager
        {
            get { return s_ResourceManager; }
        }
    }
}
