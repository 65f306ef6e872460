/*
 * Exposes the dispatch ("Expedicao") HTTP endpoints under the "VendaExternaPecas/Expedicao" route
 * as thin wrappers over business modules. Each action passes its bound parameters to one module
 * call and wraps the result in a 200 response. The stock-keeper separation and problem-item
 * actions use expedicaoEstoquistaModulo; dispatch listing, quantity and finalisation actions use
 * expedicaoModulo; chart and time data use ModuloIndicadores; the label PDF and transport-data
 * update create their module per call. Every action catches any exception and turns it into a
 * status code and body through ExceptionManager.RetornaMensagemDeErro.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.VEP.Modulo.Expedicao;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.VEP.Request;
using MelveLin.DTO.Models.VEP.Response;
using MelveLin.DTO.Requests.VEP;
using MelveLin.DTO.Results.VEP;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using System.Net.Mime;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;

namespace MelveLin.Controllers.VEP
{
    /// <summary>
    /// Because of [ApiController], complex parameters such as the request models are bound from the
    /// JSON body. Simple parameters come from the route when the template names them, otherwise
    /// from the query string. Invalid model state is answered with an automatic 400 before any
    /// action body runs.
    /// </summary>
    [Route("VendaExternaPecas/Expedicao")]
    [ApiController]
    public class ExpedicaoController : ControllerBase
    {
        /// <summary>
        /// Every module field is created with new when the controller is constructed, not injected.
        /// ASP.NET Core builds a controller per request by default, so these instances normally
        /// live for a single request only.
        /// </summary>
        readonly ExpedicaoEstoquistaModulo expedicaoEstoquistaModulo = new ExpedicaoEstoquistaModulo();
        /// <summary>
        /// Only GetDepartamentos reads this field. AtualizaDadosTransporte declares a local
        /// variable with the same name that hides it inside that method.
        /// </summary>
        private readonly PecConsultaAtendimentoBalcaoModulo modulo = new PecConsultaAtendimentoBalcaoModulo();
        readonly ExpedicaoModulo expedicaoModulo = new ExpedicaoModulo();
        /// <summary>
        /// Shared by the four indicator actions: Tempos, per-seller charts, per-date charts and
        /// per-reason charts.
        /// </summary>
        private readonly IndicadoresModulo ModuloIndicadores = new IndicadoresModulo();
        /// <summary>
        /// Read only by GetMntViaTransporte.
        /// </summary>
        readonly FatViaTransporteModulo moduloViaTransporte = new FatViaTransporteModulo();
        /// <summary>
        /// Read only by ConsultaItensParaExpedicao.
        /// </summary>
        readonly FatExpedicaoModulo fatExpedicaoModulo = new FatExpedicaoModulo();
        /// <summary>
        /// Read only by GetTipoTransacaoExpedicao, which differs from GetTipoTransacao, since that
        /// one goes through expedicaoEstoquistaModulo.
        /// </summary>
        readonly FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();

        /// <summary>
        /// Obtém a lista de contatos do estoquista.
        /// </summary>
        /// <param name="request">Objeto ExpedicaoEstoquistaContatosRequest com os parametros</param>
        /// <returns><see cref="List{ExpedicaoEstoquistaContatosResult}"/></returns>
        [HttpPost]
        [Route("ObterListaContatos")]
        [ProducesResponseType(200, Type = typeof(List<ExpedicaoEstoquistaContatosResult>))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ExpedicaoEstoquistaContatosResult>> GetListaEstoquistaContatos(ExpedicaoEstoquistaContatosRequest request)
        {
            // This try/catch shape repeats in every action. The try branch can only produce 200,
            // so any other status an action documents reaches the client through the catch.
            try
            {
                // The module's list is serialised as returned. Whatever the module returns for no
                // contacts goes out unchanged with status 200.
                return Ok(expedicaoEstoquistaModulo.ObtemListaEstoquistaContatos(request));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro maps the caught exception to an object with a nullable
                // StatusCode and a Value body. This is where the declared 206, 208 and 412
                // responses can come from.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the mapper sets no status code, the client receives 500 with the mapper's
                // Value as the body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém a separacao.
        /// </summary>
        /// <param name="request">Objeto ExpedicaoEstoquistaSeparacaoRequest com os parametros</param>
        [HttpPost]
        [Route("ObterSeparacao")]
        [ProducesResponseType(200, Type = typeof(ExpedicaoEstoquistaSeparacaoResult))]
        [ProducesResponseType(206, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ExpedicaoEstoquistaSeparacaoResult> GetListaEstoquistaSeparacao(ExpedicaoEstoquistaSeparacaoRequest request)
        {
            // The documented 206 (string), 208 (confirmation dialog model) and 412 responses all
            // come from exceptions thrown inside ObtemEstoquistaSeparacao and mapped in the catch.
            try
            {
                // The second argument is fixed to false here. The same module's
                // EntregarParaExpedicao is called with true, so the two actions drive their module
                // methods with different flags.
                return Ok(expedicaoEstoquistaModulo.ObtemEstoquistaSeparacao(request, false));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém o se precisa de login.
        /// </summary>
        /// <param name="request">Objeto ExpedicaoEstoquistaSeparacaoRequest com os parametros</param>
        [HttpPost]
        [Route("PrecisaLogin")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<bool> GetPrecisaLogin(ExpedicaoEstoquistaSeparacaoRequest request)
        {
            // Takes the same request type as ObterSeparacao, so a client can send the same body to
            // both routes.
            try
            {
                // The bool from the module is returned as the body, so the client gets a JSON true
                // or false with status 200.
                return Ok(expedicaoEstoquistaModulo.ObtemPrecisaLogin(request));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém os departamentos para selecionar
        /// </summary>
        [HttpGet]
        [Route("SelecionaDepartamentos/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> GetDepartamentos(int empresa, int revenda)
        {
            // empresa and revenda are int route segments. A non-numeric segment does not match
            // this route, so the action never runs for it.
            try
            {
                // Departments here come from the counter-service consultation module. The
                // expedition-specific list in GetDepartamentosExpedicao is built through
                // GerDepartamento instead.
                var retorno = modulo.SelecionaDepartamentos(empresa, revenda);

                return Ok(retorno);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém os tipo de transação para selecionar (Consulta Pendencia Atendimento/ Expedidos/ Finalizados)
        /// </summary>
        [HttpGet]
        [Route("SelecionaTipoTransacao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> GetTipoTransacao(int empresa, int revenda)
        {
            // Same route shape as GetDepartamentos, but the transaction types are read from the
            // stock-keeper module.
            try
            {
                return Ok(expedicaoEstoquistaModulo.ObtemTipoTransacao(empresa, revenda));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém os departamentos para selecionar, filtrados apenas os necessarios para a expedicao
        /// </summary>
        [HttpGet]
        [Route("SelecionaDepartamentosExpedicao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> GetDepartamentosExpedicao(int empresa, int revenda, string selecionados = null)
        {
            // selecionados is not in the route template, so it is read from the query string and
            // stays null when the client leaves it out.
            try
            {
                // The filter is built from the two route values, and the optional selection is
                // copied into its Selecionados property before the lookup.
                var filtro = new MelveLin.Geral.GerDepartamento(empresa, revenda) { Selecionados = selecionados };
                // The lookup runs with fixed arguments 2 and true for every request; only the
                // filter varies per call.
                var retorno = MelveLin.Geral.GerDepartamento.SelRegistroGerDepartamento(filtro, 2, true);

                return Ok(retorno);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém os tipo de transação para selecionar (Consulta Pendencia Atendimento/ Expedidos/ Finalizados)
        /// </summary>
        [HttpPost]
        [Route("SelecionaTipoTransacaoExpedicao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> GetTipoTransacaoExpedicao(BuscaSelRegistro filtro)
        {
            // BuscaSelRegistro is a complex type, so the filter comes from the request body, which
            // is why this action is a POST although it only reads.
            try
            {
                // The body filter is passed through together with the fixed arguments 1 and true.
                return Ok(fatTipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 1, true));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Records a problem on a separation item. The success text is sent only when
        /// DefineProblemaItem returns without throwing; a 412 or other failure comes through the
        /// catch.
        /// </summary>
        [HttpPost]
        [Route("AdicionarProblemaItem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> DefineProblemaItem(ExpedicaoEstoquistaSeparacaoProblemaRequest request)
        {
            try
            {
                expedicaoEstoquistaModulo.DefineProblemaItem(request);
                // The formatted text is always "Problema inserido(a) com sucesso!", because the
                // format argument is a constant.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Problema"));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Removes a problem from a separation item. It binds the base problem model, not the full
        /// request that AdicionarProblemaItem takes.
        /// </summary>
        [HttpPost]
        [Route("RetirarProblemaItem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> RetiraProblemaItem(ExpedicaoEstoquistaSeparacaoProblemaBaseModel request)
        {
            try
            {
                // Nothing is returned from the module. Reaching the next line means the removal
                // did not throw, and the fixed success text is sent.
                expedicaoEstoquistaModulo.RetiraProblemaItem(request);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Problema"));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Reason list for a company and store pair, both taken as int route segments.
        /// </summary>
        [HttpGet]
        [Route("ListaMotivos/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> GetListaMotivos(int empresa, int revenda)
        {
            try
            {
                // The module's result is returned unchanged as the SelRegistro body.
                var retorno = expedicaoEstoquistaModulo.ObtemListaMotivos(empresa, revenda);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Hands a separated order over to dispatch. Unlike the other write actions, the response
        /// text comes from the module rather than a fixed message.
        /// </summary>
        [HttpPost]
        [Route("EntregarParaExpedicao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> EntregarParaExpedicao(ExpedicaoEstoquistaSeparacaoRequest request)
        {
            try
            {
                // true is passed as the second argument. ObterSeparacao sends false to the
                // module's separation lookup.
                return Ok(expedicaoEstoquistaModulo.EntregarParaExpedicao(request, true));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Reuses the stock-keeper contact request type, but reads from expedicaoModulo and returns
        /// ExpedicaoContatosResult items, not the stock-keeper result type.
        /// </summary>
        [HttpPost]
        [Route("ObterListaContatosExpedicao")]
        [ProducesResponseType(200, Type = typeof(List<ExpedicaoContatosResult>))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ExpedicaoContatosResult>> GetListaExpedicaoContatos(ExpedicaoEstoquistaContatosRequest request)
        {
            // Any failure in the dispatch module's contact query leaves the try and goes to the
            // shared error mapping.
            try
            {
                // The list is returned as the module built it.
                return Ok(expedicaoModulo.ObtemListaExpedicaoContatos(request));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the dispatch listing for the request body. The documented 412 can only arise
        /// from an exception mapped in the catch.
        /// </summary>
        [HttpPost]
        [Route("ObterExpedicao")]
        [ProducesResponseType(200, Type = typeof(ExpedicaoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ExpedicaoResult> ObtemListaExpedicao(ExpedicaoRequest request)
        {
            // Body-bound ExpedicaoRequest; with [ApiController], a body that fails model
            // validation is rejected before this point.
            try
            {
                // The module's ExpedicaoResult is returned unchanged with status 200.
                return Ok(expedicaoModulo.ObtemListaExpedicao(request));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// Reliza a atualização da quantidade do item passado 
        /// </summary>
        [HttpPost]
        [Route("AtualizarQuantidade")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AtualizarQuantidade(ExpedicaoAtualizaQuantidadeRequest request)
        {
            // The quantity and item identification travel together in the body model.
            try
            {
                // The update returns nothing here. Any rejection, such as a quantity the module
                // refuses, must surface as an exception to become a non-200 response.
                expedicaoModulo.AtualizarQuantidade(request);

                // Fixed confirmation text, identical to the one AtualizarQuantidadeCodigo sends.
                return Ok("Quantidade do item atualizado com sucesso!");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Authorises a quantity for a dispatch item. The response text comes from the module.
        /// </summary>
        [HttpPost]
        [Route("AutorizaQuantidade")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AutorizaQuantidade(ExpedicaoAutorizaRequest request)
        {
            // The documented 412 string is produced through the catch when AutorizaQuantidade
            // throws.
            try
            {
                // The module's string is passed straight back as the 200 body.
                return Ok(expedicaoModulo.AutorizaQuantidade(request));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// quantidadeVolume (int) and romaneio (long) come from the route, identificador from the
        /// body, and finalizaExpedicao from the query string, defaulting to false when absent. A
        /// request to .../GerarEtiquetaDespacho/3/10 with no query string therefore calls
        /// ImprimeEtiqueta(identificador, 3, 10, false).
        /// </summary>
        [HttpPost]
        [Route("GerarEtiquetaDespacho/{quantidadeVolume}/{romaneio}")]
        [ProducesResponseType(200, Type = typeof(byte))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<byte> GerarEtiquetaDespacho(DadosIdentificacaoAtendimentoModel identificador, int quantidadeVolume, long romaneio, bool finalizaExpedicao = false)
        {
            // Headers are added inside the try, so if label generation throws, no download headers
            // are written and the catch answers with the mapped error.
            try
            {
                // A new EtiquetaDespachoModulo is built for each call, and all four inputs pass
                // through unchanged, including the flag that asks it to finalise the dispatch.
                var arquivoEtiqueta = new EtiquetaDespachoModulo().ImprimeEtiqueta(identificador, quantidadeVolume, romaneio, finalizaExpedicao);

                // The file name is "Etiqueta" followed by today's date in the "dd/MM/yyyy" pattern
                // and ".pdf". The disposition is attachment, so browsers save the file instead of
                // showing it inline.
                var cd = new ContentDisposition
                {
                    FileName = "Etiqueta" + DateTime.Today.ToString("dd/MM/yyyy") + ".pdf",
                    DispositionType = "attachment"
                };
                // File(content, contentType) without a file name does not write
                // Content-Disposition, so this header alone carries the attachment name.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff asks browsers to keep the declared application/pdf type instead of
                // inferring one from the content.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                // The module's output is sent as the response body with the PDF media type.
                return File(arquivoEtiqueta, "application/pdf");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de Via de Transporte.
        /// </summary>
        [HttpGet]
        [Route("MntViaTransporte")]
        [ProducesResponseType(200, Type = typeof(byte))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FatViaTransporteModel> GetMntViaTransporte()
        {
            // A parameterless GET: the full list of transport routes comes from the module without
            // any filter.
            try
            {
                // The result of GetFatViaTransporte is returned as is with status 200.
                return Ok(moduloViaTransporte.GetFatViaTransporte());
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Chamada para realizar o envio para frente de caixa e finalizar a expedição.
        /// </summary>
        [HttpPost]
        [Route("Expedicao/EnviarFrenteCaixa")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> EnviarFrenteCaixa(DadosIdentificacaoAtendimentoModel identificador, long romaneio)
        {
            // identificador is bound from the body and romaneio from the query string, because the
            // route template has no romaneio segment. With the controller prefix, the full path is
            // VendaExternaPecas/Expedicao/Expedicao/EnviarFrenteCaixa.
            try
            {
                // Sending to the front till happens inside this validation call with its last
                // argument set to true. The fixed message below is sent only if the call returns
                // without throwing.
                expedicaoModulo.ValidaFinalizacaoExpedicao(identificador, romaneio, true);
                // Confirms the send; failures raised by the validation reach the client through
                // the catch.
                return Ok("Itens enviados ao Frente de Caixa.");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Serviço para atualizar os dados da transportação, referente aos dados adicionais de faturamento.
        /// </summary>
        /// <param name="request">Identificador atendimento balcão.</param>
        [HttpPut]
        [Route("AtualizaDadosTransporte")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AtualizaDadosTransporte(DadosTransporteModel request)
        {
            // The only PUT in the controller: it updates data rather than querying it.
            try
            {
                // This local modulo hides the class field of the same name within this method. The
                // request is given both to the constructor, with true, and to the update call
                // below.
                var modulo = new InformacoesAdicionaisModulo(request, true);

                // Updates the additional billing data used for transport, at the dispatch stage,
                // from the same request.
                modulo.AtualizaDadosFatDadoAdicionalEmExpedicao(request);
                // The text is always "Dados Transporte alterado com sucesso!", because the format
                // argument is a constant.
                return Ok(string.Format("{0} alterado com sucesso!", "Dados Transporte"));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de Transportadores.
        /// </summary>
        [HttpGet]
        [Route("SelecionaTransportadores")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaTransportadores(string uf, string cidade)
        {
            // uf and cidade come from the query string; either one is null when the client omits
            // it, and it reaches the module unchanged.
            try
            {
                // The carrier lookup is filtered only by the state and city given.
                var retorno = expedicaoModulo.SelRegistroTransportadores(uf, cidade);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém os dados da Aba Tempos.
        /// </summary>
        [HttpPost]
        [Route("Indicadores/Tempos")]
        [ProducesResponseType(200, Type = typeof(List<IndicadoresAbaTempoResponse>))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<IndicadoresAbaTempoResponse>> ObterDadosAbaTempos(IndicadoresPesquisaRequest filtro)
        {
            // The search filter comes from the request body and is passed as is to the indicators
            // module.
            try
            {
                // Returns the rows for the "Tempos" tab as the module built them.
                return Ok(ModuloIndicadores.ObterDadosAbaTempos(filtro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Obtém os dados da Aba Indicadores.
        /// </summary>
        [HttpPost]
        [Route("GeraGraficoIndicadoresPorVendedor")]
        [ProducesResponseType(200, Type = typeof(GraficoIndicadoresResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<GraficoIndicadoresResponse> ObterListaGraficosPorVendedor(IndicadoresPesquisaRequest filtro)
        {
            // The documented 412 comes from the catch when the per-seller chart query throws.
            try
            {
                // The whole chart response for all sellers matching the filter is returned in one
                // object.
                return Ok(ModuloIndicadores.ObterListaGraficosPorVendedor(filtro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Per-date chart for one separator: idSeparador is an int route segment, and the rest of
        /// the search is in the body.
        /// </summary>
        [HttpPost]
        [Route("GeraGraficoIndicadoresPorData/{idSeparador}")]
        [ProducesResponseType(200, Type = typeof(EstruturaGrafico))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<EstruturaGrafico> ObterListaGraficosPorData(IndicadoresPesquisaRequest filtro, int idSeparador)
        {
            // The same IndicadoresPesquisaRequest shape used by the other indicator actions is
            // combined here with the separator id.
            try
            {
                // The EstruturaGrafico from the module goes back unchanged with status 200.
                return Ok(ModuloIndicadores.ObterListaGraficosPorData(filtro, idSeparador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Per-reason chart for one separator, with the same parameter binding as the per-date
        /// chart action.
        /// </summary>
        [HttpPost]
        [Route("GeraGraficoIndicadoresPorMotivo/{idSeparador}")]
        [ProducesResponseType(200, Type = typeof(EstruturaGrafico))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<EstruturaGrafico> GeraGraficoIndicadoresPorMotivo(IndicadoresPesquisaRequest filtro, int idSeparador)
        {
            // Any failure building the chart is mapped by the shared catch.
            try
            {
                // The per-reason data comes from ObterListaGraficosPorMotivo, even though the
                // action method's name starts with "Gera".
                return Ok(ModuloIndicadores.ObterListaGraficosPorMotivo(filtro, idSeparador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Chamada para obter a lista de itens para expedição referente ao XML de importação da NF.
        /// </summary>
        /// <param name="model">Dados XML importação</param>
        [HttpPost]
        [Route("ObterListaContatosExpedicaoItens")]
        [ProducesResponseType(200, Type = typeof(List<ExpedicaoContatosResult>))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ExpedicaoContatosResult>> ConsultaItensParaExpedicao(ConsultaItensParaExpedicaoModel model)
        {
            // The body model carries the import data the billing dispatch module uses to list the
            // items.
            try
            {
                // Unlike the other dispatch queries, this one goes through fatExpedicaoModulo and
                // not expedicaoModulo.
                return Ok(fatExpedicaoModulo.ConsultaItensParaExpedicao(model));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Atualiza quantidade do item passado com base no codentrada
        /// </summary>
        /// <param name="request">Request.</param>
        /// <param name="codEntrada">CodEntrada.</param>
        [HttpPost]
        [Route("AtualizarQuantidadeCodigo/{codEntrada}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AtualizarQuantidadeCodigoItem(ExpedicaoAtualizaQuantidadeRequest request, string codEntrada)
        {
            // codEntrada is a string route segment, so the module receives it as text exactly as
            // it appears in the URL, after route decoding.
            try
            {
                // Same update as AtualizarQuantidade, but the module also receives the entry code
                // to locate the item.
                expedicaoModulo.AtualizarQuantidadeCodigoItem(request, codEntrada);

                // Fixed confirmation text, sent only when the module call returns without
                // throwing.
                return Ok("Quantidade do item atualizado com sucesso!");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
}
