/*
 * Keeps the eight characters after the prefix of an EXC line as CodigoServico, so the line needs
 * at least 11 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoExcModel
    {
        public string Fixo { get; set; } = "EXC";

        public ScaSegmentoExcModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            CodigoServico = linhaArq.Substring(3, 8);
        }

        [MaxLength(8)]
        public string CodigoServico { get; set; }
    }
}
