/*
 * Customer lookup result: a status block and a customer list, both created on construction so
 * neither starts null.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Oficina.CheckinOficina;

public class BuscarClienteCheckinResponseModel
{
    public RespostaDelphiModel Resposta { get; set; } = new();
    public List<ClienteCheckinModel> Cliente { get; set; } = new();
}
