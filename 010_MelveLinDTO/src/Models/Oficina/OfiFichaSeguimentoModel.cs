/*
 * Declares standalone vehicle and request shapes. Their DataAnnotations attributes carry the
 * validation limits, and Column names the database column each property maps to. No class
 * references another, so each can be filled and validated on its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class CaracteristicasVeiculoOfiModel
    {
        [MaxLength(7)]
        [Column(name: "PLACA")]
        public string Placa { get; set; }

        /// <summary>
        /// Inclusive 0 to 9999 range, so 2024 passes and 10000 fails; AnoModelo below follows the
        /// same rule.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column(name: "ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column(name: "ANO_MODELO")]
        public int AnoModelo { get; set; }

        [Required]
        [Column(name: "COMBUSTIVEL")]
        public char Combustivel { get; set; }

        /// <summary>
        /// Nullable, so an unknown average stays null, unlike the weights below.
        /// </summary>
        [Column(name: "KM_MEDIA")]
        public int? KmMedia { get; set; }

        [MaxLength(10)]
        [Column(name: "PACOTE")]
        public string Pacote { get; set; }

        /// <summary>
        /// Non-nullable ints, so an absent weight reads as 0 rather than null.
        /// </summary>
        [Column(name: "PESO_LIQUIDO")]
        public int PesoLiquido { get; set; }

        [Column(name: "PESO_BRUTO")]
        public int PesoBruto { get; set; }
        }

    public class VerificaGeraEANGTINModel
    {
        /// <summary>
        /// MaxLength counts characters, so a 13-digit code fits and a 16-character one fails
        /// validation.
        /// </summary>
        [MaxLength(15)]
        public string CodEanGtin { get; set; }

        [MaxLength(15)]
        public string CodEanTribGtin { get; set; }
    }
    public class DadosVeiculoBaumusterRennotia
    {
        public string Placa { get; set; }
        public string Modelo { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string DesModelo { get; set; }
        public string Chassi { get; set; }
        public string Baumuster { get; set; }
    }
    public class BuscaFichaSeguimentoNroOSRequestModel
    {        
        [Required]
        [Column(name: "EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column(name: "REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column(name: "NRO_OS")]
        public int NroOs { get; set; }
    }
}
