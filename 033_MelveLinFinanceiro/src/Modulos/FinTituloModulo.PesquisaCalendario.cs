/*
 * Builds the lists and SQL queries behind the financial-title calendar and the title search form.
 * It provides a fixed, sorted list of collection types, per-day and period totals of payable (CP)
 * and receivable (CR) titles, and two paginated title searches. Before any query runs, the date
 * ranges in the incoming request are normalized in place: start dates are cut to midnight and end
 * dates pushed to 23:59:59. The form search builds its WHERE clause from helper methods that
 * return an empty string when their filter is absent. Both searches then pass every returned page
 * through TratarControleDeAcesso.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo : BaseModulo
    {
        /// <summary>
        /// Each description gets a numeric suffix chosen only by whether tipoTitulo is exactly
        /// "CP": "CP" selects the 607–613 range, and any other value, including null, selects
        /// 600–606.
        /// </summary>
        public List<SelRegistroListaFixaStringCodigoModel> ObterTiposDeCobranca(string tipoTitulo)
        {
            // Carteira = C
            // Cobrança Simples = S
            // Cobrança Desconto = D
            // Cobrança Judicial = J
            // Caução = K
            // Pagamento por Conta = P
            // Vendor = V
            return new List<SelRegistroListaFixaStringCodigoModel>
                {
                            new SelRegistroListaFixaStringCodigoModel() { codigo = "C", descricao = "Carteira (" + (tipoTitulo == "CP" ? "607" : "600") + ")" },
                            new SelRegistroListaFixaStringCodigoModel() { codigo = "S", descricao = "Cobrança Simples (" + (tipoTitulo == "CP" ? "608" : "601") + ")" },
                            new SelRegistroListaFixaStringCodigoModel() { codigo = "D", descricao = "Cobrança Desconto (" + (tipoTitulo == "CP" ? "609" : "602") + ")" },
                            new SelRegistroListaFixaStringCodigoModel() { codigo = "J", descricao = "Cobrança Judicial (" + (tipoTitulo == "CP" ? "610" : "603") + ")" },
                            new SelRegistroListaFixaStringCodigoModel() { codigo = "K", descricao = "Caução (" + (tipoTitulo == "CP" ? "611" : "604") + ")" },
                            new SelRegistroListaFixaStringCodigoModel() { codigo = "P", descricao = "Pagamento por Conta (" + (tipoTitulo == "CP" ? "612" : "605") + ")" },
                            new SelRegistroListaFixaStringCodigoModel() { codigo = "V", descricao = "Vendor (" + (tipoTitulo == "CP" ? "613" : "606") + ")" }
                }
                .OrderBy(item => item.descricao)
                .ToList();
        }

        public List<CalendarioSumarioDia> ObterCalendarioSumarioDia(CalendarioSumarioDiaRequest request)
        {
            // Cutting the start to midnight and moving the end to 23:59:59 makes BETWEEN cover
            // both boundary days in full. For example, an end value of 14:30 becomes 23:59:59 of
            // that same day. This changes the caller's request object in place.
            request.DataInicial = request.DataInicial.Date;
            request.DataFinal = request.DataFinal.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

            // Each row counts CP and CR titles for one due date. The CASE expressions add 1 only
            // for the matching type. Dates with no titles produce no row.
            string sqlQuery = @" SELECT T.DTA_VENCIMENTO Dia
	                            ,SUM ( CASE WHEN T.TIPO = 'CP' THEN 1 ELSE 0 END ) QtdePagamentos 
	                            ,SUM ( CASE WHEN T.TIPO = 'CR' THEN 1 ELSE 0 END ) QtdeRecebimentos 
                            FROM FIN_TITULO T 
                            WHERE T.TIPO IN ( 'CP', 'CR' )
	                            AND T.EMPRESA = :Empresa 
	                            AND T.REVENDA = :Revenda
	                            AND T.DTA_VENCIMENTO BETWEEN :DataInicial AND :DataFinal 
                            GROUP BY T.DTA_VENCIMENTO ";

            // The named parameters :Empresa, :Revenda, :DataInicial and :DataFinal match property
            // names of the request object, which is passed along with the SQL.
            return DbContext.ObterLista<CalendarioSumarioDia>(sqlQuery, request);
        }

        public CalendarioBalancete ObterCalendarioBalancete(CalendarioBalanceteRequest request)
        {
            request.DataInicial = request.DataInicial.Date;
            request.DataFinal = request.DataFinal.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

            // The inner query has aggregates and no GROUP BY, so it yields exactly one row. The
            // outer query then adds up the CP and CR counts and values. If no title matches, the
            // SQL SUMs are NULL, and so are the totals built from them.
            string sqlQuery = $@" SELECT
	                            TMP.QtdePagamentos + TMP.QtdeRecebimentos QuantidadeTotal
	                            ,TMP.SomatorioPagamentos + TMP.SomatorioRecebimentos SomatorioTotal
	                            ,TMP.QtdePagamentos
	                            ,TMP.SomatorioPagamentos
	                            ,TMP.QtdeRecebimentos
	                            ,TMP.SomatorioRecebimentos
                            FROM (	SELECT
			                            SUM ( CASE WHEN T.TIPO = 'CP' THEN 1 ELSE 0 END ) QtdePagamentos
			                            ,SUM ( CASE WHEN T.TIPO = 'CP' THEN T.VAL_TITULO ELSE 0 END ) SomatorioPagamentos
			                            ,SUM ( CASE WHEN T.TIPO = 'CR' THEN 1 ELSE 0 END ) QtdeRecebimentos
			                            ,SUM ( CASE WHEN T.TIPO = 'CR' THEN T.VAL_TITULO ELSE 0 END ) SomatorioRecebimentos
		                            FROM FIN_TITULO T 
		                            WHERE T.TIPO IN ( 'CP', 'CR' )
			                            AND T.EMPRESA = :Empresa 
			                            AND T.REVENDA = :Revenda
			                            AND T.DTA_VENCIMENTO BETWEEN :DataInicial AND :DataFinal ) TMP ";

            // Obter is used instead of ObterLista because the query always returns a single
            // summary row.
            return DbContext.Obter<CalendarioBalancete>(sqlQuery, request);
        }

        public SQLPaginacaoResultado<PesquisaTitulo> PequisarTitulosCalendarioPaginado(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, CalendarioPesquisaTituloDadosAdicionais> request)
        {
            // Normalization is skipped when request is null. It must happen here, before the query
            // executes, for the BETWEEN on DTA_VENCIMENTO to include the whole final day.
            if (request != null)
            {
                request.DadosAdicionais.DataInicial = request.DadosAdicionais.DataInicial.Date;
                request.DadosAdicionais.DataFinal = request.DadosAdicionais.DataFinal.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            string sqlQuery = ObterQueryPesquisaTitulo();
            // The shared base query from ObterQueryPesquisaTitulo is extended with a WHERE clause.
            // Here a single :TituloTipo is compared with "=", whereas the form search uses IN with
            // a list.
            sqlQuery += @"   WHERE T.TIPO = :TituloTipo
                            AND T.EMPRESA = :Empresa 
                            AND T.REVENDA = :Revenda
                            AND T.DTA_VENCIMENTO BETWEEN :DataInicial AND :DataFinal ";

            SQLPaginacao paginacao = new SQLPaginacao();
            var result = paginacao.SQLPaginationExecute<SQLPaginacaoFiltroModel, CalendarioPesquisaTituloDadosAdicionais, PesquisaTitulo>(request, sqlQuery, true, "T.DTA_VENCIMENTO", false);

            // When the request or its DadosAdicionais is null, -1 is passed as the logged-in user.
            result = TratarControleDeAcesso(result, request?.DadosAdicionais?.UsuarioLogado ?? -1);
            return result;
        }

        public SQLPaginacaoResultado<PesquisaTitulo> PequisarTitulosFormularioPaginado(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, FormularioPesquisaTituloDadosAdicionais> request)
        {
            string sqlQuery = ObterQueryPesquisaTitulo();
            // The holes of an interpolated string are evaluated left to right before
            // SQLPaginationExecute runs. That is why the helper methods called inside it can
            // normalize dates and wrap text in '%' on the request in time for parameter binding.
            // Company, title type and emission range are always filtered. Every other condition is
            // appended only when its value is non-null, or when its list has at least one item.
            sqlQuery += $@"  WHERE T.TIPO IN :TituloTipo
                            AND T.EMPRESA = :Empresa 
                            AND T.DTA_EMISSAO BETWEEN :DataEmissaoInicial AND :DataEmissaoFinal
                            {CalcularCondicaoDatas(request)}
                            {CalcularCondicaoCliente(request)}
                            {(request?.DadosAdicionais.TituloId != null ? "AND T.TITULO = :TituloId" : "")}
                            {(request?.DadosAdicionais.TituloValor != null ? "AND T.VAL_TITULO = :TituloValor" : "")}
                            {(request?.DadosAdicionais.TituloStatus?.Count > 0 ? "AND T.STATUS IN :TituloStatus" : "")}
                            {(request?.DadosAdicionais.OperacaoId != null ? "AND T.OPERACAO = :OperacaoId" : "")}
                            {CalcularCondicaoNotaFiscalVendaDireta(request)}
                            {CalcularCondicaoTextos(request)}
                            {(request?.DadosAdicionais.NossoNumero != null ? "AND T.NOSSONUMERO = :NossoNumero" : "")}
                            {(request?.DadosAdicionais.RevendaId?.Count > 0 ? "AND T.REVENDA IN :RevendaId" : "")}
                            {(request?.DadosAdicionais.LocalizacaoId?.Count > 0 ? "AND T.LOCALIZACAO IN :LocalizacaoId" : "")}
                            {(request?.DadosAdicionais.BancoId?.Count > 0 ? "AND T.BANCO IN :BancoId" : "")}
                            {(request?.DadosAdicionais.GrupoClienteId?.Count > 0 ? "AND C.GRUPO_CLIENTE IN :GrupoClienteId" : "")}
                            {(request?.DadosAdicionais.OrigemId?.Count > 0 ? "AND T.ORIGEM IN :OrigemId" : "")}
                            {(request?.DadosAdicionais.UsuarioId?.Count > 0 ? "AND T.USUARIO IN :UsuarioId" : "")}
                            {CalcularCondicaoControleBancario(request)}
                            {(request?.DadosAdicionais.EmailEnviado?.Count > 0 ? "AND T.ENVIADO_EMAIL_AUTOMATICO IN :EmailEnviado" : "")}
                            {(request?.DadosAdicionais.SituacaoPagamento?.Count > 0 ? "AND T.AUTORIZA_PAGAMENTO IN :SituacaoPagamento" : "")}
                     ";


            // This sort order replaces any ordering the caller put on the request, so form results
            // always come back by client name, then title, then duplicate number.
            request.Ordenar = new SQLPaginacaoRequestOrdenar() { Coluna = "C.NOME, T.TITULO, T.DUPLICATA" };

            SQLPaginacao paginacao = new SQLPaginacao();
            var result = paginacao.SQLPaginationExecute<SQLPaginacaoFiltroModel, FormularioPesquisaTituloDadosAdicionais, PesquisaTitulo>(request, sqlQuery, true, "", false);

            result = TratarControleDeAcesso(result, request?.DadosAdicionais?.UsuarioLogado ?? -1);
            return result;
        }

        /// <summary>
        /// Returns the same result object, with each record on the page replaced by the value from
        /// CalcularControleDeAcesso.
        /// </summary>
        private SQLPaginacaoResultado<PesquisaTitulo> TratarControleDeAcesso(SQLPaginacaoResultado<PesquisaTitulo> titulos, int usuarioLogado)
        {
            // On a null or empty page, CalcularRequisitosValidacaoTitulo is never called.
            if (titulos is not null && titulos.Registros is not null && titulos.Registros.Count > 0)
            {
                // The requirements are computed once per page and reused for every record, instead
                // of once per title.
                RequisitosValidacaoTitulo requisitosValidacaoTitulo = CalcularRequisitosValidacaoTitulo(usuarioLogado);

                for (int i = 0; i < titulos.Registros.Count; i++)
                {
                    titulos.Registros[i] = CalcularControleDeAcesso(titulos.Registros[i], requisitosValidacaoTitulo);
                }
            }
            return titulos;
        }

        /// <summary>
        /// Besides returning the due-date clauses, this method normalizes the emission dates whose
        /// BETWEEN clause lives in the main query. It therefore has to be called before that query
        /// executes.
        /// </summary>
        private string CalcularCondicaoDatas(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, FormularioPesquisaTituloDadosAdicionais> request)
        {
            if (request != null)
            {
                request.DadosAdicionais.DataEmissaoInicial = request.DadosAdicionais.DataEmissaoInicial.Date;
                request.DadosAdicionais.DataEmissaoFinal = request.DadosAdicionais.DataEmissaoFinal.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                // The due dates are nullable, and "?." keeps a null as null. A missing bound thus
                // adds no clause, and the other bound can still be used alone, as a ">=" or "<=".
                request.DadosAdicionais.DataVencimentoInicial = request.DadosAdicionais.DataVencimentoInicial?.Date;
                request.DadosAdicionais.DataVencimentoFinal = request.DadosAdicionais.DataVencimentoFinal?.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            return $@"{(request?.DadosAdicionais.DataVencimentoInicial != null ? "AND T.DTA_VENCIMENTO >= :DataVencimentoInicial" : "")}
                      {(request?.DadosAdicionais.DataVencimentoFinal != null ? "AND T.DTA_VENCIMENTO <= :DataVencimentoFinal" : "")}";
        }
        private string CalcularCondicaoTextos(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, FormularioPesquisaTituloDadosAdicionais> request)
        {
            // Each non-blank text is wrapped as "%text%" so LIKE matches it anywhere in the
            // column. Blank or whitespace-only values are left unchanged, and the matching clause
            // is omitted.
            if (!string.IsNullOrWhiteSpace(request?.DadosAdicionais.Historico))
            {
                request.DadosAdicionais.Historico = "%" + request.DadosAdicionais.Historico + "%";
            }
            if (!string.IsNullOrWhiteSpace(request?.DadosAdicionais.NumeroPAC))
            {
                request.DadosAdicionais.NumeroPAC = "%" + request.DadosAdicionais.NumeroPAC + "%";
            }
            if (!string.IsNullOrWhiteSpace(request?.DadosAdicionais.PlanoContrato))
            {
                request.DadosAdicionais.PlanoContrato = "%" + request.DadosAdicionais.PlanoContrato + "%";
            }

            // The conditions re-check the already-wrapped values. A value wrapped above is never
            // blank, so its LIKE clause is always emitted.
            return $@"{(!string.IsNullOrWhiteSpace(request?.DadosAdicionais.Historico) ? "AND T.HISTORICO LIKE :Historico" : "")}
                      {(!string.IsNullOrWhiteSpace(request?.DadosAdicionais.NumeroPAC) ? "AND T.NRO_PAC LIKE :NumeroPAC" : "")}
                      {(!string.IsNullOrWhiteSpace(request?.DadosAdicionais.PlanoContrato) ? "AND T.PLANO_CONTRATO LIKE :PlanoContrato" : "")}";
        }
        private string CalcularCondicaoCliente(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, FormularioPesquisaTituloDadosAdicionais> request)
        {
            // With neither a client name nor a client id, no client filter is added, whatever the
            // value of OrigemCliente.
            if (string.IsNullOrWhiteSpace(request?.DadosAdicionais.ClienteNome) &&
                request?.DadosAdicionais.ClienteId == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrWhiteSpace(request.DadosAdicionais.ClienteNome))
            {
                request.DadosAdicionais.ClienteNome = "%" + request.DadosAdicionais.ClienteNome + "%";
            }

            // With OrigemCliente equal to 1, the filter applies to the title's own client columns.
            // Any other value matches titles whose company, reseller and operation appear on a
            // billing movement whose contact belongs to the given client.
            if (request.DadosAdicionais.OrigemCliente == 1)
            {
                return $@"{(request.DadosAdicionais.ClienteId != null ? "AND T.CLIENTE = :ClienteId" : "")}
                          {(!string.IsNullOrWhiteSpace(request.DadosAdicionais.ClienteNome) ? "AND C.NOME LIKE :ClienteNome" : "")}";
            }
            else
            {
                return $@"AND EXISTS (  SELECT CCO.CLIENTE
					                FROM FAT_MOVIMENTO_CAPA FMC
						                INNER JOIN CAC_CONTATO CCO ON CCO.EMPRESA = FMC.EMPRESA AND CCO.REVENDA = FMC.REVENDA AND CCO.CONTATO = FMC.CONTATO
						                INNER JOIN FAT_CLIENTE FCL ON FCL.CLIENTE = CCO.CLIENTE
					                WHERE FMC.EMPRESA = T.EMPRESA
						                AND FMC.REVENDA = T.REVENDA
						                AND FMC.OPERACAO = T.OPERACAO
                                        {(request.DadosAdicionais.ClienteId != null ? "AND FCL.CLIENTE = :ClienteId" : "")}
                                        {(!string.IsNullOrWhiteSpace(request.DadosAdicionais.ClienteNome) ? "AND FCL.NOME LIKE :ClienteNome" : "")}
                                 )";
            }
        }
        /// <summary>
        /// Keeps only titles whose proposal points to a vehicle with the given direct-sale invoice
        /// number. The nested subqueries follow the title's proposal to its vehicle via
        /// EMPRESA_VEICULO and VEICULO.
        /// </summary>
        private string CalcularCondicaoNotaFiscalVendaDireta(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, FormularioPesquisaTituloDadosAdicionais> request)
        {
            if (request?.DadosAdicionais.NotaFiscalVendaDireta == null)
            {
                return string.Empty;
            }

            // Because it uses "=", the subquery must return at most one proposal, and it can only
            // match the title's own PROPOSTA.
            return $@"	AND T.PROPOSTA = (  SELECT VEP.PROPOSTA
	                                        FROM VEI_PROPOSTA VEP
	                                        WHERE VEP.EMPRESA = T.EMPRESA
		                                        AND VEP.REVENDA = T.REVENDA
		                                        AND VEP.PROPOSTA = T.PROPOSTA
		                                        AND VEP.VEICULO = (	SELECT VEV.VEICULO
		                                                            FROM VEI_VEICULO VEV
		                                                            WHERE VEV.EMPRESA = VEP.EMPRESA_VEICULO
		                                                                AND VEV.VEICULO = VEP.VEICULO
		                                                                AND VEV.NUMERO_NOTA_VENDA_DIRETA = :NotaFiscalVendaDireta ) )";
        }
        private string CalcularCondicaoControleBancario(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, FormularioPesquisaTituloDadosAdicionais> request)
        {
            if (request?.DadosAdicionais.ControleBancario == null)
            {
                return string.Empty;
            }

            // Each enum member maps to one fixed ENVIADO value or TIPO_LANCAMENTO null check.
            // ParDeEnviar also accepts a NULL ENVIADO when the CR type is among the selected
            // types; otherwise it requires exactly 0. Unlisted values add no condition.
            return request.DadosAdicionais.ControleBancario switch
            {
                FiltroTituloControleBancario.ParDeEnviar => $"{(request.DadosAdicionais.TituloTipo?.Contains("CR") == true ? "AND (T.ENVIADO = 0 OR T.ENVIADO IS NULL)" : "AND T.ENVIADO = 0")}",
                FiltroTituloControleBancario.Enviados => $"AND T.ENVIADO = 1",
                FiltroTituloControleBancario.Pagamentos => $"AND T.ENVIADO = 2",
                FiltroTituloControleBancario.Recebimentos => $"AND T.ENVIADO = 3",
                FiltroTituloControleBancario.PendenteRemessa => $"AND T.ENVIADO = 5",
                FiltroTituloControleBancario.ComTipoLancamento => $"AND T.TIPO_LANCAMENTO IS NOT NULL",
                FiltroTituloControleBancario.SemTipoLancamento => $"AND T.TIPO_LANCAMENTO IS NULL",
                FiltroTituloControleBancario.PagamentoComprovado => $"AND T.ENVIADO = 4",
                FiltroTituloControleBancario.CobrancaComprovado => $"AND T.ENVIADO = 6",
                _ => ""
            };
        }
    }
}
