/*
 * Looks up the maker's company code and the list of its dealer codes in GER_REVENDA. GetParameter
 * maps the keys "EMPRESA" and "REVENDA" to those two queries.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Dealer;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Fabrica.PRIRALOR.Modulo.Config
{
    /// <summary>
    /// Reads the maker's company and dealer codes from GER_REVENDA using the brand filter MARCA =
    /// 'PRIRALOR'.
    /// </summary>
    public class ReadConfigDat : BaseModulo
    {
        /// <summary>
        /// ExecuteScalar reads the EMPRESA column of the matching row as one int.
        /// </summary>
        public int GetEmpresaPriralor()
        {
            var sql_query =
                @"SELECT EMPRESA FROM GER_REVENDA gr WHERE MARCA = 'PRIRALOR'";

            return DbContext.ExecuteScalar<int>(sql_query);
        }

        /// <summary>
        /// Both columns are read into EmpresaRevenda, but only Revenda is kept. The result has one
        /// entry per matching row, in query order.
        /// </summary>
        public List<int> GetEmpresaRevendaPriralor()
        {
            var sql_query =
                @"SELECT EMPRESA AS Empresa, REVENDA AS Revenda FROM GER_REVENDA gr WHERE MARCA = 'PRIRALOR'";

            List<EmpresaRevenda> _empresaRevenda = DbContext.ObterLista<EmpresaRevenda>(sql_query);

            List<int> results = new();

            foreach (EmpresaRevenda empresaRevenda in _empresaRevenda)
            {
                results.Add(empresaRevenda.Revenda);
            }

            return results;
        }

        /// <summary>
        /// Only two key and type pairs are accepted: "EMPRESA" with int, and "REVENDA" with
        /// List&lt;int&gt;. Any other key, or a right key with another T, throws ArgumentException.
        /// The cast through object unboxes or converts the reference to T; this only works because
        /// typeof(T) was checked first.
        /// </summary>
        public T GetParameter<T>(string key)
        {
            if (key == "EMPRESA" && typeof(T) == typeof(int))
            {
                var empresa = GetEmpresaPriralor();
                return (T)(object)empresa;  // Cast para o tipo T
            }

            if (key == "REVENDA" && typeof(T) == typeof(List<int>))
            {
                var revendas = GetEmpresaRevendaPriralor();
                return (T)(object)revendas;  // Cast para o tipo T
            }

            throw new ArgumentException("Chave inválida: " + key);
        }
    }
}
