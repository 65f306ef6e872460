using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Enum;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using RestSharp;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Digital Dealer calls for the jobs (the DMS requests, OFI_SOLICITACAO) of a work order:
    /// resource workorders/{workOrderId}/jobs/{jobId}. The job id is kept in
    /// SCA_OFI_SOLICITACAO.JOB_ID.
    /// </summary>
    public class ScaSolicitacaoService : ScaDigitalDealerService
    {
        private readonly ScaSolicitacaoModulo scaSolicitacaoModulo;
        private readonly ScaOrdemServicoModulo scaOrdemServicoModulo;

        public ScaSolicitacaoService() : this(null) { }

        public ScaSolicitacaoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaSolicitacaoModulo = new ScaSolicitacaoModulo(DbContext);
            scaOrdemServicoModulo = new ScaOrdemServicoModulo();
        }

        private string RecursoJob(ScaOsEnviarPendente OSenviar)
        {
            var workOrderId = Obrigatorio(scaOrdemServicoModulo.SelecionaOrdemServico(OSenviar.Sequencia)?.WorkorderId, "Work order", OSenviar.Sequencia);
            var jobId = Obrigatorio(scaSolicitacaoModulo.SelecionaIdSolicitacao(OSenviar.Sequencia), "Job", OSenviar.Sequencia);
            return "workorders/" + workOrderId + "/jobs/" + jobId;
        }

        private static object CorpoJob(ScaSolicitacaoCreateModel solicitacao)
        {
            return new
            {
                externalReference = solicitacao.NroSolicitacao.ToString(),
                description = solicitacao.DesSolicitacao,
                mainGroup = solicitacao.MainGroup,
                subGroup = solicitacao.SubGroup
            };
        }

        /// <summary>
        /// Creates the job under the work order and keeps the id the API returns.
        /// </summary>
        public string CriaSolicitacao(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var solicitacao = scaSolicitacaoModulo.SelecionaSolicitacaoCreateRequest(OSenviar.Sequencia);
            if (solicitacao == null)
                Obrigatorio(null, "Solicitação", OSenviar.Sequencia);

            var resposta = EnviaDigitalDealer(param, Method.POST, "workorders/" + Obrigatorio(solicitacao.WorkOrderId, "Work order", OSenviar.Sequencia) + "/jobs", CorpoJob(solicitacao));

            // The stored row keeps its type and reference; only the job id changes.
            var registro = scaSolicitacaoModulo.ObterRegistroScaOfiSolicitacao(new ScaOfiSolicitacaoBaseModel { SeqAtendimento = (int)solicitacao.SeqAtendimento, SeqSolicitacao = solicitacao.SeqSolicitacao })
                           ?? new ScaOfiSolicitacaoModel { SeqAtendimento = (int)solicitacao.SeqAtendimento, SeqSolicitacao = solicitacao.SeqSolicitacao, NroSolicitacao = solicitacao.NroSolicitacao };
            registro.JobId = IdCriado(resposta);
            return scaSolicitacaoModulo.AtualizaJobId(registro);
        }

        /// <summary>
        /// Sends the request's dates (start and end of the work) to prepare the job.
        /// </summary>
        public string PreparaSolicitacao(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var datas = scaSolicitacaoModulo.SelecionaDatasSolicitacao(OSenviar);
            return EnviaDigitalDealer(param, Method.PUT, RecursoJob(OSenviar) + "/prepare", datas);
        }

        public string ExcluiSolicitacao(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            return EnviaDigitalDealer(param, Method.DELETE, RecursoJob(OSenviar));
        }

        public string AlteraSolicitacao(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var solicitacao = scaSolicitacaoModulo.SelecionaSolicitacaoCreateRequest(OSenviar.Sequencia);
            if (solicitacao == null)
                Obrigatorio(null, "Solicitação", OSenviar.Sequencia);
            return EnviaDigitalDealer(param, Method.PUT, RecursoJob(OSenviar), CorpoJob(solicitacao));
        }

        public string SelecionaSolicitacoes(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var workOrderId = Obrigatorio(scaOrdemServicoModulo.SelecionaOrdemServico(OSenviar.Sequencia)?.WorkorderId, "Work order", OSenviar.Sequencia);
            return EnviaDigitalDealer(param, Method.GET, "workorders/" + workOrderId + "/jobs");
        }

        public string SelecionaSolicitacao(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            return EnviaDigitalDealer(param, Method.GET, RecursoJob(OSenviar));
        }

        public string SelecionaSolicitacaoMaintenance(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            return EnviaDigitalDealer(param, Method.GET, RecursoJob(OSenviar) + "/maintenance");
        }

        public string SelecionaSolicitacaoPlanning(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            return EnviaDigitalDealer(param, Method.GET, RecursoJob(OSenviar) + "/planning");
        }
    }
}
