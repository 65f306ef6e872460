/*
 * Reads and updates the OFI_FERRAMENTA tool stock table for one empresa and revenda through the
 * inherited DbContext. The two list queries first reject an empresa or revenda of zero. They then
 * build their SQL by appending optional prefix filters and an ORDER BY to a fixed SELECT. The
 * availability list and single-tool read share the SqlFerramentaDisponivel column list, which has
 * no FROM clause, so each caller appends its own. The two update methods change QTD_ALOCADA or
 * QTD_DANIFICADA in place and take an optional transaction, so they can run inside a caller's unit
 * of work.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Cadastro local de ferramentas
    /// </summary>
    public class OfiFerramentaModulo : BaseModulo
    {
        /// <summary>
        /// Retorna as ferramentas disponiveis e informações adicionais
        /// descrição / SQl que retorna as ferramentas disponiveis (serve para outros métodos anteriores a este)
        /// </summary>
        const string SqlFerramentaDisponivel =
            @"Select EMPRESA as Empresa,
                                                                REVENDA as Revenda,
                                                                FERRAMENTA as Ferramenta,
								                                DES_FERRAMENTA as DesFerramenta,
                                                                LOCACAO as Locacao,
                                                                (QTD_REAL - coalesce(QTD_DANIFICADA, 0) - coalesce(QTD_ALOCADA, 0)) as Disponivel,
								                                QTD_REAL as QtdReal,
								                                coalesce(QTD_ALOCADA, 0) as QtdAlocada";

        /// <summary>
        /// Construtor
        /// </summary>
        public OfiFerramentaModulo() : this(null) { }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="dbContext">Context</param>
        public OfiFerramentaModulo(IMelveLinDbContext dbContext)
            : base(dbContext) { }

        /// <summary>
        /// Lists tools that still have stock not yet allocated, optionally filtered by code and
        /// description prefixes and ordered by code. A null pFiltro throws NullReferenceException
        /// at the first check, before any SQL is built.
        /// </summary>
        public List<GetFerramentaByEmpresaRevendaResponseModel> GetFerramentaByEmpresaRevenda(GetFerramentaByEmpresaRevendaRequestModel pFiltro)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }

            var sql = "";

            // This availability test subtracts only QTD_ALOCADA, not QTD_DANIFICADA. With QTD_REAL
            // 10, QTD_ALOCADA 4 and 6 damaged, the row still passes, since 10 - 4 = 6 > 0. A null
            // QTD_ALOCADA counts as 0 here but is selected unchanged.
            sql = @"SELECT FERRAMENTA Ferramenta
								,DES_FERRAMENTA DesFerramenta
								,QTD_REAL QtdReal
								,QTD_ALOCADA QtdAlocada
							FROM OFI_FERRAMENTA
							WHERE EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND (QTD_REAL - COALESCE(QTD_ALOCADA, 0)) > 0";

            if (!string.IsNullOrWhiteSpace(pFiltro.Ferramenta))
            {
                // Appending % turns the LIKE into a prefix match, so "MAR" matches "MARTELO". The
                // suffix is written back into the caller's request object, which also supplies the
                // parameters, so the caller sees the changed value afterwards.
                pFiltro.Ferramenta = pFiltro.Ferramenta + "%";
                sql += " AND FERRAMENTA LIKE :Ferramenta";
            }

            // Uses the same prefix rule as the code filter, and both filters combine with AND.
            // Whitespace-only text counts as absent.
            if (!string.IsNullOrWhiteSpace(pFiltro.DesFerramenta))
            {
                pFiltro.DesFerramenta = pFiltro.DesFerramenta + "%";
                sql += " AND DES_FERRAMENTA LIKE :DesFerramenta";
            }

            sql += " ORDER BY FERRAMENTA";

            // The placeholders :Empresa, :Revenda, :Ferramenta and :DesFerramenta are named after
            // properties of pFiltro, which is passed as the parameter object.
            return DbContext.ObterLista<GetFerramentaByEmpresaRevendaResponseModel>(sql, pFiltro);
        }


        /// <summary>
        /// Serve para trazer uma lista com as ferramentas disponiveis.
        /// </summary>
        /// <param name="parametro">Filtro com empresa, revenda, ferramenta e descrição</param>
        /// <returns>Retorna uma coleção de FerramentasDisponivelModel</returns>
        public List<OfiFerramentaDisponivelModel> ObterListaFerramentaDisponivel(GetFerramentaByEmpresaRevendaRequestModel parametro)
        {
            if (parametro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (parametro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }
            // The shared columns compute Disponivel as QTD_REAL minus damaged minus allocated,
            // with nulls as 0: 10 real, 1 damaged and 4 allocated gives 5. No availability
            // condition is added, so tools with zero or negative Disponivel are listed too.
            var sql = SqlFerramentaDisponivel;

            sql += @" from OFI_FERRAMENTA
					      where EMPRESA = :Empresa
						    and REVENDA = :Revenda";
            if (!string.IsNullOrWhiteSpace(parametro.Ferramenta))
            {
                parametro.Ferramenta = parametro.Ferramenta + "%";
                sql += " and FERRAMENTA like :Ferramenta";
            }

            if (!string.IsNullOrWhiteSpace(parametro.DesFerramenta))
            {
                parametro.DesFerramenta = parametro.DesFerramenta + "%";
                sql += " and DES_FERRAMENTA like :DesFerramenta";
            }

            sql += " order by FERRAMENTA";

            return DbContext.ObterLista<OfiFerramentaDisponivelModel>(sql, parametro);
        }

        /// <summary>
        /// Serve para trazer uma ferramenta, baseado na empresa, revenda e ferramenta.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="ferramenta">Ferramenta</param>
        /// <returns>retorna o model de OfiFerramentaDisponivelModel</returns>
        public OfiFerramentaDisponivelModel ObterFerramenta(int empresa, int revenda, string ferramenta)
        {
            // Matches all three key columns exactly and validates nothing. It reuses the shared
            // columns, so the row carries the same Disponivel value as the list query.
            var sql = SqlFerramentaDisponivel;

            sql += @" from OFI_FERRAMENTA
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and FERRAMENTA = :ferramenta";

            var filtros = new
            {
                empresa = empresa,
                revenda = revenda,
                ferramenta = ferramenta
            };

            return this.DbContext.Obter<OfiFerramentaDisponivelModel>(sql, filtros);
        }

        /// <summary>
        /// Atualiza a ferramenta com a quantidade alocada
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="ferramenta">Ferramenta</param>
        /// <param name="qtde">Quantidade</param>
        /// <param name="tipo">Tipo D = Diminui; demais valores adicionam</param>
        /// <param name="transaction">Transaction</param>
        public void AtualizarQtdeAlocada(int empresa, int revenda, string ferramenta, int qtde, char tipo = 'R', System.Data.Common.DbTransaction transaction = null)
        {
            // Only 'D' subtracts; the default 'R' and any other character add. The operator is the
            // only text concatenated into the SQL and is always + or -, while qtde is bound.
            // Examples: allocated null with qtde 3 and 'R' gives 3, and allocated 5 with qtde 2
            // and 'D' gives 3.
            var operacao = "+";
            if (tipo == 'D')
            {
                operacao = "-";
            }
            var sql = @"Update OFI_FERRAMENTA
                            set QTD_ALOCADA = coalesce(QTD_ALOCADA, 0) " + operacao + @" :qtde,
                                DTA_ULTIMA_REQUISICAO = :dtaUltimaRequisicao
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and FERRAMENTA = :ferramenta";

            // DTA_ULTIMA_REQUISICAO is stamped with the local clock of the running process on
            // every call, whether the quantity goes up or down.
            var filtros = new
            {
                empresa = empresa,
                revenda = revenda,
                ferramenta = ferramenta,
                qtde = qtde,
                dtaUltimaRequisicao = System.DateTime.Now
            };

            this.DbContext.Execute(sql, filtros, transaction: transaction);
        }

        /// <summary>
        /// Atualiza a ferramenta com a quantidade danificada
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="ferramenta">Ferramenta</param>
        /// <param name="qtde">Quantidade</param>
        /// <param name="transaction">Transaction</param>
        public void AtualizarQtdeDanificada(int empresa, int revenda, string ferramenta, int qtde, System.Data.Common.DbTransaction transaction = null)
        {
            // Always adds qtde to QTD_DANIFICADA, counting null as 0 (null plus 2 gives 2). It
            // leaves QTD_ALOCADA and the request date untouched. Damaged units then drop out of
            // Disponivel in the shared columns.
            var sql = @"Update OFI_FERRAMENTA
                            set QTD_DANIFICADA = coalesce(QTD_DANIFICADA, 0) + :qtde
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and FERRAMENTA = :ferramenta";

            var filtros = new
            {
                empresa = empresa,
                revenda = revenda,
                ferramenta = ferramenta,
                qtde = qtde
            };

            this.DbContext.Execute(sql, filtros, transaction: transaction);
        }
    }
}
