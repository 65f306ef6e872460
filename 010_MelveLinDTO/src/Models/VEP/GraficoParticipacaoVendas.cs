/*
 * Sales share as two charts, last twelve months and current, each with its own list of
 * identifiers.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class GraficoParticipacaoVendas
    {
        public EstruturaGrafico VendasUltimosDozeMeses { get; set; }
        public EstruturaGrafico VendasAtuais { get; set; }
        public List<string> ListaIdGraficoMeses { get; set; }
        public List<string> ListaIdGraficoAtual { get; set; }
    }
}
