/*
 * Lists the display states a calendar row can take, with None as zero.
 */
namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
	public enum RowState
	{
		None		= 0,
		Expanded	= 1,
		Collapsed	= 2,
		MiddleItem	= 3,
		LastItem	= 4
	}
}
