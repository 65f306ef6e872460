/*
 * Chassis listing with optional company and dealership. Range lets null through, so a null Empresa
 * passes but 0 fails, and Revenda must fall between 1 and 99.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarLocacoesRequest
{
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int? Empresa { get; set; }

    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int? Revenda { get; set; }

    [Required]
    public string Chassi { get; set; }

    [Required]
    public bool ExibirMovimentoGeral { get; set; }
}
