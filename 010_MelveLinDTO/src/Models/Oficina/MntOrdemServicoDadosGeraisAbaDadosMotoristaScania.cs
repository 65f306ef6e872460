/*
 * A visibility flag and Motorista fields with no validation; RetornaDadosMotorista carries the
 * same data with limits. MotoristaAusente is a plain char, so when unset it holds '\0'.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class MntOrdemServicoDadosGeraisAbaDadosMotoristaScania
    {
        public bool AbaVisivel { get; set; } = false;
        public int? Motorista { get; set; } = null;
        public string? Celular { get; set; } = null;
        public string? RG { get; set; } = null;
        public long? CPF { get; set; } = null;
        public long? CNH { get; set; } = null;
        public char MotoristaAusente { get; set; }
        public int? MotivoAusencia { get; set; } = null;
    }
}
