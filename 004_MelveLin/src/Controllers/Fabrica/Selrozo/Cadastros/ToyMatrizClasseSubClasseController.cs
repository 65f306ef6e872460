/*
 * Exposes two GET endpoints for an Empresa and Revenda backed by ToyMatrizClasseSubClasseModulo:
 * one returns the matrix rows wrapped in an object under the key resultado, the other returns
 * whatever GetConflitoMatriz reports. Both turn any exception into a 400 whose body is built by
 * Conexao.RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Selrozo.Cadastros
{
    [Route("Fabrica/Selrozo/Cadastro/MatrizClasseSubClasse")]
    [ApiController]
    public class ToyMatrizClasseSubClasseController : ControllerBase
    {                
        /// <summary>
        /// ASP.NET Core creates a new controller for each request by default, so this module
        /// instance serves a single request.
        /// </summary>
        private ToyMatrizClasseSubClasseModulo MatrizClasseSubClasse = new ToyMatrizClasseSubClasseModulo();
        [HttpGet]
        [Route("ObterMatrizClasseSubClasse/{Empresa}/{Revenda}")]
        public ActionResult<ToyMatrizClasseSubClasseModel> Get(int Empresa, int Revenda)
        {
            try
            {
                List<ToyMatrizClasseSubClasseModel> dados = MatrizClasseSubClasse.GetToyMatrizClasseSubClasse(Empresa, Revenda);

                return Ok(new
                {
                    resultado = dados
                });
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }
        [HttpGet]
        [Route("ConflitoMatrizClasseSubClasse/{Empresa}/{Revenda}")]
        public ActionResult ConflitoMatriz(int Empresa, int Revenda)
        {
            try
            {
                var conflito = MatrizClasseSubClasse.GetConflitoMatriz(Empresa, Revenda);

                return Ok(conflito);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }
    }
}
