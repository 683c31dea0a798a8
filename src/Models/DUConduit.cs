/*
 * Adds, on top of DUFeature, the start-node and stop-node names and the found start-node features
 * that a conduit keeps. It keeps two separate sets, one for conduits and one for gutters. Every
 * public property here wraps a private field, and its setter raises PropertyChanged2 with the
 * property's own name. PropertyChanged2 is a separate event from the standard PropertyChanged, so
 * listeners must subscribe to PropertyChanged2 to hear these changes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GaldaTo.Models
{
    public class DUConduit : DUFeature, INotifyPropertyChanged
    {
        private List<DUFeature> _foundStartNodeDUFeaturesConduits = new List<DUFeature>();
        private string _StartNodeNameConduits = "";
        private string _StopNodeNameConduits = "";

        /// <summary>
        /// The gutter fields mirror the conduit fields above and start empty in the same way, so
        /// the two networks never share a list instance.
        /// </summary>
        private List<DUFeature> _foundStartNodeDUFeaturesGutters = new List<DUFeature>();
        private string _StartNodeNameGutters = "";
        private string _StopNodeNameGutters = "";



        public event PropertyChangedEventHandler PropertyChanged2;
        /// <summary>
        /// Raises PropertyChanged2 only when there is a subscriber, and it does so on every
        /// assignment, even when the new value equals the old one.
        /// </summary>
        public void OnPropertyChanged2(string propertyName)
        {
            if (PropertyChanged2 != null)
            {
                PropertyChanged2(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The getter hands back the live list, so calling Add or Remove on it changes the list but
        /// raises no event; only assigning a whole new list notifies listeners.
        /// </summary>
        public List<DUFeature> foundStartNodeDUFeaturesConduits
        {
            get { return _foundStartNodeDUFeaturesConduits; }
            set { _foundStartNodeDUFeaturesConduits = value; OnPropertyChanged2("foundStartNodeDUFeaturesConduits"); }
        }

        public string StartNodeNameConduits
        {
            get { return _StartNodeNameConduits; }
            set { _StartNodeNameConduits = value; OnPropertyChanged2("StartNodeNameConduits"); }
        }

        public string StopNodeNameConduits
        {
            get { return _StopNodeNameConduits; }
            set { _StopNodeNameConduits = value; OnPropertyChanged2("StopNodeNameConduits"); }
        }

        public List<DUFeature> foundStartNodeDUFeaturesGutters
        {
            get { return _foundStartNodeDUFeaturesGutters; }
            set { _foundStartNodeDUFeaturesGutters = value; OnPropertyChanged2("foundStartNodeDUFeaturesGutters"); }
        }

        public string StartNodeNameGutters
        {
            get { return _StartNodeNameGutters; }
            set { _StartNodeNameGutters = value; OnPropertyChanged2("StartNodeNameGutters"); }
        }

        public string StopNodeNameGutters
        {
            get { return _StopNodeNameGutters; }
            set { _StopNodeNameGutters = value; OnPropertyChanged2("StopNodeNameGutters"); }
        }
    }
}
