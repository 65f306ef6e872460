/*
 * Builds an EWH record from a line of at least 18 characters, parsing CodCampanha from eight
 * characters and CodProduto from seven. The Column attributes map each property to its database
 * column. Empresa and Revenda are mapped but not read from the line, so they stay 0 until a caller
 * assigns them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEwhModel
    {
        public string Fixo { get; set; } = "EWH";

        public ScaSegmentoEwhModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            // An eight-digit field fits in int, since its maximum of 99,999,999 is below
            // 2,147,483,647.
            CodCampanha = int.Parse(linhaArq.Substring(3, 8));
            CodProduto = int.Parse(linhaArq.Substring(11, 7));
        }

        [Required]
        [Range(0, 999999, ErrorMessage = ("Campo pode ter no máximo de 6 digitos"))]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = ("Campo pode ter no máximo de 2 digitos"))]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Cod Campanha é obrigatória. ")]
        [Range(minimum: 0, maximum: 99999999, ErrorMessage = "O campo de {0} pode ter um valor entre {1} e {2}. ")]
        [Column("COD_CAMPANHA")]
        public int CodCampanha { get; set; }

        [Required(ErrorMessage = "Cod Produto é obrigatório. ")]
        [Range(minimum: 0, maximum: 9999999, ErrorMessage = "O campo de {0} pode ter um valor entre {1} e {2}. ")]
        [Column("COD_PRODUTO")]
        public int CodProduto { get; set; }

    }
}
