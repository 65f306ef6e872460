/*
 * Imported catalogue contents: item list, total value, item count, CodigoCesta and a
 * LayoutImportacaoSelrozo flag. ValorTotal and TotalDeItens are stored, not computed from the
 * list.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecDadosImportacaoCatalogoEletronicoModel
    {
        public List<PecImportacaoCatalogoEletronicoModel> ListaDeItens { get; set; }
        public decimal ValorTotal { get; set; }
        public int TotalDeItens { get; set; }
        public bool LayoutImportacaoSelrozo { get; set; }
        public int CodigoCesta { get; set; }
    }
}
