/*
 * Manages scheduled vehicle-inventory report jobs: it lists and saves schedule records tied to the
 * inventory menu and the "ExecutaInventarioVeiculos" button, and runs one by building a PDF
 * report, saving it to a directory and emailing it. The two static methods wrap
 * GerAgendamentoBaseModulo records in PecAgendaInventarioVeiculosModel. ExecutaInventarioVeiculos
 * loads one schedule by menu and counter, generates the report from its filter parameters, and
 * passes the same bytes to FileUtils.SalvaArquivo and EnviaEmail. Every failure surfaces as a
 * BeltaroException, including the confirmation request raised while saving.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;



namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public class PecAgendaInventarioVeiculosModulo
    {
        public static List<PecAgendaInventarioVeiculosModel> ObterListaAgendaProcessos()
        {
            // Filtering by menu and button name keeps schedules of other processes out; null sits
            // where the configuration lookup passes the counter.
            List<GerAgendamentoModel> lstAgendaProcesso = new GerAgendamentoBaseModulo()
                .ObterAgendamentos((int)GerMenu.Administracao_PecInventarioVeiculos, null, "ExecutaInventarioVeiculos");
            List<PecAgendaInventarioVeiculosModel> lstRetorno = new List<PecAgendaInventarioVeiculosModel>();
            foreach (GerAgendamentoModel agendamento in lstAgendaProcesso)
            {
                PecAgendaInventarioVeiculosModel agenda = new PecAgendaInventarioVeiculosModel(agendamento);
                lstRetorno.Add(agenda);
            }

            return lstRetorno;
        }
        public static string GravarAgendaProcesso(PecAgendaInventarioVeiculosModel parametros, bool forcarAlteracaoDoMetodo)
        {
            GerAgendamentoBaseModulo agendamentoBaseModulo = new GerAgendamentoBaseModulo();
            GerAgendamentoModel agendamento = new GerAgendamentoModel(parametros);
            // Botao uses the same string the list filter searches for, and it matches the name of
            // the run method below, so a saved record is found by ObterListaAgendaProcessos.
            agendamento.Menu = (int)GerMenu.Administracao_PecInventarioVeiculos;
            agendamento.Botao = "ExecutaInventarioVeiculos";
            agendamento.Panel = "PecParametrosInventarioVeiculos";
            agendamento.Formulario = "MelveLin.Pecas.Compartilhado.Modulos.PecAgendaInventarioVeiculosModulo";

            agendamento.SetConfiguracaoJson(parametros.ParametrosFiltro);
            agendamento.SetCorpoMensagem(parametros.TextoParaCorpoDaMensagem);

            // The check applies only to an existing record (Contador set) when the caller has not
            // forced the change.
            if (!forcarAlteracaoDoMetodo)
            {
                if (parametros.Contador != null)
                {
                    string botao = agendamentoBaseModulo.ObterBotao((int)GerMenu.Administracao_PecInventarioVeiculos, parametros.Contador.Value);
                    // When the stored button is non-empty and different, code 208 with a yes/no
                    // dialog is thrown; the caller must call again with forcarAlteracaoDoMetodo
                    // true to overwrite it.
                    if (!String.IsNullOrEmpty(botao) && botao != "ExecutaInventarioVeiculos")
                    {
                        var message = "Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?";
                        var parametro = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao(message);
                        throw new MelveLin.ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", parametro);
                    }
                }
            }

            return agendamentoBaseModulo.GravaAgendamento(agendamento);
        }
        public void ExecutaInventarioVeiculos(int menu, int contador)
        {
            // Throws before any report work if the menu is not the inventory menu or the counter
            // has no schedule.
            var parametros = this.ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);
            byte[] dados =
                new RelatorioPecInventarioVeiculos(parametros.ParametrosFiltro).GeraRelatorio();
            // The custom format begins with a literal hyphen, so the name has two hyphens before
            // the date digits, e.g. "RelatorioInventarioVeiculos--" followed by yyyyMMdd-HHmmss
            // and ".pdf".
            string nomeArquivo = $"RelatorioInventarioVeiculos-{System.DateTime.Now:-yyyyMMdd-HHmmss}.pdf";
            FileUtils.SalvaArquivo(parametros.Diretorio, nomeArquivo, dados);
            // The file is saved first, so it stays on disk even when sending the email throws.
            EnviaEmail(parametros, dados, nomeArquivo);
        }

        public PecAgendaInventarioVeiculosModel ObterConfiguracaoAgendaConsultaAtendimento(int menu, int contador)
        {
            if (menu != (int)GerMenu.Administracao_PecInventarioVeiculos)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Método disponível somente para Inventário de Veículos", $"Menu inválido: {menu}", new StackTrace(true), 500); 
            }
            List<GerAgendamentoModel> lstAgendaProcesso = new GerAgendamentoBaseModulo()
                .ObterAgendamentos(menu, contador);
            if (lstAgendaProcesso == null || lstAgendaProcesso.Count == 0)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Contador indisponível para Agendamento de Inventário de Veículos", $"Contador inválido: {contador}", new StackTrace(true), 500);
                
            }
            // Only the first matching record is used if several come back.
            return new PecAgendaInventarioVeiculosModel(lstAgendaProcesso[0]);
        }

        public static void EnviaEmail(PecAgendaInventarioVeiculosModel agenda, byte[] dados, string nomeArquivo)
        {

            // An empty or null destination throws 500, so a run without email fails after the file
            // is already saved.
            if (!string.IsNullOrEmpty(agenda.EmailDestino))
            {
                GerRevendaModulo revendaModulo = new GerRevendaModulo();

                // Assunto do E-mail
                string assunto = agenda.CorpoNoAssunto is null || agenda.CorpoNoAssunto != 'S'
                    ? "Processo Agendado MelveLin - Relatório Inventário de Veículos"
                    : agenda.TextoParaCorpoDaMensagem;

                // Tentativa Envio do E-mails
                string retorno = revendaModulo.EnviaEmail(agenda.Empresa, agenda.Revenda, agenda.EmailDestino,
                        assunto, agenda.TextoParaCorpoDaMensagem, nomeArquivo, false, dados, new MimeKit.ContentType("application", "pdf"));

                // Success is inferred from the returned text containing both the destination
                // address and "Email enviado"; anything else throws 503 with that text as detail.
                if (!(retorno.Contains(agenda.EmailDestino) && retorno.Contains("Email enviado")))
                {
                    throw new MelveLin.ExceptionManager.BeltaroException("Falha ao enviar o e-mail com Relatório Inventário de Veículos", retorno, null, 503, agenda.TextoParaCorpoDaMensagem);
                }
            }
            else
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Nenhum email de destino configurado!", "Email inválido!", new StackTrace(true), 500);
            }
        }
    }
}
