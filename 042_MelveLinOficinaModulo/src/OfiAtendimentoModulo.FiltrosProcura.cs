/*
 * Builds the SQL text for searching workshop attendances (alias OA), either as a plain search or
 * as a paginated one, with an optional teleatendimento variant.
 * RetornarSqlConsultaProcurarAtendimento produces the SELECT column list, which has no FROM. The
 * two RetornarFiltros methods start from the text returned by
 * RetornarFromConsultaProcurarAtendimento and append WHERE fragments chosen from the request.
 * These filter builders rewrite request fields in place (LIKE patterns, date bounds), so the same
 * request object must be the one later bound to the :Name placeholders. Both filter builders throw
 * when the request yields no filter fragment.
 */
using Dapper;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Requests;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Responses.Geral;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.Reporting.NETCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Assembles the column list of the search. The text refers to aliases OA, FC, FV, CC, OOS,
        /// OO, VM and CFC, and in teleatendimento mode to FMI, FMS, PPB, OPS and OSS as well, so it
        /// only runs after a FROM clause that defines them is appended.
        /// </summary>
        private string RetornarSqlConsultaProcurarAtendimento(bool teleantendimento = false)
        {

            string sql = "";
            // Correlated subquery giving the status of the attendance's latest checklist entry,
            // skipping status 'E'. 'C' maps to 'CONCLUÍDO' and anything else to 'EM ANDAMENTO'.
            // SQL Server takes the first row with TOP 1; the other dialect uses ROWNUM.
            if (DbContext.IsSqlServer())
            {
                sql = @"SELECT TOP 1 CASE 
                                                WHEN OCL.STATUS = 'C' THEN 
                                                    'CONCLUÍDO' 
                                                ELSE 
                                                    'EM ANDAMENTO' 
                                              END
                                   FROM OFI_CHK_LANCAMENTO OCL
                                  WHERE OCL.CONTATO = OA.CONTATO
                                    AND OCL.EMPRESA = OA.EMPRESA
                                    AND OCL.REVENDA = OA.REVENDA
                                    AND OCL.STATUS NOT IN ('E')
                               ORDER BY DTA_LANCAMENTO DESC";
            }
            else
            {
                // ROWNUM is tested outside the ordered derived table, so the row kept is the
                // newest DTA_LANCAMENTO and not an arbitrary one.
                sql = @"SELECT * FROM (SELECT CASE 
	                                                        WHEN OCL.STATUS = 'C' THEN 
	                                                            'CONCLUÍDO' 
	                                                        ELSE 
	                                                            'EM ANDAMENTO' 
	                                                    END
	                                              FROM OFI_CHK_LANCAMENTO OCL
	                                             WHERE OCL.CONTATO = OA.CONTATO
	                                               AND OCL.EMPRESA = OA.EMPRESA
	                                               AND OCL.REVENDA = OA.REVENDA
                                                   AND OCL.STATUS NOT IN ('E')
	                                          ORDER BY DTA_LANCAMENTO DESC)
	                                WHERE ROWNUM = 1";
            }
            string queryFinal;
            // In teleatendimento mode the totals come from pre-aggregated sources. For SITUACAO 9
            // they come from FMI and FMS; otherwise ORIGEM 'P' reads parts from PPB with services
            // fixed at 0, and ORIGEM 'O' reads OPS and OSS. Any other origin leaves the inner CASE
            // null, and COALESCE turns it into 0.
            if (teleantendimento)
            {
                queryFinal = @" ,CAST (coalesce(case when OA.SITUACAO = 9
                                                      then FMI.ValorTotalPeca
                                                      else case when OA.ORIGEM = 'P' 
                                                                   then PPB.ValorTotalPeca
                                                                when OA.ORIGEM = 'O'
                                                                   then OPS.ValorTotalPeca
                                                           end
                                              END,0
                                             ) AS DECIMAL(15,2)
                                    ) VALORPECAS
                              ,CAST (coalesce(case when OA.SITUACAO = 9
                                                      then FMI.CustoTotalPeca
                                                      else case when OA.ORIGEM = 'P' 
                                                                   then PPB.CustoTotalPeca
                                                                when OA.ORIGEM = 'O'
                                                                   then OPS.CustoTotalPeca
                                                           end
                                              END,0
                                             ) AS DECIMAL(15,2)
                                    ) CustoPecas
                              ,CAST (coalesce(case when OA.SITUACAO = 9
                                                      then FMS.ValorTotalServico
                                                      else case when OA.ORIGEM = 'P' 
                                                                   then 0
                                                                when OA.ORIGEM = 'O'
                                                                   then OSS.ValorTotalServico
                                                           end
                                              END,0
                                             ) AS DECIMAL(15,2)
                                    ) VALORSERVICOS
                              ,CAST (coalesce(case when OA.SITUACAO = 9
                                                      then FMS.CustoTotalServico
                                                      else case when OA.ORIGEM = 'P' 
                                                                   then 0
                                                                when OA.ORIGEM = 'O'
                                                                   then OSS.CustoTotalServico
                                                           end
                                              END,0
                                             ) AS DECIMAL(15,2)
                                   ) CustoServicos ";
            }
            else
            {
                // In the normal mode each total is a correlated sum over the attendance's
                // requested lines of unit price × quantity minus discount, with a null discount
                // counted as 0. For example, 25.00 × 2 with discount 5.00 gives 45.00. An
                // attendance with no lines yields 0 through COALESCE.
                queryFinal = @" ,(COALESCE((
		                          SELECT SUM(CAST((OSS.VAL_UNITARIO * OSS.QUANTIDADE) - COALESCE(OSS.VAL_DESCONTO, 0) AS NUMERIC(17,2))) 
		                          FROM OFI_SERVICO_SOLICITADO OSS
		                          WHERE OSS.EMPRESA = OA.EMPRESA AND OSS.REVENDA = OA.REVENDA AND OSS.CONTATO = OA.CONTATO
	                          ), 0)) ValorServicos
	                          ,(COALESCE((
		                          SELECT SUM(CAST((OPS.VAL_UNITARIO * OPS.QUANTIDADE) - COALESCE(OPS.VAL_DESCONTO, 0) AS NUMERIC(17,2))) 
		                          FROM OFI_PECA_SOLICITADA OPS
		                          WHERE OPS.EMPRESA = OA.EMPRESA AND REVENDA = OA.REVENDA  AND CONTATO = OA.CONTATO
	                          ),0)) ValorPecas ";
            }

            // Situacao is derived before it is returned. If any of the OOS external, internal or
            // warranty service flags equals 8, the result is 7 ('FRENTE DE CAIXA'). Otherwise
            // SITUACAO 0 with a budget number becomes 6 ('ORÇADO'), and every other case keeps the
            // raw value. For example, SITUACAO 0 with NRO_ORCAMENTO 15 and no flag 8 gives 6.
            // FINALIZADO is the text 'true' for 8 or 9. OperacaoPresencial treats a null presence
            // indicator as 1. TipoServicoOs is 'I' only for internal alone and 'G' only for
            // warranty alone; every other combination, including none set, gives 'E'.
            var query = $@"SELECT OA.EMPRESA Empresa
	                           ,OA.REVENDA Revenda
	                           ,OA.CONTATO Contato
	                           ,OA.ORIGEM ORIGEM
                               ,OA.DTA_AGENDAMENTO DataAgendamento  
	                           ,FC.CLIENTE Cliente
	                           ,FC.NOME
	                           ,OA.PLACA Placa
	                           ,FV.NOME Vendedor
	                           ,CC.USUARIO_ABRIU USUARIOABRIU
	                           ,CC.DTA_CONTATO DATA
                               ,OOS.NRO_OS as NroOs
		                       ,OO.NRO_ORCAMENTO NroOrcamento
                               ,VM.DES_MODELO DesModelo
                               ,OOS.KILOMETRAGEM Kilometragem
                               ,COALESCE(({sql}), 'NÃO PREENCHIDO') SituacaoChecklist
	                           ,COALESCE(OO.DTA_ORCAMENTO, CC.DTA_CONTATO) DtaOrcamento
	                           ,(CASE WHEN((OA.SITUACAO = 8 OR OA.SITUACAO = 9)) THEN 'true' ELSE 'false' END ) AS FINALIZADO
	                           ,(COALESCE((SELECT GU.NOME 
                                             FROM GER_USUARIO GU 
                                            WHERE GU.USUARIO = CC.USUARIO_ABRIU),'')
                               ) USUARIOABRIUNOME
                               ,CASE WHEN COALESCE(CFC.INDICADOR_PRESENCA, 1) = 1 then 'true' Else 'false' end OperacaoPresencial
	                           ,(
	                           case when( coalesce(OOS.SERVICO_EXTERNO, 0) = 8 OR coalesce(OOS.SERVICO_INTERNO, 0) = 8 OR coalesce(OOS.SERVICO_GARANTIA, 0) = 8 )
	                             then 7
                                 WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL 
		                         then 6
	                             else OA.SITUACAO
	                           end
	                           ) Situacao
                               ,(
                               case when( coalesce(OOS.SERVICO_EXTERNO, 0) = 8 OR coalesce(OOS.SERVICO_INTERNO, 0) = 8 OR coalesce(OOS.SERVICO_GARANTIA, 0) = 8 )
                                  then 'FRENTE DE CAIXA'
                                  WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL THEN 'ORÇADO'
                                  else CASE OA.SITUACAO
		                                 WHEN 0 THEN 'ABERTO'
		                                 WHEN 1 THEN 'ORDEM DE SERVIÇO'                                         
		                                 WHEN 8 THEN 'CANCELADO'
		                                 WHEN 9 THEN 'ENCERRADO'
		                                 ELSE 'NÃO IDENTIFICADO'
		                              END
		                       end
	                           ) DescricaoSituacao
                               ,(COALESCE((
		                          SELECT SUM(CAST(OSS.VAL_DESCONTO AS NUMERIC(17,2))) 
		                          FROM OFI_SERVICO_SOLICITADO OSS
		                          WHERE OSS.EMPRESA = OA.EMPRESA AND OSS.REVENDA = OA.REVENDA AND OSS.CONTATO = OA.CONTATO
	                           ), 0)) ValorDescontoServicos
	                           ,(COALESCE((
		                          SELECT SUM(CAST(OPS.VAL_DESCONTO AS NUMERIC(17,2))) 
		                          FROM OFI_PECA_SOLICITADA OPS
		                          WHERE OPS.EMPRESA = OA.EMPRESA AND REVENDA = OA.REVENDA  AND CONTATO = OA.CONTATO
	                           ),0)) ValorDescontoPecas
                               ,CASE 
                                WHEN OA.SERVICO_INTERNO = 'S' AND COALESCE(OA.SERVICO_EXTERNO, 'N') = 'N' AND COALESCE(OA.SERVICO_GARANTIA, 'N') = 'N' THEN 
                                  'I' 
                                WHEN COALESCE(OA.SERVICO_INTERNO, 'N') = 'N' AND COALESCE(OA.SERVICO_EXTERNO, 'N') = 'N' AND OA.SERVICO_GARANTIA = 'S' THEN 
                                  'G'
                                ELSE 
                                  'E'
                               END TipoServicoOs
                               {queryFinal} ";
            // The caller appends the FROM and WHERE text produced by the filter builders.
            return query;
        }

        /// <summary>
        /// Returns FROM plus filter text for the non-paginated search. Only the fragments collected
        /// in the list count toward the "at least one filter" check at the end.
        /// </summary>
        private string RetornarFiltrosConsultaProcurarAtendimento(ProcurarAtendimentoRequest request, bool teleatendimento = false)
        {
            string query = RetornarFromConsultaProcurarAtendimento(teleatendimento);

            // Teleatendimento always restricts by company and branch through :Empresa and
            // :Revenda. These restrictions are added to the query directly, not to the list.
            if (teleatendimento)
            {
                query = query + @" WHERE OA.EMPRESA = :Empresa
                            AND OA.REVENDA = :Revenda";
            }

            List<string> list = new List<string>();

            if (request.Cliente != null)
            {
                list.Add(" AND FC.CLIENTE = :Cliente ");
            }

            // A null Origem forces the literal 'O', 'A' means any origin, and any other value is
            // bound as :Origem. This condition goes straight into the query, so an origin alone
            // never satisfies the filter check.
            if (request.Origem == null)
            {
                query += " AND OA.ORIGEM = 'O'";
            }
            else if (request.Origem != 'A')
            {
                query += " AND OA.ORIGEM = :Origem";
            }

            if (request.Contato != null)
            {
                list.Add(" AND OA.CONTATO = :Contato ");
            }

            if (request.Vendedor != null)
            {
                list.Add(" AND OA.VENDEDOR = :Vendedor ");
            }

            if (!string.IsNullOrWhiteSpace(request.NomeCliente))
            {
                // The request is changed in place so that the bound :NomeCliente parameter carries
                // the wildcards, for example "Silva" becomes "%Silva%".
                request.NomeCliente = "%" + request.NomeCliente + "%";
                list.Add(" AND FC.NOME LIKE :NomeCliente ");
            }

            if (!string.IsNullOrWhiteSpace(request.Placa))
            {
                // The plate is upper-cased before wrapping, for example "abc1" becomes "%ABC1%".
                // The client name keeps its case.
                request.Placa = "%" + request.Placa.ToUpper() + "%";
                list.Add(" AND OA.PLACA LIKE :Placa ");
            }

            // With only a start date, DataFim is derived from the same date, so the search covers
            // that single day through PrimeiraHora and UltimaHora.
            if (request.DataInicio != null && request.DataFim == null)
            {
                request.DataInicio = request.DataInicio.Value.Date.PrimeiraHora();
                request.DataFim = request.DataInicio.Value.Date.UltimaHora();
                list.Add(" AND (CC.DTA_CONTATO BETWEEN :DataInicio  AND :DataFim)");
            }
            else if (request.DataInicio != null && request.DataFim != null)
            {
                // With both dates, the bounds go through PrimeiraHora and UltimaHora directly
                // without taking .Date first. Each bound comes from its own field, so a range
                // spanning several days is searched.
                request.DataInicio = request.DataInicio.Value.PrimeiraHora();
                request.DataFim = request.DataFim.Value.UltimaHora();
                list.Add(" AND (CC.DTA_CONTATO >= :DataInicio AND CC.DTA_CONTATO <= :DataFim) ");
            }

            // A non-blank SituacaoSelecionados takes precedence and is delegated to
            // FiltroSituacoes. When that returns an empty string, no situation filter is added and
            // Situacao is not consulted.
            if (!string.IsNullOrWhiteSpace(request.SituacaoSelecionados))
            {
                string situacao = FiltroSituacoes(request.SituacaoSelecionados, true);
                if (!string.IsNullOrEmpty(situacao))
                    list.Add(situacao);
            }
            else
            {
                if (request.Situacao != null)
                {
                    // Maps the screen's situation codes to database conditions. 1 is open without
                    // a budget, 2 is SITUACAO 1 not marked external 8, 3 is SITUACAO 9, 4 is
                    // SITUACAO 8, 5 is the external flag 8, and 6 is open with a budget. Any other
                    // code adds nothing.
                    switch (request.Situacao)
                    {
                        case 1://ABERTA
                            list.Add("and (OA.SITUACAO = 0) and (OO.NRO_ORCAMENTO IS NULL)");
                            break;
                        case 2://OS
                            list.Add("and (OA.SITUACAO = 1) and (coalesce(OOS.SERVICO_EXTERNO,0) <> 8)");
                            break;
                        case 6:
                            list.Add("and (OA.SITUACAO = 0) and (OO.NRO_ORCAMENTO IS NOT NULL)");
                            break;
                        case 4://CANCELADA
                            list.Add("and (OA.SITUACAO = 8)");
                            break;
                        case 3://ENCERRADA
                            list.Add("and (OA.SITUACAO = 9)");
                            break;
                        case 5://FRENTE CAIXA
                            list.Add("and (coalesce(OOS.SERVICO_EXTERNO,0) = 8)");
                            break;
                    }
                }
            }

            // Zero or negative numbers are treated as unset.
            if (request.NroOs > 0)
            {
                list.Add(" AND OOS.NRO_OS = :NroOs ");
            }

            if (request.NroOrcamento > 0)
            {
                list.Add(" AND OO.NRO_ORCAMENTO = :NroOrcamento ");
            }


            // Raised when no list fragment was produced. Origin and the teleatendimento company
            // and branch restriction do not count, so a request filled only with Origem still
            // fails.
            if (!list.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }
            // Fragments are joined with no separator; each one carries its own leading
            // "AND"/"and".
            query = query + " " + string.Join("", list);
            return query;
        }

        /// <summary>
        /// The paginated counterpart of the builder above. It differs in accepting several sellers
        /// and in moving the seller, date and situation decisions into the static helpers below.
        /// </summary>
        private string RetornarFiltrosConsultaProcurarAtendimentoPaginado(ProcurarAtendimentoPaginadoRequest request, bool teleatendimento = false)
        {
            string query = RetornarFromConsultaProcurarAtendimento(teleatendimento);

            if (teleatendimento)
            {
                query = query + @" WHERE OA.EMPRESA = :Empresa
                            AND OA.REVENDA = :Revenda";
            }

            List<string> list = new List<string>();
            string situacao;
            if (request.Cliente != null)
            {
                list.Add(" AND FC.CLIENTE = :Cliente ");
            }

            if (request.Origem == null)
            {
                query += " AND OA.ORIGEM = 'O'";
            }
            else if (request.Origem != 'A')
            {
                query += " AND OA.ORIGEM = :Origem";
            }

            if (request.Contato != null)
            {
                list.Add(" AND OA.CONTATO = :Contato ");
            }

            // The sellers are inlined into an IN list instead of being bound as a parameter. Each
            // element first passes through ToInt and back to text, so only its integer form
            // reaches the SQL. For example, "3,7" gives IN (3,7).
            if (ValidaVendedor(request))
            {
                list.Add(" AND OA.VENDEDOR IN (" + string.Join(",", ListaVendedores(request)) + ") ");
            }

            if (!string.IsNullOrWhiteSpace(request.NomeCliente))
            {
                request.NomeCliente = "%" + request.NomeCliente + "%";
                list.Add(" AND FC.NOME LIKE :NomeCliente ");
            }

            if (!string.IsNullOrWhiteSpace(request.Placa))
            {
                request.Placa = "%" + request.Placa.ToUpper() + "%";
                list.Add(" AND OA.PLACA LIKE :Placa ");
            }

            // Same date rules as the plain search: a start date alone becomes one day, and both
            // dates give a range.
            if (ValidaData(request))
            {
                request.DataInicio = request.DataInicio.Value.Date.PrimeiraHora();
                request.DataFim = request.DataInicio.Value.Date.UltimaHora();
                list.Add(" AND (CC.DTA_CONTATO BETWEEN :DataInicio  AND :DataFim)");
            }
            else if (ValidaDataNull(request))
            {
                request.DataInicio = request.DataInicio.Value.PrimeiraHora();
                request.DataFim = request.DataFim.Value.UltimaHora();
                list.Add(" AND (CC.DTA_CONTATO >= :DataInicio AND CC.DTA_CONTATO <= :DataFim) ");
            }

            // Returns the situation fragment, or an empty string when there is none. An empty
            // result is skipped so it cannot add to the list and falsely satisfy the filter check.
            situacao = FiltroSituacao(request);
            if (!string.IsNullOrEmpty(situacao))
                list.Add(situacao);

            if (request.NroOs > 0)
            {
                list.Add(" AND OOS.NRO_OS = :NroOs ");
            }

            if (request.NroOrcamento > 0)
            {
                list.Add(" AND OO.NRO_ORCAMENTO = :NroOrcamento ");
            }


            if (!list.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }
            query = query + " " + string.Join("", list);
            return query;
        }

        /// <summary>
        /// SituacaoSelecionados wins over Situacao. Because of the else-if, a non-blank selection
        /// that FiltroSituacoes turns into an empty string falls through to string.Empty instead of
        /// trying Situacao.
        /// </summary>
        private static string FiltroSituacao(ProcurarAtendimentoPaginadoRequest request)
        {
            if (!string.IsNullOrWhiteSpace(request.SituacaoSelecionados))
            {
                string situacao = FiltroSituacoes(request.SituacaoSelecionados, true);
                if (!string.IsNullOrEmpty(situacao))
                    return situacao;
            }
            else if (request.Situacao != null)
            {
                return AddSituacao(request);
            }

            return string.Empty;
        }

        /// <summary>
        /// Splits the comma-separated seller text into integer strings. A value with no comma is
        /// kept as a single entry, for example "12" gives one element, "12".
        /// </summary>
        private static List<string> ListaVendedores(ProcurarAtendimentoPaginadoRequest request)
        {
            List<string> lst = new List<string>();

            if (request.Vendedor.Contains(','))
            {
                var vendedores = request.Vendedor.Split(',');

                foreach (var vendedor in vendedores)
                {
                    lst.Add(vendedor.ToInt().ToString());
                }
            }
            else
                lst.Add(request.Vendedor.ToInt().ToString());
            return lst;
        }

        /// <summary>
        /// Same code-to-condition mapping as the switch in the non-paginated builder. Codes outside
        /// 1–6 return an empty string, which the caller then ignores.
        /// </summary>
        private static string AddSituacao(ProcurarAtendimentoPaginadoRequest request)
        {
            string Query = "";
            switch (request.Situacao)
            {
                case 1://ABERTA
                    Query = "and (OA.SITUACAO = 0) and (OO.NRO_ORCAMENTO IS NULL)";
                    break;
                case 2://OS
                    Query = "and (OA.SITUACAO = 1) and (coalesce(OOS.SERVICO_EXTERNO,0) <> 8)";
                    break;
                case 6://ORÇADA
                    Query = "and (OA.SITUACAO = 0) and (OO.NRO_ORCAMENTO IS NOT NULL)";
                    break;
                case 4://CANCELADA
                    Query = "and (OA.SITUACAO = 8)";
                    break;
                case 3://ENCERRADA
                    Query = "and (OA.SITUACAO = 9)";
                    break;
                case 5://FRENTE CAIXA
                    Query = "and (coalesce(OOS.SERVICO_EXTERNO,0) = 8)";
                    break;
            }
            return Query;
        }

        /// <summary>
        /// Only null or empty disables the seller filter. Text made of spaces still counts as set
        /// and goes on to ListaVendedores.
        /// </summary>
        private static bool ValidaVendedor(ProcurarAtendimentoPaginadoRequest request)
        {
            return !string.IsNullOrEmpty(request.Vendedor);
        }

        /// <summary>
        /// True for the single-day case: a start date without an end date.
        /// </summary>
        private static bool ValidaData(ProcurarAtendimentoPaginadoRequest request)
        {
            return request.DataInicio != null && request.DataFim == null;
        }

        /// <summary>
        /// True when both dates are present. It is checked only after ValidaData fails, so the two
        /// cases never overlap.
        /// </summary>
        private static bool ValidaDataNull(ProcurarAtendimentoPaginadoRequest request)
        {
            return request.DataInicio != null && request.DataFim != null;
        }
    }
}
