/*
 * Holds only parameters for a product explanation modal: a title, the product name, body content,
 * and labels for its confirm and cancel actions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client
{
    public partial class ProductExplainationModal : ComponentBase
    {
        /// <summary>
        /// Supplied by the enclosing modal rather than by the caller.
        /// </summary>
        [CascadingParameter]
        public ModalInstance Instance { get; set; }
        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public string ProductName { get; set; }
        [Parameter]
        public string Content { get; set; }
        [Parameter]
        public bool HideCancel { get; set; }
        [Parameter]
        public string ConfirmLabel { get; set; } = "Confirm";
        [Parameter]
        public string CancelLabel { get; set; } = "Cancel";
    }
}
