/*
 * Two plain data holders: one carries a status, a message and an integer credit limit value, the
 * other gathers a client's credit data for an Empresa, Revenda and Cliente.
 */
using System;
namespace MelveLin.DTO.Models.Parcerias
{
    public class ValidaDealerMensagemModel
    {
        public string Status { get; set; }

        public string Mensagem { get; set; }

        /// <summary>
        /// Held as int, while LimiteCredito and LimiteCreditoGrupo are decimals.
        /// </summary>
        public int CreditLimitValue { get; set; }
    }

    public class ValidaDealerParametrosModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Cliente { get; set; }

        public DateTime? DataLimiteCreditoGrupo { get; set; }

        public Decimal? LimiteCreditoGrupo { get; set; }

        public DateTime? DataLimiteCredito { get; set; }

        /// <summary>
        /// Non-nullable, unlike LimiteCreditoGrupo and both dates, so it defaults to 0.
        /// </summary>
        public Decimal LimiteCredito { get; set; }

        public string SituacaoIrregular { get; set; }

        public string SituacaoCredito { get; set; }

        public string BloqueioCredito { get; set; }

        public string Conceito { get; set; }
    }
}
