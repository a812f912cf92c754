// Stand-in for the maker's framework (TraderX.Core): base of a form built from an entity's public
// properties. [Display] gives a field's label, order and section (GroupName); [ScaffoldColumn(false)]
// leaves a property out; data annotations validate.
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TraderX.Core.Shared.Client.StateManagement;

namespace TraderX.Core.Essentials.Client.Components.MagicForm;

public abstract class MagicFormBase<T> : ComponentBase
{
    private static readonly PropertyInfo[] Fields = typeof(T)
        .GetProperties(BindingFlags.Public | BindingFlags.Instance)
        .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
        .Where(p => p.GetCustomAttribute<ScaffoldColumnAttribute>()?.Scaffold != false)
        .Select((p, index) => (p, index))
        .OrderBy(f => f.p.GetCustomAttribute<DisplayAttribute>()?.GetOrder() ?? int.MaxValue)
        .ThenBy(f => f.index)
        .Select(f => f.p)
        .ToArray();

    [Inject] private IServiceProvider Services { get; set; }

    /// <summary>
    /// The entity to edit, when no Load is given.
    /// </summary>
    [Parameter] public T Entity { get; set; }

    /// <summary>
    /// Loads the entity to edit; the form shows its loading state meanwhile.
    /// </summary>
    [Parameter] public Func<Task<T>> Load { get; set; }

    /// <summary>
    /// Receives the entity when Save finds it valid.
    /// </summary>
    [Parameter] public EventCallback<T> OnValidSubmit { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }

    protected readonly ActivityMonitor activityMonitor = new();

    protected T data;

    protected EditContext EditContext { get; private set; }

    /// <summary>
    /// The sections, in the order their first field comes.
    /// </summary>
    protected IReadOnlyList<MagicFormSection> SectionElements { get; } = Fields
        .Select(SectionOf)
        .Where(s => !string.IsNullOrEmpty(s))
        .Distinct()
        .Select(s => new MagicFormSection(s))
        .ToList();

    protected IEnumerable<PropertyInfo> GetFieldsNotInAnySection() => Fields.Where(f => string.IsNullOrEmpty(SectionOf(f)));

    protected IEnumerable<PropertyInfo> GetFieldsForSection(MagicFormSection section) => Fields.Where(f => SectionOf(f) == section.Title);

    protected override async Task OnParametersSetAsync()
    {
        // A new Entity, or the first time round, goes through the monitor like a Load does.
        var pending = Load != null ? !activityMonitor.IsInitialized : !activityMonitor.IsInitialized || !EqualityComparer<T>.Default.Equals(data, Entity);
        if (pending && !activityMonitor.IsLoading)
            SetData(await activityMonitor.RunTask(Load != null ? Load() : Task.FromResult(Entity)));
    }

    /// <summary>
    /// Validates the fields and hands a valid entity to OnValidSubmit, with the form loading
    /// meanwhile.
    /// </summary>
    protected async Task OnSave()
    {
        if (EditContext == null || !EditContext.Validate())
            return;
        await activityMonitor.RunTask(OnValidSubmit.InvokeAsync(data));
    }

    private void SetData(T value)
    {
        data = value;
        EditContext = null;
        if (value == null)
            return;
        EditContext = new EditContext(value);
        EditContext.EnableDataAnnotationsValidation(Services);
    }

    private static string SectionOf(PropertyInfo field) => field.GetCustomAttribute<DisplayAttribute>()?.GetGroupName();
}
