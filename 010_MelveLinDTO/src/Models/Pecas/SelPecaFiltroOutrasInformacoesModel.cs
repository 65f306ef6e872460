/*
 * Filters the extra-information lookup for one stock item by adding a stock code, a valuation code
 * and a kit number to the base attendance identifier.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaFiltroOutrasInformacoesModel : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public int CodigoEstoque { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so exactly one of G, M, P, R, U, K or F passes.
        /// Required rejects null or empty.
        /// </summary>
        [Required]
        [MaxLength(1)]
        [RegularExpression("[GMPRUKF]", ErrorMessage = "Use G - Garantia, M ou R - Custo médio, U - Custo última compra, K - Preço MarkUp, P - Preço público ou F - Valor da Operação/Precificação")]
        public string Valorizacao { get; set; }

        public int Kit { get; set; }
    }


}
