/*
 * Exposes list, insert, update, delete and report endpoints for special-class records of stock
 * items, all delegating storage and lookups to one module instance held by the controller. Insert
 * and update normalize blank class fields to two spaces and enforce rules on the codes N1, N2 and
 * N3: a new record may not use them, a stored N1–N3 class cannot be changed, and a non-blank
 * priority class is accepted only alongside an N1–N3 class kept from the stored record. Delete is
 * refused for items the module flags as automatic special class, and both update and delete first
 * check that the record exists. Validation failures and exceptions on these paths return 400 with
 * a warning or user message, while the report endpoints map exceptions through ExceptionManager to
 * a status code.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Fabrica.Selrozo.Cadastros
{
    [Route("Fabrica/Selrozo/Cadastro/ItemClasseEspecial")]
    [ApiController]
    public class ToyItemClasseEspecialController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance; because ASP.NET Core builds a controller per
        /// request by default, each request works with its own module instance.
        /// </summary>
        private ToyItemClasseEspecialModulo ItemClasseEspecial = new ToyItemClasseEspecialModulo();

        [HttpGet]
        [Route("ObterItemClasseEspecial/{Empresa}/{Revenda}")]
        public ActionResult<ToyItemClasseEspecialDetalhesModel> Get(int Empresa, int Revenda)
        {
            try
            {
                List<ToyItemClasseEspecialDetalhesModel> itensClasseEspecial = ItemClasseEspecial.GetToyItemClasseEspecial(Empresa, Revenda);
                // The list is wrapped in an anonymous object, so the JSON body is an object with a
                // single itensClasseEspecial property holding the array, not the bare list.
                return Ok(new { itensClasseEspecial });
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [HttpPost]
        [Route("AdicionarItemClasseEspecial")]
        public ActionResult Post(ToyItemClasseEspecialDetalhesModel itemClasseEspecial)
        {
            ////VALIDAÇÃO PARA NÃO DEIXAR INCLUIR CÓDIGOS DA SELROZO (N1, N2, N3).
            itemClasseEspecial.classeEspecial = string.IsNullOrWhiteSpace(itemClasseEspecial.classeEspecial) ? "  " : itemClasseEspecial.classeEspecial;
            // Null, empty or whitespace-only values become exactly two spaces, so the checks below
            // can compare against "  " as the blank marker; for example, a priority of " " becomes
            // "  " and counts as not informed.
            itemClasseEspecial.classeEspecialPrioritaria = string.IsNullOrWhiteSpace(itemClasseEspecial.classeEspecialPrioritaria) ? "  " : itemClasseEspecial.classeEspecialPrioritaria;

            // String comparisons here and below are exact and case-sensitive, so only the literal
            // values N1, N2 and N3 match those checks.
            if (itemClasseEspecial.classeEspecial == "  ")
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial invalida."));
            }

            if (itemClasseEspecial.classeEspecial == "N1" || itemClasseEspecial.classeEspecial == "N2" || itemClasseEspecial.classeEspecial == "N3")
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial não permitida. Informe um valor diferente de N1, N2 e N3."));
            }

            // A priority class of N1, N2 or N3 is never accepted, whatever the main class is.
            if (itemClasseEspecial.classeEspecialPrioritaria == "N1" || itemClasseEspecial.classeEspecialPrioritaria == "N2" || itemClasseEspecial.classeEspecialPrioritaria == "N3")
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial Prioritária não permitida. Informe um valor diferente de N1, N2 e N3."));
            }

            //A CLASSE ESPECIAL PRIORITÁRIA DEVE SER NULA CASO A CLASSE ESPECIAL NÃO SEJA N1, N2 OU N3
            if (itemClasseEspecial.classeEspecial != "N1" && itemClasseEspecial.classeEspecial != "N2" && itemClasseEspecial.classeEspecial != "N3" && itemClasseEspecial.classeEspecialPrioritaria != "  ")
            {
                // Because an N1–N3 main class was already rejected above, any non-blank priority
                // class reaching this point is refused, so an insert can only proceed with the
                // two-space priority.
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial prioritaria deve ser informada apenas se a Classe Especial for N1, N2 ou N3."));
            }
 
            // The duplicate check is keyed by empresa, revenda and itemEstoque and runs outside
            // the try block, so an exception thrown by it propagates out of the action instead of
            // becoming a 400.
            if (ItemClasseEspecial.VerificaBanco(itemClasseEspecial.empresa, itemClasseEspecial.revenda, itemClasseEspecial.itemEstoque))
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Item Classe Especial já cadastrado. Inclusão não permitida"));
            }

            try
            {
                ItemClasseEspecial.PostToyItemClasseEspecial(itemClasseEspecial);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Item Classe Especial"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [HttpPut]
        [Route("AlterarItemClasseEspecial/{ItemEstoqueAntigo}/{ClasseEspecialAntiga}")]
        public ActionResult Put(ToyItemClasseEspecialDetalhesModel itemClasseEspecial, int ItemEstoqueAntigo, string ClasseEspecialAntiga)
        {
            ////VALIDAÇÃO PARA NÃO DEIXAR INCLUIR CÓDIGOS DA SELROZO (N1, N2, N3).
            itemClasseEspecial.classeEspecial = string.IsNullOrWhiteSpace(itemClasseEspecial.classeEspecial) ? "  " : itemClasseEspecial.classeEspecial;
            // Same normalization as on insert, so the rules below can again treat "  " as blank.
            itemClasseEspecial.classeEspecialPrioritaria = string.IsNullOrWhiteSpace(itemClasseEspecial.classeEspecialPrioritaria) ? "  " : itemClasseEspecial.classeEspecialPrioritaria;

            if (itemClasseEspecial.classeEspecial == "  ")
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial invalida."));
            }

            // The class stored for the item is read here and used by the rules below.
            ClasseEspecialAntiga = ItemClasseEspecial.GetToyItemClasseEspecial(itemClasseEspecial.empresa, itemClasseEspecial.revenda)
                .Find(registro => registro.itemEstoque == ItemEstoqueAntigo)?.classeEspecial;

            // A stored class of N1–N3 must be sent back unchanged; for example, a stored N2 with
            // N5 sent returns this warning. When no record matches ItemEstoqueAntigo, the stored
            // class is null and this block is skipped.
            if (ClasseEspecialAntiga == "N1" || ClasseEspecialAntiga == "N2" || ClasseEspecialAntiga == "N3")
            {
                if (ClasseEspecialAntiga != itemClasseEspecial.classeEspecial)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial " + ClasseEspecialAntiga + ", não pode ser alterada."));
                }
            }

            // An N1–N3 class passes only when it equals the stored one, so an update cannot
            // introduce one: stored AB with N1 sent is rejected, while stored N1 with N1 sent
            // passes.
            if (itemClasseEspecial.classeEspecial == "N1" || itemClasseEspecial.classeEspecial == "N2" || itemClasseEspecial.classeEspecial == "N3")
            {
                if (ClasseEspecialAntiga != itemClasseEspecial.classeEspecial)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial não permitida. Informe um valor diferente de N1, N2 e N3."));
                }
            }

            // As on insert, N1–N3 is never accepted as a priority class.
            if (itemClasseEspecial.classeEspecialPrioritaria == "N1" || itemClasseEspecial.classeEspecialPrioritaria == "N2" || itemClasseEspecial.classeEspecialPrioritaria == "N3")
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial Prioritária não permitida. Informe um valor diferente de N1, N2 e N3."));
            }

            //A CLASSE ESPECIAL PRIORITÁRIA DEVE SER NULA CASO A CLASSE ESPECIAL NÃO SEJA N1, N2 OU N3
            if (itemClasseEspecial.classeEspecial != "N1" && itemClasseEspecial.classeEspecial != "N2" && itemClasseEspecial.classeEspecial != "N3" && itemClasseEspecial.classeEspecialPrioritaria != "  ")
            {
                // Only a main class kept at N1–N3 by the checks above may carry a non-blank
                // priority; for example, stored N3, sent N3 with priority AB reaches the update.
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Classe Especial prioritaria deve ser informada apenas se a Classe Especial for N1, N2 ou N3."));
            }


            // Existence is checked against the old item key, not the itemEstoque in the body, and
            // the update receives ItemEstoqueAntigo alongside the new values.
            if (ItemClasseEspecial.VerificaBanco(itemClasseEspecial.empresa, itemClasseEspecial.revenda, ItemEstoqueAntigo))
            {
                try
                {
                    ItemClasseEspecial.PutToyItemClasseEspecial(itemClasseEspecial, ItemEstoqueAntigo);
                    return Ok(string.Format("{0} alterado com sucesso!", "Item Estoque Classe Especial"));
                }
                catch (Exception ex)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
            else
            {
                // A missing old key is reported with a warning naming that key, without calling
                // the update.
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Não foi encontrado o código {ItemEstoqueAntigo} para alterá-lo."));
            }
        }

        [HttpDelete]
        [Route("DeletarItemClasseEspecial/{Empresa}/{Revenda}/{ItemEstoque}")]
        public ActionResult Deletar(int Empresa, int Revenda, int ItemEstoque)
        {
            //SE A PEÇA TIVER CLASSE ESPECIAL AUTOMÁTICA NÃO É PERMITIDO SUA EXCLUSÃO
            if (ItemClasseEspecial.VerificaClasseEspecialAutomatica(Empresa, Revenda, ItemEstoque) == true)
            {
                // The automatic-class check runs before the existence check, so an item with an
                // automatic class gets this warning even before its record is looked up.
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Exclusão não permitida para a Classe Especial N1, N2 ou N3."));
            }
            else
            {
                // Only an existing record reaches the delete; otherwise the warning names the
                // requested ItemEstoque.
                if (ItemClasseEspecial.VerificaBanco(Empresa, Revenda, ItemEstoque))
                {
                    try
                    {
                        ItemClasseEspecial.DeleteToyItemClasseEspecial(Empresa, Revenda, ItemEstoque);
                        return Ok(string.Format("{0} excluído(s) com sucesso!", "Item Estoque Classe Especial"));
                    }
                    catch (Exception ex)
                    {
                        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
                    }
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Não foi encontrado o código {ItemEstoque} para excluí-lo."));
                }
            }
        }

        [HttpPost("GeraRelatorioItemClasseEspecialBase64/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ToyItemClasseEspecialRelatorioArquivo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyItemClasseEspecialRelatorioArquivo> GeraRelatorioItemClasseEspecialBase64(int Empresa, int Revenda)
        {
            try
            {
                // The report object returned by the module is sent as the 200 body; its Base64
                // form is chosen by the module method called here.
                ActionResult result = Ok(ItemClasseEspecial.GeraRelatorioItemClasseEspecialBase64(Empresa, Revenda));
                return result;
            }
            catch (Exception x)
            {
                // RetornaMensagemDeErro turns the exception into an ObjectResult whose status and
                // value are sent back as they are, falling back to 500 when it carries no status
                // code.
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(x);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [HttpPost("GeraRelatorioItemClasseEspecialByte/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ToyItemClasseEspecialRelatorioArquivo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyItemClasseEspecialRelatorioArquivo> GeraRelatorioItemClasseEspecialByte(int Empresa, int Revenda)
        {
            try
            {
                // Same flow as the Base64 report, differing only in the module method that
                // produces the file content.
                ActionResult result = Ok(ItemClasseEspecial.GeraRelatorioItemClasseEspecialByte(Empresa, Revenda));
                return result;
            }
            catch (Exception x)
            {
                // Exceptions are mapped exactly as in the Base64 report, with 500 used when the
                // mapped result has no status code.
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(x);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }
    }
}
