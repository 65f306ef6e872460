/*
 * Period filter for one Empresa and Revenda, with start and end given as separate years and
 * months; nested in the partial ToyPlanilhaDiasEstoqueTaxaAtendimentoModel.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public partial class ToyPlanilhaDiasEstoqueTaxaAtendimentoModel
    {
        public class ToyPlanilhaDiasEstoqueTaxaAtendimentoFiltros
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int AnoInicial { get; set; }
            public int AnoFinal { get; set; }
            public int MesInicial { get; set; }
            public int MesFinal { get; set; }
        }
    }
}
