/*
 * Request naming one problem record by company, code, description, location, service model and
 * situation; every field is required, so validation rejects a null or empty string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;
public class ObterOfiRegistroProblemaRequestModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Codigo { get; set; }

    [Required]
    public string Descricao { get; set; } = null!;

    [Required]
    public int Localizacao { get; set; }

    [Required]
    public string ModeloServico { get; set; } = null!;

    [Required]
    public int Situacao { get; set; }
}
