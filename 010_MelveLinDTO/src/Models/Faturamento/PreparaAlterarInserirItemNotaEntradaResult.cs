
/*
 * Returns three nullable parts: note variables, control flags and a FatMovimentoItemEntradaModel
 * in ItemPreCriado. Callers must check each part for null.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PreparaAlterarInserirItemNotaEntradaResult
    {
        public VariaveisDinamicasItemNota? VariaveisDinamicas { get; set; }
        public VariaveisControleTelaItemNota? ControleTela { get; set; }
        public FatMovimentoItemEntradaModel? ItemPreCriado { get; set; }

    }
}
