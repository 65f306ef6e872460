/*
 * Exposes the vehicle registration screen's HTTP API under the route
 * "Veiculos/Cadastros/Veiculos", covering lookup lists, vehicle search and detail, updates,
 * blocking, reservations, photos, attachments, integration records and tax and invoice lookups.
 * Each action binds its input, hands it to one module class and returns that module's result as a
 * 200 response. Nearly every action wraps the call in the same try/catch, which passes any
 * exception to ExceptionManager.RetornaMensagemDeErro and turns the result into the HTTP status
 * and body. The only state kept between calls inside a request is the two module fields, and no
 * action depends on another having run first. The attachment actions are the exception: they have
 * no try/catch of their own.
 */
namespace MelveLin.Controllers.Veiculos.Cadastros
{
    using Microsoft.AspNetCore.Mvc;
    using System;

    #region Controller

    using MelveLin.DTO.Interfaces;

    #endregion

    #region DTO

    #endregion

    #region Seguranca

    #endregion

    #region SEGURANCA CONTROLLER

    #endregion

    #region Geral
    using MelveLin.DTO.Models.Geral;

    #endregion

    #region Veiculo

    using MelveLin.Veiculo.Modulo;
    using MelveLin.DTO.Models.Veiculo;

    #endregion

    using MelveLin.Utils.CNPComponentes;
    using System.Collections.Generic;
    using MelveLin.Mobile.Modulo;
    using MelveLin.Geral.Modulos;
    using MelveLin.DTO.Models.Veiculos;
    using MelveLin.Veiculos.Modulos;
    using MelveLin.Oficina.Modulo;
    using MelveLin.Fabrica.VW.Modulo;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.DTO.Models.Fabrica.VW;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.Pecas.Modulos;
    using MelveLin.Geral.Compartilhado.Modulo;
    using MelveLin.DTO.Models.Veiculo.Cadastro;
    using MelveLin.Financeiro.Modulo;
    using MelveLin.Fabrica.Obvavex.Modulo;
    using MelveLin.DTO.Models.Fabrica.Obvavex;
    using MelveLin.Infra.Atributos;
    using MimeKit;
    using System.IO;
    using FileIO = System.IO.File;

    /// <summary>
    /// Servições referentes a Veiculo
    /// </summary>

    #region Controller

    [Route("Veiculos/Cadastros/Veiculos")]
    [ApiController]
    public class VeiVeiculoController : MelveLinControllerBase<VeiVeiculoController>
    {
        #region Dependências
        #region Variaveis

        /// <summary>
        /// Shared by most vehicle actions: search, detail, update, block, integrations, reservation
        /// cancel, photos and attachments. ASP.NET Core creates a new controller for each request
        /// by default, so this instance is also new per request and holds nothing between calls.
        /// Actions for other entities build their own module inline instead of using a field.
        /// </summary>
        readonly VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo();
        /// <summary>
        /// Used only by SelregistroModeloNfUsoFiscal. It lives for one request, the same as the
        /// controller that holds it.
        /// </summary>
        readonly MelveLin.Faturamento.Modulo.FatModeloNfUsofiscalModulo modeloNFLivroFiscalModulo = new MelveLin.Faturamento.Modulo.FatModeloNfUsofiscalModulo();
        #endregion
        #endregion

        #region Modelo

