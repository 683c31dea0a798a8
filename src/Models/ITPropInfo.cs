using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaTo.Models
{
    /// <summary>
    /// Implements INotifyPropertyChanged so bound controls refresh when a setter runs. It also
    /// implements IDataErrorInfo so the binding engine can ask for a per-property validation
    /// message. Of the properties it can be asked about, only UnSavedITValue ever returns a
    /// message.
    /// </summary>
    public class ITPropInfo : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Chooses how updateCalcorDefaultValue fills the calculated value. Calc runs the
        /// calcAccessStringInfoList rules, Default reads the feature's FD item-type values, and
        /// Readonly and None produce an empty string. enableValueEditing and the will-update checks
        /// branch on the same value: None lets the user type the value directly, and Readonly never
        /// counts as a pending value change.
        /// </summary>
        public enum calcTypes : int
        {
            Default = 0,
            Calc = 1,
            Readonly = 2,
            None = 3
        }

        /// <summary>
        /// Together with _ParentFeatureName this identifies the owning DUFeature in
        /// foundDUFeatures. Its ToString form is the first segment of every dependency key that
        /// this property writes or parses.
        /// </summary>
        private DUFeature.DUTypes _ParentDUType;
        private string _ParentFeatureName = "";
        /// <summary>
        /// Used only by the Default branch to find the matching template in
        /// Globals.GlobalVariables.DUItemTypes, whose ITPropsInfos collect FD default values per
        /// feature.
        /// </summary>
        private string _ItemTypeName = "";
        private string _displayName = "";
        /// <summary>
        /// Has two roles. It is the EC property name read from the SSOT instance and from the FD
        /// values. It is also the key other properties match on when they look this one up
        /// (FromLinkIT, FromNodeIT, ConnectedPipeITCombine).
        /// </summary>
        private string _accessString = "";
        /// <summary>
        /// Stored value as last read from the element; _UnSavedITValue is the editable copy
        /// compared against it.
        /// </summary>
        private string _ITValue = "";
        /// <summary>
        /// Starts as None, which enableValueEditing treats as freely editable and
        /// updateCalcorDefaultValue treats as having no calculated value.
        /// </summary>
        private calcTypes _calcType = calcTypes.None;
        private bool _canBeOverwriten = false;
        private bool _overwrited = false;
        /// <summary>
        /// Names the property in the feature's overwrites instance whose text, compared
        /// case-insensitively against "true", sets the overwrite flag in updateCurrentITPropValue.
        /// </summary>
        private string _overwriteAccessString = "";
        private ITValueTypes _ITValueType = ITValueTypes.unsupported;
        /// <summary>
        /// Saved result of updateCalcorDefaultValue(false). It holds "Failed" when no rule produced
        /// a value and an empty string for Readonly or None types.
        /// </summary>
        private String _calcorDefaultValue = "";
        /// <summary>
        /// Ordered rules; updateCalcorDefaultValue stops at the first valid rule that succeeds, so
        /// list order decides precedence.
        /// </summary>
        private List<calcInfo> _calcAccessStringInfoList = new List<calcInfo>();
        private List<UDXInfo> _UDXAccessStringInfoList = new List<UDXInfo>();
        private string _UDXValue = "";
        /// <summary>
        /// EC property value the UDXValue was read from. While it is null, both UDX will-update
        /// checks return false.
        /// </summary>
        private Bentley.ECObjects.Instance.IECPropertyValue _foundUDXECProp = null;
        /// <summary>
        /// Keys of properties whose calculated value reads this one. Other properties add their own
        /// key here during updateCalcorDefaultValue.
        /// </summary>
        private List<string> _dependentProps = new List<string>();
        private string _UnSavedITValue = "";
        /// <summary>
        /// Unsaved counterpart of _calcorDefaultValue, written when updateCalcorDefaultValue runs
        /// with useUnSaved true.
        /// </summary>
        private string _UnSavedCalcorDefaultValue = "";
        /// <summary>
        /// The two strings listed here are exactly the ones ValidateUnSavedITValue accepts for
        /// truefalse properties.
        /// </summary>
        private List<string> _TrueFalseList = new List<string> { "False", "True" };
        /// <summary>
        /// Unsaved overwrite flag. enableValueEditing reads this field, not _overwrited, so the
        /// editing state follows the pending choice.
        /// </summary>
        private bool _UnSavedoverwrited = false;

        /// <summary>
        /// Keyed by feature FDShortName with the FD default text as the value. It is filled on the
        /// item-type template instances found through DUItemTypes, not on per-feature copies.
        /// </summary>
        private Dictionary<string, string> _FDDefaultsList = new Dictionary<string, string>();

        /// <summary>
        /// Picks the validation rule for UnSavedITValue and whether the text box or the combo box
        /// is shown. For text the unit suffix is appended and a "Failed" calculation still counts
        /// as a change.
        /// </summary>
        public enum ITValueTypes : int
        {
            text = 0,
            number = 1,
            integer = 2,
            truefalse = 3,
            unsupported = 4
        }

        /// <summary>
        /// The command receives this instance so it can act on this property from the bound view.
        /// </summary>
        public ITPropInfo()
        {
            RefreshPropCommand = new Commands.RefreshPropCommand(this);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached. Several setters also call it with the
        /// names of computed getters (visibilities, will-update flags), because those have no
        /// setter of their own to announce a change.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public string ParentFeatureName
        {
            get { return _ParentFeatureName; }
            set
            {
                _ParentFeatureName = value;
                OnPropertyChanged("ParentFeatureName");
            }
        }
        public string ItemTypeName
        {
            get { return _ItemTypeName; }
            set
            {
                _ItemTypeName = value;
                OnPropertyChanged("ItemTypeName");
            }
        }
        public DUFeature.DUTypes ParentDUType
        {
            get { return _ParentDUType; }
            set
            {
                _ParentDUType = value;
                OnPropertyChanged("ParentDUType");
            }
        }
        public string displayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                OnPropertyChanged("displayName");
            }
        }
        public string accessString
        {
            get { return _accessString; }
            set
            {
                _accessString = value;
                OnPropertyChanged("accessString");
            }
        }
        /// <summary>
        /// All four will-update getters compare against ITValue in at least one branch, so each is
        /// announced after the stored value changes.
        /// </summary>
        public string ITValue
        {
            get { return _ITValue; }
            set
            {
                _ITValue = value;

                OnPropertyChanged("ITValue");
                OnPropertyChanged("UnSavedWillGetUpdated");
                OnPropertyChanged("UnSavedWillUDXGetUpdated");
                OnPropertyChanged("willGetUpdated");
                OnPropertyChanged("willUDXGetUpdated");
            }
        }
        /// <summary>
        /// enableValueEditing, CalcInfoVis and DefaultInfoVis are all derived from calcType, so
        /// they are re-announced here.
        /// </summary>
        public calcTypes calcType
        {
            get { return _calcType; }
            set
            {
                _calcType = value;
                OnPropertyChanged("calcType");
                OnPropertyChanged("enableValueEditing");
                OnPropertyChanged("CalcInfoVis");
                OnPropertyChanged("DefaultInfoVis");
            }
        }

        public bool canBeOverwritten
        {
            get { return _canBeOverwriten; }
            set
            {
                _canBeOverwriten = value;
                OnPropertyChanged("canBeOverwritten");
                OnPropertyChanged("canBeOverwritenVis");
            }
        }

        /// <summary>
        /// Derived from canBeOverwritten; its setter raises this name so the overwrite toggle shows
        /// or hides.
        /// </summary>
        public System.Windows.Visibility canBeOverwritenVis
        {
            get
            {
                if (canBeOverwritten)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// When the stored overwrite flag is set, willValueUpdate returns false and
        /// willUDXValueUpdate compares UDXValue to ITValue, so both saved flags are re-announced.
        /// </summary>
        public bool overwrited
        {
            get { return _overwrited; }
            set
            {
                _overwrited = value;
                OnPropertyChanged("overwrited");
                OnPropertyChanged("enableValueEditing");

                OnPropertyChanged("willGetUpdated");
                OnPropertyChanged("willUDXGetUpdated");
            }
        }
        public string overwriteAccessString
        {
            get { return _overwriteAccessString; }
            set
            {
                _overwriteAccessString = value;
                OnPropertyChanged("overwriteAccessString");
            }
        }

        /// <summary>
        /// Switching type changes which editor is visible, so both visibility getters are
        /// re-announced.
        /// </summary>
        public ITValueTypes ITValueType
        {
            get { return _ITValueType; }
            set
            {
                _ITValueType = value;
                OnPropertyChanged("ITValueType");
                OnPropertyChanged("UnSavedTextBoxVis");
                OnPropertyChanged("UnSavedComboBoxVis");
            }
        }

        /// <summary>
        /// The saved will-update checks compare ITValue and UDXValue against this, so they are
        /// re-announced.
        /// </summary>
        public string calcorDefaultValue
        {
            get { return _calcorDefaultValue; }
            set
            {
                _calcorDefaultValue = value;

                OnPropertyChanged("calcorDefaultValue");
                OnPropertyChanged("willGetUpdated");
                OnPropertyChanged("willUDXGetUpdated");
            }
        }

        public List<calcInfo> calcAccessStringInfoList
        {
            get { return _calcAccessStringInfoList; }
            set
            {
                _calcAccessStringInfoList = value;
                OnPropertyChanged("calcAccessStringInfoList");
            }
        }

        /// <summary>
        /// Replacing the list raises UDXInfoVis. Adding to or removing from the existing list in
        /// place raises nothing, so the visibility is only re-read when a new list is assigned.
        /// </summary>
        public List<UDXInfo> UDXAccessStringInfoList
        {
            get { return _UDXAccessStringInfoList; }
            set
            {
                _UDXAccessStringInfoList = value;
                OnPropertyChanged("UDXAccessStringInfoList");
                OnPropertyChanged("UDXInfoVis");
            }
        }

        public string UDXValue
        {
            get { return _UDXValue; }
            set
            {
                _UDXValue = value;
                OnPropertyChanged("UDXValue");
                OnPropertyChanged("willUDXGetUpdated");
            }
        }

        public Bentley.ECObjects.Instance.IECPropertyValue foundUDXECProp
        {
            get { return _foundUDXECProp; }
            set
            {
                _foundUDXECProp = value;
                OnPropertyChanged("foundUDXECProp");
            }
        }

        /// <summary>
        /// Each entry is "DUType|FeatureName|displayName". Entries that do not split into exactly
        /// three pieces are skipped everywhere they are read.
        /// </summary>
        public List<string> dependentProps
        {
            get { return _dependentProps; }
            set { _dependentProps = value; OnPropertyChanged("dependentProps"); }
        }

        /// <summary>
        /// Calc and Default values are editable only while the unsaved overwrite flag is set. None
        /// is always editable and Readonly never is. For example, a Calc property with
        /// UnSavedoverwrited false returns false; setting that flag true returns true.
        /// canBeOverwritten is not consulted.
        /// </summary>
        public bool enableValueEditing
        {
            get {
                if (calcType == calcTypes.Calc || calcType == calcTypes.Default)
                {
                    if (_UnSavedoverwrited)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (calcType == calcTypes.None)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Setting the unsaved value recalculates, with unsaved inputs, every dependent listed in
        /// dependentProps that lives in the same DUType and feature. The unsaved will-update flags
        /// are announced afterwards, so they reflect the dependents' refreshed values.
        /// </summary>
        public string UnSavedITValue
        {
            get { return _UnSavedITValue; }
            set
            {
                _UnSavedITValue = value;
                OnPropertyChanged("UnSavedITValue");

                #region updated linked props
                foreach (string curdependentProp in dependentProps)
                {
                    // Splits a key such as "Node|N-5|Invert" into DUType, feature name and display
                    // name; keys of any other shape are ignored.
                    string[] pieces = curdependentProp.Split(new char[] { '|' });
                    if (pieces.Length == 3)
                    {
                        //check if it is in the same feature
                        if (pieces[0] == ParentDUType.ToString())
                        {
                            if (pieces[1] == ParentFeatureName)
                            {
                                //search for feature
                                DUFeature foundDependentDUFeature = Globals.GlobalVariables.foundDUFeatures.FirstOrDefault(x => x.FeatureName == ParentFeatureName && x.DUType == ParentDUType);
                                if (foundDependentDUFeature != null)
                                {
                                    // Because the key has already been matched to this feature,
                                    // the lookup reuses this feature and finds the dependent by
                                    // display name.
                                    ITPropInfo foundDependentProp = foundDependentDUFeature.SSOTITPropsInfo.FirstOrDefault(x => x.displayName == pieces[2]);
                                    if (foundDependentProp != null)
                                    {
                                        // Passing true makes the dependent write into its
                                        // UnSavedCalcorDefaultValue, and its own tail loop
                                        // continues down the chain with unsaved values.
                                        foundDependentProp.updateCalcorDefaultValue(true);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                OnPropertyChanged("UnSavedWillGetUpdated");
                OnPropertyChanged("UnSavedWillUDXGetUpdated");
            }
        }

        public string UnSavedCalcorDefaultValue
        {
            get { return _UnSavedCalcorDefaultValue; }
            set
            {
                _UnSavedCalcorDefaultValue = value;
                OnPropertyChanged("UnSavedCalcorDefaultValue");
                OnPropertyChanged("UnSavedWillGetUpdated");
                OnPropertyChanged("UnSavedWillUDXGetUpdated");
            }
        }

        public List<string> TrueFalseList
        {
            get { return _TrueFalseList; }
            set
            {
                _TrueFalseList = value;
                OnPropertyChanged("TrueFalseList");
            }
        }

        /// <summary>
        /// Turning the unsaved overwrite off discards any typed value by copying the stored ITValue
        /// back. That assignment goes through the UnSavedITValue setter, so same-feature dependents
        /// are recalculated as well.
        /// </summary>
        public bool UnSavedoverwrited
        {
            get { return _UnSavedoverwrited; }
            set
            {
                _UnSavedoverwrited = value;
                if (value == false)
                {
                    // Only the false case resets the value; turning overwrite on keeps whatever
                    // UnSavedITValue already holds.
                    UnSavedITValue = ITValue;
                }
                OnPropertyChanged("UnSavedoverwrited");
                OnPropertyChanged("UnSavedITValue");
                OnPropertyChanged("enableValueEditing");
                OnPropertyChanged("UnSavedWillGetUpdated");
                OnPropertyChanged("UnSavedWillUDXGetUpdated");
            }
        }

        /// <summary>
        /// Computes this property's calculated or default value and writes it to the saved field,
        /// or to the unsaved field when useUnSaved is true. It then recurses into every property
        /// listed in dependentProps with the same flag. Most rules read the element's EC properties
        /// or other features' saved values. Only ConnectedPipeITCombine honours useUnSaved when
        /// reading its sources; every other rule ignores the flag for its inputs.
        /// </summary>
        public void updateCalcorDefaultValue(bool useUnSaved = false)
        {
            //find the DUFeature that needs to be updated
            DUFeature foundDUFeature = Globals.GlobalVariables.foundDUFeatures.FirstOrDefault(x => x.FeatureName == ParentFeatureName && x.DUType == ParentDUType);
            // With no owning feature in foundDUFeatures, the target field is cleared to an empty
            // string and dependents are not visited.
            if (foundDUFeature != null)
            {
                if (calcType == calcTypes.Calc)
                {
                    // A Calc property with no rules at all ends in "Failed", the same as one whose
                    // rules all fail.
                    if (calcAccessStringInfoList.Count > 0)
                    {
                        bool success = false;
                        string tempCalcorDefaultValue = "";
                        foreach (calcInfo curaccessString in calcAccessStringInfoList)
                        {
                            // Stops the loop after the first rule that succeeded, so later rules
                            // are only fallbacks.
                            if (success)
                                break;
                            // Invalid rules are skipped without touching success, so the next rule
                            // is tried.
                            if (curaccessString.isValid)
                            {
                                // Reads a property of a named EC class on this feature's own
                                // element. When a unit is requested, the value is converted before
                                // it becomes the result.
                                if (curaccessString.calcOption == calcInfo.CustomCalcOptions.PropertyPull)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // First throws when no instance of the class exists; the
                                        // catch turns that into null. The class match ignores case
                                        // because both sides are upper-cased.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == curaccessString.ClassDefinition.ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to ckbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            // A missing property either throws or returns null,
                                            // and both end here as null, leaving success false so
                                            // the next rule is tried.
                                            curProperty = targetInstance.GetPropertyValue(curaccessString.PropertyName);
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            string propValue = curProperty.StringValue;
                                            // Without a requested unit the raw StringValue is used
                                            // as is (see the else branch further down).
                                            if (curaccessString.unit != "")
                                            {
                                                // The property's own custom attributes are searched
                                                // for a unit specification that names the unit the
                                                // value is stored in.
                                                IList<Bentley.ECObjects.Instance.IECInstance> curProperty_CustomAttributes = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                                if (curProperty_CustomAttributes != null)
                                                {
                                                    Bentley.ECObjects.Instance.IECInstance haestadUnitspec = curProperty_CustomAttributes.FirstOrDefault(x => x.ClassDefinition.Name.ToUpper() == "HaestadUnitSpecification".ToUpper());
                                                    if (haestadUnitspec != null)
                                                    {
                                                        Bentley.ECObjects.Instance.IECPropertyValue haestadUnitstring = haestadUnitspec.GetPropertyValue("HaestadUnit");
                                                        if (haestadUnitstring != null)
                                                        {
                                                            try
                                                            {
                                                                // Converts from the stored unit to the rule's unit.
                                                                // If convertUnit or DoubleValue throws, the empty
                                                                // catch leaves propValue as the raw StringValue, and
                                                                // the rule still succeeds.
                                                                double newConvValue = Globals.GlobalMethods.convertUnit(curProperty.DoubleValue, haestadUnitstring.StringValue, curaccessString.unit);
                                                                // A rounding of -1 or less disables rounding. For
                                                                // example, with unitRounding 2, 3.14159 becomes
                                                                // 3.14.
                                                                if (curaccessString.unitRounding > -1)
                                                                    newConvValue = Math.Round(newConvValue, curaccessString.unitRounding);
                                                                // The suffix is only appended for text properties,
                                                                // so number and integer properties stay parseable by
                                                                // ValidateUnSavedITValue.
                                                                if (ITValueType == ITValueTypes.text && curaccessString.unitSuffix != "")
                                                                {
                                                                    propValue = newConvValue.ToString() + curaccessString.unitSuffix;
                                                                }
                                                                else
                                                                {
                                                                    propValue = newConvValue.ToString();
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }

                                                    }
                                                }
                                                else
                                                {
                                                    //If null then that means we just need to come in from Meters to Inches
                                                    double newConvValue = curProperty.DoubleValue * 39.3701;
                                                    // Worked example: DoubleValue 1.5 gives 59.05515,
                                                    // and with unitRounding 1 that becomes 59.1. For a
                                                    // text property with suffix " in" the result is
                                                    // "59.1 in".
                                                    if (curaccessString.unitRounding > -1)
                                                        newConvValue = Math.Round(newConvValue, curaccessString.unitRounding);
                                                    if (ITValueType == ITValueTypes.text && curaccessString.unitSuffix != "")
                                                    {
                                                        propValue = newConvValue.ToString() + curaccessString.unitSuffix;
                                                    }
                                                    else
                                                    {
                                                        propValue = newConvValue.ToString();
                                                    }
                                                }
                                                // Success is set even when no unit specification or
                                                // unit string was found; in that case the raw
                                                // StringValue is kept.
                                                tempCalcorDefaultValue = propValue;
                                                success = true;
                                            }
                                            else
                                            {
                                                tempCalcorDefaultValue = propValue;
                                                success = true;
                                            }
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.FromLinkIT)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // Finds the control instance, whose property holds the
                                        // name of a link feature. The link's property is then
                                        // found by matching its accessString against this rule's
                                        // PropertyName.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == curaccessString.customCalcControlClassDefinition.ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue(curaccessString.customCalcControlPropertyName);
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            // The control value is combined with the "Link: "
                                            // prefix and matched against ElemDesc. For example, a
                                            // control value "P-12" selects the feature whose
                                            // ElemDesc is "Link: P-12".
                                            string controlPropValue = curProperty.StringValue;
                                            //find the link feature.
                                            DUFeature foundLinkDUFeature = Globals.GlobalVariables.foundDUFeatures.FirstOrDefault(x => x.ElemDesc == "Link: " + controlPropValue);
                                            if (foundLinkDUFeature != null)
                                            {
                                                string tempCalcValue = "";
                                                // If the link feature is missing, success is left
                                                // unchanged (false here) and the next rule is tried.
                                                ITPropInfo foundLinkITProp = foundLinkDUFeature.SSOTITPropsInfo.FirstOrDefault(x => x.accessString == curaccessString.PropertyName);
                                                if (foundLinkITProp != null)
                                                {
                                                    //this value is dependant.
                                                    if (dependentProps.FirstOrDefault(x => x == foundLinkITProp.ParentDUType.ToString() + "|" + foundLinkITProp.ParentFeatureName + "|" + foundLinkITProp.displayName) == null)
                                                    {
                                                        //check if already included in the dependentProps 
                                                        if (foundLinkITProp.dependentProps.FirstOrDefault(x => x == ParentDUType.ToString() + "|" + ParentFeatureName + "|" + displayName) == null)
                                                        {
                                                            // Registers this property as a dependent of the link
                                                            // property so that recomputing the link refreshes
                                                            // this one. Registration is skipped when this
                                                            // property already lists the link property as its
                                                            // own dependent, so a direct two-way entry is never
                                                            // recorded.
                                                            foundLinkITProp.dependentProps.Add(ParentDUType.ToString() + "|" + ParentFeatureName + "|" + displayName);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //definately shouldnt be able to happen. circular reference... shouldnt be possible to add a connection that is backwards but whatever.
                                                    }

                                                    // Always reads the link's saved values, whatever
                                                    // useUnSaved is. None takes ITValue, an overwritten
                                                    // overridable value takes ITValue, and anything else
                                                    // takes calcorDefaultValue.
                                                    if (foundLinkITProp.calcType == calcTypes.None)
                                                    {
                                                        tempCalcValue = foundLinkITProp.ITValue;
                                                        tempCalcorDefaultValue = tempCalcValue;
                                                        success = true;
                                                    }
                                                    else
                                                    {
                                                        if (foundLinkITProp.canBeOverwritten && foundLinkITProp.overwrited == true)
                                                        {
                                                            tempCalcValue = foundLinkITProp.ITValue;
                                                            tempCalcorDefaultValue = tempCalcValue;
                                                            success = true;
                                                        }
                                                        else
                                                        {
                                                            tempCalcValue = foundLinkITProp.calcorDefaultValue;
                                                            tempCalcorDefaultValue = tempCalcValue;
                                                            success = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A link feature without a property of that
                                                    // accessString counts as a failed rule.
                                                    success = false;
                                                }
                                            }
                                            else
                                            {

                                            }
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.FromNodeIT)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // Same flow as FromLinkIT, except the control value is
                                        // matched against node features by the "Node: " prefix on
                                        // ElemDesc.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == curaccessString.customCalcControlClassDefinition.ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue(curaccessString.customCalcControlPropertyName);
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            string controlPropValue = curProperty.StringValue;
                                            //find the link feature.
                                            DUFeature foundNodeDUFeature = Globals.GlobalVariables.foundDUFeatures.FirstOrDefault(x => x.ElemDesc == "Node: " + controlPropValue);
                                            if (foundNodeDUFeature != null)
                                            {
                                                string tempCalcValue = "";
                                                // The node's property is matched by accessString
                                                // against this rule's PropertyName, as for links.
                                                ITPropInfo foundNodeITProp = foundNodeDUFeature.SSOTITPropsInfo.FirstOrDefault(x => x.accessString == curaccessString.PropertyName);
                                                if (foundNodeITProp != null)
                                                {
                                                    //this value is dependant.
                                                    if (dependentProps.FirstOrDefault(x => x == foundNodeITProp.ParentDUType.ToString() + "|" + foundNodeITProp.ParentFeatureName + "|" + foundNodeITProp.displayName) == null)
                                                    {
                                                        //check if already included in the dependentProps 
                                                        if (foundNodeITProp.dependentProps.FirstOrDefault(x => x == ParentDUType.ToString() + "|" + ParentFeatureName + "|" + displayName) == null)
                                                        {
                                                            // Registers this property on the node property's
                                                            // dependent list, with the same guard against a
                                                            // direct two-way entry.
                                                            foundNodeITProp.dependentProps.Add(ParentDUType.ToString() + "|" + ParentFeatureName + "|" + displayName);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //definately shouldnt be able to happen. circular reference... shouldnt be possible to add a connection that is backwards but whatever.
                                                    }

                                                    // Reads the node's saved values only; the useUnSaved
                                                    // flag does not affect this source.
                                                    if (foundNodeITProp.calcType == calcTypes.None)
                                                    {
                                                        tempCalcValue = foundNodeITProp.ITValue;
                                                        tempCalcorDefaultValue = tempCalcValue;
                                                        success = true;
                                                    }
                                                    else
                                                    {
                                                        if (foundNodeITProp.canBeOverwritten && foundNodeITProp.overwrited == true)
                                                        {
                                                            tempCalcValue = foundNodeITProp.ITValue;
                                                            tempCalcorDefaultValue = tempCalcValue;
                                                            success = true;
                                                        }
                                                        else
                                                        {
                                                            tempCalcValue = foundNodeITProp.calcorDefaultValue;
                                                            tempCalcorDefaultValue = tempCalcValue;
                                                            success = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    success = false;
                                                }
                                            }
                                            else
                                            {

                                            }
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.ConduitSize)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // Builds a formatted size string. It only does so when the
                                        // lookup property on this element equals the rule's
                                        // qualifier text exactly.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == curaccessString.customCalcSizeLookupClassDefinition.ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue(curaccessString.customCalcSizeLookupPropertyName);
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            string controlPropValue = curProperty.StringValue;
                                            // A mismatch leaves success false, so a later rule
                                            // with a different qualifier can produce the value
                                            // instead.
                                            if (controlPropValue == curaccessString.customCalcSizeLookupQualifier)
                                            {
                                                //Find the Pipe that fits the qualifier
                                                string tempCalcValue = "";
                                                // Pieces are concatenated in order; plain-text
                                                // pieces add their literal text.
                                                foreach (FormatStringPiece curformatPiece in curaccessString.customCalcFormatPieces)
                                                {
                                                    if (curformatPiece.isplainText)
                                                    {
                                                        tempCalcValue = tempCalcValue + curformatPiece.text;
                                                    }
                                                    else
                                                    {
                                                        // Flow direction pieces have no meaning here and
                                                        // contribute nothing; only ConnectedPipeITCombine
                                                        // expands them.
                                                        if (curformatPiece.isflowInOut)
                                                        {
                                                            continue;
                                                        }

                                                        // A piece whose class or property cannot be resolved
                                                        // contributes the text "Failed" to the assembled
                                                        // string rather than failing the whole rule.
                                                        string propValue = "Failed";
                                                        Bentley.DgnPlatformNET.DgnEC.IDgnECInstance formattargetInstance = null;
                                                        Bentley.ECObjects.Instance.IECPropertyValue formatProperty = null;

                                                        try
                                                        {
                                                            // Format pieces are resolved against the same
                                                            // property collection fetched for this element,
                                                            // matching class names without regard to case.
                                                            formattargetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == curformatPiece.ClassDefinition.ToUpper());
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            formattargetInstance = null;
                                                        }

                                                        if (formattargetInstance != null)
                                                        {
                                                            //Pull in the property for the other instance and set it to ckbox, checking if default exists
                                                            formatProperty = null;
                                                            try
                                                            {
                                                                formatProperty = formattargetInstance.GetPropertyValue(curformatPiece.PropertyName);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                formatProperty = null;
                                                            }
                                                            if (formatProperty != null)
                                                            {
                                                                propValue = formatProperty.StringValue;
                                                                // The same unit handling as PropertyPull applies per
                                                                // piece, using the piece's own unit, rounding and
                                                                // suffix.
                                                                if (curformatPiece.unit != "")
                                                                {
                                                                    IList<Bentley.ECObjects.Instance.IECInstance> curProperty_CustomAttributes = formatProperty.Property.GetLocalPrimaryCustomAttributes();
                                                                    if (curProperty_CustomAttributes != null)
                                                                    {
                                                                        Bentley.ECObjects.Instance.IECInstance haestadUnitspec = curProperty_CustomAttributes.FirstOrDefault(x => x.ClassDefinition.Name.ToUpper() == "HaestadUnitSpecification".ToUpper());
                                                                        if (haestadUnitspec != null)
                                                                        {
                                                                            Bentley.ECObjects.Instance.IECPropertyValue haestadUnitstring = haestadUnitspec.GetPropertyValue("HaestadUnit");
                                                                            if (haestadUnitstring != null)
                                                                            {
                                                                                try
                                                                                {
                                                                                    double newConvValue = Globals.GlobalMethods.convertUnit(formatProperty.DoubleValue, haestadUnitstring.StringValue, curformatPiece.unit);
                                                                                    if (curformatPiece.unitRounding > -1)
                                                                                        newConvValue = Math.Round(newConvValue, curformatPiece.unitRounding);
                                                                                    if (ITValueType == ITValueTypes.text && curformatPiece.unitSuffix != "")
                                                                                    {
                                                                                        propValue = newConvValue.ToString() + curformatPiece.unitSuffix;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        propValue = newConvValue.ToString();
                                                                                    }
                                                                                }
                                                                                catch
                                                                                {
                                                                                }
                                                                            }

                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        //If null then that means we just need to come in from Meters to Inches
                                                                        double newConvValue = formatProperty.DoubleValue * 39.3701;
                                                                        if (curformatPiece.unitRounding > -1)
                                                                            newConvValue = Math.Round(newConvValue, curformatPiece.unitRounding);
                                                                        if (ITValueType == ITValueTypes.text && curformatPiece.unitSuffix != "")
                                                                        {
                                                                            propValue = newConvValue.ToString() + curformatPiece.unitSuffix;
                                                                        }
                                                                        else
                                                                        {
                                                                            propValue = newConvValue.ToString();
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                }
                                                            }
                                                        }
                                                        // Each resolved or failed piece value is appended.
                                                        // For example, pieces "D=", a diameter of 12 and "
                                                        // in" give "D=12 in".
                                                        tempCalcValue = tempCalcValue + propValue;
                                                    }
                                                }
                                                // Reaching this point marks success even if some
                                                // pieces wrote "Failed".
                                                tempCalcorDefaultValue = tempCalcValue;
                                                success = true;
                                            }
                                            else
                                            {
                                            }
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.AlignmentITPropertyPull)//Alignment
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // Alignment-based rules find the node presentation
                                        // instance on this element and read the alignment name
                                        // from its ActiveStationOffsetReference property.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == "Node_Presentation".ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue("ActiveStationOffsetReference");
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            //find the associated alignment class
                                            Bentley.CifNET.GeometryModel.SDK.Alignment foundAlignment = Globals.GlobalVariables.foundAlignments.FirstOrDefault(x => x.Name == curProperty.StringValue);
                                            // The alignment is matched by exact Name in
                                            // Globals.GlobalVariables.foundAlignments; no match
                                            // fails this rule.
                                            if (foundAlignment != null)
                                            {
                                                // Reads the item-type instances attached to the
                                                // alignment element rather than to this feature's
                                                // element.
                                                Bentley.DgnPlatformNET.CustomItemHost ecClass = new Bentley.DgnPlatformNET.CustomItemHost(foundAlignment.Element, false);
                                                string alignITPropValue = "";
                                                bool success2 = false;
                                                if (ecClass != null)
                                                {
                                                    if (ecClass.CustomItemsCount != 0)
                                                    {
                                                        foreach (Bentley.DgnPlatformNET.DgnEC.IDgnECInstance curinstance in ecClass.CustomItems)
                                                        {
                                                            // Matches on the class DisplayLabel, not on Name as
                                                            // the other rules do, and the comparison is
                                                            // case-sensitive.
                                                            if (curinstance.ClassDefinition.DisplayLabel == curaccessString.ClassDefinition)
                                                            {
                                                                try
                                                                {
                                                                    // The first instance whose property reads without
                                                                    // throwing supplies the value; a throwing instance
                                                                    // is skipped and the search continues.
                                                                    alignITPropValue = curinstance.GetAsString(curaccessString.PropertyName);
                                                                    success2 = true;
                                                                    break;
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                            else
                                                            {

                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                    }
                                                }
                                                else
                                                {
                                                }

                                                // Only a successful read marks success; otherwise
                                                // the next rule is tried.
                                                if (success2)
                                                {
                                                    tempCalcorDefaultValue = alignITPropValue;
                                                    success = true;
                                                }
                                                else
                                                {
                                                    success = false;
                                                }
                                            }
                                            else
                                            {
                                                success = false;
                                            }
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.NodeStation)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // Locates the alignment the same way as the alignment
                                        // rule, then computes the station of this node along it.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == "Node_Presentation".ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue("ActiveStationOffsetReference");
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            //find the associated alignment class
                                            Bentley.CifNET.GeometryModel.SDK.Alignment foundAlignment = Globals.GlobalVariables.foundAlignments.FirstOrDefault(x => x.Name == curProperty.StringValue);
                                            if (foundAlignment != null)
                                            {
                                                // The node point is found by matching its element
                                                // description to this feature's ElemDesc; with no
                                                // such point the rule does not succeed.
                                                if (Globals.GlobalVariables.foundNodePoints.Exists(x => x.Element.Description == foundDUFeature.ElemDesc))
                                                {
                                                    Bentley.CifNET.GeometryModel.SDK.PointEntity2d tempPoint = Globals.GlobalVariables.foundNodePoints.Find(x => x.Element.Description == foundDUFeature.ElemDesc);
                                                    // Only X and Y are set, so Z stays at its default of
                                                    // zero before the point is passed on.
                                                    Bentley.GeometryNET.DPoint3d myDPoint = new Bentley.GeometryNET.DPoint3d()
                                                    {
                                                        X = Globals.GlobalMethods.ConvertUORToMeter(tempPoint.Coordinates.X)
                                                        ,
                                                        Y = Globals.GlobalMethods.ConvertUORToMeter(tempPoint.Coordinates.Y)
                                                    };
                                                    // The station text returned by GetStation is used
                                                    // unchanged as the result.
                                                    string tempStation = Globals.GlobalMethods.GetStation(foundAlignment, myDPoint);

                                                    tempCalcorDefaultValue = tempStation;
                                                    success = true;
                                                }
                                                else
                                                {
                                                }
                                            }
                                            else
                                            {
                                            }
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.NodeStationOffset)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // Projects the node onto the alignment and stores the
                                        // signed perpendicular offset as the result.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == "Node_Presentation".ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue("ActiveStationOffsetReference");
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            //find the associated alignment class
                                            Bentley.CifNET.GeometryModel.SDK.Alignment foundAlignment = Globals.GlobalVariables.foundAlignments.FirstOrDefault(x => x.Name == curProperty.StringValue);
                                            if (foundAlignment != null)
                                            {
                                                if (Globals.GlobalVariables.foundNodePoints.Exists(x => x.Element.Description == foundDUFeature.ElemDesc))
                                                {
                                                    Bentley.CifNET.GeometryModel.SDK.PointEntity2d tempPoint = Globals.GlobalVariables.foundNodePoints.Find(x => x.Element.Description == foundDUFeature.ElemDesc);
                                                    Bentley.GeometryNET.DPoint3d myDPoint = new Bentley.GeometryNET.DPoint3d()
                                                    {
                                                        X = Globals.GlobalMethods.ConvertUORToMeter(tempPoint.Coordinates.X)
                                                        ,
                                                        Y = Globals.GlobalMethods.ConvertUORToMeter(tempPoint.Coordinates.Y)
                                                    };

                                                    // Projects the node point perpendicularly onto the
                                                    // alignment geometry to get its offset.
                                                    Bentley.CifNET.LinearGeometry.LinearPoint projectedLinearPoint = foundAlignment.LinearGeometry.ProjectPointOnPerpendicular(myDPoint);
                                                    double offsetValue = projectedLinearPoint.Offset;
                                                    // Beyond the ends of the alignment the extension
                                                    // offset is used instead.
                                                    if (projectedLinearPoint.IsOnExtension)
                                                    {
                                                        offsetValue = projectedLinearPoint.OffsetOnExtension;
                                                    }
                                                    try
                                                    {
                                                        // Formats the offset for display at the active
                                                        // model's precision and parses the text back. The
                                                        // result is the offset rounded as displayed; a
                                                        // format or parse failure turns it into 0.
                                                        offsetValue = Convert.ToDouble(Bentley.CifNET.Formatting.FormatForDisplay.Distance(offsetValue, tempPoint.DgnModel, Globals.GlobalMethods.GetModelPrecision(Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnModel())));
                                                    }
                                                    catch
                                                    {
                                                        offsetValue = 0;
                                                    }

                                                    // The sign is kept, so nodes on opposite sides give
                                                    // values of opposite sign, for example -3.25 and
                                                    // 3.25.
                                                    tempCalcorDefaultValue = offsetValue.ToString();
                                                    success = true;
                                                }
                                                else
                                                {
                                                }
                                            }
                                            else
                                            {
                                            }
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.NodeStationAbsOffset)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == "Node_Presentation".ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue("ActiveStationOffsetReference");
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            //find the associated alignment class
                                            Bentley.CifNET.GeometryModel.SDK.Alignment foundAlignment = Globals.GlobalVariables.foundAlignments.FirstOrDefault(x => x.Name == curProperty.StringValue);
                                            if (foundAlignment != null)
                                            {
                                                if (Globals.GlobalVariables.foundNodePoints.Exists(x => x.Element.Description == foundDUFeature.ElemDesc))
                                                {
                                                    Bentley.CifNET.GeometryModel.SDK.PointEntity2d tempPoint = Globals.GlobalVariables.foundNodePoints.Find(x => x.Element.Description == foundDUFeature.ElemDesc);
                                                    Bentley.GeometryNET.DPoint3d myDPoint = new Bentley.GeometryNET.DPoint3d()
                                                    {
                                                        X = Globals.GlobalMethods.ConvertUORToMeter(tempPoint.Coordinates.X)
                                                        ,
                                                        Y = Globals.GlobalMethods.ConvertUORToMeter(tempPoint.Coordinates.Y)
                                                    };

                                                    Bentley.CifNET.LinearGeometry.LinearPoint projectedLinearPoint = foundAlignment.LinearGeometry.ProjectPointOnPerpendicular(myDPoint);
                                                    double offsetValue = projectedLinearPoint.Offset;
                                                    if (projectedLinearPoint.IsOnExtension)
                                                    {
                                                        offsetValue = projectedLinearPoint.OffsetOnExtension;
                                                    }
                                                    try
                                                    {
                                                        offsetValue = Convert.ToDouble(Bentley.CifNET.Formatting.FormatForDisplay.Distance(offsetValue, tempPoint.DgnModel, Globals.GlobalMethods.GetModelPrecision(Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnModel())));
                                                    }
                                                    catch
                                                    {
                                                        offsetValue = 0;
                                                    }

                                                    // Same offset as NodeStationOffset, but without
                                                    // sign. For example, -3.25 is stored as 3.25.
                                                    tempCalcorDefaultValue = Math.Abs(offsetValue).ToString();
                                                    success = true;
                                                }
                                                else
                                                {
                                                }
                                            }
                                            else
                                            {
                                            }
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.NodeStationOffsetSide)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == "Node_Presentation".ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue("ActiveStationOffsetReference");
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            //find the associated alignment class
                                            Bentley.CifNET.GeometryModel.SDK.Alignment foundAlignment = Globals.GlobalVariables.foundAlignments.FirstOrDefault(x => x.Name == curProperty.StringValue);
                                            if (foundAlignment != null)
                                            {
                                                if (Globals.GlobalVariables.foundNodePoints.Exists(x => x.Element.Description == foundDUFeature.ElemDesc))
                                                {
                                                    Bentley.CifNET.GeometryModel.SDK.PointEntity2d tempPoint = Globals.GlobalVariables.foundNodePoints.Find(x => x.Element.Description == foundDUFeature.ElemDesc);
                                                    Bentley.GeometryNET.DPoint3d myDPoint = new Bentley.GeometryNET.DPoint3d()
                                                    {
                                                        X = Globals.GlobalMethods.ConvertUORToMeter(tempPoint.Coordinates.X)
                                                        ,
                                                        Y = Globals.GlobalMethods.ConvertUORToMeter(tempPoint.Coordinates.Y)
                                                    };

                                                    Bentley.CifNET.LinearGeometry.LinearPoint projectedLinearPoint = foundAlignment.LinearGeometry.ProjectPointOnPerpendicular(myDPoint);
                                                    double offsetValue = projectedLinearPoint.Offset;
                                                    if (projectedLinearPoint.IsOnExtension)
                                                    {
                                                        offsetValue = projectedLinearPoint.OffsetOnExtension;
                                                    }
                                                    try
                                                    {
                                                        offsetValue = Convert.ToDouble(Bentley.CifNET.Formatting.FormatForDisplay.Distance(offsetValue, tempPoint.DgnModel, Globals.GlobalMethods.GetModelPrecision(Bentley.MstnPlatformNET.Session.Instance.GetActiveDgnModel())));
                                                    }
                                                    catch
                                                    {
                                                        offsetValue = 0;
                                                    }
                                                    // A positive offset gives the rule's right name.
                                                    // Zero, negative offsets and formatting failures
                                                    // (which become 0) all give the left name.
                                                    if (offsetValue > 0)
                                                    {
                                                        tempCalcorDefaultValue = curaccessString.offsetRightName;
                                                    }
                                                    else
                                                    {
                                                        tempCalcorDefaultValue = curaccessString.offsetLeftName;
                                                    }
                                                    success = true;
                                                }
                                                else
                                                {
                                                }
                                            }
                                            else
                                            {
                                            }
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.AngleToCompassDirection)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // Converts an angle read from a control property on this
                                        // element into one of eight compass labels.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == curaccessString.customCalcControlClassDefinition.ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue(curaccessString.customCalcControlPropertyName);
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            //Adding control for north facing barriers
                                            //Figure out angle
                                            double controlPropValue = -1;
                                            string tempValue = "NA";
                                            try
                                            {
                                                // A missing or non-numeric angle becomes -1, which
                                                // falls through to "NA".
                                                controlPropValue = curProperty.DoubleValue;
                                            }
                                            catch (Exception e)
                                            {
                                                controlPropValue = -1;
                                            }

                                            // Eight 45-degree sectors centred on multiples of 45.
                                            // Angles are measured so that 0 reads "E" and 90 reads
                                            // "N". For example, 100 falls in 67.5 to 112.5 and
                                            // gives "N", while 350 gives "E". Angles of 360 or
                                            // more also give "E".
                                            if (controlPropValue >= 337.5)
                                            {
                                                tempValue = "E";
                                            }
                                            else if (controlPropValue >= 292.5)
                                            {
                                                tempValue = "SE";
                                            }
                                            else if (controlPropValue >= 247.5)
                                            {
                                                tempValue = "S";
                                            }
                                            else if (controlPropValue >= 202.5)
                                            {
                                                tempValue = "SW";
                                            }
                                            else if (controlPropValue >= 157.5)
                                            {
                                                tempValue = "W";
                                            }
                                            else if (controlPropValue >= 112.5)
                                            {
                                                tempValue = "NW";
                                            }
                                            else if (controlPropValue >= 67.5)
                                            {
                                                tempValue = "N";
                                            }
                                            else if (controlPropValue >= 22.5)
                                            {
                                                tempValue = "NE";
                                            }
                                            else if (controlPropValue >= 0)
                                            {
                                                tempValue = "E";
                                            }
                                            else
                                            {
                                                // Negative angles, including the -1 used for
                                                // failures, give "NA". The rule still succeeds with
                                                // that text.
                                                tempValue = "NA";
                                            }
                                            //get direction from this
                                            string tempCalcValue = tempValue;
                                            tempCalcorDefaultValue = tempCalcValue;
                                            success = true;
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.CompassDirection)
                                {
                                    //Get The Instance of the Control
                                    Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                    Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                    Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                    try
                                    {
                                        // Looks up a link by the control value and derives a
                                        // compass label from the direction of its line between the
                                        // start and end points.
                                        targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == curaccessString.customCalcControlClassDefinition.ToUpper());
                                    }
                                    catch (Exception e)
                                    {
                                        targetInstance = null;
                                    }

                                    if (targetInstance != null)
                                    {
                                        //Pull in the property for the other instance and set it to cbox, checking if default exists
                                        curProperty = null;
                                        try
                                        {
                                            curProperty = targetInstance.GetPropertyValue(curaccessString.customCalcControlPropertyName);
                                        }
                                        catch (Exception e)
                                        {
                                            curProperty = null;
                                        }
                                        if (curProperty != null)
                                        {
                                            //Calc Diection control for overlands texts
                                            string tempValue = "NA";
                                            double bearing = -1;
                                            try
                                            {
                                                string controlPropValue = curProperty.StringValue;
                                                // The link's geometry comes from
                                                // Globals.GlobalVariables.foundConduitLines, matched
                                                // by element description "Link: " + control value;
                                                // with no match the label is "NA".
                                                if (Globals.GlobalVariables.foundConduitLines.Exists(x => x.Element.Description == "Link: " + controlPropValue))
                                                {
                                                    Bentley.CifNET.GeometryModel.SDK.LinearEntity3d foundLink = Globals.GlobalVariables.foundConduitLines.Find(x => x.Element.Description == "Link: " + controlPropValue);
                                                    Bentley.GeometryNET.DPoint3d foundStartPoint = foundLink.LinearGeometry.StartPoint.Coordinates;
                                                    Bentley.GeometryNET.DPoint3d foundEndPoint = foundLink.LinearGeometry.EndPoint.Coordinates;
                                                    double angleInDegrees = -1;
                                                    // customCalcboolValue picks the direction: true
                                                    // measures from start to end, false from end to
                                                    // start, which flips the label to its opposite.
                                                    if (curaccessString.customCalcboolValue)
                                                    {
                                                        angleInDegrees = Globals.GlobalMethods.GetBearingFromPoints(foundStartPoint, foundEndPoint);
                                                    }
                                                    else
                                                    {
                                                        angleInDegrees = Globals.GlobalMethods.GetBearingFromPoints(foundEndPoint, foundStartPoint);
                                                    }

                                                    if (!double.IsNaN(bearing))
                                                    {
                                                        // Turns the returned angle into the angle scale used
                                                        // by the table below. For example, 30 gives (90 - 30
                                                        // + 360) % 360 = 60, which is "NE"; 100 gives 350,
                                                        // which is "E".
                                                        bearing = (90 - angleInDegrees + 360) % 360;
                                                    }
                                                    else
                                                    {
                                                        bearing = -1;
                                                    }
                                                }
                                                else
                                                {
                                                    bearing = -1;
                                                }
                                            }
                                            catch
                                            {
                                                bearing = -1;
                                            }

                                            // Uses the same sector table as
                                            // AngleToCompassDirection, so any exception above
                                            // yields -1 and then "NA".
                                            if (bearing >= 337.5)
                                            {
                                                tempValue = "E";
                                            }
                                            else if (bearing >= 292.5)
                                            {
                                                tempValue = "SE";
                                            }
                                            else if (bearing >= 247.5)
                                            {
                                                tempValue = "S";
                                            }
                                            else if (bearing >= 202.5)
                                            {
                                                tempValue = "SW";
                                            }
                                            else if (bearing >= 157.5)
                                            {
                                                tempValue = "W";
                                            }
                                            else if (bearing >= 112.5)
                                            {
                                                tempValue = "NW";
                                            }
                                            else if (bearing >= 67.5)
                                            {
                                                tempValue = "N";
                                            }
                                            else if (bearing >= 22.5)
                                            {
                                                tempValue = "NE";
                                            }
                                            else if (bearing >= 0)
                                            {
                                                tempValue = "E";
                                            }
                                            else
                                            {
                                                tempValue = "NA";
                                            }

                                            //get direction from this
                                            string tempCalcValue = tempValue;
                                            tempCalcorDefaultValue = tempCalcValue;
                                            success = true;
                                        }
                                    }
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.ConnectedPipeITCombine)
                                {
                                    // Joins values from a set of connected pipe slots on this same
                                    // feature into one comma-separated string. Each slot name is
                                    // substituted for "[X]" in the rule's property names.
                                    string tempCalcValue = "";
                                    foreach (string curConnectedPipeName in curaccessString.ConnectedPipeReplaceNames)
                                    {
                                        bool curItemAdded = false;

                                        // For example, with control name "Pipe[X]Size" and slot
                                        // "Outgoing1", the lookup key becomes "Pipe
                                        // Outgoing1Size"-style text, "PipeOutgoing1Size", matched
                                        // against each sibling's accessString.
                                        string proptocheck = curaccessString.connectedPipeControlPropertyName.Replace("[X]", curConnectedPipeName);
                                        ITPropInfo curFoundConnectPropInfo = foundDUFeature.SSOTITPropsInfo.FirstOrDefault(x => x.accessString == proptocheck);
                                        if (curFoundConnectPropInfo != null)
                                        {
                                            string curpropValue = "NA";
                                            // Unlike the other rules, this one honours useUnSaved,
                                            // so an unsaved edit to a slot is reflected in the
                                            // combined text before it is saved.
                                            if (curFoundConnectPropInfo.calcType == calcTypes.None)
                                            {
                                                if (useUnSaved)
                                                {
                                                    curpropValue = curFoundConnectPropInfo.UnSavedITValue;
                                                }
                                                else
                                                {
                                                    curpropValue = curFoundConnectPropInfo.ITValue;
                                                }
                                            }
                                            else
                                            {
                                                if (useUnSaved)
                                                {
                                                    if (curFoundConnectPropInfo.canBeOverwritten && curFoundConnectPropInfo.UnSavedoverwrited)
                                                    {
                                                        curpropValue = curFoundConnectPropInfo.UnSavedITValue;
                                                    }
                                                    else
                                                    {
                                                        curpropValue = curFoundConnectPropInfo.UnSavedCalcorDefaultValue;
                                                    }
                                                }
                                                else
                                                {
                                                    if (curFoundConnectPropInfo.canBeOverwritten && curFoundConnectPropInfo.overwrited)
                                                    {
                                                        curpropValue = curFoundConnectPropInfo.ITValue;
                                                    }
                                                    else
                                                    {
                                                        curpropValue = curFoundConnectPropInfo.calcorDefaultValue;
                                                    }
                                                }
                                            }

                                            // Empty slots are skipped. A control value of "NA",
                                            // "(N/A)", "0" or an empty string adds nothing and no
                                            // separator.
                                            if (curpropValue != "NA" && curpropValue != "(N/A)" && curpropValue != "0" && curpropValue != "")
                                            {
                                                curItemAdded = true;
                                                string piecestring = "";

                                                foreach (FormatStringPiece curformatPiece in curaccessString.customCalcFormatPieces)
                                                {
                                                    if (curformatPiece.isplainText)
                                                    {
                                                        piecestring = piecestring + curformatPiece.text;
                                                    }
                                                    else if (curformatPiece.isflowInOut)
                                                    {
                                                        // The flow piece prints "(OUT)" when the slot name
                                                        // contains OUTGOING in any case, and "(IN)" for
                                                        // every other slot.
                                                        if (curConnectedPipeName.ToUpper().Contains("OUTGOING"))
                                                        {
                                                            piecestring = piecestring + "(OUT)";
                                                        }
                                                        else
                                                        {
                                                            piecestring = piecestring + "(IN)";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        string formatpropValue = "Failed";
                                                        // The piece's property name has the slot substituted
                                                        // for "[X]" before it is looked up among this
                                                        // feature's properties; a missing property
                                                        // contributes "Failed".
                                                        string prop = curformatPiece.PropertyName.Replace("[X]", curConnectedPipeName);

                                                        ITPropInfo forFoundProp = foundDUFeature.SSOTITPropsInfo.FirstOrDefault(x => x.accessString == prop);
                                                        if (forFoundProp != null)
                                                        {
                                                            // Each format property found is registered so that
                                                            // changes to it refresh this combined value. The
                                                            // control property used for the skip test is not
                                                            // registered.
                                                            if (dependentProps.FirstOrDefault(x => x == forFoundProp.ParentDUType.ToString() + "|" + forFoundProp.ParentFeatureName + "|" + forFoundProp.displayName) == null)
                                                            {
                                                                //check if already included in the dependentProps 
                                                                if (forFoundProp.dependentProps.FirstOrDefault(x => x == ParentDUType.ToString() + "|" + ParentFeatureName + "|" + displayName) == null)
                                                                {
                                                                    forFoundProp.dependentProps.Add(ParentDUType.ToString() + "|" + ParentFeatureName + "|" + displayName);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                //definately shouldnt be able to happen. circular reference... shouldnt be possible to add a connection that is backwards but whatever.
                                                            }

                                                            if (forFoundProp.calcType == calcTypes.None)
                                                            {
                                                                if (useUnSaved)
                                                                {
                                                                    formatpropValue = forFoundProp.UnSavedITValue;
                                                                }
                                                                else
                                                                {
                                                                    formatpropValue = forFoundProp.ITValue;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (useUnSaved)
                                                                {
                                                                    if (forFoundProp.canBeOverwritten && forFoundProp.UnSavedoverwrited)
                                                                    {
                                                                        formatpropValue = forFoundProp.UnSavedITValue;
                                                                    }
                                                                    else
                                                                    {
                                                                        formatpropValue = forFoundProp.UnSavedCalcorDefaultValue;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (forFoundProp.canBeOverwritten && forFoundProp.overwrited)
                                                                    {
                                                                        formatpropValue = forFoundProp.ITValue;
                                                                    }
                                                                    else
                                                                    {
                                                                        formatpropValue = forFoundProp.calcorDefaultValue;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                        }
                                                        // Values are appended without separators inside one
                                                        // slot; the ", " separator is added only between
                                                        // slots.
                                                        piecestring = piecestring + formatpropValue;
                                                    }
                                                }
                                                tempCalcValue = tempCalcValue + piecestring;
                                            }
                                        }
                                        else
                                        {
                                        }

                                        if (curItemAdded)
                                        {
                                            tempCalcValue = tempCalcValue + ", ";
                                        }
                                    }
                                    // Removes the last separator. For example, "6in(OUT), 4in(IN),
                                    // " becomes "6in(OUT), 4in(IN)" after Trim drops the trailing
                                    // space and TrimEnd drops the comma.
                                    if (tempCalcValue.EndsWith(", "))
                                    {
                                        tempCalcValue = tempCalcValue.Trim().TrimEnd(',');
                                    }

                                    tempCalcorDefaultValue = tempCalcValue;
                                    // This rule always succeeds, even when every slot was skipped
                                    // and the result is empty.
                                    success = true;
                                }
                                else if (curaccessString.calcOption == calcInfo.CustomCalcOptions.Unknown)
                                {
                                }
                            }
                            else
                            {

                            }
                        }

                        // The computed text goes to the unsaved field when useUnSaved is set. The
                        // setters then announce the matching will-update flags.
                        if (success)
                        {
                            if (useUnSaved)
                            {
                                UnSavedCalcorDefaultValue = tempCalcorDefaultValue;
                            }
                            else
                            {
                                calcorDefaultValue = tempCalcorDefaultValue;
                            }
                        }
                        else
                        {
                            // When every rule was invalid or failed, "Failed" is written. The
                            // will-update checks ignore that text for non-text types.
                            if (useUnSaved)
                            {
                                UnSavedCalcorDefaultValue = "Failed";
                            }
                            else
                            {
                                calcorDefaultValue = "Failed";
                            }
                        }
                    }
                    else
                    {
                        if (useUnSaved)
                        {
                            UnSavedCalcorDefaultValue = "Failed";
                        }
                        else
                        {
                            calcorDefaultValue = "Failed";
                        }
                    }
                }
                else if (calcType == calcTypes.Default)
                {
                    // Default values come from the feature's FD item-type values, and only when
                    // the feature allows updating SSOT defaults from FD; otherwise the result is
                    // "Failed".
                    if (foundDUFeature.canUpdateSSOTDefaultsFromFD == true)
                    {
                        // The FD value is read by this property's accessString; a missing value
                        // yields "Failed".
                        Bentley.ECObjects.Instance.IECPropertyValue FDValue = foundDUFeature.FDItemtypeValues.GetPropertyValue(accessString);
                        if (FDValue != null)
                        {
                            // The item-type template with the same ItemTypeName and display name
                            // records the FD value per feature short name, before this property
                            // takes the value.
                            DUItemTypeInfo founddurunItemTypeInfo = Globals.GlobalVariables.DUItemTypes.FirstOrDefault(x => x.ItemTypeName == ItemTypeName);
                            if (founddurunItemTypeInfo != null)
                            {
                                ITPropInfo foundproptocalc = founddurunItemTypeInfo.ITPropsInfos.FirstOrDefault(x => x.displayName == displayName);
                                if (foundproptocalc != null)
                                {
                                    //The below would work but FieldDesigner doesnt remove Defaults when they change in item types. So there would be no way around. deleting the Defaults.Current.ecdb before sync.
                                    if (foundproptocalc.FDDefaultsList.ContainsKey(foundDUFeature.FDShortName) == true)
                                    {
                                        // Existing entries are overwritten only when the value
                                        // differs, and new feature short names are added. The
                                        // dictionary therefore always holds the latest FD value
                                        // seen for each feature.
                                        if (foundproptocalc.FDDefaultsList[foundDUFeature.FDShortName] != FDValue.StringValue)
                                        {
                                            foundproptocalc.FDDefaultsList[foundDUFeature.FDShortName] = FDValue.StringValue;
                                        }
                                    }
                                    else
                                    {
                                        foundproptocalc.FDDefaultsList.Add(foundDUFeature.FDShortName, FDValue.StringValue);
                                    }
                                }
                                else
                                {
                                }
                            }
                            else
                            {
                            }



                            // The FD text is used as the result whether or not a template entry
                            // could be recorded.
                            if (useUnSaved)
                            {
                                UnSavedCalcorDefaultValue = FDValue.StringValue;
                            }
                            else
                            {
                                calcorDefaultValue = FDValue.StringValue;
                            }
                        }
                        else
                        {
                            if (useUnSaved)
                            {
                                UnSavedCalcorDefaultValue = "Failed";
                            }
                            else
                            {
                                calcorDefaultValue = "Failed";
                            }
                        }
                    }
                    else
                    {
                        if (useUnSaved)
                        {
                            UnSavedCalcorDefaultValue = "Failed";
                        }
                        else
                        {
                            calcorDefaultValue = "Failed";
                        }
                    }
                }
                else
                {
                    // Readonly and None types have no calculated value, so the target field is
                    // cleared.
                    if (useUnSaved)
                    {
                        UnSavedCalcorDefaultValue = "";
                    }
                    else
                    {
                        calcorDefaultValue = "";
                    }
                }

                // After this property's value is set, each dependent is recomputed with the same
                // useUnSaved flag, so a chain A to B to C is refreshed depth-first.
                foreach (string ChildDependentProp in dependentProps)
                {
                    string[] pieces = ChildDependentProp.Split(new char[] { '|' });
                    if (pieces.Length == 3)
                    {
                        // Matches DUType by its ToString text against the first key segment, the
                        // same form used when the key was built.
                        DUFeature ChildDependentDUFeature = Globals.GlobalVariables.foundDUFeatures.FirstOrDefault(x => x.FeatureName == pieces[1] && x.DUType.ToString() == pieces[0]);
                        if (ChildDependentDUFeature != null)
                        {
                            ITPropInfo ChildDependentProp_ITPropInfo = ChildDependentDUFeature.SSOTITPropsInfo.FirstOrDefault(x => x.displayName == pieces[2]); ;
                            if (ChildDependentProp_ITPropInfo != null)
                            {
                                ChildDependentProp_ITPropInfo.updateCalcorDefaultValue(useUnSaved);
                            }
                        }
                    }
                }
            }
            else
            {
                if (useUnSaved)
                {
                    UnSavedCalcorDefaultValue = "";
                }
                else
                {
                    calcorDefaultValue = "";
                }
            }
        }

        /// <summary>
        /// Reloads this property's stored state from the owning feature element. It reads the SSOT
        /// item-type instance for the value, the overwrites instance for the overwrite flag, and
        /// the first resolvable UDX rule for the UDX value. The unsaved copies are reset to the
        /// stored ones along the way.
        /// </summary>
        public void updateCurrentITPropValue()
        {
            //find the DUFeature that needs to be updated
            DUFeature foundDUFeature = Globals.GlobalVariables.foundDUFeatures.FirstOrDefault(x => x.FeatureName == ParentFeatureName && x.DUType == ParentDUType);
            if (foundDUFeature != null)
            {
                // All item-type instances attached to the element are scanned; the value and
                // overwrite instances are matched by InstanceId.
                Bentley.DgnPlatformNET.CustomItemHost customItemshost = new Bentley.DgnPlatformNET.CustomItemHost(foundDUFeature.DUFeatureInstance.Element, false);
                if (customItemshost != null)
                {
                    foreach (Bentley.DgnPlatformNET.DgnEC.IDgnECInstance curECInstance in customItemshost.CustomItems)
                    {
                        if (curECInstance.InstanceId == foundDUFeature.SSOTItemTypeInstanceID)
                        {
                            Bentley.ECObjects.Instance.IECPropertyValue newValue = curECInstance.GetPropertyValue(accessString);
                            if (newValue != null)
                            {
                                ITValue = newValue.StringValue;
                                // Going through the setter recalculates same-feature dependents
                                // from unsaved values, so they follow the value just read.
                                UnSavedITValue = ITValue;
                            }
                            else
                            {

                            }
                        }
                        else
                        {
                        }
                    }

                    // Only overridable properties read the overwrite flag; others keep their
                    // current flag unchanged.
                    if (canBeOverwritten)
                    {
                        foreach (Bentley.DgnPlatformNET.DgnEC.IDgnECInstance curECInstanceoverwrites in customItemshost.CustomItems)
                        {
                            if (curECInstanceoverwrites.InstanceId == foundDUFeature.SSOTItemTypeOverWritesValues.InstanceId)
                            {
                                Bentley.ECObjects.Instance.IECPropertyValue newValue = curECInstanceoverwrites.GetPropertyValue(overwriteAccessString);
                                if (newValue != null)
                                {
                                    // Any text other than "true" in any case, such as "False" or
                                    // an empty string, clears the flag.
                                    if (newValue.StringValue.ToLower() == "true")
                                    {
                                        overwrited = true;
                                    }
                                    else
                                    {
                                        overwrited = false;
                                    }
                                    // Copies the flag into the unsaved copy. When it is false, the
                                    // setter also resets UnSavedITValue to ITValue.
                                    UnSavedoverwrited = overwrited;
                                }
                                else
                                {

                                }
                            }
                            else
                            {
                            }
                        }
                    }

                    // UDX values are read from the element's EC properties. The first valid rule
                    // whose class and property both resolve wins, in list order.
                    if (UDXAccessStringInfoList.Count > 0)
                    {
                        //Get The Instance of the Control
                        bool success = false;
                        string tempUDXValue = "";
                        Bentley.ECObjects.Instance.IECPropertyValue tempECProp = null;
                        foreach (UDXInfo curUDXInfo in UDXAccessStringInfoList)
                        {
                            // Stops after the first success, so a later rule cannot replace a
                            // value already found.
                            if (success)
                                break;
                            if (curUDXInfo.isValid)
                            {
                                Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection properties = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(foundDUFeature.DUFeatureInstance.Element
                                        , Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.FetchAllProperties | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CreateNavigationPropertyInstances);
                                Bentley.DgnPlatformNET.DgnEC.IDgnECInstance targetInstance = null;
                                Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;

                                try
                                {
                                    targetInstance = properties.First(x => x.ClassDefinition.Name.ToUpper() == curUDXInfo.ClassDefinition.ToUpper());
                                }
                                catch
                                {
                                    targetInstance = null;
                                }

                                if (targetInstance != null)
                                {
                                    //Pull in the property for the other instance and set it to ckbox, checking if default exists
                                    curProperty = null;
                                    try
                                    {
                                        curProperty = targetInstance.GetPropertyValue(curUDXInfo.PropertyName);
                                    }
                                    catch
                                    {
                                        curProperty = null;
                                    }
                                    if (curProperty != null)
                                    {
                                        try
                                        {
                                            // The EC property is kept alongside the text so the
                                            // UDX will-update checks know a UDX target exists.
                                            tempECProp = curProperty;
                                            tempUDXValue = curProperty.StringValue;
                                            success = true;
                                        }
                                        catch
                                        {
                                            tempUDXValue = "Failed";
                                            success = false;
                                        }
                                    }
                                    else
                                    {
                                        tempUDXValue = "Failed";
                                    }
                                }
                                else
                                {
                                    tempUDXValue = "Failed";
                                }
                            }
                            else
                            {
                                tempUDXValue = "Failed";
                            }
                        }

                        // Any failure across all rules stores "Failed" and clears the EC property,
                        // which makes both UDX will-update checks return false.
                        if (success)
                        {
                            UDXValue = tempUDXValue;
                            foundUDXECProp = tempECProp;
                        }
                        else
                        {
                            UDXValue = "Failed";
                            foundUDXECProp = null;
                        }
                    }
                    else
                    {
                        // With no UDX rules the UDX value is empty and no EC property is kept.
                        UDXValue = "";
                        foundUDXECProp = null;
                    }
                }
                else
                {
                }
            }
            else
            {
                //do nothing. feature cna be saved? or ItemType is locked down and not in the list of updated features
                //Shouldnt be possible but what the hell whatever
            }
        }

        /// <summary>
        /// Recomputes every listed dependent's saved calculated value; this property's own value is
        /// not recomputed. Keys whose first segment is not a valid DUType name are skipped by
        /// TryParse, and the dependents' own tail loops carry the refresh further down the chain.
        /// </summary>
        public void updateDependentCalcOrDefaultValues()
        {
            foreach (string ChildDependentProp in dependentProps)
            {
                string[] pieces = ChildDependentProp.Split(new char[] { '|' });
                if (pieces.Length == 3)
                {
                    DUFeature.DUTypes dependentType;
                    if (Enum.TryParse(pieces[0], out dependentType))
                    {
                        DUFeature ChildDependentDUFeature = Globals.GlobalVariables.foundDUFeatures.FirstOrDefault(x => x.FeatureName == pieces[1] && x.DUType == dependentType);
                        if (ChildDependentDUFeature != null)
                        {
                            ITPropInfo ChildDependentProp_ITPropInfo = ChildDependentDUFeature.SSOTITPropsInfo.FirstOrDefault(x => x.displayName == pieces[2]); ;
                            if (ChildDependentProp_ITPropInfo != null)
                            {
                                ChildDependentProp_ITPropInfo.updateCalcorDefaultValue();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether saving the unsaved state would change the stored value. None and
        /// overwritten properties compare the typed value; calculated ones compare the unsaved
        /// calculated value. For example, a number property whose calculation gave "Failed" returns
        /// false even though "Failed" differs from ITValue, while a text property in that state
        /// returns true.
        /// </summary>
        public bool willValueUpdateUnsaved()
        {
            if (calcType == calcTypes.Readonly)
            {
                return false;
            }
            else if (calcType == calcTypes.None)
            {
                if (ITValue == UnSavedITValue)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (canBeOverwritten && UnSavedoverwrited)
                {
                    if (ITValue == UnSavedITValue)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (ITValue == UnSavedCalcorDefaultValue)
                    {
                        return false;
                    }
                    else
                    {
                        // The "Failed" marker is never reported as a change for number, integer,
                        // truefalse or unsupported types, because writing it would not fit those
                        // types.
                        if (UnSavedCalcorDefaultValue == "Failed" && ITValueType != ITValueTypes.text)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saved-state counterpart used after values are refreshed. None and overwritten properties
        /// report no change here, because only a calculated or default value can differ from
        /// ITValue without user input.
        /// </summary>
        public bool willValueUpdate()
        {
            if (calcType == calcTypes.Readonly)
            {
                return false;
            }
            else if (calcType == calcTypes.None)
            {
                return false;
            }
            else
            {
                if (canBeOverwritten && overwrited)
                {
                    return false;
                }
                else
                {
                    if (ITValue == calcorDefaultValue)
                    {
                        return false;
                    }
                    else
                    {
                        if (calcorDefaultValue == "Failed" && ITValueType != ITValueTypes.text)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether the UDX value differs from what would be saved. It first picks a target:
        /// the typed value for Readonly, None, overwritten, matching or non-text failed cases, and
        /// the unsaved calculated value otherwise. It then compares UDXValue with that target.
        /// Unlike willValueUpdateUnsaved, Readonly properties can report a change here.
        /// </summary>
        public bool willUDXValueUpdateUnsaved()
        {
            if (foundUDXECProp != null)
            {
                if (calcType == calcTypes.Readonly || calcType == calcTypes.None)
                {
                    if (this.UDXValue == UnSavedITValue)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (canBeOverwritten && UnSavedoverwrited)
                    {
                        if (this.UDXValue == UnSavedITValue)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // When the typed value already equals the calculated one, either may serve
                        // as the target; the typed value is compared.
                        if (UnSavedITValue == UnSavedCalcorDefaultValue)
                        {
                            if (this.UDXValue == UnSavedITValue)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // A failed calculation on a non-text type falls back to comparing
                            // against the typed value rather than against "Failed".
                            if (UnSavedCalcorDefaultValue == "Failed" && ITValueType != ITValueTypes.text)
                            {
                                if (this.UDXValue == UnSavedITValue)
                                {
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (this.UDXValue == UnSavedCalcorDefaultValue)
                                {
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //Not hit. Null foundUDXECProp. checked before calling
                return false;
            }
        }

        /// <summary>
        /// Saved-state counterpart of willUDXValueUpdateUnsaved, choosing between ITValue and
        /// calcorDefaultValue as the target by the same rules.
        /// </summary>
        public bool willUDXValueUpdate()
        {
            if (foundUDXECProp != null)
            {
                if (calcType == calcTypes.Readonly || calcType == calcTypes.None)
                {
                    if (this.UDXValue == ITValue)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (canBeOverwritten && overwrited)
                    {
                        if (this.UDXValue == ITValue)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (ITValue == calcorDefaultValue)
                        {
                            if (this.UDXValue == ITValue)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // For example, a number property with calcorDefaultValue "Failed" and
                            // ITValue "4" compares UDXValue with "4".
                            if (calcorDefaultValue == "Failed" && ITValueType != ITValueTypes.text)
                            {
                                if (this.UDXValue == ITValue)
                                {
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (this.UDXValue == calcorDefaultValue)
                                {
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //Not hit. Null foundUDXECProp. checked before calling
                return false;
            }
        }

        #region commands to update all IT values and then to update calccheckboxes/RO IT values

        /// <summary>
        /// Assigned once in the constructor; the private setter keeps bindings from replacing it.
        /// </summary>
        public System.Windows.Input.ICommand RefreshPropCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Order matters: the stored values are read first, then the saved calculated value is
        /// recomputed from them. That result is copied into the unsaved field so both copies agree,
        /// and the outcome is reported through static status members on MainWindowViewModel.
        /// </summary>
        public void RefreshPropCommandMethod()
        {
            updateCurrentITPropValue();
            updateCalcorDefaultValue();
            // The copy replaces any unsaved calculated value, so a pending recalculation from
            // earlier edits is dropped.
            UnSavedCalcorDefaultValue = calcorDefaultValue;
            ViewModels.MainWindowViewModel.newresultBrushColor = System.Windows.Media.Brushes.Green;
            ViewModels.MainWindowViewModel.newresultText = "Refreshed " + displayName + " property";
            ViewModels.MainWindowViewModel.newlog = new Logger()
            {
                Type = LogTypes.Success,
                BrushColor = System.Windows.Media.Brushes.Green,
                message = "Refreshed " + displayName + " property"
            };
        }
        /// <summary>
        /// Always true, so the refresh is never disabled.
        /// </summary>
        public bool canRefreshPropCommand
        {
            get
            {
                return true;
            }
        }

        #endregion commands to update all IT values and then to update calccheckboxes/RO IT values

        #region Validation For IT values
        /// <summary>
        /// Returning null means no object-level error; only per-property errors are reported.
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.Error
        {
            get { return null; }
        }

        /// <summary>
        /// The binding engine calls this per bound property name; names other than UnSavedITValue
        /// always get null.
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.this[string propertyName]
        {
            get { return this.GetValidationError(propertyName); }
        }

        /// <summary>
        /// Lists the properties IsValid checks; adding a name here also needs a matching case in
        /// GetValidationError.
        /// </summary>
        static readonly string[] ValidatedProperties =
        {
            "UnSavedITValue"
        };

        /// <summary>
        /// False as soon as any listed property has a message, so an unsupported type is never
        /// valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                foreach (string property in ValidatedProperties)
                    if (this.GetValidationError(property) != null)
                        return false;

                return true;
            }
        }

        /// <summary>
        /// Maps a property name to its validator; unknown names return null.
        /// </summary>
        string GetValidationError(string propertyName)
        {
            string error = null;

            switch (propertyName)
            {
                case "UnSavedITValue":
                    error = this.ValidateUnSavedITValue();
                    break;
            }
            return error;
        }

        /// <summary>
        /// Validates the typed value against ITValueType. Text accepts anything, and unsupported
        /// types always return an error.
        /// </summary>
        string ValidateUnSavedITValue()
        {
            if (ITValueType == ITPropInfo.ITValueTypes.integer)
            {
                int x;
                // Int32.TryParse rejects decimals and values outside the 32-bit range. For
                // example, "12" passes, while "12.5" and "3000000000" fail.
                if (Int32.TryParse(UnSavedITValue, out x) == true)
                {
                    return null;
                }
                else
                {
                    return "Value must be an integer!";
                }
            }
            else if (ITValueType == ITPropInfo.ITValueTypes.number)
            {
                Double x;
                // Double.TryParse uses the current culture, so the accepted decimal separator
                // follows the system settings.
                if (Double.TryParse(UnSavedITValue, out x) == true)
                {
                    return null;
                }
                else
                {
                    return "Value must be a number!";
                }
            }
            else if (ITValueType == ITPropInfo.ITValueTypes.text)
            {
                return null;
            }
            else if (ITValueType == ITPropInfo.ITValueTypes.truefalse)
            {
                // The match is exact and case-sensitive. "true" is rejected, while "True" and
                // "False", the two TrueFalseList entries, pass.
                if (UnSavedITValue == "True" || UnSavedITValue == "False")
                {
                    return null;
                }
                else
                {
                    return "Value must be True or False!";
                }
            }
            else if (ITValueType == ITPropInfo.ITValueTypes.unsupported)
            {
                return "Unsupported Property Type!";
            }
            else
            {
                return "Unsupported Property Type!";
            }
        }
        #endregion

        /// <summary>
        /// Replacing the dictionary raises a change; entries added or updated in place by
        /// updateCalcorDefaultValue raise none.
        /// </summary>
        public Dictionary<string, string> FDDefaultsList
        {
            get { return _FDDefaultsList; }
            set
            {
                _FDDefaultsList = value;
                OnPropertyChanged("FDDefaultsList");
            }
        }

        /// <summary>
        /// Shows calculation details only for Calc properties; calcType's setter re-announces it.
        /// </summary>
        public System.Windows.Visibility CalcInfoVis
        {
            get
            {
                if (calcType == calcTypes.Calc)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Shows default details only for Default properties; calcType's setter re-announces it.
        /// </summary>
        public System.Windows.Visibility DefaultInfoVis
        {
            get
            {
                if (calcType == calcTypes.Default)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Visible when at least one UDX rule exists; it is re-read only when a new list is
        /// assigned.
        /// </summary>
        public System.Windows.Visibility UDXInfoVis
        {
            get
            {
                if (UDXAccessStringInfoList.Count > 0)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Computed on each read; setters that affect the comparison raise this name explicitly.
        /// </summary>
        public bool UnSavedWillGetUpdated
        {
            get { return willValueUpdateUnsaved(); }
        }

        public bool willGetUpdated
        {
            get { return willValueUpdate(); }
        }

        public bool UnSavedWillUDXGetUpdated
        {
            get { return willUDXValueUpdateUnsaved(); }
        }

        public bool willUDXGetUpdated
        {
            get { return willUDXValueUpdate(); }
        }

        /// <summary>
        /// Hidden for truefalse, which uses the combo box instead, and for unsupported types, which
        /// have no editor.
        /// </summary>
        public System.Windows.Visibility UnSavedTextBoxVis
        {
            get
            {
                if (ITValueType == ITValueTypes.truefalse || ITValueType == ITValueTypes.unsupported)
                {
                    return System.Windows.Visibility.Collapsed;
                }
                else
                {
                    return System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shown only for truefalse, offering the two TrueFalseList entries.
        /// </summary>
        public System.Windows.Visibility UnSavedComboBoxVis
        {
            get
            {
                if (ITValueType == ITValueTypes.truefalse)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }
    }

}
