/*
 * Defines two row shapes. The base row holds integer keys, a contact date, an optional closing
 * date and several text columns. The subclass adds DesProvidencia and Providencia, so a single
 * list type can carry either shape.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class BuscaContatosFluxoLojaResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public DateTime DtaContato { get; set; }
        /// <summary>
        /// This is nullable, so a row can carry no closing date, while DtaContato always holds a
        /// value.
        /// </summary>
        public DateTime? DtaFechamento { get; set; }
        public string Cliente { get; set; }
        public string Situacao { get; set; }
        public string Motivo { get; set; }
        /// <summary>
        /// Valor is a string, so any number formatting is set by whoever fills it, and sums need
        /// parsing first.
        /// </summary>
        public string Valor { get; set; }
    }

    public class ConsultaProvidenciasFLuxoLoja : BuscaContatosFluxoLojaResult
    {
        public string DesProvidencia { get; set; }
        public string Providencia { get; set; }
    }
}
