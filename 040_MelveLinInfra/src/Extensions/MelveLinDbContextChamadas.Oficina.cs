using MelveLin.Infra.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace MelveLin
{
    /// <summary>
    /// IMelveLinDbContext calls in the further forms the workshop modules write them (like:, paginado:,
    /// posNaoContado:, shouldRetrieveColumnNames:, buffered: on Obter, applyConverters:); each hands on
    /// to the context's own method. Positional calls keep going to the context's methods.
    /// </summary>
    public static class MelveLinDbContextChamadasOficina
    {
        /// <summary>
        /// like: the command compares text with LIKE and its values already carry their wildcards
        /// (the module puts them in while building the filter), so they are bound as they are.
        /// paginado: the rows are read one after another as Dapper gets them (unbuffered) rather than
        /// all first. posNaoContado: the list is read after its totals query, with no count of its own.
        /// shouldRetrieveColumnNames: columns are matched to properties by their names (aliases).
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null,
            bool like = false, bool paginado = false, bool posNaoContado = false, bool shouldRetrieveColumnNames = false) where T : class
        {
            return dbContext.ObterLista<T>(sqlCommand, parameters, transaction, !paginado);
        }

        /// <summary>
        /// formatarPropsFromSnakeToCamelCase: the columns come under their own snake-case names
        /// (NRO_OS) and each is given to the property of the same name without the underscores, in
        /// any case (NroOs); the value is converted to the property's type.
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, bool formatarPropsFromSnakeToCamelCase = false, IDbTransaction transaction = null) where T : class, new()
        {
            if (!formatarPropsFromSnakeToCamelCase)
                return dbContext.ObterLista<T>(sqlCommand, parameters, transaction);

            var propriedades = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                        .Where(p => p.CanWrite)
                                        .GroupBy(p => p.Name.ToUpperInvariant())
                                        .ToDictionary(g => g.Key, g => g.First());
            var lista = new List<T>();

            foreach (var linha in dbContext.ToListDictionary(sqlCommand, parameters, transaction))
            {
                var item = new T();

                foreach (var coluna in linha)
                {
                    if (coluna.Value == null || coluna.Value is DBNull)
                        continue;

                    if (!propriedades.TryGetValue(coluna.Key.Replace("_", "").ToUpperInvariant(), out var propriedade))
                        continue;

                    var tipo = Nullable.GetUnderlyingType(propriedade.PropertyType) ?? propriedade.PropertyType;
                    object valor = coluna.Value;

                    if (!tipo.IsInstanceOfType(valor))
                    {
                        if (tipo == typeof(char))
                            valor = valor.ToString().FirstOrDefault();
                        else if (tipo.IsEnum)
                            valor = Enum.ToObject(tipo, Convert.ChangeType(valor, Enum.GetUnderlyingType(tipo)));
                        else
                            valor = Convert.ChangeType(valor, tipo);
                    }

                    propriedade.SetValue(item, valor);
                }

                lista.Add(item);
            }

            return lista;
        }

        /// <summary>
        /// Obter with Dapper's commandType and buffered, as the context's ObterLista takes them: the
        /// first row of the result, or null.
        /// </summary>
        public static T Obter<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters, IDbTransaction transaction, CommandType? commandType, bool buffered) where T : class
        {
            return dbContext.Obter<T>(sqlCommand, parameters, transaction, null, commandType);
        }

        /// <summary>
        /// applyConverters: the values come converted to their .NET types (Dapper's own conversion of
        /// the provider's types), which is how the context reads them.
        /// </summary>
        public static List<IDictionary<string, object>> ToListDictionary(this IMelveLinDbContext dbContext, string sqlCommand, object parameters, IDbTransaction transaction = null, bool applyConverters = false)
        {
            return dbContext.ToListDictionary(sqlCommand, parameters, transaction);
        }
    }
}
