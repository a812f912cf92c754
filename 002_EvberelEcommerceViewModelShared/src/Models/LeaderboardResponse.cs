/*
 * Gives Response<LeaderboardGroupInfo> a concrete, non-generic type name.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class LeaderboardResponse : Response<LeaderboardGroupInfo>
{
}
