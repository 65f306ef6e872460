/*
 * Public fields for one booking update: vehicle and proposal keys, a non-nullable planned date,
 * optional actual, forecast, confirmation and original planned dates, and the delivering company
 * and dealership. UsuConfirmacaoEntrega is 0 when unset.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AtualizaAgendaModel
    {
        public int Empresa;
        public int Revenda;
        public int Usuario;
        public DateTime DataEntregaPrevista;
        public string? Veiculo;
        public int Proposta;
        public DateTime? DataEntregaReal;
        public string? Situacao;
        public string? TipoVenda;
        public string? Observacao;
        public int? EmpresaEntrega;
        public int? RevendaEntrega;
        public DateTime? DataPrevisaoAuto;
        public DateTime? DataConfirmacaoEntrega;
        public int UsuConfirmacaoEntrega;
        public DateTime? DataEntregaPrevistaOri;
        public string? EntregaTecnica;
    }
}
