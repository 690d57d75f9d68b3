/*
 * Renders a screen as one HTML form and reads its posted values back. Window.OnInit copies request
 * values into the form's input controls, the quick search and the WebPanels. Window.Render writes
 * status fields, tab buttons with their panel values, toolbar buttons, exceptions, the quick
 * search, the XForm and the WebCellsPanel list, and each control writes its own HTML-encoded
 * markup. Buttons made by AComponent.Button post the form to a UID_CODE.aspx address carrying
 * ZZEventArgs and ZZEventStatus. WebCellsPanel runs a stored query, keeps one page of rows in a
 * Wxf and tags each row with PK_DATA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Dot.StreamObject.Sequence;
using Ixlelin.Framework.Data;

namespace Ixlelin.Framework.UI
{
	/// <summary>
	/// A control of the page. STATUS_CODE lists the view statuses in which it is editable (else it is
	/// readonly), or is HIDDEN.
	/// </summary>
	public class AComponent
	{
		public string Name { get; set; } = "";
		public string UID_CODE { get; set; } = "";
		public string Text { get; set; } = "";
		public string Caption { get; set; } = "";
		/// <summary>
		/// Statuses are matched exactly against the view status by InStatus.
		/// </summary>
		public string STATUS_CODE { get; set; } = "";
		public string VIEW_STATUS_CODE { get; set; } = "";
		public string VIEW_STAGEU_CODE { get; set; } = "";
		public string OnBlurEvents { get; set; } = "";
		public int Length { get; set; }
		public int Height { get; set; }
		public int Decimal_Point { get; set; }
		public int COLSPAN { get; set; }
		public int ROWSPAN { get; set; }
		public int Index { get; set; }
		public bool Compulsory { get; set; }
		public bool NEW_LINE { get; set; }
		public bool NEW_CELL { get; set; }
		public bool LINE_REVEAL { get; set; }

		/// <summary>Whether the control posts its value, and so takes Text from the request.</summary>
		public virtual bool IsInput { get { return true; } }
		/// <summary>
		/// A control is hidden either by its status or because it is a WebHideBox.
		/// </summary>
		public bool IsHidden { get { return STATUS_CODE == "HIDDEN" || InputType == "hidden"; } }
		protected virtual string InputType { get { return "text"; } }

		public bool IsEditable(string cVIEW_STATUS_CODE)
		{
			return InStatus(STATUS_CODE, cVIEW_STATUS_CODE);
		}

		/// <summary>Whether the comma list of statuses holds the view status ("" counts as VIEW).</summary>
		internal static bool InStatus(string cStatuses, string cVIEW_STATUS_CODE)
		{
			// No spaces are trimmed, so "VIEW, UPDATE" does not match UPDATE. With statuses
			// "ADDNEW,UPDATE" and an empty view status, the lookup is for VIEW and fails, so the
			// control is readonly.
			return cStatuses.Split(',').Contains(cVIEW_STATUS_CODE == "" ? "VIEW" : cVIEW_STATUS_CODE);
		}

		public virtual void Render(HtmlTextWriter objWriter, string cVIEW_STATUS_CODE)
		{
			if (IsHidden)
			{
				Hidden(objWriter, Name, Text);
				return;
			}
			// A checkbox always posts "YES" and is checked when Text is "YES". When unchecked it
			// posts nothing, which Window.OnInit reads back as "".
			objWriter.Write("<input type=\"" + InputType + "\" name=\"" + Encode(Name) + "\" value=\"" + Encode(InputType == "checkbox" ? "YES" : Text) + "\""
				+ (InputType == "checkbox" && Text == "YES" ? " checked" : "")
				+ (InputType == "number" ? " step=\"any\"" : "")
				+ (Length > 0 && InputType == "text" ? " maxlength=\"" + Length + "\"" : "")
				+ (OnBlurEvents != "" ? " onblur=\"" + Encode(OnBlurEvents) + "\"" : "")
				+ (IsEditable(cVIEW_STATUS_CODE) ? "" : " readonly") + ">");
		}

		internal static string Encode(string cText)
		{
			// HtmlEncode escapes '<', '>', '&' and '"'; every value here goes into a double-quoted
			// attribute or into element text.
			return HttpUtility.HtmlEncode(cText);
		}

		internal static void Hidden(HtmlTextWriter objWriter, string cName, string cValue)
		{
			objWriter.Write("<input type=\"hidden\" name=\"" + Encode(cName) + "\" value=\"" + Encode(cValue) + "\">");
		}

		/// <summary>A submit button that posts the form with its own event.</summary>
		internal static void Button(HtmlTextWriter objWriter, string cUID_CODE, string cCaption, string cArgs, string cStatus, string cOpts)
		{
			// The event travels in the button's address. For example, UID_CODE "UID02" with
			// "RETRIEVE:LOOKUP" and "VIEW" gives
			// "UID02.aspx?ZZEventArgs=RETRIEVE%3aLOOKUP&ZZEventStatus=VIEW", and ZZEventOpts is
			// added only when cOpts is not empty.
			string cAction = cUID_CODE + ".aspx?ZZEventArgs=" + HttpUtility.UrlEncode(cArgs) + "&ZZEventStatus=" + HttpUtility.UrlEncode(cStatus)
				+ (cOpts == "" ? "" : "&ZZEventOpts=" + HttpUtility.UrlEncode(cOpts));
			// formaction sends the whole form to this address, so all form fields post together
			// with the event.
			objWriter.Write("<button type=\"submit\" formaction=\"" + Encode(cAction) + "\">" + Encode(cCaption) + "</button>");
		}
	}

	public class WebTextBox : AComponent { }

	public class WebFloatBox : AComponent
	{
		/// <summary>
		/// Render gives number inputs step="any" so they accept decimal values.
		/// </summary>
		protected override string InputType { get { return "number"; } }
	}

	public class WebDateBox : AComponent
	{
		protected override string InputType { get { return "date"; } }
	}

	public class WebCheckBox : AComponent
	{
		protected override string InputType { get { return "checkbox"; } }
	}

	public class WebHideBox : AComponent
	{
		protected override string InputType { get { return "hidden"; } }
	}

	/// <summary>Text shown on the page, never posted.</summary>
	public class WebCaption : AComponent
	{
		/// <summary>
		/// This control is not an input, so Window.OnInit leaves its Text as the screen set it.
		/// </summary>
		public override bool IsInput { get { return false; } }

		public override void Render(HtmlTextWriter objWriter, string cVIEW_STATUS_CODE)
		{
			// Text is written as a span whatever the status, HIDDEN included.
			objWriter.Write("<span id=\"" + Encode(Name) + "\">" + Encode(Text) + "</span>");
		}
	}

	/// <summary>A list of choices: a select, or when HIDDEN a hidden input holding Text or else the first choice.</summary>
	public class WebOption : AComponent
	{
		private List<KeyValuePair<string, string>> _Options = new List<KeyValuePair<string, string>>();

		public void Add(string cValue, string cCaption)
		{
			_Options.Add(new KeyValuePair<string, string>(cValue, cCaption));
		}

		public override void Render(HtmlTextWriter objWriter, string cVIEW_STATUS_CODE)
		{
			if (STATUS_CODE == "HIDDEN")
			{
				// A hidden list keeps Text when set, else the first choice's value, else "" when
				// there are no choices.
				Hidden(objWriter, Name, Text != "" || _Options.Count == 0 ? Text : _Options[0].Key);
				return;
			}
			objWriter.Write("<select name=\"" + Encode(Name) + "\">");
			foreach (KeyValuePair<string, string> objOption in _Options)
			{
				// The choice whose value equals Text is marked selected.
				objWriter.Write("<option value=\"" + Encode(objOption.Key) + "\"" + (objOption.Key == Text ? " selected" : "") + ">" + Encode(objOption.Value) + "</option>");
			}
			objWriter.Write("</select>");
		}
	}

	/// <summary>The quick search: its text box, its option list and its button.</summary>
	public class WebLookup : AComponent
	{
		public WebLookup()
		{
			// The name is fixed so that Window.OnInit can read the posted search text back.
			Name = "Txt_Quick_Lookup";
		}

		public string UGET_CODE { get; set; } = "";
		public StreamContext Trans { get; set; }
		public string DbName { get; set; } = "";
		public WebOption XWebOption { get; set; }

		public override void Render(HtmlTextWriter objWriter, string cVIEW_STATUS_CODE)
		{
			objWriter.Write("<div class=\"lookup\"><input type=\"text\" name=\"" + Encode(Name) + "\" value=\"" + Encode(Text) + "\">");
			// XWebOption must be set before rendering, and Window.OnInit also reads it.
			XWebOption.Render(objWriter, cVIEW_STATUS_CODE);
			// This posts RETRIEVE:LOOKUP, which BaseAction.Process passes to OnRetrieve as
			// "LOOKUP".
			Button(objWriter, UID_CODE, "Search", "RETRIEVE:LOOKUP", "VIEW", "");
			objWriter.Write("</div>");
		}
	}

	/// <summary>
	/// Each item is one button row; Window reads its CAPTION, EVENT_ARGS, EVENT_STATUS and
	/// STATUS_CODE.
	/// </summary>
	public class WebBTNS : List<VContexts> { }

	/// <summary>Values kept by tab; they travel as hidden inputs ZZPanel:tab:key.</summary>
	public class WebPanels
	{
		public Dictionary<string, VContexts> Tabs { get; } = new Dictionary<string, VContexts>();

		public void AddTab(string cTab)
		{
			if (!Tabs.ContainsKey(cTab)) Tabs[cTab] = new VContexts();
		}

		public string this[string cTab, string cKey]
		{
			// An unknown tab reads as "" and is not created.
			get { return Tabs.ContainsKey(cTab) ? Tabs[cTab][cKey] : ""; }
			set
			{
				// Writing a value creates the tab when needed.
				AddTab(cTab);
				Tabs[cTab][cKey] = value;
			}
		}

		public void setValue(string cTab, string cKey, VContexts objValues)
		{
			// The values are stored in VContexts.ToString form, which getVContexts reads back with
			// Base64 decoding.
			this[cTab, cKey] = objValues.ToString();
		}

		public VContexts getVContexts(string cTab, string cKey)
		{
			Spliter objSpliter = new Spliter(this[cTab, cKey]);
			objSpliter.DecodeBase64 = true;
			// A panel value that is not '|'-joined Base64 pieces throws FormatException here.
			objSpliter.Split();
			return objSpliter.Values;
		}
	}

	/// <summary>The status values the page posts back.</summary>
	public class XStatus : VContexts
	{
		private static readonly string[] Names = { "ZZLiveBlock", "LOGON_LANG", "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts",
			"ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "IsPostBack" };

		public void OnInit(HttpContext objHttpContext)
		{
			// A name missing from the request is stored as "". After this call all nine names are
			// present, and Window.Render writes back each one except those starting with ZZEvent.
			foreach (string cName in Names) this[cName] = objHttpContext.Request[cName];
		}
	}

	/// <summary>The form: its controls in Index order, a row for each NEW_LINE, and the captions area below it.</summary>
	public class XForm
	{
		public string UID_CODE { get; set; } = "";
		public string DbName { get; set; } = "";
		public List<AComponent> Objects { get; } = new List<AComponent>();
		public List<AComponent> AuthObjects { get; } = new List<AComponent>();

		public void AddObject(AComponent objComponent)
		{
			Objects.Add(objComponent);
		}

		public void AuthObject(AComponent objComponent)
		{
			AuthObjects.Add(objComponent);
		}

		public void AddXDepend(List<VContexts> objDepends)
		{
			foreach (VContexts objDepend in objDepends)
			{
				// Each control with the field's name gets the script, and a later row for the same
				// name replaces an earlier one.
				foreach (AComponent objComponent in Objects.Where(o => o.Name == objDepend["FIELD_NAME"])) objComponent.OnBlurEvents = objDepend["ON_BLUR"];
			}
		}

		public void Render(HtmlTextWriter objWriter, string cVIEW_STATUS_CODE)
		{
			// OrderBy is stable, so controls with equal Index keep the order in which they were
			// added.
			List<AComponent> objShown = Objects.OrderBy(o => o.Index).ToList();
			// Hidden controls are written before and outside the tables, so they take no cell.
			foreach (AComponent objHidden in objShown.Where(o => o.IsHidden)) objHidden.Render(objWriter, cVIEW_STATUS_CODE);
			RenderTable(objWriter, "form", objShown.Where(o => !o.IsHidden), cVIEW_STATUS_CODE);
			RenderTable(objWriter, "auth", AuthObjects, cVIEW_STATUS_CODE);
		}

		private static void RenderTable(HtmlTextWriter objWriter, string cClass, IEnumerable<AComponent> objComponents, string cVIEW_STATUS_CODE)
		{
			objWriter.Write("<table class=\"" + cClass + "\"><tr>");
			bool bEmpty = true;
			foreach (AComponent objComponent in objComponents)
			{
				// NEW_LINE closes the row and opens another except on the first control, so the
				// table never starts with an empty row.
				if (objComponent.NEW_LINE && !bEmpty) objWriter.Write("</tr><tr>");
				bEmpty = false;
				// Each control takes a caption cell and a value cell, and Compulsory adds a bold
				// asterisk.
				objWriter.Write("<th>" + AComponent.Encode(objComponent.Caption) + (objComponent.Compulsory ? "<b>*</b>" : "") + "</th><td>");
				objComponent.Render(objWriter, cVIEW_STATUS_CODE);
				objWriter.Write("</td>");
			}
			objWriter.Write("</tr></table>");
		}
	}

	/// <summary>
	/// The record list: the USQL_CODE query, PageSize rows a page with their PK_DATA, the row equal to
	/// Pointer_Value marked, a pick-up button a row and a pager.
	/// </summary>
	public class WebCellsPanel : AComponent
	{
		private ZZSQLStatement _Statement;
		private int _RowCount;

		public string ZZMUKI_EDITION { get; set; } = "";
		public string USQL_CODE { get; set; } = "";
		public bool IsRender { get; set; }
		public string DbName { get; set; } = "";
		public int PageSize { get; set; } = 15;
		public bool WxfLook_Up { get; set; }
		public VContexts VIEW_STATUS { get; set; } = new VContexts();
		public StreamContext Trans { get; set; }
		public string ZZEventArgs { get; set; } = "";
		public string Pointer_Value { get; set; } = "";
		public Wxf Wxf { get; private set; } = new Wxf();

		public void OnInit(HttpContext objHttpContext)
		{
			VIEW_STATUS = new VContexts();
			// The pager buttons post the page number under "<Name>_PAGE"; when it is missing the
			// value is "".
			VIEW_STATUS["PAGE"] = objHttpContext.Request[Name + "_PAGE"];
		}

		private ZZQLite Query()
		{
			// The statement is loaded once and kept, so filters added through AddXWhereClause
			// before Process apply to the same query. Trans and USQL_CODE must be set first.
			if (_Statement == null)
			{
				_Statement = new ZZSQLStatement { Trans = Trans, UID_CODE = UID_CODE };
				_Statement.Process(USQL_CODE);
			}
			return _Statement.oZZQLite;
		}

		public void AddXWhereClause(string cMode, string cColumns, string cValue)
		{
			Query().AddXWhereClause(cMode, cColumns, cValue);
		}

		public void Process()
		{
			ZZQLite oZZQLite = Query();
			oZZQLite.Make();
			QueryRows queryRows = new QueryRows(Trans);
			queryRows.CommandText = oZZQLite.SQLStatement;
			queryRows.Open();
			// Page 3 with PageSize 15 starts at row 30, and a missing, zero or negative page
			// counts as page 1.
			int iFirst = (Math.Max(VIEW_STATUS.getInteger("PAGE"), 1) - 1) * PageSize;
			Wxf = new Wxf();
			Wxf.XDeclareStart();
			foreach (AttributeMapping objMapping in oZZQLite.AttributeMappings) Wxf.XDeclare(objMapping);
			Wxf.XDeclareFinal();
			ZZCOLUMN objZZCOLUMN = new ZZCOLUMN { Trans = Trans };
			bool[] bKeys = new bool[Wxf.Columns.Length];
			for (int i = 0; i < bKeys.Length; i++)
			{
				// Key flags are looked up once per column from ZZCOLUMN by table and column; a
				// column written without a table prefix is looked up with an empty table name.
				objZZCOLUMN.getDefault(Wxf.Columns[i].TableName, Wxf.Columns[i].ColumnName);
				bKeys[i] = objZZCOLUMN.PK_COLUMN_BIT;
			}
			// Every row is walked, so _RowCount ends as the total that the pager uses, but only
			// the rows of the current page are kept.
			for (_RowCount = 0; !queryRows.EOF; _RowCount++, queryRows.MoveNext())
			{
				if (_RowCount < iFirst || _RowCount >= iFirst + PageSize) continue;
				Wxf.AddNew();
				List<string> objKeys = new List<string>();
				for (int i = 0; i < Wxf.Columns.Length; i++)
				{
					// Values are stored under the column's name, so two columns ending in the same
					// name, such as A.CODE and B.CODE, share one slot and the later one wins.
					Wxf[Wxf.Columns[i].Name] = queryRows[i];
					// Each key becomes Base64 of "COLUMN=value", and the pieces are joined with
					// '|', the form that Spliter reads back with DecodeBase64.
					if (bKeys[i]) objKeys.Add(ZZGeneral.Base64Encoder(Wxf.Columns[i].ColumnName + "=" + queryRows[i]));
				}
				// With no key column PK_DATA is "", which equals an empty Pointer_Value, so every
				// row is then marked.
				Wxf.PK_DATA = string.Join("|", objKeys);
				Wxf.Update();
			}
			queryRows.Close();
		}

		public override void Render(HtmlTextWriter objWriter, string cVIEW_STATUS_CODE)
		{
			objWriter.Write("<table class=\"list\"><tr><th></th>");
			foreach (AttributeMapping objMapping in Wxf.Columns) objWriter.Write("<th>" + Encode(objMapping.Name) + "</th>");
			objWriter.Write("</tr>");
			foreach (VContexts objRow in Wxf.Rows)
			{
				bool bPointer = objRow["PK_DATA"] == Pointer_Value;
				objWriter.Write("<tr" + (bPointer ? " class=\"pointer\"><td>&#9654;" : "><td>"));
				// The pick button appears only for a lookup list that is editable in the view
				// status, and it sends the row's PK_DATA as ZZEventOpts.
				if (WxfLook_Up && IsEditable(cVIEW_STATUS_CODE)) Button(objWriter, UID_CODE, "Pick", "RETRIEVE:PICKUP", "VIEW", objRow["PK_DATA"]);
				objWriter.Write("</td>");
				foreach (AttributeMapping objMapping in Wxf.Columns) objWriter.Write("<td>" + Encode(objRow[objMapping.Name]) + "</td>");
				objWriter.Write("</tr>");
			}
			objWriter.Write("</table><div class=\"pager\">");
			// The page count rounds up: 31 rows at 15 a page give (31 + 14) / 15 = 3 buttons, and
			// no rows give none.
			for (int iPage = 1; iPage <= (_RowCount + PageSize - 1) / PageSize; iPage++)
			{
				// These buttons have no formaction, so they post to the form's own action with no
				// ZZEventArgs in the address.
				objWriter.Write("<button type=\"submit\" name=\"" + Encode(Name) + "_PAGE\" value=\"" + iPage + "\">" + iPage + "</button>");
			}
			objWriter.Write("</div>");
		}
	}

	/// <summary>
	/// The page: one POST form with the status and panel values as hidden inputs, the tab, the toolbar,
	/// the exceptions, the quick search, the form and the record list.
	/// </summary>
	public class Window
	{
		private WebPanels _Panels = new WebPanels();
		private WebLookup _Lookup;
		private XForm _Form;
		private WebCellsPanel _WxfPanel;
		private WebBTNS _ToolBar = new WebBTNS();

		public StreamContext Trans { get; set; }
		public string ZZLiveBlock { get; set; } = "";
		public string LOGON_LANG { get; set; } = "";
		public string DbName { get; set; } = "";
		public string UID_CODE { get; set; } = "";
		public string Template { get; set; } = "";
		public string VIEW_STATUS_CODE { get; set; } = "";
		public string VIEW_STAGEU_CODE { get; set; } = "";
		public XStatus WindowsStatus { get; set; } = new XStatus();
		public List<LogisticException> Exceptions { get; set; } = new List<LogisticException>();

		public void AddPanels(WebPanels objPanels) { _Panels = objPanels; }
		public void AddLookUp(WebLookup objLookup) { _Lookup = objLookup; }
		public void AddWebForm(XForm objForm) { _Form = objForm; }
		public void AddWxfPanel(WebCellsPanel objPanel) { _WxfPanel = objPanel; }
		public void AddToolBar(WebBTNS objButtons) { _ToolBar = objButtons; }

		/// <summary>Puts the request's values into the form's input controls, the quick search and the panels.</summary>
		public void OnInit(HttpContext objHttpContext)
		{
			// AddWebForm and AddLookUp must have been called and the lookup's XWebOption set;
			// otherwise the reads below throw NullReferenceException.
			HttpRequest objRequest = objHttpContext.Request;
			// Only input controls take posted values; a missing value, such as that of an
			// unchecked checkbox, becomes "".
			foreach (AComponent objComponent in _Form.Objects.Where(o => o.IsInput)) objComponent.Text = objRequest[objComponent.Name] ?? "";
			_Lookup.Text = objRequest[_Lookup.Name] ?? "";
			_Lookup.XWebOption.Text = objRequest[_Lookup.XWebOption.Name] ?? "";
			// Keys come from both the query string and the form. A key in both is handled twice,
			// and each time the request indexer returns the query string value first.
			foreach (string cKey in objRequest.QueryString.AllKeys.Concat(objRequest.Form.AllKeys).Where(k => k != null && k.StartsWith("ZZPanel:")))
			{
				// The split stops at three parts, so "ZZPanel:T1:A:B" gives tab "T1" and key
				// "A:B".
				string[] cParts = cKey.Split(new[] { ':' }, 3);
				if (cParts.Length == 3) _Panels[cParts[1], cParts[2]] = objRequest[cKey];
			}
		}

		public void Render(HtmlTextWriter objWriter)
		{
			objWriter.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + AComponent.Encode(UID_CODE) + "</title></head><body>"
				+ "<form method=\"post\" action=\"" + AComponent.Encode(UID_CODE) + ".aspx\">");
			foreach (string cName in WindowsStatus.Keys.Where(k => !k.StartsWith("ZZEvent")))
			{
				// IsPostBack is always written as YES. The ZZEvent values are left out because
				// each button carries its own values in its address.
				AComponent.Hidden(objWriter, cName, cName == "IsPostBack" ? "YES" : WindowsStatus[cName]);
			}
			objWriter.Write("<div class=\"tabs\">");
			foreach (KeyValuePair<string, VContexts> objTab in _Panels.Tabs)
			{
				foreach (string cKey in objTab.Value.Keys) AComponent.Hidden(objWriter, "ZZPanel:" + objTab.Key + ":" + cKey, objTab.Value[cKey]);
				// A tab button posts RETRIEVE:ACTIVETAB to the page named after the tab.
				AComponent.Button(objWriter, objTab.Key, objTab.Key, "RETRIEVE:ACTIVETAB", "VIEW", "");
			}
			objWriter.Write("</div><div class=\"toolbar\">");
			// A toolbar row is shown only when its STATUS_CODE list holds the view status, with ""
			// counting as VIEW.
			foreach (VContexts objButton in _ToolBar.Where(b => AComponent.InStatus(b["STATUS_CODE"], VIEW_STATUS_CODE)))
			{
				AComponent.Button(objWriter, UID_CODE, objButton["CAPTION"], objButton["EVENT_ARGS"], objButton["EVENT_STATUS"], "");
			}
			objWriter.Write("</div><ul class=\"exceptions\">");
			foreach (LogisticException objException in Exceptions)
			{
				objWriter.Write("<li>" + AComponent.Encode(objException.Message) + "</li>");
			}
			objWriter.Write("</ul>");
			// This is set here so that the search button posts to this page.
			_Lookup.UID_CODE = UID_CODE;
			_Lookup.Render(objWriter, VIEW_STATUS_CODE);
			_Form.Render(objWriter, VIEW_STATUS_CODE);
			// The list is drawn only when a panel was added and its IsRender is true.
			if (_WxfPanel != null && _WxfPanel.IsRender) _WxfPanel.Render(objWriter, VIEW_STATUS_CODE);
			objWriter.Write("</form></body></html>");
		}
	}
}
