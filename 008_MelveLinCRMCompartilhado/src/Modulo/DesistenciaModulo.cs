/*
 * Handles the desistência of a ficha. RegistrarDesistenciaFicha validates the request, cancels the
 * ficha's pending activities, and then either opens a pending "RVN" revalidation or records a
 * "DES" activity. It may then notify the leads campaign module. RegistrarDesistenciaRevalidacao
 * closes a pending "RVN" and opens an "EBR" rescue entry. Every activity created here first gets a
 * providência from IncluirProvidencia, and the returned code is stored in the activity's
 * Providencia. All methods write to the shared field cacAtividade, so after any call it holds only
 * the last model built or loaded.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos.Campanhas;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class DesistenciaModulo
    {
        private readonly CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();
        private readonly CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo();
        private readonly VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();
        /// <summary>
        /// Working model reused across methods and loop iterations; each method assigns it before
        /// use, so no value carries meaning between public calls.
        /// </summary>
        private CacAtividadeModel cacAtividade;
        /// <summary>
        /// Activity code "DES", used both as the activity code of the withdrawal record and as the
        /// activity passed to IncluirProvidencia in every method here.
        /// </summary>
        private const string ATIVIDADE = "DES";

        /// <summary>
        /// Closes the ficha's "RVN" activity by setting status "R" and stamping the contact as done
        /// now.
        /// </summary>
        public void RemoveRevalidacaoPendente(DesistenciaModel pFiltro)
        {
            // The activity code is passed already wrapped in single quotes, as the lookup expects.
            cacAtividade = cacAtividadeModulo.GetCacAtividade(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, "'RVN'");
            cacAtividade.Status = "R";
            cacAtividade.DtaContatoRealizado = DateTime.Now;
            cacAtividadeModulo.PutCacAtividade(cacAtividade);
        }

        /// <summary>
        /// Creates the providência first, then posts a "DES" activity linked to it. The activity is
        /// already in status "R", with both its activity and done dates set to now and no scheduled
        /// date.
        /// </summary>
        public void RegistraDesistencia(DesistenciaModel pFiltro, int FormaContato, string Comentario)
        {
            var providencia = cacProvidenciaModulo.IncluirProvidencia(
                pFiltro.Empresa,
                pFiltro.Revenda,
                pFiltro.Contato,
                pFiltro.Usuario,
                -1,
                FormaContato,
                FormaContato,
                Comentario,
                null,
                pFiltro.Motivo,
                false,
                ATIVIDADE,
                "S",
                "N",
                "M", null, null, null);

            // The observation comes from pFiltro.Comentario, not the Comentario argument. So a
            // default comment chosen by the caller reaches only the providência.
            cacAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = ATIVIDADE,
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = pFiltro.Comentario,
                Integrado = "N",
                Providencia = providencia
            };

            cacAtividadeModulo.PostCacAtividade(cacAtividade, false, true);
        }

        /// <summary>
        /// Uses the user and forma de contato stored on the contact, obtained through the out
        /// parameters, rather than values from pFiltro. It then prefixes the comment before
        /// creating the providência.
        /// </summary>
        public void RegistraEntradaResgate(DesistenciaModel pFiltro)
        {
            var cacContatoModulo = new MelveLin.CRM.Modulo.CacContatoModulo();

            int codigoUsuario;
            int formaContato;

            cacContatoModulo.ObterUsuarioFormaContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, out codigoUsuario, out formaContato);

            var observacao = "DESISTENCIA CONFIRMADA PELO GERENTE: " + pFiltro.Comentario;

            var providencia = cacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Usuario, -1, formaContato, formaContato, observacao, null, pFiltro.Motivo, false, ATIVIDADE, "S", "N", "M");
            var dataAtual = DateTime.Now;
            // Built first as "PBR" with TipoResgate DesistenciaPendente, because ObterBuscaResgate
            // is called with this model before the code changes.
            cacAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = "PBR",
                Status = "P",
                DtaAtividade = dataAtual,
                DtaContatoAgendado = null,
                DtaContatoRealizado = null,
                Observacao = null,
                Integrado = "N",
                TipoResgate = (int)Definitions.BuscasResgate.TipoRegistro.DesistenciaPendente,
                Providencia = providencia
            };
            // The scheduled date is derived from the same dataAtual used for DtaAtividade and from
            // the rescue search found for the model.
            cacAtividade.DtaContatoAgendado = cacAtividadeModulo.RetornaDataAgendada(dataAtual, cacAtividadeModulo.ObterBuscaResgate(cacAtividade));
            // The code is switched to "EBR" only after the scheduling lookup, so the posted
            // activity is an "EBR" with the date computed for "PBR".
            cacAtividade.Atividade = "EBR";
            cacAtividadeModulo.PostCacAtividade(cacAtividade);
        }

        /// <summary>
        /// Opens a pending "RVN" activity of type RevalidacaoNegocio with no scheduled date. Its
        /// providência text is the comment prefixed with the revalidation label.
        /// </summary>
        public void RegistraEntradaRevalidacao(DesistenciaModel pFiltro, int FormaContato, string Comentario)
        {
            var providencia = cacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Usuario, -1, FormaContato, FormaContato, "ENTRADA EM REVALIDAÇÃO DE NEGÓCIO: " + Comentario, null, pFiltro.Motivo, false, ATIVIDADE, "S", "N", "M");
            var dataAtual = DateTime.Now;
            cacAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = "RVN",
                Status = "P",
                DtaAtividade = dataAtual,
                DtaContatoAgendado = null,
                DtaContatoRealizado = null,
                Observacao = null,
                Integrado = "N",
                TipoResgate = (int)Definitions.BuscasResgate.TipoRegistro.RevalidacaoNegocio,
                Providencia = providencia
            };
            cacAtividadeModulo.PostCacAtividade(cacAtividade, false, true);
        }

        public void CancelaAtividadesPendentes(DesistenciaModel pFiltro)
        {
            // Rescue controls of the ficha are cancelled before the pending activities are read.
            cacAtividadeModulo.CancelaControlesResgate(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha);

            // This model is the query filter (empresa, revenda, ficha, status "P"); it is also
            // reused as the update model in the first branch below.
            cacAtividade = new CacAtividadeModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Ficha = pFiltro.Ficha,
                Status = "P"
            };

            var dtAtividade = cacAtividadeModulo.GetCacAtividade(cacAtividade);
            // Read once before the loop; when true, a suffix is appended to every cancellation
            // observation created in the else branch.
            var propostaComNfDev = veiPropostaModulo.PropostaComNfDevolucaoPelaFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha);
            foreach (DataRow row in dtAtividade.Rows)
            {
                // Codes matching the pattern EBR|RVN, ignoring case, are updated in place to
                // status "C". The object updated may be one built by an earlier else iteration, so
                // fields not set here keep that iteration's values.
                if (row["COD_ATIVIDADE"].ToString().Match("EBR|RVN", RegexOptions.IgnoreCase).Success)
                {
                    cacAtividade.Status = "C";
                    cacAtividade.Observacao = "EXPIRAÇÃO CANCELADA DEVIDO A DESISTÊNCIA";
                    cacAtividade.Contato = row["CONTATO"].ToString().ToInt();
                    cacAtividade.IdAtividade = row["ID_ATIVIDADE"].ToString().ToInt();
                    cacAtividade.Atividade = row["COD_ATIVIDADE"].ToString();

                    cacAtividadeModulo.PutCacAtividade(cacAtividade);
                }
                else
                {
                    // Any other pending activity is not updated. Instead, a new cancelled record
                    // with the same code and Integrado "S" is posted, with its own providência.
                    cacAtividade = new CacAtividadeModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        Contato = row["CONTATO"].ToString().ToInt(),
                        Ficha = pFiltro.Ficha,
                        DtaAtividade = DateTime.Now,
                        Atividade = row["COD_ATIVIDADE"].ToString(),
                        Status = "C",
                        Observacao = "COMPROMISSO CANCELADO DEVIDO A DESISTENCIA DO CLIENTE",
                        Integrado = "S",
                    };
                    // A "CVP" activity gets its own text, replacing the default observation before
                    // any suffix is added.
                    if (cacAtividade.Atividade == "CVP")
                        cacAtividade.Observacao = "SERVICO DE COLABORAÇÃO DE VENDAS E PÓS-VENDAS CANCELADO";
                    if (propostaComNfDev)
                        cacAtividade.Observacao += ". FICHA COM NF DE DEVOLUÇÃO, NÃO GERA EVENTO.";
                    // Takes the forma de contato of the ficha's principal contact. If the query
                    // returns no row, Rows[0] throws and the loop stops.
                    var formaContato = Conexao.GetInstance().GetData($@"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {cacAtividade.Empresa}
                                                                           and CA.REVENDA = {cacAtividade.Revenda}
                                                                           and CA.CONTATO = {cacAtividade.Contato}").Tables[0].Rows[0][0].ToString().ToInt();
                    var CodigoProvidencia = cacProvidenciaModulo.IncluirProvidencia(cacAtividade.Empresa, cacAtividade.Revenda, cacAtividade.Contato,
                                    pFiltro.Usuario, -1, formaContato, formaContato, cacAtividade.Observacao, null, pFiltro.Motivo, false, cacAtividade.Atividade, "S", "N", "M");
                    cacAtividade.Providencia = CodigoProvidencia;
                    cacAtividadeModulo.PostCacAtividade(cacAtividade);
                }
            }
        }

        /// <summary>
        /// Check order matters: forma de contato and motivo, proposal state, temperature and
        /// pending "RVN" are all validated before anything is written. CancelaAtividadesPendentes
        /// is the first step that changes data.
        /// </summary>
        public void RegistrarDesistenciaFicha(DesistenciaModel pFiltro, bool OriginouAlteracaoInteresse = false)
        {
            if (pFiltro.FormaContato <= 0)
                throw new BeltaroException("Forma de contato não informada. ", statusCode: 412);
            if (pFiltro.Motivo <= 0)
                throw new BeltaroException("Motivo não informado. ", statusCode: 412);
            // A result greater than zero means the contact's ficha has a proposal. That proposal
            // then blocks the withdrawal unless its situation is empty, is "8", or the proposal
            // has a return invoice.
            var proposta = veiPropostaModulo.ObterPropostaFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
            if (proposta > 0)
            {
                var propostaSituacao = veiPropostaModulo.VeiPropostaSituacao(pFiltro.Empresa, pFiltro.Revenda, proposta);
                if (!string.IsNullOrEmpty(propostaSituacao) &&
                    propostaSituacao != "8" &&
                    !veiPropostaModulo.PropostaComNfDevolucao(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato))
                {
                    throw new Exception($"Não é permitido realizar desistência em Ficha com Proposta que não esteja cancelada (Ficha [{pFiltro.Ficha}], Proposta [{proposta}] Situação [{veiPropostaModulo.ObterDescricaoPropostaSituacao(propostaSituacao)}]).");
                }
            }
            var temperatura = new MelveLin.CRM.Modulo.CacFichaModulo().ObterTemperaturaFichaPeloContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);

            // Fichas whose temperature matches F or E, ignoring case, are rejected with status
            // 412.
            if (temperatura.Match("F|E", RegexOptions.IgnoreCase).Success)
            {
                throw new BeltaroException("Ficha com status [" + MelveLin.CRM.Modulo.CacFichaModulo.ObterDescricaoTemperatura(temperatura) + "] não pode informar a desistência.", statusCode: 412);
            }

            cacAtividade = cacAtividadeModulo.GetCacAtividade(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, "'RVN'");
            if (cacAtividade != null && cacAtividade.Status == "P")
            {
                throw new BeltaroException("Não é permitido realizar desistência em Ficha com revalidação de negócio pendente.", statusCode: 412);
            }

            // The showroom condition holds when the ficha already has a showroom contact, or else
            // when the forma de contato given in the request is a showroom one.
            var fichaContShowroom = new MelveLin.CRM.Modulo.CacFichaModulo().FichaTemContatoShowRoom(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha);
            if (!fichaContShowroom)
            {
                fichaContShowroom = new MelveLin.CRM.Modulo.CacFormaContatoModulo().VerificaFormaContatoShowroom(pFiltro.Empresa, pFiltro.FormaContato);
            }

            var formaContatoFicha = pFiltro.FormaContato;
            var comentarioCompleto = pFiltro.Comentario;

            //Cancelando atividades PENDENTES da ficha
            CancelaAtividadesPendentes(pFiltro);

            // The default "VENDA PERDIDA" only replaces the local copy; pFiltro.Comentario stays
            // empty for the activity observation and the campaign notification.
            if (string.IsNullOrEmpty(comentarioCompleto))
            {
                comentarioCompleto = "VENDA PERDIDA";
            }

            // A revalidation is opened only for a showroom ficha with no proposal that did not
            // come from an interest change. Otherwise, evaluations are unlinked and a "DES"
            // activity is recorded.
            if (fichaContShowroom && proposta <= 0 && !OriginouAlteracaoInteresse)
            {
                RegistraEntradaRevalidacao(pFiltro, formaContatoFicha, comentarioCompleto);
            }
            else
            {
                //Desvincular avaliações da ficha
                new VeiAvaliacaoModulo().DesvincularAvaliacoes(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, -1, pFiltro.FormaContato);
                RegistraDesistencia(pFiltro, formaContatoFicha, comentarioCompleto);
            }

            var leadsTdos = new ToyLeadsTDosCampanhasModulo();

            // The campaign notification runs after the activities are recorded, and only for
            // empresa/revenda pairs that use the leads module.
            if (leadsTdos.UtilizaLeadsTdos(pFiltro.Empresa, pFiltro.Revenda))
            {
                leadsTdos.NotificarSelrozoSeCampanha(new DTO.Models.Fabrica.Selrozo.Campanhas.ToyNotificarCampanhaModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    NumeroFicha = pFiltro.Ficha,
                    StatusLead = "Closed - Not Converted",
                    CodigoMotivo = pFiltro.Motivo,
                    CodigoUsuario = pFiltro.Usuario,
                    Observacao = pFiltro.Comentario
                });
            }
        }

        /// <summary>
        /// Order matters: the pending "RVN" is closed first, then an "EBR" rescue entry is created
        /// for the same ficha.
        /// </summary>
        public void RegistrarDesistenciaRevalidacao(DesistenciaModel pFiltro)
        {
            RemoveRevalidacaoPendente(pFiltro);
            RegistraEntradaResgate(pFiltro);
        }
    }
}
