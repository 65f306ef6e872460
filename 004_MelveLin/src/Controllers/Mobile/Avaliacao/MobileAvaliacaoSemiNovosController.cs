/*
 * Serves the repair list of a vehicle evaluation under Mobile/Veiculos/Avaliacao: list, update and
 * delete handlers each pass their route or form values straight to one module field and wrap its
 * result in a 200 OK. Only the update handler is asynchronous, since it awaits the module's update
 * call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Avaliacao;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Mobile.Avaliacao
{
    [Route("Mobile/Veiculos/Avaliacao")]
    [ApiController]
    public class MobileAvaliacaoSemiNovosController : MelveLinControllerBase<MobileAvaliacaoSemiNovosController>    
    {
        private readonly MobileAvaliacaoSemiNovosModulo modulo = new MobileAvaliacaoSemiNovosModulo();

        /// <summary>
        /// Efetua a obtenção da lista de reparos de uma avaliação 
        /// </summary>
        [HttpGetBeltaro("Reparos/{Empresa}/{Avaliacao}")]
        public ActionResult<List<VeiAvaliacaoServModel>> ObterListaReparo(int Empresa, int Avaliacao)
        {
            return Ok(this.modulo.ObterListaReparo(Empresa, Avaliacao));
        }

        /// <summary>
        /// Efetua a atualização de um reparo 
        /// </summary>
        [HttpPostBeltaro("Reparos")]
        [Consumes("multipart/form-data")]
        public async Task<ActionResult<MobileAvaliacaoSemiNovosReparoAtualizacaoResponse>> Atualiza()
        {
            // The action takes no parameters, so the request object comes from GetForm rather than
            // from model binding of the multipart body.
            var parametros = GetForm<MobileAvaliacaoSemiNovosReparoRequest>();
            var retorno = await modulo.AtualizaReparo(parametros);

            return Ok(retorno);
        }

        /// <summary>
        /// Efetua a exclusão de um reparo
        /// </summary>       
        [HttpDeleteBeltaro("Reparos/{Empresa}/{Avaliacao}/{Sequencia}")]
        public ActionResult<bool> Deleta(int Empresa, int Avaliacao, int Sequencia)
        {
            // True is returned whenever this call finishes without throwing; the module gives no
            // result to check here.
            this.modulo.DeletaReparo(Empresa, Avaliacao, Sequencia);

            return Ok(true);
        }
    }
}
