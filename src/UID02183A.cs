/*
 * Drives a web panel that reads and maintains rows of the CCYRTBM currency table. UID02183AUI
 * turns panel events into calls on the UID02183AM model and copies the results back into the
 * UID02183AV view, while UID02183AE carries one row, its status and its exceptions between them.
 * Process opens a writable StreamContext, hands it to the model and then lets the base class run
 * the event. The write handlers commit only when the model returns no exceptions, and any thrown
 * exception is recorded on the view and rolled back before the context is closed. OnInit copies
 * connection name, event arguments and status from the view, and Render has the view collect its
 * values and write itself.
 */
namespace Ixlelin.UserPanel
{
using System;
using Dot.StreamObject;
using Dot.StreamObject.DBAccess;
using Dot.StreamObject.Sequence;
using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.Apps;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using System.Collections.Generic;
using System.Data.SqlClient;
using Dot.StreamObject.Messager;

public  class UID02183AUI : BaseAction
{
  /// <summary>
  /// Tags every trace line written by this controller.
  /// </summary>
  private const string ZFILE_NAME = "UID02183AC";
  private const string IXLELIN_EDITION = "MIN";
  
  //-----Extension-----
  private  XEventArgs _XEventArgs = new XEventArgs();

  
  //-----Client-----
  private  UID02183AM _UID02183AM = new UID02183AM();
  private WebLookup objWebLookup = new WebLookup();
  private WebOption objWebOption = new WebOption();
  private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
  
  

  //-----Private-----
  private ZZCaptions _Captions = new ZZCaptions();
  /// <summary>
  /// Every handler reads the current entity from the view and writes its result and exceptions back
  /// to it.
  /// </summary>
  private UID02183AV _UID02183AV = new UID02183AV();


