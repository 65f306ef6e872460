/*
 * Declares kit-service access: listing the services of a kit for a company, and a boolean check
 * that one service belongs to a kit.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Pecas;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecKitServicoModulo
    {
        List<PecServicosKitRequest> GetServicosKit(int Empresa, int Kit, IDbTransaction transaction = null);

        bool ExisteKitServico(int empresa, int kit, int servico);
    }
}
