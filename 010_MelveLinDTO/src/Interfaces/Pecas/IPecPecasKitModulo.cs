/*
 * Declares kit-part access: listing a kit's stock parts for a company, and a boolean check that an
 * item belongs to a kit. The check takes the kit code as a long, while the listing takes an int.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Pecas;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecPecasKitModulo
    {
        List<PecPecasKitPecItemEstoqueRequest> ListasPecasKit(int Empresa, int Kit, IDbTransaction transaction = null);

        bool ExistePecaKit(int empresa, long kit, int itemEstoque);
    }
}
