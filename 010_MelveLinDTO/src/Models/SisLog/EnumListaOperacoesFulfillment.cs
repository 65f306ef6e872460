/*
 * Fulfillment log categories: invoice and transport document events are 1 to 7 and transmission
 * errors are 99, and each has a second name with the same number and caption.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesFulfillment
    {
        [Description("CTe - Conhecimento de Transporte")]         ConhecimentoTransporte = 1,
        [Description("NFe - Devolução Nota Fiscal")]              Devolucao = 2,
        [Description("NFe - Inutilizada Nota Fiscal")]            Inutilizada = 3,
        [Description("NFe - Simbólica Nota Fiscal")]              Simbolica = 4,
        [Description("NFe - Transferência Nota Fiscal")]          Transferencia = 5,
        [Description("NFe - Venda Nota Fiscal")]                  VendaAutorizada = 6,
        [Description("NFe - Cancelamento Nota Fiscal")]           VendaCancelada = 7,
        /// <summary>
        /// Erro sits at 99, apart from 1 to 7, so operations added at 8 and up leave it unchanged.
        /// </summary>
        [Description("Erros ocorridos durante as tentativas de transmissões")]             Erro = 99,
        /// <summary>
        /// The names the fulfillment import services give the same operations; each stands for
        /// the number above with the same description.
        /// </summary>
        [Description("CTe - Conhecimento de Transporte")]         NOTA_FULFILLMENT_CTE = ConhecimentoTransporte,
        /// <summary>
        /// Each alias is the same value as its target, so Enum.ToString on 2 may return Devolucao
        /// or NOTA_FULFILLMENT_RECOM_AUT; compare values, not names.
        /// </summary>
        [Description("NFe - Devolução Nota Fiscal")]              NOTA_FULFILLMENT_RECOM_AUT = Devolucao,
        [Description("NFe - Inutilizada Nota Fiscal")]            NOTA_FULFILLMENT_INUTILIZADA = Inutilizada,
        [Description("NFe - Simbólica Nota Fiscal")]              NOTA_FULFILLMENT_SIMBOLICA = Simbolica,
        [Description("NFe - Transferência Nota Fiscal")]          NOTA_FULFILLMENT_TRANSFERENCIA = Transferencia,
        [Description("NFe - Venda Nota Fiscal")]                  IMPORTACAO_VENDA_AUTORIZADA = VendaAutorizada,
        [Description("NFe - Cancelamento Nota Fiscal")]           CANCELAMENTO_VENDA_AUTORIZADA = VendaCancelada,
        /// <summary>
        /// Enum.Parse on ERRO_IMPORTACAO_VENDA_AUTORIZADA yields 99, which equals Erro.
        /// </summary>
        [Description("Erros ocorridos durante as tentativas de transmissões")]             ERRO_IMPORTACAO_VENDA_AUTORIZADA = Erro
    }
}
