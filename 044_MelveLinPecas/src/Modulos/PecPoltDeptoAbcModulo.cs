/*
 * Reads and writes rows of PEC_POLT_DEPTO_ABC, where each EMPRESA, REVENDA, DEPTO and CURVA holds
 * a POLITICA value with its DESCRICAO and VALORIZACAO. The list and existence queries share the
 * column list from GetSelectString and append their own WHERE clause. ObterPolitica goes through
 * DbContext with named parameters and can join a caller's transaction. The other queries and all
 * writes go through the Conexao.GetInstance() connection.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public class PecPoltDeptoAbcModulo : BaseModulo
    {
        public PecPoltDeptoAbcModulo() : this(null)
        {
        }

        public PecPoltDeptoAbcModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every row for one EMPRESA and REVENDA, ordered by DEPTO, mapped through the
        /// aliases in GetSelectString.
        /// </summary>
        public List<PecPoltDeptoAbcModel> GetPecPoltDeptoAbc(int Empresa, int Revenda)
        {
            var sqlSelect = GetSelectString();
            sqlSelect += $" WHERE EMPRESA = {Empresa} AND REVENDA = {Revenda} order by DEPTO";
            return Conexao.GetInstance().ObterLista<PecPoltDeptoAbcModel>(sqlSelect, false);
        }

        /// <summary>
        /// Reads POLITICA for an exact match on all five columns, with bound parameters. Passing a
        /// transaction lets the read see rows written earlier in that same transaction.
        /// </summary>
        public decimal ObterPolitica(int pEmpresa, int pRevenda, int pDepartamento, string pCurva, string pValorizacao, IDbTransaction transaction = null)
        {
            var sql = @" Select POLITICA
                                    From PEC_POLT_DEPTO_ABC
                                    Where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and DEPTO = :Departamento
                                        and CURVA = :Curva
                                        and VALORIZACAO = :Valorizacao";

            var retorno = DbContext.ObterScalar<decimal>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, Departamento = pDepartamento, Curva = pCurva, Valorizacao = pValorizacao }, transaction);

            return retorno;
        }

        /// <summary>
        /// Each alias matches a PecPoltDeptoAbcModel property name, so the mapper can fill the
        /// model. The string ends at FROM so callers can append a WHERE clause.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        DEPTO as Depto,
                        CURVA as Curva,
                        POLITICA as Politica,
                        DESCRICAO as Descricao,
                        VALORIZACAO as Valorizacao
                     FROM PEC_POLT_DEPTO_ABC";
        }

        /// <summary>
        /// Each :name parameter is bound from the model property with the same name.
        /// </summary>
        public void PostPecPoltDeptoAbc(PecPoltDeptoAbcModel model)
        {
            var sql = @"INSERT INTO PEC_POLT_DEPTO_ABC
                                (EMPRESA,
                                 REVENDA,
                                 DEPTO,
                                 CURVA,
                                 POLITICA,
                                 DESCRICAO,
                                 VALORIZACAO)
                              VALUES
                                (:Empresa,
                                 :Revenda,
                                 :Depto,
                                 :Curva,
                                 :Politica,
                                 :Descricao,
                                 :Valorizacao)";
            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// The new DEPTO and CURVA come from the model, while the WHERE clause uses the Depto and
        /// Curva arguments, which are the current key. For example, Depto 10, Curva 'A' and
        /// model.Depto 12 move row 10/A to department 12. EMPRESA and REVENDA are taken from the
        /// model.
        /// </summary>
        public void PutPecPoltDeptoAbc(PecPoltDeptoAbcModel model, int Depto, char Curva)
        {
            var sql = $"UPDATE PEC_POLT_DEPTO_ABC SET \n                                 DEPTO = :Depto,\n                                 CURVA = :Curva,\n                                 POLITICA = :Politica,\n                                 DESCRICAO = :Descricao,\n                                 VALORIZACAO = :Valorizacao\n                             WHERE\n                                 EMPRESA = :Empresa AND\n                                 REVENDA = :Revenda AND \n                                 DEPTO = {Depto} AND\n                                 CURVA = '{Curva}'";
            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Deletes by the four key columns, with Curva written as a quoted single character.
        /// </summary>
        public void DeletePecPoltDeptoAbc(int Empresa, int Revenda, int Depto, char Curva)
        {
            var sql = $"DELETE FROM PEC_POLT_DEPTO_ABC WHERE EMPRESA = {Empresa} AND REVENDA = {Revenda} AND DEPTO = {Depto} AND CURVA = '{Curva}'";
            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Returns true when Obter maps a row for the four key columns, so a caller can check for
        /// an existing key before inserting.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Depto, char Curva)
        {
            var sql = GetSelectString();
            sql += $" WHERE EMPRESA = {Empresa} AND REVENDA = {Revenda} AND DEPTO = {Depto} AND CURVA = '{Curva}'";
            return Conexao.GetInstance().Obter<PecPoltDeptoAbcModel>(sql, false) != null;
        }
    }
}
