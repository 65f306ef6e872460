/*
 * One row per seller and client pair used to build a seller profile. It holds the client's
 * identity and location, the last invoice and contact dates with day counts, ValorMesAtual,
 * ValorMes_1 to ValorMes_3 and ValorMedio, and a segment code and name.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class DadosParaMontarPerfilVendedorModel
    {
        public int Vendedor { get; set; }

        public int Cliente { get; set; }

        public string NomeCliente { get; set; }

        public string BairroCliente { get; set; }

        public string MunicipioCliente { get; set; }

        /// <summary>
        /// The dates are nullable, so a client with no invoice or contact can still be represented,
        /// while the day counts beside them are plain ints that cannot be null.
        /// </summary>
        public DateTime? DataUltimaNota { get; set; }

        public int DiasUltimaNota { get; set; }

        public DateTime? DataUltimoContato { get; set; }

        public int DiasUltimoContato { get; set; }

        public decimal ValorMesAtual { get; set; }
        public decimal ValorMes_1 { get; set; }
        public decimal ValorMes_2 { get; set; }
        public decimal ValorMes_3 { get; set; }
        public decimal ValorMedio { get; set; }

        public int Segmento { get; set; }

        public string NomeSegmento { get; set; }
    }
}
