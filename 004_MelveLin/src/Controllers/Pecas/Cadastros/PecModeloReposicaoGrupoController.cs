/*
 * Serves replacement-model settings by brand and group under
 * "Pecas/Cadastro/ManutencaoModelosReposicaoMarcaGrupo" through PecModeloReposicaoGrupoModulo. It
 * also offers two selection-list endpoints, one for brands and one for groups. The first two
 * actions follow the try-and-400 pattern, and the two list actions have no try block.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/ManutencaoModelosReposicaoMarcaGrupo")]
    [ApiController]
    public class PecModeloReposicaoGrupoController : ControllerBase
    {
        PecModeloReposicaoGrupoModulo modulo = new PecModeloReposicaoGrupoModulo();

        [AcceptVerbs("POST")]
        [Route("PostPecMntModelosReposicaoMarcaGrupo")]
        public ActionResult<PecModeloReposicaoGrupoModel> GetPecManutencaoModelosConsumo(GetModelos model)
        {
            try
            {
                // Calls GetPecMntModelosReposicaoMarcaGrupo with the body filter and returns its
                // result with status 200.
                return Ok(modulo.GetPecMntModelosReposicaoMarcaGrupo(model));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("POST")]
        [Route("VerificaInsereBanco")]
        public ActionResult VerificaInsereBanco(PecModeloReposicaoGrupoModel model)
        {
            try
            {
                modulo.VerificaInsereBanco(model);
                return Ok(string.Format("Parâmetro Alterado!  Para efeito de Cálculo da Ordem de Compra, este parâmetro só terá efeito após a execução da Classificação de Itens por Frequência e Valor!"));
            }
            catch (Exception ex)
            {

                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }

        }

        [AcceptVerbs("POST")]
        [Route("SelecionaListaMarca")]

        public SelRegistro SelecionarMarca(GerMarcaModulo pFiltro)
        {       
                // The body binds to a GerMarcaModulo that serves as the filter, and a second, new
                // GerMarcaModulo runs the search. This local variable hides the controller's
                // modulo field.
                GerMarcaModulo modulo = new GerMarcaModulo();

                // There is no try block, so an exception here goes to the framework's default
                // handling. The SelRegistro is returned without a call to execute, unlike in
                // SelecionarGrupo.
                var retorno = modulo.SelRegistroMarca(pFiltro, false, false);

                return retorno;    
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaListaGrupo")]

        public SelRegistro SelecionarGrupo(PecGruposItensModulo pFiltro)
        {
            PecGruposItensModulo modulo = new PecGruposItensModulo();

            var retorno = modulo.SelRegistroGrupo(pFiltro);

            // execute runs on the SelRegistro returned by SelRegistroGrupo before the response is
            // written. SelecionarMarca does not make this call.
            retorno.execute();

            return retorno;
        }
    }
}
