/*
 * Splits an EPA line into its three-character prefix and the next 67 characters, which are kept
 * verbatim with any padding, so the line needs at least 70 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEpaModel
    {
        /// <summary>
        /// EPA - FIXO PARA TODO O ARQUIVO CRIADO
        /// </summary>
        public string Fixo { get; set; } = "EPA";

        public ScaSegmentoEpaModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Cabecalho = linhaArq.Substring(3, 67);
        }

        [MaxLength(67)]
        public string Cabecalho { get; set; }
    }
}
