/*
 * Holds the request plumbing that screens share: configuration and request lookups, standard-error
 * tracing, value conversion, a cached caption table, the Wxf row buffer and the BaseAction
 * handler. BaseAction.ProcessRequest drives each request in a fixed order. OnInit reads the
 * request, Process dispatches the event to one On* method, and Render writes the response. Wxf is
 * filled in its own order: XDeclareStart, then XDeclare for each column and XDeclareFinal, then
 * for each row AddNew, the indexer and PK_DATA, and Update.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework
{
	public class XEventArgs
	{
		public string UDEF_CODE { get; set; } = "";
		public string Events { get; set; } = "";
		public string STATUS_CODE { get; set; } = "";
		public string Sender { get; set; } = "";
		public int Top { get; set; }
		public VContexts Data { get; set; } = new VContexts();
	}

	public static class ZZGeneral
	{
		public static string DbName()
		{
			// A missing DbName key gives null rather than "".
			return ConfigurationManager.AppSettings["DbName"];
		}

		public static string XRequest(string cName)
		{
			// The request indexer searches the query string, form, cookies and server variables in
			// turn; a name found nowhere gives "".
			return HttpContext.Current.Request[cName] ?? "";
		}

		public static string Base64Encoder(string cText)
		{
			// Text is UTF-8 encoded before Base64, matching the decoding that Spliter does.
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(cText));
		}
	}

	/// <summary>Writes to standard error; Debug only while IXLELIN_DEBUG_LOG is set.</summary>
	public static class ZZTrace
	{
		/// <summary>
		/// This is a static field, so switching it on affects every request in the process.
		/// </summary>
		public static bool IXLELIN_DEBUG_LOG;

		public static void Debug(string cFile, string cMessage)
		{
			if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine(cFile + " DEBUG " + cMessage);
		}

		public static void Error(string cFile, object objMessage)
		{
			Console.Error.WriteLine(cFile + " ERROR " + objMessage);
		}
	}

	/// <summary>A result set: declared columns and rows of named values, each with its PK_DATA.</summary>
	public class Wxf
	{
		private List<AttributeMapping> _Declaring = new List<AttributeMapping>();
		private VContexts _Row;

		public AttributeMapping[] Columns { get; private set; } = new AttributeMapping[0];
		public List<VContexts> Rows { get; } = new List<VContexts>();

		public void XDeclareStart()
		{
			_Declaring.Clear();
			Rows.Clear();
		}

		public void XDeclare(AttributeMapping objMapping)
		{
			_Declaring.Add(objMapping);
		}

		public void XDeclareFinal()
		{
			Columns = _Declaring.ToArray();
		}

		public void AddNew()
		{
			_Row = new VContexts();
		}

		public object this[string cName]
		{
			// The indexer and PK_DATA need AddNew first; before it _Row is null and they throw
			// NullReferenceException.
			get { return _Row[cName]; }
			// Values are stored as invariant text, so 1.5m is kept as "1.5".
			set { _Row[cName] = Convert.ToString(value, CultureInfo.InvariantCulture); }
		}

		public string PK_DATA
		{
			get { return _Row["PK_DATA"]; }
			set { _Row["PK_DATA"] = value; }
		}

		public void Update()
		{
			// Update adds the current row object itself, so calling it twice without AddNew lists
			// the same row twice.
			Rows.Add(_Row);
		}
	}
}

namespace Ixlelin.Framework.Util
{
	public class XConvert : BLogic
	{
		public string ToString(string cValue)
		{
			return cValue ?? "";
		}

		public string ToString(decimal dValue)
		{
			return dValue.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>Invariant; blank or not a number gives 0.</summary>
		public decimal ToDecimal(string cValue)
		{
			decimal dValue;
			// NumberStyles.Float allows a sign, a decimal point and an exponent, but no thousands
			// separator. So "1e3" gives 1000, while "1,000" gives 0.
			return decimal.TryParse(cValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue) ? dValue : 0;
		}

		public string ToDateTimeString(DateTime dtValue)
		{
			// DateTime.MinValue, which an empty date reads as, prints as "".
			return dtValue == DateTime.MinValue ? "" : dtValue.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	public class ZZCaptions
	{
		private Dictionary<string, string> _Captions;

		public string DbName { get; set; } = "";

		public void LoadCaption()
		{
			// Captions load once per instance, so rows added to ZZCAPTION later are not seen by
			// this instance.
			if (_Captions != null) return;
			_Captions = new Dictionary<string, string>();
			foreach (object[] objRow in new StreamContext(DbName).Query("SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
			{
				// Keys take the form "UID_CODE:LABEL_ID"; a repeated pair keeps the last row read.
				_Captions[objRow[0] + ":" + objRow[1]] = Convert.ToString(objRow[2]);
			}
		}

		/// <summary>The caption of the label, else the label itself.</summary>
		public string Caption(string cUID_CODE, string cLabel)
		{
			string cCaption;
			// Before LoadCaption, or for an unknown label, the label text itself is returned.
			return _Captions != null && _Captions.TryGetValue(cUID_CODE + ":" + cLabel, out cCaption) ? cCaption : cLabel;
		}
	}
}

namespace Ixlelin.Framework.Apps
{
	/// <summary>
	/// The handler the host calls: OnInit, Process (which dispatches ZZEventArgs "ACTION:CODE" to the
	/// On* methods), then Render.
	/// </summary>
	public abstract class BaseAction : IHttpHandler
	{
		public StreamContext Trans { get; set; }
		public string DbName { get; set; } = "";
		public string ZZEventArgs { get; set; } = "";
		public string ZZVIEW_STATUS_CODE { get; set; } = "";

		/// <summary>
		/// Returning false tells ASP.NET not to reuse this handler instance for another request.
		/// </summary>
		public bool IsReusable { get { return false; } }

		public void ProcessRequest(HttpContext objHttpContext)
		{
			OnInit(objHttpContext);
			Process();
			HtmlTextWriter objTextWriter = new HtmlTextWriter(objHttpContext.Response.Output);
			Render(objTextWriter);
			// Flush pushes the text buffered in the HtmlTextWriter into the response output.
			objTextWriter.Flush();
		}

		public abstract void OnInit(HttpContext objHttpContext);
		public abstract void Render(HtmlTextWriter objTextWriter);
		public abstract void OnRetrieve(string cDefined_Code);
		public abstract void OnDefault();
		public abstract void OnAddNew();
		public abstract void OnUpdate();
		public abstract void OnDelete();
		public abstract void OnUserDef(string cAction_Code, string cDefined_Code);

		public virtual void Process()
		{
			// The text splits at the first ':' only. "RETRIEVE:LOOKUP" calls OnRetrieve("LOOKUP"),
			// "PRINT:A:B" calls OnUserDef("PRINT", "A:B"), and a plain "UPDATE" passes an empty
			// code.
			string[] cArgs = ZZEventArgs.Split(new[] { ':' }, 2);
			string cCode = cArgs.Length > 1 ? cArgs[1] : "";
			switch (cArgs[0])
			{
				// An empty ZZEventArgs is handled as a retrieve with an empty code.
				case "":
				case "RETRIEVE": OnRetrieve(cCode); break;
				case "DEFAULT": OnDefault(); break;
				case "ADDNEW": OnAddNew(); break;
				case "UPDATE": OnUpdate(); break;
				case "DELETE": OnDelete(); break;
				default: OnUserDef(cArgs[0], cCode); break;
			}
		}
	}
}
