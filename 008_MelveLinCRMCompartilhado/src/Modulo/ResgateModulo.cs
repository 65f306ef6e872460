/*
 * Runs the CRM "resgate" flow for activities, along two paths. In the batch path, BuscaResgate
 * walks the activities from ObterAtividadesResgatar and checks the contact's NOVO_USADO flag. Each
 * activity is either marked "N" or passed to VerificaResgate, which may call IncluiResgatePendente
 * to update the row as pending and insert a follow-up activity tied to a new providencia. In the
 * questionnaire path, ObterQuestionarioResgate loads the last saved answers from JSON.
 * ManterQuestionarioResgate validates and cleans the answers, closes the current activity and logs
 * a "TCO" one. It then calls ResgataFicha or RegistraVendaPerdida depending on Interesse, and
 * saves the answers under the value that call returns.
 */
using System;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using MelveLin.Utils.Geral;
using MelveLin.Geral.Modulo;
using System.Linq;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Geral;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    /// <summary>
    /// Both helper fields are created once per instance, so every method of one instance reads and
    /// writes activities through the same cacAtividadeModulo.
    /// </summary>
    public class ResgateModulo : BaseModulo
    {
        CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();
        /// <summary>
        /// Used only by ObterQuestionarioResgate; VerificaResgate builds its own CacFichaModulo.
        /// </summary>
        CacFichaModulo cacFichaModulo = new CacFichaModulo();

        /// <summary>
        /// Written as the observation on both the updated row and the new providencia when a PH1 or
        /// PH2 activity is queued.
        /// </summary>
        const string OBS_RESGATE_HOT = "ENCAMINHADO AUTOMATICAMENTE PARA RESGATE DEVIDO A NÃO EFETIVAÇÃO DE NEGOCIAÇÃO NO PRAZO ESTIPULADO.";
        /// <summary>
        /// Observation used instead of OBS_RESGATE_HOT when the queued activity is HPP.
        /// </summary>
        const string OBS_REVALIDACAO_PEDIDO = "ENCAMINHADO AUTOMATICAMENTE PARA REVALIDAÇÃO DEVIDO A NÃO EFETIVAÇÃO DE PEDIDO NO PRAZO ESTIPULADO.";
        /// <summary>
        /// Description passed with type "V" to BuscaMotivoECadastra in RegistraVendaPerdida; the
        /// returned code is stored on the desistencia and the providencia.
        /// </summary>
        const string MOTIVO_RESGATE = "SEM INTERESSE - RESGATE";

        /// <summary>
        /// Every activity ends with exactly one outcome: VerificaResgate or
        /// RemoveResgateVerificacao. To reach VerificaResgate, Temperatura must be "A" or "B",
        /// NOVO_USADO must be "N", and the ficha must have no "BRE" activity with status "R". For
        /// example, temperature "C", or NOVO_USADO "U", falls straight through to removal.
        /// </summary>
        public void BuscaResgate()
        {
            foreach (CacAtividadeTemperaturaModel atividade in cacAtividadeModulo.ObterAtividadesResgatar())
            {
                // The activity object itself is the parameter source for :Empresa, :Revenda and
                // :Contato.
                string sqlCliente = "select NOVO_USADO\n" +
                        "                               from CAC_CONTATO\n" +
                        "                              where EMPRESA = :Empresa\n" +
                        "                                and REVENDA = :Revenda\n" +
                        "                                and CONTATO = :Contato";
                // Any value other than "N", including no value at all, leads to the removal at the
                // end of the loop.
                string NovoUsado = DbContext.ExecuteScalar<string>(sqlCliente, atividade);

                if (atividade.Temperatura == "A" || atividade.Temperatura == "B")
                {
                    if (NovoUsado == "N")
                    {
                        if (cacAtividadeModulo.ObterQtdAtividade(atividade.Empresa, atividade.Revenda, atividade.Ficha, "BRE", "R") == 0)
                        {
                            VerificaResgate(atividade);
                            // Skips the removal below, so an activity handed to VerificaResgate is
                            // not also marked "N" here.
                            continue;
                        }
                    }
                }

                // Reached whenever any of the three checks above fails.
                RemoveResgateVerificacao(atividade);
            }
        }

        /// <summary>
        /// Both lookups run before the activity code is tested. A code other than PH1, PH2 or HPP
        /// matches neither branch, so the activity is left unchanged. A false result from
        /// FichaTemContatoShowRoom always keeps the activity out of resgate.
        /// </summary>
        private void VerificaResgate(CacAtividadeModel Atividade)
        {
            int PropostaFicha = new VeiPropostaModulo().ObterPropostaFicha(Atividade.Empresa, Atividade.Revenda, Atividade.Contato);
            bool ContatoAbandonou = new CacFichaModulo().FichaTemContatoShowRoom(Atividade.Empresa, Atividade.Revenda, Atividade.Ficha);
           
            // The activity is kept out (marked "N") if the ficha has any "NEG" activity with
            // status "R", or a proposal exists, or the showroom check is false. Only when all
            // three fail is it queued.
            if (Atividade.Atividade == "PH1" || Atividade.Atividade == "PH2")
            {
                if ((cacAtividadeModulo.ObterQtdAtividade(Atividade.Empresa, Atividade.Revenda, Atividade.Ficha, "NEG", "R") > 0) || 
                    (PropostaFicha > 0) || 
                    (!ContatoAbandonou))
                {
                    RemoveResgateVerificacao(Atividade);
                }
                else
                {
                    IncluiResgatePendente(Atividade, OBS_RESGATE_HOT);
                }
            }

            if (Atividade.Atividade == "HPP")
            {
                // The three counts are added together, so a single "PNF", "PFO" or "FSP" activity
                // with status "R" is enough to skip. For example, 0 + 1 + 0 = 1 > 0 leads to
                // removal.
                if ((cacAtividadeModulo.ObterQtdAtividade(Atividade.Empresa, Atividade.Revenda, Atividade.Ficha, "PNF", "R") +
                    cacAtividadeModulo.ObterQtdAtividade(Atividade.Empresa, Atividade.Revenda, Atividade.Ficha, "PFO", "R") +
                    cacAtividadeModulo.ObterQtdAtividade(Atividade.Empresa, Atividade.Revenda, Atividade.Ficha, "FSP", "R") > 0) ||
                    (PropostaFicha > 0) ||
                    (!ContatoAbandonou))
                {
                    RemoveResgateVerificacao(Atividade);
                }
                else
                {
                    IncluiResgatePendente(Atividade, OBS_REVALIDACAO_PEDIDO);
                }
            }


        }

        /// <summary>
        /// Uses one model object twice. First it updates the existing row as pending, with the
        /// observation and a scheduled date. Then it reuses the object to insert an EBR (PH1/PH2)
        /// or RVN (HPP) activity linked to a new providencia. The original code is saved in `at`
        /// because Atividade.Atividade is overwritten several times.
        /// </summary>
        private void IncluiResgatePendente(CacAtividadeModel Atividade, string Observacao)
        {
            string at = Atividade.Atividade;

            // Set to "PBR" only so that ObterBuscaResgate below sees that code; it is put back
            // before the update.
            Atividade.Atividade = "PBR";

            var dta = DateTime.Now;

            // The activity date moves to now unless the original code is "DES".
            if (at != "DES")
            {
                Atividade.DtaAtividade = dta;
            }

            // The schedule is built from the current time and from what ObterBuscaResgate returns
            // for the model while its code is "PBR".
            Atividade.DtaContatoAgendado = cacAtividadeModulo.RetornaDataAgendada(dta, cacAtividadeModulo.ObterBuscaResgate(Atividade));
            Atividade.Atividade = at;
            Atividade.Status = "P";
            Atividade.Observacao = Observacao;
            // Updates the existing row while it still carries the original code.
            cacAtividadeModulo.PutCacAtividade(Atividade);

            // Switches the code so that the providencia created below records EBR or RVN as its
            // activity.
            if (at == "PH1" || at == "PH2")
            {
                Atividade.Atividade = "EBR";
            }
            else if (at == "HPP")
            {
                Atividade.Atividade = "RVN";
            }

            CacContatoModulo contatoModulo = new CacContatoModulo();
            // The contact's user and contact form; the form is passed for both form arguments of
            // IncluirProvidencia.
            contatoModulo.ObterUsuarioFormaContato(Atividade.Empresa, Atividade.Revenda, Atividade.Contato, out int usuarioContato, out int formaContato);

            CacProvidenciaModulo providenciaModulo = new CacProvidenciaModulo();
            // The returned providencia is kept on the model so the insert at the end links to it.
            Atividade.Providencia = providenciaModulo.IncluirProvidencia(Atividade.Empresa, Atividade.Revenda, Atividade.Contato, usuarioContato, -1, formaContato, formaContato, Observacao, null, -1, false, Atividade.Atividade, "S","N" ,"M");
            

            // Observacao is cleared so the new row does not repeat the observation. DtaAtividade
            // and DtaContatoAgendado keep the values set above and carry over.
            Atividade.Status = "P";
            Atividade.Observacao = null;
            Atividade.Atividade = at;

            if (at == "PH1" || at == "PH2")
            {
                Atividade.Atividade = "EBR";
                // TipoResgate is 2 for the PH1/PH2 path and 1 for the HPP path.
                Atividade.TipoResgate = 2;
            }
            else if (at == "HPP")
            {
                Atividade.Atividade = "RVN";
                Atividade.TipoResgate = 1;
            }

            // Receives the same object given to PutCacAtividade above, now carrying the new code,
            // TipoResgate and providencia.
            cacAtividadeModulo.PostCacAtividade(Atividade);
        }

        /// <summary>
        /// Only Status changes; the rest of the model is written back as it is.
        /// </summary>
        private void RemoveResgateVerificacao(CacAtividadeModel Atividade)
        {
            Atividade.Status = "N";
            cacAtividadeModulo.PutCacAtividade(Atividade);
        }

        /// <summary>
        /// An "RE" pesquisa result of null means nothing was saved yet, and a fresh
        /// QuestionarioResgate is used. Every null sub-object is then filled in, so
        /// ValidaQuestionarioResgate and callers can read DadosPesquisa, Info, InteresseSim and
        /// InteresseNao directly.
        /// </summary>
        public DadosQuestionarioResgate ObterQuestionarioResgate(int Empresa, int Revenda, long Ficha, int Usuario)
        {
            DadosQuestionarioResgate dados = new DadosQuestionarioResgate();

            var objQuestionario =  new CacFichaPesquisaModulo(Empresa, Revenda, Ficha, "RE").ObterUltimaPesquisa();
                
            dados.Questionario = objQuestionario != null ? JsonConvert.DeserializeObject<QuestionarioResgate>(objQuestionario) : new QuestionarioResgate();
            dados.DadosClienteEFicha = cacFichaModulo.ObterDadosClienteFicha(Empresa, Revenda, Ficha);
            // Counts this ficha's "VER" activities with status "R".
            dados.QtdContatos = cacAtividadeModulo.ObterQtdAtividade(Empresa, Revenda, Ficha, "VER", "R");
            dados.TextoInicial = "TESTE";

            if (dados.Questionario.DadosPesquisa == null)
            {
                dados.Questionario.DadosPesquisa = new DadosPesquisaGeral();
            }

            if (dados.Questionario.Info == null)
            {
                dados.Questionario.Info = new InfoOutroVeiculo();
            }

            if (dados.Questionario.InteresseSim == null)
            {
                dados.Questionario.InteresseSim = new TemInteresse();
            }

            if (dados.Questionario.InteresseNao == null)
            {
                dados.Questionario.InteresseNao = new SemInteresse();
            }

            return dados;
        }

        /// <summary>
        /// Gathers every message instead of stopping at the first. It reads DadosPesquisa,
        /// InteresseSim, InteresseNao and Info without null checks, so all four must be set, as
        /// ObterQuestionarioResgate ensures. A value of -1 marks an unanswered question. Interesse
        /// 0 checks the InteresseSim block, and Interesse 1 checks the InteresseNao block.
        /// </summary>
        public void ValidaQuestionarioResgate(QuestionarioResgate questionario)
        {
            ExceptionList ex = new ExceptionList();

            // Only the empty string is tested here; a null Comentario is not reported.
            if (questionario.DadosPesquisa.Comentario == "")
            {
                ex.AddMessage("Preencha o campo Comentário");
            }

            if (questionario.DadosPesquisa.BemAtendido == -1)
            {
                ex.AddMessage("Responda a pergunta 1.");
            }
            else if(questionario.DadosPesquisa.BemAtendido == 1 && questionario.DadosPesquisa.ComentarioAtendido == "")
            {
                ex.AddMessage("Justifique a pergunta 1.");
            }

            if(questionario.DadosPesquisa.Interesse == -1)
            {
                ex.AddMessage("Responda a pergunta 2.");
            }
            else if (questionario.DadosPesquisa.Interesse == 0)
            {
                // At least one of the eight InteresseSim flags must be set.
                if (!questionario.InteresseSim.AguardandoLibFinanceira &&
                    !questionario.InteresseSim.AguardandoNovoModelo &&
                    !questionario.InteresseSim.AvaliandoAProposta &&
                    !questionario.InteresseSim.DisponibilidadeProduto &&
                    !questionario.InteresseSim.MelhorarAvaliacaoUsado &&
                    !questionario.InteresseSim.MelhorarCondPagamento &&
                    !questionario.InteresseSim.MelhorarPrecoNovo &&
                    !questionario.InteresseSim.Outros)
                {
                    ex.AddMessage("Selecione ao menos um item da pergunta 3.");
                }

                // Choosing Outros requires non-blank text; whitespace alone counts as blank.
                if (questionario.InteresseSim.Outros && string.IsNullOrWhiteSpace(questionario.InteresseSim.OutrosEspecificar))
                {
                    ex.AddMessage("Especifique o item da pergunta 3.");
                }

                // The date must be present and, once parsed with ToDateTime, not earlier than now.
                // For example, a time earlier today fails.
                if (questionario.DadosPesquisa.Reagendamento == "")
                {
                    ex.AddMessage("Informe a data de reagendamento");
                }
                else if (questionario.DadosPesquisa.Reagendamento.ToDateTime() < DateTime.Now)
                {
                    ex.AddMessage("A data de reagendamento deve ser maior do que a data atual.");
                }
                
            }
            else if(questionario.DadosPesquisa.Interesse == 1)
            {
                // -1 means unanswered. OutroVeiculo 0 then requires NovoUsado, Marca and Veiculo,
                // where "-1" in Marca or Veiculo also counts as nothing chosen.
                if (questionario.InteresseNao.OutroVeiculo == -1)
                {
                    ex.AddMessage("Responda a pergunta 3.");
                }

                if (questionario.InteresseNao.OutroVeiculo == 0)
                {
                    if (questionario.Info.NovoUsado == "")
                    {
                        ex.AddMessage("Informe se o veículo é novo ou usado.");
                    }

                    if (questionario.Info.Marca == "" || questionario.Info.Marca == "-1")
                    {
                        ex.AddMessage("Informe a marca do veículo");
                    }

                    if (questionario.Info.Veiculo == "" || questionario.Info.Veiculo == "-1")
                    {
                        ex.AddMessage("Informe o modelo do veículo");
                    }
                }


                // At least one of the seventeen InteresseNao flags must be set.
                if (!questionario.InteresseNao.AvaliacaoUsado &&
                    !questionario.InteresseNao.Conforto &&
                    !questionario.InteresseNao.Desempenho &&
                    !questionario.InteresseNao.Design &&
                    !questionario.InteresseNao.Equipamentos &&
                    !questionario.InteresseNao.EspacoInterno &&
                    !questionario.InteresseNao.ExigenciaSinal &&
                    !questionario.InteresseNao.MomentoFinanceiro &&
                    !questionario.InteresseNao.PortaMalas &&
                    !questionario.InteresseNao.PosturaConsultor &&
                    !questionario.InteresseNao.PraticaOutros && 
                    !questionario.InteresseNao.PrazoEntrega && 
                    !questionario.InteresseNao.Preco && 
                    !questionario.InteresseNao.ProdutoOutros && 
                    !questionario.InteresseNao.Qualidade && 
                    !questionario.InteresseNao.TaxaFinanciamento && 
                    !questionario.InteresseNao.Visibilidade)
                {
                    ex.AddMessage("Selecione ao menos um item da pergunta 4.");
                }

                // Each of the two "outros" flags needs its own text; both checks report the same
                // message.
                if (questionario.InteresseNao.PraticaOutros && string.IsNullOrWhiteSpace(questionario.InteresseNao.PraticaEspecificar))
                {
                    ex.AddMessage("Especifique o item da pergunta 4.");
                }

                if (questionario.InteresseNao.ProdutoOutros && string.IsNullOrWhiteSpace(questionario.InteresseNao.ProdutoEspecificar))
                {
                    ex.AddMessage("Especifique o item da pergunta 4.");
                }

            }

            // Reports all collected messages in one call, after every check has run.
            ex.RaiseException();
        }        

        /// <summary>
        /// Only the free-text fields are passed through RemoverCarateresEspeciais, and null
        /// sections are skipped. ManterQuestionarioResgate runs this after validation, so the
        /// stored JSON and the activity observation use the cleaned text.
        /// </summary>
        public void LimpaCaracteresQuestionario(QuestionarioResgate questionario)
        {
            if (questionario.DadosPesquisa != null)
            {
                questionario.DadosPesquisa.Comentario = CNPUtils.RemoverCarateresEspeciais(questionario.DadosPesquisa.Comentario);
                questionario.DadosPesquisa.ComentarioAtendido = CNPUtils.RemoverCarateresEspeciais(questionario.DadosPesquisa.ComentarioAtendido);
            }
            
            if(questionario.InteresseSim != null)
            {
                questionario.InteresseSim.OutrosEspecificar = CNPUtils.RemoverCarateresEspeciais(questionario.InteresseSim.OutrosEspecificar);
            }

            if (questionario.InteresseNao != null)
            {
                questionario.InteresseNao.PraticaEspecificar = CNPUtils.RemoverCarateresEspeciais(questionario.InteresseNao.PraticaEspecificar);
                questionario.InteresseNao.ProdutoEspecificar = CNPUtils.RemoverCarateresEspeciais(questionario.InteresseNao.ProdutoEspecificar);
            }
        }

        /// <summary>
        /// Records a future compromise at the rescheduling date and inserts a completed "VER"
        /// activity with a new providencia. It then inserts a follow-up: "RVN", pending now with
        /// TipoResgate 2, or "PH2" scheduled from the rescheduling date with a null status.
        /// </summary>
        public long ResgataFicha(CacAtividadeModel cacAtividade, QuestionarioResgate questionarioResgate, int Usuario)
        {
            var dReagendamento = questionarioResgate.DadosPesquisa.Reagendamento.ToDateTime();            
            // Read before the VER insert below, so it reflects only VER activities that already
            // existed.
            var existeAtividadeVER = cacAtividadeModulo.ExisteAtividadeNaFicha(cacAtividade.Empresa,cacAtividade.Revenda,cacAtividade.Ficha,"VER","R");

            CacProvidenciaModulo providenciaModulo = new CacProvidenciaModulo();
            providenciaModulo.GravarCompromissoFuturo(new GravarCompromissoFuturoModel { Empresa = cacAtividade.Empresa, Revenda = cacAtividade.Revenda, Contato = cacAtividade.Contato, Ficha = cacAtividade.Ficha, DtaProximoContato = dReagendamento, Descricao = questionarioResgate.DadosPesquisa.Comentario });

            cacAtividade.Atividade = "VER";
            cacAtividade.DtaAtividade = DateTime.Now;
            cacAtividade.DtaContatoRealizado = DateTime.Now;
            cacAtividade.DtaContatoAgendado = null;
            cacAtividade.Status = "R";

            CacContatoModulo contatoModulo = new CacContatoModulo();
            contatoModulo.ObterUsuarioFormaContato(cacAtividade.Empresa, cacAtividade.Revenda, cacAtividade.Contato, out int usuarioContato, out int formaContato);

            // The providencia text comes from cacAtividade.Observacao, which
            // ManterQuestionarioResgate sets from the questionnaire comment.
            cacAtividade.Providencia = providenciaModulo.NovaProvidencia(cacAtividade.Empresa, cacAtividade.Revenda, cacAtividade.Contato,Usuario, usuarioContato, formaContato, formaContato, cacAtividade.Observacao, null, -1, cacAtividade.Atividade, "S", "N", "M", "N", "", null);

            long retorno = cacAtividadeModulo.PostCacAtividade(cacAtividade);

            // For example, a first resgate (no earlier VER) with BemAtendido 0 takes the PH2
            // branch.
            if (existeAtividadeVER || questionarioResgate.DadosPesquisa.BemAtendido == 1)
            {                  
                cacAtividade.Atividade = "RVN";
                cacAtividade.DtaAtividade = DateTime.Now;
                cacAtividade.DtaContatoRealizado = null;
                cacAtividade.DtaContatoAgendado = DateTime.Now;
                cacAtividade.Status = "P";
                cacAtividade.TipoResgate = 2;

                cacAtividadeModulo.PostCacAtividade(cacAtividade);
            }
            else
            {
                DateTime date = DateTime.Now;

                cacAtividade.Atividade = "PH2";
                cacAtividade.DtaAtividade = date;
                cacAtividade.DtaContatoRealizado = null;
                // ObterBuscaResgate is called after the code has become "PH2", so the schedule
                // depends on that code.
                cacAtividade.DtaContatoAgendado = cacAtividadeModulo.RetornaDataAgendada(dReagendamento, cacAtividadeModulo.ObterBuscaResgate(cacAtividade));
                cacAtividade.Status = null;

                cacAtividadeModulo.PostCacAtividade(cacAtividade);
            }

            // The value from the VER insert is returned, not the follow-up's.
            // ManterQuestionarioResgate saves the questionnaire under it.
            return retorno;
        }

        /// <summary>
        /// Finds or registers the motive, cancels pending activities through a desistencia, unlinks
        /// evaluations, and creates a providencia carrying the motive. It then inserts a "BRE"
        /// activity with status "R". That BRE/R row is what BuscaResgate checks to exclude the
        /// ficha from later batch runs.
        /// </summary>
        public long RegistraVendaPerdida(CacAtividadeModel cacAtividade, QuestionarioResgate questionarioResgate, int Usuario)
        {
            CacContatoModulo contatoModulo = new CacContatoModulo();
            // Usuarios is the contact's user, while Usuario is the caller's; the two are passed
            // separately below.
            contatoModulo.ObterUsuarioFormaContato(cacAtividade.Empresa, cacAtividade.Revenda, cacAtividade.Contato, out int Usuarios, out int formaContato);

            GerMotivoModulo ModuloMotivo = new GerMotivoModulo();
            int Motivo = ModuloMotivo.BuscaMotivoECadastra(cacAtividade.Empresa, cacAtividade.Revenda, "V", MOTIVO_RESGATE);

            string descricao = "CONTATO ENCERRADO PELO PROCESSO DE RESGATE - CLIENTE NÃO TEM INTERESSE EM CONTINUAR NEGOCIAÇÃO";

            DesistenciaModel desistencia = new DesistenciaModel()
            {
                Empresa = cacAtividade.Empresa,
                Revenda = cacAtividade.Revenda,
                Contato = cacAtividade.Contato,
                Ficha = cacAtividade.Ficha,
                FormaContato = formaContato,
                Usuario = Usuario,
                Motivo = Motivo,
                Comentario = descricao
            };

            var desistenciaModulo = new DesistenciaModulo();
            desistenciaModulo.CancelaAtividadesPendentes(desistencia);

            var AvaliacoesModulo = new VeiAvaliacaoModulo();
            AvaliacoesModulo.DesvincularAvaliacoes(cacAtividade.Empresa, cacAtividade.Revenda, cacAtividade.Ficha, Usuarios, formaContato);
            
            CacProvidenciaModulo providenciaModulo = new CacProvidenciaModulo();
            // Created while cacAtividade.Atividade still holds the loaded activity's code, before
            // it is changed to "BRE".
            var retorno = providenciaModulo.NovaProvidencia(cacAtividade.Empresa, cacAtividade.Revenda, cacAtividade.Contato, Usuario, Usuarios, formaContato, formaContato, descricao, null, Motivo, cacAtividade.Atividade, "S", "S", "M", "N", "", null);

            cacAtividade.Atividade = "BRE";
            cacAtividade.DtaAtividade = DateTime.Now;
            cacAtividade.Observacao = null;
            cacAtividade.Status = "R";
            cacAtividade.Providencia = retorno;

            return cacAtividadeModulo.PostCacAtividade(cacAtividade);
        }                
               
        /// <summary>
        /// Validation runs first, so invalid answers write nothing. The loaded activity is closed
        /// with the comment and a "TCO" activity with CodTentativa "EBR" is logged. Interesse 0
        /// goes to ResgataFicha and any other value to RegistraVendaPerdida. The answers are then
        /// saved as JSON under the returned value.
        /// </summary>
        public void ManterQuestionarioResgate(int Empresa, int Revenda, long Ficha, int Usuario, int Atividade, QuestionarioResgate questionarioResgate)
        {
            ValidaQuestionarioResgate(questionarioResgate);
            LimpaCaracteresQuestionario(questionarioResgate);

            var objCacAtividade = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Atividade, Ficha);

            objCacAtividade.Status = "R";
            objCacAtividade.DtaContatoRealizado = DateTime.Now;
            // This observation also becomes the providencia text in ResgataFicha.
            objCacAtividade.Observacao = "QUESTIONARIO DE RESGATE APLICADO. " + questionarioResgate.DadosPesquisa.Comentario;

            cacAtividadeModulo.PutCacAtividade(objCacAtividade);

            cacAtividadeModulo.PostCacAtividade(new CacAtividadeModel()
            {
                Empresa = objCacAtividade.Empresa,
                Revenda = objCacAtividade.Revenda,
                Ficha = objCacAtividade.Ficha,
                Contato = objCacAtividade.Contato,
                Atividade = "TCO",
                DtaAtividade = DateTime.Now,
                DtaContatoRealizado = DateTime.Now,
                DtaContatoAgendado = null,
                Status = "R",
                CodTentativa = "EBR",
                Integrado = "N"
            });

            // Set after the update, so it affects only the rows that ResgataFicha or
            // RegistraVendaPerdida insert from this object.
            objCacAtividade.Integrado = "N";

            long Providencia;

            if (questionarioResgate.DadosPesquisa.Interesse == 0)
            {
                Providencia = ResgataFicha(objCacAtividade, questionarioResgate, Usuario);
            }
            else
            {
                Providencia = RegistraVendaPerdida(objCacAtividade, questionarioResgate, Usuario);
            }

            // Saved under the same "RE" key that ObterQuestionarioResgate reads back through
            // ObterUltimaPesquisa.
            new CacFichaPesquisaModulo(Empresa, Revenda, Ficha, "RE").ManterPesquisa(JsonConvert.SerializeObject(questionarioResgate), Providencia);
        }

    }
    
}
