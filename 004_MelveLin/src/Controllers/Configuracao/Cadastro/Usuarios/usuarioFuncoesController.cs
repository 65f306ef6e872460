/*
 * Returns the function records from GER_FUNCAO whose ATIVO column equals the route value, read
 * through FuncoesGerais.BuscaParametros and copied row by row into usuarioFuncoesModels, with text
 * fields uppercased. The result array has one element per row, so no match gives an empty array.
 */
#nullable disable
using System;
using System.Data;
using System.Data.SqlTypes;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Geral;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Configuracao.Cadastro.Usuarios
{
    [Route("Cadastro")]
    [ApiController]
    public class usuarioFuncoesController : ControllerBase
    {
        public DataSet dataSet { get; private set; }

        #region - FUNÇÕES DO USUÁRIO
       [HttpGet]
        [Route("usuarioFuncoes/{ATIVO}")]
        public usuarioFuncoesModels[] GetFuncoes(string Ativo)
        {
            FuncoesGerais fg = new FuncoesGerais();
            dataSet = fg.BuscaParametros(new string[] { "FUNCAO", "MODULOS", "DES_FUNCAO", "ATIVO", "TRATAMENTO" }, "GER_FUNCAO", new string[] { "ATIVO ='" + Ativo?.Replace("'", "''") + "'" });

            usuarioFuncoesModels[] _usuarioFuncoes = new usuarioFuncoesModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                _usuarioFuncoes[i] = new usuarioFuncoesModels();
                _usuarioFuncoes[i].funcao = Int32.Parse(dataSet.Tables[0].Rows[i]["FUNCAO"].ToString());
                char _tratamento;
                // char.TryParse accepts only a single-character string, so an empty value (a
                // database null turns into "") or a longer value leaves tratamento null; for
                // example "a" becomes 'A'.
                _usuarioFuncoes[i].tratamento = (char.TryParse(dataSet.Tables[0].Rows[i]["TRATAMENTO"].ToString().ToUpper(), out _tratamento)) ? _tratamento : (char?)null;
                // Unlike tratamento, ATIVO goes through char.Parse, which throws a FormatException
                // unless the value is exactly one character.
                _usuarioFuncoes[i].ativo = char.Parse(dataSet.Tables[0].Rows[i]["ATIVO"].ToString().ToUpper());
                _usuarioFuncoes[i].modulos = dataSet.Tables[0].Rows[i]["MODULOS"].ToString().ToUpper();
                _usuarioFuncoes[i].des_funcao = dataSet.Tables[0].Rows[i]["DES_FUNCAO"].ToString().ToUpper();
            }
            return _usuarioFuncoes;
        }
        #endregion
    }
}
