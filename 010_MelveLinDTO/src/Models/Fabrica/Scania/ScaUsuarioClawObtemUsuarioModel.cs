/*
 * Read shape of a Claw user: the inherited Usuario plus UsuarioClaw and the creation and change
 * dates. It maps the same columns as ScaUsuarioClawModel but has no SenhaClaw property, so this
 * type cannot carry a password.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// An unset date here stays DateTime.MinValue, because neither date is nullable.
    /// </summary>
    public class ScaUsuarioClawObtemUsuarioModel : ScaUsuarioClawBaseModel
    {
        /// <summary>
        /// Usuario Claw
        /// </summary>
        [Required(ErrorMessage = "O Usuario Claw é obrigatório.")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("USUARIO_CLAW")]
        public string UsuarioClaw { get; set; }

        /// <summary>
        /// Data Criação
        /// </summary>
        [Required(ErrorMessage = "A Data Criação é obrigatória.")]
        [Column("DTA_CRIACAO")]
        public DateTime DtaCriacao { get; set; }

        /// <summary>
        /// Data Alteração
        /// </summary>
        [Required(ErrorMessage = "A Data Alteração é obrigatória.")]
        [Column("DTA_ALTERACAO")]
        public DateTime DtaAlteracao { get; set; }
    }
}
