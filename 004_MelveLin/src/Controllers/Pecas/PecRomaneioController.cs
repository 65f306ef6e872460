/*
 * Exposes HTTP endpoints under one fixed route for romaneio records: listing and fetching them,
 * creating and altering them, producing label files and PDFs, reprinting, building and confirming
 * the separation list, and WMS expedition lookups. Every action forwards its bound input to one of
 * five module fields, or to a report object built on the spot, and returns 200 with the result.
 * Any exception goes through ExceptionManager.RetornaMensagemDeErro, which supplies the status
 * code and body. The separation endpoints take and return PecTipoRomaneioModel, so a client can
 * pass the list from GeraListaRomaneio back into the update and confirm calls.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Faturamento.Modulo;
using Microsoft.Extensions.Primitives;
using System.Net.Mime;
using System.Security.Cryptography.X509Certificates;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Controllers.Pecas
{
    #region PecRomaneioController
    /// <summary>
    /// Every action route is appended to rota; for example, the list action answers GET
    /// Pecas/ManutencaoRomaneio/PecRomaneio/Lista. With [ApiController], complex parameters are
    /// read from the request body. Model-binding errors produce an automatic 400 before the action
    /// body runs.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class PecRomaneioController : ControllerBase
    {
        /// <summary>
        /// This must be a constant because attribute arguments such as Route(rota) only accept
        /// compile-time values.
        /// </summary>
        private const string rota = "Pecas/ManutencaoRomaneio/PecRomaneio";

        /// <summary>
        /// This module serves ten of the actions: reads, create and alter, labels, the PDF, reprint
        /// and printer configuration. ASP.NET Core builds a controller per request by default, so
        /// each request gets its own set of these module instances.
        /// </summary>
        readonly PecRomaneioModulo modulo = new PecRomaneioModulo();
        /// <summary>
        /// This module handles the four separation-list actions: generate, change type, adjust
        /// quantities and confirm.
        /// </summary>
        readonly ConfiguraRomaneioModulo moduloCrm = new ConfiguraRomaneioModulo();
        /// <summary>
        /// This module is used only by SelRegistroEstrategiaWMS.
        /// </summary>
        readonly PecEstrategiaExpedicaoWmsModulo moduloEstrategiaExpedicaoWms = new PecEstrategiaExpedicaoWmsModulo();
        /// <summary>
        /// This module is used only by SelRegistroTransportadoraWMS.
        /// </summary>
        readonly FatClienteModulo moduloFatCliente = new FatClienteModulo();
        /// <summary>
        /// This module is used only by SelecionaDoca, to list docks for a company and dealer pair.
        /// </summary>
        readonly FatVendedorModulo moduloVendedor = new FatVendedorModulo();

        /// <summary>
        /// The only GET action here, with no input; it returns whatever list the module produces.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<PecRomaneioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecRomaneioModel>> ListaRegistrosPecRomaneio()
        {
            // The same try/catch shape repeats in every action. Success is always Ok, so any other
            // declared status can only come from the catch branch.
            try
            {
                var result = modulo.ObterListaPecRomaneio();
                return Ok(result);
            }
            catch (Exception ex)
            {
                // The exception manager turns the exception into a result that carries an optional
                // status code and a value to send as the body.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the manager gives no status code, the response falls back to 500. For
                // example, a result with StatusCode null and a message value is sent as 500 with
                // that message.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// POST is used so the identifier arrives as a JSON body rather than in the URL.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(List<PecRomaneioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecRomaneioModel>> ObtemRegistroPecRomaneio(PecRomaneioBaseModel Identificador)
        {
            try
            {
                var result = modulo.ObterRegistroPecRomaneio(Identificador);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns PecIdentificadorRomaneioModel items, the same type GeraArquivoEtiqueta takes. A
        /// client can pick one of them and send it to that endpoint.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistrosParaImpressao")]
        [ProducesResponseType(200, Type = typeof(List<PecIdentificadorRomaneioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecIdentificadorRomaneioModel>> ObtemRegistrosPecRomaneioParaImpressao(PecRomaneioBaseModel Identificador)
        {
            try
            {
                var result = modulo.ListaRomaneiosDoContatoParaImpressao(Identificador);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        /// <summary>
        /// reimpressao is bound from the route segment as a bool; a segment such as "x" fails
        /// binding and yields a 400. The module's third argument is always true from this endpoint.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GeraArquivoEtiqueta/{reimpressao}")]
        [ProducesResponseType(200, Type = typeof(PecRomaneioArquivoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecRomaneioArquivoModel> GeraArquivoEtiqueta(PecIdentificadorRomaneioModel Identificador, bool reimpressao)
        {
            try
            {
                var result = modulo.GeraArquivoEtiqueta(Identificador, reimpressao, true);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Unlike the WMS selection endpoints further down, no execute() call is made here; the
        /// object is returned exactly as the module builds it.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroRomaneioParaImpressao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRomaneioParaImpressao(SelRegistroRomaneio pFiltro)
        {
            try
            {
                SelRegistro selRegistro = modulo.SelRegistroListaRomaneio(pFiltro);
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("GeraArquivoEtiquetaPDF")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraArquivoPDF(RomaneioIdentificador Identificador)
        {
            try
            {
                // The name combines the request's Romaneio value with the server's local time in
                // yyyyMMdd_HHmmss form. The attachment disposition makes browsers download the
                // file instead of showing it inline.
                var cd = new ContentDisposition { FileName = $"Romaneio {Identificador.Romaneio} - {DateTime.Now:yyyyMMdd_HHmmss}.pdf", DispositionType = "attachment" };

                // IHeaderDictionary.Add throws if the header is already present; that exception
                // would reach the catch below like any other.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff keeps browsers from treating the bytes as anything other than the
                // declared application/pdf type.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // The download name comes from the Content-Disposition header set above, not from
                // a File overload argument.
                return File(modulo.GeraArquivoPDF(Identificador), "application/pdf");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The try branch only returns Ok. The 206 status and the 208 confirmation-dialog body
        /// declared here can therefore only come from the exception manager's result.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ReimprimirRomaneio")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(206, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ReimprimirRomaneio(RomaneioIdentificador identificador)
        {
            try
            {
                var result = modulo.ReimprimeRomaneio(identificador);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Looks up the printer driver configuration tied to the given romaneio identifier.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConfiguracaoDriverImpressora")]
        [ProducesResponseType(200, Type = typeof(GerImpressoraModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GerImpressoraModel> BuscaConfiguracaoImpressora(PecRomaneioBaseModel Identificador)
        {
            try
            {
                var result = modulo.BuscaConfiguracaoImpressora(Identificador);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Efetiva o registro na base de dados 
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecRomaneio(PecRomaneioModel Registro)
        {
            // The module returns a string, which is sent back as the 200 body.
            try
            {
                var geraObjeto = modulo.CriaRegistroPecRomaneio(Registro);
                return Ok(geraObjeto);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Efetiva a alteração do registro na base de dados
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecRomaneio(PecRomaneioEstruturaUpdateModel Registro)
        {
            try
            {
                // The update model is split: the new data goes first and the identifier of the
                // record to change goes second, matching the module's parameter order.
                var geraObjeto = modulo.AlteraRegistroPecRomaneio(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro);
                return Ok(geraObjeto);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        #region Romaneio Separacao

        /// <summary>
        /// RomaneioEmprestimo is not in the route or body, so it is read from the query string and
        /// stays false when absent.
        /// </summary>
        [AcceptVerbs("POST")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("GeraListaRomaneio")]
        [ProducesResponseType(200, Type = typeof(PecTipoRomaneioModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecTipoRomaneioModel> GeraListaParaRomaneio(PecDadosIdentificacaoRomaneioSolicitadoModel dadosIdentificacao, bool RomaneioEmprestimo = false)
        {
            try
            {
                // The result is the editable list that the AtualizaListaRomaneio and
                // ConfirmaRomaneio endpoints receive back from the client.
                var geraLista = moduloCrm.GeraListaInterfaceConfiguracaoRomaneio(dadosIdentificacao, RomaneioEmprestimo);
                return Ok(geraLista);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método utilizado para que a tela de interface possa alterar o tipo de romaneio
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AtualizaListaRomaneio/Operacao/{tipoOperacao}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(PecTipoRomaneioModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<PecTipoRomaneioModel> AtualizaListaRomaneioMudaTipo(PecTipoRomaneioModel listaRomaneio, int usuario, string tipoOperacao, int? itemEstoque = null, int? ordem = null)
        {
            // tipoOperacao and usuario come from the route. itemEstoque and ordem are optional
            // query values, passed on as null when omitted. The body is the list previously
            // returned to the client.
            try
            {
                var atualizaLista = moduloCrm.AtualizaListaConfiguracaoRomaneio(listaRomaneio, usuario, tipoOperacao, itemEstoque, ordem);
                return Ok(atualizaLista);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("AtualizaListaRomaneio/AtualizaQuantidades")]
        [ProducesResponseType(200, Type = typeof(PecTipoRomaneioModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecTipoRomaneioModel> AtualizaListaRomaneioQuantidades(PecAjustaQuantidadesRomaneioModel listaRomaneio)
        {
            try
            {
                // The wrapper body carries the current list, the items to adjust and the company,
                // and these are passed to the module as three separate arguments.
                var ajustaLista = moduloCrm.AtualizaListaRomaneioQuantidades(listaRomaneio.ListaRomaneio, listaRomaneio.ItensParaAjuste, listaRomaneio.Empresa);
                return Ok(ajustaLista);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("ConfirmaRomaneio")]
        [ProducesResponseType(200, Type = typeof(List<string>))]
        [ProducesResponseType(206, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<string>> ConfirmaRomaneio(PecConfirmaGeracaoRomaneioModel dadosRomaneio, DateTime? dataProcessamento = null)
        {
            try
            {
                // dataProcessamento is an optional query value and is forwarded as null when
                // absent. As with reprint, the 206 and 208 responses can only come through the
                // catch branch.
                var confirmaRomaneio = moduloCrm.ConfirmaRomaneio(dadosRomaneio.IdentificacaoAtendimento, dadosRomaneio.ListaRomaneio, dataProcessamento);
                return Ok(confirmaRomaneio);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GeraPDFRomaneio")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraPDFRomaneio(PecConfirmaGeracaoRomaneioModel dadosRomaneio)
        { 
            try
            {
                // This is the only action that bypasses the module fields; it builds the report
                // object straight from the request body on each call.
                var reportModel = new MelveLin.Application.Pecas.Modulo.AutoShopRomaneioReport(dadosRomaneio);

                // This file name uses ddMMyyyyHHmmss, a different layout from the yyyyMMdd_HHmmss
                // used by GeraArquivoEtiquetaPDF.
                var contentDisposition = new ContentDisposition { FileName = "AutoShopRomaneio_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".pdf" , DispositionType = "attachment" };
                // The PDF is generated before any header is written, so a failure in CreatePDF
                // leaves the response headers untouched when the catch builds the error.
                var bytes = reportModel.CreatePDF();

                Response.Headers.Add("Content-Disposition", contentDisposition.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // The 200 response carries the PDF bytes, even though the declared response type
                // is string.
                return File(bytes, "application/pdf");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion

        #region Expedicao WMS

        /// <summary>
        /// empresa and revenda come from the route as ints; this POST needs no body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaDoca/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<WMSDoca>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<WMSDoca>> SelecionaDoca(int empresa, int revenda)
        {
            try
            {
                var lstDocas = moduloVendedor.SelecionaDoca(empresa, revenda);
                return Ok(lstDocas);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroEstrategiaWMS")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEstrategiaWMS(SelRegistroWms pFiltro)
        {
            try
            {
                // The module builds the selection object, and execute() runs here before
                // serialization. Any exception raised while executing is therefore caught below
                // and mapped like the others.
                var selRegistro = moduloEstrategiaExpedicaoWms.SelRegistroEstrategia(pFiltro);
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroTransportadoraWMS")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTransportadoraWMS(SelRegistroWmsFatCliente pFiltro)
        {
            try
            {
                // The transporter selection follows the same build-then-execute order as the
                // strategy lookup above.
                var selRegistro = moduloFatCliente.SelRegistroTransportadora(pFiltro);
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion

    }
    #endregion
}
