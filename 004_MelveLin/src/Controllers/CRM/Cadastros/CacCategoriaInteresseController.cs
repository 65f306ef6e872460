/*
 * Lists, inserts, updates and deletes Categoria Interesse records keyed by company, Revenda and a
 * string category code, all through one CacCategoriasInteresseModulo. Every action carries the
 * same MethodGroup value. Update and delete first check the key with VerificaBanco and answer 400
 * with a message naming the values if it is absent. Inside the found branch, a module exception
 * becomes a 400 whose body is the list from RetornaMensagemUsuario.
 */
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/Cadastros/CategoriaInteresse")]
    [ApiController]
    public class CacCategoriaInteresseController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates the controller per request by default, so this module instance
        /// lives for one request.
        /// </summary>
        private CacCategoriasInteresseModulo CategoriaInteresse = new CacCategoriasInteresseModulo();

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("GET")]
        [Route("{empresa}/{revenda}")]
        public ActionResult<CacCategoriasInteresseModel> Get(int empresa, int revenda)
        {
            try
            {
                CacCategoriasInteresseModel[] cacCategoriasInteresse = CategoriaInteresse.GetCategoriaInteresses(empresa, revenda);

                return Ok(cacCategoriasInteresse);
            }
            catch (System.Exception ex)
            {
                // A listing failure returns 400 with the exception message after the prefix "Bad
                // request: ".
                return StatusCode(400, $"Bad request: {ex.Message}");
            }
        }

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("POST")]
        [Route("IncluirCategoriasInteresse")]
        public ActionResult Post(CacCategoriasInteresseModel cacCategoriasInteresseModel)
        {
            try
            {
                CategoriaInteresse.PostCategoriaInteresse(cacCategoriasInteresseModel);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "CRM Plus Categoria Interesses"));
            }
            catch (System.Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, list);
            }
        }

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("PUT")]
        [Route("AlterarCategoriasInteresse/{categoriaInteresseUpdate}")]
        public ActionResult Put(CacCategoriasInteresseModel model, string categoriaInteresseUpdate)
        {
            // The record is found by empresa and revenda from the body plus the old category code
            // from the route. For AlterarCategoriasInteresse/ABC with empresa 1 and revenda 2, the
            // triple (1, 2, "ABC") must exist before PutCategoriaInteresse(model, "ABC") runs.
            if (CategoriaInteresse.VerificaBanco(model.empresa, model.revenda, categoriaInteresseUpdate))
            {
                try
                {
                    CategoriaInteresse.PutCategoriaInteresse(model, categoriaInteresseUpdate);

                    return Ok(string.Format("{0} alterado com sucesso!", "CRM Plus Categoria Interesses"));
                }
                catch (System.Exception ex)
                {
                    List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, list);
                }
            }
            else
            {
                // Reached only when the check fails, so no update is attempted and the message
                // echoes all three key values.
                return StatusCode(400, $"Valores Empresa {model.empresa} Revenda {model.revenda} e Categoria Interesse {categoriaInteresseUpdate} não foram encontrado para atualizá-los.");
            }
        }

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [AcceptVerbs("DELETE")]
        [Route("DeletarCategoriasInteresse/{empresa}/{revenda}/{categoriaInteresse}")]
        public ActionResult Delete(int empresa, int revenda, string categoriaInteresse)
        {
            // Here all three key parts come from the route, and the category arrives as a string
            // segment, not a number.
            if (CategoriaInteresse.VerificaBanco(empresa, revenda, categoriaInteresse))
            {
                try
                {
                    CategoriaInteresse.DeleteCategoriaInteresse(empresa, revenda, categoriaInteresse);

                    return Ok(string.Format("{0} excluído(s) com sucesso!", "CRM Plus Categoria Interesses"));
                }
                catch (System.Exception ex)
                {
                    List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, list);
                }
            }
            else
            {
                // A failed check skips DeleteCategoriaInteresse entirely and answers 400 with the
                // three route values.
                return StatusCode(400, $"Não foram encontrado os valores Empresa {empresa}, Revenda {revenda} e Categoria Interesse {categoriaInteresse} para excluí-lo.");
            }
        }
    }
}
