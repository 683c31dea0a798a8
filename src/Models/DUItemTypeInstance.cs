/*
 * Holds one Bentley DgnPlatform element together with its item-type EC instance and identifiers.
 * ModelID and ElemID start at -1, and the text fields start empty, until a caller sets them.
 */
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;

namespace GaldaTo.Models
{
    public class DUItemTypeInstance
    {
           
        public Element elem { get; set; }
        public IDgnECInstance ItemtypeValues { get; set; }
        public int ModelID { get; set; } = -1;
        public long ElemID { get; set; } = -1;
        public bool isGeometryModelInstance { get; set; }
        public string ElemDesc { get; set; } = "";
        public string ItemTypeName { get; set; } = ""; 
    }
}
