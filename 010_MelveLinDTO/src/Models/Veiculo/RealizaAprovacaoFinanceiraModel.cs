using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Financial approval request that carries the updated payment condition list to save.
    /// </summary>
    public class RealizaAprovacaoFinanceiraModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int Usuario { get; set; }
        public int UsuarioVendedor { get; set; }
        public int Cliente { get; set; }
        public List<RetornaCondicaoPagamentoConsultaPropostaModel> ListaCondicaoPagamentoAtualizada { get; set; }
    }
}
