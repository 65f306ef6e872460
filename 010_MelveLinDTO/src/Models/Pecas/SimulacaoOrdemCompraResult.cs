/*
 * Describes one stock item found for a purchase-order simulation: codes, description, public
 * price, an optional substitute, PIS and COFINS bases, entry and exit tax codes, group and brand.
 * Data annotations cap the strings by length and the numbers by digit count.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class SimulacaoOrdemCompraResult
    {
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// This is decimal here but double in CalculaSTOPPecaModel, so moving it between the two
        /// needs an explicit cast in either direction.
        /// </summary>
        [Required]
        public decimal PrecoPublicoAtual { get; set; }

        /// <summary>
        /// These three are nullable and unannotated, so null is an accepted value.
        /// </summary>
        public int? ItemEstoqueSubstituto { get; set; }

        public double? BasePis { get; set; }

        public double? BaseCofins { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoE { get; set; }

        [Required]
        [MaxLength(30)]
        public string CodTribE { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoS { get; set; }

        [Required]
        [MaxLength(30)]
        public string CodTribS { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemPublico { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Grupo { get; set; }


        [Required]
        [MaxLength(4)]
        public string Marca { get; set; }

    }
}
