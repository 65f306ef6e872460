
/*
 * Returns PctMargemLucroItem, CodfiscalOperacao, PctPis and PctCofins; all are nullable, and all
 * but CodfiscalOperacao are doubles.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class CodtributacaoItemExitResult
    {

        public double? PctMargemLucroItem { get; set; }
        public int? CodfiscalOperacao { get; set; }
        public double? PctPis { get; set; }
        public double? PctCofins { get; set; }
    }
}
