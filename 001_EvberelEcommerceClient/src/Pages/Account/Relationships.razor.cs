/*
 * A Blazor account page that lists the signed-in user's friends-and-family associates as cards,
 * with buttons to add, update or remove a relationship and, when enabled, to top up stored value
 * for an associate. On initialization in client render mode, it loads associates and then
 * relationship types through the relationship API inside an ActivityMonitor. The
 * ActivityStatusView watches that monitor and swaps its loader for the card list. Bootstrap
 * settings then decide whether the top-up button appears and what stored value is called. Each
 * action opens a modal through ModalService with the chosen associate or the associate list as
 * Value, and the OnSubmitted callbacks patch local state in place.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.Modals;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;
using Microsoft.AspNetCore.Authorization;
using System.Runtime.CompilerServices;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.SEOModule.Shared.Client;


namespace Evberel.Ecommerce.Client.Pages.Account;

/// <summary>
/// The hint name matches the "Scope" value passed to SEORenderer in BuildRenderTree.
/// </summary>
[SEOHint("FriendsAndFamily")]

[Authorize]
[Layout(typeof(Evberel.Ecommerce.Client.Shared.Layouts.AccountLayout))]
[Route("/account/friends")]
[Route("/account/friends/relationships")]
public class FriendsAndFamily : ComponentBase
{
    #region Injected Properties
    [Inject] private StoredValueService _storedValueService { get; set; } = default!;
    [Inject] private ModalService _modalService { get; set; } = default!;
    [Inject] private IBootstrapState _bootstrapState { get; set; } = default!;
    [Inject] private IRenderMode _renderingMode { get; set; } = default!;
    [Inject] private IAccountRelationshipApi _accountRelationshipApi { get; set; } = default!;
    [Inject] private IStringLocalizer<FriendsAndFamily> _localizer { get; set; } = default!;
    #endregion Injected Properties

    #region Instance Variables

    /// <summary>
    /// Starts empty rather than null, so where no fetch happens RenderAssociates takes its
    /// empty-prompt branch.
    /// </summary>
    private List<GuestAssociateInfo> _associates = new List<GuestAssociateInfo>();
    /// <summary>
    /// Stays null until Initialize completes. The "Add New" and "Update" buttons treat null as
    /// disabled, which keeps the modals from receiving a null type list.
    /// </summary>
    private List<Relationship> _relationshipTypes = null!;

    /// <summary>
    /// Tracks the Initialize task; ActivityStatusView chooses between its Initializing and Loaded
    /// fragments from this monitor's state.
    /// </summary>
    private readonly ActivityMonitor _friendsProfileMonitor = new ActivityMonitor();

    #endregion Instance Variables

    #region Properties

    private string _pageTitle
    {
        // Looked up on each access, so the title follows the current culture.
        get => _localizer["Relationships"];
    }

    private BootstrapInfo? _bootstrapSettings { get; set; }

    private bool _enableStoredValueTopUp { get; set; }

    /// <summary>
    /// Stays a default instance when no bootstrap item is available.
    /// </summary>
    private StoredValueSettings _storedValueSettings { get; set; } = new StoredValueSettings();

    /// <summary>
    /// Filled in OnInitializedAsync and formatted into each "Add {0}" top-up label.
    /// </summary>
    private string _storedValueName = "";

    #endregion Properties

    #region Rendering

    /// <summary>
    /// Sequence numbers are written by hand and must stay fixed per call site for the renderer's
    /// diffing. Gaps are allowed, and lambdas passed as RenderFragment number their own builders
    /// separately.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SEORenderer>(0);
        builder.AddAttribute(1, "Scope", "FriendsAndFamily");
        builder.CloseComponent();

        builder.OpenComponent<EvberelTitle>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(title => title.AddContent(5, _pageTitle)));
        builder.CloseComponent();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "bg-white panel py-4");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "container");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex gap-2 flex-column flex-md-row align-items-center justify-content-md-between mb-4");
        builder.OpenComponent<Text>(13);
        builder.AddAttribute(14, "Typography", Typography.H2);
        builder.AddAttribute(15, "DisableMargin", true);
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(heading => heading.AddContent(17, _pageTitle)));
        builder.CloseComponent();
        builder.OpenElement(19, "div");
        builder.OpenComponent<Button>(20);
        builder.AddAttribute(21, "Size", ButtonSize.Small);
        builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewRelationship));
        // Also stays disabled while prerendering, because relationship types are only fetched in
        // client mode.
        builder.AddAttribute(23, "Disabled", _relationshipTypes == null);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(label => label.AddContent(25, _localizer["Add New"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<ActivityStatusView>(27);
        builder.AddAttribute(28, "Monitor", _friendsProfileMonitor);
        builder.AddAttribute(29, "SuppressReloadingState", true);
        builder.AddAttribute(30, "Initializing", (RenderFragment)(loading =>
        {
            loading.OpenComponent<Loader>(31);
            loading.AddAttribute(32, "Message", _localizer["We're loading your friends and family members."].Value);
            loading.CloseComponent();
        }));
        // Passed as a method group, so the associate list and flags are read at render time rather
        // than captured now.
        builder.AddAttribute(33, "Loaded", (RenderFragment)RenderAssociates);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderAssociates(RenderTreeBuilder builder)
    {
        // A null list, for example one returned by the API, and an empty list both show the prompt
        // to create a relationship.
        if (_associates == null || !_associates.Any())
        {
            builder.OpenComponent<Text>(34);
            builder.AddAttribute(35, "DisableMargin", true);
            builder.AddAttribute(36, "Class", "text-center mt-4");
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(empty => empty.AddContent(38, _localizer["Create a Relationship to share stats and make purchases for your friends and family members."].Value)));
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "row row-cols-1 row-cols-md-2 row-cols-lg-3 row-cols-xl-4");

        // OrderBy sorts a copy for display only. _associates keeps its order, so later Remove
        // calls act on the real list.
        foreach (var associate in _associates.OrderBy(a => a.Name))
        {
            // Every card reuses the same sequence numbers, which Blazor allows for content
            // produced inside a loop.
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "mb-4");
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "card");
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "card-body d-flex justify-content-center align-items-center flex-column flex-grow-1");

            builder.OpenComponent<Text>(47);
            builder.AddAttribute(48, "Class", "text-center mb-1");
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(name => name.AddContent(50, associate.Name)));
            builder.CloseComponent();

            builder.OpenComponent<Text>(52);
            builder.AddAttribute(53, "Typography", Typography.Caption);
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(relation =>
            {
                relation.OpenElement(55, "span");
                relation.AddAttribute(56, "class", "text-muted");
                // A null, empty or whitespace-only description renders the localized "Unknown".
                if (string.IsNullOrWhiteSpace(associate.RelationshipTypeDescription))
                {
                    relation.AddContent(57, _localizer["Unknown"].Value);
                }
                else
                {
                    relation.AddContent(58, associate.RelationshipTypeDescription);
                }
                relation.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "container mt-4 d-flex flex-column gap-2");

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "row");
            builder.OpenComponent<Button>(64);
            builder.AddAttribute(65, "Size", ButtonSize.Small);
            builder.AddAttribute(66, "Disabled", _relationshipTypes == null);
            // foreach gives each iteration its own associate variable, so each card's lambda acts
            // on that card's associate.
            builder.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateRelationship(associate)));
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(label => label.AddContent(69, _localizer["Update"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            // Driven by the bootstrap EnableStoredValueTopUp flag; it stays false when no
            // bootstrap item exists.
            if (_enableStoredValueTopUp)
            {
                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", "row");
                builder.OpenComponent<Button>(72);
                builder.AddAttribute(73, "Size", ButtonSize.Small);
                builder.AddAttribute(74, "Variant", Variant.Secondary);
                builder.AddAttribute(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddFundsToFriend(associate)));
                // The alias fills the placeholder, e.g. alias "Credits" yields "Add Credits" when
                // the resource keeps {0}.
                builder.AddAttribute(76, "ChildContent", (RenderFragment)(label => label.AddContent(77, _localizer["Add {0}", _storedValueName].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "row");
            builder.OpenComponent<Button>(80);
            builder.AddAttribute(81, "Size", ButtonSize.Small);
            builder.AddAttribute(82, "Variant", Variant.Outline);
            builder.AddAttribute(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRelationship(associate)));
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(label => label.AddContent(85, _localizer["Remove"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    #endregion Rendering

    #region Initialize

    /// <summary>
    /// Associates and relationship types are fetched only in the browser (render mode Client),
    /// where the signed-in user's token is. While prerendering, both lists keep their field
    /// initializers: an empty associate list and null relationship types.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Initialize is awaited inside the monitor, so the bootstrap settings below are read only
        // after both API calls finish.
        if (_renderingMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
        {
            await _friendsProfileMonitor.RunTask(Initialize());
        }

        // When this returns null, the top-up flag stays false and the default StoredValueSettings
        // is kept.
        _bootstrapSettings = _bootstrapState.Bootstrap.GetItem();

        if (_bootstrapSettings != null)
        {
            _storedValueSettings = _bootstrapSettings.StoredValueSettings;
            _enableStoredValueTopUp = _bootstrapSettings.CentralizedSettings.EnableStoredValueTopUp;
        }

        // The alias wins when it is non-empty; otherwise the localized "Stored Value" is used. The
        // ?. covers a null StoredValueSettings coming from bootstrap.
        _storedValueName = !String.IsNullOrEmpty(_storedValueSettings?.StoredValueAlias) ? _storedValueSettings.StoredValueAlias : _localizer["Stored Value"];

        await base.OnInitializedAsync();
    }

    private async Task Initialize()
    {
        // The calls run one after the other, so the buttons that need relationship types stay
        // disabled until the second call returns.
        _associates = await _accountRelationshipApi.GetAssociates();

        //setup data 
        _relationshipTypes = await _accountRelationshipApi.GetRelationshipTypes();

        // Requests a re-render once both lists are in place.
        StateHasChanged();
    }

    #endregion Initialize

    #region Methods

    private async Task AddFundsToFriend(GuestAssociateInfo associate)
    {
        // The null-forgiving operator assumes every listed associate carries a Profile.
        await _storedValueService.NavigateToPayment(associate.Profile!);
    }

    private async Task UpdateRelationship(GuestAssociateInfo associate)
    {
        // The associate object itself is the modal's Value. The callback then recomputes its
        // description from its current RelationshipTypeId. If no loaded type matches, the
        // description becomes empty and the card shows "Unknown".
        await _modalService.Open(new ModalOptions(typeof(UpdateRelationshipModal), _localizer["Update Relationship"])
        {
            HideDialogActions = true,
            Parameters = new Dictionary<string, object>()
            {
                { "RelationshipTypes", _relationshipTypes }
            },
            OnSubmitted = (value) =>
            {
                associate.RelationshipTypeDescription = _relationshipTypes.FirstOrDefault(rt => rt.Id == associate.RelationshipTypeId)?.Description ?? string.Empty;
                StateHasChanged();
            },
            Value = associate
        });
    }

    private async Task RemoveRelationship(GuestAssociateInfo associate)
    {
        await _modalService.Open(new ModalOptions(typeof(ConfirmActionModal), _localizer["Remove Relationship"])
        {
            HideDialogActions = true,
            Parameters = new Dictionary<string, object>()
            {
                { "Message", string.Format(_localizer["Are you sure you want to remove this relationship with {0}?"], associate.Name) },
                { "ConfirmAction", new Func<object, Task>( async (value) =>
                    {
                        // Deletes only when the value is a GuestAssociateInfo whose Profile and
                        // CoreGuestId are both non-null; otherwise nothing is deleted and no error
                        // is raised.
                        if (value is GuestAssociateInfo {Profile: {CoreGuestId:not null}} selected)
                        {
                            await _accountRelationshipApi.DeleteRelationship(selected.Profile.CoreGuestId.Value);
                        }
                    })},
                { "ConfirmButtonLabel", _localizer["Remove"].ToString() },
                { "ConfirmExceptionText", _localizer["An error occurred trying to remove the relationship. Please cancel and try again later."].ToString() }
            },
            OnSubmitted = (value) =>
            {
                // List.Remove takes out the first element equal to this associate, dropping its
                // card from the next render.
                _associates.Remove(associate);
            },
            Value = associate
        });
    }

    /// <summary>
    /// The whole associate list is passed as Value along with the loaded relationship types.
    /// </summary>
    private async Task AddNewRelationship()
    {
        await _modalService.Open(new ModalOptions(typeof(AddNewRelationshipModal), _localizer["Add New Relationship"])
        {
            HideDialogActions = true,
            Parameters = new Dictionary<string, object>()
            {
                { "RelationshipTypes", _relationshipTypes }
            },
            OnSubmitted = (value) =>
            {
                // Only re-renders here; the page itself adds nothing to _associates.
                StateHasChanged();
            },
            Value = _associates
        });
    }

    #endregion Methods
}
