/*
 * Lists vehicle proposals with their payment totals and builds the SQL for them.
 * SqlConsultaPropostaPagPendente turns the filter model into a WHERE fragment that starts with "
 * AND". SqlPropostaPagPendente wraps that fragment in the main proposal query. The public methods
 * run it through DbContext and, for each proposal, call CalculoPagamentosPendentesItem, which runs
 * SqlPagamentosPendentesProposta for that proposal's final negotiation and adds up paid, due and
 * difference values and a due date. The report variant can join the payments subquery to get one
 * row per payment, and relies on rows being ordered by proposal.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Financeiro.Compartilhado.Modulo;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Classe que contém métodos e funções do módulo de listagem pendente de proposta.
    /// </summary>
    public class VeiPropostaPagPendenteModulo : BaseModulo
    {
		/// <summary>
		/// Shared helper, used both for the permission check on function 284 and for building the
		/// composite company/branch filter.
		/// </summary>
		private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();

        #region Métodos privates
        /// <summary>
        /// Monta o SQL para a listagem de proposta pendente
        /// </summary>
        /// <param name="sqlConsulta"></param>
        /// <returns></returns>
        private string SqlPropostaPagPendente(string sqlConsulta, bool joinPagto = false)
        {
            // 'N' PagtoPendente is a constant column, not computed. COALESCE prefers the
            // registered vehicle's model over the proposal-vehicle model when both joins match,
            // and the same expression drives the VEI_MODELO join.
            string Sql =
                    @"SELECT
								PRO.EMPRESA Empresa,
								PRO.REVENDA Revenda,
								PRO.PROPOSTA Proposta,
								PRO.VEICULO Veiculo,
								PRO.NEGOCIACAO_FINAL NegociacaoFinal,
								PRO.SITUACAO Situacao,
								PRO.DTA_EMISSAO DtaEmissao,
								PRO.OBSERVACAO Observacao,
								CON.CLIENTE Cliente,
								CON.DEPARTAMENTO Departamento,
								CLI.NOME NomeCliente,
								CLI.DDD_TELEFONE DDDTelefone,
								CLI.TELEFONE Telefone,
								CLI.RAMAL Ramal,
								CLI.CELULAR Celular,
								COALESCE(NEG.VAL_FINANCIADO, 0) ValFinanciado,
								COALESCE(NEG.VAL_PARCELAS, 0) ValParcelas,
								NEG.QTD_PARCELAS QtdParcelas,
								VEN.NOME NomeVendedor,
								'N' PagtoPendente,
								COALESCE(VV.MODELO, VPV.MODELO) Modelo,
								COALESCE(VV.NOVO_USADO, VPV.NOVO_USADO) NovoUsado,
								VM.DES_MODELO DesModelo,	
								VR.VAL_RETORNO ValRetorno";

            // The extra column and the PGP join added further down depend on the same flag. Both
            // must stay in step, or the query references an alias that is not joined.
            if (joinPagto)
            {
                Sql = Sql + ", PGP.NumeroPagamento";
            }

            // Each fragment begins with spaces, so that concatenated keywords and aliases do not
            // run together.
            Sql = Sql + "  FROM" +
		        "        VEI_PROPOSTA PRO" +
	        "        INNER JOIN VEI_NEGOCIACAO NEG ON" +
		        "        NEG.EMPRESA = PRO.EMPRESA" +
		        "        AND NEG.REVENDA = PRO.REVENDA" +
		        "        AND NEG.PROPOSTA = PRO.PROPOSTA" +
		        "        AND NEG.NEGOCIACAO = PRO.NEGOCIACAO_FINAL" +
	        "        INNER JOIN CAC_CONTATO CON ON" +
		        "        CON.EMPRESA = PRO.EMPRESA" +
		        "        AND CON.REVENDA = PRO.REVENDA" +
		        "        AND CON.CONTATO = PRO.CONTATO" +
	        "        INNER JOIN FAT_CLIENTE CLI ON" +
		        "        CLI.CLIENTE = CON.CLIENTE" +
	        "        INNER JOIN FAT_VENDEDOR VEN ON" +
		        "        VEN.EMPRESA = PRO.EMPRESA" +
		        "        AND VEN.REVENDA = PRO.REVENDA" +
		        "        AND VEN.VENDEDOR = PRO.VENDEDOR" +
	        "        LEFT JOIN VEI_VEICULO VV ON" +
		        "        VV.EMPRESA = PRO.EMPRESA" +
		        "        AND VV.VEICULO = PRO.VEICULO" +
	        "        LEFT JOIN VEI_PROPOSTA_VEICULO VPV ON" +
		        "        VPV.EMPRESA = PRO.EMPRESA" +
		        "        AND VPV.REVENDA = PRO.REVENDA" +
		        "        AND VPV.PROPOSTA = PRO.PROPOSTA" +
	        "        LEFT JOIN VEI_MODELO VM ON" +
		        "        VM.EMPRESA = PRO.EMPRESA" +
		        "        AND VM.MODELO = COALESCE(VV.MODELO, VPV.MODELO)" +
	        "        LEFT JOIN VEI_RETORNO VR ON" +
		        "        VR.EMPRESA = PRO.EMPRESA" +
		        "        AND VR.REVENDA = PRO.REVENDA" +
		        "        AND VR.PROPOSTA = PRO.PROPOSTA" +
		        "        AND VR.NEGOCIACAO = PRO.NEGOCIACAO_FINAL" +
		        "        AND VR.TIPO_RETORNO = 'F'";

            if (joinPagto)
            {
                // The subquery is built with isJoined true, so it has no WHERE and no ORDER BY,
                // and the ON clause here does the correlation. A proposal with three payments
                // yields three rows, and one with none yields a single row with a null
                // NumeroPagamento.
                Sql = Sql + " LEFT JOIN (" + SqlPagamentosPendentesProposta("", true) + ")PGP ON" +
                                "    PGP.EMPRESA = PRO.EMPRESA" +
                                "    AND PGP.REVENDA = PRO.REVENDA" +
                                "    AND PGP.PROPOSTA = PRO.PROPOSTA" +
                                "    AND PGP.NEGOCIACAO = PRO.NEGOCIACAO_FINAL";
            }

            // The caller's fragment is appended directly after these two conditions, so it must
            // begin with " AND". Both these conditions and the fragment's own company/branch
            // filter apply at the same time.
            Sql = Sql + "  WHERE" +
    		    "    PRO.EMPRESA = :Empresa" +
    		    "    AND PRO.REVENDA = :Revenda";

            Sql = Sql + sqlConsulta;
            // The report loop in ObterListaPropostaPagPendenteRelatorio detects a new proposal by
            // comparing with the previous row, so rows of one proposal must stay adjacent.
            Sql = Sql + " ORDER BY PRO.PROPOSTA";

            return Sql;
        }

        /// <summary>
        /// Monta o SQL da consulta da proposta para a listagem de pagamentos pendente.
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        private string SqlConsultaPropostaPagPendente(VeiParametrosPropostaPagPendenteModel parametros)
        {
            //Declaração de variáveis
            string sqlUnionStatusPropostaTemp = "";
            string sqlExistsDatas = "";
            string sqlConsultaPropostaPagPendente = "";

            // Valida filtros por conta do desfecho da Implementação Filtros Proposta Pendente
            if (string.IsNullOrWhiteSpace(parametros.EmpresaRevenda))
            {
                // This check applies only when no company/branch list was sent. In that case at
                // least one date, the client code or the client name must be filled, or the
                // request is rejected.
                if (!parametros.DataInicial.HasValue && !parametros.DataFinal.HasValue && !parametros.Cliente.HasValue && string.IsNullOrWhiteSpace(parametros.NomeCliente))
                {
                    throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
                }
            }

            //Validando filtros de status
            if (parametros.AprovacaoGerencial)
            {
                // Each selected status appends a quoted code followed by a comma. For example,
                // AprovacaoGerencial plus Encerrada gives "'2','9',", which is handed to
                // CNPUtils.FiltroVirgula before it goes inside IN.
                sqlUnionStatusPropostaTemp += "'2',";
            }
            if (parametros.AprovacaoFinanceira)
            {
                sqlUnionStatusPropostaTemp += "'5',";
            }
            if (parametros.NotaEmitida)
            {
                sqlUnionStatusPropostaTemp += "'7',";
            }
            if (parametros.Encerrada)
            {
                sqlUnionStatusPropostaTemp += "'9',";
            }

            // With no status flag set, no SITUACAO restriction is added at all.
            if (!String.IsNullOrWhiteSpace(sqlUnionStatusPropostaTemp))
            {
                sqlConsultaPropostaPagPendente += " AND PRO.SITUACAO IN (" + CNPUtils.FiltroVirgula(sqlUnionStatusPropostaTemp) + ")";
            }

            //valida se o usuário tem acesso a muitas empresas revendas.
            if (string.IsNullOrWhiteSpace(parametros.EmpresaRevenda) || !funcoesGerais.PermissaoFuncao((int)parametros.Usuario, 284))
            {
                // This overwrites the caller's model, so the change is visible to the later
                // DbContext call and to the caller. With Empresa 1 and Revenda 3 it becomes "1.3",
                // so a user without function 284 is held to their own company and branch.
                parametros.EmpresaRevenda = $"{parametros.Empresa}.{parametros.Revenda}";
            }

            //valida se a empresa enviada existe na listagem do usuario.
            sqlConsultaPropostaPagPendente += $" AND {funcoesGerais.SQLChaveCompostaCNPUtilsV2(parametros.EmpresaRevenda, "PRO.EMPRESA;PRO.REVENDA", ".", ",", "")}";

            //Filtro por departamento
            if (!string.IsNullOrWhiteSpace(parametros.Departamento))
            {
                // Departamento is a comma-separated list that is passed through
                // CNPUtils.SQLHigenizaInParametroInt before going inside IN.
                sqlConsultaPropostaPagPendente += " AND CON.DEPARTAMENTO IN (" + CNPUtils.SQLHigenizaInParametroInt(parametros.Departamento, "Departamento", ",", ",") + ")";
            }

            //Filtros por cliente
            if (parametros.Cliente.HasValue)
            {
                //Filtro de cliente
                sqlConsultaPropostaPagPendente += " AND CLI.CLIENTE = :Cliente";
            }
            else if (!string.IsNullOrWhiteSpace(parametros.NomeCliente))
            {
                // Prefix match: "ANA" finds names beginning with ANA. This runs only when no
                // client code was given, because the code takes precedence.
                sqlConsultaPropostaPagPendente += " AND CLI.NOME LIKE CONCAT(:NomeCliente, '%')";
            }

            //Filtros por data
            if (parametros.DataInicial.HasValue || parametros.DataFinal.HasValue)
            {
                // && binds tighter than ||. The due-date filter therefore applies when DataPeriodo
                // is 0 or when both dates are set. With DataPeriodo 1 and both dates set, both
                // EXISTS blocks apply. With DataPeriodo 2 and only one date, neither block
                // applies.
                if (parametros.DataPeriodo == 0 || parametros.DataInicial.HasValue && parametros.DataFinal.HasValue)
                {
                    // Correlated to NEG, so only payments of the proposal's final negotiation are
                    // checked.
                    sqlExistsDatas += "	AND EXISTS (" +
									"			SELECT" +
									"			DTA_VENCIMENTO" +
									"			FROM" +
									"			VEI_PAGAMENTO" +
									"			WHERE" +
									"			EMPRESA = NEG.EMPRESA" +
									"			AND REVENDA = NEG.REVENDA" +
									"			AND PROPOSTA = NEG.PROPOSTA" +
									"			AND NEGOCIACAO = NEG.NEGOCIACAO";

                    // Each bound is added only when present. One date alone gives an open-ended
                    // range.
                    if (parametros.DataInicial.HasValue)
                        sqlExistsDatas += " AND DTA_VENCIMENTO >= :DataInicial";
                    if (parametros.DataFinal.HasValue)
                        sqlExistsDatas += " AND DTA_VENCIMENTO <= :DataFinal";

                    sqlExistsDatas += ")";
                }
                //  Validando Data de Pagamento
                if (parametros.DataPeriodo == 1)
                {
                    // Correlated through the contact, not the negotiation, and it tests
                    // DTA_ENTRADA_SAIDA on FAT_MOVIMENTO_CAPA.
                    sqlExistsDatas += "	AND EXISTS (" +
									"			SELECT" +
									"			DTA_ENTRADA_SAIDA" +
									"			FROM" +
									"			FAT_MOVIMENTO_CAPA" +
									"			WHERE" +
									"			EMPRESA = CON.EMPRESA" +
									"			AND REVENDA = CON.REVENDA" +
									"			AND CONTATO = CON.CONTATO";

                    if (parametros.DataInicial.HasValue)
                        sqlExistsDatas += " AND DTA_ENTRADA_SAIDA >= :DataInicial";
                    if (parametros.DataFinal.HasValue)
                        sqlExistsDatas += " AND DTA_ENTRADA_SAIDA <= :DataFinal";

                    sqlExistsDatas += ")";
                }

                // Appended only when a date was given. It may still be empty, as in the
                // DataPeriodo 2 case above.
                sqlConsultaPropostaPagPendente += sqlExistsDatas;
            }

            // Never empty, because the company/branch condition is always appended.
            return sqlConsultaPropostaPagPendente;
        }

        /// <summary>
        /// Monta o SQL para obter os pagamentos da proposta.
        /// </summary>
        /// <param name="sqlConsulta"></param>
        /// <param name="isJoined"></param>
        /// <returns></returns>
        private string SqlPagamentosPendentesProposta(string sqlConsulta = "", bool isJoined = false)
        {
            // Produces one row per payment. SUM collapses the multiple FIN_TITULO_PAGAMENTO rows
            // of a title into ValPago, and MAX keeps the latest payment date. Every non-aggregated
            // selected column must also appear in the GROUP BY below.
            var Sql =
                    @"SELECT
							PAG.EMPRESA Empresa,
							PAG.REVENDA Revenda,
							PAG.PROPOSTA Proposta,
							PAG.NEGOCIACAO Negociacao,
							PAG.CLIENTE Cliente,
							PAG.NUMERO_PAGAMENTO NumeroPagamento,
							PAG.IDENTIFICACAO Identificacao,
							PAG.DES_PAGAMENTO DesPagamento,
							PAG.TIPO Tipo,
							COALESCE(PAG.VAL_PAGAMENTO, 0) ValPagamento,
							REC.VAL_DINHEIRO ValDinheiro,
							REC.VAL_CHEQUE ValCheque,
							REC.RECIBO Recibo,
							TIT.DTA_VENCIMENTO DtaVencimento,
							TIT.TITULO Titulo,
							TIT.DUPLICATA Duplicata,
							TIT.STATUS Status,
							CON.TIPO_PAGTO TipoPagto,
							TIT.OPERACAO Operacao,
							VP.CONTATO Contato,
							SUM(COALESCE(FTP.VAL_PAGAMENTO, 0)) ValPago, 
							MAX(FTP.DTA_PAGAMENTO) DtaPagamento
						FROM
							VEI_PAGAMENTO PAG
						LEFT OUTER JOIN FIN_RECIBO REC ON
							PAG.EMPRESA = REC.EMPRESA
							AND PAG.REVENDA = REC.REVENDA
							AND PAG.RECIBO = REC.RECIBO
						LEFT OUTER JOIN FIN_TITULO TIT ON
							PAG.EMPRESA = TIT.EMPRESA
							AND PAG.REVENDA = TIT.REVENDA
							AND PAG.TITULO = TIT.TITULO
							AND PAG.DUPLICATA = TIT.DUPLICATA
							AND PAG.CLIENTE = TIT.CLIENTE
							AND PAG.TIPO = TIT.TIPO
						LEFT OUTER JOIN fat_condicao_pagamento CON ON
							CON.EMPRESA = PAG.EMPRESA
							AND CON.CONDICAO = PAG.CONDICAO
						LEFT OUTER JOIN FIN_TITULO_PAGAMENTO FTP ON
							FTP.EMPRESA = TIT.EMPRESA
							AND FTP.REVENDA = TIT.REVENDA
							AND FTP.TITULO = TIT.TITULO
							AND FTP.DUPLICATA = TIT.DUPLICATA
							AND FTP.CLIENTE = TIT.CLIENTE
							AND FTP.TIPO = TIT.TIPO
						LEFT OUTER JOIN VEI_PROPOSTA VP ON
							VP.EMPRESA = PAG.EMPRESA
							AND VP.REVENDA = PAG.REVENDA
							AND VP.PROPOSTA = PAG.PROPOSTA";
            
            // Standalone use filters on the four named parameters and appends sqlConsulta. In
            // joined use both are skipped, so any sqlConsulta passed with isJoined true is
            // ignored.
            if (!isJoined)
            {
                Sql = Sql + "  WHERE" +
				            "        PAG.EMPRESA = :Empresa" +
				            "        AND PAG.REVENDA = :Revenda" +
				            "        AND PAG.PROPOSTA = :Proposta" +
				            "        AND PAG.NEGOCIACAO = :Negociacao";

                Sql = Sql + sqlConsulta;
            }

            // The GROUP BY comes after the optional WHERE, so it is valid in both modes.
            Sql = Sql + "  GROUP BY" +
				        "    PAG.EMPRESA," +
				        "    PAG.REVENDA," +
				        "    PAG.PROPOSTA," +
				        "    PAG.NEGOCIACAO," +
				        "    PAG.CLIENTE," +
				        "    PAG.NUMERO_PAGAMENTO," +
				        "    PAG.IDENTIFICACAO," +
				        "    PAG.DES_PAGAMENTO," +
				        "    PAG.TIPO," +
				        "    PAG.VAL_PAGAMENTO," +
				        "    REC.VAL_DINHEIRO," +
				        "    REC.VAL_CHEQUE," +
				        "    REC.RECIBO," +
				        "    TIT.DTA_VENCIMENTO," +
				        "    TIT.TITULO," +
				        "    TIT.DUPLICATA," +
				        "    TIT.TIPO," +
				        "    TIT.STATUS," +
				        "    CON.TIPO_PAGTO," +
				        "    TIT.OPERACAO," +
				        "    VP.CONTATO";

            // Ordering is emitted only standalone. CalculoPagamentosPendentesItem processes the
            // payments in this order when tracking the due date.
            if (!isJoined)
            {
                Sql += "  ORDER BY" +
				        "        PAG.EMPRESA," +
				        "        PAG.REVENDA," +
				        "        PAG.PROPOSTA," +
				        "        PAG.NEGOCIACAO," +
				        "        PAG.NUMERO_PAGAMENTO";
            }

            return Sql;
        }
        #endregion

        #region Métodos Publicos

        /// <summary>
        /// Obtém as informações das propostas com pagamentos pendentes
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public List<VeiPropostaPagPendenteModel> ObterListaPropostaPagPendente(VeiParametrosPropostaPagPendenteModel parametros)
        {
            string Sql;
            //Declaração de variáveis
            string sqlConsultaPropostaPagPendente = SqlConsultaPropostaPagPendente(parametros);

            //Montando o Sql       
            Sql = SqlPropostaPagPendente(sqlConsultaPropostaPagPendente, false);
            // The filter model doubles as the parameter object, so :Empresa, :Revenda, :Cliente,
            // :NomeCliente, :DataInicial and :DataFinal are read from its properties.
            var itensPropostaPagPendente = DbContext.ObterLista<VeiPropostaPagPendenteModel>(Sql, parametros);

            // An empty result raises an exception instead of returning an empty list.
            if (!itensPropostaPagPendente.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }

            // Each proposal triggers its own payments query, so the number of queries grows with
            // the number of rows.
            foreach (var itemPropostaPagPendente in itensPropostaPagPendente)
            {
                // Passing false skips the payment-date lookup. The calculation adds onto the
                // item's ValPago and ValPagar and returns the accumulated values.
                var calculoPropostaPagPend = CalculoPagamentosPendentesItem(itemPropostaPagPendente, false);
                itemPropostaPagPendente.ValPago = calculoPropostaPagPend.ValPago;
                itemPropostaPagPendente.ValPagar = calculoPropostaPagPend.ValPagar;
                itemPropostaPagPendente.ValDif = calculoPropostaPagPend.ValDif;
                itemPropostaPagPendente.DtaVencimento = calculoPropostaPagPend.DtaVencimento;
            }

            return itensPropostaPagPendente;
        }

        /// <summary>
        /// Obtém as informações das propostas com pagamentos pendentes para o relatório
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public List<VeiPropostaPagPendenteRelatorioModel> ObterListaPropostaPagPendenteRelatorio(VeiParametrosPropostaPagPendenteModel parametros, int opcaoImpressao)
        {
            string Sql;
            // Print options 1 and 2 join the payments, giving one row per payment. Any other value
            // keeps one row per proposal.
            bool joinPagto = false;

            if (opcaoImpressao == 1 || opcaoImpressao == 2)
            {
                joinPagto = true;
            }

            //Declaração de variáveis
            string sqlConsultaPropostaPagPendente = SqlConsultaPropostaPagPendente(parametros);

            //Validando filtros de status
            if (opcaoImpressao == 1)
            {
                // PGP exists only because option 1 also set joinPagto. Filtering it in the WHERE
                // drops proposals that have no payment in those statuses, despite the LEFT JOIN.
                sqlConsultaPropostaPagPendente += "  AND PGP.STATUS IN ('EM','PP')";
            }

            //Montando o Sql       
            Sql = SqlPropostaPagPendente(sqlConsultaPropostaPagPendente, joinPagto);
            var itensPropostaPagPendente = DbContext.ObterLista<VeiPropostaPagPendenteRelatorioModel>(Sql, parametros);

            // Holds the proposal number of the previous row. Starting at 0 makes the first row
            // trigger a calculation.
            int vnProposta = 0;
            VeiCalculoPropostaPagPendenteModel relatorioPagamento = null;
            VeiPagamentosPendentesProposta linhaPagamento = null;
            foreach (var itemPropostaPagPendente in itensPropostaPagPendente)
            {
                // The calculation runs once per proposal, on its first row. Passing opcaoImpressao
                // makes option 1 restrict the payments to the same statuses.
                if (vnProposta != itemPropostaPagPendente.Proposta)
                {
                    relatorioPagamento = CalculoPagamentosPendentesItem(itemPropostaPagPendente, true, opcaoImpressao);
                }

                if (relatorioPagamento != null)
                {
                    //Update Propostas
                    if (vnProposta != itemPropostaPagPendente.Proposta)
                    {
                        // Totals go only on the first row of each proposal, so later rows of the
                        // same proposal keep their loaded values.
                        itemPropostaPagPendente.ValPago = relatorioPagamento.ValPago;
                        itemPropostaPagPendente.ValPagar = relatorioPagamento.ValPagar;
                        itemPropostaPagPendente.ValDif = relatorioPagamento.ValDif;
                        // Formatted as dd/MM/yyyy, or empty when no due date was found.
                        itemPropostaPagPendente.DtaVencimentoProposta = relatorioPagamento.DtaVencimento.HasValue ? relatorioPagamento.DtaVencimento.Value.ToString("dd/MM/yyyy") : "";
                        itemPropostaPagPendente.GroupExpressionImprimirPagamentos = !joinPagto;
                    }

                    //Update pagamento;
                    if (joinPagto)
                        linhaPagamento = relatorioPagamento.Pagamentos.SingleOrDefault(x => x.NumeroPagamento == itemPropostaPagPendente.NumeroPagamento);

                    // The row is matched to the calculated payment by NumeroPagamento. The match
                    // is null when the row has no payment, and SingleOrDefault throws if two
                    // payments of the proposal share a number.
                    if (linhaPagamento != null && joinPagto)
                    {
                        itemPropostaPagPendente.Identificacao = linhaPagamento.Identificacao;
                        itemPropostaPagPendente.DesPagamento = linhaPagamento.DesPagamento;
                        itemPropostaPagPendente.Tipo = linhaPagamento.Tipo;
                        itemPropostaPagPendente.ValPagamento = linhaPagamento.ValPagamento;
                        itemPropostaPagPendente.DtaVencimentoPagamento = linhaPagamento.DtaVencimento.HasValue ?
                            linhaPagamento.DtaVencimento.Value.ToString("dd/MM/yyyy") : "";
                        itemPropostaPagPendente.Status = linhaPagamento.Status;
                    }
                }

                // Recorded after processing, so the next row can tell whether it starts a new
                // proposal.
                vnProposta = itemPropostaPagPendente.Proposta;
            }

            return itensPropostaPagPendente;
        }

        /// <summary>
        /// Obtém uma proposta pendente
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="proposta"></param>
        /// <returns></returns>
        public VeiPropostaPagPendenteItemModel ObterPropostaPagamentoPendente(int empresa, int revenda, int proposta)
        {
            string Sql;
            // Repeats the base WHERE conditions and adds the proposal number, narrowing the result
            // to one proposal.
            string sqlConsultaPropostaPagPendente = @" AND PRO.EMPRESA = :Empresa
	                                AND PRO.REVENDA = :Revenda
                                    AND PRO.PROPOSTA = :Proposta";

            //Montando o Sql
            Sql = SqlPropostaPagPendente(sqlConsultaPropostaPagPendente, false);
            // Obter returns a single model, and a null result is reported as not found below.
            var itensPropostaPagPendente = DbContext.Obter<VeiPropostaPagPendenteItemModel>(Sql, new { Empresa = empresa, Revenda = revenda, Proposta = proposta });

            if (itensPropostaPagPendente == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }

            // Passing true enables the payment-date lookup, and the calculated payment list is
            // attached to the result.
            var calculoPropostaPagPend = CalculoPagamentosPendentesItem(itensPropostaPagPendente, true);
            itensPropostaPagPendente.ValPago = calculoPropostaPagPend.ValPago;
            itensPropostaPagPendente.ValPagar = calculoPropostaPagPend.ValPagar;
            itensPropostaPagPendente.ValDif = calculoPropostaPagPend.ValDif;
            itensPropostaPagPendente.DtaVencimento = calculoPropostaPagPend.DtaVencimento;
            itensPropostaPagPendente.Pagamentos = calculoPropostaPagPend.Pagamentos;

            return itensPropostaPagPendente;
        }

        /// <summary>
        /// Calcula os pagamentos para proposta.
        /// </summary>
        /// <param name="itemPropostaPagPendente"></param>
        /// <param name="updatePagamentosProps"></param>
        /// <returns></returns>
        private VeiCalculoPropostaPagPendenteModel CalculoPagamentosPendentesItem(VeiPropostaPagPendenteModel itemPropostaPagPendente, bool updatePagamentosProps = false, int opcaoImpressao = 0)
        {
            string Sql;
            //Carrega as condições da consulta
            string sqlconsulta = "";

            // Only print option 1 restricts the payments, to titles in status EM or PP.
            if (opcaoImpressao == 1)
            {
                sqlconsulta = "  AND TIT.STATUS IN ('EM','PP')";
            }
            //Montando o Sql
            Sql = SqlPagamentosPendentesProposta(sqlconsulta, false);
            // The anonymous object's property names supply :Empresa, :Revenda, :Proposta and
            // :Negociacao, with Negociacao taken from the proposal's final negotiation.
            var pagamentos = DbContext.ObterLista<VeiPagamentosPendentesProposta>(Sql, new
            {
                itemPropostaPagPendente.Empresa,
                itemPropostaPagPendente.Revenda,
                itemPropostaPagPendente.Proposta,
                Negociacao = itemPropostaPagPendente.NegociacaoFinal
            });
            // Stays 0 when no payment qualifies. Together with vCliente it feeds the title-status
            // lookup for negative payments below.
            long vOperacao = 0;
            int vCliente = 0;
            //Verifica e atribui os valores de negociação finais e operações dos pagamentos
            foreach (var x in pagamentos)
            {
                // Keeps the operation of the last payment that has one and whose TipoPagto is not
                // 65. A null TipoPagto also counts as "not 65".
                if (x.Operacao.HasValue && ((int?)x.TipoPagto == 65) == false)
                { 
                    vOperacao = x.Operacao.Value;
                }
                // Keeps the last non-null client among the payments.
                if (x.Cliente != null)
                {
                    vCliente = x.Cliente.Value;
                }
            }

            FinTituloModulo finTituloModulo = new FinTituloModulo();
            DateTime? menorDtaVencimento = null;
            bool existeDtVencimentoFuturo = false;
            //Calculando os valores totalizadores da lista de pagamento, considerando que a lista já está ordenada por numero de parcelas.
            foreach (var x in pagamentos)
            {
                //Validando item de adiantamento
                if (x.Tipo == "AD" && x.Status == "PT" && x.ValPagamento > 0 ||
                   (int?)x.TipoPagto == 68 && x.ValPagamento > 0 ||
                   x.Tipo == "CR" && x.Status == "PT" && x.ValPagamento > 0)
                {
                    // The full value counts as both paid and due, so it adds nothing to the
                    // difference. For example, AD/PT of 500 adds 500 to each total, and this row's
                    // ValDif is left untouched.
                    itemPropostaPagPendente.ValPago += x.ValPagamento;
                    itemPropostaPagPendente.ValPagar += x.ValPagamento;

                    // Reached only for TipoPagto 68 rows that are neither CR nor PT, and only when
                    // the caller asked for payment details. It reads Contato.Value, which throws
                    // if Contato is null.
                    if (updatePagamentosProps && (int?)x.TipoPagto == 68 && x.Tipo != "CR" && x.Status != "PT")
                    {
                        x.DtaPagamento = finTituloModulo.ObterDtaEmissaoPorContatoFatMovCapa(x.Empresa, x.Revenda, x.Contato.Value, "CX");
                    }
                }
                else
                {
                    // Otherwise paid grows by what the title received and due by the payment
                    // value. With a value of 1000 and 400 received, the row's ValDif is 600.
                    itemPropostaPagPendente.ValPago += x.ValPago;
                    itemPropostaPagPendente.ValPagar += x.ValPagamento;
                    x.ValDif = x.ValPagamento - x.ValPago;
                }

                //Parcelas que tenha o maior vencimento.
                //Caso existir algum boleto futurista, já irá marcar como sendo True para saber a data futura do próximo boleto a vencer.
                if (menorDtaVencimento == null && x.DtaVencimento != null || x.DtaVencimento > menorDtaVencimento)
                {
                    // Working through the payments in order, the stored date moves up to each
                    // later due date until one at or after now is stored. The flag then freezes
                    // it. For example, with 10 Jan, 10 Feb and 10 Mar and today 20 Feb, the result
                    // is 10 Mar. If every date is past, the result is the latest one.
                    if (existeDtVencimentoFuturo == false)
                    {
                        menorDtaVencimento = x.DtaVencimento.Value;

                        // DateTime.Now includes the time of day, so a due date of today at
                        // midnight is already earlier than now.
                        if (menorDtaVencimento >= DateTime.Now)
                            existeDtVencimentoFuturo = true;
                    }
                }

                // For a negative TipoPagto 65 payment, the title is looked up by the remembered
                // client and operation and the absolute value. For example, -200 is searched as
                // 200 with "AD".
                if (x.ValPagamento < 0 && ((int?)x.TipoPagto == 65) == true)
                {
                    bool baixado = finTituloModulo.ObterStatusPorOperacaoValTitulo(
                        x.Empresa, 
                        x.Revenda, 
                        vCliente, 
                        vOperacao, 
                        (x.ValPagamento * -1), "AD") == "PT";

                    // When that title is in status PT, adding the negative value lowers the row's
                    // and the proposal's paid amounts by 200, and subtracting it raises the row's
                    // ValDif by 200.
                    if (baixado)
                    {
                        x.ValPago += x.ValPagamento;
                        x.ValDif -= x.ValPagamento;
                        itemPropostaPagPendente.ValPago += x.ValPagamento;
                    }
                }
            }

            // ValDif is recomputed from the accumulated totals. Because the totals were added onto
            // the item, any values it held before the call are included.
            return new VeiCalculoPropostaPagPendenteModel()
            {
                ValPago = itemPropostaPagPendente.ValPago,
                ValPagar = itemPropostaPagPendente.ValPagar,
                ValDif = (itemPropostaPagPendente.ValPagar - itemPropostaPagPendente.ValPago),
                DtaVencimento = menorDtaVencimento,
                Pagamentos = pagamentos
            };
        }

        /// <summary>
        /// Obtém o objeto contento as informações de filtros do grid.
        /// </summary>
        /// <param name="usuario"></param>
        /// <returns></returns>
        public VeiConfiguracaoPropostaPagPendenteModel ObterConfiguracao(int usuario)
        {
            // Exposes only function 284, the same function that decides in
            // SqlConsultaPropostaPagPendente whether the user's company/branch list is honored.
            return new VeiConfiguracaoPropostaPagPendenteModel()
            {
                FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(usuario, new int[] { 284 })
            };
        }

        #endregion
    }
}
