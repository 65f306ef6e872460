/*
 * Monthly revenue series split by sales channel, phone parts sales, counter service and external
 * seller, each list created empty so values can be added without null checks.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class FaturamentoPorForcaDeVendasBalcao
    {
        public List<VendaMensalModel> FaturamentoTelepecas { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> FaturamentoAtendimentoBalcao { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> FaturamentoVendedorExterno { get; set; } = new List<VendaMensalModel>();
    }
}
