/*
 * Reads an ERD line into a 10-character Item, kept with its padding, and a seven-character
 * Quantidade parsed as int. The line therefore needs 20 characters and numeric text at offsets 13
 * to 19.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoErdModel
    {
        public string Fixo { get; set; } = "ERD";

        public ScaSegmentoErdModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Item = linhaArq.Substring(3, 10);
            Quantidade = int.Parse(linhaArq.Substring(13, 7));
        }

        [MaxLength(10)]
        public string Item { get; set; }
        [Range(0, 9999999, ErrorMessage = ("Campo pode ter no máximo de 7 digitos"))]
        public int Quantidade { get; set; }
    }
}
