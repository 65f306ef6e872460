/*
 * Groups one budget record with its solicitations and three lists of part or service lines, plus a
 * flag that enables cancelling.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class DadosConsultaOrcamentoModel
    {
        public bool LiberaBotaoCancelar { get; set; }

        public OfiConsultaOrcamentoModel DadosOrcamento { get; set; }

        public List<SolicitacaoConsultaOrcamentoModel> ListaSolicitacoes { get; set; }

        /// <summary>
        /// Selected and committed parts share one element type and are told apart only by the list
        /// that holds them.
        /// </summary>
        public List<PecaSolicitacaoOrcamentoModel> ListaPecasSelecionadas { get; set; }

        public List<PecaSolicitacaoOrcamentoModel> ListaPecasComprometidas { get; set; }

        public List<ServicoPecaOrcamentoModel> ListaItensNaoAprovados { get; set; }
    }
}
