/*
 * Unit tests of DatabaseAccessClass's text helpers and working-day arithmetic, run without the web
 * site. They fix exact strings. Each DBValidate helper yields a space, one literal, a comma and a
 * space. Strings are quoted with doubled apostrophes. null, char 0 and DateTime.MinValue all
 * become NULL.
 */
using System;
using Products.DataLayer;
using Xunit;

namespace Products.Tests
{
    public class DataLayerTests
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);

        [Fact]
        public void ProcedureArgumentsAreOneLiteralFollowedByCommaAndSpace()
        {
            Assert.Equal(" 'O''Brien', ", DatabaseAccessClass.DBValidateStringInput("O'Brien"));
            Assert.Equal(" NULL, ", DatabaseAccessClass.DBValidateStringInput(null));
            Assert.Equal(" 7, ", DatabaseAccessClass.DBValidateNumericInput(7));
            Assert.Equal(" 2.5, ", DatabaseAccessClass.DBValidateNumericInput(2.5));
            // A string given to the numeric helper is still quoted as text.
            Assert.Equal(" 'A-1', ", DatabaseAccessClass.DBValidateNumericInput("A-1"));
            Assert.Equal(" NULL, ", DatabaseAccessClass.DBValidateOtherInput(Convert.ToChar(0)));
            Assert.Equal(" 'I', ", DatabaseAccessClass.DBValidateOtherInput('I'));
            // DateTime.MinValue counts as no date and becomes NULL; other dates use the ISO
            // sortable form.
            Assert.Equal(" NULL, ", DatabaseAccessClass.DBValidateOtherInput(DateTime.MinValue));
            Assert.Equal(" '2024-03-15T08:30:00', ", DatabaseAccessClass.DBValidateOtherInput(new DateTime(2024, 3, 15, 8, 30, 0)));
            Assert.Equal(" 1, ", DatabaseAccessClass.DBValidateOtherInput(true));
        }

        [Fact]
        public void FormatEscapesAndFormatStringAlsoQuotes()
        {
            Assert.Equal("O''Brien", _db.DBFormat("O'Brien"));
            Assert.Equal("'O''Brien'", _db.DBFormatString("O'Brien"));
            Assert.Equal("NULL", _db.DBFormatString(null));
        }

        [Fact]
        public void FormatDateQuotesTheDateInTheCodesPattern()
        {
            DateTime date = new DateTime(2024, 3, 4, 14, 5, 0);
            // Each code picks its own output pattern, and the result is always wrapped in quotes.
            Assert.Equal("'03/04/2024'", _db.DBFormatDate(date, "MDY"));
            Assert.Equal("'03/04/2024 14:05'", _db.DBFormatDate(date, "DMYHS"));
            Assert.Equal("'03/04/2024 02:05 PM'", _db.DBFormatDate(date, "DMYHST"));
            Assert.Equal("'03/04/2024 23:59:59'", _db.DBFormatDate(date, "DMYHSE"));
            Assert.Equal("'2024/03/04'", _db.DBFormatDate(date, "YMD"));
        }

        [Fact]
        public void WeekendsAreNotWorkingDays()
        {
            // 16 and 17 March 2024 are Saturday and Sunday; 18 March is Monday.
            Assert.True(_db.IsWeekend(new DateTime(2024, 3, 16)));
            Assert.True(_db.IsWeekend(new DateTime(2024, 3, 17)));
            Assert.False(_db.IsWeekend(new DateTime(2024, 3, 18)));
        }

        [Fact]
        public void LastLeaveDaySkipsTheWeekend()
        {
            DateTime friday = new DateTime(2024, 3, 15);
            // The day count is passed plus one. One day, or half a day, starting Friday ends that
            // same Friday. Three days run Friday, Monday and Tuesday, so they end on 19 March.
            Assert.Equal(friday, _db.GetDate(friday, 1 + 1));
            Assert.Equal(friday, _db.GetDate(friday, 0.5 + 1));
            Assert.Equal(new DateTime(2024, 3, 19), _db.GetDate(friday, 3 + 1));
        }

        [Fact]
        public void NumberOfDaysCountsWorkingDaysOfTheRangeInclusive()
        {
            // 11 to 15 March 2024, Monday to Friday, counts 5. 15 to 18 March (Friday to Monday)
            // counts only Friday and Monday, giving "2".
            Assert.Equal("5", _db.GetNoOfDays(new DateTime(2024, 3, 11), 4));
            Assert.Equal("2", _db.GetNoOfDays(new DateTime(2024, 3, 15), 3));
        }
    }
}
