/*
 * Lists the services done on a chassis, with optional company, dealership and order filters and
 * two display switches.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarServicosRealizadosRequest
{
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int? Empresa { get; set; }

    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int? Revenda { get; set; }

    [Required]
    public string Chassi { get; set; }

    [Required]
    public bool ExibirMovimentoGeral { get; set; }

    [Required]
    public bool ExibirServicosGeral { get; set; }

    /// <summary>
    /// NroOs is optional, but when it is given it must be 1 to 9999999, so 10000000 fails while
    /// null passes.
    /// </summary>
    [Range(1, 9999999, ErrorMessage = "Informe um valor entre 1 e 9999999")]
    public int? NroOs { get; set; }
}
