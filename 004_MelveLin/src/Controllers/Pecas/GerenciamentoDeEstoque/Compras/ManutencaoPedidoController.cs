using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Filters;
using MelveLin.Pecas.Modulos;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Application.BeltaroPromo.Motor;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque.Compras
{
    /// <summary>
    /// Every action below is served under the route held in the rota constant.
    /// </summary>
    [Route(rota)]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class ManutencaoPedidoController : ControllerBase
    {
        private const string rota = "Pecas/GerenciamentoDeEstoque/Compras/ManutencaoPedido";

        /// <summary>
        /// ASP.NET Core creates a controller per request, so each of these modules is a new
        /// instance per request. Nothing they hold carries over between calls.
        /// </summary>
        private readonly ManutencaoPedidoModulo manutencaoPedidoModulo = new ManutencaoPedidoModulo();

        private readonly FatCondicoesPagamentoModulo condicoesPagamentoModulo = new FatCondicoesPagamentoModulo();
        /// <summary>
        /// This module is built with null for its constructor dependency. Calls through it must not
        /// need that dependency.
        /// </summary>
        private readonly FatViaTransporteModulo fatViaTransporteModulo = new FatViaTransporteModulo(null);

        private readonly PecItemPedidoModulo pecItemPedidoModulo = new PecItemPedidoModulo();

        private readonly PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();

        private readonly PecItemArmazemModulo pecItemArmazemModulo = new PecItemArmazemModulo();

        private readonly PecPedidoModulo pecPedidoModulo = new PecPedidoModulo();

        private readonly PecOrdemCompraModulo pecOrdemCompraModulo = new PecOrdemCompraModulo();

        /// <summary>
        /// The promotion engine modules are created here, together with this selection module. The
        /// third argument is passed as null.
        /// </summary>
        private readonly SelPecaPaiSelectionModulo selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(new BeltaroPromoMotorModulo(), new BeltaroPromoMotorAlteraOpcaoModulo(), null);

        #region InicializaManutencaoPedido

        /// <summary>
        /// Retorna as informações genericas para da Manutenção de Pedido
        /// </summary>
        /// <resource cref="T:MelveLin.DTO.Models.Pecas.InicializaManutencaoPedidoModel"/>
        /// <response code="200">O conteúdo consistente do(s) registro(s) gravado(s).</response>
        /// <response code="500">Erro inesperado.</response>
        [AcceptVerbs("POST")]
        [Route("InicializaManutencaoPedido")]
        [ProducesResponseType(200, Type = typeof(InicializaManutencaoPedidoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaManutencaoPedidoModel> InicializaManutencaoPedido(InicializaManutencaoPedidoRequest inicializaRequest)
        {
            try
            {
                // The module builds all the initial data for the screen in one call.
                return Ok(manutencaoPedidoModulo.InicializaManutencaoPedido(inicializaRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // RetornaMensagemDeErro may leave StatusCode null. The nullable cast plus
                // GetValueOrDefault turns that into 500, so an error never reaches the client as a
                // success code.
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }

        #endregion InicializacaoPedido

        #region ObterPedido
        /// <summary>
        /// Executa a busca dos registros avancados de PedidoCompletoModel paginados. Obs.: a embalagem do pedido é retornada de itens que estão com situação igual a 0, ou seja, em aberto.
        /// </summary>
        /// <resource cref="T:System.Collections.Generic.List<MelveLin.DTO.Models.Pecas.MntPedidoModel>"/>
        /// <response code="200">Lista de registros avançados paginados</response>.
        /// <response code="500">Erro inesperado.</response>
        [AcceptVerbs("POST")]
        [Route("ObterManutencaoPedido")]
        [ProducesResponseType(200, Type = typeof(List<MntPedidoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MntPedidoModel>> ObterManutencaoPedido(ConsultaPedidoRequest consultaRequest)
        {
            try
            {
                // Per the summary, packaging is taken only from items whose status is 0, meaning
                // open.
                return Ok(manutencaoPedidoModulo.ObterManutencaoPedido(consultaRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ListarTransporte
        /// <summary>
        /// Executa a busca dos registros de SelecaoTransportadora paginados.
        /// </summary>
        /// <resource cref="T:System.Collections.Generic.List<MelveLin.DTO.Models.Pecas.SelecaoTransportadora>"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("GET")]
        [Route("ListarTransportes")]
        [ProducesResponseType(200, Type = typeof(List<SelecaoTransportadora>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SelecaoTransportadora>> ListarTransportes()
        {
            try
            {
                return Ok(manutencaoPedidoModulo.ListarTransportes());
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }

        #endregion

        #region SelTransportes
        /// <summary>
        /// Executa a busca dos registros de SelRegistro paginados.
        /// </summary>
        /// <resource cref="T:System.Collections.Generic.List<MelveLin.Utils.CNPComponentes.SelRegistro>"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("ObterSelTransportes")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelTransportes()
        {
            try
            {
                // SelTransportes is called as a static member of ManutencaoPedidoModulo, not
                // through the instance field.
                return Ok(ManutencaoPedidoModulo.SelTransportes());
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region SelRegistroOfMotivoCancelamento
        /// <summary>
        /// Executa a busca dos registros de SelRegistro paginados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Requests.Pecas.ObterSelRegistroMotivoRequest"/>
        /// <resource cref="T:MelveLin.Utils.CNPComponentes.SelRegistro"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("ObterSelRegistroOfMotivoCancelamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroOfMotivoCancelamento(ObterSelRegistroMotivoRequest filtroMotivo)
        {
            try
            {
                // Only Empresa and Revenda from the request reach the lookup. Any other field on
                // the request is ignored here.
                return Ok(ManutencaoPedidoModulo.ObterRegistroMotivoCancelamento(filtroMotivo.Empresa, filtroMotivo.Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region SelRegistroObservacaoPadrao
        /// <summary>
        /// Executa a busca dos registros de SelRegistro paginados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Geral.GerObservacaoPadraoSelRegistro"/>
        /// <resource cref="T:MelveLin.Utils.CNPComponentes.SelRegistro"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("SelRegistroObservacaoPadrao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroObservacaoPadrao(GerObservacaoPadraoSelRegistro request)
        {
            try
            {
                // This module is created per call rather than held as a field. It keeps no state
                // between requests.
                GerObservacaoPadraoModulo modulo = new GerObservacaoPadraoModulo();

                return Ok(modulo.SelRegistroObservacaoPadrao(request));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region SelRegistroCondicaoPagamento

        /// <summary>
        /// Executa a busca dos registros de PecPedidoModel paginados.
        /// </summary>
        /// <resource cref="T:MelveLin.DTO.Models.Pecas.PecPedidoModel"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("SelRegistroCondicaoPagamento")]
        [ProducesResponseType(200, Type = typeof(PecPedidoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecPedidoModel> SelRegistroCondicaoPagamento(FatCondicoesPagamentoModulo pFiltro)
        {
            try
            {
                // The second argument is fixed to false for every call from this endpoint.
                return Ok(condicoesPagamentoModulo.SelCondicoesPagamentos(pFiltro, false));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region RetornaListaFatTipoTransporte

        /// <summary>
        /// Retorna a listas de Fat Tipo Transporte.
        /// </summary>
        /// <resource cref="MelveLin.Controllers.Pecas.GerenciamentoDeEstoque.Compras.ManutencaoPedidoController"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="400">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("SelRegistroViaTransporte")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> RetornaListaFatTipoTransporte(FatViaTransporteSelRegistro request)
        {
            try
            {
                return Ok(fatViaTransporteModulo.ObterSelRegistro(request));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AlteraSituacaoPecItemPedido

        /// <summary>
        /// Executa a alteração do registro de PecItemPedidoModel em banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("PUT")]
        [Route("AlteraSituacaoPecItemPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraSituacaoPecItemPedido(ItemPedidoRequest itemPedidoRequest)
        {
            try
            {
                return Ok(pecItemPedidoModulo.AlteraSituacaoPecItemPedido(itemPedidoRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AlteraQtdePrecoPecItemPedido
        /// <summary>
        /// Executa a alteração do registro de PecItemPedido em banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("PUT")]
        [Route("AlteraQtdePrecoPecItemPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraQtdePrecoPecItemPedido(EditarPecItemPedidoRequest editaQtdePreco)
        {
            try
            {
                return Ok(pecItemPedidoModulo.AlteraQtdePrecoPecItemPedido(editaQtdePreco));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AlteraQtdePecItemRevenda
        /// <summary>
        /// Executa a alteração do registro de PecItemRevendaModel em banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("PUT")]
        [Route("AlteraQtdePecItemRevenda")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraQtdePecItemRevenda(EditarPecItemRevendaRequest editaQtde)
        {
            try
            {
                return Ok(pecItemRevendaModulo.AlteraQtdePecItemRevenda(editaQtde));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AlteraNomePedidoPecItemPedido
        /// <summary>
        /// Executa a alteração do registro de PecItemPedidoModel em banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("PUT")]
        [Route("AlteraNomePedidoPecItemPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraNomePedidoPecItemPedido(PedidoPecItemRevendaRequest editaPedido)
        {
            try
            {
                return Ok(pecItemPedidoModulo.AlteraNomePedidoPecItemPedido(editaPedido));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region IncluirPedido
        /// <summary>
        /// Executa a inserção do registro de PecPedidoModel em banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro inserido com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("IncluirPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> IncluirPedido(RequestMenutencaoPedidoCompletoModel request)
        {
            try
            {
                // No transaction is passed, so the module manages its own. A new ToySugestaoModulo
                // is created per call, so no suggestion state is shared between requests.
                return Ok(pecPedidoModulo.CriaRegistroPecPedido(request.Registro, null, request.RegistroCompra, new ToySugestaoModulo()));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A primary key violation from the database means the order number is already
                // taken, so it becomes a 412 with a readable message instead of the generic error.
                // The match depends on the database returning its message in Portuguese with this
                // exact wording. If the wording changes, the error falls through to the generic
                // status below.
                if (ex.Message.Contains("Violação da restrição PRIMARY KEY"))
                {
                    return StatusCode(412, "Esse número de pedido já existe. ");
                }
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AlterarPedido 
        /// <summary>
        /// Executa a alteração do registro de PecPedidoModel em banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("PUT")]
        [Route("AlterarPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarPedido(PecPedidoEstruturaUpdateModel Registro)
        {
            try
            {
                // The identifier picks the stored order, and NovosDadosRegistro holds the new
                // values. No transaction is passed, so the module opens its own.
                return Ok(pecPedidoModulo.AlteraRegistroPecPedido(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null, Registro.RegistroOrdemCompra, new ToySugestaoModulo()));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region RetornarPedido 
        /// <summary>
        /// Executa a busca do registro de PecPedidoModel do banco de dados.
        /// </summary>
        /// <resource cref="T:MelveLin.DTO.Models.Pecas.PecPedidoModel"/>
        /// <response code="200">Registro encontrado com sucesso.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("RetornarPedido")]
        [ProducesResponseType(200, Type = typeof(PecPedidoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecPedidoModel> RetornarPedido(PecPedidoBaseModel Identificador)
        {
            try
            {
                return Ok(pecPedidoModulo.ObterRegistroPecPedido(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ListarPedido
        /// <summary>
        /// Executa a busca dos registros de PecPedidoModel do banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Pecas.PecPedidoModel"/>
        /// <response code="200">Registro(s) encontrado(s) com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [Route("ListarPedido/{Empresa}/{Revenda}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecPedidoModel>> ListarPedido(int Empresa, int Revenda)
        {
            try
            {
                // This lists all orders for the company and dealer given in the route.
                return Ok(pecPedidoModulo.ObterListaPecPedido(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region [ListarItensPedido ]

        /// <summary>
        /// Executa a busca dos registros de PecItemPedidoModel do banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Pecas.PecItemPedidoModel"/>
        /// <response code="200">Registro(s) encontrado(s) com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [Route("ListarItensPedido/{Empresa}/{Revenda}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecItemPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemPedidoModel>> ListarItensPedido(int Empresa, int Revenda)
        {
            try
            {
                // The third argument is null, so this list is not narrowed beyond company and
                // dealer.
                return Ok(pecItemPedidoModulo.ObterListaCompletaPecItemPedido(Empresa, Revenda, null));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region SelRegistroImportarOrdemCompra
        /// <summary>
        /// Executa a busca dos registros de SelRegistro.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Pecas.SelRegistroOrdemCompraRequest"/>
        /// <resource cref="T:MelveLin.Utils.CNPComponentes.SelRegistro"/>
        /// <response code="200">Registro encontrado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("SelRegistroImportarOrdemCompra")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroImportarOrdemCompra(SelRegistroOrdemCompraRequest filtroOrdem)
        {
            try
            {
                return Ok(pecOrdemCompraModulo.SelRegistroOrdemCompra(filtroOrdem));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ImportarOrdemCompra
        /// <summary>
        /// Executa inserção dos registros da importação de ordem de compra.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Requests.Pecas.ImportarOrdemCompraRequest"/>
        /// <response code="200">Registro inserido com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("ImportarOrdemCompra")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportarOrdemCompra(ImportarOrdemCompraRequest importaOrdemRequest)
        {
            try
            {
                // Any failure during the import is reported through ExceptionManager. Whether rows
                // written before the failure remain depends on the module.
                return Ok(manutencaoPedidoModulo.ImportarOrdemCompra(importaOrdemRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ImportarArquivosTerceirosWeb
        /// <summary>
        /// Executa inserção dos registros da importação de arquivos terceiros web.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Requests.Pecas.ImportarArquivoTerceirosWebRequest"/>
        /// <response code="200">Registro inserido com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("ImportarArquivosTerceirosWeb")]
        [ProducesResponseType(200, Type = typeof(ImportarArquivosTerceirosWebResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImportarArquivosTerceirosWebResult> ImportarArquivosTerceirosWeb(ImportarArquivoTerceirosWebRequest importaWebRequest)
        {
            try
            {
                // The result type carries the import outcome, not just a message.
                return Ok(manutencaoPedidoModulo.ImportarArquivosTerceirosWeb(importaWebRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AlterarItemPedido
        /// <summary>
        /// Executa a alteração do registro de PecItemPedidoModel em banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("PUT")]
        [Route("AlterarItemPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarItemPedido(PecItemPedidoEstruturaUpdateModel Registro)
        {
            try
            {
                // This overwrites the item found by IdentificadorRegistro with NovosDadosRegistro.
                // It runs without an outside transaction.
                return Ok(pecItemPedidoModulo.AlteraRegistroPecItemPedido(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AlterarPedidoMontadora
        /// <summary>
        /// Executa a alteração do registro de PecItemPedidoModel em banco de dados.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Requests.Pecas.PedidoMontadoraRequest"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("PUT")]
        [Route("AlterarPedidoMontadora")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarPedidoMontadora(PedidoMontadoraRequest montadoraRequest)
        {
            try
            {
                // The request is handed to the item module as a whole. The manufacturer order
                // changes are applied there.
                return Ok(pecItemPedidoModulo.AlterarPedidoMontadora(montadoraRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ExcluirPedido 
        /// <summary>
        /// Executa a exclusão do registro de PecPedidoModel do banco de dados.
        /// </summary>
        /// <resource cref="T:System.String"/>
        /// <response code="200">Registro excluido com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("DELETE")]
        [Route("ExcluirPedido/{Empresa}/{Revenda}/{Pedido}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirPedido(int Empresa, int Revenda, string Pedido)
        {
            try
            {
                // Pedido is a string route segment. Order numbers are matched as text, not as
                // numbers.
                return Ok(pecPedidoModulo.ExcluiRegistroPecPedido(Empresa, Revenda, Pedido));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ExcluiRegistroPecItemPedido

        /// <summary>
        /// Executa a exclusão do registro de PecItemPedidoModel do banco de dados.
        /// </summary>
        /// <resource cref="T:System.String"/>
        /// <response code="200">Registro excluido com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistroPecItemPedido/{Empresa}/{Revenda}/{Pedido}/{ItemEstoque}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecItemPedido(int Empresa, int Revenda, string Pedido, int ItemEstoque)
        {
            try
            {
                // An item is found by company, dealer, order number and stock item.
                return Ok(pecItemPedidoModulo.ExcluiRegistroPecItemPedido(Empresa, Revenda, Pedido, ItemEstoque));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ExcluirItemPedido Compras Serviços 

        /// <summary>
        /// Executa a exclusão de registros em PecItemArmazem.
        /// </summary>
        /// <resource cref="T:System.String"/>
        /// <response code="200">Registro excluido com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("DELETE")]
        [Route("ExcluiItens/{Empresa}/{Revenda}/{ItemEstoque}/{Ano}/{Mes}/{ClienteArmazem}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiItensPecItemArmazem(int Empresa, int Revenda, int ItemEstoque, int Ano, int Mes, int ClienteArmazem)
        {
            try
            {
                // Rows are picked by stock item, year, month and the warehouse client. All six
                // values come from the route, and none of them has a default.
                return Ok(pecItemArmazemModulo.ExcluiItensPecItemArmazem(Empresa, Revenda, ItemEstoque, Ano, Mes, ClienteArmazem));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }

        #endregion

        #region LIstaRegistrosPecasPedido
        /// <summary>
        /// Executa a busca dos registros de PecasPedidoRequest paginados.
        /// </summary>
        /// <resource cref="T:System.Collections.Generic.List<MelveLin.DTO.Models.Pecas.PecasPedidoModel>"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("ListaRegistrosPecasPedido")]
        [ProducesResponseType(200, Type = typeof(List<PecasPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecasPedidoModel>> ListaRegistrosPecasPedido(PecasPedidoRequest pecasPedidoRequest)
        {
            try
            {
                return Ok(manutencaoPedidoModulo.ObterListaPecasPedido(pecasPedidoRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region SelecionaPecas/Prepara

        /// <summary>
        /// Executa o preparo do processo de seleção de peças.
        /// </summary>
        /// <resource cref="T:MelveLin.DTO.Models.Pecas.SelPecaPaiVerificaStatusSelecao"/>
        /// <response code="200">Processo executado com sucesso.</response>.
        /// <response code="208">Possivel anomalia detectada.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        /// <response code="503">Sistema de ofertas (Linxpromo) indisponível.</response>.
        [AcceptVerbs("POST")]
        [Route("SelecionaPecas/Prepara")]
        [MelveLin.Utils.MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MelveLin.Utils.MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [ProducesResponseType(200, Type = typeof(SelPecaPaiVerificaStatusSelecao))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiVerificaStatusSelecao> PreparaSelecao(SelPecaPaiConfiguraOrigemModel dadosOrigem,
            DateTime? dataProcessamento, bool atendimentoSimulado = false, int? usuarioAprovador = null, int? numeroOrdemSimulacao = null)
        {
            try
            {
                // A 503 is documented for when the offers system is unavailable. That status can
                // only come from the module's exception, through ExceptionManager.
                return Ok(selPecaPaiSelectionModulo.PreparaSelecao(dadosOrigem, dataProcessamento, atendimentoSimulado, usuarioAprovador,
            numeroOrdemSimulacao));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ListaPecItemPedidoOrdemCompra
        /// <summary>
        /// Executa a busca dos registros de PecOrdemCompraRequest paginados.
        /// </summary>
        /// <resource cref="T:System.Collections.Generic.List<MelveLin.DTO.Models.Pecas.PecItemPedidoModel>"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("ListaPecItemPedidoOrdemCompra")]
        [ProducesResponseType(200, Type = typeof(List<PecItemPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemPedidoModel>> ListaPecItemPedidoOrdemCompra(PecasPedidoOrdemCompraRequest ordemCompraRequest)
        {
            try
            {
                return Ok(manutencaoPedidoModulo.ObterListaPecItemPedidoOrdemCompra(ordemCompraRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ListaPecPedidoOrdemCompra
        /// <summary>
        /// Executa a busca dos registros de PecOrdemCompraRequest paginados.
        /// </summary>
        /// <resource cref="T:System.Collections.Generic.List<MelveLin.DTO.Models.Pecas.PecPedidoModel>"/>
        /// <response code="200">Registros encontrados com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("ListaPecPedidoOrdemCompra")]
        [ProducesResponseType(200, Type = typeof(List<PecPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecPedidoModel>> ListaPecPedidoOrdemCompra(PecasPedidoOrdemCompraRequest ordemRequest)
        {
            try
            {
                return Ok(manutencaoPedidoModulo.ObterListaPecPedidoOrdemCompra(ordemRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region FecharPedido
        /// <summary>
        /// Executa o fechamento do pedido.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="208">Possivel anomalia detectada.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [HttpPost]
        [Route("FecharPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> FecharPedido(FecharPedidoRequest request)
        {
            // This action has no try/catch, unlike the others. Any exception, including one that
            // should produce a 208 confirmation dialog, is left to the DefaultExceptionHandler
            // filter declared on the class.
            manutencaoPedidoModulo.FecharPedido(request);

            // The fixed message is sent only after FecharPedido returns without throwing.
            return Ok("Operação realizada com sucesso!");
        }
        #endregion

        #region AlteraAbrirPedido
        /// <summary>
        /// Executa a alteração do registro de PecPedidoModel em banco de dados para abrir o pedido.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Interfaces.IApiResponse"/>
        /// <response code="200">Registro alterado com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("AlteraAbrirPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraAbrirPedido(AbrirPedidoRequest abrirPedidoRequest)
        {
            try
            {
                // This reopens a closed order. Business rule failures surface as errors through
                // the catch.
                return Ok(manutencaoPedidoModulo.AlteraAbrirPedido(abrirPedidoRequest));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }

        #endregion

        #region SelecionaNovoItem 

        /// <summary>
        /// This creates a new selection module per call instead of reusing
        /// selPecaPaiSelectionModulo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaNovoItem")]
        [ProducesResponseType(200, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> SelecionaItemNovo(SelPecaPaiInsereItemModel dadosPesquisaItem)
        {
            try
            {
                return Ok(new Application.Pecas.Modulo.SelecaoItensSelPecaPaiModulo().SelecionaItemNovo(dadosPesquisaItem));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }

        #endregion

        #region AbreSelecionarPecaPedido 

        /// <summary>
        /// Executa a preparação do registro de PecItemPedidoModel em banco de dados e retorna o itemEstoque para a tela cliente.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Pecas.AbreSelecionarPecaPedidoRequest"/>
        /// <response code="200">Itens e registros encontrados com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("AbreSelecionarPecaPedido")]
        [ProducesResponseType(200, Type = typeof(AbreSelecionarPecaPedidoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AbreSelecionarPecaPedidoResult> AbreSelecionarPecaPedido(AbreSelecionarPecaPedidoRequest request)
        {
            try
            {
                // This returns the prepared item data for the client screen to continue part
                // selection.
                return Ok(manutencaoPedidoModulo.AbreSelecionarPecaPedido(request));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region IncluirPecaPedido

        /// <summary>
        /// Executa a inclusão de peças em PecPedido.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Pecas.IncluirPecaPedidoRequest"/>
        /// <response code="200">Inclusão executada com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("IncluirPecaPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> IncluirPecaPedido(IncluirPecaPedidoRequest request)
        {
            try
            {
                manutencaoPedidoModulo.IncluirPecaPedido(request);
                // The module returns nothing used here. The message is fixed and only confirms
                // that no exception was thrown.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Peças do Pedido"));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AlteraPecaPedido

        /// <summary>
        /// Executa a alteração de peças do PecPedido.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Pecas.AlteraPecaPedidoRequest"/>
        /// <response code="200">Alteração executada com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("AlteraPecaPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraPecaPedido(AlteraPecaPedidoRequest request)
        {
            try
            {
                manutencaoPedidoModulo.AlteraPecaPedido(request);
                // The message is fixed and sent only when AlteraPecaPedido does not throw.
                return Ok(string.Format("{0} alterado com sucesso!", "Peças do Pedido"));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region ExcluirPecaPedido

        /// <summary>
        /// Executa a exclusão de peças do PecPedido.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Pecas.ExcluiPecaPedidoRequest"/>
        /// <response code="200">Exclusão executada com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("ExcluirPecaPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirPecaPedido(ExcluiPecaPedidoRequest request)
        {
            try
            {
                manutencaoPedidoModulo.ExcluiPecaPedido(request);
                // This reuses the "altered" message even though the operation deletes items.
                // Clients reading the text get the same wording for both.
                return Ok(string.Format("{0} alterado com sucesso!", "Peças do Pedido"));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region TotalizaPedido

        /// <summary>
        /// Totaliza o pedido.
        /// </summary>
        /// <resource cref="T:MelveLin.DTO.Models.Pecas.TotalizaPedidoResult"/>
        /// <resource cref="T:System.String"/>
        /// <response code="200">Busca executada com sucesso.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("GET")]
        [Route("TotalizaPedido/{empresa}/{revenda}/{pedido}")]
        [ProducesResponseType(200, Type = typeof(TotalizaPedidoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TotalizaPedidoResult> TotalizaPedido(int empresa, int revenda, string pedido)
        {
            try
            {
                // The pedido route segment is passed as text, as in ExcluirPedido.
                return Ok(manutencaoPedidoModulo.TotalizaPedido(empresa, revenda, pedido));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

        #region AtualizaPrevisaoEntrega

        /// <summary>
        /// Atualiza a Data Entrega Prevista informada no cabeçalho aos itens do Pedido.
        /// </summary>
        /// <resource cref="MelveLin.DTO.Models.Pecas.AtualizaPrevisaoEntregaRequest"/>
        /// <response code="200">Busca executada com sucesso.</response>.
        /// <response code="208">Possivel anomalia detectada.</response>.
        /// <response code="412">Erro de regra de negócio.</response>.
        /// <response code="500">Erro inesperado.</response>.
        [AcceptVerbs("POST")]
        [Route("AtualizaPrevisaoEntrega")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AtualizaPrevisaoEntrega(AtualizaPrevisaoEntregaRequest request)
        {
            try
            {
                manutencaoPedidoModulo.AtualizaPrevisaoEntrega(request);
                // true is returned whenever the update does not throw. Failures, and a 208
                // confirmation, arrive only through the catch.
                return Ok(true);
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(((int?)response.StatusCode).GetValueOrDefault(StatusCodes.Status500InternalServerError), response.Value);
            }
        }
        #endregion

    }

}
