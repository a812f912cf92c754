// Stand-in for the shop server's real-time notification hub (SignalR, /hubs/notifications): joins and leaves order groups and relays guest-services messages to the rest of the group.
using Evberel.ApplicationModule.Shared.Security.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.MessagingService;
using Microsoft.AspNetCore.SignalR;

namespace Evberel.Ecommerce.Server;

public class NotificationHub : Hub
{
    public const string Path = "/hubs/notifications";

    public Task JoinGroup(string groupName) => Groups.AddToGroupAsync(Context.ConnectionId, groupName);

    public Task LeaveGroup(string groupName) => Groups.RemoveFromGroupAsync(Context.ConnectionId, groupName);

    // A message about an order goes to everyone else watching that order.
    public Task SendRequest(GuestServicesMessageRequest request) =>
        Clients.OthersInGroup(request.OrderReference ?? "").SendAsync("ReceiveMessage", request);

    public Task OperatorSessionHandoverRequest(OperatorSessionHandover handover) =>
        Clients.OthersInGroup(handover.OrderReference ?? "").SendAsync("ReceiveOperatorSessionHandover", handover);
}
