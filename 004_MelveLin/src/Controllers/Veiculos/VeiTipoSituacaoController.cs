/*
 * Manages situation types for a company and the destination situations each one may be related to.
 * Plain CRUD goes through a single VeiTipoSituacaoModulo field. Destination selection builds a
 * VeiTipoSituacaoDestinoModulo from empresa and situacao, first to produce a SelRegistro and later
 * to save the posted relation. Most actions convert exceptions with
 * Conexao.GetInstance().RetornaMensagemUsuario into a 400 response, while the sale-situation
 * lookup at the end uses ExceptionManager and its mapped status instead. PUT and DELETE refuse
 * with 400 when VerificaBanco does not find the situation.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/Cadastros/TipoDeSituacao")]
    [ApiController]
    public class VeiTipoSituacaoController : ControllerBase
    {
        public VeiTipoSituacaoModel VeiTipoSituacao { get; private set; }

        VeiTipoSituacaoModulo VeiTipoSituacaoModulo = new VeiTipoSituacaoModulo();

        [AcceptVerbs("GET")]
        [Route("{empresa}")]
        public ActionResult<VeiTipoSituacaoModel[]> Get(int empresa)
        {
            try
            {
                return Ok(VeiTipoSituacaoModulo.Get(empresa));
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("GET")]
        [Route("VeiTipoSituacaoDestino/{empresa}/{situacao}")]
        public ActionResult SelecionarTipoSituacaoDestino(int empresa, string situacao)
        {
            try
            {
                // The static builder receives a new module for this empresa and situacao. The
                // resulting SelRegistro is returned as built, with no execute call in this action.
                SelRegistro sel = VeiTipoSituacaoDestinoModulo.SelRegistroSituacaoDestino(new VeiTipoSituacaoDestinoModulo(empresa, situacao));                
                return Ok(sel);
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("POST")]
        [Route("EnviarSelecionados")]
        public ActionResult PostEnviarSelecionados([FromBody] VeiTipoSituacaoRelacaoModel veiTipoSituacao)
        {
            try
            {
                VeiTipoSituacaoDestinoModulo SituacaoDestino = new VeiTipoSituacaoDestinoModulo(veiTipoSituacao.empresa, veiTipoSituacao.situacao);
                // The whole posted model goes to PostGravaSelecionados, and success returns 200
                // with no body, unlike the other write actions here.
                SituacaoDestino.PostGravaSelecionados(veiTipoSituacao);
                return Ok();
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("GET")]
        [Route("RelacaoSituacaoDestino/{empresa}/{situacao}")]
        public ActionResult GetRelacao(int empresa, string situacao)
        {
            try
            {
                return Ok(VeiTipoSituacaoModulo.GetRelacaoSituacaoDestino(empresa, situacao));
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("POST")]
        [Route("VeiTipoSituacao")]
        public ActionResult Post(VeiTipoSituacaoModel veiTipoSituacao)
        {
            try
            {
                VeiTipoSituacaoModulo.Post(veiTipoSituacao);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Veículo Tipo Situação"));
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("VeiTipoSituacao/{situacaoUpdate}")]
        public ActionResult<VeiTipoSituacaoModel[]> Put(VeiTipoSituacaoModel model, string situacaoUpdate)
        {
            // VerificaBanco receives only the situation from the route, not model.Empresa. It runs
            // before the try block, so an exception from this check is not converted by the catch
            // below.
            if (!VeiTipoSituacaoModulo.VerificaBanco(situacaoUpdate))
            {
                return StatusCode(400,   $"Valores Empresa {model.Empresa} e Situacao {situacaoUpdate} não foram encontrados para atualização.");       
            }

            try
            {
                // situacaoUpdate, the same value checked above, goes to the module together with
                // the body.
                VeiTipoSituacaoModulo.Put(model, situacaoUpdate);
                return Ok(string.Format("{0} alterado com sucesso!", "Veículo Tipo Situação"));
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("VeiTipoSituacao/{empresa}/{situacao}")]
        public ActionResult Delete(int empresa, string situacao)
        {
            // As in Put, the check uses situacao alone and runs outside the try block. A situation
            // that is not found returns 400 before DeleteSituacao is attempted.
            if (!VeiTipoSituacaoModulo.VerificaBanco(situacao))
            {
                return StatusCode(400, $"Valores Empresa {empresa} e Situacao {situacao} não foram encontrados para atualização.");
            }

            try
            {
                VeiTipoSituacaoModulo.DeleteSituacao(empresa, situacao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Veículo Tipo Situação"));
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }

        }


        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoSituacaoVenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoSituacaoVenda(SelRegistroVeiSituacaoRequest pFiltro)
        {
            try
            {
                // A VeiSituacaoModulo is created with null for this call only, and the filter is
                // passed on with false and 3 unchanged. Errors here go through ExceptionManager,
                // so the status can differ from 400 and falls back to 500 when none is set.
                return Ok(new VeiSituacaoModulo(null).SelRegistroSituacao(pFiltro, false, 3));
            }
            catch (System.Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode.GetValueOrDefault(500), ret.Value);
            }
        }
    }
}
