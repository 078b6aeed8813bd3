/*
 * WCF service contract with two operations: sending process arguments and checking the connection.
 */
using System.ServiceModel;

namespace PribeTo
{
    [ServiceContract]
    public interface IOneProcess
    {
        [OperationContract]
        void SetProcessArgs(string[] s);

        [OperationContract]
        bool IsConnect();
    }
}
