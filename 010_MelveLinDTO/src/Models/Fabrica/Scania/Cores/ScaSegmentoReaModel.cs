/*
 * Holds an REA record. Counts are plain strings that default to empty. Two dates are NotMapped
 * DateTime values, and DataIni and DataFin expose each one as an eight-character ddMMyyyy string.
 * Six monetary or hour values are set as NotMapped strings, and each is exposed through a
 * read-only property that swaps the comma for a period. Those derived properties are computed on
 * every read, so they always reflect the current raw value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoReaModel
    {
        public string Fixo { get; set; } = "REA";
        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string Concessionaria { get; set; } = "";
        [NotMapped]
        public DateTime DataInicial { get; set; }
        /// <summary>
        /// DataIni and DataFin have no MaxLength or DisplayFormat, unlike the other output fields.
        /// An unset date formats DateTime.MinValue.
        /// </summary>
        public string DataIni { get { return DataInicial.ToString("ddMMyyyy"); } }
        [NotMapped]
        public DateTime DataFinal { get; set; }
        public string DataFin { get { return DataFinal.ToString("ddMMyyyy"); } }
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdVendaNovo { get; set; } = "";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdVendaUsado { get; set; } = "";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdVendaOnibus { get; set; } = "";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdVendaMotor { get; set; } = "";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdBox { get; set; } = "";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdOSRegiao { get; set; } = "";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdOSFora { get; set; } = "";
        /// <summary>
        /// The raw value has no default. Reading MOPropria while it is null throws
        /// NullReferenceException, because that getter calls Replace without a null check.
        /// </summary>
        [NotMapped]
        public string ValorMOPropria { get; set; }
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string MOPropria { get { return ValorMOPropria.Replace(",", "."); } }
        [NotMapped]
        public string ValorMOTerceiro { get; set; }
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string MOTerceiro { get { return ValorMOTerceiro.Replace(",", "."); } }
        [NotMapped]
        public string QtdTrabalhadaPadrao { get; set; }
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string TrabalhadaPadrao { get { return QtdTrabalhadaPadrao.Replace(",", "."); } }
        [NotMapped]
        public string QtdDiponivelMecanico { get; set; }
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string DiponivelMecanico { get { return QtdDiponivelMecanico.Replace(",", "."); } }
        [NotMapped]
        public string QtdTrabalhadaMecanico { get; set; }
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string TrabalhadaMecanico { get { return QtdTrabalhadaMecanico.Replace(",", "."); } }
        /// <summary>
        /// Unlike the other Qtd… count fields above, this one has no empty-string default and is
        /// null until set.
        /// </summary>
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdMecanico { get; set; }
        [NotMapped]
        public string ValorMO { get; set; }
        /// <summary>
        /// Same comma-to-period conversion as the other derived values; it throws
        /// NullReferenceException if ValorMO was never set.
        /// </summary>
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string ValMO { get { return ValorMO.Replace(",", "."); } }
    }
}
