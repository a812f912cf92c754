/*
 * Lists the shuttle schedules for a single location.
 */
using System.Collections.Generic;

namespace Evberel.Ecommerce.Client.Shared.TUICs.Models;

public class ShuttleScheduleSchema
{
    public string Location { get; set; }
    public List<ShuttleSchedule> Schedules { get; set; }
}
