/*
 * Gross profit as twelve-month and current-month charts, each with its own identifier list.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System.Collections.Generic;


namespace MelveLin.DTO.Models.VEP
{
    public class GraficosLucroBruto
    {
        public EstruturaGrafico LucroBrutoDozeMeses { get; set; }

        public EstruturaGrafico LucroBrutoAtual { get; set; }

        public List<string> ListaIdDozeMeses { get; set; }
        
        public List<string> ListaIdMesAtual { get; set; }
    }
}
