/*
 * Renders a button showing an info-circle icon and an optional text label. A click opens InfoModal
 * through IEvberelModalService and passes the button's Title and Content as modal parameters. Size
 * is handed to the icon and defaults to 18. The button keeps no state of its own; each click
 * builds a new modal request.
 */
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;

public class InfoButton : ComponentBase
{
    [Inject]
    IEvberelModalService EvberelModalService { get; set; }

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string Content { get; set; }

    [Parameter]
    public string ButtonText { get; set; }

    [Parameter]
    public int Size { get; set; } = 18;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", "info-button");
        // The handler is a plain Action, so the renderer does not wait for the modal to open.
        builder.AddAttribute(2, "onclick", new Action(OpenInfoModal));
        builder.OpenComponent<Icon>(3);
        builder.AddAttribute(4, "Markup", "<path d=\"M1 12C1 5.925 5.925 1 12 1s11 4.925 11 11-4.925 11-11 11S1 18.075 1 12Zm1.76 0c0 5.101 4.139 9.24 9.24 9.24s9.24-4.14 9.24-9.24S17.1 2.76 12 2.76 2.76 6.9 2.76 12Z\" fill=\"currentColor\"/> <path d=\"M10.815 7.656a1.185 1.185 0 1 0 2.37 0 1.185 1.185 0 0 0-2.37 0Zm1.777 2.764h-1.184a.198.198 0 0 0-.198.198v6.713c0 .109.089.198.198.198h1.184a.198.198 0 0 0 .198-.198v-6.713a.198.198 0 0 0-.198-.198Z\" fill=\"currentColor\"/>");
        builder.AddAttribute(5, "Size", (object)Size);
        builder.CloseComponent();
        // The label span is rendered only when ButtonText contains a non-whitespace character.
        // Otherwise the button holds only the icon.
        if (!string.IsNullOrWhiteSpace(ButtonText))
        {
            builder.OpenElement(6, "span");
            builder.OpenComponent<Text>(7);
            builder.AddAttribute(8, "Typography", (object)Typography.Label2);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(10, ButtonText)));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// This method is async void because it is bound as an Action. The await does not hold up the
    /// click handling, and nothing observes its completion.
    /// </summary>
    private async void OpenInfoModal()
    {
        // The keys Title and Content carry the button's current parameter values to the modal.
        var modalParameters = new Dictionary<string, object>()
        {
            {"Title", Title},
            {"Content", Content},
        };
        var modalRequest = new ModalRequest(typeof(InfoModal), false, false, modalParameters, false);

        await EvberelModalService.Open(modalRequest);
    }
}
