/*
 * Shows guest profiles inside a Modal as a table, each row holding a profile name and a
 * SelectorButton. A parent opens the modal by calling SetOpen(true) on a reference to this
 * component. It learns of a choice through ProfileIdSelected, which carries the profile's
 * CoreGuestId. SelectedGuestId and UpdatingGuestId tell each button whether its profile is the
 * chosen one or is being updated.
 */
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evberel.Components.Client;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class SelectFromProfilesModal : ComponentBase
{
    [Parameter] public List<SimpleGuestProfile> GuestProfiles { get; set; }
    [Parameter] public EventCallback<int> ProfileIdSelected { get; set; }
    [Parameter] public int? UpdatingGuestId { get; set; }
    [Parameter] public int? SelectedGuestId { get; set; }

    [Inject] private IStringLocalizer<SelectFromProfilesModal> _localizer { get; set; }

    /// <summary>
    /// Open state lives in a field rather than a parameter, so a parent re-render does not reset
    /// it.
    /// </summary>
    private bool _isOpen;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddAttribute(1, "Title", "Select Guest");
        builder.AddAttribute(2, "Open", _isOpen);
        // Any OpenChanged from the Modal closes it, whatever value it carries. Because the
        // callback is bound to this component, it triggers a re-render that passes the closed
        // state to the Modal.
        builder.AddAttribute(3, "OpenChanged", EventCallback.Factory.Create<bool>(this, () => SetOpen(false)));
        builder.AddAttribute(4, "Content", (RenderFragment)(content =>
        {
            // With no profile list, the modal still opens but its body is empty.
            if (GuestProfiles == null)
            {
                return;
            }

            content.OpenElement(5, "table");
            content.AddAttribute(6, "class", "w-100");
            content.OpenElement(7, "tbody");
            foreach (var profile in GuestProfiles)
            {
                content.OpenElement(8, "tr");
                content.OpenElement(9, "td");
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "d-flex align-items-center");
                content.OpenElement(12, "div");
                content.AddAttribute(13, "class", "m-0");
                content.AddContent(14, profile.FullName);
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(15, "td");
                content.AddAttribute(16, "class", "text-end d-flex justify-content-end");
                content.OpenComponent<SelectorButton>(17);
                // Every profile must carry a CoreGuestId, because .Value on a null one throws
                // InvalidOperationException and rendering stops.
                content.AddAttribute(18, "IsSelected", IsCurrentlySelected(profile.CoreGuestId.Value));
                content.AddAttribute(19, "IsUpdating", IsUpdating(profile.CoreGuestId.Value));
                content.AddAttribute(20, "OnClick", (Action)(() => HandleProfileIdSelected(profile.CoreGuestId.Value)));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
            }
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// This only stores the flag; the Modal sees it on this component's next render.
    /// </summary>
    public void SetOpen(bool isOpen)
    {
        _isOpen = isOpen;
    }

    private async Task HandleProfileIdSelected(int profileId)
    {
        await ProfileIdSelected.InvokeAsync(profileId);
    }

    /// <summary>
    /// For example, with SelectedGuestId 5, profile 5 gives true and profile 6 gives false, and a
    /// null SelectedGuestId gives false for every row. IsUpdating follows the same rule with
    /// UpdatingGuestId.
    /// </summary>
    private bool IsCurrentlySelected(int profileId)
    {
        if (SelectedGuestId == null)
        {
            return false;
        }
        return SelectedGuestId == profileId;
    }

    private bool IsUpdating(int profileId)
    {
        if (UpdatingGuestId == null)
        {
            return false;
        }
        return UpdatingGuestId == profileId;
    }
}
