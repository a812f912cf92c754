namespace Evberel.Core.Constants;

/// <summary>
/// How a form field is offered. Hidden is the default (0), so a setting the server leaves out
/// shows nothing.
/// </summary>
public enum FieldVisibility
{
    Hidden,
    NotAvailable,
    Required,
    Mandatory,
}
