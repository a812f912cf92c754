/*
 * Renders the component showcase page in one RenderTreeBuilder pass. The pass lays out a column of
 * titled cards, and each card shows one Evberel client component in its main variants and states.
 * Most content is fixed, but several cards read and write fields of the StoryBook partial class:
 * the form models bound through EditForm, the selection fields used by the dropdown, radio card
 * and item selectors, _promoCode and _currentTheme. Every EventCallback is created with this
 * component as receiver, so a click or value change re-renders the page, and the updated fields
 * flow back into the same builder pass. After the page body is closed, a style block chosen by
 * _currentTheme overrides the theme's CSS custom properties.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Text = Evberel.Components.Client.Text;
using static Evberel.Components.Client.Typography;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;

namespace Evberel.Components.Client.StoryBook
{
    public partial class StoryBook : ComponentBase
    {
        /// <summary>
        /// Builds the whole page each time the component renders. Every OpenElement or
        /// OpenComponent must be matched by a CloseElement or CloseComponent on the same builder,
        /// in nesting order; otherwise the render tree is malformed and rendering fails. The
        /// integer on each call is a sequence number. It must stay fixed for its call site and rise
        /// in source order, because the diff pairs old and new frames by it. Gaps between the
        /// numbers are allowed, so a number can be added or removed without renumbering the rest.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            // Upper limits for the quantity editors and the first quantity stepper further down.
            // They are plain ints, so each use casts them to decimal before passing them on.
            // editorMax, 5, caps the Min & Max editor. allMax, 2, caps the editor that combines
            // every option. stepperMax, 10, caps the first QuantityStepper. Changing one of these
            // changes only the sample that reads it.
            int editorMax = 5;
            int allMax = 2;
            int stepperMax = 10;

            // Raw markup that loads the Bitter web font in weights 400, 500 and 700 from a public
            // font service. The second theme block at the end sets --evberel-font-family to
            // Bitter, so that theme needs this link to take effect. The link is emitted on every
            // render, whatever theme is active, and it is inserted without escaping because it is
            // markup content.
            builder.AddMarkupContent(0,
                "<link href=\"https://fonts.googleapis.com/css2?family=Bitter:wght@400;500;700&display=swap\" rel=\"stylesheet\">\r\n\r\n");
            // Hides every element named trader-edit-tools on the page for as long as this block
            // stays in the DOM. The markup string is inserted as is. The blank lines inside it are
            // only whitespace and are rendered as such.
            builder.AddMarkupContent(1, @"<style>
    trader-edit-tools {
        display: none;
    }
</style>


");
            // Outer story-book wrapper. It stays open until the last CloseElement before the theme
            // switch, so the theme style block is emitted after this element and not inside it.
            // The class attribute must be added right after OpenElement, before any child frame,
            // because attributes may only follow their element's open frame.
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "story-book");
            // Header row holding the page title and the theme switch button. It is closed before
            // the card container opens, so the header is not one of the cards.
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "story-book__title");
            // Text receives its style through the Typography parameter and its words through
            // ChildContent. The ChildContent lambda runs only when Text renders that fragment. It
            // writes into the builder it is handed, builder2, never the outer builder; writing to
            // the outer one from inside would corrupt the tree.
            builder.OpenComponent<Evberel.Components.Client.Text>(8);
            builder.AddAttribute(9, "Typography", Evberel.Components.Client.Typography.Display1);
            builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(11, "Story Book"); }
        ));
            builder.CloseComponent();
            // Whitespace-only markup between the title and the button. The spaces are kept because
            // whitespace between inline elements affects the spacing on the page.
            builder.AddMarkupContent(12, "\r\n        ");
            builder.OpenComponent<Evberel.Components.Client.Button>(13);
            // Clicking the button runs SwitchColors. The callback's receiver is this component, so
            // the page re-renders once the handler finishes. Any change the handler makes to
            // _currentTheme is therefore picked up by the switch at the end of this method on that
            // same render.
            builder.AddAttribute(14, "OnClick",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this, SwitchColors));
            // The button label is added as raw markup together with its surrounding line breaks
            // and indentation. Only the words show, but the whitespace is part of the content
            // node.
            builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(16, "\r\n            Switch Theme\r\n        "); }
        ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n\r\n\r\n    ");
            // Container for every card on the page. Each sb-card section below is a direct child
            // of this div. It is closed by the second-to-last CloseElement at the end of the
            // method, just before story-book closes.
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "flex-d flex-w-gap");
            // Typography card. Every card below follows the same shape: an sb-card div, then an
            // sb-card__title div with a Display2 Text heading, then the samples. The title div is
            // closed before the samples so they become its siblings inside the card.
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "sb-card");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(27);
            builder.AddAttribute(28, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(30, "Typography"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();

            // One row per Typography value, in the order Enum.GetValues returns, which is sorted
            // by the members' underlying values. Adding a member to the enum adds a row here with
            // no other change. All rows reuse sequence numbers 31 to 36, so on a re-render the
            // diff matches rows by their position in that order.
            foreach (var typography in Enum.GetValues<Typography>())
            {
                builder.OpenElement(31, "div");
                builder.OpenComponent<Evberel.Components.Client.Text>(33);
                builder.AddAttribute(34, "Typography", typography);
                // The sample text is the enum value itself. AddContent converts it with ToString,
                // which yields the member name, so each row prints its own name in its own style.
                // The foreach variable is fresh for every iteration, so each fragment captures its
                // own value and not the last one.
                builder.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(36, typography); }
                ));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Closes the Typography card after the last sample row.
            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n\r\n        ");
            // Colors card. After the title, the loop below writes a label and a swatch row for
            // each palette entry, all as direct children of this card.
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "sb-card");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(44);
            builder.AddAttribute(45, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(47, "Colors"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();


            // For each entry in _palatte, writes a label row followed by a row of swatches, one
            // swatch for each entry in _palatteColors. With n palette entries and m shade entries
            // this yields n labels and n times m swatches; for example, 2 and 5 give 10 swatches.
            // Neither collection is modified here. If either collection is empty, the matching
            // rows are simply empty.
            foreach (var color in _palatte)
            {
                builder.OpenElement(48, "div");
                builder.OpenComponent<Evberel.Components.Client.Text>(50);
                builder.AddAttribute(51, "Typography", Evberel.Components.Client.Typography.Label2);
                // The palette entry is written as escaped text, so the label shows exactly what
                // its ToString yields, with no markup interpretation.
                builder.AddAttribute(52, "ChildContent",
                    (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(53, color); }
                    ));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(54, "\r\n                ");
                // Row that holds the swatches for the current palette entry. It is closed after
                // the inner loop, so every swatch of one entry shares a single row.
                builder.OpenElement(55, "div");
                builder.AddAttribute(56, "class", "flex-w-gap flex-d flex-row");
                // Inner loop over the shade entries. The swatch div and its style use the same
                // sequence numbers on every pass, so swatches are matched by position when the
                // page re-renders.
                foreach (var item in _palatteColors)
                {
                    // Each swatch is an empty 50 by 50 pixel div whose only content is its style.
                    // If the named variable is not defined anywhere, the var() reference leaves
                    // the background at its initial value and the swatch appears blank.
                    builder.OpenElement(58, "div");
                    // The variable name is built as --evberel-{color}-{item}. For example, color
                    // "primary" and item "400" give --evberel-primary-400, which is one of the
                    // variables the theme blocks below override.
                    builder.AddAttribute(59, "style", $"height: 50px; width: 50px; background: var(--evberel-{color}-{item})");
                    builder.CloseElement();
                }

                // Closes this entry's swatch row. The Colors card itself is closed after the outer
                // loop ends.
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(61, "\r\n\r\n        ");
            // Navigation Menu card. It holds two Navigation samples: the first plain, the second
            // with Fixed set and wrapped together with a banner image.
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "sb-card");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(68);
            builder.AddAttribute(69, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(70, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(71, "Navigation Menu"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(72, "\r\n\r\n            ");
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "flex-w-gap flex-d");
            // First Navigation sample. Its slots are RenderFragment parameters, filled by lambdas
            // that write into whichever builder Navigation hands them. This block only defines
            // what each slot holds; Navigation decides where and when the slots appear.
            builder.OpenComponent<Navigation>(76);
            builder.AddAttribute(77, "LogoContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    // Logo slot: an inline 30 by 30 SVG added as a single raw markup frame. The
                    // renderer inserts it unescaped and does not split it into element frames, so
                    // no part of it can bind events or parameters.
                    builder2.AddMarkupContent(78,
                        @"<svg height=""30"" width=""30"" xmlns=""http://www.w3.org/2000/svg"" xml:space=""preserve"" viewBox=""0 0 122.88 96.84""><path fill=""white"" fill-rule=""evenodd"" d=""M31.96 0c14.08 0 26.03 12.61 30.29 30.11a66.75 66.75 0 0 0-3.150 2.95c-9.36 9.36-15.11 20.63-16.82 31.26-1.2 7.41-.44 14.53 2.38 20.54a25.34 25.34 0 0 1-8.69 3.29c5.920-23.37 3.06-34.99-1.37-45.75C30.31 31.98 24.49 20.81 31.06.01l.9-.01zm83.61 26.95c12.48 12.48 8.59 36.61-8.69 53.89-15.95 15.95-37.73 20.49-50.8 11.29 20.71-12.34 26.9-22.58 31.38-33.32 4.33-10.4 8.12-22.42 27.47-32.47l.64.61zM53.98 90.46c-.34-.3-.67-.61-.99-.93-12.48-12.48-8.59-36.61 8.69-53.89 16.28-16.28 38.63-20.67 51.6-10.7-20.75 10.48-26.36 19.28-30.92 30.23-4.28 10.26-8.91 23.41-28.38 35.29zm-20.67-2c-.45.03-.9.04-1.35.04C14.31 88.5 0 68.69 0 44.25 0 21.23 12.7 2.31 28.93.2c-7.27 22.08-5.01 32.27-.5 43.23 4.23 10.29 10.25 22.86 4.88 45.03z"" clip-rule=""evenodd""></path></svg>");
                }));
            // NavigationContent is given an empty fragment, so this slot renders nothing in the
            // first sample. The second sample fills the same slot with a button.
            builder.AddAttribute(79, "NavigationContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { }));
            // MenuContent lists six entries, each a Subheading2 Text. The markup strings between
            // the entries carry only whitespace. Each entry has its own sequence numbers, so
            // reordering them here changes how the diff pairs frames after a re-render.
            builder.AddAttribute(80, "MenuContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.Text>(81);
                    builder2.AddAttribute(82, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(83, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(84, "Products");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(85, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(86);
                    builder2.AddAttribute(87, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(88, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(89, "Seasonal Passes");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(90, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(91);
                    builder2.AddAttribute(92, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(93, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(94, "Mountain Biking");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(95, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(96);
                    builder2.AddAttribute(97, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(98, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(99, "Summer Events");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(100, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(101);
                    builder2.AddAttribute(102, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(103, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(104, "Contact Us");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(105, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(106);
                    builder2.AddAttribute(107, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(108, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(109, "FAQs");
                        }));
                    builder2.CloseComponent();
                }));
            // MenuBottomContent for the first sample: an Icon followed by the sign-in text, both
            // inside one Subheading2 Text, so the icon and the words share that style.
            builder.AddAttribute(110, "MenuBottomContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.Text>(111);
                    builder2.AddAttribute(112, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(113, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.OpenComponent<Evberel.Components.Client.Icon>(114);
                            // The Icon's Markup parameter receives bare SVG path markup as a
                            // string. The identical path string is used again by both buttons in
                            // the Icon Button card.
                            builder3.AddAttribute(115, "Markup",
                                "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z\" clip-rule=\"evenodd\"/>");
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(116,
                                "\r\n                            Sign In / Sign Up\r\n                        ");
                        }));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(117, "\r\n\r\n                ");
            builder.OpenElement(118, "div");
            builder.AddAttribute(119, "class", "storybook-navigation");
            // Second Navigation sample, with Fixed set to true. It sits inside the
            // storybook-navigation div, and the banner image added after it becomes its sibling
            // inside that div.
            builder.OpenComponent<Navigation>(121);
            builder.AddAttribute(122, "Fixed", true);
            builder.AddAttribute(123, "LogoContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.AddMarkupContent(124,
                        "<svg height=\"30\" width=\"30\" xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" viewBox=\"0 0 122.88 96.84\"><path fill=\"white\" fill-rule=\"evenodd\" d=\"M31.96 0c14.08 0 26.03 12.61 30.29 30.11a66.75 66.75 0 0 0-3.15 2.95c-9.36 9.36-15.11 20.63-16.82 31.26-1.2 7.41-.44 14.53 2.38 20.54a25.34 25.34 0 0 1-8.69 3.29c5.92-23.37 3.06-34.99-1.37-45.75C30.31 31.98 24.49 20.81 31.06.01l.9-.01zm83.61 26.95c12.48 12.48 8.59 36.61-8.69 53.89-15.95 15.95-37.73 20.49-50.8 11.29 20.71-12.34 26.9-22.58 31.38-33.32 4.33-10.4 8.12-22.42 27.47-32.47l.64.61zM53.98 90.46c-.34-.3-.67-.61-.99-.93-12.48-12.48-8.59-36.61 8.69-53.89 16.28-16.28 38.63-20.67 51.6-10.7-20.75 10.48-26.36 19.28-30.92 30.23-4.28 10.26-8.91 23.41-28.38 35.29zm-20.67-2c-.45.03-.9.04-1.35.04C14.31 88.5 0 68.69 0 44.25 0 21.23 12.7 2.31 28.93.2c-7.27 22.08-5.01 32.27-.5 43.23 4.23 10.29 10.25 22.86 4.88 45.03z\" clip-rule=\"evenodd\"></path></svg>");
                }));
            builder.AddAttribute(125, "NavigationContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    // The navigation slot holds a small Button given an Href of "#", so the button
                    // carries a link target and no OnClick handler.
                    builder2.OpenComponent<Evberel.Components.Client.Button>(126);
                    builder2.AddAttribute(127, "Href", "#");
                    // ButtonSize.Small is passed as the enum value itself. Component parameters
                    // are assigned without conversion, so the value must have the parameter's
                    // exact type.
                    builder2.AddAttribute(128, "Size", ButtonSize.Small);
                    builder2.AddAttribute(129, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(130, "Subscription");
                        }));
                    builder2.CloseComponent();
                }));
            builder.AddAttribute(131, "MenuContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    // The menu image path starts with ./_content/Evberel.Components.Client/, the
                    // folder from which the Evberel.Components.Client library's static web assets
                    // are served. The image file must therefore ship with that library. The
                    // leading ./ makes the path relative to the page's base address.
                    builder2.AddMarkupContent(132,
                        "<img class=\"storybook-navigation__menu-image\" src=\"./_content/Evberel.Components.Client/samples/sample-menu-photo.jpg\">\r\n                            ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(133);
                    builder2.AddAttribute(134, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(135, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(136, "Products");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(137, "\r\n                            ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(138);
                    builder2.AddAttribute(139, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(140, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(141, "Blends");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(142, "\r\n                            ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(143);
                    builder2.AddAttribute(144, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(145, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(146, "Single Origin");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(147, "\r\n                            ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(148);
                    builder2.AddAttribute(149, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(150, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(151, "Espresso Machines");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(152, "\r\n                            ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(153);
                    builder2.AddAttribute(154, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(155, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(156, "Contact Us");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(157, "\r\n                            ");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(158);
                    builder2.AddAttribute(159, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(160, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(161, "FAQs");
                        }));
                    builder2.CloseComponent();
                }));
            // Bottom slot of the second sample: plain sign-in text inside a Text, followed by a
            // full-size Button with an Href. The first sample used an icon here instead of a
            // button.
            builder.AddAttribute(162, "MenuBottomContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.Text>(163);
                    builder2.AddAttribute(164, "Typography", Evberel.Components.Client.Typography.Subheading2);
                    builder2.AddAttribute(165, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddMarkupContent(166,
                                "\r\n                                Sign In / Sign Up\r\n                            ");
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(167, "\r\n                            ");
                    // No Size is passed to this Button, so it uses the component's default size,
                    // unlike the small Subscription button in the navigation slot.
                    builder2.OpenComponent<Evberel.Components.Client.Button>(168);
                    builder2.AddAttribute(169, "Href", "#");
                    builder2.AddAttribute(170, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddContent(171, "My Subscription");
                        }));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            // Banner image markup, added after the Navigation component closes, so it is a sibling
            // of Navigation within storybook-navigation and not one of its slots.
            builder.AddMarkupContent(172,
                "\r\n\r\n                    <img class=\"storybook-navigation__image\" src=\"./_content/Evberel.Components.Client/samples/sample-banner-photo.jpg\">");
            // These three closes end, in order, the storybook-navigation wrapper, the flex
            // container holding both samples and the Navigation Menu card.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(173, "\r\n\r\n        ");
            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "class", "sb-card");
            builder.OpenElement(177, "div");
            builder.AddAttribute(178, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(180);
            builder.AddAttribute(181, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(182, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(183, "Icons"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(184, "\r\n            ");
            // Caption telling the user that pressing an icon copies something. The copy itself
            // happens in each button's OnClick below.
            builder.OpenComponent<Evberel.Components.Client.Text>(185);
            builder.AddAttribute(186, "Typography", Evberel.Components.Client.Typography.Label2);
            builder.AddAttribute(187, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(188, "Click to Copy"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(189, "\r\n            ");
            // Wrapping row for the icon buttons. Each button generated by the loop becomes a
            // direct child of this div.
            builder.OpenElement(190, "div");
            builder.AddAttribute(191, "class", "d-flex flex-wrap gap-2");
            // One Icons instance is created per render, because FieldInfo.GetValue needs a target
            // object to read instance fields. For static fields the target is ignored, so the loop
            // works for either kind.
            var icon = new Icons();
            // Lists every public field of Icons by reflection, sorted by name because GetFields
            // does not promise any order. Each field becomes one small Tertiary button showing the
            // icon and the field name, so adding a public field to Icons adds a button here. All
            // buttons share sequence numbers 193 to 204 and are matched by position on re-render.
            foreach (var fieldInfo in typeof(Icons).GetFields().OrderBy(f => f.Name))
            {
                builder.OpenComponent<Evberel.Components.Client.Button>(193);
                builder.AddAttribute(194, "Variant", Variant.Tertiary);
                builder.AddAttribute(195, "Size", ButtonSize.Small);
                // A click calls the browser's navigator.clipboard.writeText through JS interop
                // with the field name, so what lands on the clipboard is the name printed on the
                // button, not the SVG markup. fieldInfo is captured per iteration, so each button
                // copies its own name. The handler does not wait for the browser call to finish.
                builder.AddAttribute(196, "OnClick",
                    Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>(this,
                        () => { _jsRunTime.InvokeVoidAsync("navigator.clipboard.writeText", fieldInfo.Name); }));
                builder.AddAttribute(197, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    // Inside each button: the icon first, then a whitespace markup frame, then an
                    // inline-block div with the name. ms-2 spaces the name from the icon.
                    builder2.OpenComponent<Evberel.Components.Client.Icon>(198);
                    // The icon markup is the field's value converted with ToString. Every public
                    // field of Icons therefore needs a non-null value, or rendering this card
                    // throws.
                    builder2.AddAttribute(199, "MarkUp", fieldInfo.GetValue(icon).ToString());
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(200, "\r\n                        ");
                    builder2.OpenElement(201, "div");
                    builder2.AddAttribute(202, "class", "ms-2 d-inline-block");
                    // The field name is written as escaped text beside the icon, and it is the
                    // same string the click copies.
                    builder2.AddContent(204, fieldInfo.Name);
                    builder2.CloseElement();
                }));
                builder.CloseComponent();
            }

            // Closes the icon wrap row and then the Icons card.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(205, "\r\n\r\n        ");
            builder.OpenElement(206, "div");
            builder.AddAttribute(207, "class", "sb-card");
            builder.OpenElement(209, "div");
            builder.AddAttribute(210, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(212);
            builder.AddAttribute(213, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(214, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(215, "Buttons"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(216, "\r\n\r\n            ");
            // Buttons card. The first row shows three buttons: one with no Variant passed, so it
            // uses Button's default, then Secondary and Tertiary. None of them has an OnClick, so
            // pressing them does nothing on this page.
            builder.OpenElement(217, "div");
            builder.AddAttribute(218, "class", "flex-w-gap flex-wrap");
            builder.OpenComponent<Evberel.Components.Client.Button>(220);
            builder.AddAttribute(221, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(222, "\r\n                    Shop Now\r\n                "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(223, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(224);
            // Variant.Secondary comes from the Variant enum and is passed directly as the
            // parameter value.
            builder.AddAttribute(225, "Variant", Variant.Secondary);
            builder.AddAttribute(226, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(227, "\r\n                    Copy to All\r\n                "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(228, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(229);
            builder.AddAttribute(230, "Variant", Variant.Tertiary);
            builder.AddAttribute(231, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(232, "\r\n                    Cancel\r\n                "); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(233, "\r\n\r\n            ");
            builder.OpenElement(234, "div");
            builder.AddAttribute(235, "class", "flex-w-gap flex-wrap");
            builder.OpenComponent<Evberel.Components.Client.Button>(237);
            // The second row repeats the same three variants with Disabled set, so each enabled
            // look has a disabled counterpart directly below it.
            builder.AddAttribute(238, "Disabled", true);
            builder.AddAttribute(239, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(240, "\r\n                    Shop Now\r\n                "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(241, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(242);
            builder.AddAttribute(243, "Disabled", true);
            builder.AddAttribute(244, "Variant", Variant.Secondary);
            builder.AddAttribute(245, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(246, "\r\n                    Copy to All\r\n                "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(247, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(248);
            builder.AddAttribute(249, "Disabled", true);
            builder.AddAttribute(250, "Variant", Variant.Tertiary);
            builder.AddAttribute(251, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(252, "\r\n                    Cancel\r\n                "); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(253, "\r\n\r\n        ");
            builder.OpenElement(254, "div");
            builder.AddAttribute(255, "class", "sb-card");
            builder.OpenElement(257, "div");
            builder.AddAttribute(258, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(260);
            builder.AddAttribute(261, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(262, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(263, "Small Buttons"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(264, "\r\n\r\n            ");
            builder.OpenElement(265, "div");
            builder.AddAttribute(266, "class", "flex-w-gap flex-d flex-wrap");
            // Small Buttons card: two rows of ButtonSize.Small buttons, enabled then disabled,
            // each with the default, Secondary and Tertiary variants. Both rows sit in an outer
            // flex-d wrapper with flex-wrap.
            builder.OpenElement(268, "div");
            builder.AddAttribute(269, "class", "flex-w-gap");
            builder.OpenComponent<Evberel.Components.Client.Button>(271);
            builder.AddAttribute(272, "Size", ButtonSize.Small);
            builder.AddAttribute(273, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(274, "\r\n                        Edit\r\n                    "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(275, "\r\n\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.Button>(276);
            builder.AddAttribute(277, "Size", ButtonSize.Small);
            builder.AddAttribute(278, "Variant", Variant.Secondary);
            builder.AddAttribute(279, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(280, "\r\n                        Copy\r\n                    "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(281, "\r\n\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.Button>(282);
            builder.AddAttribute(283, "Size", ButtonSize.Small);
            builder.AddAttribute(284, "Variant", Variant.Tertiary);
            builder.AddAttribute(285, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(286, "\r\n                        Cancel\r\n                    "); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(287, "\r\n\r\n                ");
            builder.OpenElement(288, "div");
            builder.AddAttribute(289, "class", "flex-w-gap");
            builder.OpenComponent<Evberel.Components.Client.Button>(291);
            // Disabled is listed before Size here. The order of attributes on a component does not
            // matter, because parameters are matched by name.
            builder.AddAttribute(292, "Disabled", true);
            builder.AddAttribute(293, "Size", ButtonSize.Small);
            builder.AddAttribute(294, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(295, "\r\n                        Edit\r\n                    "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(296, "\r\n\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.Button>(297);
            builder.AddAttribute(298, "Disabled", true);
            builder.AddAttribute(299, "Size", ButtonSize.Small);
            builder.AddAttribute(300, "Variant", Variant.Secondary);
            builder.AddAttribute(301, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(302, "\r\n                        Copy\r\n                    "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(303, "\r\n\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.Button>(304);
            builder.AddAttribute(305, "Disabled", true);
            builder.AddAttribute(306, "Size", ButtonSize.Small);
            builder.AddAttribute(307, "Variant", Variant.Tertiary);
            builder.AddAttribute(308, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(309, "\r\n                        Cancel\r\n                    "); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(310, "\r\n\r\n        ");
            builder.OpenElement(311, "div");
            builder.AddAttribute(312, "class", "sb-card");
            builder.OpenElement(314, "div");
            builder.AddAttribute(315, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(317);
            builder.AddAttribute(318, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(319, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(320, "Border Buttons"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(321, "\r\n            ");
            builder.OpenElement(322, "div");
            builder.AddAttribute(323, "class", "flex-w-gap flex-wrap");
            builder.OpenComponent<Evberel.Components.Client.Button>(325);
            // Border Buttons card: the three variants with Border set to true, first enabled and
            // then disabled in a second row.
            builder.AddAttribute(326, "Border", true);
            builder.AddAttribute(327, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(328, "\r\n                    Shop Now\r\n                "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(329, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(330);
            builder.AddAttribute(331, "Border", true);
            builder.AddAttribute(332, "Variant", Variant.Secondary);
            builder.AddAttribute(333, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(334, "\r\n                    Copy to All\r\n                "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(335, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(336);
            builder.AddAttribute(337, "Border", true);
            builder.AddAttribute(338, "Variant", Variant.Tertiary);
            builder.AddAttribute(339, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(340, "\r\n                    Cancel\r\n                "); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(341, "\r\n            ");
            builder.OpenElement(342, "div");
            builder.AddAttribute(343, "class", "flex-w-gap flex-wrap");
            builder.OpenComponent<Evberel.Components.Client.Button>(345);
            // Each disabled border button passes both Border and Disabled, so the card covers the
            // combination of the two flags for every variant.
            builder.AddAttribute(346, "Border", true);
            builder.AddAttribute(347, "Disabled", true);
            builder.AddAttribute(348, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(349, "\r\n                    Shop Now\r\n                "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(350, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(351);
            builder.AddAttribute(352, "Border", true);
            builder.AddAttribute(353, "Disabled", true);
            builder.AddAttribute(354, "Variant", Variant.Secondary);
            builder.AddAttribute(355, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(356, "\r\n                    Copy to All\r\n                "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(357, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(358);
            builder.AddAttribute(359, "Border", true);
            builder.AddAttribute(360, "Disabled", true);
            builder.AddAttribute(361, "Variant", Variant.Tertiary);
            builder.AddAttribute(362, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(363, "\r\n                    Cancel\r\n                "); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(364, "\r\n\r\n        ");
            builder.OpenElement(365, "div");
            builder.AddAttribute(366, "class", "sb-card");
            builder.OpenElement(368, "div");
            builder.AddAttribute(369, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(371);
            builder.AddAttribute(372, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(373, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(374, "Checkboxes"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(375, "\r\n\r\n            ");
            builder.OpenElement(376, "div");
            builder.AddAttribute(377, "class", "flex-w-gap flex-d");
            // EditForm builds its EditContext from _checkboxExample. All eight checkboxes bind to
            // Selected1 to Selected8 of that one object, and each property is a bool?, matching
            // the casts below.
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(379);
            builder.AddAttribute(380, "Model", _checkboxExample);
            // The double lambda has the shape RenderFragment<EditContext>: EditForm passes in its
            // context and gets back a fragment. The context argument is not used inside.
            builder.AddAttribute(381, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((
                    context) => (builder2) =>
                    {
                        // DataAnnotationsValidator attaches data-annotation validation to the
                        // form's EditContext, so any validation attributes on _checkboxExample's
                        // properties are checked for these fields. It renders no markup of its
                        // own.
                        builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(382);
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(383, "\r\n                    ");
                        builder2.OpenComponent<Evberel.Components.Client.Checkbox>(384);
                        // ValidateFor and ValueExpression both receive a lambda that points at
                        // Selected1. As expression trees they are never run; they only describe
                        // which member to use. Both must name the same property that Value reads,
                        // or validation and binding end up pointing at different members.
                        builder2.AddAttribute(385, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxExample.Selected1));
                        builder2.AddAttribute(386, "Value", _checkboxExample.Selected1);
                        // Two-way binding. When the checkbox raises ValueChanged with a bool?, the
                        // lambda stores it in Selected1. Because this component is the receiver,
                        // the page then re-renders and passes the new value back in as Value. The
                        // trailing Selected1 argument only lets the factory infer bool? and is not
                        // stored.
                        builder2.AddAttribute(387, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<bool?>(this,
                                __value => _checkboxExample.Selected1 = __value, _checkboxExample.Selected1));
                        builder2.AddAttribute(388, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxExample.Selected1));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(389, "\r\n                    ");
                        builder2.OpenComponent<Evberel.Components.Client.Checkbox>(390);
                        builder2.AddAttribute(391, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxExample.Selected2));
                        builder2.AddAttribute(392, "Value", _checkboxExample.Selected2);
                        builder2.AddAttribute(393, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<bool?>(this,
                                __value => _checkboxExample.Selected2 = __value, _checkboxExample.Selected2));
                        builder2.AddAttribute(394, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxExample.Selected2));
                        // Only the even-numbered checkboxes get a label through ChildContent, so
                        // every state appears both with and without text beside it.
                        builder2.AddAttribute(395, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                                { builder3.AddContent(396, "Text label"); }
                            ));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(397, "\r\n                    ");
                        builder2.OpenComponent<Evberel.Components.Client.Checkbox>(398);
                        builder2.AddAttribute(399, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxExample.Selected3));
                        builder2.AddAttribute(400, "Value", _checkboxExample.Selected3);
                        builder2.AddAttribute(401, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<bool?>(this,
                                __value => _checkboxExample.Selected3 = __value, _checkboxExample.Selected3));
                        builder2.AddAttribute(402, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxExample.Selected3));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(403, "\r\n                    ");
                        builder2.OpenComponent<Evberel.Components.Client.Checkbox>(404);
                        builder2.AddAttribute(405, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxExample.Selected4));
                        builder2.AddAttribute(406, "Value", _checkboxExample.Selected4);
                        builder2.AddAttribute(407, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<bool?>(this,
                                __value => _checkboxExample.Selected4 = __value, _checkboxExample.Selected4));
                        builder2.AddAttribute(408, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxExample.Selected4));
                        builder2.AddAttribute(409, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                                { builder3.AddContent(410, "Text label"); }
                            ));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(411, "\r\n                    ");
                        builder2.OpenComponent<Evberel.Components.Client.Checkbox>(412);
                        builder2.AddAttribute(413, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxExample.Selected5));
                        // Selected5 and Selected6 pass Indeterminate true on top of the normal
                        // bool? binding. The flag is a constant here and does not depend on the
                        // bound value.
                        builder2.AddAttribute(414, "Indeterminate", true);
                        builder2.AddAttribute(415, "Value", _checkboxExample.Selected5);
                        builder2.AddAttribute(416, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<bool?>(this,
                                __value => _checkboxExample.Selected5 = __value, _checkboxExample.Selected5));
                        builder2.AddAttribute(417, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxExample.Selected5));
                        builder2.AddAttribute(418, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                                { builder3.AddContent(419, "Indeterminate Checkbox"); }
                            ));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(420, "\r\n                    ");
                        builder2.OpenComponent<Evberel.Components.Client.Checkbox>(421);
                        builder2.AddAttribute(422, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxExample.Selected6));
                        builder2.AddAttribute(423, "Indeterminate", true);
                        builder2.AddAttribute(424, "Value", _checkboxExample.Selected6);
                        builder2.AddAttribute(425, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<bool?>(this,
                                __value => _checkboxExample.Selected6 = __value, _checkboxExample.Selected6));
                        builder2.AddAttribute(426, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxExample.Selected6));
                        builder2.AddAttribute(427, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                                { builder3.AddContent(428, "Indeterminate Checkbox"); }
                            ));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(429, "\r\n                    ");
                        builder2.OpenComponent<Evberel.Components.Client.Checkbox>(430);
                        builder2.AddAttribute(431, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxExample.Selected7));
                        // Selected7 and Selected8 are disabled but still bound, so the model's
                        // current value is shown and the ValueChanged lambda remains attached.
                        builder2.AddAttribute(432, "Disabled", true);
                        builder2.AddAttribute(433, "Value", _checkboxExample.Selected7);
                        builder2.AddAttribute(434, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<bool?>(this,
                                __value => _checkboxExample.Selected7 = __value, _checkboxExample.Selected7));
                        builder2.AddAttribute(435, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxExample.Selected7));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(436, "\r\n                    ");
                        builder2.OpenComponent<Evberel.Components.Client.Checkbox>(437);
                        builder2.AddAttribute(438, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxExample.Selected8));
                        builder2.AddAttribute(439, "Disabled", true);
                        builder2.AddAttribute(440, "Value", _checkboxExample.Selected8);
                        builder2.AddAttribute(441, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<bool?>(this,
                                __value => _checkboxExample.Selected8 = __value, _checkboxExample.Selected8));
                        builder2.AddAttribute(442, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxExample.Selected8));
                        builder2.AddAttribute(443, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                                { builder3.AddContent(444, "Text label"); }
                            ));
                        builder2.CloseComponent();
                    }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(445, "\r\n\r\n        ");
            builder.OpenElement(446, "div");
            builder.AddAttribute(447, "class", "sb-card");
            builder.OpenElement(449, "div");
            builder.AddAttribute(450, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(452);
            builder.AddAttribute(453, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(454, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(455, "Toggle"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(456, "\r\n\r\n            ");
            builder.OpenElement(457, "div");
            builder.AddAttribute(458, "class", "flex-w-gap flex-d");
            // Toggle card: eight toggles covering unchecked and checked, enabled and disabled,
            // each with and without a label. None of them is bound, so their Checked state comes
            // only from these constant parameters, and nothing here records a user's change.
            builder.OpenComponent<Evberel.Components.Client.Toggle>(460);
            builder.CloseComponent();
            builder.AddMarkupContent(461, "\r\n                ");
            // Same as the first toggle plus a ChildContent label, so the pair shows the component
            // with and without text.
            builder.OpenComponent<Evberel.Components.Client.Toggle>(462);
            builder.AddAttribute(463, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(464, "Text label"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(465, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Toggle>(466);
            builder.AddAttribute(467, "Checked", true);
            builder.CloseComponent();
            builder.AddMarkupContent(468, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Toggle>(469);
            builder.AddAttribute(470, "Checked", true);
            builder.AddAttribute(471, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(472, "Text label"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(473, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Toggle>(474);
            builder.AddAttribute(475, "Disabled", true);
            builder.CloseComponent();
            builder.AddMarkupContent(476, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Toggle>(477);
            builder.AddAttribute(478, "Disabled", true);
            builder.AddAttribute(479, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(480, "Text label"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(481, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Toggle>(482);
            // Checked and Disabled together: the last pair shows a checked toggle that cannot be
            // changed, with and without a label.
            builder.AddAttribute(483, "Checked", true);
            builder.AddAttribute(484, "Disabled", true);
            builder.CloseComponent();
            builder.AddMarkupContent(485, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Toggle>(486);
            builder.AddAttribute(487, "Checked", true);
            builder.AddAttribute(488, "Disabled", true);
            builder.AddAttribute(489, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(490, "Text label"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(491, "\r\n\r\n        ");
            builder.OpenElement(492, "div");
            builder.AddAttribute(493, "class", "sb-card");
            builder.OpenElement(495, "div");
            builder.AddAttribute(496, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(498);
            builder.AddAttribute(499, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(500, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(501, "Radios"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(502, "\r\n\r\n            ");
            builder.OpenElement(503, "div");
            builder.AddAttribute(504, "class", "flex-w-gap flex-d");
            // Radios card: the same eight-way grid of states as the toggles, followed by a named
            // example group. None of these radios is bound to a field.
            builder.OpenComponent<Evberel.Components.Client.Radio>(506);
            builder.CloseComponent();
            builder.AddMarkupContent(507, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(508);
            builder.AddAttribute(509, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(510, "Text label"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(511, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(512);
            builder.AddAttribute(513, "Checked", true);
            builder.CloseComponent();
            builder.AddMarkupContent(514, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(515);
            builder.AddAttribute(516, "Checked", true);
            builder.AddAttribute(517, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(518, "Text label"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(519, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(520);
            builder.AddAttribute(521, "Disabled", true);
            builder.CloseComponent();
            builder.AddMarkupContent(522, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(523);
            builder.AddAttribute(524, "Disabled", true);
            builder.AddAttribute(525, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(526, "Text label"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(527, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(528);
            builder.AddAttribute(529, "Disabled", true);
            builder.AddAttribute(530, "Checked", true);
            builder.CloseComponent();
            builder.AddMarkupContent(531, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(532);
            builder.AddAttribute(533, "Disabled", true);
            builder.AddAttribute(534, "Checked", true);
            builder.AddAttribute(535, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(536, "Text label"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(537, "\r\n                ");
            builder.OpenElement(538, "div");
            // Caption over the example group, rendered with Text's default typography because no
            // Typography is passed.
            builder.OpenComponent<Evberel.Components.Client.Text>(540);
            builder.AddAttribute(541, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(542, "Example:"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(543, "\r\n                    ");
            builder.OpenElement(544, "div");
            builder.AddAttribute(545, "class", "flex-w-gap flex-wrap");
            builder.OpenComponent<Evberel.Components.Client.Radio>(547);
            // The four radios in this example share the Name value example. The first starts
            // checked and the fourth is disabled. The other three pass no Checked value.
            builder.AddAttribute(548, "Name", "example");
            builder.AddAttribute(549, "Checked", true);
            builder.AddAttribute(550, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(551, "Example One"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(552, "\r\n                        ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(553);
            builder.AddAttribute(554, "Name", "example");
            builder.AddAttribute(555, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(556, "Example Two"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(557, "\r\n                        ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(558);
            builder.AddAttribute(559, "Name", "example");
            builder.AddAttribute(560, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(561, "Example Three"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(562, "\r\n                        ");
            builder.OpenComponent<Evberel.Components.Client.Radio>(563);
            builder.AddAttribute(564, "Disabled", true);
            builder.AddAttribute(565, "Name", "example");
            builder.AddAttribute(566, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(567, "Example Four"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(568, "\r\n\r\n        ");
            builder.OpenElement(569, "div");
            builder.AddAttribute(570, "class", "sb-card");
            builder.OpenElement(572, "div");
            builder.AddAttribute(573, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(575);
            builder.AddAttribute(576, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(577, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(578, "Navigation Tabs"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(579, "\r\n\r\n            ");
            builder.OpenElement(580, "div");
            builder.AddAttribute(581, "class", "flex-w-gap flex-d");
            builder.OpenElement(583, "div");
            builder.AddAttribute(584, "class", "panel-example");
            // Navigation Tabs card: two Tabs containers, each with four TabsPanel children whose
            // Label strings are the tab titles.
            builder.OpenComponent<Evberel.Components.Client.Tabs>(586);
            builder.AddAttribute(587, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    // Each TabsPanel gets a Label and a ChildContent body. The first body nests
                    // two Text components inside a panel-example__body div; the other three bodies
                    // are single paragraphs of raw markup.
                    builder2.OpenComponent<Evberel.Components.Client.TabsPanel>(588);
                    builder2.AddAttribute(589, "Label", "MTB");
                    builder2.AddAttribute(590, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.OpenElement(591, "div");
                            builder3.AddAttribute(592, "class", "panel-example__body");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(594);
                            builder3.AddAttribute(595, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    // AddContent escapes this string as text, so the apostrophe
                                    // and any angle brackets are shown literally. The INFO panel
                                    // below uses AddMarkupContent for its long text instead, where
                                    // the string is inserted as HTML.
                                    builder4.AddContent(596,
                                        "We're back and bringing you some extra vertical with the addition of Summit Trail starting from December 11th.");
                                }));
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(597, "\r\n                                ");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(598);
                            builder3.AddAttribute(599, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddContent(600,
                                        "Includes one free shuttle from any of our bike shuttle pick up points.");
                                }));
                            builder3.CloseComponent();
                            builder3.CloseElement();
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(601, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.TabsPanel>(602);
                    builder2.AddAttribute(603, "Label", "GONDOLA");
                    builder2.AddAttribute(604, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                            { builder3.AddMarkupContent(605, "<p>Content for my GONDOLA</p>"); }
                        ));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(606, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.TabsPanel>(607);
                    builder2.AddAttribute(608, "Label", "SHUTTLE");
                    builder2.AddAttribute(609, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                            { builder3.AddMarkupContent(610, "<p>Content for my SHUTTLE</p>"); }
                        ));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(611, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.TabsPanel>(612);
                    builder2.AddAttribute(613, "Label", "EVENTS");
                    builder2.AddAttribute(614, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                            { builder3.AddMarkupContent(615, "<p>Content for my EVENTS</p>"); }
                        ));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(616, "\r\n                ");
            builder.OpenElement(617, "div");
            builder.AddAttribute(618, "class", "panel-example");
            builder.OpenComponent<Evberel.Components.Client.Tabs>(620);
            // Second Tabs with Even set to true. Its panels follow the same pattern, but the INFO
            // and FAQs panels start with a Subheading1 heading.
            builder.AddAttribute(621, "Even", true);
            builder.AddAttribute(622, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.TabsPanel>(623);
                    builder2.AddAttribute(624, "Label", "OVERVIEW");
                    builder2.AddAttribute(625, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.OpenElement(626, "div");
                            builder3.AddAttribute(627, "class", "panel-example__body");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(629);
                            builder3.AddAttribute(630, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddContent(631,
                                        "We're back and bringing you some extra vertical with the addition of Summit Trail starting from December 11th.");
                                }));
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(632, "\r\n                                ");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(633);
                            builder3.AddAttribute(634, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddContent(635,
                                        "Includes one free shuttle from any of our bike shuttle pick up points.");
                                }));
                            builder3.CloseComponent();
                            builder3.CloseElement();
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(636, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.TabsPanel>(637);
                    builder2.AddAttribute(638, "Label", "INFO");
                    builder2.AddAttribute(639, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.OpenElement(640, "div");
                            builder3.AddAttribute(641, "class", "panel-example__body");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(643);
                            builder3.AddAttribute(644, "Typography", Evberel.Components.Client.Typography.Subheading1);
                            builder3.AddAttribute(645, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddContent(646, "Time for Dirt");
                                }));
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(647, "\r\n                                ");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(648);
                            builder3.AddAttribute(649, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    // Long body text added as raw markup. It contains typographic
                                    // apostrophes, and any HTML characters in it would be parsed
                                    // rather than shown. All of it is a single frame, so editing
                                    // the text never shifts other sequence numbers.
                                    builder4.AddMarkupContent(650,
                                        "We're back and bringing you some extra vertical with the addition of Summit Trail. You can’t say you’ve done it unless you’ve started from the top! The Alpine Downhill and Alpine Cross Country tracks will be shaped up and manicured for your riding thrills starting from December 11th. A range of passes are available with a day, sunset or season pass on offer.");
                                }));
                            builder3.CloseComponent();
                            builder3.CloseElement();
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(651, "\r\n                        ");
                    builder2.OpenComponent<Evberel.Components.Client.TabsPanel>(652);
                    builder2.AddAttribute(653, "Label", "FAQs");
                    builder2.AddAttribute(654, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.OpenElement(655, "div");
                            builder3.AddAttribute(656, "class", "panel-example__body");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(658);
                            builder3.AddAttribute(659, "Typography", Evberel.Components.Client.Typography.Subheading1);
                            builder3.AddAttribute(660, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddContent(661, "Questions and Answers");
                                }));
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(662, "\r\n                                ");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(663);
                            builder3.AddAttribute(664, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddContent(665, "Can I Ski?");
                                }));
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(666, "\r\n                                ");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(667);
                            builder3.AddAttribute(668, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddContent(669, "Yes!");
                                }));
                            builder3.CloseComponent();
                            builder3.CloseElement();
                        }));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(670, "\r\n\r\n        ");
            builder.OpenElement(671, "div");
            builder.AddAttribute(672, "class", "sb-card");
            builder.OpenElement(674, "div");
            builder.AddAttribute(675, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(677);
            builder.AddAttribute(678, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(679, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(680, "Text Fields & Dropdowns"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(681, "\r\n\r\n            ");
            builder.OpenElement(682, "div");
            builder.AddAttribute(683, "class", "flex-w-gap flex-d");
            // Form for the _example model. Its ChildContent lays the inputs out in a container of
            // row divs, with col-12 col-md-6 columns that put two fields per row. The validator
            // below watches this form's EditContext.
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(685);
            builder.AddAttribute(686, "Model", _example);
            builder.AddAttribute(687, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((
                    context) => (builder2) =>
                    {
                        builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(688);
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(689, "\r\n                    ");
                        builder2.OpenElement(690, "div");
                        builder2.AddAttribute(691, "class", "container");
                        builder2.OpenElement(693, "div");
                        builder2.AddAttribute(694, "class", "row");
                        builder2.OpenElement(696, "div");
                        builder2.AddAttribute(697, "class", "col-12 col-md-6");
                        // First Name is marked Required and bound to _example.FirstName. Value,
                        // ValueChanged and ValueExpression together form the two-way binding, and
                        // ValidateFor names the same member.
                        builder2.OpenComponent<Evberel.Components.Client.TextInput>(699);
                        builder2.AddAttribute(700, "DisplayName", "First Name");
                        builder2.AddAttribute(701, "Required", true);
                        builder2.AddAttribute(702, "ValidateFor", (Expression<Func<string>>)(() => _example.FirstName));
                        builder2.AddAttribute(703, "Value", _example.FirstName);
                        builder2.AddAttribute(704, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<string>(this,
                                __value => _example.FirstName = __value, _example.FirstName));
                        builder2.AddAttribute(705, "ValueExpression", (Expression<Func<string>>)(() => _example.FirstName));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(706, "\r\n                            ");
                        builder2.OpenElement(707, "div");
                        builder2.AddAttribute(708, "class", "col-12 col-md-6");
                        // Last Name passes no Required flag, so it is the optional counterpart of
                        // First Name in the same row.
                        builder2.OpenComponent<Evberel.Components.Client.TextInput>(710);
                        builder2.AddAttribute(711, "DisplayName", "Last Name");
                        builder2.AddAttribute(712, "ValidateFor", (Expression<Func<string>>)(() => _example.LastName));
                        builder2.AddAttribute(713, "Value", _example.LastName);
                        builder2.AddAttribute(714, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<string>(this,
                                __value => _example.LastName = __value, _example.LastName));
                        builder2.AddAttribute(715, "ValueExpression", (Expression<Func<string>>)(() => _example.LastName));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(716, "\r\n                        ");
                        builder2.OpenElement(717, "div");
                        builder2.AddAttribute(718, "class", "row");
                        builder2.OpenElement(720, "div");
                        builder2.AddAttribute(721, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.TextInput>(723);
                        builder2.AddAttribute(724, "DisplayName", "Nickname");
                        // Nickname passes Disabled and Favourite Colour below passes Readonly, so
                        // the card shows both states side by side. Both inputs remain bound to the
                        // model.
                        builder2.AddAttribute(725, "Disabled", true);
                        builder2.AddAttribute(726, "ValidateFor", (Expression<Func<string>>)(() => _example.Nickname));
                        builder2.AddAttribute(727, "Value", _example.Nickname);
                        builder2.AddAttribute(728, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<string>(this,
                                __value => _example.Nickname = __value, _example.Nickname));
                        builder2.AddAttribute(729, "ValueExpression", (Expression<Func<string>>)(() => _example.Nickname));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(730, "\r\n                            ");
                        builder2.OpenElement(731, "div");
                        builder2.AddAttribute(732, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.TextInput>(734);
                        builder2.AddAttribute(735, "DisplayName", "Favourite Colour");
                        builder2.AddAttribute(736, "Readonly", true);
                        builder2.AddAttribute(737, "ValidateFor",
                            (Expression<Func<string>>)(() => _example.FavouriteColour));
                        builder2.AddAttribute(738, "Value", _example.FavouriteColour);
                        builder2.AddAttribute(739, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<string>(this,
                                __value => _example.FavouriteColour = __value, _example.FavouriteColour));
                        builder2.AddAttribute(740, "ValueExpression", (Expression<Func<string>>)(() => _example.FavouriteColour));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(741, "\r\n                        ");
                        builder2.OpenElement(742, "div");
                        builder2.AddAttribute(743, "class", "row");
                        builder2.OpenElement(745, "div");
                        builder2.AddAttribute(746, "class", "col-12 col-md-6");
                        // DateInput is closed over DateTime? here. That type must match
                        // _example.DateOfBirth as used in Value, ValueChanged and both
                        // expressions; a mismatch fails when the component's parameters are set.
                        builder2.OpenComponent<Evberel.Components.Client.DateInput<DateTime?>>(748);
                        builder2.AddAttribute(749, "DisplayName", "Date Of Birth");
                        builder2.AddAttribute(750, "Required", true);
                        builder2.AddAttribute(751, "ValidateFor", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        // Max is the current local time minus 365 times 18 days, that is 6570
                        // days, formatted as yyyy-MM-dd, so the latest date allowed moves with the
                        // clock. Both bounds are recomputed on every render because DateTime.Now
                        // is read here.
                        builder2.AddAttribute(752, "Max", (DateTime.Now - TimeSpan.FromDays(365 * 18)).ToString("yyyy-MM-dd"));
                        // Min goes back 365 times 100 days, that is 36500 days. Min and Max are
                        // passed here as formatted strings, unlike the DateTime bounds that
                        // DateInputCulture receives further down.
                        builder2.AddAttribute(753, "Min", (DateTime.Now - TimeSpan.FromDays(365 * 100)).ToString("yyyy-MM-dd"));
                        builder2.AddAttribute(754, "Value", _example.DateOfBirth);
                        builder2.AddAttribute(755, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<DateTime?>(this,
                                __value => _example.DateOfBirth = __value, _example.DateOfBirth));
                        builder2.AddAttribute(756, "ValueExpression", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(757, "\r\n                            ");
                        builder2.OpenElement(758, "div");
                        builder2.AddAttribute(759, "class", "col-12 col-md-6");
                        // SelectInput is closed over the nested StoryBookGender enum, and its
                        // options are SelectInputOption children of the same type. Value,
                        // ValueChanged and both expressions all use _example.Gender.
                        builder2.OpenComponent<Evberel.Components.Client.SelectInput<StoryBook.StoryBookClassExample.StoryBookGender>>(761);
                        builder2.AddAttribute(762, "DisplayName", "Gender");
                        builder2.AddAttribute(763, "ValidateFor",
                            (Expression<Func<StoryBook.StoryBookClassExample.StoryBookGender>>)(() => _example.Gender));
                        builder2.AddAttribute(764, "Value", _example.Gender);
                        builder2.AddAttribute(765, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<StoryBook.StoryBookClassExample.StoryBookGender>(this,
                                __value => _example.Gender = __value, _example.Gender));
                        builder2.AddAttribute(766, "ValueExpression",
                            (Expression<Func<StoryBook.StoryBookClassExample.StoryBookGender>>)(() => _example.Gender));
                        builder2.AddAttribute(767, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                            {
                                // Three options, None, Male and Female, each passing an enum value
                                // and a display label as ChildContent. An option's Value must be
                                // of the same enum type as the SelectInput.
                                builder3.OpenComponent<Evberel.Components.Client.SelectInputOption<StoryBook.StoryBookClassExample.StoryBookGender>>(768);
                                builder3.AddAttribute(769, "Value", StoryBook.StoryBookClassExample.StoryBookGender.None);
                                builder3.AddAttribute(770, "ChildContent",
                                    (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                        { builder4.AddContent(771, "None"); }
                                    ));
                                builder3.CloseComponent();
                                builder3.AddMarkupContent(772, "\r\n                                    ");
                                builder3.OpenComponent<Evberel.Components.Client.SelectInputOption<StoryBook.StoryBookClassExample.StoryBookGender>>(773);
                                builder3.AddAttribute(774, "Value", StoryBook.StoryBookClassExample.StoryBookGender.Male);
                                builder3.AddAttribute(775, "ChildContent",
                                    (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                        { builder4.AddContent(776, "Male"); }
                                    ));
                                builder3.CloseComponent();
                                builder3.AddMarkupContent(777, "\r\n                                    ");
                                builder3.OpenComponent<Evberel.Components.Client.SelectInputOption<StoryBook.StoryBookClassExample.StoryBookGender>>(778);
                                builder3.AddAttribute(779, "Value", StoryBook.StoryBookClassExample.StoryBookGender.Female);
                                builder3.AddAttribute(780, "ChildContent",
                                    (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                        { builder4.AddContent(781, "Female"); }
                                    ));
                                builder3.CloseComponent();
                            }));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(782, "\r\n                        \r\n                        ");
                        builder2.OpenElement(783, "div");
                        builder2.AddAttribute(784, "class", "row");
                        builder2.OpenElement(786, "div");
                        builder2.AddAttribute(787, "class", "col-12 col-md-6");
                        // QuantityInput is closed over int, matching _example.AmountOfPeople.
                        // ShowQuantityButton is passed with a named argument, which only labels
                        // AddAttribute's value parameter and changes nothing else.
                        builder2.OpenComponent<Evberel.Components.Client.QuantityInput<int>>(789);
                        builder2.AddAttribute(790, "DisplayName", "Amount of People");
                        builder2.AddAttribute(791, "ShowQuantityButton", value: true);
                        builder2.AddAttribute(792, "ValidateFor", (Expression<Func<int>>)(() => _example.AmountOfPeople));
                        builder2.AddAttribute(793, "Value", _example.AmountOfPeople);
                        builder2.AddAttribute(794, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<int>(this,
                                __value => _example.AmountOfPeople = __value, _example.AmountOfPeople));
                        builder2.AddAttribute(795, "ValueExpression", (Expression<Func<int>>)(() => _example.AmountOfPeople));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(796, "\r\n                        ");
                        builder2.OpenElement(797, "div");
                        builder2.AddAttribute(798, "class", "row");
                        builder2.OpenElement(800, "div");
                        builder2.AddAttribute(801, "class", "col-12 col-md-6");
                        // Signature is Required and bound to _example.Signature, a string. The
                        // next column uses that same string as an image src, so whatever the input
                        // stores there must be usable as an image address.
                        builder2.OpenComponent<Evberel.Components.Client.SignatureInput>(803);
                        builder2.AddAttribute(804, "DisplayName", "Signature");
                        builder2.AddAttribute(805, "Required", true);
                        builder2.AddAttribute(806, "ValidateFor", (Expression<Func<string>>)(() => _example.Signature));
                        builder2.AddAttribute(807, "Value", _example.Signature);
                        builder2.AddAttribute(808, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<string>(this,
                                __value => _example.Signature = __value, _example.Signature));
                        builder2.AddAttribute(809, "ValueExpression", (Expression<Func<string>>)(() => _example.Signature));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(810, "\r\n                            ");
                        builder2.OpenElement(811, "div");
                        builder2.AddAttribute(812, "class", "col-12 col-md-6");
                        // Label3 caption over the preview image in the right-hand column.
                        builder2.OpenComponent<Evberel.Components.Client.Text>(814);
                        builder2.AddAttribute(815, "Typography", Evberel.Components.Client.Typography.Label3);
                        builder2.AddAttribute(816, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                            {
                                builder3.AddContent(817, "Signature Output Image");
                            }));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(818, "\r\n                                ");
                        builder2.OpenElement(819, "img");
                        // The image src is the current signature string, updated on every render
                        // after ValueChanged stores a new value. While the string is null, the
                        // renderer leaves the src attribute out, so the img renders with no
                        // source.
                        builder2.AddAttribute(820, "src", _example.Signature);
                        builder2.AddAttribute(821, "class", "d-block");
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(823, "\r\n                        ");
                        // Heading for the DateInputCulture samples. These five inputs and the
                        // DateInput above all bind _example.DateOfBirth, so a date picked in any
                        // one of them shows in all of them after the next render.
                        builder2.OpenComponent<Evberel.Components.Client.Text>(824);
                        builder2.AddAttribute(825, "Typography", Evberel.Components.Client.Typography.Label1);
                        builder2.AddAttribute(826, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                            {
                                builder3.AddContent(827, "New Date Input override with Culture (DateInputCulture)");
                            }));
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(828, "\r\n                        ");
                        builder2.OpenElement(829, "div");
                        builder2.AddAttribute(830, "class", "row");
                        builder2.OpenElement(832, "div");
                        builder2.AddAttribute(833, "class", "col-12 col-md-6");
                        // No Culture parameter is passed, so this input uses whatever culture
                        // DateInputCulture applies by default. The next three samples pass a
                        // culture explicitly.
                        builder2.OpenComponent<Evberel.Components.Client.DateInputCulture>(835);
                        builder2.AddAttribute(836, "DisplayName", "Date Of Birth in Current Culture");
                        builder2.AddAttribute(837, "Required", true);
                        builder2.AddAttribute(838, "ValidateFor", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.AddAttribute(839, "Value", _example.DateOfBirth);
                        builder2.AddAttribute(840, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<DateTime?>(this,
                                __value => _example.DateOfBirth = __value, _example.DateOfBirth));
                        builder2.AddAttribute(841, "ValueExpression", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(842, "\r\n                            ");
                        builder2.OpenElement(843, "div");
                        builder2.AddAttribute(844, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.DateInputCulture>(846);
                        builder2.AddAttribute(847, "DisplayName", "Date Of Birth in Japanese JP Culture ('ja-JP')");
                        // A new CultureInfo for ja-JP is built on each render, and the en-AU and
                        // en-US samples do the same with their own names. A culture name that is
                        // not recognised throws CultureNotFoundException during rendering. Because
                        // the value is a fresh object each time, the child counts as having
                        // changed parameters whenever the page re-renders.
                        builder2.AddAttribute(848, "Culture", new CultureInfo("ja-JP"));
                        builder2.AddAttribute(849, "Required", true);
                        builder2.AddAttribute(850, "ValidateFor", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.AddAttribute(851, "Value", _example.DateOfBirth);
                        builder2.AddAttribute(852, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<DateTime?>(this,
                                __value => _example.DateOfBirth = __value, _example.DateOfBirth));
                        builder2.AddAttribute(853, "ValueExpression", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(854, "\r\n                        ");
                        builder2.OpenElement(855, "div");
                        builder2.AddAttribute(856, "class", "row");
                        builder2.OpenElement(858, "div");
                        builder2.AddAttribute(859, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.DateInputCulture>(861);
                        builder2.AddAttribute(862, "DisplayName", "Date Of Birth in English AU Culture ('en-AU')");
                        // Same binding as the other date inputs, with the en-AU culture passed in.
                        builder2.AddAttribute(863, "Culture", new CultureInfo("en-AU"));
                        builder2.AddAttribute(864, "Required", true);
                        builder2.AddAttribute(865, "ValidateFor", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.AddAttribute(866, "Value", _example.DateOfBirth);
                        builder2.AddAttribute(867, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<DateTime?>(this,
                                __value => _example.DateOfBirth = __value, _example.DateOfBirth));
                        builder2.AddAttribute(868, "ValueExpression", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(869, "\r\n                            ");
                        builder2.OpenElement(870, "div");
                        builder2.AddAttribute(871, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.DateInputCulture>(873);
                        builder2.AddAttribute(874, "DisplayName", "Date Of Birth in English US Culture ('en-US')");
                        // Same binding again with en-US, so the same DateOfBirth value can be
                        // compared across several cultures at once.
                        builder2.AddAttribute(875, "Culture", new CultureInfo("en-US"));
                        builder2.AddAttribute(876, "Required", true);
                        builder2.AddAttribute(877, "ValidateFor", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.AddAttribute(878, "Value", _example.DateOfBirth);
                        builder2.AddAttribute(879, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<DateTime?>(this,
                                __value => _example.DateOfBirth = __value, _example.DateOfBirth));
                        builder2.AddAttribute(880, "ValueExpression", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(881, "\r\n                        ");
                        builder2.OpenElement(882, "div");
                        builder2.AddAttribute(883, "class", "row");
                        builder2.OpenElement(885, "div");
                        builder2.AddAttribute(886, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.DateInputCulture>(888);
                        builder2.AddAttribute(889, "DisplayName",
                            "Date Of Birth with Min and Max: 2020-01-01 to 2030-01-01");
                        builder2.AddAttribute(890, "Required", true);
                        builder2.AddAttribute(891, "ValidateFor", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        // MinDate and MaxDate are DateTime values parsed from ISO-form strings on
                        // each render. This sample shares DateOfBirth with every other date input,
                        // so a date already picked elsewhere may fall outside its range.
                        builder2.AddAttribute(892, "MinDate", DateTime.Parse("2020-01-01"));
                        builder2.AddAttribute(893, "MaxDate", DateTime.Parse("2030-01-01"));
                        builder2.AddAttribute(894, "Value", _example.DateOfBirth);
                        builder2.AddAttribute(895, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<DateTime?>(this,
                                __value => _example.DateOfBirth = __value, _example.DateOfBirth));
                        builder2.AddAttribute(896, "ValueExpression", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(897, "\r\n                            ");
                        builder2.OpenElement(898, "div");
                        builder2.AddAttribute(899, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.DateInputCulture>(901);
                        builder2.AddAttribute(902, "DisplayName", "Date Of Birth disabled ");
                        builder2.AddAttribute(903, "Required", true);
                        builder2.AddAttribute(904, "ValidateFor", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        // Disabled date input. It is still bound, so it shows the shared
                        // DateOfBirth value.
                        builder2.AddAttribute(905, "Disabled", true);
                        builder2.AddAttribute(906, "Value", _example.DateOfBirth);
                        builder2.AddAttribute(907, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<DateTime?>(this,
                                __value => _example.DateOfBirth = __value, _example.DateOfBirth));
                        builder2.AddAttribute(908, "ValueExpression", (Expression<Func<DateTime?>>)(() => _example.DateOfBirth));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(909, "\r\n                        ");
                        builder2.OpenElement(910, "div");
                        builder2.AddAttribute(911, "class", "row");
                        builder2.OpenElement(913, "div");
                        builder2.AddAttribute(914, "class", "col-12");
                        builder2.OpenComponent<Evberel.Components.Client.Button>(916);
                        // The only Button in the page given Type Submit, placed inside this
                        // EditForm. The EditForm receives no submit handler, so a submit only
                        // triggers the form's own validation.
                        builder2.AddAttribute(917, "Type", Evberel.Components.Client.ButtonType.Submit);
                        builder2.AddAttribute(918, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                                { builder3.AddContent(919, "Submit"); }
                            ));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.CloseElement();
                    }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(920, "\r\n\r\n        ");
            builder.OpenElement(921, "div");
            builder.AddAttribute(922, "class", "sb-card");
            builder.OpenElement(924, "div");
            builder.AddAttribute(925, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(927);
            builder.AddAttribute(928, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(929, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(930, "Text Field Icon Support"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(931, "\r\n\r\n            ");
            builder.OpenElement(932, "div");
            builder.AddAttribute(933, "class", "flex-w-gap flex-d");
            // Text Field Icon Support card: a form over _searchExample with two text inputs that
            // differ in IconPosition, label and the Required flag.
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(935);
            builder.AddAttribute(936, "Model", _searchExample);
            builder.AddAttribute(937, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((
                    context) => (builder2) =>
                    {
                        builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(938);
                        builder2.CloseComponent();
                        builder2.AddMarkupContent(939, "\r\n                    ");
                        builder2.OpenElement(940, "div");
                        builder2.AddAttribute(941, "class", "container");
                        builder2.OpenElement(943, "div");
                        builder2.AddAttribute(944, "class", "row");
                        builder2.OpenElement(946, "div");
                        builder2.AddAttribute(947, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.TextInput>(949);
                        builder2.AddAttribute(950, "DisplayName", "Start Position");
                        builder2.AddAttribute(951, "Required", true);
                        builder2.AddAttribute(952, "ValidateFor", (Expression<Func<string>>)(() => _searchExample.SearchTerm));
                        // Icon takes bare SVG path markup as a string; IconPosition.Start places
                        // it at the start of the field.
                        builder2.AddAttribute(953, "Icon",
                            "<path fill=\"currentColor\" d=\"M16.781 15.678h.326l6.397 6.397a1.01 1.01 0 0 1-1.43 1.429l-6.455-6.456-.124-.125-.14.108a9.4 9.4 0 1 1 1.676-1.675l-.25.322ZM9.601 17A7.4 7.4 0 1 0 9.6 2.2a7.4 7.4 0 0 0 0 14.8Z\" />");
                        builder2.AddAttribute(954, "IconPosition", IconPosition.Start);
                        builder2.AddAttribute(955, "Value", _searchExample.SearchTerm);
                        builder2.AddAttribute(956, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<string>(this,
                                __value => _searchExample.SearchTerm = __value, _searchExample.SearchTerm));
                        builder2.AddAttribute(957, "ValueExpression",
                            (Expression<Func<string>>)(() => _searchExample.SearchTerm));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.AddMarkupContent(958, "\r\n                            ");
                        builder2.OpenElement(959, "div");
                        builder2.AddAttribute(960, "class", "col-12 col-md-6");
                        builder2.OpenComponent<Evberel.Components.Client.TextInput>(962);
                        builder2.AddAttribute(963, "DisplayName", "End Position");
                        // The End Position input binds the same _searchExample.SearchTerm as Start
                        // Position, so typing in one updates the other on the next render. Only
                        // the first passes Required.
                        builder2.AddAttribute(964, "ValidateFor", (Expression<Func<string>>)(() => _searchExample.SearchTerm));
                        builder2.AddAttribute(965, "Icon",
                            "<path fill=\"currentColor\" d=\"M16.781 15.678h.326l6.397 6.397a1.01 1.01 0 0 1-1.43 1.429l-6.455-6.456-.124-.125-.14.108a9.4 9.4 0 1 1 1.676-1.675l-.25.322ZM9.601 17A7.4 7.4 0 1 0 9.6 2.2a7.4 7.4 0 0 0 0 14.8Z\" />");
                        // IconPosition.End is the only difference in how the icon is placed; the
                        // path string is the same as above.
                        builder2.AddAttribute(966, "IconPosition", IconPosition.End);
                        builder2.AddAttribute(967, "Value", _searchExample.SearchTerm);
                        builder2.AddAttribute(968, "ValueChanged",
                            Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<string>(this,
                                __value => _searchExample.SearchTerm = __value, _searchExample.SearchTerm));
                        builder2.AddAttribute(969, "ValueExpression",
                            (Expression<Func<string>>)(() => _searchExample.SearchTerm));
                        builder2.CloseComponent();
                        builder2.CloseElement();
                        builder2.CloseElement();
                        builder2.CloseElement();
                    }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(970, "\r\n\r\n        ");
            builder.OpenElement(971, "div");
            builder.AddAttribute(972, "class", "sb-card");
            builder.OpenElement(974, "div");
            builder.AddAttribute(975, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(977);
            builder.AddAttribute(978, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(979, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(980, "Stepper"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(981, "\r\n\r\n            ");
            builder.OpenElement(982, "div");
            builder.AddAttribute(983, "class", "flex-w-gap flex-d");
            // Stepper card. ActiveKey is a string that names one of the StepperStep Key strings,
            // so the first three samples mark steps 1, 2 and 3 of the same three labels as active.
            builder.OpenComponent<Evberel.Components.Client.Stepper>(985);
            builder.AddAttribute(986, "ActiveKey", "1");
            builder.AddAttribute(987, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(988);
                    builder2.AddAttribute(989, "Key", "1");
                    builder2.AddAttribute(990, "Label", "Select Product");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(991, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(992);
                    builder2.AddAttribute(993, "Key", "2");
                    builder2.AddAttribute(994, "Label", "Guest Details");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(995, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(996);
                    builder2.AddAttribute(997, "Key", "3");
                    builder2.AddAttribute(998, "Label", "Review & Pay");
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(999, "\r\n\r\n                ");
            // Same three steps with ActiveKey 2, the middle step.
            builder.OpenComponent<Evberel.Components.Client.Stepper>(1000);
            builder.AddAttribute(1001, "ActiveKey", "2");
            builder.AddAttribute(1002, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1003);
                    builder2.AddAttribute(1004, "Key", "1");
                    builder2.AddAttribute(1005, "Label", "Select Product");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1006, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1007);
                    builder2.AddAttribute(1008, "Key", "2");
                    builder2.AddAttribute(1009, "Label", "Guest Details");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1010, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1011);
                    builder2.AddAttribute(1012, "Key", "3");
                    builder2.AddAttribute(1013, "Label", "Review & Pay");
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(1014, "\r\n                ");
            // Same three steps with ActiveKey 3, the last step.
            builder.OpenComponent<Evberel.Components.Client.Stepper>(1015);
            builder.AddAttribute(1016, "ActiveKey", "3");
            builder.AddAttribute(1017, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1018);
                    builder2.AddAttribute(1019, "Key", "1");
                    builder2.AddAttribute(1020, "Label", "Select Product");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1021, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1022);
                    builder2.AddAttribute(1023, "Key", "2");
                    builder2.AddAttribute(1024, "Label", "Guest Details");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1025, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1026);
                    builder2.AddAttribute(1027, "Key", "3");
                    builder2.AddAttribute(1028, "Label", "Review & Pay");
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(1029, "\r\n\r\n                ");
            // A four-step stepper with ActiveKey 3, which is the third of the four keys.
            builder.OpenComponent<Evberel.Components.Client.Stepper>(1030);
            builder.AddAttribute(1031, "ActiveKey", "3");
            builder.AddAttribute(1032, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1033);
                    builder2.AddAttribute(1034, "Key", "1");
                    builder2.AddAttribute(1035, "Label", "Step One");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1036, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1037);
                    builder2.AddAttribute(1038, "Key", "2");
                    builder2.AddAttribute(1039, "Label", "Step Two");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1040, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1041);
                    builder2.AddAttribute(1042, "Key", "3");
                    builder2.AddAttribute(1043, "Label", "Step Three");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1044, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1045);
                    builder2.AddAttribute(1046, "Key", "4");
                    builder2.AddAttribute(1047, "Label", "Step Four");
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(1048, "\r\n\r\n                ");
            // A two-step stepper whose ActiveKey 1 is its first step.
            builder.OpenComponent<Evberel.Components.Client.Stepper>(1049);
            builder.AddAttribute(1050, "ActiveKey", "1");
            builder.AddAttribute(1051, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1052);
                    builder2.AddAttribute(1053, "Key", "1");
                    builder2.AddAttribute(1054, "Label", "Step One");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1055, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1056);
                    builder2.AddAttribute(1057, "Key", "2");
                    builder2.AddAttribute(1058, "Label", "Step Two");
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(1059, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Stepper>(1060);
            builder.AddAttribute(1061, "ActiveKey", "1");
            // Compact samples: the three-step stepper again with Compact true, and ActiveKey 1, 2
            // and 3 in turn.
            builder.AddAttribute(1062, "Compact", true);
            builder.AddAttribute(1063, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1064);
                    builder2.AddAttribute(1065, "Key", "1");
                    builder2.AddAttribute(1066, "Label", "Select Product");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1067, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1068);
                    builder2.AddAttribute(1069, "Key", "2");
                    builder2.AddAttribute(1070, "Label", "Guest Details");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1071, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1072);
                    builder2.AddAttribute(1073, "Key", "3");
                    builder2.AddAttribute(1074, "Label", "Review & Pay");
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(1075, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Stepper>(1076);
            builder.AddAttribute(1077, "ActiveKey", "2");
            builder.AddAttribute(1078, "Compact", true);
            builder.AddAttribute(1079, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1080);
                    builder2.AddAttribute(1081, "Key", "1");
                    builder2.AddAttribute(1082, "Label", "Select Product");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1083, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1084);
                    builder2.AddAttribute(1085, "Key", "2");
                    builder2.AddAttribute(1086, "Label", "Guest Details");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1087, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1088);
                    builder2.AddAttribute(1089, "Key", "3");
                    builder2.AddAttribute(1090, "Label", "Review & Pay");
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(1091, "\r\n\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Stepper>(1092);
            builder.AddAttribute(1093, "ActiveKey", "3");
            builder.AddAttribute(1094, "Compact", true);
            builder.AddAttribute(1095, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1096);
                    builder2.AddAttribute(1097, "Key", "1");
                    builder2.AddAttribute(1098, "Label", "Select Product");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1099, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1100);
                    builder2.AddAttribute(1101, "Key", "2");
                    builder2.AddAttribute(1102, "Label", "Guest Details");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1103, "\r\n                    ");
                    builder2.OpenComponent<Evberel.Components.Client.StepperStep>(1104);
                    builder2.AddAttribute(1105, "Key", "3");
                    builder2.AddAttribute(1106, "Label", "Review & Pay");
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1107, "\r\n\r\n        ");
            builder.OpenElement(1108, "div");
            builder.AddAttribute(1109, "class", "sb-card");
            builder.OpenElement(1111, "div");
            builder.AddAttribute(1112, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1114);
            builder.AddAttribute(1115, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1116, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1117, "Product Card Tag"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1118, "\r\n\r\n            ");
            builder.OpenElement(1119, "div");
            builder.AddAttribute(1120, "class", "flex-w-gap flex-d");
            builder.OpenComponent<Evberel.Components.Client.Text>(1122);
            builder.AddAttribute(1123, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1124, "TODO: Checkout"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1125, "\r\n\r\n        ");
            builder.OpenElement(1126, "div");
            builder.AddAttribute(1127, "class", "sb-card");
            builder.OpenElement(1129, "div");
            builder.AddAttribute(1130, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1132);
            builder.AddAttribute(1133, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1134, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1135, "Banner"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1136, "\r\n\r\n            ");
            builder.OpenElement(1137, "div");
            builder.AddAttribute(1138, "class", "flex-w-gap");
            // Banner card: two buttons whose OnClick handlers are OpenSuccessBanner and
            // OpenErrorBanner. As with every callback on this page, the page re-renders once the
            // handler finishes.
            builder.OpenComponent<Evberel.Components.Client.Button>(1140);
            builder.AddAttribute(1141, "OnClick",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this, OpenSuccessBanner));
            builder.AddAttribute(1142, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1143, "Open Success Banner"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1144, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(1145);
            builder.AddAttribute(1146, "OnClick",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this, OpenErrorBanner));
            builder.AddAttribute(1147, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1148, "Open Error Banner"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1149, "\r\n\r\n        ");
            builder.OpenElement(1150, "div");
            builder.AddAttribute(1151, "class", "sb-card");
            builder.OpenElement(1153, "div");
            builder.AddAttribute(1154, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1156);
            builder.AddAttribute(1157, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1158, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1159, "Modal"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1160, "\r\n\r\n            ");
            builder.OpenElement(1161, "div");
            builder.AddAttribute(1162, "class", "flex-w-gap flex-wrap");
            // Modal card: three buttons calling OpenInfoModal, OpenActionModal and
            // OpenRequiredModal. Each handler is passed as a method group and wrapped by the
            // factory with this component as receiver.
            builder.OpenComponent<Evberel.Components.Client.Button>(1164);
            builder.AddAttribute(1165, "OnClick",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this, OpenInfoModal));
            builder.AddAttribute(1166, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1167, "Open Info Modal"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1168, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(1169);
            builder.AddAttribute(1170, "OnClick",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this, OpenActionModal));
            builder.AddAttribute(1171, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1172, "Open Action Modal"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1173, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Button>(1174);
            builder.AddAttribute(1175, "OnClick",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(
                    this, OpenRequiredModal));
            builder.AddAttribute(1176, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1177, "Open Required Modal"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1178, "\r\n\r\n        ");
            builder.OpenElement(1179, "div");
            builder.AddAttribute(1180, "class", "sb-card");
            builder.OpenElement(1182, "div");
            builder.AddAttribute(1183, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1185);
            builder.AddAttribute(1186, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1187, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1188, "Icon Button"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1189, "\r\n\r\n            ");
            builder.OpenElement(1190, "div");
            builder.AddAttribute(1191, "class", "flex-w-gap flex-d");
            // Icon Button card: the same path markup twice, first with no Href and then, below,
            // with Href "#".
            builder.OpenComponent<Evberel.Components.Client.IconButton>(1193);
            builder.AddAttribute(1194, "Markup",
                "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z\" clip-rule=\"evenodd\"/>");
            builder.CloseComponent();
            builder.AddMarkupContent(1195, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.IconButton>(1196);
            builder.AddAttribute(1197, "Markup",
                "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z\" clip-rule=\"evenodd\"/>");
            // Adding Href is the only difference from the button above, so the pair shows the
            // component with and without a link target.
            builder.AddAttribute(1198, "Href", "#");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1199, "\r\n\r\n        ");
            builder.OpenElement(1200, "div");
            builder.AddAttribute(1201, "class", "sb-card");
            builder.OpenElement(1203, "div");
            builder.AddAttribute(1204, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1206);
            builder.AddAttribute(1207, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1208, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1209, "Text Button"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1210, "\r\n\r\n            ");
            builder.OpenElement(1211, "div");
            builder.AddAttribute(1212, "class", "flex-w-gap flex-d");
            builder.OpenComponent<Evberel.Components.Client.Text>(1214);
            builder.AddAttribute(1215, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1216, "A simple button with an OnClick event that shows nice text!"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1217, "\r\n                ");
            // Text Button card. The TextButton gets its label through the Text parameter rather
            // than through ChildContent.
            builder.OpenComponent<Evberel.Components.Client.TextButton>(1218);
            builder.AddAttribute(1219, "Text", "Fire action");
            // Casting this to object selects the factory overload that takes an object receiver
            // and a plain Action, which produces a non-generic EventCallback. The handler only
            // writes a line to the console.
            builder.AddAttribute(1220, "OnClick",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this,
                    () => Console.WriteLine("Wire me up!")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1221, "\r\n\r\n        ");
            builder.OpenElement(1222, "div");
            builder.AddAttribute(1223, "class", "sb-card");
            builder.OpenElement(1225, "div");
            builder.AddAttribute(1226, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1228);
            builder.AddAttribute(1229, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1230, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1231, "Info Button"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1232, "\r\n\r\n            ");
            builder.OpenElement(1233, "div");
            builder.AddAttribute(1234, "class", "flex-w-gap flex-d");
            builder.OpenElement(1236, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1238);
            builder.AddAttribute(1239, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1240, "Normal"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1241, "\r\n                    ");
            // Info Button card: two InfoButtons with the same Title and Content. The second also
            // passes ButtonText, so the pair differs only by that text.
            builder.OpenComponent<Evberel.Components.Client.InfoButton>(1242);
            builder.AddAttribute(1243, "Title", "More Info");
            builder.AddAttribute(1244, "Content", "More infomation here");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1245, "\r\n                ");
            builder.OpenElement(1246, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1248);
            builder.AddAttribute(1249, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1250, "With Text"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1251, "\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.InfoButton>(1252);
            builder.AddAttribute(1253, "Title", "More Info");
            builder.AddAttribute(1254, "Content", "More infomation here");
            builder.AddAttribute(1255, "ButtonText", "More info");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1256, "\r\n\r\n        ");
            builder.OpenElement(1257, "div");
            builder.AddAttribute(1258, "class", "sb-card");
            builder.OpenElement(1260, "div");
            builder.AddAttribute(1261, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1263);
            builder.AddAttribute(1264, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1265, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1266, "Quantity Editor"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1267, "\r\n\r\n            ");
            builder.OpenElement(1268, "div");
            builder.AddAttribute(1269, "class", "flex-w-gap flex-d");
            builder.OpenElement(1271, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1273);
            builder.AddAttribute(1274, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1275, "Normal"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1276, "\r\n                    ");
            // Quantity Editor card. The first editor passes no parameters and so shows the
            // editor's defaults.
            builder.OpenComponent<Evberel.Components.Client.QuantityEditor>(1277);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1278, "\r\n                ");
            builder.OpenElement(1279, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1281);
            builder.AddAttribute(1282, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddMarkupContent(1283, "Min & Max"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1284, "\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.QuantityEditor>(1285);
            // Min and Max are cast to decimal so that the boxed values have that type, because
            // component parameters are assigned without numeric conversion. With Min 0 and Max
            // editorMax, the range is 0 to 5.
            builder.AddAttribute(1286, "Min", (decimal)0);
            builder.AddAttribute(1287, "Max", (decimal)editorMax);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1288, "\r\n                ");
            builder.OpenElement(1289, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1291);
            builder.AddAttribute(1292, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1293, "Step Amount"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1294, "\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.QuantityEditor>(1295);
            // StepAmount of 5, cast to decimal for the same reason. No range is given, so only the
            // step differs from the default editor.
            builder.AddAttribute(1296, "StepAmount", (decimal)5);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1297, "\r\n                ");
            builder.OpenElement(1298, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1300);
            builder.AddAttribute(1301, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1302, "Step Amount, Decimal"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1303, "\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.QuantityEditor>(1304);
            // (decimal)1.75 converts a double literal; 1.75 is exactly representable, so the
            // decimal is exactly 1.75. Four steps from 0 reach 7.
            builder.AddAttribute(1305, "StepAmount", (decimal)1.75);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1306, "\r\n                ");
            builder.OpenElement(1307, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1309);
            builder.AddAttribute(1310, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1311, "Unit"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1312, "\r\n                    ");
            // Unit Kg is a plain string parameter; this sample keeps every other default.
            builder.OpenComponent<Evberel.Components.Client.QuantityEditor>(1313);
            builder.AddAttribute(1314, "Unit", "Kg");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1315, "\r\n                ");
            builder.OpenElement(1316, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1318);
            builder.AddAttribute(1319, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1320, "All"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1321, "\r\n                    ");
            // All options combined: range 0 to allMax, that is 0 to 2, step 0.25 and unit Kg.
            // Going from 0 to the maximum takes 2 divided by 0.25, that is 8 steps.
            builder.OpenComponent<Evberel.Components.Client.QuantityEditor>(1322);
            builder.AddAttribute(1323, "Min", (decimal)0);
            builder.AddAttribute(1324, "Max", (decimal)allMax);
            builder.AddAttribute(1325, "StepAmount", (decimal)0.25);
            builder.AddAttribute(1326, "Unit", "Kg");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1327, "\r\n\r\n        ");
            builder.OpenElement(1328, "div");
            builder.AddAttribute(1329, "class", "sb-card");
            builder.OpenElement(1331, "div");
            builder.AddAttribute(1332, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1334);
            builder.AddAttribute(1335, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1336, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1337, "Divider"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1338, "\r\n\r\n            ");
            builder.OpenElement(1339, "div");
            builder.AddAttribute(1340, "class", "flex-w-gap flex-d");
            builder.OpenElement(1342, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1344);
            builder.AddAttribute(1345, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1346, "Normal"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1347, "\r\n                    ");
            // Divider card: a plain divider, then CenterText OR alone, with DashedLine, with
            // AlignTextToLeft, and with both flags together.
            builder.OpenComponent<Evberel.Components.Client.Divider>(1348);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1349, "\r\n                ");
            builder.OpenElement(1350, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1352);
            builder.AddAttribute(1353, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1354, "With Text "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1355, "\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.Divider>(1356);
            // CenterText passes the word shown on the line; every later divider in this card
            // reuses OR so that only the flags differ.
            builder.AddAttribute(1357, "CenterText", "OR");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1358, "\r\n                ");
            builder.OpenElement(1359, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1361);
            builder.AddAttribute(1362, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1363, "Dashed "); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1364, "\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.Divider>(1365);
            builder.AddAttribute(1366, "CenterText", "OR");
            builder.AddAttribute(1367, "DashedLine", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1368, "\r\n                ");
            builder.OpenElement(1369, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1371);
            builder.AddAttribute(1372, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1373, "Left Aligned Text"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1374, "\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.Divider>(1375);
            builder.AddAttribute(1376, "CenterText", "OR");
            builder.AddAttribute(1377, "AlignTextToLeft", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1378, "\r\n                ");
            builder.OpenElement(1379, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1381);
            builder.AddAttribute(1382, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1383, "Dashed and Left Aligned Text"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1384, "\r\n                    ");
            builder.OpenComponent<Evberel.Components.Client.Divider>(1385);
            // The last sample sets DashedLine and AlignTextToLeft together, completing the four
            // combinations of the two flags.
            builder.AddAttribute(1386, "CenterText", "OR");
            builder.AddAttribute(1387, "DashedLine", true);
            builder.AddAttribute(1388, "AlignTextToLeft", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1389, "\r\n\r\n        ");
            builder.OpenElement(1390, "div");
            builder.AddAttribute(1391, "class", "sb-card");
            builder.OpenElement(1393, "div");
            builder.AddAttribute(1394, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1396);
            builder.AddAttribute(1397, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1398, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1399, "Promo Code"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1400, "\r\n\r\n            ");
            builder.OpenElement(1401, "div");
            builder.AddAttribute(1402, "class", "flex-w-gap flex-d");
            // PromoCode binds two-way to _promoCode through Value and ValueChanged only. No
            // ValueExpression is passed, and it sits outside any EditForm, so no member expression
            // is available for validation.
            builder.OpenComponent<Evberel.Components.Client.PromoCode>(1404);
            builder.AddAttribute(1405, "PlaceHolder", "Promo code");
            builder.AddAttribute(1406, "ButtonText", "APPLY");
            builder.AddAttribute(1407, "Value", _promoCode);
            // The trailing _promoCode argument is used only for type inference. The lambda stores
            // the new code, and the page re-renders so that Value receives it.
            builder.AddAttribute(1408, "ValueChanged",
                Microsoft.AspNetCore.Components.EventCallback.Factory.CreateInferred<string>(this,
                    __value => _promoCode = __value, _promoCode));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1409, "\r\n\r\n        ");
            builder.OpenElement(1410, "div");
            builder.AddAttribute(1411, "class", "sb-card");
            builder.OpenElement(1413, "div");
            builder.AddAttribute(1414, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1416);
            // Class p-0 is passed to Text as a parameter alongside Typography. The Card section
            // below passes the same class for its title and intro.
            builder.AddAttribute(1417, "Class", "p-0");
            builder.AddAttribute(1418, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1419, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1420, "Quantity Stepper"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1421, "\r\n\r\n            ");
            builder.OpenElement(1422, "div");
            builder.AddAttribute(1423, "class", "flex-w-gap flex-d");
            builder.OpenElement(1425, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1427);
            builder.AddAttribute(1428, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1429, "Stepper with A max and min value set."); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1430, "\r\n                    ");
            // QuantityStepper with a range of 0 to stepperMax, that is 0 to 10, and a step of
            // decimal.One, so ten steps separate the two ends.
            builder.OpenComponent<Evberel.Components.Client.QuantityStepper>(1431);
            builder.AddAttribute(1432, "Min", (decimal)0);
            builder.AddAttribute(1433, "StepAmount", decimal.One);
            builder.AddAttribute(1434, "Max", (decimal)stepperMax);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1435, "\r\n\r\n                ");
            builder.OpenElement(1436, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1438);
            builder.AddAttribute(1439, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1440, "Stepper with increment and decrement set to 10."); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1441, "\r\n                    ");
            // Only StepAmount is set, to 10, so the stepper's own defaults apply to everything
            // else, including its range.
            builder.OpenComponent<Evberel.Components.Client.QuantityStepper>(1442);
            builder.AddAttribute(1443, "StepAmount", (decimal)10);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1444, "\r\n\r\n    ");
            builder.OpenElement(1445, "div");
            builder.AddAttribute(1446, "class", "sb-card");
            builder.OpenElement(1448, "div");
            builder.AddAttribute(1449, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1451);
            builder.AddAttribute(1452, "Class", "p-0");
            builder.AddAttribute(1453, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1454, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1455, "Card"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1456, "\r\n        ");
            // Intro text for the Card section, placed between the title and the row of examples.
            builder.OpenComponent<Evberel.Components.Client.Text>(1457);
            builder.AddAttribute(1458, "Class", "p-0");
            builder.AddAttribute(1459, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1460, "The card provides a title and card content to allow the developer to flexibly provide their own components they wish to render in the card."); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1461, "\r\n        ");
            builder.OpenElement(1462, "div");
            // Row holding the three card examples, with classes for a column layout that switches
            // to a row at the lg breakpoint.
            builder.AddAttribute(1463, "class", "flex-w-gap flex-column flex-lg-row");
            builder.OpenElement(1465, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1467);
            builder.AddAttribute(1468, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1469, "Basic Card Example"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1470, "\r\n                ");
            // Basic Card. CardTitle is raw markup, a bold name plus a span, and CardContent is a
            // single Text. Title and body are separate fragment parameters, so either can be
            // replaced without touching the other.
            builder.OpenComponent<Evberel.Components.Client.Card>(1471);
            builder.AddAttribute(1472, "CardTitle",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.AddMarkupContent(1473, "<b>Mocha</b> ");
                    builder2.AddMarkupContent(1474, "<span>(Medium) (Soy)</span>");
                }));
            builder.AddAttribute(1475, "CardContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.Text>(1476);
                    builder2.AddAttribute(1477, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddMarkupContent(1478,
                                "\r\n                            Although a mocha is often interpreted differently across the world, the basis is that a shot of espresso is combined with a chocolate powder or syrup, followed by milk or cream. It is a variant of a latte, in the sense that it is often 1/3 espresso and 2/3 steamed milk\r\n                        ");
                        }));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1479, "\r\n            ");
            builder.OpenElement(1480, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1482);
            builder.AddAttribute(1483, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1484, "Disable Default Padding"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1485, "\r\n                ");
            // This Card passes PaddingDisabled, so its body supplies its own spacing through p-3
            // divs. The second div also carries the bg-evberel-grey class.
            builder.OpenComponent<Evberel.Components.Client.Card>(1486);
            builder.AddAttribute(1487, "PaddingDisabled", true);
            builder.AddAttribute(1488, "CardTitle",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.AddMarkupContent(1489, "<b>Latte</b> ");
                    builder2.AddMarkupContent(1490, "<span>(Small) (Skim Milk)</span>");
                }));
            builder.AddAttribute(1491, "CardContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenElement(1492, "div");
                    builder2.AddAttribute(1493, "class", "p-3");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(1495);
                    builder2.AddAttribute(1496, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddMarkupContent(1497,
                                "\r\n                                What exactly is in a latte?\r\n                                Image result for Latte\r\n                                What Is In a Latte? A latte begins with the same base — a single or double shot of espresso.\r\n                            ");
                        }));
                    builder2.CloseComponent();
                    builder2.CloseElement();
                    builder2.AddMarkupContent(1498, "\r\n                        ");
                    builder2.OpenElement(1499, "div");
                    builder2.AddAttribute(1500, "class", "p-3 bg-evberel-grey");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(1502);
                    builder2.AddAttribute(1503, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddMarkupContent(1504,
                                "\r\n                                This espresso is then combined with several ounces of steamed milk to create a rich, creamy beverage that has a more subtle espresso taste. The typical ratio for espresso to steamed milk is about 1-to-2.\r\n                            ");
                        }));
                    builder2.CloseComponent();
                    builder2.CloseElement();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1505, "\r\n            ");
            builder.OpenElement(1506, "div");
            builder.OpenComponent<Evberel.Components.Client.Text>(1508);
            builder.AddAttribute(1509, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                    { builder2.AddContent(1510, "A More Involved Title Render Fragment Example"); }
                ));
            builder.CloseComponent();
            builder.AddMarkupContent(1511, "\r\n                ");
            builder.OpenComponent<Evberel.Components.Client.Card>(1512);
            builder.AddAttribute(1513, "PaddingDisabled", true);
            builder.AddAttribute(1514, "CardTitle",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    // A richer title: a flex row with an image and text group on one side and an
                    // IconButton of Size 20 on the other, spread apart by justify-content-between.
                    builder2.OpenElement(1515, "div");
                    builder2.AddAttribute(1516, "class", "d-flex justify-content-between align-items-center");
                    // The title image is loaded from an external random-image address, so what it
                    // shows can differ between loads. The whole group is one raw markup frame.
                    builder2.AddMarkupContent(1518,
                        "<div class=\"d-flex align-items-center\"><img class=\"card-example__title-image\" src=\"https://picsum.photos/200\">\r\n                                <span><b>Starbucks</b> <span>(Venti) (Artisanal Milk)</span></span></div>\r\n                            ");
                    builder2.OpenComponent<Evberel.Components.Client.IconButton>(1519);
                    builder2.AddAttribute(1520, "Size", 20);
                    builder2.AddAttribute(1521, "Markup",
                        "<path fill=\"currentColor\" d=\"M24 12a12 12 0 1 1-24 0 12 12 0 0 1 24 0ZM8.031 6.969a.751.751 0 1 0-1.062 1.062L10.939 12l-3.97 3.969a.75.75 0 1 0 1.062 1.062L12 13.061l3.969 3.97a.752.752 0 0 0 1.062-1.062L13.061 12l3.97-3.969a.753.753 0 0 0-.244-1.225.751.751 0 0 0-.818.163L12 10.939 8.031 6.97Z\"/>");
                    builder2.CloseComponent();
                    builder2.CloseElement();
                }));
            builder.AddAttribute(1522, "CardContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenElement(1523, "div");
                    builder2.AddAttribute(1524, "class", "p-3");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(1526);
                    builder2.AddAttribute(1527, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddMarkupContent(1528,
                                "Some people use the term “gourmet” to refer to any coffee which is made from 100% Arabica beans, instead of the less popular Robusta beans.");
                        }));
                    builder2.CloseComponent();
                    builder2.CloseElement();
                    builder2.AddMarkupContent(1529, "\r\n                        ");
                    builder2.OpenElement(1530, "div");
                    builder2.AddAttribute(1531, "class", "p-3 bg-evberel-grey");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(1533);
                    builder2.AddAttribute(1534, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.AddMarkupContent(1535,
                                "\r\n                                In general, any gourmet, Third Wave coffee, or specialty coffee is made from Arabica coffee beans.\r\n                            ");
                        }));
                    builder2.CloseComponent();
                    builder2.CloseElement();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1536, "\r\n\r\n         ");
            builder.OpenElement(1537, "div");
            builder.AddAttribute(1538, "class", "sb-card");
            builder.OpenElement(1540, "div");
            builder.AddAttribute(1541, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1543);
            builder.AddAttribute(1544, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1545, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1546, "Dropdown"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1547, "\r\n\r\n             ");
            builder.OpenElement(1548, "div");
            builder.AddAttribute(1549, "class", "flex-w-gap flex-row");
            // Dropdown card: three Dropdowns that differ only in ButtonVariant, Primary, Secondary
            // and Tertiary. Each holds one item with an Href and one with an OnClick, separated by
            // an hr added as raw markup.
            builder.OpenComponent<Evberel.Components.Client.Dropdown>(1551);
            builder.AddAttribute(1552, "ButtonLabel", "Dropdown");
            builder.AddAttribute(1553, "ButtonVariant", Variant.Primary);
            builder.AddAttribute(1554, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.DropdownItem>(1555);
                    builder2.AddAttribute(1556, "DropdownItemLabel", "Test 1");
                    builder2.AddAttribute(1557, "Href", "www.google.com");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1558, "\r\n                         <hr class=\"m-1\">\r\n                         ");
                    builder2.OpenComponent<Evberel.Components.Client.DropdownItem>(1559);
                    builder2.AddAttribute(1560, "DropdownItemLabel", "Test 2");
                    // The lambda calls OpenSuccessBanner, so this item triggers the same action as
                    // the Banner card's success button. The page re-renders after it runs.
                    builder2.AddAttribute(1561, "OnClick",
                        Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this,
                            () => OpenSuccessBanner()));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(1562, "\r\n                 \r\n                 ");
            // Second Dropdown: identical items, with ButtonVariant Secondary.
            builder.OpenComponent<Evberel.Components.Client.Dropdown>(1563);
            builder.AddAttribute(1564, "ButtonLabel", "Dropdown");
            builder.AddAttribute(1565, "ButtonVariant", Variant.Secondary);
            builder.AddAttribute(1566, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.DropdownItem>(1567);
                    builder2.AddAttribute(1568, "DropdownItemLabel", "Test 1");
                    builder2.AddAttribute(1569, "Href", "www.google.com");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1570, "\r\n                         <hr class=\"m-1\">\r\n                         ");
                    builder2.OpenComponent<Evberel.Components.Client.DropdownItem>(1571);
                    builder2.AddAttribute(1572, "DropdownItemLabel", "Test 2");
                    builder2.AddAttribute(1573, "OnClick",
                        Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this,
                            () => OpenSuccessBanner()));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.AddMarkupContent(1574, "\r\n                 \r\n                 ");
            // Third Dropdown: identical items, with ButtonVariant Tertiary.
            builder.OpenComponent<Evberel.Components.Client.Dropdown>(1575);
            builder.AddAttribute(1576, "ButtonLabel", "Dropdown");
            builder.AddAttribute(1577, "ButtonVariant", Variant.Tertiary);
            builder.AddAttribute(1578, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.DropdownItem>(1579);
                    builder2.AddAttribute(1580, "DropdownItemLabel", "Test 1");
                    builder2.AddAttribute(1581, "Href", "www.google.com");
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1582, "\r\n                         <hr class=\"m-1\">\r\n                         ");
                    builder2.OpenComponent<Evberel.Components.Client.DropdownItem>(1583);
                    builder2.AddAttribute(1584, "DropdownItemLabel", "Test 2");
                    builder2.AddAttribute(1585, "OnClick",
                        Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this,
                            () => OpenSuccessBanner()));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1586, "\r\n\r\n    ");
            builder.OpenElement(1587, "div");
            builder.AddAttribute(1588, "class", "sb-card");
            builder.OpenElement(1590, "div");
            builder.AddAttribute(1591, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1593);
            builder.AddAttribute(1594, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1595, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1596, "Advanced Dropdown"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1597, "\r\n\r\n            ");
            builder.OpenElement(1598, "div");
            builder.AddAttribute(1599, "class", "flex-w-gap flex-d");
            // AdvancedDropdown over DropdownItemExample, with its items taken from _dropdownItems.
            // Selection state lives in this page's _selectedId and not in the dropdown:
            // ItemSelected writes it and IsSelected reads it.
            builder.OpenComponent<Evberel.Components.Client.AdvancedDropdown<StoryBook.DropdownItemExample>>(1601);
            builder.AddAttribute(1602, "Items", _dropdownItems);
            // Stores the chosen item's Id. Because this component is the receiver, the page
            // re-renders, and IsSelected then reports true for the item with that Id, or for every
            // item sharing it if Ids repeat.
            builder.AddAttribute(1603, "ItemSelected",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<StoryBook.DropdownItemExample>(this,
                    (item) => { _selectedId = item.Id; }));
            // Called for each item to decide whether it counts as chosen. It compares by Id, so
            // two distinct objects with the same Id both count as selected.
            builder.AddAttribute(1604, "IsSelected",
                (Func<StoryBook.DropdownItemExample, bool>)((item) =>
                    item.Id == _selectedId));

            // Placeholder text passed as a plain string, alongside the two templates below.
            builder.AddAttribute(1605, "PlaceholderText", "Your saved guests");

            // SelectedTemplate shows the chosen item's Name as escaped text. context is the item
            // the dropdown passes to the template.
            builder.AddAttribute(1606, "SelectedTemplate",
                (Microsoft.AspNetCore.Components.RenderFragment<StoryBook.DropdownItemExample>)((
                    context) => (builder2) => { builder2.AddContent(1607, context.Name); }));

            // ItemTemplate renders each option as a round 20 by 20 external image followed by the
            // Name in a p element. The image address is the same for every item, and the Name is
            // escaped text.
            builder.AddAttribute(1608, "ItemTemplate",
                (Microsoft.AspNetCore.Components.RenderFragment<StoryBook.DropdownItemExample>)((
                    context) => (builder2) =>
                {
                    builder2.AddMarkupContent(1609,
                        "<img src=\"https://picsum.photos/20\" style=\"width:20px;height:20px;object-fit:cover;border-radius:50%;\">\r\n                        ");
                    builder2.OpenElement(1610, "p");
                    builder2.AddAttribute(1611, "class", "m-0 ps-1");
                    builder2.AddContent(1613, context.Name);
                    builder2.CloseElement();
                }));

            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1614, "\r\n\r\n        ");
            builder.OpenElement(1615, "div");
            builder.AddAttribute(1616, "class", "sb-card");
            builder.OpenElement(1618, "div");
            builder.AddAttribute(1619, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1621);
            builder.AddAttribute(1622, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1623, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1624, "Radio Card Select"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1625, "\r\n\r\n            ");
            builder.OpenElement(1626, "div");
            builder.AddAttribute(1627, "class", "flex-w-gap flex-d");
            // RadioCard over string, with the current choice kept in _selectedRadioItem.
            // IsSelected compares each option's value with it, and OptionSelected stores the value
            // picked.
            builder.OpenComponent<Evberel.Components.Client.RadioCard<string>>(1629);
            builder.AddAttribute(1630, "Title", "Select Payment Type");
            // Uses string ==, which compares contents, so an option shows as chosen only while its
            // Value equals _selectedRadioItem exactly, including letter case.
            builder.AddAttribute(1631, "IsSelected",
                (Func<string, bool>)((o) =>
                    o == _selectedRadioItem));
            // Stores the value passed to OptionSelected. The page then re-renders, so IsSelected
            // sees the new choice.
            builder.AddAttribute(1632, "OptionSelected",
                Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this,
                    (o) => { _selectedRadioItem = o; }));
            builder.AddAttribute(1633, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    // The first option has Value credit. Its Icon fragment holds both the icon and
                    // the option's text, so the whole visible row is passed through that one
                    // parameter.
                    builder2.OpenComponent<Evberel.Components.Client.RadioCardOption<string>>(1634);
                    builder2.AddAttribute(1635, "Value", "credit");
                    builder2.AddAttribute(1636, "Icon",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.OpenComponent<Evberel.Components.Client.Icon>(1637);
                            builder3.AddAttribute(1638, "Markup",
                                "<path fill=\"currentColor\" d=\"M22.096 0H.845C.393 0 .028.386.028.864v4.318h22.885V.864c0-.478-.365-.864-.817-.864ZM.028 18.136c0 .478.365.864.817.864h21.25c.453 0 .818-.386.818-.864V7.556H.028v10.58Zm14.788-4.965c0-.12.092-.216.205-.216h4.214c.112 0 .204.097.204.216v1.943a.21.21 0 0 1-.204.215H15.02a.21.21 0 0 1-.205-.215V13.17Z\" />");
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(1639, "\r\n                        ");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(1640);
                            builder3.AddAttribute(1641, "Typography", Evberel.Components.Client.Typography.Body);
                            builder3.AddAttribute(1642, "Class", "m-0 ms-4");
                            builder3.AddAttribute(1643, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddMarkupContent(1644,
                                        "\r\n                            Credit/Debit Card\r\n                        ");
                                }));
                            builder3.CloseComponent();
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1645, "\r\n                    ");
                    // The second option has Value value. Its text block stacks a title line and a
                    // text-grey balance line inside an ms-4 div.
                    builder2.OpenComponent<Evberel.Components.Client.RadioCardOption<string>>(1646);
                    builder2.AddAttribute(1647, "Value", "value");
                    builder2.AddAttribute(1648, "Icon",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.OpenComponent<Evberel.Components.Client.Icon>(1649);
                            builder3.AddAttribute(1650, "Markup",
                                "<path fill=\"currentColor\" d=\"M12 24C5.372 24 0 18.628 0 12S5.372 0 12 0s12 5.372 12 12-5.372 12-12 12Zm0-17.092L6.908 12 12 17.092 17.092 12 12 6.908Z\" />");
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(1651, "\r\n                        ");
                            builder3.OpenElement(1652, "div");
                            builder3.AddAttribute(1653, "class", "ms-4");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(1655);
                            builder3.AddAttribute(1656, "Typography", Evberel.Components.Client.Typography.Body);
                            builder3.AddAttribute(1657, "Class", "m-0");
                            builder3.AddAttribute(1658, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddMarkupContent(1659,
                                        "\r\n                                MyPass Money\r\n                            ");
                                }));
                            builder3.CloseComponent();
                            builder3.AddMarkupContent(1660, "\r\n                            ");
                            builder3.OpenComponent<Evberel.Components.Client.Text>(1661);
                            builder3.AddAttribute(1662, "Typography", Evberel.Components.Client.Typography.Body);
                            builder3.AddAttribute(1663, "Class", "m-0 text-grey");
                            builder3.AddAttribute(1664, "ChildContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddMarkupContent(1665,
                                        "\r\n                                Balance $50\r\n                            ");
                                }));
                            builder3.CloseComponent();
                            builder3.CloseElement();
                        }));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1666, "\r\n\r\n        ");
            builder.OpenElement(1667, "div");
            builder.AddAttribute(1668, "class", "sb-card");
            builder.OpenElement(1670, "div");
            builder.AddAttribute(1671, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1673);
            builder.AddAttribute(1674, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1675, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1676, "Accordion"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1677, "\r\n\r\n            ");
            builder.OpenElement(1678, "div");
            builder.AddAttribute(1679, "class", "flex-w-gap flex-d");
            // Accordion with InitiallyExpanded set to true. Header holds the Coffees title and
            // Body holds two AccordionItem children.
            builder.OpenComponent<Evberel.Components.Client.Accordion>(1681);
            builder.AddAttribute(1682, "InitiallyExpanded", true);
            // The header is a d-flex div around a Text whose Class m-0 is passed as a parameter.
            builder.AddAttribute(1683, "Header",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenElement(1684, "div");
                    builder2.AddAttribute(1685, "class", "d-flex");
                    builder2.OpenComponent<Evberel.Components.Client.Text>(1687);
                    builder2.AddAttribute(1688, "Class", "m-0");
                    builder2.AddAttribute(1689, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) => { builder3.AddContent(1690, "Coffees"); }
                        ));
                    builder2.CloseComponent();
                    builder2.CloseElement();
                }));
            builder.AddAttribute(1691, "Body",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
                {
                    builder2.OpenComponent<Evberel.Components.Client.AccordionItem>(1692);
                    builder2.AddAttribute(1693, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            // Each AccordionItem wraps a full Card that repeats the basic and the
                            // more involved card samples above. The nesting runs four fragment
                            // levels deep, hence builder3 to builder5.
                            builder3.OpenComponent<Evberel.Components.Client.Card>(1694);
                            builder3.AddAttribute(1695, "CardTitle",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.AddMarkupContent(1696, "<b>Mocha</b> ");
                                    builder4.AddMarkupContent(1697, "<span>(Medium) (Soy)</span>");
                                }));
                            builder3.AddAttribute(1698, "CardContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.OpenComponent<Evberel.Components.Client.Text>(1699);
                                    builder4.AddAttribute(1700, "ChildContent",
                                        (Microsoft.AspNetCore.Components.RenderFragment)((builder5) =>
                                        {
                                            builder5.AddMarkupContent(1701,
                                                "\r\n                                        Although a mocha is often interpreted differently across the world, the basis is that a shot of espresso is combined with a chocolate powder or syrup, followed by milk or cream. It is a variant of a latte, in the sense that it is often 1/3 espresso and 2/3 steamed milk\r\n                                    ");
                                        }));
                                    builder4.CloseComponent();
                                }));
                            builder3.CloseComponent();
                        }));
                    builder2.CloseComponent();
                    builder2.AddMarkupContent(1702, "\r\n                        ");
                    // The second item repeats the more involved card, including its IconButton of
                    // Size 20 and the grey lower section.
                    builder2.OpenComponent<Evberel.Components.Client.AccordionItem>(1703);
                    builder2.AddAttribute(1704, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((builder3) =>
                        {
                            builder3.OpenComponent<Evberel.Components.Client.Card>(1705);
                            builder3.AddAttribute(1706, "CardTitle",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.OpenElement(1707, "div");
                                    builder4.AddAttribute(1708, "class",
                                        "d-flex justify-content-between align-items-center");
                                    builder4.AddMarkupContent(1710,
                                        "<div class=\"d-flex align-items-center\"><img class=\"card-example__title-image\" src=\"https://picsum.photos/200\">\r\n                                            <span><b>Starbucks</b> <span>(Venti) (Artisanal Milk)</span></span></div>\r\n                                        ");
                                    builder4.OpenComponent<Evberel.Components.Client.IconButton>(1711);
                                    builder4.AddAttribute(1712, "Size", 20);
                                    builder4.AddAttribute(1713, "Markup",
                                        "<path fill=\"currentColor\" d=\"M24 12a12 12 0 1 1-24 0 12 12 0 0 1 24 0ZM8.031 6.969a.751.751 0 1 0-1.062 1.062L10.939 12l-3.97 3.969a.75.75 0 1 0 1.062 1.062L12 13.061l3.969 3.97a.752.752 0 0 0 1.062-1.062L13.061 12l3.97-3.969a.753.753 0 0 0-.244-1.225.751.751 0 0 0-.818.163L12 10.939 8.031 6.97Z\"/>");
                                    builder4.CloseComponent();
                                    builder4.CloseElement();
                                }));
                            builder3.AddAttribute(1714, "CardContent",
                                (Microsoft.AspNetCore.Components.RenderFragment)((builder4) =>
                                {
                                    builder4.OpenElement(1715, "div");
                                    builder4.AddAttribute(1716, "class", "p-3");
                                    builder4.OpenComponent<Evberel.Components.Client.Text>(1718);
                                    builder4.AddAttribute(1719, "ChildContent",
                                        (Microsoft.AspNetCore.Components.RenderFragment)((builder5) =>
                                        {
                                            builder5.AddMarkupContent(1720,
                                                "Some people use the term “gourmet” to refer to any coffee which is made from 100% Arabica beans, instead of the less popular Robusta beans.");
                                        }));
                                    builder4.CloseComponent();
                                    builder4.CloseElement();
                                    builder4.AddMarkupContent(1721,
                                        "\r\n                                    ");
                                    builder4.OpenElement(1722, "div");
                                    builder4.AddAttribute(1723, "class", "p-3 bg-evberel-grey");
                                    builder4.OpenComponent<Evberel.Components.Client.Text>(1725);
                                    builder4.AddAttribute(1726, "ChildContent",
                                        (Microsoft.AspNetCore.Components.RenderFragment)((builder5) =>
                                        {
                                            builder5.AddMarkupContent(1727,
                                                "\r\n                                            In general, any gourmet, Third Wave coffee, or specialty coffee is made from Arabica coffee beans.\r\n                                        ");
                                        }));
                                    builder4.CloseComponent();
                                    builder4.CloseElement();
                                }));
                            builder3.CloseComponent();
                        }));
                    builder2.CloseComponent();
                }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1728, "\r\n\r\n        ");
            builder.OpenElement(1729, "div");
            builder.AddAttribute(1730, "class", "sb-card");
            builder.OpenElement(1732, "div");
            builder.AddAttribute(1733, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1735);
            builder.AddAttribute(1736, "Typography", Evberel.Components.Client.Typography.Display2);
            // Guess Selector card, the first of two with this same heading.
            builder.AddAttribute(1737, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1738, "Guess Selector"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1739, "\r\n\r\n            ");
            builder.OpenElement(1740, "div");
            builder.AddAttribute(1741, "class", "flex-w-gap flex-row");
            // One ItemSelector per entry in _friendsAndFamily, showing DisplayName and Selected
            // from that entry. All selectors share sequence numbers 1743 to 1746, so on a
            // re-render they are matched by their position in the list.
            foreach (var user in _friendsAndFamily)
            {
                builder.OpenComponent<Evberel.Components.Client.ItemSelector>(1743);
                builder.AddAttribute(1744, "DisplayName", user.DisplayName);
                builder.AddAttribute(1745, "Selected", user.Selected);
                // The callback passes the selector's bool and the Id of this iteration's user,
                // captured per iteration, to OnItemSelect. The page then re-renders, and each
                // selector reads Selected from its entry again.
                builder.AddAttribute(1746, "ItemClickedCallback",
                    Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this,
                        (i) => OnItemSelect(i, user.Id)));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1747, "\r\n\r\n    ");
            builder.OpenElement(1748, "div");
            builder.AddAttribute(1749, "class", "sb-card");
            builder.OpenElement(1751, "div");
            builder.AddAttribute(1752, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1754);
            builder.AddAttribute(1755, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1756, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1757, "Guess Selector"); }
            ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1758, "\r\n\r\n        ");
            builder.OpenElement(1759, "div");
            builder.AddAttribute(1760, "class", "flex-w-gap flex-row");
            // The second card shows only entries whose Id is 1. With no such entry the row is
            // empty; with several, each gets its own selector. It reads the same objects as the
            // first card, so a Selected value set through one card shows in both.
            foreach (var user in _friendsAndFamily.Where(x => x.Id == 1))
            {
                builder.OpenComponent<Evberel.Components.Client.ItemSelector>(1762);
                builder.AddAttribute(1763, "DisplayName", user.DisplayName);
                builder.AddAttribute(1764, "Selected", user.Selected);
                builder.AddAttribute(1765, "ItemClickedCallback",
                    Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this,
                        (i) => OnItemSelect(i, user.Id)));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1766, "\r\n\r\n\r\n    ");
            builder.OpenElement(1767, "div");
            builder.AddAttribute(1768, "class", "sb-card");
            builder.OpenElement(1770, "div");
            builder.AddAttribute(1771, "class", "sb-card__title");
            builder.OpenComponent<Evberel.Components.Client.Text>(1773);
            builder.AddAttribute(1774, "Typography", Evberel.Components.Client.Typography.Display2);
            builder.AddAttribute(1775, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => { builder2.AddContent(1776, "Badges"); }
                ));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1777, "\r\n\r\n        ");
            builder.OpenElement(1778, "div");
            builder.AddAttribute(1779, "class", "flex-w-gap flex-row");
            // Badges card: one Badge per BadgeVariant, in the order Enum.GetValues returns. The
            // non-generic Enum.GetValues returns an Array, and the typed foreach variable casts
            // each element to BadgeVariant.
            foreach (Badge.BadgeVariant variant in Enum.GetValues(typeof(Badge.BadgeVariant)))
            {
                builder.OpenComponent<Evberel.Components.Client.Badge>(1781);
                builder.AddAttribute(1782, "Text", "Hello");
                builder.AddAttribute(1783, "Variant", variant);
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.AddMarkupContent(1784, "\r\n            \r\n        ");
            builder.OpenElement(1785, "div");
            builder.AddAttribute(1786, "class", "flex-w-gap flex-row");
            // The second row repeats every variant with an Icon, so adding a BadgeVariant member
            // adds one badge to each row.
            foreach (Badge.BadgeVariant variant in Enum.GetValues(typeof(Badge.BadgeVariant)))
            {
                builder.OpenComponent<Evberel.Components.Client.Badge>(1788);
                builder.AddAttribute(1789, "Text", "Hello");
                // The Icon string holds several SVG elements, joined by line breaks and
                // indentation, and it is passed whole to the Badge.
                builder.AddAttribute(1790, "Icon",
                    "<path fill=\"none\" d=\"M0 0h24v24H0z\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-width=\"1.5\" d=\"M6 9v10a2 2 0 0 0 2 2h8a2 2 0 0 0 2-2V9\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M4 6h16M9 9v9m3-9v9m3-9v9\"/>\r\n  <path stroke=\"currentColor\" stroke-width=\"1.5\" d=\"m7 6 .479-1.58A2 2 0 0 1 9.393 3h5.214a2 2 0 0 1 1.914 1.42L17 6\"/>");
                builder.AddAttribute(1791, "Variant", variant);
                builder.CloseComponent();
            }

            builder.CloseElement();
            // These three closes end the Badges card, the card container and the story-book
            // wrapper, in that order; the theme block that follows lands after all of them.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Emits a style block of CSS custom properties chosen by _currentTheme, after the page
            // body. Only the values 1 and 2 match; any other value, such as 0, emits nothing, and
            // no override is applied. The two cases use different sequence numbers, so on a theme
            // switch the diff sees one block removed and another added.
            switch (_currentTheme)
            {
                // Theme 1 overrides only the five primary shades, 800, 400, 200, 50 and 20. Every
                // element that reads one of these variables, such as a primary swatch in the
                // Colors card, changes with it. Between :root rules of equal specificity the later
                // one wins, which is why this block is placed last.
                case 1:
                    builder.AddMarkupContent(1792,
                        @"<style>
            :root {
                --evberel-primary-800: #8c1616;
                --evberel-primary-400: #e92424;
                --evberel-primary-200: #fb6b6b;
                --evberel-primary-50: #f49292;
                --evberel-primary-20: #fff5f5;
            }
        </style>");
                    break;
                // Theme 2 overrides both the primary and the secondary shades. It also sets the
                // font family to Bitter, which the link at the top loads, the label1 variables for
                // mod, letter spacing and weight, the button padding, the border radius and the
                // subheading2 weight.
                case 2:
                    builder.AddMarkupContent(1793,
                        @"<style>
            :root {
                --evberel-primary-800: #383800;
                --evberel-primary-400: #616200;
                --evberel-primary-200: #CECF53;
                --evberel-primary-50: #F6F7C5;
                --evberel-primary-20: #fefef3;
                --evberel-secondary-800: #373715;
                --evberel-secondary-400: #606042;
                --evberel-secondary-200: #CFCFA8;
                --evberel-secondary-50: #a7a79d;
                --evberel-secondary-20: #F7F7E7;
                --evberel-font-family: 'Bitter';
                --evberel-label1-mod: lowercase;
                --evberel-label1-ls: unset;
                --evberel-label1-weight: 700;
                --evberel-button-padding-y: 8px;
                --evberel-button-padding-x: 18px;
                --evberel-border-radius: 6px;
                --evberel-subheading2-weight: 700;
            }
        </style>");
                    break;
            }
        }
    }
}
