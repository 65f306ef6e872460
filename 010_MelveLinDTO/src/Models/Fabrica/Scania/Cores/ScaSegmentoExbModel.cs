/*
 * Splits an EXB line into two 30-character descriptions. Unlike the other segments, Fixo has no
 * default value and is set only from the line's first three characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoExbModel
    {
        public string Fixo { get; set; }

        public ScaSegmentoExbModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            DescricaoProduto = linhaArq.Substring(3, 30);
            DescricaoSerie = linhaArq.Substring(33, 30);
        }

        [MaxLength(30)]
        public string DescricaoProduto { get; set; }
        [MaxLength(30)]
        public string DescricaoSerie { get; set; }
    }
}
