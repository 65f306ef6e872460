/*
 * Sends the part lines of a work-order job to the Digital Dealer API and records their remote ids
 * locally. Each outgoing call loads the part row for the pending sequence in DadosPeca and builds
 * the path from the work order's WorkorderId and the part's JobId. It then hands the method, the
 * path and, for writes, the CorpoPart body to EnviaDigitalDealer of the base class. CriaPeca
 * stores the returned id as PartId, and the update, delete and single-part read all need that
 * stored id, so a part must be created before those calls. The remaining methods forward to
 * ScaPecaModulo.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Requests.Fabrica.Scania;
using System.Collections.Generic;
using System.Data;
using RestSharp;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Digital Dealer calls for the part lines (OFI_PECA_SOLICITADA) of a job: resource
    /// workorders/{workOrderId}/jobs/{jobId}/parts/{partId}. The part id is kept in
    /// SCA_OFI_PECA_OS.PART_ID.
    /// </summary>
    public class ScaPecaService : ScaDigitalDealerService
    {
        /// <summary>
        /// Built on the DbContext the base class exposes, so local part reads and AtualizaPartId
        /// share that context.
        /// </summary>
        private readonly ScaPecaModulo scaPecaModulo;
        /// <summary>
        /// Built without a context and used in this class only to read a sequence's WorkorderId.
        /// </summary>
        private readonly ScaOrdemServicoModulo scaOrdemServicoModulo;

        /// <summary>
        /// Chains to the context constructor with null, so the base class receives null as its
        /// context.
        /// </summary>
        public ScaPecaService() : this(null) { }

        public ScaPecaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaPecaModulo = new ScaPecaModulo(DbContext);
            scaOrdemServicoModulo = new ScaOrdemServicoModulo();
        }

        /// <summary>
        /// Loads the part row for the pending sequence. A missing row is passed to Obrigatorio as
        /// null under the label "Peça" with the sequence, the same check that guards each id in the
        /// path.
        /// </summary>
        private ScaPecaDados DadosPeca(ScaOsEnviarPendente OSenviar)
        {
            var peca = scaPecaModulo.SelecionaPecaDados(OSenviar.Sequencia);
            if (peca == null)
                Obrigatorio(null, "Peça", OSenviar.Sequencia);
            return peca;
        }

        private string RecursoParts(ScaOsEnviarPendente OSenviar, ScaPecaDados peca)
        {
            // The null-conditional turns a missing work order into a null WorkorderId, so
            // Obrigatorio checks it under "Work order" instead of a NullReferenceException being
            // raised here.
            var workOrderId = Obrigatorio(scaOrdemServicoModulo.SelecionaOrdemServico(OSenviar.Sequencia)?.WorkorderId, "Work order", OSenviar.Sequencia);
            // With WorkorderId 100 and JobId 7 the path is workorders/100/jobs/7/parts.
            // Single-part calls append /{PartId}.
            return "workorders/" + workOrderId + "/jobs/" + Obrigatorio(peca.JobId, "Job", OSenviar.Sequencia) + "/parts";
        }

        /// <summary>
        /// Anonymous object used as the request body. externalReference is NroLancamento as text,
        /// so 123 is sent as "123", and labourId ties the part to its labour line.
        /// </summary>
        private static object CorpoPart(ScaPecaDados peca)
        {
            return new
            {
                externalReference = peca.NroLancamento.ToString(),
                partNumber = peca.ItemEstoquePub,
                description = peca.DesItemEstoque,
                quantity = peca.Quantidade,
                labourId = peca.LabourId
            };
        }

        /// <summary>
        /// Creates the part line under the job and keeps the id the API returns.
        /// </summary>
        public string CriaPeca(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var peca = DadosPeca(OSenviar);
            // The POST answer is kept so that IdCriado can read the id of the new line from it.
            var resposta = EnviaDigitalDealer(param, Method.POST, RecursoParts(OSenviar, peca), CorpoPart(peca));

            // The row written carries the part's keys and sent values plus the new PartId.
            // CriaPeca returns the string result of this local write, not the API answer.
            return scaPecaModulo.AtualizaPartId(new ScaOfiPecaOsModel
            {
                SeqAtendimento = (int)peca.SeqAtendimento,
                SeqSolicitacao = peca.SeqSolicitacao,
                SeqPeca = peca.SeqPeca,
                NroLancamento = peca.NroLancamento,
                ItemEstoquePub = peca.ItemEstoquePub,
                DesItemEstoque = peca.DesItemEstoque,
                Quantidade = peca.Quantidade,
                LabourId = peca.LabourId,
                PartId = IdCriado(resposta)
            });
        }

        public string AlteraPeca(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var peca = DadosPeca(OSenviar);
            // PUT goes to .../parts/{PartId}. A part without a stored PartId is checked by
            // Obrigatorio under "Part" before the request is built.
            return EnviaDigitalDealer(param, Method.PUT, RecursoParts(OSenviar, peca) + "/" + Obrigatorio(peca.PartId, "Part", OSenviar.Sequencia), CorpoPart(peca));
        }

        public string ExcluiPeca(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var peca = DadosPeca(OSenviar);
            // DELETE takes no body, so CorpoPart is not passed.
            return EnviaDigitalDealer(param, Method.DELETE, RecursoParts(OSenviar, peca) + "/" + Obrigatorio(peca.PartId, "Part", OSenviar.Sequencia));
        }

        public string SelecionaPecas(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            // Lists all parts of the job. The part row is still loaded because its JobId builds
            // the path.
            return EnviaDigitalDealer(param, Method.GET, RecursoParts(OSenviar, DadosPeca(OSenviar)));
        }

        public string SelecionaPeca(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var peca = DadosPeca(OSenviar);
            return EnviaDigitalDealer(param, Method.GET, RecursoParts(OSenviar, peca) + "/" + Obrigatorio(peca.PartId, "Part", OSenviar.Sequencia));
        }
        /// <summary>
        /// Kafka side: reads the part origem.Id of the event's job; an answer other than 2xx comes
        /// back in Erro.
        /// </summary>
        public ScaPecasResult SelecionaPeca(ScaOrigemRequest origem, ScaParametroModel param)
        {
            // The path is the event job from RecursoJobEvento plus /parts/{origem.Id}. The lambda
            // builds the result that carries the error text.
            return ConsultaDigitalDealer(param, Method.GET, RecursoJobEvento(origem) + "/parts/" + Obrigatorio(origem.Id, "Part", origem.Sequencia), erro => new ScaPecasResult { Erro = erro });
        }

        /// <summary>
        /// Sends the part again on its re-sent job and returns the new part id. The local row keeps
        /// its old id; the caller pairs old and new in the cancellation record.
        /// </summary>
        public string RegravaPeca(ScaPecaDados peca, ScaParametroModel param, IDbTransaction transaction = null)
        {
            // RecursoJobRegravado finds the re-sent job from SeqAtendimento and the old JobId
            // inside the caller's transaction. Nothing is written locally here.
            return IdCriado(EnviaDigitalDealer(param, Method.POST, RecursoJobRegravado(peca.SeqAtendimento, peca.JobId, transaction) + "/parts", CorpoPart(peca)));
        }

        /// <summary>
        /// From here on each method forwards to the part module, passing the caller's transaction
        /// along.
        /// </summary>
        public List<ScaPecaDados> SelecionaPecaDadosPorSeq(long seqAtendimento, int seqSolicitacao, IDbTransaction transaction = null)
        {
            return scaPecaModulo.SelecionaPecaDadosPorSeq(seqAtendimento, seqSolicitacao, transaction);
        }

        public ScaOfiPecaOsModel ObterRegistroScaOfiPecaOs(long seqAtendimento, int seqSolicitacao, string partId, IDbTransaction transaction = null)
        {
            return scaPecaModulo.ObterRegistroScaOfiPecaOs(seqAtendimento, seqSolicitacao, partId, transaction);
        }

        public ScaOfiPecaOsModel ObterRegistroScaOfiPecaOsLabourId(long seqAtendimento, int seqSolicitacao, string labourId, IDbTransaction transaction = null)
        {
            return scaPecaModulo.ObterRegistroScaOfiPecaOsLabourId(seqAtendimento, seqSolicitacao, labourId, transaction);
        }

        public List<ScaOfiPecaOsModel> ObterRegistroScaOfiPecaOsPorSeq(long seqAtendimento, int seqSolicitacao, IDbTransaction transaction = null)
        {
            return scaPecaModulo.ObterRegistroScaOfiPecaOsPorSeq(seqAtendimento, seqSolicitacao, transaction);
        }

        public ScaOfiPecaOsModel ObterRegistroScaOfiPecaOsPorCodigoQuantidade(long seqAtendimento, int seqSolicitacao, string itemEstoquePub, double quantidade, IDbTransaction transaction = null)
        {
            return scaPecaModulo.ObterRegistroScaOfiPecaOsPorCodigoQuantidade(seqAtendimento, seqSolicitacao, itemEstoquePub, quantidade, transaction);
        }

        public string CriaRegistroScaOfiPecaOs(ScaOfiPecaOsModel registro, IDbTransaction transaction = null)
        {
            return scaPecaModulo.CriaRegistroScaOfiPecaOs(registro, transaction);
        }

        /// <summary>
        /// The identifier type is written with its full namespace so the name binds to that exact
        /// model.
        /// </summary>
        public string AlteraRegistroScaOfiPecaOs(ScaOfiPecaOsModel registro, MelveLin.DTO.Results.Fabrica.Ixrano.ScaOfiPecaOsBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return scaPecaModulo.AlteraRegistroScaOfiPecaOs(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The same write CriaPeca makes, except that here it joins the caller's transaction when
        /// one is given.
        /// </summary>
        public string AtualizaPartId(ScaOfiPecaOsModel peca, IDbTransaction transaction = null)
        {
            return scaPecaModulo.AtualizaPartId(peca, transaction);
        }
    }
}
