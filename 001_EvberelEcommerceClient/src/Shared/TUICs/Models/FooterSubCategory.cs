/*
 * A named footer link, with a flag to open it in a new tab.
 */
namespace Evberel.Ecommerce.Client.Shared.TUICs.Models;

public class FooterSubCategory
{
    public string Name { get; set; }
    public string Link { get; set; }
    public bool OpenInNewTab { get; set; }
}
