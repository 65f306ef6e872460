/*
 * One order line joined to its invoice: order, invoice number and dates, customer, item, price and
 * address. Quantities and amounts use double. ReturnPedidoNotalFiscal adds an EmpresaRevenda text
 * alongside the same fields.
 */
using System;

namespace MelveLin.DTO.Models.Parcerias
{
    public class PedidoNotalFiscal
    {
        public string Prioridade { get; set; }
        public string Pedido { get; set; }
        public string PedidoDn { get; set; }
        public DateTime DtaPedido { get; set; }
        public double QtdPedida { get; set; }
        public long NrNota { get; set; }
        public DateTime DtaNf { get; set; }
        public string Cnpj { get; set; }
        public long CodCliente { get; set; }
        public string NomeCliente { get; set; }
        public string Item { get; set; }
        public string DesItem { get; set; }
        public double PrecoItem { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
        public double ValTotal { get; set; }
        public double ValDesconto { get; set; }
    }

    /// <summary>
    /// Same shape as the row above, plus a single combined empresa/revenda text for display.
    /// </summary>
    public class ReturnPedidoNotalFiscal : PedidoNotalFiscal
    {
        public string EmpresaRevenda { get; set; }
    }
}
