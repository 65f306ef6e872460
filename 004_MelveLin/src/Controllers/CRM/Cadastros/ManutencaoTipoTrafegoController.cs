/*
 * Exposes list, insert, update and delete endpoints under "Cadastro" for a company's traffic
 * types, each delegating to the ManutencaoTipoTrafegoModulo instance held in a field. Get copies
 * the first table of the module's DataSet into DTOs and keeps that DataSet in the public dataSet
 * property. The write actions turn any exception into a 400 with Conexao's user messages, while
 * Get has no handler, so a bad row fails the whole request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("Cadastro")]
    [ApiController]
    public class ManutencaoTipoTrafegoController : ControllerBase
    {
        private ManutencaoTipoTrafegoModulo tTrafego = new ManutencaoTipoTrafegoModulo();
        /// <summary>
        /// Publicly readable, but assigned only by Get on this per-request controller instance.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [HttpGet()]
        [Route("ManutencaoTipoTrafego/{Empresa}")]
        public ManutencaoTipoTrafegoModels[] Get(int Empresa)
        {
            dataSet = tTrafego.Get(Empresa);
            char valorChar;

            ManutencaoTipoTrafegoModels[] manutencaoTipoTrafegoModels = new ManutencaoTipoTrafegoModels[dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                manutencaoTipoTrafegoModels[i] = new ManutencaoTipoTrafegoModels();

                // EMPRESA and TIPO_TRAFEGO are required integers; Int32.Parse throws on empty or
                // non-numeric text.
                manutencaoTipoTrafegoModels[i].empresa = Int32.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                manutencaoTipoTrafegoModels[i].tipoTrafego = Int32.Parse(dataSet.Tables[0].Rows[i]["TIPO_TRAFEGO"].ToString());
                manutencaoTipoTrafegoModels[i].desTipoTrafego = dataSet.Tables[0].Rows[i]["DES_TIPO_TRAFEGO"].ToString();
                // char.Parse needs exactly one character: "s" becomes 'S' after ToUpper, but an
                // empty or DBNull ATIVO, or longer text, throws FormatException.
                manutencaoTipoTrafegoModels[i].ativo = char.Parse(dataSet.Tables[0].Rows[i]["ATIVO"].ToString().ToUpper());
                // TIPO is optional: TryParse gives null for empty or multi-character text and,
                // unlike ATIVO, keeps its case.
                manutencaoTipoTrafegoModels[i].tipo = char.TryParse(dataSet.Tables[0].Rows[i]["TIPO"].ToString(), out valorChar) ? valorChar : null;
            }
            return manutencaoTipoTrafegoModels;
        }

        [HttpPost()]
        [Route("ManutencaoTipoTrafego")]
        public ActionResult<ManutencaoTipoTrafegoModels> Post(ManutencaoTipoTrafegoModels tipoTrafego)
        {
            const string tabela = "Manutenção Tipo Trafego";

            try
            {
                tTrafego.Post(tipoTrafego);
                // The message returned is built from the tabela constant, giving "Manutenção Tipo
                // Trafego inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        [HttpPut()]
        [Route("ManutencaoTipoTrafego/{TipoTrafegoOriginal}")]
        public ActionResult<ManutencaoTipoTrafegoModels> Put(ManutencaoTipoTrafegoModels tipoTrafego, int TipoTrafegoOriginal)
        {
            const string tabela = "Manutenção Tipo Trafego";
            try
            {
                // TipoTrafegoOriginal from the route names the row as it was before the change, so
                // the body's tipoTrafego may differ from it.
                tTrafego.Put(tipoTrafego, TipoTrafegoOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        [HttpDelete()]
        [Route("ManutencaoTipoTrafego/{Empresa}/{TipoTrafego}")]
        public ActionResult<ManutencaoTipoTrafegoModels> Delete(int Empresa, int TipoTrafego)
        {
            const string tabela = "Manutenção Tipo Trafego";

            try
            {
                // Both route values are required, and any module exception becomes a 400 with the
                // user messages.
                tTrafego.Delete(Empresa, TipoTrafego);
                return Ok(string.Format("{0} excluído(s) com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }
    }
}
