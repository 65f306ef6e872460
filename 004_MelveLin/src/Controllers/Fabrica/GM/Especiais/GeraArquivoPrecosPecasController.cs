/*
 * Exposes two actions that delegate to GeraArquivoPrecosPecasModulo. SalvarLog hands the request
 * to InsereGeracaoArquivoFilaProcesso and returns its result with 200. ObterInfoUltimaRequisicao
 * returns the module's GerFilaProcessoModel for the latest request. Neither action catches
 * exceptions itself.
 */
using MelveLin.Application.Fabrica.GM.Especiais;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Especiais
{
    [Route(rota)]
    [ApiController]
    public class GeraArquivoPrecosPecasController : MelveLinControllerBase<GeraArquivoPrecosPecasController>
    {
        private const string rota = "Fabrica/Gm/Especiais/Pecas";

        private readonly GeraArquivoPrecosPecasModulo modulo = new GeraArquivoPrecosPecasModulo();


        [HttpPostBeltaro("SalvarLog")]
        public ActionResult<byte[]> SalvarLog(GeraArquivoPrecosPecasRequest request)
        {
            return Ok(modulo.InsereGeracaoArquivoFilaProcesso(request));
        }

        [HttpGetBeltaro("ObterInfoUltimaRequisicao")]
        public ActionResult<MelveLin.DTO.Models.Geral.RelatoriosApollo.GerFilaProcessoModel> ObterInfoUltimaRequisicao()
        {
            return Ok(modulo.ObterInfoUltimaRequisicao());
        }

    }
}
