/*
 * Reads and updates invoice header rows in FAT_MOVIMENTO_CAPA and a few lookup tables, sending SQL
 * through DbContext with colon-prefixed named parameters taken from a filter model or an anonymous
 * object. Most methods pin one header row by the composite key of empresa, revenda, invoice
 * number, series, transaction type and contador. Several accept an optional transaction so they
 * can join a caller's unit of work. Bad input and some empty results are reported by throwing
 * BeltaroException with code 412. The report query near the end is built step by step, with
 * AdicionaParametrosLista turning comma-separated filter text into bound parameters.
 */
using System.Linq;
using System.Data;
using System.Collections.Generic;
using Dapper;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System.Runtime.CompilerServices;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.VW;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        #region Private Const

        #endregion

        /// <summary>
        /// Retorna o número nota fiscal da tabela FAT_MOVIMENTO_CAPA.
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        public long RetornaNumeroNotaFiscal(RetornaNumeroNotaFiscalModel pFiltro)
        {
            // Checks empresa, revenda and number before the series and transaction type, so a zero
            // in any of them fails first. Contador is not copied into the request here, so its
            // check only sees the request model's default.
            ValidationParameter(new ValidationParameterFatMovimentoCapaRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal
            });

            // A series whose text form is empty stops the lookup with code 412 before any SQL
            // runs. The message uses strSerie as the field name.
            if (string.IsNullOrEmpty(pFiltro.SerieNotaFiscal.ToString()))
            {
                throw new ExceptionManager.BeltaroException($"Falta informar o campo [{strSerie}].", null, 412);
            }
            // The transaction type follows the same rule, with the field name written inline in
            // the message.
            if (string.IsNullOrEmpty(pFiltro.TipoTransacao.ToString()))
            {
                throw new ExceptionManager.BeltaroException($"Falta informar o campo [{"Tipo de Transsação"}].", null, 412);
            }
            // The filter includes the invoice number itself, so the value read back is the number
            // the caller passed whenever a matching row exists. The descending order only decides
            // which row comes first if several rows match, for example under different contador
            // values.
            var sql = @"select NUMERO_NOTA_FISCAL as NumeroNotaFiscal    
                                            from FAT_MOVIMENTO_CAPA                        
                                               where EMPRESA = :Empresa
                                               AND   REVENDA = :Revenda
                                               AND   TIPO_TRANSACAO = :TipoTransacao
                                               AND   NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                               AND   SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                               order by NUMERO_NOTA_FISCAL desc";
            // pFiltro is the parameter object, so its property names must match :Empresa,
            // :Revenda, :TipoTransacao, :NumeroNotaFiscal and :SerieNotaFiscal.
            return DbContext.ExecuteScalar<long>(sql, pFiltro);
        }
        /// <summary>
        /// Efetua a validação dos parâmetros do movimento capa
        /// </summary>
        /// <param name="pFiltro">Parâmetros para a validação</param>
        public static void ValidationParameter(ValidationParameterFatMovimentoCapaRequestModel pFiltro)
        {
            #region Empresa
            // Each check fires only for a value that is present and equal to zero, so a null field
            // passes and callers may leave parts of the key unset. For example, Empresa = 0 throws
            // with strEmpresa as the message, while Empresa = null moves on to the Revenda check.
            if (pFiltro.Empresa != null && pFiltro.Empresa == 0)
            {
                throw new ExceptionManager.BeltaroException($"{strEmpresa}", null, 412);
            }
            #endregion

            #region Revenda
            if (pFiltro.Revenda != null && pFiltro.Revenda == 0)
            {
                throw new ExceptionManager.BeltaroException($"{strRevenda}", null, 412);
            }
            #endregion

            #region NumeroNotaFiscal
            if (pFiltro.NumeroNotaFiscal != null && pFiltro.NumeroNotaFiscal == 0)
            {
                throw new ExceptionManager.BeltaroException($"{strNumeroNotaFiscal}", null, 412);
            }
            #endregion

            #region Contador
            // Contador follows the same present-and-zero rule as the fields above.
            if (pFiltro.Contador != null && pFiltro.Contador == 0)
            {
                throw new ExceptionManager.BeltaroException($"{strContador}", null, 412);
            }
            #endregion
        }

        /// <summary>
        /// Altera Tot Nota Fiscal e Tot Mercadoria do Movimento Capa
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <param name="totNotaFiscal"></param>
        /// <param name="totMercadoria"></param>
        /// <param name="transaction"></param>
        public void AlteraTotNotaFiscalemEMercadoriaFatMovimentoCapa(FatMovimentoCapaBaseModel identificadorRegistro, decimal totNotaFiscal, decimal totMercadoria, IDbTransaction transaction = null)
        {
            // All six key columns must match, so the update touches only the header row named by
            // identificadorRegistro. TOT_NOTA_FISCAL and TOT_MERCADORIA are overwritten, not added
            // to.
            var strSql = @" Update FAT_MOVIMENTO_CAPA set TOT_NOTA_FISCAL = :totNotaFiscal,
														   TOT_MERCADORIA = :totMercadoria
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador";

            // The anonymous object supplies the key fields from identificadorRegistro plus the two
            // totals, whose member names match the :totNotaFiscal and :totMercadoria placeholders.
            // Passing transaction lets the write commit or roll back together with the caller's
            // other changes.
            DbContext.Execute(strSql,
                new
                {
                    identificadorRegistro.Empresa,
                    identificadorRegistro.Revenda,
                    identificadorRegistro.NumeroNotaFiscal,
                    identificadorRegistro.SerieNotaFiscal,
                    identificadorRegistro.TipoTransacao,
                    identificadorRegistro.Contador,
                    totNotaFiscal,
                    totMercadoria
                },
                transaction);
        }


        /// <summary>
        /// Obtém a data de entrada/saída, o número da nota fiscal e o cliente do movimento capa
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public FatMovimentoCapaCigModel ObterFatMovimentoCapaCig(FatMovimentoCapaCigParametrosModel parametros)
        {
            // The LEFT JOIN keeps the header row even when no CAC_CONTATO row matches its contact.
            // In that case Cliente comes back null while the date and number are still filled.
            var sql = @"SELECT
									FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
									FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
									CC.CLIENTE Cliente
								FROM
									FAT_MOVIMENTO_CAPA FMC
								LEFT JOIN CAC_CONTATO CC ON
									CC.EMPRESA = FMC.EMPRESA
									AND CC.REVENDA = FMC.REVENDA
									AND CC.CONTATO = FMC.CONTATO
								WHERE
									FMC.EMPRESA = :Empresa
									AND FMC.REVENDA = :Revenda
									AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
									AND FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
									AND FMC.TIPO_TRANSACAO = :TipoTransacao
									AND FMC.CONTADOR = :Contador";
            // parametros must expose Empresa, Revenda, NumeroNotaFiscal, SerieNotaFiscal,
            // TipoTransacao and Contador under those names for the placeholders to bind.
            return DbContext.Obter<FatMovimentoCapaCigModel>(sql, parametros);
        }

        /// <summary>
        /// Restorna o tipo de modalidade conforme o tipo de trasação  da FAT_MOVIMENTO_CAPA
        /// </summary>
        /// <param name="tipoTransacao"></param>
        /// <returns></returns>
        public string BuscaTipoModalidadePorTipoTransacao(string tipoTransacao)
        {
            // The value returned is the UTILIZA_DESPESAS column of FAT_TIPO_TRANSACAO for the
            // given transaction type, read as text.
            string sql = @"SELECT FTT.UTILIZA_DESPESAS
				        FROM FAT_TIPO_TRANSACAO FTT
				        WHERE FTT.TIPO_TRANSACAO = :tipoTransacao";
            return DbContext.Obter<string>(sql, new { tipoTransacao });
        }

        /// <summary>
        /// Retorna a origem informada quando cadastrada para a empresa e revenda
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="codOrigem"></param>
        /// <returns></returns>
        public int ValidaOrigemNotaFiscal(int empresa, int revenda, int? codOrigem)
        {
            // The origin must be registered for this exact empresa and revenda. A null codOrigem
            // compares as unknown in SQL, so it never matches a row.
            string sql = @"SELECT FO.ORIGEM
				        FROM FIN_ORIGEM FO
				        WHERE FO.ORIGEM  = :codOrigem
                          AND FO.EMPRESA = :empresa
                          AND FO.REVENDA = :revenda";
            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, codOrigem });
        }

        /// <summary>
        /// Verifica se existe a NFE no sistema normal (não a espelhada)
        /// </summary>
        /// <returns>Modelo contendo os dados da NF Referencial quando a NFE for autorizada</returns>
        public FatNotaReferencialModel VerificarNfeAutorizadaSeExistePelaChave(int empresa, int revenda, string chave)
        {
            // Only headers with STATUS 'F' and no cancellation protocol count, so a note whose
            // cancellation was recorded is not returned even when the key matches. The aliases
            // fill the referencing fields of FatNotaReferencialModel.
            string strSql = @"select fmc.NUMERO_NOTA_FISCAL as NFReferencialNota,
                                      fmc.SERIE_NOTA_FISCAL as NFReferencialSerie,
                                      fmc.TIPO_TRANSACAO as NFReferencialTransacao,
                                      fmc.CONTADOR as NFReferencialContador,
                                      fmc.NFE_CHAVE_ACESSO as NFReferencialChaveAcesso,
                                      fmc.FATOPERACAO as FatOperacao,
                                      fmc.UF_CLIENTE as UfCliente,
                                      fmc.EMPRESA as EmpresaOrigem,
                                      fmc.REVENDA as RevendaOrigem,
                                      fmc.CANCELAR as CancelarOrigem
                                 from FAT_MOVIMENTO_CAPA fmc
                                where fmc.EMPRESA = :empresa
                                  and fmc.REVENDA = :revenda
                                  and fmc.NFE_CHAVE_ACESSO = :chave
                                  and fmc.STATUS = 'F'
                                  and fmc.NFE_PROTOCOLO_CANCEL is null ";
            return DbContext.Obter<FatNotaReferencialModel>(strSql, new { empresa, revenda, chave });
        }

        /// <summary>
        /// Atualiza a referencia cruzam na FAT_MOVIMENTO_CAPA 
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="numeroNF"></param>
        /// <param name="serieNF"></param>
        /// <param name="tipoTransacao"></param>
        /// <param name="contador"></param>
        /// <param name="refCruzada"></param>
        /// <returns></returns>
        public int AtualizarRefCruzadaMovimentoCapa(long refCruzada, int empresa, int revenda, long numeroNF, string serieNF, string tipoTransacao, int contador)
        {
            // Writes the cross reference onto the single header row matched by the full composite
            // key. The int returned is whatever DbContext.Execute reports for the statement.
            string sql = @"UPDATE
	                            FAT_MOVIMENTO_CAPA
                            SET
	                            REFCRUZADA = :refCruzada
                            WHERE
	                            EMPRESA = :empresa
	                            AND REVENDA = :revenda
	                            AND NUMERO_NOTA_FISCAL = :numeroNF
	                            AND SERIE_NOTA_FISCAL = :serieNF
	                            AND CONTADOR = :contador
	                            AND TIPO_TRANSACAO = :tipoTransacao";
            return DbContext.Execute(sql, new { refCruzada, empresa, revenda, numeroNF, serieNF, contador, tipoTransacao });
        }

        /// <summary>
        /// Quando está autorizada a nota fiscal pode conter o valor de ISENTO e OUTROS
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="numeroNF"></param>
        /// <param name="serieNF"></param>
        /// <param name="tipoTransacao"></param>
        /// <param name="contador"></param>
        /// <returns></returns>
        public TotalImpostosNotaFiscalModel ConfereTotalIsentoOutros(int empresa, int revenda, long numeroNF, string serieNF, string tipoTransacao, int contador)
        {
            // The sums cover every FAT_MOVIMENTO_DESC_LIVRE row of the note. An aggregate without
            // GROUP BY always yields one row, so a note with no such rows returns nulls rather
            // than no result.
            string strSql = @"select SUM(VAL_OUTROS) ValorOutros, SUM(VAL_ISENTO) ValorIsento
                           from FAT_MOVIMENTO_DESC_LIVRE
                           where EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND NUMERO_NOTA_FISCAL = :numeroNF
                           AND SERIE_NOTA_FISCAL = :serieNF
                           AND TIPO_TRANSACAO = :tipoTransacao
                           AND CONTADOR = :contador";
            return DbContext.Obter<TotalImpostosNotaFiscalModel>(strSql, new { empresa, revenda, numeroNF, serieNF, tipoTransacao, contador });
        }

        /// <summary>
        /// Obtém o sub tipo transação pelo o tipo transação
        /// </summary>
        /// <param name="tipoTransacao"></param>
        /// <returns></returns>
        public string ObterSubTipoTransacao(string tipoTransacao)
        {
            // Reads SUBTIPO_TRANSACAO of the transaction type, aliased to SubTipo.
            string strSQL = @"select ftt.SUBTIPO_TRANSACAO as SubTipo
                             from FAT_TIPO_TRANSACAO ftt
                            where ftt.TIPO_TRANSACAO = :tipoTransacao";
            return DbContext.Obter<string>(strSQL, new { tipoTransacao });
        }

        /// <summary>
        /// Looks up the fiscal operation configured for a tax code of the company, and revenda
        /// takes no part in it. The optional transaction lets the read run inside the caller's open
        /// transaction.
        /// </summary>
        public int ObterOperacaoFiscal(int empresa, int codigoTributacao, IDbTransaction transaction = null)
        {
            var sql = @"select operacao_fiscal
                         from ger_codigo_tributacao
                         where empresa = :empresa 
                          and codigo_tributacao = :codigoTributacao";
            return DbContext.ExecuteScalar<int>(sql, new { empresa, codigoTributacao }, transaction);
        }

        /// <summary>
        /// Atualiza os impostos do fat movimento capa
        /// </summary>
        /// <param name="capa"></param>
        /// <param name="valIsento"></param>
        /// <param name="valOutros"></param>
        /// <returns></returns>
        public int AtualizaImpostosFatMovimentoCapa(FatMovimentoCapaDadosModel capa, double? valIsento, double? valOutros, System.Data.Common.DbTransaction transaction = null)
        {
            // valIsento goes to VAL_ISENTO and valOutros goes to VAL_OUTROS_ICMS. A null argument
            // writes NULL to its column.
            string sql = @"update FAT_MOVIMENTO_CAPA
                         set VAL_ISENTO = :valIsento
                           , VAL_OUTROS_ICMS = :valOutros
                       where EMPRESA = :Empresa
                         and REVENDA = :Revenda
                         and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                         and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                         and CONTADOR = :Contador
                         and TIPO_TRANSACAO = :TipoTransacao";

            // Unlike the other writers here, this one takes a DbTransaction, passed by parameter
            // name.
            return DbContext.Execute(sql, new
            {
                valIsento,
                valOutros,
                capa.Empresa,
                capa.Revenda,
                capa.NumeroNotaFiscal,
                capa.SerieNotaFiscal,
                capa.Contador,
                capa.TipoTransacao
            }, transaction: transaction);
        }

        /// <summary>
        /// Obtém o código do cliente para a nota fiscal cancelada
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="numeroNota"></param>
        /// <param name="serieNota"></param>
        /// <param name="tipoTransacao"></param>
        /// <param name="contador"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public long? ObterContatoNotaFiscalCancelada(
            int empresa,
            int revenda,
            long numeroNota,
            string serieNota,
            string tipoTransacao,
            int contador,
            IDbTransaction transaction = null)
        {

            // Only a header already in STATUS 'C' yields its CONTATO. The same key in any other
            // status returns no value.
            var sql = @"SELECT CONTATO
                             FROM FAT_MOVIMENTO_CAPA
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND NUMERO_NOTA_FISCAL = :numeroNota
                              AND SERIE_NOTA_FISCAL = :serieNota
                              AND TIPO_TRANSACAO = :tipoTransacao
                              AND CONTADOR = :contador
                              AND STATUS = 'C'";

            // The nullable long return type covers both the no-row case and a null CONTATO column.
            return DbContext.ExecuteScalar<long?>(sql, new
            {
                empresa,
                revenda,
                numeroNota,
                serieNota,
                tipoTransacao,
                contador
            }, transaction);
        }

        /// <summary>
        /// Verifica se existe NFe emitida com a chave informada
        /// </summary>
        /// <param name="chaveNfe"></param>
        /// <returns></returns>
        public bool ExisteNFePorChave(string chaveNfe)
        {
            // The access key is searched across every empresa and revenda.
            string sql = @"SELECT 
                        'S'
                    FROM FAT_MOVIMENTO_CAPA
                    WHERE NFE_CHAVE_ACESSO = :chaveNfe";

            // The result is true only when a row comes back carrying the literal 'S'; anything
            // else gives false.
            return DbContext.Obter<string>(sql, new { chaveNfe }) == "S";
        }

        public BuscaDefeitoOSResponseModel BuscaDefeitoOS(BuscaDefeitoOSRequestModel pFiltro)
        {
            // The comma-separated FROM list acts as an inner join. The note must belong to a
            // transaction type with TIPO 'S' and SUBTIPO_TRANSACAO 'N', and both its contact and
            // that contact's client must exist, or no row is found. The number is read from the
            // filter's NroSG property.
            string strSql = @"SELECT 
														MC.CLIENTE Cliente
						,MC.DEPARTAMENTO Departamento
						,MC.CONTATO Contato
					FROM FAT_MOVIMENTO_CAPA MC
						,CAC_CONTATO CONT
						,FAT_CLIENTE CLI
					WHERE MC.EMPRESA = :Empresa
						AND MC.REVENDA = :Revenda
						AND MC.NUMERO_NOTA_FISCAL = :NroSG
						AND MC.TIPO_TRANSACAO IN (
							SELECT TIPO_TRANSACAO
							FROM FAT_TIPO_TRANSACAO
							WHERE TIPO = 'S'
								AND SUBTIPO_TRANSACAO = 'N'
							)
						AND CONT.EMPRESA = MC.EMPRESA
						AND CONT.REVENDA = MC.REVENDA
						AND CONT.CONTATO = MC.CONTATO
						AND CLI.CLIENTE = CONT.CLIENTE";

            BuscaDefeitoOSResponseModel bf = DbContext.Obter<BuscaDefeitoOSResponseModel>(strSql, pFiltro);

            // An empty lookup becomes a 412 error here instead of a null returned to the caller.
            if (bf == null)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Nenhum registro encontrado com os parâmetros informados.", null, 412);
            }

            return bf;
        }

        public ObterDadosPecaDefeituosaByNroOsResponseModel ObterDadosPecaDefeituosaByNroOs(ObterDadosPecaDefeituosaByNroOsRequestModel pFiltro)
        {
            // Uses the same joins and transaction-type filter as BuscaDefeitoOS, matched on NroOs.
            // DtaEmissao is selected as a null constant, so this query never fills it from the
            // database.
            string strSql = @"SELECT 
										MC.CLIENTE Cliente
						,MC.CONTATO Contato
						,CLI.NOME Nome
						,null DtaEmissao
					FROM FAT_MOVIMENTO_CAPA MC
						,CAC_CONTATO CONT
						,FAT_CLIENTE CLI
					WHERE MC.EMPRESA = :Empresa
						AND MC.REVENDA = :Revenda
						AND MC.NUMERO_NOTA_FISCAL = :NroOs
						AND MC.TIPO_TRANSACAO IN (
							SELECT TIPO_TRANSACAO
							FROM FAT_TIPO_TRANSACAO
							WHERE TIPO = 'S'
								AND SUBTIPO_TRANSACAO = 'N'
							)
						AND CONT.EMPRESA = MC.EMPRESA
						AND CONT.REVENDA = MC.REVENDA
						AND CONT.CONTATO = MC.CONTATO
						AND CLI.CLIENTE = CONT.CLIENTE";

            // There is no empty-result check here, so the caller receives whatever Obter returns
            // when nothing matches.
            ObterDadosPecaDefeituosaByNroOsResponseModel dpd = DbContext.Obter<ObterDadosPecaDefeituosaByNroOsResponseModel>(strSql, pFiltro);

            return dpd;
        }

        public BuscaDadosNfGarantiaResponseModel BuscaDadosNFGarantia(BuscaDadosNfGarantiaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Finds a finished note (STATUS 'F') of the contact under the transaction type in
            // TipoTransacaoNfDescLGar that also has at least one FAT_MOVIMENTO_DESC_LIVRE row on
            // the same key. A note with several such rows appears once per row.
            string strSql = @"SELECT FMC.NUMERO_NOTA_FISCAL
	                                ,FMC.DTA_ENTRADA_SAIDA
                                FROM FAT_MOVIMENTO_CAPA FMC
	                                ,FAT_MOVIMENTO_DESC_LIVRE FMDL
                                WHERE FMC.EMPRESA = :Empresa
	                                AND FMC.REVENDA = :Revenda
	                                AND FMC.CONTATO = :Contato
	                                AND FMC.STATUS = 'F'
	                                AND FMC.TIPO_TRANSACAO = :TipoTransacaoNfDescLGar
	                                AND FMC.EMPRESA = FMDL.EMPRESA
	                                AND FMC.REVENDA = FMDL.REVENDA
	                                AND FMC.NUMERO_NOTA_FISCAL = FMDL.NUMERO_NOTA_FISCAL
	                                AND FMC.TIPO_TRANSACAO = FMDL.TIPO_TRANSACAO
	                                AND FMC.SERIE_NOTA_FISCAL = FMDL.SERIE_NOTA_FISCAL
	                                AND FMC.CONTADOR = FMDL.CONTADOR";

            return DbContext.Obter<BuscaDadosNfGarantiaResponseModel>(strSql, pFiltro, transaction);
        }

        public ObterDepartamentoContatoResponseModel ObterDepartamentoContato(ObterDepartamentoContatoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Uses the same note filter as BuscaDefeitoOS. FAT_CLIENTE is joined only to require
            // that the contact's client exists, since none of its columns are selected.
            string strSql = @"SELECT MC.CONTATO Contato
	                                ,MC.DEPARTAMENTO Departamento
	                                ,CONT.CLIENTE Cliente
                                FROM FAT_MOVIMENTO_CAPA MC
	                                ,CAC_CONTATO CONT
	                                ,FAT_CLIENTE CLI
                                WHERE MC.EMPRESA = :Empresa
	                                AND MC.REVENDA = :Revenda
	                                AND MC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                                AND MC.TIPO_TRANSACAO IN (
		                                SELECT TIPO_TRANSACAO
		                                FROM FAT_TIPO_TRANSACAO
		                                WHERE TIPO = 'S'
			                                AND SUBTIPO_TRANSACAO = 'N'
		                                )
	                                AND CONT.EMPRESA = MC.EMPRESA
	                                AND CONT.REVENDA = MC.REVENDA
	                                AND CONT.CONTATO = MC.CONTATO
	                                AND CLI.CLIENTE = CONT.CLIENTE";

            return DbContext.Obter<ObterDepartamentoContatoResponseModel>(strSql, pFiltro, transaction);
        }

        public List<RennotiaRelMdoResultModel> ObtemDadosMdoTipoPecas(RennotiaRelMdoParametrosModel filtro)
        {
            // The database kind decides how the date bounds are written as SQL literals below.
            string tipoBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            var PeriodoEmissaoNotaFiscalInicial = filtro.PeriodoEmissaoNotaFiscalInicial;
            var PeriodoEmissaoNotaFiscalFinal = filtro.PeriodoEmissaoNotaFiscalFinal;


            // Valor is unit price times quantity minus the discount, with a missing discount
            // counted as zero: 50 × 3 − 10 gives 140, and 50 × 3 with a null discount gives 150.
            // Headers link to service orders by contact, not by note number, and only STATUS 'F'
            // headers are kept.
            var strSql = @"SELECT 
                          IE.GRUPO Grupo,        
                          IE.MARCA Marca,        
                          IE.EMPRESA Empresa,      
                          GR.DES_GRUPO DesGrupo,    
                          OP.TIPO_SERVICO TipoServico,            
                          (SELECT DES_TIPO_SERVICO    
                           FROM OFI_TIPO_SERVICO OT   
                           WHERE EMPRESA = OP.EMPRESA 
                             AND REVENDA = OP.REVENDA 
                             AND TIPO_SERVICO = OP.TIPO_SERVICO) DesTipoServico, 
                          ((OP.VAL_UNITARIO * OP.QUANTIDADE) - COALESCE(OP.VAL_DESCONTO,0)) Valor, 
                          OP.QUANTIDADE Quantidade, 
                          OP.VAL_DESCONTO Desconto  
                     FROM FAT_MOVIMENTO_CAPA MC          
                          INNER JOIN OFI_ORDEM_SERVICO OS  ON  MC.EMPRESA            = OS.EMPRESA 
                                                           AND MC.REVENDA            = OS.REVENDA 
                                                           AND MC.CONTATO            = OS.CONTATO 
                          INNER JOIN OFI_PECA_OS  OP       ON  OS.EMPRESA            = OP.EMPRESA 
                                                           AND OS.REVENDA            = OP.REVENDA 
                                                           AND OS.NRO_OS             = OP.NRO_OS  
                          INNER JOIN PEC_ITEM_ESTOQUE IE ON  IE.EMPRESA              = OP.EMPRESA         
                                                         AND IE.ITEM_ESTOQUE         = OP.ITEM_ESTOQUE    
                          INNER JOIN PEC_GRUPO GR  ON        IE.MARCA                = GR.MARCA           
                                                         AND IE.GRUPO                = GR.GRUPO       


                    WHERE MC.STATUS = 'F' ";

            // The date range is embedded as text rather than bound, and BETWEEN includes both the
            // start and the end instant.
            strSql += $" AND  MC.DTA_ENTRADA_SAIDA BETWEEN  {CNPUtils.DataHoraPSql(PeriodoEmissaoNotaFiscalInicial, tipoBanco)}  \n" +
                      $"                              and {CNPUtils.DataHoraPSql(PeriodoEmissaoNotaFiscalFinal, tipoBanco)}  ";

            // The empresa and revenda restriction is added only when pairs were given. With none,
            // notes of every company and revenda qualify.
            if (!filtro.EmpresasRevendas.IsNullOrEmpty())
                strSql += $" AND {CNPUtils.GetSqlInClauseEmpresaRevenda(filtro.EmpresasRevendas, "MC.EMPRESA", "MC.REVENDA", filtro)} ";

            // The parameter bag starts from the filter's own properties, and the list filters
            // below add their generated names to it. It must therefore exist before those clauses
            // are appended.
            var parametros = new DynamicParameters(filtro);

            // A mechanic list such as "'7','9'" becomes OP.MECANICO IN (:FiltroMecanico0,
            // :FiltroMecanico1).
            if (!filtro.Mecanico.IsNullOrEmpty())
                strSql += " AND OP.MECANICO IN (" + AdicionaParametrosLista(parametros, "FiltroMecanico", filtro.Mecanico) + ")";

            // Service types go through the same conversion with their own prefix, so their names
            // don't collide with the mechanic ones.
            if (!filtro.TipoServico.IsNullOrEmpty())
                strSql += " AND OP.TIPO_SERVICO IN (" + AdicionaParametrosLista(parametros, "FiltroTipoServico", filtro.TipoServico) + ")";

            // Part groups are matched on the composite EMPRESA, MARCA and GRUPO key through
            // CNPUtils.SQLChaveCompostaCNPUtils. The result is wrapped in parentheses so its
            // conditions stay grouped under the AND.
            if (!filtro.GrupoPecas.IsNullOrEmpty())
                strSql += " AND (" + CNPUtils.SQLChaveCompostaCNPUtils(filtro.GrupoPecas, "GR.EMPRESA;GR.MARCA;GR.GRUPO", ".", ",", "N;S;N") + ")";

            return DbContext.ObterLista<RennotiaRelMdoResultModel>(strSql, parametros);
        }

        /// <summary>
        /// Turns a comma-separated list into one bound parameter per item and returns the
        /// placeholder list for an IN clause. For prefix "P" and text "'A', 'O''B',3" it adds P0 =
        /// A, P1 = O'B and P2 = 3, all as strings, and returns ":P0, :P1, :P2".
        /// </summary>
        private static string AdicionaParametrosLista(DynamicParameters parametros, string prefixo, string lista)
        {
            var nomes = new List<string>();
            // Each item is trimmed before use. An empty item, such as the middle of "A,,B",
            // becomes an empty-string parameter.
            foreach (var item in lista.Split(','))
            {
                var valor = item.Trim();
                // Only items wrapped in single quotes at both ends are unquoted, and doubled
                // quotes inside them are collapsed to one. An item of just two quotes becomes an
                // empty string, while an unquoted item is kept as typed.
                if (valor.Length >= 2 && valor[0] == '\'' && valor[^1] == '\'')
                    valor = valor[1..^1].Replace("''", "'");
                // The suffix is the number of names already added, so names within one call run 0,
                // 1, 2 and never repeat.
                var nome = prefixo + nomes.Count;
                parametros.Add(nome, valor);
                nomes.Add(":" + nome);
            }
            // The caller places these comma-joined placeholders between the IN parentheses.
            return string.Join(", ", nomes);
        }

    }

}
