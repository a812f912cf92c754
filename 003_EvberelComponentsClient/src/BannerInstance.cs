using System;

namespace Evberel.Components.Client
{
    /// <summary>
    /// Holds the cancel action handed to the code inside a banner so it can dismiss itself.
    /// </summary>
    public class BannerInstance
    {
        /// <summary>
        /// Execute a cancel action with no return value
        /// </summary>
        public Action Cancel { get; init; }
    }
}
