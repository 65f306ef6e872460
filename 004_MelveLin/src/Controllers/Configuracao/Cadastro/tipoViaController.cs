/*
 * Lists, inserts, updates and deletes street-type records in ger_tipovia, which are keyed by the
 * TIPOVIA text. Each method builds its SQL by concatenation, with single quotes doubled, and runs
 * it through Conexao. Failures are returned as status 400 with the messages from
 * RetornaMensagemUsuario. Unlike the observation controller, no change log is written here.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral.Cadastro.TipoVia;

namespace MelveLin.Controllers.Configuracao.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class tipoViaController : ControllerBase
    {
        public DataSet dataSet { get; private set; }
        #region - GET/POST/PUT/DELETE - Tipo de Via
        /// <summary>
        /// Every column is read with ToString, so a database null becomes an empty string and is
        /// never a parse failure. Rows come back ordered by TIPOVIA.
        /// </summary>
        [HttpGet]
        [Route("tipoVia")]
        public tipoViaModels[] Get()
        {
            String sql = "select * from ger_tipovia order by TIPOVIA";
            dataSet = Conexao.GetInstance().GetData(sql);

            tipoViaModels[] _tipoVia = new tipoViaModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                _tipoVia[i] = new tipoViaModels();
                _tipoVia[i].tipoVia = dataSet.Tables[0].Rows[i]["TIPOVIA"].ToString();
                _tipoVia[i].codOPV = dataSet.Tables[0].Rows[i]["COD_OPV"].ToString();                
                _tipoVia[i].descricacoTipoVia = dataSet.Tables[0].Rows[i]["DES_TIPOVIA"].ToString();
            }
            return _tipoVia;
        }
        [HttpPost]
        [Route("tipoVia")]
        public ActionResult Post([FromBody] tipoViaModels via)
        {
            try
            {
                // TIPOVIA and DES_TIPOVIA are stored in upper case, while COD_OPV is stored
                // exactly as sent. A null field throws on ToString and is answered through the
                // catch block as 400.
                String cSql = "insert into ger_tipovia (TIPOVIA, DES_TIPOVIA, COD_OPV) values (" +
                                "'" + via.tipoVia.ToString().ToUpper().Replace("'", "''") +
                                "','" + via.descricacoTipoVia.ToString().ToUpper().Replace("'", "''") +
                                "','" + via.codOPV.ToString().Replace("'", "''") +
                                "')";

                Conexao.GetInstance().ManipulasiData(cSql);

                return Ok("Tipo de Via inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                List<string> lMsg = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lMsg);
            }
        }
        [HttpPut]
        [Route("tipoVia")]
        public ActionResult Put([FromBody] tipoViaModels via)
        {
            try
            {
                // The where clause uses the same uppercased tipoVia that is written to the TIPOVIA
                // column. So this endpoint cannot change the key: it only updates the description
                // and COD_OPV of that row, and a tipoVia that matches no row updates nothing.
                String cSql = "update ger_tipovia set " + 
                                "TIPOVIA ='" + via.tipoVia.ToString().ToUpper().Replace("'", "''") +
                                "',DES_TIPOVIA ='" + via.descricacoTipoVia.ToString().ToUpper().Replace("'", "''") +
                                "',COD_OPV ='" + via.codOPV.ToString().Replace("'", "''") +
                                "' where TIPOVIA ='" + via.tipoVia.ToString().ToUpper().Replace("'", "''") + "'";

                Conexao.GetInstance().ManipulasiData(cSql);

                return Ok("Tipo de Via alterado com sucesso!");
            }
            catch (Exception e)
            {
                List<string> lMsg = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lMsg);
            }
        }
        /// <summary>
        /// The route's {TipoVia} binds to the tipoVia parameter regardless of case. The value is
        /// not uppercased here, unlike in Post and Put, so it is compared exactly as sent.
        /// </summary>
        [HttpDelete]
        [Route("tipoVia/{TipoVia}")]
        public ActionResult ExcluirVia(string tipoVia)
        {
            try
            {
                String cSql = "delete from ger_tipovia " +
                                "where TIPOVIA ='" + tipoVia.ToString().Replace("'", "''") + "'";

                Conexao.GetInstance().ManipulasiData(cSql);

                return Ok("Tipo de Via excluído(s) com sucesso!");
            }
            catch (Exception e)
            {
                List<string> lMsg = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lMsg);
            }
        }
        #endregion
    }
}
