using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.ApplicationModule.Shared.Security.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.MessagingService;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;

namespace Evberel.Components.Client.Services
{
    /// <summary>
    /// The SignalR link between a guest's browser and the guest services operators working on the
    /// same order. Both sides join the order reference's group on the host's
    /// /hubs/notifications hub; what one side sends reaches the others in the group.
    /// Hub methods called: JoinGroup(string), LeaveGroup(string),
    /// SendRequest(GuestServicesMessageRequest), OperatorSessionHandoverRequest(OperatorSessionHandover).
    /// Client methods handled: ReceiveMessage(GuestServicesMessageRequest),
    /// ReceiveOperatorSessionHandover(OperatorSessionHandover).
    /// The notifications are an aid, not part of shopping: when the hub cannot be reached the
    /// failure is logged and the shop carries on without them.
    /// </summary>
    public class RealTimeNotificationService : IAsyncDisposable
    {
        public const string HubPath = "hubs/notifications";

        private readonly NavigationManager _navigationManager;
        private readonly ILogger<RealTimeNotificationService> _logger;
        // Groups joined on this connection; a reconnect gets a new connection id, so they are
        // joined again.
        private readonly HashSet<string> _groups = new();
        private HubConnection _connection;
        private Task _starting;

        public RealTimeNotificationService(NavigationManager navigationManager, ILogger<RealTimeNotificationService> logger)
        {
            _navigationManager = navigationManager;
            _logger = logger;
        }

        /// <summary>
        /// An operator joined the order (shown to the guest); the argument is the operator's name.
        /// </summary>
        public event Func<string, Task> OnGSConnectMessageReceived;

        /// <summary>
        /// The operator released the basket or left (the guest is sent to the argument address).
        /// </summary>
        public event Action<string> OnGSDisconnectMessageReceived;

        /// <summary>
        /// The guest closed the assistance dialog (told to the operators).
        /// </summary>
        public event Func<Task> OnClientDisconnectMessageReceived;

        /// <summary>
        /// An operator took over the order from another one.
        /// </summary>
        public event Func<OperatorSessionHandover, Task> OnGSOperatorForceDisconnectMessageReceived;

        public bool IsConnected => _connection?.State == HubConnectionState.Connected;

        public async Task Connect()
        {
            if (IsConnected)
                return;

            if (_connection == null)
            {
                _connection = new HubConnectionBuilder()
                    .WithUrl(_navigationManager.ToAbsoluteUri(HubPath))
                    .WithAutomaticReconnect()
                    .Build();
                _connection.On<GuestServicesMessageRequest>("ReceiveMessage", HandleMessage);
                _connection.On<OperatorSessionHandover>("ReceiveOperatorSessionHandover", HandleOperatorSessionHandover);
                _connection.Reconnected += async _ =>
                {
                    foreach (var group in _groups.ToList())
                        await _connection.InvokeAsync("JoinGroup", group);
                };
            }

            // Callers that connect at the same time share one start; a failed start is tried again
            // by the next call.
            if (_starting == null || _starting.IsCompleted)
                _starting = Start(_connection);
            await _starting;
        }

        public async Task JoinGroup(string groupName)
        {
            _groups.Add(groupName);
            await Invoke("JoinGroup", groupName);
        }

        public async Task LeaveGroup(string groupName)
        {
            _groups.Remove(groupName);
            await Invoke("LeaveGroup", groupName);
        }

        public Task SendRequest(GuestServicesMessageRequest request) => Invoke("SendRequest", request);

        public Task OperatorSessionHandoverRequest(OperatorSessionHandover sessionHandover) => Invoke("OperatorSessionHandoverRequest", sessionHandover);

        public async ValueTask DisposeAsync()
        {
            var connection = _connection;
            _connection = null;
            _starting = null;
            _groups.Clear();
            if (connection != null)
                await connection.DisposeAsync();
        }

        private async Task Start(HubConnection connection)
        {
            try
            {
                if (connection.State == HubConnectionState.Disconnected)
                    await connection.StartAsync();
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Real-time notifications are not available.");
            }
        }

        private async Task Invoke(string method, object argument)
        {
            await Connect();
            if (!IsConnected)
            {
                _logger.LogWarning("Real-time notification {Method} not sent: no connection.", method);
                return;
            }

            await _connection.InvokeAsync(method, argument);
        }

        /// <summary>
        /// One message type serves the whole session: connected with an operator name when an
        /// operator joins, ClientManualDisconnect when the guest leaves, otherwise the operator
        /// has released the basket or left, with the address the guest should go to.
        /// </summary>
        private async Task HandleMessage(GuestServicesMessageRequest message)
        {
            if (message.IsConnected)
            {
                foreach (var handler in Handlers(OnGSConnectMessageReceived))
                    await handler(message.Operator);
            }
            else if (message.ClientManualDisconnect)
            {
                foreach (var handler in Handlers(OnClientDisconnectMessageReceived))
                    await handler();
            }
            else
            {
                OnGSDisconnectMessageReceived?.Invoke(message.RedirectTo);
            }
        }

        private async Task HandleOperatorSessionHandover(OperatorSessionHandover sessionHandover)
        {
            foreach (var handler in Handlers(OnGSOperatorForceDisconnectMessageReceived))
                await handler(sessionHandover);
        }

        private static IEnumerable<T> Handlers<T>(T multicast) where T : Delegate
            => multicast?.GetInvocationList().Cast<T>() ?? Enumerable.Empty<T>();
    }
}
