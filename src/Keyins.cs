/*
 * Routes key-in commands to static handlers, each taking the raw unparsed key-in text and
 * forwarding to MainWindow or Methods. Only setDefaultITValues and updateITProperties read that
 * text, as a case-insensitive TRUE/FALSE flag; the other handlers ignore it except Open and Close.
 */
using GaldaTo.Views;
using System;

namespace GaldaTo
{
    internal class Keyins
    {
        /// <summary>
        /// The key-in text goes to MainWindow unchanged, so any meaning it has is decided there.
        /// </summary>
        public static void Open(string unparsed)
        {
            MainWindow.OpenWindow(unparsed);
        }
        public static void Close(string unparsed)
        {
            MainWindow.CloseWindow(unparsed);
        }
        public static void attachMissingITInstances(string unparsed)
        {
            Methods.attachMissingITInstances();
        }
        public static void syncDesignITInstancesToOthers(string unparsed)
        {
            Methods.syncDesignITInstancesToOthers();
        }
        public static void setDefaultITValues(string unparsed)
        {
            // Starts as true, so empty or unrecognised text still runs the DGNLIB sync; only
            // "FALSE", in any letter case, clears it.
            bool runDgnLibSync = true;
            if (unparsed.ToUpper() == "TRUE")
            {
                runDgnLibSync = true;
            }
            else if (unparsed.ToUpper() == "FALSE")
            {
                runDgnLibSync = false;
            }
            Methods.SetDefaultITValues(runDgnLibSync);
        }
        public static void updateITProperties(string unparsed)
        {
            bool debug = false;
            // Only "TRUE", in any letter case, turns debug on; empty or any other text leaves it
            // off.
            if(unparsed.ToUpper() == "TRUE")
            {
                debug = true;
            }
            Methods.setCalcProps(debug);
        }
        public static void changeUnits(string unparsed)
        {
            Methods.changeModelUnits();
        }
    }
}
