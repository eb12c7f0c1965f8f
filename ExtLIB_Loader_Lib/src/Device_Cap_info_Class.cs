/*
 * Pairs a device capability description with a UI control index.
 */
using GBT_Comm_Fun;

namespace ExtLIB_Loader_Lib
{
    public class Device_Cap_info_Class
    {
        public Device_Capability_Desp Cap_Desp = new Device_Capability_Desp();
        public int UI_Control_Index;
    }
}
