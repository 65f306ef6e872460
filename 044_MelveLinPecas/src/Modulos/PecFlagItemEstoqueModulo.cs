/*
 * Manages the id-and-name flags stored in PEC_FLAG_ITEM_ESTOQUE. It lists and reads them, inserts,
 * renames and deletes them, and builds a SelRegistro picker over the same table.
 * SqlFlagItemEstoque supplies the SELECT that both read methods share, with an optional filter
 * spliced in before ORDER BY ID. Deletion goes through ObterFlagItemEstoque first, so an unknown
 * id throws before any DELETE runs. A flag still linked in PEC_FLAGS_ITEM_REVENDA is refused.
 * Validation failures are raised as BeltaroParametrosRequestInvalidos.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecFlagItemEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Read only by SelRegistroFlagItem, from the filter instance passed to it, and handed to
        /// the picker as its preselected values.
        /// </summary>
        public string Selecionados { get; set; }

        public List<PecFlagItemEstoqueModel> ObterListaFlagItemEstoque()
        {
            string strConsulta = SqlFlagItemEstoque();
            return DbContext.ObterLista<PecFlagItemEstoqueModel>(strConsulta);
        }

        public PecFlagItemEstoqueItemModel ObterFlagItemEstoque(int id)
        {
            // The filter must begin with a space because it is appended directly after the table
            // name.
            string strConsulta = SqlFlagItemEstoque(" WHERE ID = :Id");

            var retorno = DbContext.Obter<PecFlagItemEstoqueItemModel>(strConsulta, new { Id = id });
            if (retorno == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }

            // The links come from PecFlagsItemRevendaModulo using this flag's id, and
            // DeletarFlagItemEstoque relies on this list to detect that the flag is in use.
            retorno.FlagsItemRevenda = new PecFlagsItemRevendaModulo().ObterListaPecFlagsItemRevenda(retorno.Id);

            return retorno;
        }

        /// <summary>
        /// The empty default returns the whole table ordered by ID; a filter such as " WHERE ID =
        /// :Id" lands between the table name and ORDER BY.
        /// </summary>
        private string SqlFlagItemEstoque(string sqlConsulta = "")
        {
            return $@"SELECT
										ID Id,
										NOME Nome
									FROM
										PEC_FLAG_ITEM_ESTOQUE{sqlConsulta} ORDER BY ID";
        }

        public void InserirFlagItemEstoque(PecFlagItemEstoqueModel flagItemEstoque)
        {
            if (string.IsNullOrWhiteSpace(flagItemEstoque.Nome))
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("O campo {0} deve ser preenchido.", "Descrição"));
            }

            // An Id of 0 means none was given, so the next number comes from BuscaProximoNumero
            // over PEC_FLAG_ITEM_ESTOQUE.ID; a nonzero Id is inserted as it is.
            if (flagItemEstoque.Id.Equals(0))
                flagItemEstoque.Id = new FuncoesGerais().BuscaProximoNumero(1, 1, "PEC_FLAG_ITEM_ESTOQUE", "ID", 1, "", 0);

            var strInsert = @"   INSERT
	                                    INTO
	                                    PEC_FLAG_ITEM_ESTOQUE ( ID, NOME )
                                    VALUES( :Id, :Nome)";

            DbContext.Execute(strInsert, flagItemEstoque);
        }

        public void AlterarFlagItemEstoque(PecFlagItemEstoqueModel model, int id)
        {
            if (string.IsNullOrWhiteSpace(model.Nome))
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("O campo {0} deve ser preenchido.", "Descrição"));
            }

            var strUpdate = @"    UPDATE
	                                    PEC_FLAG_ITEM_ESTOQUE
                                    SET
	                                    NOME = :Nome
                                    WHERE
	                                    ID = :Id";

            // The key comes from the id argument, not from model.Id, so any Id carried in the
            // model is ignored.
            DbContext.Execute(strUpdate, new { Id = id, Nome = model.Nome });
        }

        public void DeletarFlagItemEstoque(int id)
        {
            // ObterFlagItemEstoque throws when the id does not exist, so deleting an unknown id
            // fails here rather than silently affecting zero rows.
            bool verificarEmFlagItensRevenda = ObterFlagItemEstoque(id).FlagsItemRevenda.Any();

            if (verificarEmFlagItensRevenda)
            {
                throw new BeltaroParametrosRequestInvalidos("Não foi possível deletar o registro, pois o mesmo é utilizado em Flags Item Revenda.");
            }

            var strDelete = @"    DELETE
                                    FROM
	                                    PEC_FLAG_ITEM_ESTOQUE
                                    WHERE
	                                    ID = :Id";

            DbContext.Execute(strDelete, new { Id = id });
        }

        /// <summary>
        /// Configures integer keys, "." between fields and "," between records, with column labels
        /// matching the two selected columns, then runs execute before returning the filled picker.
        /// </summary>
        public SelRegistro SelRegistroFlagItem(PecFlagItemEstoqueModulo pFiltro, bool fMultiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = false;

            selRegistro.fCampoChave = "Cod.Flag";

            selRegistro.fCampoDescricao = "Descrição";

            selRegistro.fSeparadorCampo = ".";

            selRegistro.fSeparadorRegistro = ",";

            selRegistro.fCommandText = @"select ID, NOME 
                     from PEC_FLAG_ITEM_ESTOQUE";

            selRegistro.Colunas = new string[] { "Cod.Flag", "Descrição" };

            selRegistro.fIndice = 0;

            selRegistro.fMultiplaEscolha = fMultiplaEscolha;

            selRegistro.fSelecionados = pFiltro.Selecionados;

            selRegistro.execute();

            return selRegistro;
        }
    }
}
