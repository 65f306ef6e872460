/*
 * Serves the TempoConsumoEstoque report for a company and dealer taken from the route through
 * three POST endpoints, each of which builds a new ToyListaTempoConsumoEstoqueModulo and calls
 * GeraRelatorioTempoConsumoEstoque. The Base64 and Byte endpoints return the module's result
 * object as JSON, passing false and true respectively. The ArrayByte endpoint makes the same call
 * with true but sends the Arquivo payload itself as a PDF file response named after NomeArquivo.
 * In every endpoint, ExceptionManager.RetornaMensagemDeErro maps errors to a status code,
 * defaulting to 500.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    [Route("Fabrica/Selrozo/Relatorios/ToyListaTempoConsumoEstoque")]
    [ApiController]
    public class ToyListaTempoConsumoEstoqueController : ControllerBase
    {
        [HttpPost]
        [Route("GeraRelatorioTempoConsumoEstoqueBase64/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ToyListaTempoConsumoEstoqueModel.ToyRelatorioTempoConsumoEstoqueResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyListaTempoConsumoEstoqueModel.ToyRelatorioTempoConsumoEstoqueResult> GeraRelatorioTempoConsumoEstoqueBase64(int Empresa, int Revenda)
        {
            try
            {
                var toyListaTempoConsumoEstoqueModulo = new ToyListaTempoConsumoEstoqueModulo(Empresa, Revenda);
                return Ok(toyListaTempoConsumoEstoqueModulo.GeraRelatorioTempoConsumoEstoque(false));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [HttpPost]
        [Route("GeraRelatorioTempoConsumoEstoqueByte/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ToyListaTempoConsumoEstoqueModel.ToyRelatorioTempoConsumoEstoqueResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyListaTempoConsumoEstoqueModel.ToyRelatorioTempoConsumoEstoqueResult> GeraRelatorioTempoConsumoEstoqueByte(int Empresa, int Revenda)
        {
            try
            {
                var toyListaTempoConsumoEstoqueModulo = new ToyListaTempoConsumoEstoqueModulo(Empresa, Revenda);
                return Ok(toyListaTempoConsumoEstoqueModulo.GeraRelatorioTempoConsumoEstoque(true));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [HttpPost]
        [Route("GeraRelatorioTempoConsumoEstoqueArrayByte/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(Byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraRelatorioTempoConsumoEstoqueArrayByte(int Empresa, int Revenda)
        {
            try
            {
                var toyListaTempoConsumoEstoqueModulo = new ToyListaTempoConsumoEstoqueModulo(Empresa, Revenda);
                // The flag must be true here. Arquivo is cast to byte[] a few lines down, and that
                // cast throws InvalidCastException for any other payload type, which the catch
                // then maps like any other failure.
                var result = toyListaTempoConsumoEstoqueModulo.GeraRelatorioTempoConsumoEstoque(true);
                // With Inline set, ContentDisposition renders as an inline disposition carrying
                // the filename parameter, so browsers display the PDF rather than forcing a
                // download. NomeArquivo supplies the name used when the user saves it.
                var cd = new ContentDisposition
                {
                    FileName = result.NomeArquivo,
                    Inline = true,
                };
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff tells browsers to keep the declared application/pdf type instead of
                // guessing one from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                // File writes the bytes as the body with the PDF content type. The headers added
                // above are already on Response and go out with it.
                return File((byte[])result.Arquivo, "application/pdf");
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }
    }
}
