/*
 * Result of saving a check-in: its code and a status block.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Oficina.CheckinOficina;

public class ManterCheckinResponseModel
{
    public int CodigoCheckin { get; set; }
    public RespostaDelphiModel Resposta { get; set; } = new();
}
