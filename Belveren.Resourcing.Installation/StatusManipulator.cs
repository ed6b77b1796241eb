using System.Runtime.InteropServices;

namespace Belveren.Resourcing.Installation
{
	/// <summary>
	/// Provides some helper methods to use in interacting with a status window.
	/// </summary>
	public class StatusManipulator
	{
		/// <summary>
		/// Our constructor initialzies the progress control to 100% and 0% completed
		/// </summary>
		/// <param name="statusWindowHandle">The window handle of our status window (dialog)</param>
		public StatusManipulator(uint statusWindowHandle)
		{
			statusWindow = statusWindowHandle;
			// A zero handle means no status window; every setter then does nothing.
			if (statusWindow == 0)
				return;

			// Initialize the progress meter
			SendDlgItemMessage(statusWindow, STATUSDLGCTL_PROGRESS, PBM_SETRANGE32, 0, 100);
			// With the range set to 0..100 above, a percentage can be sent as the position
			// directly.
			SendDlgItemMessage(statusWindow, STATUSDLGCTL_PROGRESS, PBM_SETPOS, 0, 0);
		}

		/// <summary>
		/// Sets the top (primary) status string
		/// </summary>
		/// <remarks>Strings can have a maximum of 260 characters (Check MAX_PATH in Windows.h)</remarks>
		public string TopText
		{
			set { SetStaticText(STATUSDLGCTL_TOP_STATIC, value); }
		}

		/// <summary>
		/// Sets the bottom (secondary) status string
		/// </summary>
		/// <remarks>Strings can have a maximum of 260 characters (Check MAX_PATH in Windows.h)</remarks>
		public string BottomText
		{
			set { SetStaticText(STATUSDLGCTL_BOTTOM_STATIC, value); }
		}

		/// <summary>
		/// Sets the percent completed for the progress meter control.
		/// </summary>
		/// <remarks>Valid values [0 .. 100]</remarks>
		public int PercentComplete
		{
			// Values are passed on unchecked; a negative one becomes a large uint.
			set { if (statusWindow != 0) SendDlgItemMessage(statusWindow, STATUSDLGCTL_PROGRESS, PBM_SETPOS, (uint) value, 0); }
		}

		/// <summary>
		/// Sets the control text for the passed control id.
		/// </summary>
		/// <param name="controlId">The id of the control to update, one of the STATUSDLGCTL_* constants.</param>
		/// <param name="status">The text to set.</param>
		private void SetStaticText(int controlId, string status)
		{
			if (statusWindow == 0)
				return;

			SetWindowText(GetDlgItem(statusWindow, controlId), status);
		}

		// The status control IDs
		private const int STATUSDLGCTL_TOP_STATIC = 1400;
		/// <summary>
		/// These IDs must match the controls of the status dialog.
		/// </summary>
		private const int STATUSDLGCTL_BOTTOM_STATIC = 1450;
		private const int STATUSDLGCTL_PROGRESS = 1500;

		/// <summary>
		/// WM_USER (1024) + 6 and WM_USER + 2.
		/// </summary>
		private const int PBM_SETRANGE32 = 1030;
		private const int PBM_SETPOS = 1026;

		private uint statusWindow;

		#region Win32 APIs

		[DllImport("user32.dll")]
		private static extern int SendDlgItemMessage(uint hDlg, int dlgItem, uint msg, uint wParam, uint lParam);

		[DllImport("user32.dll")]		
		private static extern bool SetWindowText(uint window, string text);

		[DllImport("user32.dll")]
		private static extern uint GetDlgItem(uint window, int controlId);

		#endregion
	}
}
