using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

/// <summary>
/// One line of a confirmed order: name, quantity and total, then whatever the line carries of
/// start date, reservations, bundle components, pickup location, rental package, payment plan and
/// question answers. Add-ons come through as lines with only a description, quantity and total.
/// </summary>
public partial class ConfirmationOrderSummaryLine
{
    [Parameter, EditorRequired]
    public OrderConfirmationLineInfo Line { get; set; }

    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Inject]
    private IStringLocalizer<ConfirmationOrderSummaryLine> _localizer { get; set; }

    /// <summary>
    /// The product name with its variant and sub-variant; an add-on line has no name, so its
    /// description stands in.
    /// </summary>
    private string _title
    {
        get
        {
            var name = string.IsNullOrWhiteSpace(Line.Name) ? Line.ProductDescription : Line.Name;
            var parts = new[] { name, Line.VariantName, Line.SubVariantName }.Where(p => !string.IsNullOrWhiteSpace(p));
            return string.Join(" - ", parts);
        }
    }

    /// <summary>
    /// The description is shown under the name only when it adds something to it.
    /// </summary>
    private bool _showDescription => !string.IsNullOrWhiteSpace(Line.Name)
                                      && !string.IsNullOrWhiteSpace(Line.ProductDescription)
                                      && Line.ProductDescription != Line.Name;

    /// <summary>
    /// Answers the order asks to show in the shop, in the order they were given.
    /// </summary>
    private IEnumerable<string> _answers => (Line.QuestionAnswers ?? new List<OrderQuestionAnswerInfo>())
        .Where(q => q.ShouldDisplayInEcommerce && q.QuestionAnswers != null)
        .SelectMany(q => q.QuestionAnswers)
        .Where(a => !string.IsNullOrWhiteSpace(a));
}
