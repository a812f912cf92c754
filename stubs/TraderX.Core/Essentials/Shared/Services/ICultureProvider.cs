// Stand-in for the maker's framework (TraderX.Core): formats money for the shop's culture.
namespace TraderX.Core.Essentials.Shared.Services;

public interface ICultureProvider
{
    string FormatCurrency(decimal amount);
}
