/*
 * Runs create, read, update, delete, search and record navigation for CCYRTBMEntity rows keyed by
 * CCY_CODE, moving values between the UID02183AE screen entity and the stored entity. Initialize
 * must run first: it hands the base ZZLiveBlock, Trans and ZZLOGON_ID to the helper objects and
 * loads the row-level permissions for table CCYRTBM. Every public operation then checks a document
 * right for "UID02183A". Failures are reported by adding LogisticException entries to the entity's
 * Exceptions list and returning early, not by throwing. AddNew and Update call Verify before
 * touching storage, and Retrieves, Update and Delete narrow their criteria through the
 * data-permission helper.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;

using Dot.StreamObject;
using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.Data;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// UID02183AM is derived from BLogic
	/// </summary>

	public class UID02183AM : BLogic
	{
		/// <summary>
		/// Used only as the tag for the ZZTrace.Debug calls in Retrieves.
		/// </summary>
		private const string ZFILE_NAME = "UID02183AM";
		private const string IXLELIN_EDITION = "MIN";

		/// <summary>
		/// Update and Delete reassign the criteria and condition on each call, and Retrieves also
		/// reassigns objCondition, so no query state carries over from one operation to the next.
		/// </summary>
		private CriteriaRetrieve objRetrieveEntity;
		private List<EntityObject> objEntityContainer;
		private Condition objCondition;
		/// <summary>
		/// Looks up default values per field against the UID_CODE set in the constructor, using the
		/// logon and transaction context that Initialize copies in.
		/// </summary>
		private ZZDefault objDefault = new ZZDefault();
		private ZZDataPermission _DataPermission = new ZZDataPermission();
		private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		private ZZSetting _Setting = new ZZSetting();
		private XConvert _Convert = new XConvert();

		public UID02183AM()
		{
			objDefault.UID_CODE = "UID02183A";
		}

		#region Business method 
		/// <summary>
		/// Must be called after the base context (ZZLiveBlock, Trans, ZZLOGON_ID) is set and before
		/// any other method, because the helpers created with the fields hold no context until
		/// here.
		/// </summary>
		public void Initialize()
		{
			objDefault.ZZLiveBlock = base.ZZLiveBlock;
			objDefault.Trans = base.Trans;
			objDefault.ZZLOGON_ID = base.ZZLOGON_ID;
			
			_Convert.ZZLiveBlock = base.ZZLiveBlock;
			_Convert.Trans = base.Trans;
			
			_DataPermission.ZZLiveBlock = base.ZZLiveBlock;
			_DataPermission.Trans = base.Trans;
			_DataPermission.TABLE_NAME = "CCYRTBM";
			_DataPermission.ZZLOGON_ID = base.ZZLOGON_ID;
			// Runs only after TABLE_NAME and the logon are set, since it evaluates the rights for
			// that table and user; AccessCondition, UpdateCondition and DeleteCondition later rely
			// on the result.
			_DataPermission.DataAccessRight();
			
			_DocsPermission.ZZLiveBlock = base.ZZLiveBlock;
			_DocsPermission.Trans = base.Trans;


			_Setting.ZZLOGON_ID = base.ZZLOGON_ID;
			_Setting.Trans = base.Trans;			
		}
		
		/// <summary>
		/// Trims CCY_CODE in place first, so storage and all later key lookups use the trimmed
		/// value, e.g. " AB " becomes "AB". Each empty required field adds one DataMiss exception
		/// and checking goes on, so a blank entity comes back with three entries.
		/// </summary>
		public UID02183AE Verify(UID02183AE _Entity)
		{
			_Entity.CCY_CODE = _Entity.CCY_CODE.Trim();
			#region IXLELIN_VERIFY_1.0
			if (Util.IsNullOrEmpty(_Entity.CCY_CODE))
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataMiss", ""));				
			}
			if (Util.IsNullOrEmpty(_Entity.CCY_NAME01))
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_NAME01", "DataMiss", ""));				
			}
			if (Util.IsNullOrEmpty(_Entity.XCHG_RATE))
			{
				_Entity.Exceptions.Add(new LogisticException("XCHG_RATE", "DataMiss", ""));				
			}
			
			
			#endregion IXLELIN_VERIFY_1.0
			return _Entity;
		}
		/// <summary>
		/// Returns a new list holding the same entity objects, each already changed in place by the
		/// single-entity Verify, in input order.
		/// </summary>
		public List<UID02183AE> Verify(List<UID02183AE> _Entitys)
		{
			List<UID02183AE> Entitys = new List<UID02183AE>();
			foreach (UID02183AE Entity in _Entitys)
			{
				Entitys.Add(Verify(Entity));
			}
			return Entitys;
		}	
		
		/// <summary>
		/// Each field is passed with its current value to getDefault, and the value it returns is
		/// written back to the same entity.
		/// </summary>
		public UID02183AE Default(UID02183AE _Entity)
		{
			#region IXLELIN_DEFAULT_1.0
			_Entity.CCY_CODE = objDefault.getDefault("CCY_CODE", _Entity.CCY_CODE);
			_Entity.CCY_NAME01 = objDefault.getDefault("CCY_NAME01", _Entity.CCY_NAME01);
			_Entity.XCHG_RATE = objDefault.getDefault("XCHG_RATE", _Entity.XCHG_RATE);
			#endregion IXLELIN_DEFAULT_1.0
			return _Entity;
		}
		/// <summary>
		/// Like the list form of Verify, builds a new list of the same entity objects after each is
		/// defaulted in place.
		/// </summary>
		public List<UID02183AE> Default(List<UID02183AE> _Entitys)
		{
			List<UID02183AE> Entitys = new List<UID02183AE>();
			foreach (UID02183AE Entity in _Entitys)
			{
				Entitys.Add(Default(Entity));
			}
			return Entitys;
		}
		/// <summary>
		/// Builds SQL for query QID02183A and adds up to three where clauses from the event data
		/// pairs T1/V1, T2/V2 and T3/V3. It then streams the rows into a Wxf grid that is attached
		/// to the entity.
		/// </summary>
		public UID02183AE Search(XEventArgs objEventArgs, UID02183AE _Entity)
		{
			if(_DocsPermission.AccessRight("UID02183A", base.ZZLOGON_ID, "ACCESS") == false)
			{
				_Entity.Exceptions.Add(new LogisticException("UID02183A", "NotAccessRight", ""));
				return _Entity;
			}

			ZZSQLStatement objSQLStatement = new ZZSQLStatement();
			objSQLStatement.Trans = base.Trans;
			objSQLStatement.UID_CODE = "UID02183A";
			objSQLStatement.ZZLiveBlock = base.ZZLiveBlock;
			// Restrict is given one more than Top, while queryRows.Top below is set to Top itself.
			objSQLStatement.Restrict = objEventArgs.Top + 1;
			objSQLStatement.Process("QID02183A");
			ZZQLite oZZQLite = objSQLStatement.oZZQLite;
			oZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
			oZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
			oZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);
			oZZQLite.Make();

			QueryRows queryRows = new QueryRows(base.Trans);
			queryRows.CommandText = oZZQLite.SQLStatement;
			queryRows.Top = objEventArgs.Top;
			queryRows.Open();

			Wxf objWxf = new Wxf();
			objWxf.XDeclareStart();
			// Columns are declared in AttributeMappings order, and the row loop reads queryRows by
			// the same position, so the query's column order has to match this list.
			foreach (AttributeMapping attrMapping in oZZQLite.AttributeMappings)
			{
				objWxf.XDeclare(attrMapping);
			}		
			objWxf.XDeclareFinal();

			ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
			objZZCOLUMN.Trans = base.Trans;
			while(!queryRows.EOF)
			{
				// PK_DATA is rebuilt for each row: every primary key column adds the Base64 of
				// "column=value", joined by "|". For example, key columns A=1 and B=2 give
				// Base64("A=1") + "|" + Base64("B=2").
				string PK_DATA = "";
				Object Value;
				
				objWxf.AddNew();
				int i = 0;
				foreach (AttributeMapping attrMapping in oZZQLite.AttributeMappings)
				{
					Value = queryRows[i];
					objWxf[attrMapping.Name] = Value;

					// getDefault loads the column definition, and PK_COLUMN_BIT then tells whether
					// this column belongs to the primary key.
					objZZCOLUMN.getDefault(attrMapping.TableName, attrMapping.ColumnName);
					if (objZZCOLUMN.PK_COLUMN_BIT)
					{
						if (PK_DATA != "") PK_DATA = PK_DATA + "|";
						PK_DATA = PK_DATA + ZZGeneral.Base64Encoder(attrMapping.ColumnName + "=" + Value);
					}
					i++;
				}

				objWxf.PK_DATA = PK_DATA;
				objWxf.Update();
				queryRows.MoveNext();
			}
			queryRows.Close();
			_Entity.Wxf = objWxf;
			return _Entity;
		}


		/// <summary>
		/// Loads at most one record into the entity, choosing the criteria from UDEF_CODE. Only the
		/// first returned row is used, so the sort order decides which record that is.
		/// </summary>
		public UID02183AE Retrieves(XEventArgs objEventArgs, UID02183AE _Entity)
		{
			if(_DocsPermission.AccessRight("UID02183A", base.ZZLOGON_ID, "ACCESS") == false)
			{
				_Entity.Exceptions.Add(new LogisticException("UID02183A", "NotAccessRight", ""));
				return _Entity;
			}

			List<UID02183AE> Entitys = new List<UID02183AE>();


			CriteriaRetrieve objStatement = new CriteriaRetrieve(typeof(CCYRTBMEntity));			
			objStatement.Top = objEventArgs.Top;
			objCondition = objStatement.NewCondition();
			// This setting gives the base sort direction; LAST and PREV flip it so that their
			// target record comes first.
			bool bool_asc = _Setting.getBoolean("ZZOrderByAsc", "YES");
			switch (objEventArgs.UDEF_CODE)
			{
				case "FIRST":			
					objStatement.OrderBy("CCY_CODE", bool_asc);
					break;
				case "LAST":
					objStatement.OrderBy("CCY_CODE", !bool_asc);
					break;
				// Example: ascending with current code "B" gives the condition CCY_CODE > "B"
				// sorted ascending, so the first row is the next code after "B". When P_DATA is
				// not empty it replaces CCY_CODE as the starting point.
				case "NEXT":
					if (_Entity.P_DATA == "")
					{
						if (bool_asc)
						{
							objCondition.GreaterThan("CCY_CODE", _Entity.CCY_CODE);
						}
						else
						{
							objCondition.LessThan("CCY_CODE", _Entity.CCY_CODE);
						}
					}
					else
					{
						if (bool_asc)
						{
							objCondition.GreaterThan("CCY_CODE", _Entity.P_DATA);
						}
						else
						{
							objCondition.LessThan("CCY_CODE", _Entity.P_DATA);
						}
					}	
                    objStatement.OrderBy("CCY_CODE", bool_asc);
                    break;
				// PREV always starts from CCY_CODE. Ascending with code "B", it asks for codes
				// below "B" sorted descending, so the first row is the nearest lower code.
				case "PREV":
					if (bool_asc)
                    {
                        objCondition.LessThan("CCY_CODE", _Entity.CCY_CODE);
					}
					else
					{
						objCondition.GreaterThan("CCY_CODE", _Entity.CCY_CODE);
					}
                    objStatement.OrderBy("CCY_CODE", !bool_asc);
                    break;
				case "CANCEL":
					objStatement.OrderBy("CCY_CODE", bool_asc);
					break;
				case "LOOKUP":
					ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
					ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);
					// A ";" is appended before splitting, so "A;B" becomes "A;B;" and yields "A",
					// "B" and a trailing empty entry. Each entry is given the same LOOKUP_DATA.
					string strLookupColumns = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
					string strLookupData = objEventArgs.Data["LOOKUP_DATA"];
					strLookupColumns = strLookupColumns + ";";
					string[] strLookupName = strLookupColumns.Split(';');
					int intArrayLength = strLookupName.Length;
					for(int i=0; i<intArrayLength; i++)
					{
						string strLookupColumnName = strLookupName[i];
						// When the event data holds more than one entry, each column gets its own
						// nested condition from objCondition; otherwise the expression is added to
						// objCondition directly.
						if (objEventArgs.Data.Count > 1)
						{
							Condition objLookupCondition = objCondition.NewCondition();
							objLookupCondition.Expression(strLookupColumnName, strLookupData);
						}
						else
						{
							objCondition.Expression(strLookupColumnName, strLookupData);
						}
								
					}
					objStatement.OrderBy("CCY_CODE", bool_asc);

					break;
				// ACTIVETAB and the default case filter on the exact code only when one is given;
				// with an empty code the query is only sorted.
				case "ACTIVETAB":
					if (_Entity.CCY_CODE != "")
					{
						objCondition.Equals("CCY_CODE", _Entity.CCY_CODE);
					}
					objStatement.OrderBy("CCY_CODE", bool_asc);

					break;
				default:
					if (_Entity.CCY_CODE != "")
					{
						objCondition.Equals("CCY_CODE", _Entity.CCY_CODE);
					}
					objStatement.OrderBy("CCY_CODE", bool_asc);
					break;
			}
            // Runs after the switch, so every navigation mode is narrowed by the user's row
            // permissions.
            _DataPermission.AccessCondition(objCondition);

			List<CCYRTBMEntity> EntityContainer = base.Trans.RetrieveEntitys<CCYRTBMEntity>(objStatement);
			ZZTrace.Debug(ZFILE_NAME, "...123456...[" + EntityContainer.Count);

			// Empty results are reported per mode: NEXT gives DataEOF, PREV DataBOF, and FIRST or
			// LAST DataBlank. LOOKUP, ACTIVETAB and the other modes return the entity untouched,
			// except CANCEL, which also marks it Verified.
			if (EntityContainer.Count == 0 && objEventArgs.UDEF_CODE =="NEXT")
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataEOF", "DataEOF"));
				return _Entity;
			}			
			else if (EntityContainer.Count == 0 && objEventArgs.UDEF_CODE =="PREV")
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataBOF", "DataBOF"));
				return _Entity;
			}
			else if (EntityContainer.Count == 0 && (objEventArgs.UDEF_CODE =="FIRST" || objEventArgs.UDEF_CODE =="LAST"))
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataBlank", "DataBlank"));
				return _Entity;
			}
			else if (EntityContainer.Count == 0 && objEventArgs.UDEF_CODE =="LOOKUP" || EntityContainer.Count == 0 && objEventArgs.UDEF_CODE =="ACTIVETAB")
			{
				return _Entity;
			}
			else if (EntityContainer.Count == 0)
			{
				if (objEventArgs.UDEF_CODE =="CANCEL")
				{
					_Entity.DATA_STATUS_CODE = "Verified";
				}
				return _Entity;
			}
			CCYRTBMEntity objEntity = EntityContainer[0];
			ZZTrace.IXLELIN_DEBUG_LOG = true;
			#region IXLELIN_RETRIEVE_INF
			// Copies the key, data, audit and security fields, with the dates turned into strings
			// by XConvert.
			_Entity.CCY_CODE   = objEntity.CCY_CODE;
			_Entity.CCY_NAME01   = objEntity.CCY_NAME01;
			_Entity.XCHG_RATE   = objEntity.XCHG_RATE;
			_Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);
			_Entity.UZADD_USER = objEntity.ZADD_USER;
			_Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);
			_Entity.UZCHG_USER = objEntity.ZCHG_USER;
			_Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
			_Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
			_Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
			_Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
			_Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
			_Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;
			#endregion IXLELIN_RETRIEVE_INF

			_Entity.DATA_STATUS_CODE = "Verified";
			return _Entity;
		}

		/// <summary>
		/// Checks the ADDNEW right, verifies the entity and rejects a code that already exists. It
		/// then saves a new row stamped with the creating user, the time and the security codes.
		/// </summary>
		public UID02183AE AddNew(UID02183AE _Entity)
		{
			if(_DocsPermission.AccessRight("UID02183A", base.ZZLOGON_ID, "ADDNEW") == false)
			{
				_Entity.Exceptions.Add(new LogisticException("UID02183A", "NotAddnewRight", ""));
				return _Entity;
			}
			_Entity.ATVT_CODE = "ADDNEW";
			_Entity = this.Verify(_Entity);
			if (_Entity.Exceptions.Count > 0)  return _Entity;
			

			CCYRTBMEntity objEntity = new CCYRTBMEntity();
			ZZHDKeyLib objHDKey = new ZZHDKeyLib();
			objHDKey.Trans = base.Trans;

			#region IXLELIN_ADDNEW_EXIST
			objEntity.CCY_CODE = _Entity.CCY_CODE;
			// RetrieveEntity fills objEntity by its key; Verified then means a row with this
			// CCY_CODE already exists, which is reported as DataExist carrying the code.
			base.Trans.RetrieveEntity(objEntity);
			if (objEntity.Verified) 
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataExist", _Entity.CCY_CODE));
				return _Entity;
			}
			#endregion IXLELIN_ADDNEW_EXIST

			objEntity.ZADD_DATE = System.DateTime.Now;
			objEntity.ZADD_USER = base.ZZLOGON_ID;
			// Permissions for CCYRTBM are evaluated again here, so the new row's six security
			// codes and SECURITY_RIGHT come from the current ACCESS_AUTH.
			_DataPermission.TABLE_NAME = "CCYRTBM";
			_DataPermission.DataAccessRight();
			objEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
			objEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
			objEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
			objEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
			objEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
			objEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
			objEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");
			_Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);
			_Entity.UZADD_USER = objEntity.ZADD_USER;
			// The change date and user are copied as they stand on the new entity, which this
			// method does not set.
			_Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);
			_Entity.UZCHG_USER = objEntity.ZCHG_USER;
			_Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
			_Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
			_Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
			_Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
			_Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
			_Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;

			#region IXLELIN_ADDNEW_ASSIGN
			objEntity.CCY_CODE   = _Entity.CCY_CODE;
			objEntity.CCY_NAME01   = _Entity.CCY_NAME01;
			objEntity.XCHG_RATE   = _Entity.XCHG_RATE;
			
			#endregion IXLELIN_ADDNEW_ASSIGN
			
			// Nothing is written unless the access, verification and existence checks above have
			// all passed.
			base.Trans.SaveChanges(objEntity);
			_Entity.DATA_STATUS_CODE = "Verified";
			return _Entity;
		}
		/// <summary>
		/// Updates the row matching CCY_CODE within the user's update permissions, then echoes its
		/// audit and security fields back to the entity.
		/// </summary>
		public UID02183AE Update(UID02183AE _Entity)
		{
			if(_DocsPermission.AccessRight("UID02183A", base.ZZLOGON_ID, "UPDATE") == false)
			{
				_Entity.Exceptions.Add(new LogisticException("UID02183A", "NotUpdateRight", ""));
				return _Entity;
			}
			_Entity.ATVT_CODE = "UPDATE";
			#region IXLELIN_UPDATE_KEY_INPUT
			// This check does not return, so Verify still runs and its messages are collected as
			// well before the early return.
			if (_Entity.CCY_CODE == "") 
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataMiss", ""));
			}

			#endregion IXLELIN_UPDATE_KEY_INPUT

			_Entity = this.Verify(_Entity);
			if (_Entity.Exceptions.Count > 0)  return _Entity;

			objRetrieveEntity = new CriteriaRetrieve(typeof(CCYRTBMEntity));
			objCondition = objRetrieveEntity.NewCondition();
			#region IXLELIN_UPDATE_KEY_CONDITION
			objCondition.Equals("CCY_CODE", _Entity.CCY_CODE);

			#endregion IXLELIN_UPDATE_KEY_CONDITION
            // Narrows the lookup, so a row the user may not update is reported as DataNotFd, the
            // same as a missing row.
            _DataPermission.UpdateCondition(objCondition);

			EntityObject objEntity = base.Trans.RetrieveEntity(objRetrieveEntity);
			if (objEntity != null) 
			{
				CCYRTBMEntity entity = (CCYRTBMEntity)objEntity;
				if (entity.Verified) 
				{
					entity.ZCHG_DATE = System.DateTime.Now;
					entity.ZCHG_USER = base.ZZLOGON_ID;
					#region IXLELIN_UPDATE_UPDATE

					// The condition required this same code, so this assignment leaves the key
					// unchanged.
					entity.CCY_CODE = _Entity.CCY_CODE;
					entity.CCY_NAME01 = _Entity.CCY_NAME01;
					entity.XCHG_RATE = _Entity.XCHG_RATE;
					
					#endregion IXLELIN_UPDATE_UPDATE

					base.Trans.SaveChanges(entity);

					_Entity.UZADD_DATE = _Convert.ToDateTimeString(entity.ZADD_DATE);
					_Entity.UZADD_USER = entity.ZADD_USER;
					_Entity.UZCHG_DATE = _Convert.ToDateTimeString(entity.ZCHG_DATE);
					_Entity.UZCHG_USER = entity.ZCHG_USER;
					_Entity.USECURITY_CODE1 = entity.ZSECURITY_CODE1;
					_Entity.USECURITY_CODE2 = entity.ZSECURITY_CODE2;
					_Entity.USECURITY_CODE3 = entity.ZSECURITY_CODE3;
					_Entity.USECURITY_CODE4 = entity.ZSECURITY_CODE4;
					_Entity.USECURITY_CODE5 = entity.ZSECURITY_CODE5;
					_Entity.USECURITY_CODE6 = entity.ZSECURITY_CODE6;

					_Entity.DATA_STATUS_CODE = "Verified";
				}
				else 
				{
					_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataNotFd", ""));
				}
			}
			else 
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataNotFd", ""));
			}
			return _Entity;
		}

		/// <summary>
		/// Deletes the row matching CCY_CODE within the user's delete permissions. Unlike AddNew
		/// and Update it skips Verify, and on success it leaves DATA_STATUS_CODE as it was.
		/// </summary>
		public UID02183AE Delete(UID02183AE _Entity)
		{
			if(_DocsPermission.AccessRight("UID02183A",  base.ZZLOGON_ID,  "DELETE") == false)
			{
				_Entity.Exceptions.Add(new LogisticException("UID02183A", "NotDeleteRight", ""));
				return _Entity;
			}
			_Entity.ATVT_CODE = "DELETE";
			#region IXLELIN_DELETE_KEY_INPUT
			if (_Entity.CCY_CODE == "") 
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataMiss", ""));
				return _Entity;
			}

			#endregion IXLELIN_DELETE_KEY_INPUT

			objRetrieveEntity = new CriteriaRetrieve(typeof(CCYRTBMEntity));
			objCondition = objRetrieveEntity.NewCondition();
			#region IXLELIN_DELETE_KEY_CONDITION
			objCondition.Equals("CCY_CODE", _Entity.CCY_CODE);

			#endregion IXLELIN_DELETE_KEY_CONDITION
            // As with UpdateCondition, a row outside the delete permissions comes back as
            // DataNotFd.
            _DataPermission.DeleteCondition(objCondition);

			EntityObject objEntity = base.Trans.RetrieveEntity(objRetrieveEntity);

			if (objEntity != null) 
			{
				if (objEntity.Verified) 
				{
					#region IXLELIN_DELETE_DELETE
					base.Trans.DeleteEntity(objEntity);

					#endregion IXLELIN_DELETE_DELETE

				}
                else 
				{
					_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataNotFd", ""));
					return _Entity;
				}
			}
			else 
			{
				_Entity.Exceptions.Add(new LogisticException("CCY_CODE", "DataNotFd", ""));
			}
			return _Entity;
		}

		#endregion Business method {OPTION_CODE_END}

		#region User define method {CUSTOM_CODE_START}
		/// <summary>
		/// Hook for custom actions; it returns the entity unchanged.
		/// </summary>
		public UID02183AE UserDefine(XEventArgs cMethod, UID02183AE _Entity)
		{
			return _Entity;
		}

		#endregion User define method {CUSTOM_CODE_END}
	}
}
