using MelveLin.Infra;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace MelveLin.Utils
{
    /// <summary>
    /// Mapeia DataTable para Classe
    /// </summary>
    public class DataTableMapper<Class> where Class : class, new()
    {
        /// <summary>
        /// Both flags are set true by the constructor and nothing shown changes them, so missing
        /// columns always throw.
        /// </summary>
        private bool ExceptColunaNaoEncontrada;
        private bool ExceptSemColuna;
        public DataTableMapper()
        {
            ExceptColunaNaoEncontrada = true;
            ExceptSemColuna = true;
        }
        /// <summary>
        /// Converter um DataTable em uma lista de objectos
        /// </summary>
        /// <param name="dt">DataTable a converter em lista.</param>
        /// <returns>The <see cref="List{Class}"/>.</returns>
        public List<Class> DataTableToClass(DataTable dt)
        {
            List<Class> listResultado = new List<Class>();

            foreach (DataRow row in dt.Rows)
            {
                // Deleted rows are skipped because reading their values throws a
                // DeletedRowInaccessibleException.
                if (row.RowState != DataRowState.Deleted)
                {
                    listResultado.Add(RowToClass(row));
                }
            }
            return listResultado;
        }
        /// <summary>
        /// Converter um DataRow para um Objeto
        /// </summary>
        /// <param name="row">DataRow a converter em objeto.</param>
        /// <returns>The <see cref="Class"/>.</returns>
        public Class RowToClass(DataRow row)
        {
            //cria um novo objeto através da instância Activator.CreateInstance (Que ativa um tipo de objeto)          
            Class resultado = new Class();

            //Estamos entrando em toda propriedade do objeto.
            typeof(Class).GetProperties().Where(prop =>
            prop.GetCustomAttributes(typeof(ColumnAttribute), true).Any()).ToList().ForEach(prop =>
            {
                MapColumnValue(prop, row, resultado);

            });
            return resultado;
        }
        /// <summary>
        /// Mapea coluna
        /// </summary>
        /// <param name="prop">propriedade</param>
        /// <param name="row">Row</param>
        /// <param name="resultado">Resultado</param>
        public void MapColumnValue(PropertyInfo prop, DataRow row, Class resultado)
        {
            // Only properties carrying ColumnAttribute reach here, so an empty name means the
            // attribute holds no column name.
            string columnName = GetColumnName(prop.Name);
            if (!string.IsNullOrWhiteSpace(columnName) && row.Table.Columns.Contains(columnName))
            {
                // DBNull leaves the property at its default from new Class().
                if (row[columnName] != DBNull.Value)
                {
                    SetPropValue(prop, row[columnName], resultado); //Define o valor da propriedade
                }
            }
            else
            {
                // An empty column name is never contained in the table, so with the default flags
                // this first branch throws for both a missing column and an empty name.
                if (!row.Table.Columns.Contains(columnName) && ExceptColunaNaoEncontrada)
                    throw new MissingFieldException($"Campo [{columnName}] da propriedade [{prop.Name}] não existe no DataSet.");
                else
                    if (!string.IsNullOrWhiteSpace(columnName) && ExceptSemColuna)
                    throw new MissingFieldException("Propriedade [" + prop.Name + "] sem coluna definida.");
            }
        }

        /// <summary>
        /// GetColumnName
        /// </summary>
        /// <param name="propName">propName</param>
        public string GetColumnName(string propName)
        {
            // Looks the property up again by name; GetProperty would throw AmbiguousMatchException
            // on overloaded names such as indexers.
            var attribute = typeof(Class).GetProperty(propName).GetCustomAttribute(typeof(ColumnAttribute));
            if (attribute != null)
            {
                return ((ColumnAttribute)attribute).NomeColuna;
            }
            return "";
        }
        /// <summary>
        /// SetPropValue
        /// </summary>
        /// <param name="prop">prop</param>
        /// <param name="value">value</param>
        /// <param name="resultado">resultado</param>
        public void SetPropValue(PropertyInfo prop, object value, Class resultado)
        {
            // The value goes through its string form, so conversion depends on ToString and the
            // current culture for dates and decimals.
            Conexao.GetInstance().MapeiaTipoParaGet(value.ToString(), prop.PropertyType.GetTypeInfo(), out object resultadoInt);
            prop.SetValue(resultado, resultadoInt);
        }
    }
}
