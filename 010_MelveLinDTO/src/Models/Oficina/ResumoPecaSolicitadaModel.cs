/*
 * Summary row on the base model with nullable item, quantity and decimal price fields; IndTot
 * starts at 1, as in ConPecaSolicitadaModel, and TipoDesconto is a string rather than a char.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    public class ResumoPecaSolicitadaModel : OfiPecaSolicitadaBaseModel
    {
        public int? Kit { get; set; }

        /// <summary>
        /// Código do item no estoque
        /// </summary>
        public int? ItemEstoque { get; set; }

        public double? Quantidade { get; set; }
   
        public decimal? ValUnitario { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? PerDesconto { get; set; }
        public int Vendedor { get; set; }
        public string TipoDesconto { get; set; }
        public string TipoServico { get; set; }
        public int IndTot { get; set; } = 1;
    }
}
