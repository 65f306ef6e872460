/*
 * Validation models for a vehicle Bolsa entry: the base type holds company and plate, and the
 * derived type adds origin, owner, color, model, family, situation, years, fuel, date, asking
 * price and optional details. Required and MaxLength are checked when the object goes through
 * DataAnnotations validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiBolsaVeiculoBaseModel
    {
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Seven characters is only an upper bound; MaxLength enforces neither a minimum length nor
        /// any format.
        /// </summary>
        [Required, MaxLength(7)]
        public string Placa { get; set; }
    }

    public class VeiBolsaVeiculoModel : VeiBolsaVeiculoBaseModel
    {
        [Required]
        public int RevendaOrigem { get; set; }
        [Required]
        public int Proprietario { get; set; }
        [Required, MaxLength(10)]
        public string Cor { get; set; }
        [MaxLength(20)]
        public string Modelo { get; set; }
        [Required]
        public int Familia { get; set; }
        [Required, MaxLength(2)]
        public string Situacao { get; set; }
        [Required]
        public int AnoModelo { get; set; }
        public int? AnoFabricacao { get; set; }
        [Required]
        public char Combustivel { get; set; }
        [Required]
        public DateTime DtaBolsa { get; set; }
        /// <summary>
        /// The asking price uses decimal, unlike the double values in the proposal response models,
        /// so it keeps exact decimal amounts.
        /// </summary>
        [Required]
        public decimal ValPretendido { get; set; }
        [MaxLength(40)]
        public string DesVeiculo { get; set; }
        public DateTime? DtaAquisicao { get; set; }
        public int? Kilometragem { get; set; }
        public char? ElegivelRenault { get; set; }
    }
}
