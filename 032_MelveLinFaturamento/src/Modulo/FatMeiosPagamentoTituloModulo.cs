/*
 * Reads and writes rows of FAT_MEIOSPAGAMENTO_TITULO through the DbContext inherited from
 * BaseModulo. Each row holds a value plus card, cheque, tax and payment-form link columns. Rows
 * are grouped by a four-part key (EMP_QRLINX, REV_QRLINX, CONTATO_QRLINX, SEQUENCIA_QRLINX), and
 * the total query sums over that key. Single rows are reached through IDENTIFICADOR, which both
 * the lookup and the clearing update filter on. Inserir first allocates the numeric ID and then
 * writes every column from the model, passing the caller's transaction to both steps.
 * LimpaCamposFormPag later nulls a row's payment-form link columns without deleting the row.
 */
using System.Data.Common;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Each method builds SQL with colon-prefixed placeholders and hands it to DbContext together
    /// with a parameter object. That object's property names must match the placeholders.
    /// </summary>
    public class FatMeiosPagamentoTituloModulo : BaseModulo
    {
        #region Construtores
        public FatMeiosPagamentoTituloModulo() { }
        /// <summary>
        /// The context given here goes to BaseModulo, and every method of this class runs its SQL
        /// on the resulting DbContext.
        /// </summary>
        public FatMeiosPagamentoTituloModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion

        #region Campos
        #endregion

        #region Métodos

        /// <summary>
        /// Sums VALOR over every row of one four-part key. SUM over no rows yields NULL, so
        /// COALESCE turns that into 0 and the decimal result is never null. For example, rows of
        /// 100.50 and 49.50 give 150.00, and no matching rows give 0. The optional transaction is
        /// forwarded unchanged to ExecuteScalar.
        /// </summary>
        public decimal ObterTotalFatMeiosPagamentoTitulo(int empresa, int revenda, long contato, int sequencia, DbTransaction transaction = null)
        {
            string querySql = @"SELECT COALESCE(SUM(VALOR), 0) 
                          FROM FAT_MEIOSPAGAMENTO_TITULO
                         WHERE EMP_QRLINX = :empresa
                           AND REV_QRLINX = :revenda
                           AND CONTATO_QRLINX = :contato
                           AND SEQUENCIA_QRLINX = :sequencia";

            // The anonymous object's property names are the placeholder names, so renaming one of
            // these variables without renaming its :placeholder breaks the binding.
            var parameters = new { empresa, revenda, contato, sequencia };

            return DbContext.ExecuteScalar<decimal>(querySql, parameters, transaction);
        }

        /// <summary>
        /// Fetches the row whose IDENTIFICADOR equals the given value. Every column is aliased to
        /// the FatMeiosPagamentoTituloModel property it fills, so a column added to the table needs
        /// an alias here before it reaches the model. Unlike the other methods, no transaction
        /// argument is passed to Obter.
        /// </summary>
        public FatMeiosPagamentoTituloModel ObterPorIdentificador(string identificador)
        {
            var querySql = @"SELECT ID AS ID,
                               TIPO_PAGTO AS TipoPagamento,
                               QTDE_PARCELAS AS QuantidadeParcelas,
                               VALOR AS Valor,
                               DTA_APROVACAO AS DataAprovacao,
                               BANDEIRA AS Bandeira,
                               NSU AS NSU,
                               NSU_REDE AS NSURede,
                               IDENTIFICADOR AS Identificador,
                               CODIGO_AUTORIZACAO AS CodigoAutorizacao,
                               EMP_QRLINX AS EmpresaQRBeltaro,
                               REV_QRLINX AS RevendaQRBeltaro,
                               CONTATO_QRLINX AS ContatoQRBeltaro,
                               SEQUENCIA_QRLINX AS SequenciaQRBeltaro,
                               EMP_FORMPAG AS EmpresaFormaDePagamento,
                               REV_FORMPAG AS RevendaFormaDePagamento,
                               CONTATO_FORMPAG AS ContatoFormaDePagamento,
                               CONTADOR_FORMPAG AS ContadorFormaDePagamento,
                               CONDICAO_FORMPAG AS CondicaoFormaDePagamento,
                               NRO_DIAS_FORMPAG AS NumeroDeDiasFormaDePagamento,
                               NUM_CHEQUE AS NumeroCheque,
                               BANCO_CHEQUE AS BancoCheque,
                               AGENCIA_CHEQUE AS AgenciaCheque,
                               BANCO AS Banco,
                               CLIENTE AS Cliente,
                               NUMERO_PAGAMENTO AS NumeroPagamento,
                               DTA_VENCIMENTO AS DataVencimento,
                               VAL_ISS_RETIDO AS ValorISSRetido,
                               VAL_TAXA_ADICIONAL AS ValorTaxaAdicional,
                               CC_CHEQUE AS ContaCorrenteCheque,
                               CODIGO_CM7_CHEQUE AS CodigoCM7Cheque,
                               IDENTIFICACAO AS Identificacao,
                               DES_PAGAMENTO AS DescricaoPagamento,
                               UF_COMPENSACAO AS UFCompensacao,
                               PRACA_COMPENSACAO AS PracaCompensacao,
                               NUM_LOTE_CARTAO AS NumeroLoteCartao,
                               NRO_PAC AS NumeroPAC,
                               TIPO_OPERACAO_TEF AS TipoOperacaoTEF,
                               VAL_BASE_PISCOFINS_ST AS ValorBasePISCofinsST,
                               VAL_PIS_ST AS ValorPISST,
                               VAL_COFINS_ST AS ValorCofinsST,
                               VAL_BASE_CSLL AS ValorBaseCSLL,
                               VAL_CSLL AS ValorCSLL,
                               VAL_PECAS AS ValorPecas,
                               VAL_SERVICOS AS ValorServicos,
                               EMP_FORMPAG_OS AS EmpresaFormaDePagamentoOS,
                               REV_FORMPAG_OS AS RevendaFormaDePagamentoOS,
                               NRO_OS AS NumeroOS,
                               TIPO_SERVICO_OS AS TipoServicoOS,
                               ORIGEM_OS AS OrigemOS,
                               CONDICAO_FORMPAG_OS AS CondicaoFormaDePagamentoOS,
                               NRO_DIAS_FORMPAG_OS AS NumeroDeDiasFormaDePagamentoOS
                          FROM FAT_MEIOSPAGAMENTO_TITULO
                         WHERE IDENTIFICADOR = :identificador";

            return DbContext.Obter<FatMeiosPagamentoTituloModel>(querySql, new { Identificador = identificador });
        }

        public void Inserir(FatMeiosPagamentoTituloModel model, DbTransaction transaction = null)
        {
            // The ID comes from the numbering helper before the insert, keyed by the model's
            // payment-form company and branch. Both are read with .Value, so they must be set
            // before Inserir is called. The same transaction goes to the helper and to the insert,
            // so the number allocation and the new row belong to one unit of work.
            int proximoNumeroID = new Geral.FuncoesGerais(DbContext).BuscaProximoNumeroTran(model.EmpresaFormaDePagamento.Value, 
                                                                                            model.RevendaFormaDePagamento.Value, 
                                                                                            "FAT_MEIOSPAGAMENTO_TITULO", 
                                                                                            "ID", 1, "", 0, transaction);

            // The allocated ID is interpolated into the SQL text, while every other value is bound
            // by name from the model's properties. The column list and the VALUES list are matched
            // by position. A new column therefore needs its name and its :Property placeholder
            // added at the same place in both lists, and the placeholder must match a property of
            // the model.
            var querySql = $@"INSERT INTO FAT_MEIOSPAGAMENTO_TITULO
                                     (ID,
                                      TIPO_PAGTO,
                                      QTDE_PARCELAS,
                                      VALOR,
                                      DTA_APROVACAO,
                                      BANDEIRA,
                                      NSU,
                                      NSU_REDE,
                                      CODIGO_AUTORIZACAO,
                                      IDENTIFICADOR,
                                      EMP_QRLINX,
                                      REV_QRLINX,
                                      CONTATO_QRLINX,
                                      SEQUENCIA_QRLINX,
                                      EMP_FORMPAG,
                                      REV_FORMPAG,
                                      CONTATO_FORMPAG,
                                      CONTADOR_FORMPAG,
                                      CONDICAO_FORMPAG,
                                      NRO_DIAS_FORMPAG,
                                      NUM_CHEQUE,
                                      BANCO_CHEQUE,
                                      AGENCIA_CHEQUE,
                                      BANCO,
                                      CLIENTE,
                                      NUMERO_PAGAMENTO,
                                      DTA_VENCIMENTO,
                                      VAL_ISS_RETIDO,
                                      VAL_TAXA_ADICIONAL,
                                      CC_CHEQUE,
                                      CODIGO_CM7_CHEQUE,
                                      IDENTIFICACAO,
                                      DES_PAGAMENTO,
                                      UF_COMPENSACAO,
                                      PRACA_COMPENSACAO,
                                      NUM_LOTE_CARTAO,
                                      NRO_PAC,
                                      TIPO_OPERACAO_TEF,
                                      VAL_BASE_PISCOFINS_ST,
                                      VAL_PIS_ST,
                                      VAL_COFINS_ST,
                                      VAL_BASE_CSLL,
                                      VAL_CSLL,
                                      VAL_PECAS,
                                      VAL_SERVICOS,
                                      EMP_FORMPAG_OS,
                                      REV_FORMPAG_OS,
                                      NRO_OS,
                                      TIPO_SERVICO_OS,
                                      ORIGEM_OS,
                                      CONDICAO_FORMPAG_OS,
                                      NRO_DIAS_FORMPAG_OS)
                              VALUES ({proximoNumeroID},
                                      :TipoPagamento,
                                      :QuantidadeParcelas,
                                      :Valor,
                                      :DataAprovacao,
                                      :Bandeira,
                                      :NSU,
                                      :NSURede,
                                      :CodigoAutorizacao,
                                      :Identificador,
                                      :EmpresaQRBeltaro,
                                      :RevendaQRBeltaro,
                                      :ContatoQRBeltaro,
                                      :SequenciaQRBeltaro,
                                      :EmpresaFormaDePagamento,
                                      :RevendaFormaDePagamento,
                                      :ContatoFormaDePagamento,
                                      :ContadorFormaDePagamento,
                                      :CondicaoFormaDePagamento,
                                      :NumeroDeDiasFormaDePagamento,
                                      :NumeroCheque,
                                      :BancoCheque,
                                      :AgenciaCheque,
                                      :Banco,
                                      :Cliente,
                                      :NumeroPagamento,
                                      :DataVencimento,
                                      :ValorISSRetido,
                                      :ValorTaxaAdicional,
                                      :ContaCorrenteCheque,
                                      :CodigoCM7Cheque,
                                      :Identificacao,
                                      :DescricaoPagamento,
                                      :UFCompensacao,
                                      :PracaCompensacao,
                                      :NumeroLoteCartao,
                                      :NumeroPAC,
                                      :TipoOperacaoTEF,
                                      :ValorBasePISCofinsST,
                                      :ValorPISST,
                                      :ValorCofinsST,
                                      :ValorBaseCSLL,
                                      :ValorCSLL,
                                      :ValorPecas,
                                      :ValorServicos,
                                      :EmpresaFormaDePagamentoOS,
                                      :RevendaFormaDePagamentoOS,
                                      :NumeroOS,
                                      :TipoServicoOS,
                                      :OrigemOS,
                                      :CondicaoFormaDePagamentoOS,
                                      :NumeroDeDiasFormaDePagamentoOS)";

            // The model itself is the parameter object, so each placeholder above is filled from
            // the model property of the same name.
            DbContext.Execute(querySql, model, transaction);
        }

        /// <summary>
        /// Detaches a row from its payment form by setting the six FORMPAG columns to NULL for the
        /// given IDENTIFICADOR. Value, card and cheque data stay as they are. With oficina true,
        /// the seven _OS columns are also cleared in the same statement. The transaction has no
        /// default and is forwarded to Execute as given.
        /// </summary>
        public void LimpaCamposFormPag(string identificador, DbTransaction transaction, bool oficina = false)
        {
            string querySql = @"UPDATE FAT_MEIOSPAGAMENTO_TITULO 
                           SET EMP_FORMPAG = NULL,
                               REV_FORMPAG = NULL,
                               CONTATO_FORMPAG = NULL,
                               CONTADOR_FORMPAG = NULL,
                               CONDICAO_FORMPAG = NULL,
                               NRO_DIAS_FORMPAG = NULL";

            if(oficina)
            {
                // Starts with a comma so these assignments continue the SET list built above.
                querySql += @", 
                         EMP_FORMPAG_OS = NULL,
                         REV_FORMPAG_OS = NULL,
                         NRO_OS = NULL,
                         TIPO_SERVICO_OS = NULL,
                         ORIGEM_OS = NULL,
                         CONDICAO_FORMPAG_OS = NULL,
                         NRO_DIAS_FORMPAG_OS = NULL";
            }

            // The WHERE clause is appended last, after the optional OS assignments. Appending it
            // earlier would put SET items after the filter and produce invalid SQL.
            querySql += " WHERE IDENTIFICADOR = :identificador";

            DbContext.Execute(querySql, new { Identificador = identificador }, transaction);
        }
        #endregion
    }
}
