/*
 * Groups order and proposal data shapes: range-validated keys for saving an order with a proposal,
 * three optional order dates, invoice fields for updating an order, and order-to-proposal link
 * data. Only GravaPedidoPropostaModel carries validation.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class GravaPedidoPropostaModel
    {
        /// <summary>
        /// Range is inclusive: Empresa 0 fails while 1 and 999999 pass; Proposta and Pedido start
        /// at 0, so zero is accepted there.
        /// </summary>
        [Range(1, 999999)]
        public int Empresa { get; set; }

        [Range(1, 99)]
        public int Revenda { get; set; }

        [Range(0, 9999999)]
        public int Proposta { get; set; }

        [Range(0, 9999999)]
        public int Pedido { get; set; }
    }

    public class PedidoDtasValRev
    {
        public DateTime?
            DtaPedido { get; set; }

        public DateTime?
            DtaValidacao { get; set; }

        public DateTime?
            DtaRevalidacao { get; set; }

        /// <summary>
        /// Parameters share the property names, so this. is needed to assign the properties instead
        /// of assigning each parameter to itself.
        /// </summary>
        public PedidoDtasValRev(DateTime? DtaPedido, DateTime? DtaValidacao, DateTime? DtaRevalidacao)
        {
            this.DtaPedido = DtaPedido;
            this.DtaValidacao = DtaValidacao;
            this.DtaRevalidacao = DtaRevalidacao;
        }
        /// <summary>
        /// Parameterless constructor allows plain new and object initializers, leaving all three
        /// dates null.
        /// </summary>
        public PedidoDtasValRev()
        {}
    }

    public class AtualizaPedidoModel
    {
        public int RevendaNotaFiscal { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string TipoTransacao { get; set; }

        public int Contador { get; set; }

        public int Pedido { get; set; }
        
        public string Marca { get; set; }

        public int Empresa { get; set; }
    }

    public class InfoPedidoPropostaModel
    {
        public int? Pedido { get; set; }
        public string PedidoProposta { get; set; }
        public string VeiculoProposta { get; set; }
        public int RevendaOrigem { get; set; }
        public string ChassiConfirmado { get; set; }
    }
}
