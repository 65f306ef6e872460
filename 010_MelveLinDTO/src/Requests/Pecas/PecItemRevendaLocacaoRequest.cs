/*
 * Carries the Locacao parts for one ItemEstoque in an Empresa and Revenda, with the text parts
 * capped in length and the numeric parts bounded.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas;

public class PecItemRevendaLocacaoRequest
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public int ItemEstoque { get; set; }
    
    [MaxLength(2)]
    public string? LocacaoZona { get; set; }

    /// <summary>
    /// A plain int, so an omitted rua is 0, which the range 0 to 99 accepts, while 100 fails with
    /// this message.
    /// </summary>
    [Range(0,99,ErrorMessage = "Rua deve ser informado de 0 a 99")]
    public int LocacaoRua { get; set; }

    [Range(0,999,ErrorMessage = "Estante deve ser informado de 0 a 999")]
    public int LocacaoEstante { get; set; }

    [MaxLength(3)]
    public string? LocacaoPrateleira { get; set; }

    [Range(0,999,ErrorMessage = "Numero deve ser informado de 0 a 999")]
    public int LocacaoNumero { get; set; }
}
