using MelveLin.DTO.Responses.Geral;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Mobile.Foto
{
    [Route("Mobile/Foto")]
    [ApiController]
    public class MobFotoCapaController : MelveLinControllerBase<MobFotoCapaController>
    {
        /// <summary>
        /// A new module instance per request, since the controller is created per request.
        /// </summary>
        private readonly MobFotoCapaModulo modulo = new MobFotoCapaModulo();

        /// <summary>
        /// Efetua a obtenção de uma foto 
        /// </summary>
        [HttpGetBeltaro("{IdFoto}/{Altura?}/{Largura?}/{NomeArquivo?}", 412)]
        public ActionResult<byte[]> Obter(int IdFoto, int? Altura, int? Largura, string NomeArquivo)
        {
            // Optional route segments fill from left to right, so NomeArquivo binds only when both
            // Altura and Largura are present in the path.
            var retorno = this.modulo.ObterArquivoBytes(IdFoto, Altura, Largura, NomeArquivo);
            return new FileResponse(retorno.Arquivo, retorno.NomeArquivo, retorno.Tipo);
        }

        /// <summary>
        /// Efetua a inserção de uma nova foto 
        /// </summary>
        [HttpPostBeltaro("")]        
        public ActionResult<long> Insere(MobFotoCapaRequest parametros)
        {
            // Returns the number assigned to the inserted photo.
            var nroFoto = this.modulo.Insere(parametros);

            return Ok(nroFoto);
        }

        /// <summary>
        /// Efetua a obtenção do próximo numero de foto disponível
        /// </summary>
        [HttpGet("ProximoId")]
        public ActionResult<long> ProximoId()
        {
            // Uses the standard HttpGet attribute, unlike the other actions in this controller.
            return Ok(this.modulo.ObterProximoNumero());
        }
    }
}
