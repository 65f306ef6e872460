/*
 * Holds three bool flags returned after a transaction update. Each one reads false unless it is
 * set.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AtualizaTransacaoResult
    {
        public bool HabilitaBotaoConfirmaNfe { get; set; } // RcFrmGerenciador.btnConfirmar.Enabled := True
        public bool ImprimeNF { get; set; } //RcFrmGerenciador.imprimeNF
        public bool TransConcluida { get; set; }
    }
}
