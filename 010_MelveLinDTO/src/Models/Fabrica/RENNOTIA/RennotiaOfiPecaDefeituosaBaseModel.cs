/*
 * Base key for a defective-part record. It holds company, dealer, contact, an order number string
 * and a stock item, each required and limited by range or length to the digit counts in its error
 * message. For example, Revenda 100 fails the 0 to 99 range.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaOfiPecaDefeituosaBaseModel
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
        /// A long is needed because the 10-digit upper bound 9999999999 is above int's maximum of
        /// 2147483647.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        [Required]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }
}
