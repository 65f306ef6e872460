/*
 * Lists queued report processes for a user, returns single entries and sends generated files for
 * download, passing every call to one GerFilaProcessoModulo. The three status routes differ only
 * in the letter given to ObterLista, and the full list passes only the user, so ObterLista's own
 * default applies to the status. Both file routes get the content and an out file name from the
 * module and wrap them in FileResponse with a fixed content type. None of the actions catches
 * exceptions.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.Geral.Modulos.RelatoriosApollo;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;

namespace MelveLin.Controllers.Geral.Fila.Processo
{
    [Route("Configuracao/RelatoriosApollo/GerFilaProcesso")]
    [ApiController]
    public class GerFilaProcessoController : MelveLinControllerBase<GerFilaProcessoController>
    {
        #region Propriedades
        private readonly GerFilaProcessoModulo modulo = new GerFilaProcessoModulo();
        #endregion

        #region Controllers
        [HttpGetBeltaro("GetRelatoriosPendentes/{usuario}")]
        public ActionResult<List<GerFilaProcessoModel>> GetRelatoriosPendentes(int usuario)
        {
            // Only the status letter differs among these three routes: "P" here, "C" for generated
            // and "E" for error.
            return Ok(modulo.ObterLista("P", usuario));
        }

        [HttpGetBeltaro("GetRelatoriosGerados/{usuario}")]
        public ActionResult<List<GerFilaProcessoModel>> GetRelatoriosGerados(int usuario)
        {
            return Ok(modulo.ObterLista("C", usuario));
        }
        
        [HttpGetBeltaro("GetRelatoriosErro/{usuario}")]
        public ActionResult<List<GerFilaProcessoModel>> GetRelatoriosErro(int usuario)
        {
            return Ok(modulo.ObterLista("E", usuario));
        }

        [HttpGetBeltaro("GetRelatorioPorId/{id}")]
        public ActionResult<GerFilaProcessoModel> GetRelatorioPorId(int id)
        {
            return Ok(modulo.Obter(id));
        }

        [HttpGetBeltaro("GetListaRelatorios/{usuario}")]
        public ActionResult<List<GerFilaProcessoModel>> GetListaRelatorios(int usuario)
        {
            // The named argument skips the status parameter, so ObterLista uses its declared
            // default for it.
            return Ok(modulo.ObterLista(usuario: usuario));
        }
        #endregion

        #region Configurações relatório
        [HttpGetBeltaro("GetUsuarios")]
        public ActionResult<List<cadastroUsuarioEnvioAlerta>> GetUsuarios()
        {
            return Ok(modulo.ObterUsuario());
        }

        [HttpPostBeltaro("DownloadDocumento/{id}")]
        public ActionResult<byte[]> DownloadDocumento(int id)
        {
            // C# evaluates arguments left to right, so BaixarArquivo runs and assigns nomeArquivo
            // before that name is read as the second argument; the file is always sent as
            // application/octet-stream.
            return new FileResponse(modulo.BaixarArquivo(id, out string nomeArquivo), nomeArquivo, "application/octet-stream");
        }
        #endregion

        #region Relatorio
        [HttpPostBeltaro("/Geral/Fila/Processo/Relatorios")]
        public ActionResult<List<GerFilaProcessoRelatorioResultadoModel>> Obter(GerFilaProcessoRelatorioModel filtro)
        {
            return Ok(modulo.ObterListaRelatorio(filtro));
        }

        [HttpGetBeltaro("/Geral/Fila/Processo/Relatorios/{Id}",412)]
        public ActionResult<byte[]> Obter(int Id)
        {
            // As with the download route, the file name is set through the out parameter before
            // FileResponse reads it, and the content type here is always application/pdf.
            return new FileResponse(modulo.ObterRelatorio(Id, out string nomeArquivo), nomeArquivo, "application/pdf");
        }
        #endregion
    }
}
