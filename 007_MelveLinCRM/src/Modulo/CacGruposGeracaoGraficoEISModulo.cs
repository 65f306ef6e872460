/*
 * Reads, inserts, updates, deletes and checks rows of CAC_GRUPO_GRAFICOS, keyed by company and
 * group number. Each write runs its SQL through DbContext and then logs it with GravaLogAlteracao,
 * tagged I, A or E, with the key written as company-group. Updates and deletes first read the
 * existing row so the log can carry its prior values.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Data.Common;
using System.Linq;

namespace MelveLin.CRM.Modulo {
    public class CacGruposGeracaoGraficoEISModulo : BaseModulo {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Returns all groups of the company. :empresa is bound from the anonymous object's
        /// property of the same name.
        /// </summary>
        public CacGruposGeracaoGraficoEISModel[] GetGrupoGeracaoGraficoEIS(int empresa) {
            string query = $@"SELECT EMPRESA AS empresa,
                                    GRUPO AS grupo,
                                    DES_GRUPO AS desGrupo
                                    FROM CAC_GRUPO_GRAFICOS
                                    WHERE EMPRESA = :empresa";
            return DbContext.ObterLista<CacGruposGeracaoGraficoEISModel>(query, new { empresa }).ToArray();
        }

        public void PostGrupoGeracaoGraficoEIS(CacGruposGeracaoGraficoEISModel geracaoGraficoEISModel) {
            string query = @$"INSERT INTO CAC_GRUPO_GRAFICOS ( EMPRESA, GRUPO, DES_GRUPO )
                                    VALUES ( :empresa, :grupo, :desGrupo )";
            DbContext.Execute(query, geracaoGraficoEISModel);
            // An insert logs the model as both the old and the new value.
            _funcoesGerais.GravaLogAlteracao(geracaoGraficoEISModel.empresa, 1, "I", "CAC_GRUPO_GRAFICOS", $"{geracaoGraficoEISModel.empresa}-{geracaoGraficoEISModel.grupo}", geracaoGraficoEISModel, geracaoGraficoEISModel);
        }

        /// <summary>
        /// Shared column list for the single-row lookups, to which each caller appends its own
        /// WHERE clause.
        /// </summary>
        static private string GetSelectString() {
            return @"SELECT EMPRESA AS empresa,
                        GRUPO AS grupo,
                        DES_GRUPO AS desGrupo
                        FROM CAC_GRUPO_GRAFICOS";
        }

        /// <summary>
        /// True when a row exists for the company and group.
        /// </summary>
        public bool VerificaBanco(int empresa, int grupo) {
            var sqlSelect = $"{GetSelectString()} WHERE EMPRESA = :empresa AND GRUPO = :grupo";
            return DbContext.Obter<CacGruposGeracaoGraficoEISModel>(sqlSelect, new { empresa, grupo }) != null;
        }

        /// <summary>
        /// grupoUpdate is the current key and model.grupo the new one, so this can renumber a
        /// group. The old row is read by the current key before the update, while the log key uses
        /// the new number.
        /// </summary>
        public void PutGrupoGeracaoGraficoEIS(CacGruposGeracaoGraficoEISModel model, int grupoUpdate) {
            var selectString = $"{GetSelectString()} where EMPRESA = :empresa and GRUPO = :grupo";
            var oldValue = DbContext.Obter<CacGruposGeracaoGraficoEISModel>(selectString, new { empresa = model.empresa, grupo = grupoUpdate });

            string query = $@"UPDATE CAC_GRUPO_GRAFICOS SET GRUPO = :grupo,
                                                                DES_GRUPO = :desGrupo
                                                                WHERE EMPRESA = :empresa
                                                                AND GRUPO = :grupoUpdate";
            DbContext.Execute(query, new { grupo = model.grupo, desGrupo = model.desGrupo, empresa = model.empresa, grupoUpdate });
            _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "A", "CAC_GRUPO_GRAFICOS", $"{model.empresa}-{model.grupo}", oldValue, model);
        }

        public void DeleteGrupoGeracaoGraficoEIS(int empresa, int grupo) {
            var selectString = $"{GetSelectString()} where EMPRESA = :empresa and GRUPO = :grupo";
            var objetoAntigo = DbContext.Obter<CacGruposGeracaoGraficoEISModel>(selectString, new { empresa, grupo });
            string query = $@"DELETE FROM CAC_GRUPO_GRAFICOS WHERE EMPRESA = :empresa AND GRUPO = :grupo";
            DbContext.Execute(query, new { empresa, grupo });
            // The deleted row is logged with its prior values as both old and new.
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_GRUPO_GRAFICOS", $"{empresa}-{grupo}", objetoAntigo, objetoAntigo);
        }
    }
}
