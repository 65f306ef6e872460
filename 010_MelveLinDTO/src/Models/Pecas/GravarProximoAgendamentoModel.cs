/*
 * Holds the input for scheduling a client's next contact; Required on its int, DateTime and bool
 * members never fails, since value types are never null.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class GravarProximoAgendamentoModel : DadosIdentificacaoAtendimentoModel
{
    [Required]
    public int Cliente { get; set; }
    public string Observacao { get; set; }
    [Required]
    public DateTime DataAgendamento { get; set; }
    [Required]
    public bool FecharContato { get; set; }
}
