/*
 * Holds ItemEstoqueXml, a description, code strings and the unit, plus AliquotaIPI and two double
 * bases. Codes are strings, so leading zeros survive, while the rate and bases are double.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class MntItemEstoqueModel
    {
        public string ItemEstoqueXml { get; set; }

        public string DesItemEstoque { get; set; }

        public string PosicaoFiscal { get; set; }

        public string CodigoExtarifario { get; set; }

        public double AliquotaIPI { get; set; }

        public string CodEAN_GTIN { get; set; }

        public string CodEAN_Trib_GTIN { get; set; }

        public string UnidadeMedida { get; set; }

        public double BasePIS { get; set; }

        public double BaseCOFINS { get; set; }
    }
}
