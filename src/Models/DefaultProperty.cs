
/*
 * Pairs an item type property name with its value kind, defaulting to str.
 */
#nullable disable

namespace GaldaTo.Models
{
	public class DefaultProperty
	{
		public CustomEnums.ITTypes ITType { get; set; } = CustomEnums.ITTypes.str;
		public string ITPropName { get; set; } = "";
	}
}
