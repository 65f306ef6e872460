/*
 * Manages the links between items and tags in PEC_TAGS_ITEM_REVENDA. Each link is keyed by
 * company, Revenda, TipoCod, item Codigo and tag. IncluiExcluiTagItemRevenda is the main entry
 * point. It reads the current links, compares them with a comma-separated list from the caller,
 * inserts the missing tags and deletes the extra ones through the single-row methods, passing one
 * transaction to all of them. After any change it calls
 * PecAgrupaItensModulo.AtualizaDtaAlterCommerce for the item. Errors that are not already
 * BeltaroException are wrapped into one with a summary message and a stack trace.
 */
namespace MelveLin.Pecas.Modulos
{
    using MelveLin.ExceptionManager;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.Geral;
    using MelveLin.Infra.Modulos;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class PecTagItemRevendaModulo : BaseModulo
    {
        /// <summary>
        /// Used by PecTagItemEstoqueModulo to find every item that still references a tag before
        /// that tag is changed or deleted.
        /// </summary>
        public List<PecTagItemRevendaModel> GetTagItemRevenda(int Tag)
        {
            string sql = @"SELECT EMPRESA AS Empresa, REVENDA AS Revenda, TIPO_COD AS TipoCod, CODIGO AS Codigo, TAG AS Tag FROM PEC_TAGS_ITEM_REVENDA WHERE TAG = :Tag ";

            return this.DbContext.ObterLista<PecTagItemRevendaModel>(sql, new { Tag });
        }

        /// <summary>
        /// Only Empresa and Codigo are checked for zero; Revenda and TipoCod are bound as given.
        /// The join maps TAG to Id and the tag's name to Nome, so each result carries the tag
        /// number in Id.
        /// </summary>
        public List<PecTagItemRevendaModel> GetTagsItemRevendaByCodigo(GetPecTagItemRevendaRequestModel request, IDbTransaction transaction = null)
        {
            if (request.Empresa == 0)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (request.Codigo == 0)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Nenhuma código item informada!", null, 412);
            }

            string sql = @"SELECT ptir.TAG AS Id
								,ptie.NOME AS Nome
							FROM PEC_TAGS_ITEM_REVENDA ptir
							INNER JOIN PEC_TAG_ITEM_ESTOQUE ptie ON(ptir.TAG=ptie.ID)
							WHERE EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND TIPO_COD = :TipoCod
								AND CODIGO = :Codigo";

            return this.DbContext.ObterLista<PecTagItemRevendaModel>(sql, request, transaction);
        }

