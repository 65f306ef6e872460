/*
 * Holds an RAB record with the "RAB" prefix and two bounded fields that default to empty. Pedido
 * is NotMapped, has no default, and stays null until a caller sets it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRabModel
    {
        public string Fixo { get; set; } = "RAB";
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string ViaTransporte { get; set; } = "";
        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "n")]
        public string Transportadora { get; set; } = "";
        [NotMapped]
        public string Pedido { get; set; }

    }
}
