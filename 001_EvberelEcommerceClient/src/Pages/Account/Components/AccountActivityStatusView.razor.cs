/*
 * Wraps an ActivityStatusView in a four-state load cycle for a value of type T. Refresh clears
 * Value, sets State to Loading, tells the parent, and hands WrapTask to the ActivityMonitor.
 * WrapTask calls Load and uses HasContent to pick LoadedWithContent or LoadedWithoutContent, or
 * picks FailedToLoad on an error. It then publishes Value again and re-renders, and the render
 * tree shows the fragment that matches State. Each new load cancels the token of the one before
 * it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TraderX.Core.Essentials.Client;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Shared.Client;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.Client.Shared.Models;

namespace Evberel.Ecommerce.Client.Pages.Account.Components;

public class AccountActivityStatusView<T> : ComponentBase, IDisposable
{
	[Parameter] public T Value { get; set; }
	[Parameter] public EventCallback<T> ValueChanged { get; set; }
	[Parameter] public Func<CancellationToken, Task<T>> Load { get; set; }
	[Parameter] public Func<T, bool> HasContent { get; set; }
	[Parameter] public RenderFragment Loading { get; set; }
	[Parameter] public RenderFragment FailedToLoad { get; set; }
	[Parameter] public RenderFragment LoadedWithNoContent { get; set; }
	[Parameter] public RenderFragment LoadedWithContent { get; set; }

	private readonly ActivityMonitor _monitorTask = new();
	private CancellationTokenSource _cancellationTokenSource;

	[Inject] private IRenderMode RenderingMode { get; set; }
	
	public AccountActivityStatusViewState State { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<ActivityStatusView>(0);
		builder.AddAttribute(1, "Monitor", _monitorTask);
		builder.AddAttribute(2, "Loading", new RenderFragment(loadingBuilder =>
		{
			loadingBuilder.AddContent(3, Loading);
		}));
		builder.AddAttribute(4, "Loaded", new RenderFragment(loadedBuilder =>
		{
			// Loading is also rendered here, so the Loaded slot still shows the placeholder while
			// State is Loading; a State matching none of the four branches renders nothing.
			if (State == AccountActivityStatusViewState.Loading)
			{
				loadedBuilder.AddContent(5, Loading);
			}
			else if (State == AccountActivityStatusViewState.FailedToLoad)
			{
				loadedBuilder.AddContent(6, FailedToLoad);
			}
			else if (State == AccountActivityStatusViewState.LoadedWithoutContent)
			{
				loadedBuilder.AddContent(7, LoadedWithNoContent);
			}
			else if (State == AccountActivityStatusViewState.LoadedWithContent)
			{
				loadedBuilder.AddContent(8, LoadedWithContent);
			}
		}));
		builder.CloseComponent();
	}

	protected override async Task OnInitializedAsync()
	{
		// The view loads itself on initialization in the browser (render mode Client), where the
		// signed-in user's token is; a caller's Refresh loads it again.
		if (RenderingMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
		{
			await Refresh();
		}

		await base.OnInitializedAsync();
	}

	public async Task Refresh()
	{
		// The parent gets the default value before loading starts, so it does not keep showing the
		// earlier result during a refresh.
		Value = default(T);
		State = AccountActivityStatusViewState.Loading;
		
		await ValueChanged.InvokeAsync(Value);
		await _monitorTask.RunTask(WrapTask());
	}

	private async Task WrapTask()
	{
		// Cancelling the earlier source makes an older load that is still running fail its
		// cancellation checks, so it cannot overwrite the newer result.
		_cancellationTokenSource?.Cancel();
		_cancellationTokenSource = new CancellationTokenSource();
		var token = _cancellationTokenSource.Token;

		try
		{
			if (token.IsCancellationRequested)
			{
				return;
			}

			var result = await Load(token);

			// Checked again after the await: if Refresh or Dispose ran in the meantime, this
			// result is dropped and neither ValueChanged nor StateHasChanged runs.
			if (token.IsCancellationRequested)
			{
				return;
			}
			
			Value = result;
			State = HasContent(Value)
				? AccountActivityStatusViewState.LoadedWithContent
				: AccountActivityStatusViewState.LoadedWithoutContent;
		}
		catch (OperationCanceledException)
		{
			return;
		}
		catch (Exception)
		{
			// Any failure other than cancellation clears Value and selects FailedToLoad; the
			// parent is still notified below.
			Value = default(T);
			State = AccountActivityStatusViewState.FailedToLoad;
		}

		await ValueChanged.InvokeAsync(Value);
		
		_monitorTask.IsLoading = false;
		
		StateHasChanged();
	}

	public void Dispose()
	{
		_cancellationTokenSource?.Cancel();
	}
}
