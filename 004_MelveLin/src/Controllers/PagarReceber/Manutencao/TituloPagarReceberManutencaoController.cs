/*
 * Serves the lookup lists and searches behind the maintenance of payable and receivable titles.
 * The filter actions supply status, bank control, title type, collection type, location, client
 * group and calendar data. The search actions return paginated title lists and a single title for
 * editing. Most actions delegate to one FinTituloModulo field; the location and client-group
 * lookups create their own module objects for each call. Each action wraps its result in a 200
 * response and converts any exception through ExceptionManager.RetornaMensagemDeErro. The mapped
 * status is used when it is present, and 500 otherwise.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.PagarReceber.Manutencao
{
    /// <summary>
    /// Action paths are appended to this prefix. For example, Filtros/ObterStatusPaginado is served
    /// at Titulo/PagarReceberManutencao/Filtros/ObterStatusPaginado.
    /// </summary>
    [Route("Titulo/PagarReceberManutencao")]
    [ApiController]
    public class TituloPagarReceberManutencaoController : ControllerBase
    {
        private const string rota = "Titulo/PagarReceberManutencao";

        /// <summary>
        /// The title module is created with the controller, and every title-related action below
        /// uses it. Because controllers are created for each request by default, no state in it
        /// carries over between requests.
        /// </summary>
        private readonly FinTituloModulo finTituloModulo = new FinTituloModulo();

        #region Filtros

        #region Status
        /// <summary>
        /// The actions in this file set their path with Route and their HTTP method with
        /// AcceptVerbs, so this endpoint accepts only POST. The second type argument,
        /// SQLPaginacaoDadosAdicionaisVazio, means the page request carries no extra data beyond
        /// the filter.
        /// </summary>
        [Route("Filtros/ObterStatusPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterStatusPaginado(
            SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            try
            {
                return Ok(finTituloModulo.ObterStatusPaginado(request));
            }
            catch (Exception e)
            {
                // When the mapped error has a null StatusCode, the response is 500 with err.Value
                // as the body. When a code is present, such as 412, that code is sent with the
                // same body shape.
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region Controle Bancario
        [Route("Filtros/ObterControleBancario")]
        [ProducesResponseType(200, Type = typeof(List<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<SelRegistroListaFixaModel>> ObterControleBancario()
        {
            try
            {
                return Ok(finTituloModulo.ObterControleBancario());
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion


        #region Títulos
        [Route("Filtros/ObterTiposDeTitulo")]
        [ProducesResponseType(200, Type = typeof(List<SelRegistroListaFixaStringCodigoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        public ActionResult<List<SelRegistroListaFixaStringCodigoModel>> ObterTiposDeTitulo()
        {
            try
            {
                return Ok(finTituloModulo.ObterTiposDeTitulo());
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region Tipo de Cobrança
        /// <summary>
        /// The segment after ObterTiposDeCobranca/ binds to tipoTitulo. This string is passed
        /// unchanged to the module to narrow the collection types to one title type, whose codes
        /// come from ObterTiposDeTitulo above.
        /// </summary>
        [Route("Filtros/ObterTiposDeCobranca/{tipoTitulo}")]
        [ProducesResponseType(200, Type = typeof(List<SelRegistroListaFixaStringCodigoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        public ActionResult<List<SelRegistroListaFixaStringCodigoModel>> ObterTiposDeCobranca(string tipoTitulo)
        {
            try
            {
                return Ok(finTituloModulo.ObterTiposDeCobranca(tipoTitulo));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region Localização

        [Route("Filtros/ObterLocalizacaoPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterLocalizacaoPaginado(SQLPaginacaoRequest<FinLocalizacaoFiltro,
            SQLPaginacaoDadosAdicionaisVazio> request)
        {
            try
            {
                // A new FinLocalizacaoModulo is created for each call instead of using the shared
                // field. The request keeps the same paging shape as the other filters, with
                // FinLocalizacaoFiltro as its filter.
                return Ok(new FinLocalizacaoModulo().ObterLocalizacaoPaginado(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region Grupo Cliente
        [Route("Filtros/ObterGrupoClientePaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterGrupoClientePaginado(SQLPaginacaoRequest<FatGrupoClienteFiltro,
            SQLPaginacaoDadosAdicionaisVazio> request)
        {
            try
            {
                // This lookup comes from the billing namespace and is reached through a fully
                // qualified name. It is also created anew for each call.
                return Ok(new MelveLin.Faturamento.Modulo.FatGrupoClienteModulo().ObterGrupoClientePaginado(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion


        #region Calendario
        [Route("Filtros/ObterCalendarioSumarioDia")]
        [ProducesResponseType(200, Type = typeof(List<CalendarioSumarioDia>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<CalendarioSumarioDia>> ObterCalendarioSumarioDia(CalendarioSumarioDiaRequest request)
        {
            try
            {
                // Returns a list of day summaries for the calendar range given in the request.
                return Ok(finTituloModulo.ObterCalendarioSumarioDia(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        #endregion


        #region Calendario Balancete
        [Route("Filtros/ObterCalendarioBalancete")]
        [ProducesResponseType(200, Type = typeof(CalendarioBalancete))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<CalendarioBalancete> ObterCalendarioBalancete(CalendarioBalanceteRequest request)
        {
            try
            {
                // Returns a single CalendarioBalancete object for the request, not a list.
                return Ok(finTituloModulo.ObterCalendarioBalancete(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        #endregion
        #endregion


        #region Pesquisa de Títulos

        /// <summary>
        /// Clients must call this path exactly as written, since routing matches the literal
        /// segment. Both title searches share the base filter model and the PesquisaTitulo result
        /// type. They differ only in the additional-data type of the request, which carries the
        /// calendar-specific criteria.
        /// </summary>
        [Route("PequisarTitulosCalendarioPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<PesquisaTitulo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<SQLPaginacaoResultado<PesquisaTitulo>> PequisarTitulosCalendarioPaginado(
            SQLPaginacaoRequest<SQLPaginacaoFiltroModel, CalendarioPesquisaTituloDadosAdicionais> request)
        {
            try
            {
                return Ok(finTituloModulo.PequisarTitulosCalendarioPaginado(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [Route("PequisarTitulosFormularioPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<PesquisaTitulo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<SQLPaginacaoResultado<PesquisaTitulo>> PequisarTitulosFormularioPaginado(
            SQLPaginacaoRequest<SQLPaginacaoFiltroModel, FormularioPesquisaTituloDadosAdicionais> request)
        {
            try
            {
                // This search differs from the calendar one only in its request:
                // FormularioPesquisaTituloDadosAdicionais carries the form's criteria to the
                // module.
                return Ok(finTituloModulo.PequisarTitulosFormularioPaginado(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }


        [Route("ObterTitulo")]
        [ProducesResponseType(200, Type = typeof(ManterTitulo))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<ManterTitulo> ObterTitulo(PesquisaManterTitulo request)
        {
            try
            {
                // The PesquisaManterTitulo body is handed to the module, and the result is a
                // ManterTitulo used to maintain one title. The only error type listed for this
                // action is 500, but the status still follows whatever the exception mapping
                // returns.
                return Ok(finTituloModulo.ObterTitulo(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion
    }
}
