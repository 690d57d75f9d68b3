/*
 * Calls the UID02183AM model's Search directly rather than through the page, after inserting rows
 * straight into CCYRTBM. Results are checked for columns, row values, the base64 PK_DATA key, the
 * access-right refusal, combined filters and the row cap.
 */
using System.Linq;
using System.Text;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.UserPanel;
using Xunit;

namespace Ixlelin.Tests
{
	public class SearchTests
	{
		private readonly Browser _Browser = new Browser();

		/// <summary>Sets the model up as UID02183AUI.Process does, and searches with T/V pairs.</summary>
		private static UID02183AE Search(string cLogon, params string[] cPairs)
		{
			// Trans and ZZLOGON_ID are set before Initialize, as the model needs them when it
			// starts.
			StreamContext objTrans = new StreamContext("ixlelin");
			objTrans.Writeable = true;
			UID02183AM objModel = new UID02183AM { Trans = objTrans, ZZLOGON_ID = cLogon };
			objModel.Initialize();
			XEventArgs objArgs = new XEventArgs { Top = 20 };
			// Arguments pair up as column and value: items 0 and 1 become T1 and V1, items 2 and 3
			// become T2 and V2.
			for (int i = 0; i < cPairs.Length; i += 2)
			{
				objArgs.Data["T" + (i / 2 + 1)] = cPairs[i];
				objArgs.Data["V" + (i / 2 + 1)] = cPairs[i + 1];
			}
			// The finally block closes the context even when Search throws.
			try { return objModel.Search(objArgs, new UID02183AE()); }
			finally { objTrans.Close(); }
		}

		private static void Enter(params string[] cRows)
		{
			// Arguments alternate code and name; every row gets rate 1.5.
			for (int i = 0; i < cRows.Length; i += 2) Browser.Sql("INSERT INTO CCYRTBM (CCY_CODE, CCY_NAME01, XCHG_RATE) VALUES (@p0, @p1, @p2)", cRows[i], cRows[i + 1], "1.5");
		}

		[Fact]
		public void SearchReturnsTheMatchingCurrenciesWithTheirKeys()
		{
			Enter("EUR", "Euro", "HKD", "Hong Kong Dollar", "USD", "US Dollar");
			UID02183AE objResult = Search("ADMIN", "CCYRTBM.CCY_NAME01", "dollar");
			Assert.Empty(objResult.Exceptions);
			Assert.Equal(new[] { "CCY_CODE", "CCY_NAME01", "XCHG_RATE" }, objResult.Wxf.Columns.Select(c => c.Name));
			// Matching ignores case and finds the text inside the name, so "dollar" keeps HKD and
			// USD but drops EUR.
			Assert.Equal(new[] { "HKD|Hong Kong Dollar|1.5|Q0NZX0NPREU9SEtE", "USD|US Dollar|1.5|Q0NZX0NPREU9VVNE" },
				objResult.Wxf.Rows.Select(r => r["CCY_CODE"] + "|" + r["CCY_NAME01"] + "|" + r["XCHG_RATE"] + "|" + r["PK_DATA"]));
			Assert.Equal("CCY_CODE=USD", Encoding.UTF8.GetString(System.Convert.FromBase64String(objResult.Wxf.Rows[1]["PK_DATA"])));

			Browser.Sql("INSERT INTO ZZLIVE VALUES (@p0, @p1, @p2)", "NOBODY", "NOBODY", "en");
			// NOBODY has a logon row but no document rights, so Search refuses and returns no
			// rows.
			objResult = Search("NOBODY");
			Assert.Equal("NotAccessRight", objResult.Exceptions.Single().Logistic);
			Assert.Empty(objResult.Wxf.Rows);
		}

		[Fact]
		public void SearchFiltersAndKeepsToItsLimits()
		{
			Enter("EUR", "Euro", "HKD", "Hong Kong Dollar", "USD", "US Dollar");
			Assert.Equal(3, Search("GUEST").Wxf.Rows.Count);
			// Filters combine, so only USD matches both; the empty pair adds no filter.
			Assert.Equal("USD", Search("GUEST", "CCYRTBM.CCY_NAME01", "dollar", "CCYRTBM.CCY_CODE", "us", "", "").Wxf.Rows.Single()["CCY_CODE"]);
			Assert.Equal(3, Search("GUEST", "CCYRTBM.CCY_NAME01", "").Wxf.Rows.Count);
			// Adding 22 rows makes 25 in total, yet only 20 come back.
			Enter(Enumerable.Range(0, 22).SelectMany(i => new[] { "C" + i.ToString("00"), "Name" }).ToArray());
			Assert.Equal(20, Search("GUEST").Wxf.Rows.Count);
		}
	}
}