  //-----Controller-----
  public  override void OnRetrieve(string cDefined_Code)
  {
    _XEventArgs.UDEF_CODE = cDefined_Code;
    UID02183AE _UID02183AE = _UID02183AV.Entity;
    // LOOKUP, PICKUP and ACTIVETAB only prepare the arguments or the entity. Any other code, such
    // as the NEXT sent by OnDelete, goes straight to the common retrieve with the view's current
    // entity.
    if( cDefined_Code == "LOOKUP" )
    {
      // An empty option means a lookup on the currency code alone.
      if( _UID02183AV.ZZWebOption != "" )
      {
        // A named column passes that single column to the model and remembers it in the panel
        // store for ACTIVETAB.
        if( _UID02183AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN" )
        {
          _XEventArgs.Data[ "LOOKUP_DATA" ] = _UID02183AV.ZZLookup;
          _XEventArgs.Data[ "LOOKUP_COLUMN_NAME" ] = _UID02183AV.ZZWebOption;
          _UID02183AV.ZZPanels[ "UID02183A", "lookup" ] = _UID02183AV.ZZLookup;
          _UID02183AV.ZZPanels[ "UID02183A", "column" ] = _UID02183AV.ZZWebOption;
        }
        else
        {
          string cString = "";
          // Each column is prefixed with a semicolon, so the list passed as the column name is
          // ";CCYRTBM.CCY_CODE;CCYRTBM.CCY_NAME01".
          cString = cString + ";CCYRTBM.CCY_CODE";
          cString = cString + ";CCYRTBM.CCY_NAME01";
          _XEventArgs.Data[ "LOOKUP_DATA" ] = _UID02183AV.ZZLookup;
          _XEventArgs.Data[ "LOOKUP_COLUMN_NAME" ] = cString;
          _UID02183AV.ZZPanels[ "UID02183A", "lookup" ] = _UID02183AV.ZZLookup;
          // The option name is stored, not the expanded list, so a later ACTIVETAB restores
          // ZZWebOption to ZZLOOKUP_ANY_COLUMN and this branch is taken again.
          _UID02183AV.ZZPanels[ "UID02183A", "column" ] = "ZZLOOKUP_ANY_COLUMN";
        }
      }
      else
      {
        _XEventArgs.Data[ "LOOKUP_DATA" ] = _UID02183AV.ZZLookup;
        _XEventArgs.Data[ "LOOKUP_COLUMN_NAME" ] = "CCY_CODE";
        _UID02183AV.ZZPanels[ "UID02183A", "lookup" ] = _UID02183AV.ZZLookup;
        // The empty option is stored as it is, so after ACTIVETAB the lookup again falls back to
        // CCY_CODE.
        _UID02183AV.ZZPanels[ "UID02183A", "column" ] = _UID02183AV.ZZWebOption;
      }
    }
    
    if( cDefined_Code == "PICKUP" )
    {
        // The event options are read as '|'-separated name=value pairs with Base64 decoding
        // enabled. Only CCY_CODE is taken, the same key that PK_DATA encodes.
        Spliter objSpliter = new Spliter( _UID02183AV.ZZEventOpts );
        objSpliter.Separator = '|';
        objSpliter.Separatorb = '=';
        objSpliter.DecodeBase64 = true;
        objSpliter.Split();
        _UID02183AE.CCY_CODE = objSpliter[ "CCY_CODE" ];
    }
        
    if( cDefined_Code == "ACTIVETAB" )
    {
        // These reads restore the lookup text and column saved by LOOKUP, along with the stage,
        // the view status and the key stored as XCCY_CODE, so the retrieve below reads the same
        // record again.
        _UID02183AV.ZZLookup = _UID02183AV.ZZPanels[ "UID02183A", "lookup" ];
        _UID02183AV.ZZWebOption = _UID02183AV.ZZPanels[ "UID02183A", "column" ];
        _UID02183AV.ZZEventStage = _UID02183AV.ZZPanels[ "UID02183A", "stage" ];
        oWebWxfPanel.VIEW_STATUS = _UID02183AV.ZZPanels.getVContexts( "UID02183A", "view_status" );
        _UID02183AE.CCY_CODE = _UID02183AV.ZZPanels[ "UID02183A", "XCCY_CODE" ];
    }

    ZZTrace.Debug( ZFILE_NAME, "...123456...DATA_STATUS_CODE1 " );
    // The retrieve returns a separate entity. The view adopts it only when its status is Verified,
    // so an unsuccessful retrieve leaves the previous record on screen while its exceptions are
    // still shown.
    UID02183AE _UID02183AE2 = _UID02183AM.Retrieves( _XEventArgs, _UID02183AE );
    ZZTrace.Debug( ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + _UID02183AE2.DATA_STATUS_CODE );
    foreach( LogisticException objException in _UID02183AE2.Exceptions )
    {
    ZZTrace.Debug( ZFILE_NAME, "...123456...Exceptions " + objException.Name + " - " + objException.Logistic + " - " + objException.Refx );
    }
    ZZTrace.Debug( ZFILE_NAME, "...123456...Count " + _UID02183AE2.Exceptions.Count );
    ZZTrace.Debug( ZFILE_NAME, _UID02183AE2.CCY_CODE );
    // Both branches apply the same Verified rule.
    if( cDefined_Code == "LOOKUP" )
    {
      if( _UID02183AE2.DATA_STATUS_CODE == "Verified" )
      {
        _UID02183AV.Entity = _UID02183AE2;
        _UID02183AV.ZZVIEW_STATUS_CODE = _UID02183AV.ZZEventStatus;
        _UID02183AV.ZZVIEW_STAGEU_CODE = _UID02183AV.ZZEventStage;
      }
    }
    else
    {
      if( _UID02183AE2.DATA_STATUS_CODE == "Verified" )
      {
        _UID02183AV.Entity = _UID02183AE2;
        _UID02183AV.ZZVIEW_STATUS_CODE = _UID02183AV.ZZEventStatus;
        _UID02183AV.ZZVIEW_STAGEU_CODE = _UID02183AV.ZZEventStage;
      }
    }
    // This runs on every outcome, so an empty list clears earlier messages.
    _UID02183AV.Exceptions = _UID02183AE2.Exceptions;
  }

  public  override void OnDefault()
  {
    // An empty exception list is the success test here and in every handler below. Only then is
    // the work committed and the returned entity shown.
    UID02183AE _UID02183AE = _UID02183AM.Default( _UID02183AV.Entity );
    if( _UID02183AE.Exceptions.Count == 0 )
    {
      Trans.Commit();
      _UID02183AV.Entity = _UID02183AE;
      _UID02183AV.ZZVIEW_STATUS_CODE = _UID02183AV.ZZEventStatus;
      _UID02183AV.ZZVIEW_STAGEU_CODE = _UID02183AV.ZZEventStage;
    }
    _UID02183AV.Exceptions = _UID02183AE.Exceptions;
  }

  public  override void OnUpdate()
  {
    UID02183AE _UID02183AE = _UID02183AM.Update( _UID02183AV.Entity );
    ZZTrace.Debug( ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + _UID02183AE.DATA_STATUS_CODE );
    foreach( LogisticException objException in _UID02183AE.Exceptions )
    {
    ZZTrace.Debug( ZFILE_NAME, "...123456...Exceptions " + objException.Name + " - " + objException.Logistic + " - " + objException.Refx );
    }
    ZZTrace.Debug( ZFILE_NAME, "...123456...Count " + _UID02183AE.Exceptions.Count );
    // A failed update leaves the view's entity and status unchanged; only the exceptions are
    // shown.
    if( _UID02183AE.Exceptions.Count == 0 )
    {
      Trans.Commit();
      _UID02183AV.Entity = _UID02183AE;
      _UID02183AV.ZZVIEW_STATUS_CODE = _UID02183AV.ZZEventStatus;
      _UID02183AV.ZZVIEW_STAGEU_CODE = _UID02183AV.ZZEventStage;
    }
    _UID02183AV.Exceptions = _UID02183AE.Exceptions;
  }
  
  public  override void OnAddNew()
  {
    // An insert follows the same commit-on-no-exceptions rule as OnUpdate.
    UID02183AE _UID02183AE = _UID02183AM.AddNew( _UID02183AV.Entity );
    ZZTrace.Debug( ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + _UID02183AE.DATA_STATUS_CODE );
    foreach( LogisticException objException in _UID02183AE.Exceptions )
    {
    ZZTrace.Debug( ZFILE_NAME, "...123456...Exceptions " + objException.Name + " - " + objException.Logistic + " - " + objException.Refx );
    }
    ZZTrace.Debug( ZFILE_NAME, "...123456...Count " + _UID02183AE.Exceptions.Count );
    if( _UID02183AE.Exceptions.Count == 0 )
    {
      Trans.Commit();
      _UID02183AV.Entity = _UID02183AE;
      _UID02183AV.ZZVIEW_STATUS_CODE = _UID02183AV.ZZEventStatus;
      _UID02183AV.ZZVIEW_STAGEU_CODE = _UID02183AV.ZZEventStage;
    }
    _UID02183AV.Exceptions = _UID02183AE.Exceptions;
  }
        
  public  override void OnDelete()
  {
    UID02183AE _UID02183AE = _UID02183AM.Delete( _UID02183AV.Entity );
    if( _UID02183AE.Exceptions.Count == 0 )
    {
      Trans.Commit();
      // After the commit, a NEXT retrieve runs with the deleted entity still on the view. If that
      // retrieve returns Verified, the view moves to the entity it returns.
      OnRetrieve( "NEXT" );
      _UID02183AV.ZZVIEW_STATUS_CODE = _UID02183AV.ZZEventStatus;
      _UID02183AV.ZZVIEW_STAGEU_CODE = _UID02183AV.ZZEventStage;
    }
    // This replaces whatever exceptions the follow-up retrieve stored, so the view reports the
    // outcome of the delete.
    _UID02183AV.Exceptions = _UID02183AE.Exceptions;
  }

  public  override void OnUserDef( string cAction_Code, string cDefined_Code )
  {
      _XEventArgs.UDEF_CODE = cDefined_Code;
      _XEventArgs.Events = cAction_Code;
      // The model receives the status the view had before this action; on success it is replaced
      // with ZZEventStatus.
      _XEventArgs.STATUS_CODE = _UID02183AV.ZZVIEW_STATUS_CODE;
      _XEventArgs.Sender = "UID02183A";
      UID02183AE _UID02183AE = _UID02183AM.UserDefine( _XEventArgs, _UID02183AV.Entity );
      if ( _UID02183AE.Exceptions.Count == 0 )
      {
        _UID02183AV.Entity = _UID02183AE;
        _UID02183AV.ZZVIEW_STATUS_CODE = _UID02183AV.ZZEventStatus;
        _UID02183AV.ZZVIEW_STAGEU_CODE = _UID02183AV.ZZEventStage;
        ZZTrace.Debug( ZFILE_NAME, cAction_Code + "," + cDefined_Code );
      }
      _UID02183AV.Exceptions = _UID02183AE.Exceptions;
  }
  
  public  override void Process()
  {
    try
    {
      // Each request gets a new writable context. The model must hold it, and the live block,
      // before Initialize and before base.Process runs the event.
      Trans = new StreamContext( DbName );
      Trans.Writeable = true;
      _UID02183AM.Trans = Trans;
      _UID02183AM.ZZLiveBlock = _UID02183AV.ZZLiveBlock;
      _UID02183AM.Initialize();
      base.Process();
      ZZTrace.Debug( ZFILE_NAME, "Process" );
    }
    catch( LogisticException objLogisticException )
    {
      // A LogisticException is recorded as it is. If the rollback itself fails, that error is only
      // traced.
      _UID02183AV.Exceptions.Add( objLogisticException );
      ZZTrace.Error( ZFILE_NAME, objLogisticException );
      try
      {
        Trans.RollBack();
      }
      catch( System.Exception objExceptionE )
      {
        ZZTrace.Error( ZFILE_NAME, objExceptionE );
      }
    }
    catch( System.Exception objExceptionE )
    {
      // Other exceptions are wrapped with the panel name, the type name and the message; a
      // SqlException, for example, becomes ("UID02183A", "SqlException", its message).
      _UID02183AV.Exceptions.Add( new LogisticException( "UID02183A", objExceptionE.GetType().Name, objExceptionE.Message ) );
      ZZTrace.Error( ZFILE_NAME, objExceptionE );
      try
      {
        Trans.RollBack();
      }
      catch( System.Exception )
      {
      }
    }
    finally
    {
      // The close runs on every path, after a commit or a rollback.
      Trans.Close();
      ZZTrace.Debug( ZFILE_NAME, "Finally" );
    }
  }
  
  public override void OnInit( System.Web.HttpContext objHttpContext )
  {
    _UID02183AV.OnInit( objHttpContext );
    // The record list panel is the view's own, so the view status restored on ACTIVETAB decides
    // the page the list shows.
    oWebWxfPanel = _UID02183AV.ZZWxfPanel;
    // The controller takes its database name, event arguments and view status from the view, so
    // the view's OnInit must run first.
    DbName = _UID02183AV.DbName;
    ZZEventArgs = _UID02183AV.ZZEventArgs;
    ZZVIEW_STATUS_CODE = _UID02183AV.ZZVIEW_STATUS_CODE;
    _UID02183AM.ZZLOGON_ID = _UID02183AV.ZZLOGON_ID;
    // This is called only after all the copies above are made.
    _UID02183AV.setValue();
  }
  
  public override void Render( System.Web.UI.HtmlTextWriter objTextWriter ) {
    // The view collects its values before it renders.
    _UID02183AV.getValue();
    _UID02183AV.Render( objTextWriter );
  }
}

/// <summary>
/// Holds one CCYRTBM row: code, first name and exchange rate are mapped to columns, while the
/// remaining members carry status, security and audit values that have no column mapping.
/// </summary>
public  class UID02183AE : EntityObject
{
    private string _CCY_CODE = "";
    [AttributeMapping( TableName="CCYRTBM" ,ColumnName="CCY_CODE" )]
    public  string CCY_CODE {
      get {
        return _CCY_CODE;
      }
      set {
        _CCY_CODE = value;
      }
    }
    
