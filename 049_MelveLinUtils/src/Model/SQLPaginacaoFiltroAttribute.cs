using System;

namespace MelveLin.Utils.Model
{
    /// <summary>
    /// Ties a property of a paged request's filter to the column (as the paged query names it,
    /// alias included) that its value filters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class SQLPaginacaoFiltroAttribute : Attribute
    {
        public SQLPaginacaoFiltroAttribute(string coluna)
        {
            Coluna = coluna;
        }

        public string Coluna { get; }
    }
}
