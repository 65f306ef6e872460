/*
 * Looks up service records and movements for a vehicle, and changes the chassis on records that
 * already use it, through one OfiAlteracaoNumeroChassiModulo created in the constructor. A change
 * first validates the new chassis with FuncoesGerais.ChassiValido and only then calls
 * ProcessarAlteracaoChassi. Any exception in either action becomes a 400 whose body is the user
 * message built by the Conexao instance.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Classe controller para Alteração de chassi e placa em atendimentos ja utilizados
    /// </summary>
    [Route("Oficina/FichaSegmento/OfiAlteracaoChassi")]
    [ApiController]
    public class OfiAlteracaoChassiController : ControllerBase
    {
        /// <summary>
        /// Assigned only in the constructor and shared by both actions.
        /// </summary>
        private readonly OfiAlteracaoNumeroChassiModulo modulo;

        /// <summary>
        /// Construtor da OfiAlteracaoChassiController
        /// </summary>
        public OfiAlteracaoChassiController()
        {
            modulo = new OfiAlteracaoNumeroChassiModulo();
        }


        /// <summary>
        /// Busca as informações do atendimentos e movimentos de acordo com o parametro OfiFiltroVeiculoAlteracaoChassiModel
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("BuscarVeiculo")]
        public ActionResult<OfiVeiculoAlteracaoChassiModel> BuscarVeiculo([FromBody] OfiFiltroVeiculoAlteracaoChassiModel filtro)
        {
            try
            {
                // The filter from the body goes straight to the module. Its result is returned
                // with 200.
                var response = modulo.BuscarVeiculo(filtro);
                return Ok(response);
            }
            catch (Exception e)
            {
                // Every failure, whatever its type, is reported as 400 with the text from
                // RetornaMensagemUsuario, called with an empty second argument.
                return StatusCode(StatusCodes.Status400BadRequest, Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        /// <summary>
        /// Alterar Chassi após validações do objeto OfiAlteracaoNumeroChassiModel 
        /// </summary>
        /// <param name="alteracao"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("AlterarChassi")]
        public ActionResult<string> AlterarChassi([FromBody] OfiAlteracaoNumeroChassiModel alteracao)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();

            try
            {
                // Validation comes first. If ChassiValido throws, ProcessarAlteracaoChassi never
                // runs and the catch returns 400.
                funcoesGerais.ChassiValido(alteracao.Empresa,
                    alteracao.Revenda,
                    alteracao.ChassiNovo);

                // Reached only after the new chassis passed validation for the given Empresa and
                // Revenda.
                modulo.ProcessarAlteracaoChassi(alteracao);

                // The format produces "Chassi alterado com sucesso!".
                return Ok(String.Format("{0} alterado com sucesso!", "Chassi"));
            }
            catch (Exception e)
            {
                return StatusCode(StatusCodes.Status400BadRequest, Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }
    }
}
