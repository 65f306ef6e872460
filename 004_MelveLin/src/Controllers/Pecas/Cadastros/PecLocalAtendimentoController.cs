/*
 * Exposes HTTP endpoints under "Cadastro/PecLocalAtendimento" that list, insert, change and delete
 * service locations, passing each request to a PecLocalAtendimentoModulo. Insert, change and
 * delete wrap the module call in a try block. On success they return 200 with a fixed Portuguese
 * confirmation. On any exception they pass it to Conexao.GetInstance().RetornaMensagemUsuario and
 * send the resulting list of strings back with status 400.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelveLin.Controllers.Pecas.Cadastros
{
        [Route("Cadastro")]
        [ApiController]
    public class PecLocalAtendimentoController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance, and ASP.NET Core builds a new controller per
        /// request by default, so no module state carries from one request to the next.
        /// </summary>
        PecLocalAtendimentoModulo pLocalAtendimento = new PecLocalAtendimentoModulo();


        [AcceptVerbs("GET")]
        [Route("PecLocalAtendimento/{Empresa}/{Revenda}")]
        public PecLocalAtendimentoModel[] Get(int Empresa, int Revenda) => pLocalAtendimento.Get(Empresa, Revenda);

        [AcceptVerbs("POST")]
        [Route("PecLocalAtendimento")]
        public ActionResult Post(PecLocalAtendimentoModel pecLocalAtendimento)
        {
            try
            {
                pLocalAtendimento.Post(pecLocalAtendimento);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Local de Atendimento"));
            }
            catch (Exception ex)
            {

                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }

        }

        [AcceptVerbs("PUT")]
        [Route("PecLocalAtendimento/{LocalOriginal}")]
        public ActionResult Put(PecLocalAtendimentoModel pecLocalAtendimento, int LocalOriginal)
        {
            try
            {
                // LocalOriginal comes from the route and is passed to the module together with the
                // body model.
                pLocalAtendimento.Put(pecLocalAtendimento, LocalOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", "Local de Atendimento"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("PecLocalAtendimento/{Empresa}/{Revenda}/{Local}")]
        public ActionResult Delete(int Empresa, int Revenda, int Local)
        {
            try
            {
                // The record is identified by the three route values alone, and no request body is
                // read.
                pLocalAtendimento.Delete(Empresa, Revenda, Local);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Local de Atendimento"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }
    }
}
