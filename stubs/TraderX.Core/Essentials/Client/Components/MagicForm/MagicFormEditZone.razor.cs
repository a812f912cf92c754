// Stand-in for the maker's framework (TraderX.Core): one input per field of the entity, chosen by
// the property's type; a change is written to the entity and reported to the EditContext.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace TraderX.Core.Essentials.Client.Components.MagicForm;

public partial class MagicFormEditZone<T> : IDisposable
{
    private readonly string _idPrefix = "magic-" + Guid.NewGuid().ToString("N")[..8];
    private EditContext _subscribed;

    private enum FieldKind { Text, MultiLine, Number, Date, DateTime, Check, Choice }

    [Parameter] public EditContext EditContext { get; set; }

    [Parameter] public T Entity { get; set; }

    [Parameter] public IEnumerable<PropertyInfo> Fields { get; set; }

    protected override void OnParametersSet()
    {
        if (ReferenceEquals(_subscribed, EditContext))
            return;
        if (_subscribed != null)
            _subscribed.OnValidationStateChanged -= OnValidationStateChanged;
        _subscribed = EditContext;
        if (_subscribed != null)
            _subscribed.OnValidationStateChanged += OnValidationStateChanged;
    }

    private void OnValidationStateChanged(object sender, ValidationStateChangedEventArgs e) => StateHasChanged();

    private static string LabelOf(PropertyInfo field) =>
        field.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? field.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? field.Name;

    private static bool ReadOnly(PropertyInfo field) => field.GetCustomAttribute<EditableAttribute>()?.AllowEdit == false;

    private static Type EnumTypeOf(PropertyInfo field) => Nullable.GetUnderlyingType(field.PropertyType) ?? field.PropertyType;

    private static FieldKind KindOf(PropertyInfo field)
    {
        var type = EnumTypeOf(field);
        if (type == typeof(bool))
            return FieldKind.Check;
        if (type.IsEnum)
            return FieldKind.Choice;
        if (type == typeof(DateOnly))
            return FieldKind.Date;
        if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
            return field.GetCustomAttribute<DataTypeAttribute>()?.DataType == DataType.Date ? FieldKind.Date : FieldKind.DateTime;
        if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(decimal) || type == typeof(double) || type == typeof(float))
            return FieldKind.Number;
        return field.GetCustomAttribute<DataTypeAttribute>()?.DataType == DataType.MultilineText ? FieldKind.MultiLine : FieldKind.Text;
    }

    private static string InputTypeOf(FieldKind kind) => kind switch
    {
        FieldKind.Number => "number",
        FieldKind.Date => "date",
        FieldKind.DateTime => "datetime-local",
        _ => "text"
    };

    private string CssOf(PropertyInfo field) => EditContext?.FieldCssClass(new FieldIdentifier(Entity, field.Name));

    /// <summary>
    /// The value as the browser's input expects it (invariant numbers, ISO dates).
    /// </summary>
    private string TextOf(PropertyInfo field) => field.GetValue(Entity) switch
    {
        null => "",
        DateOnly d => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
        DateTime d when KindOf(field) == FieldKind.Date => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
        DateTime d => d.ToString("yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture),
        DateTimeOffset d => d.ToString("yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        var v => v.ToString()
    };

    /// <summary>
    /// A text that does not convert leaves the property as it was; validation still runs.
    /// </summary>
    private void SetValue(PropertyInfo field, object value)
    {
        try
        {
            field.SetValue(Entity, Convert(field.PropertyType, value));
        }
        catch (Exception e) when (e is FormatException or NotSupportedException or ArgumentException or OverflowException)
        {
        }
        EditContext?.NotifyFieldChanged(new FieldIdentifier(Entity, field.Name));
    }

    private static object Convert(Type type, object value)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (value is bool || value == null)
            return value;
        var text = value.ToString();
        if (string.IsNullOrEmpty(text) && (!target.IsValueType || Nullable.GetUnderlyingType(type) != null))
            return target == typeof(string) ? text : null;
        if (target.IsEnum)
            return Enum.Parse(target, text);
        return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(text);
    }

    public void Dispose()
    {
        if (_subscribed != null)
            _subscribed.OnValidationStateChanged -= OnValidationStateChanged;
    }
}
