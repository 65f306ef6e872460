/*
 * Loaded check-in plus status block; both are created on construction, so neither starts null.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Oficina.CheckinOficina;

public class RespostaCarregarCheckinVWModel
{
    public RespostaDelphiModel Resposta { get; set; } = new();
    public CheckinVWModel Checkin { get; set; } = new();
}
