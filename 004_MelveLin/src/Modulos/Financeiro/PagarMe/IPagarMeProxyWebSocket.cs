/*
 * Declares adding and removing a socket keyed by an account id.
 */
namespace MelveLin.Modulos.Financeiro.PagarMe
{

    public interface IPagarMeProxyWebSocket
    {
        void AddSocket(string AccountId);

        void RemoveSocket(string AccountId);
    }
}
