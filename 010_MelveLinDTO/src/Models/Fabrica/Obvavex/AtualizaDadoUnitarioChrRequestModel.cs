/*
 * Request body with the dealer key (Empresa, Revenda), an optional part code and CodSg for a
 * single-record update. Range bounds are inclusive, so Empresa 1000000 or Revenda 100 fails
 * validation. CodSg is capped at six digits here but at eight in ChrEspelhoItemBaseModel.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class AtualizaDadoUnitarioChrRequestModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [MaxLength(12)]
        [Column("COD_PECA")]
        public string CodPeca { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("COD_SG")]
        public int CodSg { get; set; }
    }
}
