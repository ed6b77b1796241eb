using log4net;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Persistence;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Summary description for ReportConfigRepository.
	/// </summary>
	public class ReportConfigRepository:BaseRepository
	{
		/// <summary>
		/// Constructor for ReportConfigRepository classes
		/// </summary>
		public ReportConfigRepository()
		{
		}
	}
}
