/*
 * Identifies a service order by company, dealership, number and one-character type.
 */
namespace MelveLin.DTO.Requests.Oficina;
public class BuscaTipoTransacaoRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int NroOS { get; set; }
    public char TipoOS { get; set; }
}
