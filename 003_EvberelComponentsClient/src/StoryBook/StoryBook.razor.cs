/*
 * Registers a routable component at /storybook that renders under EmptyLayout and holds private
 * page state.
 */
using Evberel.Components.Client.SignaturePad;
using Evberel.Components.Client.Extensions;
using Evberel.Components.Client.JQuery;
using Evberel.Components.Client.Session;
using Evberel.Components.Client.Theme;
using Evberel.Components.Shared.Data;
using Evberel.Components.Shared.Extensions;
using Microsoft.AspNetCore.Components;
using Evberel.Components.Client.DataGrid;

namespace Evberel.Components.Client.StoryBook;

[Route("/storybook")]
[Layout(typeof(EmptyLayout))]
public partial class StoryBook : ComponentBase
{
    /// <summary>
    /// Stored as a byte, so it ranges from 0 to 255 and starts at 0.
    /// </summary>
    private byte _currentTheme;
    /// <summary>
    /// Starts as null until assigned.
    /// </summary>
    private string _promoCode;
    private string _selectedRadioItem;
    /// <summary>
    /// Starts at 0 until a selection is assigned.
    /// </summary>
    private int _selectedId;
}
