/*
 * Lists, checks, inserts, updates and deletes rows of CAC_PASSATEMPO, where each row pairs a
 * numeric code with a description. Every method builds its SQL from the shared column list in
 * GetSelectString and runs it through DbContext. After each insert, update or delete, the code
 * calls GravaLogAlteracao with company and dealer fixed at 1, an operation letter ("I", "A" or
 * "E"), the table name, the code as the key, and a before and after object. Update and delete read
 * the existing row first, so that before object is the state the change replaced.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.CRM.Modulo
{
    public class CacPassatempoModulo : BaseModulo
    {
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Aliases each column to the CacPassatempoModel property name so rows map by name; the
        /// trailing space lets callers append a where or order by clause directly.
        /// </summary>
        static string GetSelectString()
        {
            return @"select PASSATEMPO as Passatempo,
                            DES_PASSATEMPO as DesPassatempo
                       from CAC_PASSATEMPO ";
        }

        /// <summary>
        /// Runs the same query as ObterPassatempo and returns an array instead of a list.
        /// </summary>
        public CacPassatempoModel[] GetPassatempo()
        {
            var sql = GetSelectString() + " order by PASSATEMPO";
            return DbContext.ObterLista<CacPassatempoModel>(sql).ToArray();
        }

        public List<CacPassatempoModel> ObterPassatempo()
        {
            var sql = GetSelectString() + " order by PASSATEMPO";
            return DbContext.ObterLista<CacPassatempoModel>(sql);
        }

        public bool VerificaBanco(int passatempo, string desPassaTempo)
        {
            var sql = $"select 1 from CAC_PASSATEMPO where PASSATEMPO = {passatempo} and DES_PASSATEMPO = :DesPassatempo";
            // True only when the scalar is 1, which needs a row matching both code and
            // description; a code whose stored description differs counts as absent.
            return DbContext.ObterScalar<int>(sql, new { DesPassatempo = desPassaTempo }) == 1;
        }

        public void PostPassatempo(CacPassatempoModel passatempo)
        {
            const string sqlInsert = @"insert into CAC_PASSATEMPO ( PASSATEMPO , DES_PASSATEMPO ) values (:Passatempo, :DesPassatempo)";
            DbContext.Execute(sqlInsert, passatempo);
            // For an insert the same model is passed as both the before and after object.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "CAC_PASSATEMPO", passatempo.Passatempo.ToString(), passatempo, passatempo);
        }

        public void PutPassatempo(CacPassatempoModel passatempo, int passatempoAntigo)
        {

            // Read before the update runs, because the update may change PASSATEMPO itself and the
            // old row could no longer be found by passatempoAntigo.
            var passatempoAnterior = DbContext.Obter<CacPassatempoModel>($"{GetSelectString()} where PASSATEMPO = {passatempoAntigo}");

            var sqlUpdate = @"update CAC_PASSATEMPO set
                            PASSATEMPO = :Passatempo, 
                            DES_PASSATEMPO = :DesPassatempo
                            where PASSATEMPO = " + passatempoAntigo;
            DbContext.Execute(sqlUpdate, passatempo);
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "CAC_PASSATEMPO", passatempo.Passatempo.ToString(), passatempoAnterior, passatempo);
        }
        /// <summary>
        /// Deletes only when the description also matches and CODIGO_H3S is null; the prior row is
        /// read and GravaLogAlteracao is called even if those conditions remove nothing.
        /// </summary>
        public void DeletePassatempo(int passatempo, string desPassaTempo)
        {
            var passatempoAnterior = DbContext.Obter<CacPassatempoModel>($"{GetSelectString()} where PASSATEMPO = {passatempo}");
            var sqlDelete =
                "delete from CAC_PASSATEMPO where PASSATEMPO = " + passatempo + " and DES_PASSATEMPO = :DesPassatempo and CODIGO_H3S is null";
            DbContext.Execute(sqlDelete, new { DesPassatempo = desPassaTempo });
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "CAC_PASSATEMPO", passatempo.ToString(), passatempoAnterior, passatempoAnterior);
        }
    }
}
