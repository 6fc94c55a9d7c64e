namespace GALNOTIA.Chart.ChartDrawings
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Base class for drawings that carry an IsRay flag on top of ChartObject. A change to the flag
    /// is announced through NotifyDrawingPropertiesChanged, and both Clone and UpdatePropertiesFrom
    /// carry the flag over to the target object.
    /// </summary>
    public abstract class ChartRay : ChartObject
    {
        private bool _isRay;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ChartRay()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ChartRay(string name, int panel) : base(name, panel)
        {
            this._isRay = false;
        }

        public bool IsRay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._isRay;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the value the flag already has does nothing, so repeated assignments
                // raise no change notification.
                if (this._isRay != value)
                {
                    this._isRay = value;
                    base.NotifyDrawingPropertiesChanged(true);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Clone()
        {
            // The flag is set through the property, so the copy gets a notification only if its
            // flag differs from this one after the base copy.
            ChartRay ray = (ChartRay) base.Clone();
            ray.IsRay = this.IsRay;
            return ray;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdatePropertiesFrom(ChartObject o)
        {
            // A source that is not a ChartRay leaves IsRay unchanged. The base copy runs in both
            // cases.
            ChartRay ray = o as ChartRay;
            if (ray != null)
            {
                this.IsRay = ray.IsRay;
            }
            base.UpdatePropertiesFrom(o);
        }
    }
}
