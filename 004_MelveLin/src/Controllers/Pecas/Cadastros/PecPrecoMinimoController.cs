/*
 * Serves the price formula screen. It offers lookups of departments, discount groups and states,
 * plus create, read, update and delete of minimum-price rows and of their per-UF percentages. Each
 * action hands its arguments to PecPrecoMinimoModulo, except the discount-group lookup, which uses
 * PecGrupoDescontoModulo. Update and delete of a minimum price first call VerificaBanco and answer
 * 400 with the Mensagem list when it reports no match. The lookups report caught failures as the
 * bare exception message, while the writes and the UF percentage query pass the exception through
 * Conexao.RetornaMensagemUsuario; every caught error is returned with status 400.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/FormulaPrecos")]
    [ApiController]
    public class PecPrecoMinimoController : ControllerBase
    {
        PecPrecoMinimoModulo PrecoMinimo = new PecPrecoMinimoModulo();
        PecGrupoDescontoModulo GrupoDesconto = new PecGrupoDescontoModulo();
        /// <summary>
        /// Holds the not-found reply for Put and Deletar. On a newly created controller each of
        /// them adds an empty entry and then the text, so the body is a two-item JSON array such as
        /// ["", "Não foi encontrado ..."].
        /// </summary>
        private readonly List<string> Mensagem = new List<string>();

        /// <summary>
        /// Obtém os departamentos cadastrados
        /// </summary>
        [HttpGet]
        [Route("ObterListaDepartamento/{Empresa}/{Revenda}")]
        public ActionResult<PecPrecoMinimoModel> GetSelecDepartamento(int Empresa, int Revenda)
        {
            try
            {

                var lista = PrecoMinimo.GetSelecDepartamento(Empresa, Revenda);
                return Ok(lista);
            }
            catch (Exception err)
            {
                // Only err.Message goes to the serializer here, as in the sibling lookups.
                return StatusCode(400, err.Message);
            }
        }

        /// <summary>
        /// Obtém os grupos de desconto cadastrados
        /// </summary>
        [HttpGet]
        [Route("ObterListaGrupoDesconto/{Empresa}/{Revenda}")]
        public ActionResult<PecGrupoDescontoModel> GetGrupoDesconto(int Empresa)
        {
            try
            {
                // The route also carries {Revenda}, but no parameter binds it. Only Empresa is
                // passed on, with null for the other two arguments of GetGrupoDesconto.
                var lista = GrupoDesconto.GetGrupoDesconto(Empresa, null, null);
                return Ok(lista);
            }
            catch (Exception err)
            {
                return StatusCode(400, err.Message);
            }
        }

        /// <summary>
        /// Obtém a lista de estados (UF)
        /// </summary>
        [HttpGet]
        [Route("ObterListaUF")]
        public ActionResult<Estado> GetUF()
        {
            try
            {
                var lista = PrecoMinimo.GetEstados();
                return Ok(lista);
            }
            catch (Exception err)
            {
                return StatusCode(400, err.Message);
            }
        }

        #region CRUD
        /// <summary>
        /// Obtém os preços mínimos cadastrados da empresa e revenda correspondente.
        /// </summary>
        [HttpGet]
        [Route("ObterFormulaPrecos/{Empresa}/{Revenda}")]
        public ActionResult<List<PecPrecoMinimoModel>> GetPecPrecoMinimo(int Empresa, int Revenda)
        {
            try
            {
                var lista = PrecoMinimo.GetListaPecPrecoMinimo(Empresa, Revenda);
                return Ok(lista);
            }
            catch (Exception err)
            {
                // Like the department lookup, this failure path returns only the exception
                // message.
                return StatusCode(400, err.Message);
            }
        }

        /// <summary>
        /// Inserir um preço mínimo.
        /// </summary>
        [HttpPost]
        [Route("AdicionarFormulaPrecos")]
        public ActionResult Post(PecPrecoMinimoModel precoMinimo)
        {
            try
            {
                // The whole body model goes to the module. A failure there is converted by
                // RetornaMensagemUsuario with an empty second argument and returned as 400.
                PrecoMinimo.PostPecPrecoMinimo(precoMinimo);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Preço Mínimo"));
            }
            catch (Exception e)
            {
                var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Altera um preço mínimo.
        /// </summary>
        [HttpPut]
        [Route("AlterarFormulaPrecos/{DepartamentoAntigo}/{GrupoDescontoAntigo}/{ClassABCAntigo}/{ClassXYZAntigo}")]
        public ActionResult Put(PecPrecoMinimoModel precoMinimo, int DepartamentoAntigo, string GrupoDescontoAntigo, char ClassABCAntigo, char ClassXYZAntigo)
        {
            // The existence check uses Empresa and Revenda from the body plus the old department
            // and discount group from the route. The old ABC and XYZ classes are not part of it,
            // though all four old route values are handed to PutPecPrecoMinimo together with the
            // body model.
            if (PrecoMinimo.VerificaBanco(
              precoMinimo.Empresa,
              precoMinimo.Revenda,
              DepartamentoAntigo,
              GrupoDescontoAntigo))
            {
                try
                {
                    PrecoMinimo.PutPecPrecoMinimo(precoMinimo, DepartamentoAntigo, GrupoDescontoAntigo, ClassABCAntigo, ClassXYZAntigo);

                    return Ok(string.Format("{0} alterado com sucesso!", "Preço Mínimo"));
                }
                catch (Exception e)
                {
                    var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                    return StatusCode(400, mensagem);
                }
            }
            else
            {
                // The empty first entry precedes the message text. Because Mensagem is a field
                // rather than a local, these two entries are what the caller receives as the JSON
                // body.
                Mensagem.Add("");
                Mensagem.Add($"Não foi encontrado o preço mínimo com o departamento {DepartamentoAntigo} e Grupo de Desconto {GrupoDescontoAntigo} para alterá-lo.");
                return StatusCode(400, Mensagem);
            }
        }

        /// <summary>
        /// Deleta um preço mínimo.
        /// </summary>
        [HttpDelete]
        [Route("DeletarFormulaPrecos/{Empresa}/{Revenda}/{Departamento}/{GrupoDesconto}/{ClassABC}/{ClassXYZ}")]
        public ActionResult Deletar(int Empresa, int Revenda, int Departamento, string GrupoDesconto, char ClassABC, char ClassXYZ)
        {
            // As in Put, a match on Empresa, Revenda, department and discount group is enough to
            // proceed; ClassABC and ClassXYZ only reach DeletePecPrecoMinimo.
            if (PrecoMinimo.VerificaBanco(Empresa, Revenda, Departamento, GrupoDesconto))
            {
                try
                {
                    PrecoMinimo.DeletePecPrecoMinimo(Empresa, Revenda, Departamento, GrupoDesconto, ClassABC, ClassXYZ);

                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Preço Mínimo"));
                }
                catch (Exception e)
                {
                    var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                    return StatusCode(400, mensagem);
                }
            }
            else
            {
                // Same two-entry reply as the failed update, with the wording for deletion.
                Mensagem.Add("");
                Mensagem.Add($"Não foi encontrado o preço mínimo com o departamento {Departamento} e Grupo de Desconto {GrupoDesconto} para excluí-lo.");
                return StatusCode(400, Mensagem);
            }
        }

        /// <summary>
        /// Obtém os Percentuais UF.
        /// </summary>
        [HttpPost]
        [Route("ObterPercentualUf")]
        public ActionResult<PecPRCMinimoUfModel> PostPercentualUf(PecPrecoMinimoModel precoMinimo)
        {
            try
            {
                // Although the verb is POST, this action only reads. The minimum-price model from
                // the body is passed whole to GetPecPRCMinimoUF, and its result is returned as the
                // body.
                var lista = PrecoMinimo.GetPecPRCMinimoUF(precoMinimo);

                return Ok(lista);
            }
            catch (Exception e)
            {
                var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Inserir um Percentual UF.
        /// </summary>
        [HttpPost]
        [Route("AdicionarPercentualUf")]
        public ActionResult PostPecPRCMinimoUF(PecPRCMinimoUfModel precoMinimo)
        {
            try
            {
                // Inserts one UF percentage from the body. No existence check is made first,
                // unlike the minimum-price update and delete.
                PrecoMinimo.PostPecPRCMinimoUF(precoMinimo);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Percentual UF"));
            }
            catch (Exception e)
            {
                var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Deleta um Percentual UF.
        /// </summary>
        [HttpPost]
        [Route("DeletarPercentualUf")]
        public ActionResult DeletePecPRCMinimoUf(PecPRCMinimoUfModel precoMinimo)
        {
            try
            {
                // Deletion is exposed as POST with the row in the body rather than as DELETE with
                // route values, and no VerificaBanco check precedes it.
                PrecoMinimo.DeletePecPRCMinimoUf(precoMinimo);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Percentual UF"));
            }
            catch (Exception e)
            {
                var mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagem);
            }
        }
        #endregion
    }
}
