/*
 * Adds optional date bounds to the inherited client and contact fields.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class NegociacaoClienteRequest : VendaExternaPecasModel
    {
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }
}
