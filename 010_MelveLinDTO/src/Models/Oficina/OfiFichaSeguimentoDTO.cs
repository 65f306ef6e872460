/*
 * Holds three independent data shapes: a search result that extends OfiFichaSeguimento with one
 * extra field, a vehicle summary whose attributes drive validation and column mapping, and
 * PerfilFrota, made only of strings and nullable numbers. No type here depends on another. None
 * has behaviour beyond storing properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Oficina
{
    public class ProcurarFichaSeguimentoResult : OfiFichaSeguimento
    {
        /// <summary>
        /// Nullable long, so a record with no value keeps null instead of 0.
        /// </summary>
        public long? KmUltimaOs { get; set; }
    }

    public class FichaSeguimentoAbaResultadoModel
    {
        [Required]
        [MaxLength(17)]
        [Column(name: "CHASSI")]
        public string Chassi { get; set; }

        [MaxLength(7)]
        [Column(name: "PLACA")]
        public string Placa { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        /// <summary>
        /// Range is inclusive, so 2024 passes and 10000 fails with the four-digit message;
        /// AnoModelo below follows the same rule.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column(name: "ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column(name: "ANO_MODELO")]
        public int AnoModelo { get; set; }

        [Column(name: "DTA_PRIMEIRA_VENDA")]
        public DateTime? DtaPrimeiraVenda { get; set; }
    }

    public class PerfilFrota
    {
        public string PossuiSeguro { get; set; }
        public int? Quantidade { get; set; }
        public string Marca { get; set; }
        public string Modelo { get; set; }
        public string Onus { get; set; }
        public int? AnoFabricacao { get; set; }
        public double? ValorAbrirazodo { get; set; }
        public string DesSeguimento { get; set; }
        public double? KmMedia { get; set; }
    }
}
