/*
 * Request keyed by Empresa and Revenda, bounded to 6 and 2 digits, and a long NroOs.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ObterDadosPecaDefeituosaByNroOsRequestModel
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
        /// NroOs is a non-nullable long here, so Required cannot reject it and an absent value
        /// binds as 0; BuscaDadosNfGarantiaRequestModel uses int? instead.
        /// </summary>
        [Required]
        [Column("NRO_OS")]
        public long NroOs { get; set; }
    }
}
