/*
 * Declares three enumerations: a weekend weekday numbered like System.DayOfWeek from Sunday 0 to
 * Saturday 6, a byte-backed bar occupancy state, and a byte-backed month, week or day view.
 */
#region 
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
#endregion 
namespace Belveren.Web.UI.WebControls
{
#region enumerations

// Indicates the weekday which will be considered a weekend
public enum CalendarWeekend
{
Sunday = 0,
Monday = 1,
Tuesday = 2,
Wednesday = 3,
Thursday = 4,
Friday = 5,
Saturday = 6,
}
internal enum BarUsedStatus : byte
{
    Free = 0,
    Left = 1,
    Right = 2,
    Both = 3,
    Full = 4,
}

public enum ViewMode : byte 
{
Month=0,
Week=1,
Day=2,
}

#endregion
}
