/*
 * Reads an ERF line into a 10-character Componente and a Quantidade parsed from seven characters,
 * so "0000015" gives 15. A line under 20 characters, or non-numeric quantity text, throws.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoErfModel
    {
        public string Fixo { get; set; } = "ERF";

        public ScaSegmentoErfModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Componente = linhaArq.Substring(3, 10);
            Quantidade = int.Parse(linhaArq.Substring(13, 7));
        }

        [MaxLength(10)]
        public string Componente { get; set; }
        [Range(0, 9999999, ErrorMessage = ("Campo pode ter no máximo de 7 digitos"))]
        public int Quantidade { get; set; }
    }
}
