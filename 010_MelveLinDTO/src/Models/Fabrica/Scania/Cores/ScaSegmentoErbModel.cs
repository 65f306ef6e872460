/*
 * Reads an ERB line as two 35-character text fields, Modelo and Observacao, after the
 * three-character prefix, so the line needs at least 73 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoErbModel
    {
        public string Fixo { get; set; } = "ERB";

        public ScaSegmentoErbModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Modelo = linhaArq.Substring(3, 35);
            Observacao = linhaArq.Substring(38, 35);
        }

        [MaxLength(35)]
        public string Modelo { get; set; }
        [MaxLength(35)]
        public string Observacao { get; set; }
    }
}
