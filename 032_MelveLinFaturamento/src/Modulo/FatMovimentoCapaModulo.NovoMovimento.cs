/*
 * Reads, checks, inserts, updates and deletes invoice header rows in FAT_MOVIMENTO_CAPA, each row
 * keyed by company, branch, invoice number, series, transaction type and counter. Every method
 * builds its own SQL and sends it through the shared DbContext, binding values by name from an
 * anonymous object or a model whose property names match the placeholders. NovoMovimentoCapa
 * chains the others: ConsultaNotaFiscalExiste picks or rejects the counter, ValidaDatas screens
 * the date strings, and only then is the INSERT built. DeletaFatMovimentoCapa reads the row before
 * deleting it so _funcoesGerais can log the old values, and on failure it rolls back the caller's
 * transaction.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Globalization;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// Deletes the header only when all six key columns and the status match, so a row whose
        /// status has moved on is left in place. The result is the int DbContext.Execute returns,
        /// which NovoMovimentoCapa treats as success when it is above zero.
        /// </summary>
        public int DeletaRegistroFatMovimentoCapaEmAberto(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, char status, DbTransaction transaction = null)
        {
            // Placeholders are lower-case here because they bind to the property names of the
            // anonymous object below, which take the parameter names; renaming a parameter breaks
            // the binding.
            var query = @"DELETE FROM FAT_MOVIMENTO_CAPA
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                           AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                           AND TIPO_TRANSACAO = :tipoTransacao
                           AND CONTADOR = :contador
                           AND STATUS = :status";

            // The optional transaction is passed through, so the delete commits or rolls back with
            // the caller's other work.
            return DbContext.Execute(query, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, status }, transaction);

        }

        /// <summary>
        /// Deletes every row matching the six key columns whatever its status, writes a change-log
        /// entry, and turns any failure into a PreconditionFailed error. refNF only shapes that
        /// error text; it never affects the SQL.
        /// </summary>
        public void DeletaFatMovimentoCapa(DeletaFatMovimentoCapaModel dadosNota, IDbTransaction transaction = null, InformacoesSaidaVeiculosResult refNF = null)
        {
            // Reads the row before the DELETE and inside the same transaction, so the log below
            // can record what was removed; once the DELETE has run, the row could no longer be
            // read.
            FatMovimentoCapaDadosModel dadosAntigos = RetornaFatMovimentoCapa(dadosNota.Empresa, dadosNota.Revenda, dadosNota.NumeroNotaFiscal, dadosNota.SerieNotaFiscal, dadosNota.TipoTransacao, dadosNota.Contador, transaction);
            // The placeholders use PascalCase because they bind straight to the properties of
            // dadosNota, not to an anonymous object.
            var query = @"DELETE FROM FAT_MOVIMENTO_CAPA 
                            WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda 
                            AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal 
                            AND SERIE_NOTA_FISCAL = :SerieNotaFiscal 
                            AND TIPO_TRANSACAO = :TipoTransacao
                            AND CONTADOR = :Contador";

            // Both the delete and the log write are covered, so a failure in either one ends in
            // the rollback below.
            try
            {
                // The row count from Execute is discarded, so a key that matches nothing still
                // goes on to write the log entry.
                DbContext.Execute(query, dadosNota, transaction);
                // The old row is passed as both arguments of the log call, and the record key is
                // the six key values joined by hyphens in key order, for example 1-2-1234-1-E-3
                // for company 1, branch 2, note 1234, series 1, type E and counter 3.
                _funcoesGerais.GravaLogAlteracao(dadosNota.Empresa, dadosNota.Revenda, "E", "FAT_MOVIMENTO_CAPA", $"{dadosNota.Empresa}-{dadosNota.Revenda}-{dadosNota.NumeroNotaFiscal}-{dadosNota.SerieNotaFiscal}-{dadosNota.TipoTransacao}-{dadosNota.Contador}", dadosAntigos, dadosAntigos, transaction);

            }
            catch (Exception _)
            {
                // The caller's transaction is rolled back here, so any earlier work in it is lost
                // too. Callers must not try to commit that transaction after this method throws.
                DbContext.RollbackTransaction(transaction);
                // Every failure gets the same message saying the note is referenced, and the
                // caught exception is dropped. When refNF is given, the message adds its number,
                // series, counter and transaction; otherwise that part is an empty string.
                throw new BeltaroException($@"A nota: {dadosNota.NumeroNotaFiscal}, série: {dadosNota.SerieNotaFiscal}, contador: {dadosNota.Contador}, e transação: {dadosNota.TipoTransacao}, já está sendo referenciada
										{(refNF != null ? $@"através da nota: Número da nota fiscal: {refNF.RefNumero}, série: {refNF.RefSerie}, contador: {refNF.RefContador}, transação: {refNF.RefTransacao}" : "")}", httpStatusCode: System.Net.HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Looks up the invoice number by the full six-column key and returns it as a long. It
        /// takes no transaction, so it cannot see rows that another open transaction has not yet
        /// committed.
        /// </summary>
        public long ConsultaNumeroNotaFiscalExiste(int empresa, int revenda, string tipoTransacao, long numeroNotaFiscal, string serieNotaFiscal, int contador)
        {
            try
            {
                // Selecting the key column itself makes any row that is found echo back the number
                // that was passed in.
                var query = @"select NUMERO_NOTA_FISCAL
                               from FAT_MOVIMENTO_CAPA
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and TIPO_TRANSACAO = :tipoTransacao
                                and NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                                and SERIE_NOTA_FISCAL = :serieNotaFiscal
                                and CONTADOR = :contador";

                // What comes back when no row matches depends on how ObterScalar<long> handles an
                // empty result.
                return DbContext.ObterScalar<long>(query, new { empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador });
            }
            catch (Exception ex)
            {
                // Only the message of the inner exception is kept, prefixed with this method's
                // name, so its type and stack trace are lost.
                throw new BeltaroException
                    (String.Format("Erro no método [{0}]. [{1}]",
                              nameof(ConsultaNumeroNotaFiscalExiste),
                              ex.Message));
            }
        }

        /// <summary>
        /// Finds an existing header for company, branch, type, number and series, and returns the
        /// number together with the highest counter. NovoMovimentoCapa reads a null result as "no
        /// such note yet".
        /// </summary>
        public ConsultaNotaFiscalResponseModel ConsultaNotaFiscalExiste(NotasDespesasCapaModel parametros)
        {
            try
            {
                // Because the WHERE clause fixes NUMERO_NOTA_FISCAL, the GROUP BY below yields at
                // most one row. For example, counters 1, 2 and 3 on note 1234 give NroNotaFiscal
                // 1234 and Contador 3.
                var query = @$"select NUMERO_NOTA_FISCAL NroNotaFiscal,
                                    MAX(CONTADOR) Contador
                               from FAT_MOVIMENTO_CAPA
                              where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and TIPO_TRANSACAO = :TipoTransacao
                                and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                and SERIE_NOTA_FISCAL = :SerieNotaFiscal";
                // The counter filter is added only when the caller supplies one. With Contador 2,
                // the same note returns Contador 2 only if that exact row exists, and null
                // otherwise.
                if (parametros.Contador != null)
                {
                    // The leading space keeps the appended clause apart from the preceding SQL
                    // text.
                    query += " and CONTADOR = :Contador";
                }
                // GROUP BY must come last and is always appended, because MAX(CONTADOR) sits next
                // to a non-aggregated column.
                query += " group by NUMERO_NOTA_FISCAL";

                // parametros is bound by property name, so an Empresa, Revenda, TipoTransacao,
                // NumeroNotaFiscal, SerieNotaFiscal and (when used) Contador property must exist
                // on it.
                return DbContext.Obter<ConsultaNotaFiscalResponseModel>(query, parametros);
            }
            catch (Exception ex)
            {
                throw new BeltaroException
                    (String.Format("Erro no método [{0}]. [{1}]",
                              nameof(ConsultaNotaFiscalExiste),
                              ex.Message));
            }
        }

        /// <summary>
        /// Returns one header for company, branch, type, number and series regardless of counter,
        /// along with the free-description number from FAT_MOVIMENTO_DESC_LIVRE. The order by
        /// CONTADOR desc puts the highest counter first, which is the row returned if Obter takes
        /// the first row.
        /// </summary>
        public FatMovimentoCapaDadosModel ConsultaNumeroNotaFiscalExisteBelrorix(int empresa, int revenda, string tipoTransacao, long numeroNotaFiscal, string serieNotaFiscal, IDbTransaction transaction = null)
        {
            // NumeroNotaFiscal comes from the joined description table, not from the header.
            // Thanks to the left join and coalesce, a header with no matching description row
            // still comes back, but with NumeroNotaFiscal -1.
            var query = @"select
	                        fmc.EMPRESA Empresa,
	                        fmc.REVENDA Revenda,
	                        coalesce(fmdl.NUMERO_NOTA_FISCAL, -1) NumeroNotaFiscal,
	                        fmc.SERIE_NOTA_FISCAL SerieNotaFiscal,
	                        fmc.TIPO_TRANSACAO TipoTransacao,
	                        fmc.CONTADOR Contador,
	                        fmc.NFE_CHAVE_ACESSO NfeChaveAcesso,
	                        fmc.USUARIO Usuario,
	                        fmc.TOT_NOTA_FISCAL TotNotaFiscal,
	                        fmc.FATOPERACAO Fatoperacao,
	                        fmc.COD_MODELO_NF_USOFISCAL CodModeloNfUsofiscal,
                            fmc.ORIGEM Origem,
                            fmc.OPERACAO Operacao,
                            fmc.FATOPERACAO Fatoperacao,
                            fmc.FATOPERACAO_ORIGINAL FatoperacaoOriginal,
                            fmc.CLIENTE Cliente,
                            fmc.STATUS Status
                        from
	                        FAT_MOVIMENTO_CAPA fmc
                        left join FAT_MOVIMENTO_DESC_LIVRE fmdl
	                        on (fmc.EMPRESA = fmdl.EMPRESA
		                        and fmc.REVENDA = fmdl.REVENDA
		                        and fmc.NUMERO_NOTA_FISCAL = fmdl.NUMERO_NOTA_FISCAL
		                        and fmc.SERIE_NOTA_FISCAL = fmdl.SERIE_NOTA_FISCAL
		                        and fmc.TIPO_TRANSACAO = fmdl.TIPO_TRANSACAO
		                        and fmc.CONTADOR = fmdl.CONTADOR)
                        where
	                        fmc.EMPRESA = :empresa
	                        and fmc.REVENDA = :revenda
	                        and fmc.TIPO_TRANSACAO = :tipoTransacao
	                        and fmc.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
	                        and fmc.SERIE_NOTA_FISCAL = :serieNotaFiscal
                        order by fmc.CONTADOR desc";

            // Runs inside the caller's transaction when one is given, so it sees rows the caller
            // has written but not yet committed.
            return DbContext.Obter<FatMovimentoCapaDadosModel>(query, new { empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal }, transaction);
        }

        /// <summary>
        /// A coarse pre-check only: each date string must contain a '-' or a '/'. Real parsing
        /// happens later in NovoMovimentoCapa, so a string such as abc-def passes here and fails
        /// there, inside its try block.
        /// </summary>
        private void ValidaDatas(NotasDespesasCapaModel parametroEntrada)
        {

            // DataEntradaSaida is required. Calling Contains assumes it is non-null, and a value
            // with no separator, such as eight bare digits, is rejected with BadRequest.
            if (!parametroEntrada.DataEntradaSaida.Contains('-') && !parametroEntrada.DataEntradaSaida.Contains('/'))
            {
                throw new BeltaroException("Campo 'DataEntradaSaida', com data inválida.", null, System.Net.HttpStatusCode.BadRequest);
            }

            // DataDocumento gets the same rule as DataEntradaSaida.
            if (!parametroEntrada.DataDocumento.Contains('-') && !parametroEntrada.DataDocumento.Contains('/'))
            {
                throw new BeltaroException("Campo 'DataDocumento', com data inválida.", null, System.Net.HttpStatusCode.BadRequest);
            }

            // DataProcessamento is optional: null or empty skips the check, and NovoMovimentoCapa
            // then omits its column from the INSERT.
            if (!String.IsNullOrEmpty(parametroEntrada.DataProcessamento) && !parametroEntrada.DataProcessamento.Contains('-') && !parametroEntrada.DataProcessamento.Contains('/'))
            {
                throw new BeltaroException("Campo 'DataProcessamento', com data inválida.", null, System.Net.HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Inserts a new expense-note header from the request model and returns a status message.
        /// The counter is chosen or rejected first, the dates are then checked, and finally the SQL
        /// is built, with the dates as literals and everything else as bound parameters. It runs
        /// without a transaction.
        /// </summary>
        public string NovoMovimentoCapa(NotasDespesasCapaModel notasDespesasCapaModel)
        {
            // Runs before the date checks and outside the try, so the BeltaroExceptions thrown
            // here and by ValidaDatas reach the caller as they are, not wrapped as write errors.
            var vConsultaNota = ConsultaNotaFiscalExiste(notasDespesasCapaModel);
            // With the note already present and no counter given, the next counter is taken. For
            // example, a highest counter of 3 makes this row's Contador 4.
            if (vConsultaNota != null && !notasDespesasCapaModel.Contador.HasValue)
            {
                // The prefix increment also changes vConsultaNota.Contador, so both the response
                // object and the model hold the new value.
                notasDespesasCapaModel.Contador = ++vConsultaNota.Contador;
            }
            else if (vConsultaNota != null && vConsultaNota.NroNotaFiscal > 0)
            {
                // Reached only when a counter was supplied and ConsultaNotaFiscalExiste found that
                // exact counter row with a positive number, meaning the insert would duplicate it.
                // When nothing is found, the supplied Contador, null included, is used as it is.
                throw new BeltaroException("Nota Fiscal já cadastrada, execute o processo de Notas Fiscais Destinadas.", null, System.Net.HttpStatusCode.BadRequest);
            }

            // The dates are checked after the counter is set, so a rejected request may still have
            // changed notasDespesasCapaModel.Contador.
            ValidaDatas(notasDespesasCapaModel);

            // The pt-BR culture parses day-first, so a string like 05/03 followed by a year is
            // read as day 5 of month 3.
            var cult = new CultureInfo("pt-BR");
            // Any database that is not Oracle is treated as SQL Server. This choice only decides
            // how CNPUtils.DataHoraPSql writes the date literals below.
            TipoBanco _tipoBanco = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

            try
            {
                // A parse failure here is caught below and reported as a BadRequest write error,
                // covering strings that passed ValidaDatas but are not dates.
                var dataEntradaSaida = DateTime.Parse(notasDespesasCapaModel.DataEntradaSaida, cult);
                var dataDocumento = DateTime.Parse(notasDespesasCapaModel.DataDocumento, cult);
                // The column list and the VALUES list are built in matching pieces. Each optional
                // piece is added under the same condition in both lists, so the columns and values
                // stay paired by position.
                var query = $@"INSERT INTO FAT_MOVIMENTO_CAPA (
                                                            EMPRESA,
                                                            REVENDA,
                                                            TIPO_TRANSACAO,
                                                            NUMERO_NOTA_FISCAL,
                                                            SERIE_NOTA_FISCAL,
                                                            CONTADOR,
                                                            DTA_ENTRADA_SAIDA,
                                                            DTA_DOCUMENTO,
                                                            CLIENTE,
                                                            DEPARTAMENTO,
                                                            COD_MODELO_NF_USOFISCAL,
                                                            TOT_NOTA_FISCAL,
                                                            STATUS,
                                                            MODALIDADE,
                                                            VIA_TRANSPORTE,
                                                            REVENDA_PROCESSO,
                                                            CAIXA,
                                                            USUARIO,
                                                            CANCELAR,
                                                            TOT_MERCADORIA,
                                                            VAL_BASE_IPI,
                                                            TOT_IPI,
                                                            VAL_BASE_ICMS,
                                                            VAL_ICMS,
                                                            VAL_ISENTO,
                                                            VAL_OUTROS_ICMS,
                                                            VALDESCONTO,
                                                            VALDESCONTO_MO,
                                                            VAL_BASE_ISS,
                                                            VAL_ISS,
                                                            VAL_FRETE_PF,
                                                            VAL_BASE_ICM_RETIDO,
                                                            VAL_ICMS_RETIDO,
                                                            VAL_BASE_ISSQN_RETIDO,
                                                            VAL_ISS_RETIDO,
                                                            SOMA_ICMS_RETIDO,
                                                            VAL_BASE_PIS,
                                                            VAL_PIS,
                                                            VAL_BASE_COFINS,
                                                            VAL_COFINS,
                                                            VAL_BASE_PIS_SUBTRIBUTA,
                                                            VAL_PIS_SUBST_TRIBUTARIA,
                                                            VAL_BASE_COFINS_SUBTRIBUTA,
                                                            VAL_COFINS_SUBST_TRIBUTA,
                                                            INTEGRACAO_LIVRO_FISCAL,
                                                            INTEGRA_SPED_PIS_COFINS,
                                                            DIFERENCIAL_ICMS,
                                                            VAL_IMPOSTO_RENDA,
                                                            PCT_IRRF,
                                                            CODIGO_DARF,
                                                            VAL_INSS_RETIDO,
                                                            TOT_QUANTIDADES,
                                                            TOT_SERVICOS,
                                                            ORIGEM,
                                                            VAL_BASE_PCC,
                                                            VAL_CSLL,
                                                            PREVISAO,
                                                            NRO_PROCESSO,
                                                            CFPS,
                                                            DIFERENCA_ICMS_REDUZIDO,
                                                            CHASSI,
                                                            EH_NOTA_CONHEC,";

                // DTA_PROCESSAMENTO goes between EH_NOTA_CONHEC and UF_CLIENTE. Its value is added
                // at the same point in the VALUES list further down, so these two checks must stay
                // identical.
                if (!String.IsNullOrEmpty(notasDespesasCapaModel.DataProcessamento))
                {
                    query += @"                                  DTA_PROCESSAMENTO, ";
                }

                // The dates are written into the SQL text as literals from CNPUtils.DataHoraPSql,
                // not as bind parameters. Their format therefore follows _tipoBanco, while every
                // other value is bound by name from the model.
                query += $@"                                      UF_CLIENTE,
                                                            BC_OPER_PROPRIA,
                                                            VAL_ICMS_OPER_PROPRIA,
                                                            BASE_ICMS_AUX_OUTROS,
                                                            VALOR_ICMS_AUX_OUTROS,
                                                            SOMOU_IMPOSTOS_TOTNF,
                                                            NFE_CHAVE_ACESSO,
                                                            NFSE_CHAVE_ACESSO,
                                                            NF_DESPESA_ABATEU_ISSQN,
                                                            NF_DESPESA_VAL_LIQUIDO,
                                                            TIPO_NF_DESPESA,
                                                            COD_RETENCAO_RECEITA_FEDERAL,
                                                            COD_RET_RECEITA_FEDERAL_IR,
                                                            VAL_DEDUCAO,
                                                            VAL_FRETE,
                                                            VAL_SEGURO,
                                                            INTEGRADO_API
                                                            )
                                                   VALUES (
                                                            :Empresa,
                                                            :Revenda,
                                                            :TipoTransacao,
                                                            :NumeroNotaFiscal,
                                                            :SerieNotaFiscal,
                                                            :Contador,
                                                            {CNPUtils.DataHoraPSql(dataEntradaSaida, _tipoBanco)}, 
                                                            {CNPUtils.DataHoraPSql(dataDocumento, _tipoBanco)}, 
                                                            :Cliente,
                                                            :Departamento,
                                                            :CodModeloNfUsoFiscal,
                                                            :TotalNotaFiscal,
                                                            :Status,
                                                            :Modalidade,
                                                            :ViaTransporte,
                                                            :RevendaProcesso,
                                                            :Caixa,
                                                            :Usuario,
                                                            :Cancelar,
                                                            :TotalMercadoria,
                                                            :ValorBaseIpi,
                                                            :TotalIpi,
                                                            :ValorBaseIcms,
                                                            :ValorIcms,
                                                            :ValorIsento,
                                                            :ValorOutrosIcms,
                                                            :ValorDesconto,
                                                            :ValorDescontoMo,
                                                            :ValorBaseIss,
                                                            :ValorIss,
                                                            :ValorFretePf,
                                                            :ValorBaseIcmsRetido,
                                                            :ValorIcmsRetido,
                                                            :ValorBaseIssqnRetido,
                                                            :ValorIssRetido,
                                                            :SomaIcmsRetido,
                                                            :ValorBasePis,
                                                            :ValorPis,
                                                            :ValorBaseCofins,
                                                            :ValorCofins,
                                                            :ValorBasePisSubtributa,
                                                            :ValorPisSubstTributaria,
                                                            :ValorBaseConfinsSubTributa,
                                                            :ValorCofinsSubstTributa,
                                                            :IntegracaoLivroFiscal,
                                                            :IntegraSpedPisConfins,
                                                            :DiferencialIcms,
                                                            :ValorImpostoRenda,
                                                            :AliqImpostoRenda,
                                                            :CodigoDarf,
                                                            :ValorInssRetido,
                                                            :TotalQuantidades,
                                                            :TotalServicos,
                                                            :Origem,
                                                            :ValorBasePcc,
                                                            :ValorCsll,
                                                            :Previsao,
                                                            :NroProcesso,
                                                            :Cfps,
                                                            :DiferencaIcmsReduzido,
                                                            :Chassi,
                                                            :EhNotaConhec,";

                // The same test as for the column name. If only one of the two were added, the
                // column and value counts would differ and the INSERT would fail.
                if (!String.IsNullOrEmpty(notasDespesasCapaModel.DataProcessamento))
                {
                    // Parsed only here, inside the branch, so an empty DataProcessamento is never
                    // handed to DateTime.Parse.
                    var dataProcessamento = DateTime.Parse(notasDespesasCapaModel.DataProcessamento, cult);
                    query += $@" {CNPUtils.DataHoraPSql(dataProcessamento, _tipoBanco)}, ";
                }

                // The closing value for INTEGRADO_API is the fixed literal 'S', so every header
                // written by this method carries that marker no matter what the model holds.
                query += @"                                  :UFCliente,
                                                            :BcOperPropria,
                                                            :ValorIcmsOperPropria,
                                                            :BaseIcmsAuxOutros,
                                                            :ValorIcmsAuxOutros,
                                                            :SomouImpostosTotalNf,
                                                            :NfeChaveAcesso,
                                                            :NfseChaveAcesso,
                                                            :NfDespesaAbateuIssqn,
                                                            :NfDespesaValorLiquido,
                                                            :TipoNfDespesa,
                                                            :CodigoRetencaoReceitaFederal,
                                                            :CodigoRetencaoReceitaFederalIr,
                                                            :ValorDeducao,
                                                            :ValorFrete,
                                                            :ValorSeguro,
                                                            'S'
                                                           )";

                // A positive result from Execute yields the success message; a zero result returns
                // the "not processed" text instead of throwing.
                return DbContext.Execute(query, notasDespesasCapaModel) > 0 ? "Nota Fiscal processada." : "Nota Fiscal Não processada";
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including a parse error or a database error,
                // becomes a BadRequest. The full exception text, stack trace included, goes into
                // the message via ex's ToString.
                throw new BeltaroException($"Erro ao gravar capa da nota fiscal: {ex}", null, System.Net.HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Inserts a complete header from an inventory-adjustment model inside the caller's
        /// transaction and returns the int from Execute. Unlike NovoMovimentoCapa, it does no
        /// existence check and no counter calculation, so the caller must supply a unique key.
        /// </summary>
        public int InsereAtuInventarioFatMovimentoCapa(FatMovimentoCapaDadosModel notasAtuInventario, IDbTransaction transaction = null)
        {
            // Interpolated into the SQL as a quoted literal, so STATUS_TABELA_BITRIBUTACAO is
            // always 'F' for rows from this method.
            char _statusTabelaBi = 'F';
            // Here every date, DtaEntradaSaida, DtaDocumento, DtaCancelamentoNota and
            // DtaProcessamento included, is bound as a parameter from the model rather than
            // written as text. No database-type branching is needed, and nulls pass straight
            // through.
            var query = $@" INSERT INTO FAT_MOVIMENTO_CAPA (
                                                           EMPRESA,            
                                                           REVENDA,            
                                                           TIPO_TRANSACAO,
                                                           NUMERO_NOTA_FISCAL,
                                                           SERIE_NOTA_FISCAL,
                                                           CONTADOR,
                                                           DTA_ENTRADA_SAIDA,
                                                           DTA_DOCUMENTO,
                                                           MODALIDADE,
                                                           STATUS,
                                                           VIA_TRANSPORTE,
                                                           FATOPERACAO,
                                                           CAIXA,
                                                           CLIENTE,
                                                           DEPARTAMENTO,
                                                           OPERACAO,
                                                           FONTE,
                                                           USUARIO,
                                                           MOTIVO,
                                                           CONTATO,
                                                           CANCELAR,
                                                           TOT_MERCADORIA,
                                                           TOT_CUSTO_MEDIO,
                                                           VAL_BASE_IPI,
                                                           TOT_IPI,
                                                           TOT_NOTA_FISCAL,
                                                           VAL_BASE_ICMS,
                                                           VAL_ICMS,
                                                           VAL_ISENTO,
                                                           VAL_OUTROS_ICMS,
                                                           VALDESCONTO,
                                                           VALDESCONTO_MO,
                                                           VAL_BASE_ISS,
                                                           VAL_ISS,
                                                           VAL_FRETE,
                                                           VAL_SEGURO,
                                                           VAL_FRETE_PF,
                                                           VAL_BASE_ICM_RETIDO,
                                                           VAL_ICMS_RETIDO,
                                                           FATURA,
                                                           TOT_CUSTO_REPOSICAO,
                                                           VAL_ICM_FRETE_SEGURO,
                                                           VAL_EMBALAGEM,
                                                           VAL_ISS_RETIDO,
                                                           DTA_CANCELAMENTO_NOTA,
                                                           SOMA_ICMS_RETIDO,
                                                           VAL_BASE_PIS_SUBTRIBUTA,
                                                           VAL_PIS_SUBST_TRIBUTARIA,
                                                           VAL_BASE_COFINS_SUBTRIBUTA,
                                                           VAL_COFINS_SUBST_TRIBUTA,
                                                           SOMA_PIS_COFINS,
                                                           NOTA_REFERENTE_CUPOM,
                                                           NUMERO_CUPOM,
                                                           VAL_CUPOM,
                                                           VAL_ENCARGOS_FINANCEIROS,
                                                           INTEGRACAO_LIVRO_FISCAL,
                                                           INTEGRA_SPED_PIS_COFINS,
                                                           DIFERENCIAL_ICMS,
                                                           VAL_IMPOSTO_RENDA,
                                                           VAL_INSS_RETIDO,
                                                           VAL_MOEDA1,
                                                           VAL_MOEDA2,
                                                           VAL_MOEDA3,
                                                           TOT_QUANTIDADES,
                                                           CALCULAR_IPI,
                                                           TIPO_NF, 
                                                           NFE_SITUACAO,
                                                           FORMULARIO, 
                                                           SOMA_IPI_BASE_ICMS,
                                                           UF_CLIENTE, 
                                                           DTA_PROCESSAMENTO, 
                                                           STATUS_TABELA_BITRIBUTACAO 
                                                          ) 
                                                   VALUES (
                                                            :Empresa,
                                                            :Revenda,
                                                            :TipoTransacao,
                                                            :NumeroNotaFiscal,
                                                            :SerieNotaFiscal,
                                                            :Contador,   
                                                            :DtaEntradaSaida,
                                                            :DtaDocumento,
                                                            :Modalidade, 
                                                            :Status, 
                                                            :ViaTransporte,
                                                            :Fatoperacao,
                                                            :Caixa,
                                                            :Cliente,
                                                            :Departamento,
                                                            :Operacao,
                                                            :Fonte,
                                                            :Usuario,
                                                            :Motivo,
                                                            :Contato,
                                                            :Cancelar,
                                                            :TotMercadoria,
                                                            :TotCustoMedio,
                                                            :ValBaseIpi,
                                                            :TotIpi,
                                                            :TotNotaFiscal,
                                                            :ValBaseIcms,
                                                            :ValIcms,
                                                            :ValIsento,
                                                            :ValOutrosIcms,
                                                            :Valdesconto,
                                                            :ValdescontoMo,
                                                            :ValBaseIss,
                                                            :ValIss,
                                                            :ValFrete,
                                                            :ValSeguro,
                                                            :ValFretePf,
                                                            :ValBaseIcmRetido,
                                                            :ValIcmsRetido,
                                                            :Fatura,
                                                            :TotCustoReposicao,
                                                            :ValIcmFreteSeguro,
                                                            :ValEmbalagem,
                                                            :ValIssRetido,
                                                            :DtaCancelamentoNota,
                                                            :SomaIcmsRetido,
                                                            :ValBasePisSubtributa,
                                                            :ValPisSubstTributaria,
                                                            :ValBaseCofinsSubtributa,
                                                            :ValCofinsSubstTributa,
                                                            :SomaPisCofins,
                                                            :NotaReferenteCupom,
                                                            :NumeroCupom,
                                                            :ValCupom,
                                                            :ValEncargosFinanceiros,
                                                            :IntegracaoLivroFiscal,
                                                            :IntegraSpedPisCofins,
                                                            :DiferencialIcms,
                                                            :ValImpostoRenda,
                                                            :ValInssRetido,
                                                            :ValMoeda1,
                                                            :ValMoeda2,
                                                            :ValMoeda3,
                                                            :TotQuantidades,
                                                            :CalcularIpi,
                                                            :TipoNf,
                                                            :NfeSituacao,
                                                            :Formulario,
                                                            :SomaIpiBaseIcms,
                                                            :UfCliente,
                                                            :DtaProcessamento,
                                                            '{_statusTabelaBi}'
                                                            )";

            // All values except the status literal bind to FatMovimentoCapaDadosModel properties
            // of the same name, so renaming a property breaks the insert.
            return DbContext.Execute(query, notasAtuInventario, transaction);
        }

        /// <summary>
        /// Rewrites the ICMS, PIS, COFINS, cost and retained-ICMS totals on existing headers inside
        /// the caller's transaction, and returns the count from Execute. No key column is changed.
        /// </summary>
        public int AtualizaAtuInventarioFatMovimentoCapa(FatMovimentoCapaDadosModel notasAtuInventario, IDbTransaction transaction = null)
        {
            // The WHERE clause filters on CONTATO and has no CONTADOR condition. Every row of that
            // note with the same contact value is updated, which can mean several counter rows or
            // none.
            var sql = @" update FAT_MOVIMENTO_CAPA
                                     SET VAL_BASE_ICMS = :ValBaseIcms,
                                         VAL_ICMS = :ValIcms,
                                         VAL_ISENTO = :ValIsento,
                                         VAL_OUTROS_ICMS = :ValOutrosIcms,
                                         TOT_CUSTO_MEDIO = :TotCustoMedio,
                                         TOT_CUSTO_MEDIO_SEM_ICMSRET = :TotCustoMedioSemIcmsret,
                                         VAL_BASE_ICM_RETIDO = :ValBaseIcmRetido,
                                         VAL_ICMS_RETIDO = :ValIcmsRetido,
                                         BASE_ICMS_AUX_OUTROS = :BaseIcmsAuxOutros,
                                         VALOR_ICMS_AUX_OUTROS = :ValorIcmsAuxOutros,
                                         VAL_BASE_PIS = :ValBasePis,
                                         VAL_PIS      = :ValPis,
                                         VAL_BASE_COFINS = :ValBaseCofins,
                                         VAL_COFINS      = :ValCofins,
                                         BASE_ICMSRET_ARECOLHER = :BaseIcmsretArecolher,
                                         VALOR_ICMSRET_ARECOLHER = :ValorIcmsretArecolher
                                     where    EMPRESA = :Empresa
                                       and    REVENDA = :Revenda
                                       and    CONTATO = :Contato
                                       and    NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                       and    SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                       and    TIPO_TRANSACAO = :TipoTransacao ";

            // The anonymous object copies just the properties the SQL names, and each member takes
            // its property's name, which must match its placeholder exactly.
            return DbContext.Execute(sql, new
            {
                notasAtuInventario.ValBaseIcms,
                notasAtuInventario.ValIcms,
                notasAtuInventario.ValIsento,
                notasAtuInventario.ValOutrosIcms,
                notasAtuInventario.TotCustoMedio,
                notasAtuInventario.TotCustoMedioSemIcmsret,
                notasAtuInventario.ValBaseIcmRetido,
                notasAtuInventario.ValIcmsRetido,
                notasAtuInventario.BaseIcmsAuxOutros,
                notasAtuInventario.ValorIcmsAuxOutros,
                notasAtuInventario.ValBasePis,
                notasAtuInventario.ValPis,
                notasAtuInventario.ValBaseCofins,
                notasAtuInventario.ValCofins,
                notasAtuInventario.BaseIcmsretArecolher,
                notasAtuInventario.ValorIcmsretArecolher,
                notasAtuInventario.Empresa,
                notasAtuInventario.Revenda,
                notasAtuInventario.Contato,
                notasAtuInventario.NumeroNotaFiscal,
                notasAtuInventario.SerieNotaFiscal,
                notasAtuInventario.TipoTransacao
            }, transaction);
        }
    }
}
