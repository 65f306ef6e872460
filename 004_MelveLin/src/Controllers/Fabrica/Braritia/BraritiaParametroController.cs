/*
 * Reads and maintains the IveParametro configuration record and checks API gateway access through
 * BraritiaParametroModulo. Every action except Obter first pulls the bearer token from the
 * Authorization header with GetToken and passes it to the module together with the posted record.
 */
using MelveLin.DTO.Models.Fabrica.Braritia;
using MelveLin.Fabrica.Braritia.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Http.Headers;
using System.Security.Authentication;

namespace MelveLin.Controllers.Fabrica.Braritia
{
    [Route("BraritiaParametro")]
    [ApiController]
    public class BraritiaParametroController : MelveLinControllerBase<BraritiaParametroController>
    {
        private const string rota = "BraritiaParametro";

        private readonly BraritiaParametroModulo modulo;

        public BraritiaParametroController(IMelveLinDbContext dbContext)
        {
            this.modulo = new BraritiaParametroModulo(dbContext);
        }

        /// <summary>
        /// The only action here that has no enabled-version list and reads no token. It identifies
        /// the record only by the empresa and revenda route segments.
        /// </summary>
        [HttpGetBeltaro("Obter/{empresa}/{revenda}")]
        public ActionResult<IveParametroModel> ObtemRegistroIveParametro(int empresa, int revenda)
        {
            return Ok(modulo.ObterRegistroIveParametro(empresa, revenda));
        }

        [HttpPostBeltaro("Criar", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<string> CriaRegistroIveParametro(IveParametroModel registro)
        {
            // GetToken runs before the module is called. A request without a usable token
            // therefore fails before any record is created.
            return Ok(modulo.CriaRegistroIveParametro(GetToken(), registro));
        }

        [HttpPutBeltaro("Alterar", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<string> AlteraRegistroIveParametro(IveParametroModel registro)
        {
            return Ok(modulo.AlteraRegistroIveParametro(GetToken(), registro));
        }

        [HttpPostBeltaro("ValidarCredenciaisApiGateway", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<string> ValidarCredenciaisApiGateway(IveParametroModel registro)
        {
            return Ok(modulo.ValidarCredenciaisApiGateway(GetToken(), registro));
        }

        [HttpPostBeltaro("ObterMapeamentoApiGateway", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<IveParametroModel> ObterMapeamentoApiGateway(IveParametroModel registro)
        {
            return Ok(modulo.ObterMapeamentoApiGateway(GetToken(), registro));
        }

        [HttpPostBeltaro("IsAliveApiGateway", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<string> IsAliveApiGateway(IveParametroModel registro)
        {
            return Ok(modulo.IsAliveApiGateway(GetToken(), registro));
        }

        /// <summary>
        /// Accepts any Authorization value that parses as a scheme followed by a parameter, and
        /// returns the parameter. For example, "Bearer abc123" gives "abc123".
        /// </summary>
        private string GetToken()
        {
            if (AuthenticationHeaderValue.TryParse(Request.Headers.Authorization, out var bearerToken)
                && !string.IsNullOrWhiteSpace(bearerToken.Parameter))
            {
                return bearerToken.Parameter;
            }

            // Reached when the header is missing or unparsable, or has a scheme but a blank
            // parameter, as with a bare "Bearer". The exception is not caught in this controller.
            throw new UnauthorizedAccessException("Token not found.");
        }
    }
}
