using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// A report data set table named tableName with one column per public readable property of the
    /// model it is filled from (GerenciadorDataSet.Insere copies the values by property name); a
    /// nullable property gives a column of its underlying type.
    /// </summary>
    public class TabelaRelatorio<TModel> : DataTable
    {
        public TabelaRelatorio(string tableName) : base(tableName)
        {
            foreach (var propriedade in typeof(TModel).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                if (Columns.Contains(propriedade.Name))
                    continue;

                Columns.Add(propriedade.Name, Nullable.GetUnderlyingType(propriedade.PropertyType) ?? propriedade.PropertyType);
            }
        }
    }
}
