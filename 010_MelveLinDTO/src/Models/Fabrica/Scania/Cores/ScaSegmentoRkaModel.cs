/*
 * Holds one RKA record whose Data, Total and Icms are computed from NotMapped inputs: Data formats
 * DataEmissao as eight digits of day, month and year, and Total and Icms copy ValorTotal and
 * ValorIcms with commas turned into dots. TipoTransacao, Contador and Tipo are also NotMapped and
 * are not read by any getter here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRkaModel
    {
        public string Fixo { get; set; } = "RKA";

        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string Concessionaria { get; set; } = "";

        /// <summary>
        /// DataEmissao is not nullable, so an unset value formats as the default date instead of an
        /// empty string, unlike the RJD and RJE Data getters.
        /// </summary>
        public string Data { get{
            return this.DataEmissao.ToString("ddMMyyyy");
        }}

        [MaxLength(17)]
        [DisplayFormat(DataFormatString = "n")]
        public string Cnpj { get; set; } = "";

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "s")]
        public string SerieNota { get; set; } = "";

        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string NumeroNota { get; set; } = "";

        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "s")]
        public string Cfop { get; set; } = "";

        [MaxLength(17)]
        [DisplayFormat(DataFormatString = "n")]
        public string Total { 
            get{
                // Throws NullReferenceException while ValorTotal is unset; "1500,75" reads
                // "1500.75".
                return this.ValorTotal.Replace(",", ".");
            }
         }

        [MaxLength(17)]
        [DisplayFormat(DataFormatString = "n")]
        public string Icms { 
            get{
                // Same swap over ValorIcms, which also starts null and throws here until set.
                return this.ValorIcms.Replace(",", ".");
            }
        }

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "n")]
        public string Transportadora { get; set; } = "";

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string TipoNota { get; set; } = "";

        [NotMapped]
        public DateTime DataEmissao{get; set;}

        [NotMapped]
        public string ValorTotal{get; set;}

        [NotMapped]
        public string ValorIcms{get; set;}

        [NotMapped]
        public string TipoTransacao{get; set;}

        [NotMapped]
        public string Contador{get; set;}

        [NotMapped]
        public string Tipo{get; set;}
    }
}
