/*
 * Declares void assertions for each licensed volume kind plus a call to report license fraud.
 */
namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface ILicenseChecker
    {
        void AssertRemainingWorkItemVolume();
        void AssertRemainingDocumentVolume();
        void AssertRemainingPageVolume();
        void AssertRemainingMediaVolume();
        void NotifyLicenseFraud();
    }
}
