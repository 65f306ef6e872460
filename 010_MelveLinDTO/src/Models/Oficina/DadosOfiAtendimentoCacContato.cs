/*
 * Holds a Cliente between 0 and 99999999, a Placa of at most 7 characters and an optional
 * DtaTermino.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class DadosOfiAtendimentoCacContato
{
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    public int Cliente { get; set; }

    [MaxLength(7)]
    public string? Placa { get; set; }

    public DateTime? DtaTermino { get; set; }

}
