/*
 * Models a cancelled service line of a service order. It has a four-part required key of Empresa,
 * Revenda, NroOs and NroLancamento, and a full record that adds the cancelled service, quantity,
 * amount, date, user and reason.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoCanceladoOsBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Each key range is inclusive from 0; NroLancamento accepts 0 through 99999, so 100000
        /// fails.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_LANCAMENTO")]
        public int NroLancamento { get; set; }
    }

    public class OfiServicoCanceladoOsModel : OfiServicoCanceladoOsBaseModel
    {
        [Column("SERVICO")]
        public int? Servico { get; set; }

        [Column("QUANTIDADE")]
        public double? Quantidade { get; set; }

        [Column("VALOR")]
        public decimal? Valor { get; set; }

        [Column("DTA_CANCELAMENTO")]
        public DateTime? DtaCancelamento { get; set; }

        [Column("USUARIO")]
        public int? Usuario { get; set; }

        /// <summary>
        /// MaxLength passes null, so a reason may be absent, but text longer than 250 characters
        /// fails validation.
        /// </summary>
        [Column("MOTIVO_CANCELAMENTO")]
        [MaxLength(250)]
        public string? MotivoCancelamento { get; set; }
    }
}
