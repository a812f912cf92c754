/*
 * Unit checks for the client helper extensions: capitalisation after any non-letter with the rest
 * lowered, removal of every hash, and the start of a week at Monday midnight. The null and
 * already-Monday cases are covered too.
 */
using Evberel.Components.Client.Helpers;
using Xunit;

namespace Evberel.Tests;

public class HelperTests
{
    [Fact]
    public void ToTileCase_capitalises_after_spaces_and_punctuation()
    {
        Assert.Equal("O'Neil-Smith And Co", "o'NEIL-smith and co".ToTileCase());
        Assert.Equal(string.Empty, ((string)null).ToTileCase());
    }

    [Fact]
    public void RemoveHashSymbol_strips_every_hash()
    {
        Assert.Equal("ff00aa", "#ff00aa".RemoveHashSymbol());
        Assert.Null(((string)null).RemoveHashSymbol());
    }

    [Fact]
    public void StartOfWeek_goes_back_to_monday_midnight()
    {
        // A Sunday evening goes back six days to Monday, and the time of day drops to midnight.
        Assert.Equal(new DateTime(2026, 12, 7), new DateTime(2026, 12, 13, 18, 30, 0).StartOfWeek());
        // A Monday keeps its own date and only loses its time.
        Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 14, 9, 0, 0).StartOfWeek());
    }
}
