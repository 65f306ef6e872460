/*
 * Holds one RJB record whose Fixo starts as the "RJB" tag. Quantidade is derived from Qtd, which
 * is NotMapped, as are Tipo and Local.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRjbModel
    {
        public string Fixo { get; set; } = "RJB";

        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "s")]
        public string Movimento { get; set; }

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "n")]
        public string Transacao { get; set; }

        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string Procedencia { get; set; }

        [MaxLength(20)]
        [DisplayFormat(DataFormatString = "s")]
        public string Numero { get; set; } = ""; // Vazio
		
		[NotMapped]
        public string Qtd { get; set; }
        
		[MaxLength(8)]
        [DisplayFormat(DataFormatString = "n")]
		public string Quantidade
		{
			get
			{
				// Every comma becomes a dot, so a Qtd of "12,5" reads "12.5". Qtd has no default,
				// so reading this throws NullReferenceException while Qtd is unset.
				return this.Qtd.Replace(",", ".");
			}
		}
		
		[NotMapped]
        public char Tipo { get; set; }
		
		[NotMapped]
        public string Local { get; set; } = "";
    }
}
