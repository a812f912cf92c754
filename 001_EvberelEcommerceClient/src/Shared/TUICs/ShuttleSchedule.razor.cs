/*
 * Renders a shuttle timetable from JSON supplied through the Model parameter: a location line and
 * localized heading above a two-column table of shuttle names with extra details and their opening
 * times. OnParametersSet deserializes Model into a cached schema object that BuildRenderTree
 * reads, and nothing is rendered until that object exists. GetProperties describes the same shape
 * to the content system: a Schedules collection of Name, AdditionalInfo and OpenTime entries, plus
 * a Location value.
 */
using Evberel.Ecommerce.Client.Shared.TUICs.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;
using Evberel.Components.Client;
using System.Text.Json;

namespace Evberel.Ecommerce.Client.Shared.TUICs;

public class ShuttleSchedule : ComponentBase, ILayoutComponent
{
    [Inject] IStringLocalizer<ShuttleSchedule> _localizer { get; set; }
    /// <summary>
    /// Null until a non-empty Model has been deserialized; a later empty Model keeps the last
    /// schedule.
    /// </summary>
    private ShuttleScheduleSchema _shuttleSchedule { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning before any frame is added renders nothing at all, not even a placeholder,
        // while Model is empty.
        if (_shuttleSchedule is null)
        {
            return;
        }

        // The outer div centres the content, and the inner column is full width on small screens
        // and half width from md upward.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-center my-5 w-100");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-12 col-md-6");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex flex-column align-items-center");
        builder.OpenComponent<Text>(9);
        builder.AddAttribute(10, "Typography", Typography.Body2);
        builder.AddAttribute(11, "Class", "mb-3");
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddContent(13, _shuttleSchedule.Location)));
        builder.CloseComponent();
        builder.OpenComponent<Text>(15);
        builder.AddAttribute(16, "Typography", Typography.H6);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(18, _localizer["Shuttle Schedule"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        // Header labels come from the localizer, while the location and every row value are shown
        // exactly as entered in Model.
        builder.OpenElement(20, "table");
        builder.AddAttribute(21, "class", "table table-shuttle");
        builder.OpenElement(23, "thead");
        builder.OpenElement(25, "tr");
        builder.OpenElement(27, "th");
        builder.OpenComponent<Text>(29);
        builder.AddAttribute(30, "Typography", Typography.Body1);
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(content => content.AddContent(32, _localizer["Shuttle Bus"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(34, "th");
        builder.AddAttribute(35, "class", "text-end");
        builder.OpenComponent<Text>(37);
        builder.AddAttribute(38, "Typography", Typography.Body1);
        builder.AddAttribute(39, "ChildContent", (RenderFragment)(content => content.AddContent(40, _localizer["Opens"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(42, "tbody");
        // One table row per schedule entry, in list order. Each iteration reuses the same sequence
        // numbers because they identify positions in this code, not individual rows.
        foreach (var shuttle in _shuttleSchedule.Schedules)
        {
            builder.OpenElement(44, "tr");
            builder.AddAttribute(45, "class", "border-bottom border-1");

            builder.OpenElement(47, "td");
            // w-75 gives the name column most of the row width, leaving the right-aligned
            // opening-time column narrow.
            builder.AddAttribute(48, "class", "w-75 pt-3");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "d-flex flex-column");
            builder.OpenComponent<Text>(53);
            builder.AddAttribute(54, "Typography", Typography.Subtitle1);
            builder.AddAttribute(55, "Class", "mb-2");
            builder.AddAttribute(56, "ChildContent", (RenderFragment)(content => content.AddContent(57, shuttle.Name)));
            builder.CloseComponent();
            builder.OpenComponent<Text>(59);
            builder.AddAttribute(60, "Typography", Typography.Body1);
            builder.AddAttribute(61, "Class", "mb-3");
            builder.AddAttribute(62, "ChildContent", (RenderFragment)(content => content.AddContent(63, shuttle.AdditionalInfo)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(65, "td");
            builder.AddAttribute(66, "class", "text-end pt-3");
            builder.OpenComponent<Text>(68);
            builder.AddAttribute(69, "Typography", Typography.Subtitle1);
            // OpenTime is shown as supplied, with no time formatting applied here.
            builder.AddAttribute(70, "ChildContent", (RenderFragment)(content => content.AddContent(71, shuttle.OpenTime)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
        // Closes tbody and then table; the two closes after the blank line end the column div and
        // the centring div.
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        // System.Text.Json matches property names case-sensitively by default, so keys such as
        // Location and Schedules must use the same casing as the schema type.
        if (!string.IsNullOrEmpty(Model))
        {
            _shuttleSchedule = JsonSerializer.Deserialize<ShuttleScheduleSchema>(Model);
        }
    }

    public async Task<List<ComponentProperty>> GetProperties()
    {
        // The top level has two entries: Schedules, whose items each carry the three values a
        // table row reads, and Location, a single value shown above the heading.
        var response = new List<ComponentProperty>
            {
                new ComponentProperty
                {
                    Name = "Schedules",
                    Type = PropertyType.Collection,
                    ValueType = PropertyValueType.String,
                    Properties = new List<ComponentProperty>
                    {
                        new ComponentProperty
                        {
                            Name = "Name",
                            Type = PropertyType.Value,
                            ValueType = PropertyValueType.Full,
                        },
                        new ComponentProperty
                        {
                            Name = "AdditionalInfo",
                            Type = PropertyType.Value,
                            ValueType = PropertyValueType.Full,
                        },
                        new ComponentProperty
                        {
                            Name = "OpenTime",
                            Type = PropertyType.Value,
                            ValueType = PropertyValueType.Full,
                        }
                    }
                },
                new ComponentProperty
                {
                    Name = "Location",
                    Type = PropertyType.Value,
                    ValueType = PropertyValueType.Full,
                }
            };

        return response;
    }

    public string Name => "Shuttle Schedule";

    /// <summary>
    /// The schema is empty, so the data shape is described only by GetProperties.
    /// </summary>
    public string Schema => "";

    [Parameter] public string Model { get; set; }

    [Parameter] public bool Preview { get; set; }
}
