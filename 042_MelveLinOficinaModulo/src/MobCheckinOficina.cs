/*
 * Finds the service order linked to a mobile check-in by joining check-ins to service orders,
 * returning both numbers through the shared connection instance.
 */
using System;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;

using Dapper;

namespace MelveLin.Oficina.Modulo
{
    public class MobCheckinOficina
    {
        public MobCheckinOrdemServico ObterOrdemServicoPeloCheckin(int Empresa, int Revenda, int NroCheckin)
        {
            try
            {
                // Rows match on EMPRESA, REVENDA and CONTATO, not on the check-in number, so any
                // order with the same contact qualifies.
                string cmd =
                    $@"      select MC.NRO_CHECKIN NroCheckin, OOS.NRO_OS NroOs
                                      from MOB_CHECKIN MC
                                     inner join OFI_ORDEM_SERVICO OOS on (MC.EMPRESA = OOS.EMPRESA and
                                                                         MC.REVENDA = OOS.REVENDA and
                                                                         MC.CONTATO = OOS.CONTATO)
                                     where MC.EMPRESA = {Empresa}
                                       and MC.REVENDA = {Revenda}
                                       and MC.NRO_CHECKIN = {NroCheckin}";
                return Conexao.GetInstance().Obter<MobCheckinOrdemServico>(cmd, true);
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception with only the message, dropping the
                // original type and inner exception.
                throw new Exception(ex.Message);
            }
        }
    }
}
