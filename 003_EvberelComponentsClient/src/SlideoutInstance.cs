using System;

namespace Evberel.Components.Client
{
    /// <summary>
    /// Handed to slide-out content so it can cancel, or close with a result object.
    /// </summary>
    public class SlideoutInstance
    {
        /// <summary>
        /// Execute a cancel action 
        /// </summary>
        public Action Cancel { get; init; }

        /// <summary>
        /// Execute a close action with the result
        /// </summary>
        public Action<object> Close { get; init; }
    }
}
