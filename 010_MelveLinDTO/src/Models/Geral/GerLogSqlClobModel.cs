/*
 * Holds Sql text with its Id, IdLogSql and execution time.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogSqlClobModel
    {
        public DateTime DtaExec { get; set; }
        public int Id { get; set; }
        public string Sql { get; set; }
        public int IdLogSql { get; set; }
    }
}
