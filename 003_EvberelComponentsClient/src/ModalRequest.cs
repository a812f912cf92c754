namespace Evberel.Components.Client;

/// <summary>
/// What EvberelModalProvider shows: the component to render inside Modal, its parameters and how
/// the modal shell behaves.
/// </summary>
/// <remarks>
/// The app's callers give the arguments different names (autoClose, showHeader, preload, props,
/// ...), so there is one constructor for each set of names in use. Whatever the names, the two
/// flags mean the same in every constructor, in the order they are declared: first hide the close
/// button, then disable dismissal by a backdrop click or Escape; a third flag, where there is one,
/// is full screen. For example (typeof(ActionModal), true, true, ...) is a modal the user can only
/// leave through its own buttons.
/// </remarks>
public readonly struct ModalRequest
{
    public Type Component { get; }
    public IDictionary<string, object> Parameters { get; }
    public bool HideClose { get; }
    public bool DisableDismiss { get; }
    public bool Fullscreen { get; }

    // Parameters come first here only so this signature differs from the public ones.
    private ModalRequest(IDictionary<string, object> parameters, Type component, bool hideClose, bool disableDismiss, bool fullscreen)
    {
        Component = component ?? throw new ArgumentNullException(nameof(component));
        Parameters = parameters;
        HideClose = hideClose;
        DisableDismiss = disableDismiss;
        Fullscreen = fullscreen;
    }

    public ModalRequest(Type component, bool showHeader = false, bool showCloseButton = false, Dictionary<string, object> parameters = null)
        : this(parameters, component, showHeader, showCloseButton, false) { }

    public ModalRequest(Type component, bool closeOnEscape = false, bool hideOverFlow = false, Dictionary<string, object> props = null, bool isFullSize = false)
        : this(props, component, closeOnEscape, hideOverFlow, isFullSize) { }

    public ModalRequest(Type component, bool hideClose, bool showHeader, IDictionary<string, object> parameters)
        : this(parameters, component, hideClose, showHeader, false) { }

    public ModalRequest(Type component, bool preload, bool autoClose, IDictionary<string, object> parameters, bool isFullSize = false)
        : this(parameters, component, preload, autoClose, isFullSize) { }

    public ModalRequest(Type contentType, Dictionary<string, object> parameters, bool isCancelable, bool focused)
        : this(parameters, contentType, isCancelable, focused, false) { }

    public ModalRequest(Type modalType, Dictionary<string, object> modalParameters, bool autoClose, bool preventCloseByOutsideClick, bool isFullSize)
        : this(modalParameters, modalType, autoClose, preventCloseByOutsideClick, isFullSize) { }

    public ModalRequest(Type component, IDictionary<string, object> componentParameters, bool cancellable = false, bool closeModalOnClick = false, bool showCloseButton = false)
        : this(componentParameters, component, cancellable, closeModalOnClick, showCloseButton) { }

    public ModalRequest(Type modal, Dictionary<string, object> data)
        : this(data, modal, false, false, false) { }
}
