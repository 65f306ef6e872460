/*
 * Lists, adds and deletes a mechanic's monthly parts and labour targets in GER_OBJETIVO_MECANICO,
 * identified by company, dealership, mechanic and ANO_MES. Each method forwards the optional
 * transaction to the DbContext. A caller that passes the same transaction can run a delete of all
 * targets followed by new inserts as a single unit.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Monthly targets of a mechanic (GER_OBJETIVO_MECANICO): parts and labour values per year-month. All queries
    /// are parameterised and can join a transaction the caller passes in.
    /// </summary>
    public class GerObjetivoMecanicoModulo : BaseModulo
    {
        public GerObjetivoMecanicoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        /// <summary>
        /// The targets of the mechanic, by year-month.
        /// </summary>
        public List<GerObjetivoMecanicoModel> ListarObjetivosMecanico(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
        {
            // Rows come back in ascending ANO_MES order, and the aliases match the model's
            // property names.
            string query = @"SELECT EMPRESA Empresa,
                                    REVENDA Revenda,
                                    MECANICO Mecanico,
                                    ANO_MES AnoMes,
                                    VAL_OBJETIVO_PECAS ValObjetivoPecas,
                                    VAL_OBJETIVO_MO ValObjetivoMo
                               FROM GER_OBJETIVO_MECANICO
                              WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND MECANICO = :mecanico
                              ORDER BY ANO_MES";
            return DbContext.ObterLista<GerObjetivoMecanicoModel>(query, new { empresa, revenda, mecanico }, transaction);
        }

        public void IncluirObjetivoMecanico(GerObjetivoMecanicoModel model, IDbTransaction transaction = null)
        {
            // The model itself is the parameter object, so its property names must match the
            // :Empresa through :ValObjetivoMo placeholders.
            string query = @"INSERT INTO GER_OBJETIVO_MECANICO
                                        (EMPRESA, REVENDA, MECANICO, ANO_MES, VAL_OBJETIVO_PECAS, VAL_OBJETIVO_MO)
                                 VALUES (:Empresa, :Revenda, :Mecanico, :AnoMes, :ValObjetivoPecas, :ValObjetivoMo)";
            DbContext.Execute(query, model, transaction);
        }

        /// <summary>
        /// Removes every target of the mechanic.
        /// </summary>
        public void ExcluirObjetivosMecanico(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
        {
            // There is no ANO_MES filter, so every month of the mechanic is removed. Replacing a
            // single month therefore means deleting all of them and inserting them again.
            string query = @"DELETE FROM GER_OBJETIVO_MECANICO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND MECANICO = :mecanico";
            DbContext.Execute(query, new { empresa, revenda, mecanico }, transaction);
        }
    }
}
