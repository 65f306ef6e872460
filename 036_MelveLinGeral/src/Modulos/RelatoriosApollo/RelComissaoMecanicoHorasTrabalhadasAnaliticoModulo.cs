/*
 * Builds and runs one SQL query that lists, for each mechanic time entry, the share of a service's
 * charged hours and charged value that the entry earns. An inner grouped query sums real hours per
 * service launch of each order. For each launch it also computes the charged value as quantity
 * times unit value, minus the discount net of the franchise discount. The outer query joins each
 * entry to that grouped row, to its mechanic and to the mechanic's team. Request fields choose the
 * optional filters. Code lists are pasted into the text after ListaNumerica strips them, while the
 * other values are bound as named parameters read from the request object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Geral.RelatoriosApollo;
using MelveLin.DTO.Requests.Geral;
using System.Data;
namespace MelveLin.Geral.Modulos.RelatoriosApollo
{
    public class RelComissaoMecanicoHorasTrabalhadasAnaliticoModulo : BaseModulo
    {
        public List<RelComissaoMecanicoHorasTrabalhadasAnaliticoModel> GetRelComissaoMecanicoHorastrabalhadasAnalitico(ComissaoMecanicoHorasTrabalhadasRequest request)
        {
            // Columns shared by both databases. The two computed columns are appended per
            // database, because formatting differs.
            string sql = $@"select CDT.EMPRESA as Empresa,
                                        CDT.REVENDA as Revenda,
                                        CDT.MECANICO as Mecanico,
                                        MEC.NOME as NomeMecanico,
                                        CDT.DTA_INICIO as DataInicio,
                                        CDT.DTA_ENCERRAMENTO as DataFim,
                                        AGRUPADO_SERVICO.NRO_OS as NroOs,
                                        AGRUPADO_SERVICO.DESCRICAO as DescricaoServico,";
            // SQL Server rounds, formats to a fixed number of decimals and swaps commas for dots,
            // so both columns come back as text with a dot separator. Example: an entry of 2 h on
            // a launch with 4 h worked in total, 3 h charged and a value of 300 gives 2/4*3 = 1.5
            // → '1.500' and 2*300/4 = 150 → '150.00'.
            if (Conexao.BancoDados() == "SQLSERVER")
            {
                sql = sql + $@"         replace(format(round(((CDT.HORA_REAL / AGRUPADO_SERVICO.TOT_HRS_TRAB_SERV) * AGRUPADO_SERVICO.TOT_HRS_COBR_SERV), 3), '#0.000'), ',', '.') as MecanicoHorasTrabalhadas,
                                        replace(format(round(((CDT.HORA_REAL * AGRUPADO_SERVICO.VALOR_COBRADO_SERV) / AGRUPADO_SERVICO.TOT_HRS_TRAB_SERV),2), '#0.00'), ',', '.')  as ValorComissaoMecanico";
            }
            else if (Conexao.BancoDados() == "ORACLE")
            {
                // Oracle uses the same formulas, rounded to 3 and 2 places, and the results stay
                // numeric.
                sql = sql + $@"         round(((CDT.HORA_REAL / AGRUPADO_SERVICO.TOT_HRS_TRAB_SERV) * AGRUPADO_SERVICO.TOT_HRS_COBR_SERV),3) as MecanicoHorasTrabalhadas,
                                        round(((CDT.HORA_REAL * AGRUPADO_SERVICO.VALOR_COBRADO_SERV) / AGRUPADO_SERVICO.TOT_HRS_TRAB_SERV),2) as ValorComissaoMecanico";
            }
            // The grouped subquery yields one row per order service launch. TOT_HRS_TRAB_SERV is
            // the sum of real hours of all matching entries on that launch. It is the divisor
            // above, so each entry receives its proportional part of the charged hours and value.
            // The date, situation and order filters added below apply inside this subquery.
            sql = sql + $@"             from OFI_CDT CDT
                                  inner join (select CDT.EMPRESA,
                                                     CDT.REVENDA,
                                                     CDT.NRO_OS,
                                                     SERV.CONTATO,
                                                     CDT.SERVICO,
                                                     SERV.DESCRICAO,
                                                     CDT.NRO_LANCAMENTO,
                                                     sum(CDT.HORA_REAL) TOT_HRS_TRAB_SERV,
                                                     (SERV.QUANTIDADE) TOT_HRS_COBR_SERV,
                                                     ((SERV.QUANTIDADE * SERV.VAL_SERVICO) - (SERV.VAL_DESCONTO-coalesce(SERV.VAL_DESCONTO_FRANQUIA, 0))) VALOR_COBRADO_SERV
                                                from OFI_CDT CDT
                                               inner join OFI_SERVICO_OS SERV on (CDT.EMPRESA = SERV.EMPRESA and
                                                                                  CDT.REVENDA = SERV.REVENDA and
                                                                                  CDT.NRO_OS = SERV.NRO_OS and
                                                                                  CDT.NRO_LANCAMENTO = SERV.NRO_LANCAMENTO)
                                               inner join OFI_ORDEM_SERVICO OOS on (CDT.EMPRESA = OOS.EMPRESA and
				                                                                    CDT.REVENDA = OOS.REVENDA and
				                                                                    CDT.NRO_OS = OOS.NRO_OS)
                                               where OOS.EMPRESA = :Empresa
                                                 and OOS.REVENDA in ({ListaNumerica(Convert.ToString(request.Revenda))})";
            // A NroOs of zero or less leaves every order in scope.
            if (request.NroOs > 0)
            {
                sql = sql + " and CDT.NRO_OS = :NroOs";
            }
            // SituacaoOs 0 filters orders with situation 0 or 1 by emission date. SituacaoOs 1
            // filters orders with situation 9 by closing date. Any other value accepts either
            // combination.
            if (request.SituacaoOs == 0)
            {
                sql = sql + @" and OOS.DTA_EMISSAO between :DataInicio and :DataFim
                                                 and OOS.SITUACAO_OS in (0,1)";
            }
            else if (request.SituacaoOs == 1)
            {
                sql = sql + @" and OOS.DTA_ENCERRAMENTO between :DataInicio and :DataFim
                                                 and OOS.SITUACAO_OS in (9)";
            }
            else
            {
                sql = sql + @" and (( OOS.DTA_EMISSAO between :DataInicio and :DataFim and OOS.SITUACAO_OS in (0,1))
                                                    or ( OOS.DTA_ENCERRAMENTO between :DataInicio and :DataFim and OOS.SITUACAO_OS in (9)))";
            }
            // Only entries with SITUACAO 'F', an order number and positive real hours are summed.
            // Every grouped row therefore has a positive TOT_HRS_TRAB_SERV.
            sql = sql + $@"      and CDT.SITUACAO = 'F'
                                                 and CDT.NRO_OS is not null
                                                 and CDT.HORA_REAL > 0
                                               group by CDT.EMPRESA,
                                                        CDT.REVENDA,
                                                        CDT.NRO_OS,
                                                        SERV.CONTATO,
                                                        CDT.SERVICO,
                                                        SERV.DESCRICAO,
                                                        CDT.NRO_LANCAMENTO,
                                                        SERV.QUANTIDADE,
                                                        SERV.VAL_SERVICO,
                                                        SERV.VAL_DESCONTO,
                                                        SERV.VAL_DESCONTO_FRANQUIA) AGRUPADO_SERVICO on (AGRUPADO_SERVICO.EMPRESA = CDT.EMPRESA and
                                                                                                         AGRUPADO_SERVICO.REVENDA = CDT.REVENDA and
                                                                                                         AGRUPADO_SERVICO.NRO_OS = CDT.NRO_OS and
                                                                                                         AGRUPADO_SERVICO.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO)
                                  inner join OFI_MECANICO MEC on (MEC.EMPRESA = CDT.EMPRESA and
                                                                  MEC.REVENDA = CDT.REVENDA and
                                                                  MEC.MECANICO = CDT.MECANICO)
                                  inner join OFI_EQUIPE_MECANICO OEM on (OEM.EMPRESA = MEC.EMPRESA and
			                                                             OEM.EQUIPE  = MEC.EQUIPE  and 
                                                                         OEM.REVENDA = MEC.REVENDA)
                                  where CDT.DTA_ENCERRAMENTO is not null";
            // A null or empty filter leaves its condition out of the query.
            if (!string.IsNullOrEmpty(request.Mecanico))
            {
                // Mecanico and EquipeMecanico are comma-separated code lists. They are inserted
                // into IN clauses after ListaNumerica filters them.
                sql = sql + @"     and MEC.MECANICO in (" + ListaNumerica(request.Mecanico) + ")";
            }
            if (!string.IsNullOrEmpty(request.EquipeMecanico))
            {
                sql = sql + @"     and OEM.EQUIPE in (" + ListaNumerica(request.EquipeMecanico) + ")";
            }
            // Rows come grouped by company, branch and mechanic, then in start-date and launch
            // order.
            sql = sql + $@"       order by CDT.EMPRESA,
                                           CDT.REVENDA,
                                           CDT.MECANICO,
                                           CDT.DTA_INICIO,
                                           CDT.NRO_LANCAMENTO";

            // The dates are adjusted before the call, because the request object itself supplies
            // :Empresa, :NroOs, :DataInicio and :DataFim.
            request.DataInicio = request.DataInicio.PrimeiraHora();
            request.DataFim = request.DataFim.UltimaHora();

            return DbContext.ObterLista<RelComissaoMecanicoHorasTrabalhadasAnaliticoModel>(sql, request);
        }

        // Mantém somente dígitos, vírgulas e espaços de uma lista de códigos
        private static string ListaNumerica(string valor)
        {
            if (valor == null)
                return "";

            // Any character other than a digit, comma or space is dropped. For example, "1, 2;3x"
            // becomes "1, 23". Null gives an empty string.
            return new string(valor.Where(c => (c >= '0' && c <= '9') || c == ',' || c == ' ').ToArray());
        }
    }
}
