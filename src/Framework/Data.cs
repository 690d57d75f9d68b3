using System;
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.Data
{
	/// <summary>Loads a stored query of ZZUSQL into oZZQLite.</summary>
	public class ZZSQLStatement : BLogic
	{
		public int Restrict { get; set; }
		public ZZQLite oZZQLite { get; private set; }

		public void Process(string cUSQL_CODE)
		{
			oZZQLite = new ZZQLite(Convert.ToString(Scalar("SELECT SQL_STATEMENT FROM ZZUSQL WHERE USQL_CODE = @p0", cUSQL_CODE)), Restrict);
		}
	}

	/// <summary>A stored SELECT, its column list as AttributeMappings, and the filters added to it.</summary>
	public class ZZQLite
	{
		private string _SQL;
		private int _Restrict;
		private Condition _Where = new Condition();

		public ZZQLite(string cSQL, int iRestrict)
		{
			_SQL = cSQL.Trim().TrimEnd(';');
			_Restrict = iRestrict;
			int iFrom = _SQL.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
			foreach (string cItem in _SQL.Substring(6, iFrom - 6).Split(','))
			{
				string[] cParts = cItem.Trim().Split('.');
				string cColumn = cParts[cParts.Length - 1];
				AttributeMappings.Add(new AttributeMapping { TableName = cParts.Length > 1 ? cParts[0] : "", ColumnName = cColumn, Name = cColumn });
			}
		}

		public List<AttributeMapping> AttributeMappings { get; } = new List<AttributeMapping>();
		public SQLText SQLStatement { get; private set; }

		/// <summary>
		/// Adds column LIKE '%value%'; nothing when columns or value is empty. Mode ZZLOOKUP_ANY_COLUMN
		/// matches any of the ';'-separated columns, else cColumns is one column.
		/// </summary>
		public void AddXWhereClause(string cMode, string cColumns, string cValue)
		{
			if (string.IsNullOrEmpty(cColumns) || string.IsNullOrEmpty(cValue)) return;
			if (cMode != "ZZLOOKUP_ANY_COLUMN")
			{
				_Where.Expression(cColumns, cValue);
				return;
			}
			Condition objAny = _Where.AndCondition();
			foreach (string cColumn in cColumns.Split(';')) objAny.NewCondition().Expression(cColumn, cValue);
		}

		public void Make()
		{
			SQLStatement = new SQLText();
			string cWhere = _Where.ToSQL(SQLStatement.Values);
			SQLStatement.Text = _SQL + (cWhere == "" ? "" : " WHERE " + cWhere) + (_Restrict > 0 ? " LIMIT " + _Restrict : "");
		}
	}

	public class ZZCOLUMN : BLogic
	{
		public bool PK_COLUMN_BIT { get; set; }

		public void getDefault(string cTABLE_NAME, string cCOLUMN_NAME)
		{
			PK_COLUMN_BIT = Convert.ToInt32(Scalar("SELECT PK_COLUMN_BIT FROM ZZCOLUMN WHERE TABLE_NAME = @p0 AND COLUMN_NAME = @p1",
				cTABLE_NAME, cCOLUMN_NAME) ?? 0) == 1;
		}
	}

	public class ZZHDKeyLib : BLogic
	{
	}
}
