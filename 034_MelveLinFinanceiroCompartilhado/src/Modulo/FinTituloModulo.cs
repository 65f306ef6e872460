/*
 * Reads and updates rows of the FIN_TITULO table, sometimes joined to payment, check-return,
 * billing and vehicle-proposal tables, through the DbContext inherited from BaseModulo. The
 * full-row readers share SqlFinTitulo, which always filters by EMPRESA and REVENDA and appends a
 * caller-supplied SQL fragment, so their parameter objects must carry both values. The other
 * methods hold their own SQL and return a single column, a count turned into a bool, or a small
 * projection. The two updates and several reads accept an optional IDbTransaction, so they can run
 * inside a caller's open transaction. No state is kept between calls beyond the context given at
 * construction.
 */
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Financeiro.Compartilhado.Modulo
{
    /// <summary>
    /// Data-access module for titles. Each public method builds one SQL statement and runs it in a
    /// single call to DbContext. Parameters are bound by name with the colon prefix, so each
    /// anonymous object's member names must match the placeholders in its query.
    /// </summary>
    public class FinTituloModulo : BaseModulo
    {
        /// <summary>
        /// Parameterless constructor that sets no context here. Any query run on such an instance
        /// depends on whatever BaseModulo provides for DbContext.
        /// </summary>
        public FinTituloModulo() { }

        /// <summary>
        /// Hands the context to BaseModulo. Every method below reaches the database only through
        /// the inherited DbContext property.
        /// </summary>
        public FinTituloModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// Builds the full-row SELECT on FIN_TITULO. The result is always filtered by :Empresa and
        /// :Revenda, followed by sqlConsulta and then sqlOrdenacao, concatenated with no separator.
        /// A fragment must therefore begin with whitespace or a newline and an AND, or it would run
        /// into ":Revenda". For example, " AND TIPO = :tipo " produces "...REVENDA = :Revenda AND
        /// TIPO = :tipo ".
        /// </summary>
        private string SqlFinTitulo(string sqlConsulta, string sqlOrdenacao = "")
        {
            // Each alias renames a snake_case column to the PascalCase form used by the typed
            // reads that map into FinTituloModel. A column added here without a matching alias, or
            // with a misspelled one, would not reach the model under that name.
            string sql = $@"SELECT 
	                    EMPRESA Empresa,
	                    REVENDA Revenda,
	                    TITULO Titulo,
	                    DUPLICATA Duplicata,
	                    CLIENTE Cliente,
	                    TIPO Tipo,
	                    TIPO_COBRANCA TipoCobranca,
	                    INDICE Indice,
	                    NFDESPESA Nfdespesa,
	                    CAIXA Caixa,
	                    DEPARTAMENTO Departamento,
	                    BANCO Banco,
	                    USUARIO Usuario,
	                    OPERACAO Operacao,
	                    GRUPO Grupo,
	                    CODIGO_CONTABIL CodigoContabil,
	                    TRANSACAO Transacao,
	                    ORIGEM Origem,
	                    DTA_EMISSAO DtaEmissao,
	                    DTA_VENCIMENTO DtaVencimento,
	                    DTA_CONTABIL DtaContabil,
	                    DTA_CANCELAMENTO DtaCancelamento,
	                    HISTORICO Historico,
	                    VAL_TITULO ValTitulo,
	                    PAGAR_RECEBER PagarReceber,
	                    AUTORIZACAO Autorizacao,
	                    STATUS Status,
	                    NOSSONUMERO Nossonumero,
	                    IMPRESSAO Impressao,
	                    ENVIADO Enviado,
	                    CODIGO_BARRAS CodigoBarras,
	                    FATOR_BARRAS FatorBarras,
	                    VALOR_BARRAS ValorBarras,
	                    TIPO_BARRAS TipoBarras,
	                    CONTRA_APRESENTACAO ContraApresentacao,
	                    REVENDA_REFCRUZADA RevendaRefcruzada,
	                    PREVISAO Previsao,
	                    NUMERO_BORDERO NumeroBordero,
	                    NUMERO_CHEQUE NumeroCheque,
	                    REFCRUZADA Refcruzada,
	                    PER_JUROS_DIA PerJurosDia,
	                    DTA_DESCONTO DtaDesconto,
	                    VAL_DESCONTO ValDesconto,
	                    VAL_IOF ValIof,
	                    VAL_ABATIMENTO ValAbatimento,
	                    QTD_DIAS_PROTESTO QtdDiasProtesto,
	                    DTA_MORA DtaMora,
	                    AVALISTA Avalista,
	                    INSTRUCAO1 Instrucao1,
	                    INSTRUCAO2 Instrucao2,
	                    VAL_JUROS_MORA ValJurosMora,
	                    VAL_PIS ValPis,
	                    VAL_COFINS ValCofins,
	                    VAL_CSLL ValCsll,
	                    NUMERO_LOTE_CARTAO NumeroLoteCartao,
	                    BANCO_REMESSA BancoRemessa,
	                    DTA_TRANSMISSAO DtaTransmissao,
	                    DTA_AGENDAMENTO DtaAgendamento,
	                    TIPO_LANCAMENTO TipoLancamento,
	                    BANCO_FAVORECIDO BancoFavorecido,
	                    AGENCIA_FAVORECIDO AgenciaFavorecido,
	                    CONTA_FAVORECIDO ContaFavorecido,
	                    DIG_CONTA_FAVORECIDO DigContaFavorecido,
	                    DTA_FECHAMENTO_VENDOR DtaFechamentoVendor,
	                    NRO_AUTORIZACAO_VENDOR NroAutorizacaoVendor,
	                    TIPO_INDICE TipoIndice,
	                    BASE_PCC BasePcc,
	                    DTA_ULTIMA_ALTERACAO DtaUltimaAlteracao,
	                    PROPRIETARIO_CHEQUE ProprietarioCheque,
	                    DV_NOSSO_NUMERO DvNossoNumero,
	                    USUARIO_OPERACAO UsuarioOperacao,
	                    TAXA_COBRANCA TaxaCobranca,
	                    CODIGO_BARRA_COMP CodigoBarraComp,
	                    PER_MULTA_ATRASO PerMultaAtraso,
	                    RG_GARANTIA RgGarantia,
	                    BENEFICIARIO Beneficiario,
	                    ENVIADO_SERASA EnviadoSerasa,
	                    FATOPERACAO Fatoperacao,
	                    DIG_AGENCIA_FAVORECIDO DigAgenciaFavorecido,
	                    CODIGO_RECEITA_TRIBUTO CodigoReceitaTributo,
	                    MES_ANO_COMPETENCIA MesAnoCompetencia,
	                    VAL_PREVISTO_PAGTO_INSS ValPrevistoPagtoInss,
	                    VAL_OUTRAS_ENTIDADES ValOutrasEntidades,
	                    ATUALIZACAO_MONETARIA AtualizacaoMonetaria,
	                    PERIODO_APURACAO PeriodoApuracao,
	                    NUMERO_REFERENCIA NumeroReferencia,
	                    VAL_RECEITA_BRUTA_ACUM ValReceitaBrutaAcum,
	                    PERC_RECEITA_BRUTA_ACUM PercReceitaBrutaAcum,
	                    ANO_BASE AnoBase,
	                    RENAVAM Renavam,
	                    UF_PLACA UfPlaca,
	                    CODIGO_MUNICIPIO CodigoMunicipio,
	                    PLACA_VEICULO PlacaVeiculo,
	                    OPCAO_PAGAMENTO OpcaoPagamento,
	                    OPCAO_RETIRADA_CRVL OpcaoRetiradaCrvl,
	                    PARCELA_ENVIADO_SERASA ParcelaEnviadoSerasa,
	                    IDENT_FGTS IdentFgts,
	                    LACRE_FGTS LacreFgts,
	                    DIG_LACRE_FGTS DigLacreFgts,
	                    VAL_HOLD_BACK ValHoldBack,
	                    VAL_CONTRIBUICAO ValContribuicao,
	                    VAL_BONUS ValBonus,
	                    VAL_FLOOR_PLAN ValFloorPlan,
	                    VAL_OUTRAS_DESPESAS ValOutrasDespesas,
	                    VAL_MULTA ValMulta,
	                    PERC_DARF PercDarf,
	                    VAL_HONORARIO ValHonorario,
	                    NUM_DIVIDA_ATIVA NumDividaAtiva,
	                    NUM_PARCELAMENTO_AIIM_DI NumParcelamentoAiimDi,
	                    CAE Cae,
	                    CODIGO_PAGAMENTO CodigoPagamento,
	                    GRUPO_RECEITA GrupoReceita,
	                    CODIGO_MUNICIPIO_PG CodigoMunicipioPg,
	                    ENVIADO_CUSTODIA EnviadoCustodia,
	                    CODIGO_CMC7_CHEQUE CodigoCmc7Cheque,
	                    DIGAG_CONTA_FAVORECIDO DigagContaFavorecido,
	                    PROPOSTA Proposta,
	                    CARTEIRA Carteira,
	                    INSTRUCAO Instrucao,
	                    ENVIADO_SERASA_PEFIN EnviadoSerasaPefin,
	                    IDENTIFICACAO Identificacao,
	                    DES_PAGAMENTO DesPagamento,
	                    CONDICAO Condicao,
	                    RESIDUAL Residual,
	                    DTA_RECEBIMENTO_CHEQUE DtaRecebimentoCheque,
	                    USU_RECEBIMENTO_CHEQUE UsuRecebimentoCheque,
	                    EXCLUI_TITULO_NA_DEVOLUCAO ExcluiTituloNaDevolucao,
	                    ORIGEM_FORMULA_CUSTEIO OrigemFormulaCusteio,
	                    UF_COMPENSACAO UfCompensacao,
	                    PRACA_COMPENSACAO PracaCompensacao,
	                    TIPO_MOVIMENTO TipoMovimento,
	                    TAXA_ADMINISTRADORA TaxaAdministradora,
	                    CODIGO_AVALISTA CodigoAvalista,
	                    NRO_DIAS NroDias,
	                    LOCALIZACAO Localizacao,
	                    NSU Nsu,
	                    CHAVE_SAP ChaveSap,
	                    DTHR_INTEGRACAO_SAP DthrIntegracaoSap,
	                    CONDICAO_PAGAMENTO CondicaoPagamento,
	                    VAL_TAXA_ADMINISTRATIVA ValTaxaAdministrativa,
	                    NRO_PAC NroPac,
	                    TIPO_CONTA TipoConta,
	                    PROCESSO Processo,
	                    CONTADOR_OPERACAO_CONDICAO ContadorOperacaoCondicao,
	                    LOTE_DI LoteDi,
	                    TIPO_ITEM TipoItem,
	                    ENVIADO_EMAIL_AUTOMATICO EnviadoEmailAutomatico,
	                    DTA_ENVIO_EMAIL_AUTOMATICO DtaEnvioEmailAutomatico,
	                    DTA_VENCIMENTO_REAGENDADO DtaVencimentoReagendado,
	                    VAL_PAGTO_PARCIAL ValPagtoParcial,
	                    CATEGORIA Categoria,
	                    ENVIADO_SERASA_RELATO EnviadoSerasaRelato,
	                    ACEITE Aceite,
	                    LINHA_DIGITAVEL_COMP LinhaDigitavelComp,
	                    OPERACAO_CANCEL OperacaoCancel,
	                    RESUMO_VENDA ResumoVenda,
	                    REVENDA_TRANSF RevendaTransf,
	                    OPERACAO_TRANSF OperacaoTransf,
	                    NSU_REDE NsuRede,
	                    NUMERO_AUTORIZACAO_CARTAO NumeroAutorizacaoCartao,
	                    AUDITADO Auditado,
	                    USUARIO_AUDITORIA UsuarioAuditoria,
	                    DTA_AUDITORIA DtaAuditoria,
	                    AUTORIZACAO_CREDITAL AutorizacaoCredital,
	                    VAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,
	                    VAL_PIS_ST ValPisSt,
	                    VAL_COFINS_ST ValCofinsSt,
	                    VAL_BASE_CSLL ValBaseCsll,
	                    CONTATO_SERVIU_BASE_PCC ContatoServiuBasePcc,
	                    VAL_PECAS ValPecas,
	                    VAL_SERVICOS ValServicos,
	                    LOTE_TEMP LoteTemp,
	                    SOLICITACAO_SERVICO SolicitacaoServico,
	                    CLIENTE_CENTRALIZADOR ClienteCentralizador,
	                    PER_JUROS_COMPRADOR PerJurosComprador,
	                    INDICATIVO_IOF IndicativoIof,
	                    CAIXA_USUARIO CaixaUsuario,
	                    SITUACAO_FAT_FABRICA SituacaoFatFabrica,
	                    REVENDA_COMPROMISSO RevendaCompromisso,
	                    PLANO_CONTRATO PlanoContrato,
	                    REQUEST_ID RequestId,
	                    MERCHANT_ORDER_ID MerchantOrderId,
	                    CONTRATO_REVISAO ContratoRevisao,
	                    DTA_ENVIO_ABATIMENTO DtaEnvioAbatimento,
	                    INSTRUCAO_ENVIO InstrucaoEnvio,
	                    VAL_PAGTO_NG ValPagtoNg,
	                    VAL_SEGURO_NG ValSeguroNg,
	                    VAL_JUROS_NG ValJurosNg,
	                    VAL_MULTA_NG ValMultaNg,
	                    VAL_TXBANCO_NG ValTxbancoNg,
	                    VAL_DESCONTO_NG ValDescontoNg,
	                    VAL_N_JUDICIAL_NG ValNJudicialNg,
	                    VAL_T_CARTORIO_NG ValTCartorioNg,
	                    VAL_SPC_NG ValSpcNg,
	                    VAL_SERASA_NG ValSerasaNg,
	                    VAL_GRAVAME_NG ValGravameNg,
	                    PAYMENT_ID PaymentId,
	                    PAYMENT_METHOD PaymentMethod,
	                    POS_ID PosId,
	                    DDA Dda,
	                    VAL_OUTRAS_DESPESAS_TITULO ValOutrasDespesasTitulo,
	                    TRANSACTION_ID TransactionId,
	                    AUTORIZA_PAGAMENTO AutorizaPagamento,
	                    DTA_AUTORIZA_PAGAMENTO DtaAutorizaPagamento,
	                    USUARIO_AUTORIZA_PAGTO UsuarioAutorizaPagto,
	                    QTD_DIAS_NEGATIVACAO QtdDiasNegativacao,
	                    ENVIADO_EQUALSCORE EnviadoEqualscore
                    FROM
	                    FIN_TITULO
                    WHERE
	                    EMPRESA = :Empresa
	                    AND REVENDA = :Revenda{sqlConsulta}{sqlOrdenacao}";

            // Only the SQL text is returned. Binding values is left to the caller's parameter
            // object.
            return sql;
        }

        /// <summary>
        /// Loads one title by the table's identifying columns: empresa, revenda, titulo, duplicata,
        /// cliente and tipo. The identifier model is passed directly as the parameter source, so
        /// its property names must match the placeholders. The optional transaction lets the read
        /// see uncommitted changes from the caller.
        /// </summary>
        public FinTituloModel ObterFinTitulo(FinTituloIdentificadorModel finTituloIdentificador, IDbTransaction Transacao = null)
        {
            // The fragment starts with a tab and AND, so it joins cleanly after ":Revenda" in
            // SqlFinTitulo.
            var sql = SqlFinTitulo(@"	AND TITULO =:Titulo
	                                            AND DUPLICATA = :Duplicata
	                                            AND CLIENTE = :Cliente
	                                            AND TIPO = :Tipo");

            // The same object supplies Empresa and Revenda for the base WHERE clause and the four
            // extra keys.
            return DbContext.Obter<FinTituloModel>(sql, finTituloIdentificador, Transacao);
        }

        /// <summary>
        /// Returns the OPERACAO of a title with type 'AD' whose TIPO_COBRANCA is 'O' or 'P',
        /// located by empresa, revenda, cliente and titulo. Duplicata is not part of the filter, so
        /// several rows can match.
        /// </summary>
        public long? GetOperacaoTituloPagamento(int empresa, int revenda, int cliente, long titulo)
        {
            // Type and billing codes are literals in the SQL, not parameters, so changing them
            // means editing this text.
            string sql = @"select OPERACAO 
                                    from FIN_TITULO 
                                   where EMPRESA = :empresa
                                     and REVENDA = :revenda
                                     and CLIENTE = :cliente
                                     and TIPO = 'AD'
                                     and TITULO = :titulo
                                     and TIPO_COBRANCA in ('O', 'P') ";

            // Member names are lowercase to match the lowercase placeholders.
            return DbContext.ObterScalar<long?>(sql, new
            {
                empresa,
                revenda,
                cliente,
                titulo
            });
        }

        /// <summary>
        /// Finds the 'CH' title tied to an operation and returns its STATUS and TITULO. The IN list
        /// holds a single value, so it acts as a plain equality test.
        /// </summary>
        public StatusTituloPagamentoModel RetornaStatusTituloPagamento(int empresa, int revenda, long operacao)
        {
            // Only two columns are selected and aliased to the property names of
            // StatusTituloPagamentoModel.
            string sql = @"Select STATUS Status, TITULO Titulo
                     from FIN_TITULO 
                    where EMPRESA  = :empresa
                      and REVENDA  = :revenda
                      and OPERACAO = :operacao
                      and TIPO in ('CH')  ";

            // No transaction is passed, so this read runs outside any caller transaction.
            return DbContext.Obter<StatusTituloPagamentoModel>(sql, new
            {
                empresa,
                revenda,
                operacao
            });
        }

        /// <summary>
        /// Returns the emission date of a title of the given tipo. The title is reached through the
        /// billing header (FAT_MOVIMENTO_CAPA) whose CONTATO matches, with the two tables joined on
        /// empresa, revenda and operacao.
        /// </summary>
        public DateTime ObterDtaEmissaoPorContatoFatMovCapa(int empresa, int revenda, long contato, string tipo)
        {
            // Implicit join in the WHERE clause. Only FT.DTA_EMISSAO is selected, so the scalar
            // read takes the first column of the result.
            var sql = @"SELECT
	                                FT.DTA_EMISSAO
                                FROM
	                                FIN_TITULO FT,
	                                FAT_MOVIMENTO_CAPA FMC
                                WHERE
	                                FT.EMPRESA = FMC.EMPRESA
	                                AND FT.REVENDA = FMC.REVENDA
	                                AND FT.OPERACAO = FMC.OPERACAO
	                                AND FT.EMPRESA = :Empresa
	                                AND FT.REVENDA = :Revenda
	                                AND FMC.CONTATO = :Contato
	                                AND FT.TIPO = :Tipo";

            // The return type is non-nullable DateTime. What comes back when no row matches
            // depends on how ObterScalar handles an empty result.
            return DbContext.ObterScalar<DateTime>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Tipo = tipo
            });
        }

        /// <summary>
        /// Returns the STATUS of the title that matches client, operation, tipo and an exact
        /// VAL_TITULO. The amount is compared with equality, so for example a decimal of 150.00
        /// matches only a stored value equal to 150.
        /// </summary>
        public string ObterStatusPorOperacaoValTitulo(int empresa, int revenda, int cliente, long operacao, decimal valTitulo, string tipo)
        {
            // Every filter is bound as a parameter, and tipo is supplied by the caller rather than
            // fixed in the SQL.
            var sql = @"SELECT
								STATUS
								FROM
									FIN_TITULO
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND CLIENTE = :Cliente
									AND OPERACAO = :Operacao
									AND TIPO = :Tipo
									AND VAL_TITULO = :ValTitulo";

            // The order of the anonymous members does not matter, because placeholders are matched
            // by name.
            return DbContext.ObterScalar<string>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Cliente = cliente,
                Operacao = operacao,
                ValTitulo = valTitulo,
                Tipo = tipo
            });
        }

        /// <summary>
        /// Returns the CLIENTE of the 'CR' title linked to a proposal. The value is read through
        /// Obter&lt;string&gt;, not ObterScalar, and the optional transaction is passed as the
        /// third argument.
        /// </summary>
        public string ObtemFinTitulo(int Empresa, int Revenda, int Proposta, IDbTransaction conexao = null)
        {
            // Parameter names are capitalised to match the method's own capitalised arguments
            // through the anonymous-object shorthand.
            return (DbContext.Obter<string>(@"
							select
								CLIENTE
							from
								FIN_TITULO
							where  EMPRESA = :Empresa
							and    REVENDA = :Revenda
							and    PROPOSTA = :Proposta
							and    TIPO = 'CR'	", new { Empresa, Revenda, Proposta }, conexao));

        }

        /// <summary>
        /// Marks one title as 'PT' and overwrites its HISTORICO with sLcHistAD. The row is located
        /// by the six key columns taken from retornoFinTitulo, so that model must already hold the
        /// keys of an existing row, for example one loaded through ObterFinTitulo. The transaction
        /// comes first here and is required, unlike in the other methods.
        /// </summary>
        public void UpdateFinTituloVendaDireta(IDbTransaction conexao, FinTituloModel retornoFinTitulo, string sLcHistAD)
        {
            // HISTORICO is replaced outright, not appended to, so any earlier history text on the
            // row is lost.
            const string update = @"
                                    update FIN_TITULO
                                       set STATUS    = 'PT'
                                        , HISTORICO = :sLcHistAD
                                     where EMPRESA   = :Empresa
                                       and REVENDA   = :Revenda
                                       and TITULO    = :Titulo
                                       and DUPLICATA = :Duplicata
                                       and CLIENTE   = :Cliente
                                       and TIPO      = :Tipo";

            // Property shorthand exposes the model's properties as Empresa, Revenda, Titulo and
            // the rest, matching the capitalised placeholders. sLcHistAD binds to :sLcHistAD.
            DbContext.Execute(update, new
            {
                sLcHistAD,
                retornoFinTitulo.Empresa,
                retornoFinTitulo.Revenda,
                retornoFinTitulo.Titulo,
                retornoFinTitulo.Duplicata,
                retornoFinTitulo.Cliente,
                retornoFinTitulo.Tipo,
            }, conexao);
        }

        /// <summary>
        /// Returns VAL_TITULO for one title identified by its six key columns. The return type is
        /// nullable decimal.
        /// </summary>
        public decimal? ObterValorTituloPorFiltros(int usadoEmp, int usadoRev, long usadoTitulo, string usadoDup, int usadoCliente, string usadoTipo)
        {
            // The placeholders reuse the method's argument names, so renaming an argument means
            // renaming its placeholder too.
            var sql = @" select VAL_TITULO
                      from FIN_TITULO
                     where EMPRESA   = :usadoEmp
                       and REVENDA   = :usadoRev
                       and TITULO    = :usadoTitulo
                       and DUPLICATA = :usadoDup
                       and CLIENTE   = :usadoCliente
                       and TIPO      = :usadoTipo";

            // This read runs without a transaction, so it does not see uncommitted changes from a
            // caller's open transaction.
            return DbContext.ObterScalar<decimal?>(sql, new
            {
                usadoEmp,
                usadoRev,
                usadoTitulo,
                usadoDup,
                usadoCliente,
                usadoTipo
            });
        }

        /// <summary>
        /// Returns FATOPERACAO for titles of an operation, filtered only by empresa, revenda and
        /// operacao. When several titles share the operation, which value comes back depends on
        /// ObterScalar and on the row order.
        /// </summary>
        public int? ObterFatOperacaoFinTitulo(int empresa, int revenda, long operacao)
        {
            // No TIPO or STATUS filter is applied, so every title of the operation qualifies.
            string sql = @" SELECT FATOPERACAO FROM FIN_TITULO
                         WHERE EMPRESA = :empresa
                          AND REVENDA = :revenda
                          AND OPERACAO = :operacao";

            // The return type is nullable int, so the result can be represented as null.
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, operacao });
        }

        /// <summary>
        /// Sets FATOPERACAO to the new value on every title of the operation, and rewrites
        /// HISTORICO by textual replacement of the old number. For example, with fatOperacaoAnt 123
        /// and fatOperacao 456, "NF 123" becomes "NF 456". Because REPLACE works on substrings, "NF
        /// 1234" becomes "NF 4564".
        /// </summary>
        public void AtualizarOperacaoFinTitulo(int empresa, int revenda, long operacao, int fatOperacao, int fatOperacaoAnt, IDbTransaction transaction = null)
        {
            // :fatOperacao appears twice, in SET and in REPLACE, so a single bound value feeds
            // both. The integer arguments are used as text by REPLACE.
            string sql = @"UPDATE FIN_TITULO 
                    SET FATOPERACAO = :fatOperacao, 
                        HISTORICO = REPLACE(HISTORICO, :fatOperacaoAnt, :fatOperacao)
                    WHERE EMPRESA = :empresa 
                      AND REVENDA = :revenda
                      AND OPERACAO = :operacao ";

            // The optional transaction lets this update be committed or rolled back together with
            // the caller's other changes.
            DbContext.Execute(sql, new { fatOperacao, fatOperacaoAnt, empresa, revenda, operacao }, transaction);
        }

        /// <summary>
        /// Lists full rows of the client's title with type 'CP' and status 'EM'. Duplicata is not
        /// filtered, so every installment of that title number can be returned.
        /// </summary>
        public List<FinTituloModel> ObterTitulos(int empresa, int revenda, string cliente, long titulo, IDbTransaction transaction = null)
        {
            // The fragment starts with a space, which keeps it separate from ":Revenda" in the
            // base query.
            var sql = SqlFinTitulo(@" AND CLIENTE = :cliente
                          AND TITULO = :titulo
                          AND TIPO = 'CP'
                          AND STATUS = 'EM'");

            // The transaction is passed by name, so the call does not depend on the position of
            // ObterLista's parameters.
            return DbContext.ObterLista<FinTituloModel>(sql, new
            {
                empresa,
                revenda,
                cliente,
                titulo
            }, transaction: transaction);
        }

        /// <summary>
        /// Finds the open 'CP' title (status 'EM') for a used vehicle taken as payment on a
        /// proposal. The path runs from the proposal's final negotiation payment, through its
        /// appraisal and the vehicle's entry invoice, to the titles of that invoice's operation. A
        /// title qualifies only if its value equals the payment value exactly.
        /// </summary>
        public ConsultaTitulosUsadoPropostaModel BuscaTituloUsado(int empresa, int revenda, int proposta, int nroPagamento, IDbTransaction transaction = null)
        {
            // The default pattern uses || concatenation. For appraisal 57 it becomes '%57%', which
            // matches any text containing 57, including "157".
            var replaceDB = "'%' || PA.AVALIACAO || '%'";
            // SQL Server concatenates strings with + and does not implicitly turn the number into
            // text, so that branch casts AVALIACAO to VARCHAR(10).
            if (DbContext.IsSqlServer())
            {
                // A value longer than ten characters would not fit in VARCHAR(10).
                replaceDB = "'%' + CAST(PA.AVALIACAO AS VARCHAR(10)) + '%'";
            }

            // The payment is linked to the appraisal in one of three ways: the AVALIACAO field, or
            // the appraisal number appearing anywhere inside IDENTIFICACAO or DES_PAGAMENTO. Only
            // payment conditions of type 'F' or 'N' and vehicles with NOVO_USADO 'U' are
            // considered.
            string sql = @$"select AP.AVALIACAO as Avaliacao,
                               VV.NUMERO_NOTA_NFENTRADA as UsadoCpNota,
                               FT.TITULO as UsadoCpTitulo,
                               FT.DUPLICATA as UsadoCpDuplicata,
                               FT.CLIENTE as UsadoCpCliente,
                               FT.TIPO as UsadoCpTipo,
                               FT.STATUS as UsadoCpStatus,
                               VV.VEICULO as UsadoCpVeiculo,
                               FT.EMPRESA as Empresa,
                               FT.REVENDA as Revenda
                          from VEI_PROPOSTA PP
                         inner join VEI_PAGAMENTO PG on (PG.EMPRESA = PP.EMPRESA and
                                                        PG.REVENDA = PP.REVENDA and
                                                        PG.PROPOSTA = PP.PROPOSTA and
                                                        PG.NEGOCIACAO = PP.NEGOCIACAO_FINAL)
                         inner join FAT_CONDICAO_PAGAMENTO CP on (CP.EMPRESA = PG.EMPRESA and
                                                                 CP.CONDICAO = PG.CONDICAO)
                         inner join VEI_AVALIACAO_PROPOSTA AP on (AP.EMPRESA = PP.EMPRESA and
                                                                 AP.REVENDA = PP.REVENDA and
                                                                 AP.PROPOSTA = PP.PROPOSTA)
                         inner join VEI_AVALIACAO PA on (PA.EMPRESA = AP.EMPRESA and
                                                        PA.AVALIACAO = AP.AVALIACAO)
                         inner join VEI_VEICULO VV on (VV.EMPRESA = PA.EMPRESA and
                                                      VV.CHASSI = PA.CHASSI)
                         inner join FAT_MOVIMENTO_CAPA MC on (MC.EMPRESA = VV.EMPRESA_NFENTRADA and
                                                             MC.REVENDA = VV.REVENDA_NFENTRADA and
                                                             MC.NUMERO_NOTA_FISCAL =
                                                             VV.NUMERO_NOTA_NFENTRADA and
                                                             MC.SERIE_NOTA_FISCAL =
                                                             VV.SERIE_NOTA_NFENTRADA and
                                                             MC.TIPO_TRANSACAO =
                                                             VV.TIPO_TRANSACAO_NFENTRADA and
                                                             MC.CONTADOR = VV.CONTADOR_NFENTRADA)
                         inner join FIN_TITULO FT on (FT.EMPRESA = MC.EMPRESA and
                                                     FT.REVENDA = MC.REVENDA and
                                                     FT.OPERACAO = MC.OPERACAO)
                         where PP.EMPRESA = :empresa
                           and PP.REVENDA = :revenda
                           and PP.PROPOSTA = :proposta
                           and PG.NUMERO_PAGAMENTO = :nroPagamento
                           and VV.NOVO_USADO = 'U'
                           and CP.TIPO_PAGTO in ('F', 'N')
                           and PG.VAL_PAGAMENTO = FT.VAL_TITULO
                           and FT.TIPO = 'CP'
                           and FT.STATUS = 'EM'
                           and ((PG.AVALIACAO = PA.AVALIACAO) or
                               (PG.IDENTIFICACAO LIKE {replaceDB}) or
                               (PG.DES_PAGAMENTO LIKE {replaceDB})) ";

            // Obter returns a single model even though the joins can match several rows, for
            // example several appraisals on one proposal.
            return DbContext.Obter<ConsultaTitulosUsadoPropostaModel>(sql, new { empresa, revenda, proposta, nroPagamento }, transaction);
        }

        /// <summary>
        /// Runs a reduced SELECT chosen by indiceCondicao, with the filter values taken from the
        /// properties of finTituloIdentificador. Alongside the basic columns, each row carries
        /// ValPagtoNg, computed as total payments minus total returned checks. An index outside 1
        /// to 8 leaves the condition empty, so only EMPRESA filters and every title of the company
        /// is returned.
        /// </summary>
        public List<FinTituloModel> ObterFinTituloGenerico(FinTituloModel finTituloIdentificador, int indiceCondicao)
        {
            // Starts empty so that an index with no case adds no condition.
            var strCondicao = "";
            // Every case adds REVENDA, so Revenda must be set on the model whenever the index is
            // between 1 and 8.
            switch (indiceCondicao)
            {
                // Case 1 selects the operation's titles whose TIPO differs from the given one.
                case 1:
                    strCondicao = @"   
									AND REVENDA = :Revenda 
	                                AND OPERACAO = :Operacao
	                                AND TIPO <> :Tipo ";
                    break;
                // Case 2 finds titles by type, duplicata and proposta, without operation or
                // client.
                case 2:
                    strCondicao = @"   
									AND REVENDA = :Revenda 
									AND TIPO = :Tipo
	                                AND DUPLICATA = :Duplicata
	                                AND PROPOSTA = :Proposta ";
                    break;
                // Case 3 uses the full title key, the same columns used by ObterFinTitulo.
                case 3:
                    strCondicao = @"   
									AND REVENDA = :Revenda 
									AND TITULO =:Titulo
	                                AND DUPLICATA = :Duplicata
	                                AND CLIENTE = :Cliente
									AND TIPO = :Tipo ";
                    break;
                // Case 4 matches operation, type and exact title value.
                case 4:
                    strCondicao = @"   
									AND REVENDA = :Revenda 
	                                AND OPERACAO = :Operacao
									AND TIPO = :Tipo
									AND VAL_TITULO = :ValTitulo ";
                    break;
                // Case 5 matches operation, type and the payment description fields IDENTIFICACAO,
                // DES_PAGAMENTO and CONDICAO, all by exact equality.
                case 5:
                    strCondicao = @"   
									AND REVENDA = :Revenda 
	                                AND OPERACAO = :Operacao
									AND TIPO = :Tipo 
									AND IDENTIFICACAO = :Identificacao
									AND DES_PAGAMENTO = :DesPagamento
									AND CONDICAO = :Condicao ";
                    break;
                // Case 6 is case 4 with CONDICAO added.
                case 6:
                    strCondicao = @"   
									AND REVENDA = :Revenda 
	                                AND OPERACAO = :Operacao
									AND VAL_TITULO = :ValTitulo
									AND TIPO = :Tipo
	                                AND CONDICAO = :Condicao ";
                    break;
                // Case 7 applies the same filters as case 4.
                case 7:
                    strCondicao = @"  
									AND REVENDA = :Revenda 
	                                AND OPERACAO = :Operacao
									AND TIPO = :Tipo
									AND VAL_TITULO = :ValTitulo ";
                    break;
                // Case 8 is case 5 with DUPLICATA added.
                case 8:
                    strCondicao = @"  
									AND REVENDA = :Revenda 
	                                AND OPERACAO = :Operacao
									AND TIPO = :Tipo
									AND IDENTIFICACAO = :Identificacao
									AND DES_PAGAMENTO = :DesPagamento
									AND CONDICAO = :Condicao
	                                AND DUPLICATA = :Duplicata ";
                    break;
            }

            // ValPagtoNg subtracts returned checks from payments, and COALESCE turns a missing sum
            // into 0. For example, payments of 300 and 200 with one 150 return give 350. With no
            // payments and no returns the result is 0. The result is aliased into the existing
            // ValPagtoNg property of the model, replacing what that column would normally hold.
            var sql = $@"
								SELECT
									T.REVENDA Revenda,
									T.TITULO Titulo,
									T.DUPLICATA Duplicata,
									T.CLIENTE Cliente,
									T.TIPO Tipo,
									T.STATUS Status,
									T.VAL_TITULO ValTitulo,
									T.DTA_VENCIMENTO DtaVencimento,
									T.PAGAR_RECEBER PagarReceber,
									COALESCE(
										(SELECT SUM(P.VAL_PAGAMENTO) FROM FIN_TITULO_PAGAMENTO P 
										 WHERE P.EMPRESA   = T.EMPRESA  
										   AND P.REVENDA   = T.REVENDA  
										   AND P.TITULO    = T.TITULO   
										   AND P.DUPLICATA = T.DUPLICATA  
										   AND P.CLIENTE   = T.CLIENTE  
										   AND P.TIPO      = T.TIPO), 0
									) -
									COALESCE(
										(SELECT SUM(D.VAL_DEVOLUCAO) FROM FIN_DEVOLUCAO_CHEQUE D 
										 WHERE D.EMPRESA   = T.EMPRESA  
										   AND D.REVENDA   = T.REVENDA  
										   AND D.TITULO    = T.TITULO   
										   AND D.DUPLICATA = T.DUPLICATA  
										   AND D.CLIENTE   = T.CLIENTE  
										   AND D.TIPO      = T.TIPO), 0
									) AS ValPagtoNg 
								FROM
									FIN_TITULO T 
								WHERE
									EMPRESA = :Empresa {strCondicao}";


            // The whole model is the parameter source, so its property names must match every
            // placeholder used by the chosen case.
            return DbContext.ObterLista<FinTituloModel>(sql, finTituloIdentificador);
        }

        /// <summary>
        /// Lists full title rows for a company and revenda, adding a filter only for each optional
        /// argument that is present. For example, proposta 10 with tipo "CR" adds PROPOSTA and
        /// TIPO, while empty strings and a null proposta add nothing.
        /// </summary>
        public IEnumerable<FinTituloModel> ListarTitulos(int empresa, int revenda, int? proposta = null, string tipo = "", string statusDiferente = "", IDbTransaction transaction = null)
        {
            // Collects the optional AND clauses in order, each padded with spaces.
            StringBuilder sqlConsulta = new StringBuilder();

            // Tested with HasValue, so a proposta of 0 still adds the filter.
            if (proposta.HasValue)
            {
                sqlConsulta.Append(" AND PROPOSTA = :proposta ");
            }

            // Null and empty both skip the type filter.
            if (!string.IsNullOrEmpty(tipo))
            {
                sqlConsulta.Append(" AND TIPO = :tipo ");
            }

            // Filters by exclusion: rows whose STATUS equals this value are left out.
            if (!string.IsNullOrEmpty(statusDiferente))
            {
                sqlConsulta.Append(" AND STATUS <> :statusDiferente ");
            }

            // No ordering is passed, so the row order is whatever the database returns.
            var sql = SqlFinTitulo(sqlConsulta.ToString());

            // All five values are always supplied, even when their placeholders were not added to
            // the SQL.
            return DbContext.ObterLista<FinTituloModel>(sql, new { empresa, revenda, proposta, tipo, statusDiferente }, transaction: transaction);
        }


        /// <summary>
        /// Returns only TIPO and STATUS for every title of the operation. The other properties of
        /// each model are left at their defaults.
        /// </summary>
        public List<FinTituloModel> BuscarTipoDoTitulo(int empresa, int revenda, int operacao)
        {
            // The string is interpolated but contains no holes, so it is sent exactly as written.
            var sql = $@"select
						  ft.TIPO as Tipo,
						  ft.STATUS as Status
					  from
						  FIN_TITULO ft
					  where
						  ft.EMPRESA = :empresa
						  and ft.REVENDA = :revenda
						  and ft.OPERACAO = :operacao";

            // No transaction is passed, so the read runs outside any open one.
            return DbContext.ObterLista<FinTituloModel>(sql, new { empresa, revenda, operacao });
        }

        /// <summary>
        /// Counts payments with TIPO_COBRANCA 'P' made on the operation's 'CR' titles that have
        /// status 'PT' and a client present in FAT_CLIENTE. Returns false when any such payment
        /// exists and true when the count is zero.
        /// </summary>
        public bool TituloPagoTotalmentePorConta(int empresa, int revenda, int operacao)
        {
            // FTP is joined on the full title key, so each qualifying payment row adds one to the
            // count.
            var sql = $@"select count(*)
               from FIN_TITULO FT,
                    FIN_TITULO_PAGAMENTO FTP,
                    FAT_CLIENTE FC
              where FT.EMPRESA = :empresa
                and FT.REVENDA = :revenda
                and FT.OPERACAO = :operacao
                and FT.TIPO = 'CR'
                and FT.STATUS = 'PT'
                and FC.CLIENTE = FT.CLIENTE
                and FTP.EMPRESA = FT.EMPRESA
                and FTP.REVENDA = FT.REVENDA
                and FTP.TITULO = FT.TITULO
                and FTP.DUPLICATA = FT.DUPLICATA
                and FTP.CLIENTE = FT.CLIENTE
                and FTP.TIPO = FT.TIPO
                and FTP.TIPO_COBRANCA = 'P'";

            // Read as int. The result depends only on whether the count is positive.
            var ret = DbContext.ObterScalar<int>(sql, new { empresa, revenda, operacao });

            // A count of one or more gives false.
            if (ret > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the key parts TITULO, DUPLICATA and TIPO of the client's titles for an
        /// operation. Each result can feed the six-argument payment sum below, together with the
        /// same empresa, revenda and cliente.
        /// </summary>
        public List<FinTituloModel> RetornarSqlSeTemPagamento(int empresa, int revenda, int cliente, int operacao)
        {
            // No STATUS or TIPO filter is applied, so titles of every type on the operation are
            // listed.
            var sql = $@"select FT.TITULO as Titulo,
                                FT.DUPLICATA as Duplicata,
                                FT.TIPO as Tipo
                           from FIN_TITULO FT
                          where FT.EMPRESA = :empresa
                            and FT.REVENDA = :revenda
                            and FT.CLIENTE = :cliente
                            and FT.OPERACAO = :operacao";

            // Only three properties are set on each returned model.
            return DbContext.ObterLista<FinTituloModel>(sql, new { empresa, revenda, cliente, operacao });
        }

        /// <summary>
        /// Sums VAL_PAGAMENTO across the payment rows of one title, identified by its six key
        /// columns, and returns it as int. SUM over no rows gives NULL in SQL, so the outcome for a
        /// title with no payments depends on how ObterScalar converts NULL to int.
        /// </summary>
        public int ExecutarSqlFinTituloPagamento(int empresa, int revenda, int cliente, long titulo, string duplicata, string tipo)
        {
            // The Pagamentos alias names the column, but the scalar read takes the value by
            // position.
            var sql = $@"select sum(FTP.VAL_PAGAMENTO) as Pagamentos
                           from FIN_TITULO_PAGAMENTO FTP
                          where FTP.EMPRESA = :empresa
                            and FTP.REVENDA = :revenda
                            and FTP.CLIENTE = :cliente
                            and FTP.TITULO = :titulo
                            and FTP.DUPLICATA = :duplicata
                            and FTP.TIPO = :tipo";

            // The type argument int governs how the decimal sum comes back from ObterScalar.
            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, cliente, titulo, duplicata, tipo });
        }

        /// <summary>
        /// Counts billing headers with STATUS 'F' whose FATOPERACAO_ORIGINAL is the given
        /// operation. Returns false when at least one exists and true when none do.
        /// </summary>
        public bool VerificarSeTemDevolucao(int empresa, int revenda, int operacao)
        {
            // Only headers linked back through FATOPERACAO_ORIGINAL are counted. Rows with a null
            // NUMERO_NOTA_FISCAL are excluded by the count of that column.
            var sql = $@"select count(FMC.NUMERO_NOTA_FISCAL) as QtdNota
                       from FAT_MOVIMENTO_CAPA FMC
                      WHERE FMC.EMPRESA = :empresa
                        AND FMC.REVENDA = :revenda
                        AND FMC.FATOPERACAO_ORIGINAL = :operacao
                        AND FMC.STATUS = 'F'";

            // The count is read as int and tested only for being positive.
            var ret = DbContext.ObterScalar<int>(sql, new { empresa, revenda, operacao });

            // Any matching header gives false, and zero gives true.
            if (ret > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
