/*
 * Declares a handler delegate that takes a sender and TabSelectionChangedEventArgs and returns
 * nothing.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belveren.WTO.UI.UserControls
{
    public delegate void TabSelectionChangedHandler(object sender, TabSelectionChangedEventArgs e);
}
