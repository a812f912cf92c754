/*
 * Turns an order line's three integer ids into text of the form
 * "CabinetId=1,SaleId=20,LineNumber=3", and parses that text back into the same values. Null input
 * gives null in both directions.
 */
using System;
using System.Linq;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel;

public static class GuestProductInfoExtensions
{
	public static string FormatAsString(this CoreOrderLineInfo guestProductInfo)
	{
		if (guestProductInfo == null)
		{
			return null;
		}

		return $"{nameof(CoreOrderLineInfo.CabinetId)}={guestProductInfo.CabinetId},{nameof(CoreOrderLineInfo.SaleId)}={guestProductInfo.SaleId},{nameof(CoreOrderLineInfo.LineNumber)}={guestProductInfo.LineNumber}";
	}

	public static CoreOrderLineInfo DecodeOrderLineInfoFromString(string encodedOrderLineInfo)
	{
		if (string.IsNullOrWhiteSpace(encodedOrderLineInfo))
		{
			return null;
		}

		// The text is split on commas, then on "=". A duplicate key makes ToDictionary throw, and
		// a piece without "=" maps its text to itself.
		var valuesFromString = encodedOrderLineInfo.Split(",")
			.Select(i => i.Split("="))
			.ToDictionary(k => k.First(), v => v.Last());

		// All three keys are required and extra keys are ignored. int.Parse throws on non-numeric
		// values.
		if (valuesFromString.ContainsKey(nameof(CoreOrderLineInfo.CabinetId)) && valuesFromString.ContainsKey(nameof(CoreOrderLineInfo.SaleId)) && valuesFromString.ContainsKey(nameof(CoreOrderLineInfo.LineNumber)))
		{
			var decodedOrderLineInfo = new CoreOrderLineInfo
			{
				CabinetId = int.Parse(valuesFromString[nameof(CoreOrderLineInfo.CabinetId)]),
				SaleId = int.Parse(valuesFromString[nameof(CoreOrderLineInfo.SaleId)]),
				LineNumber = int.Parse(valuesFromString[nameof(CoreOrderLineInfo.LineNumber)]),
			};

			return decodedOrderLineInfo;
		}

		throw new InvalidOperationException($"Cannot decode {encodedOrderLineInfo} to {nameof(CoreOrderLineInfo)}");
	}
}
