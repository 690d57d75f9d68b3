/*
 * Exercises the currency-rate maintenance page through a Browser, checking both what the page
 * shows (ZZVIEW_STATUS_CODE, fields, spans, the Exceptions text) and what CCYRTBM holds, read back
 * with raw SQL. Each test opens a logon block (DEMO, GUEST or SEC) and chains Add, Click and Save
 * calls that return the same browser, so every step acts on the page state the previous one left.
 * Together the tests cover adding, refused saves, editing, deleting, logon rights and per-row data
 * rights.
 */
using System;
using System.Linq;
using Xunit;

namespace Ixlelin.Tests
{
	public class MaintainTests
	{
		/// <summary>
		/// Returns null when no row has the code, because the query yields no rows and
		/// FirstOrDefault falls back. Indices used below: 0 name, 1 rate, 2 add user, 3 change
		/// user, 4 security code, 5 security right.
		/// </summary>
		private static object[] Row(string cCode)
		{
			return Browser.Sql("SELECT CCY_NAME01, XCHG_RATE, ZADD_USER, ZCHG_USER, ZSECURITY_CODE1, ZSECURITY_RIGHT FROM CCYRTBM WHERE CCY_CODE = @p0", cCode).FirstOrDefault();
		}

		private static long Count()
		{
			return (long)Browser.Sql("SELECT COUNT(*) FROM CCYRTBM")[0][0];
		}

