/*
 * Exposes one POST endpoint that passes the posted FatCondicaoPagamento filter to that type's
 * static selection method and returns the resulting SelRegistro with HTTP 200.
 */
using MelveLin.Infra.Atributos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Industrializacao
{
    [Route(rota)]
    [ApiController]
    public class FatCondicaoPagamentoController : MelveLinControllerBase<FatCondicaoPagamentoController>
    {
        /// <summary>
        /// This is a const because attribute arguments such as the class-level Route must be
        /// compile-time constants.
        /// </summary>
        private const string rota = "Oficina/Industrializacao/FatCondicaoPagamento";


        [HttpPostBeltaro("SelRegistroCondicaoPagamento")]
        public ActionResult<SelRegistro> SelRegistroCondicaoPagamento(FatCondicaoPagamento filtro)
        {
            return Ok(FatCondicaoPagamento.SelRegistroFatCondicaoPagamento(filtro, 2));
        }

    }
}
