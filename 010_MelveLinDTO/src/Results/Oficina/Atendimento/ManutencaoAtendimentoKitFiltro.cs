using MelveLin.Utils;
using MelveLin.Utils.Model.Paginacao;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    /// <summary>
    /// Has no members, so binding it filters nothing.
    /// </summary>
    public class ManutencaoAtendimentoKitFiltro 
    {
    }
}
