/*
 * Exposes HTTP endpoints under the "Cadastro" route prefix for reading and maintaining questions,
 * their justification lists and their multiple-choice options, plus two yes/no flags derived from
 * a brand. Most actions delegate to the ManutencaoQuestoesModulo instance held in a field. The two
 * selection endpoints instead call static builders that return a SelRegistro, and they call
 * execute() on it before returning it. Read actions copy the first table of the DataSet the module
 * returns, row by row, into DTO arrays. Most write actions wrap the module call in try/catch and
 * turn any exception into a 400 response carrying the messages Conexao builds, while GetLista,
 * Get, GetJustificativa and SelecionarMultiplaEscolha have no handler.
 */
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("Cadastro")]
    [ApiController]
    public class ManutencaoQuestoesController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a new controller for each request by default, so this module
        /// instance and the dataSet field are not shared between requests.
        /// </summary>
        private MelveLin.Modulos.CRM.Cadastros.ManutencaoQuestoesModulo mQuestoes = new MelveLin.Modulos.CRM.Cadastros.ManutencaoQuestoesModulo();
        /// <summary>
        /// Holder that GetLista and Get overwrite; the empty DataSet it starts with is replaced
        /// before any table is read.
        /// </summary>
        private DataSet dataSet = new System.Data.DataSet();

        #region FILL

        /// <summary>
        /// Answers whether the revenda's brand is "VW": GerRevendaModulo is loaded for the company
        /// and revenda pair, and its Marca is upper-cased before an exact comparison, so "vw"
        /// matches but "VW " with a trailing space or any longer text does not.
        /// </summary>
        [HttpGet()]
        [Route("ObterInputVisiveis/{Empresa}/{Revenda}")]
        public ActionResult Lista(int Empresa, int Revenda)
        {
            try
            {
                MelveLin.Geral.Modulos.GerRevendaModulo gerRevendaModulo = new(Empresa, Revenda);
                bool utilizaVw = gerRevendaModulo.Marca.ToUpper() == "VW" ? true : false;

                return Ok(new { UtilizaVw = utilizaVw });
            }
            catch (Exception erro)
            {
                // Any failure, including a null Marca reaching ToUpper, is returned as a 400 whose
                // body is what RetornaMensagemUsuario builds from the exception.
                return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        /// <summary>
        /// The filter arrives in the request body as a ManutencaoQuestoesModulo instance and is
        /// handed to the static SelRegistroQuestao builder together with the flag false.
        /// </summary>
        [HttpPost()]
        [Route("SelRegistroPerguntaExtra")]
        public ActionResult SelRegistroPerguntaExtra([FromBody] ManutencaoQuestoesModulo pFiltro)
        {
            try
            {
                SelRegistro retorno = ManutencaoQuestoesModulo.SelRegistroQuestao(pFiltro, false);
                // execute() runs before Ok, so the object is serialized after its selection has
                // been carried out.
                retorno.execute();
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        #endregion
        /// <summary>
        /// Lists a company's questions with only their key, text and type; an empty first table
        /// yields an empty array.
        /// </summary>
        [HttpGet()]
        [Route("ManutencaoQuestoesLista/{Empresa}")]
        public ListaQuestao[] GetLista(int Empresa)
        {
            dataSet = mQuestoes.GetListaQuestao(Empresa);

            ListaQuestao[] cacManutencaoQuestoesModels = new ListaQuestao[dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                cacManutencaoQuestoesModels[i] = new();

                // Int64.Parse throws on a null QUESTAO, because DBNull turns into an empty string,
                // and with no catch here the whole request fails rather than skipping the row.
                cacManutencaoQuestoesModels[i].questao = Int64.Parse(dataSet.Tables[0].Rows[i]["QUESTAO"].ToString());
                cacManutencaoQuestoesModels[i].desQuestao = dataSet.Tables[0].Rows[i]["DES_QUESTAO"].ToString();
                cacManutencaoQuestoesModels[i].tipoQuestao = dataSet.Tables[0].Rows[i]["TIPO_QUESTAO"].ToString();
            }
            return cacManutencaoQuestoesModels;
        }

        /// <summary>
        /// Returns the question rows for one company and key as an array. Required columns go
        /// through Parse, while optional ones use TryParse and fall back to null.
        /// </summary>
        [HttpGet()]
        [Route("ManutencaoQuestoes/{Empresa}/{Questao}")]
        public CacManutencaoQuestoesModels[] Get(int Empresa, long Questao)
        {
            dataSet = mQuestoes.GetQuestao(Empresa, Questao);
            int valorInt;

            CacManutencaoQuestoesModels[] cacManutencaoQuestoesModels = new CacManutencaoQuestoesModels[dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                cacManutencaoQuestoesModels[i] = new CacManutencaoQuestoesModels();

                cacManutencaoQuestoesModels[i].empresa = Int32.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                cacManutencaoQuestoesModels[i].questao = Int64.Parse(dataSet.Tables[0].Rows[i]["QUESTAO"].ToString());
                cacManutencaoQuestoesModels[i].desQuestao = dataSet.Tables[0].Rows[i]["DES_QUESTAO"].ToString();
                cacManutencaoQuestoesModels[i].tipoQuestao = dataSet.Tables[0].Rows[i]["TIPO_QUESTAO"].ToString();
                // valorInt is shared by every TryParse below, and each call overwrites it; an
                // empty value from DBNull, or non-integer text such as "2.5", yields null.
                cacManutencaoQuestoesModels[i].questaoJustificativa = int.TryParse(dataSet.Tables[0].Rows[i]["QUESTAO_JUSTIFICATIVA"].ToString(), out valorInt) ? valorInt : null;
                cacManutencaoQuestoesModels[i].codigoMyLorneren = int.TryParse(dataSet.Tables[0].Rows[i]["CODIGO_MYHONDA"].ToString(), out valorInt) ? valorInt : null;
                cacManutencaoQuestoesModels[i].psi = int.TryParse(dataSet.Tables[0].Rows[i]["PSI"].ToString(), out valorInt) ? valorInt : null;
                // The value is parsed as int before it is widened to long?, so a stored number
                // above 2147483647, for example 3000000000, fails TryParse and becomes null.
                cacManutencaoQuestoesModels[i].QuestaoExtraVwCem = (long?)(int.TryParse(dataSet.Tables[0].Rows[i]["QUESTAO_EXTRA_VW_CEM"].ToString(), out valorInt) ? valorInt : null);
                cacManutencaoQuestoesModels[i].NroMinimoQuestaoExtra = int.TryParse(dataSet.Tables[0].Rows[i]["NRO_MINIMO_QUESTAO_EXTRA"].ToString(), out valorInt) ? valorInt : null;
            }
            return cacManutencaoQuestoesModels;
        }

        /// <summary>
        /// Wraps the whole list from the module in Ok even though the declared result type is a
        /// single QuestaoJustificativa; without try/catch, module errors do not become a 400
        /// message list.
        /// </summary>
        [HttpGet()]
        [Route("ManutencaoQuestoesJustificativa/{Empresa}/{QuestaoJustificativa}")]
        public ActionResult<QuestaoJustificativa> GetJustificativa(int Empresa, int QuestaoJustificativa)
        {
            List<QuestaoJustificativa> manutencaoQuestoesJustificativaModels = mQuestoes.GetQuestaoJustificativa(Empresa, QuestaoJustificativa);
            return Ok(manutencaoQuestoesJustificativaModels);
        }

        [HttpGet()]
        [Route("ObterUtilizaMyLorneren/{Empresa}/{Revenda}/{Marca}")]
        public ActionResult ObterUtilizaMyLorneren(int Empresa, int Revenda, string Marca)
        {
            bool retorno = false;

            try
            {
                // Contains("HOND") matches any brand text holding those letters in any case, for
                // example "Lorneren Motos"; for other brands no lookup is made and false is returned.
                if (Marca.ToUpper().Contains("HOND"))
                {
                    retorno = mQuestoes.GetUtilizaLorneren(Empresa, Revenda);
                }

                return Ok(new { Sucesso = retorno });
            }
            catch (Exception error)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(error);
                // A null Marca throws on ToUpper and ends here as a 400 with the user messages.
                return StatusCode(400, listaExcecoes);
            }
        }

        /// <summary>
        /// OrdemEscolha is bound from the request body, as [ApiController] infers for complex
        /// parameters, and the module call does all of the reordering.
        /// </summary>
        [HttpPut()]
        [Route("ReordenaMultiplasEscolhas")]
        public ActionResult ReordenaMultiplasEscolhas(OrdemEscolha ordemMultiplaEscolha)
        {
            try
            {
                mQuestoes.ReordenaMultiplasEscolhas(ordemMultiplaEscolha);
                return Ok("Múltiplas escolhas ordenados com sucesso!");
            }
            catch (Exception error)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(error);
                return StatusCode(400, listaExcecoes);
            }
        }

        /// <summary>
        /// The success text is built from the local constant, giving "Questão inserido(a) com
        /// sucesso!", and the body model goes to PostQuestao as received.
        /// </summary>
        [HttpPost()]
        [Route("ManutencaoQuestoes")]
        public ActionResult PostQuestoes(CacManutencaoQuestoesModels cacManQuestoes)
        {
            const string tabela = "Questão";

            try
            {
                mQuestoes.PostQuestao(cacManQuestoes);
                return Ok(string.Format("{0} inserido(a) com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        [HttpPut()]
        [Route("ManutencaoQuestoes/{QuestaoOriginal}")]
        public ActionResult PutQuestoes(CacManutencaoQuestoesModels cacManQuestoes, long QuestaoOriginal)
        {
            const string tabela = "Questão";

            try
            {
                // QuestaoOriginal comes from the route and the new values come from the body, so
                // the key in the URL and the body's questao can differ; PutQuestao receives both.
                mQuestoes.PutQuestao(cacManQuestoes, QuestaoOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        [HttpDelete()]
        [Route("ManutencaoQuestoes/{Empresa}/{Questao}")]
        public ActionResult DeleteQuestoes(int Empresa, long Questao)
        {
            const string tabela = "Questão";

            try
            {
                // Both route values are required to reach this action; any exception from the
                // module becomes a 400 response.
                mQuestoes.DeleteQuestao(Empresa, Questao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        #region Métodos Múltipla Escolha

        [HttpGet()]
        [Route("ManutencaoQuestoesMultiplaEscolha/{Empresa}/{Questao}")]
        public ActionResult<MultiplaEscolha> GetOrdemMultiplaEscolha(int Empresa, long Questao)
        {
            try
            {
                // Whatever RetornaOrdemQuestao returns for the question is wrapped in Ok
                // unchanged.
                return Ok(mQuestoes.RetornaOrdemQuestao(Empresa, Questao));
            }
            catch (Exception error)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(error);
                return StatusCode(400, listaExcecoes);
            }
        }

        [HttpPost()]
        [Route("SelecionaListaMultiplaEscolha")]
        public SelRegistro SelecionarMultiplaEscolha([FromBody] ModelAuxiliar lQuestoes)
        {
            // The ModelAuxiliar body feeds the static SelRegistroMultiplasEscolhasModulo builder.
            // execute() runs before the return, and with no try/catch its failures are not mapped
            // to 400.
            SelRegistro retorno = SelRegistroMultiplasEscolhasModulo.SelRegistroListaQuestoes(lQuestoes);
            retorno.execute();

            return retorno;
        }

        [HttpPost()]
        [Route("ManutencaoQuestoesMultiplaEscolha")]
        public ActionResult Post(MultiplaEscolha multiplaEscolha)
        {
            const string tabela = "Múltipla Escolha";

            try
            {
                // Unlike Put, this passes the fields one by one: checkResponder and enviarMensagem
                // are converted through GeralUtils.CharToString, and nota through NumberToString,
                // before they reach the module.
                mQuestoes.Post(multiplaEscolha.empresa, multiplaEscolha.questao, multiplaEscolha.escolha, multiplaEscolha.ordemEscolha, GeralUtils.CharToString(multiplaEscolha.checkResponder), GeralUtils.CharToString(multiplaEscolha.enviarMensagem), GeralUtils.NumberToString(multiplaEscolha.nota));
                return Ok(string.Format("{0} inserido(a) com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        [HttpPut()]
        [Route("ManutencaoQuestoesMultiplaEscolha")]
        public ActionResult Put(MultiplaEscolha multiplaEscolha)
        {
            const string tabela = "Múltipla Escolha";

            try
            {
                // The whole MultiplaEscolha body goes to the module without any field conversion
                // here.
                mQuestoes.PutMultiplaEscolha(multiplaEscolha);
                return Ok(string.Format("{0} alterado com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        [HttpDelete()]
        [Route("ManutencaoQuestoesMultiplaEscolha/{Empresa}/{Questao}/{Escolha}/{OrdemEscolha}")]
        public ActionResult Delete(int Empresa, long Questao, int Escolha, int OrdemEscolha)
        {
            const string tabela = "Múltipla Escolha";

            try
            {
                // All four route values identify the option to delete: company, question, choice
                // and its order.
                mQuestoes.DeleteMultiplaEscolha(Empresa, Questao, Escolha, OrdemEscolha);
                return Ok(string.Format("{0} excluído(s) com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        #endregion
    }
}
