/*
 * Adds, on top of DUFeature, the features that flow into a node and the names of its incoming and
 * outgoing links. It keeps one set for conduits and one for gutters. Each setter replaces its
 * backing field and raises PropertyChanged2 with the property name. The found-feature collections
 * are ObservableCollections, while the name lists are plain Lists, so only the former report their
 * own Add and Remove changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GaldaTo.Models
{
    public class DUNode : DUFeature, INotifyPropertyChanged
    {
        /// <summary>
        /// The initializers make every collection non-null from construction, so callers can add to
        /// them at once, though a setter can still assign null.
        /// </summary>
        private ObservableCollection<DUFeature> _foundInConduitDUFeaturesConduits = new ObservableCollection<DUFeature>();
        /// <summary>
        /// Nothing here keeps the name lists in step with the found-feature collection; a caller
        /// must update both.
        /// </summary>
        private List<String> _inConduitNamesConduits = new List<string>();
        private List<String> _outConduitNamesConduits = new List<string>();

        private ObservableCollection<DUFeature> _foundInConduitDUFeaturesGutters = new ObservableCollection<DUFeature>();
        private List<String> _inConduitNamesGutters = new List<string>();
        private List<String> _outConduitNamesGutters = new List<string>();



        public event PropertyChangedEventHandler PropertyChanged2;
        /// <summary>
        /// Raises PropertyChanged2 only when there is a subscriber, and it fires on every
        /// assignment, whether or not the value changed.
        /// </summary>
        public void OnPropertyChanged2(string propertyName)
        {
            if (PropertyChanged2 != null)
            {
                PropertyChanged2(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ObservableCollection<DUFeature> foundInConduitDUFeaturesConduits
        {
            get { return _foundInConduitDUFeaturesConduits; }
            set { _foundInConduitDUFeaturesConduits = value; OnPropertyChanged2("foundInConduitDUFeaturesConduits"); }
        }

        /// <summary>
        /// Changing this returned List in place raises no notification at all; to notify listeners,
        /// a caller must assign a new list.
        /// </summary>
        public List<string> inConduitNamesConduits
        {
            get { return _inConduitNamesConduits; }
            set { _inConduitNamesConduits = value; OnPropertyChanged2("inConduitNamesConduits"); }
        }

        public List<string> outConduitNamesConduits
        {
            get { return _outConduitNamesConduits; }
            set { _outConduitNamesConduits = value; OnPropertyChanged2("outConduitNamesConduits"); }
        }

        public ObservableCollection<DUFeature> foundInConduitDUFeaturesGutters
        {
            get { return _foundInConduitDUFeaturesGutters; }
            set { _foundInConduitDUFeaturesGutters = value; OnPropertyChanged2("foundInConduitDUFeaturesGutters"); }
        }

        public List<string> inConduitNamesGutters
        {
            get { return _inConduitNamesGutters; }
            set { _inConduitNamesGutters = value; OnPropertyChanged2("inConduitNamesGutters"); }
        }

        public List<string> outConduitNamesGutters
        {
            get { return _outConduitNamesGutters; }
            set { _outConduitNamesGutters = value; OnPropertyChanged2("outConduitNamesGutters"); }
        }
    }
}
