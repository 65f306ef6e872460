/*
 * Order search filter plus two flag classes, each of whose properties carries a one-character code
 * in a Description attribute. TiposPedido and Situacoes are recomputed on every read: each passes
 * its flag object to CNPUtils.ObterValoresSelecionados, with true for order types and false for
 * situations.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFiltroPedidoModel
    {
        public int Empresa { get; set; }
        public string Revendas { get; set; }
        public int? Pedido { get; set; }
        public string PedidoFabrica { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public string Cor { get; set; }
        public TipoPedidoFiltro TipoPedidoFiltro { get; set; }
        /// <summary>
        /// Nothing is cached, so changing TipoPedidoFiltro changes the next value read here.
        /// </summary>
        public string TiposPedido { get => CNPUtils.ObterValoresSelecionados(this.TipoPedidoFiltro, true); }
        public SituacaoFiltro SituacaoPedidoFiltro { get; set; }
        public string Situacoes 
        { 
           get => CNPUtils.ObterValoresSelecionados(this.SituacaoPedidoFiltro, false);
        }
    }

    public class TipoPedidoFiltro
    {
        [Description("N")]
        public string Normal { get; set; }

        [Description("R")]
        public string Reserva { get; set; }

        [Description("E")]
        public string Extra { get; set; }

        [Description("I")]
        public string Internet { get; set; }

        [Description("F")]
        public string FirmOrder { get; set; }
    }

    /// <summary>
    /// Situation codes run from 0 through 5, then 8 and 9. The properties themselves are chars,
    /// while the codes sit in the Description attributes.
    /// </summary>
    public class SituacaoFiltro
    {
        [Description("0")]
        public char Solicitado { get; set; }

        [Description("1")]
        public char Encaminhado { get; set; }

        [Description("2")]
        public char Faturado { get; set; }

        [Description("3")]
        public char Implantado { get; set; }

        [Description("4")]
        public char ListaEspera { get; set; }

        [Description("5")]
        public char Planejado { get; set; }

        [Description("8")]
        public char Cancelado { get; set; }

        [Description("9")]
        public char Encerrado { get; set; }
    }
}
