/*
 * Serves the title report screen over HTTP under the Titulos/Relatorio prefix: paged lookup
 * endpoints that fill its filter fields, validation and PDF printing of the report, and saving,
 * listing and running of scheduled report runs. Each action only forwards its bound request to one
 * of three module objects and wraps the result. The report module handles almost everything. The
 * accounting-account and cash lookups go to their own modules. The same RelTitulosRequestModel
 * flows through validation, printing and the schedule endpoints, so a stored schedule carries the
 * same filter shape that is printed.
 */
using System.Collections.Generic;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Financeiro.Titulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Relatorios.Titulos;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Modulos.Financeiro.Caixa;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;

namespace MelveLin.Controllers.Financeiro.Titulos
{
    [Route("Titulos/Relatorio")]
    [ApiController]
    public class TituloRelatorioController : MelveLinControllerBase<TituloRelatorioController>
    {
        /// <summary>
        /// The modules are built with new rather than injected. ASP.NET Core creates controllers
        /// per request by default, so each request normally gets fresh module instances.
        /// </summary>
        private readonly TitulosParametrosRelatorioModulo modulo = new TitulosParametrosRelatorioModulo();
        private readonly CTBContaModulo moduloCTBConta = new CTBContaModulo();
        private readonly CaixaModulos caixaModulo = new CaixaModulos();

