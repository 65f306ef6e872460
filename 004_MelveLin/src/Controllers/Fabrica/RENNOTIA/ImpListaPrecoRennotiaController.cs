using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Pecas.Modulos;
using Microsoft.Extensions.Options;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Each action below wraps its module call in the same try/catch. The exception manager turns
    /// any exception into the status code and body it chooses, and falls back to 500 when it sets
    /// no status code.
    /// </summary>
    [ApiController]
    [Route("Fabrica/RENNOTIA/ImpListaPrecoRENNOTIA")]
    public class ImpListaPrecoRennotiaController : MelveLinControllerBase<ImpListaPrecoRennotiaController>
    {
        /// <summary>
        /// One module instance is created per controller instance. It lasts only for one request
        /// under the default controller activation.
        /// </summary>
        private readonly ImpListaPrecoRennotiaModulo modulo = new ImpListaPrecoRennotiaModulo();

        /// <summary>
        /// Importação de Lista de Preço completo - CNP da RENNOTIA
        /// </summary>
        /// <param name="request">Dados necessários para a importação da lista de preço</param>
        /// <response code="200">Sucesso na importação da lista de preço.</response>
        /// <response code="412">Falha de Validação de regras de negócio na requisição</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("ImportaPecasRENNOTIA")]
        [ProducesResponseType(200, Type = typeof(List<string>))]
        [ProducesResponseType(208, Type = typeof(List<string>))]
        [ProducesResponseType(412, Type = typeof(List<string>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<string>> ImportaPecasRENNOTIA([FromForm] ImpListaPrecoRennotiaCompletaRequestModel request)
        {
            try
            {
                // The list is bound from multipart form data because the request carries the
                // uploaded price file. A new stock item module is passed to the import, so a fresh
                // instance is used on each call.
                return Ok(modulo.ImportaPecasRENNOTIA(request, new PecItemEstoqueModulo()));
            }
            catch (Exception ex)
            {
                // A 208 documented for this action can only come from the exception manager's
                // mapping, since the try block only ever returns Ok.
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Retorna dados da legenda do início da tela de Lista Preço RENNOTIA
        /// </summary>
        /// <response code="200">Busca de dados realizada com sucesso.</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("DadosLegenda")]
        [ProducesResponseType(200, Type = typeof(Dictionary<string,string>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Dictionary<string, string>> DadosLegenda()
        {
            try
            {
                // This action takes no input, so every call returns the same legend dictionary
                // that the module builds.
                return Ok(modulo.DadosLegenda());
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Buscar as revendas que possuem a mesma marca da empresa
        /// </summary>
        /// <response code="200">Busca de dados realizada com sucesso.</response>
        /// <response code="412">Sem resultado para a pesquisa</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("SelEmpresasRevendas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelEmpresasRevendas(SelRegistroRequestCompletoModel request)
        {
            try
            {
                // An empty search is documented as 412. That status can only come from an
                // exception thrown by the module and mapped here, because the success path always
                // returns 200.
                return Ok(modulo.SelEmpresasRevendas(request));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Buscar as marcas para a seleção
        /// </summary>
        /// <response code="200">Busca de marcas realizada com sucesso ou sem resultado</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("SelMarcas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelMarcas(SelRegistroBaseModel request)
        {
            try
            {
                // Per its description, an empty brand search still returns 200 with an empty
                // selection rather than an error.
                return Ok(modulo.SelMarcas(request));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Buscar os grupos para a seleção
        /// </summary>
        /// <response code="200">Busca de dados realizada com sucesso.</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("SelGrupos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelGrupos(SelRegistroRequestMarcaModel request)
        {
            try
            {
                // This request type carries a brand, so the groups offered depend on the brand
                // chosen earlier on the screen.
                return Ok(modulo.SelGrupos(request));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Buscar as unidades de medidas para a seleção
        /// </summary>
        /// <response code="200">Busca de dados realizada com sucesso.</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("SelUnidadesMedida")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelUnidadesMedidas(SelRegistroBaseModel request)
        {
            try
            {
                // The route name SelUnidadesMedida differs from the method name
                // SelUnidadesMedidas. Clients must call the route name.
                return Ok(modulo.SelUnidadesMedida(request));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Buscar os grupos para a seleção dos tipos de descontos
        /// </summary>
        /// <response code="200">Busca de dados realizada com sucesso.</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("SelGruposDesconto")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelGruposDesconto(SelRegistroRequestEmpresaModel request)
        {
            try
            {
                // The discount groups, tax codes and categories actions all take the company
                // request model. Their lists are scoped by company rather than by brand.
                return Ok(modulo.SelGruposDesconto(request));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Buscar os códigos de tributação para a seleção
        /// </summary>
        /// <response code="200">Busca de dados realizada com sucesso.</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("SelCodigosTributacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelCodigosTributacao(SelRegistroRequestEmpresaModel request)
        {
            try
            {
                return Ok(modulo.SelCodigosTributacao(request));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Buscar as categorias para a seleção
        /// </summary>
        /// <response code="200">Busca de dados realizada com sucesso.</response>
        /// <response code="500">Erro interno de Aplicação</response>
        [HttpPost("SelCategorias")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelCategorias(SelRegistroRequestEmpresaModel request)
        {
            try
            {
                return Ok(modulo.SelCategorias(request));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }
    }
}
