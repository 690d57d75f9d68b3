/*
 * Checks record navigation, sort order, links, Cancel and access on the currency screen. Each test
 * starts from a new Browser, whose constructor rebuilds the database, so rows entered in one test
 * never reach another.
 */
using Xunit;

namespace Ixlelin.Tests
{
	public class BrowseTests
	{
		private Browser Entered()
		{
			// The rows are entered as USD, EUR, JPY, but the screen walks them by code ascending:
			// EUR, JPY, USD.
			return new Browser().Open("ZZLiveBlock=DEMO").Add("USD", "US Dollar", "1").Add("EUR", "Euro", "1.1").Add("JPY", "Yen", "0.007");
		}

		[Fact]
		public void FirstNextLastAndPrevWalkTheCodesToTheirEnds()
		{
			Browser objBrowser = Entered();
			Assert.Equal("EUR", objBrowser.Click("First").Code);
			Assert.Equal("JPY", objBrowser.Click("Next").Code);
			Assert.Equal("USD", objBrowser.Click("Next").Code);
			Assert.Equal("", objBrowser.Exceptions);
			// A Next past the last row keeps USD shown and reports DataEOF. Likewise, a Prev
			// before the first row keeps EUR and reports DataBOF.
			Assert.Equal("USD", objBrowser.Click("Next").Code);
			Assert.Contains("DataEOF", objBrowser.Exceptions);
			Assert.Equal("USD", objBrowser.Click("Last").Code);
			Assert.Equal("JPY", objBrowser.Click("Prev").Code);
			Assert.Equal("EUR", objBrowser.Click("Prev").Code);
			Assert.Equal("EUR", objBrowser.Click("Prev").Code);
			Assert.Contains("DataBOF", objBrowser.Exceptions);
		}

		[Fact]
		public void AnEmptyTableShowsDataBlank()
		{
			Browser objBrowser = new Browser().Open("ZZLiveBlock=DEMO");
			Assert.Contains("DataBlank", objBrowser.Click("First").Exceptions);
			Assert.Contains("DataBlank", objBrowser.Click("Last").Exceptions);
		}

		[Fact]
		public void OrderByAscNoTurnsTheOrder()
		{
			Browser objBrowser = Entered();
			// The setting is read on the next request, so the following click already walks the
			// codes descending.
			Browser.Sql("INSERT INTO ZZSETTING VALUES (@p0, @p1)", "ZZOrderByAsc", "NO");
			Assert.Equal("USD", objBrowser.Click("First").Code);
			Assert.Equal("JPY", objBrowser.Click("Next").Code);
			Assert.Equal("EUR", objBrowser.Click("Last").Code);
		}

		[Fact]
		public void ALinkOpensTheScreenOnItsCurrencyAndAPostKeepsTheBox()
		{
			Browser objBrowser = Entered().Open("ZZLiveBlock=DEMO&lnk_CCYRTBM_CCY_CODE=JPY");
			Assert.Equal("JPY", objBrowser.Code);
			Assert.Equal("Yen", objBrowser.Field("Txt_CCYRTBM_CCY_NAME01"));
			// On a postback the posted code box wins over the link, so USD replaces JPY.
			objBrowser.Open("ZZLiveBlock=DEMO&IsPostBack=YES&lnk_CCYRTBM_CCY_CODE=JPY&Txt_CCYRTBM_CCY_CODE=USD");
			Assert.Equal("USD", objBrowser.Code);
		}

		[Fact]
		public void CancelShowsARecordInViewStatus()
		{
			// Cancelling an add returns to the first record, EUR, in VIEW status with read-only
			// inputs.
			Browser objBrowser = Entered().Click("Add").Click("Cancel");
			Assert.Equal("EUR", objBrowser.Code);
			Assert.Equal("VIEW", objBrowser.Field("ZZVIEW_STATUS_CODE"));
			Assert.Contains("readonly", objBrowser.Html);
		}

		[Fact]
		public void ALogonWithoutAccessSeesNotAccessRight()
		{
			// Opened as NOBODY, the page reports NotAccessRight and shows no code, although three
			// currencies exist.
			Browser.Sql("INSERT INTO ZZLIVE VALUES (@p0, @p1, @p2)", "NOBODY", "NOBODY", "en");
			Browser objBrowser = Entered().Open("ZZLiveBlock=NOBODY");
			Assert.Contains("NotAccessRight", objBrowser.Exceptions);
			Assert.Equal("", objBrowser.Code);
		}
	}
}
