using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Activities;

namespace MIVONEX.Common.Utilities.Activities
{
    internal static class MIVONEXActivityExtensions
    {
        /// <summary>
        /// Gives the activity its instance info, configuration stream and variable values.
        /// </summary>
        internal static void InitializeSettings(this ISTGActivity activity, DtoActivityInstanceConfiguration configuration)
        {
#pragma warning disable 618
            // Warning 618 (obsolete member) is silenced only around this call to the obsolete
            // helper.
            ActivityImplementationHelper.InitializeActivitySettings(activity, configuration);
#pragma warning restore 618
        }
    }
}
