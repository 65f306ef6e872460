/*
 * Runs the Carga Análise load daily at 20:30 for each eligible pair; DiaExecucao null means no
 * weekday restriction.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi
{
    public class RenIntegracaoPlrApiServicesCargaAnalise : RenIntegracaoPlrApiServicesAbstract
    {
        private readonly TimeSpan _horarioExecucao = new TimeSpan(20, 30, 0);
        public RenIntegracaoPlrApiServicesCargaAnalise(ILogger<RenIntegracaoPlrApiServicesCargaAnalise> logger) : base(logger)
        {
        }
        public override string NomeProcesso => "Carga Análise";
        public override string IdentificacaoServico => nameof(RenIntegracaoPlrApiServicesCargaAnalise);
        public override TimeSpan HorarioExecucao => _horarioExecucao;
        public override EnumListaOperacoesRenaultPlrApi OperacoesRenaultPlrApi => EnumListaOperacoesRenaultPlrApi.CargaAnalise;
        public override DayOfWeek? DiaExecucao => null;
        /// <summary>
        /// Builds the request from the pair and its default parameters. The pair is sent as the
        /// single "empresa.revenda" selection, the supplier name comes from the first supplier
        /// lookup result, and DataBaseCalculoDemanda is passed through unchanged. Any exception
        /// thrown here is recorded as an error by the base class.
        /// </summary>
        public override async Task ExecutarProcessoEspecifico(int empresa, int revenda, PlrApiDadosImportarResponse parametrosDefault)
        {
            await _renIntegracaoPlrApi.RodarCargaAnaliseAsync(new PlrApiCargaAnaliseRequest()
            {
                Empresa = empresa,
                Revenda = revenda,
                CodFornecedor = parametrosDefault.FornecedorPadraoPlrApi,
                EmpresaRevendaSelecionados = $"{empresa}.{revenda}",
                GrupoPecasSelecionados = parametrosDefault.GrupoPecasPlrApi,
                NomeFornecedor = modulo.GetBuscaFornecedorCodigo(parametrosDefault.FornecedorPadraoPlrApi)[0].nome,
                DataBaseCalculoDemanda = parametrosDefault.DataBaseCalculoDemanda,
            });
        }
    }
}
