/*
 * Carries Empresa and Revenda as required, range-checked values, plus four optional text fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    public class FiltroPeriodoTrocaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        /// <summary>
        /// Familia is a string here but an int? in CacPeriodoTrocaModel, so a value needs
        /// converting between the two.
        /// </summary>
        [Column("FAMILIA")]
        public string Familia { get; set; }

        [Column("FAMILIA_GRUPO")]
        public string FamiliaGrupo { get; set; }

        /// <summary>
        /// Marca has no MaxLength here, unlike the 4-character limit in CacPeriodoTrocaModel, so
        /// longer text passes validation.
        /// </summary>
        [Column("MARCA")]
        public string Marca { get; set; }
    }
}
