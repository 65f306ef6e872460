using MelveLin.CRM.Modulo.Sincronizacao;
using MelveLin.DTO.Models.CRM.Sincronizacao;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Sincronizacao
{
    /// <summary>
    /// Controller responsável pelos métodos de consultas para a Row ConsultaLogSincronizacao  
    /// </summary>
    [Route("Sincronizacao/ConsultaLogSincronizacao")]
    [ApiController]
    public class ConsultaLogSincronizacaoController : MelveLinControllerBase<ConsultaLogSincronizacaoController>
    {
        /// <summary>
        /// Método responsável por consultar os LOGs de sincronização
        /// </summary>
        /// <param name="request">Filtros para buscar o Log de Sincronização</param>
        /// <returns>Retorna Lista de Log das Sincronizações</returns>
        [HttpPostBeltaro("Procurar", new int[] { (int)MelveLinStatusCode.PreconditionFailed })]
        public ActionResult<List<ConsultaLogSincronizacaoResponse>> ProcurarConsultaLogSincronizacao(ConsultaLogSincronizacaoRequest request)
        {
            // Declares PreconditionFailed (412) as an expected response, so invalid filters come
            // back with that status.
            return Ok(new ConsultaLogSincronizacaoModulo().ProcurarConsultaLogSincronizacao(request));
        }

        /// <summary>
        /// Retorna o registro de Sincronização que será usada no filtro de consulta de LOG de Sincronização
        /// </summary>
        /// <param name="filtro">Identifica o que será retornado no metodo</param>
        /// <returns>Retorna o registro das Sincronizações</returns>
        [HttpPostBeltaro("SelRegistroGerProSync")]
        public ActionResult<SelRegistro> SelRegistroGerProSync(BuscaSelRegistro filtro)
        {
            // The true flag is fixed for this log filter.
            return Ok(new GerProSyncModulo().SelRegistroGerProSync(filtro, true));
        }

        /// <summary>
        /// Retonar o registro de Usuário que será usado no filtro de consulta de LOG de Sincronização
        /// </summary>
        /// <param name="filtro">Identifica o que será retornado no metodo</param>
        /// <returns>Retorna o registro do Usuário</returns>
        [HttpPostBeltaro("SelRegistroUsuario")]
        public ActionResult<SelRegistro> SelRegistroUsuario(BuscaSelRegistro filtro)
        {
            // Same user lookup with the same flags as SelRegistroUsuarioConsulta in the commands
            // controller, so both filters offer the same users.
            return Ok(new GerUsuarioModulo().SelRegistroUsuarioAtivo(filtro, true, false));
        }
    }
}
