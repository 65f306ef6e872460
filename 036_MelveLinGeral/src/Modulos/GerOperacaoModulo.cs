/*
 * Inserts and reads GER_OPERACAO rows keyed by EMPRESA, REVENDA and OPERACAO. Creation stamps the
 * current date on the record, runs the insert and then writes a change-log entry through a
 * FuncoesGerais helper built on the same database context. Both the insert and the log entry
 * receive the transaction passed in.
 */
namespace MelveLin.Geral.Modulos
{
    using MelveLin.DTO.Models.Geral;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System.Data;

    public class GerOperacaoModulo : BaseModulo
    {
        /// <summary>
        /// Created from the same context the module receives, and never replaced afterwards.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais;
        public GerOperacaoModulo() : this(null) { }
        public GerOperacaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) => _funcoesGerais = new FuncoesGerais(_dbContext);

        public string CriaRegistroGerOperacao(GerOperacaoModel registro, IDbTransaction transaction = null)
        {
            // Overwrites any date set by the caller with today's date, with the time part cut to
            // midnight, so the stored DTA_OPERACAO is always the day of insertion.
            registro.DtaOperacao = DateTime.Now.Date;
            string sql = @$"INSERT INTO ger_operacao (EMPRESA,
                                                  REVENDA,
                                                  OPERACAO,
                                                  DTA_OPERACAO,
                                                  DES_OPERACAO,
                                                  USUARIO,
                                                  OPERACAO_MUTUO)
                                          VALUES (:Empresa,
                                                  :Revenda,
                                                  :Operacao,
                                                  :DtaOperacao,
                                                  :DesOperacao,
                                                  :Usuario,
					                              :OperacaoMutuo)";

            var result = DbContext.Execute(sql, registro, transaction) > 0 
                ? "Registro gravado com sucesso" 
                : "Nenhum registro foi gravado";

            // Logs an insert ('I') keyed as Empresa-Revenda-Operacao, for example 1-2-350, and
            // passes the record in both object arguments. This call runs whatever insert count was
            // returned, so a zero-row insert is still logged.
            _funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "I", "GER_OPERACAO", $"{registro.Empresa}-{registro.Revenda}-{registro.Operacao}", registro, registro, transaction);
            return result;
        }
        
        
        /// <summary>
        /// Método para selecionar dados de gerOperacao por empresa, revenda e operação
        /// </summary>
        /// <param name="empresa">Empresa da operação</param>
        /// <param name="revenda">Revenda da operação</param>
        /// <param name="operacao">Operacao do documento</param>
        /// <param name="transaction">Transaçao atual</param>
        /// <returns>Retorna um objeto de GerOperacaoDTOModel preenchido</returns>
        public GerOperacaoDTOModel ObterGerOperacao(int empresa, int revenda, int operacao, IDbTransaction transaction)
        {
            string sql = @"SELECT 
                                EMPRESA AS Empresa, 
                                REVENDA AS Revenda, 
                                OPERACAO AS Operacao, 
                                DTA_OPERACAO AS DtaOperacao, 
                                DES_OPERACAO AS DesOperacao, 
                                USUARIO AS Usuario,
                                OPERACAO_MUTUO AS Operacao_Mutuo
                            FROM GER_OPERACAO
                            WHERE EMPRESA = :empresa 
                                 AND REVENDA = :revenda 
                                 AND OPERACAO = :operacao";

            // Returns one row for the full key. The transaction parameter has no default here, so
            // every caller must pass a value, even null.
            return DbContext.Obter<GerOperacaoDTOModel>(sql, new { empresa, revenda, operacao }, transaction);
        }
    }
}
