using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Modulo de ficha de movimentação.
    /// </summary>
    public class OfiFichaMovimentoModulo : BaseModulo
    {
        /// <summary>
        /// Construtor.
        /// </summary>
        public OfiFichaMovimentoModulo()
            : this(null) { }

        /// <summary>
        /// Construtor.
        /// </summary>
        /// <param name="dbContext">DBContext.</param>
        public OfiFichaMovimentoModulo(IMelveLinDbContext dbContext)
           : base(dbContext) { }

        /// <summary>
        /// Serve para inserir uma ficha de movimento em um veiculo.
        /// </summary>
        /// <param name="registro">Model para insert.</param>
        /// <param name="transaction">Transaction, se se tiver.</param>
        public void Insere(OfiFichaMovimentoModel registro, IDbTransaction transaction = null)
        {
            // Every field comes straight from the model by name; the parameter names must match
            // the model's properties, including TipoNFOS.
            var sql = @"Insert into OFI_FICHA_MOVIMENTO
                                        (CHASSI, EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, CONTADOR, TIPO_TRANSACAO, NRO_OS, OBSERVACAO, TIPO_NF_OS)
                                   Values
                                        (:Chassi, :Empresa, :Revenda, :NumeroNotaFiscal, :SerieNotaFiscal, :Contador, :TipoTransacao, :NroOs, :Observacao, :TipoNFOS)";

            // Runs inside the given transaction when one is passed, so callers can roll it back
            // with related changes.
            this.DbContext.Execute(sql, registro, transaction: transaction);
        }

        /// <summary>
        /// Excluir na ficha movimento devido a uma OS.
        /// </summary>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <param name="contatosSelec">Contatos selecionados.</param>
        /// <param name="tipoServicoOS">Tipo do serviço da OS.</param>
        /// <param name="transaction">Transaction, se se tiver.</param>
        public void DeletaDevidoOS(int empresa, int revenda, string contatosSelec, string tipoServicoOS, IDbTransaction transaction = null)
        {
            // Deletes the movement rows whose invoice key (company, dealer, number, series,
            // transaction type and counter) matches an invoice header with the given contact and
            // work-order type. The outer EMPRESA IN only filters because the subquery is
            // correlated on the full key.
            this.DbContext.Execute(@"DELETE from OFI_FICHA_MOVIMENTO
                                          where EMPRESA in (SELECT EMPRESA
                                                              from FAT_MOVIMENTO_CAPA
                                                             where EMPRESA = :empresa
                                                               and REVENDA = :revenda
                                                               and CONTATO in (:contatosSelec)
                                                               and TIPO_OS = :tipoServicoOS
                                                               and OFI_FICHA_MOVIMENTO.EMPRESA = EMPRESA
                                                               and OFI_FICHA_MOVIMENTO.REVENDA = REVENDA
                                                               and OFI_FICHA_MOVIMENTO.NUMERO_NOTA_FISCAL = NUMERO_NOTA_FISCAL
                                                               and OFI_FICHA_MOVIMENTO.SERIE_NOTA_FISCAL = SERIE_NOTA_FISCAL
                                                               and OFI_FICHA_MOVIMENTO.TIPO_TRANSACAO = TIPO_TRANSACAO
                                                               and OFI_FICHA_MOVIMENTO.CONTADOR = CONTADOR)",
                new { empresa, revenda, contatosSelec, tipoServicoOS }, transaction: transaction);
        }

        /// <summary>
        /// Exclui ficha de movimento.
        /// </summary>
        /// <param name="empresa">Empresa loja</param>
        /// <param name="revenda">Empresa revenda</param>
        /// <param name="nota">Numero da nota fiscal</param>
        /// <param name="serie">Serie da nota fiscal</param>
        /// <param name="tipoTransacao">Tipo de transação</param>
        /// <param name="contador">Contador do item da nota</param>
        /// <param name="transaction">Transaction.</param>
        public void ExcluirOfiFichaMovimento(int empresa, int revenda, long nota, string serie, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            // Removes exactly one item line, identified by the full invoice key including the item
            // counter.
            string sql = @"DELETE FROM OFI_FICHA_MOVIMENTO
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND NUMERO_NOTA_FISCAL = :nota
                   AND SERIE_NOTA_FISCAL = :serie
                   AND TIPO_TRANSACAO = :tipoTransacao
                   AND CONTADOR = :contador";

            this.DbContext.Execute(sql, new { empresa, revenda, nota, serie, tipoTransacao, contador }, transaction: transaction);
        }

        /// <summary>
        /// Altera a observação da ficha de movimento.
        /// </summary>
        /// <param name="observacao">Observação.</param>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <param name="chassi">Chassi.</param>
        /// <param name="numeroNotaFiscal">Número da nota fiscal.</param>
        /// <param name="serieNotaFiscal">Série da nota fiscal.</param>
        /// <param name="tipoTransacao">Tipo de transação.</param>
        /// <param name="contador">Contador.</param>
        /// <param name="transaction">Transação.</param>
        public void AlteraObservacaoFichaMovimento(string observacao,
                                                   int empresa,
                                                   int revenda,
                                                   string chassi,
                                                   long numeroNotaFiscal,
                                                   string serieNotaFiscal,
                                                   string tipoTransacao,
                                                   int contador,
                                                   IDbTransaction transaction = null)
        {
            // The chassis is part of the match, so a key with a different chassis updates nothing
            // and raises no error.
            string sql = @"UPDATE OFI_FICHA_MOVIMENTO
                 SET OBSERVACAO = :observacao
                 WHERE CHASSI = :chassi
                   AND EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND TIPO_TRANSACAO = :tipoTransacao
                   AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                   AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                   AND CONTADOR = :contador";

            this.DbContext.Execute(sql, new { observacao, empresa, revenda, chassi, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador }, transaction: transaction);
        }

        /// <summary>
        /// Excluir registro da tabela Ofi_Ficha_Movimento de acordo com a Os informada.
        /// </summary>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <param name="nroOs">Número da Os.</param>
        /// <param name="transaction">Transação.</param>
        public void ExcluirPorOs(int empresa, int revenda, long nroOs, IDbTransaction transaction = null)
        {
            // Removes every movement for the work order within this company and dealer, whatever
            // its invoice.
            string sql = @"Delete from OFI_FICHA_MOVIMENTO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs";

            var filtros = new
            {
                empresa,
                revenda,
                nroOs
            };

            this.DbContext.Execute(sql, filtros, transaction: transaction);
        }
    }
}
