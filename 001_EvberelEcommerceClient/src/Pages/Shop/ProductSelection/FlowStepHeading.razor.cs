/*
 * Renders the heading for one numbered step. It shows a localized "Step N: Title" line, an
 * optional subtext line, and an info button when help text is given. The button's content is the
 * help text converted from Markdown to HTML. The step text and subtext share an inner div, while
 * the help button sits beside that div inside the outer heading div.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Markdig;
using Microsoft.Extensions.Localization;
using Evberel.Components.Client;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection
{
    public class FlowStepHeading : ComponentBase
    {
        [Inject] IStringLocalizer<FlowStepHeading> _localizer { get; set; }

        [Parameter, EditorRequired] public int StepNumber { get; set; }   

        [Parameter, EditorRequired] public string Title { get; set; }
        [Parameter] public string Subtext { get; set; }

        [Parameter] public string HelpText { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flow-step-heading");
            builder.AddAttribute(2, "b-hk713mfh85");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "step-text");
            builder.AddAttribute(5, "b-hk713mfh85");
            builder.OpenComponent<Text>(6);
            builder.AddAttribute(7, "Typography", Typography.H5);
            builder.AddAttribute(8, "DisableMargin", true);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(childBuilder =>
            {
                // With StepNumber 2 and Title "Choose size", this builds "Step 2: Choose size",
                // taking the word "Step" from the localizer.
                childBuilder.AddContent(10, (string)_localizer["Step"]);
                childBuilder.AddContent(11, " ");
                childBuilder.AddContent(12, StepNumber);
                childBuilder.AddContent(13, ": ");
                childBuilder.AddContent(14, Title);
            }));
            builder.CloseComponent();

            // Subtext made only of whitespace is skipped, whereas HelpText below is shown for any
            // non-empty value, even whitespace.
            if (!string.IsNullOrWhiteSpace(Subtext))
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "b-hk713mfh85");
                builder.OpenComponent<Text>(17);
                builder.AddAttribute(18, "Typography", Typography.Body1);
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.AddContent(20, Subtext);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            // Closes the step-text div so that the help button renders after it rather than inside
            // it.
            builder.CloseElement();

            if (!string.IsNullOrEmpty(HelpText))
            {
                builder.OpenComponent<InfoButton>(21);
                builder.AddAttribute(22, "ButtonText", (string)_localizer["Need help?"]);
                builder.AddAttribute(23, "Content", Markdown.ToHtml(HelpText));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }
}
