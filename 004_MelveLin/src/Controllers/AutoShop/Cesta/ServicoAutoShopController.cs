/*
 * Handles HTTP endpoints for the services attached to an AutoShop request (solicitação): listing,
 * paginated queries, suggestions, totals, value calculation, and inserting, updating, deleting or
 * changing the mechanic of a service item. Each action except the ordering-fields list hands its
 * input straight to one of three module objects held in this controller's fields and returns the
 * module's result with 200. Every action uses the same error path: any exception is passed to
 * ExceptionManager.RetornaMensagemDeErro, and the reply uses the status code and body it yields.
 * The controller keeps no state between calls beyond those module instances.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.DTO.Results.Geral.Compartilhado;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.AutoShop.Cesta
{
    /// <summary>
    /// ASP.NET Core route matching is case-insensitive, so the prefix "Autoshop" here and
    /// "AutoShop" in other controllers resolve the same way for clients.
    /// </summary>
    [Route("Autoshop/Cesta/Servico")]
    [ApiController]
    public class ServicoAutoShopController : ControllerBase
    {
        /// <summary>
        /// Obtem a lista de serviços de uma solicitação.
        /// O parâmetro "nroSolicitacao" é opcional.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="nroSolicitacao"></param>
        /// <returns></returns>
        [HttpGet, Route("ObterServicos/{empresa}/{revenda}/{contato}/{nroSolicitacao}")]
        [ProducesResponseType(typeof(IList<ManutencaoAtendimentoServicosItem>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IList<ManutencaoAtendimentoServicosItem>> ObterServicos(int empresa, int revenda, long contato, int nroSolicitacao)
        {
            try
            {
                // All four route segments, nroSolicitacao included, have no "?" marker, so a URL
                // must carry all of them to reach this action. The remaining arguments to the
                // module are fixed values, so every call through this endpoint uses the same
                // options.
                return Ok(ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(empresa, revenda, contato, null, true, null, null, true, nroSolicitacao));
            }
            catch (System.Exception e)
            {
                // The mapped error decides the HTTP status. If it carries a code such as 412, that
                // code is sent as is. If its StatusCode is null, the reply uses 500. The body is
                // its Value, not the raw exception.
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Obter os servicos associados a cesta autoshop
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("ConsultaServicosAutoShop")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<ServicosAtendimentoOficinaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<ServicosAtendimentoOficinaModel>> ConsultaServicosAutoShop(SQLPaginacaoRequest<ServicosAtendimentoOficinaFiltroModel, ConsultaServicosAtendimentoOficinaModel> filtro)
        {
            try
            {
                // The paging request, with its filter and extra query data, goes to the module
                // unchanged. The 412 declared above can only come from a status that the exception
                // mapping returns, since this action does no validation of its own.
                return Ok(ofiServicoModulo.ConsultaServicosAutoShop(filtro));
            }
            catch (System.Exception ex)
            {
                var EX = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(EX.StatusCode ?? 500, EX.Value);
            }
        }

        /// <summary>
        /// Obtem a lista de campos que podem ser utilizados para definir a ordenação dos registros.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("ObterCamposOrdenacaoServicos")]
        [ProducesResponseType(typeof(List<ItemComboResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ItemComboResult>> ObterCamposOrdenacaoServicos()
        {
            try
            {
                // The list is rebuilt on each call and contains no data from the database. Each Id
                // is a column name qualified by the alias A, and Descricao is its display label.
                // The fixed order is Código, Mão de Obra, Descrição, Preço.
                List<ItemComboResult> camposOrdenacao = new List<ItemComboResult>()
                {
                    new ItemComboResult
                    {
                        Id = "A.Servico",
                        Descricao = "Código"
                    },
                    new ItemComboResult
                    {
                        Id = "A.MaoDeObra",
                        Descricao = "Mão de Obra"
                    },
                    new ItemComboResult
                    {
                        Id = "A.DesResumida",
                        Descricao = "Descrição"
                    },
                    new ItemComboResult
                    {
                        Id = "A.ValServicoUnitario",
                        Descricao = "Preço"
                    },
                };

                return Ok(camposOrdenacao);
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Inserir um serviço na solicitação.
        /// </summary>
        /// <param name="servico"></param>
        /// <returns></returns>
        [HttpPost, Route("Inserir")]
        [ProducesResponseType(typeof(ManutencaoAtendimentoServicosItem), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ManutencaoAtendimentoServicosItem> Inserir(ManutencaoAtendimentoServicosItem servico)
        {
            try
            {
                // The reply body is the item returned by InserirServico, not the one posted.
                // Clients should read any values the module fills in from this response.
                return Ok(atendimentoOficinaModulo.InserirServico(servico, null, true, true));
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Atualiza um serviço na solicitação.
        /// </summary>
        /// <param name="servico"></param>
        /// <returns></returns>
        [HttpPut, Route("Atualizar")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Atualizar(ManutencaoAtendimentoServicosItem servico)
        {
            try
            {
                // AtualizarServico's result, if any, is not used. Success is signalled only by
                // reaching the fixed confirmation text below, and any failure goes through the
                // catch block.
                atendimentoOficinaModulo.AtualizarServico(servico, true);

                return Ok("Serviço atualizado com sucesso!");
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Exclui um serviço na solicitação.
        /// </summary>
        /// <param name="servico"></param>
        /// <returns></returns>
        [HttpPost, Route("Excluir")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Excluir(ManutencaoAtendimentoServicosItem servico)
        {
            try
            {
                // Deletion is done with POST and the whole service item in the body, not with a
                // DELETE verb and an id. The module receives the same object the client sent.
                atendimentoOficinaModulo.ExcluirServico(servico);

                return Ok("Serviço excluído com sucesso!");
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Atualiza um mecânico de um serviço na solicitação.
        /// </summary>
        /// <param name="servico"></param>
        /// <returns></returns>
        [HttpPut, Route("AlterarMecanico")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarMecanico(ManutencaoAtendimentoServicosItem servico)
        {
            try
            {
                // The confirmation text here says "Item", unlike the "Serviço" messages of the
                // update and delete actions. Clients that match on reply text must allow for this.
                atendimentoOficinaModulo.AlterarMecanicoServico(servico);

                return Ok("Item alterado com sucesso!");
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Calcular valores serviço combo quando o valor for alterado
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("CalculaValoresServico")]
        [ProducesResponseType(typeof(decimal), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<decimal> CalculaValoresServico(CalculaValoresServicoRequest request)
        {
            try
            {
                // The module computes the value from the request and returns a single decimal. The
                // controller adds no rounding or checks of its own.
                return Ok(ofiAtendimentoModulo.CalculaValoresServico(request));
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Obtem a soma dos valores e suas as quantidades de acordo com seu tipo.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Contato"></param>
        /// <returns></returns>
        [HttpGet, Route("ObterResumoServicos/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(ManutencaoAtendimentoResumoServicos), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ManutencaoAtendimentoResumoServicos> ObterResumoServicos(int empresa, int revenda, int contato)
        {
            try
            {
                // Here contato is bound as int, while ObterServicos takes it as long. A route
                // value outside the int range fails model binding, and [ApiController] then
                // answers 400 before this code runs.
                return Ok(ofiAtendimentoModulo.ObterManutencaoAtendimentoObterResumoServicos(empresa, revenda, contato));
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Retorna uma lista sugestões de serviços também adicionados em outros orçamentos
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("RetornarListaSugestaoAtendimento")]
        [ProducesResponseType(typeof(List<ServicosAtendimentoOficinaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ServicosCicloVidaAtendimentoOficinaModel>> RetornarListaSugestaoAtendimento(ConsultaServicoSugestaoAutoshopModel filtro)
        {
            try
            {
                // The action's declared return type names
                // ServicosCicloVidaAtendimentoOficinaModel, while the 200 response type above
                // names ServicosAtendimentoOficinaModel. The body actually sent is whatever the
                // module returns.
                return Ok(ofiServicoModulo.RetornarListaSugestaoAtendimento(filtro));
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Retorna a lista de serviços de uma Solicitação, com paginação 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [AcceptVerbs("POST"), Route("AtendimentoAutoShopObterServicosPaginado")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<ManutencaoAtendimentoServicosItem>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<ManutencaoAtendimentoServicosItem>> AtendimentoAutoShopObterServicosPaginado(SQLPaginacaoRequest<OficinaServicosFiltro, DadosAdicionaisOficinaServicos> request)
        {
            try
            {
                // This endpoint and the rejected-services one below take the same request type and
                // differ only in the module method they call. A client can therefore reuse one
                // filter object for both lists.
                return Ok(ofiAtendimentoModulo.AtendimentoAutoShopObterServicosPaginado(request));
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// Retorna a lista de serviços de uma Solicitação que foram negados e estão pendentes, com paginação 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [AcceptVerbs("POST"), Route("AtendimentoAutoShopObterServicosRejeitadosPaginado")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<ManutencaoAtendimentoServicosItem>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<ManutencaoAtendimentoServicosItem>> AtendimentoAutoShopObterServicosRejeitadosPaginado(SQLPaginacaoRequest<OficinaServicosFiltro, DadosAdicionaisOficinaServicos> request)
        {
            try
            {
                return Ok(ofiAtendimentoModulo.AtendimentoAutoShopObterServicosRejeitadosPaginado(request));
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        /// <summary>
        /// These are field initializers, so each controller instance creates its own modules.
        /// Reads, totals and value calculation go through ofiAtendimentoModulo, catalog queries and
        /// suggestions through ofiServicoModulo, and item changes through atendimentoOficinaModulo.
        /// </summary>
        readonly OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
        readonly OfiServicoModulo ofiServicoModulo = new OfiServicoModulo();
        /// <summary>
        /// The fully qualified name is needed because this type comes from the Application
        /// namespace, not from the MelveLin.Oficina.Modulo namespace imported above.
        /// </summary>
        readonly Application.Oficina.Modulo.AtendimentoOficinaModulo atendimentoOficinaModulo = new Application.Oficina.Modulo.AtendimentoOficinaModulo();
    }
}
