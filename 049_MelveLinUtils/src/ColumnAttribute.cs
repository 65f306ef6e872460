/*
 * Attribute for properties only, holding a column name set through the constructor and readable or
 * replaceable through NomeColuna.
 */
using System;

namespace MelveLin.Utils
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        /// <summary>
        /// Protected backing property, so subclasses can read or change the stored name directly.
        /// </summary>
        protected string _nomeColuna { get; set; }
        public string NomeColuna
        {
            get { return _nomeColuna; }
            set { _nomeColuna = value; }
        }

        public ColumnAttribute(string nomeColuna)
        {
            this._nomeColuna = nomeColuna;
        }
    }
}
