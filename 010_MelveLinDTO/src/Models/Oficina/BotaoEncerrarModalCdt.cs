/*
 * Carries what is needed to close a timing entry: the services still in progress and those already
 * launched, the order and mechanic, the end time, CDT parameters, user answers and the mechanic's
 * note. Its fields largely mirror DadosModalEncerrarCdt.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class BotaoEncerrarModalCdt
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public List<RetornaSqlOutrosServicosAnd> ServicosEmAndamento { get; set; }
        public int? NroOs { get; set; }
        /// <summary>
        /// HoraFinal is not nullable, unlike DataInicioCdt, so an unset end time reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime HoraFinal { get; set; }
        public int? CodigoMecanico { get; set; }
        public OfiParametroCDTModel ParametroCdt { get; set; }
        public List<RetornaOutrosServicosOs> ServicosLancados { get; set; }
        public string PerguntaPararTodosServicos { get; set; }
        public DateTime? DataInicioCdt { get; set; }
        public int NroLancamento { get; set; }
        public string PerguntaPecasNaoUtilizadas { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// Same type as the ServicosEmAndamento items, but a single value rather than a list.
        /// </summary>
        public RetornaSqlOutrosServicosAnd ServicoEmAndamentoSelecionado { get; set; }
        public int NroLancamentoOs { get; set; }
        public string ObservacaoMecanico { get; set; }
    }
}
