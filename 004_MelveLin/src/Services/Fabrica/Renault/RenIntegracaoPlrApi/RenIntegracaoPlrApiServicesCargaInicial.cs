/*
 * Runs the Carga Inicial load once a week, on Mondays from 20:00, for each eligible pair; the base
 * loop still wakes daily but skips the other days.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi
{
    public class RenIntegracaoPlrApiServicesCargaInicial : RenIntegracaoPlrApiServicesAbstract
    {
        private readonly TimeSpan _horarioExecucao = new TimeSpan(20, 00, 0);
        public RenIntegracaoPlrApiServicesCargaInicial(ILogger<RenIntegracaoPlrApiServicesCargaInicial> logger) : base(logger)
        {
        }
        public override string NomeProcesso => "Carga Inicial";
        public override string IdentificacaoServico => nameof(RenIntegracaoPlrApiServicesCargaInicial);
        public override TimeSpan HorarioExecucao => _horarioExecucao;
        public override EnumListaOperacoesRenaultPlrApi OperacoesRenaultPlrApi => EnumListaOperacoesRenaultPlrApi.CargaInicial;
        public override DayOfWeek? DiaExecucao => DayOfWeek.Monday;
        /// <summary>
        /// Uses the same request shape as the other loads, with AnoReferenciaDemanda as the demand
        /// reference year. That year is unwrapped with .Value, so a pair whose defaults lack it
        /// fails the run, and the base class records the error while the other pairs continue.
        /// </summary>
        public override async Task ExecutarProcessoEspecifico(int empresa, int revenda, PlrApiDadosImportarResponse parametrosDefault)
        {
            await _renIntegracaoPlrApi.RodarCargaInicialAsync(new PlrApiCargaInicialRequest()
            {
                Empresa = empresa,
                Revenda = revenda,
                CodFornecedor = parametrosDefault.FornecedorPadraoPlrApi,
                EmpresaRevendaSelecionados = $"{empresa}.{revenda}",
                GrupoPecasSelecionados = parametrosDefault.GrupoPecasPlrApi,
                NomeFornecedor = modulo.GetBuscaFornecedorCodigo(parametrosDefault.FornecedorPadraoPlrApi)[0].nome,
                AnoReferenciaDemanda = parametrosDefault.AnoReferenciaDemanda.Value,
            });
        }
    }
}
