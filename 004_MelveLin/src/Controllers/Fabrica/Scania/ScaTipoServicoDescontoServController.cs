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
    #region [ ScaTipoServicoDescontoServController ]

    /// <summary>
    /// Controller de rotas da Rota "Fabrica/Scania/ScaTipoServicoDescontoServ"
    /// </summary>
    /// <remarks>
    /// INDICE
    /// <para>+ ListaRegistrosScaTipoServicoDescontoServ - GET</para>
    /// <para>+ ListaDescontoServicoPorTipoServico - GET</para>
    /// <para>+ ObtemRegistroScaTipoServicoDescontoServ - POST</para>
    /// <para>+ CriaRegistroScaTipoServicoDescontoServ - POST</para>
    /// <para>+ AlteraRegistroScaTipoServicoDescontoServ - PUT</para>
    /// <para>+ ExcluiRegistroScaTipoServicoDescontoServ - DELETE</para>
    /// </remarks>
    [Route(rota)]
    [ApiController]
    public class ScaTipoServicoDescontoServController : MelveLinControllerBase<ScaTipoServicoDescontoServController>
    {
        /// <summary>
        /// Attribute arguments must be compile-time constants, so the route lives in a const and
        /// feeds [Route(rota)]; changing it moves every endpoint here.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaTipoServicoDescontoServ";

        /// <summary>
        /// A new controller, and so a new service instance, is created for each request; nothing
        /// held in it is shared between calls.
        /// </summary>
        readonly ScaTipoServicoDescontoServService modulo = new ScaTipoServicoDescontoServService();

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
        /// <para>.ServCategoria: cod da categoria operacional serviço</para>
        /// <para>.servNome: nome da categoria operacional serviço</para>
        /// <para>.percDesconto: está se referindo a porcentagem do desconto</para>
        /// <para>}</para>
        /// </remarks>
        /// <returns></returns>
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaTipoServicoDescontoServModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaTipoServicoDescontoServModel>> ListaRegistrosScaTipoServicoDescontoServ(int Empresa, int Revenda)
        {
            // Same pattern as the parts controller: call the service, answer 200 with its result,
            // and map any exception to a status.
            try
            {
                // Empresa and Revenda are int route values, so a non-numeric segment is rejected
                // during binding before this call.
                var lista = modulo.ObterListaScaTipoServicoDescontoServ(Empresa, Revenda);
                return Ok(lista);
            }
            catch (Exception erro)
            {
                // The manager builds both the status code and the body from the caught exception.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // With no status from the manager the answer is 500, so a failure never reaches
                // the client as 200.
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Obtém a lista das permissões por tipo de serviço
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
        /// <para>.ServCategoria: cod da categoria operacional serviço</para>
        /// <para>.servNome: nome da categoria operacional serviço</para>
        /// <para>.percDesconto: está se referindo a porcentagem do desconto</para>
        /// <para>}</para>
        /// </remarks>
        /// <returns></returns>
        [HttpGet]
        [Route("ListaDescontoServicoPorTipoServico/{Empresa}/{Revenda}/{TipoServico}")]
        [ProducesResponseType(200, Type = typeof(List<ScaTipoServicoDescontoServModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaTipoServicoDescontoServModel>> ListaDescontoServicoPorTipoServico(int Empresa, int Revenda, [NotNull] string TipoServico)
        {
            // TipoServico is a free string from the route and is passed to the service exactly as
            // received.
            try
            {
                // [NotNull] is a compile-time nullability hint and does not validate TipoServico
                // at run time.
                var lista = modulo.ListaDescontoServicoPorTipoServico(Empresa, Revenda, TipoServico);
                return Ok(lista);
            }
            catch (Exception erro)
            {
                // Errors here use the same mapping as every other action, with 500 as the
                // fallback.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Obtém os dados da categoria de um serviço por tipo de serviço
        /// </summary>
        /// <param name="Identificador"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codTipoServ": 1,</para>
        /// <para>"ServCategoria": 2</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna os dados de um registro na categoria de um serviço por tipo de serviço</para>
        /// <para>{</para>
        /// <para>.empresa: é o cod da empresa do usuario</para>
        /// <para>.revenda: é o cod da revenda do usuario</para>
        /// <para>.codTipoServ:cod do tipo de serviço</para>
        /// <para>.servico:tipo de serviço</para>
        /// <para>.ServCategoria: cod da categoria operacional serviço</para>
        /// <para>.servNome: nome da categoria operacional serviço</para>
        /// <para>.percDesconto: está se referindo a porcentagem do desconto</para>
        /// <para>}</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaTipoServicoDescontoServModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaTipoServicoDescontoServModel> ObtemRegistroScaTipoServicoDescontoServ([NotNull] ScaTipoServicoDescontoServBaseModel Identificador)
        {
            // The key fields arrive in the body, so this read is a POST rather than a GET.
            try
            {
                // A single record comes back despite the variable name lista.
                var lista = modulo.ObterRegistroScaTipoServicoDescontoServ(Identificador);
                return Ok(lista);
            }
            catch (Exception erro)
            {
                // A missing record is reported only through the manager's status; this action
                // never returns 404 itself.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Cria um registro da categoria de um serviço por tipo de serviço
        /// </summary>
        /// <param name="Registro"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codTipoServ": 1,</para>
        /// <para>"ServCategoria": 2,</para>
        /// <para>"percDesconto": 22.44</para>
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
        public ActionResult<string> CriaRegistroScaTipoServicoDescontoServ([NotNull] ScaTipoServicoDescontoServModel Registro)
        {
            // [ApiController] rejects a body that cannot be bound with 400 before this block runs.
            try
            {
                // percDesconto can carry decimals, as in the 22.44 request example; the service
                // returns a text count of affected rows.
                var retorno = modulo.CriaRegistroScaTipoServicoDescontoServ(Registro);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // Insert failures come back with the manager's status, or 500 when it gives none.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Altera os dados de uma categoria de serviço por tipo de serviço
        /// </summary>
        /// <param name="Registro"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"IdentificadorRegistro": {</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codTipoServ": 1,</para>
        /// <para>"ServCategoria": 2</para>
        /// <para>},</para>
        /// <para>"NovosDadosRegistro": {</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codTipoServ": 0,</para>
        /// <para>"ServCategoria": 2,</para>
        /// <para>"percDesconto": 55</para>
        /// <para>}</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna uma string informando quantas linhas foram alteradas</para>
        /// <para>"1 linha afetada"</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaTipoServicoDescontoServ([NotNull] ScaTipoServicoDescontoServEstruturaUpdateModel Registro)
        {

            // IdentificadorRegistro finds the row and NovosDadosRegistro replaces its values, so
            // key fields such as codTipoServ can change in the same call.
            try
            {
                // New data is passed first and the identifier second; reversing them would search
                // for the row using the new values.
                var retorno = modulo.AlteraRegistroScaTipoServicoDescontoServ(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // Update errors are mapped like the others, with 500 when the manager has no
                // status.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Exclui um registro de uma categoria de serviço por tipo de serviço
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="TipoServico"></param>
        /// <param name="CategoriaServico"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Botão esquerdo)
        /// <para>Empresa: 0</para>
        /// <para>Revenda: 4</para>
        /// <para>TipoServico: ST</para>
        /// <para>CategoriaServico: 1</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna uma string informando quantas linhas foram excluídas</para>
        /// <para>"1 linha afetada"</para>
        /// </remarks>
        /// <returns></returns>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{TipoServico}/{CategoriaServico}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaTipoServicoDescontoServ(int Empresa, int Revenda, [NotNull] string TipoServico, int CategoriaServico)
        {
            // The four path segments form the delete key; CategoriaServico must be an integer for
            // binding to succeed.
            try
            {
                // The arguments are passed in the same order as the route segments: empresa,
                // revenda, service type, service category.
                var retorno = modulo.ExcluiRegistroScaTipoServicoDescontoServ(Empresa, Revenda, TipoServico, CategoriaServico);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // A failed delete returns the manager's status, or 500 when none is given.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

    }

    #endregion
}
