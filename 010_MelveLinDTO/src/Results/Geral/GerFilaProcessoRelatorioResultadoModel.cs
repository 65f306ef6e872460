/*
 * Holds one report queue entry: request time, optional execution time and error, a status code
 * with its description, and the report name.
 */
namespace MelveLin.DTO.Results.Geral;

public class GerFilaProcessoRelatorioResultadoModel
{
public int Id { get; set; }
public DateTime DataSolicitacao { get; set; }
public DateTime? DataExecucao { get; set; }
public string Status { get; set; }
public string DescricaoStatus { get; set; }
public string? Erro { get; set; }
public string NomeRelatorio { get; set; }
}
