/*
 * Keeps at most one tool window open in the host application and passes its menu and button clicks
 * on to routines in Methods. OpenWindow builds and shows a window only when the static field holds
 * none. CloseWindow closes whichever window is stored. OnClosed then detaches and disposes the
 * interop helper and clears the field, so the next OpenWindow builds a fresh window. Both static
 * entry points ignore their string argument.
 */
using System;
using System.Windows;
using Bentley.MstnPlatformNET.WPF;

namespace GaldaTo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private static MainWindow s_window = null;
        private WPFInteropHelper m_wndHelper;
        public MainWindow()
        {
            InitializeComponent();           
            m_wndHelper = new WPFInteropHelper(this); //// create helper to assign correct parent
            // Attaching to the add-in instance under this name parents the WPF window to the host
            // application; OnClosed undoes this.
            m_wndHelper.Attach(GaldaToApp.Instance, true, "GaldaToWindow");
        }
        public static void OpenWindow(string unparsed)
        {
            // A call made while a window is already open does nothing.
            if (s_window == null)
            {
                s_window = new MainWindow();
                s_window.Show();
            }
        }
        public static void CloseWindow(string unparsed)
        {
            if (s_window != null)
            {
                s_window.Close();
            }
        }
        /// <summary>
        /// Close and dispose of window and resources held by it
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            m_wndHelper.Detach(); //// remove interop att.
            m_wndHelper.Dispose(); //// remove interop help.
            // Without this, OpenWindow would keep finding the closed window and never reopen.
            s_window = null; //// dereference self
        }
        private void MenuItemWikiPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure to start the page is caught and ignored, so the click then has no
                // effect.
                System.Diagnostics.Process.Start("https://docs.example/wiki/item-type-sync");
            }
            catch
            {

            }
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            var aboutWindow = new Views.About();
            aboutWindow.ShowDialog();
        }
        private void btnSetDefaultITValues_Click(object sender, RoutedEventArgs e)
        {
            bool boolSynctoDesignerLibrary = false;
            // Only a checked box gives true; unchecked or indeterminate (null) gives false.
            if (chkboxSyncDGNLIB.IsChecked == true)
            {
                boolSynctoDesignerLibrary = true;
            }
            else
            {
                boolSynctoDesignerLibrary = false;
            }
            Methods.SetDefaultITValues(boolSynctoDesignerLibrary);
        }

        private void btnUpdateITProperties_Click(object sender, RoutedEventArgs e)
        {
            // setCalcProps is always called with false from here.
            bool boolExcludeStartFinish = false;
            Methods.setCalcProps(boolExcludeStartFinish);
        }

        private void btnAttachMissing_Click(object sender, RoutedEventArgs e)
        {
            Methods.attachMissingITInstances();
        }    

        private void btnSyncfromDesign_Click(object sender, RoutedEventArgs e)
        {
            Methods.syncDesignITInstancesToOthers();
        }

        private void BtnUpdateUDX_Click(object sender, RoutedEventArgs e)
        {
            Methods.setUDXProps();
        }
    }
}
