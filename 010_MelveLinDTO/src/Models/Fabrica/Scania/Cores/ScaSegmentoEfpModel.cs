/*
 * Parses one fixed-width text line of the EFP layout into typed properties. The constructor slices
 * each field by fixed offset and length and parses the numeric ones. The validation attributes are
 * not checked during construction; they only take effect when a caller runs DataAnnotations
 * validation on the built object.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfpModel
    {
        public string Fixo { get; set; } = "EFP";

        public ScaSegmentoEfpModel(string linhaArq)
        {
            // Fixo is overwritten by whatever the first three characters are, and the prefix is
            // not compared with EFP. The line must be at least 155 characters long (55 + 100), or
            // Substring throws.
            Fixo = linhaArq.Substring(0, 3);
            ItemEstoque = int.Parse(linhaArq.Substring(3, 7));
            QtdReclamadaPeca = int.Parse(linhaArq.Substring(10, 3));
            QtdAprovadaPeca = int.Parse(linhaArq.Substring(13, 3));
            QtdRecusadaPeca = int.Parse(linhaArq.Substring(16, 3));
            // The value fields use long because 14 digits can reach 99,999,999,999,999, far above
            // the int maximum of 2,147,483,647.
            VlrReclamadaPeca = long.Parse(linhaArq.Substring(19, 14));
            VlrAprovadaPeca = long.Parse(linhaArq.Substring(33, 14));
            FatorPeca = int.Parse(linhaArq.Substring(47, 5));
            CodRetornoPeca = int.Parse(linhaArq.Substring(52, 3));
            DesItemEstoque = linhaArq.Substring(55, 100);
        }

        [Range(0, 9999999, ErrorMessage = ("Campo pode ter no máximo de 7 digitos"))]
        public int ItemEstoque { get; set; }
        [Range(0, 999, ErrorMessage = ("Campo pode ter no máximo de 3 digitos"))]
        public int QtdReclamadaPeca { get; set; }
        [Range(0, 999, ErrorMessage = ("Campo pode ter no máximo de 3 digitos"))]
        public int QtdAprovadaPeca { get; set; }
        [Range(0, 999, ErrorMessage = ("Campo pode ter no máximo de 3 digitos"))]
        public int QtdRecusadaPeca { get; set; }
        [Range(0, 99999999999999, ErrorMessage = ("Campo pode ter no máximo de 14 digitos"))]
        public long VlrReclamadaPeca { get; set; }
        [Range(0, 99999999999999, ErrorMessage = ("Campo pode ter no máximo de 14 digitos"))]
        public long VlrAprovadaPeca { get; set; }
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int FatorPeca { get; set; }
        [Range(0, 999, ErrorMessage = ("Campo pode ter no máximo de 3 digitos"))]
        public int CodRetornoPeca { get; set; }
        [MaxLength(100)]
        public string DesItemEstoque { get; set; }
    }
}
