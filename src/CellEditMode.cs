/*
 * Declares the cell-edit event delegate and the mouse click that starts editing.
 */
using System.Windows.Forms;

namespace QUAREMEX.ControlEx
{
    public delegate void CellEditHandler(object sender, CellEditEventArgs e);
    public enum CellEditMode
    {
        MouseDoubleClick,
        MouseLeftClick
    }
    
}
