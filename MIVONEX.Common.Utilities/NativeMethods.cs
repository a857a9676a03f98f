using System.Runtime.InteropServices;
using System.Text;

namespace MIVONEX.Common.Utilities
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Localized name of a performance counter by its index (pdh.dll, Windows only).
        /// </summary>
        [DllImport("pdh.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern uint PdhLookupPerfNameByIndex(string szMachineName, uint dwNameIndex, StringBuilder szNameBuffer, ref uint pcchNameBufferSize);
    }
}
