/*
 * Exposes one GET action that returns a fixed Portuguese text with 200, saying that no integration
 * item needing this program has been made available yet. It reads no input and calls nothing else.
 */
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Fabrica.GM.GmConnect
{
    [ApiController]
    [Route(rota)]
    public class GmConnectController : MelveLinControllerBase<GmConnectController>
    {
        private const string rota = "Fabrica/Gm/GmConnect";

        /// <summary>
        /// Retorna uma "mensagem"
        /// </summary>
        [HttpGetBeltaro("RetornaMensagem")]
        public ActionResult<string> RetornaMensagem()
        {
            return Ok("Esta opção foi criada em função da padronização dos menus para o GM Connect.\r\nNo momento não foi disponibilizado pela GMB nenhum item de integração que necessitasse da execução deste programa.");
        }

    }
}
