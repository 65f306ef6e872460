/*
 * Declares a service update from a request, and a service-selection data lookup whose order number
 * may be null.
 */
namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface ILancamentoCDTModulo
    {
        void AtualizaServico(AtualizaServicoRequest request);

        ObterDadosSelecaoServicoResponse ObterDadosSelecaoServico(int empresa, int revenda, int? nroOs);
    }
}
