/*
 * Describes one part substitution: the replaced and replacing item codes, the replaced item's
 * numeric code, the user and time of the change, and optional last purchase and sale data.
 * Required on the int and DateTime fields can never fail, because those types are never null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ItensSubstituidosSelPecaPaiModel
    {
        [MaxLength(20)]
        [Required]
        public string ItemSubstituido { get; set; }

        [MaxLength(20)]
        [Required]
        public string ItemSubstituto { get; set; }

        [Required]
        public int CodigoItemSubstituido { get; set; }

        [Required]
        public int CodigoUsuario { get; set; }

        [Required]
        public DateTime DataUltimaAlteracao { get; set; }

        public long? NotaFiscalUltimaCompra { get; set; }

        public DateTime? DataUltimaCompra { get; set; }

        public long? NotaFiscalUltimaSaida { get; set; }

        public DateTime? DataUltimaSaida { get; set; }
    }
}
