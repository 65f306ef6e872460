/*
 * Item line of a note, with DataAnnotations limits on the stock item, code, order, description and
 * tax code.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaPecaNFModel
    {
        /// <summary>
        /// Range 0 to 9999999 admits 7 digits; 10000000 fails with the message.
        /// </summary>
        [Required, Range(minimum: 0, maximum: 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        [MaxLength(length: 20)]
        public string CodigoItem { get; set; }

        [Required, Range(minimum: 0, maximum: 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Ordem { get; set; }

        /// <summary>
        /// Required and at most 90 characters, so an empty or 91-character description fails.
        /// </summary>
        [Required, MaxLength(length: 90)]
        public string DesItemEstoque { get; set; }

        [Required, Range(minimum: 0, maximum: 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoE { get; set; }

        public long? PosicacaoFiscal { get; set; }

        /// <summary>
        /// QtdEntregaFutura is a double while Quantidade is a decimal, so the two quantities use
        /// different numeric types.
        /// </summary>
        public double? QtdEntregaFutura { get; set; }

        [Required]
        public decimal ValTotalNotaItem { get; set; }

        public long? Contato { get; set; }
        public decimal? Quantidade { get; set; }
    }
}
