/*
 * Exposes list, insert, update and delete endpoints under "Cadastro" for a company's attendance
 * types, each delegating to the ManutencaoTipoAtendimentoModulo instance held in a field. Get
 * copies the first table of the module's DataSet into DTOs and keeps that DataSet in the public
 * dataSet property. The write actions turn any exception into a 400 carrying Conexao's user
 * messages, while Get has no handler, so its errors fail the request.
 */
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("Cadastro")]
    [ApiController]
    public class ManutencaoTipoAtendimentoController : ControllerBase
    {
        private ManutencaoTipoAtendimentoModulo tAtendimento = new ManutencaoTipoAtendimentoModulo();
        /// <summary>
        /// Publicly readable but set only by Get, and it lives only as long as this per-request
        /// controller instance.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [HttpGet()]
        [Route("ManutencaoTipoAtendimento/{Empresa}")]
        public ManutencaoTipoAtendimentoModels[] Get(int Empresa)
        {
            dataSet = tAtendimento.Get(Empresa);
            char valorChar;

            // Rows map one-to-one onto the array, so an empty table gives an empty array.
            ManutencaoTipoAtendimentoModels[] manutencaoTipoAtendimentoModels = new ManutencaoTipoAtendimentoModels[dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                manutencaoTipoAtendimentoModels[i] = new ManutencaoTipoAtendimentoModels();

                // EMPRESA and COD_TIPO_ATENDIMENTO must hold integer text; Int32.Parse throws
                // otherwise, and the request fails unhandled.
                manutencaoTipoAtendimentoModels[i].empresa = Int32.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                manutencaoTipoAtendimentoModels[i].codTipoAtendimento = Int32.Parse(dataSet.Tables[0].Rows[i]["COD_TIPO_ATENDIMENTO"].ToString());
                manutencaoTipoAtendimentoModels[i].descricao = dataSet.Tables[0].Rows[i]["DESCRICAO"].ToString();
                // char.TryParse succeeds only on text of exactly one character: "S" gives 'S' with
                // its case kept, while DBNull (empty) or "SN" give null.
                manutencaoTipoAtendimentoModels[i].efetivo = char.TryParse(dataSet.Tables[0].Rows[i]["EFETIVO"].ToString(), out valorChar) ? valorChar : null;
            }
            return manutencaoTipoAtendimentoModels;
        }

        [HttpPost()]
        [Route("ManutencaoTipoAtendimento")]
        public ActionResult<ManutencaoTipoAtendimentoModels> Post(ManutencaoTipoAtendimentoModels tipoAtendimento)
        {
            const string tabela = "Tipo de Atendimento";

            try
            {
                tAtendimento.Post(tipoAtendimento);
                // The declared result type is the model, yet the body returned is the message
                // string built from the tabela constant.
                return Ok(string.Format("{0} inserido(a) com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        [HttpPut()]
        [Route("ManutencaoTipoAtendimento/{CodTipoAtendimentoOriginal}")]
        public ActionResult<ManutencaoTipoAtendimentoModels> Put(ManutencaoTipoAtendimentoModels tipoAtendimento, int CodTipoAtendimentoOriginal)
        {
            const string tabela = "Tipo de Atendimento";
            try
            {
                // The route value is the code before the change, and the body carries the new
                // values, including possibly a new code.
                tAtendimento.Put(tipoAtendimento, CodTipoAtendimentoOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", tabela));
            }
            catch (Exception erro)
            {
                List<string> listaExcecoes = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, listaExcecoes);
            }
        }

        /// <summary>
        /// The second route value is named StatusContato but is passed to the module as the code of
        /// the type to delete.
        /// </summary>
        [HttpDelete()]
        [Route("ManutencaoTipoAtendimento/{Empresa}/{StatusContato}")]
        public ActionResult<ManutencaoTipoAtendimentoModels> Delete(int Empresa, int StatusContato)
        {
            const string tabela = "Tipo de Atendimento";

            try
            {
                tAtendimento.Delete(Empresa, StatusContato);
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
