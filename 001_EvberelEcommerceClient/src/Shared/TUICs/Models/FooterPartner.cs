/*
 * Describes a footer partner: name, link, logo and whether the link opens in a new tab.
 */
namespace Evberel.Ecommerce.Client.Shared.TUICs.Models;

public class FooterPartner
{
    public string Name { get; set; }
    public string Link { get; set; }
    public string Logo { get; set; }
    public bool OpenInNewTab { get; set; }
}
