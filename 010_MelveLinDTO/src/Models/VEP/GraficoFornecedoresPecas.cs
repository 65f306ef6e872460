/*
 * Parts-supplier line chart with the dates of its points and the identifiers of its lines.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System;
using System.Collections.Generic;


namespace MelveLin.DTO.Models.VEP
{
    public class GraficoFornecedoresPecas
    {
        public EstruturaGrafico FornecedoresPecas { get; set; }

        public List<DateTime> ListaDataFornecedoresPecas { get; set; }
        
        public List<string> ListIdLinhas { get; set; }
    }
}
