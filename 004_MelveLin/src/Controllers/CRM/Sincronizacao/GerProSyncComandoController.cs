using MelveLin.CRM.Modulo.Sincronizacao;
using MelveLin.DTO.Models.CRM.Sincronizacao;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Sincronizacao
{
    /// <summary>
    /// Controller responsável pelas ações da Tela de Comandos da Sincronização
    /// </summary>
    [Route("Sincronizacao/Comandos")]
    [ApiController]
    public class GerProSyncComandoController : MelveLinControllerBase<GerProSyncComandoController>
    {
        /// <summary>
        /// Holds the same path as the class Route attribute; keep the two equal if either changes.
        /// </summary>
        private const string rota = "Sincronizacao/Comandos";

        /// <summary>
        /// Método responsável por consultar os comandos de sincronização
        /// </summary>
        /// <param name="request">Filtros para buscar os Comandos de Sincronização</param>
        /// <returns>Retorna Lista com os Comandos de Sincronização</returns>
        [HttpPostBeltaro("Consulta", new int[] { (int)MelveLinStatusCode.PreconditionFailed })]
        public ActionResult<List<ConsultaManutencaoComandosResponse>> ConsultaManutencaoComandos(ConsultaManutencaoComandosRequest request)
        {
            // Uses the single module instance held by this controller.
            return Ok(modulo.ConsultaManutencaoComandos(request));
        }

        /// <summary>
        /// Retonar o registro de Usuário Ativo que será usado no filtro de consulta de LOG de Sincronização
        /// </summary>
        /// <param name="filtro">Identifica o que será retornado no metodo</param>
        /// <returns>Retorna o registro do Usuário Ativo</returns>
        [HttpPostBeltaro("SelRegistroUsuarioConsulta")]
        public ActionResult<SelRegistro> SelRegistroUsuarioConsulta(BuscaSelRegistro filtro)
        {
            return Ok(new GerUsuarioModulo().SelRegistroUsuarioAtivo(filtro, true, false));
        }

        /// <summary>
        /// Retonar o registro de Usuário que será usado no filtro de consulta Comando Sincronização
        /// </summary>
        /// <param name="filtro">Identifica o que será retornado no metodo</param>
        /// <returns>Retorna o registro do Usuário</returns>
        [HttpPostBeltaro("SelRegistroUsuarioComando")]
        public ActionResult<SelRegistro> SelRegistroUsuarioComando(BuscaSelRegistro filtro)
        {
            // Unlike SelRegistroUsuarioConsulta, this lists users through the external seller
            // lookup, so the two user filters can offer different people.
            return Ok(new GerUsuarioModulo().SelRegistroUsuarioVendedorExterno(filtro, false));
        }

        /// <summary>
        /// Cria um registro na base de dados GER_PRO_SYNC_COMANDO conforme os parametros informados. 
        /// </summary>
        /// <param name="empresa">Empresa do registro</param>
        /// <param name="registro">Modelo de dados com os parametros contidos</param>
        /// <returns>Retorna a mensagem de registro criado com sucesso!</returns>
        [HttpPostBeltaro("CriaRegistro/{empresa}")]
        public ActionResult<string> CriaRegistroComando(int empresa, GerProSyncComandoModel registro)
        {
            // The company comes from the route while the record comes from the body; both must be
            // present for the record to be created.
            return Ok(modulo.CriaRegistroComando(empresa, registro));
        }

        /// <summary>
        /// Altera o registro conforme os parametros preenchidos.
        /// </summary>
        /// <param name="Registro">Modelo de dados da tabela GER_PRO_SYNC_COMANDO e os dados a serem atualizados</param>
        /// <returns>Retorna a mensagem de registro alterado com sucesso!</returns>
        [HttpPutBeltaro("AlteraRegistro", new int[] { (int)MelveLinStatusCode.PreconditionFailed })]
        public ActionResult<string> AlteraRegistroComando(GerProSyncComandoEstruturaUpdateModel Registro)
        {
            // The body carries both the new data and the identifier of the row to change, and the
            // module receives them in that order.
            return Ok(modulo.AlteraRegistroComando(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
        }

        /// <summary>
        /// Exclui o registro da base de dados GER_PRO_SYNC_COMANDO conforme o Numero informado.
        /// </summary>
        /// <param name="Numero">Número do registro da tabela GER_PRO_SYNC_COMANDO.</param>
        /// <returns>Retorna a mensagem de registro excluído com sucesso!</returns>
        [HttpDeleteBeltaro("ExcluiRegistro/{Numero}", new int[] { (int)MelveLinStatusCode.PreconditionFailed })]
        public ActionResult<string> ExcluiRegistroGerProSyncComando(long Numero)
        {
            // Passes null as the second argument; the record is located by Numero alone.
            return Ok(modulo.ExcluiRegistroGerProSyncComando(Numero, null));
        }

        /// <summary>
        /// Busca o próximo número em GerProSyncComando
        /// </summary>
        /// <param name="empresa"> código da empresa</param>
        /// <param name="revenda"> código da revenda</param>
        /// <returns>Próximo número da tabela GER_PRO_SYNC_COMANDO para a empresa e revenda informadas</returns>
        [HttpGetBeltaro("BuscaProximoNumerador/{empresa}/{revenda}")]
        public ActionResult<long> BuscaProximoNumerador(int empresa, int revenda)
        {
            // The next number is taken from the shared numerator for column NUMERO of
            // GER_PRO_SYNC_COMANDO per company and dealership; the null is forwarded as given.
            return Ok(new FuncoesGeraisOficinaModulo().BuscaProximoNumeroEmGerNumerador(empresa, revenda, "NUMERO", "GER_PRO_SYNC_COMANDO", null));
        }

        /// <summary>
        /// Field initialisers run on every controller construction, so each request gets its own
        /// module.
        /// </summary>
        private readonly GerProSyncComandoModulo modulo = new();
    }
}
