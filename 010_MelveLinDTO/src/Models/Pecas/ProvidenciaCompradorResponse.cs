/*
 * Response shapes for ProvidenciaComprador. LegendaProvidenciaModel bundles three legend lists,
 * and each entry pairs a code (Cor, Prv or St) with its Significado. The other classes carry
 * report header names, a status code with its description, and selected OrdensCompra text returned
 * with an optional Contato.
 */
using System.Collections.Generic;

#nullable enable
namespace MelveLin.DTO.Models.Pecas
{
    public class LegendaProvidenciaModel
    {
        /// <summary>
        /// All three lists are nullable and start null, so a consumer must check each list before
        /// iterating.
        /// </summary>
        public List<CorProvidenciaModel>? CorProvidencia { get; set; }
        public List<PrvProvidenciaModel>? PrvProvidencia { get; set; }
        public List<StProvidenciaModel>? StProvidencia { get; set; }
    }

    public class CorProvidenciaModel
    {
        public string? Cor { get; set; }
        public string? Significado { get; set; }
    }

    public class PrvProvidenciaModel
    {
        public string? Prv { get; set; }
        public string? Significado { get; set; }
    }

    public class StProvidenciaModel
    {
        public string? St { get; set; }
        public string? Significado { get; set; }
    }

    public class RelatorioDadosGeralModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? NomeFantasia { get; set; }
        public string? NomeUsuario { get; set; }
    }

    public class StatusProvidenciaModel
    {
        public int StatusProvidencia { get; set; }
        public string? DesStatus { get; set; }
    }

    public class ResponsePedidoProvidenciaModel
    {
        public string? OrdensCompraSelecionadas { get; set; }
        public string? RetornoTipoPedidoSelrozo { get; set; }
        public long? Contato { get; set; }
    }
}
