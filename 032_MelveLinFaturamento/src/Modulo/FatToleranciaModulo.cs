/*
 * Reads and saves the one tolerance row per empresa and revenda in FAT_TOLERANCIA, and writes a
 * change-log entry after each save. GetFatTolerancia puts both keys into the select and reads the
 * row through the shared connection. PostFatTolerancia first checks whether the row exists. It
 * then runs an insert or an update with the model's values and logs the result. When the row
 * exists, the old row is read before the update so the log receives both the prior and the new
 * state.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils;
using MelveLin.Geral;

namespace MelveLin.Faturamento.Modulo
{
    public class FatToleranciaModulo : BaseModulo
    {
        /// <summary>
        /// Helper used here only to record the change log after PostFatTolerancia writes.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// The column aliases give the names that the result is read into.
        /// </summary>
        private string GetSelect(int empresa, int revenda)
        {
            return $@"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            TOLERA_OUTROS as ToleraOutros,
                            TOLERA_SAIDA as ToleraSaida,
                            TOLERA_ENTRADA as ToleraEntrada
                            from FAT_TOLERANCIA where EMPRESA = {empresa} and REVENDA = {revenda}";
        }

        public FatToleranciaModel GetFatTolerancia(int empresa, int revenda)
        {
            var sql = GetSelect(empresa, revenda);
            return Conexao.GetInstance().Obter<FatToleranciaModel>(sql, false);
        }

        public void PostFatTolerancia(FatToleranciaModel model)
        {
            string sql;

            FatToleranciaModel antigaFatolerancia = null;

            // This one flag picks both the statement and the log action code, "I" for insert or
            // "A" for update.
            bool existeTolerancia = ExisteRegistro("FAT_TOLERANCIA", "EMPRESA = :Empresa and REVENDA = :Revenda", new { model.Empresa, model.Revenda }, null);

            if (!existeTolerancia)
            {
                sql = @"insert into FAT_TOLERANCIA 
                                 ( EMPRESA , REVENDA , TOLERA_OUTROS , TOLERA_SAIDA , TOLERA_ENTRADA )
                                values
                                 (:Empresa, :Revenda, :ToleraOutros, :ToleraSaida, :ToleraEntrada)";
            }
            else
            {
                // Must run before Execute, or the log would get the new values as the old ones.
                antigaFatolerancia = GetFatTolerancia(model.Empresa, model.Revenda);
                sql = $@"update FAT_TOLERANCIA set
                                     TOLERA_OUTROS = :ToleraOutros,
                                     TOLERA_SAIDA = :ToleraSaida,
                                     TOLERA_ENTRADA = :ToleraEntrada
                                 where
                                     EMPRESA = {model.Empresa} and
                                     REVENDA = {model.Revenda}";
            }

            DbContext.Execute(sql, model);

            // For empresa 1 and revenda 3 the record key is "1-3". On insert the model is passed
            // as both old and new state. On update the row read before Execute is the old state.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda,
                                            existeTolerancia ? "A" : "I",
                                            "FAT_TOLERANCIA", $"{model.Empresa}-{model.Revenda}",
                                            existeTolerancia ? antigaFatolerancia : model, model);
        }
    }
}
