/*
 * Exposes HTTP endpoints to read, insert, change and delete Tipo de Garantia records for a
 * company, and hands each request to the OfiTipoGarantiaModulo kept in a field. Before a change or
 * a delete, VerificaBanco must confirm that the code exists for the company, and if it does not
 * the action ends with a 400 and a text naming the code. Exceptions raised inside a try become a
 * list of user messages from Conexao, returned with status 400, so callers never receive a success
 * status for a failed operation.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;
namespace MelveLin.Controllers.Oficina.Garantia.Cadastros
{
    [Route("Oficina/Garantia/Cadastros/OfiTipoGarantia")]
    [ApiController]

    public class OfiTipoGarantiaController : ControllerBase
    {
        /// <summary>
        /// One module per controller instance, and so one per request under the default ASP.NET
        /// Core controller lifetime.
        /// </summary>
        private OfiTipoGarantiaModulo modulo = new OfiTipoGarantiaModulo();
        /// <summary>
        /// For company 3 the full path is GET
        /// Oficina/Garantia/Cadastros/OfiTipoGarantia/OfiTipoGarantia/3.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("OfiTipoGarantia/{empresa}")]
        public ActionResult<OfiTipoGarantiaModel> GetOfiTipoGarantia(int empresa)
        {
            try
            {
                return Ok(modulo.GetOfiTipoGarantia(empresa));
            }
            catch (Exception ex)
            {
                // The empty second argument is passed the same way in every action of this
                // controller.
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }
        /// <summary>
        /// With [ApiController], the model is read from the body, and a model that fails validation
        /// gets an automatic 400 before this code runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("InserirOfiTipoGarantia")]
        public ActionResult PostOfiTipoGarantia(OfiTipoGarantiaModel model)
        {
            try
            {
                modulo.PostOfiTipoGarantia(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tipo de Garantia"));
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }
        [AcceptVerbs("PUT")]
        [Route("AlterarOfiTipoGarantia/{empresa}/{tipoGarantia}")]
        public ActionResult PutOfiTipoGarantia(OfiTipoGarantiaModel model, int empresa,string tipoGarantia)
        {
            // This call runs before the try, so an exception thrown here propagates instead of
            // being turned into the message list.
            bool valorRetorno = modulo.VerificaBanco(empresa, tipoGarantia);

            if (valorRetorno == false)
            {
                // Sending code ABC gives the body "Erro ao identificar o campo Código ABC", a
                // plain string rather than a list.
                return StatusCode(400, "Erro ao identificar o campo Código " + tipoGarantia);
            }

            try
            {
                modulo.PutOfiTipoGarantia(model, empresa, tipoGarantia);
                return Ok(string.Format("{0} alterado com sucesso!", "Tipo de Garantia"));
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }
        [AcceptVerbs("DELETE")]
        [Route("DeleteOfiTipoGarantia/{empresa}/{tipoGarantia}")]
        public ActionResult DeleteOfiTipoGarantia(int empresa,string tipoGarantia)
        {
            // The same existence check as for a change, so a delete of an unknown code never
            // reaches the module.
            bool valorRetorno = modulo.VerificaBanco(empresa, tipoGarantia);

            if (valorRetorno == false)
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + tipoGarantia);
            }

            try
            {

                modulo.DeleteOfiTipoGarantia(empresa, tipoGarantia);

                // The success text is fixed and does not report how many rows were removed.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Tipo de Garantia"));
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }

    }
}
