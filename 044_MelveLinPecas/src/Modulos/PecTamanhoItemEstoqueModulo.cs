/*
 * Maintains the size catalogue in PEC_TAMANHO_ITEM_ESTOQUE with list, read, insert, rename, delete
 * and selection-list operations. Every statement runs directly on the BaseModulo DbContext without
 * a transaction. Except for the selection list, all queries start from the shared SELECT built by
 * SqlTamanhoItemEstoque.
 */
namespace MelveLin.Pecas.Modulos
{
    using MelveLin.ExceptionManager;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.Geral;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using System.Collections.Generic;

    public class PecTamanhoItemEstoqueModulo : BaseModulo
    {
        #region métodos

        /// <summary>
        /// The optional filter is placed before ORDER BY ID and must start with a space, for
        /// example " WHERE ID = :Id".
        /// </summary>
        private string SqlTamanhoItemEstoque(string sqlConsulta = "")
        {
            var sql = @"SELECT
	                                ID AS Id,
	                                NOME AS Nome
                                FROM
	                                PEC_TAMANHO_ITEM_ESTOQUE" + sqlConsulta + " ORDER BY ID";

            return sql;
        }

        public List<PecTamanhoItemEstoqueModel> ObterListaTamanhoItemEstoque()
        {
            var sql = SqlTamanhoItemEstoque();

            var response = this.DbContext.ObterLista<PecTamanhoItemEstoqueModel>(sql);

            return response;
        }

        /// <summary>
        /// Returns a record or throws BeltaroParametrosRequestInvalidos; it never returns null.
        /// </summary>
        public PecTamanhoItemEstoqueModel ObterTamanhoItemEstoque(int id)
        {
            var sql = SqlTamanhoItemEstoque(" WHERE ID = :Id");

            var response = this.DbContext.Obter<PecTamanhoItemEstoqueModel>(sql, new { id });

            if (response is null)
            {
                throw new BeltaroParametrosRequestInvalidos(
                        "Nenhum registro foi encontrado para as opções informadas."
                    );
            }

            return response;
        }

        public void InserirTamanhoItemEstoque(PecTamanhoItemEstoqueModel tamanhoItemEstoque)
        {
            if (string.IsNullOrWhiteSpace(tamanhoItemEstoque.Nome))
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("O campo {0} deve ser preenchido.", "Descrição"));
            }

            // Zero means "generate", and BuscaProximoNumero supplies the next ID for this table.
            // Any other value is inserted as given.
            if (tamanhoItemEstoque.Id.Equals(0))
            {
                tamanhoItemEstoque.Id = new FuncoesGerais().BuscaProximoNumero(eProxNumPainel.ppnTodaTabela, 1, "PEC_TAMANHO_ITEM_ESTOQUE", "ID", 1, "", 0);
            }

            var sql = @"   INSERT
	                                    INTO
	                                    PEC_TAMANHO_ITEM_ESTOQUE ( ID, NOME )
                                    VALUES( :Id, :Nome)";

            this.DbContext.Execute(sql, tamanhoItemEstoque);
        }

        /// <summary>
        /// Changes only NOME; the ID used to find the row is never changed here.
        /// </summary>
        public void AlterarTamanhoItemEstoque(PecTamanhoItemEstoqueModel tamanhoItemEstoque)
        {
            if (string.IsNullOrWhiteSpace(tamanhoItemEstoque.Nome))
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("O campo {0} deve ser preenchido.", "Descrição"));
            }

            var sql = @"    UPDATE
	                                    PEC_TAMANHO_ITEM_ESTOQUE
                                    SET
	                                    NOME = :Nome
                                    WHERE
	                                    ID = :Id";

            // The affected-row count is discarded, so an unknown Id finishes without an error.
            this.DbContext.Execute(sql, tamanhoItemEstoque);
        }

        public void DeletarTamanhoItemEstoque(int id)
        {
            var sql = @"    DELETE
                                    FROM
	                                    PEC_TAMANHO_ITEM_ESTOQUE
                                    WHERE
	                                    ID = :Id";

            // Deletes by id without first reading the row, and does not report how many rows were
            // removed.
            this.DbContext.Execute(sql, new { Id = id });
        }

        /// <summary>
        /// Builds a single-choice selection over every size, keyed by the numeric ID. Pre-selected
        /// keys come from filtro.Selecionados, and execute() runs before the component is returned.
        /// </summary>
        public SelRegistro SelRegistroTamanhoItemEstoque(SelRegistroTamanhoItemEstoqueRequest filtro)
        {
            SelRegistro selreg = new SelRegistro();
            selreg.fCampoChave = "Cód.";
            selreg.fChaveTipoString = false;
            selreg.fSeparadorCampo = ".";
            selreg.fSeparadorRegistro = ",";
            selreg.Colunas = new string[2] { "Cód.", "Descrição" };
            selreg.fCommandText = @"select ID, NOME from PEC_TAMANHO_ITEM_ESTOQUE";
            selreg.fMultiplaEscolha = false;
            selreg.fCampoDescricao = "Descrição";
            selreg.fSelecionados = filtro.Selecionados;
            selreg.execute();

            return selreg;
        }

        #endregion

    }
}
