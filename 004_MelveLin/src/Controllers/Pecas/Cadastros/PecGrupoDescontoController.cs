/*
 * Exposes HTTP endpoints that read, create, update and delete discount groups and their per-state
 * indices for a company, and delegates every data operation to one PecGrupoDescontoModulo instance
 * held by the controller. Update and delete calls first ask the module whether the record exists.
 * A missing record gives a 404 with a message list, a module exception gives a 400 with the
 * messages from RetornaMensagemUsuario, and success gives a 200 with a confirmation text. The read
 * endpoints return ex.Message directly on failure. The state list endpoint instead builds and runs
 * a SelRegistro and returns it.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/GruposDesconto")]
    [ApiController]
    public class PecGrupoDescontoController : ControllerBase
    {
        /// <summary>
        /// Every action in this controller calls this one module instance, so all of them run
        /// against the same module object for a given controller.
        /// </summary>
        PecGrupoDescontoModulo GrupoDesconto = new PecGrupoDescontoModulo();

        /// <summary>
        /// Collects the not-found messages for the 404 responses. Each not-found branch appends two
        /// entries, an empty string and then the text, before returning the list.
        /// </summary>
        readonly List<string> Mensagem = new List<string>();

        [Route("ObterGrupoDesconto/{Empresa}/{Marca}")]
        [AcceptVerbs("GET")]
        public ActionResult<PecGrupoDescontoModel> Get(int Empresa, string Marca)
        {
            // Both flags start false and stay false for any brand other than the two checked
            // below, so at most one of them can be true in the response.
            bool montadora = false;
            bool acelera = false;

            try
            {
                var result = GrupoDesconto.GetGrupoDesconto(Empresa);

                // The brand comparison ignores case through ToUpper, so a route value of "ford" or
                // "Ford" sets montadora just as "FORD" does.
                if (Marca.ToUpper() == "FORD")
                {
                    montadora = true;
                }

                if (Marca.ToUpper() == "GM")
                {
                    acelera = true;
                }

                // Wraps the module's result together with the two brand flags in an anonymous
                // object, so the JSON body has the properties grupos, montadora and acelera rather
                // than the bare PecGrupoDescontoModel declared in the return type.
                var retorno = new
                {
                    grupos = result,
                    montadora = montadora,
                    acelera = acelera
                };

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // Read failures return only the exception text with status 400, unlike the write
                // actions, which return the message list built by RetornaMensagemUsuario.
                return StatusCode(400, ex.Message);
            }
        }

        [Route("AdicionarGrupoDesconto")]
        [AcceptVerbs("POST")]
        public ActionResult Post(PecGrupoDescontoModel grupo)
        {
            try
            {
                GrupoDesconto.PostGrupoDesconto(grupo);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Grupo de Desconto"));
            }
            catch (Exception ex)
            {
                // The list that RetornaMensagemUsuario builds from the exception becomes the 400
                // response body.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        [Route("AlterarGrupoDesconto")]
        [AcceptVerbs("PUT")]
        public ActionResult AlterarGrupoDesconto(GrupoDescontoUpdateModel Grupo)
        {
            ActionResult result;
            // The existence check runs before the try block, so an exception thrown by
            // VerificaBanco is not caught here and does not produce the 400 message list.
            if (GrupoDesconto.VerificaBanco(Grupo.Empresa, Grupo.GrupoDescontoAtual))
            {
                try
                {
                    GrupoDesconto.PutGrupoDesconto(Grupo);
                    result = Ok(string.Format("{0} alterado com sucesso!", "Grupo de Desconto"));
                }
                catch (Exception ex)
                {
                    List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                    result = StatusCode(400, mensagem);
                }
            }
            else
            {
                // Builds the 404 body from the group code the request wanted to change. For
                // example, code 7 gives the entries "" and "Não foi encontrado o código 7 para
                // alterá-lo.".
                Mensagem.Add(""); Mensagem.Add("Não foi encontrado o código " + Grupo.GrupoDescontoAtual + " para alterá-lo.");
                return StatusCode(404, Mensagem);
            }

            return result;
        }

        [Route("DeletarGrupoDesconto")]
        [AcceptVerbs("POST")]
       public ActionResult Deletar(DeleteGrupoDescontoModel GrupoDesconto)
        {
            ActionResult result;
            // The parameter has the same name as the module field, so the field has to be reached
            // through this, while the unqualified name here means the request model.
            if (this.GrupoDesconto.VerificaBanco(GrupoDesconto.Empresa, GrupoDesconto.GrupoDesconto))
            {
                try
                {
                    this.GrupoDesconto.DeleteGrupoDesconto(GrupoDesconto);
                    result = Ok(string.Format("{0} excluído(s) com sucesso!", "Grupo de Desconto"));
                }
                catch (Exception ex)
                {
                    List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                    result = StatusCode(400, mensagem);
                }
            }
            else
            {
                Mensagem.Add(""); Mensagem.Add("Não foi encontrado o código " + GrupoDesconto.GrupoDesconto + " para excluí-lo.");
                return StatusCode(404, Mensagem);
            }

            return result;
        }

        [Route("ObterGrupoDescontoUF/{Empresa}/{GrupoDesconto}")]
        [AcceptVerbs("GET")]
        public ActionResult<PecGrupoDescontoModel> GetUF(int Empresa, string GrupoDesconto)
        {
            try
            {
                // The string parameter GrupoDesconto hides the field of the same name, which is
                // why the module call is written with this.
                var result = this.GrupoDesconto.GetGrupoDescontoUF(Empresa, GrupoDesconto);
                return Ok(result);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [Route("SelRegistroEstados")]
        [AcceptVerbs("POST")]
        public SelRegistro SelecionarEstado()
        {
            MelveLin.Modulos.Geral.Cadastro.GerListaEstados gerEstados = new MelveLin.Modulos.Geral.Cadastro.GerListaEstados();
            // Builds the state lookup as a SelRegistro configured by GerListaEstados, then runs
            // execute on it before returning it, so the caller receives the object after it has
            // run rather than a query that has not been executed.
            SelRegistro selRegistro = MelveLin.Modulos.Geral.Cadastro.GerListaEstados.SelRegistroListaEstados(gerEstados, false);

            selRegistro.execute();

            return selRegistro;
        }

        [Route("AdicionarGrupoDescontoUF")]
        [AcceptVerbs("POST")]
        public ActionResult PostUF(PecGrupoDescontoUfModel grupo)
        {
            try
            {
                GrupoDesconto.PostGrupoDescontoUf(grupo);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Índice por estado"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        [Route("AlterarGrupoDescontoUF/{ufAntigo}")]
        [AcceptVerbs("PUT")]
        public ActionResult PutUf(PecGrupoDescontoUfModel grupo, string ufAntigo)
        {
            ActionResult result;
            // ufAntigo from the route names the existing state row to be found and replaced, while
            // grupo carries the new values, so the existence check uses the old state and not the
            // one in the body.
            if (GrupoDesconto.VerificaBancoUf(grupo.Empresa, grupo.GrupoDesconto, ufAntigo))
            {
                try
                {
                    GrupoDesconto.PutGrupoDescontoUf(grupo, ufAntigo);
                    result = Ok(string.Format("{0} alterado com sucesso!", "Índice por estado"));
                }
                catch (Exception ex)
                {
                    List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                    result = StatusCode(400, mensagem);
                }
            }
            else
            {
                Mensagem.Add(""); Mensagem.Add($"Não foi encontrado o índice por estado {ufAntigo} do grupo código {grupo.GrupoDesconto} para alterá-lo.");
                return StatusCode(404, Mensagem);
            }

            return result;
        }

        [Route("DeletarGrupoDescontoUF")]
        [AcceptVerbs("POST")]
        public ActionResult DeletarGrupoDescontoUF(DeletarGrupoDescontoUFModel DeleteGrupoDescontoUf)
        {
            ActionResult result;
            // The company, group and state for both the existence check and the delete come from
            // the request body, and the same three values are passed to DeleteGrupoDescontoUf.
            if (GrupoDesconto.VerificaBancoUf(DeleteGrupoDescontoUf.Empresa, DeleteGrupoDescontoUf.GrupoDesconto, DeleteGrupoDescontoUf.uf))
            {
                try
                {
                    GrupoDesconto.DeleteGrupoDescontoUf(DeleteGrupoDescontoUf.Empresa, DeleteGrupoDescontoUf.GrupoDesconto, DeleteGrupoDescontoUf.uf);
                    result = Ok(string.Format("{0} excluído(s) com sucesso!", "Índice por estado"));
                }
                catch (Exception ex)
                {
                    List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                    result = StatusCode(400, mensagem);
                }
            }
            else
            {
                // Both the state and the group code appear in the message, because one group can
                // have an index for several states.
                Mensagem.Add(""); Mensagem.Add($"Não foi encontrado o índice por estado {DeleteGrupoDescontoUf.uf} do grupo código {DeleteGrupoDescontoUf.GrupoDesconto} para excluí-lo.");
                return StatusCode(404, Mensagem);
            }

            return result;
        }

    }
}
