namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Whether the proposal menu entries for changing payment conditions and financial approval are
    /// enabled.
    /// </summary>
    public class ValidaPermissoesMenuPropostaResult
    {
        public bool AlteraCondicoesPagamentoHabilitado { get; set; }
        public bool AlteraAprovacaoFinanceiraHabilitado { get; set; }
    }
}
