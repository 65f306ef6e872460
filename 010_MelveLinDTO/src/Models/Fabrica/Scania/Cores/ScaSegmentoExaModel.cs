/*
 * Reads a long EXA line into text fields, from an eight-character CodigoServico to a
 * 2000-character Atividade, ending with a single-character Skill at offset 2667. Only Skill is
 * converted, and char.Parse on one character cannot fail, so the constructor throws only on a line
 * shorter than 2668 characters. Tempo stays as six characters of text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoExaModel
    {
        public string Fixo { get; set; } = "EXA";

        public ScaSegmentoExaModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            CodigoServico = linhaArq.Substring(3, 8);
            DescricaoGrupo = linhaArq.Substring(11, 50);
            DescricaoWorkObj = linhaArq.Substring(61, 50);
            DescricaoWorkType = linhaArq.Substring(111, 50);
            // Each offset is the previous offset plus its length: 161 + 2000 = 2161, 2161 + 250 =
            // 2411 and 2411 + 250 = 2661.
            Atividade = linhaArq.Substring(161, 2000);
            Variant = linhaArq.Substring(2161, 250);
            Invoice = linhaArq.Substring(2411, 250);
            Tempo = linhaArq.Substring(2661, 6);
            Skill = char.Parse(linhaArq.Substring(2667, 1));
        }

        [MaxLength(8)]
        public string CodigoServico { get; set; }
        [MaxLength(50)]
        public string DescricaoGrupo { get; set; }
        [MaxLength(50)]
        public string DescricaoWorkObj { get; set; }
        [MaxLength(50)]
        public string DescricaoWorkType { get; set; }
        [MaxLength(2000)]
        public string Atividade { get; set; }
        [MaxLength(250)]
        public string Variant { get; set; }
        [MaxLength(250)]
        public string Invoice { get; set; }
        [Range(0, 999999, ErrorMessage = ("Campo pode ter no máximo de 6 digitos"))]
        public string Tempo { get; set; }

        public char Skill { get; set; }
    }
}
