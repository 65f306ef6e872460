using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Reflection;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// An INSERT built field by field (the desktop system's TInsert): AddCampo keeps the columns in
    /// the order given, and CNPUtils.MontaSQLInsert turns them into the statement's text with each
    /// value written as a literal of the database named in the constructor.
    /// </summary>
    public class Insert
    {
        private readonly List<KeyValuePair<string, object>> campos = new List<KeyValuePair<string, object>>();

        public Insert(string tabela, string bancoDados)
        {
            Tabela = tabela;
            BancoDados = bancoDados;
        }

        public string Tabela { get; }

        public string BancoDados { get; }

        public IReadOnlyList<KeyValuePair<string, object>> Campos => campos;

        /// <summary>
        /// Adds a column and its value; the column name is kept as given.
        /// </summary>
        public void AddCampo(string campo, object valor)
        {
            campos.Add(new KeyValuePair<string, object>(campo, valor));
        }
    }

    public static partial class CNPUtils
    {
        #region MontaSQLInsert / MontaSQLUpdate

        /// <summary>
        /// The INSERT of the fields added to the builder: insert into TABELA (A, B) values (1, 'x').
        /// </summary>
        public static string MontaSQLInsert(Insert insert)
        {
            if (insert == null || insert.Campos.Count == 0)
                throw new ArgumentException("Nenhum campo informado para o insert.", nameof(insert));

            var colunas = string.Join(", ", insert.Campos.Select(c => c.Key));
            var valores = string.Join(", ", insert.Campos.Select(c => ValorSQL(c.Value, insert.BancoDados)));

            return "insert into " + insert.Tabela + " (" + colunas + ") values (" + valores + ")";
        }

        /// <summary>
        /// The INSERT of every mapped property of the model (see ColunasDoModelo). With
        /// parametrizado each value is the parameter :Propriedade, bound from the same model;
        /// otherwise the values are written as literals of the database in conexao.dat (null as
        /// null).
        /// </summary>
        public static string MontaSQLInsert(object model, string tabela, bool parametrizado = false)
        {
            var colunas = ColunasDoModelo(model);
            if (colunas.Count == 0)
                throw new ArgumentException("O modelo não tem campos para o insert em " + tabela + ".", nameof(model));

            var banco = parametrizado ? null : BancoAtual();
            var valores = colunas.Select(c => parametrizado ? ":" + c.Propriedade.Name : ValorSQL(c.Propriedade.GetValue(model), banco));

            return "insert into " + tabela + " (" + string.Join(", ", colunas.Select(c => c.Coluna)) + ") values (" + string.Join(", ", valores) + ")";
        }

        /// <summary>
        /// The UPDATE ... SET of the mapped properties of the model that hold a value (null ones are
        /// left as they are), without WHERE: the caller appends it. With parametrizado each value
        /// is :Propriedade. When no property holds a value the result is empty, and nothing is to
        /// be updated.
        /// </summary>
        public static string MontaSQLUpdate(object model, string tabela, bool parametrizado = false)
        {
            var colunas = ColunasDoModelo(model).Where(c => c.Propriedade.GetValue(model) != null).ToList();
            if (colunas.Count == 0)
                return string.Empty;

            var banco = parametrizado ? null : BancoAtual();
            var atribuicoes = colunas.Select(c => c.Coluna + " = " + (parametrizado ? ":" + c.Propriedade.Name : ValorSQL(c.Propriedade.GetValue(model), banco)));

            return "update " + tabela + " set " + string.Join(", ", atribuicoes);
        }

        /// <summary>
        /// The readable public properties of the model that map to a column, in declaration order:
        /// the column is the name in [Column] (DataAnnotations), MelveLin.Utils.Column or
        /// ColumnBeltaro, or else the property's own name (anonymous objects); [NotMapped]
        /// properties and non-scalar ones (lists, nested models) are left out.
        /// </summary>
        private static List<(PropertyInfo Propriedade, string Coluna)> ColunasDoModelo(object model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            var lista = new List<(PropertyInfo, string)>();
            foreach (var propriedade in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!propriedade.CanRead || propriedade.GetIndexParameters().Length > 0)
                    continue;
                if (propriedade.GetCustomAttribute<NotMappedAttribute>() != null)
                    continue;
                if (!TipoEscalar(propriedade.PropertyType))
                    continue;

                var coluna = propriedade.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>()?.Name
                             ?? propriedade.GetCustomAttribute<MelveLin.Utils.ColumnAttribute>()?.NomeColuna
                             ?? propriedade.GetCustomAttribute<ColumnBeltaro>()?.Value
                             ?? propriedade.Name;

                lista.Add((propriedade, coluna));
            }

            return lista;
        }

        private static bool TipoEscalar(Type tipo)
        {
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            return tipo.IsPrimitive || tipo.IsEnum || tipo == typeof(string) || tipo == typeof(decimal) || tipo == typeof(DateTime);
        }

        /// <summary>
        /// A value as a SQL literal of the given database: texts and characters between quotes
        /// (quotes doubled), numbers with a dot, dates by DataHoraPSql, booleans as 'S'/'N', enums
        /// by their number, null as null.
        /// </summary>
        public static string ValorSQL(object valor, string bancoDados)
        {
            switch (valor)
            {
                case null:
                case DBNull _:
                    return "null";
                case string texto:
                    return "'" + texto.Replace("'", "''") + "'";
                case char caracter:
                    return caracter == '\0' ? "null" : "'" + caracter.ToString().Replace("'", "''") + "'";
                case DateTime data:
                    return DataHoraPSql(data, bancoDados ?? BancoAtual());
                case bool logico:
                    return logico ? "'S'" : "'N'";
                case Enum enumerado:
                    return Convert.ToInt64(enumerado, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case IFormattable numero:
                    return numero.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return "'" + valor.ToString().Replace("'", "''") + "'";
            }
        }

        #endregion
    }
}
