/*
 * Keeps the 35 characters after the prefix of an ERC line as Observacao. A line under 38
 * characters makes Substring throw.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoErcModel
    {
        public string Fixo { get; set; } = "ERC";

        public ScaSegmentoErcModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Observacao = linhaArq.Substring(3, 35);
        }

        [MaxLength(35)]
        public string Observacao { get; set; }
    }
}
