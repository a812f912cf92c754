/*
 * Tests the modal and slide-out services by rendering their provider components with bUnit,
 * opening requests on the renderer's dispatcher and closing them from inside the hosted content
 * through the cascaded ModalInstance or SlideoutInstance. They also cover the debouncer's timing,
 * how OrderTable draws its header cells as columns come and go, and RefreshingStateComponent's
 * unsubscribing from a State when disposed. The opened task completes only when the modal or
 * slide-out closes, so every test bounds its wait with WaitAsync.
 */
using Bunit;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Shared;
using Evberel.Ecommerce.Client.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using TraderX.Core.Shared.Client.StateManagement;
using Xunit;

namespace Evberel.Tests;

public class ComponentServiceTests : BunitContext
{
    /// <summary>
    /// Hosted by both providers; its two cascading parameters capture the instance a provider hands
    /// down, so a test can close the modal or slide-out from the content's side.
    /// </summary>
    private class Content : ComponentBase
    {
        [CascadingParameter] public ModalInstance Modal { get; set; }

        [CascadingParameter] public SlideoutInstance Slideout { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, "content");
    }

    public ComponentServiceTests()
    {
        // Loose mode makes any JS interop call the providers make return a default value instead
        // of failing the test.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddScoped<IEvberelModalService, EvberelModalService>();
        Services.AddScoped<IEvberelSlideOutService, EvberelSlideOutService>();
    }

    /// <summary>
    /// Opens from the renderer's dispatcher, as a component's event handler does.
    /// </summary>
    private static async Task<Task<T>> Open<T>(IRenderedComponent<IComponent> provider, Func<Task<T>> open)
    {
        Task<T> opened = null;
        // The outer await only waits until the open call has started on the dispatcher; the inner
        // task it hands back completes later, when the content closes or is cancelled.
        await provider.InvokeAsync(() => { opened = open(); });
        return opened;
    }

    [Fact]
    public async Task A_modal_hands_back_what_its_content_closes_it_with_once()
    {
        var provider = Render<EvberelModalProvider>();
        var opened = await Open(provider, () => Services.GetRequiredService<IEvberelModalService>().Open(new ModalRequest(typeof(Content), hideClose: false, showHeader: false, parameters: null)));

        var modal = provider.FindComponent<Content>().Instance.Modal;
        // Close and then Cancel: the test expects the first answer to stand, so the caller gets
        // "chosen" with Cancelled false.
        await provider.InvokeAsync(() => modal.Close("chosen"));
        await provider.InvokeAsync(() => modal.Cancel());
        // Bounding the wait makes a task that never completes fail the test after five seconds
        // instead of hanging it.
        var result = await opened.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal("chosen", result.Result);
        Assert.False(result.Cancelled);
        // WaitForAssertion is used because the content may leave only on a later render, not at
        // once.
        provider.WaitForAssertion(() => Assert.Empty(provider.FindComponents<Content>()));
    }

    [Fact]
    public async Task A_cancelled_modal_hands_back_no_result()
    {
        var provider = Render<EvberelModalProvider>();
        var opened = await Open(provider, () => Services.GetRequiredService<IEvberelModalService>().Open(new ModalRequest(typeof(Content), hideClose: false, showHeader: false, parameters: null)));

        await provider.InvokeAsync(() => provider.FindComponent<Content>().Instance.Modal.Cancel());
        var result = await opened.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Null(result.Result);
        Assert.True(result.Cancelled);
    }

    [Fact]
    public async Task A_modal_opened_over_another_or_while_it_closes_leaves_no_caller_waiting()
    {
        var service = Services.GetRequiredService<IEvberelModalService>();
        var provider = Render<EvberelModalProvider>();
        var request = new ModalRequest(typeof(Content), hideClose: false, showHeader: false, parameters: null);
        var first = await Open(provider, () => service.Open(request));
        var second = await Open(provider, () => service.Open(request));
        // Opening a second modal over the first is expected to cancel the first caller rather than
        // leave it waiting.
        Assert.True((await first.WaitAsync(TimeSpan.FromSeconds(5))).Cancelled);

        // The next modal opens while the second is closing: each caller gets its own answer.
        await provider.InvokeAsync(() => provider.FindComponent<Content>().Instance.Modal.Close("second"));
        var third = await Open(provider, () => service.Open(request));
        Assert.Equal("second", (await second.WaitAsync(TimeSpan.FromSeconds(5))).Result);
        // After 400 ms the second modal's closing has had time to end; the third must still be
        // open, with its content as the only one shown.
        await Task.Delay(400);
        Assert.False(third.IsCompleted);
        Assert.Single(provider.FindComponents<Content>());
    }

