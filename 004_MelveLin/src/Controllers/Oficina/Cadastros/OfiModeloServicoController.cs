/*
 * Serves create, read, update and delete endpoints for vehicle-model/service records through an
 * OfiModeloServicoModulo held by the controller. Update and delete take the company and
 * modeloServico from the route and check with VerificaBanco that the record exists before calling
 * the module. A missing record gets a 400 whose message quotes the code. Every exception inside
 * the try blocks is reported as 400 with the user message that Conexao builds from it.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/MntModelosVeiculoServico")]
    [ApiController]
    public class OfiModeloServicoController : ControllerBase
    {
        readonly OfiModeloServicoModulo modulo = new OfiModeloServicoModulo();

        [HttpGet("OfiMntModelosVeiculoServico/{empresa}")]
        public ActionResult<OfiModeloServicoModel> GetMntModelosVeiculoServico(int empresa)
        {
            try
            {
                // The company from the route is the only filter, and the module's result is
                // returned as given.
                return Ok(modulo.GetOfiMntModelosVeiculoServico(empresa));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpPost("InserirOfiMntModelosVeiculoServico")]
        public ActionResult PostMntModelosVeiculoServico(OfiModeloServicoModel model)
        {
            try
            {
                modulo.PostOfiMntModelosVeiculoServico(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Modelos de Veículos/Serviço"));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpPut("AlterarOfiMntModelosVeiculoServico/{empresa}/{modeloServico}")]
        public ActionResult PutMntModelosVeiculoServico(OfiModeloServicoModel model, int empresa, string modeloServico)
        {
            // The route values, not fields of the model, choose which record is checked and then
            // updated. The model is passed to the module alongside them.
            if (!modulo.VerificaBanco(empresa, modeloServico))
            {
                return StatusCode(400, "Erro ao identificar o campo Código '" + modeloServico + "'");
            }

            try
            {
                modulo.PutOfiMntModelosVeiculoServico(model, empresa, modeloServico);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Modelos de Veículos/Serviço"));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpDelete("DeletarOfiMntModelosVeiculoServico/{empresa}/{modeloServico}")]
        public ActionResult DeleteOfiMntModelosVeiculoServico(int empresa, string modeloServico)
        {
            // This is the same existence check as update, so an unknown company/code pair yields
            // 400 and DeleteOfiMntModelosVeiculoServico is never reached.
            if (!modulo.VerificaBanco(empresa, modeloServico))
            {
                return StatusCode(400, "Erro ao identificar o campo Código '" + modeloServico + "'");
            }
            try
            {
                modulo.DeleteOfiMntModelosVeiculoServico(empresa, modeloServico);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Modelos de Veículos/Serviço"));
            }
            catch (Exception ex)
            {
                // Failures during the delete itself, after the existence check passed, also
                // surface as 400 with the user message.
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }
    }
}
