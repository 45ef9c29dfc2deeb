using System;

namespace QUAREMEX.ControlEx
{
    /// <summary>
    /// The data of a CheckedChangedHandler event.
    /// </summary>
    public class CheckedChangedEventArgs : EventArgs
    {
    }
}
