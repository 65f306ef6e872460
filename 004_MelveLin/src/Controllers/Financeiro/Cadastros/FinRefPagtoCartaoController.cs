using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    /// <summary>
    /// Every action in this controller is a thin pass-through to FinRefPagtoCartaoModulo and maps
    /// any exception to a status code and message instead of letting it escape to the pipeline.
    /// </summary>
    [Route("Financeiro/Cadastros/FinRefPagtoCartao")]
    [ApiController]
    public class FinRefPagtoCartaoController : MelveLinControllerBase<FinRefPagtoCartaoController>
    {
        /// <summary>
        /// Kept equal to the Route attribute above, so a change to one should be made to the other.
        /// </summary>
        private const string rota = "Financeiro/Cadastros/FinRefPagtoCartao";

        /// <summary>
        /// A new module instance is created with each controller instance, which ASP.NET Core
        /// creates per request, so no module state is shared between requests.
        /// </summary>
        private readonly FinRefPagtoCartaoModulo _modulo = new FinRefPagtoCartaoModulo();

        /// <summary>
        /// Faz uma consulta na base de dados para retornar uma lista dos registros da tabela 'FinRefPagtoCartao'.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     GET /Financeiro/Cadastros/FinRefPagtoCartao/ObterListaRefPagtoCartao/1/0
        ///
        /// </remarks>
        /// <returns>Retorna uma lista com todos os registros da tabela 'FinRefPagtoCartao' contidos na base de dados informada.</returns>
        /// <response code="200">Retorna a lista com todos os registros da tabela 'FinRefPagtoCartao' encontrados na base informada.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpGet]
        [Route("ObterListaRefPagtoCartao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FinRefPagtoCartaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinRefPagtoCartaoModel>> ObterListaRefPagtoCartao(int empresa, int revenda)
        {
            // The module result is returned as is with 200, so an empty list is still a success
            // and not a 404.
            try
            {
                // Empresa and revenda come from the route as ints; a non-numeric segment fails
                // model binding before this line runs.
                return Ok(_modulo.ObterListaRefPagtoCartao(empresa, revenda));
            }
            catch (System.Exception e)
            {
                // RetornaMensagemDeErro decides the status and body; the 412 and 500 codes
                // documented above come from it.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the error result carries no status code, 500 is used so the client never
                // gets a 200 for a failure.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Faz uma consulta no banco de dados em uma tabela 'FinRefPagtoCartao' para retornar o registro que corresponde ao registro informado.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST /ObterRefPagtoCartao
        ///     {
        ///        "Empresa": 1,
        ///        "Revenda": 0,
        ///        "Transacao": 1,
        ///        "TipoPagamento": "Cartão de Crédito",
        ///        "Referencia": "Refer X",
        ///        "Adquirente": "1",
        ///        "Bandeira": "Cartão visa"
        ///     }
        ///
        /// </remarks>
        /// <returns>Retorna registro da base com a respectiva 'Transacao' informada. Retorna o registro da base com as referencias informadas</returns>
        /// <response code="200">Retorna o registro com a 'Transacao' informada, caso ele seja encontrado na base informada.</response>
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("ObterRefPagtoCartao")]
        [ProducesResponseType(200, Type = typeof(FinRefPagtoCartaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinRefPagtoCartaoModel> ObterRefPagtoCartao(FinRefPagtoCartaoModel finRefPagtoCartao)
        {
            // The lookup key travels in a POST body rather than the route, so the whole model is
            // bound and handed to the module.
            try
            {
                // Whatever the module returns, including a null when nothing matches, is wrapped
                // in 200.
                return Ok(_modulo.ObterRefPagtoCartao(finRefPagtoCartao));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Cadastra o registro enviado na tabela FinRefPagtoCartao.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST /CadastrarRefPagtoCartao
        ///     {
        ///        "Empresa": 1,
        ///        "Revenda": 0,
        ///        "Transacao": 2,
        ///        "TipoPagamento": "Cartão de Débito",
        ///        "Referencia": "Referência Y",
        ///        "Adquirente": "2",
        ///        "Bandeira": "Cartão Visa 1",
        ///     }
        ///
        /// </remarks>
        /// <returns>Retorna a mensagem de sucesso da operação.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response>        
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("CadastrarRefPagtoCartao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastrarRefPagtoCartao(FinRefPagtoCartaoModel finRefPagtoCartao)
        {
            // The insert goes through the module, and any conflict or validation error it raises
            // surfaces through the catch below.
            try
            {
                // The success message returned with 200 is produced by the module, not by this
                // controller.
                return Ok(_modulo.CadastrarRefPagtoCartao(finRefPagtoCartao));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Atualiza o registro na tabela FinRefPagtoCartao enviado sua respectiva Transacao.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST /AtualizarRefPagtoCartao
        ///     {
        ///         "Empresa": 1,
        ///         "Revenda": 0,
        ///         "Transacao": 2,
        ///         "NovosDados": {
        ///             "TipoPagamento": "Cartão de Débito",
        ///             "BandeiraAlterada": "C. Visa",
        ///             "ReferenciaAlterada": "ReferênciaY",
        ///             "AdquirenteAlterado": "220",
        ///             "BandeiraAlterada": "VISA_ALT"
        ///         }
        ///     }
        ///
        /// </remarks>
        /// <returns>Deve ser passado um registro válido que possa alterar na base de dados e retornar uma mensagem de sucesso.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response>        
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("AtualizarRefPagtoCartao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarRefPagtoCartao(FinRefPagtoCartaoUpdateModel finRefPagtoCartao)
        {
            // Updates take a separate model carrying the key plus the new values, so the key
            // fields are not overwritten from the body.
            try
            {
                // The module message is returned with 200 even when the update touches no row,
                // unless the module throws.
                return Ok(_modulo.AtualizarRefPagtoCartao(finRefPagtoCartao));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Exclui o registro enviado na tabela 'FinRefPagtoCartao' que corresponde ao 'RefPagtoCartao'.
        /// </summary>
        /// <remarks>
        /// Sample request:
        ///
        ///     POST /ExcluirRefPagtoCartao
        ///     {
        ///        "Empresa": 1,
        ///        "Revenda": 0,
        ///        "Transacao": 2
        ///     }
        ///
        /// </remarks>
        /// <returns>Passar o registro com todos os campos válidos contidos na base da tabela 'FinRefPagtoCartao' que possa ser excluído e retornar a mensagem de sucesso.</returns>
        /// <response code="200">Retorna a mensagem de sucesso esperada para a operação.</response> 
        /// <response code="412">Ocorre quando uma condição é retornada pelo modelo do db sobre a base de dados na qual foi tentado efetuar o acesso.</response>
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("ExcluirRefPagtoCartao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirRefPagtoCartao(FinRefPagtoCartaoModel finRefPagtoCartao)
        {
            // Deletion is a POST with the full model in the body, not an HTTP DELETE, so clients
            // must call it with POST.
            try
            {
                // The module decides which fields of the model identify the row to remove.
                return Ok(_modulo.ExcluirRefPagtoCartao(finRefPagtoCartao));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém os registros de adquirentes disponíveis para seleção.
        /// </summary>
        /// <returns>Objeto contendo os registros disponíveis para seleção.</returns>
        /// <response code="200">Retorna objeto contendo os registros permitidos.</response>        
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("SelRegistroAdquirente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAdquirente()
        {
            // The pick-list actions take no input and no company filter; the module alone decides
            // what is listed.
            try
            {
                // The result type is SelRegistro, which the client uses to fill a selection list.
                return Ok(_modulo.SelRegistroAdquirente());
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Obtém os registros de bandeiras disponíveis para seleção.
        /// </summary>
        /// <returns>Objeto contendo os registros disponíveis para seleção.</returns>
        /// <response code="200">Retorna objeto contendo os registros permitidos.</response>        
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("SelRegistroBandeira")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBandeira()
        {
            // Same pattern as the acquirer list, backed by a separate module method for card
            // brands.
            try
            {
                return Ok(_modulo.SelRegistroBandeira());
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém os registros de fornecedores de referência disponíveis para seleção.
        /// </summary>
        /// <returns>Objeto contendo os registros disponíveis para seleção.</returns>
        /// <response code="200">Retorna objeto contendo os registros permitidos.</response>        
        /// <response code="500">Ocorre caso haja alguma exceção não tratada em algum método da API.</response>
        [HttpPost]
        [Route("SelRegistroFornecedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFornecedor()
        {
            // The route says Fornecedor, but the module method called returns the
            // supplier-or-client reference list.
            try
            {
                // Renaming either side does not rename the other; the route is what clients call.
                return Ok(_modulo.SelRegistroReferenciaFornecedorCliente());
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
