/*
 * Adds volume count, number, kind, brand and weights to the attendance identification. It also
 * holds a list of CodigoEmbalagemModel packages and flags that mark the weight inputs as disabled.
 */
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class TransporteVolumesModel : DadosIdentificacaoAtendimentoModel
    {
        public decimal? QuantidadeVolumes { get; set; }

        /// <summary>
        /// Numero is text here, up to 60 characters, while DadosTransporteModel keeps it as a long.
        /// </summary>
        [MaxLength(60)]
        public string Numero { get; set; }

        [MaxLength(20)]
        public string EspecieVolume { get; set; }

        [MaxLength(20)]
        public string Marca { get; set; }

        public double? PesoBruto { get; set; }
        
        public bool PesoBrutoDesabilitado { get; set; }

        public double? PesoLiquido { get; set; }

        public bool PesoLiquidoDesabilitado { get; set; }

        public double? PesoTotalEmbalagem { get; set; }

        public List<CodigoEmbalagemModel> CodigoEmbalagens { get; set; }

        public bool PreparoEmbalagem { get; set; }
    }
}
