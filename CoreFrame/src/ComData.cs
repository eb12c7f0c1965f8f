using CoreFrame;

namespace ComHeader
{
    /// <summary>
    /// Facts about the machine that the readers share.
    /// </summary>
    public class ComData
    {
        static string biosModelName;

        /// <summary>
        /// The machine's BIOS model name, the board name that Windows keeps as BaseBoardProduct
        /// under HARDWARE\DESCRIPTION\System\BIOS, unless a caller set one. Null when neither has
        /// it.
        /// </summary>
        public static string sBiosModelName
        {
            get { return biosModelName ?? Helper.Value(@"HARDWARE\DESCRIPTION\System\BIOS", "BaseBoardProduct") as string; }
            set { biosModelName = value; }
        }

        /// <summary>
        /// True for DDR5 memory. CommonInfo sets it for the models built with either memory; the
        /// other models keep this value and so read the main BIOS set, not the DDR4 one.
        /// </summary>
        public static bool bDDR5 = true;
    }
}