        /// <summary>
        /// Paged lookups are POST because the body carries the filter, the paging data and a second
        /// typed payload. Endpoints that need nothing extra use SQLPaginacaoDadosAdicionaisVazio
        /// there, while others pass company and branch data for scoping.
        /// </summary>
        [HttpPostBeltaro("Parametros/ControleBancario")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterTipoControleBancario(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request) =>
            Ok(modulo.ObterControleBancario(request));

        [HttpPostBeltaro("Parametros/Situacao")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterSituacao(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request) =>
            Ok(modulo.ObterSituacao(request));

        [HttpPostBeltaro("Parametros/TipoTitulo")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterTipoTitulo(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request) =>
            Ok(modulo.ObterTipoTitulo(request));

        [HttpPostBeltaro("Parametros/TipoCobranca")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterTipoCobranca(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request) =>
            Ok(modulo.ObterTipoCobranca(request));

        [HttpPostBeltaro("Parametros/Departamento")]
        public ActionResult<SQLPaginacaoResultado<TituloRelatorioDepartamentosResponseModel>> ObterDepartamentos(SQLPaginacaoRequest<TituloRelatorioDepartamentosFilterRequestModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel> request) =>
            Ok(modulo.ObterDepartamentos(request));

        [HttpPostBeltaro("Parametros/Usuario")]
        public ActionResult<SQLPaginacaoResultado<TituloRelatorioUsuarioResponseModel>> ObterUsuarios(SQLPaginacaoRequest<TituloRelatorioUsuarioFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request) =>
            Ok(modulo.ObterUsuarios(request));

        [HttpPostBeltaro("Parametros/Origem")]
        public ActionResult<SQLPaginacaoResultado<TituloRelatorioOrigemResponseModel>> ObterOrigem(SQLPaginacaoRequest<TituloRelatorioOrigemFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel> request) =>
            Ok(modulo.ObterOrigem(request));

        [HttpPostBeltaro("Parametros/OrigemReferenciaCruzada")]
        public ActionResult<SQLPaginacaoResultado<TituloOrigemReferenciaCruzadaResponseModel>> OrigemReferenciaCruzada(SQLPaginacaoRequest<TituloOrigemReferenciaCruzadaFilterModel, TituloOrigemReferenciaCruzadaDadosAdicionaisModel> request) =>
            Ok(modulo.ObterOrigemReferenciaCruzada(request));

        /// <summary>
        /// Unlike the other lookups, this one goes to the accounting-account module.
        /// </summary>
        [HttpPostBeltaro("Parametros/ContaContabil")]
        public ActionResult<SQLPaginacaoResultado<ContaTransitoriaFilialResponseModel>> ObterContaContabil(SQLPaginacaoRequest<ContaTransitoriaFilialFilterModel, TituloRelatorioContaContabilRequestModel> request) =>
            Ok(moduloCTBConta.SelRegistroContaTransitoriaFilialPaginada(request));

        [HttpPostBeltaro("Parametros/Banco")]
        public ActionResult<SQLPaginacaoResultado<TituloRelatorioBancoResponseModel>> ObterBanco(SQLPaginacaoRequest<TituloRelatorioBancoFilterModel, TituloRelatioBancoDadosAdicionaisModel> request) =>
            Ok(modulo.ObterBanco(request));

        [HttpPostBeltaro("Parametros/MotivoDevolucaoCheque")]
        public ActionResult<SQLPaginacaoResultado<TituloRelatorioMotivoResponseModel>> ObterMotivoDevolucaoCheque(SQLPaginacaoRequest<TituloRelatorioMotivoFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel> request) =>
            Ok(modulo.ObterMotivoDevolucaoCheque(request));

        [HttpPostBeltaro("Parametros/RevendaOrigem")]
        public ActionResult<SQLPaginacaoResultado<TitutoRelatorioRevendaResponseModel>> ObterRevendaOrigem(SQLPaginacaoRequest<TitutoRelatorioRevendaFilterModel, SQLPaginacaoDadosAdicionaisVazio> request) =>
            Ok(modulo.ObterRevendaOrigem(request));

        [HttpPostBeltaro("Parametros/CategoriaCliente")]
        public ActionResult<SQLPaginacaoResultado<TitutoRelatorioCategoriaClienteResponseModel>> ObterCategoriaCliente(SQLPaginacaoRequest<TitutoRelatorioCategoriaClienteFilterModel, SQLPaginacaoDadosAdicionaisVazio> request) =>
            Ok(modulo.ObterCategoriaCliente(request));

        /// <summary>
        /// Sort orders and total-break options take no input and return a plain list, not a paged
        /// result.
        /// </summary>
        [HttpGetBeltaro("Parametros/Ordenacao")]
        public ActionResult<List<SelRegistroListaFixaModel>> ObterOrdenacao() =>
            Ok(modulo.ObterOrdenacao());

        [HttpGetBeltaro("Parametros/QuebraTotalizacaoResumo")]
        public ActionResult<List<SelRegistroListaFixaModel>> ObterQuebraTotalizacaoResumo() =>
            Ok(modulo.ObterQuebraTotalizacaoResumo());

        /// <summary>
        /// The same request model that ValidarParametros checks is what gets printed, so a client
        /// can validate before asking for the file.
        /// </summary>
        [HttpPostBeltaro("ImprimirRelatorio", 412)]
        public ActionResult<byte[]> ImprimirRelatorio(RelTitulosRequestModel request)
        {

            // The module returns both the bytes and the file name, so naming the download stays
            // with the report module.
            var relatorio = modulo.ImprimeRelatorioTitulos(request);

            // The action is declared as ActionResult<byte[]>, but it actually returns a
            // FileResponse labeled application/pdf with the generated name, not a JSON body.
            return new FileResponse(relatorio.Arquivo, relatorio.NomeArquivo, "application/pdf");
        }

        [HttpPostBeltaro("ValidarParametros", 412)]
        public ActionResult<bool> ValidaParametrosRelatorio(RelTitulosRequestModel request) =>
             Ok(modulo.ValidaParamentros(request));

        /// <summary>
        /// The cash lookup is served by the cash module, scoped by the same company and branch data
        /// used for departments and origins.
        /// </summary>
        [HttpPostBeltaro("Parametros/Caixa")]
        public ActionResult<SQLPaginacaoResultado<TituloRelatorioContaResponseModel>> ListarCaixaPaginado(SQLPaginacaoRequest<TituloRelatorioContaFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel> request) =>
             Ok(caixaModulo.ListaCaixaPaginado(request));

        /// <summary>
        /// The type argument RelTitulosRequestModel tells the module which filter model stored
        /// schedules hold. It matches the type saved by GravaConfiguracaoAgendamento.
        /// </summary>
        [HttpPostBeltaro("ObterAgendamentosPaginado")]
        public ActionResult<SQLPaginacaoResultado<AutshopGerAgendamentosModel<RelTitulosRequestModel>>> ObterAgendamentosPaginado(SQLPaginacaoRequest<FiltroAgendamentosAutoshopModel, ObterAgendamentosAutoshopModel> request) =>
            Ok(modulo.ObterAgendamentosPaginado<RelTitulosRequestModel>(request));

        [HttpPostBeltaro("GravaConfiguracaoAgendamento", 208)]
        public ActionResult<string> GravaConfiguracaoAgendamento(AutshopGerAgendamentosModel<RelTitulosRequestModel> request)
        {
            // Validation runs on the filter parameters about to be stored. Its bool result is not
            // read here, so only an exception from it would stop the save on the next line.
            modulo.ValidaParamentros(request.ParametrosFiltro);
            return Ok(modulo.GravaConfiguracaoAgendamento<RelTitulosRequestModel>(request));
        }

        /// <summary>
        /// Both values come from route segments and are bound as int, then passed unchanged to the
        /// module, which decides what the run returns as a string.
        /// </summary>
        [HttpGetBeltaro("ExecutarAgendamento/{menu}/{contador}")]
        public ActionResult<string> ExecutarAgendamento(int menu, int contador) => Ok(modulo.ExecutarAgendamento(menu, contador));
    }
}