    private string _CCY_NAME01 = "";
    [AttributeMapping( TableName="CCYRTBM" ,ColumnName="CCY_NAME01" )]
    public  string CCY_NAME01 {
      get {
        return _CCY_NAME01;
      }
      set {
        _CCY_NAME01 = value;
      }
    }
    
    private decimal _XCHG_RATE = 0;
    [AttributeMapping( TableName="CCYRTBM" ,ColumnName="XCHG_RATE" )]
    public  decimal XCHG_RATE {
      get {
        return _XCHG_RATE;
      }
      set {
        _XCHG_RATE = value;
      }
    }
    
    
    
    /// <summary>
    /// This list starts empty, which is what lets the controller treat Count == 0 as success.
    /// </summary>
    public  List<LogisticException> Exceptions = new List<LogisticException>();

    private string _DATA_ATVT_CODE = "";
    public  string DATA_ATVT_CODE {
      get {
        return _DATA_ATVT_CODE;
      }
      set {
        _DATA_ATVT_CODE = value;
      }
    }
    
    /// <summary>
    /// The status starts as "Unproven" until the model sets it; the controller adopts a retrieved
    /// entity only when it reads "Verified".
    /// </summary>
    private string _DATA_STATUS_CODE = "Unproven";
    public  string DATA_STATUS_CODE {
      get {
        return _DATA_STATUS_CODE;
      }
      set {
        _DATA_STATUS_CODE = value;
      }
    }
    
