/*
 * Maintains the PEC_EQUALIZADOR table, which holds one row per EMPRESA, REVENDA and ITEM_ESTOQUE.
 * It also works out from the stock tables which items a REVENDA should replenish and how much the
 * other REVENDA values of the same EMPRESA could cover. Equalizar drives the main path: it deletes
 * the EMPRESA's PEC_EQUALIZADOR and PecEqualizadorRevenda rows, then gets candidate items from
 * ListaEqualizar, whose SQL text is assembled from the filter. For each item it then sets a demand
 * status, rounds the suggested quantity to package multiples, writes the item row and one row per
 * other REVENDA, and stores the remaining Saldo. VisualizarEqualizacao reads those stored rows
 * back with their per-REVENDA quantities, and CriaOrdemCompraEqualizar turns a result list into a
 * purchase order header plus order lines. ConsideraAlternativo is shared by both listing paths to
 * attach an alternative item's availability.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Extensions;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecEqualizadorModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with a null context, so whatever BaseModulo does for a
        /// missing context applies to instances created with new PecEqualizadorModulo().
        /// </summary>
        public PecEqualizadorModulo() : this(null)
        {

        }
        public PecEqualizadorModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Reads every stored row of the EMPRESA, across all REVENDA values, as
        /// PecEqualizadorResult; VisualizarEqualizacao builds its view from this list.
        /// </summary>
        public List<PecEqualizadorResult> ObterListaPecEqualizador(int empresa, IDbTransaction transaction = null)
        {
            // The literal 'S' fills Transferir on each row, matching what Equalizar sets before
            // returning, so CriaOrdemCompraEqualizar treats rows read back here the same way:
            // Saldo becomes the quantity and rows without a positive Saldo are skipped.
            string sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DES_ITEM_ESTOQUE DesItemEstoque,
						QTD_SUGERIDA QtdSugerida,
						STATUS Status,
						SALDO Saldo,
                        'S' Transferir
					FROM PEC_EQUALIZADOR
						 WHERE EMPRESA = :empresa ";
            // The anonymous property empresa supplies the :empresa placeholder by name.
            return DbContext.ObterLista<PecEqualizadorResult>(sql, new
            {
                empresa = empresa

            }, transaction);
        }

        /// <summary>
        /// Same columns narrowed to one REVENDA and mapped to PecEqualizadorModel; this query has
        /// no Transferir column.
        /// </summary>
        public List<PecEqualizadorModel> ObterListaPecEqualizador(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DES_ITEM_ESTOQUE DesItemEstoque,
						QTD_SUGERIDA QtdSugerida,
						STATUS Status,
						SALDO Saldo
					FROM PEC_EQUALIZADOR
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            return DbContext.ObterLista<PecEqualizadorModel>(sql, new
            {
                empresa = empresa,
                revenda = revenda
            }, transaction);
        }

        /// <summary>
        /// Looks up one row by its full key. The placeholders :Empresa, :Revenda and :ItemEstoque
        /// are taken from the like-named properties of identificadorRegistro, so Equalizar can pass
        /// a PecEqualizadorResult item directly once its Revenda is set.
        /// </summary>
        public PecEqualizadorModel ObterRegistroPecEqualizador(PecEqualizadorBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DES_ITEM_ESTOQUE DesItemEstoque,
						QTD_SUGERIDA QtdSugerida,
						STATUS Status,
						SALDO Saldo
					FROM PEC_EQUALIZADOR 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE = :ItemEstoque";
            return DbContext.Obter<PecEqualizadorModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts one row from the properties of registro and reports the outcome as a message
        /// instead of a flag; Equalizar ignores the message and reuses registro as its in-memory
        /// copy of the new row.
        /// </summary>
        public string CriaRegistroPecEqualizador(PecEqualizadorModel registro, IDbTransaction transaction = null)
        {
            string sql = $@"INSERT INTO PEC_EQUALIZADOR (
					EMPRESA,
					REVENDA,
					ITEM_ESTOQUE,
					ITEM_ESTOQUE_PUB,
					DES_ITEM_ESTOQUE,
					QTD_SUGERIDA,
					STATUS,
					SALDO)
					VALUES (
					:Empresa,
					:Revenda,
					:ItemEstoque,
					:ItemEstoquePub,
					:DesItemEstoque,
					:QtdSugerida,
					:Status,
					:Saldo)";
            // Execute returns the affected row count; anything above zero counts as written.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Every column, key columns included, is overwritten from registro, while the WHERE clause
        /// locates the row through the :Original* values, so a call can move a row to a different
        /// key.
        /// </summary>
        public string AlteraRegistroPecEqualizador(PecEqualizadorModel registro, PecEqualizadorBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = $@"UPDATE PEC_EQUALIZADOR SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ITEM_ESTOQUE = :ItemEstoque,
						ITEM_ESTOQUE_PUB = :ItemEstoquePub,
						DES_ITEM_ESTOQUE = :DesItemEstoque,
						QTD_SUGERIDA = :QtdSugerida,
						STATUS = :Status,
						SALDO = :Saldo
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ITEM_ESTOQUE = :OriginalItemEstoque";
            try
            {
                // PecEqualizadorUpdateModel merges both arguments into one parameter object, so
                // the new values and the :Original* key values are bound in a single Execute.
                if (DbContext.Execute(sql, new PecEqualizadorUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any failure, including a key clash caused by moving a row, is rethrown as
                // BeltaroException with status 412 and the full text of the inner exception
                // appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_EQUALIZADOR'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, StatusCodes.Status412PreconditionFailed);
            }
        }

        /// <summary>
        /// Removes every row of the EMPRESA whatever its REVENDA, so running Equalizar for one
        /// REVENDA also clears rows left by a run for another REVENDA of the same EMPRESA.
        /// </summary>
        public string ExcluiPecEqualizador(int Empresa, IDbTransaction transaction = null)
        {
            string sql = $@"DELETE FROM PEC_EQUALIZADOR WHERE EMPRESA = :Empresa";

            try
            {
                // The PecEqualizadorModel serves only as a parameter carrier; the statement reads
                // just Empresa.
                int numLinhasAfetadas = DbContext.Execute(sql, new PecEqualizadorModel()
                {
                    Empresa = Empresa
                }, transaction);

                if (numLinhasAfetadas > 0)
                {
                    // The message carries the count; for example, deleting 12 rows yields "12
                    // registro(s) excluído(s) com sucesso".
                    return numLinhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_EQUALIZADOR'." + e.ToString(), null, StatusCodes.Status412PreconditionFailed);
            }
        }

        /// <summary>
        /// Deletes the rows matching all three key values; no match is reported through the
        /// returned message rather than by an exception.
        /// </summary>
        public string ExcluiRegistroPecEqualizador(int Empresa, int Revenda, int ItemEstoque, IDbTransaction transaction = null)
        {
            string sql = $@"DELETE FROM PEC_EQUALIZADOR WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE = :ItemEstoque";

            try
            {
                int numLinhasAfetadas = DbContext.Execute(sql, new PecEqualizadorModel()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    ItemEstoque = ItemEstoque
                }, transaction);

                if (numLinhasAfetadas > 0)
                {
                    return numLinhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_EQUALIZADOR'." + e.ToString(), null, StatusCodes.Status412PreconditionFailed);
            }
        }

        /// <summary>
        /// Rebuilds the view of a previous equalization. The stored rows come from
        /// ObterListaPecEqualizador(empresa), so rows of every REVENDA of the EMPRESA are returned,
        /// and the revenda argument only steers the alternative-item lookup.
        /// </summary>
        public List<PecEqualizadorResult> VisualizarEqualizacao(int empresa, int revenda, bool considerarAlternativo)
        {
            List<PecEqualizadorResult> listaPecEqualizador = ObterListaPecEqualizador(empresa);
            // All per-REVENDA rows of the EMPRESA are fetched once and filtered in memory per
            // item, instead of running one query per item.
            List<PecEqualizadorRevendaModel> qtdRevenda = new PecEqualizadorRevendaModulo().ObterListaPecEqualizadorRevenda(empresa);
            foreach (var item in listaPecEqualizador)
            {
                item.QtdRevenda = new List<PecEqualizadorRevendaModel>();
                // FindAll returns an empty list, never null, when nothing matches; the match
                // compares ItemEstoque alone.
                item.QtdRevenda = qtdRevenda.FindAll(x => x.ItemEstoque == item.ItemEstoque);
                // With considerarAlternativo set, each item costs one extra query through
                // ConsideraAlternativo.
                if (considerarAlternativo)
                {
                    var itemAlternativo = ConsideraAlternativo(empresa, revenda, item.ItemEstoque);
                    // The alternative is attached only when one was found and its availability is
                    // above zero; otherwise ItemEstoqueAlternativo and DisponivelAlternativo are
                    // left untouched.
                    if (itemAlternativo != null && itemAlternativo.DisponivelAlternativo > 0)
                    {
                        item.ItemEstoqueAlternativo = itemAlternativo.ItemEstoquePub;
                        item.DisponivelAlternativo = itemAlternativo.DisponivelAlternativo;
                    }
                }
            }
            return listaPecEqualizador;
        }

        /// <summary>
        /// Finds the alternatives registered in PEC_ITEM_ALTERNATIVO for itemEstoque and, for the
        /// referenced item, evaluates FormulasGerais.FormulaDisponivelOc at the given REVENDA.
        /// </summary>
        public PecItemAlternativoQtdModel ConsideraAlternativo(int empresa, int revenda, int itemEstoque)
        {

            // The scalar subquery yields a value only when the referenced item has PIE2.SITUACAO =
            // 'A', no ITEM_ESTOQUE_SUBSTITUTO and TIPO_BLOQUEIO = 'N' at the REVENDA, and is not
            // on a PEC_ORDEM_COMPRA in SITUACAO 'N' or 'C' there; otherwise DISPONIVEL_ALTERNATIVO
            // comes back NULL.
            string sql = $@"SELECT PIAR.ITEM_ESTOQUE_REFERENCIADO, 
                                PIE.ITEM_ESTOQUE_PUB ITEM_ESTOQUE_ALTERNATIVO, 
                                (SELECT DISTINCT {FormulasGerais.FormulaDisponivelOc} DISPONIVEL_ALTERNATIVO 
		                         FROM PEC_ITEM_ESTOQUE PIE2
	                             INNER JOIN PEC_ITEM_REVENDA PIR ON (PIE2.EMPRESA = PIR.EMPRESA
						                                             AND PIE2.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)	   
	                             INNER JOIN PEC_ITEM_ALTERNATIVO PIA2 ON (PIE2.EMPRESA = PIA2.EMPRESA
						                                              AND PIE2.ITEM_ESTOQUE = PIA2.ITEM_ESTOQUE_REFERENCIADO)
                                 WHERE PIE2.EMPRESA =  PIE.EMPRESA
		                           AND PIE2.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                   AND PIE2.SITUACAO = 'A'                             
		                           AND PIE2.ITEM_ESTOQUE_SUBSTITUTO IS NULL              
		                           AND PIR.REVENDA =  :revenda
                                   AND PIR.TIPO_BLOQUEIO = 'N'                        
                                   AND PIE2.ITEM_ESTOQUE NOT IN (SELECT PPOC.ITEM_ESTOQUE                      
                                                                 FROM PEC_ORDEM_COMPRA POC 
					                                             INNER JOIN PEC_PECA_ORDEM_COMPRA PPOC ON (PPOC.EMPRESA = POC.EMPRESA                       
									                                                           AND PPOC.REVENDA = POC.REVENDA                       
									                                                           AND PPOC.ORDEM_COMPRA = POC.ORDEM_COMPRA)             
                                                                 WHERE PIR.EMPRESA = POC.EMPRESA                       
                                                                   AND PIR.REVENDA = POC.REVENDA                       
                                                                   AND PIR.ITEM_ESTOQUE = PPOC.ITEM_ESTOQUE             
                                                                   AND POC.SITUACAO in ('N', 'C')) ) DISPONIVEL_ALTERNATIVO 
                         FROM PEC_ITEM_ALTERNATIVO PIAR
                         INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIAR.EMPRESA = PIE.EMPRESA  
                                                         AND PIAR.ITEM_ESTOQUE_REFERENCIADO = PIE.ITEM_ESTOQUE)
                         WHERE PIAR.EMPRESA = :empresa
                           AND PIAR.ITEM_ESTOQUE = :itemEstoque ";
            // The three anonymous properties feed :empresa, :revenda (used only inside the
            // subquery) and :itemEstoque.
            return DbContext.Obter<PecItemAlternativoQtdModel>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                itemEstoque = itemEstoque
            });
        }


        /// <summary>
        /// Builds and runs the candidate query for Equalizar. Each optional filter becomes a SQL
        /// fragment that stays empty when unused. Comma-separated filter strings are split into the
        /// matching *BD array properties of filtro, so the IN :name placeholders can bind them. The
        /// fragments are spliced into the main SELECT and, when ItemDisponivelZero is set, into two
        /// UNION branches as well.
        /// </summary>
        public List<PecEqualizadorResult> ListaEqualizar(FiltroCalculaOrdemCompraRequest filtro, IDbTransaction transaction = null)
        {
            // Selects the dialect passed to DataHoraPSql, which renders the date literals embedded
            // in the SQL text.
            string database = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // The marca of the application REVENDA decides whether the FORD-only and GM-only
            // filters below apply.
            string marca = new GerRevendaModulo().ObterMarca(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, transaction);
            FuncoesGerais funcoes = new FuncoesGerais();
            string strGrupo = "";
            // Starts empty and is replaced only when ListaGrupo is filled; its Valores then become
            // the whole parameter set of the final query.
            MelveLin.Infra.Utils.DynamicParametersSQLModel relSqlGrupoMarca = new MelveLin.Infra.Utils.DynamicParametersSQLModel();
            string strCategoria = "";
            if (!filtro.Categoria.IsNullOrEmpty())
            {
                // For example, Categoria "3,7" gives CategoriaBD {3, 7}, while a non-numeric entry
                // makes int.Parse throw FormatException before any SQL runs. The other lists below
                // stay as strings.
                filtro.CategoriaBD = filtro.Categoria.Split(',').Select(int.Parse).ToArray();
                strCategoria = " AND PIE.CATEGORIA IN :CategoriaBD ";
            }
            string strGrupDesconto = "";
            if (!filtro.GrupoDesconto.IsNullOrEmpty())
            {
                filtro.GrupoDescontoBD = filtro.GrupoDesconto.Split(',');
                strGrupDesconto = " AND PIE.GRUPO_DESCONTO IN :GrupoDescontoBD ";
            }
            string strFornecedorDsh = "";
            // FornecedorDsh is ignored, even when filled, unless VerificaMarca accepts marca for
            // "FORD"; ClasseFabrica below follows the same rule for "GM".
            if (FENLEMEXMarcas.VerificaMarca(marca, "FORD") && !filtro.FornecedorDsh.IsNullOrEmpty())
            {
                filtro.FornecedorDshBD = filtro.FornecedorDsh.Split(',');
                strFornecedorDsh = " AND PIE.FORNECEDOR IN :FornecedorDshBD ";
            }
            string strClasseFabrica = "";
            if (FENLEMEXMarcas.VerificaMarca(marca, "GM") && !filtro.ClasseFabrica.IsNullOrEmpty())
            {
                filtro.ClasseFabricaBD = filtro.ClasseFabrica.Split(',');
                strClasseFabrica = " AND PIE.CLASSE_FABRICA IN :ClasseFabricaBD ";
            }
            string strLoteEconomico = "";
            // NaoLoteEconomico wins over LoteEconomico: when it is set, only items with a NULL
            // LOTE_ECONOMICO pass, and the list is not even split.
            if (filtro.NaoLoteEconomico)
            {
                strLoteEconomico = " AND ( PIE.LOTE_ECONOMICO IS NULL) ";
            }
            else if (!filtro.LoteEconomico.IsNullOrEmpty())
            {
                filtro.LoteEconomicoBD = filtro.LoteEconomico.Split(',');
                strLoteEconomico = " AND PIE.LOTE_ECONOMICO IN :LoteEconomicoBD ";
            }
            if (!filtro.ListaGrupo.IsNullOrEmpty())
            {
                // ListaGrupo is mapped onto the PIE.MARCA and PIE.GRUPO columns; since strGrupo is
                // passed in empty, the returned Sql is just the grupo/marca fragment.
                relSqlGrupoMarca = CNPUtilsInfra.MontaSQLParametrosDinamicos<PecGrupoMarcaModel>(strGrupo, filtro, new List<string>() { "ListaGrupo" }, filtro.ListaGrupo, new List<string>() { $"PIE.MARCA", $"PIE.GRUPO" });
                strGrupo = relSqlGrupoMarca.Sql;
            }
            // ItemEstoqueDisponivel picks FormulaDisponivelOcQtdConfere over FormulaDisponivelOc.
            // The chosen text is inlined wherever availability is needed, in WHERE clauses as well
            // as in selected columns.
            string formula = filtro.ItemEstoqueDisponivel ? FormulasGerais.FormulaDisponivelOcQtdConfere : FormulasGerais.FormulaDisponivelOc;
            // Clamps the reduction to the range -100 to 100. A value of 150 becomes 100, which
            // multiplies availability by 0; -20 multiplies it by 1.2, and 30 by 0.7.
            double pctreducao = filtro.PctReducaoDisponivel > 100 ? 100 : filtro.PctReducaoDisponivel < -100 ? -100 : filtro.PctReducaoDisponivel;
            // InvariantCulture keeps a dot as the decimal separator, so 12.5 is not written as
            // 12,5, which SQL would read as two values. Dividing by 100.0 keeps the SQL division
            // fractional even when the percentage prints as an integer such as 30.
            formula = $"( {formula} * (1-({pctreducao.ToString(System.Globalization.CultureInfo.InvariantCulture)}/100.0)))";
            string strTipoItem = "";
            // TipoItem 'C' keeps items whose reduced availability is below a positive QTD_RESERVA,
            // plus every item with QTD_RESERVA = 0. 'N' keeps items whose DTA_PRIM_SAIDA is on or
            // after a date built from 1, the current month and the current year. Any other value
            // adds no condition.
            if (filtro.TipoItem == 'C')
            {
                strTipoItem = $" AND (({formula} < PIR.QTD_RESERVA " +
                                        $"AND PIR.QTD_RESERVA > 0) " +
                                        $"OR (PIR.QTD_RESERVA = 0)) ";
            }
            else if (filtro.TipoItem == 'N')
            {
                strTipoItem = " AND PIR.DTA_PRIM_SAIDA >= " + FENLEMEXUtils.DataHoraPSql(new DateTimeBeltaro(1, DateTime.Now.Month, DateTime.Now.Year, 0, 0, 0).ToDateTime(), database) + " ";
            }
            // With PromocoesDraroro, the INNER JOIN drops every item whose ITEM_ESTOQUE_PUB is not
            // a COD_LOTE in PEC_LOTE_ECONOMICO that is linked to DRARORO_PROMOCAO and whose
            // DTA_VALIDADE_INI_1 to DTA_VALIDADE_FIM_1 range contains the current date and time.
            // The join sits only in the first SELECT.
            string sqlDRARORO = filtro.PromocoesDraroro ? $@" INNER JOIN (SELECT PLE.EMPRESA, PLE.COD_LOTE
																  FROM PEC_LOTE_ECONOMICO PLE
																  INNER JOIN DRARORO_PROMOCAO HPR ON (PLE.EMPRESA = HPR.EMPRESA
																								  AND PLE.COD_LOTE = HPR.COD_DIVULGACAO_COMERCIAL)
																  WHERE {FENLEMEXUtils.DataHoraPSql(DateTime.Now, database)} BETWEEN PLE.DTA_VALIDADE_INI_1 AND PLE.DTA_VALIDADE_FIM_1) DRARORO 
																	ON (DRARORO.EMPRESA = PIE.EMPRESA 
																	AND DRARORO.COD_LOTE = PIE.ITEM_ESTOQUE_PUB) " : "";
            string sqlVendaNPeca = "";
            // The test works on the text of DtaInicialVendaPeca. If the property is a Nullable
            // DateTime, one without a value prints as an empty string, so the sales filter is
            // added only when a start date is present.
            if (!filtro.DtaInicialVendaPeca.ToString().IsNullOrEmpty())
            {
                // Restricts the list to items invoiced for the application EMPRESA and REVENDA in
                // FAT_MOVIMENTO_CAPA rows with STATUS 'F', whose transaction type has TIPO 'S' and
                // SUBTIPO_TRANSACAO 'N'. The subquery's closing parenthesis is appended on the
                // next step.
                sqlVendaNPeca = @" AND PIR.ITEM_ESTOQUE IN ( SELECT DISTINCT FMI.ITEM_ESTOQUE 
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
                // Without an end date, only the exact DtaInicialVendaPeca matches; with one, the
                // BETWEEN range includes both ends. Each branch ends with the ")" that closes the
                // IN subquery, and the statement fails to parse without it.
                sqlVendaNPeca += filtro.DtaFinalVendaPeca.ToString().IsNullOrEmpty() ? " AND FMC.DTA_ENTRADA_SAIDA = :DtaInicialVendaPeca )" : " AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicialVendaPeca AND :DtaFinalVendaPeca ) ";
            }
            // By default items need PONTO_REPOSICAO > 0; ItemReposicaoZero removes that
            // requirement, and the fragment only ever reaches the first SELECT.
            string sqlPonto = filtro.ItemReposicaoZero ? "" : " AND PIR.PONTO_REPOSICAO > 0 ";
            string SQLSemGrupo = "";
            string SQLSemGrupoEstoqueZero = "";
            // ItemDisponivelZero appends two UNION branches for items with QTD_PEDIDA below 1 and
            // FormulaDisponivelBalcao below 1 that had activity in the current month: the first
            // through OFI_PECA_OS requisitions, the second through FAT_MOVIMENTO_CAPA invoices.
            // Both exclude items on an order in SITUACAO 'N' or 'C' or in PEC_PRE_ORDEM_COMPRA,
            // and both repeat the optional fragments. They omit the SITUACAO = 'A' test, the
            // promotion join and the PONTO_REPOSICAO conditions of the first SELECT.
            if (filtro.ItemDisponivelZero)
            {
                // The month bounds come from PrimeiroDia and UltimoDia applied to the current
                // date, and are written into the SQL as literals through DataHoraPSql.
                DateTime primeiroDia = MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DateTime.Now);
                DateTime ultimoDia = MelveLin.Utils.CNPComponentes.DateTimeExtensions.UltimoDia(DateTime.Now);
                // Here QtdSugerida is 1 - QTD_PEDIDA + (PONTO_REPOSICAO - QTD_RESERVA); with
                // QTD_PEDIDA 0, PONTO_REPOSICAO 4 and QTD_RESERVA 1 it is 1 - 0 + 3 = 4. The
                // column list must match the first SELECT position by position for the UNION to be
                // valid.
                SQLSemGrupo = $@" UNION SELECT PIE.EMPRESA, PIE.ITEM_ESTOQUE ItemEstoque, PIE.MARCA Marca, PIE.GRUPO Grupo, PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                                        {FENLEMEXUtils.MontaSubString("PIE.DES_ITEM_ESTOQUE", "1", "40", DbContext.IsOracle())} DesItemEstoque, 
                                                        {formula} Disponivel,
                                                        (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA) DemandaEntrega,
                                                        PIR.ESTOQUE_MAXIMO EstoqueMaximo,
                                                        (1 - PIR.QTD_PEDIDA + (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA)) QtdSugerida,
                                                        PIE.QTD_EMBALAGEM QtdEmbalagem 
                                                 FROM PEC_ITEM_ESTOQUE PIE
						                         INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
                                                                                 AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                                                 WHERE PIE.EMPRESA = :EmpresaAplicacao
						                           AND PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL 
                                                   AND PIR.REVENDA = :RevendaAplicacao
                                                   AND PIR.TIPO_BLOQUEIO = 'N'
						                           AND PIE.ITEM_ESTOQUE IN (SELECT DISTINCT ITEM_ESTOQUE
                                                                            FROM OFI_PECA_OS
                                                                            WHERE EMPRESA = :EmpresaAplicacao
                                                                            AND REVENDA = :RevendaAplicacao
                                                                            AND DTA_REQUISICAO BETWEEN {FENLEMEXUtils.DataHoraPSql(primeiroDia, database)} and {FENLEMEXUtils.DataHoraPSql(ultimoDia, database)} )
						                           AND PIE.ITEM_ESTOQUE NOT IN (SELECT PPOC.ITEM_ESTOQUE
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
						                           AND PIE.ITEM_ESTOQUE NOT IN (SELECT ITEM_ESTOQUE
							                                                    FROM PEC_PRE_ORDEM_COMPRA 
							                                                    WHERE EMPRESA = :EmpresaAplicacao
							                                                    AND REVENDA = :RevendaAplicacao)
						                           AND PIR.QTD_PEDIDA < 1
                                                   AND {FormulasGerais.FormulaDisponivelBalcao} < 1
                                                   {strGrupo}
                                                   {strCategoria}
                                                   {strGrupDesconto}
                                                   {strFornecedorDsh}
                                                   {strClasseFabrica}
                                                   {strLoteEconomico}
                                                   {strTipoItem}
                                                   {sqlVendaNPeca} ";

                // Same columns as the branch above, but its subqueries correlate with the PIR row
                // rather than with the :EmpresaAplicacao and :RevendaAplicacao parameters. UNION
                // merges rows that are identical in all selected columns, so an item found by both
                // branches with equal values appears once.
                SQLSemGrupoEstoqueZero = $@" UNION SELECT PIE.EMPRESA, PIE.ITEM_ESTOQUE ItemEstoque, PIE.MARCA Marca, PIE.GRUPO Grupo, PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                                                            {FENLEMEXUtils.MontaSubString("PIE.DES_ITEM_ESTOQUE", "1", "40", DbContext.IsOracle())} DesItemEstoque, 
                                                                            {formula} Disponivel,
                                                                            (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA) DemandaEntrega,
                                                                            PIR.ESTOQUE_MAXIMO EstoqueMaximo,
                                                                            (1 - PIR.QTD_PEDIDA + (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA)) QtdSugerida,
                                                                            PIE.QTD_EMBALAGEM QtdEmbalagem 
                                                                     FROM PEC_ITEM_ESTOQUE PIE
						                                             INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
                                                                                                     AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                                                                     WHERE PIE.EMPRESA = :EmpresaAplicacao
						                                               AND PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL 
                                                                       AND PIR.REVENDA = :RevendaAplicacao
                                                                       AND PIR.TIPO_BLOQUEIO = 'N'
						                                               AND PIR.ITEM_ESTOQUE IN (SELECT FMI.ITEM_ESTOQUE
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
                                                                                                  AND FMC.DTA_ENTRADA_SAIDA BETWEEN {FENLEMEXUtils.DataHoraPSql(primeiroDia, database)} and {FENLEMEXUtils.DataHoraPSql(ultimoDia, database)})
						                                               AND PIR.ITEM_ESTOQUE NOT IN (SELECT PPOC.ITEM_ESTOQUE
							                                                                        FROM PEC_ORDEM_COMPRA POC
                                                                                                    INNER JOIN PEC_PECA_ORDEM_COMPRA PPOC ON (PPOC.EMPRESA = POC.EMPRESA
                                                                                                                                          AND PPOC.REVENDA = POC.REVENDA
                                                                                                                                          AND PPOC.ORDEM_COMPRA = POC.ORDEM_COMPRA)
							                                                                        WHERE PIR.EMPRESA = PPOC.EMPRESA
							                                                                          AND PIR.REVENDA = PPOC.REVENDA
							                                                                          AND PIR.ITEM_ESTOQUE = PPOC.ITEM_ESTOQUE
                                                                                                      AND POC.SITUACAO in ('N','C'))
						                                               AND PIR.ITEM_ESTOQUE NOT IN (SELECT ITEM_ESTOQUE
							                                                                        FROM PEC_PRE_ORDEM_COMPRA 
							                                                                        WHERE EMPRESA = PIR.EMPRESA
							                                                                          AND REVENDA = PIR.REVENDA
                                                                                                      AND ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
						                                               AND PIR.QTD_PEDIDA < 1
                                                                       AND {FormulasGerais.FormulaDisponivelBalcao} < 1
                                                                       {strGrupo}
                                                                       {strCategoria}
                                                                       {strGrupDesconto}
                                                                       {strFornecedorDsh}
                                                                       {strClasseFabrica}
                                                                       {strLoteEconomico}
                                                                       {strTipoItem}
                                                                       {sqlVendaNPeca} ";
            }
            // In the main SELECT, QtdSugerida is ESTOQUE_MAXIMO - availability + (PONTO_REPOSICAO
            // - QTD_RESERVA); maximum 10, reduced availability 3, PONTO_REPOSICAO 4 and
            // QTD_RESERVA 1 give 10 - 3 + 3 = 10. Only items whose reduced availability is at most
            // PONTO_REPOSICAO qualify. DesItemEstoque is cut to 40 characters by the
            // dialect-specific substring. Revenda is not selected.
            string sql = $@" SELECT PIE.EMPRESA,
						 PIE.ITEM_ESTOQUE ItemEstoque,
						 PIE.MARCA Marca, 
						 PIE.GRUPO Grupo, 
						 PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                 {FENLEMEXUtils.MontaSubString("PIE.DES_ITEM_ESTOQUE", "1", "40", DbContext.IsOracle())} DesItemEstoque, 
                                 {formula} Disponivel,
                                 (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA) DemandaEntrega,
                                 PIR.ESTOQUE_MAXIMO EstoqueMaximo,
                                 (PIR.ESTOQUE_MAXIMO - ({formula})  + (PIR.PONTO_REPOSICAO - PIR.QTD_RESERVA)) QtdSugerida,
                                 PIE.QTD_EMBALAGEM QtdEmbalagem               
						  FROM PEC_ITEM_ESTOQUE PIE 
						  INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
                                                          AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						  {sqlDRARORO}
						  WHERE PIE.EMPRESA = :EmpresaAplicacao
							AND PIE.SITUACAO = 'A' 
							AND PIE.ITEM_ESTOQUE_SUBSTITUTO IS NULL 	
                            AND PIR.REVENDA = :RevendaAplicacao
                            AND PIR.TIPO_BLOQUEIO = 'N'
							AND PIE.ITEM_ESTOQUE NOT IN (SELECT PPOC.ITEM_ESTOQUE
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
                            {strGrupo}
                            {strCategoria}
                            {strGrupDesconto}
                            {strFornecedorDsh}
                            {strClasseFabrica}
                            {strLoteEconomico}
                            {strTipoItem}
                            {sqlVendaNPeca}
                            AND {formula} <= PIR.PONTO_REPOSICAO 
                            {sqlPonto} 
                            {SQLSemGrupo}
                            {SQLSemGrupoEstoqueZero} ";
            // When grupo filters exist, the parameters come from relSqlGrupoMarca.Valores instead
            // of filtro, so every :name in the text, :EmpresaAplicacao included, has to resolve
            // from that object.
            if (!filtro.ListaGrupo.IsNullOrEmpty())
            {
                return DbContext.ObterLista<PecEqualizadorResult>(sql, relSqlGrupoMarca.Valores, transaction);
            }
            else
            {
                return DbContext.ObterLista<PecEqualizadorResult>(sql, filtro, transaction);
            }
        }

        /// <summary>
        /// Recomputes the equalization for filtro.RevendaAplicacao and returns the items that still
        /// need stock, each carrying its status, adjusted quantity, per-REVENDA rows and Saldo.
        /// Rows are persisted item by item as the loop runs.
        /// </summary>
        public List<PecEqualizadorResult> Equalizar(FiltroCalculaOrdemCompraRequest filtro, IDbTransaction transaction = null)
        {
            // Parameters are read once: MostrarStatusDemanda enables the status calculation, and
            // ReposicaoMarcaGrupo is forwarded to ObterModeloReposicao.
            PecParametroEmissaoOrdemCompra parametro = new PecParametroModulo().RetornaParametrosOrdemCompra(filtro.EmpresaAplicacao, filtro.RevendaAplicacao);
            // The REVENDA list of the EMPRESA drives the per-REVENDA rows written for each item.
            List<ObterRevendaOrigemRS> listaRevendas = new GerRevendaModulo().ObterListaRevendasOrigem(filtro.EmpresaAplicacao);
            PecEqualizadorRevendaModulo pecEqualizadorRevendaModulo = new PecEqualizadorRevendaModulo();
            // Clears the EMPRESA's previous per-REVENDA rows and then its PEC_EQUALIZADOR rows,
            // across all REVENDA values, before anything is recalculated.
            pecEqualizadorRevendaModulo.ExcluiPecEqualizadorRevenda(filtro.EmpresaAplicacao, transaction);
            ExcluiPecEqualizador(filtro.EmpresaAplicacao, transaction);
            // ListaEqualizar fills the *BD arrays of filtro as a side effect; the rest of this
            // method reads only other fields of filtro.
            List<PecEqualizadorResult> lista = ListaEqualizar(filtro);
            List<PecEqualizadorResult> listaRetorno = new List<PecEqualizadorResult>();
            foreach (var item in lista)
            {
                // Keeps an item only if ESTOQUE_MAXIMO - Disponivel + DemandaEntrega is positive,
                // the same expression as the main SELECT's QtdSugerida. For example, maximum 5,
                // Disponivel 9 and DemandaEntrega 2 give -2, so that item is neither stored nor
                // returned. UNION rows face this same test rather than their own QtdSugerida.
                if (item.EstoqueMaximo - item.Disponivel + item.DemandaEntrega > 0)
                {
                    // Without MostrarStatusDemanda = 'S', Status stays as loaded, and no query
                    // column fills it.
                    if (parametro.MostrarStatusDemanda == 'S')
                    {
                        DemandaModulo demandaModulo = new DemandaModulo();
                        DateTime mesAnterior = DateTime.Now.AddMonths(-1);
                        // Last month's demand decides the status; when there is no history row,
                        // the status is NOVO.
                        PecDemandaHistoricoMensalModel demandaMes = demandaModulo.ObtemDemandaMes(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, item.ItemEstoque, mesAnterior.Year, mesAnterior.Month);
                        // The tests run in order: demand above Disponivel gives CRÍTICO, then a
                        // tolerant equality gives PLENO, then demand below gives EXCEDENTE.
                        // Because the strict greater-than runs first, a demand that exceeds
                        // Disponivel by less than the tolerance is still CRÍTICO.
                        if (demandaMes == null)
                        {
                            item.Status = "NOVO";
                        }
                        else if (demandaMes.DemandaTotal > item.Disponivel)
                        {
                            // A CRÍTICO item is reconsidered using a weighted daily demand over
                            // the last twelve months. It becomes PLENO when that demand times the
                            // delivery lead time is covered by Disponivel.
                            item.Status = "CRÍTICO";
                            DateTime dataMes = DateTime.Now.AddMonths(-12);
                            double somaDemanda = 0;
                            double somaPesos = 0;
                            PecManutencaoModelosConsumoModel modeloConsumo = new PecModeloConsumoModulo().ObtemModeloConsumoItem(filtro.EmpresaAplicacao, item.ItemEstoque);
                            List<PecDemandaHistoricoMensalModel> demandas = demandaModulo.ObtemDemandaUltimosDozeMeses(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, item.ItemEstoque, DateTime.Now);
                            GerCalendario calendario = new GerCalendario();
                            // Weights are listed from mes12 down to mes01, so pesos[0] is mes12,
                            // pairs with demandas[11] and goes with the month twelve months back.
                            // The loop needs a non-null modeloConsumo and at least twelve demand
                            // entries.
                            double[] pesos =
                            {
                                modeloConsumo.mes12, modeloConsumo.mes11, modeloConsumo.mes10, modeloConsumo.mes09,
                                modeloConsumo.mes08, modeloConsumo.mes07, modeloConsumo.mes06, modeloConsumo.mes05,
                                modeloConsumo.mes04, modeloConsumo.mes03, modeloConsumo.mes02, modeloConsumo.mes01
                            };
                            for (int mes = 0; mes < pesos.Length; mes++)
                            {
                                // The index pesos.Length - 1 - mes walks demandas backwards while
                                // dataMes walks forward from twelve months ago. Reversing either
                                // direction would pair each month's demand with another month's
                                // working days and weight.
                                PecDemandaHistoricoMensalModel demanda = demandas[pesos.Length - 1 - mes];
                                // A stored -1 counts as no demand; other values pass through
                                // RoundToFENLEMEX before use.
                                double demandaTotal = demanda.DemandaTotal == -1 ? 0 : FENLEMEXUtils.RoundToFENLEMEX((double)demanda.DemandaTotal, -2);
                                double diasUteis = calendario.DiasUteis(filtro.EmpresaAplicacao, filtro.RevendaAplicacao, dataMes);
                                // Each month adds its demand per working day multiplied by its
                                // weight. With every weight 1 and 20 units over 20 working days in
                                // each month, each term is 1, somaDemanda and somaPesos are both
                                // 12, and the average is 1 per day, before any rounding
                                // RoundToFENLEMEX applies.
                                somaDemanda += FENLEMEXUtils.RoundToFENLEMEX(FENLEMEXUtils.RoundToFENLEMEX(demandaTotal / diasUteis, -2) * pesos[mes], -2);
                                somaPesos += pesos[mes];
                                dataMes = dataMes.AddMonths(1);
                            }
                            // The weighted average must be positive for the lead-time check to
                            // run; otherwise the item stays CRÍTICO.
                            if (somaDemanda / somaPesos > 0)
                            {
                                FiltroModeloReposicao filtroModeloReposicao = new FiltroModeloReposicao()
                                {
                                    Empresa = filtro.EmpresaAplicacao,
                                    Revenda = filtro.RevendaAplicacao,
                                    ItemEstoque = item.ItemEstoque,
                                    ReposicaoMarcaGrupo = parametro.ReposicaoMarcaGrupo == 'S',
                                    Grupo = item.Grupo,
                                    Marca = item.Marca
                                };
                                // The replenishment model is chosen for the item, its Grupo and
                                // its Marca; only prazoEntrega is used from it.
                                PecModeloReposicaoModel modeloReposicao = new PecModeloReposicaoModulo().ObterModeloReposicao(filtroModeloReposicao, null);
                                // Continuing the example, an average of 1 and a prazoEntrega of 10
                                // give 10, so a Disponivel of 10 or more turns the item PLENO.
                                if (FENLEMEXUtils.RoundToFENLEMEX(somaDemanda / somaPesos * modeloReposicao.prazoEntrega, 0) <= item.Disponivel)
                                {
                                    item.Status = "PLENO";
                                }
                            }
                        }
                        else if (DoubleExtensions.IsEqual((double)demandaMes.DemandaTotal, item.Disponivel, 0.000001f))
                        {
                            // DemandaTotal is cast to double and compared with a tolerance of
                            // 0.000001.
                            item.Status = "PLENO";
                        }
                        else if (demandaMes.DemandaTotal < item.Disponivel)
                        {
                            item.Status = "EXCEDENTE";
                        }
                    }
                    // Rounding to packages happens only when AjustarEmbalagem is set and a package
                    // holds more than one unit.
                    if (filtro.AjustarEmbalagem && item.QtdEmbalagem > 1)
                    {
                        // A percentage below 0.01 falls back to half a package; otherwise 25
                        // becomes 0.25.
                        double pctAjuste = filtro.PctAjusteEmbalagem < 0.01 ? 0.5 : filtro.PctAjusteEmbalagem / 100;
                        // A suggestion below one package rises to exactly one package; for
                        // example, 4 with packages of 6 becomes 6.
                        if (item.QtdSugerida < item.QtdEmbalagem)
                        {
                            item.QtdSugerida = (int)item.QtdEmbalagem;
                        }
                        else
                        {
                            // Otherwise the search starts at two packages and grows to the first
                            // multiple not below the suggestion; with packages of 6 and a
                            // suggestion of 14 it stops at 18.
                            double multiploEmbalagem = item.QtdEmbalagem * 2;
                            while (multiploEmbalagem < item.QtdSugerida)
                            {
                                multiploEmbalagem += item.QtdEmbalagem;
                            }
                            // diferenca is how far the suggestion reaches into the last package: 6
                            // - (18 - 14) = 2.
                            double? diferenca = item.QtdEmbalagem - (multiploEmbalagem - item.QtdSugerida);
                            // A suggestion equal to one package, such as 6, gives a multiple of 12
                            // and a diferenca of 0, so it stays 6.
                            if (diferenca > 0)
                            {
                                // Rounds up when diferenca reaches pctAjuste of a package and down
                                // otherwise. With 0.5 and packages of 6 the threshold is 3, so 14
                                // becomes 12 (2 < 3) and 16 becomes 18 (4 >= 3).
                                item.QtdSugerida = diferenca >= item.QtdEmbalagem * pctAjuste ? (int)multiploEmbalagem : (int)multiploEmbalagem - (int)item.QtdEmbalagem;
                            }
                        }
                    }
                    // The query does not select Revenda, and Revenda is part of the key used by
                    // ObterRegistroPecEqualizador, so it has to be set before the lookup.
                    item.Revenda = filtro.RevendaAplicacao;
                    var identificadorRegistro = ObterRegistroPecEqualizador(item, transaction);
                    // The EMPRESA's rows were deleted above, so a row is found here when the same
                    // item appears earlier in this list, for instance from a UNION branch with
                    // different values. In that case the first occurrence's values are kept and
                    // later occurrences only update its Saldo.
                    if (identificadorRegistro == null)
                    {
                        // A new row starts with Saldo 0; the real Saldo is written below only when
                        // it is positive.
                        PecEqualizadorModel pecEqualizador = new PecEqualizadorModel()
                        {
                            Empresa = item.Empresa,
                            Revenda = filtro.RevendaAplicacao,
                            ItemEstoque = item.ItemEstoque,
                            ItemEstoquePub = item.ItemEstoquePub,
                            DesItemEstoque = item.DesItemEstoque,
                            QtdSugerida = (int)item.QtdSugerida,
                            Status = item.Status,
                            Saldo = 0
                        };
                        CriaRegistroPecEqualizador(pecEqualizador, transaction);
                        // The inserted model becomes the record that the Saldo update below
                        // rewrites, so the update carries the same values plus Saldo.
                        identificadorRegistro = pecEqualizador;
                    }
                    double qtdRevenda = 0;
                    // ObterExcesso gives the Excesso per REVENDA for this item; a REVENDA missing
                    // from that list counts as 0.
                    List<PecItemRevendaExcessoModel> listaRevendaExcesso = new PecItemRevendaModulo().ObterExcesso(item.Empresa, item.ItemEstoque, transaction);
                    List<PecEqualizadorRevendaModel> listaEqualizados = new List<PecEqualizadorRevendaModel>();
                    foreach (var verificaRevenda in listaRevendas)
                    {
                        double excesso = 0;
                        // int.Parse converts the string Revenda for each comparison and throws
                        // FormatException on a non-numeric value. The application REVENDA itself
                        // is skipped.
                        if (int.Parse(verificaRevenda.Revenda) != filtro.RevendaAplicacao)
                        {
                            var revendaEncontrada = listaRevendaExcesso.FirstOrDefault(x => x.Revenda == int.Parse(verificaRevenda.Revenda));
                            excesso = revendaEncontrada != null ? revendaEncontrada.Excesso : 0;
                            // One row is written per other REVENDA, even when its quantity is 0.
                            // Quantidade turns a negative excess into a positive number after the
                            // int cast truncates it, so -3.7 becomes 3, and any positive excess
                            // becomes 0.
                            var pecEqualizadorRevenda = new PecEqualizadorRevendaModel()
                            {
                                Empresa = item.Empresa,
                                Revenda = filtro.RevendaAplicacao,
                                ItemEstoque = item.ItemEstoque,
                                RevendaEqualizada = int.Parse(verificaRevenda.Revenda),
                                Quantidade = excesso < 0 ? (int)excesso * -1 : 0
                            };
                            pecEqualizadorRevendaModulo.CriaRegistroPecEqualizadorRevenda(pecEqualizadorRevenda, transaction);
                            listaEqualizados.Add(pecEqualizadorRevenda);
                            // The signed excess is accumulated, positive and negative alike, for
                            // the Saldo below.
                            qtdRevenda += excesso;
                        }
                    }
                    item.QtdRevenda = listaEqualizados;
                    // Saldo is QtdSugerida minus the summed excess, floored at 0, with the sum
                    // truncated by the int cast. QtdSugerida 10 with excesses 4 and -1 gives 10 -
                    // 3 = 7; with excesses -3 and -2 it gives 10 - (-5) = 15; QtdSugerida 2
                    // against a sum of 3 gives 0.
                    item.Saldo = (item.QtdSugerida.Value - qtdRevenda) < 0 ? 0 : item.QtdSugerida.Value - (int)qtdRevenda;
                    // Only a positive Saldo is written back; otherwise the stored row keeps the
                    // Saldo it already had.
                    if (item.Saldo > 0)
                    {
                        // The key is rebuilt from the item so that the WHERE clause of
                        // AlteraRegistroPecEqualizador finds the row that was just inserted or
                        // found.
                        PecEqualizadorBaseModel pecEqualizador = new PecEqualizadorBaseModel()
                        {
                            Empresa = item.Empresa,
                            Revenda = filtro.RevendaAplicacao,
                            ItemEstoque = item.ItemEstoque,
                        };
                        identificadorRegistro.Saldo = item.Saldo;
                        AlteraRegistroPecEqualizador(identificadorRegistro, pecEqualizador, transaction);
                    }
                    // Uses the same alternative lookup as VisualizarEqualizacao, keyed on the
                    // application REVENDA.
                    if (filtro.ItemAlternativoEqualizacao)
                    {
                        var itemAlternativo = ConsideraAlternativo(item.Empresa, filtro.RevendaAplicacao, item.ItemEstoque);
                        if (itemAlternativo != null && itemAlternativo.DisponivelAlternativo > 0)
                        {
                            item.ItemEstoqueAlternativo = itemAlternativo.ItemEstoquePub;
                            item.DisponivelAlternativo = itemAlternativo.DisponivelAlternativo;
                        }
                    }
                    // With Transferir 'S', CriaOrdemCompraEqualizar orders the Saldo and skips the
                    // item when Saldo is not positive.
                    item.Transferir = 'S';
                    item.Revenda = filtro.RevendaAplicacao;
                    listaRetorno.Add(item);
                }
            }
            return listaRetorno;
        }

        /// <summary>
        /// Creates one PEC_ORDEM_COMPRA header from the first item's Empresa and Revenda, and adds
        /// order lines only for items that are not skipped, all under the next order number. A null
        /// or empty list is rejected with status 412.
        /// </summary>
        public string CriaOrdemCompraEqualizar(List<PecEqualizadorResult> ListaPecas)
        {
            try
            {
                if (ListaPecas != null && !ListaPecas.IsNullOrEmpty())
                {
                    FuncoesGerais func = new FuncoesGerais();
                    PecOrdemCompraModulo pecOrdemCompraModulo = new PecOrdemCompraModulo();
                    // The number is the current highest plus one, read before the header is
                    // written.
                    int OrdemCompra = pecOrdemCompraModulo.ObterUltimaOrdemCompra() + 1;
                    PecPecaOrdemCompraModulo pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo();
                    // Origem 'B', Tipo 'N' and Situacao 'N' are fixed for every order created
                    // here.
                    PecOrdemCompraModel pecOrdemCompra = new PecOrdemCompraModel()
                    {
                        Empresa = ListaPecas[0].Empresa,
                        Revenda = ListaPecas[0].Revenda,
                        OrdemCompra = OrdemCompra,
                        DtaOrdemCompra = DateTime.Now,
                        Origem = 'B',
                        Tipo = 'N',
                        Situacao = 'N'
                    };
                    // The header is written before the loop, so it exists, and the success message
                    // is still returned, even when every item is skipped.
                    pecOrdemCompraModulo.GravarPecOrdemCompra(pecOrdemCompra);
                    foreach (var item in ListaPecas)
                    {
                        // Items flagged 'S' whose Saldo is not above 0, null included, are
                        // skipped; items with any other flag reach the order.
                        if (item.Transferir == 'S' && !(item.Saldo > 0))
                        {
                            continue;
                        }
                        // Quantidade and QtdeInformada take Saldo unless Transferir is 'N', in
                        // which case they take QtdSugerida. CustoReposicao is computed per item
                        // through FuncoesGerais.
                        PecPecaOrdemCompraModel pecPecaOrdemCompra = new PecPecaOrdemCompraModel()
                        {
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            OrdemCompra = OrdemCompra,
                            ItemEstoque = item.ItemEstoque,
                            Quantidade = item.Transferir != 'N' ? item.Saldo.Value : item.QtdSugerida.Value,
                            QtdeInformada = item.Transferir != 'N' ? item.Saldo.Value : item.QtdSugerida.Value,
                            CustoReposicao = func.CalculaCustoReposicao(item.Empresa, item.Revenda, item.ItemEstoque),
                            Status = item.Status,

                        };
                        pecPecaOrdemCompraModulo.GravarPecPecaOrdemCompra(pecPecaOrdemCompra);
                    }
                    return $"Ordem de Compra {OrdemCompra} cadastrada com sucesso.";
                }
                // This is thrown inside the try, so it passes through the catch below and is
                // rebuilt with the same message and status.
                throw new BeltaroException("Nenhum item informado para cadastro.", null, StatusCodes.Status412PreconditionFailed);
            }
            catch (BeltaroException ex)
            {
                // Only BeltaroException is caught, and it is recreated from its message and status
                // code alone; other exception types propagate unchanged.
                throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
            }
        }
    }
}
