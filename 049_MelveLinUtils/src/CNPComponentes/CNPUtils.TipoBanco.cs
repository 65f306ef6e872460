/*
 * Forwards each TipoBanco overload to the bool overload of the same name, passing true only for
 * TipoBanco.Oracle, so every other database value takes the false path.
 */
using System;
using MelveLin.Infra.Enum;

namespace MelveLin.Utils.CNPComponentes
{
    public static partial class CNPUtils
    {
        /// <summary>
        /// The date literals for the module's database (BaseModulo.BancoDeDados).
        /// </summary>
        public static string DataPSql(DateTime? data, TipoBanco bancoDados)
        {
            return DataPSql(data, bancoDados == TipoBanco.Oracle);
        }

        public static string DataHoraPSql(DateTime? data, TipoBanco bancoDados)
        {
            return DataHoraPSql(data, bancoDados == TipoBanco.Oracle);
        }
    }
}
