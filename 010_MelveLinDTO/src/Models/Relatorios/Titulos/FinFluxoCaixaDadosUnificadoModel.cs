/*
 * Groups a request, a Tipo string, a level-1 line (SubCategoria), its source rows (OrigemDados)
 * and a single column item (ColunaSubcategoria), so they can be passed around as one object.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoCaixaDadosUnificadoModel
    {
        public FinFluxoDeCaixaTabelaDeDadosItemModel ColunaSubcategoria { get; set; }
        public RelFluxoCaixaRequestModel Request { get; set; }
        public string Tipo { get; set; }
        public FinFluxoDeCaixaLinhaNivel1Model SubCategoria { get; set; }
        public List<FinFluxoDeCaixaDadosTabelaModel> OrigemDados { get; set; }
    }
}
