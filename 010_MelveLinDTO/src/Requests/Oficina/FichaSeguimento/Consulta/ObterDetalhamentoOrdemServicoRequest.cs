/*
 * Finds one service order by company, dealership and NroOs; Empresa must be 1–999999 and Revenda
 * 1–99, while NroOs has no range.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ObterDetalhamentoOrdemServicoRequest
{
    [Required]
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Revenda { get; set; }

    [Required]
    public int NroOs { get; set; }
}
