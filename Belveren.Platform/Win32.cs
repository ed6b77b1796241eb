namespace Belveren.Platform
{
    /// <summary>Windows message and style constants used with the installer's windows.</summary>
    public class Win32
    {
        public const uint WM_SETTEXT = 0x000C;
        public const uint CB_ADDSTRING = 0x0143;
        public const uint CB_RESETCONTENT = 0x014B;
        public const uint CB_SETCURSEL = 0x014E;
        /// <summary>
        /// A style bit, not a message number.
        /// </summary>
        public const uint CBS_DROPDOWNLIST = 0x0003;
        /// <summary>
        /// An index rather than a message, hence int and negative.
        /// </summary>
        public const int GWL_STYLE = -16;
    }
}
