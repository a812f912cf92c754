using System.ComponentModel;

namespace Evberel.Components.Client;

/// <summary>
/// ToCssString yields "standard" for Standard and, through the Description, "small" for Small.
/// </summary>
public enum ButtonSize
{
    Standard,

    [Description("small")]
    Small,

    // Other names callers use for the standard size. Declared after Standard so that
    // Standard stays the name ToString gives for this value.
    Default = Standard,
    Normal = Standard,
    Medium = Standard
}
public enum ButtonType
{
    Button,
    Submit,
    Reset,

    // Other names callers use for a plain button. Declared after Button so that the HTML type
    // written from ToString stays "Button".
    Primary = Button,
    Normal = Button
}
public enum IconPosition
{
    Start,
    End
}
/// <summary>
/// Above: a value over the maximum was asked for; Below: a value under the minimum. The other names
/// are the same two events as different callers name them.
/// </summary>
public enum QuantityExceededEvent
{
    Above,
    Below,

    ExceedMax = Above,
    MaxExceeded = Above,
    Maximum = Above,

    LessThanMin = Below,
    Min = Below,
    MinimumPurchaseLimit = Below,
    QuantityBelowMinimum = Below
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
    Footer,
    Body1,
    Body2,
    Body3,
    BodyLarge,
    BodySmall,
    Button,
    ButtonExtraSmall,
    ButtonLarge,
    Caption,
    H1,
    H2,
    H3,
    H4,
    H5,
    H6,
    HeaderTwo,
    Label,
    Large,
    Overline,
    P1,
    P3,
    Paragraph,
    Small,
    StrongText,
    SubHeading,
    Subtitle,
    Subtitle1,
    Subtitle2,
    SubtitleOne,
    SubtitleTwo,
    SubtitleThree,
    TableCell,
    Title,
    tiny,

    // Lower-case spellings some callers use; each gives the same CSS name as its twin.
    body1 = Body1,
    body2 = Body2,
    caption = Caption,
    h5 = H5,
    h6 = H6,
    subtitle2 = Subtitle2
}
public enum Variant
{
    Primary,
    Secondary,
    Tertiary,
    Filled,
    Outlined,
    Outline,
    Text,
    Link,
    Clear,

    // Lower-case spelling one caller uses; same CSS name as Filled.
    filled = Filled
}

/// <summary>
/// Banner styles. ToCssString gives the banner--* class: the alarm variants share "error" and
/// Alert shares "warning" through their Descriptions.
/// </summary>
public enum BannerVariant
{
    Default,
    Primary,
    Secondary,
    Info,
    Success,
    Warning,

    [Description("warning")]
    Alert,

    Error,

    [Description("error")]
    Danger,

    [Description("error")]
    Destructive,

    [Description("error")]
    Negative,

    [Description("error")]
    Failed
}
