/*
 * Holds process-wide settings, item type and property name strings, and result lists as public
 * static fields, so any code that uses this class reads and writes the same shared values. All
 * fields are mutable and get their starting values when the class is first used. The lists start
 * empty, and nothing here clears them, so their contents persist until other code resets them.
 */
using Bentley.CifNET.GeometryModel.SDK;
using Bentley.DgnPlatformNET;
using GaldaTo.Models;
using System.Collections.Generic;

namespace GaldaTo.Globals
{
    public static class GlobalVariables
    {
        public static bool forceLegacyMode = false;

        public static string DUItemTypeConfigVarName = "SOLRIMEX_DU_ItemTypeLibName";
        public static string DUItemTypeLibName = "SOLRIMEX_DU";
        /// <summary>
        /// Starts false; this class never changes it, so any unit switch must be made by other
        /// code.
        /// </summary>
        public static bool coordsinMeters = false;

        /// <summary>
        /// Each list is one instance shared by every caller, so adding to it from one place is seen
        /// everywhere.
        /// </summary>
        public static List<DUItemTypeInfo> DUItemTypes = new List<DUItemTypeInfo>();
        public static List<DUFeature> foundDUFeatures = new List<DUFeature>();
        public static List<Alignment> foundAlignments = new List<Alignment>();
        public static List<PointEntity2d> foundNodePoints = new List<PointEntity2d>();
        public static List<LinearEntity3d> foundConduitLines = new List<LinearEntity3d>();

        public static List<int> geometryModelIDS = new List<int>();

        /// <summary>
        /// Same text as overwriteITPropSuffix, unlike the other suffix pairs, whose item type forms
        /// add "Props".
        /// </summary>
        public static string overwriteITSuffix = "|OverWrite";

        public static string DefaultITSuffix = "|DefaultPropsSetup";
        public static string CalcITSuffix = "|CalcPropsSetup";
        public static string UDXITSuffix = "|UDXPropsSetup";

        public static string overwriteITPropSuffix = "|OverWrite";
        public static string DefaultITPropSuffix = "|DefaultSetup";
        public static string CalcITPropSuffix = "|CalcSetup";
        public static string UDXITPropSuffix = "|UDXSetup";


        public static string ItemTypStormSanNodeName = "SOLRIMEX_StormSanNode";
        public static string ItemTypeStormSanConduitName = "SOLRIMEX_StormSanConduit";

        public static string ItemTypeUtilityConduitName = "SOLRIMEX_UtilityConduit";

     

        /// <summary>
        /// Seven entries, each pairing a property name with its value kind: six strings and one
        /// Bool, isExisting.
        /// </summary>
        public static List<DefaultProperty> defaultedITProps = new List<DefaultProperty>()
        {
            new DefaultProperty(){ITPropName="Type" , ITType = Models.CustomEnums.ITTypes.str},
            new DefaultProperty(){ITPropName="Category" , ITType = Models.CustomEnums.ITTypes.str},
            new DefaultProperty(){ITPropName="isExisting" , ITType = Models.CustomEnums.ITTypes.Bool},
            new DefaultProperty(){ITPropName="Prefix" , ITType = Models.CustomEnums.ITTypes.str},
            new DefaultProperty(){ITPropName="TypeLabel" , ITType = Models.CustomEnums.ITTypes.str},
            new DefaultProperty(){ITPropName="Existing_Action_Label" , ITType = Models.CustomEnums.ITTypes.str},
            new DefaultProperty(){ITPropName="Suffix" , ITType = Models.CustomEnums.ITTypes.str}
        };

    }
}
