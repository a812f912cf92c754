/*
 * Renders a MagicFormBase form, placing its fields either loose or grouped into titled sections.
 * The component cascades itself to ChildContent, and again around each section's edit zone, so
 * descendants in both places receive this form instance. Field rendering goes through
 * ActivityStatusView, which gets the inherited activityMonitor, the RenderLoaded fragment for
 * Loaded, and spinner markup for Loading. RenderLoaded draws nothing until the inherited data is
 * non-null. It then renders the buttons, the fields outside any section, and one block per
 * section.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Essentials.Client.Components.MagicForm;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals
{
    public class EvberelMudlessForm<TItem> : MagicFormBase<TItem>
    {
        /// <summary>
        /// These CSS classes go on every section's wrapper div and on its title h4 respectively.
        /// </summary>
        [Parameter] public string SectionClass { get; set; }
        [Parameter] public string SectionHeaderClass { get; set; }
        /// <summary>
        /// When set, this replaces the default Back and Save row and is rendered after the
        /// unsectioned fields rather than before them.
        /// </summary>
        [Parameter] public RenderFragment ActionButtons { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // ChildContent is rendered inside the cascading value and outside the activity view,
            // so it renders even while the form is still loading.
            builder.OpenComponent<CascadingValue<EvberelMudlessForm<TItem>>>(1);
            builder.AddAttribute(2, "Value", this);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, ChildContent)));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n\r\n");

            builder.OpenComponent<ActivityStatusView>(6);
            builder.AddAttribute(7, "Monitor", activityMonitor);
            builder.AddAttribute(8, "Loaded", (RenderFragment)RenderLoaded);
            // Sequence numbers 37 and 38 continue past those used in RenderLoaded; each fragment
            // writes to its own builder, so the numbers only need to stay stable for their own
            // source position.
            builder.AddAttribute(37, "Loading", (RenderFragment)(content =>
                content.AddMarkupContent(38, "<div class=\"card\"><div class=\"spinner\"></div></div>")));
            builder.CloseComponent();
        }

        private void RenderLoaded(RenderTreeBuilder builder)
        {
            if (data != null)
            {
                // The default row has Back, which steps the browser history back once through a
                // javascript: link, and Save, which invokes the inherited OnSave.
                if (ActionButtons == null)
                {
                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "style", "text-align: left");
                    builder.AddMarkupContent(11, "<button type=\"button\" class=\"btn\"><a href='javascript:history.go(-1)'>Back</a></button>\r\n                    ");
                    builder.OpenElement(12, "button");
                    builder.AddAttribute(13, "type", "button");
                    builder.AddAttribute(14, "class", "btn btn-primary");
                    builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSave));
                    builder.AddAttribute(16, "Color", "Color.Primary");
                    builder.AddContent(17, "Save");
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Fields that belong to no section come first, in an edit zone bound to the same
                // EditContext and entity that the sections use.
                builder.OpenComponent<MagicFormEditZone<TItem>>(18);
                builder.AddAttribute(19, "EditContext", EditContext);
                builder.AddAttribute(20, "Entity", data);
                builder.AddAttribute(21, "Fields", GetFieldsNotInAnySection());
                builder.CloseComponent();

                if (ActionButtons != null)
                {
                    builder.AddContent(22, ActionButtons);
                }

                if (SectionElements.Any())
                {
                    // Each section gets its own header and edit zone, and all of them share one
                    // EditContext, so edits and validation apply to a single model across
                    // sections.
                    foreach (var sectionElement in SectionElements)
                    {
                        builder.OpenElement(23, "div");
                        builder.AddAttribute(24, "class", SectionClass);
                        builder.OpenElement(25, "h4");
                        builder.AddAttribute(26, "class", SectionHeaderClass);
                        builder.AddAttribute(27, "style", "margin-top: 1.5rem; margin-bottom:0.5rem");
                        builder.AddContent(28, sectionElement.Title);
                        builder.CloseElement();
                        builder.AddMarkupContent(29, "\r\n                        ");
                        // The form is cascaded again here because this edit zone sits in a
                        // fragment of its own rather than inside ChildContent.
                        builder.OpenComponent<CascadingValue<EvberelMudlessForm<TItem>>>(30);
                        builder.AddAttribute(31, "Value", this);
                        builder.AddAttribute(32, "ChildContent", (RenderFragment)(content =>
                        {
                            content.OpenComponent<MagicFormEditZone<TItem>>(33);
                            content.AddAttribute(34, "EditContext", EditContext);
                            content.AddAttribute(35, "Entity", data);
                            content.AddAttribute(36, "Fields", GetFieldsForSection(sectionElement));
                            content.CloseComponent();
                        }));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                }
            }
        }
    }
}
