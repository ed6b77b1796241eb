/*
 * Declares the contract by which a page reports its help context identifier.
 */
namespace Belveren.Resourcing.UI
{
	internal interface IPage
	{
		Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext();
	}
}
