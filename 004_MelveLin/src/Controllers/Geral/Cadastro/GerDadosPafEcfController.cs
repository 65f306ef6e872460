/*
 * Exposes HTTP routes under "Cadastro" to read, insert, update and delete PAF/ECF data, passing
 * each call to one GerDadosPafEcfModulo object held by the controller; by default ASP.NET Core
 * creates a new controller, and so a new module object, for each request. Insert and update first
 * check the developer company's CNPJ with CNPUtils.CGCValido, and if the check fails they answer
 * 400 with a fixed message without calling the module. Module exceptions are turned into user
 * messages by Conexao.GetInstance().RetornaMensagemUsuario and returned with status 400. The
 * state-selection route builds a SelRegistro from the posted list, executes it and returns that
 * object.
 */
#region Usings
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using MelveLin.Infra.Atributos;
#endregion

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class GerDadosPafEcfController : ControllerBase
    {
        /// <summary>
        /// The module field is initialized inline, so every controller instance gets its own module
        /// object and no state is shared between requests through this field.
        /// </summary>
        GerDadosPafEcfModulo pafefc = new GerDadosPafEcfModulo();
        public DataSet dataSet { get; private set; }

        /// <summary>
        /// Rota que retorna os dados PAF/ECF
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ManutencaoDadosPAF_EFC/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerDadosPafEcfModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerDadosPafEcfModel>> Get(int empresa, int revenda)
        {
            try
            {
                // A successful call wraps the module's list in a 200 response.
                return Ok(pafefc.GetDadosPAFEFC(empresa, revenda));
            }
            catch (Exception err)
            {
                // Any exception from the module becomes a 400 response whose body is the list of
                // user messages built from that exception.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(err));
            }
        }

        /// <summary>
        /// Rota que retorna as opções de implementação/arquitetura
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("SelecionaArquiteturaImplementacao/{gestao}")]
        [ProducesResponseType(200, Type = typeof(List<SelecionaOpcao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SelecionaOpcao>> SelecionaArqImpl(bool gestao)
        {
            try
            {
                // The {gestao} segment is bound to a bool, so "true" or "false" are the accepted
                // values; with [ApiController], a value that fails to bind yields an automatic 400
                // before this method runs.
                return Ok(pafefc.SelecionaArqImpl(gestao));
            }
            catch (Exception err)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(err));
            }
        }

        /// <summary>
        /// Rota para selecionar o estado
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("DadosPAF_ECF_SelRegistroEstados")]
        public SelRegistro SelecionarEstado(GerListaEstados estados)
        {
            // The selector is built from the posted state list and executed here, so the caller
            // receives it after execution rather than an unexecuted definition.
            var sel = GerListaEstados.SelRegistroListaEstados(estados,false);
            sel.execute();

            return sel;
        }

        /// <summary>
        /// Rota para INSERIR os dados PAF/ECF
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ManutencaoDadosPAF_EFC")]
        public ActionResult<bool> Post(GerDadosPafEcfModel manutencaoDados)
        {
            // The CNPJ check runs outside the try, so only exceptions thrown by the module are
            // turned into message lists.
            if (CNPUtils.CGCValido(manutencaoDados.CNPJEmpresaDesenv) == true)
            {
                try
                {
                    pafefc.Post(manutencaoDados);
                    // The fixed label produces the body "Laudo Md5 inserido(a) com sucesso!".
                    return Ok(string.Format("{0} inserido(a) com sucesso!", "Laudo Md5"));
                }
                catch (Exception err)
                {

                List<string> lista = MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(err);
                return StatusCode(400, lista);
                }
            }
            else
            {
                // An invalid CNPJ stops the request before any write, with a plain string body
                // instead of a message list.
                return StatusCode(400, "CNPJ informado não é válido.");
            }
        }

        /// <summary>
        /// Rota para ALTERAR os dados PAF/ECF
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("ManutencaoDadosPAF_EFC/{UFOriginal}/{LaudoMD5Original}")]
        public ActionResult<GerDadosPafEcfModel> Put(GerDadosPafEcfModel manutencaoDados, string UFOriginal, string LaudoMD5Original)
        {
            // The update route uses the same CNPJ check as insert, so both write paths reject the
            // same inputs.
            if (CNPUtils.CGCValido(manutencaoDados.CNPJEmpresaDesenv) == true)
            {
                try
                {
                    // The original UF and Laudo MD5 come from the URL and are passed ahead of the
                    // edited body, so the module receives both the route values and the new
                    // content.
                    pafefc.Put(UFOriginal, LaudoMD5Original, manutencaoDados);
                    return Ok(string.Format("{0} alterado com sucesso!", "Laudo Md5"));
                }
                catch (Exception err)
                {

                    List<string> lista = MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(err);
                    return StatusCode(400, lista);
                }
            }
            else
            {
                return StatusCode(400, "CNPJ informado não é válido.");
            }
        }

        /// <summary>
        /// Rota para EXCLUIR os dados PAF/ECF
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ManutencaoDadosPAF_EFC/{Codigo}/{UFOriginal}")]
        public ActionResult<GerDadosPafEcfModel> Delete(string Codigo, string UFOriginal)
        {
            try
            {
                // Delete performs no CNPJ check and relies only on the code and original UF taken
                // from the route.
                pafefc.Delete(Codigo, UFOriginal);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Laudo Md5"));
            }
            catch (Exception err)
            {

                // As in insert and update, exceptions become a 400 response carrying the user
                // message list.
                List<string> lista = MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(err);
                return StatusCode(400, lista);
            }
        }
    }
}
