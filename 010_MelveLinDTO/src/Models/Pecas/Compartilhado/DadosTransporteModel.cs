/*
 * Adds freight, carrier, vehicle, place and volume details to the attendance identification. Apart
 * from the length and range limits, every field is optional.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class DadosTransporteModel : DadosIdentificacaoAtendimentoModel
    {
        /// <summary>
        /// Null skips the check; a set code must lie between 0 and 99999999.
        /// </summary>
        [Range(0, 99999999)]
        public int? Transportador { get; set; }

        public string PlacaTransportador { get; set; }

        public decimal? ValorFrete { get; set; }

        /// <summary>
        /// When set, the char must be exactly one of E, D, T or S; null passes.
        /// </summary>
        [RegularExpression("[EDTS]", ErrorMessage = "E->Emitente " +
        " D->Destinatario " +
        " T->Terceiros " +
        " S->Sem Frete")]
        public char? FretePorConta { get; set; }

        public int? ViaTransporte { get; set; }

        /// <summary>
        /// TMP_COMPROMISSO Horário da coleta/entrega
        /// </summary>
        public string HorarioColeta { get; set; }

        public string Cidade { get; set; }

        public string Uf { get; set; }

        public double? PesoBruto { get; set; }

        /// <summary>
        /// The volume count is decimal here, while the weights are double.
        /// </summary>
        public decimal? QuantidadeVolumes { get; set; }
        public long? Numero { get; set; }

        [MaxLength(20)]
        public string EspecieVolume { get; set; }

        [MaxLength(20)]
        public string Marca { get; set; }

        public double? PesoLiquido { get; set; }
    }
}
