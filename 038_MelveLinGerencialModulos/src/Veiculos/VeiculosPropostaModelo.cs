/*
 * Builds a report of invoiced vehicle sales tied to sales proposals, with the financial position
 * of each sale. One SQL statement is assembled from a select list, a from list and a where clause.
 * The select list uses correlated subqueries to work out trade-in, advance, cheque, receivable and
 * received amounts per invoice. Optional filters are appended to the where clause, and
 * comma-separated inputs are turned into SQL literals by ListaSql. Each returned row is copied
 * into a typed detail table with derived status, day and percentage columns. When the summary flag
 * is set, the rows are also totalled per company and dealer pair in a second table keyed on those
 * two columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;

namespace MelveLin.Gerencial.Modulos.Veiculos;

/// <summary>
/// Query model for the vehicle proposal report. It keeps no state of its own between calls, so each
/// call builds its DataSets from scratch.
/// </summary>
public class VeiculosPropostaModelo : BaseModulo
{
    #region CONSULTAS

    /// <summary>
    /// Filters given as an empty string are skipped. dataInicio and dataFim bound the invoice date
    /// inclusively. NovoUsado selects new (0) or used (1) vehicles, and any other value applies no
    /// new/used filter. The summary flag only controls whether the per-dealer totals are built
    /// while the rows are read. The returned table is the detail table built below.
    /// </summary>
    public async Task<DataTable> ConsultaVeiculosPropostaAsync(DateTime dataInicio,
        DateTime dataFim, string empresaRevenda, string Proposta, string NotaFiscal, string Chassi,
        string Cliente, string Vendedor, string CondPagamento, int NovoUsado, string DeptoVeiculo,
        bool ckbVeiculosPropostasResumoChecked = false)
    {
        // The database handle is used only to format the two period dates as SQL literals in the
        // right form for the current database.
        var dbAtual = Conexao.BancoDados();

        #region DataSet

        // Detail table filled from the query result. DTA_ATUAL, MES_EMISSAO, DIAS, SITUACAO and
        // PER_PENDENTE do not come from the SQL; they are computed in C# for each row. Money
        // columns are float, so they keep about seven significant digits.
        var dsVeiculosPropostaAnalitico = new DataSet();

        dsVeiculosPropostaAnalitico.Tables.Add("VEICULO_PROPOSTA");
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("PROPOSTA", typeof(int));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("NOTA_FISCAL", typeof(int));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("EMPREV", typeof(string));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("DTA_EMISSAO", typeof(DateTime));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("DTA_ATUAL", typeof(DateTime));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("MES_EMISSAO", typeof(int));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("DIAS", typeof(int));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("CLIENTE", typeof(int));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("NOME_CLIENTE", typeof(string));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("CHASSI", typeof(string));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VAL_VENDA", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("SITUACAO", typeof(string));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VAL_RECEBIDO", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VAL_USADO", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VAL_USADO_PENDENTE", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VAL_ADIANTAMENTO", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VAL_DESCONTO", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VAL_ARECEBER", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VAL_CHEQUE", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("PER_PENDENTE", typeof(float));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("VEICULO", typeof(string));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("EMPRESA", typeof(int));
        dsVeiculosPropostaAnalitico.Tables[0].Columns.Add("REVENDA", typeof(int));

        // Summary table holding one row per company/dealer pair, with counts of invoiced vehicles,
        // closed and pending proposals, and summed cheque and receivable amounts.
        var dsVeiculosPropostaResumo = new DataSet();

        dsVeiculosPropostaResumo.Tables.Add("VEICULO_PROPOSTA");
        dsVeiculosPropostaResumo.Tables[0].Columns.Add("EMPRESA", typeof(int));
        dsVeiculosPropostaResumo.Tables[0].Columns.Add("REVENDA", typeof(int));
        dsVeiculosPropostaResumo.Tables[0].Columns.Add("NOME_REVENDA", typeof(string));
        dsVeiculosPropostaResumo.Tables[0].Columns.Add("TOT_VEICULOS_FATURADOS", typeof(int));
        dsVeiculosPropostaResumo.Tables[0].Columns.Add("TOT_PROPOSTAS_ENCERRADAS", typeof(int));
        dsVeiculosPropostaResumo.Tables[0].Columns.Add("TOT_PROPOSTAS_PENDENTES", typeof(int));
        dsVeiculosPropostaResumo.Tables[0].Columns.Add("VAL_CHEQUE", typeof(float));
        dsVeiculosPropostaResumo.Tables[0].Columns.Add("VAL_ARECEBER", typeof(float));
        // The composite primary key is what lets Rows.Find look up a pair further down.
        // DataRowCollection.Find throws when the table has no primary key, and the key also
        // rejects a second row for the same pair.
        dsVeiculosPropostaResumo.Tables[0].PrimaryKey = new[]
        {
            dsVeiculosPropostaResumo.Tables[0].Columns["EMPRESA"],
            dsVeiculosPropostaResumo.Tables[0].Columns["REVENDA"]
        };

        #endregion

        #region SQL

        // Select list, built by plain string concatenation. Each segment ends with ", " and the
        // next starts with a space, so any edit must keep those separators or the SQL breaks.
        // Every computed column is wrapped in coalesce(...,0), so an invoice with no financial
        // titles still yields 0 rather than NULL. VAL_USADO sums the trade-in evaluations on the
        // proposal whose chassis entered stock on or after the proposal date. VAL_USADO_PENDENTE
        // sums those whose chassis entered earlier with SITUACAO other than 'VE', or has no stock
        // record at all.
        var sqlselect1 = " " +
                         "  select         CLI.NOME NOME_CLIENTE,        CLI.CLIENTE,       FMC.NUMERO_NOTA_FISCAL,       FMC.DTA_ENTRADA_SAIDA DTA_EMISSAO,        VEI.CHASSI,        FMC.EMPRESA,       FMC.REVENDA,       (select NOME_FANTASIA         from GER_REVENDA            where EMPRESA = FMC.EMPRESA           and REVENDA = FMC.REVENDA) NOME_REVENDA,       VPR.PROPOSTA,        VEI.VEICULO,       FMC.DTA_ENTRADA_SAIDA DTA_EMISSAO,       coalesce(FMV.VAL_DESCONTO,0) VAL_DESCONTO,        (FMV.VAL_TOTAL - coalesce(FMV.VAL_DESCONTO,0)) VAL_VENDA, " +
                         "      coalesce((select sum(AVA.VAL_AVALIACAO)                         from VEI_AVALIACAO_PROPOSTA AVP,                           VEI_AVALIACAO AVA                                where AVP.EMPRESA   = AVA.EMPRESA                       and AVP.AVALIACAO = AVA.AVALIACAO                     and AVP.EMPRESA   = VPR.EMPRESA                       and AVP.REVENDA   = VPR.REVENDA                       and AVP.PROPOSTA  = VPR.PROPOSTA                      and exists (select 1                                              from  VEI_VEICULO VEI1                                where VEI1.CHASSI = AVA.CHASSI                                  and VEI1.DTA_ENTRADA >= VPR.DTA_EMISSAO)),0) VAL_USADO, " +
                         "      coalesce((select sum(AVA.VAL_AVALIACAO)                          from VEI_AVALIACAO_PROPOSTA AVP,                            VEI_AVALIACAO AVA                                 where AVP.EMPRESA   = AVA.EMPRESA                        and AVP.AVALIACAO = AVA.AVALIACAO                      and AVP.EMPRESA   = VPR.EMPRESA                        and AVP.REVENDA   = VPR.REVENDA                        and AVP.PROPOSTA  = VPR.PROPOSTA                       and (exists (select 1                                               from  VEI_VEICULO VEI1                                 where VEI1.CHASSI = AVA.CHASSI                                  and VEI1.DTA_ENTRADA < VPR.DTA_EMISSAO                                  and VEI1.SITUACAO <> 'VE')                   or not exists (select 1                                                 from  VEI_VEICULO VEI1                                   where VEI1.CHASSI = AVA.CHASSI))),0) VAL_USADO_PENDENTE, " +
                         "      coalesce((select sum(case when (FTI.PAGAR_RECEBER = 'P') and (FTI.STATUS <> 'PT')                                 then FTP.VAL_PAGAMENTO * - 1                                  else FTP.VAL_PAGAMENTO                            end)                 from FIN_TITULO FTI, FIN_TITULO_PAGAMENTO FTP                 where FTI.EMPRESA = FTP.EMPRESA                     and FTI.REVENDA = FTP.REVENDA                     and FTI.TITULO  = FTP.TITULO                      and FTI.DUPLICATA = FTP.DUPLICATA                   and FTI.CLIENTE = FTP.CLIENTE                     and FTI.TIPO    = FTP.TIPO                        and FTP.EMPRESA = FMC.EMPRESA                     and FTP.REVENDA_PAGAMENTO = FMC.REVENDA                     and FTP.OPERACAO = FMC.OPERACAO                   and FTI.STATUS <> 'CA'                   and FTI.TIPO = 'AD' ),0) VAL_ADIANTAMENTO, " +
                         "     coalesce((select sum(FTI.VAL_TITULO) -                       coalesce(sum((select sum(FTP.VAL_PAGAMENTO)                                             from FIN_TITULO_PAGAMENTO FTP                                                  where FTP.EMPRESA   = FTI.EMPRESA                                                and FTP.REVENDA   = FTI.REVENDA                                                and FTP.TITULO    = FTI.TITULO                                                 and FTP.DUPLICATA = FTI.DUPLICATA                                              and FTP.CLIENTE   = FTI.CLIENTE                                                and FTP.TIPO      = FTI.TIPO)),0) +                       coalesce(sum((select sum(FTD.VAL_DEVOLUCAO)                                             from FIN_DEVOLUCAO_CHEQUE FTD                                                  where FTD.EMPRESA   = FTI.EMPRESA                                                and FTD.REVENDA   = FTI.REVENDA                                                and FTD.TITULO    = FTI.TITULO                                                 and FTD.DUPLICATA = FTI.DUPLICATA                                              and FTD.CLIENTE   = FTI.CLIENTE                                                and FTD.TIPO      = FTI.TIPO)),0)                from FIN_TITULO FTI                        where FTI.EMPRESA = FMC.EMPRESA                    and FTI.REVENDA = FMC.REVENDA                    and FTI.OPERACAO = FMC.OPERACAO                  and FTI.STATUS <> 'CA'                         and FTI.TIPO = 'CH' ),0) +         coalesce((select sum(case when FTI1.VAL_TITULO > FTI.VAL_TITULO                                  then FTI.VAL_TITULO -                                        coalesce((select sum(FTP.VAL_PAGAMENTO)                                                      from FIN_TITULO_PAGAMENTO FTP                                                      where FTP.EMPRESA = FTI.EMPRESA                                                    and FTP.REVENDA   = FTI.REVENDA                                                    and FTP.TITULO    = FTI.TITULO                                                     and FTP.DUPLICATA = FTI.DUPLICATA                                                  and FTP.CLIENTE   = FTI.CLIENTE                                                    and FTP.TIPO      = FTI.TIPO),0) +                                       coalesce((select sum(FTD.VAL_DEVOLUCAO)                                                  from FIN_DEVOLUCAO_CHEQUE FTD                                                       where FTD.EMPRESA   = FTI.EMPRESA                                                     and FTD.REVENDA   = FTI.REVENDA                                                     and FTD.TITULO    = FTI.TITULO                                                      and FTD.DUPLICATA = FTI.DUPLICATA                                                   and FTD.CLIENTE   = FTI.CLIENTE                                                     and FTD.TIPO      = FTI.TIPO),0)                                  else FTI1.VAL_TITULO -                                           coalesce((select sum(FTP.VAL_PAGAMENTO)                                                      from FIN_TITULO_PAGAMENTO FTP                                                      where FTP.EMPRESA   = FTI1.EMPRESA                                                 and FTP.REVENDA   = FTI1.REVENDA                                                   and FTP.TITULO    = FTI1.TITULO                                                    and FTP.DUPLICATA = FTI1.DUPLICATA                                                 and FTP.CLIENTE   = FTI1.CLIENTE                                                   and FTP.TIPO      = FTI1.TIPO),0) +                                        coalesce((select sum(FTD.VAL_DEVOLUCAO)                                                        from FIN_DEVOLUCAO_CHEQUE FTD                                                        where FTD.EMPRESA   = FTI1.EMPRESA                                                     and FTD.REVENDA   = FTI1.REVENDA                                                     and FTD.TITULO    = FTI1.TITULO                                                      and FTD.DUPLICATA = FTI1.DUPLICATA                                                   and FTD.CLIENTE   = FTI1.CLIENTE                                                     and FTD.TIPO      = FTI1.TIPO),0)                           end)                from  FIN_TITULO FTI, FIN_TITULO FTI1, FIN_TITULO_PAGAMENTO FTP                where FTI.EMPRESA   = FMC.EMPRESA                    and FTI.REVENDA   = FMC.REVENDA                    and FTI.OPERACAO  = FMC.OPERACAO                   and FTP.EMPRESA   = FTI.EMPRESA                    and FTP.REVENDA   = FTI.REVENDA                    and FTP.TITULO    = FTI.TITULO                     and FTP.DUPLICATA = FTI.DUPLICATA                  and FTP.CLIENTE   = FTI.CLIENTE                    and FTP.TIPO      = FTI.TIPO                       and FTP.EMPRESA_PGTO   = FTI1.EMPRESA                    and FTP.REVENDA_PGTO   = FTI1.REVENDA                    and FTP.TITULO_PGTO    = FTI1.TITULO                     and FTP.DUPLICATA_PGTO = FTI1.DUPLICATA                  and FTP.CLIENTE_PGTO   = FTI1.CLIENTE                    and FTP.TIPO_PGTO      = FTI1.TIPO                       and FTI.STATUS <> 'CA'                     and FTI1.STATUS <> 'CA'                    and FTI1.TIPO = 'CH' ),0) VAL_CHEQUE, " +
                         "     coalesce((select sum(FTI.VAL_TITULO)                       - coalesce(sum((select sum(FTP.VAL_PAGAMENTO)                                             from FIN_TITULO_PAGAMENTO FTP                                                  where FTP.EMPRESA   = FTI.EMPRESA                                                and FTP.REVENDA   = FTI.REVENDA                                                and FTP.TITULO    = FTI.TITULO                                                 and FTP.DUPLICATA = FTI.DUPLICATA                                              and FTP.CLIENTE   = FTI.CLIENTE                                                and FTP.TIPO      = FTI.TIPO)),0)                     + coalesce(sum((select sum(FTD.VAL_DEVOLUCAO)                                             from FIN_DEVOLUCAO_CHEQUE FTD                                                  where FTD.EMPRESA   = FTI.EMPRESA                                                and FTD.REVENDA   = FTI.REVENDA                                                and FTD.TITULO    = FTI.TITULO                                                 and FTD.DUPLICATA = FTI.DUPLICATA                                              and FTD.CLIENTE   = FTI.CLIENTE                                                and FTD.TIPO      = FTI.TIPO)),0)                from FIN_TITULO FTI                 where FTI.EMPRESA  = FMC.EMPRESA                     and FTI.REVENDA  = FMC.REVENDA                     and FTI.OPERACAO = FMC.OPERACAO                    and FTI.TIPO    <> 'CX'                          and FTI.STATUS <> 'CA'),0) +        coalesce((select sum(case when FTI1.VAL_TITULO > FTI.VAL_TITULO                                  then FTI.VAL_TITULO -                                       coalesce((select sum(FTP.VAL_PAGAMENTO)                                                      from FIN_TITULO_PAGAMENTO FTP                                                      where FTP.EMPRESA = FTI.EMPRESA                                                 and FTP.REVENDA   = FTI.REVENDA                                                   and FTP.TITULO    = FTI.TITULO                                                    and FTP.DUPLICATA = FTI.DUPLICATA                                                 and FTP.CLIENTE   = FTI.CLIENTE                                                   and FTP.TIPO      = FTI.TIPO),0) +                                       coalesce((select sum(FTD.VAL_DEVOLUCAO)                                                       from FIN_DEVOLUCAO_CHEQUE FTD                                                       where FTD.EMPRESA   = FTI.EMPRESA                                                     and FTD.REVENDA   = FTI.REVENDA                                                     and FTD.TITULO    = FTI.TITULO                                                      and FTD.DUPLICATA = FTI.DUPLICATA                                                   and FTD.CLIENTE   = FTI.CLIENTE                                                     and FTD.TIPO      = FTI.TIPO),0)                                   else FTI1.VAL_TITULO -                                           coalesce((select sum(FTP.VAL_PAGAMENTO)                                                      from FIN_TITULO_PAGAMENTO FTP                                                      where FTP.EMPRESA = FTI1.EMPRESA                                                 and FTP.REVENDA   = FTI1.REVENDA                                                   and FTP.TITULO    = FTI1.TITULO                                                    and FTP.DUPLICATA = FTI1.DUPLICATA                                                 and FTP.CLIENTE   = FTI1.CLIENTE                                                   and FTP.TIPO      = FTI1.TIPO),0) +                                       coalesce((select sum(FTD.VAL_DEVOLUCAO)                                                       from FIN_DEVOLUCAO_CHEQUE FTD                                                       where FTD.EMPRESA   = FTI1.EMPRESA                                                     and FTD.REVENDA   = FTI1.REVENDA                                                     and FTD.TITULO    = FTI1.TITULO                                                      and FTD.DUPLICATA = FTI1.DUPLICATA                                                   and FTD.CLIENTE   = FTI1.CLIENTE                                                     and FTD.TIPO      = FTI1.TIPO),0)                            end)                from  FIN_TITULO FTI, FIN_TITULO FTI1, FIN_TITULO_PAGAMENTO FTP                where FTI.EMPRESA   = FMC.EMPRESA                    and FTI.REVENDA   = FMC.REVENDA                    and FTI.OPERACAO  = FMC.OPERACAO                   and FTP.EMPRESA   = FTI.EMPRESA                    and FTP.REVENDA   = FTI.REVENDA                    and FTP.TITULO    = FTI.TITULO                     and FTP.DUPLICATA = FTI.DUPLICATA                  and FTP.CLIENTE   = FTI.CLIENTE                    and FTP.TIPO      = FTI.TIPO                       and FTP.EMPRESA_PGTO   = FTI1.EMPRESA                    and FTP.REVENDA_PGTO   = FTI1.REVENDA                    and FTP.TITULO_PGTO    = FTI1.TITULO                     and FTP.DUPLICATA_PGTO = FTI1.DUPLICATA                  and FTP.CLIENTE_PGTO   = FTI1.CLIENTE                    and FTP.TIPO_PGTO      = FTI1.TIPO                       and FTI.STATUS <> 'CA'                     and FTI1.STATUS <> 'CA'                    and FTI1.TIPO = 'CH' ),0) VAL_ARECEBER, " +
                         "      coalesce((select sum(case when (FTI.PAGAR_RECEBER = 'P') and (FTI.STATUS <> 'PT')                                 then FTP.VAL_PAGAMENTO * - 1                                  else FTP.VAL_PAGAMENTO                            end)                 from FIN_TITULO FTI,                      FIN_TITULO_PAGAMENTO FTP                      where FTI.EMPRESA  = FMC.EMPRESA                     and FTI.REVENDA  = FMC.REVENDA                     and FTI.OPERACAO = FMC.OPERACAO                    and FTI.STATUS <> 'CA'                           and FTP.EMPRESA   = FTI.EMPRESA                            and FTP.REVENDA   = FTI.REVENDA                            and FTP.TITULO    = FTI.TITULO                             and FTP.DUPLICATA = FTI.DUPLICATA                          and FTP.CLIENTE   = FTI.CLIENTE                            and FTP.TIPO      = FTI.TIPO                    and FTI.TIPO not in ('CX')                  and (FTP.EMPRESA_PGTO is null                   and  FTP.REVENDA_PGTO is null                   and  FTP.TITULO_PGTO  is null                   and  FTP.DUPLICATA_PGTO  is null                   and  FTP.CLIENTE_PGTO  is null                     and  FTP.TIPO_PGTO  is null)),0) +        coalesce((select sum(FTI.VAL_TITULO)                 from FIN_TITULO FTI                 where FTI.EMPRESA  = FMC.EMPRESA                     and FTI.REVENDA  = FMC.REVENDA                     and FTI.OPERACAO = FMC.OPERACAO                    and FTI.STATUS <> 'CA'                           and FTI.TIPO = 'CX'),0) +           " +
                         " coalesce((select sum(case when (FTI.PAGAR_RECEBER = 'P') and (FTI.STATUS <> 'PT')                                 then FTP.VAL_PAGAMENTO * - 1                                  else FTP.VAL_PAGAMENTO                            end)                 from FIN_TITULO FTI, FIN_TITULO_PAGAMENTO FTP                 where FTI.EMPRESA = FTP.EMPRESA                     and FTI.REVENDA = FTP.REVENDA                     and FTI.TITULO  = FTP.TITULO                      and FTI.DUPLICATA = FTP.DUPLICATA                   and FTI.CLIENTE = FTP.CLIENTE                     and FTI.TIPO    = FTP.TIPO                        and FTP.EMPRESA = FMC.EMPRESA                     and FTP.REVENDA_PAGAMENTO = FMC.REVENDA                     and FTP.OPERACAO = FMC.OPERACAO                   and FTI.STATUS <> 'CA'                   and FTI.TIPO = 'AD'),0) +        coalesce((select sum(case when FTI1.VAL_TITULO > FTI.VAL_TITULO                                  then FTP.VAL_PAGAMENTO                                   else FTP1.VAL_PAGAMENTO                            end)                from  FIN_TITULO FTI, FIN_TITULO FTI1,                      FIN_TITULO_PAGAMENTO FTP, FIN_TITULO_PAGAMENTO FTP1                where FTI.EMPRESA   = FMC.EMPRESA                    and FTI.REVENDA   = FMC.REVENDA                    and FTI.OPERACAO  = FMC.OPERACAO                   and FTP.EMPRESA   = FTI.EMPRESA                    and FTP.REVENDA   = FTI.REVENDA                    and FTP.TITULO    = FTI.TITULO                     and FTP.DUPLICATA = FTI.DUPLICATA                  and FTP.CLIENTE   = FTI.CLIENTE                    and FTP.TIPO      = FTI.TIPO                       and FTP.EMPRESA_PGTO   = FTI1.EMPRESA                    and FTP.REVENDA_PGTO   = FTI1.REVENDA                    and FTP.TITULO_PGTO    = FTI1.TITULO                     and FTP.DUPLICATA_PGTO = FTI1.DUPLICATA                  and FTP.CLIENTE_PGTO   = FTI1.CLIENTE                    and FTP.TIPO_PGTO      = FTI1.TIPO                       and FTP1.EMPRESA   = FTI1.EMPRESA                    and FTP1.REVENDA   = FTI1.REVENDA                    and FTP1.TITULO    = FTI1.TITULO                     and FTP1.DUPLICATA = FTI1.DUPLICATA                  and FTP1.CLIENTE   = FTI1.CLIENTE                    and FTP1.TIPO      = FTI1.TIPO                       and FTP1.EMPRESA_PGTO   = FTI.EMPRESA                  and FTP1.REVENDA_PGTO   = FTI.REVENDA                  and FTP1.TITULO_PGTO    = FTI.TITULO                  and FTP1.DUPLICATA_PGTO = FTI.DUPLICATA                  and FTP1.CLIENTE_PGTO = FTI.CLIENTE                  and FTP1.TIPO_PGTO = FTI.TIPO                   and FTI.STATUS <> 'CA'                     and FTI1.STATUS <> 'CA'),0) -       coalesce((select sum(FTD.VAL_DEVOLUCAO)                 from FIN_TITULO FTI,                      FIN_DEVOLUCAO_CHEQUE FTD                      where FTI.EMPRESA  = FMC.EMPRESA                     and FTI.REVENDA  = FMC.REVENDA                     and FTI.OPERACAO = FMC.OPERACAO                    and FTI.STATUS <> 'CA'                           and FTD.EMPRESA   = FTI.EMPRESA                            and FTD.REVENDA   = FTI.REVENDA                            and FTD.TITULO    = FTI.TITULO                             and FTD.DUPLICATA = FTI.DUPLICATA                          and FTD.CLIENTE   = FTI.CLIENTE                            and FTD.TIPO      = FTI.TIPO),0) -        coalesce((select sum(case when FTI1.VAL_TITULO > FTI.VAL_TITULO                                  then FTP.VAL_PAGAMENTO                                   else FTD1.VAL_DEVOLUCAO                            end)                from  FIN_TITULO FTI, FIN_TITULO FTI1,                      FIN_TITULO_PAGAMENTO FTP, FIN_DEVOLUCAO_CHEQUE FTD1                where FTI.EMPRESA   = FMC.EMPRESA                    and FTI.REVENDA   = FMC.REVENDA                    and FTI.OPERACAO  = FMC.OPERACAO                   and FTP.EMPRESA   = FTI.EMPRESA                    and FTP.REVENDA   = FTI.REVENDA                    and FTP.TITULO    = FTI.TITULO                     and FTP.DUPLICATA = FTI.DUPLICATA                  and FTP.CLIENTE   = FTI.CLIENTE                    and FTP.TIPO      = FTI.TIPO                       and FTP.EMPRESA_PGTO   = FTI1.EMPRESA                    and FTP.REVENDA_PGTO   = FTI1.REVENDA                    and FTP.TITULO_PGTO    = FTI1.TITULO                     and FTP.DUPLICATA_PGTO = FTI1.DUPLICATA                  and FTP.CLIENTE_PGTO   = FTI1.CLIENTE                    and FTP.TIPO_PGTO      = FTI1.TIPO                       and FTD1.EMPRESA   = FTI1.EMPRESA                    and FTD1.REVENDA   = FTI1.REVENDA                    and FTD1.TITULO    = FTI1.TITULO                     and FTD1.DUPLICATA = FTI1.DUPLICATA                  and FTD1.CLIENTE   = FTI1.CLIENTE                    and FTD1.TIPO      = FTI1.TIPO                       and FTI.STATUS <> 'CA'                     and FTI1.STATUS <> 'CA'),0) " +
                         "VAL_RECEBIDO " +
                         "";

        // Old-style comma joins: every join condition lives in the where clause. The invoice
        // header (FMC) joins its vehicle line (FMV) and seller link (FNV) on the six-part invoice
        // key, plus the seller, customer, vehicle and proposal (matched by CONTATO). Only headers
        // with STATUS 'F' are kept. Headers referenced as FATOPERACAO_ORIGINAL by another header
        // in the same company and dealer are excluded. An invoice linked to two sellers in
        // FAT_NOTAS_VENDEDOR comes back as two rows.
        var sqlselect2 = " " +
                         "  from  FAT_MOVIMENTO_CAPA    FMC,         FAT_MOVIMENTO_VEICULO FMV,         FAT_NOTAS_VENDEDOR    FNV,         VEI_VEICULO  VEI,                  VEI_PROPOSTA VPR,                  FAT_VENDEDOR VEN,                  FAT_CLIENTE  CLI";

        // Alimentação das dependências com as tabelas do FAT_NOTAS_VENDEDOR
        var sqlwhere = "" +
                       " where FMC.EMPRESA            = FMV.EMPRESA" +
                       "   and FMC.REVENDA            = FMV.REVENDA" +
                       "   and FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL " +
                       "   and FMC.SERIE_NOTA_FISCAL  = FMV.SERIE_NOTA_FISCAL " +
                       "   and FMC.TIPO_TRANSACAO     = FMV.TIPO_TRANSACAO " +
                       "   and FMC.CONTADOR           = FMV.CONTADOR " +
                       "" +
                       "   and FMC.EMPRESA            = FNV.EMPRESA " +
                       "   and FMC.REVENDA            = FNV.REVENDA " +
                       "   and FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL " +
                       "   and FMC.SERIE_NOTA_FISCAL  = FNV.SERIE_NOTA_FISCAL " +
                       "   and FMC.TIPO_TRANSACAO     = FNV.TIPO_TRANSACAO " +
                       "   and FMC.CONTADOR           = FNV.CONTADOR " +
                       "" +
                       "   and FNV.EMPRESA  = VEN.EMPRESA" +
                       "   and FNV.REVENDA  = VEN.REVENDA" +
                       "   and FNV.VENDEDOR = VEN.VENDEDOR" +
                       "   and FMC.CLIENTE = CLI.CLIENTE" +
                       "   and FMV.EMPRESA = VEI.EMPRESA" +
                       "   and FMV.VEICULO = VEI.VEICULO" +
                       "   and FMC.EMPRESA = VPR.EMPRESA" +
                       "   and FMC.REVENDA = VPR.REVENDA" +
                       "   and FMC.CONTATO = VPR.CONTATO" +
                       "   and FMC.STATUS  = 'F' " +
                       "   and not exists (select 1" +
                       "                              from FAT_MOVIMENTO_CAPA FMC1" +
                       "                         where FMC.EMPRESA = FMC1.EMPRESA" +
                       "                       and FMC.REVENDA = FMC1.REVENDA " +
                       "                       and FMC.FATOPERACAO_ORIGINAL = FMC1.FATOPERACAO)";

        //aqui Vai o periodo
        sqlwhere += "   and FMC.DTA_ENTRADA_SAIDA between " +
                    CNPUtils.DataPSql(dataInicio, dbAtual) + " and " +
                    CNPUtils.DataPSql(dataFim, dbAtual);


        // Only an exact empty string skips this filter; a null value is handed to
        // SQLEmpresaRevenda. The generated condition is wrapped in parentheses so any OR inside it
        // cannot escape the surrounding AND chain.
        if (empresaRevenda != "")
            sqlwhere += " and (" +
                        GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") +
                        ")";

        // Local copy of the new/used selector, compared below.
        var NovoUsadoCompara = NovoUsado;


        // Example: 0 adds NOVO_USADO = 'N', 1 adds 'U', and 2 adds nothing, so both new and used
        // vehicles are listed.
        if (NovoUsadoCompara == 0)
            sqlwhere += "   and VEI.NOVO_USADO = 'N'";
        else if (NovoUsadoCompara == 1) sqlwhere += "   and VEI.NOVO_USADO = 'U'";

        //Num. Proposta
        if (!string.IsNullOrEmpty(Proposta)) sqlwhere += "   and VPR.PROPOSTA = " + ListaSql(Proposta);
        //Nota Fiscal
        if (!string.IsNullOrEmpty(NotaFiscal))
            sqlwhere += "   and FMC.NUMERO_NOTA_FISCAL = " + ListaSql(NotaFiscal);
        //Chassi
        if (!string.IsNullOrEmpty(Chassi)) sqlwhere += "   and VEI.CHASSI = '" + Chassi.Replace("'", "''") + "'";
        //Cliente
        if (!string.IsNullOrEmpty(Cliente)) sqlwhere += "   and FMC.CLIENTE = " + ListaSql(Cliente);
        //Departamento            
        if (!string.IsNullOrEmpty(DeptoVeiculo))
            sqlwhere += "   and FMC.DEPARTAMENTO in (" + ListaSql(DeptoVeiculo) + ")";


        //Nome Vendedor
        if (!string.IsNullOrEmpty(Vendedor))
            sqlwhere += "   and VEN.VENDEDOR in (" +
                        ListaSql(Vendedor) + ")";

        // Keeps only invoices whose operation (FMC.FATOPERACAO) has at least one payment condition
        // in the given list. For example, "3, 7" becomes IN (3,7) through ListaSql. As with the
        // dealer filter, only an exact empty string skips it.
        if (CondPagamento != "")
            sqlwhere += "  and exists (select CONDICAO " +
                        "                                    from FAT_OPERACAO_CONDICAO FOC " +
                        "                     where FOC.EMPRESA  = FMC.EMPRESA" +
                        "                    and FOC.REVENDA   = FMC.REVENDA" +
                        "                    and FOC.OPERACAO  = FMC.FATOPERACAO" +
                        "                and FOC.CONDICAO IN (" +
                        ListaSql(CondPagamento) + "))";

        #endregion

        #region Busca Dados

        //executa a consulta
        List<IDictionary<string, object>> VeiculosProposta;

        // Runs select list, from list and where clause in that order. The anonymous object is
        // empty because every filter value is already embedded in the SQL text as a literal.
        VeiculosProposta = await DbContext.ToListDictionaryAsync(
            sqlselect1 + sqlselect2 + sqlwhere, new { });

        // A null or empty result skips the loop, so the caller gets the empty detail table with
        // all its columns rather than null.
        if (VeiculosProposta != null && VeiculosProposta.Count > 0)
            foreach (var VeiculosPropostav in VeiculosProposta)
            {
                // Every value is read through ToString and then converted. The detail row is
                // filled completely before it is added, so derived columns can read the values
                // already stored in it.
                var dr = dsVeiculosPropostaAnalitico.Tables[0].NewRow();
                // The text is converted to the int column type when assigned. Text that is not a
                // whole number makes the assignment fail.
                dr["PROPOSTA"] = VeiculosPropostav["PROPOSTA"].ToString();
                dr["NOTA_FISCAL"] = VeiculosPropostav["NUMERO_NOTA_FISCAL"].ToString();
                // Display key joining company and dealer, e.g. company 1 and dealer 3 give "1/3".
                // The numeric EMPRESA and REVENDA columns below keep the parts separately.
                dr["EMPREV"] = VeiculosPropostav["EMPRESA"].ToString() + "/" +
                               VeiculosPropostav["REVENDA"].ToString();
                dr["EMPRESA"] = VeiculosPropostav["EMPRESA"].ToString().ToInt();
                dr["REVENDA"] = VeiculosPropostav["REVENDA"].ToString().ToInt();
                // The select list names DTA_EMISSAO for the invoice entry/exit date
                // (FMC.DTA_ENTRADA_SAIDA).
                dr["DTA_EMISSAO"] = VeiculosPropostav["DTA_EMISSAO"].ToString().ToDateTime();
                // Time the row was built. Each row calls DateTime.Now on its own, so rows in one
                // result can differ slightly.
                dr["DTA_ATUAL"] = DateTime.Now;
                // Month of the invoice date, 1 to 12, with no year, so January of two different
                // years share the value 1.
                dr["MES_EMISSAO"] = VeiculosPropostav["DTA_EMISSAO"].ToString().ToDateTime().Month;
                // Age of the invoice as a fractional day count, converted to the int column on
                // assignment. For example, an invoice dated at midnight and read ten days later at
                // 14:24 gives 10.6, stored as 11.
                dr["DIAS"] = (DateTime.Now - VeiculosPropostav["DTA_EMISSAO"].ToString().ToDateTime())
                    .TotalDays;
                dr["CLIENTE"] = VeiculosPropostav["CLIENTE"].ToString().ToInt();
                dr["NOME_CLIENTE"] = VeiculosPropostav["NOME_CLIENTE"].ToString();
                dr["CHASSI"] = VeiculosPropostav["CHASSI"].ToString();
                dr["VEICULO"] = VeiculosPropostav["VEICULO"].ToString();
                // Sale value is total minus discount, computed in SQL, so VAL_DESCONTO is
                // informative and is not subtracted again here.
                dr["VAL_VENDA"] = VeiculosPropostav["VAL_VENDA"].ToString().ToFloat();
                dr["VAL_DESCONTO"] = VeiculosPropostav["VAL_DESCONTO"].ToString().ToFloat();
                dr["VAL_RECEBIDO"] = VeiculosPropostav["VAL_RECEBIDO"].ToString().ToFloat();
                dr["VAL_ADIANTAMENTO"] = VeiculosPropostav["VAL_ADIANTAMENTO"].ToString().ToFloat();
                dr["VAL_CHEQUE"] = VeiculosPropostav["VAL_CHEQUE"].ToString().ToFloat();
                dr["VAL_ARECEBER"] = VeiculosPropostav["VAL_ARECEBER"].ToString().ToFloat();
                dr["VAL_USADO"] = VeiculosPropostav["VAL_USADO"].ToString().ToFloat();
                dr["VAL_USADO_PENDENTE"] = VeiculosPropostav["VAL_USADO_PENDENTE"].ToString().ToFloat();

                // Compares the float values just stored in the row. Example: sale 50000 and
                // received 50000 gives ENCERRADA, while received 49999.50 gives PENDENTE.
                if (dr["VAL_RECEBIDO"].ToString().ToFloat() >= dr["VAL_VENDA"].ToString().ToFloat())
                    dr["SITUACAO"] = "ENCERRADA";
                else
                    dr["SITUACAO"] = "PENDENTE";

                // Share of the sale still receivable, rounded to two decimals. Example: 12500
                // receivable on a 50000 sale gives 12500 / 50000 * 100 = 25.00, and 1000 on 3000
                // gives 33.33. A zero sale value gives 0 instead of dividing by zero.
                if (!dr["VAL_VENDA"].ToString().ToFloat().IsEqual(0f))
                    dr["PER_PENDENTE"] = Math.Round(dr["VAL_ARECEBER"].ToString().ToFloat() /
                                                    dr["VAL_VENDA"].ToString().ToFloat() * 100, 2);
                else
                    dr["PER_PENDENTE"] = 0;


                // The row joins the detail table only after all derived columns are set.
                dsVeiculosPropostaAnalitico.Tables[0].Rows.Add(dr);

                // The summary totals are updated in the same pass as the detail rows, so no second
                // loop over the result is needed.
                if (ckbVeiculosPropostasResumoChecked)
                {
                    // Key values must be in the same order as the PrimaryKey columns: EMPRESA,
                    // then REVENDA.
                    object[] findTheseVals = {
                        VeiculosPropostav["EMPRESA"].ToString().ToInt(),
                        VeiculosPropostav["REVENDA"].ToString().ToInt()
                    };


                    //SE REVENDA/EMPRESA EXISTE SOMA OS VALORES
                    var foundRows = dsVeiculosPropostaResumo.Tables[0].Rows.Find(findTheseVals);

                    //SE NÃO EXISTE CRIA UMA NOVA LINHA
                    if (foundRows == null)
                    {
                        // First sale seen for this pair. The counters start at zero, and then
                        // exactly one of closed or pending becomes 1, by the same received >= sale
                        // rule used for SITUACAO.
                        foundRows = dsVeiculosPropostaResumo.Tables[0].NewRow();
                        foundRows["VAL_CHEQUE"] = VeiculosPropostav["VAL_CHEQUE"].ToString().ToFloat();
                        foundRows["VAL_ARECEBER"] = VeiculosPropostav["VAL_ARECEBER"].ToString().ToFloat();
                        foundRows["TOT_PROPOSTAS_ENCERRADAS"] = 0;
                        foundRows["TOT_PROPOSTAS_PENDENTES"] = 0;

                        if (VeiculosPropostav["VAL_RECEBIDO"].ToString().ToFloat() >=
                            VeiculosPropostav["VAL_VENDA"].ToString().ToFloat())
                            foundRows["TOT_PROPOSTAS_ENCERRADAS"] = 1;
                        else
                            foundRows["TOT_PROPOSTAS_PENDENTES"] = 1;

                        // Each detail row counts as one invoiced vehicle, so closed plus pending
                        // always equals this total for every pair.
                        foundRows["TOT_VEICULOS_FATURADOS"] = 1;

                        // The key columns must be filled before Rows.Add, because a primary key
                        // column cannot hold a null.
                        foundRows["EMPRESA"] = VeiculosPropostav["EMPRESA"].ToString().ToInt();
                        foundRows["REVENDA"] = VeiculosPropostav["REVENDA"].ToString().ToInt();
                        foundRows["NOME_REVENDA"] = VeiculosPropostav["NOME_REVENDA"].ToString();

                        // From now on Rows.Find returns this row for the same company/dealer pair.
                        dsVeiculosPropostaResumo.Tables[0].Rows.Add(foundRows);
                    }
                    else
                    {
                        // Running totals. For example, two sales of one dealer with cheque
                        // balances 1000 and 500 leave VAL_CHEQUE at 1500.
                        foundRows["VAL_CHEQUE"] = foundRows["VAL_CHEQUE"].ToString().ToFloat() +
                                                  VeiculosPropostav["VAL_CHEQUE"].ToString().ToFloat();
                        foundRows["VAL_ARECEBER"] = foundRows["VAL_ARECEBER"].ToString().ToFloat() +
                                                    VeiculosPropostav["VAL_ARECEBER"].ToString().ToFloat();

                        // Same closed/pending rule as the detail row, applied to the source
                        // values, so the summary counts match the SITUACAO column.
                        if (VeiculosPropostav["VAL_RECEBIDO"].ToString().ToFloat() >=
                            VeiculosPropostav["VAL_VENDA"].ToString().ToFloat())
                            foundRows["TOT_PROPOSTAS_ENCERRADAS"] =
                                foundRows["TOT_PROPOSTAS_ENCERRADAS"].ToString().ToInt() + 1;
                        else
                            foundRows["TOT_PROPOSTAS_PENDENTES"] =
                                foundRows["TOT_PROPOSTAS_PENDENTES"].ToString().ToInt() + 1;

                        // Counts every sale of the pair, whatever its closed or pending state.
                        foundRows["TOT_VEICULOS_FATURADOS"] =
                            foundRows["TOT_VEICULOS_FATURADOS"].ToString().ToInt() + 1;
                    }
                }
            }

        // The caller receives the detail table built above.
        return dsVeiculosPropostaAnalitico.Tables[0];

        #endregion
    }

    /// <summary>
    /// Turns a comma-separated filter into SQL literals joined by commas. Whole numbers are written
    /// as numbers and anything else as a single-quoted string. Examples: "10, 20" gives "10,20";
    /// "ABC" gives "'ABC'"; "1,,2" gives "1,'',2", because the empty item is quoted.
    /// </summary>
    private static string ListaSql(string valores)
    {
        // Null or empty input gives an empty string. The callers above already skip empty filters,
        // so this only guards direct use.
        if (string.IsNullOrEmpty(valores)) return string.Empty;

        return string.Join(",", valores.Split(',').Select(v =>
        {
            var item = v.Trim();
            // Parsing with the invariant culture and re-printing normalises the text. For example,
            // "007" becomes 7 and "-3" stays -3. Values outside the long range are not numbers
            // here and end up quoted.
            if (long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numero))
                return numero.ToString(CultureInfo.InvariantCulture);
            // An item already wrapped in quotes is unwrapped and its doubled quotes are restored
            // first, so it is not quoted twice. For example, "'A''B'" becomes A'B and is re-quoted
            // as 'A''B'. The length check keeps a lone "'" from being unwrapped; it becomes "''''"
            // instead.
            if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                item = item.Substring(1, item.Length - 2).Replace("''", "'");
            // Doubling every single quote keeps the value inside one SQL string literal. For
            // example, D'X becomes 'D''X'.
            return "'" + item.Replace("'", "''") + "'";
        }));
    }

    #endregion
}
