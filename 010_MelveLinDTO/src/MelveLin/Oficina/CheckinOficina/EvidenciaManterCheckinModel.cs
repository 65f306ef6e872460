/*
 * Evidence entry for saving a check-in, adding an optional IdItemCheckin link.
 */
using MelveLin.DTO.Models.Mobile;

namespace MelveLin.Oficina.CheckinOficina;

public class EvidenciaManterCheckinModel : EvidenciaVWModel
{
    public string? IdItemCheckin { get; set; }
}
