/*
 * Serves a company's standard accounting histories through a CTBHistoricoPadraolModulo instance
 * that the controller creates with itself.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Parcerias;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models;
using MelveLin.Controllers.Configuracao.Cadastro.Usuarios;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    public partial class FinOrigemController
    {
        /// <summary>
        /// A new module is created per controller instance; nothing in it is shared between
        /// requests.
        /// </summary>
        MelveLin.Contabilidade.Modulo.CTBHistoricoPadraolModulo moduloHistoricoPadrao = new MelveLin.Contabilidade.Modulo.CTBHistoricoPadraolModulo();

        #region "Históricos"

        [HttpGet]
        [Route("GetHistoricoPadrao/{empresa}")]
        public ActionResult<CTBHistoricoPadraolModel> GetHistoricoPadrao(int empresa)
        {
            try
            {
                // Standard histories are filtered by company only, not by dealership.
                return Ok(moduloHistoricoPadrao.GetHistoricoPadrao(empresa));
            }
            catch (Exception e)
            {
                // Any failure, whatever its kind, becomes the user-facing message list from
                // Conexao and is sent with status 400.
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion
    }
}
