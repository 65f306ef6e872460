/*
 * Request and result shapes for choosing a vehicle model in the Credere flow. Each request is
 * keyed by Empresa and Revenda. One updates a contact with a simulation uuid, one looks up a
 * vehicle by name, year and model code, and one opens the selection with an origin code and
 * optional simulation data. The result lists candidate models with a suggested code.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Parcerias
{
    public class AtualizarInfoCredereModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public long Contato { get; set; }
        /// <summary>
        /// The only [Required] string in AtualizarInfoCredereModel, so null or empty text fails
        /// validation.
        /// </summary>
        [Required]
        public string UuidSimulacao { get; set; }
    }

    public class GetVeiculoCredereRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string NomeVeiculo { get; set; }
        public int AnoModeloVeiculo { get; set; }
        public string CodModeloVeiculo { get; set; }
    }

    public class ModelosIntegracaoCredere
    {
        /// <summary>
        /// Candidate models, with CodigoMolicarSugestao naming the suggested one when set.
        /// </summary>
        public List<ModeloCredereModel> ModelosCredere { get; set; }
        public string? CodigoMolicarSugestao { get; set; }
        public string? Modelo { get; set; }
        public string? DescricaoModelo { get; set; }
    }

    public class ModeloCredereModel
    {
        public string Nome { get; set; }
        public string Marca { get; set; }
        public string Versao { get; set; }
        public bool Ativo { get; set; }
        public string CodigoMolicar { get; set; }
        public string CodigoFipe { get; set; }
        /// <summary>
        /// Both flags are non-nullable chars and read as '\0' when unset.
        /// </summary>
        public char MolicarSugestao { get; set; }
        public char SugestaoOrigemRevenda { get; set; }
    }

    public class AbreTelaModeloIntegracaoCredereModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public CodigoOrigemIntegracaoCredere CodigoOrigem { get; set; }
        /// <summary>
        /// Optional, so the selection can open without saved simulation data.
        /// </summary>
        public GravaSimulacaoModel? GravaSimulacaoInfo { get; set; }
    }
}
