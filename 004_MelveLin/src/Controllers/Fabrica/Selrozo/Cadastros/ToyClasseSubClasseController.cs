/*
 * Returns the class and subclass entries for one Empresa/Revenda pair from
 * ToyClasseSubClasseModulo, and turns any exception into a 400 via RetornaMensagemUsuario.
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
    [Route("Fabrica/Selrozo/Cadastro/ClasseSubClasse")]
    [ApiController]
    public class ToyClasseSubClasseController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller object, reused by Get.
        /// </summary>
        ToyClasseSubClasseModulo ClasseSubClasse = new ToyClasseSubClasseModulo();

        [AcceptVerbs("GET")]
        [Route("ObterClasseSubClasse/{Empresa}/{Revenda}")]
        public ActionResult<ToyClasseSubClasseModel> Get(int Empresa, int Revenda)
        {
            try
            {

                // The list is not sent bare. The anonymous object below makes the body an object
                // whose single property, pClasseSubClasse, holds the list.
                List<ToyClasseSubClasseModel> pClasseSubClasse = ClasseSubClasse.GetToyClasseSubClasse(Empresa, Revenda);
                return Ok(new
                {
                    pClasseSubClasse
                });

            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }

        }
    }
}
