/*
 * Carries a Vendedor linked to a Contato in an Empresa and Revenda, with each number bounded by
 * Range and an optional Nome of up to 50 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas;

public class VendedorAgregadoRequest
{
    [Range(0, 999999)]
    public int Empresa { get; set; }
    
    [Range(0, 99)]
    public int Revenda { get; set; }
    
    [Range(0, 9999999999)]
    public int Contato { get; set; }
    
    [Range(0, 99999999)]
    public int Vendedor { get; set; }
    
    [MaxLength(50)]
    public string? Nome { get; set; }
}
