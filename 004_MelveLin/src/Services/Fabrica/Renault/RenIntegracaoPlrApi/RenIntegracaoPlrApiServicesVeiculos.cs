/*
 * Runs the vehicle load daily at 21:30 for each eligible pair.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi
{
    public class RenIntegracaoPlrApiServicesVeiculos : RenIntegracaoPlrApiServicesAbstract
    {
        private readonly TimeSpan _horarioExecucao = new TimeSpan(21, 30, 0);
        public RenIntegracaoPlrApiServicesVeiculos(ILogger<RenIntegracaoPlrApiServicesVeiculos> logger) : base(logger)
        {
        }
        public override string NomeProcesso => "Pós-vendas Veículos";
        public override string IdentificacaoServico => nameof(RenIntegracaoPlrApiServicesVeiculos);
        public override TimeSpan HorarioExecucao => _horarioExecucao;
        public override EnumListaOperacoesRenaultPlrApi OperacoesRenaultPlrApi => EnumListaOperacoesRenaultPlrApi.CargaVeiculo;
        public override DayOfWeek? DiaExecucao => null;
        /// <summary>
        /// Sends the vehicle movement date range from the defaults, unwrapped with .Value, together
        /// with the shared supplier, part group and single "empresa.revenda" selection fields. Any
        /// exception, including one from a missing date, is caught and logged by ExecutarProcesso
        /// in the base class.
        /// </summary>
        public override async Task ExecutarProcessoEspecifico(int empresa, int revenda, PlrApiDadosImportarResponse parametrosDefault)
        {
            await _renIntegracaoPlrApi.RodarCargaVeiculoAsync(new PlrApiCargaVeiculoRequest()
            {
                Empresa = empresa,
                Revenda = revenda,
                CodFornecedor = parametrosDefault.FornecedorPadraoPlrApi,
                EmpresaRevendaSelecionados = $"{empresa}.{revenda}",
                GrupoPecasSelecionados = parametrosDefault.GrupoPecasPlrApi,
                NomeFornecedor = modulo.GetBuscaFornecedorCodigo(parametrosDefault.FornecedorPadraoPlrApi)[0].nome,
                DataInicioMovimentacao = parametrosDefault.VeiculoDataMovimentacaoInicial.Value,
                DataFimMovimentacao = parametrosDefault.VeiculoDataMovimentacaoFinal.Value,
            });
        }
    }
}
