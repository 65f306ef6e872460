/*
 * Slices an ERG line into master and slave item numbers, a five-character QtdeItem, a
 * one-character Classe and a 255-character Aplicacao, all kept as text. Because Aplicacao ends at
 * offset 284, any shorter line throws, even if the earlier fields are present.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoErgModel
    {
        public string Fixo { get; set; } = "ERG";

        public ScaSegmentoErgModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            NroItemMaster = linhaArq.Substring(3, 10);
            NroItemSlave = linhaArq.Substring(13, 10);
            QtdeItem = linhaArq.Substring(23, 5);
            Classe = linhaArq.Substring(28, 1);
            Aplicacao = linhaArq.Substring(29, 255);
        }

        [MaxLength(10)]
        public string NroItemMaster { get; set; }
        [MaxLength(10)]
        public string NroItemSlave { get; set; }
        [MaxLength(5)]
        public string QtdeItem { get; set; }
        [MaxLength(1)]
        public string Classe { get; set; }
        [MaxLength(255)]
        public string Aplicacao { get; set; }
    }
}
