using System.ComponentModel;

namespace Evberel.Components.Client;

/// <summary>
/// ToCssString yields "standard" for Standard and, through the Description, "small" for Small.
/// </summary>
public enum ButtonSize
{
    Standard,

    [Description("small")]
    Small
}
public enum ButtonType
{
    Button,
    Submit,
    Reset
}
public enum IconPosition
{
    Start,
    End
}
public enum QuantityExceededEvent
{
    Above,
    Below
}
/// <summary>
/// ToCssString gives CSS names such as "header1" or "subheading2"; renaming a member changes its
/// class name.
/// </summary>
public enum Typography
{
    Display1,
    Display2,
    Header1,
    Header2,
    Header6,
    Subheading1,
    Subheading2,
    Subheading3,
    Body,
    Label1,
    Label2,
    Label3,
    Footer
}
public enum Variant
{
    Primary,
    Secondary,
    Tertiary,
}
