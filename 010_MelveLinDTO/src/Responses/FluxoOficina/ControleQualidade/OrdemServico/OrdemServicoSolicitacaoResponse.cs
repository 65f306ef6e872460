/*
 * Base record with two Required integer codes, optional identification fields and a nested enum
 * that types SituacaoOrdemServico.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.OrdemServico
{
    public class OrdemServicoSolicitacaoResponse
    {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }
        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }
        public long? CodigoContato { get; set; }
        public string Chassi { get; set; }
        public string NomeCliente { get; set; }

        public int? NumeroOrdemServico { get; set; }
        public DateTime? DataEmissaoOrdemServico { get; set; }
        public EnumSituacaoOS? SituacaoOrdemServico { get; set; }

        public char? InspecaoFinalizada { get; set; }

        /// <summary>
        /// The values are not contiguous (0, 1, 7, 9), so stored codes must match them exactly.
        /// Casting a number with no member, such as 5, to this enum still succeeds without error.
        /// </summary>
        public enum EnumSituacaoOS
        {
            Aberto = 0,
            Andamento = 1,
            Cancelada = 7,
            Faturada = 9,
        }        

    }
}
