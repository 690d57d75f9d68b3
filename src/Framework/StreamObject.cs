/*
 * Runs parameterized SQL against SQLite and maps attribute-tagged entity classes to rows by
 * reflection. Each statement goes through StreamContext.Execute, which binds values to @p0, @p1
 * and so on in list order. Condition and KeyWhere number their placeholders from the current count
 * of the values list they append to, so text and values stay aligned across nested conditions and
 * SET lists. CriteriaRetrieve carries a condition, order and limit into a retrieve. QueryRows
 * buffers a query's rows for a cursor-style read, and Spliter reads back the ToString form of
 * VContexts.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Runtime.CompilerServices;
using Mono.Data.Sqlite;

[assembly: InternalsVisibleTo("UID02183A.Tests")]

namespace Dot.StreamObject.DBAccess { }
namespace Dot.StreamObject.Messager { }

namespace Dot.StreamObject
{
	/// <summary>
	/// A connection to the database named in the connection strings: SQLite, through Mono.Data.Sqlite, in
	/// place of the SQL Server the screen was written against. Writeable opens one connection
	/// with a transaction; otherwise every command opens and closes its own connection.
	/// </summary>
	public class StreamContext
	{
		private string _ConnectionString;
		private SqliteConnection _Connection;
		private SqliteTransaction _Transaction;

		public StreamContext(string cDbName)
		{
			// For a name missing from the connection strings the indexer returns null, so
			// construction throws NullReferenceException.
			_ConnectionString = ConfigurationManager.ConnectionStrings[cDbName].ConnectionString;
		}

		public bool Writeable
		{
			get { return _Transaction != null; }
			set
			{
				// Setting false does nothing, and setting true again keeps the open transaction;
				// only Close ends it.
				if (value && _Transaction == null)
				{
					_Connection = new SqliteConnection(_ConnectionString);
					_Connection.Open();
					// From here on, every Execute shares this connection and transaction until
					// Close.
					_Transaction = _Connection.BeginTransaction();
				}
			}
		}

		public void Commit()
		{
			// Commit and RollBack need Writeable to have been set; otherwise _Transaction is null
			// and they throw.
			_Transaction.Commit();
			// A new transaction starts at once, so Writeable stays true and later statements still
			// run inside a transaction.
			_Transaction = _Connection.BeginTransaction();
		}

		public void RollBack()
		{
			_Transaction.Rollback();
			_Transaction = _Connection.BeginTransaction();
		}

		public void Close()
		{
			if (_Transaction == null) return;
			// Work not yet committed is rolled back, so callers must Commit before Close to keep
			// it. Close on a context that is not writeable does nothing.
			_Transaction.Rollback();
			_Transaction = null;
			_Connection.Close();
			_Connection = null;
		}

		/// <summary>Runs one statement with its values as parameters @p0, @p1, ...; rows are read whole.</summary>
		internal List<object[]> Execute(string cSQL, List<object> objValues, bool bQuery)
		{
			// Without Writeable, a fresh connection is opened for this one statement and closed in
			// the finally block, even when the statement throws.
			SqliteConnection objConnection = _Connection ?? new SqliteConnection(_ConnectionString);
			if (_Connection == null) objConnection.Open();
			try
			{
				using (SqliteCommand objCommand = objConnection.CreateCommand())
				{
					objCommand.CommandText = cSQL;
					// This is null when the context is not writeable, so the command then runs
					// outside any transaction.
					objCommand.Transaction = _Transaction;
					for (int i = 0; i < objValues.Count; i++)
					{
						// Placeholders are positional: the i-th value binds @pi, so the SQL text
						// must number them in the same order as the list.
						objCommand.Parameters.AddWithValue("@p" + i, ToDb(objValues[i]));
					}
					List<object[]> objRows = new List<object[]>();
					if (!bQuery)
					{
						// Statements that return no rows give an empty list.
						objCommand.ExecuteNonQuery();
						return objRows;
					}
					using (SqliteDataReader objReader = objCommand.ExecuteReader())
					{
						while (objReader.Read())
						{
							object[] objRow = new object[objReader.FieldCount];
							// GetValues copies the raw cells, with DBNull.Value for NULL; FromDb
							// or Convert.ToString later turns them into property values or text.
							objReader.GetValues(objRow);
							objRows.Add(objRow);
						}
					}
					return objRows;
				}
			}
			finally
			{
				if (_Connection == null) objConnection.Close();
			}
		}

		internal List<object[]> Query(string cSQL, params object[] objValues)
		{
			return Execute(cSQL, objValues.ToList(), true);
		}

		private static object ToDb(object objValue)
		{
			if (objValue is DateTime)
			{
				DateTime dtValue = (DateTime)objValue;
				// Dates travel as "yyyy-MM-dd HH:mm:ss" text, the same form FromDb parses, and
				// DateTime.MinValue is written as NULL.
				return dtValue == DateTime.MinValue ? (object)DBNull.Value : dtValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			// Decimals are written as invariant text, so 1234.5m is sent as "1234.5" in any
			// culture.
			if (objValue is decimal) return ((decimal)objValue).ToString(CultureInfo.InvariantCulture);
			return objValue ?? DBNull.Value;
		}

		private static object FromDb(object objValue, Type objType)
		{
			// NULL gives "" for a string property and the default for a value type, such as 0 for
			// int and DateTime.MinValue for DateTime.
			if (objValue == null || objValue is DBNull) return objType == typeof(string) ? "" : Activator.CreateInstance(objType);
			string cValue = Convert.ToString(objValue, CultureInfo.InvariantCulture);
			// Text in any other date form throws FormatException.
			if (objType == typeof(DateTime)) return DateTime.ParseExact(cValue, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			if (objType == typeof(decimal)) return decimal.Parse(cValue, NumberStyles.Float, CultureInfo.InvariantCulture);
			// All other types go through Convert.ChangeType, so a numeric cell is converted to the
			// property's type, such as int for ZSECURITY_RIGHT.
			return Convert.ChangeType(objValue, objType, CultureInfo.InvariantCulture);
		}

		private static List<PropertyInfo> Mapped(Type objType)
		{
			// Only properties that carry AttributeMapping take part in statements. The same list
			// sets the order of the SELECT columns and of the reads from each row.
			return objType.GetProperties().Where(p => p.GetCustomAttribute<AttributeMapping>() != null).ToList();
		}

		private static string Column(PropertyInfo objProperty)
		{
			return objProperty.GetCustomAttribute<AttributeMapping>().ColumnName;
		}

		private static string Table(Type objType)
		{
			// The table comes from the first mapped property, so a type with no mapped property
			// throws here.
			return Mapped(objType)[0].GetCustomAttribute<AttributeMapping>().TableName;
		}

		private List<EntityObject> Retrieve(Type objType, string cWhere, List<object> objValues, string cTail)
		{
			List<PropertyInfo> objProperties = Mapped(objType);
			string cSQL = "SELECT " + string.Join(", ", objProperties.Select(Column)) + " FROM " + Table(objType)
				+ (cWhere == "" ? "" : " WHERE " + cWhere) + cTail;
			List<EntityObject> objEntitys = new List<EntityObject>();
			foreach (object[] objRow in Execute(cSQL, objValues, true))
			{
				EntityObject objEntity = (EntityObject)Activator.CreateInstance(objType);
				for (int i = 0; i < objProperties.Count; i++)
				{
					objProperties[i].SetValue(objEntity, FromDb(objRow[i], objProperties[i].PropertyType));
				}
				// Verified marks the entity as coming from a row, which makes SaveChanges update
				// it rather than insert it.
				objEntity.Verified = true;
				objEntitys.Add(objEntity);
			}
			return objEntitys;
		}

		private List<EntityObject> Retrieve(CriteriaRetrieve objCriteria)
		{
			List<object> objValues = new List<object>();
			// The criteria's values are the first in the list, so its placeholders start at @p0.
			string cWhere = objCriteria.NewCondition().ToSQL(objValues);
			string cTail = (objCriteria.Orders.Count == 0 ? "" : " ORDER BY " + string.Join(", ", objCriteria.Orders))
				+ (objCriteria.Top > 0 ? " LIMIT " + objCriteria.Top : "");
			return Retrieve(objCriteria.EntityType, cWhere, objValues, cTail);
		}

		public List<T> RetrieveEntitys<T>(CriteriaRetrieve objCriteria) where T : EntityObject
		{
			return Retrieve(objCriteria).Cast<T>().ToList();
		}

		public EntityObject RetrieveEntity(CriteriaRetrieve objCriteria)
		{
			// Without a Top, every matching row is read, and only the first, or null, is returned.
			return Retrieve(objCriteria).FirstOrDefault();
		}

		/// <summary>Fills the entity from the row with its key values; Verified tells whether one was found.</summary>
		public void RetrieveEntity(EntityObject objEntity)
		{
			List<object> objValues = new List<object>();
			EntityObject objFound = Retrieve(objEntity.GetType(), KeyWhere(objEntity, objValues), objValues, "").FirstOrDefault();
			// When no row is found, the entity is left as it was, Verified included.
			if (objFound == null) return;
			foreach (PropertyInfo objProperty in Mapped(objEntity.GetType()))
			{
				// Values are copied from the fetched copy onto the caller's own object, so
				// existing references to it see the row.
				objProperty.SetValue(objEntity, objProperty.GetValue(objFound));
			}
			objEntity.Verified = true;
		}

		public void SaveChanges(EntityObject objEntity)
		{
			List<PropertyInfo> objProperties = Mapped(objEntity.GetType());
			List<object> objValues = new List<object>();
			string cSQL;
			if (objEntity.Verified)
			{
				List<string> objSets = new List<string>();
				// UPDATE sets every non-key mapped column. For CCYRTBM the thirteen non-key values
				// take @p0 to @p12, and KeyWhere then appends CCY_CODE = @p13.
				foreach (PropertyInfo objProperty in objProperties.Where(p => !p.GetCustomAttribute<AttributeMapping>().Key))
				{
					objSets.Add(Column(objProperty) + " = @p" + objValues.Count);
					objValues.Add(objProperty.GetValue(objEntity));
				}
				cSQL = "UPDATE " + Table(objEntity.GetType()) + " SET " + string.Join(", ", objSets) + " WHERE " + KeyWhere(objEntity, objValues);
			}
			else
			{
				// INSERT writes every mapped column, key included, with @p0 to @pN-1 in the order
				// of the property list.
				foreach (PropertyInfo objProperty in objProperties) objValues.Add(objProperty.GetValue(objEntity));
				cSQL = "INSERT INTO " + Table(objEntity.GetType()) + " (" + string.Join(", ", objProperties.Select(Column))
					+ ") VALUES (" + string.Join(", ", objProperties.Select((p, i) => "@p" + i)) + ")";
			}
			Execute(cSQL, objValues, false);
			// After either statement the entity counts as stored, so a second SaveChanges updates
			// the same row.
			objEntity.Verified = true;
		}

		public void DeleteEntity(EntityObject objEntity)
		{
			List<object> objValues = new List<object>();
			// The row is deleted by its key values alone, and Verified is left unchanged.
			Execute("DELETE FROM " + Table(objEntity.GetType()) + " WHERE " + KeyWhere(objEntity, objValues), objValues, false);
		}

		private static string KeyWhere(EntityObject objEntity, List<object> objValues)
		{
			Condition objCondition = new Condition();
			foreach (PropertyInfo objProperty in Mapped(objEntity.GetType()).Where(p => p.GetCustomAttribute<AttributeMapping>().Key))
			{
				// Each Key property adds one Equals term, and the terms are ANDed together.
				objCondition.Equals(Column(objProperty), objProperty.GetValue(objEntity));
			}
			return objCondition.ToSQL(objValues);
		}
	}

	public class EntityObject
	{
		/// <summary>
		/// SaveChanges decides between UPDATE and INSERT by this flag alone.
		/// </summary>
		public bool Verified { get; set; }
	}

	/// <summary>Maps a property to its table and column; Key marks the key columns. Name is the property or query column name.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class AttributeMapping : Attribute
	{
		public string TableName { get; set; } = "";
		public string ColumnName { get; set; } = "";
		public string Name { get; set; } = "";
		/// <summary>
		/// StreamContext treats Key columns as the row's identity: they form each key WHERE clause
		/// and are left out of UPDATE's SET list.
		/// </summary>
		public bool Key { get; set; }
	}

	public class LogisticException : Exception
	{
		/// <summary>
		/// The message joins the three parts with spaces, and this is the text Window shows in its
		/// exception list.
		/// </summary>
		public LogisticException(string cName, string cLogistic, string cRefx) : base(cName + " " + cLogistic + " " + cRefx)
		{
			Name = cName;
			Logistic = cLogistic;
			Refx = cRefx;
		}
		public string Name { get; set; }
		public string Logistic { get; set; }
		public string Refx { get; set; }
	}

	/// <summary>
	/// Its own terms are ANDed; the sub-conditions of NewCondition are ORed with each other, and that
	/// group is ANDed with the terms. Column names are used only when they are plain identifiers.
	/// </summary>
	public class Condition
	{
		private List<string> _Terms = new List<string>();
		private List<object> _Values = new List<object>();
		private List<Condition> _Ors = new List<Condition>();
		/// <summary>
		/// These come from AndCondition; each is ANDed in as one parenthesized part.
		/// </summary>
		private List<Condition> _Ands = new List<Condition>();

		public Condition NewCondition()
		{
			Condition objCondition = new Condition();
			// Each call adds a separate OR branch, so several terms go into one branch only by
			// reusing the returned condition.
			_Ors.Add(objCondition);
			return objCondition;
		}

		/// <summary>A sub-condition ANDed with the terms.</summary>
		internal Condition AndCondition()
		{
			Condition objCondition = new Condition();
			_Ands.Add(objCondition);
			return objCondition;
		}

		public void Equals(string cColumn, object objValue) { Add(cColumn, "=", objValue); }
		public void GreaterThan(string cColumn, object objValue) { Add(cColumn, ">", objValue); }
		public void LessThan(string cColumn, object objValue) { Add(cColumn, "<", objValue); }
		/// <summary>
		/// The text is wrapped in '%' so it matches anywhere in the column, and any '%' or '_'
		/// inside it acts as a LIKE wildcard.
		/// </summary>
		public void Expression(string cColumn, string cText) { Add(cColumn, "LIKE", "%" + cText + "%"); }

		private void Add(string cColumn, string cOperator, object objValue)
		{
			// A column name that is not plain, such as one containing a space, adds no term and no
			// value.
			if (!IsPlain(cColumn)) return;
			// The placeholder is added later by ToSQL, once the value's position in the final list
			// is known.
			_Terms.Add(cColumn + " " + cOperator + " ");
			_Values.Add(objValue);
		}

		internal static bool IsPlain(string cName)
		{
			// Only letters, digits, '_' and '.' are allowed, so "T.CCY_CODE" passes while "" or
			// "CCY CODE" does not.
			return !string.IsNullOrEmpty(cName) && cName.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.');
		}

		/// <summary>The SQL of the condition, "" when empty; its values are appended to objValues.</summary>
		internal string ToSQL(List<object> objValues)
		{
			List<string> objParts = new List<string>();
			for (int i = 0; i < _Terms.Count; i++)
			{
				// Numbering starts at the list's current count. With one value already listed,
				// Equals("A", 1) and LessThan("B", 2) give "(A = @p1 AND B < @p2)".
				objParts.Add(_Terms[i] + "@p" + objValues.Count);
				objValues.Add(_Values[i]);
			}
			// Terms come first, then the AND sub-conditions, then one OR group; empty
			// sub-conditions drop out.
			objParts.AddRange(_Ands.Select(c => c.ToSQL(objValues)).Where(s => s != ""));
			List<string> objOrs = _Ors.Select(c => c.ToSQL(objValues)).Where(s => s != "").ToList();
			// Two OR branches holding an X LIKE term and a Y LIKE term give "(((X LIKE @p0) OR (Y
			// LIKE @p1)))" once the outer parentheses are added.
			if (objOrs.Count > 0) objParts.Add("(" + string.Join(" OR ", objOrs) + ")");
			return objParts.Count == 0 ? "" : "(" + string.Join(" AND ", objParts) + ")";
		}
	}

	public class CriteriaRetrieve
	{
		private Condition _Condition = new Condition();

		public CriteriaRetrieve(Type objType)
		{
			EntityType = objType;
		}

		public Type EntityType { get; private set; }
		public int Top { get; set; }
		internal List<string> Orders { get; } = new List<string>();

		/// <summary>
		/// This returns the same condition on every call, unlike Condition.NewCondition, so
		/// repeated calls add to one ANDed set of terms.
		/// </summary>
		public Condition NewCondition()
		{
			return _Condition;
		}

		public void OrderBy(string cColumn, bool bAscending)
		{
			// Names that are not plain are dropped, as Condition drops such terms.
			if (Condition.IsPlain(cColumn)) Orders.Add(cColumn + (bAscending ? " ASC" : " DESC"));
		}
	}

	/// <summary>SQL text together with its parameter values.</summary>
	public class SQLText
	{
		public string Text { get; set; } = "";
		public List<object> Values { get; set; } = new List<object>();
	}

	public class QueryRows
	{
		private StreamContext _Trans;
		private List<object[]> _Rows = new List<object[]>();
		private int _Index;

		public QueryRows(StreamContext objTrans)
		{
			_Trans = objTrans;
		}

		public SQLText CommandText { get; set; }
		public int Top { get; set; }

		public void Open()
		{
			// All rows are read at once and Top then trims the list, so the statement itself still
			// returns every row.
			_Rows = _Trans.Execute(CommandText.Text, CommandText.Values, true);
			if (Top > 0 && _Rows.Count > Top) _Rows.RemoveRange(Top, _Rows.Count - Top);
			_Index = 0;
		}

		public bool EOF { get { return _Index >= _Rows.Count; } }
		/// <summary>
		/// This reads column i of the current row; past EOF it throws ArgumentOutOfRangeException.
		/// </summary>
		public object this[int i] { get { return _Rows[_Index][i]; } }
		public void MoveNext() { _Index++; }
		/// <summary>
		/// Clearing the rows makes EOF true.
		/// </summary>
		public void Close() { _Rows.Clear(); }
	}

	/// <summary>Named string values.</summary>
	public class VContexts
	{
		private Dictionary<string, string> _Values = new Dictionary<string, string>();

		public string this[string cName]
		{
			get { return getValue(cName); }
			// null is stored as "", so a value read back is never null.
			set { _Values[cName] = value ?? ""; }
		}

		/// <summary>
		/// The count includes names that were set to "".
		/// </summary>
		public int Count { get { return _Values.Count; } }
		public IEnumerable<string> Keys { get { return _Values.Keys; } }

		public string getValue(string cName)
		{
			string cValue;
			// A missing name reads as "", the same as a name set to "".
			return _Values.TryGetValue(cName, out cValue) ? cValue : "";
		}

		public int getInteger(string cName)
		{
			int iValue;
			// The value is parsed by the current culture's integer rules: "12" gives 12, while
			// "1.5", "" or a missing name gives 0.
			return int.TryParse(getValue(cName), out iValue) ? iValue : 0;
		}

		public bool getBoolean(string cName)
		{
			string cValue = getValue(cName).ToUpperInvariant();
			// Case is ignored, so "yes", "True" and "1" are true; anything else, "" included, is
			// false.
			return cValue == "YES" || cValue == "TRUE" || cValue == "1";
		}

		/// <summary>The values as Base64 "name=value" pieces joined by '|', the form Spliter reads back.</summary>
		public override string ToString()
		{
			// Each pair is encoded whole, so a '|' or '=' inside a value cannot break the split;
			// for example, A set to "1" becomes "QT0x".
			return string.Join("|", _Values.Select(v => Convert.ToBase64String(Encoding.UTF8.GetBytes(v.Key + "=" + v.Value))));
		}
	}
}

namespace Dot.StreamObject.Sequence
{
	/// <summary>Splits text on Separator, Base64-decodes each piece when DecodeBase64, and splits that on Separatorb.</summary>
	public class Spliter
	{
		private string _Text;

		public Spliter(string cText)
		{
			_Text = cText ?? "";
		}

		public char Separator { get; set; } = '|';
		public char Separatorb { get; set; } = '=';
		public bool DecodeBase64 { get; set; }
		public VContexts Values { get; } = new VContexts();

		public void Split()
		{
			// Empty pieces are skipped, so "" or "||" yields no values.
			foreach (string cPiece in _Text.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
			{
				string cPair = cPiece;
				// A piece that is not valid Base64 throws FormatException.
				if (DecodeBase64) cPair = Encoding.UTF8.GetString(Convert.FromBase64String(cPiece));
				int iAt = cPair.IndexOf(Separatorb);
				// The split is at the first '=', so a value may itself hold '='. A piece with no
				// '=' or with an empty name is skipped, and a repeated name keeps its last value.
				if (iAt > 0) Values[cPair.Substring(0, iAt)] = cPair.Substring(iAt + 1);
			}
		}

		public string this[string cName] { get { return Values.getValue(cName); } }
	}
}
