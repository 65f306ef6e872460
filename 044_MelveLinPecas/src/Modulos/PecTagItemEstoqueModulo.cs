/*
 * Manages the tag catalogue in PEC_TAG_ITEM_ESTOQUE: listing, reading, inserting, renaming or
 * re-keying, deleting, and building a selection list. Each tag can be linked to items through
 * PEC_TAGS_ITEM_REVENDA, and the read method loads those links through PecTagItemRevendaModulo.
 * The update and delete methods rely on those links to refuse changes to tags that are in use.
 * Update and delete run in their own transaction, which they commit or roll back themselves.
 */
namespace MelveLin.Pecas.Modulos
{
    using MelveLin.ExceptionManager;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.Geral;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class PecTagItemEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Holds the pre-selected keys that SelRegistroTagItem passes to the selection component.
        /// It is read from the filter instance given to that method.
        /// </summary>
        public string Selecionados { get; set; }

        /// <summary>
        /// Appends the optional filter text between the table name and ORDER BY, so the filter must
        /// begin with a space. For example, " WHERE ID = :Id" yields "...PEC_TAG_ITEM_ESTOQUE WHERE
        /// ID = :Id ORDER BY ID".
        /// </summary>
        private string SqlTagItemEstoque(string sqlConsulta = "")
        {
            var sql = @"SELECT
	                                ID AS Id,
	                                NOME AS Nome
                                FROM
	                                PEC_TAG_ITEM_ESTOQUE" + sqlConsulta + " ORDER BY ID";

            return sql;
        }

        public List<PecTagItemEstoqueModel> ObterListaTagItemEstoque()
        {
            var sql = SqlTagItemEstoque();

            var response = this.DbContext.ObterLista<PecTagItemEstoqueModel>(sql);

            return response;
        }

        /// <summary>
        /// Never returns null: a missing id throws BeltaroParametrosRequestInvalidos. A found tag
        /// comes back with TagsItemRevenda filled with every item row that references it.
        /// </summary>
        public PecTagItemEstoqueItemModel ObterTagItemEstoque(int id)
        {
            var sql = SqlTagItemEstoque(" WHERE ID = :Id");

            var response = this.DbContext.Obter<PecTagItemEstoqueItemModel>(sql, new { id });

            if (response is null)
            {
                throw new BeltaroParametrosRequestInvalidos(
                        "Nenhum registro foi encontrado para as opções informadas."
                    );
            }

            response.TagsItemRevenda = new PecTagItemRevendaModulo().GetTagItemRevenda(response.Id);

            return response;
        }

