/*
 * Defines the JSON contracts for the cost simulation models in the Oficina namespace. They cover a
 * simulated hourly value per nivel, per-nivel sold and simulated figures, summary card totals,
 * month-by-month series and a request-type filter. Every property has an explicit JsonProperty
 * name, so the quoted keys are the wire contract and the C# names can change without affecting it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    /// <summary>
    /// The simulated rate uses the key valorHoraSimular here, while
    /// RennotiaSimuladorCustosPorNivelModel uses valorHoraSimulado for a property of the same C#
    /// name, so both keys must stay as written.
    /// </summary>
    public class RennotiaSimuladorCustosValorHoraSimularModel
    {
        [JsonProperty("nivel")]
        public string Nivel { get; set; }

        [JsonProperty("valorHoraSimular")]
        public double ValorHoraSimulado { get; set; }
    }

    public class RennotiaSimuladorCustosPorNivelModel
    {
        [JsonProperty("nivel")]
        public string Nivel { get; set; }

        [JsonProperty("valorServico")]
        public double ValorServico { get; set; }

        [JsonProperty("horaVendida")]
        public double HoraVendida { get; set; }

        [JsonProperty("valorHora")]
        public double ValorHora { get; set; }

        [JsonProperty("shareHoraVendida")]
        public double ShareHoraVendida { get; set; }

        [JsonProperty("valorHoraSimulado")]
        public double ValorHoraSimulado { get; set; }

        [JsonProperty("valorSimulado")]
        public double ValorSimulado { get; set; }

        [JsonProperty("crescimento")]
        public double Crescimento { get; set; }
    }

    public class RennotiaSimuladorCustosTotalizadoresCardsModel
    {
        [JsonProperty("totalServicoVendido")]
        public double TotalServicoVendido { get; set; }
        
        /// <summary>
        /// The C# name is singular but the JSON key is the plural totalServicosSimulado, and that
        /// key is what must be sent and read.
        /// </summary>
        [JsonProperty("totalServicosSimulado")]
        public double TotalServicoSimulado { get; set; }
        
        /// <summary>
        /// Fixed slots nivel1 to nivel4 hold one number each, so a fifth nivel would need a new
        /// property, unlike RennotiaSimuladorCustosPorNivelModel, which carries nivel as a string.
        /// </summary>
        [JsonProperty("nivel1")]
        public double Nivel1 { get; set; }
        
        [JsonProperty("nivel2")]
        public double Nivel2 { get; set; }
        
        [JsonProperty("nivel3")]
        public double Nivel3 { get; set; }
        
        [JsonProperty("nivel4")]
        public double Nivel4 { get; set; }
        
        [JsonProperty("crescimento")]
        public double Crescimento { get; set; }

        [JsonProperty("crescimentoTotal")]
        public double CrescimentoTotal { get; set; }

        [JsonProperty("mediaHoraVendida")]
        public double MediaHoraVendida { get; set; }

        [JsonProperty("mediaHoraSimulada")]
        public double MediaHoraSimulada { get; set; }
    }

    public class RennotiaSimuladorCustosCrecimentoMensalModel
    {
        [JsonProperty("mes")]
        public string Mes { get; set; }

        [JsonProperty("valor")]
        public double Valor { get; set; }
    }

    /// <summary>
    /// Inherits mes and valor and adds a nullable valorComparativo, so a month without a comparison
    /// value can hold null instead of 0; Json.NET writes it as null under default settings.
    /// </summary>
    public class RennotiaSimuladorCustosComparativoMensalModel : RennotiaSimuladorCustosCrecimentoMensalModel
    {
        [JsonProperty("valorComparativo")]
        public double? ValorComparativo { get; set; }
    }

    public class FiltroTipoSolicitacao
    {
        /// <summary>
        /// This property is keyed oficinaSimuladorServico, and FiltroAvancadoSimuladorCusto uses
        /// the same key for the whole object, so the JSON nests as {"oficinaSimuladorServico":
        /// {"oficinaSimuladorServico": value}}.
        /// </summary>
        [JsonProperty("oficinaSimuladorServico")]
        public TiposSolicitacoes TipoSolicitacao { get; set; }
    }

    public class TipoSolicitacaoInfoModel
    {
        [JsonProperty("index")]
        public int Index { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Adds the simulator filter to the shared fields of GerencialFiltroPadraoModel.
    /// </summary>
    public class FiltroAvancadoSimuladorCusto : GerencialFiltroPadraoModel
    {
        [JsonProperty("oficinaSimuladorServico")]
        public FiltroTipoSolicitacao OficinaSimuladorServico { get; set; }
    }
}
