/*
 * Fills the check-in checklist of an empresa and revenda by forwarding both values to
 * mobileCheckinOficinaModulo.PopulaChecklist; nothing is returned, so a caller sees a failure only
 * as an exception from that call.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Mobile;
using MelveLin.Mobile.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Results.Pecas;
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Application.Mobile.Modulo
{
    public partial class MobileCheckinOficinaApplicationModulo
    {
        public void PopulaChecklist(int pEmpresa, int pRevenda)
        {
            mobileCheckinOficinaModulo.PopulaChecklist(pEmpresa, pRevenda);
        }
    }
}
