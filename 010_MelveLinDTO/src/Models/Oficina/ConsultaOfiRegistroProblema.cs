/*
 * Filter for searching workshop problem records: company is required, while code, description,
 * location, service model and situation may be left null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class ConsultaOfiRegistroProblema
{
    [Required]
    public int Empresa { get; set; }

    public int? Codigo { get; set; }

    public string? Descricao { get; set; }

    public int? Localizacao { get; set; }

    public string? ModeloServico { get; set; }

    public int? Situacao { get; set; }
}
