/*
 * Options for reorganizing the orders of a company and resale. Flags choose whether open or BO
 * orders are cancelled and whether finished or cancelled orders are deleted, and the nullable
 * option and dates stay null when not given.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecReorganizacaoPedidosRequest
    {
        #region Atributos
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool CancelarPedidosAbertos { get; set; }
        public OpcaoCancelamento? OpcaoCancelamento { get; set; }
        public DateTime? DataEmissaoLimite { get; set; }
        public bool CancelarPedidosBO { get; set; }
        public bool DeletarPedidosFinalizadosCancelados { get; set; }
        public DateTime? PeriodoEmissaoPedidosInicial { get; set; }
        public DateTime? PeriodoEmissaoPedidosFinal { get; set; }
        public bool InclusiveNaoEmitidos { get; set; }
        #endregion
    }
}
