/*
 * Reads and changes the service lines of workshop orders through the inherited DbContext, with
 * each method issuing one or two SQL statements. Every statement uses colon-prefixed placeholders,
 * and the argument object passed with it, either an anonymous object or the caller's request or
 * model, supplies values under matching property names. The methods keep no state of their own and
 * can be called in any order. Most take an optional transaction and hand it to DbContext
 * unchanged, so a caller can group several of them into one unit of work. A few build their SQL
 * text at run time: the situation filter, the optional TIPO_SERVICO and QUANTIDADE columns, and
 * the start-date literal are appended only in the cases their flags or values select.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data access for the service lines (OFI_SERVICO_OS) of a workshop order. Every statement is
    /// scoped by EMPRESA and REVENDA, and most also by NRO_OS. A line within an order is identified
    /// by NRO_LANCAMENTO.
    /// </summary>
    public partial class OfiServicoOSModulo : BaseModulo
    {
        /// <summary>
        /// Returns every column of the order's service lines. A situacao of 'T' means all
        /// situations.
        /// </summary>
        public List<OfiServicoOSModel> ObterListOfiServicoOsPorSituacao(int empresa, int revenda, int nroOs, char situacao, System.Data.Common.DbTransaction transaction = null)
        {
            // Each column is aliased to a property name of OfiServicoOSModel so the result maps
            // onto the model by name. Renaming an alias without renaming the property leaves that
            // property unfilled. The base text ends with the NRO_OS condition so that an extra
            // condition can be appended directly after it.
            string sql = "Select            OSO.EMPRESA Empresa,\n\t\t\t\t\t                                               OSO.REVENDA Revenda,\n\t\t\t\t\t                                               OSO.NRO_OS NroOS,\n\t\t\t\t\t                                               OSO.NRO_LANCAMENTO NroLancamento,\n\t\t\t\t\t                                               OSO.CONTATO Contato,\n\t\t\t\t\t                                               OSO.NRO_SOLICITACAO NroSolicitacao,\n\t\t\t\t\t                                               OSO.NRO_LANCAMENTO_SOL NroLancamentoSOL,\n\t\t\t\t\t                                               OSO.MECANICO Mecanico,\n\t\t\t\t\t                                               OSO.SERVICO Servico,\n\t\t\t\t\t                                               OSO.KIT Kit,\n\t\t\t\t\t                                               OSO.CODIGO_TRIBUTACAO CodigoTributacao,\n\t\t\t\t\t                                               OSO.TIPO_SERVICO TipoServico,\n\t\t\t\t\t                                               OSO.DTA_REQUISICAO DtaRequisicao,\n\t\t\t\t\t                                               OSO.NRO_REQUISICAO NroRequisicao,\n\t\t\t\t\t                                               OSO.QUANTIDADE Quantidade,\n\t\t\t\t\t                                               OSO.VAL_DESCONTO ValDesconto,\n\t\t\t\t\t                                               OSO.PER_DESCONTO PerDesconto,\n\t\t\t\t\t                                               OSO.VAL_SERVICO ValServico,\n\t\t\t\t\t                                               OSO.VAL_SERVICO_IMP ValServicoIMP,\n\t\t\t\t\t                                               OSO.TIPO_DESCONTO TipoDesconto,\n\t\t\t\t\t                                               OSO.TIPO_REQUISICAO TipoRequisicao,\n\t\t\t\t\t                                               OSO.VAL_ISS_RETIDO ValIssRetido,\n\t\t\t\t\t                                               OSO.SITUACAO Situacao,\n\t\t\t\t\t                                               OSO.OBSERVACAO Observacao,\n\t\t\t\t\t                                               OSO.DTA_INICIO_SERVICO DtaInicioServico,\n\t\t\t\t\t                                               OSO.SIT_GARANTIA_GM SitGarantiaGm,\n\t\t\t\t\t                                               OSO.NRO_PRODUTIVOS NroProdutivos,\n\t\t\t\t\t                                               OSO.DESCRICAO Descricao,\n\t\t\t\t\t                                               OSO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,\n\t\t\t\t\t                                               OSO.CONTATO_DES ContatoDes,\n\t\t\t\t\t                                               OSO.NUMERO_NF_DESPESA NumeroNFDespesa,\n\t\t\t\t\t                                               OSO.EMPRESA_NF_DESPESA EmpresaNFDespesa,\n\t\t\t\t\t                                               OSO.REVENDA_NF_DESPESA RevendaNFDespesa,\n\t\t\t\t\t                                               OSO.SERIE_NF_DESPESA SerieNFDespesa,\n\t\t\t\t\t                                               OSO.TPTRANS_NF_DESPESA TptransNFDespesa,\n\t\t\t\t\t                                               OSO.CONTADOR_NF_DESPESA ContadorNFDespesa,\n\t\t\t\t\t                                               OSO.VAL_INSS_RETIDO ValINSSRetido,\n\t\t\t\t\t                                               OSO.VAL_BASE_PCC ValBasePcc,\n\t\t\t\t\t                                               OSO.VAL_PIS_ST ValPisSt,\n\t\t\t\t\t                                               OSO.VAL_COFINS_ST ValCofinsSt,\n\t\t\t\t\t                                               OSO.VAL_CSLL ValCSLL,\n\t\t\t\t\t                                               OSO.VAL_DESCONTO_IRRF ValDescontoIrrf,\n\t\t\t\t\t                                               OSO.OBS_MECANICO OBSMecanico,\n\t\t\t\t\t                                               OSO.MAODEOBRA_PAF MaoDeObraPAF,\n\t\t\t\t\t                                               OSO.BASE_INSS BaseINSS,\n\t\t\t\t\t                                               OSO.VAL_BASE_ISSQN_RETIDO ValBaseISSQNRetido,\n\t\t\t\t\t                                               OSO.CLAIM_NO_ILS ClaimNoILS,\n\t\t\t\t\t                                               OSO.DAMAGE_CAUSING_ILS DamageCausingILS,\n\t\t\t\t\t                                               OSO.VAL_BASE_PIS_ST ValBasePisSt,\n\t\t\t\t\t                                               OSO.VAL_BASE_COFINS_ST ValBaseCofinsSt,\n                                                                   OSO.CORRETIVO Corretivo,\n\t\t\t\t\t                                               OSO.COD_BARRAS CodBarras,\n                                                                   OSO.NRO_REQUISICAO_SERV NroRequisicaoServ  From OFI_SERVICO_OS OSO where EMPRESA = :empresa \n                           and REVENDA = :revenda\n                           and NRO_OS  = :nroOs";

            // The situacao parameter is always passed to the query. When the filter is not
            // appended it is simply unused in the SQL.
            if (situacao != 'T')
            {
                // The leading spaces keep the appended condition apart from the ":nroOs"
                // placeholder it follows. For example, situacao 'F' returns only the 'F' lines of
                // the order, while 'T' skips this step and returns lines in every situation.
                sql += "  and SITUACAO = :situacao";
            }

            // The anonymous object's property names (empresa, revenda, nroOs, situacao) match the
            // placeholders in the SQL. That match is how each value reaches its condition.
            return DbContext.ObterLista<OfiServicoOSModel>(sql,
                new
                {
                    empresa,
                    revenda,
                    nroOs,
                    situacao
                },
                transaction);
        }

        /// <summary>
        /// Removes every service line of the order in one statement, so callers should run it
        /// inside the transaction that removes the rest of the order.
        /// </summary>
        public void ExcluirPorOs(int empresa, int revenda, int nroOs, System.Data.Common.DbTransaction dbTransaction)
        {
            // There is no NRO_LANCAMENTO condition, so every line of the order is removed. An
            // order with no lines is not treated as an error here.
            string sql = "Delete from OFI_SERVICO_OS \n                         where EMPRESA = :empresa\n                           and REVENDA = :revenda\n                           and NRO_OS  = :nroOs";

            // Unlike most methods in this class, the transaction argument has no default, so every
            // caller has to pass one, even if it is null.
            DbContext.Execute(sql, new { empresa, revenda, nroOs }, dbTransaction);
        }

        /// <summary>
        /// Reads only lines in situation 'O', 'P' or 'A', ordered by NRO_LANCAMENTO. The inner
        /// joins drop any line whose service or labour code is missing from OFI_SERVICO or
        /// OFI_MAODEOBRA.
        /// </summary>
        public List<ServicoOsCdtModel> ObterListaServicoOsCdt(int pEmpresa, int pRevenda, int pNroOs, System.Data.IDbTransaction dbTransaction = null)
        {
            // The inner join to the order header OFI_ORDEM_SERVICO supplies SITUACAO_LANCAMENTO,
            // so a line whose header row is missing is not returned either. Aliases such as NroOs
            // and DesResumida must match the properties of ServicoOsCdtModel for the mapping to
            // fill them.
            string sql = @" SELECT OOS.NRO_OS NroOs,
		                                    OOS.SITUACAO_LANCAMENTO SituacaoLancamento, 
		                                    OSO.CONTATO Contato, 
		                                    OSO.NRO_SOLICITACAO NroSolicitacao, 
		                                    OS.MODELO_SERVICO ModeloServico, 
		                                    OS.MAODEOBRA MaoDeObra,
		                                    OS.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia, 
		                                    OS.ADICIONAL_SERVICO AdicionalServico, 
		                                    OM.DES_RESUMIDA DesResumida,
		                                    OSO.SERVICO Servico,
		                                    OSO.QUANTIDADE Quantidade,
		                                    OSO.NRO_LANCAMENTO NroLancamento,
		                                    OSO.TIPO_SERVICO TipoServico
                                    FROM OFI_ORDEM_SERVICO OOS
                                    INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA
								                                    AND OSO.REVENDA = OOS.REVENDA
								                                    AND OSO.NRO_OS = OOS.NRO_OS)
                                    INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSO.EMPRESA
						                                    AND OS.SERVICO = OSO.SERVICO)
                                    INNER JOIN OFI_MAODEOBRA OM ON (OM.EMPRESA = OS.EMPRESA
						                                    AND OM.MAODEOBRA = OS.MAODEOBRA)
                                    WHERE OSO.EMPRESA = :Empresa
                                      AND OSO.REVENDA = :Revenda
                                      AND OSO.NRO_OS = :NroOs 
                                      AND OSO.SITUACAO in ('O','P','A')
                                    ORDER BY OSO.NRO_LANCAMENTO  ";


            // The method's p-prefixed parameters are renamed to Empresa, Revenda and NroOs so that
            // they line up with the capitalised placeholders in the query.
            return DbContext.ObterLista<ServicoOsCdtModel>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, NroOs = pNroOs }, dbTransaction);
        }

        /// <summary>
        /// novoValor is the total for the line, and VAL_SERVICO stores the unit value. For example,
        /// a total of 300 with Quantidade 2 stores 150.
        /// </summary>
        public void AlteraValorServicoOs(OfiServicoOSModel model, decimal novoValor, System.Data.IDbTransaction transaction = null)
        {
            // The four key columns pin the update to exactly one line, and VAL_SERVICO is the only
            // column changed.
            string sql = @"UPDATE OFI_SERVICO_OS
                            SET VAL_SERVICO = :valServico
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOS
                            AND NRO_LANCAMENTO = :NroLancamento";

            // A Quantidade of zero would make the division fail, so in that case the total is
            // stored as-is. For example, 300 with Quantidade 0 stores 300, and 100 with Quantidade
            // 3 stores the unrounded quotient, because this method does not round.
            DbContext.Execute(sql, new
            {
                model.Empresa,
                model.Revenda,
                model.NroOS,
                model.NroLancamento,
                valServico = model.Quantidade == 0 ? novoValor : (novoValor / (model.Quantidade))
            }, transaction);
        }

        /// <summary>
        /// Clears only the service requisition link (NRO_REQUISICAO_SERV). NRO_REQUISICAO is left
        /// unchanged.
        /// </summary>
        public void RemoverRequisicaoDoServicoOs(OfiServicoOSModel model, System.Data.IDbTransaction transaction = null)
        {
            // Only the service requisition link is set to NULL. The line itself and every other
            // column stay as they are.
            string sql = @"UPDATE OFI_SERVICO_OS
                            SET NRO_REQUISICAO_SERV = NULL
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOS
                            AND NRO_LANCAMENTO = :NroLancamento";

            // Only the four key properties of the model are bound, so other model values, even
            // ones that were edited, are not written.
            DbContext.Execute(sql, new
            {
                model.Empresa,
                model.Revenda,
                model.NroOS,
                model.NroLancamento
            }, transaction);
        }

        /// <summary>
        /// The request object is bound by property name, so it must expose Empresa, Revenda and
        /// NroOs.
        /// </summary>
        public List<ControleServicoOapSolicitacao> ObterDadosControleServicoOap(ControleServicoOapRequest request, System.Data.IDbTransaction transaction = null)
        {
            // NULL engineering detail or add-on code becomes an empty string, so the separating
            // spaces stay. For example, labour "M10" with both NULL gives "M10  " with two
            // trailing spaces.
            string sql = @" select SOS.NRO_LANCAMENTO as NroSolicitacao,
                                    concat(SERV.MAODEOBRA, ' ', COALESCE(SERV.DETALHAMENTO_ENGENHARIA, ''), ' ', COALESCE(SERV.ADICIONAL_SERVICO, '')) as CodigoServico,
                                    SOS.DESCRICAO as DescricaoServico,
                                    SOS.QUANTIDADE
                               from OFI_SERVICO_OS SOS,
                                    OFI_SERVICO SERV,
                                    OFI_MAODEOBRA MO,
                                    OFI_TIPO_SERVICO TIPO
                              where SOS.EMPRESA = :Empresa
                                and SOS.REVENDA = :Revenda
                                and SOS.NRO_OS  = :NroOs
                                and SERV.EMPRESA = SOS.EMPRESA
                                and SERV.SERVICO = SOS.SERVICO
                                and MO.EMPRESA   = SERV.EMPRESA
                                and MO.MAODEOBRA = SERV.MAODEOBRA
                                and TIPO.EMPRESA = SOS.EMPRESA
                                and TIPO.REVENDA = SOS.REVENDA
                                and TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO
                              order by SOS.NRO_LANCAMENTO ";

            // The request object is passed straight through as the parameter source. OFI_MAODEOBRA
            // and OFI_TIPO_SERVICO contribute no columns to the result, but their comma joins
            // still drop any line without a matching labour or service-type row. SOS.QUANTIDADE
            // has no alias, so its result column is named QUANTIDADE.
            return DbContext.ObterLista<ControleServicoOapSolicitacao>(sql, request, transaction);
        }

        /// <summary>
        /// Moves only lines whose DTA_REQUISICAO is at or after the moment of the call. Lines
        /// requisitioned before then stay with the original mechanic.
        /// </summary>
        public void MigrarLancamentosParaOutroMecanico(int empresa, int revenda, int mecanicoOrigem, int mecanicoDestino, System.Data.IDbTransaction transaction)
        {
            // No NRO_OS condition is applied, so matching lines in every order of that company and
            // dealer are moved together. For example, with origin 5 and destination 8, a line of
            // mechanic 5 whose requisition date is later than the call moves to 8, while a line
            // requisitioned yesterday stays with 5.
            string sql = @"UPDATE OFI_SERVICO_OS 
                             SET MECANICO = :mecanicoDestino
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanicoOrigem
                             AND DTA_REQUISICAO >= :dtaRequisicao";

            // DateTime.Now is taken on the application host, not from the database clock.
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                mecanicoOrigem,
                mecanicoDestino,
                dtaRequisicao = DateTime.Now
            }, transaction);
        }

        /// <summary>
        /// A nonzero nroLancamento is returned unchanged. Zero triggers a lookup among the lines of
        /// that service that are not in situation 'N'.
        /// </summary>
        public int RetornaNroLancamentoCdt(int empresa, int revenda, int nroOs, int servico, int mecanico, int nroLancamento, System.Data.IDbTransaction transaction = null)
        {
            // A caller that already knows the line number gets it back unchanged, and no query is
            // run.
            int result = nroLancamento;

            // Zero marks an unknown line number, so the two lookups below are used to find one.
            if (nroLancamento == 0)
            {
                // The first lookup tries the line already held by this mechanic.
                result = DbContext.ObterScalar<int>(@"SELECT NRO_LANCAMENTO 
                                                                   FROM OFI_SERVICO_OS
                                                                  where EMPRESA = :empresa
                                                                    and REVENDA = :revenda
                                                                    and NRO_OS = :nroOs
                                                                    and SERVICO = :servico
                                                                    and MECANICO = :mecanico
                                                                    and SITUACAO <> 'N'", new
                {
                    empresa,
                    revenda,
                    nroOs,
                    servico,
                    mecanico
                }, transaction);

                // If no line matched the mechanic, the lookup falls back to any line of the same
                // service, whatever mechanic it has.
                if (result == 0)
                {
                    // Reached only when the first lookup yielded 0. This query is the same except
                    // that the MECANICO condition is dropped. For example, a service held by
                    // mechanic 7 is still found when the call passes mechanic 9.
                    result = DbContext.ObterScalar<int>(@"SELECT NRO_LANCAMENTO 
                                                                   FROM OFI_SERVICO_OS
                                                                  where EMPRESA = :empresa
                                                                    and REVENDA = :revenda
                                                                    and NRO_OS = :nroOs
                                                                    and SERVICO = :servico
                                                                    and SITUACAO <> 'N'", new
                    {
                        empresa,
                        revenda,
                        nroOs,
                        servico
                    }, transaction);
                }
            }

            // The value is the caller's number when it was nonzero. Otherwise it is the result of
            // the last lookup that ran, and the code itself reads 0 as "nothing found" before
            // falling back.
            return result;
        }

        /// <summary>
        /// The DTA_INICIO_SERVICO IS NULL guard makes this apply only once. After a start date is
        /// set, later calls leave the mechanic, note and start date untouched.
        /// </summary>
        public void AtualizaDadosMecanico(AtualizaDadosMecanicoCdt request, System.Data.IDbTransaction transaction = null)
        {
            // The request's property names (Mecanico, ObsMecanico, DtaInicio, Empresa, Revenda,
            // NroOs, NroLancamento) must match these placeholders. For example, the first call on
            // a line with no start date sets all three columns. A second call then matches no row,
            // and this method does not report that.
            DbContext.Execute(@"UPDATE OFI_SERVICO_OS set MECANICO = :Mecanico,
                                                           OBS_MECANICO = :ObsMecanico,
                                                           DTA_INICIO_SERVICO = :DtaInicio
                                                     where EMPRESA = :Empresa
                                                       and REVENDA = :Revenda
                                                       and NRO_OS = :NroOs
                                                       and NRO_LANCAMENTO = :NroLancamento
                                                       and DTA_INICIO_SERVICO is null", request, transaction);
        }

        /// <summary>
        /// QUANTIDADE receives the mechanic's service hours, and VAL_SERVICO receives the unit
        /// value.
        /// </summary>
        public void AtualizaDadosParaCdt(AtualizaServicoOsCdt request, bool usaTipoServico = false, System.Data.IDbTransaction transaction = null)
        {
            // These four columns are written on every call. QUANTIDADE takes the mechanic hours
            // value rather than a separate quantity field, and VAL_SERVICO takes the unit value.
            string sql = @"UPDATE OFI_SERVICO_OS set DESCRICAO = :descricao,
                                                           OBS_MECANICO = :obsMecanico,
                                                           QUANTIDADE = :horaServCdt,
                                                           VAL_SERVICO = :valorUnitario";

            // tipoServico is always bound, but TIPO_SERVICO is written only when usaTipoServico is
            // true. Otherwise the line keeps its current type.
            if (usaTipoServico)
            {
                // The leading comma extends the SET list. That is why this text has to be appended
                // before the WHERE clause and not after it.
                sql += ", TIPO_SERVICO = :tipoServico";
            }

            // The WHERE clause is appended last, after the optional column, so that the SET list
            // stays contiguous. The four keys limit the update to a single line.
            sql += " where EMPRESA = :empresa\n                         and REVENDA = :revenda\n                         and NRO_OS = :nroOs\n                         and NRO_LANCAMENTO = :nroLancamento";

            // Request properties are renamed to the placeholder names here. For example,
            // HoraServMecanicoCdt becomes horaServCdt and ValorUnitario becomes valorUnitario. The
            // tipoServico entry is harmless when usaTipoServico is false.
            DbContext.Execute(sql, new
            {
                descricao = request.Descricao,
                obsMecanico = request.ObsMecanico,
                horaServCdt = request.HoraServMecanicoCdt,
                valorUnitario = request.ValorUnitario,
                empresa = request.Empresa,
                revenda = request.Revenda,
                nroOs = request.NroOs,
                nroLancamento = request.NroLancamento,
                tipoServico = request.TipoServico,
            }, transaction);
        }

        /// <summary>
        /// Copies SITUACAO from a previous line, which may belong to another order, onto the target
        /// line. If no previous row matches, the subquery yields NULL and SITUACAO becomes NULL.
        /// </summary>
        public void AtualizaOfiServicoOs(int empresa, int revenda, int nroOs, int nroOsAnterior, int nroLancamento, int nroLancamentoAnterior, System.Data.IDbTransaction transaction = null)
        {
            DbContext.Execute(@"Update OFI_SERVICO_OS set 
                                              SITUACAO = (Select SITUACAO from OFI_SERVICO_OS
                                                           where EMPRESA = :empresa
                                                             and REVENDA = :revenda
                                                             and NRO_OS = :nroOsAnterior
                                                             and NRO_LANCAMENTO = :nroLancamentoAnterior)
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and NRO_OS = :nroOs
                                    and NRO_LANCAMENTO = :nroLancamento", new
            {
                empresa,
                revenda,
                nroOsAnterior,
                nroLancamentoAnterior,
                nroOs,
                nroLancamento
            }, transaction);
        }

        /// <summary>
        /// Deletes a single line, identified by order and NRO_LANCAMENTO.
        /// </summary>
        public void DeletaOfiServicoOs(int empresa, int revenda, int nroOs, int nroLancamento, System.Data.IDbTransaction transaction = null)
        {
            // All four keys are required, so at most the one matching line is removed, and nothing
            // is removed when none matches.
            DbContext.Execute(@"DELETE from OFI_SERVICO_OS
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and NRO_OS = :nroOs
                                    and NRO_LANCAMENTO = :nroLancamento", new
            {
                empresa,
                revenda,
                nroOs,
                nroLancamento
            }, transaction);
        }

        /// <summary>
        /// Sets the start date, situation and mechanic of one line, and its quantity only when one
        /// is given. It returns true whenever Execute returns without throwing, so the result does
        /// not tell the caller whether a row matched.
        /// </summary>
        public bool AtualizaSevicoOsCdt(AtualizaServicoOsCdtModel ServicoOsCdt, System.Data.Common.DbTransaction dbTransaction = null)
        {
            // The start date is written into the SQL as a literal, and its format depends on the
            // database dialect.
            string SqlType = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            // QUANTIDADE is updated only when a value is supplied. A null Quantidade keeps the
            // stored amount.
            string needQtd = ServicoOsCdt.Quantidade.HasValue ? " ,QUANTIDADE = :Quantidade " : "";

            // Two parts are spliced into the text: the start-date literal formatted for the
            // detected dialect, and the optional QUANTIDADE clause. Everything else is bound from
            // the model's properties Situacao, Mecanico, Quantidade, Empresa, Revenda, NroOs and
            // NroLancamento. For example, with a null Quantidade the SET list holds just three
            // columns.
            string query = $@" UPDATE OFI_SERVICO_OS 
                         SET DTA_INICIO_SERVICO = {CNPUtils.DataHoraPSql(ServicoOsCdt.DataInicioServico, SqlType)}
                             ,SITUACAO = :Situacao
                             ,MECANICO = :Mecanico
                             {needQtd}
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOs
                           AND NRO_LANCAMENTO = :NroLancamento ";

            // The whole model is the parameter source, so its property names have to keep matching
            // the placeholders in the query.
            DbContext.Execute(query, ServicoOsCdt, dbTransaction);
            // There is no other return path here, so any failure in Execute reaches the caller as
            // an exception, not as false.
            return true;
        }

        /// <summary>
        /// True when the order has at least one line in situation 'O', 'E' or 'P'.
        /// </summary>
        public bool VerificaServicoOs(int Empresa, int Revenda, int NroOs, System.Data.Common.DbTransaction dbTransaction = null)
        {
            // Only SERVICO is selected, because the caller needs to know whether a line exists,
            // not what it contains.
            var sql = @" SELECT SERVICO 
                          FROM OFI_SERVICO_OS 
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs 
                            AND SITUACAO IN ('O', 'E', 'P') ";

            // The mapped OfiSolicitacaoResultModel is never read. A non-null result from Obter is
            // taken to mean that at least one qualifying line exists.
            return DbContext.Obter<OfiSolicitacaoResultModel>(sql, new { Empresa, Revenda, NroOs }, dbTransaction) != null ? true : false;
        }

        /// <summary>
        /// The LEFT JOIN keeps lines that have no mechanic, and Nome then comes back null. The
        /// joins to OFI_SOLICITACAO and the catalog tables are inner, so lines without a matching
        /// solicitation, service, labour or service type are not returned.
        /// </summary>
        public List<OfiServicoOSCupomRevisaoMaoObraModel> ObterListaOfiServicoOSCupomRevisaoMaoObra(int empresa, int revenda, int nroOs)
        {
            // ValDescontoReal is the discount minus the franchise discount, with a NULL franchise
            // counted as 0. For example, 50 minus 20 gives 30, and 50 with NULL gives 50.
            var sql = @"SELECT
	                                SOS.NRO_LANCAMENTO NroLancamento,
	                                SOS.KIT Kit,
	                                SERV.MODELO_SERVICO ModeloServico,
	                                SERV.MAODEOBRA Maodeobra,
	                                SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
	                                SERV.ADICIONAL_SERVICO AdicionalServico,
	                                MO.DES_RESUMIDA DesResumida,
	                                TIPO.TIPO_SERVICO_OS TipoServicoOs,
	                                MEC.NOME Nome,
	                                SOL.NRO_ORCAMENTO NroOrcamento,
	                                SOS.QUANTIDADE Quantidade,
	                                SOS.VAL_SERVICO ValServico,
	                                SOS.PER_DESCONTO PerDesconto,
	                                SOS.VAL_DESCONTO ValDesconto,
	                                SOS.TIPO_SERVICO TipoServico,
	                                SOS.SITUACAO Situacao,
	                                SOS.DESCRICAO Descricao,
	                                (SOS.VAL_DESCONTO - COALESCE(SOS.VAL_DESCONTO_FRANQUIA,0)) ValDescontoReal
                                FROM
	                                OFI_SERVICO_OS SOS
                                LEFT JOIN OFI_MECANICO MEC ON
	                                MEC.EMPRESA = SOS.EMPRESA
	                                AND MEC.REVENDA = SOS.REVENDA
	                                AND MEC.MECANICO = SOS.MECANICO,
	                                OFI_SERVICO SERV,
	                                OFI_MAODEOBRA MO,
	                                OFI_TIPO_SERVICO TIPO,
	                                OFI_SOLICITACAO SOL
                                WHERE
	                                SOS.EMPRESA = :Empresa
	                                AND SOS.REVENDA = :Revenda
	                                AND SOS.NRO_OS = :NroOs
	                                AND SERV.EMPRESA = SOS.EMPRESA
	                                AND SERV.SERVICO = SOS.SERVICO
	                                AND MO.EMPRESA = SERV.EMPRESA
	                                AND MO.MAODEOBRA = SERV.MAODEOBRA
	                                AND TIPO.EMPRESA = SOS.EMPRESA
	                                AND TIPO.REVENDA = SOS.REVENDA
	                                AND TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO
	                                AND SOL.EMPRESA = SOS.EMPRESA
	                                AND SOL.REVENDA = SOS.REVENDA
	                                AND SOL.CONTATO = SOS.CONTATO
	                                AND SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO
                                ORDER BY
	                                SOS.NRO_LANCAMENTO";

            // Unlike most methods in this class, no transaction is passed to DbContext, so this
            // read does not run inside a caller's transaction. The capitalised names match the
            // placeholders in the query.
            return DbContext.ObterLista<OfiServicoOSCupomRevisaoMaoObraModel>(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs });
        }

        /// <summary>
        /// Counts the lines that are finished ('F') or open with zero quantity. The count applies
        /// only when the order has at least one 'F' line and no open line with quantity above 0;
        /// otherwise the result is 0. For example, lines F plus O with quantity 0 give 2, while
        /// lines F plus O with quantity 1 give 0.
        /// </summary>
        public int VerificaServicosEncerrados(int empresa, int revenda, int nroOS)
        {
            // The unqualified SITUACAO inside the OR refers to the outer OSO row. For example,
            // lines F, F and O with quantity 0 give 3. An order with only O lines gives 0 because
            // the EXISTS fails, and F plus O with quantity 2 gives 0 because the NOT EXISTS fails.
            return DbContext.ObterScalar<int>(" SELECT COUNT(1) TOTAL                               \n                          FROM OFI_SERVICO_OS OSO                             \n                          WHERE OSO.EMPRESA = :empresa\n                            AND OSO.REVENDA = :revenda\n                            AND OSO.NRO_OS =  :nroOS         \n                            AND (OSO.SITUACAO = 'F'                       \n                                 OR (OSO.QUANTIDADE = 0                       \n                                     AND SITUACAO = 'O'))                   \n                            AND EXISTS                                        \n                              (SELECT 1                                       \n                               FROM OFI_SERVICO_OS A                          \n                               WHERE A.EMPRESA = OSO.EMPRESA                  \n                                 AND A.REVENDA = OSO.REVENDA                  \n                                 AND A.NRO_OS = OSO.NRO_OS                    \n                                 AND A.SITUACAO = 'F')                      \n                            AND NOT EXISTS                                    \n                              (SELECT  1                                      \n                               FROM OFI_SERVICO_OS B                          \n                               WHERE B.EMPRESA = OSO.EMPRESA                  \n                                 AND B.REVENDA = OSO.REVENDA                  \n                                 AND B.NRO_OS = OSO.NRO_OS                    \n                                 AND B.SITUACAO = 'O'                       \n                                 AND B.QUANTIDADE > 0) ", new { empresa, revenda, nroOS });
        }

        /// <summary>
        /// Reads from the order header (OFI_ORDEM_SERVICO), not from the service lines. The result
        /// is null when the alert date is not set.
        /// </summary>
        public DateTime? RetornaDtaAlertaConclusao(int empresa, int revenda, int nroOS)
        {
            // The query looks up the header row by its three keys, and the nullable result type
            // lets an unset DTA_ALERTA_CONCLUSAO come back as null rather than as a date.
            return DbContext.ObterScalar<DateTime?>(" select DTA_ALERTA_CONCLUSAO \n                            from OFI_ORDEM_SERVICO\n                            where EMPRESA = :empresa\n                              and REVENDA = :revenda\n                              and NRO_OS  = :nroOS ", new { empresa, revenda, nroOS });
        }

        /// <summary>
        /// Returns one line in situation 'O', 'E' or 'P'. The query has no ORDER BY, so when
        /// several lines qualify, which one comes back is not fixed.
        /// </summary>
        public OfiServicoOSModel ObtemOfiServicoSituacao(int empresa, int revenda, int nroOs, System.Data.Common.DbTransaction dbTransaction = null)
        {
            // The column list and aliases are the same as in ObterListOfiServicoOsPorSituacao, so
            // both methods fill OfiServicoOSModel the same way. Only the situation filter differs:
            // here it is fixed to 'O', 'E' and 'P'.
            string sql = @"Select            OSO.EMPRESA Empresa,
					                                               OSO.REVENDA Revenda,
					                                               OSO.NRO_OS NroOS,
					                                               OSO.NRO_LANCAMENTO NroLancamento,
					                                               OSO.CONTATO Contato,
					                                               OSO.NRO_SOLICITACAO NroSolicitacao,
					                                               OSO.NRO_LANCAMENTO_SOL NroLancamentoSOL,
					                                               OSO.MECANICO Mecanico,
					                                               OSO.SERVICO Servico,
					                                               OSO.KIT Kit,
					                                               OSO.CODIGO_TRIBUTACAO CodigoTributacao,
					                                               OSO.TIPO_SERVICO TipoServico,
					                                               OSO.DTA_REQUISICAO DtaRequisicao,
					                                               OSO.NRO_REQUISICAO NroRequisicao,
					                                               OSO.QUANTIDADE Quantidade,
					                                               OSO.VAL_DESCONTO ValDesconto,
					                                               OSO.PER_DESCONTO PerDesconto,
					                                               OSO.VAL_SERVICO ValServico,
					                                               OSO.VAL_SERVICO_IMP ValServicoIMP,
					                                               OSO.TIPO_DESCONTO TipoDesconto,
					                                               OSO.TIPO_REQUISICAO TipoRequisicao,
					                                               OSO.VAL_ISS_RETIDO ValIssRetido,
					                                               OSO.SITUACAO Situacao,
					                                               OSO.OBSERVACAO Observacao,
					                                               OSO.DTA_INICIO_SERVICO DtaInicioServico,
					                                               OSO.SIT_GARANTIA_GM SitGarantiaGm,
					                                               OSO.NRO_PRODUTIVOS NroProdutivos,
					                                               OSO.DESCRICAO Descricao,
					                                               OSO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
					                                               OSO.CONTATO_DES ContatoDes,
					                                               OSO.NUMERO_NF_DESPESA NumeroNFDespesa,
					                                               OSO.EMPRESA_NF_DESPESA EmpresaNFDespesa,
					                                               OSO.REVENDA_NF_DESPESA RevendaNFDespesa,
					                                               OSO.SERIE_NF_DESPESA SerieNFDespesa,
					                                               OSO.TPTRANS_NF_DESPESA TptransNFDespesa,
					                                               OSO.CONTADOR_NF_DESPESA ContadorNFDespesa,
					                                               OSO.VAL_INSS_RETIDO ValINSSRetido,
					                                               OSO.VAL_BASE_PCC ValBasePcc,
					                                               OSO.VAL_PIS_ST ValPisSt,
					                                               OSO.VAL_COFINS_ST ValCofinsSt,
					                                               OSO.VAL_CSLL ValCSLL,
					                                               OSO.VAL_DESCONTO_IRRF ValDescontoIrrf,
					                                               OSO.OBS_MECANICO OBSMecanico,
					                                               OSO.MAODEOBRA_PAF MaoDeObraPAF,
					                                               OSO.BASE_INSS BaseINSS,
					                                               OSO.VAL_BASE_ISSQN_RETIDO ValBaseISSQNRetido,
					                                               OSO.CLAIM_NO_ILS ClaimNoILS,
					                                               OSO.DAMAGE_CAUSING_ILS DamageCausingILS,
					                                               OSO.VAL_BASE_PIS_ST ValBasePisSt,
					                                               OSO.VAL_BASE_COFINS_ST ValBaseCofinsSt,
                                                                   OSO.CORRETIVO Corretivo,
					                                               OSO.COD_BARRAS CodBarras,
                                                                   OSO.NRO_REQUISICAO_SERV NroRequisicaoServ  From OFI_SERVICO_OS OSO
                          WHERE OSO.EMPRESA = :empresa
                            AND OSO.REVENDA = :revenda
                            AND OSO.NRO_OS = :nroOs 
                            AND OSO.SITUACAO IN ('O', 'E', 'P') ";

            // This uses the same situation filter as VerificaServicoOs, but returns the full line
            // instead of a yes or no, and reads inside the caller's transaction when one is given.
            return DbContext.Obter<OfiServicoOSModel>(sql, new { empresa, revenda, nroOs }, dbTransaction);
        }
    }
}
