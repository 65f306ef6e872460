using System;

namespace MelveLin.Utils.Model
{
    /// <summary>
    /// Ties a property of a paged request's filter to the column (as the paged query names it,
    /// alias included) that its value filters. A property may name more than one column; the paged
    /// query filters by the first one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class SQLPaginacaoFiltroAttribute : Attribute
    {
        public SQLPaginacaoFiltroAttribute(string coluna)
        {
            Coluna = coluna;
        }

        public string Coluna { get; }
    }
}
