/*
 * Handles two steps of opening a service order: asking whether to issue the vehicle's entry/exit
 * invoice, and updating the status of a linked pending-repair contact. The question is raised by
 * throwing an exception that carries a yes/no dialog, and the stored answer sets the shared
 * GeraNFVeiculoOS flag.
 */
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using QRCoder;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using System.Net.Mail;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Utils;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        private void PerguntaGerarNotaFiscalEntradaVeiculo(AberturaOSModel model)
        {
            // A null Perguntas object counts as unanswered, so the dialog is raised in that case
            // too.
            if (string.IsNullOrEmpty(model.Perguntas?.PerguntaGerarNotaFiscalEntradaVeiculo))
            {
                var confirmationModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Gerar a Nota Fiscal de entrada / saída do veículo na oficina?", null, null, null, null, null, "PerguntaGerarNotaFiscalEntradaVeiculo");
                // Code 208 and the attached confirmation model carry the yes/no question out of
                // this method, so nothing below runs on this pass.
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", confirmationModel);
            }
            // Only an exact "S" enables the invoice; "s", "N" or any other text sets "N".
            if (model.Perguntas?.PerguntaGerarNotaFiscalEntradaVeiculo == "S")
            {
                GeraNFVeiculoOS = "S";
            }
            else
            {
                GeraNFVeiculoOS = "N";
            }
        }
        public void AtualizarStatusReparoPend(int empresa, int revenda, long contato, IDbTransaction conexao = null)
        {
            int contatoReparoPend = cacContatoModulo.ObterContatoReparoPend(empresa, revenda, contato, conexao);
            // Zero or a negative id means no linked pending repair, so nothing is updated.
            if (contatoReparoPend > 0)
            {
                var osModulo = new OfiSolicitacaoModulo();
                // Reuses the caller's transaction, which may be null, for the status change to
                // "E".
                osModulo.UpdateStatusReparoPend(empresa, revenda, contatoReparoPend, conexao, "E");
            }
        }
    }
}