        public void InserirTagItemEstoque(PecTagItemEstoqueModel model)
        {
            if (string.IsNullOrWhiteSpace(model.Nome))
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("O campo {0} deve ser preenchido.", "Descrição"));
            }

            // An Id of zero means the caller wants a generated number, and
            // FuncoesGerais.BuscaProximoNumero supplies it for the ID column of this table.
            if (model.Id.Equals(0))
            {
                model.Id = new FuncoesGerais().BuscaProximoNumero(eProxNumPainel.ppnTodaTabela, 1, "PEC_TAG_ITEM_ESTOQUE", "ID", 1, "", 0);
            }

            var sql = @"   INSERT
	                                    INTO
	                                    PEC_TAG_ITEM_ESTOQUE ( ID, NOME )
                                    VALUES( :Id, :Nome)";

            // Runs without a transaction, and the affected-row count is not checked.
            this.DbContext.Execute(sql, model);
        }

        /// <summary>
        /// id selects the existing row, while model.Id becomes its new ID. So this method both
        /// renames the tag and can move it to another key.
        /// </summary>
        public void AlterarTagItemEstoque(PecTagItemEstoqueModel model, int id)
        {
            int tagIdAntigo = model.Id;
            if (string.IsNullOrWhiteSpace(model.Nome))
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("O campo {0} deve ser preenchido.", "Descrição"));
            }

            // Throws when id does not exist, so nothing is updated for an unknown tag.
            PecTagItemEstoqueItemModel itemEstoque = this.ObterTagItemEstoque(id);
            // A tag that is referenced by items may keep its ID and change only its name. Changing
            // the ID is refused while links exist. For example, tag 4 with links and model.Id 4 is
            // allowed; with model.Id 9 it throws.
            if (itemEstoque != null && itemEstoque.TagsItemRevenda.Any() && (itemEstoque.Id != tagIdAntigo))
            {
                throw new BeltaroParametrosRequestInvalidos("Não foi possível alterar o registro, pois o mesmo é utilizado em Tag Item Revenda.");
            }
            var sql = @"    UPDATE
	                                    PEC_TAG_ITEM_ESTOQUE
                                    SET
                                        ID = :NewId,
	                                    NOME = :Nome
                                    WHERE
	                                    ID = :Id";

            IDbTransaction transaction = this.DbContext.BeginTrasaction();
            try
            {
                // :Id is the row's current ID and :NewId the value that replaces it.
                this.DbContext.Execute(sql, new { Id = itemEstoque.Id, NewId = tagIdAntigo, Nome = model.Nome }, transaction);
                this.DbContext.CommitTransaction(transaction);
            }
            catch
            {
                this.DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        public void DeletarTagItemEstoque(int id)
        {
            // Goes through ObterTagItemEstoque, so an unknown id throws before the delete. A tag
            // still used in PEC_TAGS_ITEM_REVENDA is never deleted here.
            if (this.ObterTagItemEstoque(id).TagsItemRevenda.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Não foi possível deletar o registro, pois o mesmo é utilizado em Tag Item Revenda.");
            }

            var sql = @"    DELETE
                                    FROM
	                                    PEC_TAG_ITEM_ESTOQUE
                                    WHERE
	                                    ID = :Id";

            IDbTransaction transaction = this.DbContext.BeginTrasaction();
            try
            {
                this.DbContext.Execute(sql, new { Id = id }, transaction);
                this.DbContext.CommitTransaction(transaction);
            }
            catch
            {
                this.DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Returns the tag numbers and names attached to one item, matched by company, Revenda,
        /// TipoCod and Codigo from the request model.
        /// </summary>
        public List<PecTagItemEstoqueTagNomeResultModel> ObterListaTagNome(PecTagItemEstoqueTagNomeRequestModel parametros)
        {
            string sql = @"SELECT
	                                PTIR.TAG Tag,
	                                PTIE.NOME Nome
                                FROM
	                                PEC_TAGS_ITEM_REVENDA PTIR
                                INNER JOIN PEC_TAG_ITEM_ESTOQUE PTIE ON
	                                (PTIE.ID = PTIR.TAG)
                                WHERE
	                                PTIR.EMPRESA = :Empresa
	                                AND PTIR.REVENDA = :Revenda
	                                AND PTIR.TIPO_COD = :TipoCod
	                                AND PTIR.CODIGO = :Codigo";

            return this.DbContext.ObterLista<PecTagItemEstoqueTagNomeResultModel>(sql, parametros);
        }

        /// <summary>
        /// Single choice unless fMultiplaEscolha is true. The pre-selection comes from
        /// pFiltro.Selecionados, not from this instance, and execute() runs before the component is
        /// returned.
        /// </summary>
        public SelRegistro SelRegistroTagItem(PecTagItemEstoqueModulo pFiltro, bool fMultiplaEscolha = false)
        {
            SelRegistro selreg = new SelRegistro();
            selreg.fChaveTipoString = false;
            selreg.fCampoChave = "Cod.Tag";
            selreg.fCampoDescricao = "Descrição";
            selreg.fSeparadorCampo = ".";
            selreg.fSeparadorRegistro = ",";
            selreg.fCommandText = @"select ID, NOME from PEC_TAG_ITEM_ESTOQUE";
            selreg.Colunas = new string[] { "Cod.Tag", "Descrição" };
            selreg.fIndice = 0;
            selreg.fMultiplaEscolha = fMultiplaEscolha;
            selreg.fSelecionados = pFiltro.Selecionados;
            selreg.execute();

            return selreg;
        }
    }
}
