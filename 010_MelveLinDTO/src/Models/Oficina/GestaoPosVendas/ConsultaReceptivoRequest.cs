/*
 * Search criteria: Empresa and Revenda, whose Required passes for any int, then eight nullable
 * filters. A null filter means that criterion was not given.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.GestaoPosVendas;
public class ConsultaReceptivoRequest
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    public string? Nome { get; set; }
    public string? Placa { get; set; }
    public string? Chassi { get; set; }
    public long? Contato { get; set; }
    public string? Email { get; set; }
    public long? Telefone { get; set; }
    public string? CpfCnpj { get; set; }
    public long? Codigo { get; set; }
}
