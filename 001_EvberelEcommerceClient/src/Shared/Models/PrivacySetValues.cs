/*
 * Pairs the read and write flags of a privacy setting.
 */
namespace Evberel.Ecommerce.Client.Shared.Models;

public class PrivacySetValues
{
    public bool Read { get; set; }
    public bool Write { get; set; }
}
