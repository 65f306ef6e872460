/*
 * Maintains special class codes for a company and resale pair over HTTP: listing, insert, update,
 * delete and report generation in two forms. Update and delete first refuse the codes N1, N2 and
 * N3, then confirm through VerificaBanco that the code exists before calling the module. Both
 * checks sit outside the try blocks, so an exception from VerificaBanco is not caught here. CRUD
 * errors become 400 replies built by Conexao, while the report actions use ExceptionManager and
 * fall back to 500.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{

    /// <summary>
    /// The route sits under Fabrica/Selrozo even though the namespace is Pecas.Cadastros, so
    /// clients must call this path.
    /// </summary>
    [Route("Fabrica/Selrozo/Cadastro/ClasseEspecial")]
    [ApiController]

    public class ToyClasseEspecialController : ControllerBase
    {
        private ToyClasseEspecialModulo ClasseEspecial = new ToyClasseEspecialModulo();


        [HttpGet("ObterClasseEspecial/{Empresa}/{Revenda}")]
        public ActionResult<ToyClasseEspecialModel> Get(int Empresa, int Revenda)
        {
            try
            {
                List<ToyClasseEspecialModel> lista = ClasseEspecial.GetToyClasseEspecial(Empresa, Revenda);
                // The list is wrapped in an object, so the JSON body has a classeEspecial property
                // rather than a bare array.
                return Ok(new { classeEspecial = lista });
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpPost("AdicionarClasseEspecial")]
        public ActionResult Post(ToyClasseEspecialModel classeEspecial)
        {
            try
            {
                ClasseEspecial.PostToyClasseEspecial(classeEspecial);
                return Ok($"{"Classe Especial"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [HttpPut("AlterarClasseEspecial/{ClasseEspecialAntigo}")]
        public ActionResult Put(ToyClasseEspecialModel classeEspecial, string ClasseEspecialAntigo)
        {
            // Codes N1, N2 and N3 are rejected before any database access, whatever the body
            // holds.
            if (ClasseEspecialAntigo == "N1" || ClasseEspecialAntigo == "N2" || ClasseEspecialAntigo == "N3")
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Alteração não permitida para a Classe Especial {ClasseEspecialAntigo}."));
            }
            // Existence is checked with empresa and revenda from the body and the old code from
            // the route; if the code is absent, the not-found warning below is returned.
            if (ClasseEspecial.VerificaBanco(classeEspecial.empresa, classeEspecial.revenda, ClasseEspecialAntigo))
            { 
                try
                {
                    ClasseEspecial.PutToyClasseEspecial(classeEspecial, ClasseEspecialAntigo);
                    return Ok($"{"Classe Especial"} alterado com sucesso!");
                }
                catch (Exception ex)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
            return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Não foi encontrado o código {ClasseEspecialAntigo} para alterá-lo."));
        }

        [HttpDelete("DeletarClasseEspecial/{Empresa}/{Revenda}/{ClasseEspecial}")]
        public ActionResult Deletar(int Empresa, int Revenda, string ClasseEspecial)
        {
            // Same reserved-code guard as the update.
            if (ClasseEspecial == "N1" || ClasseEspecial == "N2" || ClasseEspecial == "N3")
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Exclusão não permitida para a Classe Especial {ClasseEspecial}."));
            }
            // The parameter ClasseEspecial hides the module field of the same name, so the module
            // is reached through this.
            if (this.ClasseEspecial.VerificaBanco(Empresa, Revenda, ClasseEspecial))
            {
                try 
                {
                    this.ClasseEspecial.DeleteToyClasseEspecial(Empresa, Revenda, ClasseEspecial);
                    return Ok($"{"Classe Especial"} excluído(s) com sucesso!");
                }
                catch (Exception ex)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
            return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Não foi encontrado o código {ClasseEspecial} para excluí-lo."));
        }

        [ProducesResponseType(typeof(ToyClasseEspecialRelatorioArquivo), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [HttpPost("GeraRelatorioClasseEspecialBase64/{Empresa}/{Revenda}")]
        public ActionResult<ToyClasseEspecialRelatorioArquivo> GeraRelatorioClasseEspecialBase64(
     int Empresa, int Revenda)
        {
            try
            {
                // Returns whatever the module produces; the Byte variant below differs only in
                // which module method it calls.
                return Ok(ClasseEspecial.GeraRelatorioClasseEspecialBase64(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from ExceptionManager falls back to 500.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [ProducesResponseType(typeof(ToyClasseEspecialRelatorioArquivo), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [HttpPost("GeraRelatorioClasseEspecialByte/{Empresa}/{Revenda}")]
        public ActionResult<ToyClasseEspecialRelatorioArquivo> GeraRelatorioClasseEspecialByte(
int Empresa, int Revenda)
        {
            try
            {
                return Ok(ClasseEspecial.GeraRelatorioClasseEspecialByte(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
