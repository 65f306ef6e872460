using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    /// <summary>
    /// All actions forward to FinValorIndiceModulo and map exceptions to a status code, defaulting
    /// to 500.
    /// </summary>
    [Route("Financeiro/ValorIndice")]
    [ApiController]
    public class FinValorIndiceController : ControllerBase
    {
        /// <summary>
        /// Kept equal to the Route attribute above, so a change to one should be made to the other.
        /// </summary>
        private const string rota = "Financeiro/ValorIndice";
        /// <summary>
        /// A new module is created with each controller instance.
        /// </summary>
        private readonly FinValorIndiceModulo modulo = new FinValorIndiceModulo();

        /// <summary>
        /// Faz uma consulta na base de dados para retornar uma lista dos registros da tabela 'FinValorIndice'.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     GET /FinValorIndice/Lista/52/21
        ///
        /// </remarks>
        /// <returns>Retorna uma lista com todos os registros da tabela 'FinValorIndice' contidos na base de dados informada.</returns>
        /// <response code="200">Retorna a lista com todos os registros da tabela 'FinValorIndice' encontrados na base de dados informada.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpGet]
        [Route("Lista/{Empresa}/{Indice}")]
        [ProducesResponseType(200, Type = typeof(List<FinValorIndiceModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinValorIndiceModel>> ListaRegistrosFinValorIndice(int Empresa, int Indice)
        {
            // Route parameters are bound by name, so Empresa and Indice here must match the braces
            // in the route template.
            try
            {
                // All dated values for that company and index are returned, and an empty list is
                // still a 200.
                return Ok(modulo.ObterListaFinValorIndice(Empresa, Indice));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Faz uma consulta no banco de dados em uma tabela 'FinValorIndice' para retornar o registro que corresponde ao identificador informado.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST /FinValorIndice/ObtemRegistro
        ///     {
        ///        "Empresa": 52,
        ///        "Indice": 21,
        ///        "DtaIndice": "2020-09-08T10:19:31.926Z"
        ///     }
        ///
        /// </remarks>
        /// <returns>Retorna registro da base com a respectiva 'DtaIndice' informada.</returns>
        /// <response code="200">Retorna o registro com a 'DtaIndice' informada, caso ele seja encontrado na base informada.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(FinValorIndiceModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinValorIndiceModel> ObtemRegistroFinValorIndice(FinValorIndiceBaseModel Identificador)
        {
            // The identifier comes in a POST body because it includes a DateTime, which is clumsy
            // in a route.
            try
            {
                // The time part of DtaIndice is not cut here, unlike in the single delete; the
                // module handles the date as received.
                return Ok(modulo.ObterRegistroFinValorIndice(Identificador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Insere um novo registro na tabela 'FinValorIndice'.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST /FinValorIndice/CriaRegistro
        ///     {
        ///     "Empresa": 52,
        ///     "Indice": 21,
        ///     "DtaIndice": "2019-09-01T10:19:31.926Z",
        ///     "Valor": 1
        ///     }
        ///
        /// </remarks>
        /// <returns>Deve ser passado um registro com campos válidos que possam ser inseridos na tabela 'FinValorIndice' da base de dados informada e a mensagem de sucesso retornada.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroFinValorIndice(FinValorIndiceModel Registro)
        {
            // The insert message comes from the module; a duplicate company, index and date is
            // reported by the module through the catch.
            try
            {
                return Ok(modulo.CriaRegistroFinValorIndice(Registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Insere registros no intervalo de datas informado na tabela 'FinValorIndice'.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST /FinValorIndice/CriaIntervaloRegistros
        ///     {
        ///     "Registro": {
        ///         "Empresa": 52,
        ///         "Indice": 21,
        ///         "DtaIndice": "2019-01-01T10:19:31.926Z",
        ///         "Valor": 2.23
        ///         },
        ///     "DtaIndiceFinal": "2019-01-04T10:19:31.926Z"
        ///     }
        ///
        /// </remarks>
        /// <returns>Deve ser passado um registro com campos válidos que possam ser inseridos na tabela 'FinValorIndice' da base de dados informada e a mensagem de sucesso retornada.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("CriaIntervaloRegistros")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaIntervaloRegistrosFinValorIndice(CriaIntervaloRegistrosFinValorIndice configuracao)
        {
            // The range request pairs a full record, whose DtaIndice is the start, with a final
            // date, e.g. 2019-01-01 to 2019-01-04 at value 2.23.
            try
            {
                // How many rows are written and whether the end date is included is decided by the
                // module.
                return Ok(modulo.CriaIntervaloRegistrosFinValorIndice(configuracao));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Altera o 'Valor' de determinado registro na tabela 'FinValorIndice'.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     PUT /FinValorIndice/AlteraRegistro
        ///     {
        ///         "IdentificadorRegistro": {
        ///             "Empresa": 52,
        ///             "Indice": 21,
        ///             "DtaIndice": "2020-09-08T10:19:31.926Z"
        ///             },
        ///         "NovosDadosRegistro": {
        ///             "Valor": 2.20
        ///             }
        ///     }
        ///
        /// </remarks>
        /// <returns>Deve ser passado um registro válido que possa ser alterado da base de dados informada e a mensagem de sucesso retornada.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFinValorIndice(FinValorIndiceEstruturaUpdateModel Registro)
        {
            // The body carries the key and the new values as two separate objects.
            try
            {
                // The module takes the new data first and the identifier second, the reverse of
                // the body order, so the arguments must not be swapped.
                return Ok(
                    modulo.AlteraRegistroFinValorIndice(
                        Registro.NovosDadosRegistro,
                        Registro.IdentificadorRegistro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Exclui determinado registro de uma tabela 'FinValorIndice'
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     DELETE /FinValorIndice/ExcluiRegistro/52/21/2020-06-28T10:19:31.926Z
        ///
        /// </remarks>
        /// <returns>Passar o registro com todos os campos válidos contidos na base da tabela 'FinValorIndice' que possa ser excluído e retornar a mensagem de sucesso.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Indice}/{DtaIndice}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroFinValorIndice(int Empresa, int Indice, DateTime DtaIndice)
        {
            // DtaIndice is bound from a route segment and must parse as a DateTime, or model
            // binding rejects the request.
            try
            {
                // Only the date part is passed on, so 2020-06-28T10:19:31 deletes the value for
                // 2020-06-28 whatever time the client sends.
                return Ok(modulo.ExcluiRegistroFinValorIndice(Empresa, Indice, DtaIndice.Date));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Exclui todos os registros de uma tabela 'FinValorIndice'.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     DELETE /FinValorIndice/ExcluiTodosRegistros/52/21
        ///
        /// </remarks>
        /// <returns>Passar uma tabela 'FinValorIndice' (base de dados informada) que possa ser excluída e retornar a mensagem de sucesso.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpDelete]
        [Route("ExcluiTodosRegistros/{Empresa}/{Indice}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiTodosRegistroFinValorIndice(int Empresa, int Indice)
        {
            // This removes every dated value of one index for one company, not the whole table.
            try
            {
                // The company and index from the route are the only filter.
                return Ok(modulo.ExcluiTodosRegistrosFinValorIndice(Empresa, Indice));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Exclui registros no intervalo de datas informado de uma tabela 'FinValorIndice'
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     DELETE /FinValorIndice/ExcluiIntervaloRegistros/52/21/2020-06-28T10:19:31.926Z/2020-09-28T10:19:31.926Z
        ///
        /// </remarks>
        /// <returns>Passar os registros com todos os campos válidos contidos na base da tabela 'FinValorIndice' que possam ser excluídos e retornar a mensagem de sucesso.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpDelete]
        [Route("ExcluiIntervaloRegistros/{Empresa}/{Indice}/{DtaIndiceInicial}/{DtaIndiceFinal}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiIntervaloRegistrosFinValorIndice(int Empresa, int Indice, DateTime DtaIndiceInicial, DateTime DtaIndiceFinal)
        {
            // Both range ends are passed with their time parts, unlike the single delete, which
            // cuts to the date.
            try
            {
                // Range handling, including a start later than the end, is left to the module.
                return Ok(modulo.ExcluiIntervaloRegistrosFinValorIndice(Empresa, Indice, DtaIndiceInicial, DtaIndiceFinal));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