		[Fact]
		public void AddThenSaveStoresTheCurrencyWithAllItsDigits()
		{
			Browser objBrowser = new Browser();
			Browser.Sql("INSERT INTO ZZDEFAULT VALUES (@p0, @p1, @p2)", "UID02183A", "CCY_NAME01", "New currency");
			objBrowser.Open("ZZLiveBlock=DEMO").Click("Add");
			Assert.Equal("ADDNEW", objBrowser.Field("ZZVIEW_STATUS_CODE"));
			Assert.Equal("New currency", objBrowser.Field("Txt_CCYRTBM_CCY_NAME01"));
			// No readonly attribute at all in ADDNEW, unlike UPDATE, where the code field becomes
			// readonly.
			Assert.DoesNotContain("readonly", objBrowser.Html);
			Assert.Equal(new[] { "Save", "Cancel" }, objBrowser.Buttons("toolbar"));

			objBrowser.Click("Save", "Txt_CCYRTBM_CCY_CODE", "TWD", "Txt_CCYRTBM_XCHG_RATE", "31.2345678");
			Assert.Equal("", objBrowser.Exceptions);
			Assert.Equal("VIEW", objBrowser.Field("ZZVIEW_STATUS_CODE"));
			Assert.Equal("31.2345678", objBrowser.Field("Txt_CCYRTBM_XCHG_RATE"));
			Assert.Equal("ADMIN", objBrowser.Span("Txt_CCYRTBM_UZADD_USER"));
			Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), objBrowser.Span("Txt_CCYRTBM_UZADD_DATE").Substring(0, 10));
			// DEMO leaves security code empty and right 0, in contrast with the SEC stamping
			// checked at the end.
			Assert.Equal(new object[] { "New currency", "31.2345678", "ADMIN", "", "", 0L }, Row("TWD"));
		}

		[Fact]
		public void SaveRefusesAnExistingCodeAndMissingValues()
		{
			Browser objBrowser = new Browser().Open("ZZLiveBlock=DEMO").Add("USD", "US Dollar", "1");
			// A duplicate code is refused and the page stays in ADDNEW, so the following Save
			// calls reuse the same add form.
			Assert.Contains("DataExist", objBrowser.Add("USD", "Other", "2").Exceptions);
			Assert.Equal("ADDNEW", objBrowser.Field("ZZVIEW_STATUS_CODE"));
			// A name of one space counts as missing, as do an empty and a non-numeric rate.
			Assert.Contains("CCY_NAME01 DataMiss", objBrowser.Save("EUR", " ", "1").Exceptions);
			Assert.Contains("XCHG_RATE DataMiss", objBrowser.Save("EUR", "Euro", "").Exceptions);
			Assert.Contains("XCHG_RATE DataMiss", objBrowser.Save("EUR", "Euro", "abc").Exceptions);
			Assert.Contains("CCY_CODE DataMiss", objBrowser.Save("", "Euro", "1").Exceptions);
			// The trigger aborts every insert, showing that a database error reaches Exceptions;
			// the count of 1 proves no failed save stored anything.
			Browser.Sql("CREATE TRIGGER CCYRTBM_FULL BEFORE INSERT ON CCYRTBM BEGIN SELECT RAISE(ABORT, 'disk is full'); END");
			Assert.Contains("disk is full", objBrowser.Save("EUR", "Euro", "1").Exceptions);
			Assert.Equal(1, Count());
			Assert.Equal("US Dollar", Row("USD")[0]);
		}

		[Fact]
		public void EditThenSaveChangesNameAndRateButNotTheCode()
		{
			Browser objBrowser = new Browser().Open("ZZLiveBlock=DEMO").Add("USD", "US Dollar", "1").Click("Edit");
			Assert.Equal("UPDATE", objBrowser.Field("ZZVIEW_STATUS_CODE"));
			// The key field is rendered readonly while editing, so only name and rate can change.
			Assert.Contains("name=\"Txt_CCYRTBM_CCY_CODE\" value=\"USD\" maxlength=\"3\" readonly", objBrowser.Html);
			objBrowser.Click("Save", "Txt_CCYRTBM_CCY_NAME01", "Dollar", "Txt_CCYRTBM_XCHG_RATE", "30.5");
			Assert.Equal("", objBrowser.Exceptions);
			Assert.Equal("VIEW", objBrowser.Field("ZZVIEW_STATUS_CODE"));
			Assert.Equal("ADMIN", objBrowser.Span("Txt_CCYRTBM_UZCHG_USER"));
			Assert.NotEqual("", objBrowser.Span("Txt_CCYRTBM_UZCHG_DATE"));
			Assert.Equal(new object[] { "Dollar", "30.5", "ADMIN", "ADMIN" }, Row("USD").Take(4));
			// A refused edit must leave the stored rate at 30.5.
			Assert.Contains("XCHG_RATE DataMiss", objBrowser.Click("Edit").Click("Save", "Txt_CCYRTBM_XCHG_RATE", "x").Exceptions);
			Assert.Equal("30.5", Row("USD")[1]);
		}

		[Fact]
		public void DeleteRemovesTheCurrencyAndShowsTheNext()
		{
			Browser objBrowser = new Browser().Open("ZZLiveBlock=DEMO").Add("EUR", "Euro", "1").Add("USD", "US Dollar", "1");
			// After EUR is deleted the page moves on to USD; deleting USD then leaves no next row,
			// hence DataEOF with an empty table.
			objBrowser.Click("First").Click("Delete");
			Assert.Null(Row("EUR"));
			Assert.Equal("USD", objBrowser.Code);
			Assert.Contains("DataEOF", objBrowser.Click("Delete").Exceptions);
			Assert.Equal(0, Count());
		}

		[Fact]
		public void GuestMayNotAddUpdateOrDelete()
		{
			// USD is created as DEMO before switching to GUEST.
			Browser objBrowser = new Browser().Open("ZZLiveBlock=DEMO").Add("USD", "US Dollar", "1").Open("ZZLiveBlock=GUEST");
			Assert.Contains("NotAddnewRight", objBrowser.Add("EUR", "Euro", "1").Exceptions);
			// Cancel leaves the previous refused state before each new attempt.
			Assert.Contains("NotUpdateRight", objBrowser.Click("Cancel").Click("Edit").Click("Save", "Txt_CCYRTBM_CCY_NAME01", "X").Exceptions);
			Assert.Contains("NotDeleteRight", objBrowser.Click("Cancel").Click("Delete").Exceptions);
			Assert.Equal(1, Count());
			Assert.Equal("US Dollar", Row("USD")[0]);
		}

		[Fact]
		public void DataRightStampsFiltersAndGuardsTheRows()
		{
			Browser objBrowser = new Browser().Open("ZZLiveBlock=DEMO").Add("AUD", "Aussie", "1");
			// SEC gets all four document rights on UID02183A plus a CCYRTBM data right of code TW
			// and right 20.
			Browser.Sql("INSERT INTO ZZLIVE VALUES (@p0, @p1, @p2)", "SEC", "SEC", "en");
			foreach (string cRight in new[] { "ACCESS", "ADDNEW", "UPDATE", "DELETE" }) Browser.Sql("INSERT INTO ZZDOCS_RIGHT VALUES (@p0, @p1, @p2)", "UID02183A", "SEC", cRight);
			Browser.Sql("INSERT INTO ZZDATA_RIGHT (TABLE_NAME, LOGON_ID, SECURITY_CODE1, SECURITY_RIGHT) VALUES (@p0, @p1, @p2, @p3)", "CCYRTBM", "SEC", "TW", 20);
			objBrowser.Open("ZZLiveBlock=SEC").Add("EUR", "Euro", "1").Add("USD", "US Dollar", "1");
			Assert.Equal(new object[] { "TW", 20L }, Row("EUR").Skip(4));
			// AUD, added by DEMO, is hidden from SEC, so EUR is first and Prev reports DataBOF.
			Assert.Equal("EUR", objBrowser.Click("First").Code);
			Assert.Contains("DataBOF", objBrowser.Click("Prev").Exceptions);

			// With EUR's stored right at 30 instead of SEC's 20, edit and delete report DataNotFd
			// and leave the row; USD, still at 20, saves normally.
			Browser.Sql("UPDATE CCYRTBM SET ZSECURITY_RIGHT = 30 WHERE CCY_CODE = @p0", "EUR");
			Assert.Contains("DataNotFd", objBrowser.Click("First").Click("Edit").Click("Save", "Txt_CCYRTBM_CCY_NAME01", "X").Exceptions);
			Assert.Contains("DataNotFd", objBrowser.Click("Cancel").Click("First").Click("Delete").Exceptions);
			Assert.Equal("Euro", Row("EUR")[0]);
			Assert.Equal("", objBrowser.Click("Last").Click("Edit").Click("Save", "Txt_CCYRTBM_CCY_NAME01", "Dollar").Exceptions);
			Assert.Equal("Dollar", Row("USD")[0]);
		}
	}
}
