/*
 * Sales-volume chart with separate date lists for external and internal sales and one identifier
 * list.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class GraficoVolumeVendasAutoService
    {
        public EstruturaGrafico VolumeDeVendas { get; set; }

        public List<DateTime> ListaDataVendasExternas { get; set; }
        public List<DateTime> ListaDataVendasInternas { get; set; }
        public List<string> ListaId { get; set; }
    }
}
