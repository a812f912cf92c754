// Stand-in for the maker's content-management and SEO services on the shop's server: the placements and SEO of the data file, for the TraderX.Core stand-in's ContentSlot, TraderLayout and SEORenderer.
namespace Evberel.Ecommerce.Server;

public static class ContentApi
{
    public static void MapContentApi(this WebApplication app)
    {
        app.MapGet("/api/ContentManagement/Layout", (string scope, ShopStore store) => store.Layout(scope));
        app.MapGet("/api/ContentManagement/Slot", (string scope, string dataSource, ShopStore store) => store.Slot(scope, dataSource));
        app.MapGet("/api/SEO", (string scope, string name, ShopStore store) => store.Seo(scope, name));

        // Pictures: the data file names product and content images, and the shop's media store is
        // not here, so every picture that no file provides is a blank placeholder.
        app.MapGet("/images/{**path}", () => Results.Text(BlankPicture, "image/svg+xml"));
    }

    private const string BlankPicture =
        "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"1200\" height=\"600\" viewBox=\"0 0 1200 600\">" +
        "<rect width=\"1200\" height=\"600\" fill=\"#d9dee4\"/></svg>";
}
