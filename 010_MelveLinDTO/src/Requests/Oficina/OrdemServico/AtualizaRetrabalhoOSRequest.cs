/*
 * Update for a service order's OsRetrabalho flag. NroOS and the flag are nullable, while the
 * origin order and service are passed as strings.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;

namespace MelveLin.DTO.Requests.Oficina.OrdemServico;

public class AtualizaRetrabalhoOSRequest {

    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long? NroOS { get; set; }
    public char? OsRetrabalho { get; set; }
    public string OsOrigem { get; set; }
    public string ServicoOrigem { get; set; }
}
