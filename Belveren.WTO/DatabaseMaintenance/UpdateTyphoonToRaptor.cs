/*
 * Declares an update step whose only code calls the base constructor.
 */
using Belveren.Helper.DatabaseUtilities;

namespace Belveren.WTO.DatabaseMaintenance
{
    public class UpdateTyphoonToRaptor : SingleUpdateStep
    {
        public UpdateTyphoonToRaptor(): base()
        {

        }
    }
}
