/*
 * Maintains the parts that make up a kit, where each row in PEC_PECAS_KIT is keyed by kit, company
 * and stock item and carries a quantity, a unit value and discount figures. The class lists,
 * inserts, updates and deletes these rows and totals their value, and it writes change-log entries
 * for single inserts and deletes. Methods that accept an optional transaction join the caller's
 * transaction when one is given, and otherwise open, commit and roll back their own. Deleting a
 * part can also remove the matching entry from the item selection, which is kept by a second
 * module sharing the same database context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data-access module for kit parts; every SQL statement goes through the DbContext supplied by
    /// the base class, using colon-prefixed named parameters bound from anonymous objects or
    /// models.
    /// </summary>
    public class PecPecasKitModulo : BaseModulo, IPecPecasKitModulo
    {
        /// <summary>
        /// Built on the same DbContext as this module, so the selection lookups and removals in
        /// DeletePecasKit run inside the transaction opened there.
        /// </summary>
        private readonly SelPecaPaiSelectionModulo selPecaPaiSelectionModulo;

        /// <summary>
        /// Passes a default (null) context to the main constructor, so the base class and the
        /// selection module receive exactly what that constructor gives them.
        /// </summary>
        public PecPecasKitModulo() : this(default(IMelveLinDbContext)) { }

        public PecPecasKitModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(DbContext);
        }

        /// <summary>
        /// Returns the kit's parts joined with their stock item descriptions and prices, ordered by
        /// description. A zero company or kit is rejected with status 412 before any transaction is
        /// opened.
        /// </summary>
        public List<PecPecasKitPecItemEstoqueRequest> ListasPecasKit(Int32 Empresa, Int32 Kit, IDbTransaction transaction = null)
        {
            // True when the caller supplied a transaction; in that case this method neither
            // commits nor rolls back and leaves both to the caller.
            var abreTransacao = transaction != null;
            if (Empresa == 0) { throw new BeltaroException("Nenhuma Empresa informada!", null, 412); }
            if (Kit == 0) { throw new BeltaroException("Nenhum kit informado!", null, 412); }
            if (!abreTransacao) { transaction = base.DbContext.BeginTrasaction(); }
            try
            {
                // The stock item join matches on ITEM_ESTOQUE in the ON clause and on company in
                // the WHERE clause, so parts whose stock item belongs to another company are left
                // out.
                var consulta = @"select PK.KIT as Kit, 
                                     PK.EMPRESA as Empresa, 
                                     PK.ITEM_ESTOQUE as ItemEstoque, 
                                     PK.QUANTIDADE as Quantidade, 
                                     PK.VAL_UNITARIO as ValUnitario, 
                                     PK.COEFICIENTE as Coeficiente, 
                                     IE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
                                     IE.DES_ITEM_ESTOQUE as DesItemEstoque,
                                     IE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                     IE.PRECO_GARANTIA PrecoGarantia,
                                     IE.PRECO_MARKUP PrecoMarkup,
                                     PK.PER_DESCONTO PerDesconto
                                 from PEC_PECAS_KIT PK
                                 INNER JOIN PEC_ITEM_ESTOQUE IE  ON(IE.ITEM_ESTOQUE = PK.ITEM_ESTOQUE)
                                where PK.EMPRESA = :Empresa and PK.KIT = :Kit and IE.EMPRESA = PK.EMPRESA Order By IE.DES_ITEM_ESTOQUE";

                var retorno = base.DbContext.ObterLista<PecPecasKitPecItemEstoqueRequest>(consulta, new { Empresa, Kit }, transaction);
                if (!abreTransacao) { base.DbContext.CommitTransaction(transaction); }
                return retorno;
            }
            catch (Exception ex)
            {
                if (!abreTransacao) { base.DbContext.RollbackTransaction(transaction); }
                // Any failure, the database's own errors included, is rewrapped with the kit
                // number in the message after the local transaction (if any) is rolled back.
                throw new BeltaroException(ex, "Falha ao pesquisar Kit peças com Kit: " + Kit, ex.Message);
            }
        }

        /// <summary>
        /// Saves one item coming from the selection screen as a kit part, inserting it or updating
        /// the existing row depending on insereNovo. A null kit code becomes 0, which makes the
        /// insert path fail its kit check with status 412.
        /// </summary>
        public void GravarPecPecaKit(SelPecaPaiInsereNaSelecaoModel dadosDoItem, Boolean insereNovo)
        {
            // Quantity and unit value are converted with Convert.ToDecimal, so whatever numeric or
            // string form the selection model holds must be convertible, or the conversion throws
            // before any SQL runs.
            var pecPecasKitModel = new PecPecasKitModel
            {
                Kit = dadosDoItem.dadosOrigem.parametrosSelecao.CodigoKit ?? 0,
                Empresa = dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa,
                ItemEstoque = dadosDoItem.dadosDoItem.ItemEstoque,
                Quantidade = Convert.ToDecimal(dadosDoItem.dadosDoItem.Quantidade),
                ValUnitario = Convert.ToDecimal(dadosDoItem.dadosDoItem.ValorUnitario),
            };
            if (insereNovo)
            {
                IncluiPecasKit(pecPecasKitModel);
            }
            else
            {
                // The filter carries the same key as the new values, so the update rewrites the
                // row in place rather than moving it to another kit or item.
                var pecPecasKitModelFiltro = new PecPecasKitModel
                {
                    Kit = dadosDoItem.dadosOrigem.parametrosSelecao.CodigoKit ?? 0,
                    Empresa = dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa,
                    ItemEstoque = dadosDoItem.dadosDoItem.ItemEstoque,
                };
                // completo is false here, so only the key, quantity and unit value columns change;
                // the discount, package and coefficient columns keep their stored values.
                AlteraRegistroPecPecasKit(pecPecasKitModel, pecPecasKitModelFiltro, false);
            }

        }

        /// <summary>
        /// Updates one kit part located by the key in identificadorRegistro and returns a message
        /// string rather than a row count. Because the SET clause also writes KIT, EMPRESA and
        /// ITEM_ESTOQUE, this can move a row to a new key.
        /// </summary>
        public string AlteraRegistroPecPecasKit(PecPecasKitModel registro, PecPecasKitBaseModel identificadorRegistro, Boolean completo = true, IDbTransaction transaction = null)
        {
            var consulta = @"UPDATE PEC_PECAS_KIT SET 
						KIT = :Kit,
						EMPRESA = :Empresa,
						ITEM_ESTOQUE = :ItemEstoque,
						QUANTIDADE = :Quantidade,
						VAL_UNITARIO = :ValUnitario ";

            // With completo true, four more columns are written; callers that pass false keep
            // those columns as they are.
            if (completo)
            {
                consulta += @", 
                        VAL_DESCONTO_MPS = :ValDescontoMps,
                        CODIGO_PACOTE = :CodigoPacote,
                        PER_DESCONTO = :PerDesconto,
                        COEFICIENTE = :Coeficiente";
            }
            // The WHERE clause uses the Original* parameters, which are bound from the
            // PecPecasKitUpdateModel built from both the new values and the identifier.
            consulta += @" WHERE KIT = :OriginalKit
					    AND EMPRESA = :OriginalEmpresa
					    AND ITEM_ESTOQUE = :OriginalItemEstoque";

            try
            {
                // Zero affected rows is not an error: it yields the "nothing updated" message, and
                // the caller must check that text to tell the two outcomes apart.
                if (DbContext.Execute(consulta, new PecPecasKitUpdateModel(registro, identificadorRegistro), transaction, true) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // Database errors become a 412 exception whose message has the full exception text
                // appended, stack trace included.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_PECAS_KIT'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Inserts a single kit part outside any transaction and then logs the insertion. A zero
        /// company or kit is rejected first; the item and the values are not checked.
        /// </summary>
        public void IncluiPecasKit(PecPecasKitModel model)
        {
            if (model.Empresa == 0) { throw new BeltaroException("Nenhuma Empresa informada!", null, 412); }
            if (model.Kit == 0) { throw new BeltaroException("Nenhum kit informado!", null, 412); }

            // COEFICIENTE is not part of this insert, so new rows get whatever the table supplies
            // for that column.
            var consulta = @"INSERT INTO PEC_PECAS_KIT 
                                 (KIT,
                                  EMPRESA,
                                  ITEM_ESTOQUE,
                                  QUANTIDADE,
                                  VAL_UNITARIO,
                                  VAL_DESCONTO_MPS,
                                  CODIGO_PACOTE,
                                  PER_DESCONTO)
                             VALUES
                                  (:Kit,
                                   :Empresa,
                                   :ItemEstoque,
                                   :Quantidade,
                                   :ValUnitario,
                                   :ValDescontoMps,
                                   :CodigoPacote,
                                   :PerDesconto)";

            // Runs without a transaction, so if the log write below fails the row stays inserted.
            DbContext.Execute(consulta, model);

            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // The log key joins kit, company and item with dashes; kit 7, company 1 and item 1234
            // give "7-1-1234". The model is passed as both the before and the after image.
            funcoesGerais.GravaLogAlteracao(model.Empresa,
                                            1,
                                            "I",
                                            "PEC_PECAS_KIT",
                                            $"{model.Kit}-{model.Empresa}-{model.ItemEstoque}",
                                            model,
                                            model);
        }

        /// <summary>
        /// Copies a list of parts into the kit numbered ProximoNumero, ignoring each item's own Kit
        /// value. It returns true only when at least one row was processed; a null or empty list
        /// inserts nothing and returns false.
        /// </summary>
        public bool InserirPecasKitList(List<PecPecasKitPecItemEstoqueRequest> ListModel, int ProximoNumero, IDbTransaction transaction = null)
        {
            bool retorno = false;
            var abreTransacao = transaction != null;
            if (!abreTransacao) { transaction = base.DbContext.BeginTrasaction(); }
            try
            {
                // The commit sits inside this branch, so a self-opened transaction is committed
                // only when the list had items.
                if (ListModel != null && ListModel.Count > 0)
                {
                    foreach (var item in ListModel)
                    {
                        // Only six columns are written here; discount amount, package code and
                        // coefficient are left to the table.
                        var consulta = @" insert into PEC_PECAS_KIT (KIT, 
                                                EMPRESA, 
                                                ITEM_ESTOQUE, 
                                                QUANTIDADE, 
                                                VAL_UNITARIO, 
                                                PER_DESCONTO) 
                                values (
                                    :Kit,
                                    :Empresa,
                                    :ItemEstoque,
                                    :Quantidade,
                                    :ValUnitario,
                                    :PerDesconto)";

                        // One statement per item; a failure on any item rolls back all earlier
                        // inserts of a self-opened transaction, while a caller's transaction is
                        // left for the caller to roll back.
                        base.DbContext.ExecuteCommand(consulta, new { Kit = ProximoNumero, item.Empresa, item.ItemEstoque, item.Quantidade, item.ValUnitario, item.PerDesconto }, transaction);
                    }

                    if (!abreTransacao) { base.DbContext.CommitTransaction(transaction); }
                    retorno = true;
                }

            }
            catch (Exception ex)
            {
                if (!abreTransacao) { base.DbContext.RollbackTransaction(transaction); }
                throw new BeltaroException(ex, "Falha ao gravar registro na tabela PEC_PECAS_KIT", ex.Message);
            }
            return retorno;
        }

        /// <summary>
        /// Deletes one kit part and, when asked, the matching item-selection entry, all in one
        /// transaction that this method owns. The change log is written only when a row was
        /// actually deleted.
        /// </summary>
        public Boolean DeletePecasKit(DeletePecasKitModel filtro)
        {
            Boolean retorno = false;
            if (filtro.Empresa == 0) { throw new BeltaroException("Nenhuma Empresa informada!", null, 412); }
            if (filtro.Kit == 0) { throw new BeltaroException("Nenhum kit informado!", null, 412); }
            if (filtro.ItemEstoque == 0) { throw new BeltaroException("Nenhum ItemEstoque informado!", null, 412); }

            DbTransaction transaction = base.DbContext.BeginTrasaction();
            try
            {
                var filtroModel = new PecPecasKitModel { Empresa = filtro.Empresa, Kit = filtro.Kit, ItemEstoque = filtro.ItemEstoque };
                // Reads the row before deleting it so the log can record its prior state; it can
                // come back empty when the part does not exist.
                var pecPecasKit = ObterPecasKit(filtroModel, transaction);
                
                string consultaExcluirPecas = @"delete from PEC_PECAS_KIT 
                             where
                                 KIT = :Kit and
                                 EMPRESA = :Empresa and
                                 ITEM_ESTOQUE = :ItemEstoque";

                retorno = base.DbContext.Execute(consultaExcluirPecas, new { filtro.Kit, filtro.Empresa, filtro.ItemEstoque }, transaction) > 0;


                // The selection entry is removed even when the delete matched no row, so the
                // selection can be cleared for parts already gone from the table.
                if (filtro.ExcluiListaSelecionada)
                {
                    // These checks run inside the transaction, so a missing revenda or index rolls
                    // back the delete above and surfaces rewrapped as "Erro ao excluir peça do
                    // kit!".
                    if (filtro.Revenda == 0) { throw new BeltaroException("Nenhuma revenda informada!", null, 412); }
                    if (filtro.IndiceItem == 0) { throw new BeltaroException("Nenhum indice tem informado!", null, 412); }

                    var origemRequest = new SelPecaPaiConfiguraOrigemModel();
                    origemRequest.configuracaoOrigem = new IdentificadorBaseAtendimentoModel();
                    origemRequest.configuracaoOrigem.Empresa = filtro.Empresa;
                    origemRequest.configuracaoOrigem.Revenda = filtro.Revenda;
                    origemRequest.configuracaoOrigem.Usuario = filtro.Usuario;
                    // The nullable origin code is turned into an int through its string form; when
                    // it has no value, 35 is used.
                    origemRequest.configuracaoOrigem.CodigoOrigem = filtro.CodigoOrigem.HasValue ? int.Parse(filtro.CodigoOrigem.ToString()) : 35; //codigoOrigem relativo a opção de menu kit diagnostico
                    origemRequest.parametrosSelecao = new ParametrosSelecaoPecasModel();
                    origemRequest.parametrosSelecao.Empresa = filtro.Empresa;
                    origemRequest.parametrosSelecao.Revenda = filtro.Revenda;
                    origemRequest.parametrosSelecao.CodigoKit = filtro.Kit;
                    // The selection order is looked up from the company, revenda and kit, and then
                    // the entry at IndiceItem within that order is removed.
                    var ordemSelecao = selPecaPaiSelectionModulo.ObtemOrdemSelecao(origemRequest, transaction);

                    selPecaPaiSelectionModulo.ExcluiItemSelecionado(origemRequest.configuracaoOrigem, ordemSelecao, filtro.IndiceItem, transaction);
                }

                if (retorno)
                {
                    FuncoesGerais funcoesGerais = new FuncoesGerais(DbContext);
                    // The before image is the row read earlier and the after image is an empty
                    // model, which marks the row as removed.
                    funcoesGerais.GravaLogAlteracao(filtro.Empresa,
                                                    1,
                                                    "E",
                                                    "PEC_PECAS_KIT",
                                                    $"{filtro.Kit}-{filtro.Empresa}-{filtro.ItemEstoque}",
                                                    pecPecasKit,
                                                    new PecPecasKitModel(),
                                                    transaction);
                }

                // Commit happens only after the delete, the selection removal and the log all
                // succeed; any exception rolls back all three.
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException(ex, "Erro ao excluir peça do kit!", ex.Message);
            }
            return retorno;
        }

        /// <summary>
        /// Deletes one kit part and logs it like DeletePecasKit, but never touches the item
        /// selection.
        /// </summary>
        public Boolean DeleteDiagnosticoPecasKit(PecPecasKitBaseModel filtro)
        {
            Boolean retorno = false;
            if (filtro.Empresa == 0) { throw new BeltaroException("Nenhuma Empresa informada!", null, 412); }
            if (filtro.Kit == 0) { throw new BeltaroException("Nenhum kit informado!", null, 412); }
            if (filtro.ItemEstoque == 0) { throw new BeltaroException("Nenhum ItemEstoque informado!", null, 412); }

            DbTransaction transaction = base.DbContext.BeginTrasaction();
            try
            {
                var filtroModel = new PecPecasKitModel { Empresa = filtro.Empresa, Kit = filtro.Kit, ItemEstoque = filtro.ItemEstoque };
                // Captured before the delete for the log's before image.
                var pecPecasKit = ObterPecasKit(filtroModel, transaction);

                string consultaExcluirPecas = @"delete from PEC_PECAS_KIT 
                             where
                                 KIT = :Kit and
                                 EMPRESA = :Empresa and
                                 ITEM_ESTOQUE = :ItemEstoque";

                retorno = base.DbContext.Execute(consultaExcluirPecas, new { filtro.Kit, filtro.Empresa, filtro.ItemEstoque }, transaction) > 0;


                if (retorno)
                {
                    FuncoesGerais funcoesGerais = new FuncoesGerais();
                    funcoesGerais.GravaLogAlteracao(filtro.Empresa,
                                                    1,
                                                    "E",
                                                    "PEC_PECAS_KIT",
                                                    $"{filtro.Kit}-{filtro.Empresa}-{filtro.ItemEstoque}",
                                                    pecPecasKit,
                                                    new PecPecasKitModel(),
                                                    transaction);
                }
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);

                // Only the message is kept, and it is rethrown with status 412; the inner
                // exception is not attached.
                throw new BeltaroException(ex.Message, null, 412);
            }
            // The commit happens after the try block, once the delete and the log have both
            // completed without error.
            DbContext.CommitTransaction(transaction);

            return retorno;
        }
        /// <summary>
        /// Reads one kit part by company, kit and item, using the caller's transaction so it sees
        /// that transaction's state; its only callers here are the two delete methods.
        /// </summary>
        private PecPecasKitModel ObterPecasKit(PecPecasKitModel model, IDbTransaction transaction = null)
        {
            var consulta = @"SELECT 
                                KIT,
                                EMPRESA,
                                ITEM_ESTOQUE,
                                QUANTIDADE,
                                VAL_UNITARIO,
                                VAL_DESCONTO_MPS,
                                CODIGO_PACOTE,
                                PER_DESCONTO
                            FROM PEC_PECAS_KIT
                            WHERE EMPRESA = :Empresa 
                            AND KIT = :Kit 
                            AND ITEM_ESTOQUE = :ItemEstoque";

            return DbContext.Obter<PecPecasKitModel>(consulta, model, transaction);
        }

        /// <summary>
        /// Returns the kit's parts total and the parts-plus-services total. A zero company, revenda
        /// or kit is rejected with status 412 before any query runs.
        /// </summary>
        public AtualizaTotalPecasResponseModel AtualizaTotalPecas(AtualizaTotalPecasRequestModel filtro)
        {
            decimal customerCount;
            customerCount = 0;
            if (filtro.Empresa == 0) { throw new BeltaroException("Nenhuma empresa informada!", null, 412); }
            if (filtro.Revenda == 0) { throw new BeltaroException("Nenhuma revenda informada!", null, 412); }
            if (filtro.Kit == 0) { throw new BeltaroException("Nenhum kit informado!", null, 412); }

            customerCount = this.GetTotalPecas(filtro.Empresa, filtro.Kit, filtro.CalculaPreco);

            var modelPecKitServico = new PecKitServicoModulo();
            // The services total comes from PecKitServicoModulo, using the same price-mode flag as
            // the parts total.
            decimal customerCount2 = modelPecKitServico.GetTotalSerivicos(filtro.Empresa, filtro.Revenda, filtro.Kit, filtro.CalculaPreco);
            // TotalPecasServicos is the sum: a parts total of 25 and a services total of 40 give
            // 65.
            decimal customerCount3 = customerCount + customerCount2;

            return new AtualizaTotalPecasResponseModel
            {
                TotalPecas = customerCount,
                TotalPecasServicos = customerCount3
            };
        }

        /// <summary>
        /// Sums quantity times price over every part of the kit. The price is either the stored
        /// unit value or the stock item's current public price, depending on calculoPreco.
        /// </summary>
        public decimal GetTotalPecas(int empresa, int kit, char calculoPreco)
            {
                decimal valorTotPecas;
                valorTotPecas = 0;
                // 'P' and 'A' use the unit value kept on the kit row; parts with quantities 2 and
                // 1 at unit values 10 and 5 total 2×10 + 1×5 = 25.
                if (calculoPreco == 'P' || calculoPreco == 'A')
                {
                    var consulta = @"SELECT SUM(QUANTIDADE * VAL_UNITARIO) VALOR_TOTAL
                                FROM PEC_PECAS_KIT
                                WHERE EMPRESA = :Empresa
	                                AND KIT = :Kit";
                    valorTotPecas = DbContext.ExecuteScalar<decimal>(consulta, new { empresa, kit });
                }
                else
                {
                    // Any other code prices each part at its stock item's current public price;
                    // the join requires a matching item in the same company.
                    var consulta = @"SELECT SUM(PK.QUANTIDADE * PIE.PRECO_PUBLICO_ATUAL) VALOR_TOTAL
                                    FROM PEC_PECAS_KIT PK
                                    INNER JOIN PEC_ITEM_ESTOQUE PIE ON (
		                                    PIE.EMPRESA = PK.EMPRESA
		                                    AND PIE.ITEM_ESTOQUE = PK.ITEM_ESTOQUE
		                                    )
                                    WHERE PK.EMPRESA = :Empresa
	                                    AND PK.KIT = :Kit";

                    valorTotPecas = DbContext.ExecuteScalar<decimal>(consulta, new { empresa, kit });

                }
                return valorTotPecas;
            }

        /// <summary>
        /// Tells whether the given stock item is already a part of the kit for the company.
        /// </summary>
        public bool ExistePecaKit(int empresa, long kit, int itemEstoque)
        {
            //verifica se já existe o item de estoque informado na tabela PEC_PECAS_KIT

            var consulta = @"select KIT from PEC_PECAS_KIT 
                            where KIT = :kit
                              and EMPRESA = :empresa
                              and ITEM_ESTOQUE = :itemEstoque ";

            // KIT is read as a string, so the answer is true only when the query yields a
            // non-empty value.
            return !string.IsNullOrEmpty(base.DbContext.ExecuteScalar<string>(consulta, new { kit, empresa, itemEstoque }));

        }

        /// <summary>
        /// Overwrites quantity, unit value and coefficient of one kit part without a transaction,
        /// and then records the change date on the kit.
        /// </summary>
        public void AtualizaPecaKit(AtualizaPecaKitRequest request)
        {

            var consulta = @"update PEC_PECAS_KIT set
                             QUANTIDADE = :Quantidade,
                             VAL_UNITARIO = :ValUnitario,
                             COEFICIENTE = :Coeficiente
                            where
                             KIT = :Kit and
                             EMPRESA = :Empresa and
                             ITEM_ESTOQUE = :ItemEstoque ";

            // The result is not checked, so the kit's change date is updated below even when no
            // part row matched.
            base.DbContext.Execute(consulta, request);

            // The date uses DateTime.Now, the server's local time.
            new PecKitModulo().AlteraDtaUltimaAlteracao(request.Empresa, request.Kit, DateTime.Now);
        }

        /// <summary>
        /// Lists a kit's parts for the diagnostic screen, resolving each kit entry through
        /// PEC_ITEM_RELACAO to the stock item it relates to. pFiltro is bound directly, so it must
        /// supply Empresa, Kit and Revenda.
        /// </summary>
        public List<ObterListaKitPecasDiagnosticoResponseModel> ObterListaKitPecasDiagnostico(ObterListaKitPecasDiagnosticoRequestModel pFiltro, IDbTransaction transaction = null)
            {
                // The price comes from the price table that PEC_PARAMETRO names for the revenda;
                // when no such price row exists, COALESCE falls back to the item's
                // PRECO_PUBLICO_ATUAL.
                var consulta = @"SELECT TBR.EMPRESA Empresa
	                            ,TBR.ITEM_PUBLICO ItemPublico
	                            ,PK.KIT PkKit
	                            ,PK.EMPRESA PkEmpresa
	                            ,PK.ITEM_ESTOQUE PkItemEstoque
	                            ,PK.QUANTIDADE Quantidade
	                            ,IE.DES_ITEM_ESTOQUE DesItemEstoque
	                            ,IE.ITEM_EDICAO ItemEdicao
	                            ,IE.ITEM_ESTOQUE_PUB ItemEstoquePub
	                            ,coalesce((
			                            SELECT PRECO
			                            FROM PEC_TABELA_PRECO_ITEM ZZY
			                            INNER JOIN PEC_PARAMETRO PPZ ON (
					                            PPZ.EMPRESA = ZZY.EMPRESA
					                            AND PPZ.REVENDA = :Revenda
					                            AND PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA
					                            )
			                            WHERE ZZY.EMPRESA = IE.EMPRESA
				                            AND ZZY.ITEM_ESTOQUE = IE.ITEM_ESTOQUE
			                            ), IE.PRECO_PUBLICO_ATUAL) PrecoPublicoAtual
                            FROM PEC_ITEM_RELACAO TBR
	                            ,PEC_PECAS_KIT PK
	                            ,PEC_ITEM_ESTOQUE IE
                            WHERE PK.EMPRESA = TBR.EMPRESA
	                            AND PK.ITEM_ESTOQUE = TBR.ITEM_PUBLICO
	                            AND TBR.EMPRESA = IE.EMPRESA
	                            AND TBR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE
	                            AND PK.EMPRESA = :Empresa
	                            AND PK.KIT = :Kit";

                // The comma joins act as inner joins, so kit entries with no relation row or no
                // related stock item are left out of the list.
                return DbContext.ObterLista<ObterListaKitPecasDiagnosticoResponseModel>(consulta, pFiltro, transaction);
            }
    }
}
