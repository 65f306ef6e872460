/*
 * Builds an EFQ record from one fixed-width line. Natureza is parsed as an integer and the text
 * fields keep their padding. Ativo and Autorizacao take the single characters at offsets 45 and
 * 46, so the line needs at least 47 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfqModel
    {
        public string Fixo { get; set; } = "EFQ";


        public ScaSegmentoEfqModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            Natureza = int.Parse(linhaArq.Substring(3, 5));
            Descricao = linhaArq.Substring(8, 35);
            Tipo = linhaArq.Substring(43, 2);
            Ativo = char.Parse(linhaArq.Substring(45, 1));
            Autorizacao = char.Parse(linhaArq.Substring(46, 1));
        }
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int Natureza { get; set; }
        /// <summary>
        /// Empresa and Revenda are excluded from Entity Framework mapping and are not filled by the
        /// constructor, so they stay 0 until a caller sets them.
        /// </summary>
        [NotMapped]
        public int Empresa { get; set; }
        [NotMapped]
        public int Revenda { get; set; }

        [MaxLength(35)]
        public string Descricao { get; set; }
        [MaxLength(2)]
        public string Tipo { get; set; }
        public char Ativo { get; set; }
        public char Autorizacao { get; set; }


    }
}
