/*
 * Holds one RAD item record: the "RAD" prefix, item, requested quantity and a one-character
 * pending flag, each defaulting to empty. Pedido and TotalItens are NotMapped and stay null until
 * set.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRadModel
    {
        public string Fixo { get; set; } = "RAD";
        [MaxLength(10)]
        [DisplayFormat(DataFormatString = "n")]
        public string Item { get; set; } = "";
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdSolicitada { get; set; } = "";
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "S")]
        public string Pendencia { get; set; } = "";
        [NotMapped]
        public string Pedido { get; set; }
        [NotMapped]
        public string TotalItens { get; set; }
    }
}
