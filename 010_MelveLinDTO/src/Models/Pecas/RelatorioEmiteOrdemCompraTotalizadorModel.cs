namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioEmiteOrdemCompraTotalizadorModel
    {
        public decimal TotalQtdeItens { get; set; }
        public decimal TotalQtdeSugerida { get; set; }
        public decimal TotalQtdeInformada { get; set; }
        public decimal TotalPrecoRepos { get; set; }
    }
}
