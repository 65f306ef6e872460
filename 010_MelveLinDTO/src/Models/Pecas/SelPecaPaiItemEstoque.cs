/*
 * Holds PIS and Cofins bases and import percentages of a stock item. The Fiscal subclass adds a
 * taxation code and fiscal position, and the Desconto subclass adds a discount group.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiItemEstoque
    {
        public double BasePis { get; set; }
        public double BaseCofins { get; set; }
        public double PctPisImporta { get; set; }
        public double PctCofinsImporta { get; set; }

    }

    public class SelPecaPaiItemEstoqueFiscal : SelPecaPaiItemEstoque
    {
        public int CodigoTributacaoS { get; set; }
        public double PosicaoFiscal { get; set; }
    }

    public class SelPecaPaiItemEstoqueDesconto : SelPecaPaiItemEstoque
    {
        public string GrupoDesconto { get; set; }
    }
}
