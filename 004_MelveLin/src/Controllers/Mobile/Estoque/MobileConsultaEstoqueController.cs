using System.Threading.Tasks;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Estoque;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Mobile.Estoque
{    
    /// <summary>
    /// Route prefix for stock vehicle photos. All actions return Ok(true) or the new id; failures
    /// surface only as exceptions from the module.
    /// </summary>
    [Route("Mobile/Veiculos/Estoque")]
    [ApiController]
    public class MobileConsultaEstoqueController : MelveLinControllerBase<MobileConsultaEstoqueController>
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request, so each request gets its own module
        /// instance.
        /// </summary>
        private readonly MobileConsultaEstoqueModulo modulo = new MobileConsultaEstoqueModulo();

        /// <summary>
        /// Efetua a inserção de uma nova foto em um veículo 
        /// </summary>
        [HttpPostBeltaro("Foto", 412)]
        [Consumes("multipart/form-data")]
        public async Task<ActionResult<long>> InsereFoto()
        {
            // Multipart body, so the action takes no parameter and the request is built from the
            // form.
            var foto = GetForm<MobileConsultaEstoqueFotoRequest>();
            var retorno = await this.modulo.InsereFoto(foto);

            return Ok(retorno);
        }

        /// <summary>
        /// Efetua a atualização da foto capa do veículo
        /// </summary>
        [HttpPostBeltaro("Foto/Capa")]
        public ActionResult<bool> TornaCapaFoto(MobileConsultaEstoqueFotoCapaRequest parametros)
        {
            // The response is true whenever the module returns without throwing.
            this.modulo.TornaFotoCapa(parametros);
            return Ok(true);
        }

        /// <summary>
        /// Efetua a exclusão de uma foto de um veículo
        /// </summary>
        [HttpDeleteBeltaro("Foto/{IdFoto}")]        
        public ActionResult<bool> Deleta(long IdFoto)
        {
            // The response is true whenever the module returns without throwing.
            this.modulo.DeletaFoto(IdFoto);
            return Ok(true);
        }
    }
}
