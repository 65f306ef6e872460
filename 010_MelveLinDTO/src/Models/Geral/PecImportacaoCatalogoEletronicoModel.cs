/*
 * One imported catalogue line: optional item code, public code, description, unit price, quantity
 * and available quantity as doubles, and a ValorTotal that is stored rather than computed from
 * price times quantity.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecImportacaoCatalogoEletronicoModel
    {
        public int? CodigoItemEstoque { get; set; }
        public decimal ValorUnitario { get; set; }
        public double Quantidade { get; set; }
        public string ItemEstoquePub { get; set; }
        public decimal ValorTotal { get; set; }
        public string DescricaoItemEstoque { get; set; }
        public double QuantidadeDisponivel { get; set; }
    }
}
