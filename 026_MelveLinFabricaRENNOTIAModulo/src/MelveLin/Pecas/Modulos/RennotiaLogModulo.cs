/*
 * Reads and writes rows of RENNOTIA_LOG through the DbContext held by BaseModulo. One method looks
 * up the processing date stored for a file name under an empresa and revenda pair, and the other
 * inserts a log row built from a model.
 */
using System;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra;
using MelveLin.ExceptionManager;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public class RennotiaLogModulo : BaseModulo
    {
        public RennotiaLogModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        public DateTime? ObterDataProcessamentoArquivo(int empresa, int revenda, string arquivo)
        {
            string comandoSQL = @"SELECT DTA_PROCESSAMENTO 
                              FROM RENNOTIA_LOG 
	                         WHERE EMPRESA = :empresa 
	                           AND REVENDA = :revenda 
	                           AND NOME_ARQUIVO = :arquivo";

            // The anonymous object's member names (empresa, revenda, arquivo) must match the
            // :placeholders in the SQL, since each parameter is bound by name.
            var result = DbContext.ObterScalar<DateTime?>(
                comandoSQL,
                new { empresa, revenda, arquivo }
            );
            return result;
        }
        /// <summary>
        /// The model's property names must match the VALUES placeholders. Passing a transaction
        /// lets this insert commit or roll back together with the caller's other work.
        /// </summary>
        public void GravaLogProcessamento(RennotiaLogModel model, IDbTransaction transaction = null)
        {
            string comandoSQL = @"INSERT INTO RENNOTIA_LOG
                                (EMPRESA, REVENDA, IDENTIFICACAO, NOME_ARQUIVO, STATUS, USUARIO, DTA_PROCESSAMENTO)
                                VALUES (:Empresa, :Revenda, :Identificacao, :NomeArquivo, :Status, :Usuario, :DtaProcessamento)";

            DbContext.Execute(
                comandoSQL,
                model,
                transaction,
                true
            );
        }

    }
}
