using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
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
        private readonly ScaPecaModulo scaPecaModulo;
        private readonly ScaOrdemServicoModulo scaOrdemServicoModulo;

        public ScaPecaService() : this(null) { }

        public ScaPecaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaPecaModulo = new ScaPecaModulo(DbContext);
            scaOrdemServicoModulo = new ScaOrdemServicoModulo();
        }

        private ScaPecaDados DadosPeca(ScaOsEnviarPendente OSenviar)
        {
            var peca = scaPecaModulo.SelecionaPecaDados(OSenviar.Sequencia);
            if (peca == null)
                Obrigatorio(null, "Peça", OSenviar.Sequencia);
            return peca;
        }

        private string RecursoParts(ScaOsEnviarPendente OSenviar, ScaPecaDados peca)
        {
            var workOrderId = Obrigatorio(scaOrdemServicoModulo.SelecionaOrdemServico(OSenviar.Sequencia)?.WorkorderId, "Work order", OSenviar.Sequencia);
            return "workorders/" + workOrderId + "/jobs/" + Obrigatorio(peca.JobId, "Job", OSenviar.Sequencia) + "/parts";
        }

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
            var resposta = EnviaDigitalDealer(param, Method.POST, RecursoParts(OSenviar, peca), CorpoPart(peca));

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
            return EnviaDigitalDealer(param, Method.PUT, RecursoParts(OSenviar, peca) + "/" + Obrigatorio(peca.PartId, "Part", OSenviar.Sequencia), CorpoPart(peca));
        }

        public string ExcluiPeca(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var peca = DadosPeca(OSenviar);
            return EnviaDigitalDealer(param, Method.DELETE, RecursoParts(OSenviar, peca) + "/" + Obrigatorio(peca.PartId, "Part", OSenviar.Sequencia));
        }

        public string SelecionaPecas(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            return EnviaDigitalDealer(param, Method.GET, RecursoParts(OSenviar, DadosPeca(OSenviar)));
        }

        public string SelecionaPeca(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var peca = DadosPeca(OSenviar);
            return EnviaDigitalDealer(param, Method.GET, RecursoParts(OSenviar, peca) + "/" + Obrigatorio(peca.PartId, "Part", OSenviar.Sequencia));
        }
    }
}
