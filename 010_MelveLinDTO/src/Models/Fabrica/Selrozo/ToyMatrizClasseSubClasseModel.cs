/*
 * Defines the demand and frequency band of one classeSubClasse code for an empresa and revenda.
 * Validation limits each bound to 0 through 99999.99 with at most two decimals, and a copy
 * constructor duplicates a row.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class ToyMatrizClasseSubClasseModel
{
    [Key]
    public int empresa { get; set; }

    [Key]
    public int revenda { get; set; }

    /// <summary>
    /// This key part must be one or two characters. An empty string fails MinimumLength 1.
    /// </summary>
    [Key]
    [StringLength(2, MinimumLength = 1)]
    public string classeSubClasse { get; set; }

    /// <summary>
    /// The regex is tested against the decimal's string form, so 12.5 passes and 12.345 fails on
    /// its three decimals. Range then rejects anything above 99999.99.
    /// </summary>
    [Required]
    [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = "Valor inválido, informar no maximo 2 casas decimais.")]
    [Range(0, 99999.99, ErrorMessage = "Valor inválido, informar no maximo 99999.99")]
    public decimal demandaInicial { get; set; }

    [Required]
    [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = "Valor inválido, informar no maximo 2 casas decimais.")]
    [Range(0, 99999.99, ErrorMessage = "Valor inválido, informar no maximo 99999.99")]
    public decimal demandaFinal { get; set; }

    [Required]
    [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = "Valor inválido, informar no maximo 2 casas decimais.")]
    [Range(0, 99999.99, ErrorMessage = "Valor inválido, informar no maximo 99999.99")]
    public decimal frequenciaInicial { get; set; }

    [Required]
    [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = "Valor inválido, informar no maximo 2 casas decimais.")]
    [Range(0, 99999.99, ErrorMessage = "Valor inválido, informar no maximo 99999.99")]
    public decimal frequenciaFinal { get; set; }

    public ToyMatrizClasseSubClasseModel() { }

    /// <summary>
    /// Copies all seven properties. Nothing here checks that an initial bound is below its final
    /// bound.
    /// </summary>
    public ToyMatrizClasseSubClasseModel(ToyMatrizClasseSubClasseModel toyMatrizClasseSubClasse)
    {
        this.empresa = toyMatrizClasseSubClasse.empresa;
        this.revenda = toyMatrizClasseSubClasse.revenda;
        this.classeSubClasse = toyMatrizClasseSubClasse.classeSubClasse;
        this.demandaInicial = toyMatrizClasseSubClasse.demandaInicial;
        this.demandaFinal = toyMatrizClasseSubClasse.demandaFinal;
        this.frequenciaInicial = toyMatrizClasseSubClasse.frequenciaInicial;
        this.frequenciaFinal = toyMatrizClasseSubClasse.frequenciaFinal;
    }
}
