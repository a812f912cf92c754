/*
 * One shuttle entry: its name, opening time text and extra information.
 */
namespace Evberel.Ecommerce.Client.Shared.TUICs.Models;

public class ShuttleSchedule
{
    public string Name { get; set; }
    public string OpenTime { get; set; }
    public string AdditionalInfo { get; set; }
}
