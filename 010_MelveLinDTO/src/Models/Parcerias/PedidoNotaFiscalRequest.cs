/*
 * Parameters for querying orders with their invoices. Only Empresa is non-nullable and so always
 * carries a value, 0 if unset. Every other member may be left null.
 */
using System;

namespace MelveLin.DTO.Models.Parcerias
{
    public class PedidoNotaFiscalRequest
    {
        public int Empresa { get; set; }
        public int? Revenda { get; set; }
        public string Cnpj { get; set; }
        public string Pedido { get; set; }
        public string PedidoDn { get; set; }
        public long? CodCliente { get; set; }
        public char? Prioridade { get; set; }
        public long? Item { get; set; }
        public long? NrNota { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFinal { get; set; }
    }
}
