/*
 * Data models for a management-panel record identified by company, Revenda and contact, mapped to
 * upper-case database columns. The derived model adds an optional manual status, user and date.
 * Range attributes cap each numeric field by digit count, so Empresa accepts 0 to 999999.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPainelGerenciamentoBaseModel
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Contato is a long because its upper bound, 9999999999, is larger than int.MaxValue
        /// (2147483647).
        /// </summary>
        [Required, Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
    }

    /// <summary>
    /// All three manual fields are nullable. A row with no manual status leaves them null, and
    /// Range accepts null, so validation passes.
    /// </summary>
    public class OfiPainelGerenciamentoModel : OfiPainelGerenciamentoBaseModel
    {
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("STATUS_MANUAL")]
        public int? StatusManual { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO_MANUAL")]
        public int? UsuarioManual { get; set; }

        [Column("DATA_MANUAL")]
        public DateTime? DataManual { get; set; }
    }
}
