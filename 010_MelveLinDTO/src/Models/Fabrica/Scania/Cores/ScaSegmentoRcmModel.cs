/*
 * Holds an RCM record: the "RCM" prefix, description, value, cost type and item sequence. Valor is
 * kept as a 14-character string with no numeric conversion here. No field except Fixo has a
 * default.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRcmModel
    {
        public string Fixo { get; set; } = "RCM";
        [MaxLength(40)]
        [DisplayFormat(DataFormatString = "s")]
        public string Descricao { get; set; }
        [MaxLength(14)]
        [DisplayFormat(DataFormatString = "n")]
        public string Valor { get; set; }
        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "s")]
        public string TipoCusto { get; set; }
        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "n")]
        public string ItemSeq { get; set; }
    }
}
