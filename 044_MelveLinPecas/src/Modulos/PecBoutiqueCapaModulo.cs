/*
 * Searches boutique stock movement headers in PEC_BOUTIQUE_CAPA joined to GER_USUARIO, creates new
 * headers, and writes a header's observation. PesquisaEstoqueButique builds its WHERE clause step
 * by step from the request fields, and every filter value is bound as a parameter from the same
 * request object. IniciarTrasferencia assigns the next document number and today's date and
 * inserts the header. TrasferirItens then stores the observation on that document. Both take an
 * optional DbTransaction, so a caller can run the header insert, the item inserts and the
 * observation update as one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Dapper;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class PecBoutiqueCapaModulo : BaseModulo
    {
        /// <summary>
        /// Used here only to get the next document number for new headers.
        /// </summary>
        FuncoesGerais funcG = new FuncoesGerais();

        public List<ResponsePesquisaEstoqueBotique> PesquisaEstoqueButique(RequestPesquisaEstoqueBotique Request)
        {
            // The CASE expressions turn codes into labels: TIPO 'M' is manual and any other value
            // automatic; ENTRADA_SAIDA 'E' is an entry and any other value an exit.
            string query = @"select PBC.DOCUMENTO Documento, PBC.DATA_EMISSAO DtaEmissao, PBC.USUARIO Usuario, 
                              PBC.TIPO Tipo, 
                              case PBC.TIPO 
                              when 'M' then 'Manual'
                              else 'Automático'
                              end DescTipo, 
                              PBC.ENTRADA_SAIDA EntradaSaida, 
                              case PBC.ENTRADA_SAIDA 
                              when 'E' then 'Entrada na Boutique'
                              else 'Saída da Boutique'
                              end DescEntradaSaida, 
                              PBC.OBSERVACAO Observacao, 
                              USU.LOGIN Login
                              from PEC_BOUTIQUE_CAPA PBC, GER_USUARIO USU 
                              where PBC.USUARIO = USU.USUARIO 
                              and PBC.EMPRESA = :Empresa 
                              and PBC.REVENDA = :Revenda ";

            // Operacao 0 adds no filter, 1 keeps entries ('E') and 2 keeps exits ('S'). Any other
            // value also adds no filter.
            switch (Request.Operacao)
            {
                case 0:
                    query += null;
                    break;
                case 1:
                    query += "  and PBC.ENTRADA_SAIDA = 'E' ";
                    break;
                case 2:
                    query += "  and PBC.ENTRADA_SAIDA = 'S' ";
                    break;
            }

            // Tipo follows the same pattern: 0 adds no filter, 1 keeps manual ('M') and 2 keeps
            // automatic ('A').
            switch (Request.Tipo)
            {
                case 0:
                    query += null;
                    break;
                case 1:
                    query += "  and PBC.TIPO = 'M' ";
                    break;
                case 2:
                    query += "  and PBC.TIPO = 'A' ";
                    break;
            }

            if (!string.IsNullOrEmpty(Request.Documento))
            {
                query += " and PBC.DOCUMENTO = :Documento ";
            }

            // The user filter is added only when Usuario is not null, and it is bound into an IN
            // clause.
            if (!(Request.Usuario == null))
            {
                query += " and USU.USUARIO in :Usuario ";
            }

            // The date range is applied only when both bounds are set. With only one bound there
            // is no date filter. BETWEEN includes both ends.
            if (Request.DtaInicio != null)
            {
                if (Request.DtaFim != null)
                {
                    query += " and PBC.DATA_EMISSAO between :DtaInicio and :DtaFim ";
                }
            }

            // CodItem is matched against ITEM_ESTOQUE_PUB. The nested subquery turns it into
            // internal ITEM_ESTOQUE codes and keeps documents with at least one such item line.
            if (!string.IsNullOrEmpty(Request.CodItem))
            {
                query += @"    and PBC.DOCUMENTO in (select PBI.DOCUMENTO 
                                     from PEC_BOUTIQUE_ITEM PBI 
                                    where PBC.EMPRESA = PBI.EMPRESA 
                                      and PBC.REVENDA = PBI.REVENDA 
                                      and PBC.DOCUMENTO = PBI.DOCUMENTO 
                                      and PBI.ITEM_ESTOQUE in (select PIE.ITEM_ESTOQUE 
                                                                from PEC_ITEM_ESTOQUE PIE 
                                                                where PIE.EMPRESA = PBI.EMPRESA 
                                                                  and PIE.ITEM_ESTOQUE = PBI.ITEM_ESTOQUE 
                                                                  and PIE.ITEM_ESTOQUE_PUB = :CodItem))";
            }

            if (!string.IsNullOrEmpty(Request.Observacao))
            {
                // The match is a substring search. SQL Server joins the wildcards with +, other
                // databases with ||.
                query += DbContext.IsSqlServer()
                    ? " and PBC.OBSERVACAO like '%' + :Observacao + '%' "
                    : " and PBC.OBSERVACAO like '%' || :Observacao || '%' ";
            }

            // Results are always sorted by document number.
            query += " order by PBC.DOCUMENTO";

            var responsePesquisa = DbContext.ObterLista<ResponsePesquisaEstoqueBotique>(query, Request, null, true);

            if (responsePesquisa == null)
            {
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.", null, 412);
            }

            return responsePesquisa;
        }

        /// <summary>
        /// Fills Documento and DtaEmissao on the request object itself and returns that same
        /// object, so the caller gets the new document number from it.
        /// </summary>
        public InsertTrasferenciaModel IniciarTrasferencia(InsertTrasferenciaModel Request, DbTransaction transaction = null)
        {
            Request.Documento = funcG.BuscaProximoNumero("PEC_BOUTIQUE_CAPA", "DOCUMENTO", 1, "", 0);
            // Only the date part is kept, so the time of day is midnight.
            Request.DtaEmissao = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            string query = @"insert into PEC_BOUTIQUE_CAPA
                         (EMPRESA, REVENDA, DOCUMENTO, DATA_EMISSAO, USUARIO, TIPO, ENTRADA_SAIDA)
                        values(:Empresa,:Revenda,:Documento,:DtaEmissao,:Usuario,:Tipo,:EntradaSaida)";
            DbContext.Execute(query, Request, transaction);

            return Request;
        }

        /// <summary>
        /// Only the header's OBSERVACAO is written, keyed by company, store and document.
        /// ListaItens is checked only for null, so an empty list passes.
        /// </summary>
        public void TrasferirItens(RequestTransferirItens request, DbTransaction transaction = null)
        {
            if (request.ListaItens != null)
            {
                string query = @"update PEC_BOUTIQUE_CAPA set
                         OBSERVACAO = :Observacao
                        where
                         EMPRESA = :Empresa and
                         REVENDA = :Revenda and
                         DOCUMENTO = :Documento 
                        ";
                DbContext.Execute(query, request, transaction);
            }
            else
            {
                throw new BeltaroException("Selecione ao menos um item para continuar.", null, 412);
            }
        }
    }
}
