/*
 * Holds one RJE record in which Data and Qtde are computed: Data formats the nullable DataPedido
 * as eight digits of day, month and four-digit year, or returns empty when it is null, and Qtde
 * turns commas in QtdPedida into dots.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRjeModel
    {
        public string Fixo { get; set; } = "RJE";

        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string Concessionaria { get; set; }= "";

        [MaxLength(8)]
        [DisplayFormat(DataFormatString = "s")]
        public string Data { 
			get
			{
                if(this.DataPedido==null) return "";

                return this.DataPedido.Value.ToString("ddMMyyyy");
            }
        }

        [NotMapped]
        public DateTime? DataPedido {get; set;}

        [MaxLength(10)]
        [DisplayFormat(DataFormatString = "s")]
        public string CodItem { get; set; } = "";

        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string Qtde {
            get{
                // Throws NullReferenceException while QtdPedida is unset; "1,5" yields "1.5".
                return this.QtdPedida.Replace(",", ".");
            }
        }

        [NotMapped]
        public string QtdPedida { get; set; }

        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string Pedidos { get; set; } = "";
    }
}
