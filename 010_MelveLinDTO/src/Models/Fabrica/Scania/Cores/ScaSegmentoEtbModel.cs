/*
 * Has the same shape as the EPA segment: the prefix plus a 67-character Cabecalho kept verbatim,
 * so the line needs at least 70 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEtbModel
    {
        public string Fixo { get; set; } = "ETB";

        public ScaSegmentoEtbModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Cabecalho = linhaArq.Substring(3, 67);
        }

        [MaxLength(67)]
        public string Cabecalho { get; set; }
    }
}
