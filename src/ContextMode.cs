/*
 * Declares the checked-change delegate and a mode: single select, multi select or tooltip.
 */
using System.Windows.Forms;

namespace QUAREMEX.ControlEx
{
    #region Delegates

    public delegate void CheckedChangedHandler(object sender, CheckedChangedEventArgs e);
    public enum ContextMode
    {
        SingleSelect,
        MultiSelect,
        ToolTip
    }
    #endregion
}
