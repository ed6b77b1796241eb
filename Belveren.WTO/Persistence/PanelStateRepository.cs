using Belveren.Platform.Persistence;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Summary description for PanelStateRepository.
	/// </summary>
	public class PanelStateRepository
	{
		/// <summary>
		/// The class declares nothing beyond this constructor, so instances carry no state.
		/// </summary>
		public PanelStateRepository()
		{
		}
	}
}
