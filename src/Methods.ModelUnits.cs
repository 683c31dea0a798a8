using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using Bentley.MstnPlatformNET;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.ECObjects.Instance;
using Bentley.DgnPlatformNET.Elements;


#nullable enable

namespace GaldaTo
{
    public partial class Methods
    {       
        public static void changeModelUnits()
        {
            // The whole report builds up in memory and is written once at the end, so a crash
            // before then loses the log entry.
            string logString = "";

            // Everything below dereferences this file, so a drawing must be open.
            DgnFile? activefile = Session.Instance.GetActiveDgnFile();
            logString = "Processing File: " + activefile.GetFileName();
            LoadedModelsCollection Modelrefs = activefile.GetLoadedModelsCollection();
            // Each model has its own try block, so a failure in one model is logged and the loop
            // goes on to the rest.
            foreach (DgnModel mr in Modelrefs)
            {
                logString += "\n    Processing Model: " + mr.ModelName;
                try
                {
                    ModelInfo mrInfo = mr.GetModelInfo();
                    UnitDefinition oldUnitDef = mrInfo.GetStorageUnit();
                    string oldStorageUnit = oldUnitDef.GetName(true, true);
                    double oldUOR_Per_Storage = mrInfo.UorPerStorage;
                    UnitDefinition oldmasterunit = mrInfo.GetMasterUnit();
                    string oldMaster = oldmasterunit.GetName(false, true);
                    UnitDefinition oldsubunit = mrInfo.GetSubUnit();
                    string oldSub = oldsubunit.GetName(false, true);
                    double oldSolidsExtent = mrInfo.SolidExtent;
                    // Converts the solids extent from UORs to miles: UORs / UorPerMeter gives
                    // meters, and dividing by 1609.344 gives miles.
                    double oldSolidsarea = oldSolidsExtent / 1609.344 / mrInfo.UorPerMeter;
                    PrecisionFormat oldAccuracy = mrInfo.LinearPrecision;

                    var unitListItems = UnitDefinition.BuildUnitListForUI(null, null, UnitBase.Meter, false, false, false);
                    // Lookup is case-insensitive by display name. If either unit is missing, the
                    // model is left untouched.
                    var ifeet = unitListItems.FirstOrDefault(x => x.m_name.ToUpper() == ("International Feet").ToUpper());
                    var iinch = unitListItems.FirstOrDefault(x => x.m_name.ToUpper() == ("International Inches").ToUpper());
                    if (ifeet == null || iinch == null)
                    {
                        logString += "\n        International Feet Unit NOT FOUND, no changes made to this model";
                    }
                    else
                    {
                        // 12000 UORs per international foot, so one inch is 1000 UORs.
                        mrInfo.SetStorageUnit(ifeet.m_unitDef, 12000);
                        mrInfo.SetWorkingUnits(ifeet.m_unitDef, iinch.m_unitDef);
                        mrInfo.LinearPrecision = PrecisionFormat.DecimalFourPlaces;
                        mr.SetModelInfo(mrInfo);
                        mrInfo = mr.GetModelInfo();
                        // Runs after the first SetModelInfo and re-read so UorPerMeter reflects
                        // the new 12000-per-foot storage unit. The extent is 10000 miles (1609.344
                        // m per mile) expressed in UORs.
                        mrInfo.SolidExtent = (10000 * 1609.344) * mrInfo.UorPerMeter;
                        mr.SetModelInfo(mrInfo);
                        mr.SaveModelSettings();

                        // Read back after saving so the log shows the stored values rather than
                        // the requested ones.
                        mrInfo = mr.GetModelInfo();
                        UnitDefinition newUnitDef = mrInfo.GetStorageUnit();
                        string newStorageUnit = newUnitDef.GetName(true, true);
                        double newUOR_Per_Storage = mrInfo.UorPerStorage;
                        UnitDefinition newmasterunit = mrInfo.GetMasterUnit();
                        string newMaster = newmasterunit.GetName(false, true);
                        UnitDefinition newsubunit = mrInfo.GetSubUnit();
                        string newSub = newsubunit.GetName(false, true);
                        double newSolidsExtent = mrInfo.SolidExtent;
                        double newsolidsarea = newSolidsExtent / 1609.344 / mrInfo.UorPerMeter;
                        PrecisionFormat newAccuracy = mrInfo.LinearPrecision;
                        logString += "\n        Master Unit changed from " + oldMaster + " to " + newMaster;
                        logString += "\n        Sub Unit changed from " + oldSub + " to " + newSub;
                        logString += "\n        Accuracy changed from " + oldAccuracy.ToString() + " to " + newAccuracy.ToString();
                        logString += "\n        Storage Unit changed from " + oldUOR_Per_Storage.ToString() + " per " + oldStorageUnit + " to " + newUOR_Per_Storage.ToString() + " per " + newStorageUnit;
                        logString += "\n        Solids Area changed from " + oldSolidsarea.ToString() + " to " + newsolidsarea.ToString();
                        logString += "\n        Saved Model Settings";
                    }
                }
                catch (Exception ex)
                {
                    logString += "\n        Unforeseen error accured; " + ex.Message.ToString();
                }
                // Runs on both the success and the error path, once for each model.
                logString += "\n    Finished Processing Model: " + mr.ModelName;
            }
            logString += "\nFinished Processing File: " + activefile.GetFileName();

            // Appends to a shared log. Write failures are swallowed, so the conversion result
            // never depends on the log being reachable.
            string txtPath = @"X:\CADDServices\Support\CADD_Projects\InternationalFeet\ConversionLog.txt";
            try
            {
                using (TextWriter tw = new StreamWriter(txtPath, true))
                {
                    tw.WriteLine(logString);
                }
            }
            catch { }

        }
    }
}