    [Fact]
    public async Task A_slide_out_closes_on_a_matching_force_close_request_only()
    {
        var service = Services.GetRequiredService<IEvberelSlideOutService>();
        var provider = Render<EvberelSlideOutProvider>();
        var opened = await Open(provider, () => service.OpenAsync(new SlideOutRequest(typeof(Content))));

        // No open slide-out has the component type string, so the predicate matches nothing and
        // the content must stay.
        await provider.InvokeAsync(() => service.ForceClose(new SlideOutCloseRequest(r => r.Component == typeof(string))));
        Assert.Single(provider.FindComponents<Content>());

        await provider.InvokeAsync(() => service.ForceClose(new SlideOutCloseRequest(r => r.Component == typeof(Content))));
        var result = await opened.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.True(result.Cancelled);
    }

    [Fact]
    public async Task A_slide_out_hands_back_what_its_content_closes_it_with()
    {
        var provider = Render<EvberelSlideOutProvider>();
        var opened = await Open(provider, () => Services.GetRequiredService<IEvberelSlideOutService>().OpenAsync(new SlideOutRequest(typeof(Content))));

        await provider.InvokeAsync(() => provider.FindComponent<Content>().Instance.Slideout.Close(42));
        var result = await opened.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal(42, result.Result);
        Assert.False(result.Cancelled);
    }

    [Fact]
    public async Task The_debouncer_reports_only_the_last_value_once_input_settles()
    {
        var reported = new List<string>();
        // 50 ms settle time; the list is locked because the callback may run off the test's
        // thread.
        var debouncer = new DebouncerCallback<string>(value => { lock (reported) reported.Add(value); return Task.CompletedTask; }, 50);

        debouncer.Invoke("e");
        debouncer.Invoke("ev");
        debouncer.Invoke("evb");
        // Three calls within 50 ms, then 400 ms of quiet: only "evb" should be reported, and once.
        await Task.Delay(400);

        Assert.Equal(new[] { "evb" }, reported);
    }

    [Fact]
    public void A_column_taken_out_of_an_order_table_is_drawn_no_more_and_once_when_put_back()
    {
        // Builds one or two columns with fixed sequence numbers, so the renderer matches the Name
        // column to itself across renders and only the Actions column is added or removed.
        RenderFragment Columns(bool withActions) => builder =>
        {
            builder.OpenComponent<OrderTableColumn<string>>(0);
            builder.AddAttribute(1, "HeaderContent", (RenderFragment)(header => header.AddContent(0, "Name")));
            builder.CloseComponent();
            if (withActions)
            {
                builder.OpenComponent<OrderTableColumn<string>>(2);
                builder.AddAttribute(3, "HeaderContent", (RenderFragment)(header => header.AddContent(0, "Actions")));
                builder.CloseComponent();
            }
        };
        var table = Render<OrderTable<string>>(p => p.Add(t => t.Items, new[] { "row" }).Add(t => t.DesktopContent, Columns(true)));
        // The header cells are checked with WaitForAssertion because they may appear only on a
        // render after the first.
        table.WaitForAssertion(() => Assert.Equal(2, table.FindAll("th").Count));

        table.Render(p => p.Add(t => t.DesktopContent, Columns(false)));
        Assert.Equal(new[] { "Name" }, table.FindAll("th").Select(th => th.TextContent));
        table.Render(p => p.Add(t => t.DesktopContent, Columns(true)));
        // Putting the column back must give exactly one Actions header, with no copy left from its
        // first appearance.
        Assert.Equal(new[] { "Name", "Actions" }, table.FindAll("th").Select(th => th.TextContent));
    }

    [Fact]
    public void A_refreshing_state_component_set_the_same_state_twice_lets_it_go_when_disposed()
    {
#pragma warning disable CS0618
        var component = new RefreshingStateComponent<int>();
#pragma warning restore CS0618
        var state = new State<int>();
        // A parent's re-render sets the parameter again.
        component.State = state;
        // Setting the same State twice must not leave an extra Changed handler that Dispose
        // misses.
        component.State = state;
        component.Dispose();

        // A handler left behind would ask the component, never attached to a renderer, to render.
        state.SetItem(1);
    }
}
