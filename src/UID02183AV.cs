/*
 * Builds one data-entry screen for the fields CCY_CODE, CCY_NAME01 and XCHG_RATE, and renders it
 * with a paged grid and a quick lookup. OnInit must run first. It reads the request status, opens
 * the StreamContext that every helper shares, and builds the tabs, the lookup, the form fields and
 * the grid, then registers them with the Window. The form fields are fixed ones, configured extra
 * ones and permission-gated captions. setValue copies posted control text into the entity and
 * getValue copies the entity back into the controls. Render then builds the toolbar, filters the
 * grid by the lookup text and writes the window.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;

using Dot.StreamObject;


using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Enterprise;
using Ixlelin.Entity.UserPanel;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// UID02183AV UID02183A View 
	///</summary>	
	/// <ModelCode>UID02183AV</ModelCode>
	/// <Model Id="UID02183A" Name="UID02183AV" >
	///		<INPUTS>
	///			<INPUT Ref="ATVT_CODE" Kpi="KEY" Relation=""/>
	///		</INPUTS>
	/// </Model>

	public class UID02183AV
	{
		/// <summary>
		///	檔名
		///</summary>
		private const string ZFILE_NAME = "UID02183AV";
		/// <summary>
		/// Passed to the grid as its ZZMUKI_EDITION in OnInit.
		/// </summary>
		private const string IXLELIN_EDITION = "MIN";
		/// <summary>
		/// Created in OnInit, which adds every field to it; before OnInit it is null.
		/// </summary>
		private XForm oXForm;
		/// <summary>
		/// Created in OnInit from DbName and handed to the converter, permissions, tab, lookup,
		/// form helpers, window, toolbars and grid, so the whole screen works through one context.
		/// </summary>
		private StreamContext Trans;
		/// <summary>
		/// Replaced in OnInit by the panels of the created tab; the ZZPanels setter can also swap
		/// it.
		/// </summary>
		private  WebPanels objWebPanels = new WebPanels();
		private  XEventArgs objXEventArgs = new XEventArgs();
		private  ZZDocsPermission  _DocsPermission = new ZZDocsPermission();
		/// <summary>
		/// Holds the request status keyed by name: OnInit reads from it, Render writes the view
		/// codes back and hands it to the window.
		/// </summary>
		private  XStatus _STATUS_DATA = new XStatus();
		private WebLookup _WebLookup = new WebLookup();
		private WebOption _WebOption = new WebOption();
		private Window oWindow = new Window();
		private WebBTNS objWebBTNS = new WebBTNS();
		private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
		/// <summary>
		/// The security, audit and stage captions are placed on the form only when the logon has
		/// the SECURITY_CODE right, but getValue fills their text either way.
		/// </summary>
		private WebCaption objCCYRTBM_USECURITY_CODE1 = new WebCaption();
		private WebCaption objCCYRTBM_USECURITY_CODE2 = new WebCaption();
		private WebCaption objCCYRTBM_USECURITY_CODE3 = new WebCaption();
		private WebCaption objCCYRTBM_USECURITY_CODE4 = new WebCaption();
		private WebCaption objCCYRTBM_USECURITY_CODE5 = new WebCaption();
		private WebCaption objCCYRTBM_USECURITY_CODE6 = new WebCaption();
		private WebCaption objCCYRTBM_UZADD_DATE = new WebCaption();
		private WebCaption objCCYRTBM_UZADD_USER = new WebCaption();
		private WebCaption objCCYRTBM_UZCHG_DATE = new WebCaption();
		private WebCaption objCCYRTBM_UZCHG_USER = new WebCaption();
		private WebCaption objCCYRTBM_USECURITY_RIGHT = new WebCaption();
		private WebCaption objCCYRTBM_USTAGE_CODE = new WebCaption();
		/// <summary>
		/// Hidden field that OnInit adds for every user, outside the permission check.
		/// </summary>
		private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
		private WebCaption objCCYRTBM_XUID_CODE = new WebCaption();
		/// <summary>
		/// Receives each control built from the configured extra fields, in the order they are
		/// returned.
		/// </summary>
		private List<AComponent> _ZZCDFElect = new List<AComponent>();
		
		/// <summary>
		/// Handed to the window in Render so it can show them with the page.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException>();
		private string _ATVT_CODE = "";
		
		private string UID_CODE= "UID02183A";
		private string _DbName = "";
		/// <summary>
		/// Starts as "NONE"; the toolbars read the entity's DATA_STATUS_CODE, not this value.
		/// </summary>
		private string _DATA_STATUS_CODE = "NONE";
		private string _LOGON_LANG = "";
		private string _ZZLiveBlock = "";
		private string _ZZEventOpts = "";
		private string _ZZVIEW_STATUS_CODE = "";
		private string _ZZVIEW_STAGEU_CODE = "";
		private string _ZZEventStatus = "";
		private string _ZZEventStage = "";
		private string _ZZEventArgs = "";
		private string _ZZLOGON_ID = "";
		private XConvert _Convert = new XConvert();
		private ZZCaptions _Captions = new ZZCaptions();
		private UID02183AE _UID02183AEntity = new UID02183AE();
		private WebTextBox objCCYRTBM_CCY_CODE = new WebTextBox();
		private WebTextBox objCCYRTBM_CCY_NAME01 = new WebTextBox();
		private WebFloatBox objCCYRTBM_XCHG_RATE = new WebFloatBox();

											
		/// <summary>
		/// Copies the control text into the entity through _Convert, whose ZZLiveBlock and Trans
		/// are set in OnInit, so call it after OnInit.
		/// </summary>
		public void setValue()
		{
			_UID02183AEntity.CCY_CODE = _Convert.ToString(objCCYRTBM_CCY_CODE.Text);
			// An empty IsPostBack status marks a first request. There a non-empty
			// lnk_CCYRTBM_CCY_CODE request value replaces the code just read from the text box. On
			// a postback the text box value stands.
			if(_STATUS_DATA["IsPostBack"] == "")
			{
				if(ZZGeneral.XRequest("lnk_CCYRTBM_CCY_CODE") != "")
				{
					_UID02183AEntity.CCY_CODE = ZZGeneral.XRequest("lnk_CCYRTBM_CCY_CODE");
				}
			}
			_UID02183AEntity.CCY_NAME01 = _Convert.ToString(objCCYRTBM_CCY_NAME01.Text);
			// The rate box is set up in OnInit with length 18 and 7 decimal places, and its text
			// is converted to decimal here.
			_UID02183AEntity.XCHG_RATE = _Convert.ToDecimal(objCCYRTBM_XCHG_RATE.Text);
		}

		/// <summary>
		/// Reverse of setValue: pushes the entity into the controls and also stores the code in the
		/// panel data.
		/// </summary>
		public void getValue()
		{          
			// The UID02183A panel keeps the current code under XCCY_CODE, alongside the
			// view_status and stage values that Render sets.
			objWebPanels["UID02183A","XCCY_CODE"] = _Convert.ToString(_UID02183AEntity.CCY_CODE);
			objCCYRTBM_CCY_CODE.Text = _Convert.ToString(_UID02183AEntity.CCY_CODE);
			objCCYRTBM_CCY_NAME01.Text = _Convert.ToString(_UID02183AEntity.CCY_NAME01);
			objCCYRTBM_XCHG_RATE.Text = _Convert.ToString(_UID02183AEntity.XCHG_RATE);
			objCCYRTBM_USECURITY_CODE1.Text = _UID02183AEntity.USECURITY_CODE1;
			objCCYRTBM_USECURITY_CODE2.Text = _UID02183AEntity.USECURITY_CODE2;
			objCCYRTBM_USECURITY_CODE3.Text = _UID02183AEntity.USECURITY_CODE3;
			objCCYRTBM_USECURITY_CODE4.Text = _UID02183AEntity.USECURITY_CODE4;
			objCCYRTBM_USECURITY_CODE5.Text = _UID02183AEntity.USECURITY_CODE5;
			objCCYRTBM_USECURITY_CODE6.Text = _UID02183AEntity.USECURITY_CODE6;
			objCCYRTBM_USECURITY_RIGHT.Text = _UID02183AEntity.USECURITY_RIGHT.ToString();
			objCCYRTBM_UZADD_DATE.Text = _UID02183AEntity.UZADD_DATE;
			objCCYRTBM_UZADD_USER.Text = _UID02183AEntity.UZADD_USER;
			objCCYRTBM_UZCHG_DATE.Text = _UID02183AEntity.UZCHG_DATE;
			objCCYRTBM_UZCHG_USER.Text = _UID02183AEntity.UZCHG_USER;
		}

		/// <summary>
		/// The order matters: DbName, the status values and Trans must exist before any helper is
		/// built, and the window's own OnInit runs last, once every panel, lookup, form and grid is
		/// added.
		/// </summary>
		public void OnInit(HttpContext objHttpContext)
		{
			UID_CODE = "UID02183A";

			// Every later DbName assignment copies this value, so a DbName set by a caller before
			// OnInit is overwritten.
			DbName = ZZGeneral.DbName();
			_STATUS_DATA.OnInit(objHttpContext);
			_STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
			_STATUS_DATA["ZZUSQL_CODE"] = "QID02183A";

			// Copies the status values into the properties; Render later writes the two view codes
			// back into the status.
			ZZEventOpts   = _STATUS_DATA["ZZEventOpts"];
			ZZLiveBlock   = _STATUS_DATA["ZZLiveBlock"];
			LOGON_LANG    = _STATUS_DATA["LOGON_LANG"];
			ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
			ZZEventStage  = _STATUS_DATA["ZZEventStage"];
			ZZEventArgs   = _STATUS_DATA["ZZEventArgs"];
			ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
			ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];

			Trans = new StreamContext(DbName);
			ZZTrace.Debug(ZFILE_NAME, "...123456...---" + ZZLiveBlock);
			XLiveManagement objXLive = XLiveManagement.getInstance();
			objXLive.DbName = DbName;
			// The logon id from the live block is what the SECURITY_CODE permission check below is
			// made against.
			ZZLOGON_ID = objXLive[ZZLiveBlock].getValue("LOGON_ID");
			// A language in the request status wins; only when it is empty does the live-block
			// value apply.
			if(LOGON_LANG == "")
			{
				LOGON_LANG = objXLive[ZZLiveBlock].getValue("LOGON_LANG");
			}
			// setValue and getValue convert through this object, so it needs the live block and
			// the shared context.
			_Convert.ZZLiveBlock = ZZLiveBlock;
			_Convert.Trans = Trans;
			
			//2. UID_CODE Captions
			_Captions = new ZZCaptions();
			_Captions.DbName = DbName;
			
			_DocsPermission.Trans = Trans;
			//3. Create the Tab
			dbTab objTab = new dbTab();
			objTab.UID_CODE = UID_CODE;
			objTab.Trans = Trans;
			// Create must run before Panels is read and given to the window.
			objTab.Create();
			
			objWebPanels = objTab.Panels;
			oWindow.AddPanels(objWebPanels);
			
			oWindow.Trans = Trans;
			oWindow.ZZLiveBlock = ZZLiveBlock;
			oWindow.LOGON_LANG = LOGON_LANG;
			
			//1.WebPanels Setting
			ZZSetting objSetting = new ZZSetting();
			objSetting.Trans = Trans;
			
			// Loads the captions before the first Caption lookup below.
			_Captions.LoadCaption();

			//4. 建置快速檢視欄
			//4.1.建立xOption
			_WebOption.Name = "Txt_Quick_Field";
			_WebOption.STATUS_CODE = "VIEW";
			_WebOption.VIEW_STATUS_CODE = "VIEW";
			// With ZZLOOKUP_ANY_COLUMN on (default "YES"), an any-column choice is listed first
			// and the option list is marked HIDDEN; otherwise it stays VIEW.
			bool blnANY = objSetting.getBoolean("ZZLOOKUP_ANY_COLUMN","YES");
			if(blnANY)
			{
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN",_Captions.Caption(UID_CODE,"lbl_ZZLOOKUP_ANY_COLUMN"));
				_WebOption.STATUS_CODE = "HIDDEN";
				_WebOption.VIEW_STATUS_CODE = "HIDDEN";
			}

			// These keys are the same table.column strings that Render expands the any-column
			// choice into.
			_WebOption.Add("CCYRTBM.CCY_CODE",_Captions.Caption(UID_CODE,"lbl_CCY_CODE"));
			_WebOption.Add("CCYRTBM.CCY_NAME01",_Captions.Caption(UID_CODE,"lbl_CCY_NAME01"));

			//4.2.建立xLookup
			_WebLookup.UGET_CODE = "QDD02183A";
			_WebLookup.Trans     = Trans;
			_WebLookup.DbName    = DbName;
			_WebLookup.XWebOption  = _WebOption;
			oWindow.AddLookUp(_WebLookup);

			XOption objXDef = new XOption();
			objXDef.UID_CODE = UID_CODE;
			objXDef.Trans = Trans;
			XDepend objXDepend = new XDepend();
			objXDepend.UID_CODE = UID_CODE;
			objXDepend.Trans = Trans;

			ZZCDF objZZCDF = new ZZCDF();
			objZZCDF.UID_CODE = UID_CODE;
			objZZCDF.Trans = Trans;			
			
			//2. 建置WebForm
			oXForm = new XForm();
			oXForm.UID_CODE = UID_CODE;
			oXForm.DbName = DbName;
			
			//2.1 add TEXT, DATE, CHEK ITEM
			objCCYRTBM_CCY_CODE.Name   = "Txt_CCYRTBM_CCY_CODE";
			objCCYRTBM_CCY_CODE.OnBlurEvents="";
			objCCYRTBM_CCY_CODE.Length     =  3;
			objCCYRTBM_CCY_CODE.Height     =  0;
			objCCYRTBM_CCY_CODE.Decimal_Point = 0;
			// The code is editable only in ADDNEW, while name and rate also accept UPDATE, so an
			// existing record keeps its code.
			objCCYRTBM_CCY_CODE.STATUS_CODE = "ADDNEW";
			objCCYRTBM_CCY_CODE.Compulsory  = true;
			objCCYRTBM_CCY_CODE.Caption  = _Captions.Caption(UID_CODE,"lbl_CCY_CODE");
			objCCYRTBM_CCY_CODE.COLSPAN     =  1;
			objCCYRTBM_CCY_CODE.ROWSPAN     =  1;
			// Index orders the fields: 102000, 103000 and 104000 put code, name and rate in turn,
			// and the hidden box at 102002 follows the code.
			objCCYRTBM_CCY_CODE.Index = 102000;
			objCCYRTBM_CCY_CODE.NEW_LINE     =  true;
			objCCYRTBM_CCY_CODE.NEW_CELL     =  true;
			objCCYRTBM_CCY_CODE.LINE_REVEAL   =  false;
			oXForm.AddObject(objCCYRTBM_CCY_CODE);
							
			objCCYRTBM_CCY_NAME01.Name   = "Txt_CCYRTBM_CCY_NAME01";
			objCCYRTBM_CCY_NAME01.OnBlurEvents="";
			objCCYRTBM_CCY_NAME01.Length     =  40;
			objCCYRTBM_CCY_NAME01.Height     =  0;
			objCCYRTBM_CCY_NAME01.Decimal_Point = 0;
			objCCYRTBM_CCY_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
			objCCYRTBM_CCY_NAME01.Compulsory  = true;
			objCCYRTBM_CCY_NAME01.Caption  = _Captions.Caption(UID_CODE,"lbl_CCY_NAME01");
			objCCYRTBM_CCY_NAME01.COLSPAN     =  1;
			objCCYRTBM_CCY_NAME01.ROWSPAN     =  1;
			objCCYRTBM_CCY_NAME01.Index = 103000;
			objCCYRTBM_CCY_NAME01.NEW_LINE     =  true;
			objCCYRTBM_CCY_NAME01.NEW_CELL     =  true;
			objCCYRTBM_CCY_NAME01.LINE_REVEAL   =  false;
			oXForm.AddObject(objCCYRTBM_CCY_NAME01);
							
			objCCYRTBM_XCHG_RATE.Name   = "Txt_CCYRTBM_XCHG_RATE";
			objCCYRTBM_XCHG_RATE.OnBlurEvents="";
			objCCYRTBM_XCHG_RATE.Length     =  18;
			objCCYRTBM_XCHG_RATE.Height     =  0;
			// Seven decimal places within a length of 18 for the rate.
			objCCYRTBM_XCHG_RATE.Decimal_Point = 7;
			objCCYRTBM_XCHG_RATE.STATUS_CODE = "ADDNEW,UPDATE";
			objCCYRTBM_XCHG_RATE.Compulsory  = true;
			objCCYRTBM_XCHG_RATE.Caption  = _Captions.Caption(UID_CODE,"lbl_XCHG_RATE");
			objCCYRTBM_XCHG_RATE.COLSPAN     =  1;
			objCCYRTBM_XCHG_RATE.ROWSPAN     =  1;
			objCCYRTBM_XCHG_RATE.Index = 104000;
			objCCYRTBM_XCHG_RATE.NEW_LINE     =  true;
			objCCYRTBM_XCHG_RATE.NEW_CELL     =  true;
			objCCYRTBM_XCHG_RATE.LINE_REVEAL   =  false;
			oXForm.AddObject(objCCYRTBM_XCHG_RATE);
							
			
			// Process must run before ZZCDFS is read.
			objZZCDF.Process();
									
			// Each configured row becomes one control, chosen by CDF_TP_CODE. "D" gives a date
			// box, "L" a check box and "N" a float box. Any other value, empty included, gives a
			// text box. For example, CDF_CODE "X1" with "N" gives a WebFloatBox named
			// "Txt_CDF_X1".
			foreach(VContexts objVContext in objZZCDF.ZZCDFS)		
			{
				AComponent objUI;
				if(objVContext.getValue("CDF_TP_CODE") == "D")
				{
					objUI = new WebDateBox();
				}
				else if(objVContext.getValue("CDF_TP_CODE") == "L")
				{
					objUI = new WebCheckBox();
				}
				else if(objVContext.getValue("CDF_TP_CODE") == "N")
				{
					objUI = new WebFloatBox();
				}
				else
				{
					objUI = new WebTextBox();
				}

				objUI.Name   = "Txt_CDF_" + objVContext.getValue("CDF_CODE");
				objUI.Length     =  objVContext.getInteger("CDF_LENGTH");
				objUI.Height     =  1;
				objUI.Decimal_Point = objVContext.getInteger("DECIMAL_POINT");
				objUI.STATUS_CODE = objVContext.getValue("STATUS_CODE");
				// A nullable column yields an optional field; a non-nullable one is compulsory.
				objUI.Compulsory  = !objVContext.getBoolean("COLUMN_NULLABLE");
				// A LABEL_ID is looked up in the captions; without one the raw CDF_NAME01 text is
				// the caption.
				if(objVContext.getValue("LABEL_ID") != "")
				{
					objUI.Caption  = _Captions.Caption(UID_CODE,objVContext.getValue("LABEL_ID"));
				}
				else
				{
					objUI.Caption  = objVContext.getValue("CDF_NAME01");
				}
				objUI.COLSPAN     =  1;
				objUI.ROWSPAN     =  1;
				// ORDINAL places each extra field among the fixed fields' 102000 to 104000
				// indexes.
				objUI.Index = objVContext.getInteger("ORDINAL");
				objUI.NEW_LINE     =  true;
				objUI.NEW_CELL     =  true;
				objUI.LINE_REVEAL   =  false;

				_ZZCDFElect.Add(objUI);
				oXForm.AddObject(objUI);
			}
							
			// Only logons with the SECURITY_CODE right get these captions. They go through
			// AuthObject, not AddObject. NEW_LINE on every other caption pairs them two per row,
			// and USTAGE_CODE sits beside USECURITY_RIGHT.
			if(_DocsPermission.AccessRight(UID_CODE,ZZLOGON_ID ,"SECURITY_CODE"))
			{
				objCCYRTBM_USECURITY_CODE1.NEW_LINE     =  true;
				objCCYRTBM_USECURITY_CODE1.Name   = "Txt_CCYRTBM_USECURITY_CODE1";
				objCCYRTBM_USECURITY_CODE1.Caption  = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE1");
				oXForm.AuthObject(objCCYRTBM_USECURITY_CODE1);
								
				objCCYRTBM_USECURITY_CODE2.Name   = "Txt_CCYRTBM_USECURITY_CODE2";
				objCCYRTBM_USECURITY_CODE2.Caption  = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE2");
				oXForm.AuthObject(objCCYRTBM_USECURITY_CODE2);
								
				objCCYRTBM_USECURITY_CODE3.NEW_LINE     =  true;
				objCCYRTBM_USECURITY_CODE3.Name   = "Txt_CCYRTBM_USECURITY_CODE3";
				objCCYRTBM_USECURITY_CODE3.Caption  = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE3");
				oXForm.AuthObject(objCCYRTBM_USECURITY_CODE3);
								
				objCCYRTBM_USECURITY_CODE4.Name   = "Txt_CCYRTBM_USECURITY_CODE4";
				objCCYRTBM_USECURITY_CODE4.Caption  = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE4");
				oXForm.AuthObject(objCCYRTBM_USECURITY_CODE4);
								
				objCCYRTBM_USECURITY_CODE5.NEW_LINE     =  true;
				objCCYRTBM_USECURITY_CODE5.Name   = "Txt_CCYRTBM_USECURITY_CODE5";
				objCCYRTBM_USECURITY_CODE5.Caption  = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE5");
				oXForm.AuthObject(objCCYRTBM_USECURITY_CODE5);
								
				objCCYRTBM_USECURITY_CODE6.Name   = "Txt_CCYRTBM_USECURITY_CODE6";
				objCCYRTBM_USECURITY_CODE6.Caption  = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE6");
				oXForm.AuthObject(objCCYRTBM_USECURITY_CODE6);
								
				objCCYRTBM_USECURITY_RIGHT.NEW_LINE     =  true;
				objCCYRTBM_USECURITY_RIGHT.Name   = "Txt_CCYRTBM_USECURITY_RIGHT";
				objCCYRTBM_USECURITY_RIGHT.Caption  = _Captions.Caption(UID_CODE,"lbl_USECURITY_RIGHT");
				oXForm.AuthObject(objCCYRTBM_USECURITY_RIGHT);
				objCCYRTBM_USTAGE_CODE.NEW_LINE     =  false;
				objCCYRTBM_USTAGE_CODE.Name   = "Txt_CCYRTBM_USTAGE_CODE";
				objCCYRTBM_USTAGE_CODE.Caption  = _Captions.Caption(UID_CODE,"lbl_USTAGE_CODE");
				oXForm.AuthObject(objCCYRTBM_USTAGE_CODE);
								
				objCCYRTBM_UZADD_DATE.NEW_LINE     =  true;
				objCCYRTBM_UZADD_DATE.Name   = "Txt_CCYRTBM_UZADD_DATE";
				objCCYRTBM_UZADD_DATE.Caption  = _Captions.Caption(UID_CODE,"lbl_UZADD_DATE");
				oXForm.AuthObject(objCCYRTBM_UZADD_DATE);
								
				objCCYRTBM_UZADD_USER.Name   = "Txt_CCYRTBM_UZADD_USER";
				objCCYRTBM_UZADD_USER.Caption  = _Captions.Caption(UID_CODE,"lbl_UZADD_USER");
				oXForm.AuthObject(objCCYRTBM_UZADD_USER);
								
				objCCYRTBM_UZCHG_DATE.NEW_LINE     =  true;
				objCCYRTBM_UZCHG_DATE.Name   = "Txt_CCYRTBM_UZCHG_DATE";
				objCCYRTBM_UZCHG_DATE.Caption  = _Captions.Caption(UID_CODE,"lbl_UZCHG_DATE");
				oXForm.AuthObject(objCCYRTBM_UZCHG_DATE);
								
				objCCYRTBM_UZCHG_USER.Name   = "Txt_CCYRTBM_UZCHG_USER";
				objCCYRTBM_UZCHG_USER.Caption  = _Captions.Caption(UID_CODE,"lbl_UZCHG_USER");
				oXForm.AuthObject(objCCYRTBM_UZCHG_USER);
							}
							
							
			//2.2 add HidddenBox
			objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
			objDATA_VFS_UXDIR_CODE.Caption  = _Captions.Caption(UID_CODE,"lbl_UXDIR_CODE");
			objDATA_VFS_UXDIR_CODE.NEW_CELL     =  true;
			objDATA_VFS_UXDIR_CODE.NEW_LINE     =  true;
			objDATA_VFS_UXDIR_CODE.Index = 102002;
			// HIDDEN status keeps the box in the form without showing it.
			objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
			oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
							
			objCCYRTBM_XUID_CODE.NEW_LINE     =  true;
			objCCYRTBM_XUID_CODE.Name   = "Txt_CCYRTBM_XUID_CODE";
			objCCYRTBM_XUID_CODE.Caption  = _Captions.Caption(UID_CODE,"lbl_XUID_CODE");
			// Fixed text, and AuthObject is called outside the permission check, so this caption
			// is set for every logon.
			objCCYRTBM_XUID_CODE.Text = "UID02183A";
			oXForm.AuthObject(objCCYRTBM_XUID_CODE);
			
			//0. Field_Label
			
			
			
			_Captions.Caption(UID_CODE,"lbl_XUID_CODE");
			// Dependencies are processed and attached only after all fields are on the form, and
			// then the form goes to the window.
			objXDepend.Process();
			oXForm.AddXDepend(objXDepend.Depends);
			oWindow.AddWebForm(oXForm);
			
			//3. 建置報表     ///
			_WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
			// Grid of QID02183A rows, 15 per page, shown as VIEW; its OnInit runs before
			// WxfLook_Up is switched on.
			_WebCellsPanel.Name = "Wxf";
			_WebCellsPanel.UID_CODE = UID_CODE;
			_WebCellsPanel.USQL_CODE = "QID02183A";
			_WebCellsPanel.STATUS_CODE = "VIEW";
			_WebCellsPanel.IsRender = true;
			_WebCellsPanel.DbName = DbName;
			_WebCellsPanel.PageSize = 15;
			_WebCellsPanel.OnInit(objHttpContext);
			_WebCellsPanel.WxfLook_Up = true;
			// USQL_CODE was just set to a non-empty code, so the grid is registered with the
			// window here.
			if(_WebCellsPanel.USQL_CODE != "")
			{
				oWindow.AddWxfPanel(_WebCellsPanel);
			}			
			oWindow.DbName = DbName;
			oWindow.OnInit(objHttpContext);
		}
		/// <summary>
		/// Needs OnInit to have run, since it uses Trans, the window, the lookup and the grid built
		/// there. It adds the toolbar, saves the view codes, filters and processes the grid, then
		/// writes the window.
		/// </summary>
		public void Render(System.Web.UI.HtmlTextWriter objTextWriter)
		{
			// The grid's view status and the current stage are stored in the panel data before
			// rendering.
			objWebPanels.setValue("UID02183A","view_status", _WebCellsPanel.VIEW_STATUS);
			objWebPanels["UID02183A","stage"] = ZZVIEW_STAGEU_CODE;
			// 1. ToolBar
			dbToolbar objBtn = new dbToolbar();
			objBtn.BTNS_CODE= "BASIC;";
			objBtn.UID_CODE = UID_CODE;
			objBtn.Trans = Trans;
			// Buttons are chosen by the entity's DATA_STATUS_CODE, so set Entity before calling
			// Render.
			objBtn.DATA_STATUS_CODE = _UID02183AEntity.DATA_STATUS_CODE;
			  
			objBtn.Process();
			// The buttons produced by this toolbar are what AddToolBar receives below.
			objWebBTNS = objBtn.XWebBTNS;
			ZZBTNS objZZBTNS = new ZZBTNS();
            objZZBTNS.BTNS_CODE = "UID02183A_FUNS;Basic_VFS";
            objZZBTNS.UID_CODE = UID_CODE;
            objZZBTNS.BTN_CLASS_CODE = "FUNS";
			objZZBTNS.Trans = Trans;
			objZZBTNS.DATA_STATUS_CODE = _UID02183AEntity.DATA_STATUS_CODE;
			objZZBTNS.Process();
			if(objZZBTNS.BTNS != null)
			{
			}
 
			ZZBTNS objZZBTNS_PRINT = new ZZBTNS();
			objZZBTNS_PRINT.BTNS_CODE = "ADVANCE;UID02183A";
			objZZBTNS_PRINT.UID_CODE = UID_CODE;
			objZZBTNS_PRINT.BTN_CLASS_CODE = "PRINT";
			objZZBTNS_PRINT.VIEW_STAGEU_CODE  = ZZVIEW_STAGEU_CODE;
			objZZBTNS_PRINT.Trans = Trans;
			objZZBTNS_PRINT.DATA_STATUS_CODE = _UID02183AEntity.DATA_STATUS_CODE;
			objZZBTNS_PRINT.Process();
			if(objZZBTNS_PRINT.BTNS != null)
			{
			}
 			
			oWindow.AddToolBar(objWebBTNS);
			// The stage code is shown in its caption and written back into the status so the next
			// request reads it in OnInit.
			objCCYRTBM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
			_STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
			_STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
			oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			
			// Render WebCellPanel
			_WebCellsPanel.Trans = Trans;
			_WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			_WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.ZZEventArgs = ZZEventArgs;
			// The entity's PK_DATA tells the grid which row is current.
			_WebCellsPanel.Pointer_Value = _UID02183AEntity.PK_DATA;
			if(_WebCellsPanel.USQL_CODE != "")
			{
				// The grid is filtered only when both a column choice and lookup text are present.
				// Text with ";" is passed as a column list, and exactly "ZZLOOKUP_ANY_COLUMN"
				// expands to ";CCYRTBM.CCY_CODE;CCYRTBM.CCY_NAME01". Any other text is one column,
				// so "CCYRTBM.CCY_NAME01" with "A" gives AddXWhereClause("", "CCYRTBM.CCY_NAME01",
				// "A").
				if((_WebOption.Text != "") && (_WebLookup.Text != ""))
				{
					string strOption = "";
					strOption += ";CCYRTBM.CCY_CODE";
					strOption += ";CCYRTBM.CCY_NAME01";
					ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);
					// Not less than zero means the option text contains a semicolon.
					if(!(_WebOption.Text.IndexOf(";") < 0))
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);

					}
					else if(_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", strOption, _WebLookup.Text);
					}
					else
					{
						_WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
					}
				}
			}
			// Runs after the where clauses, so the filter applies to this render.
			_WebCellsPanel.Process();
			
			// The window receives the updated status and the collected exceptions before it writes
			// the page.
			oWindow.WindowsStatus = _STATUS_DATA;
			oWindow.UID_CODE = "UID02183A";
			oWindow.Template = "";
			oWindow.Trans = Trans;
			oWindow.Exceptions = Exceptions;
			oWindow.Render(objTextWriter);
		}
		/// <summary>
		/// setValue, getValue and Render all use whichever entity is current, so a swapped entity
		/// takes effect at the next call.
		/// </summary>
		public UID02183AE Entity
		{
			get
			{
				return _UID02183AEntity;
			}
			set
			{
				_UID02183AEntity = value;
			}
		}

		
		/// <summary>
		/// Render reads this text together with ZZWebOption to filter the grid; either one empty
		/// means no filter.
		/// </summary>
		public string ZZLookup
		{
			get
			{
				return _WebLookup.Text;
			}
			set
			{
				_WebLookup.Text = value;
			}
		}
		
		public string ZZWebOption
		{
			get
			{
				return _WebOption.Text;
			}
			set
			{
				_WebOption.Text = value;
			}
		}
		/// <summary>
		/// Replacing the panels after OnInit does not change what the window was given there.
		/// </summary>
		public WebPanels ZZPanels
		{
			get
			{
				return objWebPanels;
			}
			set
			{
				objWebPanels = value;
			}
		}
		/// <summary>
		/// Read-only access to the grid built in OnInit, for example to read VIEW_STATUS.
		/// </summary>
		public WebCellsPanel ZZWxfPanel
		{
			get
			{
				return _WebCellsPanel;
			}
		}

		public string DbName
		{
			set
			{
				_DbName = value;
			}
			get
			{
				return _DbName;
			}
		}
		public string ZZLiveBlock
		{
			set
			{
				_ZZLiveBlock = value;
			}
			get
			{
				return _ZZLiveBlock;
			}
		}
		/// <summary>
		/// Filled in OnInit from the live block.
		/// </summary>
		public string ZZLOGON_ID
		{
			set
			{
				_ZZLOGON_ID = value;
			}
			get
			{
				return _ZZLOGON_ID;
			}
		}
		public string ZZEventOpts
		{
			set
			{
				_ZZEventOpts = value;
			}
			get
			{
				return _ZZEventOpts;
			}
		}
		/// <summary>
		/// Read from the status in OnInit and written back to it in Render.
		/// </summary>
		public string ZZVIEW_STATUS_CODE
		{
			set
			{
				_ZZVIEW_STATUS_CODE = value;
			}
			get
			{
				return _ZZVIEW_STATUS_CODE;
			}
		}
		public string ZZVIEW_STAGEU_CODE
		{
			set
			{
				_ZZVIEW_STAGEU_CODE = value;
			}
			get
			{
				return _ZZVIEW_STAGEU_CODE;
			}
		}
		public string ZZEventStatus
		{
			set
			{
				_ZZEventStatus = value;
			}
			get
			{
				return _ZZEventStatus;
			}
		}
		public string ZZEventStage
		{
			set
			{
				_ZZEventStage = value;
			}
			get
			{
				return _ZZEventStage;
			}
		}
		public string ZZEventArgs
		{
			set
			{
				_ZZEventArgs = value;
			}
			get
			{
				return _ZZEventArgs;
			}
		}
		public string LOGON_LANG
		{
			set
			{
				_LOGON_LANG = value;
			}
			get
			{
				return _LOGON_LANG;
			}
		}
		public string ATVT_CODE
		{
			set
			{
				_ATVT_CODE = value;
			}
			get
			{
				return _ATVT_CODE;
			}
		}
		/// <summary>
		/// Separate from the entity's DATA_STATUS_CODE, which is the one the toolbars use.
		/// </summary>
		public string DATA_STATUS_CODE
		{
			set
			{
				_DATA_STATUS_CODE = value;
			}
			get
			{
				return _DATA_STATUS_CODE;
			}
		}
	}
}
