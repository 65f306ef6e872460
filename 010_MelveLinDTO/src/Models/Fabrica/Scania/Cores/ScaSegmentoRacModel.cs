/*
 * Holds an RAC record: the "RAC" prefix plus service order, chassis/engine and a 60-character
 * note. The fields mix formats "s" and "n" and default to empty. The NotMapped Pedido has no
 * default and stays null until set.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRacModel
    {
        public string Fixo { get; set; } = "RAC";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "s")]
        public string OrdemServico { get; set; } = "";
        [MaxLength(9)]
        [DisplayFormat(DataFormatString = "n")]
        public string ChassiMotor { get; set; } = "";
        [MaxLength(60)]
        [DisplayFormat(DataFormatString = "s")]
        public string Observacao { get; set; } = "";
        [NotMapped]
        public string Pedido { get; set; }

    }
}
