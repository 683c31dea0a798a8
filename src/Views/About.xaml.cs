using System;
using System.Windows;
using System.Windows.Controls;

namespace GaldaTo.Views
{
    public partial class About : Window, System.Windows.Markup.IComponentConnector
    {
        public About()
        {
            InitializeComponent();
        }

        #region Window Events
        /// <summary>
        /// Handles the Initialized event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Window_Initialized
            (
            object sender,
            EventArgs e
            )
        {
            // Runs from the XAML Initialized event after InitializeComponent has created the named
            // labels, so each one can be filled from the assembly attributes.
            AssemblyInfo assemblyInfo = new AssemblyInfo();
            lblName.Content = assemblyInfo.Title;
            // Only the version gets a prefix; the other values are shown as they stand.
            lblVersion.Content = "Version " + assemblyInfo.AssemblyVersion;
            lblCopyright.Content = assemblyInfo.Copyright;
            lblCompany.Content = assemblyInfo.Company;
            txtBlockDesc.Text = assemblyInfo.Description;
        }
        #endregion
    }
}
