/*
 * A window with no logic of its own beyond building its XAML-defined layout.
 */
using System.Xml.Serialization;
using System.Windows;

namespace GaldaTo.Views
{
  public partial class ItemTypeLibInfoView : Window, System.Windows.Markup.IComponentConnector
  {


    public ItemTypeLibInfoView()
    {
      InitializeComponent();

    }

  }
}
