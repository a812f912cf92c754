/*
 * Renders the checkout's empty-cart state: a localized heading and message, then an inline
 * illustration. FailedToLoad picks which pair of texts appears, telling a cart that could not be
 * loaded apart from one that simply has no items. Both cases share the illustration and the
 * centered layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evberel.Components.Client;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class EmptyCart : ComponentBase
    {
        [Inject] IStringLocalizer<EmptyCart> _localizer { get; set; }

        /// <summary>
        /// True switches both texts to the load-failure wording. False or unset shows the
        /// empty-cart wording.
        /// </summary>
        [Parameter] public bool FailedToLoad { get; set; }

        /// <summary>
        /// Inline SVG markup that AddMarkupContent inserts as-is. Being a const, it is identical
        /// for every render and both branches.
        /// </summary>
        private const string EmptyCartIllustration = "<svg width=\"201\" height=\"197\" viewBox=\"0 0 201 197\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M37.9263 64.2781L157.619 32.2065L160.039 101.085L70.2697 125.139M165.387 121.045L80.6052 143.763L27.5908 45.6544L12.6293 49.6634M116.155 15.7122L111.344 32.5304M89.4878 16.6459L94.0171 33.5496M65.4436 29.3002L77.5363 41.5891\" stroke=\"black\" stroke-width=\"3\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n        <path d=\"M163.436 153.658C168.945 152.182 172.213 146.518 170.736 141.006C169.259 135.494 163.596 132.222 158.088 133.698C152.579 135.175 149.311 140.839 150.787 146.351C152.264 151.863 157.927 155.134 163.436 153.658Z\" stroke=\"black\" stroke-width=\"3\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n        <path d=\"M98.601 171.031C104.11 169.555 107.378 163.891 105.901 158.379C104.424 152.867 98.7614 149.595 93.2527 151.072C87.744 152.548 84.4756 158.212 85.9524 163.724C87.4293 169.236 93.0923 172.508 98.601 171.031Z\" stroke=\"black\" stroke-width=\"3\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n        <circle cx=\"92.2604\" cy=\"73.3617\" r=\"4.5\" transform=\"rotate(-15 92.2604 73.3617)\" fill=\"black\"></circle>\r\n        <circle cx=\"118.34\" cy=\"66.3734\" r=\"4.5\" transform=\"rotate(-15 118.34 66.3734)\" fill=\"black\"></circle>\r\n        <path d=\"M101.604 91.9557C101.604 91.9557 101.105 84.9672 108.794 82.9068C116.484 80.8464 119.546 87.1482 119.546 87.1482\" stroke=\"black\" stroke-width=\"3\" stroke-linecap=\"round\"></path></svg>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A flex column centered on both axes with flex-grow-1, so the block takes the
            // remaining height of its container and its content sits in the middle.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column align-items-center flex-grow-1 justify-content-center text-center");

            // Each branch has its own sequence-number range (2–9 and 10–17), so Blazor's diffing
            // treats them as distinct elements when FailedToLoad flips.
            if (FailedToLoad)
            {
                builder.OpenComponent<Text>(2);
                builder.AddAttribute(3, "Typography", Typography.H6);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(title => title.AddContent(5, _localizer["Failed to load your cart"].Value)));
                builder.CloseComponent();
                // Raw whitespace markup between the heading and the message.
                builder.AddMarkupContent(6, "\r\n        ");
                builder.OpenComponent<Text>(7);
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(message => message.AddContent(9, _localizer["Your cart can not be loaded due to some technical issues, please try again later."].Value)));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Text>(10);
                builder.AddAttribute(11, "Typography", Typography.H6);
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(title => title.AddContent(13, _localizer["Your cart is empty"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(14, "\r\n        ");
                builder.OpenComponent<Text>(15);
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(message => message.AddContent(17, _localizer["Looks like you have not added anything to your cart."].Value)));
                builder.CloseComponent();
            }

            // Has a sequence number outside both branches, so it renders below whichever texts
            // were chosen.
            builder.AddMarkupContent(18, EmptyCartIllustration);
            builder.CloseElement();
        }
    }
}
