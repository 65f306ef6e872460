/*
 * Request DTO for saving an orcamento. It extends the header fields of OfiOrcamentoBaseModel with
 * lists of pecas and servicos, each item carrying an Aprovado flag. It also has an optional
 * approving user and per-category nullable flags for UtilizaDescontoAprovadoMaior.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Oficina
{
    public class GravarOrcamentoRequestModel : OfiOrcamentoBaseModel
    {
        /// <summary>
        /// Neither list has an initializer, so both are null unless the sender supplies them.
        /// </summary>
        public List<PecaGravarOrcamentoRequestModel> Pecas { get; set; }
        public List<ServicoGravarOrcamentoRequestModel> Servicos { get; set; }
        public int? UsuarioAprovador { get; set; }
        public bool? UtilizaDescontoAprovadoMaiorPecas { get; set; }
        public bool? UtilizaDescontoAprovadoMaiorServicos { get; set; }
    }

    public class PecaGravarOrcamentoRequestModel : OfiPecaSolicitadaBaseModel
    {
        public int ItemEstoque { get; set; }
        public bool Aprovado { get; set; }

    }

    public class ServicoGravarOrcamentoRequestModel : OfiServicoSolicitadoBaseModel
    {
        public int Servico { get; set; }
        public bool Aprovado { get; set; }
    }
}
