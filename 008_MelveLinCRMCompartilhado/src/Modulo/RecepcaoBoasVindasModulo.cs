/*
 * Records, reschedules, cancels and completes a welcome-reception activity with code "RBV" on a
 * customer record in the CRM. Each flow starts from a contact: it reads that contact's
 * service-shop row (chassis and appointment date), finds the record for the chassis, and then
 * writes CRM data through the CRM modules. Every write goes in two steps: a providence is created
 * first, and its returned id is stored on the new activity. The recording flow hands off to the
 * rescheduling flow when the record already has an "RBV" activity with status "P".
 */
using System;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    /// <summary>
    /// Has no fields; every method builds its module objects per call, so the methods share no
    /// state and need no call order.
    /// </summary>
    public class RecepcaoBoasVindasModulo
    {
        #region RECEPCAO BOAS VINDAS

        /// <summary>
        /// Gerar Recepção de Boas-Vindas
        /// </summary>
        public void GravarCompromissoRecepcaoBoasVindas(int Empresa, int Revenda, int Contato)
        {
            // Every failure below, including those thrown by ReagendarRecepcaoBoasVindas, is
            // rethrown with a prefix, so a rescheduling error reads "Recepção de Boas-Vindas.
            // Falha ao reagendar atividade. …".
            try
            {
                // This one text serves as both the providence description and the activity
                // observation.
                string descricaoAtividade = "RECEPCAO DE BOAS-VINDAS";
                var dataRow = new Oficina.Modulo.OfiAtendimentoModulo().ObterDadosRecepçaoBoasVindas(Empresa, Revenda, Contato);

                if (dataRow == null)
                {
                    throw new Exception("Não encontrou dados da Pré-OS.");
                }
                var Chassi = dataRow["CHASSI"].ToString();

                // The appointment date is checked before the chassis, so a row missing both
                // reports the date error. The parse uses the current culture's date format.
                if (string.IsNullOrEmpty(dataRow["DTA_AGENDAMENTO"].ToString()))
                { throw new Exception("Data de agendamento não informado (OFI_ATENDIMENTO)."); }
                var DtaAgendamento = DateTime.Parse(dataRow["DTA_AGENDAMENTO"].ToString());

                if (string.IsNullOrEmpty(Chassi))
                {
                    throw new Exception("Chassi não informado.");
                }


                CRM.Modulo.CacFichaModulo cacFichaModulo = new CRM.Modulo.CacFichaModulo();
                var Ficha = cacFichaModulo.ObterFichaChassi(Empresa, Revenda, Chassi);
                // A record number of zero or below means the chassis has no record, and the flow
                // stops here.
                if (Ficha <= 0)
                {
                    throw new Exception("Veículo não possui Ficha no MelveLin Vendas.");
                }


                CRM.Modulo.CacAtividadeModulo cacAtividadeModulo = new CRM.Modulo.CacAtividadeModulo();
                // The activity code is passed with its single quotes included, as in every other
                // lookup in this class.
                var cacAtividadeModel = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'RBV'");
                bool somenteReagendar = false;
                // Only an existing "RBV" activity with status "P" leads to rescheduling. No
                // activity, an empty status or any other status all create a new activity.
                if (cacAtividadeModel != null && !string.IsNullOrEmpty(cacAtividadeModel.Status) && cacAtividadeModel.Status == "P")
                {
                    somenteReagendar = true;
                }

                if (somenteReagendar)
                {
                    // This call reads the service-shop row and the record again from the same
                    // Contato rather than reusing the values already read here.
                    ReagendarRecepcaoBoasVindas(Empresa, Revenda, Contato);
                }
                else
                {
                    long ContatoPrincipal = cacFichaModulo.ObterContatoPrincipal(Empresa, Revenda, Ficha);
                    int Usuario = cacFichaModulo.ObterCodigoUsuarioFicha(Empresa, Revenda, Ficha);
                    // Joins the activities of the record's main contact to the record and its main
                    // contact, and converts the first column of the first row to the contact form
                    // code used on the providence.
                    int FormaContatoFicha = Utils.CNPComponentes.StringExtensionMethods.ToInt(Utils.Conexao.GetInstance().GetData($@"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {Empresa}
                                                                           and CA.REVENDA = {Revenda}
                                                                           and CA.CONTATO = {ContatoPrincipal}").Tables[0].Rows[0][0].ToString());
                    // The form code looked up under "TELA" is passed as the providence's second
                    // form argument.
                    int FormaContato = new CRM.Modulo.CacContatoModulo().ObterFormaContato(Empresa, "TELA");
                    int NovoConsultorAgendamento = Usuario;

                    Faturamento.Modulo.FatVendedorModulo fatVendedorModulo = new Faturamento.Modulo.FatVendedorModulo();
                    // The consultant is replaced only when VendedorAtivo returns exactly "N". Any
                    // other answer keeps the record's own user.
                    if (fatVendedorModulo.VendedorAtivo(Usuario) == "N")
                    {
                        NovoConsultorAgendamento = fatVendedorModulo.ObterNovoConsultorColaboracaoVendas(Empresa, Revenda);
                    }

                    CRM.Modulo.CacProvidenciaModulo cacProvidenciaModulo = new CRM.Modulo.CacProvidenciaModulo();
                    // The providence must exist before the activity, because its returned id fills
                    // Providencia below and links the two rows.
                    var ProvidenciaID = cacProvidenciaModulo.IncluirProvidencia(Empresa, Revenda, ContatoPrincipal, Usuario, NovoConsultorAgendamento, FormaContatoFicha, FormaContato, descricaoAtividade, null, -1, false, "RBV", "S", "N", "M", null, null);

                    // The new activity gets status "P", the current time as its activity date, and
                    // the service-shop appointment date as the scheduled contact date.
                    DTO.Models.CRM.CacAtividadeModel cacAtividade = new()
                    {
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Contato = ContatoPrincipal,
                        Ficha = Ficha,
                        Atividade = "RBV",
                        Status = "P",
                        DtaAtividade = DateTime.Now,
                        DtaContatoAgendado = DtaAgendamento,
                        DtaContatoRealizado = null,
                        Observacao = descricaoAtividade,
                        Integrado = "S",
                        Providencia = ProvidenciaID
                    };

                    CRM.Modulo.CacAtividadeModulo cacAtividadeModuloNovo = new CRM.Modulo.CacAtividadeModulo();
                    cacAtividadeModuloNovo.PostCacAtividade(cacAtividade);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Recepção de Boas-Vindas. " + ex.Message);
            }
        }

        /// <summary>
        /// Moves the existing "RBV" activity to the appointment date now held on the service-shop
        /// row. It is also reached from GravarCompromissoRecepcaoBoasVindas.
        /// </summary>
        public void ReagendarRecepcaoBoasVindas(int Empresa, int Revenda, int Contato)
        {
            try
            {
                var dataRow = new Oficina.Modulo.OfiAtendimentoModulo().ObterDadosRecepçaoBoasVindas(Empresa, Revenda, Contato);

                if (dataRow == null)
                {
                    throw new Exception("Não encontrou dados da Pré-OS.");
                }
                var Chassi = dataRow["CHASSI"].ToString();

                if (string.IsNullOrEmpty(dataRow["DTA_AGENDAMENTO"].ToString()))
                { throw new Exception("Data novo agendamento não informado (OFI_ATENDIMENTO)."); }
                var DtaAgendamento = DateTime.Parse(dataRow["DTA_AGENDAMENTO"].ToString());

                if (string.IsNullOrEmpty(Chassi))
                {
                    throw new Exception("Chassi não informado.");
                }


                CRM.Modulo.CacFichaModulo cacFichaModulo = new CRM.Modulo.CacFichaModulo();
                var Ficha = cacFichaModulo.ObterFichaChassi(Empresa, Revenda, Chassi);
                if (Ficha <= 0)
                {
                    throw new Exception("Veículo não possui Ficha no MelveLin Vendas.");
                }


                CRM.Modulo.CacAtividadeModulo cacAtividadeModulo = new CRM.Modulo.CacAtividadeModulo();
                var cacAtividadeModel = cacAtividadeModulo.GetCacAtividade(Empresa, Revenda, Ficha, "'RBV'");

                // Nothing is written when the dates match. For example, with a stored date of
                // 10/05 09:00 and a row date of 12/05 14:00, a reschedule request from the first
                // to the second is sent.
                if (cacAtividadeModel.DtaContatoAgendado != DtaAgendamento)
                {
                    DTO.Models.CRM.ReagendarAtividadeModel request = new()
                    {
                        Empresa = Empresa,
                        Revenda = Revenda,
                        IdAtividade = cacAtividadeModel.IdAtividade.GetValueOrDefault(),
                        Descricao = $"RECEPCAO DE BOAS-VINDAS REAGENDADO DE {cacAtividadeModel.DtaContatoAgendado} PARA {DtaAgendamento}",
                        DescricaoNovoAgendamento = "NOVO COMPROMISSO POR AGENDA DE RECEPCAO DE BOAS-VINDAS REAGENDADO",
                        NovaDtaAgendamento = DtaAgendamento,
                    };


                    CRM.Modulo.CacAtividadeModulo cacAtividadeModuloAlt = new CRM.Modulo.CacAtividadeModulo();
                    cacAtividadeModuloAlt.ReagendarAtividade(request);
                }
            }
            catch (Exception ex)
            {
                // The caller sees "Falha ao reagendar atividade. " followed by the inner message.
                throw new Exception("Falha ao reagendar atividade. " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other two service-shop flows, this one takes Contato as a long and does not
        /// require an appointment date. Only the chassis is validated.
        /// </summary>
        public void CancelarRecepcaoBoasVindas(int Empresa, int Revenda, long Contato)
        {
            try
            {
                var dataRow = new Oficina.Modulo.OfiAtendimentoModulo().ObterDadosRecepçaoBoasVindas(Empresa, Revenda, Contato);

                if (dataRow == null)
                {
                    throw new Exception("Não encontrou dados da Pré-OS.");
                }
                var Chassi = dataRow["CHASSI"].ToString();

                if (string.IsNullOrEmpty(Chassi))
                {
                    throw new Exception("Chassi não informado.");
                }


                CRM.Modulo.CacFichaModulo cacFichaModulo = new CRM.Modulo.CacFichaModulo();
                var Ficha = cacFichaModulo.ObterFichaChassi(Empresa, Revenda, Chassi);
                if (Ficha <= 0)
                {
                    throw new Exception("Veículo não possui Ficha no MelveLin Vendas.");
                }


                long ContatoPrincipal = cacFichaModulo.ObterContatoPrincipal(Empresa, Revenda, Ficha);
                int Usuario = cacFichaModulo.ObterCodigoUsuarioFicha(Empresa, Revenda, Ficha);
                int FormaContatoFicha = Utils.CNPComponentes.StringExtensionMethods.ToInt(Utils.Conexao.GetInstance().GetData($@"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {Empresa}
                                                                           and CA.REVENDA = {Revenda}
                                                                           and CA.CONTATO = {ContatoPrincipal}").Tables[0].Rows[0][0].ToString());

                // As in the recording flow, the form code comes from "TELA".
                int FormaContato = new CRM.Modulo.CacContatoModulo().ObterFormaContato(Empresa, "TELA");

                CRM.Modulo.CacProvidenciaModulo cacProvidenciaModulo = new CRM.Modulo.CacProvidenciaModulo();
                // Passes -1 in the position where the recording flow passes the scheduling
                // consultant, with a cancellation text as description.
                var ProvidenciaID = cacProvidenciaModulo.IncluirProvidencia(Empresa, Revenda, ContatoPrincipal, Usuario, -1, FormaContatoFicha, FormaContato, "SERVICO DE RECEPÇÃO DE BOAS-VINDAS CANCELADO", null, -1, false, "RBV", "S", "N", "M", null, null);

                // Written as a new activity with status "C". The scheduled date is cleared and
                // both the activity and realized dates are set to now; the existing "RBV" activity
                // is not updated here.
                DTO.Models.CRM.CacAtividadeModel cacAtividade = new()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = ContatoPrincipal,
                    Ficha = Ficha,
                    Atividade = "RBV",
                    Status = "C",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = null,
                    DtaContatoRealizado = DateTime.Now,
                    Observacao = "COMPROMISSO CANCELADO DEVIDO A DESISTENCIA DO CLIENTE",
                    Integrado = "S",
                    Providencia = ProvidenciaID
                };

                CRM.Modulo.CacAtividadeModulo cacAtividadeModuloNovo = new CRM.Modulo.CacAtividadeModulo();
                cacAtividadeModuloNovo.PostCacAtividade(cacAtividade);
            }
            catch (Exception ex)
            {
                // The caller sees "Falha ao cancelar atividade. " followed by the inner message.
                throw new Exception("Falha ao cancelar atividade. " + ex.Message);
            }
        }

        /// <summary>
        /// Marks the welcome contact as done for a record. There is no try/catch here, so
        /// BeltaroException reaches the caller with HTTP 412 (PreconditionFailed) unwrapped.
        /// </summary>
        public void RealizarCompromissoRecepcaoBoasVindas(DTO.Models.CRM.Compartilhado.RecepcaoBoasVindasModel.FiltroRealizarBoasVindas Filtros)
        {
            CRM.Modulo.CacFichaModulo cacFichaModulo = new CRM.Modulo.CacFichaModulo();
            CRM.Modulo.CacAtividadeModulo cacAtividadeModulo = new CRM.Modulo.CacAtividadeModulo();
            // Works from the record number given in the filter rather than from a service-shop
            // row, so no chassis lookup happens.
            var cacAtividadeModel = new CRM.Modulo.CacAtividadeModulo().GetCacAtividade(Filtros.Empresa, Filtros.Revenda, Filtros.Ficha, "'RBV'");

            // A missing activity and one with an empty status produce the same "no activity"
            // error.
            if (cacAtividadeModel == null || string.IsNullOrEmpty(cacAtividadeModel.Status))
            {
                throw new ExceptionManager.BeltaroException("Ficha não possui atividade de Recepção de Boas-Vindas.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
            else if (cacAtividadeModel.Status != "P")
            {
                // The status code is turned into readable text for the message by
                // ObterstatusDescricao.
                throw new ExceptionManager.BeltaroException("Ultima atividade de Recepção de Boas-Vindas com Status " + cacAtividadeModulo.ObterstatusDescricao(cacAtividadeModel.Status) + ", não pode ser realizada.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            long ContatoPrincipal = cacFichaModulo.ObterContatoPrincipal(Filtros.Empresa, Filtros.Revenda, Filtros.Ficha);
            // Unlike the service-shop flows, the form code here comes from "SHOW". The same code
            // is also passed to the follow-up cancellation below.
            int FormaContato = new CRM.Modulo.CacContatoModulo().ObterFormaContato(Filtros.Empresa, "SHOW");
            int FormaContatoFicha = Utils.CNPComponentes.StringExtensionMethods.ToInt(Utils.Conexao.GetInstance().GetData($@"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {Filtros.Empresa}
                                                                           and CA.REVENDA = {Filtros.Revenda}
                                                                           and CA.CONTATO = {ContatoPrincipal}").Tables[0].Rows[0][0].ToString());

            string StatusDescricao = "CONTATO PESSOAL REALIZADO";
            // A Realizado value of 1 selects the "not done" text and leaves any follow-up
            // untouched. Any other value keeps the "done" text and cancels a pending "FWP"
            // follow-up.
            if (Filtros.Realizado == 1)
            {
                StatusDescricao = "CONTATO BOAS-VINDAS NAO REALIZADO";
            }
            else
            {
                // Reusing cacAtividadeModel is harmless because the "RBV" checks above are already
                // finished.
                cacAtividadeModel = new CRM.Modulo.CacAtividadeModulo().GetCacAtividade(Filtros.Empresa, Filtros.Revenda, Filtros.Ficha, "'FWP'");
                if (cacAtividadeModel != null && !string.IsNullOrEmpty(cacAtividadeModel.Status) && cacAtividadeModel.Status == "P")
                {
                    // The follow-up is cancelled before the "RBV" providence and activity are
                    // written. If it throws, nothing below runs.
                    new CRM.Compartilhado.Modulo.FollowUpModulo(Filtros.Empresa, Filtros.Revenda, ContatoPrincipal, Filtros.Ficha)
                        .Cancelar(Filtros.Usuario, FormaContato, "CANCELADO FOLLOW-UP, REALIZADO CONTATO DE BOAS-VINDAS.");
                }
            }

            CRM.Modulo.CacProvidenciaModulo cacProvidenciaModulo = new CRM.Modulo.CacProvidenciaModulo();
            // Here the user from the filter is recorded, not the record's own user as in the
            // service-shop flows.
            var ProvidenciaID = cacProvidenciaModulo.IncluirProvidencia(Filtros.Empresa, Filtros.Revenda, ContatoPrincipal, Filtros.Usuario, -1, FormaContatoFicha, FormaContato, StatusDescricao, null, -1, false, "RBV", "S", "N", "M", null, null);

            // The status is "R" on both branches; only the description and observation text show
            // whether the contact happened.
            DTO.Models.CRM.CacAtividadeModel cacAtividade = new()
            {
                Empresa = Filtros.Empresa,
                Revenda = Filtros.Revenda,
                Contato = ContatoPrincipal,
                Ficha = Filtros.Ficha,
                Atividade = "RBV",
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = StatusDescricao,
                Integrado = "S",
                Providencia = ProvidenciaID
            };

            // Posted through the instance created at the start of the method, which also supplied
            // the status description.
            cacAtividadeModulo.PostCacAtividade(cacAtividade);
        }
        #endregion
    }
}
