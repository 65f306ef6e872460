using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Fulfillment log categories: 1 is the transport document (CTe) and 2 to 7 are electronic
    /// invoice (NFe) events.
    /// </summary>
    public enum EnumListaOperacoesFulfillment
    {
        [Description("CTe - Conhecimento de Transporte")]         ConhecimentoTransporte = 1,
        [Description("NFe - Devolução Nota Fiscal")]              Devolucao = 2,
        [Description("NFe - Inutilizada Nota Fiscal")]            Inutilizada = 3,
        [Description("NFe - Simbólica Nota Fiscal")]              Simbolica = 4,
        [Description("NFe - Transferência Nota Fiscal")]          Transferencia = 5,
        /// <summary>
        /// Authorised and cancelled sales are separate values, 6 and 7.
        /// </summary>
        [Description("NFe - Venda Nota Fiscal")]                  VendaAutorizada = 6,
        [Description("NFe - Cancelamento Nota Fiscal")]           VendaCancelada = 7,
        /// <summary>
        /// 99 is reserved for transmission errors, apart from the numbered operations.
        /// </summary>
        [Description("Erros ocorridos durante as tentativas de transmissões")]             Erro = 99
    }
}
