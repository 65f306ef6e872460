/*
 * Query for the imported item rows of one dealer and CodSg. Bounds are inclusive: Empresa and
 * CodSg go up to 999999 and Revenda up to 99, so 1000000 fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ObterChrEspelhoItemImportadoRequestModel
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
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("COD_SG")]
        public int CodSg { get; set; }
    }
}
