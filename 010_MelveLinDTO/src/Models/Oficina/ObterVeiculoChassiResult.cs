/*
 * Holds a vehicle lookup result: a subset of the vehicle record fields plus the description texts
 * DesCor and DesCombustivel. Only DataAnnotations validate it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterVeiculoChassiResult
    {
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [MaxLength(7)]
        public string Placa { get; set; }

        /// <summary>
        /// Unlike in the other vehicle models here, Modelo is not Required, so null passes.
        /// </summary>
        [MaxLength(20)]
        public string Modelo { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricacao { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Categoria { get; set; }

        public int? KMMedia { get; set; }

        public int? KMAtual { get; set; }

        /// <summary>
        /// Here TipoVeiculo is a Required string with no MaxLength, so non-blank text of any length
        /// passes.
        /// </summary>
        [Required]
        public string TipoVeiculo { get; set; }

        [Required]
        public char Combustivel { get; set; }

        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesCor { get; set; }

        public int? GrupoManutencao { get; set; }

        /// <summary>
        /// Required rejects blank text, and up to 100 characters pass.
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string DesCombustivel { get; set; }

    }
}
