/*
 * Declares vehicle-sale checks and reads. These cover the substitution ICMS base from an inbound
 * invoice, the contact of a cancelled invoice, sale proposals, pending invoices, proposal payment
 * lists and transaction checks.
 */
using MelveLin.DTO.Models.Veiculo;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.DTO.Interfaces.Veiculos
{
    public interface IVendaVeiculosModulo
    {
        DadosIcmsSubstNotaEntradaModel ObterBaseCalculoIcmsSubstNotaEntrada(int empresa, string veiculo, IDbTransaction transaction = null);

        /// <summary>
        /// A cancelled invoice is identified by number, series, transaction type and a counter,
        /// together with company and branch.
        /// </summary>
        DadosContatoNotaFiscalCanceladaModel ObterContatoNotaFiscalCancelada(
            int empresa, int revenda, long numeroNota, string serieNota, string tipoTransacao, int contador, IDbTransaction transaction = null);

        List<ResponsePropostasVendaVeiculoModel> ListarPropostasVendaVeiculo(int empresa, int revenda, IDbTransaction transaction = null);

        bool PossuiNotaPendente(NotaPendenteModel notaPendenteModel, IDbTransaction transaction = null);

        List<TabelaFormaPagamentoPropostaModel> RetornarListaPagamento(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction = null);

        /// <summary>
        /// This check and the linked-transaction check return void and take no transaction, unlike
        /// the reads here.
        /// </summary>
        void VerificaReferenciaCruzadaDePagamento(int empresa, int revenda, int proposta, int negociacao, string tipoTransacao);

        void VerificaTransacoesVinculadas(int empresa, string veiculo, string tipoTransacao);

        /// <summary>
        /// Decides from the transaction type alone whether patrimonial control is used.
        /// </summary>
        bool VerificaUtilizacaoControlePatimonial(string tipoTransacao, IDbTransaction transaction = null);
    }
}
