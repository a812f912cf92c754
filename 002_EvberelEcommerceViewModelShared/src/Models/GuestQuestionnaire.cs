/*
 * Product questions to be answered for one guest, identified by a reference and an optional
 * numeric id.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using System;
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
	public class GuestQuestionnaire
	{
		public int? GuestId { get; set; }
		public Guid GuestReference { get; set; }
		public List<ProductQuestionInfo> ProductQuestions { get; set; }
	}
}
