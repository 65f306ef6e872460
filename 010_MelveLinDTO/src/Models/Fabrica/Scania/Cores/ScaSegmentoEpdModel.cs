/*
 * Reads an EPD line into string properties only, so no field can fail a numeric parse; the only
 * failure is a line shorter than 80 characters. Values such as Quantidade, ValorUnitarioPeca and
 * AliquotaIcms stay as raw text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEpdModel
    {
        public string Fixo { get; set; } = "EPD";

        public ScaSegmentoEpdModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            SequenciaItem = linhaArq.Substring(3, 4);
            // ItemEstoquePub is the one trimmed field, so a padded code such as "123    " becomes
            // "123", while every other field keeps its spaces.
            ItemEstoquePub = linhaArq.Substring(7, 7).Trim();
            DescricaoItemEstoque = linhaArq.Substring(14, 15);
            PesoPeca = linhaArq.Substring(29, 7);
            CabecalhoEspecial05 = linhaArq.Substring(36, 16);
            Quantidade = linhaArq.Substring(52, 5);
            ValorUnitarioPeca = linhaArq.Substring(57, 11);
            AliquotaIcms = linhaArq.Substring(68, 12);
        }

        [MaxLength(4)]
        public string SequenciaItem { get; set; }
        [MaxLength(7)]
        public string ItemEstoquePub { get; set; }
        [MaxLength(15)]
        public string DescricaoItemEstoque { get; set; }
        [MaxLength(7)]
        public string PesoPeca { get; set; }
        [MaxLength(16)]
        public string CabecalhoEspecial05 { get; set; }
        [MaxLength(5)]
        public string Quantidade { get; set; }
        [MaxLength(11)]
        public string ValorUnitarioPeca { get; set; }
        [MaxLength(12)]
        public string AliquotaIcms { get; set; }

    }
}
