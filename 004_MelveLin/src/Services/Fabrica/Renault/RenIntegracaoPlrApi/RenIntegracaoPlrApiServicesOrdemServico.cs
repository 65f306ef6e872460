/*
 * Runs the service order load daily at 22:00 for each eligible pair.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi
{
    public class RenIntegracaoPlrApiServicesOrdemServico : RenIntegracaoPlrApiServicesAbstract
    {
        private readonly TimeSpan _horarioExecucao = new TimeSpan(22, 00, 0);
        public RenIntegracaoPlrApiServicesOrdemServico(ILogger<RenIntegracaoPlrApiServicesOrdemServico> logger) : base(logger)
        {
        }
        public override string NomeProcesso => "Pós-vendas Ordem de Serviço";
        public override string IdentificacaoServico => nameof(RenIntegracaoPlrApiServicesOrdemServico);
        public override TimeSpan HorarioExecucao => _horarioExecucao;
        public override EnumListaOperacoesRenaultPlrApi OperacoesRenaultPlrApi => EnumListaOperacoesRenaultPlrApi.CargaOrdemServico;
        public override DayOfWeek? DiaExecucao => null;
        /// <summary>
        /// Sends the service order opening date range from the pair's defaults. Both dates are
        /// unwrapped with .Value, so a missing bound fails the run and the base class records it as
        /// an error, while the other pairs still run in the same cycle.
        /// </summary>
        public override async Task ExecutarProcessoEspecifico(int empresa, int revenda, PlrApiDadosImportarResponse parametrosDefault)
        {
            await _renIntegracaoPlrApi.RodarCargaOrdemServicoAsync(new PlrApiCargaOrdemServicoRequest()
            {
                Empresa = empresa,
                Revenda = revenda,
                CodFornecedor = parametrosDefault.FornecedorPadraoPlrApi,
                EmpresaRevendaSelecionados = $"{empresa}.{revenda}",
                GrupoPecasSelecionados = parametrosDefault.GrupoPecasPlrApi,
                NomeFornecedor = modulo.GetBuscaFornecedorCodigo(parametrosDefault.FornecedorPadraoPlrApi)[0].nome,
                DataAberturaInicio = parametrosDefault.OrdemServicoDataAberturaInicial.Value,
                DataAberturaFinal = parametrosDefault.OrdemServicoDataAberturaFinal.Value,
            });
        }
    }
}
