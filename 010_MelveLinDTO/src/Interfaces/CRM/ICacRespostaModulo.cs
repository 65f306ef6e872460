/*
 * Lists the questionnaires tied to one service order number within an empresa and revenda.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces.CRM
{
    public interface ICacRespostaModulo
    {
        List<Questionarios> ListarQuestionariosPorNroOs(int empresa, int revenda, int nroOs);
    }
}
