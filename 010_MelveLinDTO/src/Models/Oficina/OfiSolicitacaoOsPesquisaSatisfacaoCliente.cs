/*
 * Optional fields for a satisfaction survey. MaxLength limits the two codes to 2 and 4 characters,
 * and null passes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiSolicitacaoOsPesquisaSatisfacaoCliente
{
    [MaxLength(2)]
    public string? TipoServicoOs { get; set; }
    
    [MaxLength(4)]
    public string? TipoServicoRennotia { get; set; }
    
    public decimal? ValPeca { get; set; }
    
    public decimal? ValServico { get; set; }
}
