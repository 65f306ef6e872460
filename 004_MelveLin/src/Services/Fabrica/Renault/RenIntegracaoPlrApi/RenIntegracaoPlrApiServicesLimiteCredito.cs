/*
 * Runs the credit limit load daily at 22:30, the last of the six scheduled times, for each
 * eligible pair.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi
{
    public class RenIntegracaoPlrApiServicesLimiteCredito : RenIntegracaoPlrApiServicesAbstract
    {
        private readonly TimeSpan _horarioExecucao = new TimeSpan(22, 30, 0);
        public RenIntegracaoPlrApiServicesLimiteCredito(ILogger<RenIntegracaoPlrApiServicesLimiteCredito> logger) : base(logger)
        {
        }
        public override string NomeProcesso => "Pós-vendas Limite de Crédito";
        public override string IdentificacaoServico => nameof(RenIntegracaoPlrApiServicesLimiteCredito);
        public override TimeSpan HorarioExecucao => _horarioExecucao;
        public override EnumListaOperacoesRenaultPlrApi OperacoesRenaultPlrApi => EnumListaOperacoesRenaultPlrApi.CargaLimiteCredito;
        public override DayOfWeek? DiaExecucao => null;
        /// <summary>
        /// Unlike the other loads, the initial-load flag and the date range are passed as they come
        /// from the defaults, without .Value, so a missing value does not throw in this method. The
        /// supplier name still comes from the first lookup result, and the pair is sent as the
        /// single "empresa.revenda" selection.
        /// </summary>
        public override async Task ExecutarProcessoEspecifico(int empresa, int revenda, PlrApiDadosImportarResponse parametrosDefault)
        {
            await _renIntegracaoPlrApi.RodarCargaLimiteCreditoAsync(new PlrApiCargaLimiteCreditoRequest()
            {
                Empresa = empresa,
                Revenda = revenda,
                CodFornecedor = parametrosDefault.FornecedorPadraoPlrApi,
                EmpresaRevendaSelecionados = $"{empresa}.{revenda}",
                GrupoPecasSelecionados = parametrosDefault.GrupoPecasPlrApi,
                NomeFornecedor = modulo.GetBuscaFornecedorCodigo(parametrosDefault.FornecedorPadraoPlrApi)[0].nome,
                CargaInicial = parametrosDefault.LimiteCreditoCargaInicial,
                DataInicial = parametrosDefault.LimiteCreditoDataInicial,
                DataFinal = parametrosDefault.LimiteCreditoDataFinal,
            });
        }
    }
}
