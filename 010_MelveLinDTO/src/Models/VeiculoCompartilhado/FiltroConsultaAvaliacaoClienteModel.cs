/*
 * Defines request bodies for evaluation lookups and client lookups. Each body is paired with a
 * Swashbuckle IExamplesProvider that supplies a sample for the API docs, and each GetExamples call
 * builds a fresh instance with a target-typed new().
 */
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class BuscaAvaliacaoClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
        public int? Cliente { get; set; }
    }

    public class BuscaAvaliacaoClienteModelExample : IExamplesProvider<BuscaAvaliacaoClienteModel>
    {
        /// <summary>
        /// Cliente is left out, so this sample carries null for it.
        /// </summary>
        public BuscaAvaliacaoClienteModel GetExamples() => new()
        {
            Empresa = 1,
            Revenda = 1,
            Ficha = 130160,
        };
    }

    public class FiltroConsultaClienteModel
    {
        public int Empresa { get; set; }
        public int Cliente { get; set; }
    }

    public class FiltroConsultaClienteModelExample : IExamplesProvider<FiltroConsultaClienteModel>
    {
        public FiltroConsultaClienteModel GetExamples() => new()
        {
            Empresa = 1,
            Cliente = 1735,
        };
    }
}
