/*
 * Holds an RJA record with the "RJA" prefix and a concession code that defaults to empty. Dia, Mes
 * and Ano stay null until set, and Ano has no length limit.
 */
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRjaModel
    {
        public string Fixo { get; set; } = "RJA";
        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string CodConc { get; set; } = "";
        [MaxLength(2)]
        public string Dia { get; set; }
        [MaxLength(2)]
        public string Mes { get; set; }
        public string Ano { get; set; }

    }
}
