/*
 * Declares the header's inputs. HasSelection and ProductName are marked required for editors,
 * while ShowTime and IsExpandable default to true, so the time and the toggle show unless turned
 * off.
 */
using System;
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components
{
    public partial class EventSelectorAccordionHeader : ComponentBase
    {
        [Parameter] [EditorRequired] public bool HasSelection { get; set; }
        [Parameter] [EditorRequired] public string ProductName { get; set; } = "";
        [Parameter] public DateTime? StartTime { get; set; }
        [Parameter] public DateTime? EndTime { get; set; }
        [Parameter] public bool ShowAsSelected { get; set; }
        [Parameter] public bool ShowTime { get; set; } = true;
        /// <summary>
        /// When true, allow the panel to be collapsed or opened
        /// </summary>
        [Parameter] public bool IsExpandable { get; set; } = true;
        /// <summary>
        /// Yields "completed" or an empty string, which is appended to the header's base class.
        /// </summary>
        public string cssClass => (HasSelection || ShowAsSelected) ? "completed" : "";
    }
}
