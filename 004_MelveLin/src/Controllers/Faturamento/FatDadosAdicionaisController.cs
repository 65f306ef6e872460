/*
 * Exposes HTTP endpoints under the Faturamento prefix that read and save each tab of a billing
 * record's additional data, plus a few lookup lists. Read actions take a
 * DadosIdentificacaoAtendimentoModel over POST, and save actions take that tab's own model over
 * PUT. Most actions build a fresh InformacoesAdicionaisModulo from the request model and call one
 * method on it, so nothing carries over between requests. The controller itself holds no fields.
 * Every action wraps its work in a try/catch that passes any exception to RetornaMensagemDeErro
 * and answers with the status code and value that come back.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.ApplicationInsights;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using BeltaroException = MelveLin.ExceptionManager.BeltaroException;
using ExceptionMgr = MelveLin.ExceptionManager.ExceptionManager;
using System;
using MelveLin.Modulos.Geral.Cadastro;

namespace MelveLin.Controllers.Faturamento
{
    /// <summary>
    /// Each action's Route attribute is appended to this prefix. ObterDadosInformacoesAdicionais
    /// therefore answers POST Faturamento/InformacoesAdicionais, and SelecionarEstado answers GET
    /// Faturamento/ListaUF. Under ApiController, complex parameters are bound from the request
    /// body. Simple ones come from the route template or the query string, and a model that fails
    /// validation gets an automatic 400 before the action body runs.
    /// </summary>
    [Route("Faturamento")]
    [ApiController]
    public class FatDadosAdicionaisController : ControllerBase
    {
        /// <summary>
        /// These attributes only describe the contract to API tooling. They do not change what the
        /// action returns at run time; the real status on failure comes from the catch block.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(InformacoesAdicionaisModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais")]
        public ActionResult<InformacoesAdicionaisModel> ObterDadosInformacoesAdicionais(DadosIdentificacaoAtendimentoModel item)
        {
            // The module is constructed inside the try, so a failure in its constructor is
            // reported the same way as a failure in the method call.
            try
            {
                // The same item is used both to build the module and as the method argument. The
                // constructor's second argument is true in every action that builds this module.
                var dados = new InformacoesAdicionaisModulo(item, true).ObterDadosInformacoesAdicionais(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                // Every exception type lands here, not only BeltaroException.
                // RetornaMensagemDeErro returns a result whose StatusCode is nullable, and
                // GetValueOrDefault(500) is the fallback. For example, a result carrying 412
                // answers 412, while one with no code answers 500; result.Value becomes the
                // response body either way.
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// This shares the InformacoesAdicionais route with the read above, and the two are told
        /// apart only by verb: POST reads, PUT saves.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais")]
        public ActionResult<string> AlterarDadosInformacoesAdicionais(InformacoesAdicionaisModel item)
        {
            try
            {
                // The save returns nothing. Success is assumed whenever no exception escapes, so
                // any failure inside the module must be raised as an exception to reach the catch
                // below.
                new InformacoesAdicionaisModulo(item, true).AlterarInformacoesAdicionais(item);

                // The string literal inside the interpolation hole is inserted as-is, so the body
                // is exactly "Informações adicionais alterado com sucesso!". The saved data is not
                // echoed back.
                return Ok($"{"Informações adicionais"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// This is a PUT on the AlteraComFreteInvalido sub-route. It calls InsereFatDadoAdicional
        /// rather than AlterarInformacoesAdicionais but returns the same success text, so a client
        /// cannot tell from the body which path ran.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AlteraComFreteInvalido")]
        public ActionResult<string> InsereDadosInformacoesAdicionais(InformacoesAdicionaisModel item)
        {
            try
            {
                // Like the other saves, the module is built from the full
                // InformacoesAdicionaisModel rather than from an identification model.
                new InformacoesAdicionaisModulo(item, true).InsereFatDadoAdicional(item);

                return Ok($"{"Informações adicionais"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Each tab pairs a POST read and a PUT save on the same InformacoesAdicionais/&lt;tab&gt;
        /// route. The read needs only the identification model, while the save sends the whole tab
        /// model back.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(InformacoesAdicionaisDaNotaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaInfAdicionaisDaNota")]
        public ActionResult<InformacoesAdicionaisDaNotaModel> ObterAbaInformacoesAdicionaisDaNota(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // Whatever the module returns is passed straight to Ok, with no mapping in
                // between.
                var dados = new InformacoesAdicionaisModulo(item, true).ObterAbaInformacoesAdicionaisDaNota(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaInfAdicionaisDaNota")]
        public ActionResult<string> AlterarAbaInformacoesAdicionaisDaNota(InformacoesAdicionaisDaNotaModel item)
        {
            try
            {
                // The tab model itself is what builds the module here, unlike the read above,
                // which builds it from the identification model.
                new InformacoesAdicionaisModulo(item, true).AlterarAbaInformacoesAdicionaisDaNota(item);

                // This yields "Informações adicionais da nota alterado com sucesso!".
                return Ok($"{"Informações adicionais da nota"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaObservacaoAlterada")]
        public ActionResult<ObservacaoAlteradaModel> ObterAbaObservacaoAlterada(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // The result is passed to Ok directly, and the attribute's declared 200 type has
                // no effect on what is serialized.
                var dados = new InformacoesAdicionaisModulo(item, true).ObterAbaObservacaoAlterada(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaObservacaoAlterada")]
        public ActionResult<string> AlterarAbaObservacaoAlterada(ObservacaoAlteradaModel item)
        {
            try
            {
                // Same save pattern: build the module from ObservacaoAlteradaModel, call the save,
                // and rely on exceptions for failure.
                new InformacoesAdicionaisModulo(item, true).AlterarAbaObservacaoAlterada(item);

                return Ok($"{"Observação Alterada"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaSinistro")]
        public ActionResult<SinistroModel> ObterAbaSinistro(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // This reads the Sinistro tab through the module built from the identification
                // data.
                var dados = new InformacoesAdicionaisModulo(item, true).ObterAbaSinistro(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaSinistro")]
        public ActionResult<string> AlterarAbaSinistro(SinistroModel item)
        {
            try
            {
                // A failure raised by AlterarAbaSinistro skips the success return and goes to the
                // catch.
                new InformacoesAdicionaisModulo(item, true).AlterarAbaSinistro(item);

                // The body is the fixed text "Sinistro alterado com sucesso!".
                return Ok($"{"Sinistro"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SolicitacaoServicoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaSolicitacaoDeServico")]
        public ActionResult<SolicitacaoServicoModel> ObterAbaSolicitacaoServico(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // Same read pattern for the service-request tab.
                var dados = new InformacoesAdicionaisModulo(item, true).ObterAbaSolicitacaoServico(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaSolicitacaoDeServico")]
        public ActionResult<string> AlterarAbaSolicitacaoServico(SolicitacaoServicoModel item)
        {
            try
            {
                // A SolicitacaoServicoModel is needed both to build the module and to perform the
                // save.
                new InformacoesAdicionaisModulo(item, true).AlterarAbaSolicitacaoServico(item);

                return Ok($"{"Solicitação Serviço"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(TransporteVolumesModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaDadosTransporteVolumes")]
        public ActionResult<TransporteVolumesModel> ObterAbaDadosTransporteVolumes(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // The transport/volumes read feeds the confirm, save and packaging endpoints that
                // follow, which all live under AbaDadosTransporteVolumes.
                var dados = new InformacoesAdicionaisModulo(item, true).ObterAbaDadosTransporteVolumes(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaDadosTransporteVolumes/ConfirmaPreparo")]
        public ActionResult<string> ConfirmarPreparoVolumes(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // ConfirmarPreparoVolumes reports its outcome as a bool instead of throwing. Only
                // true produces the 200 success text; false drops through to the dialog lines
                // below.
                if (new InformacoesAdicionaisModulo(item, true).ConfirmarPreparoVolumes(item))
                    return Ok($"{"Confirmação Preparo Volume"} alterado com sucesso!");

                // The dialog text says the volume list is empty and volumes must be added before
                // confirming. It is configured with a single OK option and travels inside the
                // exception.
                BeltaroDialogConfirmationModel dialogConfig = ConfiguracoesComunsDeDialogo.DialogoOk("Lista volumes vazios, incluir volumes antes de confirmar");
                // The throw sits inside the try, so it is caught by this action's own catch.
                // Status 208 and the dialog configuration reach the client only through whatever
                // RetornaMensagemDeErro builds from this exception.
                throw new BeltaroException("Aviso de operação", "", null, 208, "", dialogConfig);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaDadosTransporteVolumes")]
        public ActionResult<string> AlterarAbaDadosTransporteVolumes(TransporteVolumesModel item, bool alteraTodos = true, bool pesoLiquidoChange = true)
        {
            try
            {
                // alteraTodos and pesoLiquidoChange are not in the route, so they bind from the
                // query string. When a caller omits them, both default to true; for example,
                // ?alteraTodos=false passes false for the first and true for the second.
                new InformacoesAdicionaisModulo(item, true).AtualizaAbaDadosTransporteVolumes(item, alteraTodos, pesoLiquidoChange);
                return Ok($"{"Dados Transporte/Volumes"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaDadosTransporteVolumes/CodigoEmbalagem/{incluirEmbalagem}")]
        public ActionResult<string> IncluiOuExcluiEmbalagens(CodigoEmbalagemModel item, bool incluirEmbalagem)
        {
            try
            {
                // incluirEmbalagem comes from the route segment, so POST .../CodigoEmbalagem/true
                // includes packaging and .../false excludes it. The CodigoEmbalagemModel comes
                // from the body.
                var parsedItem = new InformacoesAdicionaisModulo(item, true);
                // Unlike the other save actions, this one returns the module's result in the 200
                // body instead of a fixed success text.
                var dados = parsedItem.IncluiOuExcluiEmbalagens(item, incluirEmbalagem);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(PecEmbalagemModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaDadosTransporteVolumes/DropdownEmbalagem")]
        public ActionResult<PecEmbalagemModel> SelRegistroEmbalagem(DropownEmbalagemModel item)
        {
            try
            {
                // This is the only action that uses PecEmbalagemModulo instead of
                // InformacoesAdicionaisModulo. It is created with no arguments, so the dropdown
                // depends only on the DropownEmbalagemModel filter.
                var embalagensModulo = new MelveLin.Pecas.Modulos.PecEmbalagemModulo();
                var dados = embalagensModulo.PecEmbalagemDropdown(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ComercioExteriorModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaComercioExterior")]
        public ActionResult<ComercioExteriorModel> ObterAbaDadosComercioExterior(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // The module is held in a local and then called, which behaves the same as the
                // chained form used elsewhere.
                var parsedItem = new InformacoesAdicionaisModulo(item, true);
                var dados = parsedItem.ObterAbaDadosComercioExterior(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaComercioExterior")]
        public ActionResult<string> AlterarAbaDadosComercioExterior(ComercioExteriorModel item)
        {
            try
            {
                // This saves the foreign-trade tab; the text "Comércio Exterior alterado com
                // sucesso!" is returned only if no exception is thrown.
                new InformacoesAdicionaisModulo(item, true).AlterarAbaDadosComercioExterior(item);
                return Ok($"{"Comércio Exterior"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(RetiradaEntregaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaRetiradaEntrega")]
        public ActionResult<RetiradaEntregaModel> ObterAbaRetiradaEntrega(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // This reads the pickup/delivery tab from the identification data.
                var parsedItem = new InformacoesAdicionaisModulo(item, true);
                var dados = parsedItem.ObterAbaRetiradaEntrega(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaRetiradaEntrega")]
        public ActionResult<string> AlterarAbaRetiradaEntrega(RetiradaEntregaModel item)
        {
            try
            {
                // Failures from AlterarAbaRetiradaEntrega reach the shared catch; otherwise the
                // body is "Retirada/Entrega alterado com sucesso!".
                new InformacoesAdicionaisModulo(item, true).AlterarAbaRetiradaEntrega(item);
                return Ok($"{"Retirada/Entrega"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(DocumentoArrecadacaoDAModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaDocumentosArrecadacaoDA")]
        public ActionResult<DocumentoArrecadacaoDAModel> ObterAbaArrecadacaoDA(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // This reads the DA collection documents tab.
                var parsedItem = new InformacoesAdicionaisModulo(item, true);
                var dados = parsedItem.ObterAbaArrecadacaoDA(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaDocumentosArrecadacaoDA")]
        public ActionResult<string> AlterarAbaArrecadacaoDA(DocumentoArrecadacaoDAModel item)
        {
            try
            {
                // This saves the DA tab and reports "Documentos Arrecadação DA alterado com
                // sucesso!" on success.
                new InformacoesAdicionaisModulo(item, true).AlterarAbaArrecadacaoDA(item);
                return Ok($"{"Documentos Arrecadação DA"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                // This is the fully qualified name of the same class aliased as ExceptionMgr, so
                // it behaves exactly like the other catch blocks.
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaVendasWeb/SelRegistroVendedores")]
        public ActionResult<SelRegistro> SelRegistroVendedores(MelveLin.Faturamento.Modulo.FatVendedorModulo pFiltro)
        {
            try
            {
                // The filter arrives as a FatVendedorModulo bound from the body and goes to the
                // static SelRegistroVendedor with 1 and false. No InformacoesAdicionaisModulo is
                // created, and the returned SelRegistro is serialized as-is.
                return Ok(MelveLin.Faturamento.Modulo.FatVendedorModulo.SelRegistroVendedor(pFiltro, 1, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaProcessoReferenciado/SelRegistroChequeMoradia")]
        public ActionResult<SelRegistro> SelRegistroVendeSelRegistroChequeMoradiadores(SelRegistroProcessoRerenciadoModel pFiltro)
        {
            try
            {
                // This is the static lookup on FatDadoAdicionalModulo, called with 0 and false. No
                // per-request module is built, so only the filter model drives the result.
                return Ok(MelveLin.Faturamento.Modulo.FatDadoAdicionalModulo.SelRegistroChequeMoradia(pFiltro, 0, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(VendasWebModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaVendasWeb")]
        public ActionResult<VendasWebModel> ObterAbaVendasWeb(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // This reads the web-sales tab, whose save is the PUT on the same AbaVendasWeb
                // route further down.
                var parsedItem = new InformacoesAdicionaisModulo(item, true);
                var dados = parsedItem.ObterAbaDadosVendasWeb(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ProcessoReferenciadoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InformacoesAdicionais/AbaProcessoReferenciado")]
        public ActionResult<ProcessoReferenciadoModel> ObterAbaProcessoReferenciado(DadosIdentificacaoAtendimentoModel item)
        {
            try
            {
                // This reads the referenced-process tab; the lookup above supplies the list for
                // that tab.
                var parsedItem = new InformacoesAdicionaisModulo(item, true);
                var dados = parsedItem.ObterAbaProcessoReferenciado(item);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaVendasWeb")]
        public ActionResult<string> AlterarAbaVendasWeb(VendasWebModel item)
        {
            try
            {
                // This saves the web-sales tab and returns "Vendas Web alterado com sucesso!" when
                // no exception is thrown.
                new InformacoesAdicionaisModulo(item, true).AlterarAbaDadosVendasWeb(item);
                return Ok($"{"Vendas Web"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// The explicit FromBody matches what ApiController would infer for this complex parameter,
        /// so binding is the same as in the other saves.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("InformacoesAdicionais/AbaProcessoReferenciado")]
        public ActionResult<string> AlterarAbaDadosProcessoReferenciado([FromBody]ProcessoReferenciadoModel item)
        {
            try
            {
                // The body is "Processo Referenciado alterado com sucesso!" on success; any
                // exception goes to the shared catch.
                new InformacoesAdicionaisModulo(item, true).AlterarAbaDadosProcessoReferenciado(item);
                return Ok($"{"Processo Referenciado"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// AcceptVerbs("GET") limits this action to GET, making it the only read here that takes no
        /// request model.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ListaUF")]
        public ActionResult<SelRegistro> SelecionarEstado()
        {
            try
            {
                // The SelRegistro is built by the static SelRegistroListaEstados from a new, empty
                // GerListaEstados and false.
                SelRegistro selRegistro = GerListaEstados.SelRegistroListaEstados(new GerListaEstados(), false);

                // execute() runs on the object before it is passed to Ok, so serialization sees it
                // in its post-execute state rather than as first built.
                selRegistro.execute();

                return Ok(selRegistro);
            }

            catch (Exception ex)
            {
                // Errors from building or executing the list are answered like every other action:
                // with the status from RetornaMensagemDeErro, or 500 when it gives none.
                var result = ExceptionMgr.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        
        }
    }
}
