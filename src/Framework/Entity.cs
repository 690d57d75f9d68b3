/*
 * Declares the row shape of CCYRTBM for StreamContext. StreamContext reads each property's
 * AttributeMapping by reflection to build its SELECT, INSERT, UPDATE and DELETE statements, and
 * takes the table name from the first mapped property.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity.UserPanel { }

namespace Ixlelin.Entity
{
	/// <summary>A row of the currency table CCYRTBM.</summary>
	public class CCYRTBMEntity : EntityObject
	{
		/// <summary>
		/// This is the only Key property. CCY_CODE alone therefore forms the WHERE clause when a
		/// row is filled, updated or deleted, and it is left out of UPDATE's SET list.
		/// </summary>
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "CCY_CODE", Key = true)]
		public string CCY_CODE { get; set; } = "";
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "CCY_NAME01")]
		public string CCY_NAME01 { get; set; } = "";
		/// <summary>
		/// The rate travels as invariant text, so 1.25m is written as "1.25".
		/// </summary>
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "XCHG_RATE")]
		public decimal XCHG_RATE { get; set; }
		/// <summary>
		/// DateTime.MinValue is written as NULL, and a NULL cell reads back as DateTime.MinValue.
		/// </summary>
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZADD_DATE")]
		public DateTime ZADD_DATE { get; set; }
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZADD_USER")]
		public string ZADD_USER { get; set; } = "";
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZCHG_DATE")]
		public DateTime ZCHG_DATE { get; set; }
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZCHG_USER")]
		public string ZCHG_USER { get; set; } = "";
		/// <summary>
		/// ZZDataPermission matches the six codes against the user's SECURITY_CODE1 to
		/// SECURITY_CODE6.
		/// </summary>
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZSECURITY_CODE1")]
		public string ZSECURITY_CODE1 { get; set; } = "";
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZSECURITY_CODE2")]
		public string ZSECURITY_CODE2 { get; set; } = "";
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZSECURITY_CODE3")]
		public string ZSECURITY_CODE3 { get; set; } = "";
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZSECURITY_CODE4")]
		public string ZSECURITY_CODE4 { get; set; } = "";
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZSECURITY_CODE5")]
		public string ZSECURITY_CODE5 { get; set; } = "";
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZSECURITY_CODE6")]
		public string ZSECURITY_CODE6 { get; set; } = "";
		/// <summary>
		/// ZZDataPermission.UpdateCondition compares this value with the user's SECURITY_RIGHT.
		/// </summary>
		[AttributeMapping(TableName = "CCYRTBM", ColumnName = "ZSECURITY_RIGHT")]
		public int ZSECURITY_RIGHT { get; set; }
	}
}
