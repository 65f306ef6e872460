/*
 * Exposes HTTP endpoints to read, insert, change and delete vehicle accessory records, keyed by
 * empresa, revenda and an accessory code, through one module instance held in a field. Each action
 * wraps its module call in a try block and turns any exception into a 400 reply whose body is the
 * user message Conexao builds from that exception. Change and delete first ask the module whether
 * the record exists, and answer 400 without touching it when it does not.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/OfiAcessorioVeiculo")]
    [ApiController]
    public class OfiAcessorioVeiculoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request works with its
        /// own module instance.
        /// </summary>
        OfiAcessorioVeiculoModulo modulo = new OfiAcessorioVeiculoModulo();

        [AcceptVerbs("GET")]
        [Route("OfiAcessorioVeiculo/{empresa}/{revenda}")]
        public ActionResult<OfiAcessorioVeiculoModel> GetAcessorioVeiculo(int empresa, int revenda)
        {
            try
            {
                // Whatever the module returns becomes the 200 body; only an exception leads to the
                // 400 path.
                return Ok(modulo.GetOfiAcessorioVeiculo(empresa, revenda));
            }
            catch (Exception ex)
            {
                var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AlterarOfiAcessorioVeiculo")]
        public ActionResult PostAcessorioVeiculo(OfiAcessorioVeiculoModel model)
        {
            try
            {

                modulo.PostOfiAcessorioVeiculo(model);
                return Ok($"{"Acessório do Veículo"} inserido(a) com sucesso!");

            }
            catch (System.Exception ex)
            {
                var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarOfiAcessorioVeiculo/{empresa}/{revenda}/{acessorioVeiculo}")]
        public ActionResult PutAcessorioVeiculo(OfiAcessorioVeiculoModel model, int empresa, int revenda, int acessorioVeiculo)
        {
            // This check runs before the try, so an exception it raises is not converted into the
            // 400 message below; a false result stops the request before PutOfiAcessorioVeiculo
            // runs.
            if (!modulo.VerificaBanco(empresa, revenda, acessorioVeiculo))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {acessorioVeiculo}");
            }
            try
            {
                modulo.PutOfiAcessorioVeiculo(model, empresa, revenda, acessorioVeiculo);
                return Ok($"{"Acessório do Veículo"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarOfiAcessorioVeiculo/{empresa}/{revenda}/{acessorioVeiculo}")]
        public ActionResult DeleteAcessorioVeiculo(int empresa, int revenda, int acessorioVeiculo)
        {
            // Same existence guard as the PUT action: for code 7 with no matching record, the
            // reply is 400 with "Erro ao identificar o campo Código 7" and nothing is deleted.
            if (!modulo.VerificaBanco(empresa, revenda, acessorioVeiculo))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {acessorioVeiculo}");
            }
            try
            {
                modulo.DeleteOfiAcessorioVeiculo(empresa, revenda, acessorioVeiculo);
                return Ok($"{"Acessório do Veículo"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagem);
            }
        }

    }
}
