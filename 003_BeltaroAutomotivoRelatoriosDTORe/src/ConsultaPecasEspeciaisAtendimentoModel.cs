using Beltaro.Automotivo.Relatorios.DTO.Model;
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    /// <summary>
    /// Model com informações de dados futuros de atendimento quanto a peças especiais
    /// </summary>
    public class ConsultaPecasEspeciaisAtendimentoModel
    {
        /// <summary>
        /// Item da edição da peça
        /// </summary>
        [MaxLength(24)]
        public string ItemEdicao { get; set; }

        /// <summary>
        /// Item da peça para relaizar a pesquisa dos campos úteis
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Descrição da peça
        /// </summary>
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// Quantidade total da peça
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// Locação da Zona Atual
        /// </summary>
        [MaxLength(2)]
        public string LocacaoZona { get; set; }

        /// <summary>
        /// Locação da Rua Atual
        /// </summary>
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int LocacaoRua { get; set; }

        /// <summary>
        /// Locação do Estande Atual
        /// </summary>
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoEstante { get; set; }

        /// <summary>
        /// Locação da Prateleira atual
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string LocacaoPrateleira { get; set; }

        /// <summary>
        /// Locação do número atual
        /// </summary>
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoNumero { get; set; }

        /// <summary>
        /// Locação da Zona anterior
        /// </summary>
        [MaxLength(2)]
        public string LocacaoZonaA { get; set; }

        /// <summary>
        /// Locação da Rua anterior
        /// </summary>
        public int? LocacaoRuaA { get; set; }

        /// <summary>
        /// Locação do Estande anterior
        /// </summary>
        public int? LocacaoEstanteA { get; set; }

        /// <summary>
        /// Locação da Prateleira Anterior
        /// </summary>
        [MaxLength(3)]
        public string LocacaoPrateleiraA { get; set; }

        /// <summary>
        /// Locação do número anterior
        /// </summary>
        public int? LocacaoNumeroA { get; set; }
    }
}
