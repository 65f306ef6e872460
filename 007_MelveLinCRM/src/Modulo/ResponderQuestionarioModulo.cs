using System;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Answering of questionnaires from the CRM, the sales flow and the vehicle release checklist:
    /// the pick lists of the answer screen, the default questionnaire of the dealership, the
    /// rescheduling of the contact and the writing of the vehicle answers (FAT_CHECK_RESPOSTA and
    /// its items).
    /// </summary>
    public class ResponderQuestionarioModulo : BaseModulo
    {
        public ResponderQuestionarioModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        #region Seleções

        public SelRegistro SelecionaContato(FatClienteContatoSelRegistro pFiltro)
        {
            return FatClienteContatoModulo.SelRegistroBuscaContatoQuestionario(pFiltro);
        }

        public SelRegistro SelecionaMotivo(GerMotivoSelRegistro pFiltro)
        {
            return GerMotivoModulo.SelRegistroMotivoQuestionario(pFiltro);
        }

        public SelRegistro SelecionaNroOS(OfiOrdemServicoSelRegistro pFiltro)
        {
            return OfiOrdemServicoModulo.SelRegistroOSQuestionarioAgenda(pFiltro);
        }

        public SelRegistro SelecionaPlacaQuestionario(OfiFichaProprietarioSelRegistro pFiltro)
        {
            return OfiFichaProprietarioModulo.SelRegistroPlacaQuestionario(pFiltro);
        }

        public SelRegistro SelecionaVeiculoQuestionario(VeiVeiculoSelRegistro pFiltro)
        {
            return VeiVeiculoModulo.SelRegistroVeiculoQuestionario(pFiltro);
        }

        public SelRegistro SelecionaContatoPeca(FatMovimentoCapaSelRegistro pFiltro)
        {
            return FatMovimentoCapaModulo.SelecionaContatoPeca(pFiltro);
        }

        #endregion

        /// <summary>
        /// The default questionnaire of the dealership (CAC_PARAMETRO.RSE_QUESTIONARIO_PADRAO); 0
        /// when the dealership has no CRM parameters or no default.
        /// </summary>
        public int GetQuestionarioPadrao(int empresa, int revenda)
        {
            var parametros = new CacContatoFAAModulo().BuscaCacParametros(empresa, revenda);
            return parametros?.QuestionarioPadrao ?? 0;
        }

        #region Respostas

        /// <summary>
        /// Rewrites an answer already recorded: its items are replaced by the ones sent.
        /// </summary>
        public void PutRespostaQuestionario(CacRespostaQuestModel model)
        {
            if (!model.Resposta.HasValue)
                throw new BeltaroException("Resposta do questionário não informada.", null, 412);

            model.Data ??= DateTime.Now;
            new FatCheckRespostaModulo(DbContext).AlteraRespostaQuestionarioVeiculo(model);
        }

        /// <summary>
        /// Records a new answer; its number is taken from the sequence and written back on the
        /// model.
        /// </summary>
        public void PostRespostaQuestionario(CacRespostaQuestModel model)
        {
            model.Data ??= DateTime.Now;
            new FatCheckRespostaModulo(DbContext).InsereRespostaQuestionarioVeiculo(model);
        }

        /// <summary>
        /// Saves the release checklist of the vehicle: a new answer when none is given yet, else
        /// the change of the one given.
        /// </summary>
        public void GravarCheckListVeiculo(CacRespostaQuestModel model)
        {
            if (model.Resposta.GetValueOrDefault() > 0)
                PutRespostaQuestionario(model);
            else
                PostRespostaQuestionario(model);
        }

        #endregion

        /// <summary>
        /// Records the follow-up action of the rescheduling and moves the contact's next-contact
        /// date to the one chosen, both in one transaction.
        /// </summary>
        public void ReagendamentoDeContato(CacProvidenciaCompletaModel model)
        {
            if (!model.DtaNovoContato.HasValue)
                throw new BeltaroException("Informe a data do novo contato.", null, 412);

            var transacao = DbContext.BeginTrasaction();
            try
            {
                new CacProvidenciaModulo(DbContext).CriaRegistroCacProvidencia(model, transacao);
                new CacContatoModulo(DbContext).ReagendaContato(model.Empresa, model.Revenda, model.Contato, model.DtaNovoContato.Value, transacao);
                DbContext.CommitTransaction(transacao);
            }
            catch
            {
                DbContext.RollbackTransaction(transacao);
                throw;
            }
        }
    }
}
