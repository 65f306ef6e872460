/*
 * Maintains the campaigns of a company and serves the questionnaire and question lookups used
 * while editing them. It also provides the campaign list for vehicle service and the campaign
 * SelRegistro lookup. Two field modules back most actions, one for campaigns and one for
 * questionnaires. Error handling differs by action: reads answer 400 with the raw message, and
 * writes answer 400 with the user messages built by Conexao. The last two actions take the status
 * from ExceptionManager, with 500 as the default.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Financeiro.Caixa;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/Cadastro/Campanha")]
    [ApiController]
    public class CacCampanhaController : ControllerBase
    {


        /// <summary>
        /// ASP.NET Core creates controllers per request by default, so these module instances carry
        /// nothing from one request to the next.
        /// </summary>
        private CacCampanhaModulo Campanhas = new CacCampanhaModulo();
        /// <summary>
        /// Used only by GetQuestionario, for BuscaQuestionario.
        /// </summary>
        private CaixaModulos Listquestionario = new CaixaModulos();

        [HttpGet]
        [Route("ObterCampanha/{Empresa}")]
        public ActionResult<CacCampanhaModel> Get(int Empresa)
        {
            try
            {
                CacCampanhaModel[] Campanha = Campanhas.GetCampanha(Empresa);
                return Ok(Campanha);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpPost]
        [Route("IncluirCampanha")]
        public ActionResult<CacCampanhaModel> Post(CacCampanhaModel campanha)
        {
            try
            {
                Campanhas.PostCampanha(campanha);
                // The success body is a fixed message string, not the saved campaign.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Campanha"));
            }
            catch (Exception ex)
            {
                List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erro);
            }
        }

        [HttpPut]
        [Route("AlterarCampanha/{CampanhaAnterior}")]
        public ActionResult<CacCampanhaModel> Put(int CampanhaAnterior, CacCampanhaModel campanha)
        {
            // The existence check pairs the old code from the route with the company from the
            // body, so the body may carry a new code. For example, route 5 with body Campanha 7
            // checks 5 and then updates 5 with the body data. The check runs outside the try, so
            // an exception it throws is not turned into a 400 here.
            if (Campanhas.VerificaBanco(campanha.Empresa, CampanhaAnterior))
            {
                try
                {
                    Campanhas.PutCampanha(campanha, CampanhaAnterior);
                    return Ok(string.Format("{0} alterado com sucesso!", "Campanha"));
                }
                catch (Exception ex)
                {
                    List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, erro);
                }

            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + CampanhaAnterior.ToString() + " para alterá-lo.");
            }
        }

        [HttpDelete]
        [Route("DeletarCampanha/{Empresa}/{Campanha}")]
        public ActionResult<CacCampanhaModel> Delete(int Empresa, int Campanha)
        {
            // A missing record answers 404 before any delete is tried. As in Put, the existence
            // check sits outside the try.
            if (Campanhas.VerificaBanco(Empresa, Campanha))
            {
                try
                {
                    Campanhas.DeleteCampanha(Empresa, Campanha);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Campanha"));
                }
                catch (Exception ex)
                {
                    List<string> erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, erro);
                }

            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + Campanha.ToString() + " para excluí-lo.");
            }
        }

        [HttpGet]
        [Route("ObterQuestionario/{Empresa}")]
        public ActionResult<RetornaQuestionarioModels> GetQuestionario(int Empresa)
        {
            try
            {
                RetornaQuestionarioModels[] Listarquestionario = Listquestionario.BuscaQuestionario(Empresa);
                return Ok(Listarquestionario);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpGet]
        [Route("ObterQuestoes/{Empresa}/{Questionario}")]
        public ActionResult<QuestoesModel> GetQuestoes(int Empresa, int Questionario)
        {
            try
            {
                QuestoesModel[] Listarquestionario = Campanhas.GetQuestoes(Empresa, Questionario);
                return Ok(Listarquestionario);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpPost("ObterCampanhasAtendimentoVeiculos")]
        [ProducesResponseType(200, Type = typeof(CacCampanhaAtendimentoClienteModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<List<CacCampanhaAtendimentoClienteModel>> ObterCampanhasAtendimentoVeiculos(
            FiltroCacCampanhaAtendimentoClienteModel pFiltros)
        {
            try
            {
                return Ok(new CacCampanhaModulo().ObterCampanhasAtendimentoVeiculos(pFiltros));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // ExceptionManager chooses the status, and when it gives none the response is 500;
                // its Value becomes the body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        [HttpPost("SelRegistro")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistro(SelRegistroCacCampanhaModel pFiltro)
        {
            try
            {
                // The object from the static SelRegistro is executed here and that same instance
                // is returned, so the response carries the executed object.
                var oSelRegistro = CacCampanhaModulo.SelRegistro(pFiltro, false);
                oSelRegistro.execute();

                return Ok(oSelRegistro);
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

    }
}
