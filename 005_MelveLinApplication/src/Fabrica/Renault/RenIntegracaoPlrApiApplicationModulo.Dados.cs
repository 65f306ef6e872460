using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Defaults of the import screen and of the scheduled loads: the parts group and default
        /// supplier from REN_PARAMETRO, the current year for the demand, and the day of the run as
        /// the window of the daily loads (the queries take the final date up to its last hour).
        /// The credit limit is loaded as a change ('N'), not as a new full load.
        /// </summary>
        public PlrApiDadosImportarResponse CarregaDadosImportar(PlrApiDadosImportarRequest pFiltro)
        {
            var parametros = renParametroModulo.ObterRenParametro(pFiltro.Empresa, pFiltro.Revenda);
            var dataAtual = funcoesGerais.DataHoraBD().Date;

            return new PlrApiDadosImportarResponse
            {
                AnoReferenciaDemanda = dataAtual.Year,
                DataBaseCalculoDemanda = dataAtual,
                ArquivoCarteiraDataInicial = dataAtual,
                ArquivoCarteiraDataFinal = dataAtual,
                VeiculoDataMovimentacaoInicial = dataAtual,
                VeiculoDataMovimentacaoFinal = dataAtual,
                OrdemServicoDataAberturaInicial = dataAtual,
                OrdemServicoDataAberturaFinal = dataAtual,
                LimiteCreditoDataInicial = dataAtual,
                LimiteCreditoDataFinal = dataAtual,
                LimiteCreditoCargaInicial = 'N',
                GrupoPecasPlrApi = parametros?.GrupoPecasPlrApi,
                FornecedorPadraoPlrApi = parametros?.FornecedorPadraoPlrApi ?? 0
            };
        }

        /// <summary>
        /// Date of the last PLR order written for the empresa/revenda (PEC_PEDIDO with the PA/PT
        /// prefixes of ProcessoGravarPedido); null when none was processed yet.
        /// </summary>
        public PlrApiDadosExportarResponse CarregaDadosExportar(PlrApiDadosExportarRequest pFiltro)
        {
            var dataProcessamento = DbContext.ObterScalar<System.DateTime?>(@"SELECT MAX(DTA_EMISSAO)
                                                                              FROM PEC_PEDIDO
                                                                             WHERE EMPRESA = :Empresa
                                                                               AND REVENDA = :Revenda
                                                                               AND (PEDIDO LIKE 'PA%' OR PEDIDO LIKE 'PT%')",
                                                                            new { pFiltro.Empresa, pFiltro.Revenda });

            return new PlrApiDadosExportarResponse { DataProcessamento = dataProcessamento };
        }
    }
}
