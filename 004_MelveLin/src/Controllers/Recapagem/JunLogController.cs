using MelveLin.DTO.Requests.Recapagem;
using MelveLin.DTO.Results.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Geral.Modulos;
using MelveLin.Recapagem.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.DTO.Models.Geral;
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace MelveLin.Controllers.Recapagem
{
    /// <summary>
    /// Unlike the other controllers, errors here are handled by this filter, so the actions have no
    /// try/catch of their own.
    /// </summary>
    [Route("Recapagem/JunLog")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class JunLogController : ControllerBase
    {
        /// <summary>
        /// This copies the route prefix above.
        /// </summary>
        private const string rota = "Recapagem/JunLog";

        #region [ GET ]

        /// <summary>
        /// Lista as revendas que o usuário logado tem acesso.
        /// </summary>
        /// <returns>Retorna um SelRegistro com as empresas e revendas disponível para o usuário.</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="500">Erro interno</response>
        [HttpGet("SelRegistroRevenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroRevenda()
        {
            // The user is taken from the request context, not from a parameter, so the branch list
            // always belongs to whoever is signed in. If the context value is not numeric,
            // Convert.ToInt32 throws and the filter handles it.
            var SelRegistro = new GerRevendaModulo().SelRegistroBuscaEmpresaRevendaUsuario(new SelRegistroEmpresaRevendaUsuarioRequest
            {
                Usuario = Convert.ToInt32(ContextRequest.ContextUser())
            });
            return SelRegistro;
        }

        /// <summary>
        /// Retorna as informações da última atualização e última pesquisa realizada para o log
        /// </summary>
        /// <response code="200">Retorna a DTO JunLogDadosInicializacaoResult</response>
        /// <response code="500">Erro interno ao consultar os parametros</response>
        [HttpGet("ObterParametrosInicializacao")]
        [ProducesResponseType(typeof(JunLogDadosInicializacaoResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunLogDadosInicializacaoResult> ObterParametrosInicializacao()
        {
            // Zero is passed for both company and branch because these startup parameters do not
            // depend on either.
            var modulo = new JunLogModulo(0, 0);
            var parametros = modulo.ObterParametrosInicializacao();
            return Ok(parametros);
        }

        /// <summary>
        /// Retorna os dados de pesquisa do log default.
        /// </summary>
        /// <response code="200">Retorna a DTO JunLogParametrosDefaultResult</response>
        /// <response code="500">Erro interno</response>
        [HttpGet("ObterParametrosConsultaLog/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(JunLogParametrosDefaultResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunLogParametrosDefaultResult> ObterParametrosConsultaLog(int empresa, int revenda)
        {
            // The company and branch come from the path, and the module returns the default search
            // values for that pair.
            JunLogModulo modulo = new JunLogModulo(empresa, revenda);
            var parametros = modulo.ObterParametrosDefault();
            return Ok(parametros);
        }

        /// <summary>
        /// Busca registros na JunLog
        /// </summary>
        /// <param name="filtros">Parametros informados na tela.</param>
        /// <response code="200">Retorna a DTO JunLogResult</response>
        /// <response code="412">Erros de regra de negócio e validações</response>
        /// <response code="500">Erro interno</response>
        [HttpPost("ObterConsultaLog")]
        [ProducesResponseType(typeof(JunLogResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunLogResult> ObterConsultaLog(JunLogRequest filtros)
        {
            // The module is built from the company and branch inside the filters, and the same
            // filters object is then passed in whole, so both must be present in the body.
            JunLogModulo modulo = new JunLogModulo(filtros.Empresa, filtros.Revenda);
            var parametros = modulo.ObterConsultaLog(filtros);
            return Ok(parametros);
        }

        #endregion
    }
}
