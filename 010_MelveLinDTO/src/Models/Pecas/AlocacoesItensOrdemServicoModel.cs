/*
 * Holds one service-order allocation row: the order number, an optional request date, a contact, a
 * quantity and a value.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class AlocacoesItensOrdemServicoModel
    {
        public int NumeroOrdemServico { get; set; }

        public DateTime? DataRequisicao { get; set; }

        public long Contato { get; set; }

        public double Quantidade { get; set; }

        public double Valor { get; set; }
    }
}
