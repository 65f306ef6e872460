/*
 * Serves CRUD routes under Veiculos/ToyParametroRevalidacao for revalidation parameter records
 * keyed by company, branch (Revenda) and series code. It also serves a vehicle family lookup and a
 * PDF report. Each action passes its input to one of three module fields: modulo for the records,
 * moduloVeiFamilia for families and moduloRelatorio for the report. Each action returns the module
 * result with 200. On any exception it returns the status code and body given by ExceptionManager,
 * or 500 when no code is given.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;
using Newtonsoft.Json;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.Controllers.Veiculos {
    [Route("Veiculos/ToyParametroRevalidacao")]
    [ApiController]
    public class ToyParametroRevalidacaoController : ControllerBase {
        private const string rota = "Veiculos/ToyParametroRevalidacao";

        /// <summary>
        /// Handles listing, reading, creating, updating and deleting the parameter records.
        /// </summary>
        private readonly ToyParametroRevalidacaoModulo modulo = new ToyParametroRevalidacaoModulo();
        /// <summary>
        /// Produces the content of the revalidation PDF report.
        /// </summary>
        private RelatorioVeiRevalidacaoModulo moduloRelatorio = new RelatorioVeiRevalidacaoModulo();
        /// <summary>
        /// Backs only the family lookup in SelRegistroFamiliaSelrozo.
        /// </summary>
        private VeiFamiliaModulo moduloVeiFamilia = new VeiFamiliaModulo();

        /// <summary>
        /// HttpPost with a template is joined to the class route, giving
        /// Veiculos/ToyParametroRevalidacao/SelRegistroFamiliaSelrozo.
        /// </summary>
        [HttpPost("SelRegistroFamiliaSelrozo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFamiliaSelrozo(SelRegistroFamiliaVeiculoRequest pFiltro)
        {
            try
            {
                // The SelRegistro returned by the family module is sent as is. Unlike the grid
                // action in CalculoCustoVeiculoController, no execute() call is made here.
                return Ok(moduloVeiFamilia.SelRegistroFamiliaSelrozo(pFiltro));
            }
            catch (System.Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ToyParametroRevalidacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ToyParametroRevalidacaoModel>> ListaRegistrosToyParametroRevalidacao(ConsultaToyParametroRevalidacaoModel request) {
            try {
                // The filter model is passed unchanged, and the module's list becomes the response
                // body.
                return Ok(modulo.ObterListaToyParametroRevalidacao(request));
            } catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ToyParametroRevalidacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyParametroRevalidacaoModel> ObtemRegistroToyParametroRevalidacao(ToyParametroRevalidacaoBaseModel Identificador) {
            try {
                // The record key comes from a POST body, not from the URL, so the full base model
                // must be sent.
                return Ok(modulo.ObterRegistroToyParametroRevalidacao(Identificador));
            } catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroToyParametroRevalidacao(ToyParametroRevalidacaoModel Registro) {
            try {
                // The string the module returns for the new record is passed straight to the
                // client.
                return Ok(modulo.CriaRegistroToyParametroRevalidacao(Registro));
            } catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroToyParametroRevalidacao(ToyParametroRevalidacaoEstruturaUpdateModel Registro) {
            try {
                // The wrapper carries both the new values and the key of the record to change. The
                // new data is passed first and the identifier second, so the key can differ from
                // the values being written.
                return Ok(modulo.AlteraRegistroToyParametroRevalidacao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            } catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{CodigoSerie}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroToyParametroRevalidacao(int Empresa, int Revenda, string CodigoSerie) {
            try {
                // The key parts are passed in route order: company, branch, series code.
                return Ok(modulo.ExcluiRegistroToyParametroRevalidacao(Empresa, Revenda, CodigoSerie));
            } catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }
        
        [AcceptVerbs("POST")]
        [Route("GeraRelatorioRevalidacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraRelatorioRevalidacao(ConsultaToyParametroRevalidacaoModel request) {
            try {
                // Whatever GeraRelatorio returns is handed to File below as the response body.
                var root = moduloRelatorio.GeraRelatorio(request);
                // Inline true makes the header read as inline with the file name
                // VeiRevalidacao.pdf, so a browser shows the PDF instead of saving it.
                var cd = new ContentDisposition {
                    FileName = "VeiRevalidacao.pdf",
                    Inline = true
                };
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff tells the browser to trust the declared application/pdf type and not
                // guess one from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(root, "application/pdf");
            } catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If report generation fails, the error status and body are returned in place of
                // the file.
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }
        
    }

}
