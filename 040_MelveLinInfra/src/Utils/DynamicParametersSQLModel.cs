using Dapper;

namespace MelveLin.Infra.Utils
{
    /// <summary>
    /// A piece of SQL condition (":name" markers) together with the parameters that fill it.
    /// </summary>
    public class DynamicParametersSQLModel
    {
        public string Sql { get; set; }

        public DynamicParameters Valores { get; set; }
    }
}
