/*
 * Holds one RKD record, mostly settable strings defaulting to empty with MaxLength and
 * DisplayFormat annotations. Two date getters work from NotMapped non-nullable DateTimes: Data
 * always formats DataEmissao, while DataCredito returns empty when DataNotaCredito is still
 * default(DateTime). Ir, TotalNota, Icms and Iss rewrite ValorIr, ValorTotalNota, ValorIcms and
 * ValorIss with commas turned into dots, and AnoRec mirrors NrRr.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRkdModel
    {
        public string Fixo { get; set; } = "RKD";

        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string Concessionaria { get; set; } = "";

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "s")]
        public string SerieNota { get; set; } = "";

        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string NumeroNota { get; set; } = "";

        [MaxLength(17)]
        [DisplayFormat(DataFormatString = "n")]
        public string CnpjCpf { get; set; } = "";

        [MaxLength(50)]
        [DisplayFormat(DataFormatString = "s")]
        public string Nome { get; set; } = "";

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string NrRr { get; set; } = "";

        [MaxLength(9)]
        [DisplayFormat(DataFormatString = "n")]
        public string Chassi { get; set; } = "";

        [MaxLength(9)]
        [DisplayFormat(DataFormatString = "n")]
        public string Motor { get; set; } = "";

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "s")]
        public string NrSerieScania { get; set; } = "";

        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string NrNotaScania { get; set; } = "";

        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string NrNotaCreditoScania { get; set; } = "";

        /// <summary>
        /// Data and DataCredito carry no MaxLength or DisplayFormat, unlike the string fields
        /// around them.
        /// </summary>
        public string Data{
            get{
                // No default check here, so an unset DataEmissao gives "01010001" instead of
                // empty; DataCredito below treats the same case differently.
                return this.DataEmissao.ToString("ddMMyyyy");
            }
         }

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "n")]
        public string AnoRec { 
            get{
                // Returns NrRr unchanged; there is no separate year value, so AnoRec and NrRr
                // always agree.
                return this.NrRr;
            }
        }

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "s")]
        public string Grupo { get; set; } = "";

        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "s")]
        public string Cota { get; set; } = "";

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string StatusFaturamento { get; set; } = "";


        public string DataCredito { 
            get{
                // default(DateTime) stands for a credit date never set, because DataNotaCredito
                // cannot be null; a credit note dated at that exact minimum value would also read
                // empty.
                if(this.DataNotaCredito == default(DateTime))
                {
                    return "";
                }
                // Eight digits: day, month and four-digit year.
                return this.DataNotaCredito.ToString("ddMMyyyy");
            }
         }

        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "s")]
        public string TipoNotaCredito { get; set; } = "";

        [MaxLength(14)]
        [DisplayFormat(DataFormatString = "n")]
        public string Ir { 
            get{
                // Throws NullReferenceException while ValorIr is unset; "10,50" reads "10.50".
                // TotalNota, Icms and Iss below behave the same over their own sources.
                return this.ValorIr.Replace(",", ".");
            }
        }

        [MaxLength(14)]
        [DisplayFormat(DataFormatString = "n")]
        public string TotalNota { 
            get{
                return this.ValorTotalNota.Replace(",", ".");
            }
         }

        [MaxLength(14)]
        [DisplayFormat(DataFormatString = "n")]
        public string Icms { 
            get{
                return this.ValorIcms.Replace(",", ".");
            }
         }

        [MaxLength(14)]
        [DisplayFormat(DataFormatString = "n")]
        public string Iss { 
            get{
                return this.ValorIss.Replace(",", ".");
            }
         }

        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "s")]
        public string TipoNotaFiscal { get; set; } = "";

        [NotMapped]
        public DateTime DataEmissao {get; set;}

        /// <summary>
        /// Non-nullable, so its default value doubles as "not set" in DataCredito.
        /// </summary>
        [NotMapped]
        public DateTime DataNotaCredito {get; set;}

        [NotMapped]
        public string ValorIr{get; set;}

        [NotMapped]
        public string ValorTotalNota{get; set;}

        [NotMapped]
        public string ValorIcms{get; set;}

        [NotMapped]
        public string ValorIss{get; set;}

        /// <summary>
        /// TipoTransacao, Cfop and Contador are NotMapped and are not read by any getter here.
        /// </summary>
        [NotMapped]
        public string TipoTransacao{get; set;}

        [NotMapped]
        public string Cfop{get; set;}

        [NotMapped]
        public string Contador{get; set;}
    }
}
