/*
 * Builds an ERA record from a fixed-width line of at least 111 characters. Most fields stay as
 * padded text, and only Codigo and Procedencia are parsed to integers, so non-numeric text in
 * either makes the constructor throw.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEraModel
    {
        public string Fixo { get; set; } = "ERA";

        public ScaSegmentoEraModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Item = linhaArq.Substring(3, 10);
            DenominacaoResumida = linhaArq.Substring(13, 15);
            DenominacaoCompleta = linhaArq.Substring(28, 35);
            Status = linhaArq.Substring(63, 30);
            // Codigo comes from five characters, so "00042" becomes 42 and the leading zeros are
            // lost.
            Codigo = int.Parse(linhaArq.Substring(93, 5));
            Quantidade = linhaArq.Substring(98, 5);
            // Procedencia is a single character: "7" gives 7, while a blank there throws
            // FormatException.
            Procedencia = int.Parse(linhaArq.Substring(103, 1));
            Peso = linhaArq.Substring(104, 7);
        }

        [MaxLength(10)]
        public string Item { get; set; }
        [MaxLength(15)]
        public string DenominacaoResumida { get; set; }
        [MaxLength(35)]
        public string DenominacaoCompleta { get; set; }
        [MaxLength(30)]
        public string Status { get; set; }
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int Codigo { get; set; }
        [MaxLength(5)]
        public string Quantidade { get; set; }
        [Range(0, 9, ErrorMessage = ("Campo pode ter no máximo de 1 digitos"))]
        public int Procedencia { get; set; }
        [MaxLength(7)]
        public string Peso { get; set; }
    }
}
