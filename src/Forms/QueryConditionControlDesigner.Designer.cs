using System.Windows.Forms.Design;

namespace ValroVex.Forms
{
	internal class QueryConditionControlDesigner : ControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get { return SelectionRules.Moveable | SelectionRules.LeftSizeable | SelectionRules.RightSizeable; }
		}
	}
}
