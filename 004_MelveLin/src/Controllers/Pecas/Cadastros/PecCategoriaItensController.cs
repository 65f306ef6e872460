/*
 * Serves item-category records under the Cadastro prefix: reads for one company, a flat category
 * list, creation, change and removal, plus two lookups that build a SelRegistro selection and run
 * it before returning it. Reads and writes go to the PecCategoriaItensModulo held in a field,
 * while the lookups use static factories on other modules. Write actions turn the model's numeric
 * and char fields into strings before the module call, and turn any exception into a 400 reply
 * carrying the user message list from Conexao.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Cadastro")]
    [ApiController]
    public class PecCategoriaItensController : ControllerBase
    {

        /// <summary>
        /// Each controller instance creates its own module, so under the framework's default
        /// per-request controller lifetime no module state carries over between requests.
        /// </summary>
        private MelveLin.Pecas.Modulos.PecCategoriaItensModulo categoriaItens = new MelveLin.Pecas.Modulos.PecCategoriaItensModulo();

        [HttpGet]
        [Route("PecCategoriaItens/{Empresa}")]
        public PecCategoriaItensModel[] Get(int Empresa)
        {
            // No try block here, so a failure reaches the framework pipeline instead of the 400
            // message list used by the write actions.
            return categoriaItens.Get(Empresa);
        }

        [HttpPost]
        [Route("SelecionaCategoriaContabil")]
        public SelRegistro SelecionarCategoriaContabil(Contabilidade.CtbCategoriaContabilModulo cContabil)
        {
            SelRegistro execute = Contabilidade.CtbCategoriaContabilModulo.SelRegistroCategoriaContabil(cContabil);
            // execute() is called before returning, so the caller receives the selection after it
            // has run, not an unexecuted definition.
            execute.execute();

            return execute;
        }

        [HttpPost]
        [Route("SelecionaGrupoDesconto")]
        public SelRegistro SelecionarGrupoDesconto(PecGrupoDesconto gDesconto)
        {
            SelRegistro execute = PecGrupoDesconto.SelRegistroGrupoDesconto(gDesconto);
            execute.execute();

            return execute;
        }

        [HttpPost]
        [Route("PecCategoriaItens")]
        public ActionResult Post(PecCategoriaItensModel pCategoria)
        {
            try
            {
                // After NumberToString, every comma in the margin text becomes a period, so a
                // formatted text such as 12,5 reaches the module as 12.5; the other converted
                // fields get no such replacement.
                categoriaItens.Post(pCategoria.empresa, pCategoria.categoria, pCategoria.desCategoria, pCategoria.identificacao, GeralUtils.NumberToString(pCategoria.pctMargemLucro).Replace(",", "."), GeralUtils.NumberToString(pCategoria.categoriaContabil), GeralUtils.CharToString(pCategoria.tipoItem), GeralUtils.CharToString(pCategoria.grupoDesconto));


                return Ok(string.Format("{0} inserido(a) com sucesso!", "Categoria de itens"));
            }
            catch (Exception e)
            {
                // Whatever the exception, the reply is status 400 with the messages Conexao builds
                // from it.
                List<string> listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, listaMsg);
            }
        }

        [HttpPut]
        [Route("PecCategoriaItens/{CategoriaOriginal}")]
        public ActionResult Put(PecCategoriaItensModel pCategoria, int CategoriaOriginal)
        {
            try
            {
                // CategoriaOriginal from the route is passed first, ahead of the body's own
                // categoria, so the key from the route and the code in the body reach the module
                // separately.
                categoriaItens.Put(CategoriaOriginal, pCategoria.empresa, pCategoria.categoria, pCategoria.desCategoria, pCategoria.identificacao, GeralUtils.NumberToString(pCategoria.pctMargemLucro).Replace(",", "."), GeralUtils.NumberToString(pCategoria.categoriaContabil), GeralUtils.CharToString(pCategoria.tipoItem), GeralUtils.CharToString(pCategoria.grupoDesconto));

                return Ok(string.Format("{0} alterado com sucesso!", "Categoria de itens"));
            }
            catch (Exception e)
            {
                List<string> listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, listaMsg);
            }
        }

        [HttpDelete]
        [Route("PecCategoriaItens/{Empresa}/{Categoria}")]
        public ActionResult Delete(int Empresa, int Categoria)
        {
            try
            {
                categoriaItens.Delete(Empresa, Categoria);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Categoria de itens"));
            }
            catch (Exception e)
            {

                List<string> listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, listaMsg);
            }
        }

        [HttpGet]
        [Route("PecCategoriaItens/ObterListaCategoriaItem")]
        public List<PecCategoriaListaItens> GetListaCategoriaItem()
        {
            // In attribute routing a literal segment outranks a parameter segment, so this path is
            // matched here rather than by the {Empresa} route of Get.
            return categoriaItens.GetListaCategoriaItem();
        }
    }
}
