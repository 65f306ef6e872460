using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Controller da configurações geral dentro de Configurações FAA
    /// </summary>
    [ApiController]
    [Route("FluxoAtendimento/Configuracoes/Geral")]
    public class ConfiguracoesGeralController : ControllerBase
    {
        /// <summary>
        /// Each controller instance creates its own module; ASP.NET Core builds a new controller
        /// per request, so this module is never shared between requests.
        /// </summary>
        private readonly CacParametroModulo parametroModulo = new CacParametroModulo();

        /// <summary>
        /// Retorna as configurações gerais do FAA
        /// </summary>
        /// <response code="200">Registro encontrado e json com os dados retornado</response>
        /// <response code="500">Ocorreu um erro ao buscar os dados</response>
        [AcceptVerbs("GET")]
        [Route("ObterConfiguracoes/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(CacParametroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CacParametroModel> ObterConfiguracoes(Int32 empresa, Int32 revenda)
        {
            try
            {
                // The settings are scoped by the empresa and revenda route values; both are Int32,
                // so a non-numeric segment does not bind as a number.
                var result = parametroModulo.ObterConfigGeralFAA(empresa, revenda);
                return Ok(result);
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // Uses the status code chosen by the exception manager and falls back to 500 only
                // when it sets none, so errors it classifies keep their own code.
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Persiste as configurações gerais do FAA
        /// </summary>
        /// <response code="200">Registro inserido com sucesso</response>
        /// <response code="500">Ocorreu um erro ao inserir o registro</response>
        [AcceptVerbs("POST")]
        [Route("GravarConfiguracoes")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarConfiguracoes(CacParametroModel model)
        {
            try
            {
                // Failures from the module surface through the catch below with the exception
                // manager's status code, not as a 200 with an error text.
                parametroModulo.GravarConfigGeralFAA(model);
                return Ok("Configurações Gerais FAA inserido(a) com sucesso!");
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Altera as configurações gerais do FAA
        /// </summary>
        /// <response code="200">Registro alterado com sucesso</response>
        /// <response code="500">Ocorreu um erro ao alterar o registro</response>
        [AcceptVerbs("PUT")]
        [Route("AlterarConfiguracoes")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarConfiguracoes(CacParametroModel model)
        {
            try
            {
                // Same body type as the insert endpoint; only the verb and the module call differ,
                // so the client must pick PUT or POST itself.
                parametroModulo.AlterarConfigGeralFAA(model);
                return Ok("Configurações Gerais FAA alterado com sucesso!");
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Retorna os questionários para selecionar o padrão
        /// </summary>
        /// <response code="200">Registro encontrado e json com os dados retornado</response>
        /// <response code="412">Os parametros não foram informado (no corpo há maiores informações do erro ocorrido)</response>
        /// <response code="500">Ocorreu um erro ao buscar os dados</response>
        /// <response code="503">Serviço indisponivel</response>
        [AcceptVerbs("POST")]
        [Route("SelecionaQuestionarioPadrao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaQuestionarioPadrao(CacQuestionarioModulo pFiltro)
        {
            try
            {
                // The second argument is false here and true for Necessidades, and this list alone
                // asks for the "Código;Descrição" columns; the three questionnaire endpoints
                // differ only in these arguments.
                var lista = CacQuestionarioModulo.SelRegistroQuestionarioAgenda(pFiltro, false, "Código;Descrição", false);
                // The list is returned only after execute runs, so the response carries the
                // executed result; dropping this call would send an unexecuted selector.
                lista.execute();
                return Ok(lista);
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Retorna os questionários para selecionar o para Dados Necessidades
        /// </summary>
        /// <response code="200">Registro encontrado e json com os dados retornado</response>
        /// <response code="412">Os parametros não foram informado (no corpo há maiores informações do erro ocorrido)</response>
        /// <response code="500">Ocorreu um erro ao buscar os dados</response>
        /// <response code="503">Serviço indisponivel</response>
        [AcceptVerbs("POST")]
        [Route("SelecionaQuestionarioNecessidades")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaQuestionarioNecessidades(CacQuestionarioModulo pFiltro)
        {
            try
            {
                // Passes true where the default and resgate lists pass false, and asks only for
                // the "Código" column.
                var lista = CacQuestionarioModulo.SelRegistroQuestionarioAgenda(pFiltro, true, "Código", false);
                lista.execute();
                return Ok(lista);
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Retorna os questionários para selecionar para o resgate
        /// </summary>
        /// <response code="200">Registro encontrado e json com os dados retornado</response>
        /// <response code="412">Os parametros não foram informado (no corpo há maiores informações do erro ocorrido)</response>
        /// <response code="500">Ocorreu um erro ao buscar os dados</response>
        /// <response code="503">Serviço indisponivel</response>
        [AcceptVerbs("POST")]
        [Route("SelecionaQuestionarioResgate")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaQuestionarioResgate(CacQuestionarioModulo pFiltro)
        {
            try
            {
                // Same arguments as the default questionnaire list except the column list, which
                // here is only "Código".
                var lista = CacQuestionarioModulo.SelRegistroQuestionarioAgenda(pFiltro, false, "Código", false);
                lista.execute();
                return Ok(lista);
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Retorna as formas de contato para selecionar a padrão
        /// </summary>
        /// <response code="200">Registro encontrado e json com os dados retornado</response>
        /// <response code="412">Os parametros não foram informado (no corpo há maiores informações do erro ocorrido)</response>
        /// <response code="500">Ocorreu um erro ao buscar os dados</response>
        /// <response code="503">Serviço indisponivel</response>
        [AcceptVerbs("POST")]
        [Route("SelecionaFormaContato")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarFormaContato(CacFormaContatoModulo pFiltro)
        {
            try
            {
                // No execute call follows here, unlike the questionnaire lists, so whatever this
                // method returns is sent as is.
                var lista = CacFormaContatoModulo.SelRegistroFormaContato(pFiltro, true, false);
                return Ok(lista);
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Retorna as origens de trafego para selecionar em Origem Trafego Padrão
        /// </summary>
        /// <response code="200">Registro encontrado e json com os dados retornado</response>
        /// <response code="412">Os parametros não foram informado (no corpo há maiores informações do erro ocorrido)</response>
        /// <response code="500">Ocorreu um erro ao buscar os dados</response>
        /// <response code="503">Serviço indisponivel</response>
        [AcceptVerbs("POST")]
        [Route("SelecionaOrigemTrafego")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarOrigemTrafego(DTO.Models.CRM.SelRegistroOrigemTrafegoRequest pFiltro)
        {
            try
            {
                // The filter is a request DTO rather than a module instance, and "ORIGEM_TRAFEGO"
                // and "Código" are passed as fixed values for every caller.
                var lista = CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(pFiltro, true, "ORIGEM_TRAFEGO", "Código");
                return Ok(lista);
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Retorna as questões dos questionários
        /// </summary>
        /// <response code="200">Registro encontrado e json com os dados retornado</response>
        /// <response code="412">Os parametros não foram informado (no corpo há maiores informações do erro ocorrido)</response>
        /// <response code="500">Ocorreu um erro ao buscar os dados</response>
        /// <response code="503">Serviço indisponivel</response>
        [AcceptVerbs("POST")]
        [Route("SelecionaQuestao/{codQuestionario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarQuestao(CacQuestionarioModulo pFiltro, Int32 codQuestionario)
        {
            try
            {
                // The questionnaire code comes from the route while the filter comes from the
                // body, so both must be sent on the same POST.
                var lista = CacQuestionarioModulo.SelRegistroQuestao(pFiltro, codQuestionario);

                // As with the questionnaire lists, the selector must be executed before it is
                // returned.
                lista.execute();

                return Ok(lista);
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }
    }
}
