/*
 * Reads, inserts, updates and deletes rows of FAT_FRENTE_CAIXA through the shared DbContext
 * inherited from BaseModulo, binding SQL parameters by name from anonymous objects or model
 * instances. A row is identified by five columns, EMPRESA, REVENDA, CONTATO, ORIGEM and TIPO_OS,
 * which the single-record read, the update and the delete all filter on. Create, update and delete
 * report their outcome as a Portuguese message string built from the affected-row count, so
 * callers must inspect the text rather than a number. Three further queries check for a pending
 * contact, look up a vehicle across several billing tables, and test whether a note number exists.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using System.Data;
using System.Data.Common;

namespace MelveLin.Faturamento.Modulos
{
    /// <summary>
    /// Data-access module for FAT_FRENTE_CAIXA; every method is stateless apart from the DbContext
    /// held by the base class, so one instance can serve successive calls, and transactions are
    /// passed per call rather than stored.
    /// </summary>
    public class FatFrenteCaixaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context-taking constructor with null, leaving BaseModulo to decide what
        /// context to use when none is supplied.
        /// </summary>
        public FatFrenteCaixaModulo() : this(null) { }

        /// <summary>
        /// Hands the context to BaseModulo; every query in this class goes through the inherited
        /// DbContext property.
        /// </summary>
        public FatFrenteCaixaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns all rows for one empresa/revenda pair, using no other filter, so the list covers
        /// every contact, origin and TIPO_OS of that pair.
        /// </summary>
        public List<FatFrenteCaixaModel> ObterListaFatFrenteCaixa(int empresa, int revenda, DbTransaction dbTransaction = null)
        {
            // Each column is aliased to the PascalCase name also used as a parameter name by the
            // insert and update, so a column added here needs an alias that follows the same
            // convention; END_CLIENTE_EMISSAO_NF_PEC is written by the insert but is not in this
            // list.
            const string query = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					ORIGEM Origem,
					SITUACAO Situacao,
					TIPO_TRANSACAO TipoTransacao,
					CAIXA Caixa,
					TIPO_OPERACAO TipoOperacao,
					NRO_ORCAMENTO NroOrcamento,
					TIPO_OS TipoOs,
					SEGURADORA Seguradora,
					CLIENTE_EMISSAO_NF ClienteEmissaoNf,
					TIPO_VENDA TipoVenda,
					BASE_ICMS_STVEIC BaseIcmsStveic,
					VALOR_ICMS_STVEIC ValorIcmsStveic,
					CALCULA_PIS_COFINS CalculaPisCofins,
					DIMINUI_IPI_DO_TOTAL DiminuiIpiDoTotal,
					VAL_PIS_ST ValPisSt,
					VAL_BASE_PCC ValBasePcc,
					VAL_COFINS_ST ValCofinsSt,
					VAL_CSLL ValCsll,
					NF_REVISAO_SEPARADA NfRevisaoSeparada,
					CLIENTE_FATURAMENTO ClienteFaturamento,
					DTA_NFDESCLIVRE_GARANTIA DtaNfdesclivreGarantia,
					NNF_DESCLIVRE_GARANTIA NnfDesclivreGarantia,
					DTA_RECEBEU_GARANTIA DtaRecebeuGarantia,
					NNF_RECEBEU_GARANTIA NnfRecebeuGarantia,
					VAL_CUSTO_VEICULO ValCustoVeiculo,
					VAL_INSS_RETIDO ValInssRetido,
					VAL_ICMS_COMO_DESCONTO ValIcmsComoDesconto,
					AGRUPA_DUPLICATA AgrupaDuplicata,
					ENVIADO_SEFAZ EnviadoSefaz,
					USUARIO_ENVOU_OSFRCX UsuarioEnvouOsfrcx,
					NFE_TIPO_ENVIO NfeTipoEnvio,
					BASE_ISSQN_BRUTA BaseIssqnBruta,
					NFE_WEBSERVICE NfeWebservice,
					NOTA_JA_EMITIDA NotaJaEmitida,
					ALIQUOTA_ISSQN AliquotaIssqn,
					PCT_BASE_INSS PctBaseInss,
					BASE_INSS BaseInss,
					CEP_LOCAL_SERVICO CepLocalServico,
					CONDICAOPAG_DIFERENTE CondicaopagDiferente,
					TIPO_INDUSTRIALIZACAO TipoIndustrializacao,
					FATOPERACAO_ORIGINAL_PT FatoperacaoOriginalPt,
					CALCULAR_ICMS_ST_BRUTO CalcularIcmsStBruto,
					TIPO_TRANSACAO_PECAS_NFSEP TipoTransacaoPecasNfsep,
					ENCOMENDA_VENDA_FUTURA EncomendaVendaFutura,
					CONTATO_NFSIMPLES_FAT_SAI ContatoNfsimplesFatSai,
					CODIGO_NFORDEM CodigoNfordem,
					NF_REFERENCIAL_NOTA NfReferencialNota,
					NF_REFERENCIAL_SERIE NfReferencialSerie,
					NF_REFERENCIAL_TRANSACAO NfReferencialTransacao,
					NF_REFERENCIAL_CONTADOR NfReferencialContador,
					NF_AJUSTE_ESTORNO NfAjusteEstorno,
					NFE_REFERENCIAL_CHAVE_ACESSO NfeReferencialChaveAcesso,
					CODIGOS_PAGTO_IR_REINF CodigosPagtoIrReinf,
					CODIGOS_PAGTO_PCC_REINF CodigosPagtoPccReinf,
					CLIENTE_EMISSAO_NF_S ClienteEmissaoNfS,
					CLIENTE_FATURAMENTO_S ClienteFaturamentoS,
					SOMA_ICMS_NORMAL SomaIcmsNormal,
					VAL_CUSTO_MEDIO_TERCEIROS ValCustoMedioTerceiros,
					CTRL_EMISSAO_TIPO CtrlEmissaoTipo,
					ICMSDESONERADO_DESCONTADONOTA IcmsdesoneradoDescontadonota,
					USUARIO_INICIOU_EMISSAO UsuarioIniciouEmissao FROM FAT_FRENTE_CAIXA  WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The anonymous property names empresa and revenda bind to :empresa and :revenda by
            // name, so renaming a variable here breaks the binding.
            object parametros = new { empresa, revenda };

            return DbContext.ObterLista<FatFrenteCaixaModel>(query, parametros, dbTransaction, true);
        }

        /// <summary>
        /// Reads one row by the full five-column key; identificadorRegistro is itself the parameter
        /// object, so its Empresa, Revenda, Contato, Origem and TipoOs properties supply the
        /// values.
        /// </summary>
        public FatFrenteCaixaModel ObterRegistroFatFrenteCaixa(FatFrenteCaixaBaseModel identificadorRegistro, DbTransaction dbTransaction = null)
        {
            // Same column list as the list query; the WHERE clause uses the five key columns, and
            // a null in any key property compares as unknown in SQL and matches no row.
            const string query = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					ORIGEM Origem,
					SITUACAO Situacao,
					TIPO_TRANSACAO TipoTransacao,
					CAIXA Caixa,
					TIPO_OPERACAO TipoOperacao,
					NRO_ORCAMENTO NroOrcamento,
					TIPO_OS TipoOs,
					SEGURADORA Seguradora,
					CLIENTE_EMISSAO_NF ClienteEmissaoNf,
					TIPO_VENDA TipoVenda,
					BASE_ICMS_STVEIC BaseIcmsStveic,
					VALOR_ICMS_STVEIC ValorIcmsStveic,
					CALCULA_PIS_COFINS CalculaPisCofins,
					DIMINUI_IPI_DO_TOTAL DiminuiIpiDoTotal,
					VAL_PIS_ST ValPisSt,
					VAL_BASE_PCC ValBasePcc,
					VAL_COFINS_ST ValCofinsSt,
					VAL_CSLL ValCsll,
					NF_REVISAO_SEPARADA NfRevisaoSeparada,
					CLIENTE_FATURAMENTO ClienteFaturamento,
					DTA_NFDESCLIVRE_GARANTIA DtaNfdesclivreGarantia,
					NNF_DESCLIVRE_GARANTIA NnfDesclivreGarantia,
					DTA_RECEBEU_GARANTIA DtaRecebeuGarantia,
					NNF_RECEBEU_GARANTIA NnfRecebeuGarantia,
					VAL_CUSTO_VEICULO ValCustoVeiculo,
					VAL_INSS_RETIDO ValInssRetido,
					VAL_ICMS_COMO_DESCONTO ValIcmsComoDesconto,
					AGRUPA_DUPLICATA AgrupaDuplicata,
					ENVIADO_SEFAZ EnviadoSefaz,
					USUARIO_ENVOU_OSFRCX UsuarioEnvouOsfrcx,
					NFE_TIPO_ENVIO NfeTipoEnvio,
					BASE_ISSQN_BRUTA BaseIssqnBruta,
					NFE_WEBSERVICE NfeWebservice,
					NOTA_JA_EMITIDA NotaJaEmitida,
					ALIQUOTA_ISSQN AliquotaIssqn,
					PCT_BASE_INSS PctBaseInss,
					BASE_INSS BaseInss,
					CEP_LOCAL_SERVICO CepLocalServico,
					CONDICAOPAG_DIFERENTE CondicaopagDiferente,
					TIPO_INDUSTRIALIZACAO TipoIndustrializacao,
					FATOPERACAO_ORIGINAL_PT FatoperacaoOriginalPt,
					CALCULAR_ICMS_ST_BRUTO CalcularIcmsStBruto,
					TIPO_TRANSACAO_PECAS_NFSEP TipoTransacaoPecasNfsep,
					ENCOMENDA_VENDA_FUTURA EncomendaVendaFutura,
					CONTATO_NFSIMPLES_FAT_SAI ContatoNfsimplesFatSai,
					CODIGO_NFORDEM CodigoNfordem,
					NF_REFERENCIAL_NOTA NfReferencialNota,
					NF_REFERENCIAL_SERIE NfReferencialSerie,
					NF_REFERENCIAL_TRANSACAO NfReferencialTransacao,
					NF_REFERENCIAL_CONTADOR NfReferencialContador,
					NF_AJUSTE_ESTORNO NfAjusteEstorno,
					NFE_REFERENCIAL_CHAVE_ACESSO NfeReferencialChaveAcesso,
					CODIGOS_PAGTO_IR_REINF CodigosPagtoIrReinf,
					CODIGOS_PAGTO_PCC_REINF CodigosPagtoPccReinf,
					CLIENTE_EMISSAO_NF_S ClienteEmissaoNfS,
					CLIENTE_FATURAMENTO_S ClienteFaturamentoS,
					SOMA_ICMS_NORMAL SomaIcmsNormal,
					VAL_CUSTO_MEDIO_TERCEIROS ValCustoMedioTerceiros,
					CTRL_EMISSAO_TIPO CtrlEmissaoTipo,
					ICMSDESONERADO_DESCONTADONOTA IcmsdesoneradoDescontadonota,
					USUARIO_INICIOU_EMISSAO UsuarioIniciouEmissao FROM FAT_FRENTE_CAIXA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND ORIGEM = :Origem
					AND TIPO_OS = :TipoOs";

            // The transaction is optional and forwarded as given, letting the read see uncommitted
            // work of an enclosing transaction.
            return DbContext.Obter<FatFrenteCaixaModel>(query, identificadorRegistro, dbTransaction);
        }

        /// <summary>
        /// Inserts one row from registro and turns the affected-row count into a message; this
        /// method takes an IDbTransaction while the read and update take a DbTransaction, and
        /// exceptions from Execute are not caught here.
        /// </summary>
        public string CriaRegistroFatFrenteCaixa(FatFrenteCaixaModel registro, IDbTransaction dbTransaction = null)
        {
            // Column names and :parameters pair by position, so inserting or removing one on
            // either side without the other shifts every following value into the wrong column.
            const string queryInsert = @"INSERT INTO FAT_FRENTE_CAIXA (EMPRESA,
					REVENDA,
					CONTATO,
					ORIGEM,
					SITUACAO,
					TIPO_TRANSACAO,
					CAIXA,
					TIPO_OPERACAO,
					NRO_ORCAMENTO,
					TIPO_OS,
					SEGURADORA,
					CLIENTE_EMISSAO_NF,
					TIPO_VENDA,
					BASE_ICMS_STVEIC,
					VALOR_ICMS_STVEIC,
					CALCULA_PIS_COFINS,
					DIMINUI_IPI_DO_TOTAL,
					VAL_PIS_ST,
					VAL_BASE_PCC,
					VAL_COFINS_ST,
					VAL_CSLL,
					NF_REVISAO_SEPARADA,
					CLIENTE_FATURAMENTO,
					DTA_NFDESCLIVRE_GARANTIA,
					NNF_DESCLIVRE_GARANTIA,
					DTA_RECEBEU_GARANTIA,
					NNF_RECEBEU_GARANTIA,
					VAL_CUSTO_VEICULO,
					VAL_INSS_RETIDO,
					VAL_ICMS_COMO_DESCONTO,
					AGRUPA_DUPLICATA,
					ENVIADO_SEFAZ,
					USUARIO_ENVOU_OSFRCX,
					NFE_TIPO_ENVIO,
					BASE_ISSQN_BRUTA,
					NFE_WEBSERVICE,
					NOTA_JA_EMITIDA,
					ALIQUOTA_ISSQN,
					PCT_BASE_INSS,
					BASE_INSS,
					CEP_LOCAL_SERVICO,
					CONDICAOPAG_DIFERENTE,
					TIPO_INDUSTRIALIZACAO,
					FATOPERACAO_ORIGINAL_PT,
					CALCULAR_ICMS_ST_BRUTO,
					TIPO_TRANSACAO_PECAS_NFSEP,
					ENCOMENDA_VENDA_FUTURA,
					CONTATO_NFSIMPLES_FAT_SAI,
					CODIGO_NFORDEM,
					NF_REFERENCIAL_NOTA,
					NF_REFERENCIAL_SERIE,
					NF_REFERENCIAL_TRANSACAO,
					NF_REFERENCIAL_CONTADOR,
					NF_AJUSTE_ESTORNO,
					NFE_REFERENCIAL_CHAVE_ACESSO,
					CODIGOS_PAGTO_IR_REINF,
					CODIGOS_PAGTO_PCC_REINF,
					CLIENTE_EMISSAO_NF_S,
					CLIENTE_FATURAMENTO_S,
					SOMA_ICMS_NORMAL,
					VAL_CUSTO_MEDIO_TERCEIROS,
					CTRL_EMISSAO_TIPO,
					ICMSDESONERADO_DESCONTADONOTA,
					USUARIO_INICIOU_EMISSAO,
				    END_CLIENTE_EMISSAO_NF_PEC) VALUES (:Empresa,
					:Revenda,
					:Contato,
					:Origem,
					:Situacao,
					:TipoTransacao,
					:Caixa,
					:TipoOperacao,
					:NroOrcamento,
					:TipoOs,
					:Seguradora,
					:ClienteEmissaoNf,
					:TipoVenda,
					:BaseIcmsStveic,
					:ValorIcmsStveic,
					:CalculaPisCofins,
					:DiminuiIpiDoTotal,
					:ValPisSt,
					:ValBasePcc,
					:ValCofinsSt,
					:ValCsll,
					:NfRevisaoSeparada,
					:ClienteFaturamento,
					:DtaNfdesclivreGarantia,
					:NnfDesclivreGarantia,
					:DtaRecebeuGarantia,
					:NnfRecebeuGarantia,
					:ValCustoVeiculo,
					:ValInssRetido,
					:ValIcmsComoDesconto,
					:AgrupaDuplicata,
					:EnviadoSefaz,
					:UsuarioEnvouOsfrcx,
					:NfeTipoEnvio,
					:BaseIssqnBruta,
					:NfeWebservice,
					:NotaJaEmitida,
					:AliquotaIssqn,
					:PctBaseInss,
					:BaseInss,
					:CepLocalServico,
					:CondicaopagDiferente,
					:TipoIndustrializacao,
					:FatoperacaoOriginalPt,
					:CalcularIcmsStBruto,
					:TipoTransacaoPecasNfsep,
					:EncomendaVendaFutura,
					:ContatoNfsimplesFatSai,
					:CodigoNfordem,
					:NfReferencialNota,
					:NfReferencialSerie,
					:NfReferencialTransacao,
					:NfReferencialContador,
					:NfAjusteEstorno,
					:NfeReferencialChaveAcesso,
					:CodigosPagtoIrReinf,
					:CodigosPagtoPccReinf,
					:ClienteEmissaoNfS,
					:ClienteFaturamentoS,
					:SomaIcmsNormal,
					:ValCustoMedioTerceiros,
					:CtrlEmissaoTipo,
					:IcmsdesoneradoDescontadonota,
					:UsuarioIniciouEmissao,
					:EndClienteEmissaoNfPec)";

            // Execute returns the affected-row count; any count above zero yields the success
            // text, while zero yields the "Nenhum registro" text rather than an exception.
            if (DbContext.Execute(queryInsert, registro, dbTransaction, true, false) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Updates the row found by identificadorRegistro with every value in registro; the SET
        /// list includes the five key columns, so the update can move a row to a new key.
        /// </summary>
        public string AlteraRegistroFatFrenteCaixa(FatFrenteCaixaModel registro, FatFrenteCaixaBaseModel identificadorRegistro, DbTransaction dbTransaction = null)
        {
            // New values bind to the plain names and the lookup binds to the Original-prefixed
            // names, e.g. changing CONTATO from 10 to 11 needs :OriginalContato = 10 and :Contato
            // = 11 in the same binding.
            const string queryUpdate = @"UPDATE FAT_FRENTE_CAIXA SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					CONTATO = :Contato,
					ORIGEM = :Origem,
					SITUACAO = :Situacao,
					TIPO_TRANSACAO = :TipoTransacao,
					CAIXA = :Caixa,
					TIPO_OPERACAO = :TipoOperacao,
					NRO_ORCAMENTO = :NroOrcamento,
					TIPO_OS = :TipoOs,
					SEGURADORA = :Seguradora,
					CLIENTE_EMISSAO_NF = :ClienteEmissaoNf,
					TIPO_VENDA = :TipoVenda,
					BASE_ICMS_STVEIC = :BaseIcmsStveic,
					VALOR_ICMS_STVEIC = :ValorIcmsStveic,
					CALCULA_PIS_COFINS = :CalculaPisCofins,
					DIMINUI_IPI_DO_TOTAL = :DiminuiIpiDoTotal,
					VAL_PIS_ST = :ValPisSt,
					VAL_BASE_PCC = :ValBasePcc,
					VAL_COFINS_ST = :ValCofinsSt,
					VAL_CSLL = :ValCsll,
					NF_REVISAO_SEPARADA = :NfRevisaoSeparada,
					CLIENTE_FATURAMENTO = :ClienteFaturamento,
					DTA_NFDESCLIVRE_GARANTIA = :DtaNfdesclivreGarantia,
					NNF_DESCLIVRE_GARANTIA = :NnfDesclivreGarantia,
					DTA_RECEBEU_GARANTIA = :DtaRecebeuGarantia,
					NNF_RECEBEU_GARANTIA = :NnfRecebeuGarantia,
					VAL_CUSTO_VEICULO = :ValCustoVeiculo,
					VAL_INSS_RETIDO = :ValInssRetido,
					VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto,
					AGRUPA_DUPLICATA = :AgrupaDuplicata,
					ENVIADO_SEFAZ = :EnviadoSefaz,
					USUARIO_ENVOU_OSFRCX = :UsuarioEnvouOsfrcx,
					NFE_TIPO_ENVIO = :NfeTipoEnvio,
					BASE_ISSQN_BRUTA = :BaseIssqnBruta,
					NFE_WEBSERVICE = :NfeWebservice,
					NOTA_JA_EMITIDA = :NotaJaEmitida,
					ALIQUOTA_ISSQN = :AliquotaIssqn,
					PCT_BASE_INSS = :PctBaseInss,
					BASE_INSS = :BaseInss,
					CEP_LOCAL_SERVICO = :CepLocalServico,
					CONDICAOPAG_DIFERENTE = :CondicaopagDiferente,
					TIPO_INDUSTRIALIZACAO = :TipoIndustrializacao,
					FATOPERACAO_ORIGINAL_PT = :FatoperacaoOriginalPt,
					CALCULAR_ICMS_ST_BRUTO = :CalcularIcmsStBruto,
					TIPO_TRANSACAO_PECAS_NFSEP = :TipoTransacaoPecasNfsep,
					ENCOMENDA_VENDA_FUTURA = :EncomendaVendaFutura,
					CONTATO_NFSIMPLES_FAT_SAI = :ContatoNfsimplesFatSai,
					CODIGO_NFORDEM = :CodigoNfordem,
					NF_REFERENCIAL_NOTA = :NfReferencialNota,
					NF_REFERENCIAL_SERIE = :NfReferencialSerie,
					NF_REFERENCIAL_TRANSACAO = :NfReferencialTransacao,
					NF_REFERENCIAL_CONTADOR = :NfReferencialContador,
					NF_AJUSTE_ESTORNO = :NfAjusteEstorno,
					NFE_REFERENCIAL_CHAVE_ACESSO = :NfeReferencialChaveAcesso,
					CODIGOS_PAGTO_IR_REINF = :CodigosPagtoIrReinf,
					CODIGOS_PAGTO_PCC_REINF = :CodigosPagtoPccReinf,
					CLIENTE_EMISSAO_NF_S = :ClienteEmissaoNfS,
					CLIENTE_FATURAMENTO_S = :ClienteFaturamentoS,
					SOMA_ICMS_NORMAL = :SomaIcmsNormal,
					VAL_CUSTO_MEDIO_TERCEIROS = :ValCustoMedioTerceiros,
					CTRL_EMISSAO_TIPO = :CtrlEmissaoTipo,
					ICMSDESONERADO_DESCONTADONOTA = :IcmsdesoneradoDescontadonota,
					USUARIO_INICIOU_EMISSAO = :UsuarioIniciouEmissao WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CONTATO = :OriginalContato
					AND ORIGEM = :OriginalOrigem
					AND TIPO_OS = :OriginalTipoOs";

            // One object must carry both name sets, because a single parameter object is bound to
            // the whole statement; FatFrenteCaixaUpdateModel is built from the new values and the
            // identifier for that purpose.
            object jsonParametro = new FatFrenteCaixaUpdateModel(registro, identificadorRegistro);

            // When the Original key matches no row the count is zero and the caller only gets the
            // "Nenhum registro foi atualizado" message.
            if (DbContext.Execute(queryUpdate, jsonParametro, dbTransaction, true, false) > 0)
            {
                return "Registro atualizado com sucesso";
            }
            else
            {
                return "Nenhum registro foi atualizado";
            }
        }
        /// <summary>
        /// Returns true when a row exists for this contact and caixa with ORIGEM 'P', TIPO_OPERACAO
        /// 'E' and SITUACAO 'P' or 'A'; no transaction is passed, so the check runs outside any
        /// caller transaction.
        /// </summary>
        public bool ExisteContatoFrenteCaixaPendente(int empresa, int revenda, long? contato, string tipoTransacao, int? caixa)
        {
            // The letter values are fixed in the SQL, not parameters; with a null contato or caixa
            // the equality tests are unknown in SQL, no row matches, and the method returns false.
            var query = $@"select CONTATO from FAT_FRENTE_CAIXA 
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato
                        and ORIGEM = 'P'
                        and TIPO_TRANSACAO = :tipoTransacao
                        and CAIXA = :caixa
                        and TIPO_OPERACAO = 'E'
                        and SITUACAO in ('P', 'A') ";

            var jsonParametro = new
            {
                empresa,
                revenda,
                contato,
                tipoTransacao,
                caixa
            };

            // ExecuteScalar reads the CONTATO of the first matching row as a string; a null or
            // empty result gives false, any other value gives true.
            return !string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(query, jsonParametro));
        }

        /// <summary>
        /// Deletes rows matching Empresa, Revenda, Contato and TipoOs, adding ORIGEM to the filter
        /// only when usaOrigem is true.
        /// </summary>
        public string ExcluiRegistroFatFrenteCaixa(int Empresa, int Revenda, long Contato, char? Origem, string TipoOs, bool usaOrigem = false, IDbTransaction transaction = null)
        {
            var query = $@"DELETE FROM fat_frente_caixa WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND TIPO_OS = :TipoOs";
            // Without this clause every origin for the same contact and TipoOs is deleted, e.g.
            // rows with ORIGEM 'P' and 'N' for contact 10 both go.
            if (usaOrigem)
            {
                query += " AND ORIGEM = :Origem";
            }
            try
            {
                // A FatFrenteCaixaModel serves as the parameter object; a null Origem becomes 'N',
                // which matters only when usaOrigem added the ORIGEM filter, so usaOrigem true
                // with Origem null deletes the 'N' rows.
                var linhaAfetada = DbContext.Execute(query, new FatFrenteCaixaModel
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = Contato,
                    Origem = Origem ?? 'N',
                    TipoOs = TipoOs
                },
                transaction, true, false);

                // The message embeds the count, e.g. 2 deleted rows gives "2 registro(s)
                // excluído(s) com sucesso"; zero gives the "Nenhum registro" text.
                return linhaAfetada > 0 ? linhaAfetada + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                // Any failure from Execute is rethrown as BeltaroException with the inner
                // exception's ToString text appended to the message and the code 412 as given, so
                // the caller sees only this exception type.
                throw new BeltaroException("Erro ao excluir registro na tabela 'fat_frente_caixa'." + e, null, 412, "", null);
            }
        }

        /// <summary>
        /// Looks up where a vehicle appears for an empresa/revenda, through proposals, front-desk
        /// movements and qualifying movement notes, and returns a single
        /// ConsultarDetalhesTransacaoVeiculoResult even though the query can yield several rows.
        /// </summary>
        public ConsultarDetalhesTransacaoVeiculoResult ConsultarDetalhesTransacaoVeiculo(int empresa, int revenda, string veiculo)
        {
            // Three SELECTs are combined: the first two tag rows 'F' and read FAT_FRENTE_CAIXA,
            // through VEI_PROPOSTA or through FAT_MOVIMENTO_CAPA and its vehicle rows, and the
            // third tags rows 'M' and reads FAT_MOVIMENTO_CAPA filtered by transaction type TIPO
            // 'E', SUBTIPO_TRANSACAO 'D' and STATUS 'F'. Only the first SELECT's aliases name the
            // result columns, UNION drops duplicate rows, and ORDER BY 1, 2 sorts by Local and
            // then Nota, so 'F' rows come before 'M' rows.
            var query = $@" select 
                                'F' Local, 
                                FC.CONTATO Nota, 
                                FC.TIPO_TRANSACAO TipoTransacao, 
                                PP.VEICULO Veiculo, 
                                FC.SITUACAO Situacao 
                            from 
                                FAT_FRENTE_CAIXA FC 
                                inner join VEI_PROPOSTA PP on (
                                PP.EMPRESA = FC.EMPRESA 
                                and PP.REVENDA = FC.REVENDA 
                                and PP.CONTATO = FC.CONTATO
                                ) 
                            where 
                                FC.EMPRESA = :empresa 
                                and FC.REVENDA = :revenda
                                and PP.VEICULO = :veiculo
                            UNION 
                            select 
                                'F', 
                                FC.CONTATO, 
                                FC.TIPO_TRANSACAO, 
                                MV.VEICULO, 
                                FC.SITUACAO 
                            from 
                                FAT_FRENTE_CAIXA FC 
                                inner join FAT_MOVIMENTO_CAPA MC on (
                                MC.EMPRESA = FC.EMPRESA 
                                and MC.REVENDA = FC.REVENDA 
                                and MC.CONTATO = FC.CONTATO
                                ) 
                                inner join FAT_MOVIMENTO_VEICULO MV on (
                                MV.EMPRESA = MC.EMPRESA 
                                and MV.REVENDA = MC.REVENDA 
                                and MV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL 
                                and MV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL 
                                and MV.TIPO_TRANSACAO = MC.TIPO_TRANSACAO 
                                and MV.CONTADOR = MC.CONTADOR
                                ) 
                            where 
                                FC.EMPRESA = :empresa 
                                and FC.REVENDA = :revenda
                                and MV.VEICULO = :veiculo
                            UNION 
                            select 
                                'M', 
                                FC.NUMERO_NOTA_FISCAL, 
                                FC.TIPO_TRANSACAO, 
                                FV.VEICULO, 
                                FC.STATUS 
                            from 
                                FAT_MOVIMENTO_CAPA FC 
                                inner join FAT_MOVIMENTO_VEICULO FV on (
                                FV.EMPRESA = FC.EMPRESA 
                                and FV.REVENDA = FC.REVENDA 
                                and FV.NUMERO_NOTA_FISCAL = FC.NUMERO_NOTA_FISCAL 
                                and FV.SERIE_NOTA_FISCAL = FC.SERIE_NOTA_FISCAL 
                                and FV.TIPO_TRANSACAO = FC.TIPO_TRANSACAO 
                                and FV.CONTADOR = FC.CONTADOR
                                ) 
                                inner join FAT_TIPO_TRANSACAO TT on (
                                TT.TIPO_TRANSACAO = FC.TIPO_TRANSACAO
                                ) 
                            where 
                                FC.EMPRESA = :empresa 
                                and FC.REVENDA = :revenda
                                and TT.TIPO = 'E' 
                                and TT.SUBTIPO_TRANSACAO = 'D' 
                                and FC.STATUS = 'F' 
                                and FV.VEICULO = :veiculo
                            order by 
                                1, 
                                2";

            // empresa, revenda and veiculo bind by name and each is reused in all three branches
            // of the union.
            object jsonParametro = new
            {
                empresa,
                revenda,
                veiculo
            };

            // Runs without a transaction, so rows written by an uncommitted caller transaction are
            // read according to the database's own isolation rules.
            return DbContext.Obter<ConsultarDetalhesTransacaoVeiculoResult>(query, jsonParametro);
        }

        /// <summary>
        /// Checks for a FAT_FRENTE_CAIXA row with this Empresa, Revenda and Contato, taken from
        /// pFiltro's properties by name; usaTipoOs narrows the check to TIPO_OS 'X'.
        /// </summary>
        public bool ExisteNumeroNotaFiscalFrenteCaixa(ExisteNumeroNotaFiscalFrenteCaixaRequestModel pFiltro, bool usaTipoOs, IDbTransaction transaction = null)
        {
            var query = $@"SELECT *
								FROM FAT_FRENTE_CAIXA
								WHERE EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND CONTATO = :Contato";
            if (usaTipoOs)
            {
                // The 'X' is a literal in the SQL, not a parameter, so pFiltro cannot supply a
                // different TIPO_OS.
                query += " AND TIPO_OS = 'X'";
            }
            // The result is true only when ExecuteCommand returns a value above zero; the optional
            // transaction is forwarded as given.
            return DbContext.ExecuteCommand(query, pFiltro, transaction, true) > 0;
        }
    }
}
