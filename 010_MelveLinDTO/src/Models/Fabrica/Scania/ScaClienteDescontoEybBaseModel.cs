/*
 * Holds Empresa, Revenda, a text ItemEstoquePub and two margin fields, each checked by length or
 * digit count and mapped to its database column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaClienteDescontoEybBaseModel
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
        /// This ItemEstoquePub is a string of up to ten characters; Required rejects null or empty
        /// text, and an 11-character value fails.
        /// </summary>
        [Required]
        [MaxLength(10)]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// Range allows 0 to 99, so 100 fails with the 2-digit message.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("TIPO_MARGEM_CONTR")]
        public int TipoMargemContr { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("COD_MARGEM_CONTR")]
        public int CodMargemContr { get; set; }
    }
}
