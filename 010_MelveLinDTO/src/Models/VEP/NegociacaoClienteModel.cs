/*
 * One negotiated stock item in a counter service. It holds available and requested quantities,
 * total, discount and unit values, optional IPI values, length-limited text fields, and the
 * ProvidenciaModel entries attached to the item.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class NegociacaoClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long AtendeBalcao { get; set; }
        public int ItemEstoque { get; set; }
        /// <summary>
        /// The 0 to 999 range applies only when Ordem has a value; a null passes validation.
        /// </summary>
        [Range(0, 999)]
        public int? Ordem { get; set; }
        public decimal QtdeDisponivel { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValTotal { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValUnitario { get; set; }
        /// <summary>
        /// The description may have at most 90 characters, and longer text fails validation.
        /// </summary>
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        [MaxLength(10)]
        public string NroSolicitaCredito { get; set; }
        public char? Solicitacao { get; set; }
        [MaxLength(2)]
        public string UnidadeMedida { get; set; }
        /// <summary>
        /// The IPI value and base are nullable, unlike the non-null totals above.
        /// </summary>
        public decimal? ValIpi { get; set; }
        public decimal? BaseIpi { get; set; }
        public List<ProvidenciaModel> ListaItensProvidencia { get; set; }
        public char? IconePossuiProvidencia { get; set; }
    }
}
