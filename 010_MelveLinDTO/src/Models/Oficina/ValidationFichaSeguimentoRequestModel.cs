/*
 * Three required integer identifiers. Each is mapped by Column to an upper-case column name, so
 * NroOs maps to NRO_OS.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ValidationFichaSeguimentoRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
    }
}
