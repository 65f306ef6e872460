/*
 * Records a SQL statement by guid, together with its execution time and error text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Updates;

public class GerSqlExecutadoErroModel
{
    public string GuidSql { get; set; }
    
    public string SqlExecutado { get; set; }
    
    public DateTime DtaExecucao { get; set; }
    
    public string Erro { get; set; }
}
