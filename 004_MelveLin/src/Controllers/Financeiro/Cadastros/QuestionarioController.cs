/*
 * Backs the CRMPlus/Cadastro endpoints for questionnaires and their questions. These cover
 * listing, reading, inserting, changing and deleting questionnaires, keeping each questionnaire's
 * questions and their order, selection screens for questions and chart groups, and brand-dependent
 * screen options. Most actions forward to the CacQuestionarioModulo field. The brand options also
 * use ManutencaoQuestoesModulo, CodigoH3S_MyLorneren and a static GerRevendaModulo lookup. Most
 * write and question actions turn any exception into Conexao user messages with status 400. The
 * two brand actions return the raw exception message with 400. The plain list and read actions and
 * SelecionarMultiplaEscolha have no handling, so their exceptions reach the framework.
 */
using MelveLin.CRM;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Modulos.Financeiro.Caixa;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("CRMPlus/Cadastro")]
    [ApiController]
    public class QuestionarioController : ControllerBase
    {
        /// <summary>
        /// The module fields are created along with the controller, and several actions below share
        /// this questionnaire module.
        /// </summary>
        CacQuestionarioModulo qModulo = new CacQuestionarioModulo();
        ManutencaoQuestoesModulo mQuestoes = new ManutencaoQuestoesModulo();
        GerRevendaModulo modulo = new GerRevendaModulo();
        /// <summary>
        /// This field is used only to decide the CodigoH3S flag from the brand name.
        /// </summary>
        CodigoH3S_MyLorneren codigoH3S = new CodigoH3S_MyLorneren();
        [AcceptVerbs("GET")]
        [Route("RetornaQuestionarios/{Empresa}")]
        public RetornaQuestionarioModels[] Get(int Empresa)
        {
            var c = new CaixaModulos();
            // A new CaixaModulos is used here instead of the questionnaire module, and exceptions
            // are not caught.
            return c.BuscaQuestionario(Empresa);
        }

        [AcceptVerbs("GET")]
        [Route("CacQuestionario/{Empresa}/{Questionario}")]
        public CacQuestionarioModel GetQuestionario(int Empresa, int Questionario)
        {
            // The model is returned directly. What happens when the questionnaire does not exist
            // is decided inside the module.
            return qModulo.Get(Empresa, Questionario);
        }

        [AcceptVerbs("GET")]
        [Route("CacQuestionario/GetListaH3SMyLorneren")]
        public ActionResult<object> GetListaH3sMyLorneren()
        {
            try
            {
                // Unlike most actions here, a failure sends only the exception's Message text with
                // status 400.
                return Ok(qModulo.GetListaH3sMyLorneren());
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }
        
        /// <summary>
        /// Builds the set of brand-dependent flags the questionnaire screen shows. All brand checks
        /// are case-insensitive substring matches, so "Lorneren", "LORNEREN MOTOS" and "lorneren" all count
        /// as Lorneren.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterInputsQuestionario/{Empresa}/{Revenda}/{Marca}")]
        public ActionResult<InputsQuestionario> GetLorneren(int Empresa, int Revenda,string Marca)
        {
            // The model is created before the try block, but it is only returned on success. Any
            // exception replaces it with a 400 and the exception message.
            InputsQuestionario inputs = new InputsQuestionario();
            try
            {
                // H3S availability depends only on the brand name. The MyLorneren flag below also
                // depends on the company and dealership.
                inputs.CodigoH3S = codigoH3S.EnableH3S(Marca);
                // Starts as false so non-Lorneren brands always report no MyLorneren. NomeTipoPesquisa
                // is only set for Lorneren and otherwise keeps the model's default.
                inputs.CodigoMyLorneren = false;
                // The test is a substring match on the upper-cased brand, so any brand whose name
                // contains "HOND" in any letter case enters this branch.
                if (Marca.ToUpper().Contains("HOND"))
                {
                    inputs.CodigoMyLorneren = mQuestoes.GetUtilizaLorneren(Empresa, Revenda);
                    // This reads the TIPO_MARCA value of the dealership's record. If it comes back
                    // null, the ToUpper call below throws, and the catch turns that into a 400.
                    var tipoPesquisa = GerRevendaModulo.BuscaGerRevenda(Empresa, Revenda, "TIPO_MARCA");
                    // Any value containing an M in either case picks the DBM label, so "m" or "XM"
                    // give "Tipo Pesquisa(DBM)", while "H" gives the H3S label.
                    if (tipoPesquisa.ToUpper().Contains("M"))
                    {
                        inputs.NomeTipoPesquisa = "Tipo Pesquisa(DBM)";
                    }
                    else
                    {
                        inputs.NomeTipoPesquisa = "Tipo Pesquisa(H3S)";
                    }
                }
                // Covers three brands at once. For example, "SUZUKI" and "MITSUBISHI" both turn on
                // the DRARORO parameters, and so does a brand name containing "DRARORO" itself.
                if (Marca.ToUpper().Contains("MITS") || Marca.ToUpper().Contains("SUZU") || Marca.ToUpper().Contains("DRARORO"))
                {
                    inputs.MostraParametrosDraroro = true;
                }
                else{
                    inputs.MostraParametrosDraroro = false;
                }
                return Ok(inputs);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaGrupoGraficos")]
        public SelRegistro SelecionarMultiplaEscolha(CacGrupoGraficos lQuestoes)
        {
            //controle de tela de seleção
            var selRegistro = CacGrupoGraficos.SelRegistroListaGrupoGraficos(lQuestoes);
            // execute runs before the selection is returned. There is no try block here, so
            // failures are not turned into 400 replies.
            selRegistro.execute();
            return selRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("CacQuestionario")]
        public ActionResult Post(CacQuestionarioModel cacQuestionario)
        {
            try
            {
                // Insert failures are turned by Conexao into user messages and returned as 400.
                qModulo.Post(cacQuestionario);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Questionario"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("CacQuestionario/{QuestionarioOriginal}")]
        public ActionResult Put(CacQuestionarioModel cacQuestionario, long QuestionarioOriginal)
        {
            try
            {
                // The key from the route comes first and the body second, so the module gets both
                // the URL's questionnaire number and the submitted values.
                qModulo.Put(QuestionarioOriginal, cacQuestionario);
                return Ok(string.Format("{0} alterado com sucesso!", "Questionario"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("CacQuestionario/{Empresa}/{Questionario}")]
        public ActionResult Delete(int Empresa, long Questionario)
        {
            try
            {
                // The questionnaire is identified by company plus number, the same pair used by
                // the GET route.
                qModulo.Delete(Empresa, Questionario);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Questionario"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ManutencaoQuestionarioQuestoes/{Empresa}/{Questionario}")]
        public ActionResult <List<CacQuestionarioQuestoes>> GetQuestionarioQuestao(int Empresa, int Questionario)
        {
            try
            {
                // The question list for the questionnaire is wrapped in a 200 reply, even when it
                // is empty.
                return Ok(qModulo.GetQuestoes(Empresa, Questionario));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("ManutencaoQuestionarioQuestoesOrdem")]
        public ActionResult PutOrdemQuestoes(OrdemQuestoes ordemQuestoes)
        {
            try
            {
                // The whole OrdemQuestoes body goes to PutOrdem in one call, and the reply does
                // not depend on how many questions it holds.
                qModulo.PutOrdem(ordemQuestoes);
                return Ok(string.Format("{0} alterado com sucesso!", "Questão"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ManutencaoQuestionarioQuestoes")]
        public ActionResult PostQuestoes(CacQuestionarioQuestoes cacQuestionario)
        {
            try
            {
                // Adding and changing single questions are separate module calls that share the
                // same body type.
                qModulo.PostQuestao(cacQuestionario);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Questão"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("ManutencaoQuestionarioQuestoes")]
        public ActionResult PutQuestoes(CacQuestionarioQuestoes cacQuestionario)
        {
            try
            {
                qModulo.PutQuestao(cacQuestionario);
                return Ok(string.Format("{0} alterado com sucesso!", "Questão"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("ManutencaoQuestionarioQuestao/{Empresa}/{Questionario}/{Questao}/{OrdemQuestao}")]
        public ActionResult DeleteQuestoes(int Empresa, long Questao, int OrdemQuestao, long Questionario)
        {
            try
            {
                // Route values bind by name, so the method's parameter order can differ from the
                // route's Empresa/Questionario/Questao/OrdemQuestao order. The module receives
                // them in the order written here.
                qModulo.DeleteQuestao(Empresa, Questao, OrdemQuestao, Questionario);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Questão"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaQuestao")]
        public ActionResult<SelRegistro> SelecionarQuestao(Controllers.CRM.Cadastros.CacQuestaoModulo lQuestoes)
        {
            try
            {
                // A new CacQuestaoModulo builds the list from the posted one. Unlike the other
                // selection actions, execute is not called before the SelRegistro is returned.
                var CacQuestaoModulo = new Controllers.CRM.Cadastros.CacQuestaoModulo();
                var selRegistro = CacQuestaoModulo.SelRegistroListaQuestoes(lQuestoes);
                return Ok(selRegistro);
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("GET")]
        [Route("CadastraQuestionarioHyundai/{Empresa}")]
        public ActionResult<string> CadastraQuestionarioHyundai(int Empresa)
        {
            try
            {
                // This action uses a fresh CacQuestionarioModulo instead of the shared qModulo
                // field.
                new CacQuestionarioModulo().CadastraQuestionarioHyundai(Empresa);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Questionario"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }

        [AcceptVerbs("GET")]
        [Route("CacQuestionario/GetScripts")]
        public ActionResult<List<ModelScripts>> GetScripts()
        {
            try
            {
                 // Failures go through Conexao into user messages with status 400, unlike the raw
                 // message returned by the other lookup actions.
                 return Ok(qModulo.GetScripts());
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }
    }
}
