/*
 * Workshop and counter monthly sales series; the constructor creates both lists empty, so a new
 * instance has no null collections.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class VolumeDeVendaModel
    {
        public VolumeDeVendaModel()
        {
            VendasOficina = new List<VendaMensalModel>();
            VendasBalcao = new List<VendaMensalModel>();
        }

        public List<VendaMensalModel> VendasOficina { get; set; }
        public List<VendaMensalModel> VendasBalcao { get; set; }
    }
}
