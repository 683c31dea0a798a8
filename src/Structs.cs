using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;
using System;
using System.Collections.Generic;

namespace GaldaTo
 
{
    /// <summary>
    /// One feature element with its item type values and the pipes connected to it; the list starts
    /// empty rather than null.
    /// </summary>
    public class DUFeature
    {
        public int ModelID { get; set; }
        public Int64 ElemID { get; set; }
        public string ElemDesc { get; set; }
        public Element elem { get; set; }
        public string ItemTypeName { get; set; }
        public IDgnECInstance FDItemtypeValues { get; set; }

        public List<DUConnectedPipeInfo> ConnectedPipesInfo { get; set; } = new List<DUConnectedPipeInfo>();
    }

    public class DUConnectedPipeInfo
    {
        public string strInOut {get; set;}
        public string strPipeName {get; set;}
        public string strDirection {get; set;}
        public string strSize {get; set;}
        public string strpipeInvert {get; set;}
    }

    /// <summary>
    /// One item type instance on an element, tied to its model and element IDs.
    /// </summary>
    public class DUItemTypeInstance
    {
        public int ModelID { get; set; }
        public Int64 ElemID { get; set; }
        public string ElemDesc { get; set; }
        public Element elem { get; set; }
        public string ItemTypeName { get; set; }
        public IDgnECInstance ItemtypeValues { get; set; }
        public bool isGeometryModelInstance { get; set; }
    }

    /// <summary>
    /// A model ID and element ID pair that identifies one element.
    /// </summary>
    public class skipelement
    {
        public int ModelID { get; set; }
        public Int64 ElemID { get; set; }
    }
}
