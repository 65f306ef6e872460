/*
 * Declares adding and removing a socket keyed by an account id.
 */
namespace MelveLin.Modulos.Financeiro
{

    public interface IOpenBankingProxyWS
    {
        void AddSocket(string AccountId);

        void RemoveSocket(string AccountId);
    }
}
