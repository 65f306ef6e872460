/*
 * Customer data log categories 1 to 5: sending and querying customer data, service orders, and
 * sending issued and cancelled invoices.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesRenaultLgpdDmsdi
    {
        [Description("Envia dados do cliente")]                 EnviaDadosCliente = 1,
        [Description("Consulta dados do cliente")]              ConsultaDadosCliente = 2,
        [Description("Ordem de Servico")]                       OrdemServico = 3,
        [Description("Envia dados das Notas Fiscais")]          EnviaDadosInvoices = 4,
        [Description("Envia dados das Notas Fiscais Canceladas")]   EnviaDadosCancelledInvoices = 5,
    }
}
