/*
 * Data access for item prices in price tables (PEC_TABELA_PRECO_ITEM), keyed by company, table and
 * stock item. The basic list, read, create, update and delete methods accept an optional
 * transaction. Create, update and delete rethrow database errors as BeltaroException with the
 * warning status from PecSubGrupoModulo. The remaining methods join stock and per-revenda quantity
 * tables to show items with a public price and available quantity, list an item's prices limited
 * to the tables named in PEC_PARAMETRO, and change one price after a permission check.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Modulos
{
    public class PecTabelaPrecoItemModulo : BaseModulo
    {
        public PecTabelaPrecoItemModulo() : this(null)
        {
        }

        public PecTabelaPrecoItemModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Busca PecTabelaPrecoItem com filtro dos parâmetros informados
        /// </summary>
        /// <param name="empresa">Obrigatório</param>
        /// <returns>Lista de PecTabelaPrecoItem</returns>
        public List<PecTabelaPrecoItemBaseModel> ObterListaPecTabelaPrecoItem(int empresa, IDbTransaction transaction = null)
        {

            // Only the three key columns are read, without aliases; price and date are not loaded.
            var query = @"SELECT 
						EMPRESA,
						TABELA,
						ITEM_ESTOQUE
					FROM PEC_TABELA_PRECO_ITEM
						 WHERE EMPRESA = :empresa ";

            var retorno = DbContext.ObterLista<PecTabelaPrecoItemBaseModel>(query, new { empresa = empresa }, transaction);

            return retorno;
        }

        /// <summary>
        /// busca um registro de PecTabelaPrecoItem com os parâmetros informados
        /// </summary>
        /// <param name="identificadorRegistro">Obrigatório</param>
        /// <returns>Registro de PecTabelaPrecoItem</returns>
        public PecTabelaPrecoItemModel ObterRegistroPecTabelaPrecoItem(PecTabelaPrecoItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {

            var query = @"SELECT 
						EMPRESA Empresa,
						TABELA Tabela,
						ITEM_ESTOQUE ItemEstoque,
						PRECO Preco,
						DTA_PRECO_ATUAL DtaPrecoAtual
					FROM PEC_TABELA_PRECO_ITEM 
					WHERE 
						EMPRESA = :Empresa
					AND TABELA = :Tabela
					AND ITEM_ESTOQUE = :ItemEstoque";

            // Empresa, Tabela and ItemEstoque of identificadorRegistro are bound by name to the
            // three placeholders, so the base model alone identifies the row.
            var retorno = DbContext.Obter<PecTabelaPrecoItemModel>(query, identificadorRegistro, transaction);
            return retorno;
        }

        /// <summary>
        /// Cria um registro de PecTabelaPrecoItem
        /// </summary>
        /// <param name="registro">Obrigatório</param>
        /// <returns>Quantidade de linhas afetadas</returns>
        public int CriaRegistroPecTabelaPrecoItem(PecTabelaPrecoItemModel registro, IDbTransaction transaction = null)
        {

            var query = @"INSERT INTO PEC_TABELA_PRECO_ITEM (
					EMPRESA,
					TABELA,
					ITEM_ESTOQUE,
					PRECO,
					DTA_PRECO_ATUAL)
					VALUES (
					:Empresa,
					:Tabela,
					:ItemEstoque,
					:Preco,
					:DtaPrecoAtual)";

            try
            {
                var retorno = DbContext.Execute(query, registro, transaction);
                return retorno;

            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, is appended to the message, so
                // the database error survives the rewrapping.
                throw new BeltaroException(
                    $"Erro ao incluir registro na tabela 'PEC_TABELA_PRECO_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada."
                    + ex.ToString(), "", null, PecSubGrupoModulo.CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Altera um registro de PecTabelaPrecoItem
        /// </summary>
        /// <param name="registro">Obrigatório</param>
        /// <param name="identificadorRegistro">Chave do registro a alterar (Empresa, Tabela, ItemEstoque). Obrigatório</param>
        /// <returns>Quantidade de linhas afetadas</returns>
        public int AlteraRegistroPecTabelaPrecoItem(PecTabelaPrecoItemModel registro,
            PecTabelaPrecoItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Only price and date change; the key columns are matched against the Original*
            // values, so the identifier, not registro, decides which row is updated.
            string query = @"UPDATE PEC_TABELA_PRECO_ITEM SET 						
						PRECO = :Preco,
						DTA_PRECO_ATUAL = :DtaPrecoAtual
					WHERE
						EMPRESA = :OriginalEmpresa
					AND TABELA = :OriginalTabela
					AND ITEM_ESTOQUE = :OriginalItemEstoque";

            try
            {
                // PecTabelaPrecoItemUpdateModel must expose Preco, DtaPrecoAtual and the three
                // Original* names, since the statement binds its parameters by those names.
                var retorno = DbContext.Execute(query, new PecTabelaPrecoItemUpdateModel(registro, identificadorRegistro), transaction);
                return retorno;

            }
            catch (Exception ex)
            {
                // Same rewrapping as on insert, with the full exception text appended.
                throw new BeltaroException($"Erro ao incluir registro na tabela 'PEC_TABELA_PRECO_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "",
                       null, PecSubGrupoModulo.CodigoStatusWarning);

            }
        }

        /// <summary>
        /// Exclui um registro de PecTabelaPrecoItem
        /// </summary>
        /// <param name="Empresa">Obrigatório</param>
        /// <param name="Tabela">Obrigatório</param>
        /// <param name="ItemEstoque">Obrigatório</param>
        public void ExcluiRegistroPecTabelaPrecoItem(int Empresa, int Tabela, int ItemEstoque,
            IDbTransaction transaction = null)
        {

            var sql = @"DELETE FROM PEC_TABELA_PRECO_ITEM WHERE EMPRESA = :Empresa
					AND TABELA = :Tabela
					AND ITEM_ESTOQUE = :ItemEstoque";

            try
            {
                // A model is built only to carry the three key values under the placeholder names.
                DbContext.Execute(sql, new PecTabelaPrecoItemModel { Empresa = Empresa, Tabela = Tabela, ItemEstoque = ItemEstoque }, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_TABELA_PRECO_ITEM'." + ex.ToString(),
                       null, PecSubGrupoModulo.CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Lists one item's prices together with each price table's description, for the tables
        /// that a revenda's parameters point to.
        /// </summary>
        public List<PecTabelaPrecoItemEstoqueModel> ObterListaTabelaPrecoItemEstoque(int empresa, int revenda, int itemEstoque)
        {
            // Only tables that a PEC_PARAMETRO row of the revenda names as public, cash, warranty
            // or alternative price qualify. Example: with PRECO_PUBLICO_ATUAL = 3 and
            // PRECO_A_VISTA = 5 in that row, the item's rows from tables 3 and 5 come back, with
            // descriptions joined from PEC_TABELA_PRECO.
            string query = @"SELECT
                                    PTP.EMPRESA Empresa,
	                                PTP.DTA_PRECO_ATUAL DtaPrecoAtual,
	                                PTM.DESCRICAO Descricao,
	                                PTP.PRECO Preco,
	                                PTP.TABELA Tabela,
	                                ptp.ITEM_ESTOQUE ItemEstoque
                                FROM
	                                PEC_TABELA_PRECO_ITEM PTP
                                INNER JOIN PEC_TABELA_PRECO PTM ON
	                                (PTM.EMPRESA = PTP.EMPRESA
		                                AND PTM.TABELA = PTP.TABELA )
                                INNER JOIN PEC_PARAMETRO PPZ ON
	                                (PPZ.EMPRESA = PTP.EMPRESA
		                                AND PPZ.REVENDA = :Revenda)
                                WHERE
	                                PTP.EMPRESA = :Empresa
	                                AND PTP.EMPRESA = PTM.EMPRESA
	                                AND PTP.ITEM_ESTOQUE = :ItemEstoque
	                                AND (PPZ.PRECO_PUBLICO_ATUAL = PTP.TABELA
		                                OR PPZ.PRECO_A_VISTA = PTP.TABELA
		                                OR PPZ.PRECO_GARANTIA = PTP.TABELA
		                                OR PPZ.PRECO_ALTERNATIVO = PTP.TABELA)
	                                AND PTP.PRECO > 0"; //Tabela de preço não pode ser vazia

            return DbContext.ObterLista<PecTabelaPrecoItemEstoqueModel>(query, parameters: new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque });
        }

        /// <summary>
        /// Builds a single-choice picker over every stock item of the revenda, showing published
        /// code, description, public price and available quantity.
        /// </summary>
        public SelRegistro SelregPecasTransferencia(int empresa, int revenda)
        {
            // PrecoPublico comes from the table that revenda 1's parameters name as public price,
            // falling back to the item's own PRECO_PUBLICO_ATUAL when there is none; the revenda
            // argument filters only the quantity rows. DispEstoque is QTD_CONTABIL minus the
            // reserved and committed quantities, and only QTD_ORDEM defaults to 0: contabil 10,
            // negociacao 2, alocada 1, ordem null and the rest 0 give 10 - 3 = 7.
            string sQry = $@"select
	                         PIE.ITEM_ESTOQUE_PUB ItemPub,
	                        PIE.DES_ITEM_ESTOQUE DesItem,
	                        coalesce((
	                        select
		                        PRECO
	                        from
		                        PEC_TABELA_PRECO_ITEM ZZY
	                        inner join PEC_PARAMETRO PPZ on
		                        (PPZ.EMPRESA = ZZY.EMPRESA
			                        and PPZ.REVENDA = 1
			                        and PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA)
	                        where
		                        ZZY.EMPRESA = PIE.EMPRESA
		                        and ZZY.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE),
	                        PIE.PRECO_PUBLICO_ATUAL) PrecoPublico,
	                        ((PIR.QTD_CONTABIL)-(PIR.QTD_NEGOCIACAO + PIR.QTD_BOUTIQUE + PIR.QTD_RES_OFICINA + PIR.QTD_ALOCADA + PIR.QTD_ORCADA + PIR.QTD_LITIGIO + PIR.QTD_TERCEIROS + COALESCE(PIR.QTD_ORDEM,
	                        0)+ PIR.QTD_CONFERENCIA + PIR.QTD_COMPROMETIDA)) DispEstoque,
                           PIE.ITEM_EDICAO ItemEdicao
                        from
	                        PEC_ITEM_ESTOQUE PIE,
	                        PEC_ITEM_REVENDA PIR
                        where
	                        PIE.EMPRESA = PIR.EMPRESA
	                        and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
	                        and PIR.EMPRESA = {empresa}
	                        and PIR.REVENDA = {revenda}
	                        
                        order by
	                        PIE.ITEM_ESTOQUE_PUB";

            // Single choice with the key typed as a number; rows arrive in ITEM_ESTOQUE_PUB order.
            SelRegistro registro = new SelRegistro()
            {
                Colunas = new string[] { "Item", "Descrição", "Preço", "Qtd. Estoque" },
                fCampoChave = "Item",
                fChaveTipoString = false,
                fSeparadorRegistro = ",",
                fCommandText = sQry,
                fIndice = 0,
                fMultiplaEscolha = false,
            };

            registro.execute();

            return registro;
        }

        /// <summary>
        /// Changes the price of one item in one table, found by Empresa, Tabela and ItemEstoque
        /// from parametros; this is the row type that ObterListaTabelaPrecoItemEstoque returns, so
        /// a listed row can be sent back with a new Preco.
        /// </summary>
        public void AlterarTabelaPrecoItemEstoque(int usuario, PecTabelaPrecoItemEstoqueModel parametros)
        {
            var funcoesGerais = new FuncoesGerais();
            // The permission check comes first, so without function 326 the method throws
            // BeltaroParametrosRequestInvalidos and nothing is written.
            if (!funcoesGerais.PermissaoFuncao(usuario, 326))
            {
                throw new BeltaroParametrosRequestInvalidos("Usuário não possui permissão para esta função.\r\nFunção [326].");
            }

            // Only PRECO is updated; DTA_PRECO_ATUAL keeps its value, unlike in
            // AlteraRegistroPecTabelaPrecoItem, and no transaction is passed.
            var sql = @"UPDATE
	                                PEC_TABELA_PRECO_ITEM
                                SET
	                                PRECO = :Preco
                                WHERE
	                                EMPRESA = :Empresa
	                                AND TABELA = :Tabela
	                                AND ITEM_ESTOQUE = :ItemEstoque";

            DbContext.Execute(sql, parametros);
        }

        /// <summary>
        /// Looks up stock items of one company and revenda by the start of their published code.
        /// </summary>
        public ResponseBuscaPecas GetBuscaPecas(int empresa, int revenda, string itemEstoque)
        {
            // Uses the same price fallback and available quantity as SelregPecasTransferencia,
            // plus boutique figures: DispBoutique is QTD_BOUTIQUE minus QTD_NEGOCIACAO_BOUTIQUE,
            // for example 5 - 2 = 3, and Promocao is always 0.
            string sQry = @"select
	                        PIE.ITEM_ESTOQUE Item,
	                        PIE.ITEM_ESTOQUE_PUB ItemPub,
	                        PIE.DES_ITEM_ESTOQUE DesItem,
	                        PIE.ITEM_EDICAO ItemEdicao,
	                        coalesce((
	                        select
		                        PRECO
	                        from
		                        PEC_TABELA_PRECO_ITEM ZZY
	                        inner join PEC_PARAMETRO PPZ on
		                        (PPZ.EMPRESA = ZZY.EMPRESA
			                        and PPZ.REVENDA = 1
			                        and PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA)
	                        where
		                        ZZY.EMPRESA = PIE.EMPRESA
		                        and ZZY.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE),
	                        PIE.PRECO_PUBLICO_ATUAL) PrecoPublico,
	                        0 Promocao,
	                        ((PIR.QTD_CONTABIL)-(PIR.QTD_NEGOCIACAO + PIR.QTD_BOUTIQUE + PIR.QTD_RES_OFICINA + PIR.QTD_ALOCADA + PIR.QTD_ORCADA + PIR.QTD_LITIGIO + PIR.QTD_TERCEIROS + COALESCE(PIR.QTD_ORDEM,
	                        0)+ PIR.QTD_CONFERENCIA + PIR.QTD_COMPROMETIDA)) DispEstoque,
	                        ((PIR.QTD_BOUTIQUE)-(PIR.QTD_NEGOCIACAO_BOUTIQUE)) DispBoutique,
	                        PIR.QTD_NEGOCIACAO_BOUTIQUE NegoBoutique,
	                        PIR.QTD_BOUTIQUE QtdBoutique
                        from
	                        PEC_ITEM_ESTOQUE PIE,
	                        PEC_ITEM_REVENDA PIR
                        where
	                        PIE.EMPRESA = PIR.EMPRESA
	                        and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
	                        and PIR.EMPRESA = :empresa
	                        and PIR.REVENDA = :revenda
	                        and PIE.ITEM_ESTOQUE_PUB like :itemEstoque
                        order by
	                        PIE.ITEM_ESTOQUE_PUB";

            // A "%" is appended so the published code is matched by prefix: "ABC" becomes "ABC%"
            // and matches "ABC123". The result is read through Obter into a single
            // ResponseBuscaPecas.
            return DbContext.Obter<ResponseBuscaPecas>(sQry, new { empresa = empresa, revenda = revenda, itemEstoque = itemEstoque + "%" });
        }
    }
}
