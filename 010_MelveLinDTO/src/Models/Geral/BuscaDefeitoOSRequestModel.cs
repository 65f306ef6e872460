/*
 * Request with the same Empresa and Revenda bounds as BuscaDadosNfGarantiaRequestModel and a long
 * NroSg of up to 12 digits.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class BuscaDefeitoOSRequestModel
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
        /// The property is named NroSg, but its Column attribute maps it to NUMERO_NOTA_FISCAL, so
        /// a column-aware mapper sees it under that name.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NroSg { get; set; }
    }
}
