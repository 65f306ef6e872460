/*
 * One response row named by Categoria, SubCategoria and Item. It holds decimal Vencidas and Total
 * amounts and a list of titled values in TotalPorData.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaDadosResponseModel
    {
        public List<FinFluxoDeCaixaTabelaDeDadosItemModel> TotalPorData { get; set; }
        public decimal Vencidas { get; set; }
        public decimal Total { get; set; }
        public string Categoria { get; set; }
        public string SubCategoria { get; set; }
        public string Item { get; set; }
    }
}
