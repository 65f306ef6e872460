/*
 * Defines request bodies for plate-based evaluation searches and plate lookups. Each body is
 * paired with a Swashbuckle IExamplesProvider whose GetExamples returns a new sample instance for
 * the API docs.
 */
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class BuscaAvaliacaoPlacaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
        public int Cliente { get; set; }
        public string Placa { get; set; }
    }

    public class BuscaAvaliacaoPlacaModelExample : IExamplesProvider<BuscaAvaliacaoPlacaModel>
    {
        /// <summary>
        /// Ficha and Cliente are left out, so the sample carries their int default of 0 beside
        /// Placa "ABC1234".
        /// </summary>
        public BuscaAvaliacaoPlacaModel GetExamples() => new()
        {
            Empresa = 1,
            Revenda = 1,
            Placa = "ABC1234",
        };
    }

    public class FiltroConsultaPlacaModel
    {
        public int Empresa { get; set; }
        public string Placa { get; set; }
    }

    public class FiltroConsultaPlacaModelExample : IExamplesProvider<FiltroConsultaPlacaModel>
    {
        public FiltroConsultaPlacaModel GetExamples() => new()
        {
            Empresa = 1,
            Placa = "ABC1234",
        };
    }
}
