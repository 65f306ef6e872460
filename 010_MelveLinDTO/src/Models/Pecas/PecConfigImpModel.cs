/*
 * Holds one printer configuration for an empresa and revenda: an impressora code and paired
 * Ini/Fim values for zona, rua, estante, prateleira and numero.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecConfigImpModel
{
    [Required]
    public int empresa { get; set; }
    public int revenda { get; set; }
    public int configuracao { get; set; }
    public int impressora { get; set; }
    /// <summary>
    /// The zona, rua and prateleira pairs are nullable strings, while the estante and numero pairs
    /// are ints that stay 0 when not set.
    /// </summary>
    public string? zonaIni { get; set; } 
    public string? zonaFim { get; set; } 
    public string? ruaIni { get; set; }
    public string? ruaFim { get; set; }
    public int estanteIni { get; set; }
    public int estanteFim { get; set; }
    public string? prateleiraIni { get; set; }
    public string? prateleiraFim { get; set; }
    public int numeroIni { get; set; }
    public int numeroFim { get; set; }
}  
