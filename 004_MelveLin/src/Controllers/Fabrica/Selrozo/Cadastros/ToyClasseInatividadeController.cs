/*
 * Returns the inactivity classes for one Empresa/Revenda pair from ToyClasseInatividadeModulo, and
 * turns any exception into a 400 via RetornaMensagemUsuario.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;

namespace MelveLin.Controllers.Fabrica.Selrozo.Cadastros
{
    [Route("Fabrica/Selrozo/Cadastro/ClasseInatividade")]
    [ApiController]
    public class ToyClasseInatividadeController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller object, reused by Get.
        /// </summary>
        ToyClasseInatividadeModulo ClasseInatividade = new ToyClasseInatividadeModulo();

        [AcceptVerbs("GET")]
        [Route("ObterClasseInatividade/{Empresa}/{Revenda}")]
        public ActionResult<ToyClasseInatividadeModel> Get(int Empresa, int Revenda)
        {
            try
            {

                // The list is not sent bare. The anonymous object makes the body an object with a
                // single property named after the local variable, pClasseInatividade, which holds
                // the list.
                List<ToyClasseInatividadeModel> pClasseInatividade = ClasseInatividade.GetToyClasseInatividade(Empresa, Revenda);
                return Ok(new
                {
                    pClasseInatividade
                });

            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }

        }
    }
}
