/*
 * Serves lead distribution: two search endpoints build a SelRegistro from the posted filter, run
 * it and return the same object, and a third hands a set of contacts to chosen users on behalf of
 * the logged-in user. Every action carries the same two MethodGroup tags and maps failures through
 * ExceptionManager, falling back to 500. Nothing is kept between calls, so each request builds its
 * own query or module.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("Acompanhamento/GestaoDeLeads/DistribuirContatos")]
    [ApiController]
    public class DistribuicaoContatosController : Controller
    {
        [MethodGroup("Catalogo.Veiculos.LeadsVeiculos")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("SelecionaTimeVendas")]
        public ActionResult<SelRegistro> SelecionarTimeVendas(SelRegistroTimeVendasModulo tVendas)
        {
            try
            {
                // Besides the posted filter, the factory gets the fixed arguments "Time;Nome" and
                // 0, the same on every request.
                SelRegistro selRegistro =
                    SelRegistroTimeVendasModulo.SelRegistroListaTimeVendas(tVendas, "Time;Nome", 0);
                // execute runs before Ok, so the object serialized into the response is in the
                // state execute leaves it.
                selRegistro.execute();

                return Ok(selRegistro);
            }
            catch (Exception e)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [MethodGroup("Catalogo.Veiculos.LeadsVeiculos")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("SelecionaUsuarios/")]
        public ActionResult<SelRegistro> SelecionarUsuarios(SelRegistroDistribuicaoContatosUsuario selRegistroDistribuicaoContatosUsuario)
        {
            try
            {
                SelRegistro selRegistro =
                    SelRegistroDistribuicaoContatosUsuario.SelRegistroUsuario(selRegistroDistribuicaoContatosUsuario);
                // As with the team search, the query runs before the object is returned.
                selRegistro.execute();

                return Ok(selRegistro);
            }
            catch (Exception e)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [MethodGroup("Catalogo.Veiculos.LeadsVeiculos")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("DistribuirContatos/{usuarioLogado}")]
        public ActionResult<string> Distribuir([FromBody] DTO.Models.CRM.Compartilhado.DistribuicaoModel model, int usuarioLogado)
        {
            try
            {
                DistribuicaoContatosModulo distribuicaoContatosModulo = new DistribuicaoContatosModulo();
                
                // Both lists from the body, Models and Usuarios, are passed as they are, and all
                // distribution logic and checks belong to the module.
                distribuicaoContatosModulo.DistribuirContatos(model.Models, model.Usuarios, usuarioLogado);

                // The format string has no placeholders, so string.Format returns the text
                // unchanged.
                return Ok(string.Format("Contatos encaminhados com sucesso."));
            }
            catch (Exception e)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
    }
}
