/*
 * Order read model with colour, chassis, dates, invoice and reservation fields and their
 * descriptions, plus a pair of order and situation codes and a request to change an order's
 * position, chassis and situation. No validation attributes apply, so ints default to zero when
 * unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiDadosPedido
    {
        public int Empresa { get; set; }

        public int Pedido { get; set; }

        public string Cor { get; set; }

        public string DesCor { get; set; }

        public string Opcionais { get; set; }

        public string Chassi { get; set; }

        /// <summary>
        /// Dates are nullable so an unfilled step stays null; the invoice numbers that follow are
        /// not, so an order without an invoice reads NumeroNotaFiscal as 0.
        /// </summary>
        public DateTime? DtaFatura { get; set; }

        public DateTime? DtaLiberacao { get; set; }

        public DateTime? DtaProgramada { get; set; }

        public DateTime? DtaProvavel { get; set; }

        public DateTime? DtaFimReserva { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public int RevendaNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string TipoTransacao { get; set; }

        public int Contador { get; set; }

        public int Situacao { get; set; }

        public string DesSituacao { get; set; }

        public int AnoFabricacao { get; set; }

        public int AnoModelo { get; set; }

        public string ObservacaoReserva { get; set; }

        public int ClienteReserva { get; set; }

        public string NomeClienteReserva { get; set; }

        public int VendedorReserva { get; set; }

        public string NomeVendedorReserva { get; set; }

        public int RevendaReserva { get; set; }

        public int RevendaOrigem { get; set; }

        public string PedidoFabrica { get; set; }
        public string Acabamento { get; set; }
        public string DesTipoPedido { get; set; }
        public string DesCombustivel { get; set; }
    }

    public class ConsultaSituacaoPedidoModel
    {
        public int Pedido { get; set; }
        public int Situacao { get; set; }
    }

    public class AlteraVeiPedidoOrdemRequest
    {
        public int Empresa { get; set; }

        public int RevendaOrigem { get; set; }
        public string Chassi { get; set; }

        public int Pedido { get; set; }

        /// <summary>
        /// OrdemPedido is nullable so a request can leave the order position empty, while Situacao
        /// defaults to 0 when not sent.
        /// </summary>
        public int? OrdemPedido { get; set; }

        public int Situacao { get; set; }
        /// <summary>
        /// ChassiConfirmado is a char here but a string in InfoPedidoPropostaModel; an unset char
        /// holds the null character.
        /// </summary>
        public char ChassiConfirmado { get; set; }
    }

}
