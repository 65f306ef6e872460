using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A movement row for the maintenance screen. It combines key and values with descriptive text
    /// in place of the client, competitor, region and model codes.
    /// </summary>
    public class CacMovimentoMarketShareManutencaoMovimentoResponse
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código de Lançamento do Movimento
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        [Column("LANCAMENTO")]
        public int Lancamento { get; set; }

        /// <summary>
        /// Data do Lançamento do Movimento
        /// </summary>
        [Required]
        [Column("DTA_LANCAMENTO")]
        public DateTime DtaLancamento { get; set; }

        /// <summary>
        /// Quantidade
        /// </summary>
        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        /// <summary>
        /// Valor
        /// </summary>        
        [Column("VALOR")]
        public decimal? Valor { get; set; }

        /// <summary>
        /// Cliente
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string DesCliente { get; set; }

        /// <summary>
        /// Concorrente
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string DesConcorrente { get; set; }

        /// <summary>
        /// Município de Entrega
        /// </summary>        
        [MaxLength(50)]
        public string MunicipioEntrega { get; set; }

        /// <summary>
        /// Região
        /// </summary>        
        [MaxLength(40)]
        public string DesRegiao { get; set; }

        /// <summary>
        /// Modelo
        /// </summary>        
        [MaxLength(100)]
        public string DesModelo { get; set; }
    }
}