    private string _ATVT_CODE = "";
    public  string ATVT_CODE {
      get {
        return _ATVT_CODE;
      }
      set {
        _ATVT_CODE = value;
      }
    }

    private string _P_DATA = "";
    public  string P_DATA {
      get {
        return _P_DATA;
      }
      set {
        _P_DATA = value;
      }
    }

    private Wxf _Wxf = new Wxf();
    public  Wxf Wxf {
      get {
        return _Wxf;
      }
      set {
        _Wxf = value;
      }
    }
    
    
    /// <summary>
    /// The key is recomputed on every read. A code of "USD", for example, yields the Base64 form of
    /// "CCY_CODE=USD".
    /// </summary>
    public  string PK_DATA {
      get {
        return ZZGeneral.Base64Encoder( "CCY_CODE=" + CCY_CODE );
      }
    }


    private string _USECURITY_CODE1 = "";
    public  string USECURITY_CODE1 {
      get {
        return _USECURITY_CODE1;
      }
      set {
        _USECURITY_CODE1 = value;
      }
    }
    
    private string _USECURITY_CODE2 = "";
    public  string USECURITY_CODE2 {
      get {
        return _USECURITY_CODE2;
      }
      set {
        _USECURITY_CODE2 = value;
      }
    }
    
    private string _USECURITY_CODE3 = "";
    public  string USECURITY_CODE3 {
      get {
        return _USECURITY_CODE3;
      }
      set {
        _USECURITY_CODE3 = value;
      }
    }
    
