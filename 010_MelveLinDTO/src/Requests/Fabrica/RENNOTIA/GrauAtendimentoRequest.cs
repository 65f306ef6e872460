/*
 * Query filter for Empresa and Revenda that offers both a DataInicio/DataFim range and an AnoMes
 * value, plus three nullable channel flags and detail filters.
 */
using System;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA
{
    public class GrauAtendimentoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public DateTime? DataInicio { get; set; }

        public DateTime? DataFim { get; set; }

        public int? AnoMes { get; set; }

        /// <summary>
        /// bool? has three states, so null stays distinct from an explicit false for each
        /// Considerar flag.
        /// </summary>
        public bool? ConsiderarCanalBalcao { get; set; }

        public bool? ConsiderarCanalTelepeca { get; set; }

        public bool? ConsiderarCanalOficina { get; set; }

        public int? MotivoVendaPerdidaDetalhes { get; set; }

        public string ClasseABCDetalhes { get; set; }

        public string MobilidadeDetalhes { get; set; }
    }
}
