/*
 * Declares delegate types: DateChangedDelegate has the standard sender-and-EventArgs handler
 * shape, while the five others take no arguments and return nothing.
 */
using System;

namespace Belveren.WTO.UI.UserControls
{
    public delegate void DateChangedDelegate(object sender, EventArgs e);
    
    public delegate void ApplyClickDelegate();

    public delegate void OKClickDelegate();

    public delegate void GenerateClickDelegate();

    public delegate void CSVClickDelegate();
    
    public delegate void SelectClickDelegate();
}
