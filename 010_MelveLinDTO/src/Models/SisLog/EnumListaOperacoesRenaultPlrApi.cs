/*
 * Lists the Renault PLR API log operations, each with a Portuguese Description label, numbered
 * from Token = 1 by implicit increments.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesRenaultPlrApi
    {
        [Description("Obter o token")]
        Token = 1,

        [Description("Carga Inicial")]
        CargaInicial,

        [Description("Carga de Análise")]
        CargaAnalise,

        [Description("Carga de Notas")]
        CargaNotas,

        [Description("Carga de Veículos")]
        CargaVeiculo,

        [Description("Carga da Ordem de Serviço")]
        CargaOrdemServico,

        [Description("Carga do Limite de Crédito")]
        CargaLimiteCredito,

        [Description("Pedido a Exportar")]
        PedidoExportar,

        /// <summary>
        /// Values are implicit, so Token = 1 makes PedidoExportarRealocacao 9; inserting a member
        /// earlier in the list would renumber every member after it.
        /// </summary>
        [Description("Pedido de Exportar Realocação")]
        PedidoExportarRealocacao,

    }
}
