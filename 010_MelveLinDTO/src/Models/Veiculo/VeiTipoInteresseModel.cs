/*
 * Describes an interest type with a required code of up to six digits, a required description of
 * up to 60 characters, and an optional one-character Ativo flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiTipoInteresseModel
    {
        /// <summary>
        /// Column here is MelveLin.Utils.Column, not the DataAnnotations.Schema attribute that the
        /// other models use.
        /// </summary>
        [Required]
        [Range(minimum: 0, maximum: 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [MelveLin.Utils.Column("TIPO_INTERESSE")]
        public int TipoInteresse { get; set; }
        [Required]
        [MaxLength(60)]
        [MelveLin.Utils.Column("DESCRICAO")]
        public string Descricao { get; set; }
        [MelveLin.Utils.Column("ATIVO")]
        public char? Ativo { get; set; }
    }
}
