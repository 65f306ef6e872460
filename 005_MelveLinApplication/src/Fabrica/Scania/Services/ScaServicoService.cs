/*
 * Sends the labour lines of a work-order job to the Digital Dealer API and keeps their remote ids
 * in the local table. Paths are built from the work order's WorkorderId and a JobId, which is
 * taken from the loaded labour row or, when that row is absent, read by sequence. CriaServico
 * posts the CorpoLabour body and stores the returned id as LabourId. The update, delete and single
 * reads then need that id, taken from the row or read by sequence. The other methods forward to
 * ScaServicoModulo.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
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
    /// Digital Dealer calls for the labour lines (OFI_SERVICO_SOLICITADO) of a job: resource
    /// workorders/{workOrderId}/jobs/{jobId}/labours/{labourId}. The labour id is kept in
    /// SCA_OFI_SERVICO_OS.LABOUR_ID.
    /// </summary>
    public class ScaServicoService : ScaDigitalDealerService
    {
        /// <summary>
        /// Built on the base class DbContext, so local labour reads and writes share it.
        /// </summary>
        private readonly ScaServicoModulo scaServicoModulo;
        /// <summary>
        /// Built without a context and used here only to fetch the WorkorderId of a sequence.
        /// </summary>
        private readonly ScaOrdemServicoModulo scaOrdemServicoModulo;

        /// <summary>
        /// Chains with null, so the base class receives a null context.
        /// </summary>
        public ScaServicoService() : this(null) { }

        public ScaServicoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaServicoModulo = new ScaServicoModulo(DbContext);
            scaOrdemServicoModulo = new ScaOrdemServicoModulo();
        }

        /// <summary>
        /// servico may be null, as in the delete and read calls, which never load the labour row.
        /// </summary>
        private string RecursoLabours(ScaOsEnviarPendente OSenviar, ScaServicoModel servico)
        {
            var workOrderId = Obrigatorio(scaOrdemServicoModulo.SelecionaOrdemServico(OSenviar.Sequencia)?.WorkorderId, "Work order", OSenviar.Sequencia);
            // With no loaded row, or a row without JobId, the JobId is read by sequence.
            // Obrigatorio checks whatever value results under "Job".
            var jobId = Obrigatorio(servico?.JobId ?? scaServicoModulo.SelecionaJobId(OSenviar.Sequencia), "Job", OSenviar.Sequencia);
            // With WorkorderId 100 and JobId 7 this gives workorders/100/jobs/7/labours.
            return "workorders/" + workOrderId + "/jobs/" + jobId + "/labours";
        }

        /// <summary>
        /// A missing labour row is passed to Obrigatorio as null under the label "Serviço" together
        /// with the sequence.
        /// </summary>
        private ScaServicoModel DadosServico(ScaOsEnviarPendente OSenviar)
        {
            var servico = scaServicoModulo.SelecionaDadosServico(OSenviar.Sequencia);
            if (servico == null)
                Obrigatorio(null, "Serviço", OSenviar.Sequencia);
            return servico;
        }

        /// <summary>
        /// The request body. code is MaoDeObra, and mainGroup and subGroup carry the row's groups.
        /// externalReference is NroLancamento as text.
        /// </summary>
        private static object CorpoLabour(ScaServicoModel servico)
        {
            return new
            {
                externalReference = servico.NroLancamento.ToString(),
                code = servico.MaoDeObra,
                description = servico.Descricao,
                quantity = servico.Quantidade,
                mainGroup = servico.MainGroup,
                subGroup = servico.SubGroup
            };
        }

        /// <summary>
        /// Creates the labour line under the job and keeps the id the API returns.
        /// </summary>
        public string CriaServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var servico = DadosServico(OSenviar);
            // Keeps the POST answer so that IdCriado can extract the new labour id.
            var resposta = EnviaDigitalDealer(param, Method.POST, RecursoLabours(OSenviar, servico), CorpoLabour(servico));

            // Saves the new LabourId with the row's keys and groups. The result of this local
            // write is what CriaServico returns.
            return scaServicoModulo.AtualizaLabourId(new ScaOfiServicoOsModel
            {
                SeqAtendimento = servico.SeqAtendimento,
                SeqSolicitacao = servico.SeqSolicitacao,
                SeqServico = servico.SeqServico,
                NroLancamento = servico.NroLancamento,
                Maingroup = servico.MainGroup,
                Subgroup = servico.SubGroup,
                LabourId = IdCriado(resposta)
            });
        }

        public string AlteraServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var servico = DadosServico(OSenviar);
            // Prefers the LabourId on the loaded row and falls back to reading it by sequence.
            // Obrigatorio checks the result under "Labour".
            var labourId = Obrigatorio(servico.LabourId ?? scaServicoModulo.SelecionaLabourId(OSenviar.Sequencia), "Labour", OSenviar.Sequencia);
            return EnviaDigitalDealer(param, Method.PUT, RecursoLabours(OSenviar, servico) + "/" + labourId, CorpoLabour(servico));
        }

        public string ExcluiServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            // The id is always read by sequence here, and the labour row is not loaded.
            var labourId = Obrigatorio(scaServicoModulo.SelecionaLabourId(OSenviar.Sequencia), "Labour", OSenviar.Sequencia);
            // A null servico makes RecursoLabours read the JobId by sequence. DELETE sends no
            // body.
            return EnviaDigitalDealer(param, Method.DELETE, RecursoLabours(OSenviar, null) + "/" + labourId);
        }

        public string SelecionaServicos(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            // Lists every labour of the job, which is found by sequence.
            return EnviaDigitalDealer(param, Method.GET, RecursoLabours(OSenviar, null));
        }

        public string SelecionaServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var labourId = Obrigatorio(scaServicoModulo.SelecionaLabourId(OSenviar.Sequencia), "Labour", OSenviar.Sequencia);
            return EnviaDigitalDealer(param, Method.GET, RecursoLabours(OSenviar, null) + "/" + labourId);
        }
        /// <summary>
        /// Kafka side: reads the labour origem.Id of the event's job; an answer other than 2xx comes
        /// back in Erro.
        /// </summary>
        public ScaServicoResult SelecionaServico(ScaOrigemRequest origem, ScaParametroModel param)
        {
            // The path is the event job from RecursoJobEvento plus /labours/{origem.Id}. The
            // lambda wraps the error text in the result.
            return ConsultaDigitalDealer(param, Method.GET, RecursoJobEvento(origem) + "/labours/" + Obrigatorio(origem.Id, "Labour", origem.Sequencia), erro => new ScaServicoResult { Erro = erro });
        }

        /// <summary>
        /// Sends the labour again on its re-sent job and returns the new labour id. The local row
        /// keeps its old id; the caller pairs old and new in the cancellation record.
        /// </summary>
        public string RegravaServico(ScaServicoModel servico, ScaParametroModel param, IDbTransaction transaction = null)
        {
            // Posts to the re-sent job that RecursoJobRegravado finds from SeqAtendimento and the
            // old JobId, inside the caller's transaction. The local row is not changed here.
            return IdCriado(EnviaDigitalDealer(param, Method.POST, RecursoJobRegravado(servico.SeqAtendimento, servico.JobId, transaction) + "/labours", CorpoLabour(servico)));
        }

        /// <summary>
        /// From here on each method forwards to the labour module together with the caller's
        /// transaction.
        /// </summary>
        public List<ScaServicoModel> SelecionaDadosServicoPorSeq(long seqAtendimento, int seqSolicitacao, IDbTransaction transaction = null)
        {
            return scaServicoModulo.SelecionaDadosServicoPorSeq(seqAtendimento, seqSolicitacao, transaction);
        }

        public ScaOfiServicoOsModel ObterRegistroScaOfiServicoOs(long seqAtendimento, int seqSolicitacao, string labourId, IDbTransaction transaction = null)
        {
            return scaServicoModulo.ObterRegistroScaOfiServicoOs(seqAtendimento, seqSolicitacao, labourId, transaction);
        }

        public List<ScaOfiServicoOsModel> ObterRegistroScaOfiServicoOsPorSeq(long seqAtendimento, int seqSolicitacao, IDbTransaction transaction = null)
        {
            return scaServicoModulo.ObterRegistroScaOfiServicoOsPorSeq(seqAtendimento, seqSolicitacao, transaction);
        }

        public ScaOfiServicoOsModel ObterRegistroScaOfiServicoOsPorServicoDescricao(long seqAtendimento, int seqSolicitacao, int servico, string descricao, IDbTransaction transaction = null)
        {
            return scaServicoModulo.ObterRegistroScaOfiServicoOsPorServicoDescricao(seqAtendimento, seqSolicitacao, servico, descricao, transaction);
        }

        public string CriaRegistroScaOfiServicoOs(ScaOfiServicoOsModel registro, IDbTransaction transaction = null)
        {
            return scaServicoModulo.CriaRegistroScaOfiServicoOs(registro, transaction);
        }

        /// <summary>
        /// The identifier type is named with its full namespace so it binds to that exact model.
        /// </summary>
        public string AlteraRegistroScaOfiServicoOs(ScaOfiServicoOsModel registro, MelveLin.DTO.Models.Fabrica.Ixrano.ScaOfiServicoOsBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return scaServicoModulo.AlteraRegistroScaOfiServicoOs(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The same write CriaServico makes, except that here it runs inside the caller's
        /// transaction when one is given.
        /// </summary>
        public string AtualizaLabourId(ScaOfiServicoOsModel servico, IDbTransaction transaction = null)
        {
            return scaServicoModulo.AtualizaLabourId(servico, transaction);
        }
    }
}
