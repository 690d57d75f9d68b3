/*
 * Checks how screen settings stored in the database shape the page: user-defined fields, captions
 * and field scripts. It also checks the toolbar buttons for each view and data status, and a
 * custom event posted with a stage.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Ixlelin.Tests
{
	public class SetupTests
	{
		[Fact]
		public void UserDefinedFieldsTakeTheirControlPlaceCaptionAndMark()
		{
			Browser objBrowser = new Browser();
			string cInsert = "INSERT INTO ZZCDF VALUES (@p0, @p1, @p2, @p3, @p4, 10, 0, @p5, @p6, @p7)";
			// The last number orders each field among the built-in ones. For example, 101000 puts
			// Note first and 103500 puts Due between the name and the rate.
			Browser.Sql(cInsert, "UID02183A", "D1", "D", "Due", "", "ADDNEW", "", 103500);
			Browser.Sql(cInsert, "UID02183A", "L1", "L", "Active", "lbl_L1", "ADDNEW", "YES", 104500);
			Browser.Sql(cInsert, "UID02183A", "N1", "N", "Amount", "lbl_N1", "ADDNEW", "", 104600);
			Browser.Sql(cInsert, "UID02183A", "T1", "", "Note", "", "ADDNEW", "YES", 101000);
			Browser.Sql("INSERT INTO ZZCAPTION VALUES (@p0, @p1, @p2)", "UID02183A", "lbl_N1", "Amount due");
			Browser.Sql("INSERT INTO ZZDEPEND VALUES (@p0, @p1, @p2)", "UID02183A", "Txt_CCYRTBM_CCY_NAME01", "check(this)");
			objBrowser.Open("ZZLiveBlock=DEMO");

			string cForm = Regex.Match(objBrowser.Html, "<table class=\"form\">.*?</table>").Value;
			// The b tags are stripped. Only the fields with an empty second-to-last value (Due,
			// Amount due) carry a "*". L1 has no caption row, so its label name shows as is.
			Assert.Equal("Note;Currency code*;Currency name*;Due*;Exchange rate*;lbl_L1;Amount due*",
				Regex.Replace(string.Join(";", Regex.Matches(cForm, "<th>(.*?)</th>").Cast<Match>().Select(m => m.Groups[1].Value)), "</?b>", ""));
			// The type letters D, L and N give date, checkbox and number inputs, and an empty
			// letter gives a text input.
			Assert.Contains("<input type=\"date\" name=\"Txt_CDF_D1\"", cForm);
			Assert.Contains("<input type=\"checkbox\" name=\"Txt_CDF_L1\"", cForm);
			Assert.Contains("<input type=\"number\" name=\"Txt_CDF_N1\"", cForm);
			Assert.Contains("<input type=\"text\" name=\"Txt_CDF_T1\"", cForm);
			// The ZZDEPEND row adds its script as the field's onblur.
			Assert.Contains("name=\"Txt_CCYRTBM_CCY_NAME01\" value=\"\" maxlength=\"40\" onblur=\"check(this)\"", cForm);
			Assert.Equal("YES", objBrowser.Click("Add", "Txt_CDF_L1", "YES").Field("Txt_CDF_L1"));
		}

		[Fact]
		public void TheToolbarFollowsTheViewAndDataStatus()
		{
			Browser objBrowser = new Browser().Open("ZZLiveBlock=DEMO").Add("USD", "US Dollar", "1");
			Assert.Equal(new[] { "First", "Prev", "Next", "Last", "Add", "Edit", "Delete" }, objBrowser.Buttons("toolbar"));
			Assert.Equal(new[] { "Save", "Cancel" }, objBrowser.Click("Edit").Buttons("toolbar"));
			Assert.Contains("UPDATE", Regex.Match(objBrowser.Html, "<button[^>]*>Save</button>").Value);
			// With one record, Next runs past the end, and Edit and Delete drop from the toolbar.
			Assert.Equal(new[] { "First", "Prev", "Next", "Last", "Add" }, objBrowser.Click("Cancel").Click("Next").Buttons("toolbar"));
		}

		[Fact]
		public void AnotherEventRunsTheUserDefinedActionAndTakesItsStatus()
		{
			Browser objBrowser = new Browser().Open("ZZLiveBlock=DEMO").Add("USD", "US Dollar", "1");
			// The event is posted with UPDATE status and stage S1, as if from an edit form.
			objBrowser.Open("ZZEventArgs=APPROVE:X&ZZEventStatus=UPDATE&ZZLiveBlock=DEMO&IsPostBack=YES&ZZEventStage=S1&Txt_CCYRTBM_CCY_CODE=USD&Txt_CCYRTBM_CCY_NAME01=Changed&Txt_CCYRTBM_XCHG_RATE=2");
			Assert.Equal("UPDATE", objBrowser.Field("ZZVIEW_STATUS_CODE"));
			Assert.Equal("S1", objBrowser.Span("Txt_CCYRTBM_USTAGE_CODE"));
			Assert.Equal("Changed", objBrowser.Field("Txt_CCYRTBM_CCY_NAME01"));
			// The posted name shows on the page, but the stored row keeps "US Dollar".
			Assert.Equal("US Dollar", Browser.Sql("SELECT CCY_NAME01 FROM CCYRTBM")[0][0]);
		}
	}
}
