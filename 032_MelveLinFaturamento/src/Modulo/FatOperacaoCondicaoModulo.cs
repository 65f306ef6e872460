/*
 * Reads and writes rows of FAT_OPERACAO_CONDICAO, which are identified by empresa, revenda,
 * operacao, condicao and contador, through the DbContext inherited from BaseModulo. Each method
 * builds one SQL statement with colon-prefixed named placeholders. It passes that statement to
 * Execute, ObterLista, ObterListaScalar or ObterScalar, together with a parameter object whose
 * property names match those placeholders. Methods that take an optional transaction pass it
 * straight through, so a caller can group inserts, copies and deletes into one unit of work. The
 * two list queries take no transaction. No method catches exceptions, so database errors reach the
 * caller unchanged.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Keeps no state of its own beyond what BaseModulo holds, so the methods can be called
    /// independently and in any order.
    /// </summary>
    public class FatOperacaoCondicaoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, so whatever BaseModulo does with a null
        /// context applies to instances built this way.
        /// </summary>
        public FatOperacaoCondicaoModulo() : this(null)
        {
        }

        /// <summary>
        /// The given context goes to BaseModulo, and every query in this class then runs through
        /// DbContext.
        /// </summary>
        public FatOperacaoCondicaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        /// <summary>
        /// CriaRegistroFatOperacaoCondicao
        /// Cria um registro em FAT_OPERACAO_CONDICAO
        /// @param   FatOperacaoCondicaoModel
        /// @return  String - Mensagem de registro criado com sucesso
        /// @history Data da Criação: 23/05/2023
        /// </summary>
        public string CriaRegistroFatOperacaoCondicao(FatOperacaoCondicaoModel registro, IDbTransaction transaction = null)
        {
            // Each :Name placeholder matches a property name on FatOperacaoCondicaoModel, which is
            // why the whole model can serve as the parameter object. The column list and the
            // VALUES list must stay aligned position by position. Adding a column therefore needs
            // the column, a placeholder in the same position and a matching model property.
            var createCommand = @"INSERT INTO FAT_OPERACAO_CONDICAO (EMPRESA,
                                                           REVENDA,
                                                           OPERACAO,
                                                           CONDICAO,
                                                           CONTADOR,
                                                           VAL_OPERACAO_CONDICAO,
                                                           CAIXA,
                                                           BANCO,
                                                           DTA_VENCIMENTO_CHEQUE,
                                                           NUMERO_PARCELAS_CARTAO,
                                                           NUMERO_CHEQUE,
                                                           NRO_BANCO_CHEQUE,
                                                           AGENCIA_CHEQUE,
                                                           PROPRIETARIO_CHEQUE,
                                                           CONTA_CORRENTE_CHEQUE,
                                                           CODIGO_CMC7_CHEQUE,
                                                           IDENTIFICACAO,
                                                           DES_PAGAMENTO,
                                                           TAXA_ADMINISTRADORA,
                                                           UF_COMPENSACAO,
                                                           PRACA_COMPENSACAO,
                                                           TIPO_OPERACAO,
                                                           TEF_VINCULADO,
                                                           USUARIO_TEF_VINCULADO,
                                                           DTA_TEF_VINCULADO,
                                                           FAT_NUMCONDICAO,
                                                           NRO_PAC,
                                                           NUMERO_PAGAMENTO,
                                                           NUMERO_NSU,
                                                           NUMERO_AUTORIZACAO_CARTAO,
                                                           CODIGO_BANDEIRA_CARTAO,
                                                           DES_BANDEIRA_CARTAO,
                                                           CNPJ_ADQUIRENTE,
                                                           VAL_TAXA_ADICIONAL,
                                                           VAL_ISS_RETIDO,
                                                           ID_PAGAMENTO_SEFAZ_SAT,
                                                           ID_FILA_SEFAZ_SAT,
                                                           ID_RETORNO_SEFAZ_SAT,
                                                           ID_REFERENCIA_CLIENT_SAT,
                                                           VAL_BASE_PISCOFINS_ST,
                                                           VAL_PIS_ST,
                                                           VAL_COFINS_ST,
                                                           VAL_BASE_CSLL,
                                                           VAL_CSLL,
                                                           VAL_PECAS,
                                                           VAL_SERVICOS,
                                                           NUMERO_LOTE_CARTAO,
                                                           NRO_FATURA_EL,
                                                           NRO_DUPLICATA_EL,
                                                           DTA_VENCTO_EL,
                                                           CLIENTE_TITULO,
                                                           SIGLA_IDENTIFICADORA)
                                                   VALUES (:Empresa,
                                                           :Revenda,
                                                           :Operacao,
                                                           :Condicao,
                                                           :Contador,
                                                           :ValOperacaoCondicao,
                                                           :Caixa,
                                                           :Banco,
                                                           :DtaVencimentoCheque,
                                                           :NumeroParcelasCartao,
                                                           :NumeroCheque,
                                                           :NroBancoCheque,
                                                           :AgenciaCheque,
                                                           :ProprietarioCheque,
                                                           :ContaCorrenteCheque,
                                                           :CodigoCmc7Cheque,
                                                           :Identificacao,
                                                           :DesPagamento,
                                                           :TaxaAdministradora,
                                                           :UfCompensacao,
                                                           :PracaCompensacao,
                                                           :TipoOperacao,
                                                           :TefVinculado,
                                                           :UsuarioTefVinculado,
                                                           :DtaTefVinculado,
                                                           :FatNumcondicao,
                                                           :NroPac,
                                                           :NumeroPagamento,
                                                           :NumeroNsu,
                                                           :NumeroAutorizacaoCartao,
                                                           :CodigoBandeiraCartao,
                                                           :DesBandeiraCartao,
                                                           :CnpjAdquirente,
                                                           :ValTaxaAdicional,
                                                           :ValIssRetido,
                                                           :IdPagamentoSefazSat,
                                                           :IdFilaSefazSat,
                                                           :IdRetornoSefazSat,
                                                           :IdReferenciaClientSat,
                                                           :ValBasePiscofinsSt,
                                                           :ValPisSt,
                                                           :ValCofinsSt,
                                                           :ValBaseCsll,
                                                           :ValCsll,
                                                           :ValPecas,
                                                           :ValServicos,
                                                           :NumeroLoteCartao,
                                                           :NroFaturaEL,
                                                           :NroDuplicataEL,
                                                           :DtaVenctoEL,
                                                           :ClienteTitulo,
                                                           :SiglaIdentificadora)";

            // A result above zero is read as at least one row written. Zero produces the second
            // message instead of an exception, so callers must compare the returned string to
            // learn the outcome.
            if (DbContext.Execute(createCommand, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// DeletaRegistroFatOperacaoCondicao
        /// Exclui um registro da tabela FAT_OPERACAO_CONDICAO utilizando todos os campos chaves
        /// @param   Valores para identificar o registro a ser excluido
        /// @return  Quantidade de registros que foram deletados
        /// @history Data da Criação: 24/05/2023
        /// </summary>
        public int DeletaRegistroFatOperacaoCondicao(int empresa, int revenda, int operacao, int condicao, int contador, DbTransaction transaction = null)
        {
            // All five columns must match, so only the single entry for that contador is removed.
            // Other contadores of the same operação and condição stay in place.
            var deleteCommand = @"DELETE FROM FAT_OPERACAO_CONDICAO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND OPERACAO = :operacao
                           AND CONDICAO = :condicao
                           AND CONTADOR = :contador";

            // The anonymous property names equal the lowercase placeholders. The count reported by
            // Execute is returned as is, which is 0 when no row matched.
            return DbContext.Execute(deleteCommand, new { empresa, revenda, operacao, condicao, contador }, transaction);
        }


        /// <summary>
        /// ObterOperacoesNotaFiscal
        /// Obte todos os valores de FAT_OPERACAO_CONDICAO filtrando pelos campos chave
        /// @param   (int empresa, int revenda, long operacao)
        /// @return  Lista com todas as operaçoes encontradas
        /// @history Data da Criação: 26/05/2023
        /// </summary>
        public List<FatOperacaoCondicaoModel> ObterOperacoesNotaFiscal(int empresa, int revenda, long operacao)
        {
            // Each column is aliased to a model property name so ObterLista can map rows onto
            // FatOperacaoCondicaoModel by name. Only three columns filter the rows, so every
            // condição and contador of the operation comes back. There is no ORDER BY, so row
            // order is whatever the database returns.
            var selectCommand = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						OPERACAO Operacao,
						CONDICAO Condicao,
						CONTADOR Contador,
						VAL_OPERACAO_CONDICAO ValOperacaoCondicao,
						CAIXA Caixa,
						BANCO Banco,
						DTA_VENCIMENTO_CHEQUE DtaVencimentoCheque,
						NUMERO_PARCELAS_CARTAO NumeroParcelasCartao,
						NUMERO_CHEQUE NumeroCheque,
						NRO_BANCO_CHEQUE NroBancoCheque,
						AGENCIA_CHEQUE AgenciaCheque,
						PROPRIETARIO_CHEQUE ProprietarioCheque,
						CONTA_CORRENTE_CHEQUE ContaCorrenteCheque,
						CODIGO_CMC7_CHEQUE CodigoCmc7Cheque,
						IDENTIFICACAO Identificacao,
						DES_PAGAMENTO DesPagamento,
						TAXA_ADMINISTRADORA TaxaAdministradora,
						UF_COMPENSACAO UfCompensacao,
						PRACA_COMPENSACAO PracaCompensacao,
						TIPO_OPERACAO TipoOperacao,
						TEF_VINCULADO TefVinculado,
						USUARIO_TEF_VINCULADO UsuarioTefVinculado,
						DTA_TEF_VINCULADO DtaTefVinculado,
						FAT_NUMCONDICAO FatNumcondicao,
						NRO_PAC NroPac,
						NUMERO_PAGAMENTO NumeroPagamento,
						NUMERO_NSU NumeroNsu,
						NUMERO_AUTORIZACAO_CARTAO NumeroAutorizacaoCartao,
						CODIGO_BANDEIRA_CARTAO CodigoBandeiraCartao,
						DES_BANDEIRA_CARTAO DesBandeiraCartao,
						CNPJ_ADQUIRENTE CnpjAdquirente,
						VAL_TAXA_ADICIONAL ValTaxaAdicional,
						VAL_ISS_RETIDO ValIssRetido,
						ID_PAGAMENTO_SEFAZ_SAT IdPagamentoSefazSat,
						ID_FILA_SEFAZ_SAT IdFilaSefazSat,
						ID_RETORNO_SEFAZ_SAT IdRetornoSefazSat,
						ID_REFERENCIA_CLIENT_SAT IdReferenciaClientSat,
						VAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,
						VAL_PIS_ST ValPisSt,
						VAL_COFINS_ST ValCofinsSt,
						VAL_BASE_CSLL ValBaseCsll,
						VAL_CSLL ValCsll,
						VAL_PECAS ValPecas,
						VAL_SERVICOS ValServicos,
						NUMERO_LOTE_CARTAO NumeroLoteCartao,
						TIPO_OPERACAO_TEF TipoOperacaoTef,
						NRO_FATURA_EL NroFaturaEl,
						NRO_DUPLICATA_EL NroDuplicataEl,
						DTA_VENCTO_EL DtaVenctoEl
					FROM FAT_OPERACAO_CONDICAO 
					WHERE 
						EMPRESA = :empresa
					AND REVENDA = :revenda
					AND OPERACAO = :operacao ";

            // No transaction is passed here, unlike the write methods, which forward the caller's
            // transaction.
            var result = DbContext.ObterLista<FatOperacaoCondicaoModel>(selectCommand, new { empresa, revenda, operacao });

            return result;
        }

        /// <summary>
        /// RetornaListaOperacaoRefcruzadaPagto
        /// Obtem as condições da operação que não constam em FAT_REFCRUZADA_PAGTO 
        /// @param   int empresa, int revenda, int operacao, int revendaOrigem, string tipoTransacao
        /// @return  Lista com todas as condições encontradas
        /// @history Data da Criação: 26/05/2023
        /// </summary>
        public List<int> RetornaListaOperacaoRefcruzadaPagto(int empresa, int revenda, int? operacao, int? revendaOrigem, string tipoTransacao)
        {
            // The left outer join attaches a FAT_REFCRUZADA_PAGTO row for the same empresa and
            // condição under revendaOrigem and tipoTransacao, and "RP.CONDICAO is null" keeps only
            // conditions with no such row. Those filters sit in the ON clause because in WHERE
            // they would discard the very unmatched rows this query wants. Example: conditions 1,
            // 2 and 3, with a cross-reference row for 2, return 1 and 3. A null operacao matches
            // nothing, while a null revendaOrigem or tipoTransacao matches no RP row, so every
            // condição is returned.
            var query = @"select OC.CONDICAO 
                      from FAT_OPERACAO_CONDICAO OC 
                      left outer join FAT_REFCRUZADA_PAGTO RP 
                       on (RP.EMPRESA = OC.EMPRESA 
                       and RP.REVENDA = :revendaOrigem
                       and RP.TIPO_TRANSACAO = :tipoTransacao
                       and RP.CONDICAO = OC.CONDICAO) 
                     where OC.EMPRESA = :empresa
                       and OC.REVENDA = :revenda
                       and OC.OPERACAO = :operacao
                       and RP.CONDICAO is null";

            // Each row's single CONDICAO value is read as an int. There is no DISTINCT, so a
            // condição with several contadores appears once per row.
            return DbContext.ObterListaScalar<int>(query, new { empresa, revenda, operacao, revendaOrigem, tipoTransacao });
        }

        /// <summary>
        /// DeletaFatOperacaoModulo
        /// Exclui dados da tabela FAT_OPERACAO_CONDICAO com contador zero
        /// @param   Valores para identificar o registro a ser excluido
        /// @history Data da Criação: 24/05/2023
        /// </summary>
        public void DeletaFatOperacaoModulo(int empresa, int revenda, int? fatOperacao, int? condicaoNFDesagrega, IDbTransaction transaction = null)
        {
            // Removes only rows with CONTADOR = 0 for the given operation and condição, so entries
            // with other contadores survive. A null fatOperacao or condicaoNFDesagrega compares as
            // unknown in SQL, and then nothing is deleted.
            var query = @"DELETE from FAT_OPERACAO_CONDICAO
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and OPERACAO = :fatOperacao
                                            and CONDICAO = :condicaoNFDesagrega
                                            and CONTADOR = 0";
            // The affected-row count is discarded, so a call that deletes nothing looks the same
            // to the caller as one that removed a row.
            DbContext.Execute(query, new { empresa, revenda, fatOperacao, condicaoNFDesagrega }, transaction);
        }

        /// <summary>
        /// ObterOperacaoFatOperacaoCondicao
        /// Obtem a operação da tabela FAT_OPERACAO_CONDICAO utilizando empresa, revenda e operação
        /// @param   Valores para identificar o registro a ser buscado
        /// @return  operação encontrada
        /// @history Data da Criação: 24/05/2023
        /// </summary>
        public int? ObterOperacaoFatOperacaoCondicao(int empresa, int revenda, int fatOperacao, IDbTransaction transaction = null)
        {
            // Selects OPERACAO filtered by that same value, so the result is either fatOperacao
            // itself or no value when empresa and revenda have no row for it. This makes it an
            // existence check rather than a lookup. The $ prefix interpolates nothing, and the
            // values reach the database only as bind parameters.
            var query = $" SELECT OPERACAO              \n" +
                         "   FROM FAT_OPERACAO_CONDICAO \n" +
                         "  where OPERACAO = :fatOperacao\n" +
                         "    and EMPRESA  = :empresa\n" +
                         "    and REVENDA  = :revenda";

            // The nullable int? return type lets the result express absence rather than forcing a
            // number.
            return DbContext.ObterScalar<int?>(query, new { fatOperacao, empresa, revenda }, transaction);
        }

        /// <summary>
        /// InserirOperacaoFatOperacaoCondicao
        /// Insere dados na tabela FAT_OPERACAO_CONDICAO
        /// @param   Valores para identificar o registro a ser inserido
        /// @history Data da Criação: 24/05/2023
        /// </summary>
        public void InserirOperacaoFatOperacaoCondicao(int empresa, int revenda, int fatOperacao, int fatOperacaoAnt, IDbTransaction transaction = null)
        {
            // INSERT ... SELECT copies every row of fatOperacaoAnt into fatOperacao within the
            // same empresa and revenda. It keeps CONDICAO, CONTADOR, VAL_OPERACAO_CONDICAO and
            // BANCO and leaves every other column of the new rows unset by this statement.
            // Example: source rows (condição 1, contador 0, 100.00) and (condição 2, contador 1,
            // 50.00) become the same two rows under the new operation. When fatOperacaoAnt has no
            // rows, nothing is inserted.
            var query = $@"INSERT INTO FAT_OPERACAO_CONDICAO (EMPRESA, REVENDA, OPERACAO, CONDICAO, CONTADOR, VAL_OPERACAO_CONDICAO, BANCO)
                    SELECT C.EMPRESA, C.REVENDA, :fatOperacao, C.CONDICAO, C.CONTADOR, C.VAL_OPERACAO_CONDICAO, C.BANCO
                    FROM FAT_OPERACAO_CONDICAO C
                    WHERE C.OPERACAO = :fatOperacaoAnt
                    AND C.EMPRESA = :empresa
                    AND C.REVENDA = :revenda";

            // The inserted-row count is discarded, so callers cannot tell from this method how
            // many conditions were copied.
            DbContext.Execute(query, new { empresa, revenda, fatOperacaoAnt, fatOperacao }, transaction);
        }

        /// <summary>
        /// RetornaTotalValorOpCondicao
        /// Retorna a quantidade de registros na tabela FAT_OPERACAO_CONDICAO
        /// @param   Valores para identificar o registro a ser contado
        /// @return  a quantidade de registros na tabela FAT_OPERACAO_CONDICAO
        /// @history Data da Criação: 24/05/2023
        /// </summary>
        public decimal RetornaTotalValorOpCondicao(int empresa, int revenda, long fatOperacao, IDbTransaction transaction = null)
        {
            // COUNT counts the rows whose VAL_OPERACAO_CONDICAO is not null rather than adding the
            // values up. For example, values 10.00, null and 5.00 give 2, not 15.00. An operation
            // with no rows gives 0.
            var query = $@"SELECT COUNT(VAL_OPERACAO_CONDICAO)
                          FROM FAT_OPERACAO_CONDICAO
                          WHERE OPERACAO = :fatOperacao
                          AND EMPRESA = :empresa
                          AND REVENDA = :revenda";

            // The row count comes back typed as decimal, matching the method's declared return
            // type.
            return DbContext.ObterScalar<decimal>(query, new { empresa, revenda, fatOperacao }, transaction);
        }
    }
}
