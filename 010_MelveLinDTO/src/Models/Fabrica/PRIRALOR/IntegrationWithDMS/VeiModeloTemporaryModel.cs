/*
 * Declares the same ten properties as VeiModeloDmsModel, with the same types and [Key] marks, so a
 * row can be copied between the two property by property. PercentualLucro is a float while
 * PrecoPublico is a double.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS
{
    public class VeiModeloTemporaryModel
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
