/*
 * Escalates pending approvals for every revenda flagged SUBIR_APROVACOES = 'S'. For each pending
 * approval with an approver, a copy goes to that approver's gerente when one exists and is a
 * different user. When no gerente exists and the approver's status is not "D", copies go to every
 * user with status "D". In either case the original row is then marked SUBIU_ALCADA = 'S'.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Modulos.Geral.Cadastro
{
    /// <summary>
    /// Metodos usados na tela de Manutenção Aprovação.
    /// </summary>
    public class SubirAprovacoesModulo : BaseModulo
    {
        private readonly UsuariosModulo usuarioModulo = new UsuariosModulo();
        private readonly GerAprovacaoModulo aprovacaoModulo = new GerAprovacaoModulo();
        public List<GerEmpresaRevendaAlerta> ConsultaRevendasAprovacoesAtiva()
        {
            string strSelect = @"select
	                        gr.EMPRESA Empresa,
	                        gr.REVENDA Revenda
                        from GER_REVENDA gr 
                        where gr.SUBIR_APROVACOES = 'S'";
            return DbContext.ObterLista<GerEmpresaRevendaAlerta>(strSelect);
        }

        public void VerificaSolicitacoesPendentes()
        {
            var authorizedCompanies = ConsultaRevendasAprovacoesAtiva();
            foreach (var item in authorizedCompanies)
            {
                List<GerAprovacaoModel> approvalPendet = aprovacaoModulo.BuscaTodasAprovacoesPendentes(item.Empresa, item.Revenda);
                foreach(var approval in approvalPendet)
                {
                    if(approval.UsuarioAprovador > 0)
                    {
                        // idGerente is nullable. When it is null, both comparisons below are false
                        // and the approval is left as it is; the same happens when the gerente is
                        // the approver.
                        int? idGerente = GerUsuario.BuscaGerente((int)approval.UsuarioAprovador);
                        //Caso exista gerente e ele não seja o mesmo que o aprovador, cria solicitação para o gerente
                        if (idGerente > 0 && idGerente != approval.UsuarioAprovador)
                        {
                            CriaNovaAprovacao(approval, idGerente);
                        }
                        else if(idGerente <= 0)
                        {
                            // An approver whose own status is "D" gets no escalation.
                            if(GerUsuario.BuscaStatus((int)approval.UsuarioAprovador) != "D")
                                SubirAlcadaAprovacao(approval);
                        }
                    }
                }
            }
 
        }

        private void CriaNovaAprovacao(GerAprovacaoModel originalApproval, int? idgerente)
        {
            GerAprovacaoModel newApproval = (GerAprovacaoModel)originalApproval.Clone();
            // Repeats the caller's check, so nothing is written unless a distinct gerente exists.
            if (idgerente > 0 && newApproval.UsuarioAprovador > 0 && idgerente != newApproval.UsuarioAprovador)
            {
                newApproval.UsuarioAprovador = idgerente;
                // The copy is saved with number -1 and the flag true. The original is marked only
                // after that save returns.
                newApproval.NumeroSolicitacaoAprovacao = -1;
                GerAprovacaoModulo.GravaSolicitacaoAprovacao(newApproval, true);
                AtualizaStatusAprovacaoOriginal(originalApproval);
            }
        }

        private void SubirAlcadaAprovacao(GerAprovacaoModel originalApproval)
        {
            GerAprovacaoModel newApproval = (GerAprovacaoModel)originalApproval.Clone();
            List<UsuarioStatusModel> listaUsuario = usuarioModulo.ObterUsuariosPorStatus("D");
            if (listaUsuario?.Count > 0)
            {
                // One model is reused for every user; each pass overwrites SubiuAlcada, approver
                // and number before saving, so one request is written per user with status "D".
                foreach (UsuarioStatusModel usuario in listaUsuario)
                {
                    newApproval.SubiuAlcada = 'S';
                    newApproval.UsuarioAprovador = usuario.Usuario;
                    newApproval.NumeroSolicitacaoAprovacao = -1;
                    GerAprovacaoModulo.GravaSolicitacaoAprovacao(newApproval, true);
                }
            }
            // Runs even when no user has status "D", so the original is marked as escalated with
            // no copy written.
            AtualizaStatusAprovacaoOriginal(originalApproval);
        }

        private void AtualizaStatusAprovacaoOriginal(GerAprovacaoModel originalApproval)
        {
            string sql = @"UPDATE GER_APROVACAO 
                        SET SUBIU_ALCADA = 'S'
                        WHERE EMPRESA = :Empresa AND 
                              REVENDA = :Revenda AND 
                              APROVACAO = :NumeroSolicitacaoAprovacao";
            // Filters on the original's empresa, revenda and NumeroSolicitacaoAprovacao, bound
            // from the model's properties.
            DbContext.ExecuteCommand(sql, originalApproval);
        }
    }
}
