/*
 * Runs the Carga Notas load daily at 21:00, half an hour after Carga Análise, for each eligible
 * pair.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi
{
    public class RenIntegracaoPlrApiServicesCargaNotas : RenIntegracaoPlrApiServicesAbstract
    {
        private readonly TimeSpan _horarioExecucao = new TimeSpan(21, 00, 0);
        public RenIntegracaoPlrApiServicesCargaNotas(ILogger<RenIntegracaoPlrApiServicesCargaNotas> logger) : base(logger)
        {
        }
        public override string NomeProcesso => "Carga Notas";
        public override string IdentificacaoServico => nameof(RenIntegracaoPlrApiServicesCargaNotas);
        public override TimeSpan HorarioExecucao => _horarioExecucao;
        public override EnumListaOperacoesRenaultPlrApi OperacoesRenaultPlrApi => EnumListaOperacoesRenaultPlrApi.CargaNotas;
        public override DayOfWeek? DiaExecucao => null;
        /// <summary>
        /// The demand period sent is the ArquivoCarteira initial and final dates from the pair's
        /// defaults. Both are unwrapped with .Value, so if either is missing the run fails, and the
        /// base class records it with status "E" and moves on to the next pair.
        /// </summary>
        public override async Task ExecutarProcessoEspecifico(int empresa, int revenda, PlrApiDadosImportarResponse parametrosDefault)
        {
            await _renIntegracaoPlrApi.RodarCargaNotasAsync(new PlrApiCargaNotasRequest()
            {
                Empresa = empresa,
                Revenda = revenda,
                CodFornecedor = parametrosDefault.FornecedorPadraoPlrApi,
                EmpresaRevendaSelecionados = $"{empresa}.{revenda}",
                GrupoPecasSelecionados = parametrosDefault.GrupoPecasPlrApi,
                NomeFornecedor = modulo.GetBuscaFornecedorCodigo(parametrosDefault.FornecedorPadraoPlrApi)[0].nome,
                DataInicioCalculoDemanda = parametrosDefault.ArquivoCarteiraDataInicial.Value,
                DataFimCalculoDemanda = parametrosDefault.ArquivoCarteiraDataFinal.Value,
            });
        }
    }
}
