/*
 * Tries to convert each loaded model of the active DGN file to International Feet units, then
 * appends a text log of the run to a shared file. For each model it records the current unit
 * settings and sets storage to 12000 units per international foot, master and sub units to feet
 * and inches, and four-place linear precision. It then applies a 10000-mile solid extent, saves
 * the settings and re-reads them so old and new values can be logged side by side. An exception in
 * one model is caught and logged, and the loop goes on to the next model.
 */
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
            // Every message is held in memory; nothing reaches disk until all models have been
            // processed.
            string logString = "";

            DgnFile? activefile = Session.Instance.GetActiveDgnFile();
            // Plain assignment, not an append, so the file header always starts the log.
            logString = "Processing File: " + activefile.GetFileName();
            LoadedModelsCollection loadedModels = activefile.GetLoadedModelsCollection();
            foreach (DgnModel model in loadedModels)
            {
                logString += "\n    Processing Model: " + model.ModelName;
                try
                {
                    ModelInfo modelInfo = model.GetModelInfo();
                    UnitDefinition oldUnitDef = modelInfo.GetStorageUnit();
                    string oldStorageUnit = oldUnitDef.GetName(true, true);
                    double oldUOR_Per_Storage = modelInfo.UorPerStorage;
                    UnitDefinition oldmasterunit = modelInfo.GetMasterUnit();
                    string oldMaster = oldmasterunit.GetName(false, true);
                    UnitDefinition oldsubunit = modelInfo.GetSubUnit();
                    string oldSub = oldsubunit.GetName(false, true);
                    double oldSolidsExtent = modelInfo.SolidExtent;
                    // Turns the extent from UORs into miles: dividing by UorPerMeter gives metres,
                    // and dividing by 1609.344 metres per mile gives miles; an extent set as below
                    // comes out as 10000.
                    double oldSolidsarea = oldSolidsExtent / 1609.344 / modelInfo.UorPerMeter;
                    PrecisionFormat oldAccuracy = modelInfo.LinearPrecision;

                    // The lookups below compare display names after upper-casing both sides, so
                    // the match ignores case.
                    var unitListItems = UnitDefinition.BuildUnitListForUI(null, null, UnitBase.Meter, false, false, false);
                    var ifeet = unitListItems.FirstOrDefault(x => x.m_name.ToUpper() == ("International Feet").ToUpper());
                    var iinch = unitListItems.FirstOrDefault(x => x.m_name.ToUpper() == ("International Inches").ToUpper());
                    // The sub unit needs inches as well as feet; if either is missing the model is
                    // left unchanged, though the message names only feet.
                    if (ifeet == null || iinch == null)
                    {
                        logString += "\n        International Feet Unit NOT FOUND, no changes made to this model";
                    }
                    else
                    {
                        // 12000 UORs per international foot makes one UOR 1/12000 ft, that is
                        // 0.001 inch.
                        modelInfo.SetStorageUnit(ifeet.m_unitDef, 12000);
                        modelInfo.SetWorkingUnits(ifeet.m_unitDef, iinch.m_unitDef);
                        // Changes to this local ModelInfo take effect only when SetModelInfo
                        // writes it back.
                        modelInfo.LinearPrecision = PrecisionFormat.DecimalFourPlaces;
                        model.SetModelInfo(modelInfo);
                        modelInfo = model.GetModelInfo();
                        // Runs after the first SetModelInfo and re-read so UorPerMeter reflects
                        // the new 12000-per-foot storage unit. The extent is 10000 miles (1609.344
                        // m per mile) expressed in UORs.
                        modelInfo.SolidExtent = (10000 * 1609.344) * modelInfo.UorPerMeter;
                        model.SetModelInfo(modelInfo);
                        // Runs after both SetModelInfo calls so the saved settings include the new
                        // solid extent.
                        model.SaveModelSettings();

                        // Read back from the model, so the logged new values are what the model
                        // holds rather than what was requested.
                        modelInfo = model.GetModelInfo();
                        UnitDefinition newUnitDef = modelInfo.GetStorageUnit();
                        string newStorageUnit = newUnitDef.GetName(true, true);
                        double newUOR_Per_Storage = modelInfo.UorPerStorage;
                        UnitDefinition newmasterunit = modelInfo.GetMasterUnit();
                        string newMaster = newmasterunit.GetName(false, true);
                        UnitDefinition newsubunit = modelInfo.GetSubUnit();
                        string newSub = newsubunit.GetName(false, true);
                        double newSolidsExtent = modelInfo.SolidExtent;
                        double newsolidsarea = newSolidsExtent / 1609.344 / modelInfo.UorPerMeter;
                        PrecisionFormat newAccuracy = modelInfo.LinearPrecision;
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
                    // If a later step throws after a SetModelInfo has succeeded, the model keeps
                    // the settings already applied.
                    logString += "\n        Unforeseen error accured; " + ex.Message.ToString();
                }
                // Runs on both the success and the error path, once for each model.
                logString += "\n    Finished Processing Model: " + model.ModelName;
            }
            logString += "\nFinished Processing File: " + activefile.GetFileName();

            string txtPath = @"X:\CADDServices\Support\CADD_Projects\InternationalFeet\ConversionLog.txt";
            try
            {
                // The true argument opens the file in append mode, so each run adds to the end of
                // earlier logs and the file is created if absent.
                using (TextWriter writer = new StreamWriter(txtPath, true))
                {
                    writer.WriteLine(logString);
                }
            }
            catch { }

        }
    }
}
