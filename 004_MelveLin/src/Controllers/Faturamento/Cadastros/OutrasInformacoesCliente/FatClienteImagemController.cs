/*
 * Handles client image records: listing a client's image entries, creating, changing and deleting
 * them, fetching image details by empresa, revenda, cliente and sequencia, and downloading one
 * image's bytes. The CRUD actions use the FatClienteImagemModulo field, while the image lookup and
 * the download build a FatClienteModulo on each call. The DTO alias shortens references to the
 * Faturamento model types.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using DTO = MelveLin.DTO;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/Imagens")]
    [ApiController]
    public class FatClienteImagemController : MelveLinControllerBase<FatClienteImagemController>
    {
        private readonly FatClienteImagemModulo modulo = new FatClienteImagemModulo();

        [HttpGetBeltaro("RetornaImagemCliente/{empresa}/{revenda}/{cliente}/{sequencia}")]
        public ActionResult<List<DTO.Models.Faturamento.RetornaImagemClienteResult>> RetornaImagemCliente(int empresa, int revenda, int cliente, int sequencia)
        {
            return base.Ok(new FatClienteModulo().RetornaImagemCliente(empresa, revenda, cliente, sequencia));
        }

        [HttpPostBeltaro("VisualizaImagemCliente")]
        public ActionResult<byte[]> VisualizaImagemCliente(DTO.Models.Faturamento.VisualizaImagemClienteRequest request)
        {
            // The download name is the requested file name with .jpg added.
            return File(new FatClienteModulo().VisualizaImagemCliente(request), "application/octet-stream", request.NomeArquivo + ".jpg");
        }

        [HttpGetBeltaro("Lista")]
        public ActionResult<List<DTO.Models.Faturamento.FatClienteImagemModel>> ListaRegistrosFatClienteImagem(int cliente)
        {
            return Ok(modulo.ObterListaFatClienteImagem(cliente));
        }
        [HttpPostBeltaro("CriaRegistro", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> CriaRegistroFatClienteImagem(DTO.Models.Faturamento.FatClienteImagemModel registro)
        {
            return Ok(modulo.CriaRegistroFatClienteImagem(registro));
        }
        [HttpPutBeltaro("AlteraRegistro", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> AlteraRegistroFatClienteImagem(DTO.Models.Faturamento.FatClienteImagemEstruturaUpdateModel registro)
        {
            return Ok(modulo.AlteraRegistroFatClienteImagem(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }
        /// <summary>
        /// The route placeholders are capitalized, but route value matching ignores case, so they
        /// still bind to cliente and sequencia.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiRegistro/{Cliente}/{Sequencia}", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> ExcluiRegistroFatClienteImagem(int cliente, int sequencia)
        {
            return Ok(modulo.ExcluiRegistroFatClienteImagem(cliente, sequencia));
        }
    }
}
