using System;

namespace QUAREMEX.ControlEx
{
    /// <summary>
    /// The data of a CellEditHandler event.
    /// </summary>
    public class CellEditEventArgs : EventArgs
    {
    }
}
