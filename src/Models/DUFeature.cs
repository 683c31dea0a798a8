/*
 * Holds data records: DUFeature ties a model and element ID to the element, its description, its
 * item type name and its EC instance, plus info on connected pipes; skipelement keeps only the ID
 * pair.
 */
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;
using System;
using System.Collections.Generic;

namespace GaldaTo.Models
 
{
    public class DUFeature
    {
        public int ModelID { get; set; }
        public Int64 ElemID { get; set; }
        public string ElemDesc { get; set; }
        public Element elem { get; set; }
        public string ItemTypeName { get; set; }
        public IDgnECInstance FDItemtypeValues { get; set; }

        /// <summary>
        /// Starts empty rather than null, so entries can be added directly.
        /// </summary>
        public List<DUConnectedPipeInfo> ConnectedPipesInfo { get; set; } = new List<DUConnectedPipeInfo>();
    }

    public class skipelement
    {
        public int ModelID { get; set; }
        public Int64 ElemID { get; set; }
    }
}
