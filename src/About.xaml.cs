using System;
using System.Windows;

namespace GaldaTo
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the window's Initialized event, so the labels are filled from the assembly
        /// attributes before the dialog is first shown.
        /// </summary>
        private void Window_Initialized(object sender, EventArgs e)
        {
            var ai = new AssemblyInfo();
            lblName.Content = ai.Title;
            lblVersion.Content = "Version " + ai.AssemblyVersion;
            lblCopyright.Content = ai.Copyright;
            lblCompany.Content = ai.Company;
            txtBlockDesc.Text = ai.Description;
        }
    }
}
