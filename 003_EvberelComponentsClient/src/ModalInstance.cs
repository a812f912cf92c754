using System;

namespace Evberel.Components.Client
{
    /// <summary>
    /// Handed to modal content so it can either cancel or close with a result object.
    /// </summary>
    public class ModalInstance
    {
        /// <summary>
        /// Execute a cancel action 
        /// </summary>
        public Action Cancel { get; init; }

        /// <summary>
        /// Execute a close action with the result.
        /// </summary>
        public Action<object> Close { get; init; }
    }
}
