/*
 * Holds one RKC record. Qtd, ValUnitario, Icms and Ipi are getter-only and rewrite the NotMapped
 * Quantidade, ValorUnitario, AliquotaIcms and AliquotaIpi by turning every comma into a dot, and
 * Garantia mirrors NrRr. The NotMapped NumeroNota, SerieNota, TipoTransacao, Contador and Cfop are
 * not read by any getter here.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRkcModel
    {
        public string Fixo { get; set; } = "RKC";

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "n")]
        public string Linha { get; set; } = "";

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string CodigoMaterial { get; set; } = "";

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string UnidadeMedida { get; set; } = "";

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string NrRr { get; set; } = "";

        [MaxLength(13)]
        [DisplayFormat(DataFormatString = "n")]
        public string Qtd { 
			get{
                // Each of these four getters throws NullReferenceException while its source is
                // unset, because the sources have no default; "2,5" gives "2.5".
                return this.Quantidade.Replace(",", ".");
            }
         }

        [MaxLength(17)]
        [DisplayFormat(DataFormatString = "n")]
        public string ValUnitario {
			get
			{
				return this.ValorUnitario.Replace(",", ".");
			}
         }

        [MaxLength(9)]
        [DisplayFormat(DataFormatString = "n")]
        public string Icms { 
			get{
                return this.AliquotaIcms.Replace(",", ".");
            }
         }

        [MaxLength(9)]
        [DisplayFormat(DataFormatString = "n")]
        public string Ipi { 
			get{
                // Same swap over AliquotaIpi, so an aliquot of "12,00" reads "12.00".
                return this.AliquotaIpi.Replace(",", ".");
            }
        }

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "n")]
        public string Garantia { 
			get{
                // Returns NrRr itself, so Garantia changes whenever NrRr does and starts as an
                // empty string.
                return this.NrRr;
            }
        }

        [NotMapped]
        public string NumeroNota { get; set; }

        [NotMapped]
        public string SerieNota { get; set; }

        [NotMapped]
        public string TipoTransacao { get; set; }

        [NotMapped]
        public string Contador { get; set; }

        [NotMapped]
        public string Cfop { get; set; }

        [NotMapped]
		public string Quantidade {get; set;}

		[NotMapped]
		public string ValorUnitario {get; set;}

		[NotMapped]
		public string AliquotaIcms {get; set;}

		[NotMapped]
		public string AliquotaIpi {get; set;}
    }
}
