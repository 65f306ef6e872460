/*
 * Holds one RJF record. Mes and Ano are read from DataInicial, which is NotMapped and
 * non-nullable, while the remaining fields are set directly by the caller.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRjfModel
    {
        public string Fixo { get; set; } = "RJF";

        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string Concessionaria { get; set; } = "";

        public string Mes { 
			get
			{
                // Two-digit month; Mes and Ano carry no annotations. An unset DataInicial is
                // default(DateTime), so Mes gives "01" and Ano gives "0001" rather than empty.
                return this.DataInicial.ToString("MM");
            }
         }

        public string Ano { 
			get
			{
                return this.DataInicial.ToString("yyyy");
            }
         }

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string Local { get; set; } = "";

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string Tipo { get; set; } = "";

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdLinhas { get; set; } = "";

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdLinhasAtendidas { get; set; } = "";

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdOS { get; set; } = "";

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdLinhasDevolvidas { get; set; } = "";

        /// <summary>
        /// The only int field; it starts at 0 rather than an empty string, so a count left unset
        /// reads as zero.
        /// </summary>
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public int QtdLinhasTotal { get; set; }

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdLinhasInativas { get; set; } = "";

        /// <summary>
        /// Carries neither MaxLength, DisplayFormat nor NotMapped, unlike the fields around it.
        /// </summary>
        public string OrigemPeca { get; set; } = "";

        [NotMapped]
        public DateTime DataInicial {get; set;}
    }
}
