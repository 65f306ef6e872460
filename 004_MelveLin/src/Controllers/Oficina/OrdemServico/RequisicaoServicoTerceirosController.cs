/*
 * Serves the third-party service requisition screen: startup parameters, branch and user lookups,
 * search, detail, the approve, reject, reopen and remove actions, saving and printing. Reads are
 * GET actions bound from the route or from [FromQuery] models. Writes are POST actions with
 * [FromBody] models. Each action hands off to OfiRequisicaoServicoTerceirosModulo, its static
 * helpers, GerUsuario or the report module, and returns either the result or a fixed Portuguese
 * confirmation text. No action catches exceptions, so a module failure is never turned into one of
 * those confirmation messages.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    [Route("Oficina/OrdemServico/RequisicaoServicoTerceiros"), ApiController]
    public class RequisicaoServicoTerceirosController : MelveLinControllerBase<RequisicaoServicoTerceirosController>
    {
        /// <summary>
        /// The module's constructor gets null, as does the report module in Imprimir; the single
        /// instance serves every instance method of this controller.
        /// </summary>
        private readonly OfiRequisicaoServicoTerceirosModulo modulo = new(null);

        /// <summary>
        /// Obtém parâmetros de inicialização para requisição de serviço de terceiro
        /// </summary>

        [HttpGetBeltaro("ObterParametrosInicializacao/{empresa}/{revenda}/{usuario}")]
        public ActionResult<ResponseInicializacaoModel> ObterParametrosInicializacao(int empresa, int revenda, int usuario)
        {
            return Ok(modulo.ObterParametrosInicializacao(empresa, revenda, usuario));
        }

        /// <summary>
        /// Pesquisa de revendas
        /// </summary>
        [HttpGetBeltaro("SelRegistroRevenda")]
        public ActionResult<SelRegistro> SelRegistroRevenda([FromQuery] RequestSelRegistroRevendaModel model)
        {
            // Only Empresa and Usuario come from the query; the third argument is always an empty
            // string and the fourth is always true.
            return Ok(OfiRequisicaoServicoTerceirosModulo.SelRegistroRevenda(
                            model.Empresa,
                            model.Usuario,
                            "",
                            true));
        }

        /// <summary>
        /// Pesquisa de usuário solicitante
        /// </summary>
        [HttpGetBeltaro("SelRegistroUsuarioSolicitante")]
        public ActionResult<SelRegistro> SelRegistroUsuarioSolicitante([FromQuery] GerUsuarioSelRegistroModel model)
        {

            // Unlike the other lookups, this builds the result object with indiceCase fixed at 4,
            // then calls execute() on it before returning that same object. Returning it without
            // execute() would send the object unpopulated by that call.
            var ret = new GerUsuario().GerUsuarioSelRegistro(model, indiceCase: 4);
            ret.execute();
            return Ok(ret);
        }

        /// <summary>
        /// Pesquisa de usuário aprovador
        /// </summary>
        [HttpGetBeltaro("SelRegistroUsuarioAprovador")]
        public ActionResult<SelRegistro> SelRegistroUsuarioAprovador([FromQuery] RequestSelRegistroUsuarioAprovadorModel model)
        {
            // Static helper on the module, so the instance field is not involved in this lookup.
            return Ok(OfiRequisicaoServicoTerceirosModulo.SelRegistroUsuarioAprovador(model));
        }

        /// <summary>
        /// Consultar registros
        /// </summary>
        [HttpGetBeltaro("Pesquisar", 412)]
        public ActionResult<IReadOnlyList<ResponsePesquisaModel>> Pesquisar([FromQuery] RequestPesquisarModel model)
        {
            // The 412 passed to the attribute also appears on Aprovar, Reprovar,
            // RemoverRequisicaoServicoOs, Reabrir and Imprimir, but not on the lookups or Salvar;
            // its effect lies in the attribute.
            return Ok(modulo.PesquisarRegistros(model));
        }

        /// <summary>
        /// Obter dados da requisição de serviço de terceiro
        /// </summary>
        /// <param name="empresa">Código da concessionária</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="nroRequisicao">Número da requisição de serviço de terceiro</param>

        [HttpGetBeltaro("ObterDadosRequisicao/{empresa}/{revenda}/{nroRequisicao}")]
        public ActionResult<ResponseObterModel> ObterDadosRequisicao(int empresa, int revenda, int nroRequisicao)
        {
            // Named arguments keep the three same-typed ints from being swapped silently.
            return Ok(modulo.ObterRequisicao(empresa: empresa, revenda: revenda, nroRequisicao: nroRequisicao));
        }

        /// <summary>
        /// Aprovar requisição
        /// </summary>
        [HttpPostBeltaro("Aprovar", 412)]
        public ActionResult<string> Aprovar([FromBody] RequestAprovarModel model)
        {
            // There is no return value to check: the confirmation text is sent whenever Aprovar
            // completes without throwing.
            modulo.Aprovar(model);

            return Ok("Requisição aprovada com sucesso!");
        }

        /// <summary>
        /// Reprovar requisição
        /// </summary>
        [HttpPostBeltaro("Reprovar", 412)]
        public ActionResult<string> Reprovar([FromBody] RequestReprovarModel model)
        {
            modulo.Reprovar(model);

            return Ok("Requisição reprovada com sucesso!");
        }

        /// <summary>
        /// Remover requisição
        /// </summary>
        [HttpPostBeltaro("RemoverRequisicaoServicoOs", 412)]
        public void RemoverRequisicaoServicoOs([FromBody] RequestRemoverRequisicaoServicoOsModel model)
        {
            // The action returns void, so success yields an empty body instead of a confirmation
            // text. Only Empresa, Revenda and NroRequisicao are read from the model.
            modulo.RemoverRequisicaoServicoOs(model.Empresa, model.Revenda, model.NroRequisicao);
        }

        /// <summary>
        /// Reabrir requisição
        /// </summary>
        [HttpPostBeltaro("Reabrir", 412)]
        public ActionResult<string> Reabrir([FromBody] RequestReabrirModel model)
        {
            // Like approval and rejection, reopening reports success only because no exception was
            // thrown.
            modulo.Reabrir(model);

            return Ok("Requisição reaberta com sucesso!");
        }

        /// <summary>
        /// Salvar requisição
        /// </summary>
        [HttpPostBeltaro("Salvar")]
        public ActionResult<string> Salvar([FromBody] RequestSalvarModel model)
        {
            // The null second argument is passed unchanged. The same "atualizada" text is returned
            // whenever Salvar completes.
            modulo.Salvar(model, null);

            return Ok("Requisição atualizada com sucesso!");
        }

        /// <summary>
        /// Imprimir requisição de serviço de terceiro
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="nroRequisicao">Nro da Requisição de Serviço Terceiros</param>

        [HttpGetBeltaro("Imprimir/{empresa}/{revenda}/{nroRequisicao}", 412)]
        public ActionResult<byte[]> Imprimir(int empresa, int revenda, int nroRequisicao)
        {
            var arquivo = new RelatorioReqServicoTerceirosModulo(null).GeraRelatorio(empresa, revenda, nroRequisicao);

            // ActionResult<byte[]> accepts only a byte[] or an ActionResult, so FileResponse must
            // be an ActionResult. The response is therefore whatever it writes, not a serialized
            // byte array. It gets the report bytes, a base name without extension and the PDF
            // content type.
            return new FileResponse(arquivo, "RelatorioReqServicoTerceiros", "application/pdf");
        }
    }
}
