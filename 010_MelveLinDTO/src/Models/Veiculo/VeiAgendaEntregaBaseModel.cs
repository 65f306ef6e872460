/*
 * Holds Empresa, Revenda and Usuario keys with DtaEntregaPrevista. Each Range caps the digit
 * count, so Empresa 1234567 or Revenda 100 fails. DtaEntregaPrevista is non-nullable and holds
 * DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAgendaEntregaBaseModel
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
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Required]
        [Column("DTA_ENTREGA_PREVISTA")]
        public DateTime DtaEntregaPrevista { get; set; }
    }
}
