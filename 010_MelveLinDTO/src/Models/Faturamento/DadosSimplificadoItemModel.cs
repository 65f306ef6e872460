/*
 * Carries a reduced set of one item's fields: stock item, unit, quantity, order and total. Only
 * PesoItem is nullable, so an unset weight stays null instead of becoming 0.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosSimplificadoItemModel
    {
        public string UnidadeMedida { get; set; }
        public string ItemEstoquePub { get; set; }
        public string SistemaCodificacaoMb { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEdicao { get; set; }
        public decimal? PesoItem { get; set; }
        public int Ordem { get; set; }
        public int OrdemTransacao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal TotalRealItem { get; set; }
    }
}
