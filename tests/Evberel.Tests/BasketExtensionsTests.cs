/*
 * Tests for the basket line extension methods: ordering lines by their earliest date, deciding
 * whether a line has reservations, reading a pickup location from a questionnaire, and keeping the
 * product questions shown in the shop. Each test builds lines and questionnaires in memory and
 * calls the extension methods directly, with no services or rendering.
 */
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Xunit;

namespace Evberel.Tests;

public class BasketExtensionsTests
{
    /// <summary>
    /// A fixed reference date, so the tests use only offsets from it and the expected order never
    /// depends on the clock.
    /// </summary>
    private static readonly DateTime Day = new(2026, 12, 1);

    [Fact]
    public void OrderByEarliestDate_takes_the_earliest_of_fixed_start_reservation_and_add_on()
    {
        // The fixed start is Day+5 but the reservation starts at Day+3, and the expected order
        // ranks this line by Day+3, the earlier of the two.
        var byReservation = new GuestRequiredProductLineInfo
        {
            LineId = "reservation",
            FixedStartDate = Day.AddDays(5),
            Reservations = { new ReservationInfo { StartTime = Day.AddDays(3) } }
        };
        // The line itself has no date; its add-on's fixed start of Day+2 is the earliest date in
        // the test, so the line is expected first.
        var byAddOn = new TicketLineInfo
        {
            LineId = "addon",
            AddOns = { new AddOnLineInfo { AddonId = 7, FixedStartDate = Day.AddDays(2) } }
        };
        // No date on the line, its reservations or its add-ons, so it is expected after both dated
        // lines.
        var undated = new GuestRequiredProductLineInfo { LineId = "undated" };

        var ordered = new BasketLineInfo[] { undated, byReservation, byAddOn }.OrderByEarliestDate();

        Assert.Equal(new[] { "addon", "reservation", "undated" }, ordered.Select(l => l.LineId));
    }

    [Fact]
    public void OrderByEarliestDate_breaks_ties_by_lowest_add_on_then_product_id()
    {
        // All three lines share FixedStartDate = Day, so only the tie-break decides their order.
        var product = new GuestRequiredProductLineInfo { LineId = "product", EProductId = 5, FixedStartDate = Day };
        // Its lowest add-on id is 3 (of 9 and 3), and it is expected ahead of the line with
        // product id 5 even though its own EProductId is 50.
        var addOns = new GuestRequiredProductLineInfo
        {
            LineId = "addons",
            EProductId = 50,
            FixedStartDate = Day,
            AddOns = { new AddOnLineInfo { AddonId = 9 }, new AddOnLineInfo { AddonId = 3 } }
        };
        // A plain line with neither add-ons nor a product id, expected last among the tied lines.
        var other = new BasketLineInfo { LineId = "other", FixedStartDate = Day };

        var ordered = new BasketLineInfo[] { other, product, addOns }.OrderByEarliestDate();

        Assert.Equal(new[] { "addons", "product", "other" }, ordered.Select(l => l.LineId));
    }

    [Fact]
    public void HasReservations_needs_the_line_reservations_and_no_tiered_price()
    {
        var reserved = new BasketLineInfo { LineId = "a", Reservations = { new ReservationInfo() } };
        // This line has a reservation, but IsTieredPriceProduct alone makes HasReservations false.
        var tiered = new BasketLineInfo { LineId = "b", IsTieredPriceProduct = true, Reservations = { new ReservationInfo() } };
        var empty = new BasketLineInfo { LineId = "c" };
        var lines = new[] { reserved, tiered, empty };

        Assert.True(lines.HasReservations("a"));
        Assert.False(lines.HasReservations("b"));
        Assert.False(lines.HasReservations("c"));
        // An id that matches no line gives false rather than an exception.
        Assert.False(lines.HasReservations("missing"));
    }

    [Fact]
    public void GetPickupLocationForLine_reads_the_first_question_of_a_seat_line_only()
    {
        // Only a Seat line yields a pickup location; the Event line at the end of the test gets an
        // empty string from the same questionnaire.
        var seat = new GuestRequiredProductLineInfo { EProductType = EProductType.Seat };
        var textQuestion = Questionnaire(new QuestionInputInfo { TextQuestionInfos = { new TextQuestionInfo { QuestionText = "North gate" } } });
        // The expected answer is the option whose AnswerId equals DefaultSelectedAnswerId 2 ("Car
        // park"), not the first option in the list.
        var selectQuestion = Questionnaire(new QuestionInputInfo
        {
            SelectQuestionInfo = new SelectQuestionInfo
            {
                DefaultSelectedAnswerId = 2,
                Options = { new SelectQuestionOption { AnswerId = 1, DisplayText = "Lodge" }, new SelectQuestionOption { AnswerId = 2, DisplayText = "Car park" } }
            }
        });

        Assert.Equal("North gate", seat.GetPickupLocationForLine(textQuestion));
        Assert.Equal("Car park", seat.GetPickupLocationForLine(selectQuestion));
        // A question with neither a text nor a select part gives string.Empty, not null.
        Assert.Equal(string.Empty, seat.GetPickupLocationForLine(Questionnaire(new QuestionInputInfo())));
        Assert.Equal(string.Empty, new GuestRequiredProductLineInfo { EProductType = EProductType.Event }.GetPickupLocationForLine(textQuestion));
    }

    [Fact]
    public void GetProductQuestions_keeps_the_questions_shown_in_the_shop()
    {
        var questionnaire = new GuestQuestionnaire
        {
            ProductQuestions = new List<ProductQuestionInfo>
            {
                new() { QuestionId = 1, ShouldDisplayInEcommerce = true },
                new() { QuestionId = 2, ShouldDisplayInEcommerce = false }
            }
        };

        // The line carries no data of its own, so the filter rests on ShouldDisplayInEcommerce
        // alone and drops question 2.
        var shown = new GuestRequiredProductLineInfo().GetProductQuestions(questionnaire);

        Assert.Equal(new[] { 1 }, shown.Select(q => q.QuestionId));
    }

    /// <summary>
    /// Wraps one input in a questionnaire with a single product question, which is the first
    /// question the pickup lookup reads.
    /// </summary>
    private static GuestQuestionnaire Questionnaire(QuestionInputInfo input) => new()
    {
        ProductQuestions = new List<ProductQuestionInfo> { new() { QuestionInputInfo = input } }
    };
}
