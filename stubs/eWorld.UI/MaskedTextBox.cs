// Stand-in for eWorld.UI (eWorld's masked text box), which can't be had here.
// Written from this project's calls: SystemPreferences.aspx.cs only declares fields of this type, so it is a plain text box.
using System.Web.UI.WebControls;

namespace eWorld.UI
{
    public class MaskedTextBox : TextBox
    {
    }
}
