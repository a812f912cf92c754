/*
 * One FAQ entry with a title and its content.
 */
namespace Evberel.Ecommerce.Client.Shared.TUICs.Models;

public class FAQItem
{
    public string Title { get; set; }
    public string Content { get; set; }
}
