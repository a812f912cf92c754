using Evberel.Components.Client;
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Services;

/// <summary>
/// An EditForm over Model with data-annotation validation, Bootstrap field classes
/// (BootstrapFieldClassProvider), and a hook through which the page adds its own rules: on each
/// validation HandleValidationRequested gets the form's message store. Pages validate it through
/// Validate, or submit it with OnSubmit / OnValidSubmit / OnInvalidSubmit.
/// </summary>
public partial class BootstrapEditForm : IDisposable
{
    [Inject]
    private IEvberelBannerService _bannerService { get; set; }

    [Inject]
    private IStringLocalizer<BootstrapEditForm> _localizer { get; set; }

    /// <summary>
    /// The object the fields edit. A new EditContext is made when a different model is passed;
    /// a null model gets an empty one, for forms whose rules all come from
    /// HandleValidationRequested.
    /// </summary>
    [Parameter]
    public object Model { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public string Classes { get; set; }

    [Parameter]
    public EventCallback<EditContext> OnSubmit { get; set; }

    [Parameter]
    public EventCallback<EditContext> OnValidSubmit { get; set; }

    [Parameter]
    public EventCallback<EditContext> OnInvalidSubmit { get; set; }

    [Parameter]
    public EventCallback<BootstrapValidationArgs> HandleValidationRequested { get; set; }

    private EditContext _editContext;
    private ValidationMessageStore _messageStore;
    private object _model;

    protected override void OnParametersSet()
    {
        if (_editContext is not null && Equals(Model, _model))
        {
            return;
        }

        DetachEditContext();

        _model = Model;
        _editContext = new EditContext(Model ?? new object());
        _editContext.SetFieldCssClassProvider(new BootstrapFieldClassProvider());
        _messageStore = new ValidationMessageStore(_editContext);
        _editContext.OnValidationRequested += OnValidationRequested;
    }

    /// <summary>
    /// Validates every field and runs the page's own rules. On failure an error banner asks for
    /// the required fields, unless showErrorBanner is false because the caller reports the
    /// failure itself or only checks the state.
    /// </summary>
    public bool Validate(bool showErrorBanner = true)
    {
        var isValid = _editContext.Validate();
        if (!isValid && showErrorBanner)
        {
            _bannerService.Open(_localizer["Please complete all required fields."], BannerVariant.Error);
        }

        return isValid;
    }

    /// <summary>
    /// Runs inside EditContext.Validate, before it collects the messages. The page's handler adds
    /// to the store synchronously, so its messages count in the same validation.
    /// </summary>
    private void OnValidationRequested(object sender, ValidationRequestedEventArgs args)
    {
        _ = HandleValidationRequested.InvokeAsync(new BootstrapValidationArgs(_messageStore));
    }

    private void DetachEditContext()
    {
        if (_editContext is not null)
        {
            _editContext.OnValidationRequested -= OnValidationRequested;
        }
    }

    public void Dispose()
    {
        DetachEditContext();
    }
}
