/*
 * Maintains contact status records for a company through Get, Post, Put and Delete endpoints under
 * Cadastro/ManutencaoStatusContato. Reads come back as a DataSet whose first table is converted
 * row by row into model objects, while writes are passed straight to the module. Writes report any
 * exception as a 400 with a user message built by the connection singleton, whereas Get has no
 * catch and lets parse or data errors propagate.
 */
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;

namespace MelveLin.Controllers.CRM
{
    [Route("Cadastro")]
    [ApiController]
    public class ManutencaoStatusContatoController : ControllerBase
    {
        private ManutencaoStatusContatoModulo sContato = new ManutencaoStatusContatoModulo();
        /// <summary>
        /// Set by Get to the last DataSet read, and exposed publicly on the controller instance.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [HttpGet]
        [Route("ManutencaoStatusContato/{Empresa}")]
        public ManutencaoStatusContatoModels[] Get(int Empresa)
        {
            dataSet = sContato.Get(Empresa);
            // The array is sized from the first table's row count, so an empty table yields an
            // empty array rather than null.
            ManutencaoStatusContatoModels[] models = new ManutencaoStatusContatoModels[dataSet.Tables[0].Rows.Count];
            for (int c = 0; c < dataSet.Tables[0].Rows.Count; c++)
            {
                models[c] = new ManutencaoStatusContatoModels();
                // int.Parse throws on a non-numeric or empty value, including a DBNull, whose
                // ToString() is empty.
                models[c].empresa = int.Parse(dataSet.Tables[0].Rows[c]["EMPRESA"].ToString());
                models[c].statusContato = int.Parse(dataSet.Tables[0].Rows[c]["STATUS_CONTATO"].ToString());
                models[c].desStatusContato = dataSet.Tables[0].Rows[c]["DES_STATUS_CONTATO"].ToString();
                // char.Parse needs exactly one character, so "s" becomes 'S' after ToUpper, but an
                // empty or longer value throws.
                models[c].ativo = char.Parse(dataSet.Tables[0].Rows[c]["ATIVO"].ToString().ToUpper());
                // TryParse turns anything that is not exactly one character, such as empty or
                // "AB", into null instead of failing.
                models[c].tipoVisualizacao = char.TryParse(dataSet.Tables[0].Rows[c]["TIPO_VISUALIZACAO"].ToString().ToUpper(), out char TipoVisualizacao) ? TipoVisualizacao : null;
            }
            return models;
        }

        [HttpPost]
        [Route("ManutencaoStatusContato")]
        public ActionResult<ManutencaoStatusContatoModels> Post(ManutencaoStatusContatoModels statusContato)
        {
            try
            {
                sContato.Post(statusContato);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Status do Contato"));
            }
            catch (Exception ex)
            {
                // Any failure becomes a 400 whose body is the user message derived from the
                // exception, with an empty second argument.
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpPut]
        [Route("ManutencaoStatusContato/{StatusContatoOriginal}")]
        public ActionResult<ManutencaoStatusContatoModels> Put(ManutencaoStatusContatoModels statusContato, int StatusContatoOriginal)
        {
            try
            {
                // The route value StatusContatoOriginal is passed alongside the body, so the
                // module receives both the new data and the original status code.
                sContato.Put(statusContato, StatusContatoOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", "Status do Contato"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpDelete]
        [Route("ManutencaoStatusContato/{Empresa}/{StatusContato}")]
        public ActionResult<ManutencaoStatusContatoModels> Delete(int Empresa, int StatusContato)
        {
            try
            {
                // Both parts of the key come from the URL, for example ManutencaoStatusContato/1/7
                // deletes status 7 of company 1.
                sContato.Delete(Empresa, StatusContato);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Status do Contato"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }
    }
}
