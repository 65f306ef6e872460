/*
 * Adds to the attendance identification optional delivery and pickup place codes, each between 0
 * and 99999999 when set, and the delivery state.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class RetiradaEntregaModel : DadosIdentificacaoAtendimentoModel
    {
        [Range(0, 99999999)]
        public int? CodigoLocalEntrega { get; set; }

        [Range(0, 99999999)]
        public int? CodigoLocalRetirada { get; set; }

        public string UfEntrega { get; set; }
    }
}
