/*
 * Groups the quantity figures of one stock item as doubles, without the item key. Its names differ
 * from those in PecItemRevendaModel, so copying from that model goes property by property. The
 * copy converts the decimal quantities and supplies a value when QtdFulfillment or
 * QtdFulfillmentNeg is null, since both are non-nullable here.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaQuantidadesModel
    {
        public double QuantidadeContabil { get; set; }
        public double QuantidadePedida { get; set; }
        public double QuantidadeReservadoOficina { get; set; }
        public double QuantidadeNegociacao { get; set; }
        public double QuantidadeAlocada { get; set; }
        public double QuantidadeOrcada { get; set; }
        public double QuantidadeLitigio { get; set; }
        public double QuantidadeTransito { get; set; }
        public double QuantidadeTerceiros { get; set; }
        public double QtdFulfillment { get; set; }
        public double QtdFulfillmentNeg { get; set; }
        public double QuantidadeConferencia { get; set; }
        public double QuantidadeComprometida { get; set; }
        public double QuantidadeFabricacao { get; set; }
        public double QuantidadeNegociacaoBoutique { get; set; }
        public double QuantidadeBoutique { get; set; }
        public double? QuantidadeOrdem { get; set; }
        public double? QuantidadePertenceTerceiros { get; set; }
        public double? QuantidadeEntregaFutura { get; set; }
        public double? QuantidadeSaidaFutura { get; set; }
        /// <summary>
        /// Only NivelMaximo and NivelMinimo carry Column names, the same ones PecItemRevendaModel
        /// uses.
        /// </summary>
        [Column("NIVEL_MAXIMO")]
        public double? NivelMaximo { get; set; }
        [Column("NIVEL_MINIMO")]
        public double? NivelMinimo { get; set; }
        public double? QtdMovInterna { get; set; }
    }
}
