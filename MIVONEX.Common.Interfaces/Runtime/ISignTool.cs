/*
 * Signs strings, verifies a signature against data, and names the algorithm used.
 */
namespace MIVONEX.Common.Interfaces.Runtime {
    public interface ISignTool {
        bool VerifySignature(string data, string signature);
        string Sign(string input);

        string GetAlgorithm();
    }
}
