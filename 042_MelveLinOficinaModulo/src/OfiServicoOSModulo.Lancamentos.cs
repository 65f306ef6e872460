/*
 * Reads and updates rows of OFI_SERVICO_OS, the per-launch service lines of a work order, each
 * keyed by EMPRESA, REVENDA, NRO_OS and NRO_LANCAMENTO. Four query methods share one column list
 * whose aliases match OfiServicoOSModel property names, so the mapped model is filled only as far
 * as those aliases line up with it. The write methods change the SITUACAO, MECANICO, DESCRICAO and
 * QUANTIDADE columns or delete a row, and each passes the caller's transaction to DbContext so it
 * can run inside a larger unit of work. Closing ('F') and reopening ('O') decide whether a launch
 * shows up in ObterNroLancamentosNaoFechados. Assigning a mechanic to one launch also copies that
 * mechanic to the linked solicitation launch through OfiServicoSolicitadoModulo.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using MelveLin.Utils;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiServicoOSModulo : BaseModulo
    {
        /// <summary>
        /// Returns every service line of one work order that matches a given mechanic and
        /// situation; all five filters are ANDed, so no filter can be skipped by passing a special
        /// value.
        /// </summary>
        public List<OfiServicoOSModel> ObterListOfiServicoOs(int empresa, int revenda, int nroOs, int mecanico, char situacao, IDbTransaction transaction = null)
        {
            // The alias after each column must stay equal to the model's property name, because
            // the mapping is done by name; the same list appears in three other queries below and
            // has to be changed in all four together.
            var sql = $@"Select            OSO.EMPRESA Empresa,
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
                             WHERE EMPRESA = :empresa 
                               AND REVENDA = :revenda 
                               AND NRO_OS = :nroOs
                               AND MECANICO = :mecanico
                               AND SITUACAO = :situacao";

            // The anonymous object's member names match the :name placeholders in the WHERE
            // clause, and that is how each value reaches its bind variable.
            return DbContext.ObterLista<OfiServicoOSModel>(sql, new { empresa, revenda, nroOs, mecanico, situacao }, transaction);
        }

        /// <summary>
        /// Returns the service lines of a work order that came from one contact's solicitation
        /// launch, matched by CONTATO and NRO_LANCAMENTO_SOL instead of by the order's own launch
        /// number.
        /// </summary>
        public List<OfiServicoOSModel> ObterListOfiServicoOsSol(int empresa, int revenda, int nroOs, long Contato, int nroLancamentoSol, IDbTransaction transaction = null)
        {
            // Same column list and aliases as the other three queries; only the WHERE clause
            // differs.
            var sql = $@"Select            OSO.EMPRESA Empresa,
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
              WHERE EMPRESA = :empresa
                AND REVENDA = :revenda
                AND NRO_OS = :nroOs
                AND CONTATO = :Contato 
                AND NRO_LANCAMENTO_SOL = :nroLancamentoSol ";

            // The placeholder is :Contato with a capital C, so the parameter has to keep the name
            // Contato for the anonymous member to bind to it.
            return DbContext.ObterLista<OfiServicoOSModel>(sql, new { empresa, revenda, nroOs, Contato, nroLancamentoSol }, transaction);
        }

        /// <summary>
        /// Overwrites both description and quantity of a single launch in one statement. SITUACAO
        /// is not checked, so a closed launch is changed just like an open one.
        /// </summary>
        public void AlterarDescricao(int empresa, int revenda, int nroOs, int nroLancamento, string descricao, double quantidade, IDbTransaction transaction = null)
        {
            // The four key columns pick out at most one launch; the SET clause touches no other
            // column.
            var strSql = @"UPDATE OFI_SERVICO_OS SET
        DESCRICAO  = :descricao,
        QUANTIDADE = :quantidade
     WHERE EMPRESA = :empresa AND
          REVENDA = :revenda AND
          NRO_OS  = :nroOs   AND
          NRO_LANCAMENTO = :nroLancamento ";

            // Quantity is sent as a double, so fractional values such as 1.5 are passed through
            // unchanged.
            DbContext.Execute(strSql, new { empresa, revenda, nroOs, nroLancamento, descricao, quantidade }, transaction);
        }

        /// <summary>
        /// Lists the launch numbers of a work order that are not closed and whose service type
        /// belongs to the given service-type category, optionally narrowed to one solicitation.
        /// </summary>
        public List<int> ObterNroLancamentosNaoFechados(int empresa, int revenda, int nroOs, char tipoServicoOs, DbTransaction dbTransaction, int nroSolicitacao = 0)
        {
            // The inner join reads TIPO_SERVICO_OS from OFI_TIPO_SERVICO for the line's own
            // empresa, revenda and service type, so a line whose type has no row there is left
            // out. In SQL, `SITUACAO <> 'F'` is unknown for a null situation, so lines with no
            // situation are excluded as well. The solicitation filter is appended only when
            // nroSolicitacao > 0. For example, 5 adds `and OSO.NRO_SOLICITACAO = :nroSolicitacao`,
            // while the default 0 returns open lines from every solicitation.
            var sql = @"select OSO.NRO_LANCAMENTO 
  from OFI_SERVICO_OS OSO
  inner join OFI_TIPO_SERVICO OTS on (OSO.EMPRESA = OTS.EMPRESA 
                                and OSO.REVENDA = OTS.REVENDA 
                                and OSO.TIPO_SERVICO = OTS.TIPO_SERVICO)
where OSO.EMPRESA = :empresa 
  and OSO.REVENDA = :revenda 
  and OSO.NRO_OS = :nroOs 
  and OTS.TIPO_SERVICO_OS = :tipoServicoOs 
  and OSO.SITUACAO <> 'F'" + (nroSolicitacao > 0 ? " and OSO.NRO_SOLICITACAO = :nroSolicitacao" : "");
            // nroSolicitacao is always in the parameter object. It only takes effect when the
            // appended clause put its placeholder into the SQL.
            return DbContext.ObterListaScalar<int>(sql, new { empresa, revenda, nroOs, tipoServicoOs, nroSolicitacao }, dbTransaction);
        }

        /// <summary>
        /// Marks one launch as closed by delegating to AlteraSituacaoServicoOs with 'F'. After
        /// that, the launch no longer appears in ObterNroLancamentosNaoFechados.
        /// </summary>
        public void GravaSituacaoFechadoEmLancamento(int empresa, int revenda, int nroOs, int nroLancamento, DbTransaction dbTransaction)
        {
            // The transaction is passed by name position, so the close takes part in the caller's
            // unit of work.
            AlteraSituacaoServicoOs(empresa, revenda, nroOs, nroLancamento, 'F', dbTransaction);
        }

        /// <summary>
        /// Sets the situation of one launch to any value; when called without a situation it writes
        /// 'F', the same value the not-closed query filters out.
        /// </summary>
        public void AlteraSituacaoServicoOs(int empresa, int revenda, int nroOs, int nroLancamento, char situacao = 'F', DbTransaction dbTransaction = null)
        {
            // Only SITUACAO changes, and the full four-column key limits the update to one launch.
            var sql = @"update OFI_SERVICO_OS 
   set SITUACAO = :situacao
where EMPRESA = :empresa 
  and REVENDA = :revenda 
  and NRO_OS = :nroOs 
  and NRO_LANCAMENTO = :nroLancamento";

            // The transaction is optional. When it is given, the update commits or rolls back with
            // the rest of the caller's work.
            DbContext.Execute(sql, new { empresa, revenda, nroOs, nroLancamento, situacao }, dbTransaction);
        }

        /// <summary>
        /// Fills in the mechanic on every launch of the work order that has none yet. Launches that
        /// already have a mechanic keep it.
        /// </summary>
        public void GravaMecanicoEmLancamentosDaOS(int empresa, int revenda, int nroOs, int mecanico, DbTransaction dbTransaction)
        {
            // The `MECANICO is null` condition is what protects existing assignments. For example,
            // with three launches where two are null and one holds 7, a call with 12 sets the two
            // null ones to 12 and leaves 7 as it is.
            var sql = @"update OFI_SERVICO_OS 
   set MECANICO = :mecanico
where EMPRESA = :empresa 
  and REVENDA = :revenda 
  and NRO_OS = :nroOs 
  and MECANICO is null";

            // Unlike GravaMecanicoEmLancamentoDaOS, this does not propagate the mechanic to the
            // solicitation side.
            DbContext.Execute(sql, new { empresa, revenda, nroOs, mecanico }, dbTransaction);
        }

        /// <summary>
        /// Deletes the single launch identified by the model's four key properties; every other
        /// property on the model is ignored. Passing a null model throws when its properties are
        /// read.
        /// </summary>
        public void ExcluiOfiServicoOs(OfiServicoOSModel ofiServicoOS, DbTransaction dbTransaction)
        {
            // No situation check is made, so open and closed launches alike are removed.
            var sql = @"DELETE FROM OFI_SERVICO_OS 
 where EMPRESA = :empresa
  and REVENDA = :revenda 
  and NRO_OS = :nroOs 
  and NRO_LANCAMENTO = :nroLancamento";
            // Maps the model's properties onto the lowercase placeholder names used in the DELETE.
            DbContext.Execute(sql,
                new
                {
                    empresa = ofiServicoOS.Empresa,
                    revenda = ofiServicoOS.Revenda,
                    nroOs = ofiServicoOS.NroOS,
                    nroLancamento = ofiServicoOS.NroLancamento
                }, dbTransaction);
        }

        /// <summary>
        /// Reopens one launch by setting its situation to 'O', which brings it back into
        /// ObterNroLancamentosNaoFechados if its service-type category matches.
        /// </summary>
        public void ReabreServicoParaCancelamento(int empresa, int revenda, int nroOs, int nroLancamento, DbTransaction transaction = null)
        {
            // The situation value is written literally here, so it is not a parameter like in
            // AlteraSituacaoServicoOs; the key columns are still bound.
            var sql = @"UPDATE OFI_SERVICO_OS SET SITUACAO = 'O'
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND NRO_OS  = :nroOs
                           AND NRO_LANCAMENTO = :nroLancamento ";
            // The transaction defaults to null, so callers that do not pass one run the update
            // outside any transaction of their own.
            DbContext.Execute(sql, new { empresa, revenda, nroOs, nroLancamento }, transaction);
        }


        /// <summary>
        /// Assigns a mechanic to one launch, then reads that launch back to find its solicitation
        /// keys and writes the same mechanic onto the matching solicitation launch. Both writes
        /// share dbTransaction, so they can be committed or rolled back together.
        /// </summary>
        public void GravaMecanicoEmLancamentoDaOS(int empresa, int revenda, int nroOs, int nroLancamento, int mecanico, DbTransaction dbTransaction = null)
        {
            // Unlike the OS-wide variant, this overwrites the mechanic whatever its current value
            // is.
            var sql = @"update OFI_SERVICO_OS 
   set MECANICO = :mecanico
where EMPRESA = :empresa 
  and REVENDA = :revenda 
  and NRO_OS = :nroOs 
  and NRO_LANCAMENTO = :nroLancamento";

            // The update must come before the read below, but the read needs only the contact and
            // solicitation columns, which this update does not change.
            DbContext.Execute(sql, new { empresa, revenda, nroOs, nroLancamento, mecanico }, dbTransaction);

            // The named transaction argument places the read in the same transaction as the
            // update. nroLancamentoSol keeps its default of -1, so only the four-column key
            // filters the row.
            var oso = ObterOfiServicoOs(empresa, revenda, nroOs, nroLancamento, transaction: dbTransaction);

            // Uses the launch's CONTATO, NRO_SOLICITACAO and NRO_LANCAMENTO_SOL to locate the
            // solicitation launch. The new module is built on the same DbContext, so it shares
            // this context's connection handling.
            new OfiServicoSolicitadoModulo(DbContext).GravaMecanicoEmLancamentoDaSolicitacao(empresa, revenda, oso.Contato, oso.NroSolicitacao, oso.NroLancamentoSOL, mecanico, dbTransaction);
        }

        /// <summary>
        /// Returns one service line of a work order. nroLancamento and nroLancamentoSol each narrow
        /// the match only when greater than -1, and nroLancamentoSol defaults to -1.
        /// </summary>
        public OfiServicoOSModel ObterOfiServicoOs(int empresa, int revenda, int nroOs, int nroLancamento, int nroLancamentoSol = -1, IDbTransaction transaction = null)
        {
            // Same column list and aliases as the other queries; the base WHERE fixes only
            // empresa, revenda and order number, and the optional filters are appended after it.
            var sql = $@"Select            OSO.EMPRESA Empresa,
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
        WHERE EMPRESA = :empresa
        AND REVENDA = :revenda
        AND NRO_OS = :nroOs ";

            // A value of -1 drops the launch filter. Zero is still greater than -1, so it filters
            // on launch number 0.
            if (nroLancamento > -1)
            {
                // The leading space keeps the appended clause separate from the previous
                // condition.
                sql += " AND NRO_LANCAMENTO = :nroLancamento ";
            }

            // For example, nroLancamento 3 with the default nroLancamentoSol -1 filters on the
            // order and launch 3 only, while nroLancamento -1 with nroLancamentoSol 2 filters on
            // the order and solicitation launch 2.
            if (nroLancamentoSol > -1)
            {
                // Both filters can be active at once, and then the row must match both numbers.
                sql += " AND NRO_LANCAMENTO_SOL = :nroLancamentoSol ";
            }
            // Both optional values are always in the parameter object, whether or not their
            // placeholders were appended to the SQL.
            return DbContext.Obter<OfiServicoOSModel>(sql, new { empresa, revenda, nroOs, nroLancamento, nroLancamentoSol }, transaction);
        }

        /// <summary>
        /// Overload that finds a service line by contact and solicitation instead of by work order;
        /// solicitacao and nroLancamentoSol each narrow the match only when greater than -1.
        /// </summary>
        public OfiServicoOSModel ObterOfiServicoOs(int empresa, int revenda, long contato, int solicitacao, int nroLancamentoSol, IDbTransaction transaction = null)
        {
            // Same column list again. The WHERE placeholders here start with a capital letter,
            // unlike the other queries in this class.
            var sql = $@"Select            OSO.EMPRESA Empresa,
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
        WHERE EMPRESA = :Empresa
        AND REVENDA = :Revenda
        AND CONTATO = :Contato";

            // Passing -1 for solicitacao searches across all of the contact's solicitations. Zero
            // is kept as a real filter value.
            if (solicitacao > -1)
            {
                // The placeholder name NroSolicitacao has to match the member name given in the
                // parameter object below.
                sql += " AND NRO_SOLICITACAO = :NroSolicitacao ";
            }

            // With both optional values at -1, only empresa, revenda and contact constrain the
            // query.
            if (nroLancamentoSol > -1)
            {
                // Appended after the solicitation filter when present; the order of the two AND
                // clauses does not change the result.
                sql += " AND NRO_LANCAMENTO_SOL = :NroLancamentoSol ";
            }
            // The parameters are renamed to capitalised members so that they match the :Empresa,
            // :Revenda, :Contato, :NroSolicitacao and :NroLancamentoSol placeholders.
            return DbContext.Obter<OfiServicoOSModel>(sql,
                new { Empresa = empresa, Revenda = revenda, Contato = contato, NroSolicitacao = solicitacao, NroLancamentoSol = nroLancamentoSol }, transaction);
        }
    }
}
