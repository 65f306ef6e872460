/*
 * Reads and maintains the CAC_ESCOLHA choice records of a company through the DbContext inherited
 * from BaseModulo. Every write is followed by a GravaLogAlteracao call keyed "empresa-escolha",
 * with "I", "A" or "E" as the operation.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class CacMultiplaEscolhaModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public CacMultiplaEscolhaModel[] GetMultiplaEscolha(int empresa)
        {
            // Results are ordered by choice code.
            var sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} ORDER BY ESCOLHA";
            return DbContext.ObterLista<CacMultiplaEscolhaModel>(sql).ToArray();
        }

        public void PostMultiplaEscolha(CacMultiplaEscolhaModel model)
        {
            // The :parameters are bound from the model's members with the same names.
            var sql = @"INSERT INTO CAC_ESCOLHA ( EMPRESA, ESCOLHA, DES_ESCOLHA, TIPO_ESCOLHA, PSI )
                                    VALUES ( :empresa, :escolha, :desEscolha, :tipoEscolha, :psi )";
            DbContext.Execute(sql, model);
            _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "I", "CAC_ESCOLHA", $"{model.empresa}-{model.escolha}", model, model);
        }

        /// <summary>
        /// The column aliases match the model's member names and the :parameter names used in the
        /// writes.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT EMPRESA AS empresa,
                            ESCOLHA AS escolha,
                            DES_ESCOLHA as desEscolha,
                            TIPO_ESCOLHA as tipoEscolha,
                            PSI as psi
                            FROM CAC_ESCOLHA";
        }

        public bool VerificaBanco(int empresa, int escolha)
        {
            var sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} AND ESCOLHA = {escolha}";
            // True when a row exists for this company and choice pair.
            return DbContext.Obter<CacMultiplaEscolhaModel>(sql) != null;
        }

        public void PutMultiplaEsolha(CacMultiplaEscolhaModel response, int escolhaUpdate)
        {
            // The current row is read before the update so the log receives both the old and the
            // new values.
            var sqlSelect = $"{GetSelectString()} where EMPRESA = {response.empresa} and ESCOLHA = {escolhaUpdate}";
            var itsm = DbContext.Obter<CacMultiplaEscolhaModel>(sqlSelect);
            // The WHERE clause uses the old code, escolhaUpdate, while SET can change ESCOLHA.
            // With escolhaUpdate 3 and response.escolha 5, row 3 becomes row 5, and the log key
            // uses the new code.
            var sqlUpdate = $@"UPDATE CAC_ESCOLHA SET ESCOLHA = :escolha,
                                                    DES_ESCOLHA = :desEscolha,
                                                    TIPO_ESCOLHA = :tipoEscolha,
                                                    PSI = :psi
                                                    WHERE EMPRESA = :empresa
                                                    AND ESCOLHA = {escolhaUpdate}";
            DbContext.Execute(sqlUpdate, response);
            _funcoesGerais.GravaLogAlteracao(response.empresa, 1, "A", "CAC_ESCOLHA", $"{response.empresa}-{response.escolha}", itsm, response);
        }

        public void DeleteMultiplaEscolha(int empresa, int escolha)
        {
            var sqlSelect = $"{GetSelectString()} where EMPRESA = {empresa} and ESCOLHA = {escolha}";
            // The row is read before the delete so its contents can be logged; it is passed as
            // both the old and the new value.
            var response = DbContext.Obter<CacMultiplaEscolhaModel>(sqlSelect);
            var sqlDelete = $"DELETE FROM CAC_ESCOLHA WHERE EMPRESA = {empresa} AND ESCOLHA = {escolha}";
            DbContext.Execute(sqlDelete);
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_ESCOLHA", $"{empresa}-{escolha}", response, response);
        }
    }
}
