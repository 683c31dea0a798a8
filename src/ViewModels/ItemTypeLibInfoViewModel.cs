/*
 * Holds a bindable list of item type records and the currently selected record, and raises
 * PropertyChanged with the property's name whenever either one is assigned, so bound views
 * refresh. Assigning null to the selection stores a new empty record instead.
 */
using GaldaTo.Models;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GaldaTo.ViewModels
{
    public class ItemTypeLibInfoViewModel: INotifyPropertyChanged
    {
        private DUItemTypeInfo _selDUItemTypeInfo;
        private ObservableCollection<DUItemTypeInfo> _DUItemTypes=new ObservableCollection<DUItemTypeInfo>();

        public ItemTypeLibInfoViewModel() { }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // Checks for subscribers first, because raising an event with no handlers attached
            // would throw.
            if (PropertyChanged != null)
            { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }
        public ObservableCollection<DUItemTypeInfo> DUItemTypes
        {
            get { return _DUItemTypes; }
            set
            {
                _DUItemTypes = value;
                OnPropertyChanged("DUItemTypes");
            }
        }

        public DUItemTypeInfo selDUItemTypeInfo
        {
            get { return _selDUItemTypeInfo; }
            set
            {
                _selDUItemTypeInfo = value;
                try
                {
                    // Once any value has been set, readers get an empty record instead of null.
                    if (_selDUItemTypeInfo == null)
                    { _selDUItemTypeInfo = new DUItemTypeInfo(); }
                    OnPropertyChanged("selDUItemTypeInfo");
                }
                catch { }
            }
        }

    }
}
