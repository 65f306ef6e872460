/*
 * Splits an ERE line into a 10-character Item and a 35-character Observacao, both kept as
 * untrimmed text. The line must be at least 48 characters long.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEreModel
    {
        public string Fixo { get; set; } = "ERE";

        public ScaSegmentoEreModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Item = linhaArq.Substring(3, 10);
            Observacao = linhaArq.Substring(13, 35);
        }

        [MaxLength(10)]
        public string Item { get; set; }
        [MaxLength(35)]
        public string Observacao { get; set; }
    }
}
