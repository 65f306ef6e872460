/*
 * Adds descriptive and period columns to the three key fields inherited from
 * CacPeriodoTrocaBaseModel. Each column is mapped by name and checked by data annotations.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    public class CacPeriodoTrocaModel : CacPeriodoTrocaBaseModel
    {
        [Required]
        [MaxLength(50)]
        [Column("DES_PERIODO")]
        public string DesPeriodo { get; set; }

        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        /// <summary>
        /// Familia and FamiliaGrupo are nullable ints here but strings in FiltroPeriodoTrocaModel.
        /// </summary>
        [Column("FAMILIA")]
        public int? Familia { get; set; }

        [Column("FAMILIA_GRUPO")]
        public int? FamiliaGrupo { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable char, since it can't be null. An unset value of
        /// '\0' still passes.
        /// </summary>
        [Required]
        [Column("TIPO_PERIODO")]
        public char TipoPeriodo { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("PERIODO")]
        public int Periodo { get; set; }

        [Column("VERIFICA_KM_VEICULO")]
        public char? VerificaKmVeiculo { get; set; }

    }
}
