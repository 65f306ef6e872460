/*
 * Records test-drive events for one sales record, identified by Empresa, Revenda and Ficha. It
 * updates or creates CAC activity rows, adds a Providencia and an optional test-drive contact row,
 * and finishes, cancels or deletes the matching vehicle schedule entry, which is found by chassis
 * and scheduled date. The constructors fix the record keys, and two of them also look up the
 * record's main contact, which RegistrarTestDrive uses as Contato. RegistrarTestDrive reads a
 * previously scheduled activity, writes the Providencia first so its returned number can link the
 * contact row and the new activity, and then saves the original activity. The FAA methods touch
 * only the schedule table.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    /// <summary>
    /// Holds the record keys that every method reads; Contato keeps its default of 0 when built
    /// from AtualizaComentarioTDModel, and AtualizaComentario does not read it.
    /// </summary>
    public class TestDriveModulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
        public long Contato { get; set; }

        /// <summary>
        /// Shared by AtualizaComentario for both the read and the update of the same activity.
        /// </summary>
        private CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();

        public TestDriveModulo(AtualizaComentarioTDModel filtro)
        {
            this.Empresa = filtro.Empresa;
            this.Revenda = filtro.Revenda;
            this.Ficha = filtro.Ficha;
        }

        public TestDriveModulo(int Empresa, int Revenda, long Ficha)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.Ficha = Ficha;

            // Costs one lookup at construction so RegistrarTestDrive can file the Providencia,
            // contact row and activity under the main contact.
            this.Contato = new CacFichaModulo().ObterContatoPrincipal(Empresa, Revenda, Ficha);
        }

        public TestDriveModulo(VeiAgendaTestDriveFAA filtro)
        {
            this.Empresa = filtro.Empresa;
            this.Revenda = filtro.Revenda;
            this.Ficha = filtro.Ficha;
            this.Contato = new CacFichaModulo().ObterContatoPrincipal(Empresa, Revenda, Ficha);
        }

        public void AtualizaComentario(string Comentario)
        {
            // The activity types are passed as one quoted, comma-separated list, so either a TDR
            // or an RTD activity of this record matches.
            CacAtividadeModel cacAtividadeModel = this.cacAtividadeModulo.GetCacAtividade(this.Empresa, this.Revenda, this.Ficha, "'TDR','RTD'");
            // A missing activity aborts before anything is written.
            if (cacAtividadeModel == null)
                throw new Exception("Atividade não localizada");

            // By default the comment is stored as given; the checks below replace it only for TDR
            // activities.
            cacAtividadeModel.Observacao = Comentario;

            //Identificando que foi realizado e comentando para o usuário
            if (cacAtividadeModel.Status == "R" && cacAtividadeModel.Atividade == "TDR")
                cacAtividadeModel.Observacao = $"AGENDA TEST-DRIVE PREVISTA PARA {cacAtividadeModel.DtaContatoAgendado} FOI REALIZADA. {Comentario.Trim()}";

            // A cancelled TDR discards the caller's comment entirely; RTD activities and other
            // statuses keep the plain comment.
            if (cacAtividadeModel.Status == "C" && cacAtividadeModel.Atividade == "TDR")
                cacAtividadeModel.Observacao = "TEST-DRIVE EXCLUIDO";

            // Writes back the same model that was read, so only Observacao changes here.
            cacAtividadeModulo.PutCacAtividade(cacAtividadeModel);

        }

        /// <summary>
        /// The Atividade and GravaCacContatoTestDrive pair selects the mode: RTD is a refusal that
        /// needs Motivo &gt; 0; TDR with true marks a scheduled test drive as done and needs
        /// IdAtividade and FormaContato &gt; 0; TDR with false cancels it and needs IdAtividade
        /// &gt; 0. Any other Atividade skips all three branches and only writes the Providencia and
        /// a new activity.
        /// </summary>
        public void RegistrarTestDrive(int CodigoUsuario, int Motivo = -1, string NovoUsado = "N", string Atividade = "TDR", string Comentario = "", string Status = "R", bool GravaCacContatoTestDrive = true, long IdAtividade = 0, int FormaContato = -1, string ListaAtributos = "")
        {
            // Captured once so the contact row's DtaHora and the new activity's DtaAtividade carry
            // the same timestamp.
            DateTime? Agora = DateTime.Now;
            DateTime? DtaContatoAgendado = null;
            DateTime? DtaContatoRealizado = null;

            CacAtividadeModulo atividadeModulo = new CacAtividadeModulo();
            CacAtividadeModel atividadeModel = new CacAtividadeModel();
            CacProvidenciaModulo providenciaModulo = new CacProvidenciaModulo();
            VeiAgendaTestDriveModulo testDriveModulo = new VeiAgendaTestDriveModulo();
            // The brand check decides, in the cancel branch, whether the schedule entry is
            // cancelled or deleted and which history text is stored.
            bool toyo = GerMarcaModulo.ObterMarca(Empresa, Revenda).VerificaMarca("TOYO|LX");
            string chassi = null;
            // historico becomes the new activity's Observacao, while Comentario goes to the
            // Providencia; the branches below set the two separately.
            string historico = Comentario;

            if (Atividade == "RTD")
            {
                if (Motivo <= 0)
                {
                    throw new BeltaroException("Motivo não Informado.");
                }
                else
                {
                    // For a refusal the activity stores the motive description and the Providencia
                    // gets it prefixed, e.g. a description "SEM TEMPO " gives "AGENDA TEST - DRIVE
                    // RECUSADA PELO MOTIVO: SEM TEMPO".
                    historico = new GerMotivoModulo().BuscaDescricaoMotivo(Empresa, Revenda, Motivo);
                    Comentario = "AGENDA TEST - DRIVE RECUSADA PELO MOTIVO: " + historico.Trim();
                    DtaContatoRealizado = DateTime.Now;
                }
            }

            if (Atividade == "TDR" && GravaCacContatoTestDrive == true)
            {
                if (IdAtividade <= 0)
                {
                    throw new BeltaroException("Atividade do agendamento não Informada.");
                }
                else if (FormaContato <= 0)
                {
                    throw new BeltaroException("Forma de Contato não Informado.");
                }
                else
                {
                    // Loads the scheduled activity; its scheduled date is copied to the new
                    // activity, and its realized date is set here and saved at the end of the
                    // method.
                    atividadeModel = atividadeModulo.GetCacAtividade(Empresa, Revenda, IdAtividade);
                    Comentario = $"AGENDA TEST-DRIVE PREVISTA PARA {atividadeModel.DtaContatoAgendado} FOI REALIZADA. {Comentario.Trim()}";
                    historico = Comentario;
                    DtaContatoAgendado = atividadeModel.DtaContatoAgendado;
                    DtaContatoRealizado = DateTime.Now;
                    atividadeModel.DtaContatoRealizado = DtaContatoRealizado;

                    if (!string.IsNullOrEmpty(atividadeModel.Chassi))
                    {
                        chassi = atividadeModel.Chassi;

                        // .Value throws if the scheduled activity has a chassis but no scheduled
                        // date; the schedule entry is keyed by chassis and that date and is set to
                        // Situacao 'F' with the same realized time.
                        var vei_agendaTestDrive = testDriveModulo.GetVeiAgendaTestDrive(Empresa, Revenda, chassi, atividadeModel.DtaContatoAgendado.Value);
                        vei_agendaTestDrive.Situacao = 'F';
                        vei_agendaTestDrive.DtaRealizacao = DtaContatoRealizado;

                        testDriveModulo.PutVeiAgendaTestDrive(vei_agendaTestDrive);
                    }
                }
            }

            // Cancelling does not require FormaContato; when it is missing it is resolved by the
            // query further down.
            if (Atividade == "TDR" && GravaCacContatoTestDrive == false)
            {
                if (IdAtividade <= 0)
                {
                    throw new BeltaroException("Atividade cancelada não Informada.");
                }
                else
                {
                    atividadeModel = atividadeModulo.GetCacAtividade(Empresa, Revenda, IdAtividade);
                    // In this mode the Providencia gets the cancellation text, while the activity
                    // gets the shorter brand-dependent text set below.
                    Comentario = $"AGENDA TEST-DRIVE PREVISTA PARA {atividadeModel.DtaContatoAgendado} FOI CANCELADA";

                    if (toyo)
                    {
                        historico = "TEST-DRIVE CANCELADO";
                    }
                    else
                    {
                        historico = "TEST-DRIVE EXCLUIDO";
                    }

                    DtaContatoAgendado = atividadeModel.DtaContatoAgendado;
                    DtaContatoRealizado = DateTime.Now;
                    // The original activity receives Agora, while the new activity's
                    // DtaContatoRealizado comes from the separate DateTime.Now call on the line
                    // above.
                    atividadeModel.DtaContatoRealizado = Agora;

                    if (!string.IsNullOrEmpty(atividadeModel.Chassi))
                    {
                        chassi = atividadeModel.Chassi;

                        // Toyota/Lexus brands keep the schedule row as cancelled; other brands
                        // remove it.
                        if (toyo)
                        {
                            testDriveModulo.CancelaVeiAgendaTestDrive(Empresa, Revenda, chassi, atividadeModel.DtaContatoAgendado.Value);
                        }
                        else
                        {
                            testDriveModulo.DeleteVeiAgendaTestDrive(Empresa, Revenda, chassi, atividadeModel.DtaContatoAgendado.Value);
                        }
                    }
                }
            }

            // Reads the contact form of the record's main contact through the activities of
            // Contato; an empty result makes Rows[0] throw, and the first row wins when there are
            // several.
            if (FormaContato <= 0)
            {
                FormaContato = StringExtensionMethods.ToInt(Utils.Conexao.GetInstance().GetData($@"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {this.Empresa}
                                                                           and CA.REVENDA = {this.Revenda}
                                                                           and CA.CONTATO = {Contato}", null, false).Tables[0].Rows[0][0].ToString());
            }

            // The returned number links the Providencia to the contact row (Verificador) and to
            // the new activity (Providencia); FormaContato is passed in two argument positions.
            int verificador = providenciaModulo.IncluirProvidencia(Empresa, Revenda, Contato, CodigoUsuario, -1, FormaContato, FormaContato, Comentario, null, Motivo, false, Atividade, "S", "N", "M");

            if (GravaCacContatoTestDrive)
            {
                // The default Motivo of -1 becomes null, while 0 or any positive code is stored as
                // is.
                int? Motivo_nullable = null;
                if (Motivo > -1)
                {
                    Motivo_nullable = Motivo;
                }

                CacContatoTestDriveModel model = new CacContatoTestDriveModel()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = Contato,
                    DtaHora = Agora,
                    Modelo = null,
                    NovoUsado = NovoUsado,
                    MotivoNaoTestDrive = Motivo_nullable,
                    Verificador = verificador,
                    ListaAtributos = ListaAtributos
                };
                new CacContatoTestDriveModulo().PostCacContatoTestDrive(model);
            }

            // Always inserted, whatever the mode, with Status taken from the caller (default "R").
            CacAtividadeModel novaAtividadeModel = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = Atividade,
                Status = Status,
                DtaAtividade = Agora,
                DtaContatoAgendado = DtaContatoAgendado,
                DtaContatoRealizado = DtaContatoRealizado,
                Observacao = historico.Trim(),
                Integrado = "N",
                TipoResgate = null,
                Providencia = verificador,
                Chassi = chassi
            };

            atividadeModulo.PostCacAtividade(novaAtividadeModel);

            //Atualizando a atividade original recebida na consulta pq da erro quando tentamos inserir.
            if (Atividade == "TDR")
            {
                // Both TDR branches have replaced atividadeModel with the loaded activity, so this
                // saves the original with its realized date; for RTD the empty model is never
                // saved.
                atividadeModulo.PutCacAtividade(atividadeModel, false, true);
            }
        }

        /// <summary>
        /// Atualiza o test-drive para o status de realizado do campo Situacao.
        /// </summary>
        /// <param name="registro">Valores dos identificadores da agenda de test-drive.</param>
        public void PutTestDriveFAA(VeiAgendaTestDriveFAA registro)
        {
            if (!string.IsNullOrEmpty(registro.Chassi))
            {
                var testDriveModulo = new VeiAgendaTestDriveModulo();
                // The lookup uses the agenda's own scheduled date, not a CAC activity; when
                // nothing matches, the exception below is raised and nothing is written.
                var agendaTestDrive = testDriveModulo.GetVeiAgendaTestDrive(registro.Empresa, registro.Revenda, registro.Chassi, registro.DtaAgendamento);

                if (agendaTestDrive != null)
                {
                    agendaTestDrive.Situacao = 'F';
                    agendaTestDrive.DtaRealizacao = DateTime.Now;
                    testDriveModulo.PutVeiAgendaTestDrive(agendaTestDrive);
                }
                else
                {
                    throw new BeltaroException("Não foi encontrado nenhum registro com os identificadores atuais.");
                }
            }
            else
            {
                throw new BeltaroException("O Chassi não pode ser nulo para registrar.");
            }
        }

        /// <summary>
        /// Exclui o teste drive.
        /// </summary>
        /// <param name="registro">Valores dos identificadores da agenda de test-drive.</param>
        public void DeleteTestDriveFAA(VeiAgendaTestDriveFAA registro)
        {
            if (!string.IsNullOrEmpty(registro.Chassi))
            {
                var testDriveModulo = new VeiAgendaTestDriveModulo();
                // Unlike PutTestDriveFAA, no lookup comes before the delete, so a key that matches
                // nothing raises no error here.
                testDriveModulo.DeleteVeiAgendaTestDrive(registro.Empresa, registro.Revenda, registro.Chassi, registro.DtaAgendamento);
            }
            else
            {
                throw new BeltaroException("O Chassi não pode ser nulo para excluir o test-drive.");
            }
        }
    }
}
