using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    #region [ ScaTipoServicoDescontoPecaController ]

    /// <summary>
    /// Controller de rotas da Rota "Fabrica/Scania/ScaTipoServicoDescontoPeca"
    /// </summary>
    /// <remarks>
    /// INDICE
    /// <para>+ ListaRegistrosScaTipoServicoDescontoPeca - GET</para>
    /// <para>+ ListaDescontoPecaPorTipoServico - GET</para>
    /// <para>+ ObtemRegistroScaTipoServicoDescontoPeca - POST</para>
    /// <para>+ CriaRegistroScaTipoServicoDescontoPeca - POST</para>
    /// <para>+ AlteraRegistroScaTipoServicoDescontoPeca - PUT</para>
    /// <para>+ ExcluiRegistroScaTipoServicoDescontoPeca - DELETE</para>
    /// </remarks>
    [Route(rota)]
    [ApiController]
    public class ScaTipoServicoDescontoPecaController : MelveLinControllerBase<ScaTipoServicoDescontoPecaController>
    {
        /// <summary>
        /// Attribute arguments must be compile-time constants, so the route lives in a const and
        /// feeds the [Route(rota)] attribute above; changing it moves every endpoint in this
        /// controller.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaTipoServicoDescontoPeca";

        /// <summary>
        /// ASP.NET Core creates a controller per request, so each request also gets its own service
        /// instance; nothing held in it survives between calls.
        /// </summary>
        readonly ScaTipoServicoDescontoPecaService modulo = new ScaTipoServicoDescontoPecaService();

        /// <summary>
        /// Obtém a lista das permissões por tipo de serviço
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Header)
        /// <para>{ }</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna em uma lista as permissões por tipo de serviço</para>
        /// <para>{</para>
        /// <para>.empresa: é o cod da empresa do usuario</para>
        /// <para>.revenda: é o cod da revenda do usuario</para>
        /// <para>.codTipoServ:cod do tipo de serviço</para>
        /// <para>.servico:tipo de serviço</para>
        /// <para>.tipoPeca: cod da categoria operacional peça</para>
        /// <para>.nomePeca: nome da categoria operacional peça</para>
        /// <para>.percDesconto: está se referindo as porcentagem do desconto</para>
        /// <para>}</para>
        /// </remarks>
        /// <returns></returns>
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaTipoServicoDescontoPecaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaTipoServicoDescontoPecaModel>> ListaRegistrosScaTipoServicoDescontoPeca(int Empresa, int Revenda)
        {
            // Every action uses the same shape: call the service, answer 200 with its result, and
            // turn any exception into a status code and message.
            try
            {
                // Empresa and Revenda come from the route as int, so a non-numeric segment fails
                // binding before this line runs.
                var lista = modulo.ObterListaScaTipoServicoDescontoPeca(Empresa, Revenda);
                return Ok(lista);
            }
            catch (Exception erro)
            {
                // The manager builds the status and body from the exception, so the 412 and 500
                // responses listed in the attributes come only from this path.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // When the manager gives no status code, 500 is used so the client never gets a
                // success code for a failed call.
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Obtém a lista das peças por tipo de serviço
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="TipoServico"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Header)
        /// <para>{ }</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna em uma lista as permissões por tipo de serviço de uma categoria específica</para>
        /// <para>{</para>
        /// <para>.empresa: é o cod da empresa do usuario</para>
        /// <para>.revenda: é o cod da revenda do usuario</para>
        /// <para>.codTipoServ:cod do tipo de serviço</para>
        /// <para>.servico:tipo de serviço</para>
        /// <para>.tipoPeca: cod da categoria operacional peça</para>
        /// <para>.nomePeca: nome da categoria operacional peça</para>
        /// <para>.percDesconto: está se referindo as porcentagem do desconto</para>
        /// <para>}</para>
        /// </remarks>
        /// <returns></returns>
        [HttpGet]
        [Route("ListaDescontoPecaPorTipoServico/{Empresa}/{Revenda}/{TipoServico}")]
        [ProducesResponseType(200, Type = typeof(List<ScaTipoServicoDescontoPecaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaTipoServicoDescontoPecaModel>> ListaDescontoPecaPorTipoServico(int Empresa, int Revenda, [NotNull] string TipoServico)
        {
            // TipoServico is bound as a string from the route, unlike the numeric codTipoServ in
            // the request bodies.
            try
            {
                // [NotNull] on TipoServico is a compile-time nullability hint only; it does not
                // reject a request at run time.
                var lista = modulo.ListaDescontoPecaPorTipoServico(Empresa, Revenda, TipoServico);
                return Ok(lista);
            }
            catch (Exception erro)
            {
                // Same mapping as the other actions: the manager decides the status, with 500 as
                // the fallback.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Obtém os dados da categoria de uma peça por tipo de serviço
        /// </summary>
        /// <param name="Identificador"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codTipoServ": 0,</para>
        /// <para>"tipoPeca": 0</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna os dados de um registro na categoria de uma peça por tipo de serviço</para>
        /// <para>{</para>
        /// <para>.empresa: é o cod da empresa do usuario</para>
        /// <para>.revenda: é o cod da revenda do usuario</para>
        /// <para>.codTipoServ:cod do tipo de serviço</para>
        /// <para>.servico:tipo de serviço</para>
        /// <para>.tipoPeca: cod da categoria operacional peça</para>
        /// <para>.nomePeca: nome da categoria operacional peça</para>
        /// <para>.percDesconto: está se referindo as porcentagem do desconto</para>
        /// <para>}</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaTipoServicoDescontoPecaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaTipoServicoDescontoPecaModel> ObtemRegistroScaTipoServicoDescontoPeca([NotNull] ScaTipoServicoDescontoPecaBaseModel Identificador)
        {
            // The identifier arrives in the body, not the route, which is why this read uses POST
            // instead of GET.
            try
            {
                // The result is a single record even though the variable is named lista.
                var lista = modulo.ObterRegistroScaTipoServicoDescontoPeca(Identificador);
                return Ok(lista);
            }
            catch (Exception erro)
            {
                // A lookup failure reaches the client only through this mapping; the method itself
                // never returns 404.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Cria um registro de uma peça por tipo de serviço
        /// </summary>
        /// <param name="Registro"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codTipoServ": 0,</para>
        /// <para>"tipoPeca": 0,</para>
        /// <para>"percDesconto": 0</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna uma string informando quantas linhas foram criadas</para>
        /// <para>"1 linha afetada"</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaTipoServicoDescontoPeca([NotNull] ScaTipoServicoDescontoPecaModel Registro)
        {
            // [ApiController] answers 400 by itself when the body cannot be bound, so this block
            // only runs for a body that bound.
            try
            {
                // The service returns a text count of affected rows, such as "1 linha afetada",
                // which is passed to the client unchanged.
                var retorno = modulo.CriaRegistroScaTipoServicoDescontoPeca(Registro);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // Failures during the insert are reported with the manager's status, or 500 when
                // it gives none.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Altera os dados de uma categoria peça por tipo de serviço
        /// </summary>
        /// <param name="Registro"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"IdentificadorRegistro": {</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codTipoServ": 0,</para>
        /// <para>"tipoPeca": 0</para>
        /// <para>},</para>
        /// <para>"NovosDadosRegistro": {</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codTipoServ": 0,</para>
        /// <para>"tipoPeca": 0,</para>
        /// <para>"percDesconto": 0</para>
        /// <para>}</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna uma string informando quantas linhas foram alteradas</para>
        /// <para>"2 linha afetada"</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaTipoServicoDescontoPeca([NotNull] ScaTipoServicoDescontoPecaEstruturaUpdateModel Registro)
        {

            // The body holds two parts: IdentificadorRegistro picks the row to change and
            // NovosDadosRegistro holds the values to write.
            try
            {
                // The service takes the new data first and the identifier second; swapping them
                // would look up the row by the new values.
                var retorno = modulo.AlteraRegistroScaTipoServicoDescontoPeca(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // Errors from the update, including a missing identifier part, surface here with
                // the manager's status or 500.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Exclui um registro de uma peça por tipo de serviço
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="TipoServico"></param>
        /// <param name="CategoriaPeca"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Botão esquerdo)
        /// <para>Empresa: 0</para>
        /// <para>Revenda: 4</para>
        /// <para>TipoServico: ST</para>
        /// <para>CategoriaPeca: 1</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna uma string informando quantas linhas foram excluídas</para>
        /// <para>"1 linha afetada"</para>
        /// </remarks>
        /// <returns></returns>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{TipoServico}/{CategoriaPeca}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaTipoServicoDescontoPeca(int Empresa, int Revenda, [NotNull] string TipoServico, int CategoriaPeca)
        {
            // All four key parts come from path segments; Empresa, Revenda and CategoriaPeca must
            // be whole numbers or binding fails.
            try
            {
                // The delete key is empresa, revenda, service type and part category together,
                // matching the route order.
                var retorno = modulo.ExcluiRegistroScaTipoServicoDescontoPeca(Empresa, Revenda, TipoServico, CategoriaPeca);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // A failed delete returns the manager's status, or 500 when it supplies none.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

    }

    #endregion
}
