/*
 * Empty filter class for kit maintenance; it declares no filter fields.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoKitFiltro 
    {
    }
}
