/*
 * Monthly counter series for targets, performances and actual sales, each created as an empty
 * list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class VendasBalcaoObjetivoVsRealizado
    {
        public List<VendaMensalModel> Objetivos { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> Performances { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> Realizados { get; set; } = new List<VendaMensalModel>();
    }
}
