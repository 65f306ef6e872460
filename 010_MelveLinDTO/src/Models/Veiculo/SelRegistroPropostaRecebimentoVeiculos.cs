/*
 * Selection filter with company and dealer required, a proposal number that defaults to 0, and the
 * selected items held as one string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class SelRegistroPropostaRecebimentoVeiculos
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    public int Proposta { get; set; }

    public string Selecionados { get; set; }
}
