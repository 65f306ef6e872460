/*
 * Records an executed SQL statement by guid, together with its execution time.
 */
namespace MelveLin.DTO.Models.Updates;

public class GerSqlExecutadoModel
{
    public string GuidSql { get; set; } = null!;
    public string SqlExecutado { get; set; } = null!;
    
    public DateTime DtaExecucao { get; set; }
}
