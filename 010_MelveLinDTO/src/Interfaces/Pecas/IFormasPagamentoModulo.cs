/*
 * Declares saving a payment condition from confirmed payment data, and a boolean check of whether
 * a condition requires a PAC number.
 */
using MelveLin.DTO.Models.Pecas.Compartilhado;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IFormasPagamentoModulo
    {
        void SalvarInformacoesCondicaoPagamento(DadosConfirmarPagamentosModel atendimento);

        bool RequisitarNumeroPac(int empresa, int condicao);
    }
}
