/*
 * Lists, uploads, deletes and downloads proposal attachments by passing the bound
 * AnexoPropostaModel to one AnexoPropostaModulo held by the controller; no action catches
 * exceptions itself.
 */
using MelveLin.Modulos;
using MelveLin.DTO.Models.Veiculo.Proposta;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.Infra.Atributos;
using MimeKit;
using System.IO;

namespace MelveLin.Controllers.Veiculos
{
	[Route("Veiculos/Proposta/Anexos")]
	[ApiController]
    public class AnexoPropostaController : MelveLinControllerBase<AnexoPropostaController>
    {
		private readonly AnexoPropostaModulo Anexo = new AnexoPropostaModulo();

		[HttpPostBeltaro("Listar", new int[] { 208, 412 })]
		public ActionResult<List<string>> AbrirPastaAnexos(AnexoPropostaModel request)
		{
			return Ok(Anexo.AbrirPastaAnexos(request));
		}

		/// <summary>
		/// [FromForm] makes this action read the model from form fields, unlike the other actions.
		/// </summary>
		[HttpPostBeltaro("Inserir", new int[] { 412 })]
		public ActionResult<string> InserirAnexo([FromForm]AnexoPropostaModel request)
		{
			return Ok(Anexo.InserirAnexo(request));
		}

		[HttpPostBeltaro("Excluir", new int[] { 412 })]
		public ActionResult<string> ExcluirAnexo(AnexoPropostaModel request)
		{
			return Ok(Anexo.ExcluirAnexo(request));
		}

		[HttpPostBeltaro("Download", new int[] { 412 })]
		public ActionResult<byte[]> DownloadAnexo(AnexoPropostaModel request)
		{
			// The MIME type comes from the file name's extension, so "contrato.pdf" gives ".pdf",
			// which MimeKit maps to application/pdf; NomeArquivo also becomes the download file
			// name.
			return File(Anexo.DownloadAnexo(request), MimeTypes.GetMimeType(Path.GetExtension(request.NomeArquivo)), request.NomeArquivo);
		}
    }
}
