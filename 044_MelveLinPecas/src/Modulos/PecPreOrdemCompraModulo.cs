/*
 * Maintains PEC_PRE_ORDEM_COMPRA, a per-empresa, per-revenda staging list of parts proposed for
 * purchase, and converts it into a purchase order or a quotation. Executar clears the list, runs
 * up to three candidate queries and hands each result to CadastraItens, which computes quantities,
 * demand status and package rounding before inserting or updating rows.
 * VisualizarListaPecPreOrdemCompra reads the list back with derived columns, and
 * CriaOrdemCompraExecutar and Cotar consume that view and then clear the list. Most methods take
 * an optional IDbTransaction that is passed into every query, while the entry points open, commit
 * and roll back their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using Microsoft.IdentityModel.Tokens;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.Faturamento.Modulo;
using MelveLin.GestaoMateriaisConsumo.Modulos;
using MelveLin.Seguranca.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Every query runs through the DbContext held by BaseModulo. Placeholders are written as :Name
    /// and are bound by name from the object passed with the SQL. That object is either an
    /// anonymous type, a model or filtro itself, so its property names must match the placeholders
    /// exactly or the binding fails.
    /// </summary>
    public class PecPreOrdemCompraModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the DbContext constructor with null. CriaOrdemCompraExecutar builds an
        /// instance this way for its final clearing call, so what context that instance queries
        /// through is decided by how BaseModulo handles a null argument.
        /// </summary>
        public PecPreOrdemCompraModulo() : this(null) { }

        public PecPreOrdemCompraModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns every staged row of one empresa and revenda. Each column is aliased to the
        /// PecPreOrdemCompraModel property of the same name so rows map onto the model by name. The
        /// anonymous object's members empresa and revenda bind to :empresa and :revenda. There is
        /// no ORDER BY, so row order is whatever the database returns.
        /// </summary>
        public List<PecPreOrdemCompraModel> ObterListaPecPreOrdemCompra(Int32 empresa, Int32 revenda, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
									EMPRESA Empresa,
									ITEM_ESTOQUE ItemEstoque,
									MARCA Marca,
									GRUPO Grupo,
									GRUPO_DESCONTO GrupoDesconto,
									ITEM_ESTOQUE_PUB ItemEstoquePub,
									DES_ITEM_ESTOQUE DesItemEstoque,
									PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
									PRECO_GARANTIA PrecoGarantia,
									ALIQUOTA_IPI AliquotaIpi,
									QTD_EMBALAGEM QtdEmbalagem,
									PESO_ITEM PesoItem,
									PRECO_CUSTO PrecoCusto,
									UNIDADE_MEDIDA UnidadeMedida,
									CATEGORIA Categoria,
									UTILIZACAO_ITEM UtilizacaoItem,
									DTA_PRECO_ATUAL DtaPrecoAtual,
									PRECO_ALTERNATIVO PrecoAlternativo,
									INDICE_DE_PRECO IndiceDePreco,
									PRECO_A_VISTA PrecoAVista,
									PRECO_PUBLICO_ANTER PrecoPublicoAnter,
									POSICAO_FISCAL PosicaoFiscal,
									PESO_EMBALAGEM PesoEmbalagem,
									SAZONAL Sazonal,
									DTA_DO_CADASTRO DtaDoCadastro,
									SITUACAO Situacao,
									CANCELADO_FABRICA CanceladoFabrica,
									ITEM_EDICAO ItemEdicao,
									ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
									DISPONIVEL Disponivel,
									TAXA_ESGOTAMENTO TaxaEsgotamento,
									QTD_RESERVA QtdReserva,
									QTD_PENDENTE QtdPendente,
									DEMANDA_ENTREGA DemandaEntrega,
									PONTO_REPOSICAO PontoReposicao,
									ESTOQUE_MEDIO EstoqueMedio,
									ESTOQUE_MAXIMO EstoqueMaximo,
									QTD_SUGERIDA QtdSugerida,
									QTD_MODIFICADA QtdModificada,
									STATUS Status,
									DEMANDA_MES01 DemandaMes01,
									DEMANDA_MES02 DemandaMes02,
									DEMANDA_MES03 DemandaMes03,
									DEMANDA_MES04 DemandaMes04,
									DEMANDA_MES05 DemandaMes05,
									DEMANDA_MES06 DemandaMes06,
									QTD_CONTABIL QtdContabil,
									QTD_ALOCADA QtdAlocada,
									PEDIDO Pedido,
									QTD_PENDENTE_PEDIDO QtdPendentePedido,
									CODIGO_INVERTIDO CodigoInvertido,
									REVENDA Revenda,
									DEMANDA_MESATUAL DemandaMesatual,
									QTD_CONFERENCIA QtdConferencia,
									QTD_PERDIDA QtdPerdida,
									ITEM_RAIZ_AGRUPADO ItemRaizAgrupado
								FROM PEC_PRE_ORDEM_COMPRA
									 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            
            return DbContext.ObterLista<PecPreOrdemCompraModel>(query, new { empresa, revenda}, transaction);
        }

        /// <summary>
        /// Looks up one staged row by the composite key EMPRESA, ITEM_ESTOQUE, REVENDA, read from
        /// identificadorRegistro's Empresa, ItemEstoque and Revenda properties. CadastraItens
        /// treats a null result as "not staged yet" and inserts; any other result leads to a full
        /// update through AlteraRegistroPecPreOrdemCompra.
        /// </summary>
        public PecPreOrdemCompraModel ObterRegistroPecPreOrdemCompra(PecPreOrdemCompraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
									EMPRESA Empresa,
									ITEM_ESTOQUE ItemEstoque,
									MARCA Marca,
									GRUPO Grupo,
									GRUPO_DESCONTO GrupoDesconto,
									ITEM_ESTOQUE_PUB ItemEstoquePub,
									DES_ITEM_ESTOQUE DesItemEstoque,
									PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
									PRECO_GARANTIA PrecoGarantia,
									ALIQUOTA_IPI AliquotaIpi,
									QTD_EMBALAGEM QtdEmbalagem,
									PESO_ITEM PesoItem,
									PRECO_CUSTO PrecoCusto,
									UNIDADE_MEDIDA UnidadeMedida,
									CATEGORIA Categoria,
									UTILIZACAO_ITEM UtilizacaoItem,
									DTA_PRECO_ATUAL DtaPrecoAtual,
									PRECO_ALTERNATIVO PrecoAlternativo,
									INDICE_DE_PRECO IndiceDePreco,
									PRECO_A_VISTA PrecoAVista,
									PRECO_PUBLICO_ANTER PrecoPublicoAnter,
									POSICAO_FISCAL PosicaoFiscal,
									PESO_EMBALAGEM PesoEmbalagem,
									SAZONAL Sazonal,
									DTA_DO_CADASTRO DtaDoCadastro,
									SITUACAO Situacao,
									CANCELADO_FABRICA CanceladoFabrica,
									ITEM_EDICAO ItemEdicao,
									ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
									DISPONIVEL Disponivel,
									TAXA_ESGOTAMENTO TaxaEsgotamento,
									QTD_RESERVA QtdReserva,
									QTD_PENDENTE QtdPendente,
									DEMANDA_ENTREGA DemandaEntrega,
									PONTO_REPOSICAO PontoReposicao,
									ESTOQUE_MEDIO EstoqueMedio,
									ESTOQUE_MAXIMO EstoqueMaximo,
									QTD_SUGERIDA QtdSugerida,
									QTD_MODIFICADA QtdModificada,
									STATUS Status,
									DEMANDA_MES01 DemandaMes01,
									DEMANDA_MES02 DemandaMes02,
									DEMANDA_MES03 DemandaMes03,
									DEMANDA_MES04 DemandaMes04,
									DEMANDA_MES05 DemandaMes05,
									DEMANDA_MES06 DemandaMes06,
									QTD_CONTABIL QtdContabil,
									QTD_ALOCADA QtdAlocada,
									PEDIDO Pedido,
									QTD_PENDENTE_PEDIDO QtdPendentePedido,
									CODIGO_INVERTIDO CodigoInvertido,
									REVENDA Revenda,
									DEMANDA_MESATUAL DemandaMesatual,
									QTD_CONFERENCIA QtdConferencia,
									QTD_PERDIDA QtdPerdida,
									ITEM_RAIZ_AGRUPADO ItemRaizAgrupado
								FROM PEC_PRE_ORDEM_COMPRA 
								WHERE 
									EMPRESA = :Empresa
								AND ITEM_ESTOQUE = :ItemEstoque
								AND REVENDA = :Revenda";

            return DbContext.Obter<PecPreOrdemCompraModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts one staged row, binding every :Name placeholder to the same-named property of
        /// registro. A zero row count is reported as a message rather than an error. Any database
        /// exception from Execute is not caught here and reaches the caller unchanged, which
        /// matters to CadastraItens and GravaItemPecPreOrdemCompra, whose own handlers decide how
        /// it is wrapped.
        /// </summary>
        public string CriaRegistroPecPreOrdemCompra(PecPreOrdemCompraModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO PEC_PRE_ORDEM_COMPRA (
									EMPRESA,
									ITEM_ESTOQUE,
									MARCA,
									GRUPO,
									GRUPO_DESCONTO,
									ITEM_ESTOQUE_PUB,
									DES_ITEM_ESTOQUE,
									PRECO_PUBLICO_ATUAL,
									PRECO_GARANTIA,
									ALIQUOTA_IPI,
									QTD_EMBALAGEM,
									PESO_ITEM,
									PRECO_CUSTO,
									UNIDADE_MEDIDA,
									CATEGORIA,
									UTILIZACAO_ITEM,
									DTA_PRECO_ATUAL,
									PRECO_ALTERNATIVO,
									INDICE_DE_PRECO,
									PRECO_A_VISTA,
									PRECO_PUBLICO_ANTER,
									POSICAO_FISCAL,
									PESO_EMBALAGEM,
									SAZONAL,
									DTA_DO_CADASTRO,
									SITUACAO,
									CANCELADO_FABRICA,
									ITEM_EDICAO,
									ITEM_ESTOQUE_ANTERIOR,
									DISPONIVEL,
									TAXA_ESGOTAMENTO,
									QTD_RESERVA,
									QTD_PENDENTE,
									DEMANDA_ENTREGA,
									PONTO_REPOSICAO,
									ESTOQUE_MEDIO,
									ESTOQUE_MAXIMO,
									QTD_SUGERIDA,
									QTD_MODIFICADA,
									STATUS,
									DEMANDA_MES01,
									DEMANDA_MES02,
									DEMANDA_MES03,
									DEMANDA_MES04,
									DEMANDA_MES05,
									DEMANDA_MES06,
									QTD_CONTABIL,
									QTD_ALOCADA,
									PEDIDO,
									QTD_PENDENTE_PEDIDO,
									CODIGO_INVERTIDO,
									REVENDA,
									DEMANDA_MESATUAL,
									QTD_CONFERENCIA,
									QTD_PERDIDA,
									ITEM_RAIZ_AGRUPADO)
									VALUES (
									:Empresa,
									:ItemEstoque,
									:Marca,
									:Grupo,
									:GrupoDesconto,
									:ItemEstoquePub,
									:DesItemEstoque,
									:PrecoPublicoAtual,
									:PrecoGarantia,
									:AliquotaIpi,
									:QtdEmbalagem,
									:PesoItem,
									:PrecoCusto,
									:UnidadeMedida,
									:Categoria,
									:UtilizacaoItem,
									:DtaPrecoAtual,
									:PrecoAlternativo,
									:IndiceDePreco,
									:PrecoAVista,
									:PrecoPublicoAnter,
									:PosicaoFiscal,
									:PesoEmbalagem,
									:Sazonal,
									:DtaDoCadastro,
									:Situacao,
									:CanceladoFabrica,
									:ItemEdicao,
									:ItemEstoqueAnterior,
									:Disponivel,
									:TaxaEsgotamento,
									:QtdReserva,
									:QtdPendente,
									:DemandaEntrega,
									:PontoReposicao,
									:EstoqueMedio,
									:EstoqueMaximo,
									:QtdSugerida,
									:QtdModificada,
									:Status,
									:DemandaMes01,
									:DemandaMes02,
									:DemandaMes03,
									:DemandaMes04,
									:DemandaMes05,
									:DemandaMes06,
									:QtdContabil,
									:QtdAlocada,
									:Pedido,
									:QtdPendentePedido,
									:CodigoInvertido,
									:Revenda,
									:DemandaMesatual,
									:QtdConferencia,
									:QtdPerdida,
									:ItemRaizAgrupado)";

            // Execute returns the affected row count; any positive count is reported as a
            // successful write.
            if (DbContext.Execute(query, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Rewrites every column of one staged row, key columns included, so a row can be moved to
        /// a different EMPRESA, ITEM_ESTOQUE or REVENDA. The SET clause takes its values from
        /// registro, while the WHERE clause uses the Original* placeholders. That is why both
        /// arguments are combined into a PecPreOrdemCompraUpdateModel: that object must expose
        /// identificadorRegistro's key as OriginalEmpresa, OriginalItemEstoque and OriginalRevenda.
        /// </summary>
        public string AlteraRegistroPecPreOrdemCompra(PecPreOrdemCompraModel registro, PecPreOrdemCompraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"UPDATE PEC_PRE_ORDEM_COMPRA SET 
						EMPRESA = :Empresa,
						ITEM_ESTOQUE = :ItemEstoque,
						MARCA = :Marca,
						GRUPO = :Grupo,
						GRUPO_DESCONTO = :GrupoDesconto,
						ITEM_ESTOQUE_PUB = :ItemEstoquePub,
						DES_ITEM_ESTOQUE = :DesItemEstoque,
						PRECO_PUBLICO_ATUAL = :PrecoPublicoAtual,
						PRECO_GARANTIA = :PrecoGarantia,
						ALIQUOTA_IPI = :AliquotaIpi,
						QTD_EMBALAGEM = :QtdEmbalagem,
						PESO_ITEM = :PesoItem,
						PRECO_CUSTO = :PrecoCusto,
						UNIDADE_MEDIDA = :UnidadeMedida,
						CATEGORIA = :Categoria,
						UTILIZACAO_ITEM = :UtilizacaoItem,
						DTA_PRECO_ATUAL = :DtaPrecoAtual,
						PRECO_ALTERNATIVO = :PrecoAlternativo,
						INDICE_DE_PRECO = :IndiceDePreco,
						PRECO_A_VISTA = :PrecoAVista,
						PRECO_PUBLICO_ANTER = :PrecoPublicoAnter,
						POSICAO_FISCAL = :PosicaoFiscal,
						PESO_EMBALAGEM = :PesoEmbalagem,
						SAZONAL = :Sazonal,
						DTA_DO_CADASTRO = :DtaDoCadastro,
						SITUACAO = :Situacao,
						CANCELADO_FABRICA = :CanceladoFabrica,
						ITEM_EDICAO = :ItemEdicao,
						ITEM_ESTOQUE_ANTERIOR = :ItemEstoqueAnterior,
						DISPONIVEL = :Disponivel,
						TAXA_ESGOTAMENTO = :TaxaEsgotamento,
						QTD_RESERVA = :QtdReserva,
						QTD_PENDENTE = :QtdPendente,
						DEMANDA_ENTREGA = :DemandaEntrega,
						PONTO_REPOSICAO = :PontoReposicao,
						ESTOQUE_MEDIO = :EstoqueMedio,
						ESTOQUE_MAXIMO = :EstoqueMaximo,
						QTD_SUGERIDA = :QtdSugerida,
						QTD_MODIFICADA = :QtdModificada,
						STATUS = :Status,
						DEMANDA_MES01 = :DemandaMes01,
						DEMANDA_MES02 = :DemandaMes02,
						DEMANDA_MES03 = :DemandaMes03,
						DEMANDA_MES04 = :DemandaMes04,
						DEMANDA_MES05 = :DemandaMes05,
						DEMANDA_MES06 = :DemandaMes06,
						QTD_CONTABIL = :QtdContabil,
						QTD_ALOCADA = :QtdAlocada,
						PEDIDO = :Pedido,
						QTD_PENDENTE_PEDIDO = :QtdPendentePedido,
						CODIGO_INVERTIDO = :CodigoInvertido,
						REVENDA = :Revenda,
						DEMANDA_MESATUAL = :DemandaMesatual,
						QTD_CONFERENCIA = :QtdConferencia,
						QTD_PERDIDA = :QtdPerdida,
						ITEM_RAIZ_AGRUPADO = :ItemRaizAgrupado
					WHERE
						EMPRESA = :OriginalEmpresa
					AND ITEM_ESTOQUE = :OriginalItemEstoque
					AND REVENDA = :OriginalRevenda";

            // Any exception from Execute is rethrown as a BeltaroException with status 500. Its
            // message appends the full text of the original exception to a hint about the table
            // being in use or a linked foreign key.
            try
            {
                // A zero count means no row matched the original key; this is reported as a
                // message, not as an error, so callers must check the returned text if they need
                // to know.
                if (DbContext.Execute(query, new PecPreOrdemCompraUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'PEC_PRE_ORDEM_COMPRA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 500);
            }
        }

        /// <summary>
        /// Deletes one staged row by its three-part key. A PecPreOrdemCompraModel is used only as a
        /// parameter object: the query reads Empresa, ItemEstoque and Revenda, so the other
        /// default-valued properties play no part. Zero matches returns a message instead of
        /// failing, so ExcluiListaPecPreOrdemCompra does not stop on a key that is already gone.
        /// </summary>
        public string ExcluiRegistroPecPreOrdemCompra(Int32 Empresa, Int32 ItemEstoque, Int32 Revenda, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM PEC_PRE_ORDEM_COMPRA WHERE EMPRESA = :Empresa
					AND ITEM_ESTOQUE = :ItemEstoque
					AND REVENDA = :Revenda";

            try
            {
                var excluidos = DbContext.Execute(query, new PecPreOrdemCompraModel() { Empresa = Empresa, ItemEstoque = ItemEstoque, Revenda = Revenda }, transaction);

                // For example, a key present once returns "1 registro(s) excluído(s) com sucesso".
                if (excluidos > 0)
                    return excluidos.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                // Failures become a BeltaroException with status 500 carrying e.ToString().
                // Callers in this class that catch Exception wrap it again, so the final message
                // can contain the table text twice.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'PEC_PRE_ORDEM_COMPRA'." + e.ToString(), null, 500);
            }
        }

        /// <summary>
        /// Clears the whole staging list of one empresa and revenda, regardless of item. Executar
        /// calls it first so the candidate queries, which skip items already staged, start from an
        /// empty list. CriaOrdemCompraExecutar and Cotar call it last to discard the list they have
        /// just converted. An already empty list only produces the "Nenhum registro" message.
        /// </summary>
        public string ExcluiPecPreOrdemCompra(Int32 Empresa, Int32 Revenda, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM PEC_PRE_ORDEM_COMPRA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda";

            try
            {
                // ItemEstoque is left at its default because the DELETE has no :ItemEstoque
                // placeholder and never reads it.
                var excluidos = DbContext.Execute(query, new PecPreOrdemCompraModel() { Empresa = Empresa, Revenda = Revenda }, transaction);

                if (excluidos > 0)
                    return excluidos.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela 'PEC_PRE_ORDEM_COMPRA'." + e.ToString(), null, 500);
            }
        }

        /// <summary>
        /// Deletes a chosen subset of staged rows in one transaction: either all listed keys are
        /// removed and committed, or the first failure rolls everything back. The per-item messages
        /// from ExcluiRegistroPecPreOrdemCompra are discarded. As a result, an empty list, or a
        /// list whose keys match nothing, still commits and returns the success text.
        /// </summary>
        public string ExcluiListaPecPreOrdemCompra(List<PecPreOrdemCompraBaseModel> ListaPecPreOrdemCompra)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                foreach (PecPreOrdemCompraBaseModel PecPreOrdemCompra in ListaPecPreOrdemCompra)
                {
                    // Passing the transaction down makes every delete part of the single unit of
                    // work that is committed or rolled back below.
                    this.ExcluiRegistroPecPreOrdemCompra(PecPreOrdemCompra.Empresa, PecPreOrdemCompra.ItemEstoque, PecPreOrdemCompra.Revenda, transaction);
                }
                DbContext.FazCommit(transaction);
                return "Registro(s) excluído(s) com sucesso";
            }
            catch (Exception e)
            {
                // This handler also catches the BeltaroException thrown by
                // ExcluiRegistroPecPreOrdemCompra, after rolling back, so the rethrown message
                // embeds the inner exception's full text, including its own table message.
                DbContext.FazRollback(transaction);
                throw new BeltaroException($"Erro ao excluir registro na tabela 'PEC_PRE_ORDEM_COMPRA'." + e.ToString(), null, 500);
            }
        }

        /// <summary>
        /// Reads the staged list back for display and for the conversion methods. It adds location,
        /// ABC and XYZ classes, mean demand, weight, economic lot and factory reference, plus
        /// values derived in SQL and one derived in C#. promocaoDraroro switches the
        /// PEC_ITEM_REVENDA join to LEFT because ObterListaPreOrdemCompraDraroro stages items that
        /// have no PEC_ITEM_REVENDA row for this revenda, and an INNER join would hide them. Every
        /// row comes back with Selecionado set to 'S'.
        /// </summary>
        public List<VisualizarCalculaOrdemCompraRequest> VisualizarListaPecPreOrdemCompra(Int32 empresa, Int32 revenda, bool promocaoDraroro, IDbTransaction transaction = null)
        {
            // Calls to the CUSTO_REPOS scalar function need a schema prefix on SQL Server, so
            // "dbo." is inserted there and nothing on any other database.
            var paramBanco = DbContext.IsSqlServer() ? "dbo." : "";
            string innerOuLeft = promocaoDraroro ? "LEFT" : "INNER";
            // Empresa and revenda are pasted into the CUSTO_REPOS call as its leading literal
            // arguments: empresa 1 and revenda 3 give CUSTO_REPOS(1,3, POC.ITEM_ESTOQUE). The call
            // is wrapped in SELECT DISTINCT over GER_DBVERSAO rows with a non-null VERSAO. Every
            // such row yields the same value for a given item, and DISTINCT collapses them into
            // the single row a scalar subquery may return. PrecoReposicaoQtd repeats the call and
            // multiplies by QTD_MODIFICADA.
            string temp = (empresa.ToString() + "," + revenda.ToString() + ",");
            // An alternative's availability is FormulasGerais.FormulaDisponivelOficina with NULL
            // read as 0, cast to numeric(15,2), and summed over every PEC_ITEM_ALTERNATIVO row
            // that references the staged item. QtdSugeridaAlternativo uses that sum three times.
            // Suggested 10 with 4 available in alternatives gives 10 - 4 = 6; with 12 available it
            // gives 0. With no alternative rows the SUM is NULL, the < test is not true and the
            // ELSE yields 0.
            string qtdDisponivelSuggAlternativo = $" CAST(COALESCE({FormulasGerais.FormulaDisponivelOficina},0) as numeric(15,2)) ";

            // DiasSuprimento is DISPONIVEL / DEMANDA_MEDIA * 30; for example, 15 available with a
            // mean demand of 45 gives 10.00. It is 0 unless both values are positive, which also
            // keeps the division away from zero. PesoXQtdSugerida multiplies QTD_MODIFICADA, not
            // QTD_SUGERIDA, by the item weight, and is 0 unless both are positive.
            // PEC_ITEM_ESTOQUE is LEFT joined, so a staged item missing there still appears with
            // null weight and lot fields. Rows are ordered by ITEM_ESTOQUE_PUB.
            var query = $@"SELECT POC.EMPRESA Empresa,
							   POC.REVENDA Revenda,
							   POC.ITEM_ESTOQUE ItemEstoque,
							   POC.ITEM_ESTOQUE_PUB ItemEstoquePub,
							   POC.CODIGO_INVERTIDO CodigoInvertido,
							   POC.DES_ITEM_ESTOQUE DesItemEstoque,
							   POC.MARCA Marca,
							   POC.GRUPO Grupo,
							   POC.GRUPO_DESCONTO GrupoDesconto,
							   PIR.CLASS_ABC ClassAbc,
							   PIR.CLASS_XYZ ClassXyz,
							   PIR.DEMANDA_MEDIA DemandaMedia,
							   PIE.PESO_ITEM PesoItem,
							   PIE.LOTE_ECONOMICO LoteEconomico,
							   PIE.CODIGO_REFERENCIA_FABRICA CodigoReferenciaFabrica,
							   CASE 
								  WHEN (POC.DISPONIVEL > 0) AND (PIR.DEMANDA_MEDIA > 0) THEN CAST(((POC.DISPONIVEL / PIR.DEMANDA_MEDIA) * 30) AS DECIMAL(16,2))
								  ELSE 0 
							   END DiasSuprimento,
							   (SELECT SUM({qtdDisponivelSuggAlternativo})
							    FROM PEC_ITEM_REVENDA PIR 
							    INNER JOIN PEC_ITEM_ALTERNATIVO PIA ON PIR.EMPRESA = PIA.EMPRESA 
																	AND PIR.ITEM_ESTOQUE = PIA.ITEM_ESTOQUE 
							    WHERE PIR.EMPRESA = POC.EMPRESA 
							      AND PIR.REVENDA = POC.REVENDA 
							      AND PIA.ITEM_ESTOQUE_REFERENCIADO = POC.ITEM_ESTOQUE) QtdDisponivelAlternativo,
							   PIR.LOCACAO_ZONA Zona,
							   PIR.LOCACAO_RUA Rua,
							   PIR.LOCACAO_ESTANTE Estante,
							   PIR.LOCACAO_PRATELEIRA Prateleira,
							   PIR.LOCACAO_NUMERO Numero,
							   CASE 
							      WHEN (SELECT SUM({qtdDisponivelSuggAlternativo})
										FROM PEC_ITEM_REVENDA PIR 
										INNER JOIN PEC_ITEM_ALTERNATIVO PIA ON PIR.EMPRESA = PIA.EMPRESA
																			AND PIR.ITEM_ESTOQUE = PIA.ITEM_ESTOQUE
										WHERE PIR.EMPRESA = POC.EMPRESA 
										  AND PIR.REVENDA = POC.REVENDA 
										  AND PIA.ITEM_ESTOQUE_REFERENCIADO = POC.ITEM_ESTOQUE) < POC.QTD_SUGERIDA THEN 
										POC.QTD_SUGERIDA - (SELECT SUM({qtdDisponivelSuggAlternativo})
															FROM PEC_ITEM_REVENDA PIR 
															INNER JOIN PEC_ITEM_ALTERNATIVO PIA ON PIR.EMPRESA = PIA.EMPRESA 
																								AND PIR.ITEM_ESTOQUE = PIA.ITEM_ESTOQUE 
															WHERE PIR.EMPRESA = POC.EMPRESA 
															  AND PIR.REVENDA = POC.REVENDA 
															  AND PIA.ITEM_ESTOQUE_REFERENCIADO = POC.ITEM_ESTOQUE) 
								   ELSE 0 
							   END QtdSugeridaAlternativo,
							   (SELECT DISTINCT {paramBanco}CUSTO_REPOS({temp} POC.ITEM_ESTOQUE)                
							    FROM GER_DBVERSAO                                                  
							    WHERE VERSAO IS NOT NULL) PrecoReposicao, 
							   (SELECT DISTINCT {paramBanco}CUSTO_REPOS({temp} POC.ITEM_ESTOQUE)                
							    FROM GER_DBVERSAO                                                  
							    WHERE VERSAO IS NOT NULL) * POC.QTD_MODIFICADA PrecoReposicaoQtd, 
							   POC.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
							   POC.DTA_DO_CADASTRO DtaCadastro,
							   POC.TAXA_ESGOTAMENTO TaxaEsgotamento,
							   POC.DISPONIVEL Disponivel,
							   POC.QTD_RESERVA QtdReserva,
							   POC.PONTO_REPOSICAO PontoReposicao,
							   POC.ESTOQUE_MEDIO EstoqueMedio,
							   POC.ESTOQUE_MAXIMO EstoqueMaximo,
							   POC.QTD_EMBALAGEM QtdEmbalagem,
							   POC.QTD_SUGERIDA QtdSugerida,
							   POC.QTD_MODIFICADA QtdModificada,
							   POC.STATUS Status,
							   POC.DEMANDA_MES01 DemandaMes01,
							   POC.DEMANDA_MES02 DemandaMes02,
							   POC.DEMANDA_MES03 DemandaMes03,
							   POC.DEMANDA_MES04 DemandaMes04,
							   POC.DEMANDA_MES05 DemandaMes05,
							   POC.DEMANDA_MES06 DemandaMes06,
							   POC.DEMANDA_MESATUAl DemandaMesAtual,
							   POC.QTD_CONTABIL QtdContabil,
							   POC.QTD_ALOCADA QtdAlocada,
							   POC.PEDIDO Pedido,
							   POC.QTD_PENDENTE_PEDIDO QtdPendentePedido,							   
							   POC.QTD_CONFERENCIA QtdConferencia,
							   POC.QTD_PERDIDA QtdPerdida,
							   POC.PRECO_GARANTIA PrecoGarantia,
							   POC.ALIQUOTA_IPI AliquotaIpi,
							   POC.PRECO_CUSTO PrecoCusto,
							   POC.UNIDADE_MEDIDA UnidadeMedida,
							   POC.CATEGORIA Categoria,
							   POC.UTILIZACAO_ITEM UtilizacaoItem,
							   POC.DTA_PRECO_ATUAL DtaPrecoAtual,
							   POC.PRECO_ALTERNATIVO PrecoAlternativo,
							   POC.INDICE_DE_PRECO IndiceDePreco,
							   POC.PRECO_A_VISTA PrecoAVista,
							   POC.PRECO_PUBLICO_ANTER PrecoPublicoAnter,
							   POC.POSICAO_FISCAL PosicaoFiscal,
							   POC.PESO_EMBALAGEM PesoEmbalagem,
							   POC.SAZONAL Sazonal,
							   POC.SITUACAO Situacao,
							   POC.CANCELADO_FABRICA CanceladoFabrica,
							   POC.ITEM_EDICAO ItemEdicao,
							   POC.ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
							   POC.QTD_PENDENTE QtdPendente,
							   POC.DEMANDA_ENTREGA DemandaEntrega,
							   POC.ITEM_RAIZ_AGRUPADO ItemRaizAgrupado,
                               CASE 
                                 WHEN POC.QTD_MODIFICADA > 0 AND PIE.PESO_ITEM > 0 THEN CAST(POC.QTD_MODIFICADA * PIE.PESO_ITEM AS DECIMAL(16,2))
                                 ELSE 0
                               END PesoXQtdSugerida,
							   'S' Selecionado
						FROM PEC_PRE_ORDEM_COMPRA POC
						{innerOuLeft} JOIN PEC_ITEM_REVENDA PIR ON (POC.EMPRESA = PIR.EMPRESA 
																	AND POC.REVENDA = PIR.REVENDA 
																	AND POC.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
						LEFT JOIN (SELECT EMPRESA, ITEM_ESTOQUE, PESO_ITEM, LOTE_ECONOMICO, CODIGO_REFERENCIA_FABRICA       
								   FROM PEC_ITEM_ESTOQUE) PIE ON (POC.EMPRESA = PIE.EMPRESA        
																  AND POC.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						WHERE POC.EMPRESA = :empresa 
						  AND POC.REVENDA = :revenda 
						ORDER BY POC.ITEM_ESTOQUE_PUB ";

            // The anonymous object's empresa and revenda members bind the two placeholders. The
            // loop below then fills QtdAjustadaEmbalagem, which the SQL does not return.
            var resultadoQuery = DbContext.ObterLista<VisualizarCalculaOrdemCompraRequest>(query, new { empresa, revenda }, transaction);
            foreach (var item in resultadoQuery)
            {
                // QtdAjustadaEmbalagem is the number of packages, rounded up. For 25 units in
                // packages of 10, Truncate gives 2 and the remainder 5 is positive, so the result
                // is 3; for 20 in packages of 10 the result stays 2. A package size of 1 or less,
                // or a QtdModificada of 0 or less, sets it to 1.
                if (item.QtdEmbalagem > 1 && item.QtdModificada > 0)
                {
                    item.QtdAjustadaEmbalagem = Math.Truncate(item.QtdModificada / item.QtdEmbalagem);
                    if ((item.QtdModificada % item.QtdEmbalagem) > 0)
                        item.QtdAjustadaEmbalagem++;
                }
                else
                    item.QtdAjustadaEmbalagem = 1;
            }
            return resultadoQuery;
        }

        /// <summary>
        /// Returns the screen's start-up flags for one empresa and revenda. BotaoCotar is true when
        /// either the GMA or the ICL product key is released for the empresa. Draroro is true only
        /// when the revenda's brand string equals DRARORO exactly. FornecedorDsh and ClasseFabrica
        /// compare the brand with == against the two literals that ObterListaPreOrdemCompra passes
        /// to FENLEMEXMarcas.VerificaMarca before adding its supplier filters. MostrarStatusDemanda
        /// mirrors the same parameter CadastraItens reads to decide whether to compute a demand
        /// status.
        /// </summary>
        public InicializaPreOrdemCompraModel InicializaTela(Int32 empresa, Int32 revenda)
        {
            PecParametroModulo pecParametroModulo = new PecParametroModulo();
            PecParametroEmissaoOrdemCompra parametro = pecParametroModulo.RetornaParametrosOrdemCompra(empresa, revenda);
            GerRevendaModulo gerRevenda = new GerRevendaModulo();
            string marcaRevenda = gerRevenda.ObterMarca(empresa, revenda);
            return new InicializaPreOrdemCompraModel
            {
                BotaoCotar = ChaveMelveLinModulo.ProdutoLiberado(empresa, "GMA") ||
                             ChaveMelveLinModulo.ProdutoLiberado(empresa, "ICL"),
                Draroro = marcaRevenda == "DRARORO",
                MostrarStatusDemanda = parametro.MostrarStatusDemanda == 'S',
                FornecedorDsh = marcaRevenda == "FORD",
                ClasseFabrica = marcaRevenda == "GM"
            };
        }

        /// <summary>
        /// Builds and runs the regular replenishment query for filtro.EmpresaAplicacao and
        /// filtro.RevendaAplicacao. Each optional filter becomes a SQL fragment, empty when unused,
        /// spliced into a fixed WHERE clause. Comma lists are split into the *BD properties of
        /// filtro itself, because filtro is the parameter object when no ListaGrupo is given.
        /// Candidates are active, unsubstituted, unblocked items with a PEC_ITEM_REVENDA row that
        /// are neither in an open purchase order nor already staged. Quantity columns return 0 or
        /// the promotion minimum, and CadastraItens computes the real suggestion.
        /// </summary>
        public List<PecPreOrdemCompraModel> ObterListaPreOrdemCompra(FiltroCalculaOrdemCompraRequest filtro, IDbTransaction transaction = null)
        {
            // scriptSql tells FENLEMEXUtils.DataHoraPSql which dialect to render date literals in;
            // any context that is not SQL Server is treated as Oracle.
            string scriptSql = base.DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            var funcoes = new FuncoesGerais();
            // The revenda's brand decides below whether the two supplier filters are allowed at
            // all.
            var marca = new GerRevendaModulo().ObterMarca(filtro.EmpresaAplicacao, filtro.RevendaAplicacao);

            var sql = "";
            var sqlParams = new MelveLin.Infra.Utils.DynamicParametersSQLModel();

            string categoria = "";
            if (!filtro.Categoria.IsNullOrEmpty())
            {
                // Category codes must be integers: "3,7" becomes [3, 7]. A non-numeric entry, or
                // an empty one as in "3,,7", makes int.Parse throw FormatException before any SQL
                // runs.
                filtro.CategoriaBD = filtro.Categoria.Split(',').Select(int.Parse).ToArray();
                categoria = " AND PIE.CATEGORIA IN :CategoriaBD ";
            }

            string grupoDesconto = "";
            if (!filtro.GrupoDesconto.IsNullOrEmpty())
            {
                // Discount groups stay strings; the IN :GrupoDescontoBD placeholder is bound to
                // the whole array stored on filtro.
                filtro.GrupoDescontoBD = filtro.GrupoDesconto.Split(',');
                grupoDesconto = " AND PIE.GRUPO_DESCONTO IN :GrupoDescontoBD ";
            }

            string fordFornecedorDsh = "";
            // The FornecedorDsh filter is added only when VerificaMarca accepts the revenda's
            // brand for the first literal and the filter text is non-empty. For any other brand
            // the field is ignored even when filled.
            if (FENLEMEXMarcas.VerificaMarca(marca, "FORD") && !filtro.FornecedorDsh.IsNullOrEmpty())
            {
                filtro.FornecedorDshBD = filtro.FornecedorDsh.Split(',');
                fordFornecedorDsh = " AND PIE.FORNECEDOR IN :FornecedorDshBD ";
            }

            string gmClasseFabrica = "";
            // ClasseFabrica follows the same pattern under the second brand literal, and its
            // values are also matched against PIE.FORNECEDOR.
            if (FENLEMEXMarcas.VerificaMarca(marca, "GM") && !filtro.ClasseFabrica.IsNullOrEmpty())
            {
                filtro.ClasseFabricaBD = filtro.ClasseFabrica.Split(',');
                gmClasseFabrica = " AND PIE.FORNECEDOR IN :ClasseFabricaBD ";
            }

            string filtroLoteEconomico = "";
            string filtroLoteEconomicoEmitidoDraroro = ""; //parametro para promoção
            // NaoLoteEconomico takes precedence over a LoteEconomico list: it keeps only items
            // with no economic lot and the list is not read at all. When a list is given and
            // promotions are on, the same lot codes also restrict the promotion join through
            // filtroLoteEconomicoEmitidoDraroro.
            if (filtro.NaoLoteEconomico)
                filtroLoteEconomico = " AND ( PIE.LOTE_ECONOMICO IS NULL) ";
            else if (!filtro.LoteEconomico.IsNullOrEmpty())
            {
                filtro.LoteEconomicoBD = filtro.LoteEconomico.Split(',');
                filtroLoteEconomico = " AND PIE.LOTE_ECONOMICO IN :LoteEconomicoBD ";
                if (filtro.PromocoesDraroro)
                    filtroLoteEconomicoEmitidoDraroro = " AND DRARORO.COD_LOTE IN :LoteEconomicoBD ";
            }

            // ClassificacaoAbc and ClassificacaoXyz are not split here; the IN placeholders bind
            // those filtro properties as they stand.
            string filtroClassificacaoABC = !filtro.ClassificacaoAbc.IsNullOrEmpty() ?
                " AND PIR.CLASS_ABC IN :ClassificacaoAbc " : "";

            string filtroClassificacaoXYZ = !filtro.ClassificacaoXyz.IsNullOrEmpty() ?
                " AND PIR.CLASS_XYZ IN :ClassificacaoXyz " : "";

            // With a ListaGrupo, CNPUtilsInfra.MontaSQLParametrosDinamicos builds a condition over
            // PIE.MARCA and PIE.GRUPO and returns both its SQL and a parameter collection. That
            // collection, not filtro, is then used to run the query, so it must supply every other
            // placeholder in the final SQL as well.
            if (!filtro.ListaGrupo.IsNullOrEmpty())
            {
                sqlParams = CNPUtilsInfra.MontaSQLParametrosDinamicos(sql, filtro, new List<string>() { "ListaGrupo" }, filtro.ListaGrupo, new List<string> { "PIE.MARCA", "PIE.GRUPO" });
                sql = " AND " + sqlParams.Sql;
            }

            // The availability expression is one of two FormulasGerais SQL formulas, chosen by
            // ItemEstoqueDisponivel, and is then optionally scaled by PctReducaoDisponivel. Above
            // 100 it is multiplied by (1-(100/100)); below -100 it is multiplied by
            // (1-(-100/100)). Any other value below 0 or above 0.009 is written into the text, so
            // 25 gives (formula) * (1-(25/100)). Values from 0 to 0.009 leave the formula
            // unscaled. The same expression feeds the Disponivel column and the reorder-point
            // test.
            string filtroDisponivelAdicional = filtro.ItemEstoqueDisponivel ? FormulasGerais.FormulaDisponivelOcQtdConfere : FormulasGerais.FormulaDisponivelOc;
            switch (filtro.PctReducaoDisponivel)
            {
                case > 100:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + ") * (1-(100/100)) ";
                    break;
                case < -100:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + ") * (1-(-100/100)) ";
                    break;
                case < 0 or > 0.009:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + $") * (1-({filtro.PctReducaoDisponivel.ToString()}/100)) ";
                    break;
                default:
                    break;
            }

            // The first day of the current month, built with DateTimeBeltaro; it is used only by
            // the case below that filters on PIR.DTA_PRIM_SAIDA.
            DateTime primeiroDiaMes = new DateTimeBeltaro(1, DateTime.Now.Month, DateTime.Now.Year).ToDateTime();
            string filtroMovimentacaoPercentual = "";
            // A second switch on the same PctReducaoDisponivel adds a condition for two exact
            // values. At 67, the already-scaled availability must be below a positive
            // PIR.QTD_RESERVA, or the reserve must be 0. At 78, PIR.DTA_PRIM_SAIDA must fall on or
            // after the first day of this month. Both values also go through the scaling above, so
            // at 67 the formula is multiplied by (1-(67/100)) before it is compared.
            switch (filtro.PctReducaoDisponivel)
            {
                case 67:
                    filtroMovimentacaoPercentual = $" AND (({filtroDisponivelAdicional} < PIR.QTD_RESERVA AND PIR.QTD_RESERVA > 0) OR (PIR.QTD_RESERVA = 0)) ";
                    break;
                case 78:
                    filtroMovimentacaoPercentual = $" AND PIR.DTA_PRIM_SAIDA >= {FENLEMEXUtils.DataHoraPSql(primeiroDiaMes, scriptSql)} ";
                    break;
                default:
                    break;
            }

            // With PromocoesDraroro, the query is inner-joined to promotion items whose lot
            // validity window contains the current moment, rendered as a literal by DataHoraPSql,
            // matching DRARORO.PN to PIE.ITEM_ESTOQUE_PUB. Items outside an active promotion are
            // dropped. An item in more than one matching promotion appears once per match, and
            // CadastraItens then updates the copy it staged first. QUANTIDADE_1 comes from
            // QTD_MINIMA_ATACADO.
            string filtroPromocoesDraroro =
                filtro.PromocoesDraroro ? $@" INNER JOIN (SELECT PLE.EMPRESA, PLE.COD_LOTE, HPI.PN, HPI.QTD_MINIMA_ATACADO QUANTIDADE_1
																			FROM PEC_LOTE_ECONOMICO PLE
																			INNER JOIN DRARORO_PROMOCAO HPR ON (PLE.EMPRESA = HPR.EMPRESA
																										AND PLE.COD_LOTE = HPR.COD_DIVULGACAO_COMERCIAL)
																			INNER JOIN DRARORO_PROMOCAO_ITEM HPI ON (HPI.EMPRESA = HPR.EMPRESA
																											AND HPI.SEQUENCIA_DIVULGACAO = HPR.SEQUENCIA_DIVULGACAO 
																											AND HPI.COD_DIVULGACAO_COMERCIAL = HPR.COD_DIVULGACAO_COMERCIAL 
																											AND HPI.MARCA = HPR.MARCA 
																											AND HPI.LOCAL_DMS = HPR.LOCAL_DMS) 
																			WHERE {FENLEMEXUtils.DataHoraPSql(DateTime.Now, scriptSql)} BETWEEN PLE.DTA_VALIDADE_INI_1 AND PLE.DTA_VALIDADE_FIM_1) DRARORO 
																				ON (DRARORO.EMPRESA = PIE.EMPRESA 
																					{filtroLoteEconomicoEmitidoDraroro}
																					AND DRARORO.PN = PIE.ITEM_ESTOQUE_PUB) " : "";

            string filtroDtaInicialVendaPeca = "";
            // The sales-period filter keeps only items invoiced in the window, on capas with
            // STATUS 'F' and transaction types with TIPO 'S' and SUBTIPO_TRANSACAO 'N'. It is
            // added only when the start date's text is non-empty. With no end date,
            // DTA_ENTRADA_SAIDA must equal the start date; otherwise it must lie between both
            // dates, inclusive. Each branch ends with the ")" that closes the IN subquery opened
            // above.
            if (!filtro.DtaInicialVendaPeca.ToString().IsNullOrEmpty())
            {
                filtroDtaInicialVendaPeca = @" AND PIR.ITEM_ESTOQUE IN ( SELECT DISTINCT FMI.ITEM_ESTOQUE 
																		  FROM FAT_MOVIMENTO_ITEM FMI 
																		  INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMI.EMPRESA = FMC.EMPRESA) 
																											AND (FMI.REVENDA = FMC.REVENDA) 
																											AND (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL) 
																											AND (FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL) 
																											AND (FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
																											AND (FMI.CONTADOR = FMC.CONTADOR) 
																		  INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) 
																		  WHERE FMC.EMPRESA = :EmpresaAplicacao
																			AND FMC.REVENDA = :RevendaAplicacao
																			AND FTT.TIPO = 'S'
																			AND FMC.STATUS = 'F'
																			AND FTT.SUBTIPO_TRANSACAO = 'N' ";
                filtroDtaInicialVendaPeca += filtro.DtaFinalVendaPeca.ToString().IsNullOrEmpty() ?
                    @" AND FMC.DTA_ENTRADA_SAIDA = " + FENLEMEXUtils.DataHoraPSql(filtro.DtaInicialVendaPeca, scriptSql) + " )" :
                    $" AND FMC.DTA_ENTRADA_SAIDA BETWEEN {FENLEMEXUtils.DataHoraPSql(filtro.DtaInicialVendaPeca, scriptSql)} AND {FENLEMEXUtils.DataHoraPSql(filtro.DtaFinalVendaPeca, scriptSql)} ) ";
            }

            string dasVendasPerdidas = "0";
            // QtdPerdida is the literal 0 unless a lost-sale start date is given. In that case it
            // sums PEC_VENDA_PERDIDA.QUANTIDADE for the item on that date, or between both dates
            // when an end date is present. COALESCE turns "no lost sales" into 0, and each branch
            // closes both the subquery and the COALESCE.
            if (!filtro.DtaInicialVendaPerdida.ToString().IsNullOrEmpty())
            {
                dasVendasPerdidas = @" COALESCE((SELECT SUM(PVP.QUANTIDADE) 
												FROM PEC_VENDA_PERDIDA PVP 
												WHERE PVP.EMPRESA = PIR.EMPRESA 
												  AND PVP.REVENDA = PIR.REVENDA 
												  AND PVP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE ";
                dasVendasPerdidas +=
                    filtro.DtaFinalVendaPerdida.ToString().IsNullOrEmpty() ?
                        @" AND PVP.DTA_VENDA_PERDIDA = " + FENLEMEXUtils.DataHoraPSql(filtro.DtaInicialVendaPerdida, scriptSql) + " ),0)" :
                        $" AND PVP.DTA_VENDA_PERDIDA BETWEEN {FENLEMEXUtils.DataHoraPSql(filtro.DtaInicialVendaPerdida, scriptSql)} AND {FENLEMEXUtils.DataHoraPSql(filtro.DtaFinalVendaPerdida, scriptSql)} ),0) ";
            }

            // In promotion mode, the promotion minimum is returned for both QtdSugerida and
            // QtdModificada, and CadastraItens keeps it. Otherwise 0 is returned and CadastraItens
            // replaces it with its own calculation.
            string adicionarQtdSugModificada = filtro.PromocoesDraroro ? " DRARORO.QUANTIDADE_1 " : " 0 ";

            // Outside promotion mode, an item qualifies only when its scaled availability is at or
            // below PIR.PONTO_REPOSICAO. When ItemReposicaoZero is also false, a reorder point of
            // 0 is excluded as well: an item with reorder point 0 and availability 0 passes the
            // first test but is removed by the second. In promotion mode neither condition
            // applies, so promotion items are taken regardless of stock.
            string itemReposicaoZero = !filtro.PromocoesDraroro ? $@" AND {filtroDisponivelAdicional} <= PIR.PONTO_REPOSICAO " : "";
            string filterSePesoZeroDispersela = !filtro.PromocoesDraroro && !filtro.ItemReposicaoZero ? " AND PIR.PONTO_REPOSICAO > 0 " : "";
            // DesItemEstoque is cut to its first 40 characters with a dialect-specific substring,
            // and PesoItem is capped at 99999. DemandaEntrega is PONTO_REPOSICAO minus
            // QTD_RESERVA, for example 8 - 3 = 5, and CadastraItens adds it to the suggestion.
            // Items in a PEC_ORDEM_COMPRA with SITUACAO 'N' or 'C', or already in
            // PEC_PRE_ORDEM_COMPRA, are excluded, so rows staged earlier in the same transaction
            // are not picked twice. ORDER BY 1,2 sorts by empresa and item.
            var query = $@" SELECT PIE.EMPRESA Empresa,
                                             PIE.ITEM_ESTOQUE ItemEstoque,                 
                                             PIE.MARCA Marca, 
                                             PIE.GRUPO Grupo, 
                                             PIE.GRUPO_DESCONTO GrupoDesconto,  
                                             PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                             {FENLEMEXUtils.MontaSubString("PIE.DES_ITEM_ESTOQUE", "1", "40", base.DbContext.IsOracle())} DesItemEstoque,
                                             PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual, 
                                             PIE.PRECO_GARANTIA PrecoGarantia,
                                             PIE.ALIQUOTA_IPI AliquotaIpi, 
                                             PIE.QTD_EMBALAGEM QtdEmbalagem,
                                             CASE WHEN PIE.PESO_ITEM > 99999 THEN 99999 ELSE PIE.PESO_ITEM END PesoItem, 
                                             PIE.PRECO_CUSTO PrecoCusto,
                                             PIE.UNIDADE_MEDIDA UnidadeMedida, 
                                             PIE.CATEGORIA Categoria,
                                             PIE.UTILIZACAO_ITEM UtilizaItem, 
                                             PIE.DTA_PRECO_ATUAL DtaPrecoAtual,
                                             PIE.PRECO_ALTERNATIVO PrecoAlternativo, 
                                             PIE.INDICE_DE_PRECO IndiceDePreco,
                                             PIE.PRECO_A_VISTA PrevoAVista, 
                                             PIE.PRECO_PUBLICO_ANTER PrecoPublicoAnter,
                                             PIE.POSICAO_FISCAL PosicaoFiscal, 
                                             PIE.PESO_EMBALAGEM PesoEmbalagem,
                                             PIE.SAZONAL Sazonal, 
                                             PIE.DTA_DO_CADASTRO DtaDoCadastro,
                                             PIE.SITUACAO Situacao, 
                                             PIE.CANCELADO_FABRICA CanceladoFabrica,
                                             PIE.ITEM_EDICAO ItemEdicao, 
                                             PIE.ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
                                             {filtroDisponivelAdicional} Disponivel, 
                                             PIR.TAXA_ESGOTAMENTO TaxaEsgotamento, 
                                             PIR.QTD_RESERVA QtdReserva,
                                             PIR.QTD_PEDIDA QtdPendente,
                                             (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA) DemandaEntrega,
                                             PIR.PONTO_REPOSICAO PontoReposicao, 
                                             PIR.ESTOQUE_MEDIO EstoqueMedio,
                                             PIR.ESTOQUE_MAXIMO EstoqueMaximo,
                                             {adicionarQtdSugModificada} QtdSugerida,
                                             {adicionarQtdSugModificada} QtdModificada,
                                             '' Status,
                                             0 DemandaMes01,
                                             0 DemandaMes02,
                                             0 DemandaMes03,
                                             0 DemandaMes04,
                                             0 DemandaMes05,
                                             0 DemandaMes06,
                                             PIR.QTD_CONTABIL QtdContabil, 
                                             PIR.QTD_ALOCADA QtdAlocada,  
                                             '' Pedido,
                                             0 QtdPendentePedido, 
                                             PIE.CODIGO_INVERTIDO CodigoInvertido,  
                                             PIR.REVENDA Revenda,
                                             0 DemandaMesAtual, 
                                             PIR.QTD_CONFERENCIA QtdConferencia,
                                             {dasVendasPerdidas} QtdPerdida,
                                             PIE.ITEM_RAIZ_AGRUPADO ItemRaizAgrupado                               
						  FROM PEC_ITEM_ESTOQUE PIE 
						  INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
															  AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						  {filtroPromocoesDraroro}
						  WHERE PIE.EMPRESA = :EmpresaAplicacao
                            AND PIR.REVENDA = :RevendaAplicacao
							AND PIE.SITUACAO = 'A' 
							AND PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL 
							AND PIR.TIPO_BLOQUEIO = 'N' 
							AND PIR.ITEM_ESTOQUE NOT IN (SELECT PPOC.ITEM_ESTOQUE 
														 FROM PEC_ORDEM_COMPRA POC
														 INNER JOIN PEC_PECA_ORDEM_COMPRA PPOC ON (PPOC.EMPRESA = POC.EMPRESA 
																								   AND PPOC.REVENDA = POC.REVENDA 
																								   AND  PPOC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
														 WHERE PIR.EMPRESA = PPOC.EMPRESA 
														   AND PIR.REVENDA = PPOC.REVENDA 
														   AND PIR.ITEM_ESTOQUE = PPOC.ITEM_ESTOQUE 
														   AND POC.SITUACAO in ('N','C') 
														   AND POC.EMPRESA = :EmpresaAplicacao
														   AND POC.REVENDA = :RevendaAplicacao)
							{sql}
							{categoria}
							{grupoDesconto}							
							{fordFornecedorDsh}
							{filtroLoteEconomico}
							{gmClasseFabrica}	
							{filtroMovimentacaoPercentual}
							{filtroClassificacaoABC}
							{filtroClassificacaoXYZ}
							{filtroDtaInicialVendaPeca}
							{itemReposicaoZero}
							{filterSePesoZeroDispersela}
							AND NOT EXISTS (SELECT ITEM_ESTOQUE 
											FROM PEC_PRE_ORDEM_COMPRA 
											WHERE EMPRESA = PIR.EMPRESA 
											  AND REVENDA = PIR.REVENDA 
											  AND ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
							ORDER BY 1,2 ";

            // With a ListaGrupo the dynamic parameter set is bound. Otherwise filtro, now carrying
            // the *BD arrays set above, supplies every placeholder by property name.
            if (!filtro.ListaGrupo.IsNullOrEmpty())
                return base.DbContext.ObterLista<PecPreOrdemCompraModel>(query, sqlParams.Valores, transaction);
            else
                return base.DbContext.ObterLista<PecPreOrdemCompraModel>(query, filtro, transaction);
        }

        /// <summary>
        /// Selects promotion items the revenda has never registered. PEC_ITEM_ESTOQUE is LEFT
        /// joined to the revenda's PEC_ITEM_REVENDA rows, only rows with no match
        /// (TAB_REVENDA.REVENDA IS NULL) are kept, and these are inner-joined to the active
        /// promotions. Stock columns are 0, and Revenda comes from :RevendaAplicacao because there
        /// is no revenda row to read it from. Since the regular query requires a PEC_ITEM_REVENDA
        /// row, its candidates and these never overlap.
        /// </summary>
        public List<PecPreOrdemCompraModel> ObterListaPreOrdemCompraDraroro(FiltroCalculaOrdemCompraRequest filtro, IDbTransaction transaction = null)
        {
            string scriptSql = base.DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            var funcoes = new FuncoesGerais();
            var marca = new GerRevendaModulo().ObterMarca(filtro.EmpresaAplicacao, filtro.RevendaAplicacao);

            var sql = "";
            var sqlParams = new MelveLin.Infra.Utils.DynamicParametersSQLModel();

            string categoria = "";
            if (!filtro.Categoria.IsNullOrEmpty())
            {
                // Category, discount group, the brand-gated supplier filters and ListaGrupo are
                // prepared as in ObterListaPreOrdemCompra and write to the same filtro properties.
                filtro.CategoriaBD = filtro.Categoria.Split(',').Select(int.Parse).ToArray();
                categoria = " AND PIE.CATEGORIA IN :CategoriaBD ";
            }

            string grupoDesconto = "";
            if (!filtro.GrupoDesconto.IsNullOrEmpty())
            {
                filtro.GrupoDescontoBD = filtro.GrupoDesconto.Split(',');
                grupoDesconto = " AND PIE.GRUPO_DESCONTO IN :GrupoDescontoBD ";
            }

            string fordFornecedorDsh = "";
            if (FENLEMEXMarcas.VerificaMarca(marca, "FORD") && !filtro.FornecedorDsh.IsNullOrEmpty())
            {
                filtro.FornecedorDshBD = filtro.FornecedorDsh.Split(',');
                fordFornecedorDsh = " AND PIE.FORNECEDOR IN :FornecedorDshBD ";
            }

            string gmClasseFabrica = "";
            if (FENLEMEXMarcas.VerificaMarca(marca, "GM") && !filtro.ClasseFabrica.IsNullOrEmpty())
            {
                filtro.ClasseFabricaBD = filtro.ClasseFabrica.Split(',');
                gmClasseFabrica = " AND PIE.FORNECEDOR IN :ClasseFabricaBD ";
            }

            string filtroLoteEconomico = "";
            string filtroLoteEconomicoEmitidoDraroro = ""; //parametro para promoção
            if (filtro.NaoLoteEconomico)
                filtroLoteEconomico = " AND ( PIE.LOTE_ECONOMICO IS NULL) ";
            else if (!filtro.LoteEconomico.IsNullOrEmpty())
            {
                filtro.LoteEconomicoBD = filtro.LoteEconomico.Split(',');
                // Here a LoteEconomico list filters on the promotion's lot code DRARORO.COD_LOTE
                // rather than PIE.LOTE_ECONOMICO, while NaoLoteEconomico still tests
                // PIE.LOTE_ECONOMICO IS NULL.
                filtroLoteEconomico = " AND DRARORO.COD_LOTE IN :LoteEconomicoBD ";
                if (filtro.PromocoesDraroro)
                    filtroLoteEconomicoEmitidoDraroro = " AND DRARORO.COD_LOTE IN :LoteEconomicoBD ";
            }

            string filtroClassificacaoABC = !filtro.ClassificacaoAbc.IsNullOrEmpty() ?
                " AND PIR.CLASS_ABC IN :ClassificacaoAbc " : "";

            string filtroClassificacaoXYZ = !filtro.ClassificacaoXyz.IsNullOrEmpty() ?
                " AND PIR.CLASS_XYZ IN :ClassificacaoXyz " : "";

            if (!filtro.ListaGrupo.IsNullOrEmpty())
            {
                sqlParams = CNPUtilsInfra.MontaSQLParametrosDinamicos(sql, filtro, new List<string>() { "ListaGrupo" }, filtro.ListaGrupo, new List<string> { "PIE.MARCA", "PIE.GRUPO" });
                sql = " AND " + sqlParams.Sql;
            }

            // This join is always present, unlike the optional fragment in
            // ObterListaPreOrdemCompra; it is what limits the result to items in a promotion whose
            // validity window contains the current moment.
            string filtroDraroro = $@" INNER JOIN (SELECT PLE.EMPRESA, PLE.COD_LOTE, HPI.PN, HPI.QTD_MINIMA_ATACADO QUANTIDADE_1
											FROM PEC_LOTE_ECONOMICO PLE
											INNER JOIN DRARORO_PROMOCAO HPR ON (PLE.EMPRESA = HPR.EMPRESA
																		AND PLE.COD_LOTE = HPR.COD_DIVULGACAO_COMERCIAL)
											INNER JOIN DRARORO_PROMOCAO_ITEM HPI ON (HPI.EMPRESA = HPR.EMPRESA
																			AND HPI.SEQUENCIA_DIVULGACAO = HPR.SEQUENCIA_DIVULGACAO 
																			AND HPI.COD_DIVULGACAO_COMERCIAL = HPR.COD_DIVULGACAO_COMERCIAL 
																			AND HPI.MARCA = HPR.MARCA 
																			AND HPI.LOCAL_DMS = HPR.LOCAL_DMS) 
											WHERE {FENLEMEXUtils.DataHoraPSql(DateTime.Now, scriptSql)} BETWEEN PLE.DTA_VALIDADE_INI_1 AND PLE.DTA_VALIDADE_FIM_1) DRARORO 
												ON (DRARORO.EMPRESA = PIE.EMPRESA 
													{filtroLoteEconomicoEmitidoDraroro} 
													AND DRARORO.PN = PIE.ITEM_ESTOQUE_PUB) ";

            string dasVendasPerdidas = "0";
            // Lost sales are matched through the :EmpresaAplicacao and :RevendaAplicacao
            // parameters and PIE.ITEM_ESTOQUE, since these items have no PIR row to correlate
            // with.
            if (!filtro.DtaInicialVendaPerdida.ToString().IsNullOrEmpty())
            {
                dasVendasPerdidas = @" COALESCE((SELECT SUM(PVP.QUANTIDADE) 
												FROM PEC_VENDA_PERDIDA PVP 
												WHERE PVP.EMPRESA = :EmpresaAplicacao
												  AND PVP.REVENDA = :RevendaAplicacao
												  AND PVP.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE ";
                dasVendasPerdidas +=
                    filtro.DtaFinalVendaPerdida.ToString().IsNullOrEmpty() ?
                        @" AND PVP.DTA_VENDA_PERDIDA = " + FENLEMEXUtils.DataHoraPSql(filtro.DtaInicialVendaPerdida, scriptSql) + " ),0)" :
                        $" AND PVP.DTA_VENDA_PERDIDA BETWEEN {FENLEMEXUtils.DataHoraPSql(filtro.DtaInicialVendaPerdida, scriptSql)} AND {FENLEMEXUtils.DataHoraPSql(filtro.DtaFinalVendaPerdida, scriptSql)} ),0) ";
            }

            var query = $@" SELECT PIE.EMPRESA Empresa,
								 PIE.ITEM_ESTOQUE ItemEstoque,                 
								 PIE.MARCA Marca, 
								 PIE.GRUPO Grupo, 
								 PIE.GRUPO_DESCONTO GrupoDesconto,  
								 PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
								 {FENLEMEXUtils.MontaSubString("PIE.DES_ITEM_ESTOQUE", "1", "40", base.DbContext.IsOracle())} DesItemEstoque,
								 PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual, 
								 PIE.PRECO_GARANTIA PrecoGarantia,
								 PIE.ALIQUOTA_IPI AliquotaIpi, 
								 PIE.QTD_EMBALAGEM QtdEmbalagem,
								 CASE WHEN PIE.PESO_ITEM > 99999 THEN 99999 ELSE PIE.PESO_ITEM END PesoItem, 
								 PIE.PRECO_CUSTO PrecoCusto,
								 PIE.UNIDADE_MEDIDA UnidadeMedida, 
								 PIE.CATEGORIA Categoria,
								 PIE.UTILIZACAO_ITEM UtilizacaoItem, 
								 PIE.DTA_PRECO_ATUAL DtaPrecoAtual,
								 PIE.PRECO_ALTERNATIVO PrecoAlternativo, 
								 PIE.INDICE_DE_PRECO IndiceDePreco,
								 PIE.PRECO_A_VISTA PrevoAVista, 
								 PIE.PRECO_PUBLICO_ANTER PrecoPublicoAnter,
								 PIE.POSICAO_FISCAL PosicaoFiscal, 
								 PIE.PESO_EMBALAGEM PesoEmbalagem,
								 PIE.SAZONAL Sazonal, 
								 PIE.DTA_DO_CADASTRO DtaDoCadastro,
								 PIE.SITUACAO Situacao, 
								 PIE.CANCELADO_FABRICA CanceladoFabrica,
								 PIE.ITEM_EDICAO ItemEdicao, 
								 PIE.ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
								 0 Disponivel, 
								 0 TaxaEsgotamento, 
								 0 QtdReserva,
								 0 QtdPendente,
								 0 DemandaEntrega,
								 0 PontoReposicao, 
								 0 EstoqueMedio,
								 0 EstoqueMaximo,
								 DRARORO.QUANTIDADE_1 QtdSugerida,
								 DRARORO.QUANTIDADE_1 QtdModificada,
								 '' Status,
								 0 DemandaMes01,
								 0 DemandaMes02,
								 0 DemandaMes03,
								 0 DemandaMes04,
								 0 DemandaMes05,
								 0 DemandaMes06,
								 0 QtdContabil, 
								 0 QtdAlocada,  
								 '' Pedido,
								 0 QtdPendentePedido, 
								 PIE.CODIGO_INVERTIDO CodigoInvertido,  
								 :RevendaAplicacao Revenda,
								 0 DemandaMesAtual, 
								 0 QtdConferencia,
								 {dasVendasPerdidas} QtdPerdida,
								 PIE.ITEM_RAIZ_AGRUPADO ItemRaizAgrupado                 
						  FROM PEC_ITEM_ESTOQUE PIE 
						  LEFT JOIN (SELECT PIR.EMPRESA, 
											PIR.REVENDA, 
											PIR.ITEM_ESTOQUE 
									 FROM PEC_ITEM_REVENDA PIR 
									 WHERE PIR.EMPRESA = :EmpresaAplicacao
									   AND PIR.REVENDA = :RevendaAplicacao) TAB_REVENDA ON TAB_REVENDA.EMPRESA = PIE.EMPRESA 
																						AND TAB_REVENDA.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
						  {filtroDraroro}
						  WHERE PIE.EMPRESA = :EmpresaAplicacao
							AND PIE.SITUACAO = 'A' 
							AND PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL 
							AND TAB_REVENDA.REVENDA IS NULL
							{sql}
							{categoria}
							{grupoDesconto}							
							{fordFornecedorDsh}
							{filtroLoteEconomico}
							{gmClasseFabrica}	
							AND NOT EXISTS (SELECT ITEM_ESTOQUE 
											FROM PEC_PRE_ORDEM_COMPRA 
											WHERE EMPRESA = TAB_REVENDA.EMPRESA
											  AND REVENDA = :RevendaAplicacao
											  AND ITEM_ESTOQUE = PIE.ITEM_ESTOQUE) 
							ORDER BY 1,2 ";

            if (!filtro.ListaGrupo.IsNullOrEmpty())
                return base.DbContext.ObterLista<PecPreOrdemCompraModel>(query, sqlParams.Valores, transaction);
            else
                return base.DbContext.ObterLista<PecPreOrdemCompraModel>(query, filtro);
        }

        /// <summary>
        /// Selects items with no counter availability that moved during the current month, for
        /// Executar's ItemDisponivelZero option. Two UNION ALL branches share every filter. One
        /// takes items requisitioned on OFI_PECA_OS this month; the other takes items on invoice
        /// lines dated this month. Both require PIR.QTD_PEDIDA below 1 and
        /// FormulasGerais.FormulaDisponivelBalcao below 1, plus the usual active, unsubstituted,
        /// unblocked, not-ordered and not-staged tests. Quantities come back as 0.
        /// </summary>
        public List<PecPreOrdemCompraModel> ObterListaPreOrdemCompraDisponivelZero(FiltroCalculaOrdemCompraRequest filtro, IDbTransaction transaction = null)
        {
            string scriptSql = base.DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            var funcoes = new FuncoesGerais();
            var marca = new GerRevendaModulo().ObterMarca(filtro.EmpresaAplicacao, filtro.RevendaAplicacao);

            var sql = "";
            var sqlParams = new MelveLin.Infra.Utils.DynamicParametersSQLModel();

            string categoria = "";
            if (!filtro.Categoria.IsNullOrEmpty())
            {
                // Category, discount group, brand-gated supplier filters and ListaGrupo are
                // prepared exactly as in ObterListaPreOrdemCompra and set the same filtro
                // properties.
                filtro.CategoriaBD = filtro.Categoria.Split(',').Select(int.Parse).ToArray();
                categoria = " AND PIE.CATEGORIA IN :CategoriaBD ";
            }

            string grupoDesconto = "";
            if (!filtro.GrupoDesconto.IsNullOrEmpty())
            {
                filtro.GrupoDescontoBD = filtro.GrupoDesconto.Split(',');
                grupoDesconto = " AND PIE.GRUPO_DESCONTO IN :GrupoDescontoBD ";
            }

            string fordFornecedorDsh = "";
            if (FENLEMEXMarcas.VerificaMarca(marca, "FORD") && !filtro.FornecedorDsh.IsNullOrEmpty())
            {
                filtro.FornecedorDshBD = filtro.FornecedorDsh.Split(',');
                fordFornecedorDsh = " AND PIE.FORNECEDOR IN :FornecedorDshBD ";
            }

            string gmClasseFabrica = "";
            if (FENLEMEXMarcas.VerificaMarca(marca, "GM") && !filtro.ClasseFabrica.IsNullOrEmpty())
            {
                filtro.ClasseFabricaBD = filtro.ClasseFabrica.Split(',');
                gmClasseFabrica = " AND PIE.FORNECEDOR IN :ClasseFabricaBD ";
            }

            string filtroLoteEconomico = "";
            // Lot filtering has no promotion variant here: the query keeps either items without a
            // lot or items whose PIE.LOTE_ECONOMICO is in the list.
            if (filtro.NaoLoteEconomico)
                filtroLoteEconomico = " AND ( PIE.LOTE_ECONOMICO IS NULL) ";
            else if (!filtro.LoteEconomico.IsNullOrEmpty())
            {
                filtro.LoteEconomicoBD = filtro.LoteEconomico.Split(',');
                filtroLoteEconomico = " AND PIE.LOTE_ECONOMICO IN :LoteEconomicoBD ";
            }

            string filtroClassificacaoABC = !filtro.ClassificacaoAbc.IsNullOrEmpty() ?
                " AND PIR.CLASS_ABC IN :ClassificacaoAbc " : "";

            string filtroClassificacaoXYZ = !filtro.ClassificacaoXyz.IsNullOrEmpty() ?
                " AND PIR.CLASS_XYZ IN :ClassificacaoXyz " : "";

            if (!filtro.ListaGrupo.IsNullOrEmpty())
            {
                sqlParams = CNPUtilsInfra.MontaSQLParametrosDinamicos(sql, filtro, new List<string>() { "ListaGrupo" }, filtro.ListaGrupo, new List<string> { "PIE.MARCA", "PIE.GRUPO" });
                sql = " AND " + sqlParams.Sql;
            }

            // The same scaling rules as in ObterListaPreOrdemCompra apply, but here the scaled
            // formula feeds only the Disponivel column, because the selection itself tests
            // FormulaDisponivelBalcao.
            string filtroDisponivelAdicional = filtro.ItemEstoqueDisponivel ? FormulasGerais.FormulaDisponivelOcQtdConfere : FormulasGerais.FormulaDisponivelOc;
            switch (filtro.PctReducaoDisponivel)
            {
                case > 100:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + ") * (1-(100/100)) ";
                    break;
                case < -100:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + ") * (1-(-100/100)) ";
                    break;
                case < 0 or > 0.009:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + $") * (1-({filtro.PctReducaoDisponivel.ToString()}/100)) ";
                    break;
                default:
                    break;
            }

            string dasVendasPerdidas = "0";
            if (!filtro.DtaInicialVendaPerdida.ToString().IsNullOrEmpty())
            {
                dasVendasPerdidas = @" COALESCE((SELECT SUM(PVP.QUANTIDADE) 
												FROM PEC_VENDA_PERDIDA PVP 
												WHERE PVP.EMPRESA = PIR.EMPRESA 
												  AND PVP.REVENDA = PIR.REVENDA 
												  AND PVP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE ";
                dasVendasPerdidas +=
                    filtro.DtaFinalVendaPerdida.ToString().IsNullOrEmpty() ?
                        @" AND PVP.DTA_VENDA_PERDIDA = " + FENLEMEXUtils.DataHoraPSql(filtro.DtaInicialVendaPerdida, scriptSql) + " ),0)" :
                        $" AND PVP.DTA_VENDA_PERDIDA BETWEEN {FENLEMEXUtils.DataHoraPSql(filtro.DtaInicialVendaPerdida, scriptSql)} AND {FENLEMEXUtils.DataHoraPSql(filtro.DtaFinalVendaPerdida, scriptSql)} ),0) ";
            }

            // Both month bounds are computed once from DateTime.Now and rendered as literals, so
            // both branches share the same inclusive window, from PrimeiroDia to UltimoDia of the
            // current month.
            var diaPrimeiroMesAtual = MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DateTime.Now);
            var diaUltimoMesAtual = MelveLin.Utils.CNPComponentes.DateTimeExtensions.UltimoDia(DateTime.Now);

            // An item both requisitioned and invoiced this month satisfies both branches and comes
            // back twice, because UNION ALL keeps duplicates. CadastraItens stages the first copy,
            // finds it through ObterRegistroPecPreOrdemCompra in the same transaction, and updates
            // it with the second. The filter fragments built above are appended to the end of each
            // branch, so both halves honour them.
            var query = $@" SELECT PIE.EMPRESA Empresa,
                                             PIE.ITEM_ESTOQUE ItemEstoque,                 
                                             PIE.MARCA Marca, 
                                             PIE.GRUPO Grupo, 
                                             PIE.GRUPO_DESCONTO GrupoDesconto,  
                                             PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                             {FENLEMEXUtils.MontaSubString("PIE.DES_ITEM_ESTOQUE", "1", "40", base.DbContext.IsOracle())} DesItemEstoque,
                                             PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual, 
                                             PIE.PRECO_GARANTIA PrecoGarantia,
                                             PIE.ALIQUOTA_IPI AliquotaIpi, 
                                             PIE.QTD_EMBALAGEM QtdEmbalagem,
                                             CASE WHEN PIE.PESO_ITEM > 99999 THEN 99999 ELSE PIE.PESO_ITEM END PesoItem, 
                                             PIE.PRECO_CUSTO PrecoCusto,
                                             PIE.UNIDADE_MEDIDA UnidadeMedida, 
                                             PIE.CATEGORIA Categoria,
                                             PIE.UTILIZACAO_ITEM UtilizaItem, 
                                             PIE.DTA_PRECO_ATUAL DtaPrecoAtual,
                                             PIE.PRECO_ALTERNATIVO PrecoAlternativo, 
                                             PIE.INDICE_DE_PRECO IndiceDePreco,
                                             PIE.PRECO_A_VISTA PrevoAVista, 
                                             PIE.PRECO_PUBLICO_ANTER PrecoPublicoAnter,
                                             PIE.POSICAO_FISCAL PosicaoFiscal, 
                                             PIE.PESO_EMBALAGEM PesoEmbalagem,
                                             PIE.SAZONAL Sazonal, 
                                             PIE.DTA_DO_CADASTRO DtaDoCadastro,
                                             PIE.SITUACAO Situacao, 
                                             PIE.CANCELADO_FABRICA CanceladoFabrica,
                                             PIE.ITEM_EDICAO ItemEdicao, 
                                             PIE.ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
                                             {filtroDisponivelAdicional} Disponivel, 
                                             PIR.TAXA_ESGOTAMENTO TaxaEsgotamento, 
                                             PIR.QTD_RESERVA QtdReserva,
                                             PIR.QTD_PEDIDA QtdPendente,
                                             (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA) DemandaEntrega,
                                             PIR.PONTO_REPOSICAO PontoReposicao, 
                                             PIR.ESTOQUE_MEDIO EstoqueMedio,
                                             PIR.ESTOQUE_MAXIMO EstoqueMaximo,
                                             0 QtdSugerida,
                                             0 QtdModificada,
                                             '' Status,
                                             0 DemandaMes01,
                                             0 DemandaMes02,
                                             0 DemandaMes03,
                                             0 DemandaMes04,
                                             0 DemandaMes05,
                                             0 DemandaMes06,
                                             PIR.QTD_CONTABIL QtdContabil, 
                                             PIR.QTD_ALOCADA QtdAlocada,  
                                             '' Pedido,
                                             0 QtdPendentePedido, 
                                             PIE.CODIGO_INVERTIDO CodigoInvertido,  
                                             PIR.REVENDA Revenda,
                                             0 DemandaMesAtual, 
                                             PIR.QTD_CONFERENCIA QtdConferencia,
                                             {dasVendasPerdidas} QtdPerdida,
                                             PIE.ITEM_RAIZ_AGRUPADO ItemRaizAgrupado                               
						  FROM PEC_ITEM_ESTOQUE PIE 
						  INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
															  AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						  WHERE PIE.EMPRESA = :EmpresaAplicacao
                            AND PIR.REVENDA = :RevendaAplicacao
							AND PIE.SITUACAO = 'A' 
							AND PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL 
							AND PIR.TIPO_BLOQUEIO = 'N' 
							AND PIR.ITEM_ESTOQUE IN (SELECT DISTINCT ITEM_ESTOQUE 
														FROM OFI_PECA_OS
														WHERE EMPRESA = :EmpresaAplicacao
														  AND REVENDA = :RevendaAplicacao
														  AND DTA_REQUISICAO BETWEEN {FENLEMEXUtils.DataHoraPSql(diaPrimeiroMesAtual, scriptSql)} AND {FENLEMEXUtils.DataHoraPSql(diaUltimoMesAtual, scriptSql)})
							AND PIR.ITEM_ESTOQUE NOT IN (SELECT PPOC.ITEM_ESTOQUE
										                 FROM PEC_ORDEM_COMPRA POC
                                                         INNER JOIN PEC_PECA_ORDEM_COMPRA PPOC ON (PPOC.EMPRESA = POC.EMPRESA
                                                                                               AND PPOC.REVENDA = POC.REVENDA
                                                                                               AND PPOC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
										                 WHERE PIR.EMPRESA = PPOC.EMPRESA
										                   AND PIR.REVENDA = PPOC.REVENDA
										                   AND PIR.ITEM_ESTOQUE = PPOC.ITEM_ESTOQUE
                                                           AND POC.SITUACAO in ('N','C')
                                                           AND POC.EMPRESA = :EmpresaAplicacao
                                                           AND POC.REVENDA = :RevendaAplicacao)
							AND PIR.ITEM_ESTOQUE NOT IN (SELECT ITEM_ESTOQUE
										                 FROM PEC_PRE_ORDEM_COMPRA 
										                 WHERE EMPRESA = :EmpresaAplicacao
										                   AND REVENDA = :RevendaAplicacao)
							AND PIR.QTD_PEDIDA < 1
							AND NOT EXISTS (SELECT ITEM_ESTOQUE 
											FROM PEC_PRE_ORDEM_COMPRA 
											WHERE EMPRESA = PIR.EMPRESA 
											  AND REVENDA = PIR.REVENDA 
											  AND ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
							AND {FormulasGerais.FormulaDisponivelBalcao} < 1
							{sql}
							{categoria}
							{grupoDesconto}							
							{fordFornecedorDsh}
							{filtroLoteEconomico}
							{gmClasseFabrica}	
							UNION ALL
							SELECT PIE.EMPRESA Empresa,
                                             PIE.ITEM_ESTOQUE ItemEstoque,                 
                                             PIE.MARCA Marca, 
                                             PIE.GRUPO Grupo, 
                                             PIE.GRUPO_DESCONTO GrupoDesconto,  
                                             PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                             {FENLEMEXUtils.MontaSubString("PIE.DES_ITEM_ESTOQUE", "1", "40", base.DbContext.IsOracle())} DesItemEstoque,
                                             PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual, 
                                             PIE.PRECO_GARANTIA PrecoGarantia,
                                             PIE.ALIQUOTA_IPI AliquotaIpi, 
                                             PIE.QTD_EMBALAGEM QtdEmbalagem,
                                             CASE WHEN PIE.PESO_ITEM > 99999 THEN 99999 ELSE PIE.PESO_ITEM END PesoItem, 
                                             PIE.PRECO_CUSTO PrecoCusto,
                                             PIE.UNIDADE_MEDIDA UnidadeMedida, 
                                             PIE.CATEGORIA Categoria,
                                             PIE.UTILIZACAO_ITEM UtilizaItem, 
                                             PIE.DTA_PRECO_ATUAL DtaPrecoAtual,
                                             PIE.PRECO_ALTERNATIVO PrecoAlternativo, 
                                             PIE.INDICE_DE_PRECO IndiceDePreco,
                                             PIE.PRECO_A_VISTA PrevoAVista, 
                                             PIE.PRECO_PUBLICO_ANTER PrecoPublicoAnter,
                                             PIE.POSICAO_FISCAL PosicaoFiscal, 
                                             PIE.PESO_EMBALAGEM PesoEmbalagem,
                                             PIE.SAZONAL Sazonal, 
                                             PIE.DTA_DO_CADASTRO DtaDoCadastro,
                                             PIE.SITUACAO Situacao, 
                                             PIE.CANCELADO_FABRICA CanceladoFabrica,
                                             PIE.ITEM_EDICAO ItemEdicao, 
                                             PIE.ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
                                             {filtroDisponivelAdicional} Disponivel, 
                                             PIR.TAXA_ESGOTAMENTO TaxaEsgotamento, 
                                             PIR.QTD_RESERVA QtdReserva,
                                             PIR.QTD_PEDIDA QtdPendente,
                                             (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA) DemandaEntrega,
                                             PIR.PONTO_REPOSICAO PontoReposicao, 
                                             PIR.ESTOQUE_MEDIO EstoqueMedio,
                                             PIR.ESTOQUE_MAXIMO EstoqueMaximo,
                                             0 QtdSugerida,
                                             0 QtdModificada,
                                             '' Status,
                                             0 DemandaMes01,
                                             0 DemandaMes02,
                                             0 DemandaMes03,
                                             0 DemandaMes04,
                                             0 DemandaMes05,
                                             0 DemandaMes06,
                                             PIR.QTD_CONTABIL QtdContabil, 
                                             PIR.QTD_ALOCADA QtdAlocada,  
                                             '' Pedido,
                                             0 QtdPendentePedido, 
                                             PIE.CODIGO_INVERTIDO CodigoInvertido,  
                                             PIR.REVENDA Revenda,
                                             0 DemandaMesAtual, 
                                             PIR.QTD_CONFERENCIA QtdConferencia,
                                             {dasVendasPerdidas} QtdPerdida,
                                             PIE.ITEM_RAIZ_AGRUPADO ItemRaizAgrupado                               
						  FROM PEC_ITEM_ESTOQUE PIE 
						  INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
															  AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						  WHERE PIE.EMPRESA = :EmpresaAplicacao
                            AND PIR.REVENDA = :RevendaAplicacao
							AND PIE.SITUACAO = 'A' 
							AND PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL 
							AND PIR.TIPO_BLOQUEIO = 'N' 
							AND PIR.ITEM_ESTOQUE IN (SELECT DISTINCT FMI.ITEM_ESTOQUE
                                                     FROM FAT_MOVIMENTO_ITEM FMI
                                                     INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMC.EMPRESA = FMI.EMPRESA
                                                                                       AND FMC.REVENDA = FMI.REVENDA
                                                                                       AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                                                       AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                                                       AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                                                       AND FMC.CONTADOR = FMI.CONTADOR)
                                                     WHERE FMI.EMPRESA = PIR.EMPRESA
                                                       AND FMI.REVENDA = PIR.REVENDA
                                                       AND FMI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                       AND FMC.DTA_ENTRADA_SAIDA BETWEEN {FENLEMEXUtils.DataHoraPSql(diaPrimeiroMesAtual, scriptSql)} and {FENLEMEXUtils.DataHoraPSql(diaUltimoMesAtual, scriptSql)})
							AND PIR.ITEM_ESTOQUE NOT IN (SELECT PPOC.ITEM_ESTOQUE
										                 FROM PEC_ORDEM_COMPRA POC
                                                         INNER JOIN PEC_PECA_ORDEM_COMPRA PPOC ON (PPOC.EMPRESA = POC.EMPRESA
                                                                                               AND PPOC.REVENDA = POC.REVENDA
                                                                                               AND PPOC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
										                 WHERE PIR.EMPRESA = PPOC.EMPRESA
										                   AND PIR.REVENDA = PPOC.REVENDA
										                   AND PIR.ITEM_ESTOQUE = PPOC.ITEM_ESTOQUE
                                                           AND POC.SITUACAO in ('N','C')
                                                           AND POC.EMPRESA = :EmpresaAplicacao
                                                           AND POC.REVENDA = :RevendaAplicacao)
							AND PIR.ITEM_ESTOQUE NOT IN (SELECT ITEM_ESTOQUE
										                 FROM PEC_PRE_ORDEM_COMPRA 
										                 WHERE EMPRESA = :EmpresaAplicacao
										                   AND REVENDA = :RevendaAplicacao)
							AND PIR.QTD_PEDIDA < 1
							AND NOT EXISTS (SELECT ITEM_ESTOQUE 
											FROM PEC_PRE_ORDEM_COMPRA 
											WHERE EMPRESA = PIR.EMPRESA 
											  AND REVENDA = PIR.REVENDA 
											  AND ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
							AND {FormulasGerais.FormulaDisponivelBalcao} < 1
							{sql}
							{categoria}
							{grupoDesconto}							
							{fordFornecedorDsh}
							{filtroLoteEconomico}
							{gmClasseFabrica}
							ORDER BY 1,2 ";

            if (!filtro.ListaGrupo.IsNullOrEmpty())
                return base.DbContext.ObterLista<PecPreOrdemCompraModel>(query, sqlParams.Valores, transaction);
            else
                return base.DbContext.ObterLista<PecPreOrdemCompraModel>(query, filtro, transaction);
        }

        /// <summary>
        /// Rebuilds the staging list for filtro's empresa and revenda in one transaction. The old
        /// list is deleted, the regular candidates are staged, and then the promotion-only and
        /// zero-availability items are staged if requested. Each later query skips items staged by
        /// an earlier step, because it reads PEC_PRE_ORDEM_COMPRA inside the same transaction. If
        /// nothing is recorded, a 412 error rolls back the deletion too, leaving the previous list
        /// intact.
        /// </summary>
        public string Executar(FiltroCalculaOrdemCompraRequest filtro)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                // Clearing comes first because every candidate query skips items already in
                // PEC_PRE_ORDEM_COMPRA; without it, a rerun would keep the old rows and find
                // nothing new.
                ExcluiPecPreOrdemCompra(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, transaction);
                int registrosGravados = 0;
                // The regular list always runs, and its rows are staged before either optional
                // list is queried.
                var lista = ObterListaPreOrdemCompra(filtro, transaction);
                registrosGravados = CadastraItens(filtro, lista, false, transaction);
                if (filtro.PromocoesDraroro)
                {
                    // Promotion-only items, those with no PEC_ITEM_REVENDA row for the revenda,
                    // are fetched after the regular rows are staged.
                    var listaDraroro = ObterListaPreOrdemCompraDraroro(filtro, transaction);
                    registrosGravados += CadastraItens(filtro, listaDraroro, false, transaction);
                }
                if (filtro.ItemDisponivelZero)
                {
                    var listaDispZero = ObterListaPreOrdemCompraDisponivelZero(filtro, transaction);
                    // The DispZero flag switches CadastraItens to its (1 - QtdPendente) +
                    // DemandaEntrega formula. When PromocoesDraroro is also set, CadastraItens
                    // keeps the quantities returned by the query instead, which are 0 for this
                    // list, so those rows fail its >= 1 test.
                    registrosGravados += CadastraItens(filtro, listaDispZero, true, transaction);
                }
                
                // registrosGravados counts rows CadastraItens inserted or updated, so 0 means no
                // candidate passed its filters.
                if (registrosGravados == 0)
                    throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", "", null, 412);
                DbContext.FazCommit(transaction);
                return "Registro(s) gravado(s) com sucesso";
            }
            catch (BeltaroException e)
            {
                // BeltaroException is what both CadastraItens and the 412 above raise. This
                // handler rolls back and rethrows with the same message and status code.
                DbContext.FazRollback(transaction);
                throw new BeltaroException(e.Message, "", null, e.GetStatusCode());
            }
        }

        /// <summary>
        /// Turns candidate rows into staged rows and returns how many were written. Each row has
        /// negative availability clamped to 0 and, outside promotion mode, gets a computed
        /// suggestion. Rows are then dropped if they suggest under 1 unit, or are promoted items
        /// when NaoItemPromocao is set, or lack repeat demand when NaoUnicaMovimentacao is set.
        /// Survivors get an optional demand status and package rounding, and are upserted one at a
        /// time in the caller's transaction. The list items are modified in place.
        /// </summary>
        public int CadastraItens(FiltroCalculaOrdemCompraRequest filtro, List<PecPreOrdemCompraModel> lista, bool DispZero = false, IDbTransaction transaction = null)
        {
            try
            {
                PecParametroModulo pecParametroModulo = new PecParametroModulo();
                // Read once per call: MostrarStatusDemanda controls the status calculation, and
                // ReposicaoMarcaGrupo is forwarded to the replenishment model lookup.
                PecParametroEmissaoOrdemCompra parametro = pecParametroModulo.RetornaParametrosOrdemCompra(filtro.EmpresaAplicacao, filtro.RevendaAplicacao);

                List<PecPromocaoItemReturnModel> lstPromocao = new List<PecPromocaoItemReturnModel>();
                // Promotion items current as of DateTime.Now are loaded only when they must be
                // excluded; otherwise the list stays empty and the exclusion test below is never
                // reached.
                if (filtro.NaoItemPromocao)
                {
                    PecItemPromocaoModulo pecItemPromocaoModulo = new PecItemPromocaoModulo();
                    lstPromocao = pecItemPromocaoModulo.ListarItensPromocaoData(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, DateTime.Now);
                }

                int registrosGravados = 0;
                foreach (var peca in lista)
                {
                    bool cadastraItem = true;

                    // Negative availability is treated as none so it cannot inflate the
                    // suggestion: with EstoqueMaximo 20 and Disponivel -4, the base is 20, not 24.
                    if (peca.Disponivel < 0)
                        peca.Disponivel = 0;

                    // The regular suggestion is EstoqueMaximo - Disponivel + DemandaEntrega, for
                    // example 20 - 5 + 5 = 20. The DispZero suggestion is 1 - QtdPendente +
                    // DemandaEntrega, for example 1 - 0 + 5 = 6. QtdModificada starts equal to
                    // QtdSugerida. In promotion mode both keep the values the query returned.
                    if (!filtro.PromocoesDraroro)
                    {
                        peca.QtdSugerida = DispZero ? (1 - peca.QtdPendente) + peca.DemandaEntrega : (peca.EstoqueMaximo - peca.Disponivel) + peca.DemandaEntrega;
                        peca.QtdModificada = DispZero ? (1 - peca.QtdPendente) + peca.DemandaEntrega : (peca.EstoqueMaximo - peca.Disponivel) + peca.DemandaEntrega;
                    }
                    // Rows suggesting less than one unit are never staged and are not counted.
                    if (peca.QtdSugerida >= 1)
                    {
                        if (filtro.NaoItemPromocao && lstPromocao.Exists(x => x.ItemEstoque == peca.ItemEstoque))
                            cadastraItem = false;

                        // Counts how many of the six months had demand above 0 and keeps the item
                        // only when more than one did. Demand in months 01 and 04 gives 2 and
                        // passes; demand only in month 03 gives 1 and fails.
                        if (cadastraItem && filtro.NaoUnicaMovimentacao)
                        {
                            int ocorrenciasMovimentacao = 0;
                            ocorrenciasMovimentacao = (peca.DemandaMes01 > 0 ? 1 : 0) +
                                                      (peca.DemandaMes02 > 0 ? 1 : 0) +
                                                      (peca.DemandaMes03 > 0 ? 1 : 0) +
                                                      (peca.DemandaMes04 > 0 ? 1 : 0) +
                                                      (peca.DemandaMes05 > 0 ? 1 : 0) +
                                                      (peca.DemandaMes06 > 0 ? 1 : 0);
                            cadastraItem = ocorrenciasMovimentacao > 1;
                        }

                        if (cadastraItem)
                        {
                            PecPreOrdemCompraBaseModel identificadorRegistro;
                            // A demand status is computed only when the parameter is 'S';
                            // otherwise Status keeps the value the candidate query returned.
                            if (parametro.MostrarStatusDemanda == 'S')
                            {
                                DemandaModulo demandaModulo = new DemandaModulo();
                                var dtaMesAnterior = DateTime.Now.AddMonths(-1);
                                // Last month's demand decides the status. No record gives NOVO.
                                // Demand above availability gives CRÍTICO, which the projection
                                // below may raise to PLENO. Demand equal to availability gives
                                // PLENO, and demand below it gives EXCEDENTE.
                                var periodoUltimoMes = demandaModulo.ObtemDemandaMes(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, dtaMesAnterior.Year, dtaMesAnterior.Month, peca.ItemEstoque);
                                if (periodoUltimoMes == null)
                                    peca.Status = "NOVO";
                                else
                                {
                                    // The comparison uses the availability clamped above, so a
                                    // negative stock counts as 0 here.
                                    if (periodoUltimoMes.DemandaTotal > peca.Disponivel)
                                    {
                                        peca.Status = "CRÍTICO";
                                        // The projection weights twelve months of demand with the
                                        // item's consumption model. Each month's DemandaTotal,
                                        // with -1 read as 0, is divided by GerCalendario.DiasUteis
                                        // for periodoAnalisado, rounded, multiplied by the
                                        // matching mesNN weight and rounded again. The products
                                        // are summed into somaConsumo and the weights into
                                        // somaDiasUteis. listaProjecao[11] pairs with mes12, down
                                        // to [0] with mes01, so fewer than twelve entries make the
                                        // indexing throw, and CadastraItens reports a 500.
                                        var periodoAnalisado = DateTime.Now.AddMonths(-12);
                                        double somaDiasUteis = 0;
                                        double somaConsumo = 0;
                                        double dias = 0;
                                        double consumoMensal = 0;

                                        var modeloConsumo = new PecModeloConsumoModulo().ObtemModeloConsumoItem(filtro.EmpresaAplicacao, peca.ItemEstoque);

                                        var listaProjecao = demandaModulo.ObtemDemandaUltimosDozeMeses(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, peca.ItemEstoque, DateTime.Now);

                                        var objCalendario = new GerCalendario();
                                        var modeloReposicaoModulo = new PecModeloReposicaoModulo();


                                        var porcConsumo = modeloConsumo.mes12;
                                        // A DemandaTotal of -1 is read as no consumption; any
                                        // other total is rounded with RoundToFENLEMEX(-2) before
                                        // the division.
                                        var consumoUlt12 = listaProjecao[11].DemandaTotal == -1 ? 0 : listaProjecao[11].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt12 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes11;
                                        var consumoUlt11 = listaProjecao[10].DemandaTotal == -1 ? 0 : listaProjecao[10].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt11 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes10;
                                        var consumoUlt10 = listaProjecao[9].DemandaTotal == -1 ? 0 : listaProjecao[9].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt10 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes09;
                                        var consumoUlt09 = listaProjecao[8].DemandaTotal == -1 ? 0 : listaProjecao[8].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt09 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes08;
                                        var consumoUlt08 = listaProjecao[7].DemandaTotal == -1 ? 0 : listaProjecao[7].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt08 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes07;
                                        var consumoUlt07 = listaProjecao[6].DemandaTotal == -1 ? 0 : listaProjecao[6].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt07 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes06;
                                        var consumoUlt06 = listaProjecao[5].DemandaTotal == -1 ? 0 : listaProjecao[5].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt06 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes05;
                                        var consumoUlt05 = listaProjecao[4].DemandaTotal == -1 ? 0 : listaProjecao[4].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt05 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes04;
                                        var consumoUlt04 = listaProjecao[3].DemandaTotal == -1 ? 0 : listaProjecao[3].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt04 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes03;
                                        var consumoUlt03 = listaProjecao[2].DemandaTotal == -1 ? 0 : listaProjecao[2].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt03 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes02;
                                        var consumoUlt02 = listaProjecao[1].DemandaTotal == -1 ? 0 : listaProjecao[1].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt02 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;
                                        periodoAnalisado.AddMonths(1);

                                        porcConsumo = modeloConsumo.mes01;
                                        var consumoUlt01 = listaProjecao[0].DemandaTotal == -1 ? 0 : listaProjecao[0].DemandaTotal.RoundToFENLEMEX(-2);
                                        dias = objCalendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, periodoAnalisado);
                                        consumoMensal = ((consumoUlt01 / dias).RoundToFENLEMEX(-2) * porcConsumo).RoundToFENLEMEX(-2);
                                        somaConsumo += consumoMensal;
                                        somaDiasUteis += porcConsumo;


                                        // The weighted daily rate is somaConsumo / somaDiasUteis.
                                        // With all weights 1 and every month giving 0.50, the rate
                                        // is 6.00 / 12 = 0.50. With a prazoEntrega of 10, the
                                        // demand during delivery is 5, so 6 available gives PLENO
                                        // while 4 stays CRÍTICO. If every weight is 0 the division
                                        // is 0/0, which yields NaN; the > 0 test then fails and
                                        // the status stays CRÍTICO.
                                        if ((somaConsumo / somaDiasUteis) > 0)
                                        {
                                            // ReposicaoMarcaGrupo is turned into a boolean from
                                            // the 'S' flag and the group is passed as text, for
                                            // ObterModeloReposicao to return the model whose
                                            // prazoEntrega is used below.
                                            var filtroModeloReposicao = new FiltroModeloReposicao
                                            {
                                                Empresa = filtro.EmpresaAplicacao,
                                                Revenda = filtro.RevendaAplicacao,
                                                ItemEstoque = peca.ItemEstoque,
                                                ReposicaoMarcaGrupo = parametro.ReposicaoMarcaGrupo == 'S',
                                                Grupo = peca.Grupo.ToString(),
                                                Marca = peca.Marca,
                                            };

                                            var modelo = new PecModeloReposicaoModulo().ObterModeloReposicao(filtroModeloReposicao);
                                            // The demand during the lead time is the daily rate
                                            // times modelo.prazoEntrega, rounded with
                                            // RoundToFENLEMEX(0). PLENO is granted only when
                                            // availability covers it.
                                            var demandaEntrega = ((somaConsumo / somaDiasUteis) * modelo.prazoEntrega).RoundToFENLEMEX(0);
                                            if (demandaEntrega <= peca.Disponivel)
                                                peca.Status = "PLENO";
                                        }
                                    }
                                    else
                                    {
                                        // Reached when last month's demand does not exceed
                                        // availability. IsEqual is tested first, so equality gives
                                        // PLENO and strictly greater availability gives EXCEDENTE.
                                        // Disponivel.Value throws if Disponivel is null, which the
                                        // catch below turns into a 500.
                                        if (peca.Disponivel.Value.IsEqual(periodoUltimoMes.DemandaTotal))
                                            peca.Status = "PLENO";
                                        else if (peca.Disponivel.Value.GreaterThan(periodoUltimoMes.DemandaTotal))
                                            peca.Status = "EXCEDENTE";
                                    }
                                }
                            }
                            // Package rounding applies only when AjustarEmbalagem is set and a
                            // package holds more than one unit. percentualMinimo is the fraction
                            // of a package the surplus must reach before the quantity rounds up. A
                            // PctAjusteEmbalagem below 0.01 means 0.5; otherwise the value is
                            // divided by 100, so 60 gives 0.6.
                            if (filtro.AjustarEmbalagem && peca.QtdEmbalagem > 1)
                            {
                                double percentualMinimo = filtro.PctAjusteEmbalagem < 0.01 ? 0.5 : (filtro.PctAjusteEmbalagem / 100);
                                // Any suggestion below one package becomes exactly one package: 3
                                // with packages of 10 becomes 10.
                                if (peca.QtdSugerida < peca.QtdEmbalagem)
                                    peca.QtdSugerida = peca.QtdModificada = peca.QtdEmbalagem;
                                else
                                {
                                    // quantBase ends as the smallest package multiple, at least
                                    // two packages, that is not below QtdSugerida.
                                    // diferencaEmbalagem is how far QtdSugerida reaches past the
                                    // multiple below it. With packages of 10 and threshold 0.5: 23
                                    // gives quantBase 30 and difference 3, below 5, so 20. 27
                                    // gives difference 7, so 30. 15 gives difference 5, so 20. 30
                                    // gives difference 10 and stays 30. Exactly 10 gives
                                    // difference 0 and is left unchanged.
                                    double quantBase = peca.QtdEmbalagem * 2;
                                    while (quantBase < peca.QtdSugerida)
                                        quantBase += peca.QtdEmbalagem;
                                    var diferencaEmbalagem = peca.QtdEmbalagem - (quantBase - peca.QtdSugerida);
                                    if (diferencaEmbalagem > 0)
                                    {
                                        peca.QtdSugerida =
                                             (diferencaEmbalagem >= (peca.QtdEmbalagem * percentualMinimo)) ? quantBase : quantBase - peca.QtdEmbalagem;

                                        peca.QtdModificada =
                                             (diferencaEmbalagem >= (peca.QtdEmbalagem * percentualMinimo)) ? quantBase : quantBase - peca.QtdEmbalagem;
                                    }
                                }
                            }

                            // The key is taken from the candidate row itself, so promotion-only
                            // rows use the revenda their query returned from :RevendaAplicacao.
                            identificadorRegistro = new PecPreOrdemCompraBaseModel
                            {
                                Empresa = peca.Empresa,
                                Revenda = peca.Revenda,
                                ItemEstoque = peca.ItemEstoque
                            };

                            // An existing staged row is fully overwritten; otherwise a new one is
                            // inserted. Within Executar the list was just cleared, so an existing
                            // row can only be an earlier copy of the same item from this run. The
                            // counter grows whether or not Execute reported an affected row.
                            if (ObterRegistroPecPreOrdemCompra(identificadorRegistro, transaction) != null)
                                AlteraRegistroPecPreOrdemCompra(peca, identificadorRegistro, transaction);
                            else
                                CriaRegistroPecPreOrdemCompra(peca, transaction);
                            registrosGravados++;
                        }
                    }
                }
                return registrosGravados;
            }
            catch (Exception e)
            {
                // Every exception, including a BeltaroException raised deeper down with another
                // status, is rewrapped with status 500 and the original exception's full text.
                throw new BeltaroException($"Erro ao criar o registro na tabela 'PEC_PRE_ORDEM_COMPRA'." + e.ToString(), null, 500);
            }
        }

        /// <summary>
        /// Adds one item by hand to the staging list in its own transaction. If the item has no
        /// PEC_ITEM_REVENDA row for this revenda, one is created first, so that
        /// BuscaItemPreOrdemCompra, which inner-joins PEC_ITEM_REVENDA, can find it. The staged row
        /// is then built with the user's quantity. A null result means the item failed that query's
        /// tests, and everything, including a newly created revenda row, is rolled back with a 412.
        /// </summary>
        public string GravaItemPecPreOrdemCompra(PecPreOrdemCompraItemModel item, bool ConsiderarEstoqueDisponivel, double PctReducaoDisponivel)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
                // A return of 0 from RetornaItemEstoque is taken to mean the revenda has no row
                // for this item.
                if (pecItemRevendaModulo.RetornaItemEstoque(item.Empresa, item.Revenda, item.ItemEstoque) == 0)
                {
                    // Defaults for a new revenda record: every quantity, value, cost and demand
                    // counter is 0. The entry, exit and purchase dates share one fixed literal
                    // date parsed by DateTimeBeltaro. The location is A/1/1/A/1, ClassAbc and
                    // ClassXyz are 'N', SituacaoItem is 'A', TipoBloqueio is 'N', and the
                    // last-change date is now.
                    PecItemRevendaModel pecItemRevendaModel = new PecItemRevendaModel()
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        ItemEstoque = item.ItemEstoque,
                        ClassAbc = 'N',
                        ClassXyz = 'N',
                        LocacaoZona = "A",
                        LocacaoRua = 1,
                        LocacaoEstante = 1,
                        LocacaoPrateleira = "A",
                        LocacaoNumero = 1,
                        DtaSaida = new DateTimeBeltaro("01/01/1900").ToDateTime(),
                        DtaUltEntrada = new DateTimeBeltaro("01/01/1900").ToDateTime(),
                        QtdUltEntrada = 0,
                        CusUltEntrada = 0,
                        DtaUltCompra = new DateTimeBeltaro("01/01/1900").ToDateTime(),
                        QtdUltCompra = 0,
                        CusUltCompra = 0,
                        DemandaMes = 0,
                        DemandaMedia = 0,
                        DemandaAjustada = 0,
                        DemandaBalcao = 0,
                        DemandaOficina = 0,
                        DemandaTelemark = 0,
                        OcorrenciaVendas = 0,
                        ValEstoque = 0,
                        QtdContabil = 0,
                        QtdPedida = 0,
                        QtdResOficina = 0,
                        QtdNegociacao = 0,
                        QtdAlocada = 0,
                        QtdOrcada = 0,
                        QtdLitigio = 0,
                        QtdTransito = 0,
                        QtdTerceiros = 0,
                        QtdConferencia = 0,
                        QtdComprometida = 0,
                        QtdFabricacao = 0,
                        QtdBoutique = 0,
                        QtdNegociacaoBoutique = 0,
                        ValEstMoeda1 = 0,
                        ValEstMoeda2 = 0,
                        ValEstMoeda3 = 0,
                        SituacaoItem = 'A',
                        DtaUltAlteracao = DateTime.Now,
                        BaseIcmsRetido = 0,
                        TipoBloqueio = 'N',
                        DtaPrimEntrada = new DateTimeBeltaro("01/01/1900").ToDateTime(),
                        TipoPrimEntrada = 'N',
                        TipoFabricacao = 'N',
                        OrdemTransacao = 1
                    };
                    var identificadorBaseAtendimentoModel = new IdentificadorBaseAtendimentoModel
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        Usuario = 0,
                        CodigoOrigem = 4
                    };
                    // The creation runs in the same transaction, so a later rollback removes this
                    // row too.
                    pecItemRevendaModulo.CriaRegistroPecItemRevenda(pecItemRevendaModel, identificadorBaseAtendimentoModel, transaction, true);
                }

                // QtdSugerida is converted to double for the :QtdSugerida placeholder, which fills
                // both quantity columns. ConsiderarEstoqueDisponivel and PctReducaoDisponivel
                // choose and scale the availability formula as in the bulk queries.
                var pecPreOrdemCompraModel = BuscaItemPreOrdemCompra(item.Empresa, item.Revenda, item.ItemEstoque, (double)item.QtdSugerida, ConsiderarEstoqueDisponivel, PctReducaoDisponivel, transaction);
                if (pecPreOrdemCompraModel != null)
                {
                    CriaRegistroPecPreOrdemCompra(pecPreOrdemCompraModel, transaction);
                    DbContext.FazCommit(transaction);
                    return "Registro gravado com sucesso";
                }
                else
                {
                    // Rolled back here and again by the catch below, which receives this
                    // BeltaroException and rethrows it with its message and 412 status.
                    DbContext.FazRollback(transaction);
                    throw new BeltaroException("O registro selecionado já está cadastrado em uma Ordem de Compra", "", null, 412);
                }
            }
            catch (BeltaroException e)
            {
                DbContext.FazRollback(transaction);
                throw new BeltaroException(e.Message, "", null, e.GetStatusCode());
            }
        }

        /// <summary>
        /// Changes only QTD_SUGERIDA and QTD_MODIFICADA of one staged row, leaving every other
        /// column as CadastraItens wrote it. The WHERE clause reads the Original* placeholders, so
        /// PecPreOrdemCompraAtualizaQuantidadesModel must expose identificadorRegistro's key under
        /// those names. No match returns a message; any exception becomes a 500 BeltaroException.
        /// </summary>
        public string AlteraItemPecPreOrdemCompra(PecPreOrdemCompraItemModel registro, PecPreOrdemCompraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"UPDATE PEC_PRE_ORDEM_COMPRA SET 
						QTD_SUGERIDA = :QtdSugerida,
						QTD_MODIFICADA = :QtdModificada						
					WHERE
						EMPRESA = :OriginalEmpresa
					AND ITEM_ESTOQUE = :OriginalItemEstoque
					AND REVENDA = :OriginalRevenda";

            try
            {
                if (DbContext.Execute(query, new PecPreOrdemCompraAtualizaQuantidadesModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'PEC_PRE_ORDEM_COMPRA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 500);
            }
        }

        /// <summary>
        /// Builds a single staging row for one item from PEC_ITEM_ESTOQUE and its PEC_ITEM_REVENDA
        /// row, with the given quantity in both quantity columns and Status 'NOVO'. It returns a
        /// row only when the item is active and unsubstituted, is not already staged, and is not in
        /// a purchase order with SITUACAO 'N' or 'C'. Unlike the bulk queries, PesoItem is not
        /// capped, and no block type, reorder point or lot test applies.
        /// </summary>
        public PecPreOrdemCompraModel BuscaItemPreOrdemCompra(int Empresa, int Revenda, int ItemEstoque, double QtdSugerida, bool EstoqueDisponivel, double ReducaoDisponivel, IDbTransaction transaction = null)
        {
            // Formula choice and scaling follow ObterListaPreOrdemCompra: above 100 the reduction
            // is 100, below -100 it is -100, and values from 0 to 0.009 leave the formula
            // unscaled.
            string filtroDisponivelAdicional = EstoqueDisponivel ? FormulasGerais.FormulaDisponivelOcQtdConfere : FormulasGerais.FormulaDisponivelOc;
            switch (ReducaoDisponivel)
            {
                case > 100:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + ") * (1-(100/100)) ";
                    break;
                case < -100:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + ") * (1-(-100/100)) ";
                    break;
                case < 0 or > 0.009:
                    filtroDisponivelAdicional = "(" + filtroDisponivelAdicional + $") * (1-({ReducaoDisponivel.ToString()}/100)) ";
                    break;
                default:
                    break;
            }

            var query = $@" SELECT PIE.EMPRESA Empresa,
								PIE.ITEM_ESTOQUE ItemEstoque,                 
								PIE.MARCA Marca, 
								PIE.GRUPO Grupo, 
								PIE.GRUPO_DESCONTO GrupoDesconto,  
								PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
								{FENLEMEXUtils.MontaSubString("PIE.DES_ITEM_ESTOQUE", "1", "40", base.DbContext.IsOracle())} DesItemEstoque,
								PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual, 
								PIE.PRECO_GARANTIA PrecoGarantia,
								PIE.ALIQUOTA_IPI AliquotaIpi, 
								PIE.QTD_EMBALAGEM QtdEmbalagem,
								PIE.PESO_ITEM PesoItem, 
								PIE.PRECO_CUSTO PrecoCusto,
								PIE.UNIDADE_MEDIDA UnidadeMedida, 
								PIE.CATEGORIA Categoria,
								PIE.UTILIZACAO_ITEM UtilizacaoItem, 
								PIE.DTA_PRECO_ATUAL DtaPrecoAtual,
								PIE.PRECO_ALTERNATIVO PrecoAlternativo, 
								PIE.INDICE_DE_PRECO IndiceDePreco,
								PIE.PRECO_A_VISTA PrecoAVista, 
								PIE.PRECO_PUBLICO_ANTER PrecoPublicoAnter,
								PIE.POSICAO_FISCAL PosicaoFiscal, 
								PIE.PESO_EMBALAGEM PesoEmbalagem,
								PIE.SAZONAL Sazonal, 
								PIE.DTA_DO_CADASTRO DtaDoCadastro,
								PIE.SITUACAO Situacao, 
								PIE.CANCELADO_FABRICA CanceladoFabrica,
								PIE.ITEM_EDICAO ItemEdicao, 
								PIE.ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
								{filtroDisponivelAdicional} Disponivel, 
								PIR.TAXA_ESGOTAMENTO TaxaEsgotamento, 
								PIR.QTD_RESERVA QtdReserva,
								PIR.QTD_PEDIDA QtdPendente,
								(PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA) DemandaEntrega,
								PIR.PONTO_REPOSICAO PontoReposicao, 
								PIR.ESTOQUE_MEDIO EstoqueMedio,
								PIR.ESTOQUE_MAXIMO EstoqueMaximo,
								:QtdSugerida QtdSugerida,
								:QtdSugerida QtdModificada,
								'NOVO' Status,
								0 DemandaMes01,
								0 DemandaMes02,
								0 DemandaMes03,
								0 DemandaMes04,
								0 DemandaMes05,
								0 DemandaMes06,
								PIR.QTD_CONTABIL QtdContabil, 
								PIR.QTD_ALOCADA QtdAlocada,  
								'' Pedido,
								0 QtdPendentePedido, 
								PIE.CODIGO_INVERTIDO CodigoInvertido,  
								PIR.REVENDA Revenda,
								0 DemandaMesatual, 
								0 QtdConferencia,
								0 QtdPerdida,
								PIE.ITEM_RAIZ_AGRUPADO ItemRaizAgrupado                
						  FROM PEC_ITEM_ESTOQUE PIE 
						  INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
															  AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						  WHERE PIE.EMPRESA = :Empresa
							AND PIE.ITEM_ESTOQUE = :ItemEstoque
							AND PIE.SITUACAO = 'A' 
							AND PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL 
							AND PIR.REVENDA = :Revenda
							AND NOT EXISTS (SELECT POC1.ITEM_ESTOQUE 
											FROM PEC_PRE_ORDEM_COMPRA POC1
											WHERE POC1.EMPRESA = PIR.EMPRESA 
											  AND POC1.REVENDA = PIR.REVENDA 
											  AND POC1.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
							AND NOT EXISTS (SELECT PPOC.ITEM_ESTOQUE 
											FROM PEC_ORDEM_COMPRA POC
											INNER JOIN PEC_PECA_ORDEM_COMPRA PPOC ON (PPOC.EMPRESA = POC.EMPRESA
																					 AND PPOC.REVENDA = POC.REVENDA
																					 AND PPOC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
											WHERE PPOC.EMPRESA = PIR.EMPRESA 
											  AND PPOC.REVENDA = PIR.REVENDA 
											  AND PPOC.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
											  AND POC.SITUACAO IN ('N','C')	
											  AND POC.EMPRESA = :Empresa
											  AND PPOC.REVENDA = :Revenda) ";

            // The anonymous object's member names match :Empresa, :Revenda, :ItemEstoque and
            // :QtdSugerida; the caller treats a null result as "cannot be staged".
            return DbContext.Obter<PecPreOrdemCompraModel>(query, new { Empresa, Revenda, ItemEstoque, QtdSugerida }, transaction);
        }
        /// <summary>
        /// Converts a displayed list into a new purchase order. The number comes from
        /// BuscaProximoNumero for PEC_ORDEM_COMPRA.ORDEM_COMPRA. The header is written with
        /// Situacao 'N', one of the situations the candidate queries treat as open, so these items
        /// are left out of later recalculations. One order line is written per list item, then the
        /// staging list is cleared. The result carries the new number and a menu permission check
        /// for the first item's user.
        /// </summary>
        public ResultPecPreOrdemCompraModel CriaOrdemCompraExecutar(List<VisualizarCalculaOrdemCompraRequest> ListaPecas)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                if (!ListaPecas.IsNullOrEmpty())
                {
                    FuncoesGerais funcoesGerais = new FuncoesGerais();
                    PecOrdemCompraModulo pecOrdemCompraModulo = new PecOrdemCompraModulo();
                    // Header-level values, the number, the clearing and the permission check all
                    // come from ListaPecas[0]; each line uses its own item's empresa and revenda.
                    var numeroOrdemCompra = funcoesGerais.BuscaProximoNumero(ListaPecas[0].Empresa, ListaPecas[0].Revenda, "PEC_ORDEM_COMPRA", "ORDEM_COMPRA", 1, "", 0);                  
                    PecPecaOrdemCompraModulo pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo();
                    PecOrdemCompraModel ordemCompra = new PecOrdemCompraModel()
                    {                        
                        Empresa = ListaPecas[0].Empresa,
                        Revenda = ListaPecas[0].Revenda,
                        OrdemCompra = numeroOrdemCompra,
                        DtaOrdemCompra = DateTime.Now,
                        Origem = 'B',
                        Tipo = 'N',
                        Situacao = 'N'
                    };
                    pecOrdemCompraModulo.GravarPecOrdemCompra(ordemCompra, null);

                    foreach (var item in ListaPecas)
                    {
                        // Both quantities are truncated through an int cast before being stored as
                        // double, so 12.7 becomes 12. CustoReposicao is recalculated per item by
                        // FuncoesGerais rather than taken from the displayed PrecoReposicao.
                        PecPecaOrdemCompraModel pecPecaOrdemCompraModel = new PecPecaOrdemCompraModel
                        {
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            OrdemCompra = numeroOrdemCompra,
                            ItemEstoque = item.ItemEstoque,
                            Quantidade = (double)(int)item.QtdSugerida,
                            QtdeInformada = (double)(int)item.QtdModificada,
                            CustoReposicao = funcoesGerais.CalculaCustoReposicao(item.Empresa, item.Revenda, item.ItemEstoque),
                            Status = item.Status
                        };
                        pecPecaOrdemCompraModulo.GravarPecPecaOrdemCompra(pecPecaOrdemCompraModel, null);
                    }
                    // Clearing uses a new instance built with the parameterless constructor and no
                    // transaction argument; its returned message is not used.
                    var modulo = new PecPreOrdemCompraModulo();
                    var retornoExclusao = modulo.ExcluiPecPreOrdemCompra(ListaPecas[0].Empresa, ListaPecas[0].Revenda);
                    DbContext.FazCommit(transaction);
                    return new ResultPecPreOrdemCompraModel
                    {
                        PermissaoAbrirPedido = funcoesGerais.PermissaoMenu(82354, ListaPecas[0].Empresa, ListaPecas[0].Revenda, ListaPecas[0].Usuario),
                        NumeroOrdemCompra = numeroOrdemCompra
                    };
                }
                // Reached only for a null or empty list: it rolls back and raises 412, which the
                // catch below rolls back again and rethrows with the same status.
                DbContext.FazRollback(transaction);
                throw new BeltaroException("Nenhum item informado para cadastro.", null, 412);
            }
            catch (BeltaroException e)
            {
                DbContext.FazRollback(transaction);
                throw new BeltaroException(e.Message, "", null, e.GetStatusCode());
            }
        }

        /// <summary>
        /// Turns the selected rows of a displayed list into a quotation in the GMA purchasing
        /// tables within one transaction. It requires a GMA parameter record with Grupo, SubGrupo
        /// and Categoria, replaces this empresa's and revenda's PecCotPreOrdemCompra copy, and
        /// ensures the 'UN' presentation exists. It opens one solicitation and one quotation; for
        /// each row with Selecionado 'S' it copies the row, finds or creates its GMA material, and
        /// writes a quotation line and a solicitation line. It then clears the staging list.
        /// </summary>
        public string Cotar(List<VisualizarCalculaOrdemCompraRequest> ListaPecas, Int32 Empresa, Int32 Revenda, Int32 Usuario)
        {
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                // Unlike the other entry points, the helper modules here are handed this DbContext
                // in their constructors.
                FuncoesGerais funcoesGerais = new FuncoesGerais(DbContext);
                var paramGma = new MelveLin.GestaoMateriaisConsumo.Modulos.GmaParametroModulo().ObterRegistroGmaParametro(transaction);
                // Each missing GMA setting raises 412 before anything is written. Grupo, SubGrupo
                // and Categoria are later parsed with int.Parse when a new material is created, so
                // they must be numeric text.
                if (paramGma == null)
                    throw new BeltaroException("Nenhum registro foi encontrado nos parâmetros GMA.", "", null, 412);
                if (paramGma.Grupo == null)
                    throw new BeltaroException("Nenhum Grupo encontrado nos parâmetros GMA.", "", null, 412);
                if (paramGma.SubGrupo == null)
                    throw new BeltaroException("Nenhum SubGrupo encontrado nos parâmetros GMA.", "", null, 412);
                if (paramGma.Categoria == null)
                    throw new BeltaroException("Nenhuma Categoria encontrado nos parâmetros GMA.", "", null, 412);

                PecCotPreOrdemCompraModulo pecCotPreOrdemCompraModulo = new PecCotPreOrdemCompraModulo(DbContext);
                // The previous quotation copy for this empresa and revenda is deleted before the
                // new one is written, so the copy is replaced, not appended to.
                var excluis = pecCotPreOrdemCompraModulo.ExcluiPecCotPreOrdemCompra(Empresa, Revenda, transaction);

                GmaApresentacaoBaseModel gmaApresentacaoBase = new GmaApresentacaoBaseModel
                {
                    Apresentacao = "UN",
                };
                GmaApresentacaoModulo gmaApresentacaoModulo = new GmaApresentacaoModulo(DbContext);
                // Every quotation line uses presentation 'UN', so it is created with
                // QtdApresentacao 1 when absent.
                if (gmaApresentacaoModulo.ObterRegistroGmaApresentacao(gmaApresentacaoBase, transaction) == null)
                {
                    var GmaApresentacaoUN = new GmaApresentacaoModel
                    {
                        Apresentacao = "UN",
                        Descricao = "UNIDADE",
                        QtdApresentacao = 1
                    };
                    gmaApresentacaoModulo.CriaRegistroGmaApresentacao(GmaApresentacaoUN, transaction);
                }

                // The solicitation number is drawn with BuscaProximoNumeroTran under empresa 1 and
                // revenda 1, passing the transaction. The solicitation itself records the real
                // empresa, revenda, user and that user's department from FatVendedorModulo.
                var gmaSolicitacao = new GmaSolicitacaoModel
                {
                    NroSolicitacao = funcoesGerais.BuscaProximoNumeroTran(1, 1, "GMA_SOLICITACAO", "NRO_SOLICITACAO", 1, "", 0, transaction),
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Usuario = Usuario,
                    Departamento = new FatVendedorModulo().ObterDepartamento(Empresa, Revenda, Usuario),
                    TipoGeracao = 'M',
                };
                new GmaSolicitacaoModulo(DbContext).CriaRegistroGmaSolicitacao(gmaSolicitacao, transaction);

                // The quotation number is drawn with BuscaProximoNumero, also under empresa 1 and
                // revenda 1. The quotation is linked to the solicitation through NroSolicitacao,
                // and the current user is recorded as Comprador.
                var gmaCotacao = new GmaCotacaoModel
                {
                    Cotacao = funcoesGerais.BuscaProximoNumero(1, 1, "GMA_COTACAO", "COTACAO", 1, "", 0),
                    Comprador = Usuario,
                    Situacao = '1',
                    Obrigatoriedade = '0',
                    DtaAbertura = DateTime.Now,
                    NroSolicitacao = gmaSolicitacao.NroSolicitacao,
                    CriadoApollo = 'S'
                };
                new GmaCotacaoModulo(DbContext).CriaRegistroGmaCotacao(gmaCotacao, transaction);

                var gmaMateriaisConsumoEmpModulo = new GmaMateriaisConsumoEmpModulo(DbContext);
                var gmaMateriaisConsumoRevModulo = new GmaMateriaisConsumoRevModulo(DbContext);
                var gmaSolicitacaoMaterialModulo = new GmaSolicitacaoMaterialModulo(DbContext);
                var gmaCotacaoMaterialModulo = new GmaCotacaoMaterialModulo(DbContext);

                // The empresa's existing materials are loaded once, before the loop, and searched
                // per row by EmpresaItem and ItemEstoque.
                var lstGmaMatEmp = gmaMateriaisConsumoEmpModulo.ObterListaGmaMateriaisConsumoEmp(Empresa, transaction);
                // lancamento numbers the selected rows 1, 2, 3 and so on, and is shared by the
                // quotation line and the solicitation line of the same row; unselected rows do not
                // use up a number.
                int lancamento = 1;
                foreach (var peca in ListaPecas)
                {
                    // Rows from VisualizarListaPecPreOrdemCompra arrive with Selecionado 'S', so a
                    // row is skipped only when that field was set to something else before this
                    // call.
                    if (peca.Selecionado == 'S')
                    {
                        //PEC COT PRE ORDEM COMPRA
                        PecCotPreOrdemCompraModel pecCotPreOrdemCompraModel = new PecCotPreOrdemCompraModel
                        {
                            Empresa = peca.Empresa,
                            ItemEstoque = peca.ItemEstoque,
                            Marca = peca.Marca,
                            Grupo = peca.Grupo,
                            GrupoDesconto = peca.GrupoDesconto,
                            ItemEstoquePub = peca.ItemEstoquePub,
                            DesItemEstoque = peca.DesItemEstoque,
                            PrecoPublicoAtual = peca.PrecoPublicoAtual,
                            PrecoGarantia = peca.PrecoGarantia,
                            AliquotaIpi = (double)peca.AliquotaIpi,
                            QtdEmbalagem = (double)peca.QtdEmbalagem,
                            PesoItem = (double)peca.PesoItem,
                            PrecoCusto = peca.PrecoCusto,
                            UnidadeMedida = peca.UnidadeMedida,
                            Categoria = peca.Categoria,
                            UtilizacaoItem = peca.UtilizacaoItem,
                            DtaPrecoAtual = peca.DtaPrecoAtual,
                            PrecoAlternativo = peca.PrecoAlternativo,
                            IndiceDePreco = peca.IndiceDePreco,
                            PrecoAVista = peca.PrecoAVista,
                            PrecoPublicoAnter = peca.PrecoPublicoAnter,
                            PosicaoFiscal = peca.PosicaoFiscal,
                            PesoEmbalagem = (double)peca.PesoEmbalagem,
                            Sazonal = peca.Sazonal,
                            DtaDoCadastro = peca.DtaCadastro,
                            Situacao = peca.Situacao,
                            CanceladoFabrica = peca.CanceladoFabrica,
                            ItemEdicao = peca.ItemEdicao,
                            ItemEstoqueAnterior = peca.ItemEstoqueAnterior,
                            Disponivel = (double)peca.Disponivel,
                            TaxaEsgotamento = peca.TaxaEsgotamento,
                            QtdReserva = (double)peca.QtdReserva,
                            QtdPendente = (double)peca.QtdPendente,
                            DemandaEntrega = (double)peca.DemandaEntrega,
                            PontoReposicao = (double)peca.PontoReposicao,
                            EstoqueMedio = (double)peca.EstoqueMedio,
                            EstoqueMaximo = (double)peca.EstoqueMaximo,
                            QtdSugerida = (double)peca.QtdSugerida,
                            QtdModificada = (double)peca.QtdModificada,
                            Status = peca.Status,
                            DemandaMes01 = (double)peca.DemandaMes01,
                            DemandaMes02 = (double)peca.DemandaMes02,
                            DemandaMes03 = (double)peca.DemandaMes03,
                            DemandaMes04 = (double)peca.DemandaMes04,
                            DemandaMes05 = (double)peca.DemandaMes05,
                            DemandaMes06 = (double)peca.DemandaMes06,
                            QtdContabil = (double)peca.QtdContabil,
                            QtdAlocada = (double)peca.QtdAlocada,
                            Pedido = peca.Pedido,
                            QtdPendentePedido = (double)peca.QtdPendentePedido,
                            CodigoInvertido = peca.CodigoInvertido,
                            Revenda = peca.Revenda,
                            DemandaMesatual = (double)peca.DemandaMesAtual,
                            QtdConferencia = (double)peca.QtdConferencia,
                            QtdPerdida = (double)peca.QtdPerdida,
                            ItemRaizAgrupado = peca.ItemRaizAgrupado,
                        };

                        // Each selected row is copied field for field into PecCotPreOrdemCompra
                        // within the same transaction.
                        pecCotPreOrdemCompraModulo.CriaRegistroPecCotPreOrdemCompra(pecCotPreOrdemCompraModel, transaction);

                        //VERIFICA SE PEÇA TEM CADASTRO GMA_MATERIAIS_CONSUMO_EMP E GMA_MATERIAIS_CONSUMO_REV
                        var gmaMatEmp = new GmaMateriaisConsumoEmpModel();
                        // A piece with no GMA material gets one: a new MATERIAL number for the
                        // empresa, the piece's description, the GMA parameter group, subgroup and
                        // category, Situacao 'A' and TipoCadastro 'M'. A per-revenda record with
                        // zero stock, requests and cost is also created.
                        if (lstGmaMatEmp.Exists(x => x.EmpresaItem == Empresa && x.ItemEstoque == peca.ItemEstoque))
                            gmaMatEmp = lstGmaMatEmp.Find(x => x.EmpresaItem == Empresa && x.ItemEstoque == peca.ItemEstoque);
                        else
                        {
                            //GMA_MATERIAIS_CONSUMO_EMP
                            gmaMatEmp.Material = funcoesGerais.BuscaProximoNumero(Empresa, 1, "GMA_MATERIAIS_CONSUMO_EMP", "MATERIAL", 1, "", 0);
                            gmaMatEmp.Descricao = peca.DesItemEstoque;
                            gmaMatEmp.ItemEstoque = peca.ItemEstoque;
                            gmaMatEmp.EmpresaItem = Empresa;
                            gmaMatEmp.Grupo = int.Parse(paramGma.Grupo);
                            gmaMatEmp.SubGrupo = int.Parse(paramGma.SubGrupo);
                            gmaMatEmp.Categoria = int.Parse(paramGma.Categoria);
                            gmaMatEmp.DtaCadastro = DateTime.Now;
                            gmaMatEmp.Situacao = 'A';
                            gmaMatEmp.TipoCadastro = 'M';

                            gmaMateriaisConsumoEmpModulo.CriaRegistroGmaMateriaisConsumoEmp(gmaMatEmp, transaction);

                            //GMA_MATERIAIS_CONSUMO_REV
                            var gmaMatRev = new GmaMateriaisConsumoRevModel
                            {
                                Material = gmaMatEmp.Material,
                                Empresa = Empresa,
                                Revenda = Revenda,
                                QtdContabil = 0,
                                QtdRequisitada = 0,
                                Custo = 0
                            };
                            gmaMateriaisConsumoRevModulo.CriaRegistroGmaMateriaisConsumoRev(gmaMatRev, transaction);
                        }

                        //GMA_COTACAO_MATERIAL
                        var gmaCotacaoMaterialbase = new GmaCotacaoMaterialBaseModel
                        {
                            Material = gmaMatEmp.Material,
                            Lancamento = lancamento,
                            Cotacao = gmaCotacao.Cotacao,
                        };
                        // Quotation lines are keyed by material, lancamento and quotation. Because
                        // lancamento is new for each selected row, the lookup normally finds
                        // nothing and a line is created; if one exists, its quantity is increased
                        // instead. The quantity is QtdSugerida, or 1 when that is 0 or less, so a
                        // suggestion of 0 still quotes one unit.
                        var gmaCotacaoMaterial = gmaCotacaoMaterialModulo.ObterRegistroGmaCotacaoMaterial(gmaCotacaoMaterialbase, transaction);
                        if (gmaCotacaoMaterial == null)
                        {
                            gmaCotacaoMaterial = new GmaCotacaoMaterialModel
                            {
                                Material = gmaMatEmp.Material,
                                Lancamento = lancamento,
                                Cotacao = gmaCotacao.Cotacao,
                                Apresentacao = "UN",
                                Quantidade = peca.QtdSugerida > 0 ? peca.QtdSugerida : 1,
                            };
                            gmaCotacaoMaterialModulo.CriaRegistroGmaCotacaoMaterial(gmaCotacaoMaterial, transaction);
                        }
                        else
                        {
                            gmaCotacaoMaterial.Quantidade += peca.QtdSugerida > 0 ? peca.QtdSugerida : 1;
                            gmaCotacaoMaterialModulo.AlteraRegistroGmaCotacaoMaterial(gmaCotacaoMaterial, gmaCotacaoMaterialbase, transaction);
                        }

                        //GMA_SOLICITACAO_MATERIAL
                        var gmaSolicitacaoMaterialbase = new GmaSolicitacaoMaterialBaseModel
                        {
                            NroSolicitacao = gmaSolicitacao.NroSolicitacao,
                            Material = gmaMatEmp.Material,
                            Lancamento = lancamento,
                        };
                        // The solicitation line, keyed by solicitation, material and lancamento,
                        // points back to the quotation and its lancamento. An existing line keeps
                        // its other fields and has only Contrato, Cotacao and CotacaoLancamento
                        // overwritten.
                        var gmaSolicitacaoMaterial = gmaSolicitacaoMaterialModulo.ObterRegistroGmaSolicitacaoMaterial(gmaSolicitacaoMaterialbase, transaction);
                        if (gmaSolicitacaoMaterial == null)
                        {
                            gmaSolicitacaoMaterial = new GmaSolicitacaoMaterialModel
                            {
                                NroSolicitacao = gmaSolicitacao.NroSolicitacao,
                                Material = gmaMatEmp.Material,
                                Lancamento = lancamento,
                                Situacao = 6,
                                Obrigatoriedade = '2',
                                Contrato = 'N',
                                Cotacao = gmaCotacao.Cotacao,
                                CotacaoLancamento = lancamento,
                            };
                            gmaSolicitacaoMaterialModulo.CriaRegistroGmaSolicitacaoMaterial(gmaSolicitacaoMaterial, transaction);
                        }
                        else
                        {
                            gmaSolicitacaoMaterial.Contrato = 'N';
                            gmaSolicitacaoMaterial.Cotacao = gmaCotacao.Cotacao;
                            gmaSolicitacaoMaterial.CotacaoLancamento = lancamento;
                            gmaSolicitacaoMaterialModulo.AlteraRegistroGmaSolicitacaoMaterial(gmaSolicitacaoMaterial, gmaSolicitacaoMaterialbase, transaction);
                        }

                        lancamento++;
                    }
                }

                // The staging list is cleared inside the same transaction, so an error raised
                // before the commit rolls this deletion back together with the GMA rows.
                ExcluiPecPreOrdemCompra(Empresa, Revenda, transaction);
                DbContext.FazCommit(transaction);

                return $"Cotação {gmaCotacao.Cotacao} gerada com Sucesso no Gestão de Compras";
            }
            catch (BeltaroException e)
            {
                // The rollback runs for any BeltaroException, including the 412 parameter checks
                // above; it rethrows with the original message and status code.
                DbContext.FazRollback(transaction);
                throw new BeltaroException(e.Message, "", null, e.GetStatusCode());
            }
        }
    }
}
