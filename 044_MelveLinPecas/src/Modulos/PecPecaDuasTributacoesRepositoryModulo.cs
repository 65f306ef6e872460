/*
 * Keeps the per-item tax table PEC_PECA_DUAS_TRIBUTACOES in step with the invoice movement tables.
 * For each invoice item it stores the ICMS rates, the tax code, the fiscal operation code, the FCI
 * code and a QTDE_SALDO balance. It also reads and writes the links from exit items back to the
 * entry items whose taxation they reuse. Item data is read from FAT_MOVIMENTO_CAPA and
 * FAT_MOVIMENTO_ITEM and inserted row by row; the balance is then lowered, raised, zeroed or
 * overwritten as items are sold, returned or cancelled. Links live in
 * FAT_MOVIMENTO_ITEM_REFERENCIA, PEC_PECA_BALCAO and OFI_PECA_OS_MAISTRIB, and
 * FAT_MOVIMENTO_CAPA.STATUS_TABELA_BITRIBUTACAO marks invoices for listing and reprocessing. The
 * class holds no state beyond the inherited DbContext, and only the subtract and add balance
 * methods and CreateFatMovimentoItemReferencia accept a transaction.
 */
using Dapper;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Repository built on BaseModulo. Every method that runs SQL goes through the inherited
    /// DbContext, except BuscaProximoContadorItem, which uses Conexao.GetInstance(). Statements use
    /// :Name placeholders that are filled from same-named properties of the object passed with the
    /// SQL. Select lists alias each column to a property name of the target model. Renaming a model
    /// property, a placeholder or an alias on only one side breaks the match between them.
    /// </summary>
    public class PecPecaDuasTributacoesRepositoryModulo : BaseModulo
    {

        /// <summary>
        /// The parameterless constructor hands a null context to BaseModulo, so what DbContext then
        /// refers to is decided in the base class.
        /// </summary>
        public PecPecaDuasTributacoesRepositoryModulo() : this(null) { }
        /// <summary>
        /// Forwards the given context to BaseModulo. The DbContext property used by the queries
        /// below is that context as the base class exposes it.
        /// </summary>
        public PecPecaDuasTributacoesRepositoryModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Permite inserir a tributação de um item da NF lançada
        /// </summary>
        /// <param name="item"></param>
        public void CreatePecDuasTributacoes(PecPecaDuasTributacoesModel item)
        {
            // Writes one tax row for one invoice item. Placeholder names follow model property
            // names, not column names: :AliquotaIcmsRetido fills ALIQUOTA_ICMS_RET,
            // :CodigoTributacaoItem fills CODTRIBUTACAO_ITEM, and :QuantidadeNota and
            // :QuantidadeSaldo fill QTDE_NOTA and QTDE_SALDO. BuscaItensNota and
            // BuscaItensNotaEntradaDevolucao return models with these aliases but select neither
            // OperacaoEntradaSaida, TipoOperacao nor Status. Those three must therefore be set on
            // the model by other code before the row is written.
            var sql = @"INSERT INTO PEC_PECA_DUAS_TRIBUTACOES
                              (EMPRESA, REVENDA, ITEM_ESTOQUE, DATA_HORA_ENTRADA_SAIDA, OPERACAO_ENTRADA_SAIDA, TIPO_OPERACAO, DATA_HORA_DOCUMENTO,
                               NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR, ORDEM_ITEM_NF, CODIGO_FCI, NFE_CHAVE_ACESSO,
                               ALIQUOTA_ICMS, ALIQUOTA_ICMS_RET, CODTRIBUTACAO_ITEM, CODFISCAL_OPERACAO, QTDE_NOTA, QTDE_SALDO, STATUS)
                            VALUES
                              (:Empresa, :Revenda, :ItemEstoque, :DataHoraEntradaSaida, :OperacaoEntradaSaida, :TipoOperacao, :DataHoraDocumento,
                               :NumeroNotaFiscal, :SerieNotaFiscal, :TipoTransacao, :Contador, :OrdemItemNf, :CodigoFci, :NfeChaveAcesso,
                               :AliquotaIcms, :AliquotaIcmsRetido, :CodigoTributacaoItem, :CodigoFiscalOperacao, :QuantidadeNota, :QuantidadeSaldo, :Status)";

            // The statement gets only the SQL and the item, with no transaction argument. It runs
            // as DbContext runs any standalone Execute, apart from the callers' own transaction
            // handling.
            DbContext.Execute(sql, item);
        }

        public List<PecPecaDuasTributacoesModel> BuscaNotasEntradaItem(NotaFiscalRequestModel notaEntrada)
        {
            return new List<PecPecaDuasTributacoesModel>();
        }

        /// <summary>
        /// Reads one invoice's items directly from the movement tables, shaped as tax rows ready
        /// for CreatePecDuasTributacoes. Only invoices whose capa STATUS is 'F' return anything.
        /// The inner join with PEC_ITEM_ESTOQUE adds the public item code and drops any item
        /// without a stock record. Rows come back in item order (FMI.ORDEM). The aliquot comes from
        /// ALIQ_ICMS_AUX_OUTROS and the retained aliquot from ALIQ_ICMS_RETIDO. The processing date
        /// becomes DataHoraEntradaSaida.
        /// </summary>
        public List<PecPecaDuasTributacoesModel> BuscaItensNota(NotaFiscalRequestModel notaEntrada, string tipoTransacao, string subTipoTransacao)
        {
            var sql = @"select FMC.EMPRESA Empresa,
                                  FMC.REVENDA Revenda,
			                      FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
			                      FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
			                      FMC.TIPO_TRANSACAO TipoTransacao,
			                      FMC.CONTADOR Contador,
			                      FMI.ORDEM OrdemItemNf,
			                      FMC.DTA_PROCESSAMENTO DataHoraEntradaSaida,
			                      FMC.DTA_DOCUMENTO DataHoraDocumento,			 
			                      FMC.NFE_CHAVE_ACESSO NfeChaveAcesso,
			                      FMI.ITEM_ESTOQUE ItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB as ItemEstoquePublico,
			                      FMI.CODTRIBUTACAO_ITEM CodigoTributacaoItem,
			                      FMI.CODFISCAL_OPERACAO CodigoFiscalOperacao,
			                      FMI.CODIGO_FCI CodigoFci,
			                      FMI.ALIQ_ICMS_AUX_OUTROS AliquotaIcms,
			                      FMI.ALIQ_ICMS_RETIDO AliquotaIcmsRetido,
			                      FMI.QUANTIDADE QuantidadeNota, ";
            // The opening balance depends on tipoTransacao. For an exit ("S") with 5 units,
            // QuantidadeNota is 5 and QuantidadeSaldo is 0. For any other value, including "E",
            // null or lowercase "s", QuantidadeSaldo is also 5. The comparison is exact and
            // case-sensitive.
            if (tipoTransacao == "S")
            {
                // The literal 0 is selected as the balance column, so an exit row starts with
                // nothing left to consume.
                sql += "          0     QuantidadeSaldo ";
            }
            else
            {
                // Every non-"S" call seeds the balance with the full item quantity from
                // FAT_MOVIMENTO_ITEM.
                sql += "          FMI.QUANTIDADE QuantidadeSaldo ";
            }
            // The capa and its items are joined on the full six-column invoice key. The WHERE
            // clause fixes that key to the values on notaEntrada, so all rows belong to one
            // invoice.
            sql +=  @"              from FAT_MOVIMENTO_CAPA FMC
                                   inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA and
                                                                         FMC.REVENDA = FMI.REVENDA and
                                                                         FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                         FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                         FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
			   		   		   		                                         FMC.CONTADOR = FMI.CONTADOR)
                                   inner join PEC_ITEM_ESTOQUE PIE on (FMI.EMPRESA = PIE.EMPRESA and
                                                                       FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                                   where FMC.EMPRESA = :Empresa
                                     and FMC.REVENDA = :Revenda
	                                 and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                                 and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
	                                 and FMC.TIPO_TRANSACAO = :TipoTransacao
	                                 and FMC.CONTADOR = :Contador
                                     and FMC.STATUS = 'F'
                                   order by FMI.ORDEM";

            // The six key placeholders are read from the NotaFiscalRequestModel properties of the
            // same names.
            return DbContext.Query<PecPecaDuasTributacoesModel>(sql, notaEntrada);
        }

        /// <summary>
        /// Reads a return invoice's items, preferring the taxation recorded for the entry item that
        /// the original sale referenced. The chain runs as follows. The return capa's
        /// FATOPERACAO_ORIGINAL equals the sale capa's FATOPERACAO. The sale item with the same
        /// stock item and ORDEM has a FAT_MOVIMENTO_ITEM_REFERENCIA row pointing to an entry item.
        /// That entry item's PEC_PECA_DUAS_TRIBUTACOES row supplies the values.
        /// </summary>
        public List<PecPecaDuasTributacoesModel> BuscaItensNotaEntradaDevolucao(NotaFiscalRequestModel notaDevolucao, string tipoTransacao, string subTipoTransacao)
        {
            // Each coalesce takes the traced entry value first and falls back to the return item's
            // own column. Example: the return item at order 2 of stock item 100 carries ICMS 18,
            // while the referenced entry row holds 12, so AliquotaIcms is 12. With no chain found,
            // the left join yields nulls and 18 is kept. QuantidadeSaldo here is always the full
            // item quantity. The sale side counts only sale capas with STATUS 'F', because that
            // test sits inside the reference join.
            var sql = @"select FMC.EMPRESA Empresa,
                                  FMC.REVENDA Revenda,
                                  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                  FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                  FMC.TIPO_TRANSACAO TipoTransacao,
                                  FMC.CONTADOR Contador,
                                  FMI.ORDEM OrdemItemNf,
                                  FMC.DTA_PROCESSAMENTO DataHoraEntradaSaida,
                                  FMC.DTA_DOCUMENTO DataHoraDocumento,       
                                  FMC.NFE_CHAVE_ACESSO NfeChaveAcesso,
                                  FMI.ITEM_ESTOQUE ItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB as ItemEstoquePublico,
                                  coalesce(DADOS_NF_ENTRADA.Bitributacao_CodigoTributacaoItem, FMI.CODTRIBUTACAO_ITEM) CodigoTributacaoItem,
                                  coalesce(DADOS_NF_ENTRADA.Bitributacao_CodigoFiscalOperacao, FMI.CODFISCAL_OPERACAO) CodigoFiscalOperacao,
                                  FMI.CODIGO_FCI CodigoFci,
                                  coalesce(DADOS_NF_ENTRADA.Bitributacao_AliquotaICMS, FMI.ALIQ_ICMS_AUX_OUTROS) AliquotaIcms,
                                  coalesce(DADOS_NF_ENTRADA.Bitributacao_AliquotaIcmsRetido, FMI.ALIQ_ICMS_RETIDO) AliquotaIcmsRetido,
                                  FMI.QUANTIDADE QuantidadeNota,
                                  FMI.QUANTIDADE QuantidadeSaldo
                             from FAT_MOVIMENTO_CAPA FMC
                            inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA and
                                                                  FMC.REVENDA = FMI.REVENDA and
                                                                  FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                  FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                  FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                   FMC.CONTADOR = FMI.CONTADOR)
                             inner join PEC_ITEM_ESTOQUE PIE on (FMI.EMPRESA = PIE.EMPRESA and
                                                                 FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            
                             left join (select FMC_SAIDA.EMPRESA, FMC_SAIDA.REVENDA, FMC_SAIDA.FATOPERACAO,
                                               FMI_SAIDA.ITEM_ESTOQUE, FMI_SAIDA.ORDEM,
                                               FMIR_SAIDA.REF_EMPRESA,
                                               FMIR_SAIDA.REF_REVENDA,
                                               FMIR_SAIDA.REF_NUMERO_NOTA_FISCAL,
                                               FMIR_SAIDA.REF_SERIE_NOTA_FISCAL,
                                               FMIR_SAIDA.REF_TIPO_TRANSACAO,
                                               FMIR_SAIDA.REF_CONTADOR,
                                               FMIR_SAIDA.REF_ORDEM,
                                               FMIR_SAIDA.REF_ITEM_NF,
                                               PDT_NF_ENT_ORI.ALIQUOTA_ICMS Bitributacao_AliquotaICMS,
                                               PDT_NF_ENT_ORI.ALIQUOTA_ICMS_RET Bitributacao_AliquotaIcmsRetido,
                                               PDT_NF_ENT_ORI.CODTRIBUTACAO_ITEM Bitributacao_CodigoTributacaoItem,
                                               PDT_NF_ENT_ORI.CODFISCAL_OPERACAO Bitributacao_CodigoFiscalOperacao
                                          from FAT_MOVIMENTO_CAPA FMC_SAIDA
                                         inner join FAT_MOVIMENTO_ITEM FMI_SAIDA ON (FMC_SAIDA.EMPRESA = FMI_SAIDA.EMPRESA and
                                                                                     FMC_SAIDA.REVENDA = FMI_SAIDA.REVENDA and
                                                                                     FMC_SAIDA.NUMERO_NOTA_FISCAL = FMI_SAIDA.NUMERO_NOTA_FISCAL and
                                                                                     FMC_SAIDA.SERIE_NOTA_FISCAL = FMI_SAIDA.SERIE_NOTA_FISCAL and
                                                                                     FMC_SAIDA.TIPO_TRANSACAO = FMI_SAIDA.TIPO_TRANSACAO and
                                                                                     FMC_SAIDA.CONTADOR = FMI_SAIDA.CONTADOR)
                                         inner join FAT_MOVIMENTO_ITEM_REFERENCIA FMIR_SAIDA on (FMI_SAIDA.EMPRESA = FMIR_SAIDA.EMPRESA and
                                                                                                 FMI_SAIDA.REVENDA = FMIR_SAIDA.REVENDA and
                                                                                                 FMI_SAIDA.NUMERO_NOTA_FISCAL = FMIR_SAIDA.NUMERO_NOTA_FISCAL and
                                                                                                 FMI_SAIDA.SERIE_NOTA_FISCAL = FMIR_SAIDA.SERIE_NOTA_FISCAL and
                                                                                                 FMI_SAIDA.TIPO_TRANSACAO = FMIR_SAIDA.TIPO_TRANSACAO and
                                                                                                 FMI_SAIDA.CONTADOR = FMIR_SAIDA.CONTADOR and
                                                                                                 FMI_SAIDA.ORDEM = FMIR_SAIDA.ORDEM and
                                                                                                 FMC_SAIDA.STATUS = 'F')
                                         inner join PEC_PECA_DUAS_TRIBUTACOES PDT_NF_ENT_ORI on (FMIR_SAIDA.REF_EMPRESA = PDT_NF_ENT_ORI.EMPRESA and
                                                                                                 FMIR_SAIDA.REF_REVENDA = PDT_NF_ENT_ORI.REVENDA and
                                                                                                 FMIR_SAIDA.REF_NUMERO_NOTA_FISCAL = PDT_NF_ENT_ORI.NUMERO_NOTA_FISCAL and
                                                                                                 FMIR_SAIDA.REF_SERIE_NOTA_FISCAL = PDT_NF_ENT_ORI.SERIE_NOTA_FISCAL and
                                                                                                 FMIR_SAIDA.REF_TIPO_TRANSACAO = PDT_NF_ENT_ORI.TIPO_TRANSACAO and
                                                                                                 FMIR_SAIDA.REF_CONTADOR = PDT_NF_ENT_ORI.CONTADOR and
                                                                                                 FMIR_SAIDA.REF_ORDEM = PDT_NF_ENT_ORI.ORDEM_ITEM_NF and
                                                                                                 FMIR_SAIDA.REF_ITEM_NF = PDT_NF_ENT_ORI.ITEM_ESTOQUE) ) DADOS_NF_ENTRADA on (FMC.EMPRESA = DADOS_NF_ENTRADA.EMPRESA and
                                                                                                                                                                              FMC.REVENDA = DADOS_NF_ENTRADA.REVENDA and
                                                                                                                                                                              FMC.FATOPERACAO_ORIGINAL = DADOS_NF_ENTRADA.FATOPERACAO and
							  								  																  FMI.ITEM_ESTOQUE = DADOS_NF_ENTRADA.ITEM_ESTOQUE and
							  								  																  FMI.ORDEM = DADOS_NF_ENTRADA.ORDEM)
                            
                             
                             where FMC.EMPRESA = :Empresa
                               and FMC.REVENDA = :Revenda
	                           and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                           and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
	                           and FMC.TIPO_TRANSACAO = :TipoTransacao
	                           and FMC.CONTADOR = :Contador
                               and FMC.STATUS = 'F'
                             order by FMI.ORDEM";

            // The NotaFiscalRequestModel supplies the return invoice's six key values, and only a
            // return capa with STATUS 'F' is read.
            return DbContext.Query<PecPecaDuasTributacoesModel>(sql, notaDevolucao);
        }




        /// <summary>
        /// Removes every tax row of one invoice: all items and all operation types. The capa status
        /// and the remaining balances are not considered.
        /// </summary>
        public void ExcluiPecDuasTributacoes(NotaFiscalRequestModel item)
        {
            // The filter uses only the six invoice key columns, so rows of the same invoice number
            // under another CONTADOR or series are left in place.
            string query = @"DELETE FROM PEC_PECA_DUAS_TRIBUTACOES
                                   WHERE EMPRESA            = :Empresa
                                     AND REVENDA            = :Revenda
                                     AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                     AND SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                     AND TIPO_TRANSACAO     = :TipoTransacao
                                     AND CONTADOR           = :Contador ";

            // Runs without a transaction argument, as a single statement.
            DbContext.Execute(query, item);

        }

        /// <summary>
        /// Returns the stored tax rows of one invoice, joined to PEC_ITEM_ESTOQUE for the public
        /// code. There is no ORDER BY, so the row order is whatever the database returns. Rows of
        /// any status and balance are included.
        /// </summary>
        public List<PecPecaDuasTributacoesModel> BuscaItensDuasTributacoes(NotaFiscalRequestModel nota)
        {
            // The aliases cover every column that CreatePecDuasTributacoes writes, plus
            // ItemEstoquePublico, so the returned models can be written back or compared field by
            // field.
            var sql = @"select PDT.EMPRESA as Empresa,
                                  PDT.REVENDA as Revenda,
                                  PDT.ITEM_ESTOQUE as ItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB as ItemEstoquePublico,
                                  PDT.DATA_HORA_ENTRADA_SAIDA as DataHoraEntradaSaida,
                                  PDT.OPERACAO_ENTRADA_SAIDA as OperacaoEntradaSaida,
                                  PDT.TIPO_OPERACAO  as TipoOperacao,
                                  PDT.DATA_HORA_DOCUMENTO as DataHoraDocumento,
			                      PDT.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
			                      PDT.SERIE_NOTA_FISCAL as SerieNotaFiscal,
			                      PDT.TIPO_TRANSACAO as TipoTransacao,
			                      PDT.CONTADOR as Contador,
			                      PDT.ORDEM_ITEM_NF as OrdemItemNf,
                                  PDT.CODIGO_FCI as CodigoFci,
			                      PDT.NFE_CHAVE_ACESSO as NfeChaveAcesso,
                                  PDT.ALIQUOTA_ICMS as AliquotaIcms,
			                      PDT.ALIQUOTA_ICMS_RET as AliquotaIcmsRetido,		 
			                      PDT.CODTRIBUTACAO_ITEM as CodigoTributacaoItem,
			                      PDT.CODFISCAL_OPERACAO as CodigoFiscalOperacao,
			                      PDT.QTDE_NOTA as QuantidadeNota,
			                      PDT.QTDE_SALDO as QuantidadeSaldo,
			                      PDT.STATUS as Status
                             from PEC_PECA_DUAS_TRIBUTACOES PDT
                            inner join PEC_ITEM_ESTOQUE PIE on (PDT.EMPRESA = PIE.EMPRESA and
                                                                PDT.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            where PDT.EMPRESA = :Empresa
                              and PDT.REVENDA = :Revenda
	                          and PDT.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                          and PDT.SERIE_NOTA_FISCAL = :SerieNotaFiscal
	                          and PDT.TIPO_TRANSACAO = :TipoTransacao
	                          and PDT.CONTADOR = :Contador";

            // The six key placeholders come from nota's properties.
            return DbContext.Query<PecPecaDuasTributacoesModel>(sql, nota);
        }

        /// <summary>
        /// Looks up the stored taxation of one entry item picked in the modal screen, so that it
        /// can be offered for a return. The entry invoice is matched by number, series, supplier
        /// and date rather than by CONTADOR. The item must exist both in FAT_MOVIMENTO_ITEM and in
        /// PEC_PECA_DUAS_TRIBUTACOES with the same stock item and order.
        /// </summary>
        public DadosItemNotaEntrada BuscaDadosItemNotaEntradaParaDevolucao(RequestTelaModalBuscaNotaEntradaParaDevolucao dadosItemNotaEntrada)
        {
            // :Fornecedor is compared with FMC.CLIENTE, and the transaction type comes from
            // :TipoTransacaoModalNF rather than :TipoTransacao. The document date is not a
            // placeholder: CNPUtils.DataPSql turns DataNotaFiscal, together with
            // Conexao.BancoDados(), into text that is pasted into the statement. The aliases
            // OrdemItem and CodigoTributacao follow DadosItemNotaEntrada's property names, not
            // those of PecPecaDuasTributacoesModel.
            var sql = @"select PDT.EMPRESA            as Empresa,
                                   PDT.REVENDA            as Revenda,
                                   PDT.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                                   PDT.SERIE_NOTA_FISCAL  as SerieNotaFiscal,
                                   PDT.TIPO_TRANSACAO     as TipoTransacao,
                                   PDT.CONTADOR           as Contador,
                                   PDT.ITEM_ESTOQUE       as ItemEstoque,
                                   PDT.ORDEM_ITEM_NF      as OrdemItem,
                                   PDT.NFE_CHAVE_ACESSO   as NfeChaveAcesso,
                                   PDT.CODTRIBUTACAO_ITEM as CodigoTributacao,
                                   PDT.CODFISCAL_OPERACAO as CodigoFiscalOperacao
                              from FAT_MOVIMENTO_CAPA FMC
                             inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA and
                                                                   FMC.REVENDA = FMI.REVENDA and
                                                                   FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                   FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                   FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                   FMC.CONTADOR = FMI.CONTADOR)
                             inner join PEC_PECA_DUAS_TRIBUTACOES PDT on (PDT.EMPRESA = FMI.EMPRESA and
                                                                          PDT.REVENDA = FMI.REVENDA and
                                                                          PDT.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                          PDT.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                          PDT.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                          PDT.CONTADOR = FMI.CONTADOR and
                                                                          PDT.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE and
                                                                          PDT.ORDEM_ITEM_NF = FMI.ORDEM)
                             where FMC.EMPRESA = :Empresa
                               and FMC.REVENDA = :Revenda
                               and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                               and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                               and FMC.CLIENTE = :Fornecedor
                               and FMC.DTA_ENTRADA_SAIDA = " + CNPUtils.DataPSql(dadosItemNotaEntrada.DataNotaFiscal, Conexao.BancoDados()) + @" 
                               and FMC.TIPO_TRANSACAO = :TipoTransacaoModalNF
                               and FMI.ITEM_ESTOQUE = :ItemEstoque
                               and FMI.ORDEM = :OrdemItem";

            // Obter maps the result to a single DadosItemNotaEntrada. The remaining placeholders,
            // including ItemEstoque and OrdemItem, come from the request model.
            return DbContext.Obter<DadosItemNotaEntrada>(sql, dadosItemNotaEntrada);
        }

        /// <summary>
        /// Lowers the balance of one tax row by the returned or consumed quantity. Example:
        /// QTDE_SALDO 10 with quantidadeDevolvida 3 becomes 7. The update sets no lower limit, so 2
        /// minus 3 gives −1. The row is found by the six invoice columns plus ITEM_ESTOQUE and
        /// ORDEM_ITEM_NF. The transaction, null by default, is passed through to Execute so that
        /// the change can commit or roll back with the caller's other work.
        /// </summary>
        public void SubtraiQuantidadePecPecaDuasTributacoes(PecPecaDuasTributacoesModel pecPecaDuasTributacoesItem, decimal quantidadeDevolvida, DbTransaction transaction = null)
        {
            // The arithmetic is done by the database on the stored value, so two calls on the same
            // row both apply, one after the other, rather than overwriting each other.
            string sql = @"update PEC_PECA_DUAS_TRIBUTACOES
                              set QTDE_SALDO = QTDE_SALDO - :quantidadeDevolvida
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                              and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                              and TIPO_TRANSACAO = :TipoTransacao
                              and CONTADOR = :Contador
                              and ITEM_ESTOQUE = :ItemEstoque
                              and ORDEM_ITEM_NF = :OrdemItem";

            // An anonymous object is built because the SQL uses :OrdemItem while the model
            // property is OrdemItemNf, and because the quantity is not a model property. The other
            // members keep the model's names, which match their placeholders.
            var parms = new
            {
                pecPecaDuasTributacoesItem.Empresa,
                pecPecaDuasTributacoesItem.Revenda,
                pecPecaDuasTributacoesItem.NumeroNotaFiscal,
                pecPecaDuasTributacoesItem.SerieNotaFiscal,
                pecPecaDuasTributacoesItem.TipoTransacao,
                pecPecaDuasTributacoesItem.Contador,
                pecPecaDuasTributacoesItem.ItemEstoque,
                OrdemItem = pecPecaDuasTributacoesItem.OrdemItemNf,
                quantidadeDevolvida
            };

            // The optional transaction goes to Execute together with the SQL and the parameters.
            DbContext.Execute(sql, parms, transaction);
        }

        /// <summary>
        /// Raises one tax row's balance, the mirror of SubtraiQuantidadePecPecaDuasTributacoes.
        /// Example: saldo 7 plus 3 gives 10. The quantity is nullable. Dapper sends a null value as
        /// a database null, and in SQL adding null to a number yields null, so a null quantity
        /// leaves QTDE_SALDO null. DevolveQuantidadeNotaEntradaPecPecaDuasTributacoes calls this
        /// method for each referenced entry row.
        /// </summary>
        public void SomaQuantidadePecPecaDuasTributacoes(PecPecaDuasTributacoesModel pecPecaDuasTributacoesItem, decimal? quantidadeDevolvida, DbTransaction transaction = null)
        {
            // The same row key is used as in the subtract method (six invoice columns, stock item
            // and item order), so a subtract followed by an add of the same amount restores the
            // balance.
            string sql = @"update PEC_PECA_DUAS_TRIBUTACOES
                              set QTDE_SALDO = QTDE_SALDO + :quantidadeDevolvida
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                              and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                              and TIPO_TRANSACAO = :TipoTransacao
                              and CONTADOR = :Contador
                              and ITEM_ESTOQUE = :ItemEstoque
                              and ORDEM_ITEM_NF = :OrdemItem";

            // OrdemItem again renames OrdemItemNf to fit the placeholder, and the nullable
            // quantity rides along as its own member.
            var parms = new
            {
                pecPecaDuasTributacoesItem.Empresa,
                pecPecaDuasTributacoesItem.Revenda,
                pecPecaDuasTributacoesItem.NumeroNotaFiscal,
                pecPecaDuasTributacoesItem.SerieNotaFiscal,
                pecPecaDuasTributacoesItem.TipoTransacao,
                pecPecaDuasTributacoesItem.Contador,
                pecPecaDuasTributacoesItem.ItemEstoque,
                OrdemItem = pecPecaDuasTributacoesItem.OrdemItemNf,
                quantidadeDevolvida
            };

            // The transaction, null by default, is forwarded to Execute.
            DbContext.Execute(sql, parms, transaction);
        }

        /// <summary>
        /// Same statement and parameters as SomaQuantidadePecPecaDuasTributacoes. The only
        /// difference is that the transaction is typed as System.Data.IDbTransaction, so callers
        /// holding that interface instead of a DbTransaction can enlist the update.
        /// </summary>
        public void SomaQuantidadePecPecaDuasTributacoesDb(PecPecaDuasTributacoesModel pecPecaDuasTributacoesItem, decimal? quantidadeDevolvida, System.Data.IDbTransaction transaction = null)
        {
            // The SQL text is the same as in SomaQuantidadePecPecaDuasTributacoes. A change to one
            // copy has to be repeated in the other to keep both methods equivalent.
            string sql = @"update PEC_PECA_DUAS_TRIBUTACOES
                              set QTDE_SALDO = QTDE_SALDO + :quantidadeDevolvida
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                              and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                              and TIPO_TRANSACAO = :TipoTransacao
                              and CONTADOR = :Contador
                              and ITEM_ESTOQUE = :ItemEstoque
                              and ORDEM_ITEM_NF = :OrdemItem";

            // As in the other balance updates, OrdemItem carries OrdemItemNf, and
            // quantidadeDevolvida is bound under its own name.
            var parms = new
            {
                pecPecaDuasTributacoesItem.Empresa,
                pecPecaDuasTributacoesItem.Revenda,
                pecPecaDuasTributacoesItem.NumeroNotaFiscal,
                pecPecaDuasTributacoesItem.SerieNotaFiscal,
                pecPecaDuasTributacoesItem.TipoTransacao,
                pecPecaDuasTributacoesItem.Contador,
                pecPecaDuasTributacoesItem.ItemEstoque,
                OrdemItem = pecPecaDuasTributacoesItem.OrdemItemNf,
                quantidadeDevolvida
            };

            // Forwards the IDbTransaction to Execute.
            DbContext.Execute(sql, parms, transaction);
        }

        /// <summary>
        /// Reads one counter-sale (balcão) line together with the entry-invoice key stored on it.
        /// The balcão row is chosen by company, branch, ATENDE_BALCAO (the Contato argument), stock
        /// item and ORDEM. The inner join with PEC_PECA_DUAS_TRIBUTACOES on that stored entry key
        /// means a line is returned only when its linked tax row exists. All selected columns come
        /// from PEC_PECA_BALCAO.
        /// </summary>
        public ItemAtendimentoBalcaoModel BuscaDadosItemAtendimentoBalcao(int Empresa, int Revenda, long? Contato, int ItemEstoque, int? Ordem)
        {
            // The join matches the balcão's *_E columns to the tax row on the invoice key and
            // ORDEM_ITEM_NF. The *_E columns are aliased as EmpresaNotaFiscalEntrada,
            // NumeroNotaFiscalEntrada and so on for ItemAtendimentoBalcaoModel.
            var sql = @"select PPB.EMPRESA Empresa,
                                   PPB.REVENDA Revenda,
			                       PPB.ATENDE_BALCAO Contato,
                                   PPB.TIPO_TRANSACAO TipoTransacao,
			                       PPB.ITEM_ESTOQUE ItemEstoque,
			                       PPB.QTDE_DISPONIVEL QuantidadeDisponivel,
			                       PPB.QUANTIDADE Quantidade,
                                   PPB.QTDE_COMPROMETIDA QuantidadeComprometida,
			                       PPB.EMPRESA_NOTA_FISCAL_E EmpresaNotaFiscalEntrada,
			                       PPB.REVENDA_NOTA_FISCAL_E RevendaNotaFiscalEntrada,
			                       PPB.NUMERO_NOTA_FISCAL_E NumeroNotaFiscalEntrada,
			                       PPB.SERIE_NOTA_FISCAL_E SerieNotaFiscalEntrada,
			                       PPB.TIPO_TRANSACAO_E TipoTransacaoNotaFiscalEntrada,
			                       PPB.CONTADOR_E ContadorNotaFiscalEntrada,
			                       PPB.ORDEM_ITEM_NF_E OrdemItemNf
                              from PEC_PECA_DUAS_TRIBUTACOES DT
                             inner join PEC_PECA_BALCAO PPB on (DT.EMPRESA = PPB.EMPRESA_NOTA_FISCAL_E and
                                                                DT.REVENDA = PPB.REVENDA_NOTA_FISCAL_E and
																DT.NUMERO_NOTA_FISCAL = PPB.NUMERO_NOTA_FISCAL_E and
																DT.SERIE_NOTA_FISCAL = PPB.SERIE_NOTA_FISCAL_E and
																DT.TIPO_TRANSACAO = PPB.TIPO_TRANSACAO_E and
																DT.CONTADOR = PPB.CONTADOR_E and
																DT.ORDEM_ITEM_NF = PPB.ORDEM_ITEM_NF_E)
                             where PPB.EMPRESA = :Empresa
                               and PPB.REVENDA = :Revenda
	                           and PPB.ATENDE_BALCAO = :Contato
	                           and PPB.ITEM_ESTOQUE = :ItemEstoque
	                           and PPB.ORDEM = :Ordem";

            // The anonymous object takes its member names from the parameters Empresa, Revenda,
            // Contato, ItemEstoque and Ordem. Those names match the placeholders exactly, so
            // renaming a parameter breaks the binding.
            return DbContext.Obter<ItemAtendimentoBalcaoModel>(sql, new { Empresa, Revenda, Contato, ItemEstoque, Ordem });
        }

        /// <summary>
        /// Same join as BuscaDadosItemAtendimentoBalcao, but without the ORDEM filter, so it
        /// returns every balcão line of that stock item in the atendimento that has a linked tax
        /// row. Ordem is selected so that the lines can be told apart. There is no ORDER BY.
        /// </summary>
        public List<ItemAtendimentoBalcaoModel> BuscaDadosItensAtendimentoBalcao(int Empresa, int Revenda, long? Contato, int ItemEstoque)
        {
            // Apart from the added PPB.ORDEM Ordem column, the select list matches the single-line
            // version, so both map onto ItemAtendimentoBalcaoModel the same way.
            var sql = @"select PPB.EMPRESA Empresa,
                                   PPB.REVENDA Revenda,
			                       PPB.ATENDE_BALCAO Contato,
                                   PPB.TIPO_TRANSACAO TipoTransacao,
			                       PPB.ITEM_ESTOQUE ItemEstoque,
                                   PPB.ORDEM Ordem,
			                       PPB.QTDE_DISPONIVEL QuantidadeDisponivel,
			                       PPB.QUANTIDADE Quantidade,
                                   PPB.QTDE_COMPROMETIDA QuantidadeComprometida,
			                       PPB.EMPRESA_NOTA_FISCAL_E EmpresaNotaFiscalEntrada,
			                       PPB.REVENDA_NOTA_FISCAL_E RevendaNotaFiscalEntrada,
			                       PPB.NUMERO_NOTA_FISCAL_E NumeroNotaFiscalEntrada,
			                       PPB.SERIE_NOTA_FISCAL_E SerieNotaFiscalEntrada,
			                       PPB.TIPO_TRANSACAO_E TipoTransacaoNotaFiscalEntrada,
			                       PPB.CONTADOR_E ContadorNotaFiscalEntrada,
			                       PPB.ORDEM_ITEM_NF_E OrdemItemNf
                              from PEC_PECA_DUAS_TRIBUTACOES DT
                             inner join PEC_PECA_BALCAO PPB on (DT.EMPRESA = PPB.EMPRESA_NOTA_FISCAL_E and
                                                                DT.REVENDA = PPB.REVENDA_NOTA_FISCAL_E and
																DT.NUMERO_NOTA_FISCAL = PPB.NUMERO_NOTA_FISCAL_E and
																DT.SERIE_NOTA_FISCAL = PPB.SERIE_NOTA_FISCAL_E and
																DT.TIPO_TRANSACAO = PPB.TIPO_TRANSACAO_E and
																DT.CONTADOR = PPB.CONTADOR_E and
																DT.ORDEM_ITEM_NF = PPB.ORDEM_ITEM_NF_E)
                             where PPB.EMPRESA = :Empresa
                               and PPB.REVENDA = :Revenda
	                           and PPB.ATENDE_BALCAO = :Contato
	                           and PPB.ITEM_ESTOQUE = :ItemEstoque";

            // Binding works as in the single-line lookup, minus Ordem.
            return DbContext.Query<ItemAtendimentoBalcaoModel>(sql, new { Empresa, Revenda, Contato, ItemEstoque });
        }

        /// <summary>
        /// Fetches one tax row by its full key: the six invoice columns, ORDEM_ITEM_NF and
        /// ITEM_ESTOQUE. It is used with the entry-invoice values a balcão or OS line keeps. Most
        /// key parameters are nullable. A null compared with '=' in SQL matches nothing, so a line
        /// with no entry link finds no row.
        /// </summary>
        public PecPecaDuasTributacoesModel BuscaPecPecaDuasTributacoes(int? EmpresaNotaFiscalEntrada, int? RevendaNotaFiscalEntrada, long? NumeroNotaFiscalEntrada, string SerieNotaFiscalEntrada, string TipoTransacaoNotaFiscalEntrada, int? ContadorNotaFiscalEntrada, int? OrdemItemNf, int ItemEstoque)
        {
            // The WHERE placeholders use the *NotaFiscalEntrada names of the method's parameters,
            // not the plain column names. The anonymous object built below supplies exactly those
            // names.
            var sql = @"select PDT.EMPRESA as Empresa,
                                  PDT.REVENDA as Revenda,
                                  PDT.ITEM_ESTOQUE as ItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB as ItemEstoquePublico,
                                  PDT.DATA_HORA_ENTRADA_SAIDA as DataHoraEntradaSaida,
                                  PDT.OPERACAO_ENTRADA_SAIDA as OperacaoEntradaSaida,
                                  PDT.TIPO_OPERACAO  as TipoOperacao,
                                  PDT.DATA_HORA_DOCUMENTO as DataHoraDocumento,
			                      PDT.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
			                      PDT.SERIE_NOTA_FISCAL as SerieNotaFiscal,
			                      PDT.TIPO_TRANSACAO as TipoTransacao,
			                      PDT.CONTADOR as Contador,
			                      PDT.ORDEM_ITEM_NF as OrdemItemNf,
                                  PDT.CODIGO_FCI as CodigoFci,
			                      PDT.NFE_CHAVE_ACESSO as NfeChaveAcesso,
                                  PDT.ALIQUOTA_ICMS as AliquotaIcms,
			                      PDT.ALIQUOTA_ICMS_RET as AliquotaIcmsRetido,		 
			                      PDT.CODTRIBUTACAO_ITEM as CodigoTributacaoItem,
			                      PDT.CODFISCAL_OPERACAO as CodigoFiscalOperacao,
			                      PDT.QTDE_NOTA as QuantidadeNota,
			                      PDT.QTDE_SALDO as QuantidadeSaldo,
			                      PDT.STATUS as Status		                      
                             from PEC_PECA_DUAS_TRIBUTACOES PDT
                            inner join PEC_ITEM_ESTOQUE PIE on (PDT.EMPRESA = PIE.EMPRESA and
                                                                PDT.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            where PDT.EMPRESA = :EmpresaNotaFiscalEntrada
                              and PDT.REVENDA = :RevendaNotaFiscalEntrada
	                          and PDT.NUMERO_NOTA_FISCAL = :NumeroNotaFiscalEntrada
	                          and PDT.SERIE_NOTA_FISCAL = :SerieNotaFiscalEntrada
	                          and PDT.TIPO_TRANSACAO = :TipoTransacaoNotaFiscalEntrada
	                          and PDT.CONTADOR = :ContadorNotaFiscalEntrada
                              and PDT.ORDEM_ITEM_NF = :OrdemItemNf
	                          and PDT.ITEM_ESTOQUE = :ItemEstoque";

            // The anonymous object's members come straight from the parameter names, matching each
            // :...NotaFiscalEntrada placeholder plus :OrdemItemNf and :ItemEstoque.
            return DbContext.Obter<PecPecaDuasTributacoesModel>(sql, new
            {
                EmpresaNotaFiscalEntrada,
                RevendaNotaFiscalEntrada,
                NumeroNotaFiscalEntrada,
                SerieNotaFiscalEntrada,
                TipoTransacaoNotaFiscalEntrada,
                ContadorNotaFiscalEntrada,
                OrdemItemNf,
                ItemEstoque
            });
        }

        /// <summary>
        /// Marks one invoice's tax rows as cancelled ('C'). Only rows recorded with
        /// OPERACAO_ENTRADA_SAIDA equal to tipoTransacaoCadastro and TIPO_OPERACAO equal to
        /// subTipoTransacaoCadastro are touched. For an entry invoice the balance is also zeroed.
        /// BuscaNotasItemSaldoDisponivel only offers rows with STATUS 'F' and QTDE_SALDO above 0,
        /// so a cancelled entry is no longer offered.
        /// </summary>
        public void CancelaNotaPecPecaDuasTributacoes(NotaFiscalRequestModel nota, string tipoTransacaoCadastro, string subTipoTransacaoCadastro)
        {
            // With "E" the SET clause starts with "QTDE_SALDO = 0,". With any other value it is
            // empty. The built text reads "set QTDE_SALDO = 0, STATUS = 'C'" for an entry and "set
            // STATUS = 'C'" otherwise, so the trailing comma in the fragment must stay.
            var liberaQtdeEntrada = tipoTransacaoCadastro == "E" ? "QTDE_SALDO = 0," : "";

            // Only the fixed fragment is spliced into the text. The operation type and subtype are
            // still bound as placeholders in the WHERE clause.
            string sql = @"update PEC_PECA_DUAS_TRIBUTACOES"
                              + $" set {liberaQtdeEntrada}" +
                                @" STATUS = 'C'
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                               and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                               and TIPO_TRANSACAO = :TipoTransacao
                               and CONTADOR = :Contador
                               and OPERACAO_ENTRADA_SAIDA = :tipoTransacaoCadastro
                               and TIPO_OPERACAO = :subTipoTransacaoCadastro";

            // An anonymous object combines nota's six key values with the two operation strings.
            // The two strings are bound under the parameter names tipoTransacaoCadastro and
            // subTipoTransacaoCadastro.
            var parms = new
            {
                nota.Empresa,
                nota.Revenda,
                nota.NumeroNotaFiscal,
                nota.SerieNotaFiscal,
                nota.TipoTransacao,
                nota.Contador,
                tipoTransacaoCadastro,
                subTipoTransacaoCadastro
            };

            // Runs without a transaction argument.
            DbContext.Execute(sql, parms);
        }

        /// <summary>
        /// Reads, for one invoice, the TIPO_OS on its capa and the four service-status columns of
        /// the service order linked through CONTATO. No status filter is applied to the capa. Obter
        /// maps the result onto a single TipoOSResponseModel.
        /// </summary>
        public TipoOSResponseModel VerificaSePodeDevolverQuantidadeNotaOS(NotaFiscalRequestModel nota)
        {
            // The order is matched only on EMPRESA, REVENDA and CONTATO, so the service-status
            // fields come from whichever OFI_ORDEM_SERVICO row shares the invoice's contact.
            string sql = @"SELECT fmc.TIPO_OS tipoOS,
                                  oos.SERVICO_EXTERNO ServicoExterno,
                                  oos.SERVICO_INTERNO ServicoInterno,
                                  oos.SERVICO_GARANTIA ServicoGarantia,
                                  oos.SERVICO_REVISAO servicoRevisao 
                           FROM FAT_MOVIMENTO_CAPA fmc 
                           inner join OFI_ORDEM_SERVICO oos on
                              (    oos.EMPRESA = fmc.EMPRESA 
                               AND oos.REVENDA = fmc.REVENDA 
                               AND oos.CONTATO = fmc.CONTATO )
                           WHERE fmc.EMPRESA = :Empresa
                             AND fmc.REVENDA = :Revenda
                             AND fmc.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                             AND fmc.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                             AND fmc.TIPO_TRANSACAO = :TipoTransacao
                             AND fmc.CONTADOR = :Contador";

            // nota supplies the six key placeholders.
            return DbContext.Obter<TipoOSResponseModel>(sql, nota);
        }

        /// <summary>
        /// Starting from a return invoice with STATUS 'F', finds the sale invoice it reverses
        /// (FATOPERACAO_ORIGINAL equals FATOPERACAO). It then reads that sale's service order
        /// through CONTATO and returns the order number and the status of the service that matches
        /// the sale's TIPO_OS.
        /// </summary>
        public SituacaoOSResponseModel VerificaSeOS_Encerrada(NotaFiscalRequestModel nota)
        {

            // The CASE picks one status column by TIPO_OS: 'E' reads SERVICO_EXTERNO, 'I'
            // SERVICO_INTERNO, 'G' SERVICO_GARANTIA and 'R' SERVICO_REVISAO. Any other value,
            // including null, gives −1. Example: a sale with TIPO_OS 'G' returns the order's
            // SERVICO_GARANTIA as CodSituacaoServicoOS.
            string sql = @"select FMC_SAIDA.TIPO_OS TipoOS,
                           case 
		                   when FMC_SAIDA.TIPO_OS = 'E' then OOS.SERVICO_EXTERNO
		                   when FMC_SAIDA.TIPO_OS = 'I' THEN OOS.SERVICO_INTERNO
		                   when FMC_SAIDA.TIPO_OS = 'G' THEN OOS.SERVICO_GARANTIA
		                   when FMC_SAIDA.TIPO_OS = 'R' THEN OOS.SERVICO_REVISAO
		                   else -1 
		                   END CodSituacaoServicoOS,
		                   OOS.NRO_OS NroOS
                           from FAT_MOVIMENTO_CAPA FMC_SAIDA
                           inner join (select FMC_DEVOLUCAO.*
                                       from FAT_MOVIMENTO_CAPA FMC_DEVOLUCAO
			                           where FMC_DEVOLUCAO.EMPRESA            = :Empresa
				                         and FMC_DEVOLUCAO.REVENDA            = :Revenda
				                         and FMC_DEVOLUCAO.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
				                         and FMC_DEVOLUCAO.SERIE_NOTA_FISCAL  = :SerieNotaFiscal
				                         and FMC_DEVOLUCAO.TIPO_TRANSACAO     = :TipoTransacao
				                         and FMC_DEVOLUCAO.CONTADOR           = :Contador 
				                         and FMC_DEVOLUCAO.STATUS             = 'F')        DADOS_NF_DEVOLUCAO on (DADOS_NF_DEVOLUCAO.EMPRESA = FMC_SAIDA.EMPRESA and
											                                                                DADOS_NF_DEVOLUCAO.REVENDA = FMC_SAIDA.REVENDA and
											                                                                DADOS_NF_DEVOLUCAO.FATOPERACAO_ORIGINAL = FMC_SAIDA.FATOPERACAO)
                           inner join OFI_ORDEM_SERVICO OOS on (FMC_SAIDA.EMPRESA = OOS.EMPRESA and
                                                                FMC_SAIDA.REVENDA = OOS.REVENDA and
			                                                    FMC_SAIDA.contato = OOS.contato)";

            // Obter maps the result onto a single SituacaoOSResponseModel, with nota supplying the
            // return invoice's key.
            return DbContext.Obter<SituacaoOSResponseModel>(sql, nota);
        }

        /// <summary>
        /// Lists, for a return invoice, each returned item together with the OFI_PECA_OS_MAISTRIB
        /// row of the service-order part it came from. The *MTB columns identify that row. The
        /// remaining columns are the return item's own tax row. AtualizaSaldoPecPecaDuasTrib and
        /// AtualizaNotaOPOMaisTrib both take the DevolucaoNotaPecaOSModel built from these columns.
        /// </summary>
        public List<DevolucaoNotaPecaOSModel> ListaNotasDevolucaoOS(NotaFiscalRequestModel nota)
        {
            // NF_DEV holds the return items that have a tax row, taken from a return capa with
            // STATUS 'F'. It is joined back to the original sale by FATOPERACAO_ORIGINAL, the same
            // stock item and the same NRO_LANCAMENTO_OS. From the sale the path continues to the
            // service order by CONTATO, to OFI_PECA_OS by the launch number, and to MAISTRIB on
            // the order's key. A sale item with no OS launch drops out of the inner joins.
            string sql = @"select  MAISTRIB.EMPRESA EmpresaMTB,
		                               MAISTRIB.REVENDA RevendaMTB,
		                               MAISTRIB.NRO_OS NroOSMTB,
		                               MAISTRIB.NRO_LANCAMENTO NroLancamentoMTB,
		                               MAISTRIB.CONTATO ContatoMTB,
		                               MAISTRIB.NRO_SOLICITACAO NroSolicitacaoMTB,
                                   
	                                   NF_DEV.EMPRESA_PDT  Empresa,
	                                   NF_DEV.REVENDA_PDT  Revenda,
                                       NF_DEV.ITEM_ESTOQUE ItemEstoque,
                                       NF_DEV.OPERACAO_Entrada_Saida OperacaoEntradaSaida, 
                                       NF_DEV.TIPO_OPERACAO_PDT TipoOperacao,
	                                   NF_DEV.NUMERO_NOTA_FISCAL_PDT NumeroNotaFiscal,
	                                   NF_DEV.SERIE_NOTA_FISCAL_PDT  SerieNotaFiscal,
	                                   NF_DEV.TIPO_TRANSACAO_PDT TipoTransacao,
	                                   NF_DEV.CONTADOR_PDT Contador,
	                                   NF_DEV.ORDEM_ITEM_NF_PDT OrdemItemNf,
	                                   NF_DEV.NFE_CHAVE_ACESSO_PDT NfeChaveAcesso,
	                                   NF_DEV.CODTRIBUTACAO_ITEM_PDT CodigoTributacaoItem,
	                                   NF_DEV.CODFISCAL_OPERACAO_PDT CodigoFiscalOperacao
	   
                               from FAT_MOVIMENTO_CAPA CAPA_SAIDA
                                  
                               inner join FAT_MOVIMENTO_ITEM ITEM_SAIDA on (CAPA_SAIDA.EMPRESA = ITEM_SAIDA.EMPRESA and
                                                                            CAPA_SAIDA.REVENDA = ITEM_SAIDA.REVENDA and
                                                                            CAPA_SAIDA.NUMERO_NOTA_FISCAL = ITEM_SAIDA.NUMERO_NOTA_FISCAL and
                                                                            CAPA_SAIDA.SERIE_NOTA_FISCAL = ITEM_SAIDA.SERIE_NOTA_FISCAL and
                                                                            CAPA_SAIDA.TIPO_TRANSACAO = ITEM_SAIDA.TIPO_TRANSACAO and
                                                                            CAPA_SAIDA.CONTADOR = ITEM_SAIDA.CONTADOR)
                               inner join PEC_ITEM_ESTOQUE PIE on (ITEM_SAIDA.EMPRESA = PIE.EMPRESA and
                                                                   ITEM_SAIDA.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                               inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = CAPA_SAIDA.EMPRESA and
	                                                                OOS.REVENDA = CAPA_SAIDA.REVENDA and
															                            OOS.CONTATO = CAPA_SAIDA.CONTATO)
                               inner join OFI_PECA_OS OPO on (OPO.EMPRESA = OOS.EMPRESA and
	                                                          OPO.REVENDA = OOS.REVENDA and
											                                  OPO.CONTATO = OOS.CONTATO and
											                                  OPO.NRO_LANCAMENTO = ITEM_SAIDA.NRO_LANCAMENTO_OS)

                               inner join OFI_PECA_OS_MAISTRIB MAISTRIB on (MAISTRIB.EMPRESA = OPO.EMPRESA and
	                                                                        MAISTRIB.REVENDA = OPO.REVENDA and
														                            MAISTRIB.CONTATO = OPO.CONTATO and
														                            MAISTRIB.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO and
														                            MAISTRIB.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO and
														                            MAISTRIB.NRO_OS = OPO.NRO_OS)
	                           inner join (select CAPA_DEV.EMPRESA, CAPA_DEV.REVENDA, 
                                                  CAPA_DEV.FATOPERACAO_ORIGINAL, 
                                                  ITEM_DEV.ITEM_ESTOQUE, 
                                                  PDT_NF_DEV.OPERACAO_Entrada_Saida,
                                                  PDT_NF_DEV.TIPO_OPERACAO AS TIPO_OPERACAO_PDT,
                                                  ITEM_DEV.NRO_LANCAMENTO_OS,
								                              PDT_NF_DEV.REVENDA AS REVENDA_PDT,
	                                              PDT_NF_DEV.EMPRESA AS EMPRESA_PDT,
								                              PDT_NF_DEV.NUMERO_NOTA_FISCAL AS NUMERO_NOTA_FISCAL_PDT,
								                              PDT_NF_DEV.SERIE_NOTA_FISCAL AS SERIE_NOTA_FISCAL_PDT,
								                              PDT_NF_DEV.TIPO_TRANSACAO AS TIPO_TRANSACAO_PDT,
								                              PDT_NF_DEV.CONTADOR AS CONTADOR_PDT,
								                              PDT_NF_DEV.ORDEM_ITEM_NF AS ORDEM_ITEM_NF_PDT,
								                              PDT_NF_DEV.NFE_CHAVE_ACESSO AS NFE_CHAVE_ACESSO_PDT,
								                              PDT_NF_DEV.CODTRIBUTACAO_ITEM AS CODTRIBUTACAO_ITEM_PDT,
								                              PDT_NF_DEV.CODFISCAL_OPERACAO AS CODFISCAL_OPERACAO_PDT

                                           from FAT_MOVIMENTO_CAPA CAPA_DEV
                                           inner join FAT_MOVIMENTO_ITEM ITEM_DEV ON (CAPA_DEV.EMPRESA = ITEM_DEV.EMPRESA and
                                                                                      CAPA_DEV.REVENDA = ITEM_DEV.REVENDA and
                                                                                      CAPA_DEV.NUMERO_NOTA_FISCAL = ITEM_DEV.NUMERO_NOTA_FISCAL and
                                                                                      CAPA_DEV.SERIE_NOTA_FISCAL = ITEM_DEV.SERIE_NOTA_FISCAL and
                                                                                      CAPA_DEV.TIPO_TRANSACAO = ITEM_DEV.TIPO_TRANSACAO and
                                                                                      CAPA_DEV.CONTADOR = ITEM_DEV.CONTADOR)
						 
                                           inner join PEC_PECA_DUAS_TRIBUTACOES PDT_NF_DEV on (CAPA_DEV.EMPRESA = PDT_NF_DEV.EMPRESA and
                                                                                               CAPA_DEV.REVENDA = PDT_NF_DEV.REVENDA and
                                                                                               CAPA_DEV.NUMERO_NOTA_FISCAL = PDT_NF_DEV.NUMERO_NOTA_FISCAL and
                                                                                               CAPA_DEV.SERIE_NOTA_FISCAL = PDT_NF_DEV.SERIE_NOTA_FISCAL and
                                                                                               CAPA_DEV.TIPO_TRANSACAO = PDT_NF_DEV.TIPO_TRANSACAO and
                                                                                               CAPA_DEV.CONTADOR = PDT_NF_DEV.CONTADOR and
                                                                                               ITEM_DEV.ORDEM = PDT_NF_DEV.ORDEM_ITEM_NF and
                                                                                               ITEM_DEV.ITEM_ESTOQUE = PDT_NF_DEV.ITEM_ESTOQUE)
						               where CAPA_DEV.EMPRESA = :Empresa
						                 and CAPA_DEV.REVENDA = :Revenda
						                 and CAPA_DEV.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
						                 and CAPA_DEV.SERIE_NOTA_FISCAL = :SerieNotaFiscal
						                 and CAPA_DEV.TIPO_TRANSACAO = :TipoTransacao
						                 and CAPA_DEV.CONTADOR = :Contador
						                 and CAPA_DEV.STATUS = 'F') NF_DEV on (NF_DEV.EMPRESA = CAPA_SAIDA.EMPRESA and
                                                                                       NF_DEV.REVENDA = CAPA_SAIDA.REVENDA and
                                                                                       NF_DEV.FATOPERACAO_ORIGINAL = CAPA_SAIDA.FATOPERACAO and
                                                                                       NF_DEV.ITEM_ESTOQUE = ITEM_SAIDA.ITEM_ESTOQUE and
                                                                                       NF_DEV.NRO_LANCAMENTO_OS = ITEM_SAIDA.NRO_LANCAMENTO_OS)";

            // nota supplies the return invoice's six key values used inside NF_DEV.
            return DbContext.Query<DevolucaoNotaPecaOSModel>(sql, nota);
        }

        /// <summary>
        /// Overwrites the balance of one tax row with qtdeSaldo. The row is identified by the
        /// Empresa through OrdemItemNf fields of a DevolucaoNotaPecaOSModel, including
        /// OperacaoEntradaSaida and TipoOperacao. With ListaNotasDevolucaoOS as the source, that
        /// row is the return item's own tax row.
        /// </summary>
        public void AtualizaSaldoPecPecaDuasTrib(DevolucaoNotaPecaOSModel itemMTB, int qtdeSaldo)
        {
            // qtdeSaldo is pasted into the text between quotes rather than bound. Example: 5
            // produces SET QTDE_SALDO = '5'. The key columns are still placeholders read from
            // itemMTB.
            var sql = @"UPDATE PEC_PECA_DUAS_TRIBUTACOES 
                               SET QTDE_SALDO            = '" + qtdeSaldo + @"'
                            WHERE EMPRESA                = :Empresa
                              AND REVENDA                = :Revenda
                              AND ITEM_ESTOQUE           = :ItemEstoque
                              AND OPERACAO_ENTRADA_SAIDA = :OperacaoEntradaSaida
                              AND TIPO_OPERACAO          = :TipoOperacao
                              AND NUMERO_NOTA_FISCAL     = :NumeroNotaFiscal
                              AND SERIE_NOTA_FISCAL      = :SerieNotaFiscal
                              AND TIPO_TRANSACAO         = :TipoTransacao
                              AND CONTADOR               = :Contador
                              AND ORDEM_ITEM_NF          = :OrdemItemNf";
            // itemMTB's properties fill the WHERE placeholders, and the balance is already part of
            // the text.
            DbContext.Execute(sql, itemMTB);
        }

        /// <summary>
        /// Copies a return item's invoice key, access key, tax code and fiscal operation code into
        /// the *_E columns of one OFI_PECA_OS_MAISTRIB row. The row is located by the *MTB fields
        /// that ListaNotasDevolucaoOS returns, so the order part then points at the return
        /// invoice's item.
        /// </summary>
        public void AtualizaNotaOPOMaisTrib(DevolucaoNotaPecaOSModel itemMTB)
        {
            // SET and WHERE take different members of the same model: the unsuffixed ones describe
            // the new reference, and the MTB-suffixed ones identify the row to change.
            // EMPRESA_NOTA_FISCAL_E and REVENDA_NOTA_FISCAL_E are not in the SET list, so those
            // columns keep their current values.
            var sql = @"update OFI_PECA_OS_MAISTRIB 
                               set NUMERO_NOTA_FISCAL_E  = :NumeroNotaFiscal,
                                   SERIE_NOTA_FISCAL_E   = :SerieNotaFiscal,
                                   TIPO_TRANSACAO_E      = :TipoTransacao,
                                   CONTADOR_E            = :Contador,
                                   ORDEM_ITEM_NF_E       = :OrdemItemNf,
                                   NFE_CHAVE_ACESSO_E    = :NfeChaveAcesso,
                                   CODTRIBUTACAO_ITEM_E  = :CodigoTributacaoItem,
                                   CODFISCAL_OPERACAO_E  = :CodigoFiscalOperacao

                             WHERE EMPRESA               = :EmpresaMTB
                               AND REVENDA               = :RevendaMTB
                               AND NRO_OS                = :NroOSMTB
                               AND NRO_LANCAMENTO        = :NroLancamentoMTB
                               AND CONTATO               = :ContatoMTB
                               AND NRO_SOLICITACAO       = :NroSolicitacaoMTB";

            // The statement runs with itemMTB as the only parameter source and no transaction.
            DbContext.Execute(sql, itemMTB);
        }
        /// <summary>
        /// Runs the same query text as VerificaSeOS_Encerrada and maps it to the same
        /// SituacaoOSResponseModel. It therefore returns the sale's TIPO_OS, the matching service
        /// status (or −1) and the order number for the return invoice passed in.
        /// </summary>
        public SituacaoOSResponseModel ItensNotaDevolucaoOS(NotaFiscalRequestModel nota)
        {
            // Any change to this text has to be repeated in VerificaSeOS_Encerrada if the two are
            // to keep answering alike.
            string sql = @"select FMC_SAIDA.TIPO_OS TipoOS,
                           case 
		                   when FMC_SAIDA.TIPO_OS = 'E' then OOS.SERVICO_EXTERNO
		                   when FMC_SAIDA.TIPO_OS = 'I' THEN OOS.SERVICO_INTERNO
		                   when FMC_SAIDA.TIPO_OS = 'G' THEN OOS.SERVICO_GARANTIA
		                   when FMC_SAIDA.TIPO_OS = 'R' THEN OOS.SERVICO_REVISAO
		                   else -1 
		                   END CodSituacaoServicoOS,
		                   OOS.NRO_OS NroOS
                           from FAT_MOVIMENTO_CAPA FMC_SAIDA
                           inner join (select FMC_DEVOLUCAO.*
                                       from FAT_MOVIMENTO_CAPA FMC_DEVOLUCAO
			                           where FMC_DEVOLUCAO.EMPRESA            = :Empresa
				                         and FMC_DEVOLUCAO.REVENDA            = :Revenda
				                         and FMC_DEVOLUCAO.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
				                         and FMC_DEVOLUCAO.SERIE_NOTA_FISCAL  = :SerieNotaFiscal
				                         and FMC_DEVOLUCAO.TIPO_TRANSACAO     = :TipoTransacao
				                         and FMC_DEVOLUCAO.CONTADOR           = :Contador 
				                         and FMC_DEVOLUCAO.STATUS             = 'F')        DADOS_NF_DEVOLUCAO on (DADOS_NF_DEVOLUCAO.EMPRESA = FMC_SAIDA.EMPRESA and
											                                                                DADOS_NF_DEVOLUCAO.REVENDA = FMC_SAIDA.REVENDA and
											                                                                DADOS_NF_DEVOLUCAO.FATOPERACAO_ORIGINAL = FMC_SAIDA.FATOPERACAO)
                           inner join OFI_ORDEM_SERVICO OOS on (FMC_SAIDA.EMPRESA = OOS.EMPRESA and
                                                                FMC_SAIDA.REVENDA = OOS.REVENDA and
			                                                    FMC_SAIDA.contato = OOS.contato)";

            // Obter maps the result onto one SituacaoOSResponseModel, keyed by nota.
            return DbContext.Obter<SituacaoOSResponseModel>(sql, nota);
        }

        /// <summary>
        /// For an exit invoice, returns the tax rows of the entry items its items reference. Each
        /// exit item's FAT_MOVIMENTO_ITEM_REFERENCIA row gives the entry invoice key and REF_ORDEM.
        /// That key, plus the exit item's stock item, selects the entry's PEC_PECA_DUAS_TRIBUTACOES
        /// row. Exit items without a reference produce nothing.
        /// </summary>
        public List<PecPecaDuasTributacoesModel> BuscaItensNotaEntradaReferenciada(NotaFiscalRequestModel notaSaida)
        {
            // The derived table AUX renames the REF_* columns to the plain key names, so the outer
            // join reads like a key-to-key match. AUX.QUANTIDADE is computed but not selected
            // here. DevolveQuantidadeNotaEntradaPecPecaDuasTributacoes uses the same derived table
            // and does select it.
            var sql = @"SELECT PDT.EMPRESA as Empresa,
                                  PDT.REVENDA as Revenda,
                                  PDT.ITEM_ESTOQUE as ItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB as ItemEstoquePublico,
                                  PDT.DATA_HORA_ENTRADA_SAIDA as DataHoraEntradaSaida,
                                  PDT.OPERACAO_ENTRADA_SAIDA as OperacaoEntradaSaida,
                                  PDT.TIPO_OPERACAO  as TipoOperacao,
                                  PDT.DATA_HORA_DOCUMENTO as DataHoraDocumento,
                                  PDT.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                                  PDT.SERIE_NOTA_FISCAL as SerieNotaFiscal,
                                  PDT.TIPO_TRANSACAO as TipoTransacao,
                                  PDT.CONTADOR as Contador,
                                  PDT.ORDEM_ITEM_NF as OrdemItemNf,
                                  PDT.CODIGO_FCI as CodigoFci,
                                  PDT.NFE_CHAVE_ACESSO as NfeChaveAcesso,
                                  PDT.ALIQUOTA_ICMS as AliquotaIcms,
                                  PDT.ALIQUOTA_ICMS_RET as AliquotaIcmsRetido,             
                                  PDT.CODTRIBUTACAO_ITEM as CodigoTributacaoItem,
                                  PDT.CODFISCAL_OPERACAO as CodigoFiscalOperacao,
                                  PDT.QTDE_NOTA as QuantidadeNota,
                                  PDT.QTDE_SALDO as QuantidadeSaldo,
                                  PDT.STATUS as Status
                             from PEC_PECA_DUAS_TRIBUTACOES PDT
                            inner join PEC_ITEM_ESTOQUE PIE on (PDT.EMPRESA = PIE.EMPRESA and
                                                                PDT.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            inner join (select FMIR.REF_EMPRESA EMPRESA,
                                               FMIR.REF_REVENDA REVENDA,
                                               FMIR.REF_NUMERO_NOTA_FISCAL NUMERO_NOTA_FISCAL,
                                               FMIR.REF_SERIE_NOTA_FISCAL SERIE_NOTA_FISCAL,
                                               FMIR.REF_TIPO_TRANSACAO TIPO_TRANSACAO,
                                               FMIR.REF_CONTADOR CONTADOR,
                                               FMIR.REF_ORDEM ORDEM,
                                               FMI.ITEM_ESTOQUE ITEM_ESTOQUE,
                                               FMI.QUANTIDADE QUANTIDADE
                                          from FAT_MOVIMENTO_CAPA FMC
                                         inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA and
                                                                               FMC.REVENDA = FMI.REVENDA and
                                                                               FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                               FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                               FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                               FMC.CONTADOR = FMI.CONTADOR)
                                         inner join FAT_MOVIMENTO_ITEM_REFERENCIA FMIR on (FMIR.EMPRESA = FMI.EMPRESA and
                                                                                           FMIR.REVENDA = FMI.REVENDA and
                                                                                           FMIR.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                                           FMIR.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                                           FMIR.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                                           FMIR.CONTADOR = FMI.CONTADOR and
                                                                                           FMIR.ORDEM = FMI.ORDEM)
                                         where FMC.EMPRESA = :Empresa
                                           and FMC.REVENDA = :Revenda
                                           and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                           and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                           and FMC.TIPO_TRANSACAO = :TipoTransacao
                                           and FMC.CONTADOR = :Contador) AUX on (AUX.EMPRESA = PDT.EMPRESA and
                                                                                 AUX.REVENDA = PDT.REVENDA and
                                                                                 AUX.NUMERO_NOTA_FISCAL = PDT.NUMERO_NOTA_FISCAL and
                                                                                 AUX.SERIE_NOTA_FISCAL = PDT.SERIE_NOTA_FISCAL and
                                                                                 AUX.TIPO_TRANSACAO = PDT.TIPO_TRANSACAO and
                                                                                 AUX.CONTADOR = PDT.CONTADOR and
                                                                                 AUX.ITEM_ESTOQUE = PDT.ITEM_ESTOQUE and
                                                                                 AUX.ORDEM = PDT.ORDEM_ITEM_NF)";

            // notaSaida's six key values fill the placeholders inside AUX. The outer query has
            // none of its own.
            return DbContext.Query<PecPecaDuasTributacoesModel>(sql, notaSaida);

        }

        /// <summary>
        /// Gives back to the entry rows the quantity that an exit invoice had taken from them. The
        /// query is the same as in BuscaItensNotaEntradaReferenciada plus AUX.QUANTIDADE, aliased
        /// QuantidadeParaDevolver. Each resulting row is then added back through
        /// SomaQuantidadePecPecaDuasTributacoes. Example: an entry row with saldo 4, referenced by
        /// an exit item of 3 units, ends at 7.
        /// </summary>
        public void DevolveQuantidadeNotaEntradaPecPecaDuasTributacoes(NotaFiscalRequestModel notaSaida)
        {
            // One row comes back per referencing exit item. If two exit items point at the same
            // entry item, that entry row appears twice and receives both quantities.
            var sql = @"select AUX.QUANTIDADE QuantidadeParaDevolver,
                                  PDT.EMPRESA as Empresa,
                                  PDT.REVENDA as Revenda,
                                  PDT.ITEM_ESTOQUE as ItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB as ItemEstoquePublico,
                                  PDT.DATA_HORA_ENTRADA_SAIDA as DataHoraEntradaSaida,
                                  PDT.OPERACAO_ENTRADA_SAIDA as OperacaoEntradaSaida,
                                  PDT.TIPO_OPERACAO  as TipoOperacao,
                                  PDT.DATA_HORA_DOCUMENTO as DataHoraDocumento,
                                  PDT.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                                  PDT.SERIE_NOTA_FISCAL as SerieNotaFiscal,
                                  PDT.TIPO_TRANSACAO as TipoTransacao,
                                  PDT.CONTADOR as Contador,
                                  PDT.ORDEM_ITEM_NF as OrdemItemNf,
                                  PDT.CODIGO_FCI as CodigoFci,
                                  PDT.NFE_CHAVE_ACESSO as NfeChaveAcesso,
                                  PDT.ALIQUOTA_ICMS as AliquotaIcms,
                                  PDT.ALIQUOTA_ICMS_RET as AliquotaIcmsRetido,             
                                  PDT.CODTRIBUTACAO_ITEM as CodigoTributacaoItem,
                                  PDT.CODFISCAL_OPERACAO as CodigoFiscalOperacao,
                                  PDT.QTDE_NOTA as QuantidadeNota,
                                  PDT.QTDE_SALDO as QuantidadeSaldo,
                                  PDT.STATUS as Status
                             from PEC_PECA_DUAS_TRIBUTACOES PDT
                            inner join PEC_ITEM_ESTOQUE PIE on (PDT.EMPRESA = PIE.EMPRESA and
                                                                PDT.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            inner join (select FMIR.REF_EMPRESA EMPRESA,
                                               FMIR.REF_REVENDA REVENDA,
                                               FMIR.REF_NUMERO_NOTA_FISCAL NUMERO_NOTA_FISCAL,
                                               FMIR.REF_SERIE_NOTA_FISCAL SERIE_NOTA_FISCAL,
                                               FMIR.REF_TIPO_TRANSACAO TIPO_TRANSACAO,
                                               FMIR.REF_CONTADOR CONTADOR,
                                               FMIR.REF_ORDEM ORDEM,
                                               FMI.ITEM_ESTOQUE ITEM_ESTOQUE,
                                               FMI.QUANTIDADE QUANTIDADE
                                          from FAT_MOVIMENTO_CAPA FMC
                                         inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA and
                                                                               FMC.REVENDA = FMI.REVENDA and
                                                                               FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                               FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                               FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                               FMC.CONTADOR = FMI.CONTADOR)
                                         inner join FAT_MOVIMENTO_ITEM_REFERENCIA FMIR on (FMIR.EMPRESA = FMI.EMPRESA and
                                                                                           FMIR.REVENDA = FMI.REVENDA and
                                                                                           FMIR.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                                           FMIR.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                                           FMIR.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                                           FMIR.CONTADOR = FMI.CONTADOR and
                                                                                           FMIR.ORDEM = FMI.ORDEM)
                                         where FMC.EMPRESA = :Empresa
                                           and FMC.REVENDA = :Revenda
                                           and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                           and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                           and FMC.TIPO_TRANSACAO = :TipoTransacao
                                           and FMC.CONTADOR = :Contador) AUX on (AUX.EMPRESA = PDT.EMPRESA and
                                                                                 AUX.REVENDA = PDT.REVENDA and
                                                                                 AUX.NUMERO_NOTA_FISCAL = PDT.NUMERO_NOTA_FISCAL and
                                                                                 AUX.SERIE_NOTA_FISCAL = PDT.SERIE_NOTA_FISCAL and
                                                                                 AUX.TIPO_TRANSACAO = PDT.TIPO_TRANSACAO and
                                                                                 AUX.CONTADOR = PDT.CONTADOR and
                                                                                 AUX.ITEM_ESTOQUE = PDT.ITEM_ESTOQUE and
                                                                                 AUX.ORDEM = PDT.ORDEM_ITEM_NF)";

            // The rows are mapped to ItensQuantidadeParaDevolverPecPecaDuasTributacoes, which
            // carries QuantidadeParaDevolver next to the tax row fields.
            var retorno = DbContext.Query<ItensQuantidadeParaDevolverPecPecaDuasTributacoes>(sql, notaSaida);
            // Each row is processed separately. The loop makes one update per referenced entry
            // item, in the order the query returns them.
            foreach (ItensQuantidadeParaDevolverPecPecaDuasTributacoes itemTributacao in retorno)
            {
                // The row is passed as the tax model, and the quantity is cast to decimal. No
                // transaction is given, so each update uses the null default of
                // SomaQuantidadePecPecaDuasTributacoes.
                SomaQuantidadePecPecaDuasTributacoes(itemTributacao, (decimal)itemTributacao.QuantidadeParaDevolver);
            }
        }

        /// <summary>
        /// Reads the ORDEM of the PEC_PECA_SELECAO rows for one company, branch and contact.
        /// ObterScalar reads the result as a single int.
        /// </summary>
        public int BuscaNumeroOrdemAtendimentoBalcao(int Empresa, int Revenda, long? Contato)
        {
            // DISTINCT collapses repeated ORDEM values for the contact. If the contact's rows hold
            // more than one distinct order, the query still returns more than one row.
            var sql = @"select distinct(ordem) Ordem
                              from PEC_PECA_SELECAO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
	                           and CONTATO = :Contato";

            // Member names Empresa, Revenda and Contato come from the parameter names and match
            // the placeholders.
            return DbContext.ObterScalar<int>(sql, new
            {
                Empresa,
                Revenda,
                Contato
            });
        }

        /// <summary>
        /// Permite buscar os itens da nota de entrada mais amplo sem fornecedor e numero da nota fiscal para ser lançada no atendimento balcao.
        /// </summary>
        /// <param name="Empresa">Empresa do item</param>
        /// <param name="Revenda">Revenda do item</param>
        /// <param name="ItemEstoque">Item do item</param>
        public List<ListaItensNotasEntrada> BuscaNotasItemSaldoDisponivel(int Empresa, int Revenda, int ItemEstoque)
        {
            // Lists entry rows of one stock item that still have a balance: OPERACAO_ENTRADA_SAIDA
            // 'E', QTDE_SALDO above 0 and STATUS 'F'. The list is sorted oldest entry first, then
            // by item order, so a caller walking it consumes older entries first.
            // QuantidadeUtilizada starts at 0 in every row, as a counter for how much of each
            // balance gets used.
            var sql = @"select PDT.EMPRESA as Empresa,
                                  PDT.REVENDA as Revenda,
                                  PDT.ITEM_ESTOQUE as ItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB as ItemEstoquePublico,
                                  PDT.DATA_HORA_ENTRADA_SAIDA as DataHoraEntradaSaida,
                                  PDT.OPERACAO_ENTRADA_SAIDA as OperacaoEntradaSaida,
                                  PDT.TIPO_OPERACAO  as TipoOperacao,
                                  PDT.DATA_HORA_DOCUMENTO as DataHoraDocumento,
                                  PDT.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                                  PDT.SERIE_NOTA_FISCAL as SerieNotaFiscal,
                                  PDT.TIPO_TRANSACAO as TipoTransacao,
                                  PDT.CONTADOR as Contador,
                                  PDT.ORDEM_ITEM_NF as OrdemItemNf,
                                  PDT.CODIGO_FCI as CodigoFci,
                                  PDT.NFE_CHAVE_ACESSO as NfeChaveAcesso,
                                  PDT.ALIQUOTA_ICMS as AliquotaIcms,
                                  PDT.ALIQUOTA_ICMS_RET as AliquotaIcmsRetido, 
                                  PDT.CODTRIBUTACAO_ITEM as CodigoTributacaoItem,
                                  PDT.CODFISCAL_OPERACAO as CodigoFiscalOperacao,
                                  PDT.QTDE_NOTA as QuantidadeNota,
                                  PDT.QTDE_SALDO as QuantidadeSaldo,
                                  PDT.STATUS as Status,
                                  0 QuantidadeUtilizada
                             from PEC_PECA_DUAS_TRIBUTACOES PDT
                            inner join PEC_ITEM_ESTOQUE PIE on (PDT.EMPRESA = PIE.EMPRESA and
                                                                PDT.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            where PDT.EMPRESA = :Empresa
                              and PDT.REVENDA = :Revenda
                              and PDT.ITEM_ESTOQUE = :ItemEstoque
                              and PDT.OPERACAO_ENTRADA_SAIDA = 'E'
                              and PDT.QTDE_SALDO > 0
                              and PDT.STATUS = 'F'
                            order by PDT.DATA_HORA_ENTRADA_SAIDA, PDT.ORDEM_ITEM_NF";

            // The item filter is ItemEstoque only, with no invoice or supplier, which is why the
            // summary calls the search "wider".
            return DbContext.Query<ListaItensNotasEntrada>(sql, new { Empresa, Revenda, ItemEstoque });
        }

        /// <summary>
        /// Inserts one link from an invoice item (the six key columns plus ORDEM) to the item it
        /// references (the REF_* columns, including REF_ITEM_NF for the stock item). The optional
        /// transaction is passed to Execute.
        /// </summary>
        public void CreateFatMovimentoItemReferencia(FatMovimentoItemReferencia item, System.Data.Common.DbTransaction transaction = null)
        {
            // The placeholder names equal the aliases returned by SqlItensAjusteInvent,
            // SqlItensBalcao, SqlItensOficina and BuscaItensDadosReferenciaEntradaTransferencia. A
            // FatMovimentoItemReferencia read by any of them can be inserted as is.
            string sqlInsert = @"INSERT INTO FAT_MOVIMENTO_ITEM_REFERENCIA
                              (EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, 
                               CONTADOR, ORDEM, REF_EMPRESA, REF_REVENDA, REF_NUMERO_NOTA_FISCAL, 
                               REF_SERIE_NOTA_FISCAL, REF_TIPO_TRANSACAO, REF_CONTADOR, 
                               REF_ORDEM, REF_ITEM_NF )
                            VALUES
                              (:Empresa, :Revenda, :NumeroNotaFiscal, :SerieNotaFiscal, :TipoTransacao, 
                               :Contador, :Ordem, :RefEmpresa, :RefRevenda, :RefNumeroNotaFiscal, 
                               :RefSerieNotaFiscal, :RefTipoTransacao, :RefContador, 
                               :RefOrdem, :RefItemNF )";

            // The transaction, null by default, lets the insert share the caller's unit of work.
            DbContext.Execute(sqlInsert, item, transaction);
        }

        /// <summary>
        /// Builds the query for inventory-adjustment invoices. It finds, for each item, the
        /// reference the item already has in FAT_MOVIMENTO_ITEM_REFERENCIA and the balance of the
        /// referenced tax row. Unlike the other two builders, it returns the real item quantity as
        /// QuantidadeAjusteSaida and the real QTDE_SALDO as QtdeSaldo.
        /// </summary>
        public string SqlItensAjusteInvent()
        {
            // The reference join requires FIR.REF_ITEM_NF to equal the item's own stock item, so
            // only references to the same part are read. The inner join with
            // PEC_PECA_DUAS_TRIBUTACOES drops references whose target has no tax row.
            return @"select FMC.EMPRESA Empresa,
                                  FMC.REVENDA Revenda,
                                  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                  FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                  FMC.TIPO_TRANSACAO TipoTransacao,
                                  FMC.CONTADOR Contador,
                                  FMC.CONTATO Contato,
                                  FMI.ORDEM Ordem,
                                  FMI.QUANTIDADE QuantidadeAjusteSaida, 
                                  PDT.QTDE_SALDO QtdeSaldo,
                                  FIR.REF_EMPRESA RefEmpresa,
                                  FIR.REF_REVENDA RefRevenda,
                                  FIR.REF_NUMERO_NOTA_FISCAL RefNumeroNotaFiscal,
                                  FIR.REF_SERIE_NOTA_FISCAL RefSerieNotaFiscal,
                                  FIR.REF_TIPO_TRANSACAO RefTipoTransacao,
                                  FIR.REF_CONTADOR RefContador,
                                  FIR.REF_ORDEM RefOrdem,
                                  FIR.REF_ITEM_NF RefItemNF
                                  from FAT_MOVIMENTO_CAPA FMC
                                  inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA            = FMI.EMPRESA 
                                                                    AND FMC.REVENDA            = FMI.REVENDA 
                                                                    AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                                                    AND FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL 
                                                                    AND FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO 
                                                                    AND FMC.CONTADOR           = FMI.CONTADOR)
                                  inner join FAT_MOVIMENTO_ITEM_REFERENCIA FIR on (FIR.EMPRESA = FMI.EMPRESA 
                                                                  AND FIR.REVENDA            = FMI.REVENDA 
                                                                  AND FIR.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                                                  AND FIR.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL 
                                                                  AND FIR.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO 
                                                                  AND FIR.CONTADOR           = FMI.CONTADOR
                                                                  AND FIR.REF_ITEM_NF        = FMI.ITEM_ESTOQUE 
                                                                  AND FIR.ORDEM              = FMI.ORDEM)
                                  inner join PEC_PECA_DUAS_TRIBUTACOES PDT on (FIR.REF_EMPRESA = PDT.EMPRESA and
                                                                               FIR.REF_REVENDA = PDT.REVENDA AND
                                                                               FIR.REF_NUMERO_NOTA_FISCAL = PDT.NUMERO_NOTA_FISCAL AND
                                                                               FIR.REF_SERIE_NOTA_FISCAL = PDT.SERIE_NOTA_FISCAL AND
                                                                               FIR.REF_TIPO_TRANSACAO = PDT.TIPO_TRANSACAO AND
                                                                               FIR.REF_CONTADOR = PDT.CONTADOR AND
                                                                               FIR.REF_ORDEM = PDT.ORDEM_ITEM_NF AND
                                                                               FIR.REF_ITEM_NF = PDT.ITEM_ESTOQUE)
                                  where FMC.EMPRESA            = :Empresa
                                    AND FMC.REVENDA            = :Revenda
                                    AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    AND FMC.SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                    AND FMC.TIPO_TRANSACAO     = :TipoTransacao
                                    AND FMC.CONTADOR           = :Contador";
        }

        /// <summary>
        /// Builds the query for counter (balcão) invoices. The reference is taken from the
        /// PEC_PECA_BALCAO line matching the invoice's contact, stock item and item order. Its *_E
        /// columns become the Ref* values, and the invoice item's stock item becomes RefItemNF.
        /// QuantidadeAjusteSaida and QtdeSaldo are constant zeros, so the result has the same shape
        /// as the adjustment query.
        /// </summary>
        public string SqlItensBalcao()
        {
            // FMC.CONTATO is compared with PEC.ATENDE_BALCAO, and FMI.ORDEM with PEC.ORDEM. The
            // invoice's item order must therefore equal the balcão line order for a row to appear.
            return @"select FMC.EMPRESA Empresa,
                                  FMC.REVENDA Revenda,
                                  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                  FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                  FMC.TIPO_TRANSACAO TipoTransacao,
                                  FMC.CONTADOR Contador,
                                  FMC.CONTATO Contato,
                                  FMI.ORDEM Ordem,
                                  0 QuantidadeAjusteSaida,
                                  0 QtdeSaldo, 
                                  PEC.EMPRESA_NOTA_FISCAL_E RefEmpresa,
                                  PEC.REVENDA_NOTA_FISCAL_E RefRevenda,
                                  PEC.NUMERO_NOTA_FISCAL_E RefNumeroNotaFiscal,
                                  PEC.SERIE_NOTA_FISCAL_E RefSerieNotaFiscal,
                                  PEC.TIPO_TRANSACAO_E RefTipoTransacao,
                                  PEC.CONTADOR_E RefContador,
                                  PEC.ORDEM_ITEM_NF_E RefOrdem,
                                  FMI.ITEM_ESTOQUE RefItemNF
                                  from FAT_MOVIMENTO_CAPA FMC

                                  inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA            = FMI.EMPRESA 
                                                                    AND FMC.REVENDA            = FMI.REVENDA 
                                                                    AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                                                    AND FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL 
                                                                    AND FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO 
                                                                    AND FMC.CONTADOR           = FMI.CONTADOR)

                                  inner join PEC_PECA_BALCAO PEC on (FMC.EMPRESA      = PEC.EMPRESA 
                                                                 AND FMC.REVENDA      = PEC.REVENDA 
                                                                 AND FMC.CONTATO      = PEC.ATENDE_BALCAO 
                                                                 AND FMI.ITEM_ESTOQUE = PEC.ITEM_ESTOQUE 
                                                                 AND FMI.ORDEM        = PEC.ORDEM )

                                  where FMC.EMPRESA            = :Empresa
                                    AND FMC.REVENDA            = :Revenda
                                    AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    AND FMC.SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                    AND FMC.TIPO_TRANSACAO     = :TipoTransacao
                                    AND FMC.CONTADOR           = :Contador";

        }

        /// <summary>
        /// Builds the query for workshop invoices. Each item is linked to its service-order part
        /// through the contact, stock item and NRO_LANCAMENTO_OS, and from there to the MAISTRIB
        /// row, whose *_E columns become the Ref* values. As with the balcão query, the two
        /// quantity columns are zero and RefItemNF is the invoice item's own stock item.
        /// </summary>
        public string SqlItensOficina()
        {
            // An item with no OS launch, or a part with no MAISTRIB row, drops out of the inner
            // joins and gets no reference row.
            return @"select FMC.EMPRESA Empresa,
                                  FMC.REVENDA Revenda,
                                  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                  FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                  FMC.TIPO_TRANSACAO TipoTransacao,
                                  FMC.CONTADOR Contador,
                                  FMC.CONTATO Contato,
                                  FMI.ORDEM Ordem,
                                  0 QuantidadeAjusteSaida,
                                  0 QtdeSaldo,
                                  OPM.EMPRESA_NOTA_FISCAL_E RefEmpresa,
                                  OPM.REVENDA_NOTA_FISCAL_E RefRevenda,
                                  OPM.NUMERO_NOTA_FISCAL_E RefNumeroNotaFiscal,
                                  OPM.SERIE_NOTA_FISCAL_E RefSerieNotaFiscal,
                                  OPM.TIPO_TRANSACAO_E RefTipoTransacao,
                                  OPM.CONTADOR_E RefContador,
                                  OPM.ORDEM_ITEM_NF_E RefOrdem,
                                  FMI.ITEM_ESTOQUE RefItemNF

                                  from FAT_MOVIMENTO_CAPA FMC
                                  inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA           = FMI.EMPRESA 
                                                                   AND FMC.REVENDA            = FMI.REVENDA 
                                                                   AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                                                   AND FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL 
                                                                   AND FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO 
                                                                   AND FMC.CONTADOR           = FMI.CONTADOR)

                                  inner join OFI_PECA_OS OPO  on ( FMI.EMPRESA           = OPO.EMPRESA 
                                                               AND FMI.REVENDA           = OPO.REVENDA 
                                                               AND FMI.ITEM_ESTOQUE      = OPO.ITEM_ESTOQUE
                                                               AND FMC.CONTATO           = OPO.CONTATO 
                                                               AND FMI.NRO_LANCAMENTO_OS = OPO.NRO_LANCAMENTO  )                                                                 
                                                                                                                 
                                  inner join OFI_PECA_OS_MAISTRIB OPM on (
                                                                        OPM.EMPRESA         = OPO.EMPRESA 
                                                                    AND OPM.REVENDA         = OPO.REVENDA 
                                                                    AND OPM.NRO_OS          = OPO.NRO_OS 
                                                                    AND OPM.NRO_LANCAMENTO  = OPO.NRO_LANCAMENTO 
                                                                    AND OPM.CONTATO         = OPO.CONTATO                                                                     
                                                                    AND OPM.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO )
                                                                    
                                 where FMC.EMPRESA              = :Empresa
                                     AND FMC.REVENDA            = :Revenda
                                     AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                     AND FMC.SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                     AND FMC.TIPO_TRANSACAO     = :TipoTransacao
                                     AND FMC.CONTADOR           = :Contador";

        }

        /// <summary>
        /// Picks one of the three query builders by nota.TipoAtendimento and runs it with nota's
        /// six key values. SelecionaNotaBiTributacoesPendetes and RetornaNotasPendentes set
        /// TipoAtendimento to 'P' when the capa has no TIPO_OS and 'O' otherwise, which matches two
        /// of the cases here.
        /// </summary>
        public List<FatMovimentoItemReferencia> BuscaItensDadosReferencia(NotaFiscalRequestModel nota)
        {
            // sql starts empty. For any TipoAtendimento other than "P", "O" or "A", including
            // null, no case matches, and the empty string is what reaches Query.
            string sql = "";

            // The match is exact and case-sensitive, so "p" does not select the balcão query.
            switch (nota.TipoAtendimento)
            {
                // "P" selects the counter query, which reads references from PEC_PECA_BALCAO.
                case "P":
                    sql += SqlItensBalcao();
                    break;
                // "O" selects the workshop query, which reads references from
                // OFI_PECA_OS_MAISTRIB.
                case "O":
                    sql += SqlItensOficina();
                    break;
                // "A" selects the inventory-adjustment query, which reads existing
                // FAT_MOVIMENTO_ITEM_REFERENCIA rows.
                case "A":
                    sql += SqlItensAjusteInvent();
                    break;
            }
            // Each builder returns the same column aliases, so all three map onto
            // FatMovimentoItemReferencia the same way.
            return DbContext.Query<FatMovimentoItemReferencia>(sql, nota);
        }

        /// <summary>
        /// For an entry invoice created by a transfer, copies the references of the matching
        /// transfer-exit items. NOTA_ENTRADA holds the entry's items together with the capa's
        /// *_ORIGINAL_TRANS columns. Those columns locate the exit capa by company, branch, invoice
        /// number and OPERACAO. Items are then paired by equal ORDEM and ITEM_ESTOQUE, and each
        /// exit item's REF_* values are returned under the entry item's own key.
        /// </summary>
        public List<FatMovimentoItemReferencia> BuscaItensDadosReferenciaEntradaTransferencia(NotaFiscalRequestModel nota)
        {
            // The exit invoice is found without its series, transaction type or CONTADOR; it is
            // matched on number and OPERACAO. An exit item without a reference row, or whose order
            // or stock item differs from the entry item, produces nothing.
            var sql = @"select NOTA_ENTRADA.EMPRESA Empresa,
                                   NOTA_ENTRADA.REVENDA Revenda,
                                   NOTA_ENTRADA.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                   NOTA_ENTRADA.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                   NOTA_ENTRADA.TIPO_TRANSACAO TipoTransacao,
                                   NOTA_ENTRADA.CONTADOR Contador,
                                   NOTA_ENTRADA.ORDEM Ordem,
                                   ITEM_REFERENCIA_SAIDA.REF_EMPRESA RefEmpresa,
                                   ITEM_REFERENCIA_SAIDA.REF_REVENDA RefRevenda,
                                   ITEM_REFERENCIA_SAIDA.REF_NUMERO_NOTA_FISCAL RefNumeroNotaFiscal,
                                   ITEM_REFERENCIA_SAIDA.REF_SERIE_NOTA_FISCAL RefSerieNotaFiscal,
                                   ITEM_REFERENCIA_SAIDA.REF_TIPO_TRANSACAO RefTipoTransacao,
                                   ITEM_REFERENCIA_SAIDA.REF_CONTADOR RefContador,
                                   ITEM_REFERENCIA_SAIDA.REF_ORDEM RefOrdem,
                                   ITEM_REFERENCIA_SAIDA.REF_ITEM_NF RefItemNf
                              from FAT_MOVIMENTO_CAPA NOTA_SAIDA
                             inner join FAT_MOVIMENTO_ITEM ITEM_SAIDA on (NOTA_SAIDA.EMPRESA = ITEM_SAIDA.EMPRESA and
                                                                          NOTA_SAIDA.REVENDA = ITEM_SAIDA.REVENDA and
                                                                          NOTA_SAIDA.NUMERO_NOTA_FISCAL = ITEM_SAIDA.NUMERO_NOTA_FISCAL and
                                                                          NOTA_SAIDA.SERIE_NOTA_FISCAL = ITEM_SAIDA.SERIE_NOTA_FISCAL and
                                                                          NOTA_SAIDA.TIPO_TRANSACAO = ITEM_SAIDA.TIPO_TRANSACAO and
                                                                          NOTA_SAIDA.CONTADOR = ITEM_SAIDA.CONTADOR)
                             inner join FAT_MOVIMENTO_ITEM_REFERENCIA ITEM_REFERENCIA_SAIDA on (ITEM_REFERENCIA_SAIDA.EMPRESA = ITEM_SAIDA.EMPRESA and
                                                                                                ITEM_REFERENCIA_SAIDA.REVENDA = ITEM_SAIDA.REVENDA and
                                                                                                ITEM_REFERENCIA_SAIDA.NUMERO_NOTA_FISCAL = ITEM_SAIDA.NUMERO_NOTA_FISCAL and
                                                                                                ITEM_REFERENCIA_SAIDA.SERIE_NOTA_FISCAL = ITEM_SAIDA.SERIE_NOTA_FISCAL and
                                                                                                ITEM_REFERENCIA_SAIDA.TIPO_TRANSACAO = ITEM_SAIDA.TIPO_TRANSACAO and
                                                                                                ITEM_REFERENCIA_SAIDA.CONTADOR = ITEM_SAIDA.CONTADOR and
                                                                                                ITEM_REFERENCIA_SAIDA.ORDEM = ITEM_SAIDA.ORDEM)
                             inner join (select CAPA_ENTRADA.EMPRESA,
                                                CAPA_ENTRADA.REVENDA,
                                                CAPA_ENTRADA.NUMERO_NOTA_FISCAL,
                                                CAPA_ENTRADA.SERIE_NOTA_FISCAL,
                                                CAPA_ENTRADA.TIPO_TRANSACAO,
                                                CAPA_ENTRADA.CONTADOR,
                                                ITEM_ENTRADA.ORDEM,
                                                ITEM_ENTRADA.ITEM_ESTOQUE,
                                                CAPA_ENTRADA.EMPRESA_ORIGINAL_TRANS,
                                                CAPA_ENTRADA.REVENDA_ORIGINAL_TRANS,
                                                CAPA_ENTRADA.OPERACAO_ORIGINAL_TRANS,
                                                CAPA_ENTRADA.NF_ORIGINAL_TRANS
                                           from FAT_MOVIMENTO_CAPA CAPA_ENTRADA
                                          inner join FAT_MOVIMENTO_ITEM ITEM_ENTRADA on (CAPA_ENTRADA.EMPRESA = ITEM_ENTRADA.EMPRESA and
                                                                                         CAPA_ENTRADA.REVENDA = ITEM_ENTRADA.REVENDA and
                                                                                         CAPA_ENTRADA.NUMERO_NOTA_FISCAL = ITEM_ENTRADA.NUMERO_NOTA_FISCAL and
                                                                                         CAPA_ENTRADA.SERIE_NOTA_FISCAL = ITEM_ENTRADA.SERIE_NOTA_FISCAL and
                                                                                         CAPA_ENTRADA.TIPO_TRANSACAO = ITEM_ENTRADA.TIPO_TRANSACAO and
                                                                                         CAPA_ENTRADA.CONTADOR = ITEM_ENTRADA.CONTADOR)
                                         where CAPA_ENTRADA.EMPRESA = :Empresa
                                           and CAPA_ENTRADA.REVENDA = :Revenda
                                           and CAPA_ENTRADA.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                           and CAPA_ENTRADA.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                           and CAPA_ENTRADA.TIPO_TRANSACAO = :TipoTransacao
                                           and CAPA_ENTRADA.CONTADOR = :Contador) NOTA_ENTRADA on (NOTA_ENTRADA.EMPRESA_ORIGINAL_TRANS = NOTA_SAIDA.EMPRESA and
                                                                                                   NOTA_ENTRADA.REVENDA_ORIGINAL_TRANS = NOTA_SAIDA.REVENDA and
                                                                                                   NOTA_ENTRADA.NF_ORIGINAL_TRANS = NOTA_SAIDA.NUMERO_NOTA_FISCAL and
                                                                                                   NOTA_ENTRADA.OPERACAO_ORIGINAL_TRANS = NOTA_SAIDA.OPERACAO and
                                                                                                   NOTA_ENTRADA.ORDEM = ITEM_SAIDA.ORDEM and
                                                                                                   NOTA_ENTRADA.ITEM_ESTOQUE = ITEM_SAIDA.ITEM_ESTOQUE)";

            // The six placeholders are the entry invoice's key, read from nota. The result has the
            // shape CreateFatMovimentoItemReferencia inserts.
            return DbContext.Query<FatMovimentoItemReferencia>(sql, nota);
        }

        /// <summary>
        /// Deletes every PEC_PECA_BALCAO line of one atendimento, whatever the stock item or order.
        /// Only EMPRESA, REVENDA and ATENDE_BALCAO are compared.
        /// </summary>
        public void ExcluiPecPecaBalcao(PecPecaBalcao pecPeca)
        {
            // Placeholders :Empresa, :Revenda and :AtendeBalcao are read from PecPecaBalcao's
            // properties of the same names.
            string query = @"DELETE FROM PEC_PECA_BALCAO
                                   WHERE EMPRESA = :Empresa
                                     AND REVENDA = :Revenda
                                     AND ATENDE_BALCAO = :AtendeBalcao ";

            // Runs as a single statement with no transaction argument.
            DbContext.Execute(query, pecPeca);
        }

        /// <summary>
        /// Writes StatusBitributacao into the STATUS_TABELA_BITRIBUTACAO column of one invoice's
        /// capa. SelecionaNotaBiTributacoesPendetes and RetornaNotasPendentes filter on that
        /// column.
        /// </summary>
        public void AtualizaStatusBitributacaoFatMovimentoCapa(NotaFiscalRequestModel nota, string StatusBitributacao)
        {
            var sql = @"UPDATE FAT_MOVIMENTO_CAPA 
                               SET STATUS_TABELA_BITRIBUTACAO = :StatusBitributacao
                            WHERE EMPRESA            = :Empresa
                              AND REVENDA            = :Revenda
                              AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                              AND SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                              AND TIPO_TRANSACAO     = :TipoTransacao
                              AND CONTADOR           = :Contador ";

            // DynamicParameters takes nota as a template, so its six key properties bind by name.
            // The status is added beside them because it is not a property of the request model.
            var parms = new DynamicParameters(nota);
            parms.Add("StatusBitributacao", StatusBitributacao);

            // Runs with the combined parameters and no transaction.
            DbContext.Execute(sql, parms);
        }

        /// <summary>
        /// Lists invoices of one company and branch whose capa STATUS is 'F' or 'C', with optional
        /// filters on the tax-table status and the date. The join with FAT_MOVIMENTO_ITEM keeps
        /// only invoices with at least one item. The GROUP BY folds the item rows back to one row
        /// per invoice. Results are sorted by DTA_ENTRADA_SAIDA.
        /// </summary>
        public List<NotaFiscalResponseModel> SelecionaNotaBiTributacoesPendetes(NotaFiscalPendenteRequestModel filtro)
        {
            // TipoAtendimento is derived as 'P' when TIPO_OS is null and 'O' otherwise.
            // BuscaItensDadosReferencia reads exactly these two letters. TipoNota and
            // SubTipoTransacao come from FAT_TIPO_TRANSACAO, joined on the transaction type.
            var sql = @"select FMC.EMPRESA Empresa,
                                  FMC.REVENDA Revenda,
                                  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                  FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                  FMC.TIPO_TRANSACAO TipoTransacao,
                                  FMC.CONTADOR Contador,
                                  FMC.DTA_ENTRADA_SAIDA DataEntradaSaida,                               
                                  case  
                                  when FMC.TIPO_OS is null then 'P'
                                  else 'O' 
                                  end TipoAtendimento,
                                  FTT.Tipo TipoNota,
                                  FTT.SUBTIPO_TRANSACAO SubTipoTransacao,     
                                  FMC.STATUS_TABELA_BITRIBUTACAO StatusBitributacao 
                                  from FAT_MOVIMENTO_CAPA FMC
                                    inner join FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA
                                                                      AND FMI.REVENDA = FMC.REVENDA
                                                                      AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                      AND FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO
                                                                      AND FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL
                                                                      AND FMI.CONTADOR           = FMC.CONTADOR)
                                    inner join FAT_TIPO_TRANSACAO FTT ON (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                                 where FMC.EMPRESA = :Empresa
                                   AND FMC.REVENDA = :Revenda
                                   AND FMC.STATUS IN ('F', 'C') ";

            // A null, empty or all-blank status applies no status filter. The null test comes
            // first so that Trim is never called on null.
            if (filtro.StatusBiTributacao != null && !filtro.StatusBiTributacao.Trim().Equals(""))
            {
                // "T" widens the filter to both 'P' and 'C', the same pair RetornaNotasPendentes
                // always uses. The comparison is exact, so "t" is bound as a literal status
                // instead.
                if (filtro.StatusBiTributacao.Equals("T"))
                {
                    sql += " AND FMC.STATUS_TABELA_BITRIBUTACAO in ( 'P', 'C' ) ";
                }
                else
                {
                    // Any other value is bound as a single value inside IN, so "P" matches only
                    // 'P'. A comma-separated string is compared as one value.
                    sql += " AND FMC.STATUS_TABELA_BITRIBUTACAO in ( :StatusBiTributacao ) ";
                }
            }

            // Dates work in three cases. Start and end present gives BETWEEN, with both ends
            // inclusive. Only a start gives equality on DTA_ENTRADA_SAIDA. Only an end, or
            // neither, gives no date filter at all.
            if (filtro.DataEmissaoInicio != null)
            {
                // Example: start 1 and end 5 of a month match the days 1 through 5. With the end
                // missing, only rows whose DTA_ENTRADA_SAIDA equals the start value match.
                if (filtro.DataEmissaoFim != null)
                {
                    sql += " AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DataEmissaoInicio and :DataEmissaoFim ";
                }
                else
                {
                    sql += " AND FMC.DTA_ENTRADA_SAIDA = :DataEmissaoInicio ";
                }
            }
            // The GROUP BY lists every selected capa and transaction-type column, including
            // TIPO_OS behind the CASE, so a filter or column added to the select list must be
            // added here too.
            sql +=     @" group by FMC.EMPRESA,
                                          FMC.REVENDA,
                                          FMC.NUMERO_NOTA_FISCAL,
                                          FMC.SERIE_NOTA_FISCAL,
                                          FMC.TIPO_TRANSACAO,
                                          FMC.CONTADOR,
                                          FMC.DTA_ENTRADA_SAIDA,
                                          FTT.TIPO,
                                          FMC.TIPO_OS,
                                          FTT.SUBTIPO_TRANSACAO,     
                                          FMC.STATUS_TABELA_BITRIBUTACAO
                                 order by FMC.DTA_ENTRADA_SAIDA";

            // filtro supplies :Empresa, :Revenda, the date placeholders and :StatusBiTributacao.
            // Placeholders left out of the text are simply not referenced.
            return DbContext.Query<NotaFiscalResponseModel>(sql, filtro);
        }

        /// <summary>
        /// Fetches the invoices to reprocess: capa STATUS 'F' or 'C' and tax-table status 'P' or
        /// 'C' in one company and branch, optionally narrowed by date. DISTINCT removes the
        /// duplicates caused by the item join. The output columns match
        /// SelecionaNotaBiTributacoesPendetes, but there is no ORDER BY.
        /// </summary>
        public List<NotaFiscalResponseModel> RetornaNotasPendentes(ReprocessaNFPendentesRequestModel filtro)
        {
            // The columns and the TipoAtendimento derivation are the same as in the listing query,
            // so both feed the same NotaFiscalResponseModel and the same 'P'/'O' switch.
            var sql = @"select DISTINCT 
                                  FMC.EMPRESA Empresa,
                                  FMC.REVENDA Revenda,
                                  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                  FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                  FMC.TIPO_TRANSACAO TipoTransacao,
                                  FMC.CONTADOR Contador,
                                  FMC.DTA_ENTRADA_SAIDA DataEntradaSaida,                               
                                  case  
                                  when FMC.TIPO_OS is null then 'P'
                                  else 'O' 
                                  end TipoAtendimento,  
                                  TTR.Tipo TipoNota,                                   
                                  TTR.SUBTIPO_TRANSACAO SubTipoTransacao,
                                  FMC.STATUS_TABELA_BITRIBUTACAO StatusBitributacao

                                  from FAT_MOVIMENTO_CAPA FMC
                                  inner join FAT_TIPO_TRANSACAO TTR on
                                             TTR.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO

                                  inner join FAT_MOVIMENTO_ITEM FMI on
                                             FMI.EMPRESA            = FMC.EMPRESA 
                                         AND FMI.REVENDA            = FMC.REVENDA 
                                         AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL 
                                         AND FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL 
                                         AND FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO 
                                         AND FMI.CONTADOR           = FMC.CONTADOR 

                                 where FMC.EMPRESA = :Empresa
                                   AND FMC.REVENDA = :Revenda
                                   AND FMC.STATUS IN ('F', 'C')
                                   AND FMC.STATUS_TABELA_BITRIBUTACAO in ('P', 'C') ";

            // Same date rules as the listing query: both dates give BETWEEN, only the start gives
            // equality, and only the end gives no filter.
            if (filtro.DataEmissaoInicio != null)
            {
                if (filtro.DataEmissaoFim != null)
                {
                    sql += " AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DataEmissaoInicio and :DataEmissaoFim ";
                }
                else
                {
                    sql += " AND FMC.DTA_ENTRADA_SAIDA = :DataEmissaoInicio ";
                }
            }

            // filtro's properties fill :Empresa, :Revenda and whichever date placeholders were
            // added.
            return DbContext.Query<NotaFiscalResponseModel>(sql, filtro);
        }


        /// <summary>
        /// Writes the entry-invoice fields held on item into one balcão line. That line is found by
        /// company, branch, ATENDE_BALCAO, stock item and ORDEM. The columns receive whatever
        /// values the item carries, so the link is removed only when those properties are empty.
        /// </summary>
        public void RemoveDadosNotaEntradaItemAtendimento(PecPecaBalcaoModel item)
        {
            // Unlike the other *_E columns, the access key goes to NFE_CHAVE_ACESSO with no
            // suffix. The fiscal operation code is read from the property CodFisOpeItemEntrada.
            var sql = @"UPDATE PEC_PECA_BALCAO 
                               SET EMPRESA_NOTA_FISCAL_E = :EmpresaNotaFiscalEntrada,
                                   REVENDA_NOTA_FISCAL_E = :RevendaNotaFiscalEntrada,
                                   NUMERO_NOTA_FISCAL_E  = :NumeroNotaFiscalEntrada,
                                   SERIE_NOTA_FISCAL_E   = :SerieNotaFiscalEntrada,
                                   TIPO_TRANSACAO_E      = :TipoTransacaoNotaFiscalEntrada,
                                   CONTADOR_E            = :ContadorNotaFiscalEntrada,
                                   ORDEM_ITEM_NF_E       = :OrdemItemNf,
                                   NFE_CHAVE_ACESSO      = :NfeChaveAcessoEntrada,
                                   CODTRIBUTACAO_ITEM_E  = :CodigoTributacaoItemEntrada,
                                   CODFISCAL_OPERACAO_E  = :CodFisOpeItemEntrada
                            WHERE EMPRESA            = :Empresa
                              AND REVENDA            = :Revenda
                              AND ATENDE_BALCAO      = :AtendeBalcao
                              AND ITEM_ESTOQUE       = :ItemEstoque
                              AND ORDEM              = :Ordem ";
            // The line runs as a single statement with item as the only parameter source.
            DbContext.Execute(sql, item);
        }

        /// <summary>
        /// Reads only QTDE_SALDO of the tax row that a balcão line points at. The lookup uses the
        /// line's *NotaFiscalEntrada fields, stock item and OrdemItemNf. The returned model has
        /// QuantidadeSaldo set, and every other property keeps its default.
        /// </summary>
        public PecPecaDuasTributacoesModel RetornaSaldoItem(PecPecaBalcaoModel item)
        {
            // The full key is used (six invoice columns, stock item and item order), so at most
            // the single referenced tax row is read.
            var sql = @"select PDT.QTDE_SALDO as QuantidadeSaldo
                             from PEC_PECA_DUAS_TRIBUTACOES PDT
                            where PDT.EMPRESA            = :EmpresaNotaFiscalEntrada
                              and PDT.REVENDA            = :RevendaNotaFiscalEntrada
	                          and PDT.NUMERO_NOTA_FISCAL = :NumeroNotaFiscalEntrada
	                          and PDT.SERIE_NOTA_FISCAL  = :SerieNotaFiscalEntrada
	                          and PDT.TIPO_TRANSACAO     = :TipoTransacaoNotaFiscalEntrada
                              and PDT.ITEM_ESTOQUE       = :ItemEstoque
                              and PDT.ORDEM_ITEM_NF      = :OrdemItemNf
	                          and PDT.CONTADOR           = :ContadorNotaFiscalEntrada";

            // Obter maps the one column onto a PecPecaDuasTributacoesModel.
            return DbContext.Obter<PecPecaDuasTributacoesModel>(sql, item);
        }

        /// <summary>
        /// Points an existing balcão line at the entry row in nota. It sets QUANTIDADE and
        /// VAL_TOTAL and copies the entry's invoice key, item order, access key, tax code and
        /// fiscal operation code into the line's *_E columns. The line is found by item's company,
        /// branch, ATENDE_BALCAO, stock item and ORDEM.
        /// </summary>
        public void AtualizarDadosNoRegistroExistenteDaBalcao(ListaItensNotasEntrada nota, PecPecaBalcaoModel item)
        {
            // The line total uses the quantity used times the counter unit price, rounded
            // to two places. For example, 2.5 × 10.333 = 25.8325, which becomes 25.83. The
            // QUANTIDADE column is set from QuantidadeUtilizada.
            var valorTotal = (double)nota.QuantidadeUtilizada * (double)item.ValUnitario;
            // Arredonda rounds the product computed above to two decimal places before it is bound
            // as :valTotal.
            var valTotalArredondado = DoubleExtensions.Arredonda(valorTotal, 2);
            // SQL names are chosen to avoid clashes: :Empresa and :Revenda are the entry invoice's
            // values, while :itemEmpresa and :itemRevenda identify the balcão line in the WHERE
            // clause.
            var sql = @"UPDATE PEC_PECA_BALCAO 
                              SET QUANTIDADE            = :QuantidadeSaldo, 
                                  VAL_TOTAL             = :valTotal,
                                  EMPRESA_NOTA_FISCAL_E = :Empresa,
                                  REVENDA_NOTA_FISCAL_E = :Revenda,
                                  NUMERO_NOTA_FISCAL_E  = :NumeroNotaFiscal,
                                  SERIE_NOTA_FISCAL_E   = :SerieNotaFiscal,
                                  TIPO_TRANSACAO_E      = :TipoTransacao,
                                  CONTADOR_E            = :Contador,
                                  ORDEM_ITEM_NF_E       = :OrdemItemNf,
                                  NFE_CHAVE_ACESSO      = :NfeChaveAcesso,
                                  CODTRIBUTACAO_ITEM_E  = :CodigoTributacaoItem,
                                  CODFISCAL_OPERACAO_E  = :CodigoFiscalOperacao
                              WHERE EMPRESA             = :itemEmpresa
                               AND REVENDA              = :itemRevenda
                               AND ATENDE_BALCAO        = :AtendeBalcao
                               AND ITEM_ESTOQUE         = :ItemEstoque
                               AND ORDEM                = :Ordem ";

            // The anonymous object cannot hold two members called Empresa, so the line's own
            // company and branch are renamed itemEmpresa and itemRevenda. The casts read each
            // member as declared on PecPecaDuasTributacoesModel or
            // IdentificadorBaseAtendimentoModel, so nota and item contribute their base-type
            // values.
            var parms = new
            {
                QuantidadeSaldo = nota.QuantidadeUtilizada,
                valTotal = valTotalArredondado,
                ((PecPecaDuasTributacoesModel)nota).Empresa,
                ((PecPecaDuasTributacoesModel)nota).Revenda,
                ((PecPecaDuasTributacoesModel)nota).NumeroNotaFiscal,
                ((PecPecaDuasTributacoesModel)nota).SerieNotaFiscal,
                ((PecPecaDuasTributacoesModel)nota).TipoTransacao,
                ((PecPecaDuasTributacoesModel)nota).Contador,
                ((PecPecaDuasTributacoesModel)nota).OrdemItemNf,
                ((PecPecaDuasTributacoesModel)nota).NfeChaveAcesso,
                ((PecPecaDuasTributacoesModel)nota).CodigoTributacaoItem,
                ((PecPecaDuasTributacoesModel)nota).CodigoFiscalOperacao,
                itemEmpresa = ((IdentificadorBaseAtendimentoModel)item).Empresa,
                itemRevenda = ((IdentificadorBaseAtendimentoModel)item).Revenda,
                item.AtendeBalcao,
                item.ItemEstoque,
                item.Ordem,
                
            };

            // Runs as a single statement without a transaction argument.
            DbContext.Execute(sql, parms);
        }

        public void InserirItemNovoComAsInfosDaNota(ListaItensNotasEntrada nota)
        {
        }

        /// <summary>
        /// Returns MAX(ORDEM) over the balcão lines of one atendimento. The company and branch come
        /// from item.dadosOrigem.configuracaoOrigem, and ATENDE_BALCAO from item.contato. A null
        /// dadosOrigem or configuracaoOrigem throws NullReferenceException before any SQL is built.
        /// </summary>
        public int BuscaProximoContadorItem(SelPecaPaiInsereNaSelecaoModel item)
        {
            // The three values are interpolated straight into the text instead of being bound as
            // placeholders. They appear as their ToString forms.
            var sql = @$"SELECT MAX(ORDEM) FROM PEC_PECA_BALCAO 
                                      WHERE EMPRESA       = {item.dadosOrigem.configuracaoOrigem.Empresa}
                                        AND REVENDA       = {item.dadosOrigem.configuracaoOrigem.Revenda}
                                        AND ATENDE_BALCAO = {item.contato} ";

            // The statement goes through Conexao.GetInstance().GetScalar<int> rather than the
            // injected DbContext, so it runs on whatever connection that instance holds.
            return Conexao.GetInstance().GetScalar<int>(sql);
        }
        /// <summary>
        /// Search screen query over invoice items that have a tax row. For each item it returns the
        /// status and operation labels, the balance, and, when the item references another tax row,
        /// that row's invoice key and order under the *NfEntrada names. Filters are added only for
        /// the values present in filtros. Results are sorted by processing date, invoice number,
        /// series and item order.
        /// </summary>
        public List<ConsultaNotasBitributacaoRetorno> ConsultaNotasBitributacao(ConsultaNotasBitributacaoFiltro filtros)
        {
            // The capa join includes FMC.STATUS <> 'C', so items of cancelled capas are excluded.
            // The PDT status is translated: 'F' becomes 'Faturada', 'C' becomes 'Cancelada', and
            // any other value gives null. AliquotaIcmsNfEntrada prefers the referenced row's
            // aliquot when above 0, then the item's own, else 0. Example: referenced 12 with own
            // 18 gives 12; no reference with own 18 gives 18. The left join keeps items without
            // references, with null Ref values. Each interpolated clause is either empty or a
            // fixed text with a placeholder; no filter value itself is pasted.
            var sql = @$"select FMC.EMPRESA Empresa,
                                   FMC.REVENDA Revenda,
                                   FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                   FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,

                                   case
                                     when PDT.STATUS = 'F' then 'Faturada'
                                     when PDT.STATUS = 'C' THEN 'Cancelada'
                                   end Status,

                                   FMC.DTA_PROCESSAMENTO DataProcessamento,
                                   FMC.TIPO_TRANSACAO TipoTransacao,
                                   FMC.CONTADOR Contador,
                                   PIE.ITEM_ESTOQUE ItemEstoque,
                                   trim(PIE.ITEM_ESTOQUE_PUB) ItemEstoquePublico,
                                   trim(PIE.DES_ITEM_ESTOQUE) ItemDescricao,
                                   FMI.ORDEM Ordem,
                                   FMI.QUANTIDADE Quantidade,

                                   PDT.QTDE_SALDO Saldo,
       
                                   case 
                                       when PDT.OPERACAO_ENTRADA_SAIDA = 'E' then 'Entrada'
                                       when PDT.OPERACAO_ENTRADA_SAIDA = 'S' then 'Saída'
                                   end Operacao,
       
                                   case
	                                   when PDT.TIPO_OPERACAO = 'N' then 'Normal'
	                                   when PDT.TIPO_OPERACAO = 'D' then 'Devolução'
	                                   when PDT.TIPO_OPERACAO = 'A' then 'Ajuste'
	                                   when PDT.TIPO_OPERACAO = 'T' then 'Transferência'
	                                   when PDT.TIPO_OPERACAO = 'S' then 'Terceiros'
                                   end TipoOperacao,
       
                                   PDT.CODIGO_FCI CodigoFci,
                                   PDT.NFE_CHAVE_ACESSO NfeChaveAcesso,
                                                       
                                   NFSAIDA.REF_NUMERO_NOTA_FISCAL NumeroNotaFiscalNfEntrada,
                                   NFSAIDA.REF_SERIE_NOTA_FISCAL SerieNotaFiscalNfEntrada,
                                   NFSAIDA.REF_TIPO_TRANSACAO TipoTransacaoNfEntrada,
                                   NFSAIDA.REF_CONTADOR ContadorNfEntrada,
                                   NFSAIDA.REF_ORDEM OrdemNfEntrada,

                                   CASE 
                                   WHEN NFSAIDA.ALIQUOTA_ICMS > 0 THEN NFSAIDA.ALIQUOTA_ICMS
                                   WHEN PDT.ALIQUOTA_ICMS     > 0 THEN PDT.ALIQUOTA_ICMS
                                   ELSE 0
                                   END AliquotaIcmsNfEntrada,

                                   PDT.ALIQUOTA_ICMS_RET AliquotaIcmsRetido,
                                   PDT.CODTRIBUTACAO_ITEM CodigoTributacao,
                                   PDT.CODFISCAL_OPERACAO CodigoFiscal

                              from FAT_MOVIMENTO_CAPA FMC
                             inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA and
                                                                   FMC.REVENDA = FMI.REVENDA and
                                                                   FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                   FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                   FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                   FMC.CONTADOR = FMI.CONTADOR and
                                                                   FMC.STATUS <> 'C')
                             inner join PEC_ITEM_ESTOQUE PIE on (FMI.EMPRESA = PIE.EMPRESA and
                                                                 FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                             inner join PEC_PECA_DUAS_TRIBUTACOES PDT on (PDT.EMPRESA = FMI.EMPRESA and
                                                                          PDT.REVENDA = FMI.REVENDA and
                                                                          PDT.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                          PDT.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                          PDT.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                          PDT.CONTADOR = FMI.CONTADOR and
                                                                          PDT.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE and
                                                                          PDT.ORDEM_ITEM_NF = FMI.ORDEM)
                              left join (select FMIR.EMPRESA,
                                                FMIR.REVENDA,
                                                FMIR.NUMERO_NOTA_FISCAL,
                                                FMIR.SERIE_NOTA_FISCAL,
                                                FMIR.TIPO_TRANSACAO,
                                                FMIR.CONTADOR,
                                                FMIR.ORDEM,
                                                FMIR.REF_NUMERO_NOTA_FISCAL,
                                                FMIR.REF_SERIE_NOTA_FISCAL,
                                                FMIR.REF_TIPO_TRANSACAO,
                                                FMIR.REF_CONTADOR,
                                                FMIR.REF_ORDEM,
                                                PDTSAIDA.ALIQUOTA_ICMS
                                           from FAT_MOVIMENTO_ITEM_REFERENCIA FMIR
                                          inner join PEC_PECA_DUAS_TRIBUTACOES PDTSAIDA on (PDTSAIDA.EMPRESA = FMIR.REF_EMPRESA and
                                                                                            PDTSAIDA.REVENDA = FMIR.REF_REVENDA and
                                                                                            PDTSAIDA.NUMERO_NOTA_FISCAL = FMIR.REF_NUMERO_NOTA_FISCAL and
                                                                                            PDTSAIDA.SERIE_NOTA_FISCAL = FMIR.REF_SERIE_NOTA_FISCAL and
                                                                                            PDTSAIDA.TIPO_TRANSACAO = FMIR.REF_TIPO_TRANSACAO and
                                                                                            PDTSAIDA.CONTADOR = FMIR.REF_CONTADOR and
                                                                                            PDTSAIDA.ITEM_ESTOQUE = FMIR.REF_ITEM_NF and
                                                                                            PDTSAIDA.ORDEM_ITEM_NF = FMIR.REF_ORDEM)) NFSAIDA on (FMI.EMPRESA = NFSAIDA.EMPRESA and
                                                                                                                                                  FMI.REVENDA = NFSAIDA.REVENDA and
                                                                                                                                                  FMI.NUMERO_NOTA_FISCAL = NFSAIDA.NUMERO_NOTA_FISCAL and
                                                                                                                                                  FMI.SERIE_NOTA_FISCAL = NFSAIDA.SERIE_NOTA_FISCAL and
                                                                                                                                                  FMI.TIPO_TRANSACAO = NFSAIDA.TIPO_TRANSACAO and
                                                                                                                                                  FMI.CONTADOR = NFSAIDA.CONTADOR and
                                                                                                                                                  FMI.ORDEM = NFSAIDA.ORDEM)
                             where FMC.EMPRESA = :Empresa
                               and FMC.REVENDA = :Revenda

                               {(filtros.DataInicial != null && filtros.DataFinal != null ? "and FMC.DTA_PROCESSAMENTO between :DataInicial and :DataFinal" : "")}

                               {(filtros.ItemEstoque != null ? "and FMI.ITEM_ESTOQUE = :ItemEstoque" : "")}
                               {(!filtros.ItemEstoquePublico.IsNullOrEmpty() ? "and PIE.ITEM_ESTOQUE_PUB like :ItemEstoquePublicoLike" : "")}
                               {(!filtros.ItemDescricao.IsNullOrEmpty() ? "and PIE.DES_ITEM_ESTOQUE like :ItemDescricaoLike" : "")}

                               {(filtros.NumeroNotaFiscal != null ? "and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal" : "")}
                               {(!filtros.SerieNotaFiscal.IsNullOrEmpty() ? "and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal" : "")}
                               {(!filtros.TipoTransacao.IsNullOrEmpty() ? "and FMC.TIPO_TRANSACAO = :TipoTransacao" : "")}
                               {(filtros.Contador != null ? "and FMC.CONTADOR = :Contador" : "")}
                            
                             order by FMC.DTA_PROCESSAMENTO,
                                      FMC.NUMERO_NOTA_FISCAL,
                                      FMC.SERIE_NOTA_FISCAL,
                                      FMI.ORDEM";

            // Dates are adjusted only when both are present, which is the same condition that
            // added the BETWEEN clause. A single date is left unchanged and filters nothing.
            if (filtros.DataInicial != null && filtros.DataFinal != null)
            {
                // Both values are overwritten on the caller's filtros object with the results of
                // PrimeiraHora() and UltimaHora(). The caller sees the changed dates after the
                // call.
                filtros.DataInicial = filtros.DataInicial.Value.PrimeiraHora();
                filtros.DataFinal   = filtros.DataFinal.Value.UltimaHora();
            }

            // The template is created after the dates were adjusted, so the adjusted values are
            // the ones bound to :DataInicial and :DataFinal.
            var parametros = new DynamicParameters(filtros);
            // The LIKE patterns get their own names because the clauses reference
            // :ItemEstoquePublicoLike and :ItemDescricaoLike, which are not properties of the
            // filter.
            if (!filtros.ItemEstoquePublico.IsNullOrEmpty())
            {
                // Wraps the text in wildcards for a contains-search. Example: "123" is bound as
                // "%123%". No trimming or escaping is done, so a '%' or '_' typed in the filter
                // acts as a wildcard.
                parametros.Add("ItemEstoquePublicoLike", "%" + filtros.ItemEstoquePublico + "%");
            }
            if (!filtros.ItemDescricao.IsNullOrEmpty())
            {
                parametros.Add("ItemDescricaoLike", "%" + filtros.ItemDescricao + "%");
            }

            // Runs the assembled query with the template values and the added LIKE patterns,
            // mapping each row to ConsultaNotasBitributacaoRetorno.
            return DbContext.Query<ConsultaNotasBitributacaoRetorno>(sql, parametros);
        }
    }
}
