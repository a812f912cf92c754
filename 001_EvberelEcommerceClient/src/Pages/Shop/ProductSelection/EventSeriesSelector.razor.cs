/*
 * Lets a user pick an event series for the current variant. It turns the picked id back into the
 * matching series object on the cascaded ProductSelectionContext's selection and passes that
 * object to the context, so the selector never changes selection state itself.
 */
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

public partial class ProductEventSeriesSelector : ComponentBase
{
    [CascadingParameter] public ProductSelectionContext ProductSelectionContext { get; set; }
    public ProductSelectionState? _productSelection => ProductSelectionContext?.ProductSelection;

    public async Task HandleEventSeriesSelected(int? eventSeriesId)
    {
        if (ProductSelectionContext is not null)
        {
            // A null id or an id missing from the variant's EventSeries leaves this null, so the
            // context is not called.
            var selectedEventSeries =
                _productSelection?.Variant?.EventSeries.FirstOrDefault(x => x.Id == eventSeriesId);

            if (selectedEventSeries is not null)
            {
                await ProductSelectionContext.HandleEventSeriesSelected(selectedEventSeries);
            }
        }
    }
}
