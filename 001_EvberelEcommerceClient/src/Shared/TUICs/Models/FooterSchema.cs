/*
 * Holds footer content: links for four social networks, the link categories and the partner
 * entries.
 */
using System.Collections.Generic;

namespace Evberel.Ecommerce.Client.Shared.TUICs.Models;

public class FooterSchema
{
    public string InstagramLink { get; set; }
    public string FacebookLink { get; set; }
    public string YoutubeLink { get; set; }
    public string TikTokLink { get; set; }
    public List<FooterCategory> Categories { get; set; }
    public List<FooterPartner> Partners { get; set; }
}
