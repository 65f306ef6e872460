/*
 * Models SQL Server column metadata, and TipoEquivalente turns type name, size, precision, scale
 * and nullability into a C# type name for generated code. The remaining classes carry generation
 * inputs and intermediate data: the chosen namespace, name and SQL text, column and table
 * identifiers with aliases, SQL parameters with their types, and the formatted parameter and route
 * output.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class SelecionaOpcao
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }

    public class GerDbInterpretadorGeracaoCodigoModel
    {
        public int IdColuna { get; set; }
        public string NomeColuna { get; set; }
        public string NomeTipoDeDados { get; set; }
        public int Tamanho { get; set; }
        public int Precisao { get; set; }
        public int Escala { get; set; }
        public bool AceitaNulo { get; set; }
        public bool ChavePrimaria { get; set; }
        public string Tabela { get; set; }

        /// <summary>
        /// Recomputed from the current fields on every read; nothing is cached.
        /// </summary>
        public string TipoEquivalente
        {
            get
            {
                return ObterTipoEquivalente();
            }
        }

        private string ObterTipoEquivalente()
        {
            // A nullable column adds '?', while a non-null one adds a space that the later Trim
            // strips, so bigint not null gives "long " and then "long".
            char cVarAnulavel = (AceitaNulo ? '?' : ' ');

            // ToLower makes the match case-insensitive, and a null NomeTipoDeDados throws here.
            switch (NomeTipoDeDados.ToLower())
            {
                case "bigint":
                    return $"long{cVarAnulavel}".Trim();
                // Array types get no '?' marker whatever AceitaNulo holds.
                case "binary":
                case "timestamp":
                case "image":
                case "varbinary":
                    return $"byte[]";
                case "bit":
                    return $"bool{cVarAnulavel}".Trim();
                // Length 0 or 1 maps to char, so char(1) becomes char or char?; longer or unbounded
                // (-1) columns become string with no nullable marker.
                case "char":
                case "varchar":
                case "nchar":
                case "nvarchar":
                    if (Tamanho >= 0 && Tamanho <= 1)
                        return $"char{cVarAnulavel}".Trim();
                    else
                        return $"string";
                case "datetime2":
                case "date":
                case "time":
                case "datetime":
                case "smalldatetime":
                case "datetimeoffset":
                    return $"DateTime{cVarAnulavel}".Trim();
                case "money":
                case "decimal":
                case "smallmoney":
                    return $"decimal{cVarAnulavel}".Trim();
                case "float":
                    return $"double{cVarAnulavel}".Trim();
                case "int":
                    return $"int{cVarAnulavel}".Trim();
                // With scale 0, precision decides: numeric(9,0) becomes int and numeric(12,0)
                // becomes long. With a scale, precision plus scale picks the type: numeric(10,2)
                // sums to 12 and becomes double, while numeric(14,4) sums to 18 and becomes
                // decimal.
                case "numeric":
                    if (Escala == 0)
                    {
                        if (Precisao < 10)
                            return $"int{cVarAnulavel}".Trim();
                        else
                            return $"long{cVarAnulavel}".Trim();
                    }
                    else
                    {
                        if ((Precisao + Escala) < 15)
                            return $"double{cVarAnulavel}".Trim();
                        else
                            return $"decimal{cVarAnulavel}".Trim();
                    }
                case "real":
                    return $"float{cVarAnulavel}".Trim();
                case "smallint":
                    return $"short{cVarAnulavel}".Trim();
                case "tinyint":
                    return $"byte{cVarAnulavel}".Trim();
                // An unmatched type returns a message text in place of a type, keeping the
                // original casing, for example "Tipo não documentado: xml".
                default:
                    return "Tipo não documentado: " + NomeTipoDeDados;
            }
        }
    }

    public class GerSQLGeracaoCodigoModel
    {
        public string NamespaceDesejado { get; set; }
        public string NomeEscolhido { get; set; }
        public string SQL { get; set; }
    }

    public class InformacoesColunas
    {
        public string Coluna { get; set; }
        public string IdentificadorColuna { get; set; }
        public string Tabela { get; set; }
    }

    public class InformacoesTabela
    {
        public string Tabela { get; set; }
        public string Alias { get; set; }
    }

    public class ParametrosSQL
    {
        public string Coluna { get; set; }
        public string Parametro { get; set; }
        public string Tabela { get; set; }
        public string Tipo { get; set; }
    }

    /// <summary>
    /// Holds the generated parameter list text, its types text, the route text and the parameters
    /// as separate strings.
    /// </summary>
    public class RetornoParametroFormato
    {
        public string Parametros { get; set; }
        public string ParametrosTipos { get; set; }
        public string Route { get; set; }
        public List<string> ListaParametros { get; set; }
    }
}
