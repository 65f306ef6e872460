/*
 * Selection filter with company and dealer required, an optional new/used character, and the
 * selected items held as one string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class SelRegistroVeiculoCondicaoPagamentoModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    public char? NovoUsado { get; set; }

    public string Selecionados { get; set; }
}
