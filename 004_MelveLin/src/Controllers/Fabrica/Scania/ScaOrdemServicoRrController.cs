using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    #region Descrição CLASSE ScaOrdemServicoRr
    /// <summary>
    /// <para>Classe ScaOrdemServicoRr</para>
    /// <para>Responsável pelos Endponts referentes a tabela do banco de dados "ScaOrdemServicoRr"</para>
    /// </summary>
    /// <returns>Retorna por padrão o StatusCode e o Object da mensagem resultante da n camada</returns>
    #endregion
    [Route(rota)]
    [ApiController]
    public class ScaOrdemServicoRrController : ControllerBase
    {
        /// <summary>
        /// This is the route prefix for the repair work-order filter endpoint.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaOrdemServicoRr";
        #region Descrição Service
        /// <summary>
        /// <para>Descrição da classe:</para>
        /// <para>Instacia do Service: {modulo} que disponibliza os medodos que precisaremos de acesso para fazer a requisição nos endpoints</para>
        /// <para>Caso seja necessario adicionar métodos na camada Application você os acessara aqui atraves desta classe instanciada</para>
        /// <para>Caso seja uma classe nova não se esqueça de adiconar no Injetor de Dependencias para que funcione corretamente</para>
        /// </summary>
        #endregion
        readonly ScaOrdemServicoRrService modulo = new();

        #region Métodos

        /// <summary>
        /// The public path is set by the Route string, so the method name ending in RrR does not
        /// affect the URL.
        /// </summary>
        [HttpPost]
        [Route("SelecionaFiltroOrdemServicoRr")]
        [ProducesResponseType(200, Type = typeof(ScaFiltroOrdemServicoRrResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método SelecionaFiltroOrdemServicoRr
        /// <summary>
        /// <para>Método SelecionaFiltroOrdemServicoRr: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoRr</para>
        /// </summary>
        #endregion
        public ActionResult<ScaFiltroOrdemServicoRrResult> SelecionaFiltroOrdemServicoRrR(ScaFiltroOrdemServicoRrRequest filtro)
        {
            // The filter is read from the POST body. Its contents go to the service as-is, without
            // checks here.
            try
            {
                return Ok(modulo.SelecionaFiltroOrdemServicoRr(filtro));
            }
            catch (System.Exception ex)
            {
                // Errors are translated the same way as in the other controllers. A result with no
                // status code becomes 500.
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        #endregion
    }
}
