/*
 * Adds vehicle fields to VeiBolsaVeiculoBaseModel, such as origin branch, owner, colour, model,
 * family, status, years, fuel, dates, asking value and mileage. Each field maps to a database
 * column through its [Column] name and is checked with data annotations. The Range limits express
 * digit counts, for example 0 to 99 for two digits or 0 to 99999999 for eight.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    public class VeiBolsaVeiculoModel : VeiBolsaVeiculoBaseModel
    {
        /// <summary>
        /// A value of 100 fails with the two-digit message. A negative value also fails, because
        /// the lower bound is 0.
        /// </summary>
        [Required] //NN
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA_ORIGEM")]
        public int RevendaOrigem { get; set; }
        [Required] //NN
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("PROPRIETARIO")]
        public int Proprietario { get; set; }
        [Required] //NN
        [MaxLength(10)]
        [Column("COR")]
        public string Cor { get; set; }
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }
        [Required] //NN
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("FAMILIA")]
        public int Familia { get; set; }
        /// <summary>
        /// Situacao accepts at most two characters, and Required also rejects null and, by default,
        /// an empty string.
        /// </summary>
        [Required] //NN
        [MaxLength(2)]
        [Column("SITUACAO")]
        public string Situacao { get; set; }
        [Required] //NN
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }
        /// <summary>
        /// Combustivel is a nullable char marked Required, so null fails validation but any
        /// character passes.
        /// </summary>
        [Required] //NN
        [Column("COMBUSTIVEL")]
        public char? Combustivel { get; set; }
        [Required] //NN
        [Column("DTA_BOLSA")]
        public DateTime DtaBolsa { get; set; }
        /// <summary>
        /// ValPretendido is a decimal with no range limit, unlike the double amounts in the invoice
        /// line models.
        /// </summary>
        [Required] //NN
        [Column("VAL_PRETENDIDO")]
        public decimal ValPretendido { get; set; }
        [Column("ANO_FABRICACAO")]
        public int? AnoFabricacao { get; set; }
        [MaxLength(40)]
        [Column("DES_VEICULO")]
        public string DesVeiculo { get; set; }
        [Column("DTA_AQUISICAO")]
        public DateTime? DtaAquisicao { get; set; }
        [Column("KILOMETRAGEM")]
        public int? Kilometragem { get; set; }
        [Column("ELEGIVEL_RENAULT")]
        public char? ElegivelRenault { get; set; }

    }
}
