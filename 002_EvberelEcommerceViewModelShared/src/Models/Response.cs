/*
 * Generic result wrapper that carries either a value or error messages, built through one of four
 * constructors.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
	public class Response<TResult> : IResponse<TResult>
	{
		public TResult Result { get; set; }

		public List<string> Errors { get; set; } = new List<string>();

		/// <summary>
		/// Needs a non-null Result and no errors, so new Response&lt;T&gt;() reports failure; a
		/// null Errors list counts as no errors.
		/// </summary>
		public bool Success => Result != null && (Errors == null || !Errors.Any() );

		public Response()
		{
		}

		public Response(TResult result)
		{
			Result = result;
		}

		public Response(string error)
		{
			Errors = new List<string> { error };
		}

		public Response(IEnumerable<string> errors)
		{
			Errors = errors.ToList();
		}

	}
}
