/*
 * Option lists for a guest profile form: gender choices and named groups of ProfileOption values
 * keyed by string.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.ProfileOptions;
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class GuestProfileOptionsInfo
    {
        public IEnumerable<GenderInfo> GenderOptions { get; set; }
		public Dictionary<string, List<ProfileOption>> ProfileOptions { get; set; }
	}
}
