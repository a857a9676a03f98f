using System;
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO.Enumerations
{
    /// <summary>
    /// New execution option that allow the Activity Instance to specify required version of the Activity Host execution application. 
    /// Available options are AnyCPU (Prefer 32-bit), x86 (force 32-bit), and x64 (force 64-bit). 
    /// When System uses for execution Activity Library it always execute one Activity Instance per Activity Host instance with requested ActivityExecutionVersion. 
    /// In the zip package for standard activity there should be both activity executors with default names that can be configured in the DB.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "Intentionally renamed None to AnyCPU because AnyCPU is the default value")]
    [Flags]
    public enum DtoActivityExecutionVersion
    {
        /// <summary>
        /// AnyCPU is zero, so it is the default and HasFlag(AnyCPU) is always true; compare with ==
        /// instead.
        /// </summary>
        AnyCPU = 0,
        /// <summary>
        /// x86 | x64 equals 3, which has no named member.
        /// </summary>
        x86 = 0x1,
        x64 = 0x2,
    };
}
