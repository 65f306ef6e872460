/*
 * Reads, inserts, updates and deletes FIN_RECIBO rows, each identified by EMPRESA, REVENDA and
 * RECIBO. Every method takes an optional transaction, so a caller can group these writes with
 * other work in one commit. SqlFinRecibo holds the shared SELECT, and ObterFinRecibo narrows it to
 * a single receipt.
 */
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Financeiro.Compartilhado.Modulo
{
    public class FinReciboModulo : BaseModulo
    {
        #region Construtor
        public FinReciboModulo()
        {
        }

        public FinReciboModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        #endregion
        

        #region Consultar

        /// <summary>
        /// Método responsável por retornar apenas o Sql do Consultar.
        /// </summary>
        private string SqlFinRecibo(string sqlConsulta, string sqlOrdenacao = "")
        {
            // Aliases map the columns to FinReciboModel property names. Callers supply :Empresa
            // and :Revenda, and may append conditions and ordering through the two arguments.
            return $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CLIENTE Cliente,
						RECIBO Recibo,
						USUARIO Usuario,
						TITULO Titulo,
						DUPLICATA Duplicata,
						TIPO Tipo,
						DTA_RECIBO DtaRecibo,
						VAL_DINHEIRO ValDinheiro,
						VAL_CHEQUE ValCheque,
						OBSERVACAO Observacao,
						CLIENTE_RECIBO ClienteRecibo,
						NRO_PAGAMENTO NroPagamento,
						RECEBEDOR Recebedor,
						RECEBEDOR_LIVRE RecebedorLivre,
						VAL_CARTAO ValCartao
					FROM
						FIN_RECIBO
					WHERE
						EMPRESA = :Empresa
						AND REVENDA = :Revenda{sqlConsulta}{sqlOrdenacao}";
        }

        #endregion

        #region ObterFinRecibo
        public FinReciboModel ObterFinRecibo(int empresa, int revenda, int recibo, IDbTransaction transaction = null)
        {
            string sql = SqlFinRecibo(" AND RECIBO = :Recibo");
            // The anonymous object supplies empresa, revenda and recibo for the :Empresa, :Revenda
            // and :Recibo placeholders.
            return DbContext.Obter<FinReciboModel>(sql, new { empresa, revenda, recibo }, transaction);
        }
        #endregion

        #region Gravar


        /// <summary>
        /// Inserção do registro na tabela FIN_RECIBO.
        /// </summary>
        public void InserirFinRecibo(FinReciboModel finRecibo, IDbTransaction transaction = null)
        {
            // Every column is filled from the FinReciboModel property of the same PascalCase name,
            // including the key columns EMPRESA, REVENDA and RECIBO.
            string sql = @"INSERT
									INTO
									FIN_RECIBO (
									EMPRESA,
									REVENDA,
									CLIENTE,
									RECIBO,
									USUARIO,
									TITULO,
									DUPLICATA,
									TIPO,
									DTA_RECIBO,
									VAL_DINHEIRO,
									VAL_CHEQUE,
									OBSERVACAO,
									CLIENTE_RECIBO,
									NRO_PAGAMENTO,
									RECEBEDOR,
									RECEBEDOR_LIVRE,
									VAL_CARTAO
									)
								VALUES (
									:Empresa,
									:Revenda,
									:Cliente,
									:Recibo,
									:Usuario,
									:Titulo,
									:Duplicata,
									:Tipo,
									:DtaRecibo,
									:ValDinheiro,
									:ValCheque,
									:Observacao,
									:ClienteRecibo,
									:NroPagamento,
									:Recebedor,
									:RecebedorLivre,
									:ValCartao
									)";

            DbContext.Execute(sql, finRecibo, transaction);
        }


        #endregion

        #region Alterar

        /// <summary>
        /// Atualização do registro na tabela FIN_RECIBO.
        /// </summary>
        public void AlterarFinRecibo(FinReciboModel finRecibo, IDbTransaction transaction = null)
        {
            // The key columns are absent from SET, so an update can never move a receipt to
            // another key. The model's Empresa, Revenda and Recibo only choose which row changes.
            string sql = @"UPDATE
									FIN_RECIBO
								SET 
									CLIENTE = :Cliente,
									USUARIO = :Usuario,
									TITULO = :Titulo,
									DUPLICATA = :Duplicata,
									TIPO = :Tipo,
									DTA_RECIBO = :DtaRecibo,
									VAL_DINHEIRO = :ValDinheiro,
									VAL_CHEQUE = :ValCheque,
									OBSERVACAO = :Observacao,
									CLIENTE_RECIBO = :ClienteRecibo,
									NRO_PAGAMENTO = :NroPagamento,
									RECEBEDOR = :Recebedor,
									RECEBEDOR_LIVRE = :RecebedorLivre,
									VAL_CARTAO = :ValCartao
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND RECIBO = :Recibo";

            DbContext.Execute(sql, finRecibo, transaction);
        }


        #endregion

        #region Excluir

        /// <summary>
        /// Delete do registro na tabela FIN_RECIBO.
        /// </summary>
        public void DeleteFinRecibo(int empresa, int revenda, int recibo, IDbTransaction transaction = null)
        {
            string sql = @"DELETE
								FROM
									FIN_RECIBO
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND RECIBO = :Recibo";
            // Removes at most the one receipt matching the three key values; the anonymous object
            // fills the placeholders as in ObterFinRecibo.
            DbContext.Execute(sql, new { empresa, revenda, recibo }, transaction);
        }


        #endregion

    }
}
