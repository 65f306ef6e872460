/*
 * Exposes HTTP endpoints that list, add, change and delete contact types and their subtypes. Each
 * action hands its work to one of the two module instances held in fields and turns the outcome
 * into a status code. Reads return the module's data with 200, or the bare exception message with
 * 400. Writes return a fixed Portuguese success text with 200, or, on failure, the text built by
 * Conexao.GetInstance().RetornaMensagemUsuario with 400. Changes and deletions first call
 * VerificaBanco to confirm the record exists, and answer 404 with a two-item message list when it
 * does not; that check runs outside the try block, so its exceptions are not turned into 400.
 */
using MelveLin.Controllers;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Filters;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;


namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/Cadastro/TiposContato")]
    [ApiController]
    public class CacTipoContatoController : ControllerBase
    {
        #region Atributos
        /// <summary>
        /// Created with each controller instance and used by every contact-type action. It is not
        /// readonly, and the int parameter in Delete has the same name, which is why that method
        /// reaches it through this.
        /// </summary>
        private CacTipoContatoModulo TipoContato = new CacTipoContatoModulo();
        /// <summary>
        /// Module for subtype operations, used only by the SubTipo actions further down.
        /// </summary>
        private CacSubTipoContatoModulo SubTipoContato = new CacSubTipoContatoModulo();
        /// <summary>
        /// Body of every 404 reply: an empty first item followed by the not-found text. ASP.NET
        /// Core builds a new controller per request by default, so the list starts empty each time
        /// and holds exactly those two items when returned.
        /// </summary>
        private readonly List<string> Mensagem = new List<string>();
        #endregion

        #region Métodos

        #region GETs
        /// <summary>
        /// Obtém os inputs visíveis
        /// </summary> 
        /// <example>
        /// GET /CRMPlus/Cadastro/TiposContato/ObterInputVisiveis
        /// </example>
        /// <returns>Lista de inputs visíveis</returns>
        [HttpGet]
        [Route("ObterInputVisiveis/{Empresa}/{Revenda}/{Marca}")]
        public ActionResult ObterInputVisiveis(int Empresa, int Revenda, string Marca)
        {
            // The module returns a sequence whose first element is sent as CodMyLorneren and whose
            // second is sent as MyLorneren. ElementAt throws if it has fewer than two elements,
            // and this action has no catch, so that exception leaves the controller.
            var retorno = TipoContato.ObterInputVisiveis(Empresa, Revenda, Marca);

            // The label lookup runs only when the second element is true; otherwise the reply
            // carries just the two raw values, so clients must allow CodMyLornerenLabel to be
            // absent.
            if (retorno.ElementAt(1) == true)
            {
                var codMyLorneren = TipoContato.ObterLabelCodigoMyLorneren();
                return Ok(new { CodMyLorneren = retorno.ElementAt(0), MyLorneren = retorno.ElementAt(1), CodMyLornerenLabel = codMyLorneren });
            }
            else
                return Ok(new { CodMyLorneren = retorno.ElementAt(0), MyLorneren = retorno.ElementAt(1) });
        }


        /// <summary>
        /// Obtém os TipoContato baseado na empresa
        /// </summary>
        /// <param keyword="Empresa"> Código da empresa</param>
        /// <example>
        /// Exemple URI: GET /CRMPlus/Cadastro/TiposContato/ObterTiposContato/{Empresa}
        /// </example>
        /// <returns> Os tipos de contato encontrados</returns>
        [HttpGet]
        [Route("ObterTiposContato/{Empresa}")]
        public ActionResult<CacTipoContatoModel> Get(int Empresa)
        {
            try
            {
                var listaTipoContato = TipoContato.GetTiposContato(Empresa);
                return Ok(listaTipoContato);
            }
            catch (Exception e)
            {
                // Unlike the write actions, this returns e.Message directly with 400 instead of
                // passing the exception through RetornaMensagemUsuario.
                return StatusCode(400, e.Message);
            }
        }
        #endregion

        #region POST
        /// <summary>
        /// Método para adicionar um tipo de contato
        /// </summary>
        /// <param keyword="tipoContato"> Tipo do contato que deseja adicionar</param>        
        /// <example>
        /// Exemple URI: POST /CRMPlus/Cadastro/TiposContato/AdicionarTipoContato
        /// </example>
        /// <returns>200 em caso de sucesso ou 400 com a mensagem em caso de erro</returns>
        [HttpPost]
        [Route("AdicionarTipoContato")]
        public ActionResult Post(CacTipoContatoModel tipoContato)
        {
            try
            {
                TipoContato.PostTipoContato(tipoContato);
                // The format always yields the fixed text "Tipo Contato inserido(a) com sucesso!";
                // the saved record is not sent back.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tipo Contato"));
            }
            catch (Exception e)
            {
                // The exception and an empty string go to RetornaMensagemUsuario, and its result
                // becomes the 400 body.
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msg);
            }
        }
        #endregion

        #region PUT
        /// <summary>
        /// Método para alterar um tipo de contato
        /// </summary>
        /// <param keyword="TipoContato"> Tipo do contato que deseja alterar</param>       
        /// <example>
        /// Exemple URI: PUT /CRMPlus/Cadastro/TiposContato/AlterarTipoContato
        /// </example>
        /// <returns>200 em caso de sucesso ou 400 com a mensagem em caso de erro</returns> 
        [HttpPut]
        [Route("AlterarTipoContato/{TipoContatoAnterior}")]
        public ActionResult Put(int TipoContatoAnterior, CacTipoContatoModel tipoContato)
        {
            // The pair of Empresa from the body and the old code from the route must be found
            // before PutTipoContato runs; otherwise the action answers 404 without trying the
            // update.
            if (TipoContato.VerificaBanco(tipoContato.Empresa, TipoContatoAnterior))
            {

                try
                {
                    // The route value names the record being changed and the body carries the
                    // values to save; both go to the module.
                    TipoContato.PutTipoContato(tipoContato, TipoContatoAnterior);
                    return Ok(string.Format("{0} alterado com sucesso!", "Tipo Contato"));
                }
                catch (Exception e)
                {
                    var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                    return StatusCode(400, msg);
                }
            }
            else
            {
                Mensagem.Add(string.Empty);
                Mensagem.Add($"Não foi encontrado o código {TipoContatoAnterior} para alterá-lo.");
                // Example: PUT AlterarTipoContato/7 with no match answers 404 with ["", "Não foi
                // encontrado o código 7 para alterá-lo."].
                return StatusCode(404, Mensagem);
            }
        }
        #endregion

        #region DELETES
        /// <summary>
        /// Método para deletar um tipo de contato específico
        /// </summary>
        /// <param keyword="TipoContato">Código do tipo de contato</param>        
        /// <example>
        /// Exemple URI: DELETE /CRMPlus/Cadastro/TiposContato/DeletarTipoContato
        /// </example>
        /// <returns>200 em caso de sucesso ou 400 com a mensagem em caso de erro</returns>
        [HttpDelete]
        [Route("DeletarTipoContato/{Empresa}/{TipoContato}")]
        public ActionResult Delete(int Empresa, int TipoContato)
        {
            // The prefix this. is required because the int parameter TipoContato hides the module
            // field of the same name.
            if (this.TipoContato.VerificaBanco(Empresa, TipoContato))
            {

                try
                {
                    this.TipoContato.DeleteTipoContato(Empresa, TipoContato);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Tipo Contato"));
                }
                catch (Exception e)
                {
                    var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                    // A module failure during deletion is reported with 400, while a record that
                    // VerificaBanco does not find gets 404 further down.
                    return StatusCode(400, msg);
                }
            }
            else
            {
                Mensagem.Add(string.Empty);
                Mensagem.Add($"Não foi encontrado o código {TipoContato} para alterá-lo.");
                return StatusCode(404, Mensagem);
            }
        }
        #endregion

        #region GETs SubTipo

        /// <summary>
        /// Obtém os SubTipoContato baseados na empresa e no tipo de contato
        /// </summary>
        /// <param keyword="Empresa"> Código da empresa</param>
        /// <param keyword="TipoContato"> Código do Tipo</param>
        /// <example>
        /// Exemple URI: GET /CRMPlus/Cadastro/TiposContato/ObterSubTiposContato
        /// </example>
        /// <returns> O subtupo de contato encontrado</returns>
        [HttpGet]
        [Route("ObterSubTiposContato/{Empresa}/{TipoContato}")]
        public ActionResult<CacSubTipoContatoModel> GetSubTipoContato(int Empresa, int TipoContato)
        {
            try
            {
                // Subtypes are read for one company and one contact type; as in Get, a failure
                // returns e.Message with 400.
                var listaSubTipoContato = SubTipoContato.GetSubTiposContato(Empresa, TipoContato);
                return Ok(listaSubTipoContato);
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        #endregion

        #region POST SubTipo

        /// <summary>
        /// Método para adicionar um subtipo de contato
        /// </summary>
        /// <param keyword="subtipoContato"> Tipo do subtipo que deseja adicionar</param>        
        /// <example>
        /// Exemple URI: POST /CRMPlus/Cadastro/TiposContato/AdicionarSubTipoContato
        /// </example>
        /// <returns>200 em caso de sucesso ou 400 com a mensagem em caso de erro</returns>
        [HttpPost]
        [Route("AdicionarSubTipoContato")]
        public ActionResult PostSubTipo(CacSubTipoContatoModel subtipoContato)
        {
            try
            {
                // Any exception from the module, including a rejected insert, ends in the catch
                // below with 400.
                SubTipoContato.PostSubTipoContato(subtipoContato);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Sub-Tipo Contato"));
            }
            catch (Exception e)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msg);
            }
        }

        #endregion

        #region PUT SubTipo

        /// <summary>
        /// Método para alterar um subtipo de contato
        /// </summary>
        /// <param keyword="subTipoAnterior"> Tipo do subtipo que deseja alterar</param>       
        /// <example>
        /// Exemple URI: PUT /CRMPlus/Cadastro/TiposContato/AlterarSubTipoContato
        /// </example>
        /// <returns>200 em caso de sucesso ou 400 com a mensagem em caso de erro</returns> 
        [HttpPut]
        [Route("AlterarSubTipoContato/{SubTipoAnterior}")]
        public ActionResult PutSubTipo(int SubTipoAnterior, CacSubTipoContatoModel subTipo)
        {
            // The existing subtype is located by Empresa and TipoContato from the body plus the
            // old subtype code from the route; the update runs only when that triple is found.
            if (SubTipoContato.VerificaBanco(subTipo.Empresa, subTipo.TipoContato, SubTipoAnterior))
            {

                try
                {
                    // The argument order differs from PutTipoContato: the old code comes first and
                    // the model second.
                    SubTipoContato.PutSubTipoContato(SubTipoAnterior, subTipo);
                    return Ok(string.Format("{0} alterado com sucesso!", "Sub-Tipo Contato"));
                }
                catch (Exception e)
                {
                    var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                    return StatusCode(400, msg);
                }
            }
            else
            {
                Mensagem.Add(string.Empty);
                Mensagem.Add($"Não foi encontrado o código {SubTipoAnterior} para alterá-lo.");
                return StatusCode(404, Mensagem);
            }
        }

        #endregion

        #region DELETES SubTipo

        /// <summary>
        /// Método para deletar um sub tipo de contato específico
        /// </summary>
        /// <param keyword="SubTipo">Código do subtipo de contato</param>
        /// <param keyword="TipoContato">Código do tipo de contato</param>        
        /// <example>
        /// Exemple URI: DELETE /CRMPlus/Cadastro/TiposContato/DeletarSubTipoContato
        /// </example>
        /// <returns>200 em caso de sucesso ou 400 com a mensagem em caso de erro</returns>
        [HttpDelete]
        [Route("DeletarSubTipoContato/{Empresa}/{TipoContato}/{SubTipo}")]
        public ActionResult DeleteSub(int Empresa, int TipoContato, int SubTipo)
        {
            // All three key parts come from the route here, while PutSubTipo takes the company and
            // the type from the body.
            if (SubTipoContato.VerificaBanco(Empresa, TipoContato, SubTipo))
            {

                try
                {
                    this.SubTipoContato.DeleteSubTipoContato(Empresa, TipoContato, SubTipo);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Sub-Tipo Contato"));
                }
                catch (Exception e)
                {
                    var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                    return StatusCode(400, msg);
                }
            }
            else
            {
                Mensagem.Add(string.Empty);
                // The not-found text names only the subtype code, not the company or type that
                // were also part of the lookup.
                Mensagem.Add($"Não foi encontrado o código {SubTipo} para alterá-lo.");
                return StatusCode(404, Mensagem);
            }
        }
        #endregion

        #endregion

    }
}
