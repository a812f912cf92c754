/*
 * Holds one shared default debounce timer value, 250.
 */
namespace Evberel.Components.Client;

public static class DebouncerExtensions
{
    public const int DefaultDebouncerTimer = 250;
}
