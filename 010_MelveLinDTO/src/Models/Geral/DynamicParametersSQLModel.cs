/*
 * Pairs SQL text with Dapper DynamicParameters so both travel together to execution.
 */
using Dapper;

namespace MelveLin.DTO.Models.Geral
{
    public class DynamicParametersSQLModel
    {
        public string Sql { get; set; }
        public DynamicParameters Valores { get; set; }
    }
}
