/*
 * Describes one installment of the payment setup for an Empresa and Revenda. It carries an
 * installment number and a payment condition code, each 0 to 999, with the same key limits as
 * TelParametroBaseModel. DescricaoCondicao has no Column or validation attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Televendas
{
    public class TelParametroPagamentoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Three digits at most: 1000 fails with the given message.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("PARCELA")]
        public int Parcela { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CONDICAO")]
        public int Condicao { get; set; }
        public string DescricaoCondicao { get; set; }
    }
}
