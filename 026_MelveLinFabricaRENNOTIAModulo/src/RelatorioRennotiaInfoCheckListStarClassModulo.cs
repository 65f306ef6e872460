/*
 * Produces two checklist reports from one request, a summary and an analytic one, each returned as
 * bytes. GeraRelatorioResumo and GeraRelatorioAnalitico each rebuild their own data set as a fresh
 * instance before rendering it. Each data set gets three tables: the request itself as header, the
 * dealer information looked up by company and dealer, and the rows from the service-order module
 * the caller passes in. The dealer module is built in the constructor from the context and shared
 * by both reports.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RelatorioRennotiaInfoCheckListStarClassModulo : BaseModulo
    {
        private const string NOME_RELATORIO_RESUMO = "RENNOTIAInfoCheckListStarClassResumo";
        private const string NOME_RELATORIO_AMALITICO = "RENNOTIAInfoCheckListStarClassAnalitico";

        /// <summary>
        /// Replaced with a new instance on every summary population, so rows from an earlier call
        /// are not kept.
        /// </summary>
        private RENNOTIAInfoCheckListStarClassResumoDS dataSetResumo;
        /// <summary>
        /// Replaced with a new instance on every analytic population; the parameterless
        /// GeraRelatorioAnalitico overload renders whatever this holds.
        /// </summary>
        private RENNOTIAInfoCheckListStarClassAnaliticoDS dataSetAnalitico;

        private readonly GerRevendaModulo gerRevendaModulo;

        public RelatorioRennotiaInfoCheckListStarClassModulo()
        {
            // Built from DbContext, so the dealer lookups use the same context as this module.
            gerRevendaModulo = new GerRevendaModulo(DbContext);
        }

        public RelatorioRennotiaInfoCheckListStarClassModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            gerRevendaModulo = new GerRevendaModulo(DbContext);
        }

        /// <summary>
        /// Populates the summary data set and renders it under the summary report name.
        /// </summary>
        public byte[] GeraRelatorioResumo(InfoCheckListStarClassRequest request, IOfiOrdemServicoModulo ofiOrdemServicoModulo)
        {
            PopulaDataSetResumo(request, ofiOrdemServicoModulo);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO_RESUMO, dataSetResumo);
        }

        /// <summary>
        /// Populates the analytic data set and renders it under the analytic report name.
        /// </summary>
        public byte[] GeraRelatorioAnalitico(InfoCheckListStarClassRequest request, IOfiOrdemServicoModulo ofiOrdemServicoModulo)
        {
            PopulaDataSetAnalitico(request, ofiOrdemServicoModulo);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO_AMALITICO, dataSetAnalitico);
        }

        private void PopulaDataSetResumo(InfoCheckListStarClassRequest request, IOfiOrdemServicoModulo ofiOrdemServicoModulo)
        {
            dataSetResumo = new RENNOTIAInfoCheckListStarClassResumoDS();

            var dadosRevenda = gerRevendaModulo.ObterInformacoesRevenda(request.Empresa, request.Revenda);
            // The rows come from the module the caller supplies; ToArray below enumerates them
            // once when they are inserted.
            var dadosRelatorio = ofiOrdemServicoModulo.ObterDadosResumoCheckListStarClass(request);

            // The request object itself becomes the header row, so the report reads its filter
            // values straight from the request's properties.
            GerenciadorDataSet.Insere(dataSetResumo.dadosCabecalho, request);
            GerenciadorDataSet.Insere(dataSetResumo.dadosRevenda, dadosRevenda);
            GerenciadorDataSet.Insere(dataSetResumo.dadosRelatorio, dadosRelatorio.ToArray());
        }

        private void PopulaDataSetAnalitico(InfoCheckListStarClassRequest request, IOfiOrdemServicoModulo ofiOrdemServicoModulo)
        {
            dataSetAnalitico = new RENNOTIAInfoCheckListStarClassAnaliticoDS();

            var dadosRevenda = gerRevendaModulo.ObterInformacoesRevenda(request.Empresa, request.Revenda);
            // Same steps as the summary; only the service-order query and the target data set
            // differ.
            var dadosRelatorio = ofiOrdemServicoModulo.ObterDadosAnaliticoCheckListStarClass(request);

            GerenciadorDataSet.Insere(dataSetAnalitico.dadosCabecalho, request);
            GerenciadorDataSet.Insere(dataSetAnalitico.dadosRevenda, dadosRevenda);
            GerenciadorDataSet.Insere(dataSetAnalitico.dadosRelatorio, dadosRelatorio.ToArray());
        }

        public byte[] GeraRelatorioAnalitico(InfoCheckListStarClassRequest request)
        {
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO_AMALITICO, dataSetAnalitico);
        }
    }
}
