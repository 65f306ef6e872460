/*
 * Manages vehicle photos. ConsultaImagens lists them through a new MobFotoCapaModulo, while
 * IncluirImagem, ExcluirFoto and TornarFotoCapaVeiculo go through the mobileConsultaEstoqueModulo
 * field. The insert and cover-photo actions copy Empresa, Chassi and Modelo from the incoming
 * request into the module's own request types before calling it. Each write returns a fixed
 * Portuguese success text only after the module call returns. Every failure is mapped by
 * ExceptionManager to its status, defaulting to 500.
 */
using MelveLin.DTO.Models.Mobile;
using System;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    public partial class ManutencaoImagensController
    {
        #region PROPERTYS

        /// <summary>
        /// Created along with the controller, and ASP.NET Core creates controllers per request by
        /// default, so the write actions share this instance only within a single request.
        /// </summary>
        MobileConsultaEstoqueModulo mobileConsultaEstoqueModulo = new MobileConsultaEstoqueModulo();

        #endregion

        [AcceptVerbs("POST")]
        [Route("ConsultaImagens")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaImagensVeiculoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaImagensVeiculoResult>> ConsultaImagens(ConsultaImagensVeiculoRequest request)
        {
            try
            {
                return Ok(new MobFotoCapaModulo().ConsultaImagensVeiculo(request));
            }
            catch (System.Exception ex)
            {
                var validations = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(validations.StatusCode ?? 500, validations.Value);
            }
        }

        /// <summary>
        /// Adicionar imagem de um veículo na tabela MOBILE_CONSULTA_ESTOQUE_FOTO
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("IncluirImagem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public async System.Threading.Tasks.Task<ActionResult<string>> IncluirImagem(IncluirFotoRequest request)
        {
            try
            {
                // Awaiting InsereFoto holds back the success reply until the insert finishes, and
                // anything it throws is caught below. request.Foto is copied into Arquivo, the
                // only field whose name changes.
                await mobileConsultaEstoqueModulo.InsereFoto(new MobileConsultaEstoqueFotoRequest()
                {
                    Empresa = request.Empresa,
                    Chassi = request.Chassi,
                    Modelo = request.Modelo,
                    Arquivo = request.Foto
                });
                // string.Format with a constant argument always produces the text Foto inserido(a)
                // com sucesso!.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Foto"));
            }
            catch (System.Exception ex)
            {
                var validations = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(validations.StatusCode ?? 500, validations.Value);
            }
        }

        /// <summary>
        /// Excluir uma imagem específica pertencente ao veículo na tabela MOBILE_CONSULTA_ESTOQUE_FOTO
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="idFoto"></param>
        /// <returns></returns>
        [AcceptVerbs("DELETE")]
        [Route("ExcluirFoto/{empresa}/{idFoto}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirFoto(int empresa, int idFoto)
        {
            try
            {
                // DeletaFoto is called synchronously, so the reply follows the delete. For a route
                // of ExcluirFoto/1/15, the value 15 is what gets passed here.
                mobileConsultaEstoqueModulo.DeletaFoto(idFoto);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Foto"));
            }
            catch (System.Exception ex)
            {
                var validations = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(validations.StatusCode ?? 500, validations.Value);
            }
        }

        /// <summary>
        /// Alterar imagem principal do veículo
        /// </summary>
        /// <param name="request">Parametros para que possa ser feita a alteração</param>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("TornarFotoCapaVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> TornarFotoCapaVeiculo(TornarFotoCapaVeiculoRequest request)
        {
            try
            {
                // Convert.ToInt32 turns request.idFoto into the int IdFoto the module expects. A
                // value it cannot convert throws, and the catch maps that to an error status.
                mobileConsultaEstoqueModulo.TornaFotoCapa(new MobileConsultaEstoqueFotoCapaRequest()
                {
                    Empresa = request.Empresa,
                    Chassi = request.Chassi,
                    Modelo = request.Modelo,
                    IdFoto = Convert.ToInt32(request.idFoto)
                });
                // The interpolation hole holds a constant, so the reply is always Foto alterado
                // com sucesso!.
                return Ok($"{"Foto"} alterado com sucesso!");
            }
            catch (System.Exception ex)
            {
                var validations = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(validations.StatusCode ?? 500, validations.Value);

            }
        }
    }
}
