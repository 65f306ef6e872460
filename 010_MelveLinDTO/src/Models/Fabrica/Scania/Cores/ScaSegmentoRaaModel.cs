/*
 * Holds an RAA record: the fixed "RAA" prefix and three length-bounded fields marked with format
 * "n". Each field defaults to the empty string, so none is null until overwritten.
 */
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRaaModel
    {
        public string Fixo { get; set; } = "RAA";
        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string Pedido { get; set; } = "";
        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string Concessionaria { get; set; } = "";
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string Caracteristica { get; set; } = "";

    }
}
