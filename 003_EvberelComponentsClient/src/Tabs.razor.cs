/*
 * A tab container that cascades itself to child TabsPanel components, which register through
 * AddPanel as they initialize. The first panel to register becomes active. Each render draws one
 * button per registered panel, in registration order. Clicking a button makes its panel active,
 * reports the panel's label through TabChangedCallback and re-renders. Each panel decides for
 * itself whether to show its content, by comparing itself with ActivePanel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;

public partial class Tabs : ComponentBase
{
    [Parameter]
    public bool Even { get; set; } = false;

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public EventCallback<string> TabChangedCallback { get; set; }

    [Parameter]
    public bool FullWidth { get; set; } = false;

    [Parameter]
    public Typography TabsTypography { get; set; } = Typography.Label3;

    /// <summary>
    /// Registration order is button order; nothing here ever removes a panel.
    /// </summary>
    private List<TabsPanel> _panels = new List<TabsPanel>();

    internal TabsPanel? ActivePanel { get; private set; }

    private string _contentClass => Even ? "tabs__tabs--even" : "";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Tabs>>(0);
        builder.AddAttribute(1, "Value", this);
        // IsFixed tells the framework that the cascaded instance never changes, so children are
        // not re-rendered just because this component re-renders.
        builder.AddAttribute(2, "IsFixed", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildTabs);
        builder.CloseComponent();
    }

    private void BuildTabs(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "tabs " + (FullWidth ? "tabs--full-width" : ""));

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "tabs__tabs " + _contentClass);

        foreach (var panel in _panels)
        {
            builder.OpenElement(8, "button");
            // Each lambda captures that iteration's panel, so every button activates its own
            // panel.
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetActive(panel)));
            builder.AddAttribute(10, "class", "tabs__tab " + (panel == ActivePanel ? "tabs__tab--active" : ""));
            builder.OpenComponent<Text>(11);
            builder.AddAttribute(12, "Typography", TabsTypography);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(14, panel.Label)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "tabs__content");
        builder.AddContent(18, ChildContent);
        builder.CloseElement();

        builder.CloseElement();
    }

    internal void AddPanel(TabsPanel panel)
    {
        _panels.Add(panel);

        // Only the first registration sets the active panel, so panels added later do not take
        // over the selection.
        if (_panels.Count == 1)
        {
            ActivePanel = panel;
        }

        // Panels register after this component has already rendered its button row. This call
        // redraws the row to include the new button.
        StateHasChanged();
    }

    private void SetActive(TabsPanel panel)
    {
        ActivePanel = panel;
        // The label may be null. The callback also fires when the already-active tab is clicked
        // again.
        TabChangedCallback.InvokeAsync(panel.Label);
        StateHasChanged();
    }
}
