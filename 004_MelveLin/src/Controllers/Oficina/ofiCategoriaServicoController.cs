/*
 * Exposes create, read, update and delete actions plus a record-selection lookup for service
 * categories under the Cadastro route, each delegating to one OfiCategoriaServicoModulo held by
 * the controller. The four CRUD actions report failures as 400 with a user message built by
 * Conexao, while the selection lookup uses the shared exception manager and its status code, so
 * clients see two different error shapes.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    [Route("Cadastro")]
    [ApiController]
    public class ofiCategoriaServicoController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance and used by every action.
        /// </summary>
        private OfiCategoriaServicoModulo modulo = new OfiCategoriaServicoModulo();

        [HttpGet]
        [Route("ofiCategoria/{Empresa}")]
        public ActionResult<List<OfiCategoriaServicoModel>> GetOfis(int Empresa)
        {
            try
            {
                return Ok(modulo.GetCategoriaServico(Empresa));
            }
            catch (Exception erro)
            {
                // Any failure becomes a 400 whose body is the user-facing message from Conexao,
                // with an empty string passed as the second argument.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro, ""));
            }
        }

        [HttpPost]
        [Route("ofiCategoria")]
        public ActionResult<OfiCategoriaServicoModel> Post(OfiCategoriaServicoModel ofiCategoria)
        {
            try
            {
                modulo.PostCategoriaServico(ofiCategoria);
                // On success a text message is returned rather than the saved record.
                return Ok($"{"Categoria de Serviço"} inserido(a) com sucesso!");
            }
            catch (Exception erro)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro, ""));
            }
        }


        [HttpPut]
        [Route("ofiCategoria/{CategoriaOriginal}")]
        public ActionResult<OfiCategoriaServicoModel> Put(OfiCategoriaServicoModel ofiCategoria, int CategoriaOriginal)
        {
            try
            {
                // Both the body model and the route's CategoriaOriginal go to the module, which
                // decides how they are used to update the stored record.
                modulo.PutCategoriaServico(ofiCategoria, CategoriaOriginal);
                return Ok($"{"Categoria de Serviço"} alterado com sucesso!");
            }
            catch (Exception erro)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro, ""));
            }
        }

        [HttpDelete]
        [Route("ofiCategoria/{empresa}/{categoriaServico}")]
        public ActionResult ExcluirOfiCategoria(int empresa, int categoriaServico)
        {
            try
            {
                // The record to delete is identified only by the company and category code from
                // the route; no body is read.
                modulo.DeleteCategoriaServico(empresa, categoriaServico);
                return Ok($"{"Categoria de Serviço"} excluído(s) com sucesso!");
            }
            catch (Exception erro)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro, ""));
            }
        }

        [HttpPost]
        [Route("SelRegistroCategoriaServico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaServico(OfiCategoriaServicoSelRegistro request)
        {
            try
            {
                return Ok(modulo.SelRegistroCategoriaServico(request));
            }
            catch (Exception erro)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // When the exception manager gives no status code, 500 is used, matching the
                // declared error response type.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }            
        }
    }
}
