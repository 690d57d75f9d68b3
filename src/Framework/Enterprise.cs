using System.Linq;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using System.Collections.Generic;

namespace Ixlelin.Framework.Enterprise
{
	/// <summary>
	/// The logon blocks of ZZLIVE. Its rows stand in for the sign-in, which is not part of this program:
	/// a block names the logon id and language of a session.
	/// </summary>
	public class XLiveManagement : BLogic
	{
		private static XLiveManagement _Instance = new XLiveManagement();

		public static XLiveManagement getInstance()
		{
			return _Instance;
		}

		public string DbName { get; set; } = "";

		public VContexts this[string cLIVE_BLOCK]
		{
			get
			{
				Trans = new StreamContext(DbName);
				return Rows("LOGON_ID, LOGON_LANG", "FROM ZZLIVE WHERE LIVE_BLOCK = @p0", cLIVE_BLOCK).FirstOrDefault() ?? new VContexts();
			}
		}
	}

	/// <summary>Makes the panels of the screen: one tab, UID_CODE.</summary>
	public class dbTab : BLogic
	{
		public WebPanels Panels { get; private set; }

		public void Create()
		{
			Panels = new WebPanels();
			Panels.AddTab(UID_CODE);
		}
	}

	/// <summary>
	/// The buttons of the ';'-listed BTNS_CODE sets, of BTN_CLASS_CODE when set, whose DATA_STATUS_CODE
	/// is empty or equals the record's.
	/// </summary>
	public class ZZBTNS : BLogic
	{
		public string BTNS_CODE { get; set; } = "";
		public string BTN_CLASS_CODE { get; set; } = "";
		public string DATA_STATUS_CODE { get; set; } = "";
		public string VIEW_STAGEU_CODE { get; set; } = "";
		public WebBTNS BTNS { get; private set; } = new WebBTNS();

		public void Process()
		{
			string[] cCodes = BTNS_CODE.Split(';');
			BTNS = new WebBTNS();
			BTNS.AddRange(Rows("BTNS_CODE, BTN_CODE, BTN_CLASS_CODE, CAPTION, EVENT_ARGS, EVENT_STATUS, STATUS_CODE, DATA_STATUS_CODE",
				"FROM ZZBTNS ORDER BY ORDINAL").Where(b => cCodes.Contains(b["BTNS_CODE"])
				&& (BTN_CLASS_CODE == "" || b["BTN_CLASS_CODE"] == BTN_CLASS_CODE)
				&& (b["DATA_STATUS_CODE"] == "" || b["DATA_STATUS_CODE"] == DATA_STATUS_CODE)));
		}
	}

	public class dbToolbar : ZZBTNS
	{
		public WebBTNS XWebBTNS { get { return BTNS; } }
	}

	public class XOption : BLogic
	{
	}

	/// <summary>The ZZDEPEND rows of UID_CODE: a field's onblur script.</summary>
	public class XDepend : BLogic
	{
		public List<VContexts> Depends { get; private set; } = new List<VContexts>();

		public void Process()
		{
			Depends = Rows("FIELD_NAME, ON_BLUR", "FROM ZZDEPEND WHERE UID_CODE = @p0", UID_CODE);
		}
	}

	/// <summary>The user-defined fields of UID_CODE.</summary>
	public class ZZCDF : BLogic
	{
		public List<VContexts> ZZCDFS { get; private set; } = new List<VContexts>();

		public void Process()
		{
			ZZCDFS = Rows("CDF_CODE, CDF_TP_CODE, CDF_NAME01, LABEL_ID, CDF_LENGTH, DECIMAL_POINT, STATUS_CODE, COLUMN_NULLABLE, ORDINAL",
				"FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
		}
	}
}
