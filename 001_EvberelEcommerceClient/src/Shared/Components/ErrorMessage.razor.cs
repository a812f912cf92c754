/*
 * Renders a centred error panel with an image from the images folder, the error text as an H6
 * heading, and a primary button that links to Link. Every element written directly here gets the
 * scope attribute so scoped styles match it.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared.Components;

public class ErrorMessage : ComponentBase
{
	/// <summary>
	/// Added as a valueless attribute to each element written here so the scoped stylesheet's
	/// selectors match. Child components such as Text and Button do not receive it.
	/// </summary>
	private const string CssScope = "b-4uo85clirp";

	[Parameter]
	public string ErrorDialog { get; set; } = "Error Message";

	[Parameter]
	public string ErrorImage { get; set; } = "empty/undraw_void_3ggu.svg";

	[Parameter]
	public string Link { get; set; } = "https://stackoverflow.com/";

	[Parameter]
	public string ButtonText { get; set; } = "Error";

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex flex-column align-items-center h-100");
		builder.AddAttribute(2, CssScope);

		builder.OpenElement(3, "img");
		builder.AddAttribute(4, "class", "p-4 w-50 align-self-center justify-content-center error-message-image");
		// ErrorImage is a path relative to the images folder, so a value of "x.svg" becomes
		// "images/x.svg".
		builder.AddAttribute(5, "src", "images/" + ErrorImage);
		// ErrorDialog serves as both the image's alt text and the visible heading.
		builder.AddAttribute(6, "alt", ErrorDialog);
		builder.AddAttribute(7, CssScope);
		builder.CloseElement();

		builder.AddMarkupContent(8, "\r\n    ");

		builder.OpenComponent<Text>(9);
		builder.AddAttribute(10, "Typography", Typography.H6);
		builder.AddAttribute(11, "Class", "pb-3");
		// The heading text is passed as a RenderFragment. Its sequence number belongs to the inner
		// builder, not this one.
		builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddContent(13, ErrorDialog)));
		builder.CloseComponent();

		builder.AddMarkupContent(14, "\r\n    ");

		builder.OpenElement(15, "div");
		builder.AddAttribute(16, "class", "mb-4");
		builder.AddAttribute(17, CssScope);
		builder.OpenComponent<Button>(18);
		builder.AddAttribute(19, "Href", Link);
		builder.AddAttribute(20, "Variant", Variant.Primary);
		builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(22, ButtonText)));
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();
	}
}
