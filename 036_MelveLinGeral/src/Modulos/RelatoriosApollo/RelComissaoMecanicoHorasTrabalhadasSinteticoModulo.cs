/*
 * Builds and runs a per-mechanic summary of worked hours and commission value. The SQL is
 * assembled in stages: outer columns chosen by database kind, an inner grouped subquery that
 * totals real hours per service launch of an order, optional filters, then grouping by mechanic.
 * The request object is handed to DbContext.ObterLista as the source for the named parameters,
 * after its date bounds are adjusted. ListaNumerica reduces comma-separated text to numeric tokens
 * before it is spliced into IN clauses.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.DTO.Requests.Geral.RelatoriosApollo;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.Geral.Modulos.RelatoriosApollo
{
    public class RelComissaoMecanicoHorasTrabalhadasSinteticoModulo : BaseModulo
    {
       /// <summary>
       /// The query splits each service's billed hours and value among the mechanics who logged
       /// time on it, in proportion to each mechanic's real hours, then sums per mechanic.
       /// </summary>
       public List<RelComissaoMecanicoHorasTrabalhadasSinteticoModel> GetRelComissaoMecanicoHorastrabalhadasSintetico(ComissaoMecanicoHorasTrabalhadasRequest request)
       {
            var sql = $@"select CDT.EMPRESA as Empresa,
                                CDT.REVENDA as Revenda,
                                CDT.MECANICO as Mecanico,
                                MEC.NOME as NomeMecanico,";
            // Only the values "SQLSERVER" and "ORACLE" add the two aggregate columns; on SQL
            // Server they come back as text with three and two fixed decimals, on Oracle as
            // rounded numbers.
            if (Conexao.BancoDados() == "SQLSERVER")
            {
                // Example: a mechanic logs 2 of the 4 real hours on a service billed as 3 hours
                // worth 300; hours = 2/4*3 = 1.5 and commission = 2*300/4 = 150.
                sql +=
                $@"         format(sum(round(((CDT.HORA_REAL / AGRUPADO_SERVICO.TOT_HRS_TRAB_SERV) * AGRUPADO_SERVICO.TOT_HRS_COBR_SERV),3)), '#0.000') as MecanicoHorasTrabalhadas,
                                format(sum(round(((CDT.HORA_REAL * AGRUPADO_SERVICO.VALOR_COBRADO_SERV) / AGRUPADO_SERVICO.TOT_HRS_TRAB_SERV),2)), '#0.00') as ValorComissaoMecanico";
            }
            else if (Conexao.BancoDados() == "ORACLE")
            {
                sql +=
                @"         sum(round(((CDT.HORA_REAL / AGRUPADO_SERVICO.TOT_HRS_TRAB_SERV) * AGRUPADO_SERVICO.TOT_HRS_COBR_SERV),3)) as MecanicoHorasTrabalhadas,
                                sum(round(((CDT.HORA_REAL * AGRUPADO_SERVICO.VALOR_COBRADO_SERV) / AGRUPADO_SERVICO.TOT_HRS_TRAB_SERV),2)) as ValorComissaoMecanico";
            }
            // AGRUPADO_SERVICO yields one row per order service launch, with the summed real hours
            // of all its CDT rows, the billed quantity, and the billed value as quantity times
            // unit price minus (discount minus franchise discount, null counted as 0); e.g. 2*100
            // - (30-10) = 180.
            sql +=
            $@"             from OFI_CDT CDT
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

            // A zero or negative NroOs leaves the subquery unrestricted by order number, so :NroOs
            // is only referenced when positive.
            if (request.NroOs > 0)
                sql +=
                $@"                  and CDT.NRO_OS = :NroOs"; 

            // SituacaoOs 0 selects orders in situations 0 or 1 by emission date, 1 selects
            // situation 9 by closing date, and any other value accepts either case.
            if (request.SituacaoOs == 0)           
                sql +=
                $@"                  and OOS.DTA_EMISSAO between :DataInicio and :DataFim
                                                 and OOS.SITUACAO_OS in (0,1)";
            else if (request.SituacaoOs == 1)           
                sql +=
                $@"                  and OOS.DTA_ENCERRAMENTO between :DataInicio and :DataFim
                                                 and OOS.SITUACAO_OS in (9)";
            else
                sql +=
                $@"                  and (( OOS.DTA_EMISSAO between :DataInicio and :DataFim and OOS.SITUACAO_OS in (0,1))
                                                    or ( OOS.DTA_ENCERRAMENTO between :DataInicio and :DataFim and OOS.SITUACAO_OS in (9)))";

            // Only CDT rows with SITUACAO 'F', an order number and positive real hours feed the
            // totals, so TOT_HRS_TRAB_SERV is always above zero and the divisions in the outer
            // select never divide by zero.
            sql +=
            $@"                      and CDT.SITUACAO = 'F'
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
			                                                             OEM.EQUIPE  = MEC.EQUIPE   and
                                                                         OEM.REVENDA = MEC.REVENDA) 
                                  where CDT.DTA_ENCERRAMENTO is not null";
                                  
            // Null or empty mechanic and team filters add no condition; otherwise only their
            // numeric tokens reach the IN list.
            if (!string.IsNullOrEmpty(request.Mecanico))
                sql +=
                $@"     and MEC.MECANICO in ({ListaNumerica(request.Mecanico)})";

            if (!string.IsNullOrEmpty(request.EquipeMecanico))
                sql +=
                $@"     and OEM.EQUIPE in ({ListaNumerica(request.EquipeMecanico)})";

            // Grouping by company, dealer, mechanic and name gives one row per mechanic, summing
            // across every service and order matched.
            sql +=
            $@"       group by CDT.EMPRESA,
                                           CDT.REVENDA,
                                           CDT.MECANICO,
                                           MEC.NOME
                                  order by CDT.EMPRESA,
                                           CDT.REVENDA,
                                           CDT.MECANICO";
            // These assignments change the request itself, which is the parameter source passed
            // with the SQL, so they must run before ObterLista to affect :DataInicio and :DataFim.
            request.DataInicio = request.DataInicio.PrimeiraHora();
            request.DataFim = request.DataFim.UltimaHora();
            return DbContext.ObterLista<RelComissaoMecanicoHorasTrabalhadasSinteticoModel>(sql, request);
       }

       /// <summary>
       /// Splits on commas, trims each token and keeps only those that parse as long, re-rendered
       /// by ToString; e.g. " 3, x,05" becomes "3,5". Null or empty input is returned unchanged.
       /// </summary>
       private static string ListaNumerica(string valores)
       {
            if (string.IsNullOrEmpty(valores))
                return valores;

            var itens = new List<string>();
            foreach (var item in valores.Split(','))
            {
                if (long.TryParse(item.Trim(), out var numero))
                    itens.Add(numero.ToString());
            }
            return string.Join(",", itens);
       }
    }
}
