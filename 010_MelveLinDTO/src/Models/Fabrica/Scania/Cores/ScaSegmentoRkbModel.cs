/*
 * Holds one RKB record: only Observacao, capped at 61 characters, is annotated, while NumeroNota,
 * SerieNota, TipoTransacao and Contador are NotMapped and share names with properties on the RKA,
 * RKC and RKD models.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRkbModel
    {
        public string Fixo { get; set; } = "RKB";

        [MaxLength(61)]
        [DisplayFormat(DataFormatString = "s")]
        public string Observacao { get; set; } = "";

        [NotMapped]
        public string NumeroNota { get; set; }

        [NotMapped]
        public string SerieNota { get; set; }

        [NotMapped]
        public string TipoTransacao{get; set;}

        [NotMapped]
        public string Contador{ get; set;}
    }
}
