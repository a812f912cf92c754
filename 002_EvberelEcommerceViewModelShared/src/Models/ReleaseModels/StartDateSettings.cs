/*
 * Holds two configurable texts for choosing a start date: a prompt and help.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

public class StartDateSettings
{
    public string StartDateSelectText { get; set; }
    public string StartDateHelpText { get; set; }
}
