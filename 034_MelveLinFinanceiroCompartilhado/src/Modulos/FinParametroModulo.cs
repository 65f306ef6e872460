/*
 * Reads one column of the FIN_PARAMETRO row for a company and revenda and converts it to T through
 * ExecuteScalar. The caller chooses which column is read.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace MelveLin.Financeiro.Compartilhado.Modulos
{
    public partial class FinParametroModulo : BaseModulo
    {
        #region Construtor
        public FinParametroModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }
        #endregion
        #region Métodos
        public T ObterParametro<T>(int empresa, int revenda, string parametro, IDbTransaction transaction = null)
        {
            // The name must start with a letter or underscore, followed by letters, digits, _, $
            // or #. "DIAS_PRAZO" passes, while "A B" throws. A null or empty name skips this
            // check.
            if (!string.IsNullOrEmpty(parametro) && !Regex.IsMatch(parametro, @"^[A-Za-z_][A-Za-z0-9_$#]*$"))
                throw new ArgumentException("Parâmetro inválido.", nameof(parametro));

            // A column name cannot be bound as a parameter, so it is inserted into the text
            // directly, while the company and revenda stay bound.
            string sql = @$"SELECT {parametro}
                           FROM FIN_PARAMETRO
                          WHERE EMPRESA = :empresa
                            and REVENDA = :revenda";

            return DbContext.ExecuteScalar<T>(sql, new { empresa, revenda }, transaction);
        }
        #endregion
    }
}
