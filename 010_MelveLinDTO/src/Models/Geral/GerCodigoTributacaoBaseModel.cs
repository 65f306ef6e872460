/*
 * Key of a tax-code record, Empresa plus CodigoTributacao, with digit-limit ranges and [Column]
 * names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerCodigoTributacaoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Range(0, 99999) allows up to five digits. For example, 100000 fails.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CODIGO_TRIBUTACAO")]
        public int CodigoTributacao { get; set; }
    }
}
