/*
 * Collects nine nullable single-character settings and two strings capped at 3 characters. The
 * explicit null defaults keep an unset setting null, distinct from any character. No validation
 * restricts which characters may appear.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaOfiParametroAuxiliar
    {
        public char? UtilizaGarRecall { get; set; } = null;
        public char? MotivoDtaPrometida { get; set; } = null;
        public char? UtilizaAprovDebitoInterno { get; set; } = null;
        public char? UtilizaDivisaoDepFranquia { get; set; } = null;
        [MaxLength(3)]
        public string? TransacaoNFDesagrega { get; set; }
        [MaxLength(3)]
        public string? ModeloNFDesagrega { get; set; }
        public char? NFVeiculosOSSaidaPJ { get; set; } = null;
        public char? NFVeiculosOSSaidaPF { get; set; } = null;
        public char? UtilizaControleCategoriaOS { get; set; } = null;
        public char? ImpNFVeiculosOSPJ { get; set; } = null;
        public char? ImpNFVeiculosOS { get; set; } = null;
    }
}
