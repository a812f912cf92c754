/*
 * Wraps the child content in a div, captures that div as an element reference, and after the first
 * render calls the JavaScript function "bootstrapInitializer" with the element and the names of
 * the requested options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Ecommerce.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Evberel.Ecommerce.Client.Shared;

public class BootstrapInitializer : ComponentBase
{
    [Inject]
    private IJSRuntime JS { get; set; }

    private ElementReference _ParentElement { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public List<BootstrapInitilizationOptions> Initialize { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // The element reference is captured during the first render, so it is set by now.
            // Initialize must not be null, or Select throws ArgumentNullException.
            await JS.InvokeAsync<string>("bootstrapInitializer", _ParentElement,
                Initialize.Select(x => Enum.GetName(typeof(BootstrapInitilizationOptions), x)));

            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddElementReferenceCapture(1, (__value) => {
            _ParentElement = __value;
        }
        );
        __builder.AddContent(2, ChildContent);
        __builder.CloseElement();
    }
}
