/*
 * Holds one row of a customer history result: identity, address, credit block, VIP and special
 * dates, type, phones and CGCCPF.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornoConsultaHistoricoCliente
    {
        public int Cliente { get; set; }

        public string Nome { get; set; }

        public string LogradouroEntrega { get; set; }

        public char BloqueioCredito { get; set; }

        public int? GrupoCliente { get; set; }

        public DateTime? DtaIndicacaoVip { get; set; }

        public char? Tipocli { get; set; }

        public int? DDDTelefone { get; set; }

        public long? Telefone { get; set; }

        public long? Celular { get; set; }

        public DateTime? DtaInclusaoEspecial { get; set; }

        public char? ClienteVIP { get; set; }

        /// <summary>
        /// TelefoneCompleto is text held alongside the numeric DDDTelefone and Telefone, and
        /// nothing here keeps them consistent.
        /// </summary>
        public string TelefoneCompleto { get; set; }

        public string CGCCPF { get; set; }
    }
}
