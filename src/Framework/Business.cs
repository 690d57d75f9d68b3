/*
 * Reads framework settings, per-screen defaults, document rights and data rights through one
 * shared query base. BLogic carries the StreamContext in Trans and the session values that
 * subclasses read. Its Rows and Scalar helpers are the only way the classes here reach the
 * database, so Trans must be assigned before any method runs. ZZDataPermission loads the user's
 * right row once with DataAccessRight, then adds terms from it to a caller's Condition, which
 * later becomes a WHERE clause.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
	public class BLogic
	{
		public StreamContext Trans { get; set; }
		public string ZZLiveBlock { get; set; } = "";
		/// <summary>
		/// ZZDataPermission reads the ZZDATA_RIGHT row of this logon.
		/// </summary>
		public string ZZLOGON_ID { get; set; } = "";
		/// <summary>
		/// ZZDefault scopes its defaults by this value, so it must be set before getDefault runs.
		/// </summary>
		public string UID_CODE { get; set; } = "";

		/// <summary>The rows of "SELECT cColumns cFrom", each as its columns' values by name.</summary>
		protected List<VContexts> Rows(string cColumns, string cFrom, params object[] objValues)
		{
			string[] cNames = cColumns.Split(',').Select(c => c.Trim()).ToArray();
			return Trans.Query("SELECT " + cColumns + " " + cFrom, objValues).Select(objRow =>
			{
				VContexts objContexts = new VContexts();
				// Cells are kept by position as invariant-culture text, so decimals keep a '.'
				// separator, and a NULL cell becomes "".
				for (int i = 0; i < cNames.Length; i++) objContexts[cNames[i]] = Convert.ToString(objRow[i], CultureInfo.InvariantCulture);
				return objContexts;
			}).ToList();
		}

		/// <summary>The first column of the first row of the query, or null.</summary>
		protected object Scalar(string cSQL, params object[] objValues)
		{
			List<object[]> objRows = Trans.Query(cSQL, objValues);
			// Only an empty result gives null. A row whose first cell is NULL returns
			// DBNull.Value, which a caller testing for null takes as a found value.
			return objRows.Count == 0 ? null : objRows[0][0];
		}
	}

	public static class Util
	{
		public static bool IsNullOrEmpty(string cValue)
		{
			return string.IsNullOrWhiteSpace(cValue);
		}

		public static bool IsNullOrEmpty(decimal dValue)
		{
			return dValue == 0;
		}
	}

	public class ZZSetting : BLogic
	{
		/// <summary>Whether the setting's value, else the default, is YES.</summary>
		public bool getBoolean(string cSETTING_CODE, string cDefault)
		{
			object objValue = Scalar("SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", cSETTING_CODE);
			// The comparison is exact and case-sensitive: "YES" is true, while "yes" or "Y" is
			// false.
			return (objValue == null ? cDefault : Convert.ToString(objValue)) == "YES";
		}
	}

	public class ZZDefault : BLogic
	{
		private object Default(string cCOLUMN_NAME)
		{
			return Scalar("SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, cCOLUMN_NAME);
		}

		public string getDefault(string cCOLUMN_NAME, string cValue)
		{
			object objDefault = Default(cCOLUMN_NAME);
			return objDefault == null ? cValue : Convert.ToString(objDefault);
		}

		public decimal getDefault(string cCOLUMN_NAME, decimal dValue)
		{
			object objDefault = Default(cCOLUMN_NAME);
			// The stored text is parsed with the invariant culture, so "12.5" gives 12.5m. Text
			// that is not a number throws FormatException rather than falling back to dValue.
			return objDefault == null ? dValue : decimal.Parse(Convert.ToString(objDefault), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}

	public class ZZDocsPermission : BLogic
	{
		public bool AccessRight(string cUID_CODE, string cLOGON_ID, string cRIGHT_CODE)
		{
			// Any matching row grants the right; the selected constant only shows that such a row
			// exists.
			return Scalar("SELECT 1 FROM ZZDOCS_RIGHT WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2",
				cUID_CODE, cLOGON_ID, cRIGHT_CODE) != null;
		}
	}

	/// <summary>
	/// The user's ZZDATA_RIGHT row for a table: rows must carry each security code the user holds, and
	/// rows changed or deleted must not have a right above the user's. No row means no restriction.
	/// </summary>
	public class ZZDataPermission : BLogic
	{
		public string TABLE_NAME { get; set; } = "";
		public VContexts ACCESS_AUTH { get; private set; } = new VContexts();

		public void DataAccessRight()
		{
			// Only the first matching row is used. With none, ACCESS_AUTH is an empty VContexts,
			// and UpdateCondition relies on its zero Count.
			ACCESS_AUTH = Rows("SECURITY_CODE1, SECURITY_CODE2, SECURITY_CODE3, SECURITY_CODE4, SECURITY_CODE5, SECURITY_CODE6, SECURITY_RIGHT",
				"FROM ZZDATA_RIGHT WHERE TABLE_NAME = @p0 AND LOGON_ID = @p1", TABLE_NAME, ZZLOGON_ID).FirstOrDefault() ?? new VContexts();
		}

		public void AccessCondition(Condition objCondition)
		{
			for (int i = 1; i <= 6; i++)
			{
				string cCode = ACCESS_AUTH.getValue("SECURITY_CODE" + i);
				// Empty codes add no term, so a user holding only SECURITY_CODE2 is filtered on
				// ZSECURITY_CODE2 alone.
				if (cCode != "") objCondition.Equals("ZSECURITY_CODE" + i, cCode);
			}
		}

		public void UpdateCondition(Condition objCondition)
		{
			AccessCondition(objCondition);
			// ZSECURITY_RIGHT < right + 1 keeps rows at or below the user's right; a
			// SECURITY_RIGHT of 3 gives ZSECURITY_RIGHT < 4. Text that is not an integer reads as
			// 0 and leaves only rows with a right below 1.
			if (ACCESS_AUTH.Count > 0) objCondition.LessThan("ZSECURITY_RIGHT", ACCESS_AUTH.getInteger("SECURITY_RIGHT") + 1);
		}

		public void DeleteCondition(Condition objCondition)
		{
			// Deletes are bound by the same codes and right limit as updates.
			UpdateCondition(objCondition);
		}
	}
}
