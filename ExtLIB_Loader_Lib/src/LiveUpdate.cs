/*
 * Asks a device's loaded control for its live update items and parses the JSON it sends back into
 * a list. Any failure leaves that list empty.
 */
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using System;
using System.Collections.Generic;

namespace ExtLIB_Loader_Lib
{
    /// <summary>
    /// Builds the live update component list for a device's control.
    /// </summary>
    public class LiveUpdate
    {
        public List<UpdateItemInfo> Create_Liveupdate_List(UserControl_Obj_Class Device_Control,
                                                           Device_Capability_Desp DevInfo)
        {
            List<UpdateItemInfo> Components_list = new List<UpdateItemInfo>();

            try
            {
                // The control answers the query with its update items as an "Update_List" JSON list.
                var Arg = new UI_Ini_Device_Args_Class();
                Arg.Device_ID = DevInfo.Device_ID;
                // FunctionPage picks the control's update-list page, and the "Cap_Update"/"Query"
                // pair asks it to report items rather than act on them.
                Arg.FunctionPage = Capability_Keys.CAP_UPDATE_MAIN_LIST;
                Arg.Ext_Desp = new Dictionary<string, string>();
                Arg.Ext_Desp.Add("Cap_Update", "Query");

                Device_Capability_Desp Answer = Device_Control.UI_Controler.Ini_User_Control(Arg);
                // A JSON "null" gives a null result, so the empty list is kept. A missing
                // "Update_List" key throws and is handled below.
                Components_list = Json_Fun.From_Json_String(Answer.Ext_Desp["Update_List"], typeof(List<UpdateItemInfo>)) as List<UpdateItemInfo> ?? Components_list;
            }
            catch (Exception E)
            {
                // The error is logged and not rethrown, so the caller always gets a list, never
                // null.
                Log_Fun.Save_to_Log("Create_Liveupdate_List", E.Message);
            }

            return Components_list;
        }
    }
}
