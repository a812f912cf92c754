/*
 * Reads basket lines: a seat line's pickup location from its questionnaire, the questions shown in
 * e-commerce, whether a line has reservations, and a sort order. Sorting takes the earliest of a
 * line's fixed start date, its reservation start times and its add-on fixed start dates.
 * DateTime.MaxValue stands for "no date", so undated lines sort last. Ties go by the smallest
 * add-on id, then by product id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

namespace Evberel;

public static class BasketExtensions
{
	/// <summary>
	/// This method returns the pickup location of the basket line
	/// </summary>
	/// <param name="line"></param>
	/// <param name="guestQuestionnaire"></param>
	/// <returns>string</returns>
	public static string GetPickupLocationForLine(this GuestRequiredProductLineInfo line, GuestQuestionnaire guestQuestionnaire)
	{
		if (line.EProductType != EProductType.Seat)
		{
			return string.Empty;
		}
		// Only the first product question is read. A null questionnaire or a missing question
		// leaves this null, which falls through to the empty result.
		var pickupQuestionInfo = guestQuestionnaire?.ProductQuestions?.FirstOrDefault()?.QuestionInputInfo;

		// A text question takes precedence over a select question, and its question text becomes
		// the location.
		if (pickupQuestionInfo?.TextQuestionInfos?.FirstOrDefault() is { } textQuestionInfos)
		{
			//if pickupQuestionType is text
			return pickupQuestionInfo.TextQuestionInfos.First().QuestionText;
		}

		//if pickupQuestionType is select
		int? defaultSelectedAnswerId = pickupQuestionInfo?.SelectQuestionInfo?.DefaultSelectedAnswerId;

		if (defaultSelectedAnswerId != null)
		{
			// Returns the display text of the option whose id is the default answer. This is null
			// when options are missing or none match, unlike the empty string returned elsewhere.
			return pickupQuestionInfo.SelectQuestionInfo.Options?.FirstOrDefault(o => o.AnswerId == pickupQuestionInfo.SelectQuestionInfo.DefaultSelectedAnswerId.Value)?.DisplayText;
		}

		return string.Empty;
	}

	/// <summary>
	/// This method filters Questions based on the configuration - Show in Ecommerce
	/// </summary>
	/// <param name="line"></param>
	/// <param name="guestQuestionnaire"></param>
	/// <returns>List of visible Questions</returns>
	public static List<ProductQuestionInfo> GetProductQuestions(this GuestRequiredProductLineInfo line, GuestQuestionnaire guestQuestionnaire) =>
		guestQuestionnaire.ProductQuestions
			.Where(p => p.ShouldDisplayInEcommerce)
			.ToList();
	/// <summary>
	/// True only if a line with this id exists, is not a tiered-price product and has at least one
	/// reservation. An unknown id gives false.
	/// </summary>
	public static bool HasReservations<T>(this IEnumerable<T> lines, string lineId) where T : BasketLineInfo
	{
		return lines.FirstOrDefault(g => g.LineId == lineId) != null &&
			   lines.FirstOrDefault(g => g.LineId == lineId)?.IsTieredPriceProduct == false &&
			   lines.FirstOrDefault(g => g.LineId == lineId)?.Reservations.Any() == true;
	}

	/// <summary>
	/// This method orders the basket line by earliest date and then by id
	/// </summary>
	/// <param name="lines"></param>
	/// <returns>IEnumerable</returns>
	public static IEnumerable<T> OrderByEarliestDate<T>(this IEnumerable<T> lines) where T : BasketLineInfo
	{
		return lines.OrderBy(GetEarliestDate).ThenBy(OrderById);
	}

	private static DateTime GetEarliestDate<T>(T line) where T : BasketLineInfo
	{
		var reservationStartDate = GetEarliestReservationStartTime(line.Reservations);
		var addOnFixedStartDate = GetEarliestAddOnStartDate(line);

		// Example: with no fixed start, reservations at 10:00 and 09:00 and an add-on fixed at
		// 11:00, the result is 09:00. With nothing set, the result is MaxValue.
		return GetMinDate(line.FixedStartDate, reservationStartDate, addOnFixedStartDate);
	}

	private static DateTime GetEarliestReservationStartTime(IEnumerable<ReservationInfo> reservations)
	{
		if (reservations == null || !reservations.Any())
		{
			return DateTime.MaxValue;
		}

		return reservations.Min(y => y.StartTime);
	}

	private static DateTime GetEarliestAddOnStartDate(BasketLineInfo line)
	{
		// Ticket and guest-required lines use their earliest dated add-on, and an add-on line uses
		// its own fixed start date.
		if (line is TicketLineInfo ticketLine)
		{
			return GetEarliestAddonFixedStartDate(ticketLine.AddOns);
		}

		if (line is GuestRequiredProductLineInfo guestRequiredProductLine)
		{
			return GetEarliestAddonFixedStartDate(guestRequiredProductLine.AddOns);
		}

		if (line is AddOnLineInfo addOnLine)
		{
			if (!addOnLine.FixedStartDate.HasValue)
			{
				return DateTime.MaxValue;
			}

			return addOnLine.FixedStartDate.Value;
		}

		return DateTime.MaxValue;
	}

	private static DateTime GetEarliestAddonFixedStartDate(IEnumerable<AddOnLineInfo> addOns)
	{
		var fixedStartDates = from addOn in addOns
						 where addOn.FixedStartDate.HasValue
						 select addOn.FixedStartDate.Value;

		if (!fixedStartDates.Any())
		{
			return DateTime.MaxValue;
		}

		return fixedStartDates.Min();
	}

	private static DateTime GetMinDate(params DateTime?[] dates)
	{
		// Null dates are dropped, and DefaultIfEmpty stops Min from throwing when all of them are
		// null.
		return dates.Where((DateTime? d) => d.HasValue).Select((DateTime? d) => d.Value)
			.DefaultIfEmpty(DateTime.MaxValue)
			.Min();
	}

	private static int OrderById<T>(T line) where T : BasketLineInfo
	{
		// Tiebreak key: a line with add-ons uses its smallest add-on id, an add-on line its own
		// id, and a guest-required line without add-ons its product id. Anything else gets
		// int.MaxValue and sorts last among ties.
		if (line is TicketLineInfo ticketLineInfo && ticketLineInfo.AddOns != null &&
			ticketLineInfo.AddOns.Any())
		{
			return ticketLineInfo.AddOns.Select(addOn => addOn.AddonId).Min();
		}

		if (line is AddOnLineInfo addOnLine)
		{
			return addOnLine.AddonId;
		}

		if (line is GuestRequiredProductLineInfo guestRequiredProductLineInfo && guestRequiredProductLineInfo.AddOns != null &&
			guestRequiredProductLineInfo.AddOns.Any())
		{
			return guestRequiredProductLineInfo.AddOns.Select(addOn => addOn.AddonId).Min();
		}

		if (line is GuestRequiredProductLineInfo guestRequiredProduct)
		{
			return guestRequiredProduct.EProductId;
		}

		return int.MaxValue;
	}
}
