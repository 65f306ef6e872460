/*
 * Exposes the client history screen over HTTP: the inputs visible to a user, an institution combo
 * list, the client's history entries, their creation, change and deletion, opening of a
 * linked-documents folder, and reading and replacing the photo stored for one entry. All work goes
 * through one FatClienteHistoricoModulo field. A history entry is addressed by four values
 * together: client, registration date, type character and sequence. The delete, photo download and
 * photo upload routes all repeat that same key.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cliente/Historico")]
    [ApiController]
    public class FatClienteHistoricoController : MelveLinControllerBase<FatClienteHistoricoController>
    {
        private readonly FatClienteHistoricoModulo modulo = new FatClienteHistoricoModulo();

        [HttpGetBeltaro("InputVisiveisHistorico/{usuario}")]
        public ActionResult<InputVisiveisHistoricoModel> InputVisiveisHistorico(int usuario)
        {
            return Ok(modulo.InputVisiveisHistorico(usuario));
        }
        [HttpGetBeltaro("ComboInstituicao")]
        public ActionResult<List<TipoGenericoModel>> ComboInstituicao()
        {
            return Ok(modulo.ComboInstituicao());
        }
        [HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClienteHistoricoNomeModel>> ListaRegistrosFatClienteHistorico(int cliente)
        {
            return Ok(modulo.ObterListaFatClienteHistorico(cliente));
        }
        [HttpPostBeltaro("CriaRegistro", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> CriaRegistroFatClienteHistorico(FatClienteHistoricoModel registro)
        {
            return Ok(modulo.CriaRegistroFatClienteHistorico(registro));
        }
        [HttpPutBeltaro("AlteraRegistro", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> AlteraRegistroFatClienteHistorico(FatClienteHistoricoEstruturaUpdateModel registro)
        {
            return Ok(modulo.AlteraRegistroFatClienteHistorico(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }
        [HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{dtaRegistro}/{tipo}/{sequencia}", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> ExcluiRegistroFatClienteHistorico(int cliente, DateTime dtaRegistro, char tipo, int sequencia)
        {
            return Ok(modulo.ExcluiRegistroFatClienteHistorico(cliente, dtaRegistro, tipo, sequencia));
        }
        [HttpPostBeltaro("AbrirPastaDocVinculados", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> AbrirPastaDocVinculados(AbrirPastaDocVinculadosRequest registro)
        {
            return Ok(modulo.AbrirPastaDocVinculados(registro));
        }

        [HttpGetBeltaro("RetornaFoto/{cliente}/{dtaRegistro}/{tipo}/{sequencia}", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult RetornaFoto(int cliente, DateTime dtaRegistro, char tipo, int sequencia)
        {
            // The bytes are sent with a generic binary content type and always named Foto.jpg,
            // whatever format the stored data has.
            byte[] foto = modulo.RetornaFoto(cliente, dtaRegistro, tipo, sequencia);
            return File(foto, "application/octet-stream", "Foto.jpg");
        }
        [HttpPutBeltaro("UpdateFotoHistorico/{cliente}/{dtaRegistro}/{tipo}/{sequencia}", new int[] { (int)EnumProgramas.FatClienteCadastro })]
        public ActionResult<string> UpdateFotoHistorico(int cliente, DateTime dtaRegistro, char tipo, int sequencia, [FromForm] IFormFile foto)
        {
            modulo.UpdateFotoHistorico(cliente, dtaRegistro, tipo, sequencia, foto);
            return Ok(string.Format("{0} alterado com sucesso!", "Foto"));
        }
    }
}
