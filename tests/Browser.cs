using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Configuration;
using Ixlelin.UserPanel;
using Dot.StreamObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixlelin.Tests
{
	/// <summary>
	/// Drives UID02183AUI through ProcessRequest as the host does, against a fresh database made from
	/// db/ixlelin.sql, and posts the page's own fields back as a browser would.
	/// </summary>
	public class Browser
	{
		// System.Web takes over the configuration system when it starts; outside a host that one finds no
		// web.config, so the test's App.config is put back before each request.
		private static readonly MethodInfo ChangeConfiguration = typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic);
		private static readonly object AppConfiguration = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

		public string Html = "";

		public Browser()
		{
			string cConnection = ConfigurationManager.ConnectionStrings["ixlelin"].ConnectionString;
			File.Delete(cConnection.Substring("Data Source=".Length));
			Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ixlelin.sql")));
		}

		public static List<object[]> Sql(string cSQL, params object[] objValues)
		{
			return new StreamContext("ixlelin").Query(cSQL, objValues);
		}

		/// <summary>Requests the page with this query, as a first visit.</summary>
		public Browser Open(string cQuery)
		{
			StringWriter objWriter = new StringWriter();
			HttpContext objContext = new HttpContext(new HttpRequest("UID02183A.aspx", "http://localhost/UID02183A.aspx", cQuery), new HttpResponse(objWriter));
			HttpContext.Current = objContext;
			RuntimeHelpers.RunClassConstructor(typeof(WebConfigurationManager).TypeHandle);
			ChangeConfiguration.Invoke(null, new[] { AppConfiguration });
			new UID02183AUI().ProcessRequest(objContext);
			Html = objWriter.ToString();
			return this;
		}

		/// <summary>The page's fields: inputs (checked check boxes only) and the chosen option of each select.</summary>
		public Dictionary<string, string> Fields()
		{
			Dictionary<string, string> objFields = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(Html, "<input type=\"(\\w+)\" name=\"([^\"]*)\" value=\"([^\"]*)\"([^>]*)>"))
			{
				if (m.Groups[1].Value != "checkbox" || m.Groups[4].Value.Contains(" checked")) objFields[Decode(m.Groups[2].Value)] = Decode(m.Groups[3].Value);
			}
			foreach (Match m in Regex.Matches(Html, "<select name=\"([^\"]*)\">(.*?)</select>"))
			{
				Match objSelected = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\" selected>");
				Match objFirst = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\"");
				objFields[Decode(m.Groups[1].Value)] = Decode((objSelected.Success ? objSelected : objFirst).Groups[1].Value);
			}
			return objFields;
		}

		/// <summary>Fills the fields given as name, value pairs, then presses the button with this caption (the n-th of them).</summary>
		public Browser Click(string cCaption, int iNth = 0, params string[] cFields)
		{
			Match objButton = Regex.Matches(Html, "<button type=\"submit\" (formaction|name)=\"([^\"]*)\"( value=\"([^\"]*)\")?>" + Regex.Escape(cCaption) + "</button>")
				.Cast<Match>().ElementAtOrDefault(iNth);
			if (objButton == null) throw new InvalidOperationException("no button " + cCaption + " in " + Html);
			Dictionary<string, string> objFields = Fields();
			for (int i = 0; i < cFields.Length; i += 2) objFields[cFields[i]] = cFields[i + 1];
			string cAction = Decode(objButton.Groups[2].Value);
			string cQuery = objButton.Groups[1].Value == "name" ? cAction + "=" + objButton.Groups[4].Value : cAction.Substring(cAction.IndexOf('?') + 1);
			return Open(cQuery + "&" + string.Join("&", objFields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value))));
		}

		public Browser Click(string cCaption, params string[] cFields)
		{
			return Click(cCaption, 0, cFields);
		}

		/// <summary>Enters a currency as a user does: Add, fill the form, Save.</summary>
		public Browser Add(string cCode, string cName, string cRate)
		{
			return Click("Add").Save(cCode, cName, cRate);
		}

		/// <summary>Fills the form and presses Save.</summary>
		public Browser Save(string cCode, string cName, string cRate)
		{
			return Click("Save", "Txt_CCYRTBM_CCY_CODE", cCode, "Txt_CCYRTBM_CCY_NAME01", cName, "Txt_CCYRTBM_XCHG_RATE", cRate);
		}

		public string Code { get { return Field("Txt_CCYRTBM_CCY_CODE"); } }

		public string Field(string cName)
		{
			string cValue;
			return Fields().TryGetValue(cName, out cValue) ? cValue : null;
		}

		public string Span(string cName)
		{
			return Decode(Regex.Match(Html, "<span id=\"" + cName + "\">([^<]*)</span>").Groups[1].Value);
		}

		public string[] Buttons(string cClass)
		{
			string cPart = Regex.Match(Html, "<div class=\"" + cClass + "\">(.*?)</div>").Groups[1].Value;
			return Regex.Matches(cPart, ">([^<>]*)</button>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		}

		public string Exceptions
		{
			get { return Decode(Regex.Replace(Regex.Match(Html, "<ul class=\"exceptions\">(.*?)</ul>", RegexOptions.Singleline).Groups[1].Value, "<[^>]*>", ";")); }
		}

		/// <summary>The record list's rows, each as its cells' texts; a marked row starts with "*".</summary>
		public List<string[]> List()
		{
			string cList = Regex.Match(Html, "<table class=\"list\">(.*?)</table>").Groups[1].Value;
			return Regex.Matches(cList, "<tr( class=\"pointer\")?><td>.*?</td>(.*?)</tr>").Cast<Match>()
				.Select(m => new[] { m.Groups[1].Success ? "*" : "" }.Concat(Regex.Matches(m.Groups[2].Value, "<td>([^<]*)</td>")
				.Cast<Match>().Select(c => Decode(c.Groups[1].Value))).ToArray()).ToList();
		}

		private static string Decode(string cText)
		{
			return WebUtility.HtmlDecode(cText);
		}
	}
}
