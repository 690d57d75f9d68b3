/*
 * Checks the record list's paging and the quick search. Rows are inserted straight into CCYRTBM
 * before the first request, rather than entered through the form.
 */
using System.Linq;
using Xunit;

namespace Ixlelin.Tests
{
	public class LookupTests
	{
		private static Browser Entered(params string[] cRows)
		{
			Browser objBrowser = new Browser();
			// Values come as code, name pairs, and every rate is set to 1.
			for (int i = 0; i < cRows.Length; i += 2) Browser.Sql("INSERT INTO CCYRTBM (CCY_CODE, CCY_NAME01, XCHG_RATE) VALUES (@p0, @p1, @p2)", cRows[i], cRows[i + 1], "1");
			return objBrowser.Open("ZZLiveBlock=DEMO");
		}

		private static string[] Codes(Browser objBrowser)
		{
			// Joins the mark with the first cell, so the shown row reads as "*C00".
			return objBrowser.List().Select(r => r[0] + r[1]).ToArray();
		}

		[Fact]
		public void TheListPagesKeepsItsPageOnTheTabMarksTheShownRowAndPicksARow()
		{
			Browser objBrowser = Entered(Enumerable.Range(0, 20).SelectMany(i => new[] { "C" + i.ToString("00"), "Name " + i }).ToArray());
			// Twenty rows give a first page of 15 and a second page of 5. Only the shown record,
			// C00, is marked.
			Assert.Equal(15, objBrowser.List().Count);
			Assert.Equal("*C00", Codes(objBrowser)[0]);
			Assert.Equal(14, Codes(objBrowser).Count(c => !c.StartsWith("*")));
			Assert.Equal(new[] { "1", "2" }, objBrowser.Buttons("pager"));

			objBrowser.Click("2");
			Assert.Equal(new[] { "C15", "C16", "C17", "C18", "C19" }, Codes(objBrowser));
			// Clicking the screen's tab keeps page 2 and leaves the shown record at C00.
			Assert.Equal(new[] { "C15", "C16", "C17", "C18", "C19" }, Codes(objBrowser.Click("UID02183A")));
			Assert.Equal("C00", objBrowser.Code);
			// The third Pick on page 2 (C15, C16, C17) opens C17 with its name.
			Assert.Equal("C17", objBrowser.Click("Pick", 2).Code);
			Assert.Equal("Name 17", objBrowser.Field("Txt_CCYRTBM_CCY_NAME01"));
		}

		[Fact]
		public void TheQuickSearchMatchesAnyColumnAndTheTabBringsItBack()
		{
			Browser objBrowser = Entered("EUR", "Euro", "HKD", "Hong Kong Dollar", "JPY", "Yen", "USD", "US Dollar");
			Assert.DoesNotContain("<select", objBrowser.Html);
			// The search is case-insensitive and matches names as well as codes. It shows the
			// first hit, HKD, and lists only the hits.
			objBrowser.Click("Search", "Txt_Quick_Lookup", "dOLLAR");
			Assert.Equal("HKD", objBrowser.Code);
			Assert.Equal(new[] { "*HKD", "USD" }, Codes(objBrowser));
			Assert.Equal("JPY", objBrowser.Click("Search", "Txt_Quick_Lookup", "jp").Code);

			// After picking USD from the "dollar" hits, the tab is clicked with an empty lookup.
			// The old lookup text returns, and the list is still filtered with USD marked.
			objBrowser.Click("Search", "Txt_Quick_Lookup", "dollar").Click("Pick", 1).Click("Last").Click("UID02183A", "Txt_Quick_Lookup", "");
			Assert.Equal("USD", objBrowser.Code);
			Assert.Equal("dollar", objBrowser.Field("Txt_Quick_Lookup"));
			Assert.Equal(new[] { "HKD", "*USD" }, Codes(objBrowser));

			// With no hits, the shown record stays USD and the list is empty.
			objBrowser.Click("Search", "Txt_Quick_Lookup", "zzz");
			Assert.Equal("USD", objBrowser.Code);
			Assert.Empty(objBrowser.List());
		}

		[Fact]
		public void WithoutAnyColumnTheOptionChoosesTheColumn()
		{
			Browser objBrowser = Entered("EUR", "Euro", "HKD", "Hong Kong Dollar", "JPY", "Yen");
			// With this setting a column select appears, and its first option is the currency
			// code.
			Browser.Sql("INSERT INTO ZZSETTING VALUES (@p0, @p1)", "ZZLOOKUP_ANY_COLUMN", "NO");
			objBrowser.Open("ZZLiveBlock=DEMO");
			Assert.Contains("<select name=\"Txt_Quick_Field\"><option value=\"CCYRTBM.CCY_CODE\">Currency code</option>", objBrowser.Html);
			// "hk" is not part of any name, so EUR stays shown and nothing is listed.
			objBrowser.Click("Search", "Txt_Quick_Field", "CCYRTBM.CCY_NAME01", "Txt_Quick_Lookup", "hk");
			Assert.Equal("EUR", objBrowser.Code);
			Assert.Empty(objBrowser.List());
			objBrowser.Click("Search", "Txt_Quick_Field", "CCYRTBM.CCY_NAME01", "Txt_Quick_Lookup", "KONG");
			Assert.Equal(new[] { "*HKD" }, Codes(objBrowser));

			// With no column chosen, JPY is found but all three rows stay listed. The tab click
			// then brings back "JP" and JPY.
			objBrowser.Click("Search", "Txt_Quick_Field", "", "Txt_Quick_Lookup", "JP");
			Assert.Equal("JPY", objBrowser.Code);
			Assert.Equal(3, objBrowser.List().Count);
			objBrowser.Click("UID02183A", "Txt_Quick_Lookup", "");
			Assert.Equal("JPY", objBrowser.Code);
			Assert.Equal("JP", objBrowser.Field("Txt_Quick_Lookup"));
			Assert.Equal(3, objBrowser.List().Count);
		}
	}
}
