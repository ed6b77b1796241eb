/*
 * Defines six positions around an anchor, two sides and four corners, numbered zero through five.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using System.ComponentModel.Design;
using Belveren.WTO.UI.UserControls;

namespace Belveren.WTO.UI.UserControls
{
    /// <summary>
    /// Position relative to an anchor control
    /// </summary>
    public enum Location
    {
        /// <summary>
        /// Explicit numbers keep each member's integer value stable if members are reordered.
        /// </summary>
        Left = 0,
        Right = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5
    }
}