    private string _USECURITY_CODE4 = "";
    public  string USECURITY_CODE4 {
      get {
        return _USECURITY_CODE4;
      }
      set {
        _USECURITY_CODE4 = value;
      }
    }
    
    private string _USECURITY_CODE5 = "";
    public  string USECURITY_CODE5 {
      get {
        return _USECURITY_CODE5;
      }
      set {
        _USECURITY_CODE5 = value;
      }
    }
    
    private string _USECURITY_CODE6 = "";
    public  string USECURITY_CODE6 {
      get {
        return _USECURITY_CODE6;
      }
      set {
        _USECURITY_CODE6 = value;
      }
    }
    
    private int _USECURITY_RIGHT = 50;
    public  int USECURITY_RIGHT {
      get {
        return _USECURITY_RIGHT;
      }
      set {
        _USECURITY_RIGHT = value;
      }
    }

    private string _UZADD_DATE = "";
    public  string UZADD_DATE {
      get {
        return _UZADD_DATE;
      }
      set {
        _UZADD_DATE = value;
      }
    }
    
    private string _UZADD_USER = "";
    public  string UZADD_USER {
      get {
        return _UZADD_USER;
      }
      set {
        _UZADD_USER = value;
      }
    }

    private string _UZCHG_DATE = "";
    public  string UZCHG_DATE {
      get {
        return _UZCHG_DATE;
      }
      set {
        _UZCHG_DATE = value;
      }
    }
    
    private string _UZCHG_USER = "";
    public  string UZCHG_USER {
      get {
        return _UZCHG_USER;
      }
      set {
        _UZCHG_USER = value;
      }
    }
    
    
  }
}
