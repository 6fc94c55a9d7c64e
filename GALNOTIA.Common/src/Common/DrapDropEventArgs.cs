using System;

namespace GALNOTIA.Common
{
    /// <summary>
    /// A dragged item dropped above or below a target item of the same list.
    /// </summary>
    public class DrapDropEventArgs : EventArgs
    {
        public object DroppedObject { get; set; }
        public object TargetObject { get; set; }
        public DrapDropDirection Direction { get; set; }
    }
}
