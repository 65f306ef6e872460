/*
 * Groups parts, services and service order numbers as auxiliary lists; none of them is created
 * here.
 */
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class MesclagemAux
    {
        public List<PecasAux> PecasAux { get; set; }
        public List<Servicos> ServicosAux { get; set; }
        public List<OrdemServicoAux> NroOsAux { get; set; }
    }
}