        #region SelRegistro

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroModelo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloAnoModeloRequest pFiltro)
        {
            // Every wrapped action follows this shape: call one module method, put its return
            // value in Ok, and on any exception let ExceptionManager choose the status and body. A
            // module signals a rule violation by throwing, so the module code, not the controller,
            // decides what error the client sees.
            try
            {
                // Under [ApiController] a complex parameter such as pFiltro is read from the JSON
                // body. The filter goes to a fresh VeiModeloModulo, and its SelRegistro result is
                // sent back unchanged.
                return Ok(new VeiModeloModulo().SelRegistroModeloAnoModelo(pFiltro));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into an object with a nullable
                // StatusCode and a Value that becomes the response body.
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Falls back to 500 when no status was set. For example, a result with StatusCode
                // 412 and a message as Value gives a 412 carrying that message, while a result
                // with StatusCode null gives a 500 carrying the same Value.
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #endregion

        #region Cor

        /// <summary>
        /// Color lookup. The filter parameter is typed as VeiCorModulo itself, so the JSON body is
        /// bound to that class's public properties and then passed to the
        /// SelRegistroVeiCorDisponiveis method of a second, newly created VeiCorModulo.
        /// </summary>
        [HttpPost("SelecionaCor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelecionaCor(VeiCorModulo pFiltro)
        {
            try
            {
                // The SelRegistro built by the module is returned as is. Only the method name
                // shows that it is limited to available colors.
                return Ok(new VeiCorModulo().SelRegistroVeiCorDisponiveis(pFiltro));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same error translation as the other actions: the status from ExceptionManager,
                // or 500 when none is set.
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion
        #endregion

        #region Combustivel

        #region Combustivel

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroVeiCombustivel")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVeiCombustivel(VeiCombustivelModulo pFiltro)
        {
            // Fuel lookup for the findLookup component.
            try
            {
                // The second argument is fixed at 1. The client cannot change it, and what it
                // selects is decided inside VeiCombustivelModulo.SelRegistroVeiCombustivel.
                return Ok(new VeiCombustivelModulo().SelRegistroVeiCombustivel(pFiltro, 1));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from ExceptionManager becomes 500.
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #endregion

        #region Situação

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroSituacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroSituacao(SelRegistroVeiSituacaoRequest pFiltro)
        {
            // Situation lookup. It shares SelRegistroVeiSituacaoRequest and VeiVeiculoModulo's
            // sibling VeiSituacaoModulo with SelRegistroTipoSituacao further down.
            try
            {
                // Calls SelRegistroSituacao with the fixed arguments true and 0, while
                // SelRegistroTipoSituacao calls the same method with false and 1. These constants
                // are the only difference between the two endpoints, so changing one leaves the
                // other as it is.
                return Ok(new VeiSituacaoModulo().SelRegistroSituacao(pFiltro, true, 0));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region TipoVeiculo

        /// <summary>
        /// Retorna registro para popular o select
        /// </summary>
        /// <returns>Retorna o resultado da  busca</returns>
        /// <response code="200">TipoVeiculo da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("RetornaTipoVeiculo")]
        [ProducesResponseType(typeof(List<TipoVeiculoSelecaoModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<TipoVeiculoSelecaoModel>> RetornaTipoVeiculo()
        {
            // GET with no parameters, so the list depends only on what ObterTipoVeiculo reads.
            try
            {
                // Uses the shared veiVeiculoModulo field. The returned
                // List<TipoVeiculoSelecaoModel> is serialized as a JSON array for the select.
                return Ok(veiVeiculoModulo.ObterTipoVeiculo());
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region Procura

        /// <summary>
        /// Procurar veículos dado o filtro informado pelo usuário
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">Lista de veiculos.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("ProcurarVeiculos")]
        [ProducesResponseType(typeof(List<ProcuraVeiculoResult>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<ProcuraVeiculoResult>> ProcurarVeiculos(ProcuraVeiculoRequest pFiltro)
        {
            // The documented 412 is not produced here. It can only come from the catch, when
            // ExceptionManager maps an exception thrown by ProcurarVeiculos to that status.
            try
            {
                // The request body is passed straight to ProcurarVeiculos. Any filter rules, such
                // as required fields, are enforced inside the module.
                return Ok(veiVeiculoModulo.ProcurarVeiculos(pFiltro));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Search errors, validation ones included, leave through this line with the mapped
                // status.
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region Detalhe

        /// <summary>
        /// Retorna o detalhe de um veículo
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">Veículo.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterDetalhesVeiculo/{empresa}/{veiculo}")]
        [ProducesResponseType(typeof(VeiVeiculoModel), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<VeiVeiculoModel> ObterDetalhesVeiculo(int empresa, string veiculo)
        {
            // empresa is declared int, so a non-numeric route segment fails model binding, and
            // [ApiController] answers 400 before this body runs. veiculo is a string and takes any
            // segment.
            try
            {
                // Returns the VeiVeiculoModel found by company and vehicle. What happens when no
                // vehicle matches depends on ObterVeiculo: it may throw or return null.
                return Ok(veiVeiculoModulo.ObterVeiculo(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region Manutenção

        /// <summary>
        /// Função responsavel por atualizar os dados dos veículos
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Mensagem sobre alteração.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPut("AtualizaVeiculo/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaVeiculo(VeiVeiculoModel model, int empresa, int revenda, int usuario)
        {
            // PUT where company, dealer and user come from the route and the vehicle data from the
            // body. All four are passed to the module.
            try
            {
                // ValidaAtualizaMntVeiculo validates and saves in one call. If it throws, no
                // success text is built and the catch answers instead.
                var objParcial = veiVeiculoModulo.ValidaAtualizaMntVeiculo(model, empresa, revenda, usuario);
                // The interpolation of a literal only produces the fixed text "Veiculo alterado
                // com sucesso!".
                var message = $"{"Veiculo"} alterado com sucesso!";
                // MensagemRetorno carries any extra text the module wants the user to see along
                // with the success message.
                var mensagem = objParcial.MensagemRetorno;

                // The two parts are joined with no separator. For example, a MensagemRetorno of "
                // Preço ajustado." gives "Veiculo alterado com sucesso! Preço ajustado.", and a
                // null MensagemRetorno adds nothing because interpolation turns null into an empty
                // string. Any space or line break must therefore come from the module.
                return Ok($"{message}{mensagem}");
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Retornar informações de visibilidade e bloqueio dos campos da tela
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Retorno das flags.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("ObterInputVisiveisMntVeiculos")]
        [ProducesResponseType(typeof(InputVisiveisMntVeiculo), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<InputVisiveisMntVeiculo> ObterInputVisiveisMntVeiculos(ObterInputVisiveisMntVeiculosRequest request)
        {
            // Returns the flags that tell the screen which inputs to show or lock.
            try
            {
                // A new MobLicencaModulo is built for every call and handed to the module.
                // ObterInputVisiveisMntVeiculos can then consult license data without this
                // controller holding that module as a field.
                return Ok(veiVeiculoModulo.ObterInputVisiveisMntVeiculos(request, new MobLicencaModulo()));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region Propriedades

        #region Departamento

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro pFiltro)
        {
            // Department lookup for the findLookup.
            try
            {
                // Called on the class rather than an instance, so SelRegistroGerDepartamentoModulo
                // is static. The fixed arguments 1 and false are passed along; only the filter
                // comes from the client.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 1, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region Revenda

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroRevenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroGerRevendaModel pFiltro)
        {
            // Dealer lookup.
            try
            {
                // The body is bound to SelRegistroGerRevendaModel and passed to a fresh
                // GerRevendaModulo with no extra arguments.
                return Ok(new GerRevendaModulo().SelRegistroRevenda(pFiltro));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region FormulaCusteio

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroFormulaCusteio")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroFormulaCusteio(SelRegistroFormulaCusteioRequest pFiltro)
        {
            // Costing formula lookup.
            try
            {
                // The extra false argument is fixed here. The same pattern of filter plus false
                // appears in the classification, category, NCM and tax code lookups.
                return Ok(new VeiFormulaCusteioModulo().SelRegistroFormulaCusteio(pFiltro, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion


        #region TipoComercializacao
        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroTipoComercializacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoComercializacao(SelRegistroTipoComercializacaoRequest pFiltro)
        {
            // Marketing type lookup.
            try
            {
                // A fresh VeiTipoComercializacaoModulo for each call, with the fixed argument
                // false.
                return Ok(new VeiTipoComercializacaoModulo().SelRegistroTipoComercializacao(pFiltro, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region TipoOrdenacaoSituacaoVeiculo
        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroTipoSituacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoSituacao(SelRegistroVeiSituacaoRequest pFiltro)
        {
            // Situation-type lookup that reuses the situation request model.
            try
            {
                // Same module method as SelRegistroSituacao, but with false and 1 instead of true
                // and 0, so the two lookups can return different sets from the same filter.
                return Ok(new VeiSituacaoModulo().SelRegistroSituacao(pFiltro, false, 1));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region Validações

        /// <summary>
        /// valida se o status é valido pra alterar na tela
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">Valida situação.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("ValidaSituacaoVeiculo")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<bool> ValidaSituacaoVeiculo(ValidaSituacaoVeiculoRequest request)
        {
            // Answers only "allowed" or an error. The bool in the response is never false.
            try
            {
                // ValidaSituacaoVeiculo returns nothing that is used here. A situation that may
                // not be changed must be reported by throwing, which the catch turns into the
                // mapped status, 412 being the documented one.
                new MelveLin.Fabrica.Selrozo.Modulos.ToyListaEventosModulo().ValidaSituacaoVeiculo(request);
                // Reached only when the validation above did not throw, so the response is always
                // true.
                return Ok(true);
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Validation refusals from ToyListaEventosModulo leave here with their mapped
                // status and message.
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion
        #region CategoriaVeiculo

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroCategoriaVeiculo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCategoriaVeiculo(SelRegistroCategoriaVeiculoModel pFiltro)
        {
            // Vehicle category lookup.
            try
            {
                // A fresh VeiCategoriaVeiculoModulo with the fixed argument false.
                return Ok(new VeiCategoriaVeiculoModulo().SelRegistroCategoriaVeiculo(pFiltro, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion 
        #endregion

        #region SituaçãoVeiculo

        /// <summary>
        /// Função responsavel por bloquear veiculo
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Mensagem sobre alteração.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("BloquearVeiculo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> BloquearVeiculo(BloquearVeiculoRequest model)
        {
            // Blocking a vehicle. The 412 listed above can only come from an exception thrown by
            // the module.
            try
            {
                // The response text comes from BloquearVeiculo itself, not from a fixed string, so
                // the module decides the confirmation message.
                return Ok(veiVeiculoModulo.BloquearVeiculo(model));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Função responsavel por integrar os veiculos o sales force
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Mensagem sobre alteração.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("IntegraSalesForce/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> IntegraSalesForce(VeiVeiculoModel registro, int empresa, int revenda, int usuario)
        {
            // Company, dealer and user come from the route; the vehicle record comes from the
            // body.
            try
            {
                // IntegraSalesForce returns the string sent to the client, so success and
                // partial-result messages are written by the module.
                return Ok(veiVeiculoModulo.IntegraSalesForce(registro, empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Função responsavel por integrar os veiculos Drabetix
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Mensagem sobre alteração.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("IntegraDrabetix/{empresa}/{revenda}/{veiculo}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> IntegraDrabetix(int empresa, int revenda, string veiculo)
        {
            // Unlike the method above, the vehicle here is identified by route values only; no
            // body is read.
            try
            {
                // The insert returns nothing that is used. Its completion without an exception is
                // the only success signal.
                veiVeiculoModulo.InserirEcommerceDrabetix(empresa, revenda, veiculo);
                // The fixed confirmation is sent only after InserirEcommerceDrabetix returned
                // normally.
                return Ok("Integração realizada com sucesso!");
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Price check for the e-commerce integration. Unlike ValidaSituacaoVeiculo, the bool comes
        /// from the module, so this endpoint can answer false with status 200.
        /// </summary>
        [HttpPost("ValidaPrecoEcommerceDrabetix")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<bool> ValidaPrecoEcommerceDrabetix(ValidaPrecoECommerceDrabetixDrabetixRequest request)
        {
            try
            {
                // Returns the module's result directly. A 412 is possible only when the module
                // throws.
                return Ok(veiVeiculoModulo.ValidaPrecoECommerceDrabetix(request));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region NCM

        #region ClassFiscal

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroNCM")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroNCM(SelRegistroNCMRequest pFiltro)
        {
            // NCM classification lookup.
            try
            {
                // A fresh PecClassFiscalModulo with the fixed argument false.
                return Ok(new PecClassFiscalModulo().SelRegistroNCM(pFiltro, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region AtualizaClassFiscalVeiculo
        /// <summary>
        /// Atualiza a classificação fiscal do veículo
        /// </summary>
        /// <returns>Retorna o resultado da atualização</returns>
        /// <response code="200">Resultado da atualização.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("AtualizaClassFiscalVeiculo")]
        [ProducesResponseType(typeof(AtualizaClassFiscalVeiculoResult), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<AtualizaClassFiscalVeiculoResult> AtualizaClassFiscalVeiculo(AtualizaClassFiscalVeiculoRequest pFiltro)
        {
            // Updates a vehicle's tax classification from the request body.
            try
            {
                // The module both applies the change and builds the
                // AtualizaClassFiscalVeiculoResult that is returned, so any per-item outcome is in
                // that object rather than in the status code.
                return Ok(new PecClassFiscalModulo().AtualizaClassFiscalVeiculo(pFiltro));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region SegmentoNCM

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroSegmentoNCM")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroSegmentoNCM(SelRegistroSegmentoNCMRequest pFiltro)
        {
            // NCM segment lookup.
            try
            {
                // A fresh PecSegmentoNCMModulo with the fixed argument false.
                return Ok(new PecSegmentoNCMModulo().SelRegistroSegmentoNCM(pFiltro, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion 
        #endregion

        #region NotaFiscal

        #region CodFiscalOperacao

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroCFO")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCFO(MelveLin.DTO.Models.Faturamento.SelRegistroCodfiscalOperacaoRequest pFiltro)
        {
            // Fiscal operation code (CFO) lookup. The request type lives in the Faturamento DTO
            // namespace and is named in full here.
            try
            {
                // Passes the fixed arguments false and 0 after the filter. The client cannot
                // change them.
                return Ok(new MelveLin.Faturamento.Modulo.FatCodfiscalOperacaoModulo().SelRegistroCodfiscalOperacao(pFiltro, false, 0));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region TipoTransacao

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroTransacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTransacao(BuscaSelRegistro pFiltro)
        {
            // Transaction type lookup bound to the generic BuscaSelRegistro filter.
            try
            {
                // The fixed argument 16 is passed to SelRegistroTipoTransacao. Its effect is
                // defined in FatTipoTransacaoModulo, not here.
                return Ok(new MelveLin.Faturamento.Modulo.FatTipoTransacaoModulo().SelRegistroTipoTransacao(pFiltro, 16));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion


        #region ModeloNF

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroModeloNf")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelregistroModeloNfUsoFiscal(SelregistroModeloNfFiscal pFiltro)
        {
            // Invoice model lookup. The route name SelRegistroModeloNf differs from the method
            // name SelregistroModeloNfUsoFiscal, and clients call it by the route.
            try
            {
                // The only use of the modeloNFLivroFiscalModulo field. The filter is passed on
                // with no extra arguments.
                return Ok(modeloNFLivroFiscalModulo.SelregistroModeloNfUsoFiscal(pFiltro));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion
        #endregion

        #region Propriedades
        #region AcoesVeiculo

        /// <summary>
        /// Calcula o valor de compra do veículo
        /// </summary>
        /// <returns>Retorna o valor calculado</returns>
        /// <response code="200">Valor de compra calculado.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("CalculaValorCompra")]
        [ProducesResponseType(typeof(decimal?), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<decimal?> CalculaValorCompra(CalculaValorCompraRequest pFiltro)
        {
            // Computes the purchase value from the request; the result type is decimal?.
            try
            {
                // If the module returns null, ASP.NET Core's default output formatters answer 204
                // No Content instead of 200 with a body, so a client must handle both.
                return Ok(veiVeiculoModulo.CalculaValorCompra(pFiltro));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region MesclaDescricao

        /// <summary>
        /// Retorna a lista de descrições padrão da empresa
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">Lista de descrições padrão.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterDescricaoPadrao/{empresa}")]
        [ProducesResponseType(typeof(List<VeiDescricaoPadraoModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiDescricaoPadraoModel>> ObterDescricaoPadrao(int empresa)
        {
            // GET that takes the company from the route.
            try
            {
                // Reads the company's default descriptions through a fresh
                // VeiDescricaoPadraoModulo.
                return Ok(new VeiDescricaoPadraoModulo().ObterListaVeiDescricaoPadrao(empresa));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Retorna mescla de descrição de um veículo
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">Veículo.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("MontarDescricao")]
        [ProducesResponseType(typeof(MontarDescricaoVeiculoResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<MontarDescricaoVeiculoResult> MontarDescricao(MontarDescricaoVeiculoRequest request)
        {
            // Builds a merged vehicle description. A 412 is listed for refusals that the module
            // raises as exceptions.
            try
            {
                // MontarDescricaoVeiculo gets the whole request and returns the finished result
                // object. No post-processing happens here.
                return Ok(veiVeiculoModulo.MontarDescricaoVeiculo(request));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region Montar opcionais

        /// <summary>
        /// Retornar opcionais da ficha de oficina
        /// </summary>
        /// <returns>Retorna os opcionais da ficha de oficina vinculada ao veiculo</returns>
        /// <response code="200">Retorna os opcionais da ficha de oficina vinculada ao veiculo</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterListaOfiFichaOpcional/{chassi}")]
        [ProducesResponseType(typeof(List<OfiFichaOpcionalDescricaoModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiFichaOpcionalDescricaoModel>> ObterListaOfiFichaOpcional(string chassi)
        {
            // The chassis comes from the route as a string, so any non-empty segment reaches the
            // module unchecked.
            try
            {
                // Returns the optional items of the workshop card linked to this chassis through a
                // fresh OfiFichaOpcionalModulo.
                return Ok(new OfiFichaOpcionalModulo().ObterListaOfiFichaOpcional(chassi));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Retorna os itens serie de um veiculo
        /// </summary>
        /// <returns>Retorna resultado da busca</returns>
        /// <response code="200">Itens série do veículo.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterItensSerie")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> ObterItensSerie(int empresa, string veiculo)
        {
            // The route has no placeholders, so [ApiController] binds empresa and veiculo from the
            // query string, for example ObterItensSerie?empresa=1&veiculo=ABC. A non-numeric
            // empresa fails binding.
            try
            {
                // The module returns one string, not a list, which this action sends back as is.
                return Ok(new VeiItensSerieModulo().ObterOpcionalSerie(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region DadosIntegracao

        #region Observações

        /// <summary>
        /// Retorna as observações da tabela VwbVeicSitecarclick para um veículo.
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Observações da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ConsultaObservacaoCarClick/{empresa}/{veiculo}")]
        [ProducesResponseType(typeof(List<ObservacaoCarClickModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<ObservacaoCarClickModel>> ConsultaObservacaoCarClick(int empresa, string veiculo)
        {
            // Reads the observation rows for one company and vehicle from the route.
            try
            {
                // A fresh VwbVeicSitecarclickModulo is built for each call, which is also the
                // pattern used by the create, update and delete actions below.
                return Ok(new VwbVeicSitecarclickModulo().ConsultaObservacaoCarClick(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Cria registro com observações do VwbVeicSitecarclick para um veículo.
        /// </summary>
        /// <returns>texto de sucesso caso seja executado corretamente</returns>
        /// <response code="200">mensagem de sucesso.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("CriaRegistroVwbVeicSitecarclick")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroVwbVeicSitecarclick(ObservacaoCarClickModel model)
        {
            // Creates an observation from the body model.
            try
            {
                // Returns nothing. Success means only that no exception was thrown.
                new VwbVeicSitecarclickModulo().CriaRegistroVwbVeicSitecarclick(model);
                // The literal interpolation always gives "Observação inserido(a) com sucesso!".
                return Ok($"{"Observação"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Atualiza registro com observações do VwbVeicSitecarclick para um veículo.
        /// </summary>
        /// <returns>texto de sucesso caso seja executado corretamente</returns>
        /// <response code="200">mensagem de sucesso.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPut("AlteraRegistroVwbVeicSitecarclick")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroVwbVeicSitecarclick(VwbVeicSitecarclickEstruturaUpdateModel model)
        {
            // PUT whose body carries both the new field values and the key of the row to change,
            // as two separate members.
            try
            {
                // NovosDadosRegistro holds the new data and IdentificadorRegistro locates the
                // existing row. Both must be filled by the client, because nothing here derives
                // one from the other.
                new VwbVeicSitecarclickModulo().AlteraRegistroVwbVeicSitecarclick(model.NovosDadosRegistro, model.IdentificadorRegistro);
                // Fixed success text, sent only when the update did not throw.
                return Ok($"{"Observação"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Exclui registro com observações do VwbVeicSitecarclick para um veículo.
        /// </summary>
        /// <returns>texto de sucesso caso seja executado corretamente</returns>
        /// <response code="200">mensagem de sucesso.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("ExcluiRegistroVwbVeicSitecarclick")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroVwbVeicSitecarclick(ObservacaoCarClickModel model)
        {
            // Deletion through POST, with a body of the same ObservacaoCarClickModel type used for
            // creation.
            try
            {
                // The module decides which rows the model matches. The "(s)" in the message below
                // allows for more than one.
                new VwbVeicSitecarclickModulo().ExcluiRegistroVwbVeicSitecarclick(model);
                // Fixed success text after a delete that did not throw.
                return Ok($"{"Observação"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion
        #endregion

        #region CodigoTributacao

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroGerCodigoTributacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerCodigoTributacao(SelRegistroGerCodigoTributacaoModel pFiltro)
        {
            // Tax code lookup.
            try
            {
                // Named with its full namespace, although the using directive for
                // MelveLin.Geral.Modulos would let the short name work. It is called with the
                // fixed argument false.
                return Ok(new MelveLin.Geral.Modulos.GerCodigoTributacaoModulo().SelRegistroGerCodigoTributacao(pFiltro, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion 

        #region VendedorVeiculo

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroVendedorVeiculo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVendedorVeiculo(MelveLin.DTO.Models.Faturamento.SelRegistroVendedorVeiculoRequest pFiltro)
        {
            // Vehicle salesperson lookup, using a request type from the Faturamento DTO namespace.
            try
            {
                // A fresh FatVendedorModulo with the fixed argument false.
                return Ok(new MelveLin.Faturamento.Modulo.FatVendedorModulo().SelRegistroVendedorVeiculo(pFiltro, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion
        #region VendedorReserva

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroVendedorReserva")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVendedorReserva(MelveLin.Faturamento.Modulo.FatVendedorModulo pFiltro)
        {
            // The filter parameter is typed as the module class FatVendedorModulo, so the JSON
            // body is bound to that class's public properties.
            try
            {
                // Calls the static SelRegistroVendedor with the fixed argument 4. The same module
                // class thus serves both the salesperson and the reservation-salesperson lookups,
                // telling them apart by the method and this constant.
                return Ok(MelveLin.Faturamento.Modulo.FatVendedorModulo.SelRegistroVendedor(pFiltro, 4));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #region TipoReserva

        /// <summary>
        /// retorna o tipo de reserva de acordo com a política de reserva, permissão de usuário e se o usuário é o proprietário do veículo
        /// </summary>
        /// <returns>Retorna o resultado da  busca</returns>
        /// <response code="200">TipoReserva da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ListaTipoReservaUsuario/{empresa}/{usuario}")]
        [ProducesResponseType(typeof(List<TipoReservaUsuarioResult>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<TipoReservaUsuarioResult>> ListaTipoReservaUsuario(int empresa, int usuario)
        {
            // Both company and user come from the route as ints. Non-numeric values are refused
            // with 400 during binding.
            try
            {
                // VeiTipoReservaModulo decides which reservation types this user may choose and
                // returns them as a list.
                return Ok(new VeiTipoReservaModulo().ListaTipoReservaUsuario(empresa, usuario));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region CancelarReserva

        /// <summary>
        /// Cancela uma reserva de acordo com o veiculo
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Mensagem sobre alteração.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("CancelarReserva")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> CancelarReserva(CancelarReservaRequest model)
        {
            // Cancels a reservation. A 412 is listed for refusals that the module raises.
            try
            {
                // CancelarReserva returns nothing that is used here. Any reason the cancel is not
                // allowed must arrive as an exception.
                veiVeiculoModulo.CancelarReserva(model);
                // The fixed text is sent only after the cancel returned normally.
                return Ok("Reserva Cancelada!");
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion 
        #endregion


        #region Fotos

        /// <summary>
        /// Busca as fotos de um veículo dada a empresa e o veículo.
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Lista de fotos do veículo.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("RetornaFotos/{empresa}/{veiculo}")]
        [ProducesResponseType(typeof(FotosVeiculoModel), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<FotosVeiculoModel> RetornaFotosVeiculo(int empresa, string veiculo)
        {
            // Photos are read for one company and vehicle from the route.
            try
            {
                // The whole FotosVeiculoModel comes from the shared module. The same type is
                // accepted back by SalvaFotos.
                return Ok(veiVeiculoModulo.RetornaFotosVeiculo(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Insere as fotos de um veículo dada a empresa e o veículo.
        /// </summary>
        /// <returns>Retorna o resultado da busca</returns>
        /// <response code="200">Mensagem sobre salva de fotos.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SalvaFotos")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> SalvaFotosVeiculomodel(FotosVeiculoModel model)
        {
            // Saves the photos in the body model.
            try
            {
                // SalvaFotosVeiculo does the saving. The controller does not inspect the model.
                veiVeiculoModulo.SalvaFotosVeiculo(model);
                // Gives "Fotos alterado com sucesso!" whatever number of photos was sent.
                return Ok($"{"Fotos"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region Localizacao

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroLocalizacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroLocalizacao(SelRegistroLocalizacaoRequest pFiltro)
        {
            // Location lookup.
            try
            {
                // VeiLocalizacaoModulo is named in full through the MelveLin.Veiculo namespace.
                // Only the filter is passed.
                return Ok(new MelveLin.Veiculo.VeiLocalizacaoModulo().SelRegistroLocalizacao(pFiltro));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region IwcIntegracao

        #region IwcMarca


        /// <summary>
        /// Retorna uma lista de marcas pra ser usado no select
        /// </summary>
        /// <returns>Retorna IwcMarcaModel</returns>
        /// <response code="200">Retorna um tipo de sucesso caso tenha acho os registros.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterListaIwcMarca")]
        [ProducesResponseType(typeof(List<IwcMarcaModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<IwcMarcaModel>> ObterListaIwcMarca()
        {
            // GET with no parameters, so the brand list does not depend on company or vehicle.
            try
            {
                // A fresh IwcMarcaModulo returns the full brand list.
                return Ok(new IwcMarcaModulo().ObterListaIwcMarca());
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region IwcModelo

        /// <summary>
        /// Retorna uma lista de modelos pra ser usado no select
        /// </summary>
        /// <returns>Retorna IwcModeloSimplificadoModel</returns>
        /// <response code="200">Retorna um tipo de sucesso caso tenha acho os registros.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterRegistroIwcModelo/{marca}")]
        [ProducesResponseType(typeof(List<IwcModeloSimplificadoModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<IwcModeloSimplificadoModel>> ObterRegistroIwcModelo(string marca)
        {
            // The brand arrives as a route string. The models returned are limited by it.
            try
            {
                // Passes the brand string to ObterRegistroIwcModelo unchanged.
                return Ok(new IwcModeloModulo().ObterRegistroIwcModelo(marca));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion

        #region IwcCombustivel

        /// <summary>
        /// Retorna uma lista de combustivels pra ser usado no select
        /// </summary>
        /// <returns>Retorna CombustivelModel</returns>
        /// <response code="200">Retorna um tipo de sucesso caso tenha acho os registros.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterListaIwcCombustivel")]
        [ProducesResponseType(typeof(List<IwcCombustivelModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<IwcCombustivelModel>> ObterListaIwcCombustivel()
        {
            // GET with no parameters, so the fuel list does not depend on company or vehicle.
            try
            {
                // A fresh IwcCombustivelModulo returns the full list.
                return Ok(new IwcCombustivelModulo().ObterListaIwcCombustivel());
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region IwcCambioUsado

        /// <summary>
        /// Retorna uma lista de cambios para o veículo pra ser usado no select
        /// </summary>
        /// <returns>Retorna IwcCambioUsadoModel</returns>
        /// <response code="200">Retorna um tipo de sucesso caso tenha acho os registros.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterListaIwcCambioUsado")]
        [ProducesResponseType(typeof(List<IwcCambioUsadoModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<IwcCambioUsadoModel>> ObterListaIwcCambioUsado()
        {
            // GET with no parameters for the transmission list.
            try
            {
                // A fresh IwcCambioUsadoModulo returns the full list.
                return Ok(new IwcCambioUsadoModulo().ObterListaIwcCambioUsado());
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region IwcCorUsado

        /// <summary>
        /// Retorna uma lista de cores de usado para um veículo para ser usado no select
        /// </summary>
        /// <returns>Retorna CorUsadoModel</returns>
        /// <response code="200">Retorna um tipo de sucesso caso tenha acho os registros.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterListaIwcCorUsado")]
        [ProducesResponseType(typeof(List<IwcCorUsadoModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<IwcCorUsadoModel>> ObterListaIwcCorUsado()
        {
            // GET with no parameters for the used-vehicle color list.
            try
            {
                // A fresh IwcCorUsadoModulo returns the full list.
                return Ok(new IwcCorUsadoModulo().ObterListaIwcCorUsado());
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region IwcVersao

        /// <summary>
        /// Retorna uma lista de versões pra ser usado no select
        /// </summary>
        /// <returns>Retorna List<IwcVersaoModel></returns>
        /// <response code="200">Retorna um tipo de sucesso caso tenha acho os registros.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterRegistroIwcVersao/{modelo}")]
        [ProducesResponseType(typeof(List<IwcVersaoModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<IwcVersaoModel>> ObterRegistroIwcVersao(string modelo)
        {
            // The model arrives as a route string, and the versions returned are limited by it.
            try
            {
                // The module method is ObterListaIwcVersao even though the route is named
                // ObterRegistroIwcVersao.
                return Ok(new IwcVersaoModulo().ObterListaIwcVersao(modelo));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region IwcClassificação

        /// <summary>
        /// Retorna os dados pro card de integração do veículo
        /// </summary>
        /// <returns>Retorna IwcClassificacaoModel</returns>
        /// <response code="200">Retorna um tipo de sucesso caso tenha acho os registros.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ConsultaWebMotors/{empresa}/{veiculo}")]
        [ProducesResponseType(typeof(IwcClassificacaoModel), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<IwcClassificacaoModel> ConsultaWebMotors(int empresa, string veiculo)
        {
            // GET for the integration card of one company and vehicle.
            try
            {
                // ObterCriaIwcClassificacao returns the classification record. Whether it also
                // writes one when none exists is decided in the module, not here.
                return Ok(new IwcClassificacaoModulo().ObterCriaIwcClassificacao(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        /// <summary>
        /// Atualiza registro na tabela IwcClassificacao
        /// </summary>
        /// <returns>texto de sucesso caso seja executado corretamente</returns>
        /// <response code="200">mensagem de sucesso.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPut("AlteraWebMotors/{empresaOriginal}/{veiculoOriginal}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraWebMotors(IwcClassificacaoModel registro, int empresaOriginal, string veiculoOriginal)
        {
            // The route carries the company and vehicle of the stored record; the body carries the
            // new values.
            try
            {
                // The original keys are passed apart from registro, so the module can find the
                // stored row even if the body holds changed key values.
                new IwcClassificacaoModulo().AlteraRegistroIwcClassificacao(registro, empresaOriginal, veiculoOriginal);
                // Fixed confirmation text, sent only when the update did not throw.
                return Ok($"{"WebMotors"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion
        #endregion

        #region UsuarioResponsavelVeiculo

        /// <summary>
        /// Retorna registro para popular findLookup
        /// </summary>
        /// <returns>Retorna o resultado de busca</returns>
        /// <response code="200">SelRegistro da busca.</response>
        /// <response code="500">Erro interno.</response>
        [HttpPost("SelRegistroUsuarioResponsavel")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroUsuarioResponsavel(GerUsuarioSelRegistroModel pFiltro)
        {
            // Responsible-user lookup.
            try
            {
                // A fresh GerUsuario with the fixed arguments false and 3. The filter is the only
                // client-controlled input.
                return Ok(new GerUsuario().GerUsuarioSelRegistro(pFiltro, false, 3));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region Terceiro
        #region Fipe

        /// <summary>
        /// FIPE code lookup, with the body bound to VeiFipeSelRegistroModel and returned as
        /// SelRegistro.
        /// </summary>
        [HttpPost("SelRegistroFipe")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroFipe(VeiFipeSelRegistroModel pFiltro)
        {
            try
            {
                // A fresh VeiFipeModulo with the fixed argument false.
                return Ok(new VeiFipeModulo().SelRegistroCodigoFipe(pFiltro, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }
        #endregion
        #endregion

        #region AgregaDesaga

        /// <summary>
        /// Retorna os itens de um veiculo
        /// </summary>
        /// <returns>Retorna o resultado busca</returns>
        /// <response code="200">Mensagem sobre itens de veiculo.</response>
        /// <response code="500">Erro interno.</response>
        [HttpGet("ObterListaAgregaDesagregaVeiculo/{veiculo}")]
        [ProducesResponseType(typeof(List<AgregaDesagregaVeiculoModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<AgregaDesagregaVeiculoModel>> ObterListaAgregaDesagregaVeiculo(string veiculo)
        {
            // The vehicle comes from the route as a string; no company is passed.
            try
            {
                // VeiVeiculoRegistroPecasModulo lists the parts attached to or removed from this
                // vehicle.
                return Ok(new VeiVeiculoRegistroPecasModulo().ObterListaAgregaDesagregaVeiculo(veiculo));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode ?? 500, resultError.Value);
            }
        }

        #endregion

        #region Anexos
        /// <summary>
        /// Abre e ou cria forlder da nota anexa
        /// </summary>
        [HttpPostBeltaro("AbrirPastaAnexos", 208, 412)]
        public ActionResult<List<string>> AbrirPastaAnexos(VeiVeiculoAnexoRequest request)
        {
            // These attachment actions have no try/catch, so an exception from the module leaves
            // the method as is. Any mapping to 208, 412 or another status must happen outside this
            // method, for instance through HttpPostBeltaro or the request pipeline.
            return Ok(veiVeiculoModulo.AbrirPastaAnexos(request));
        }

        /// <summary>
        /// Insere um arquivo anexo
        /// </summary>
        [HttpPostBeltaro("InserirAnexo", 412)]
        public ActionResult<string> InserirAnexo([FromForm] VeiVeiculoAnexoRequest request)
        {
            // [FromForm] makes this action read a form post, which can carry the uploaded file,
            // instead of JSON. The same request type is read from JSON by the other attachment
            // actions.
            return Ok(veiVeiculoModulo.InserirAnexo(request));
        }

        /// <summary>
        /// Exclui um arquivo anexo
        /// </summary>
        [HttpPostBeltaro("ExcluirAnexo", 412)]
        public ActionResult<string> ExcluirAnexo(VeiVeiculoAnexoRequest request)
        {
            // The module returns the message text sent back, so the controller does not check
            // whether the file existed.
            return Ok(veiVeiculoModulo.ExcluirAnexo(request));
        }

        /// <summary>
        /// Realiza o download de um anexo
        /// </summary>
        [HttpPostBeltaro("DownloadAnexo", 412)]
        public ActionResult<byte[]> DownloadAnexo(VeiVeiculoAnexoRequest request)
        {
            // Sends the module's bytes as a file instead of JSON. Path.GetExtension keeps the
            // leading dot, so for "laudo.pdf" it gives ".pdf", which MimeKit maps to
            // "application/pdf". The third argument makes ASP.NET Core add a Content-Disposition
            // header with the same file name.
            return File(veiVeiculoModulo.DownloadAnexo(request), MimeTypes.GetMimeType(Path.GetExtension(request.NomeArquivo)), request.NomeArquivo);
        }
        #endregion
    }

    #endregion

    #region Comentarios

    #endregion
}
