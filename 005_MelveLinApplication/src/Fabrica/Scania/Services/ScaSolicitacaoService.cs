using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Enum;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Requests.Fabrica.Scania;
using RestSharp;
using System.Collections.Generic;
using System.Data;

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

        /// <summary>
        /// Kafka side: reads the job origem.Id of the event's work order; an answer other than 2xx
        /// comes back in Erro.
        /// </summary>
        public ScaSolicitacoesResult SelecionaSolicitacao(ScaOrigemRequest origem, ScaParametroModel param)
        {
            return ConsultaDigitalDealer(param, Method.GET, RecursoJobEvento(origem, origem.Id), erro => new ScaSolicitacoesResult { Erro = erro });
        }

        /// <summary>
        /// Kafka side: reads the maintenance detail of the job origem.Id; an answer other than 2xx
        /// comes back in Erro.
        /// </summary>
        public ScaSolicitacaoMaintenanceResult SelecionaSolicitacaoMaintenance(ScaOrigemRequest origem, ScaParametroModel param)
        {
            return ConsultaDigitalDealer(param, Method.GET, RecursoJobEvento(origem, origem.Id) + "/maintenance", erro => new ScaSolicitacaoMaintenanceResult { Erro = erro });
        }

        /// <summary>
        /// Sends the request again as a new job on the work order now kept for its attendance (after
        /// the old work order was deleted in the DD) and returns the new job id. The local row keeps
        /// its old job id; the caller pairs old and new in the cancellation record.
        /// </summary>
        public string RegravaSolicitacao(ScaSolicitacaoCreateModel solicitacao, ScaParametroModel param, IDbTransaction transaction = null)
        {
            var workOrderId = WorkOrderIdAtendimento((long)solicitacao.SeqAtendimento, transaction);
            return IdCriado(EnviaDigitalDealer(param, Method.POST, "workorders/" + workOrderId + "/jobs", CorpoJob(solicitacao)));
        }

        public List<ScaSolicitacaoCreateModel> SelecionaSolicitacaoCreateRequest(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return scaSolicitacaoModulo.SelecionaSolicitacaoCreateRequest(empresa, revenda, contato, transaction);
        }

        public ScaOfiSolicitacaoModel ObterRegistroScaOfiSolicitacao(long seqAtendimento, string jobId, IDbTransaction transaction = null)
        {
            return scaSolicitacaoModulo.ObterRegistroScaOfiSolicitacao(seqAtendimento, jobId, transaction);
        }

        public List<ScaOfiSolicitacaoModel> ObterListaScaOfiSolicitacaoPorSeq(long seqAtendimento, IDbTransaction transaction = null)
        {
            return scaSolicitacaoModulo.ObterListaScaOfiSolicitacaoPorSeq(seqAtendimento, transaction);
        }

        public ScaOfiSolicitacaoModel ObterScaOfiSolicitacaoPorTipoDescricao(long seqAtendimento, string tipoServico, string desSolicitacao, IDbTransaction transaction = null)
        {
            return scaSolicitacaoModulo.ObterScaOfiSolicitacaoPorTipoDescricao(seqAtendimento, tipoServico, desSolicitacao, transaction);
        }

        public string AtualizaJobId(ScaOfiSolicitacaoModel job, IDbTransaction transaction = null)
        {
            return scaSolicitacaoModulo.AtualizaJobId(job, transaction);
        }

        public string CriaRegistroScaOfiSolicitacao(ScaOfiSolicitacaoModel registro, IDbTransaction transaction = null)
        {
            return scaSolicitacaoModulo.CriaRegistroScaOfiSolicitacao(registro, transaction);
        }

        public string AlteraRegistroScaOfiSolicitacao(ScaOfiSolicitacaoModel registro, ScaOfiSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return scaSolicitacaoModulo.AlteraRegistroScaOfiSolicitacao(registro, identificadorRegistro, transaction);
        }
    }
}