        /// <summary>
        /// Removes exactly one link, identified by the full five-part key, and reports the outcome
        /// as a message.
        /// </summary>
        public string DeleteTagItemRevenda(int Empresa, int Codigo, int CodigoTag, int Revenda, char TipoCod, IDbTransaction transaction = null)
        {
            try
            {
                var sql = $@"DELETE FROM PEC_TAGS_ITEM_REVENDA 
								  where EMPRESA =    :Empresa 
									and REVENDA = :Revenda
									and TIPO_COD = :TipoCod 
									and CODIGO =   :Codigo
									and TAG = :CodigoTag";

                if (this.DbContext.Execute(sql, new { Empresa, Codigo, CodigoTag, Revenda, TipoCod }, transaction) > 0)
                {
                    return "Registro excluído com sucesso.";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                // Keeps BeltaroException as it is and wraps any other exception, so callers always
                // see the same exception type.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// CodigoTag arrives as text because IncluiExcluiTagItemRevenda passes entries straight
        /// from the split list.
        /// </summary>
        public string InseriTagItemRevenda(string CodigoTag, int Empresa, int Revenda, char TipoCod, int Codigo, IDbTransaction transaction = null)
        {
            try
            {
                string sql = "INSERT INTO PEC_TAGS_ITEM_REVENDA (EMPRESA,REVENDA,TIPO_COD,CODIGO,TAG) VALUES (:Empresa,:Revenda,:TipoCod,:Codigo,:CodigoTag)";

                if (this.DbContext.Execute(sql, new { Empresa, Revenda, TipoCod, Codigo, CodigoTag }, transaction) > 0)
                {
                    return "Registro inserido com sucesso.";
                }

                return "Nenhum registro foi inserido.";
            }
            catch (System.Exception ex)
            {
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Synchronises an item's tags with the comma-separated list in TagsItemRevenda. An empty
        /// or null list removes every existing link. The returned text combines the first insert
        /// message and the first delete message, or explains that nothing changed.
        /// </summary>
        public string IncluiExcluiTagItemRevenda(FiltroDadosEcommerceListaTagsModel registro)
        {
            string retorno = string.Empty;

            var transaction = DbContext.BeginTrasaction();
            try
            {
                if (registro.Empresa == 0)
                {
                    throw new BeltaroException("Nenhuma empresa informada!", null, 412);
                }

                if (registro.Codigo == 0)
                {
                    throw new BeltaroException("Nenhum código do item informada!", null, 412);
                }

                List<string> tagsEnviadas = new List<string>();
                if (!string.IsNullOrEmpty(registro.TagsItemRevenda))
                {
                    // Entries are compared as exact text with the existing Ids. For example, "3,
                    // 5" produces " 5", which does not equal "5".
                    tagsEnviadas = registro.TagsItemRevenda.Split(",").ToList();
                }

                var requestModel = new GetPecTagItemRevendaRequestModel
                {
                    Empresa = registro.Empresa,
                    Codigo = registro.Codigo,
                    Revenda = registro.Revenda,
                    TipoCod = registro.TipoCod
                };
                List<PecTagItemRevendaModel> tagsJaCadastradas = this.GetTagsItemRevendaByCodigo(requestModel, transaction);

                // Both lists come from LINQ Except, which returns distinct values, so a tag sent
                // twice is inserted only once. For example, sent "3,5" against existing 5 and 7
                // inserts 3 and deletes 7.
                List<string> tagsParaExcluir = tagsJaCadastradas.Select(a => a.Id.ToString()).Except(tagsEnviadas).ToList();
                List<string> tagsParaInserir = tagsEnviadas.Except(tagsJaCadastradas.Select(a => a.Id.ToString())).ToList();

                bool executado = false;
                foreach (var tag in tagsParaInserir)
                {
                    executado = true;
                    string retornoTag = this.InseriTagItemRevenda(tag, registro.Empresa, registro.Revenda, registro.TipoCod, registro.Codigo, transaction);
                    // Appends an insert message only while retorno has no "inserido" yet, so at
                    // most one insert message is kept.
                    if (!retorno.Contains("inserido")) { retorno += retornoTag; }
                }

                foreach (var tag in tagsParaExcluir)
                {
                    executado = true;
                    // Entries to delete come from existing numeric Ids, so the integer conversion
                    // always receives digits.
                    string retornoTag = this.DeleteTagItemRevenda(registro.Empresa, registro.Codigo, System.Convert.ToInt32(tag), registro.Revenda, registro.TipoCod, transaction);
                    if (string.IsNullOrEmpty(retorno))
                    {
                        retorno += retornoTag;
                    }
                    else if (!retorno.Contains("excluído"))
                    {
                        retorno += "\r\n" + retornoTag;
                    }
                }

                // executado stays false only when both lists are empty, meaning the stored tags
                // already match the list sent.
                if (!executado)
                {
                    retorno = "Todos as tags enviado já existe no Kit.";
                }
                else
                {
                    new PecAgrupaItensModulo(DbContext).AtualizaDtaAlterCommerce(registro.Empresa, registro.Revenda, registro.Codigo, transaction);
                }
            }
            catch (System.Exception ex)
            {
                DbContext.RollbackTransaction(null);
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }

            DbContext.CommitTransaction(null);

            return retorno;
        }
    }
}
