using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Lorneren;

/// <summary>
/// Every action in this controller sits under this prefix. Each action creates its own module
/// instance per call, so no state is shared between requests.
/// </summary>
[Route("Fabrica/Lorneren/HonBaixaTitulosGarantia")]
[ApiController]
public class HonBaixaTitulosGarantiaController : ControllerBase
{
        /// <summary>
        ///  Método para upload dos arquivos de baixa de títulos de garantia.
        /// </summary>
        /// <seealso cref="HonBaixaTitulosGarantiaController"/>
        /// <returns>Retono de tipo string</returns>
        /// <response code="200">Retorna em modelo string.</response>
        /// <response code="412">O quando não consegue completar a ação, pois algum campo obrigatório não foi preenchido.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpPut("UploadArqBaixaTitulosGarantia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UploadArqBaixaTitulosGarantia(IFormFileCollection arquivos)
        {
            // Each action uses the same try/catch, so every failure, including validation thrown
            // here, goes through ExceptionManager and not the framework's default error handling.
            try
            {
                // A missing collection is turned into a BeltaroException rather than left to fail
                // later inside the module. This way ExceptionManager decides the status code and
                // message the client gets. An empty but non-null collection passes this check and
                // reaches the module unchanged.
                if (arquivos is null) throw new BeltaroException("Nenhum arquivo enviado.");

                // The module is built per request. Nothing about the uploaded files is kept on the
                // controller between calls.
                HonBaixaTitulosGarantiaModulo moduloNotas = new HonBaixaTitulosGarantiaModulo();

                // The module's string result is returned as the 200 body as is. The controller
                // does not inspect or reshape it.
                return Ok(moduloNotas.UploadArqBaixaTitulosGarantia(arquivos));
            }
            catch (Exception ex)
            {
                // ExceptionManager maps the exception to an ObjectResult. Its status code and body
                // decide what the client sees, for example the documented 412 for missing required
                // fields.
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // ExceptionManager may leave StatusCode null. In that case the response falls back
                // to 500 so that an error is never reported as success.
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// The whole request body is handed to the module. Which actions run, and in what order, is
        /// decided there, not here.
        /// </summary>
        [HttpPost]
        [Route("ExecutarAcoes")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExecutarAcoes(HonBaixaTituloGarantiaRequestModel request)
        {
            try
            {
                // A fresh module per call means two concurrent executions do not share module
                // state.
                HonBaixaTitulosGarantiaModulo baixaTitulosGarantia = new HonBaixaTitulosGarantiaModulo();
                
                // The return value of BaixarTitulosGarantia is not used. Success is signalled only
                // by the absence of an exception.
                baixaTitulosGarantia.BaixarTitulosGarantia(request);
                
                // This fixed text is returned whenever no exception escaped, whatever the actions
                // actually did.
                return Ok("Execução de ações finalizado.");
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        
                /// <summary>
        /// Método para select registro grupo
        /// </summary>
        /// <seealso cref="FinTransacaoController"/>
        /// <returns>SelRegistro</returns>
        /// <response code="200">Retorna em modelo SelRegistro.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpPost]
        [Route("SelRegistroGrupo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupo(SelRegistroFinGrupoModel request)
        {
            try
            {
                // Lookup for groups. The request filter is passed through unchanged.
                FinGrupoModulo modulo = new FinGrupoModulo();
                // Wrapped in Ok, so a null result from the module would still produce a 200 with
                // an empty body.
                return Ok(modulo.SelRegistroFinGrupo(request));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        
        /// <summary>
        /// Lookup for payment origins. The filter is forwarded to FinOrigemModulo without any
        /// checks here.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOrigemPagamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrigemPagamento(
            SelRegistroFinOrigemRequest filtro)
        {
            try
            {
                // Target-typed new. It is equivalent to the explicit constructor calls used
                // elsewhere in this controller.
                FinOrigemModulo modulo = new();
                return Ok(modulo.SelRegistroOrigemPagamento(filtro));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        
        
        /// <summary>
        /// Department lookup served through a static module method, so no instance is created.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroGerDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerDepartamento(GerDepartamentoModuloSelRegistro filtro)
            {
                try
                {
                    // This overwrites whatever the client sent, which forces single selection for
                    // every caller of this endpoint. It also mutates the bound request object
                    // before it reaches the module.
                    filtro.MutiplaEscolha = false;
                    // Returned directly instead of through Ok. The implicit conversion to
                    // ActionResult still yields a 200 carrying the value.
                    return GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(filtro);
                }
                catch (Exception ex)
                {
                    var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                    return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
                }
            }
        
        /// <summary>
        /// Método para alterar histórico de movimento
        /// </summary>
        /// <returns>Mensagem de Retorno</returns>
        /// <response code="200">Retorna em modelo string.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpPost("AlterarHistoricoMovimento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarHistoricoMovimento(HonHistoricoMovimentoModel request)
        {
            try
            {
                // The module does the validation and persistence. The controller only reports
                // success once no exception has been raised.
                HonHistoricoMovimentoModulo modulo = new HonHistoricoMovimentoModulo();
                // The request is passed whole. Which fields are required is enforced inside the
                // module, not here.
                modulo.AlterarHistoricoMovimento(request);
                // Fixed confirmation text that does not echo back any data from the change.
                return Ok("Histórico de Movimento alterado com sucesso.");
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para buscar Configurações da Conciliação.
        /// </summary>
        /// <seelso cref="HonConciliacaoParametrosExecucaoController"/>
        /// <returns>Lista com as configurações</returns>
        /// <response code="200">Retorna em modelo string.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpPost("BuscarHonParametrosExecucao")]
        [ProducesResponseType(200, Type = typeof(List<HonParametrosTitulosBaixarModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<HonParametrosTitulosBaixarModel>> BuscarHonParametrosExecucao(GerRevendaBaseModel request)
        {
            try
            {
                // Only Empresa and Revenda are read from the request. If the body were null,
                // dereferencing it would throw, and ExceptionManager would report that as an
                // error.
                return Ok(new HonConciliacaoParametrosExecucaoModulo().GetHonParametrosExecucao(request.Empresa, request.Revenda));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para inserir ou alterar HonConciliacaoParametrosExecucao.
        /// </summary>
        /// <seelso cref="HonConciliacaoParametrosExecucaoController"/>
        /// <returns>Mensagem de Retorno</returns>
        /// <response code="200">Retorna em modelo string.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpPost("InserirAlterarHonParametrosExecucao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirAlterarHonParametrosExecucao(List<HonParametrosTitulosBaixarModel> request)
        {
            try
            {
                // The whole list is passed in one call. Whether each item is inserted or updated
                // is decided inside the module.
                new HonConciliacaoParametrosExecucaoModulo().InserirAlterarHonParametrosExecucao(request);
                // Returns 200 with no body, so clients cannot rely on receiving a message text on
                // success.
                return Ok();
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para select registro transacao.
        /// </summary>
        /// <param name="request">Filtro da transação</param>
        /// <returns>SelRegistro</returns>
        /// <response code="200">Retorna em modelo SelRegistro.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpPost]
        [Route("SelRegistroTransacao")]
        [ProducesResponseType(200, Type = typeof(List<SelRegistro>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTransacao(FinTransacaoSelRegistroModel request)
        {
            try
            {
                // Returned directly through the implicit ActionResult conversion, which gives a
                // 200 with the module's value.
                return new FinTransacaoModulo().SelRegistroTransacao(request);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para select registro banco
        /// </summary>
        /// <seealso cref="FinBancoController"/>
        /// <param name="request"></param>
        /// <returns>SelRegistro</returns>
        /// <response code="200">Retorna em modelo SelRegistro.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpPost]
        [Route("SelRegistroBanco")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBanco(FinBancoSelRegistroModel request)
        {
            try
            {
                // Bank lookup. The filter is forwarded untouched.
                FinBancoModulo modulo = new FinBancoModulo();
                return Ok(modulo.SelRegistroBanco(request));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para ListarHonMovimento
        /// </summary>
        /// <seelso cref="HonMovimentoController"/>
        /// <param name="request"></param>
        /// <returns>Retorna em modelo HonMovimentoModel</returns>
        /// <response code="200">Retorna em modelo List de HonMovimentoModel.</response>
        /// <response code="412">O quando não consegue completar a ação, pois algum campo obrigatório não foi preenchido.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpPost("ListarHonMovimento")]
        [ProducesResponseType(200, Type = typeof(List<HonMovimentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<HonMovimentoModel>> ListarHonMovimento(ParametrosPesquisaHonMovimentoModel request)
        {
            try
            {
                // The filters in the request are applied by the module. An empty result comes back
                // as a 200 with an empty body or list, not as an error.
                HonMovimentoModulo moduloNotas = new HonMovimentoModulo();

                // The module's list is returned as is, with no paging or sorting added here.
                return Ok(moduloNotas.ListarHonMovimento(request));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para obter a brirazo segunda feira
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Retorna em modelo DateTime</returns>
        /// <response code="200">Retorna em modelo DateTime.</response>
        /// <response code="412">O quando não consegue completar a ação, pois algum campo obrigatório não foi preenchido.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpGet("ObterBrirazoSegunda")]
        [ProducesResponseType(200, Type = typeof(DateTime))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DateTime> ObterBrirazoSegunda(DateTime request)
        {
            try
            {
                // Date calculation done by the module. The controller adds no time-zone or culture
                // handling to the bound DateTime.
                HonBaixaTitulosGarantiaModulo modulo = new HonBaixaTitulosGarantiaModulo();

                // The DateTime is bound from the query string. A value that cannot be parsed fails
                // model binding before this code runs.
                return Ok(modulo.ObterBrirazoSegunda(request));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para listar os Históricos.
        /// </summary>
        /// <returns>Objeto em modelo HonHistoricoMovimentoModel</returns>
        /// <response code="200">Retorna em modelo HonHistoricoMovimentoModel.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpGet("ListarHistoricoMovimento")]
        [ProducesResponseType(200, Type = typeof(List<HonHistoricoMovimentoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<HonHistoricoMovimentoModel>> ListarHistoricoMovimento()
        {
            try
            {
                // Takes no parameters, so the module decides the full set of histories returned.
                HonHistoricoMovimentoModulo modulo = new HonHistoricoMovimentoModulo();
                
                return Ok(modulo.ListarHistoricoMovimento());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Método para obter Histórico de Movimento.
        /// </summary>
        /// <param name="codHistorico"></param>
        /// <returns>Objeto em modelo HonHistoricoMovimentoModel</returns>
        /// <response code="200">Retorna em modelo HonHistoricoMovimentoModel.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [Route("ObterHistoricoMovimento")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(HonHistoricoMovimentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<HonHistoricoMovimentoModel> ObterHistoricoMovimento(string codHistorico)
        {
            try
            {
                // The code is passed as a raw string. A missing query value arrives as null and is
                // handled inside the module.
                HonHistoricoMovimentoModulo modulo = new HonHistoricoMovimentoModulo();
                
                // Whatever the module returns, including null for an unknown code, is wrapped in a
                // 200.
                return Ok(modulo.ObterHistoricoMovimento(codHistorico));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para select registro EmpresaRevenda.
        /// </summary>
        /// <returns>SelRegistro</returns>
        /// <response code="200">Retorna em modelo SelRegistro.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [Route("SelRegistroEmpresaRevenda")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(string selecionados)
        {
            try
            {
                // The single query value is wrapped in the request model the revenda module
                // expects. Selecionados is forwarded exactly as received.
                SelRegistroRevendaSimplificadoRequest request = new()
                {
                    Selecionados = selecionados
                };
                
                // Returned without Ok. The implicit conversion still produces a 200.
                return new GerRevendaModulo().SelRegistroRevendaSimplificado(request);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para listar tipo cobranca.
        /// </summary>
        /// <returns>Lista de tipos de cobrança</returns>
        /// <response code="200">Retorna em modelo List de TipoGenericoModel.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [HttpGet("ListarTipoCobranca")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> ListarTipoCobranca()
        {
            try
            {
                // The list of billing types comes from the customer billing module, not from a
                // warranty-specific source.
                FatClienteModulo modulo = new FatClienteModulo();
                
                // The module result is returned unchanged, with no filtering for this screen.
                return Ok(modulo.TipoCobranca());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Método para Listar Ações.
        /// </summary>
        /// <returns>Objeto em modelo List de ManutencaoHistoricoParam</returns>
        /// <response code="200">Retorna em modelo List de ManutencaoHistoricoParam.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [Route("ListarAcao")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<ManutencaoHistoricoParam>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ManutencaoHistoricoParam>> ListarAcao()
        {
            try
            {
                // Action, search and situation lists all come from the same history module. Each
                // call builds its own instance.
                HonHistoricoMovimentoModulo modulo = new HonHistoricoMovimentoModulo();
                
                return Ok(modulo.ListarAcao());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        
        /// <summary>
        /// Método para Listar Pesquisas.
        /// </summary>
        /// <returns>Objeto em modelo List de ManutencaoHistoricoParam</returns>
        /// <response code="200">Retorna em modelo List de ManutencaoHistoricoParam.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [Route("ListarPesquisa")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<ManutencaoHistoricoParam>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ManutencaoHistoricoParam>> ListarPesquisa()
        {
            try
            {
                // Same pattern as ListarAcao, but returns the search options.
                HonHistoricoMovimentoModulo modulo = new HonHistoricoMovimentoModulo();
                
                return Ok(modulo.ListarPesquisa());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        
        /// <summary>
        /// Método para Listar Situações.
        /// </summary>
        /// <returns>Objeto em modelo List de ManutencaoHistoricoParam</returns>
        /// <response code="200">Retorna em modelo List de ManutencaoHistoricoParam.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [Route("ListarSituacao")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<ManutencaoHistoricoParam>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ManutencaoHistoricoParam>> ListarSituacao()
        {
            try
            {
                // Same pattern as ListarAcao, but returns the situation options.
                HonHistoricoMovimentoModulo modulo = new HonHistoricoMovimentoModulo();
                
                return Ok(modulo.ListarSituacao());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Método para validar a situação dos movimentos de um histórico.
        /// </summary>
        /// <param name="codHistorico"></param>
        /// <returns>Mensagem de Retorno</returns>
        /// <response code="200">Retorna em modelo string.</response>
        /// <response code="500">Retorna em modelo BeltaroExceptionModel, quando ocorre um problema inesperado.</response>
        [Route("ValidarMovimentoStatus/{codHistorico}")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ValidarMovimentoStatus(string codHistorico)
        {
            try
            {
                // codHistorico comes from the route segment, so the route only matches when a
                // value is present.
                HonBaixaTitulosGarantiaModulo modulo = new HonBaixaTitulosGarantiaModulo();
                
                // The route name speaks of status validation. The call made is
                // ValidarDuplicataMovimentos, and its string result is returned as the 200 body.
                return Ok(modulo.ValidarDuplicataMovimentos(codHistorico));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
}
