/*
 * Company and dealership are mandatory ints here, so Required always sees a value and Range does
 * the rejecting: an Empresa of 0 fails, and so does a Revenda of 100.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarOrdemServicoRequest
{
    [Required]
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Revenda { get; set; }

    [Required]
    public string Chassi { get; set; }

    [Required]
    public bool ExibirMovimentoGeral { get; set; }
}
