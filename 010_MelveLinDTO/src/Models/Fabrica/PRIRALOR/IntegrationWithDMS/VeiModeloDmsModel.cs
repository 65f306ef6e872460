/*
 * Holds one Modelo row in which both Empresa and Modelo carry [Key]. DtaVigenciaPrecos is a
 * non-nullable DateTime, so it reads as DateTime.MinValue when it is never set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS
{
    public class VeiModeloDmsModel
    {
        [Key]
        public int Empresa { get; set; }
        [Key]
        public string Modelo { get; set; } = string.Empty;
        public int Familia { get; set; }
        public string ModeloServico { get; set; } = string.Empty;
        public int CotaAtribuicao { get; set; }
        public float PercentualLucro { get; set; }
        public string Formula { get; set; } = string.Empty;
        public string DesModelo { get; set; } = string.Empty;
        public double PrecoPublico { get; set; }
        public DateTime DtaVigenciaPrecos { get; set; }
    }
}
