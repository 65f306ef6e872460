using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Informações base para operação dos endpoints de acompanhamento das viagens Uber Delivery
    /// </summary>
    public class CacUberTripBaseModel
    {
        /// <summary>
        /// Código da empresa de operação da Revenda no sistema DealerNet.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda para qual as informações serão cadastradas no sistema DealerNet.
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do Contato que identifica a chamada.
        /// </summary>
        [Required]
        [Column("CONTATO")]
        public long Contato { get; set; }

        /// <summary>
        /// Código da Corrida que identifica a solicitação de viagem.
        /// </summary>
        [Required]
        [Column("CORRIDA")]
        public int Corrida { get; set; }
    }
}
