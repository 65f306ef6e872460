/*
 * Monthly average-ticket series by channel, phone parts, counter service and external seller, each
 * created as an empty list.
 */
using System.Collections.Generic;


namespace MelveLin.DTO.Models.VEP
{
    public class TicketMedioPorForcaDeVendas
    {
        public List<VendaMensalModel> MedioTelePecas { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> MedioBalcaoAtendimento { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> MedioVendedorExterno { get; set; } = new List<VendaMensalModel>();
    }
}
