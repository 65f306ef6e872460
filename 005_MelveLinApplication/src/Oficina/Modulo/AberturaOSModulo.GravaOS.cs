/*
 * Opens a workshop service order for one service contact inside the caller's transaction. GravaOS
 * first settles which contact to use, copying it when it already has an order. It then fills an
 * OfiOrdemServicoModel from the request model, the contact's parameters and the workshop
 * parameters, and inserts the header. With the number fixed, it moves the contact's requests,
 * allocated parts and requested services into order lines, may add yard-insurance and
 * industrialisation services, and points contact, attendance, schedule and check-in rows at the
 * new number. Instance state links calls: AtendimentoRapido and GravaContinuacao steer the flow,
 * PrimeiraOs tracks the first order and NroOS keeps the number written.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Mobile.Modulo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        /// <summary>
        /// Returns true once the order and its lines are written, and false only when the contact
        /// copy gives 0. Tipo picks which requests are moved. "T" takes every request of the
        /// contact, and "E", "I", "G" and "R" take only requests with that service type. Any other
        /// value moves none, but still opens the header. A nroSolicitacaoSeparada of -1 takes every
        /// matching request, while 0 or more takes only that request number. Messages for the user
        /// are appended to modelResposta. Validation failures and the mechanic question leave as
        /// BeltaroException, and every write goes through the transaction in conexao.
        /// </summary>
        public bool GravaOS(AberturaOSModel model, ref AberturaOSResposta modelResposta, ref DbTransaction conexao, string Tipo, string PerguntaMecanicoUsuario = null, string PerguntaGeraContato = null, string recapagemAlvodor = null, bool isAutoshop = false,int nroSolicitacaoSeparada = -1)
        {
            //Geral
            string SQLLog;
            #region Variáveis
            // Holds the TIPO_SERVICO_OS of the last request moved into the order. It stays null
            // when no request is moved. It is passed as it stands to GravaServico for each
            // industrialisation service near the end.
            string c = null;
            // Guards the yard-insurance service. It turns true once that service is written, so
            // the requests that follow in the same call cannot add it again. It does not feed the
            // method's result, which is true on every path that reaches the end.
            bool retorno = false;
            string comando;
            // Each flag turns true when a request of that service type is moved into the order,
            // and it never turns back. Together they rewrite the header's SERVICO_* columns after
            // all lines are in and choose the one type sent to the SMS. The "C" type maps to the
            // last flag. temOSExterna is also what opens the way to the yard-insurance service.
            bool temOSInterna = false, temOSExterna = false, temOSGarantia = false, temOSRevisao = false, temPmsScania = false;
            // Declared as IList so that autoshop can replace it with a de-duplicated list before
            // the default services are inserted.
            IList<string> tiposServicosConcat = new List<string>();

            long fichaPatio = 0;
            // These values describe the yard-insurance service line. They are filled only when
            // that service has a price for the vehicle model, and they are read only by the
            // inserts in that same branch.
            int itemServicoPatio = 0;
            double valorServicoPatio = 0;
            double fatorTempoPatio = 0;
            int idServicoPatio = 0;
            string resumoServicoPatio = null;


            #endregion
            // Built once from empresa and revenda, because its Marca is read at several points. It
            // decides the rework reason rule, the send to the outside system after the header is
            // filled, the sales-file lookup after the insert and the check-in link at the end.
            var GerRevendaModulo = new GerRevendaModulo(model.Empresa, model.Revenda);
            #region Variáveis DB
            // Read in the caller's transaction before anything is written. These defaults are only
            // a fallback. They apply when the contact has no transaction type of its own and the
            // matching service flag on the model is "S". A null result is tolerated, because every
            // later read goes through ?.
            TipoTransacaoParametroModel tiposTransacaoPadraoParametro = this.moduloOfiParametro.ObterTipoTransacaoParametros(model.Empresa, model.Revenda, conexao);
            #endregion

            #region
            string SqlExiste;

            bool existe = false;
            SqlExiste = "Select NRO_OS from OFI_ORDEM_SERVICO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";

            // If an order already exists for this contact, the contact is treated as used and a
            // copy of the service contact is made below. Only the first call for a contact opens
            // the order on the original contact.
            if (!string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(SqlExiste, model, conexao)))
            {
                existe = true;
            }

            // The check for a linked mechanic comes before any write. A quick-service user with no
            // mechanic is therefore rejected before the contact or the order is touched.
            if (AtendimentoRapido)
            {
                // The ?? 0 treats a user with no mechanic row and a user linked to mechanic 0 as
                // the same case, and both are rejected. Because of this check, every quick-service
                // part and service line later on has a user mechanic available.
                int mecanico = moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao) ?? 0;
                if (mecanico == 0)
                    throw new BeltaroException(string.Format("Usuário [{0}] não possui um mecânico vinculado. O.S. Não pode ser aberta.", model.UsuarioLogado));
            }
            //Se já existir, procura o próximo número para o contato.
            if (existe)
            {
                // GravaCopiaAtendimento gives the contact number the new order will use. A result
                // of 0 means no copy was made, and the method returns false without writing
                // anything else. From here on, model.Contato holds the copy, not the number the
                // caller passed in.
                model.Contato = funcoesGeraisOficina.GravaCopiaAtendimento(model.Empresa, model.Revenda, model.CodigoAgenda.Value, Tipo, conexao, nroSolicitacaoSeparada);
                if (model.Contato == 0)
                    return false;
            }

            //Pegar parametros do contato
            IDictionary<string, object> ConAtendimentoOrc = DictionaryConAtendimentoOrc(model.Empresa, model.Revenda, model.Cliente, model.Contato, conexao);
            #endregion

            // OS_CONTINUACAO is set only when this is not the first order written through this
            // instance in the current session. PrimeiraOs is set to false at the end of every
            // successful call.
            if (GravaContinuacao && !PrimeiraOs)
            {
                // The flag is written on model.Contato after the copy step. When a copy was made,
                // it therefore marks the copy and not the contact the caller passed in.
                DbContext.Execute("update CAC_CONTATO set OS_CONTINUACAO = 'S' where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato ", model, conexao);
            }

            // The UPDATE is built in pieces. TIPO_REVISAO_SERVICO is added only when Tipo is not
            // "T" and the instance member TipoRevisaoServico has a value. For example, Tipo "R"
            // with a value sets CHASSI and the revision type, while Tipo "T" always sets CHASSI
            // alone. SqlExiste is reused as a scratch string for several unrelated statements
            // later.
            SqlExiste = "UPDATE CAC_CONTATO set CHASSI = :Chassi";
            if (Tipo != "T" && !string.IsNullOrEmpty(TipoRevisaoServico))
            {
                SqlExiste += ", TIPO_REVISAO_SERVICO = :TipoRevisaoServico";
            }
            SqlExiste += " where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";

            // The anonymous object always carries TipoRevisaoServico, and only the text built
            // above decides whether the statement reads it. The chassis is written onto
            // model.Contato, which may be the copy made above.
            DbContext.Execute(SqlExiste, new { model.Empresa, model.Revenda, model.Contato, model.Chassi, TipoRevisaoServico }, conexao);

            // The header starts empty except for empresa and revenda. Every property not set below
            // keeps its default. That default is what the insert writes for the many listed
            // columns that this method never fills.
            OfiOrdemServicoModel OfiOrdemServico = new OfiOrdemServicoModel { Empresa = model.Empresa, Revenda = model.Revenda };

            
            //Variavel criada para o parametro de NRO_AUTOMATICO_OS
            IDictionary<string, object> OfiParam = moduloOfiParametro.OfiParametroDictionary(model.Empresa, model.Revenda, conexao);

            // If the parameter is not "S", the number typed on the model is used as it is, and no
            // numerator is consumed. The number is kept in the NroOS member as well, because the
            // industrialisation services further down read that member.
            if (OfiParam["NRO_AUTOMATICO_OS"]?.ToString() == "S")
            {
                // With automatic numbering the number typed on the model is ignored. The numerator
                // result is cast down to int, the type NroOS holds, and the call runs on the
                // caller's conexao.
                OfiOrdemServico.NroOS = (int)funcoesGeraisOficina.BuscaProximoNumeroEmGerNumerador(model.Empresa, model.Revenda, "NRO_OS", "OFI_ORDEM_SERVICO", conexao);
            }
            else
            {
                OfiOrdemServico.NroOS = model.NroOS.ToInt();
            }
            NroOS = OfiOrdemServico.NroOS;
            // The order is tied to model.Contato after the copy step. Every new order starts with
            // SITUACAO_OS 0 and SITUACAO_LANCAMENTO 'A'.
            OfiOrdemServico.Contato = model.Contato;
            OfiOrdemServico.SituacaoOS = 0;
            OfiOrdemServico.SituacaoLancamento = 'A';
            // A null or missing franchise value leaves ValFranquia null. The comparison below then
            // yields false, and SituacaoFranquia becomes 0.
            OfiOrdemServico.ValFranquia = ConAtendimentoOrc != null ? ConAtendimentoOrc["VAL_FRANQUIA"]?.ToString()?.ToDouble() : null;
            OfiOrdemServico.DescontoFranquia = 0;
            // Each service flag becomes 1 only for the exact string "S". Null, empty or any other
            // text, such as lowercase "s", gives 0. ServicoRevisao is always inserted as 0,
            // whatever the model says.
            OfiOrdemServico.ServicoInterno = string.IsNullOrEmpty(model.ServicoInterno) ? 0 : model.ServicoInterno == "S" ? 1 : 0;
            OfiOrdemServico.ServicoExterno = string.IsNullOrEmpty(model.ServicoExterno) ? 0 : model.ServicoExterno == "S" ? 1 : 0;
            OfiOrdemServico.ServicoGarantia = string.IsNullOrEmpty(model.ServicoGarantia) ? 0 : model.ServicoGarantia == "S" ? 1 : 0;
            OfiOrdemServico.ServicoRevisao = 0;
            if (OfiOrdemServico.ValFranquia > 0)
            {
                OfiOrdemServico.SituacaoFranquia = 1;
            }
            else
            {
                OfiOrdemServico.SituacaoFranquia = 0;
            }

            // When franchise departments are split, both department codes are copied from the
            // contact's parameters, and without contact parameters they stay null. When the
            // parameter is not "S", neither column is set, and both go in as null.
            if (OfiParam["UTILIZA_DIVISAO_DEP_FRANQUIA"].ToString() == "S")
            {
                OfiOrdemServico.DepartamentoFranquiaPecas = ConAtendimentoOrc == null ? null : ConAtendimentoOrc["DEPARTAMENTO_FRANQUIA_PECAS"].ToString().ToInt();
                OfiOrdemServico.DepartamentoFranquiaOficina = ConAtendimentoOrc == null ? null : ConAtendimentoOrc["DEPARTAMENTO_FRANQUIA_OFICINA"].ToString().ToInt();
            }

            OfiOrdemServico.BrirazoPeca = 1;
            OfiOrdemServico.ProximoServico = 1;
            // This optional numeric field, like NroVirada, NroPrisma, ObsPadrao and
            // MotivoAtendimento below, is converted only when it is not empty. An empty field
            // therefore leaves its column null and never reaches ToInt.
            if (!string.IsNullOrEmpty(model.Cotech))
            {
                OfiOrdemServico.MecanicoCotech = model.Cotech.ToInt();
            }
            // The category field is chosen by Tipo. "E" reads CategoriaOSExt, "I" reads
            // CategoriaOSInt, "G" reads CategoriaOSGar and "R" reads CategoriaOSRev, while "T" and
            // any other value read CategoriaOS. So several orders opened from one model can carry
            // different categories.
            if (Tipo == "E")
            {
                OfiOrdemServico.CategoriaOS = model.CategoriaOSExt.ToInt();
            }
            else if (Tipo == "I")
            {
                OfiOrdemServico.CategoriaOS = model.CategoriaOSInt.ToInt();
            }
            else if (Tipo == "G")
            {
                OfiOrdemServico.CategoriaOS = model.CategoriaOSGar.ToInt();
            }
            else if (Tipo == "R")
            {
                OfiOrdemServico.CategoriaOS = model.CategoriaOSRev.ToInt();
                // The revision coupon flag is set only for revision orders whose model has
                // CupomRevisao "S". In every other case the column is left null, never 'N'.
                if (model.CupomRevisao == "S")
                {
                    OfiOrdemServico.CupomRevisaoLorneren = 'S';
                }
            }
            else
            {
                OfiOrdemServico.CategoriaOS = model.CategoriaOS.ToInt();
            }
            if (!string.IsNullOrEmpty(model.NroVirada))
            {
                OfiOrdemServico.NroVirada = model.NroVirada.ToInt();
            }
            // Unlike the optional fields around it, Kilometragem is converted without an emptiness
            // check. The same Kilometragem and NroVirada are copied onto OFI_ATENDIMENTO near the
            // end.
            OfiOrdemServico.Kilometragem = model.Kilometragem.ToInt();
            if (!string.IsNullOrEmpty(model.NroPrisma))
            {
                OfiOrdemServico.NroPrisma = model.NroPrisma.ToInt();
            }
            // The prism colour and fuel level are copied as they stand, so empty strings reach the
            // insert unchanged.
            OfiOrdemServico.CorPrisma = model.CorPrisma;

            OfiOrdemServico.NivelCombustivel = model.NivelCombustivel;
            // Emission date and time come from two separate model fields. Both must have a value,
            // or .Value throws before any order is written.
            DateTime dataEmissao = new DateTime(model.DataEmissao.Value.Year, model.DataEmissao.Value.Month, model.DataEmissao.Value.Day, model.HoraEmissao.Value.Hour, model.HoraEmissao.Value.Minute, model.HoraEmissao.Value.Second, DateTimeKind.Local);
            // The emission instant joins the day of DataEmissao with the hour, minute and second
            // of HoraEmissao, and it drops milliseconds. DtaUltimaAlteracao starts equal to it,
            // and AtualizaDataAlteracaoOS refreshes it after the insert.
            OfiOrdemServico.DtaEmissao = dataEmissao;
            OfiOrdemServico.DtaUltimaAlteracao = dataEmissao;
            if (model.HoraConclusao != null)
            {
                // DtaPrometida is never set before this point, so a given conclusion time always
                // fills both the promised date and the original promised date with the same value.
                // DataConclusao must have a value whenever HoraConclusao does.
                if (OfiOrdemServico.DtaPrometida == null)
                {
                    DateTime dataHoraConclusao = new DateTime(model.DataConclusao.Value.Year, model.DataConclusao.Value.Month, model.DataConclusao.Value.Day, model.HoraConclusao.Value.Hour, model.HoraConclusao.Value.Minute, model.HoraConclusao.Value.Second, DateTimeKind.Local);
                    OfiOrdemServico.DtaPrometidaOriginal = dataHoraConclusao;
                    OfiOrdemServico.DtaPrometida = dataHoraConclusao;
                }
            }

            // The planned start is built like the promised date. The time comes from
            // HoraInicioServico and the day from DataInicioServico, which must then have a value.
            // Only the planned start is set, so DTA_EFETIVA_INI_SERVICO goes in with its default.
            if (model.HoraInicioServico != null)
            {
                DateTime dataHoraInicioServico = new DateTime(model.DataInicioServico.Value.Year, model.DataInicioServico.Value.Month, model.DataInicioServico.Value.Day, model.HoraInicioServico.Value.Hour, model.HoraInicioServico.Value.Minute, model.HoraInicioServico.Value.Second, DateTimeKind.Local);
                OfiOrdemServico.DtaPrevistaIniServico = dataHoraInicioServico;
            }

            if (!string.IsNullOrEmpty(model.DepartamentoInterno))
            {
                // DepartamentoInterno is expected as "revenda.departamento". For example, "3.12"
                // gives RevendaDebito 3 and DepartamentoDebito 12. A value without a dot throws an
                // index error.
                OfiOrdemServico.RevendaDebito = model.DepartamentoInterno.Split(".")[0].ToInt();
                OfiOrdemServico.DepartamentoDebito = model.DepartamentoInterno.Split(".")[1].ToInt();
            }

            // For "T" each of the three transaction types is filled, and the contact's own type
            // takes priority over the default from the parameters. A default is used only when the
            // matching service flag on the model is "S". For any other Tipo, only the type that
            // matches Tipo is filled.
            if (Tipo == "T")
            {
                if (ConAtendimentoOrc != null && !string.IsNullOrEmpty(ConAtendimentoOrc["TIPO_TRANSACAO_EXT"]?.ToString()))
                {
                    // The external transaction from the contact is applied only if an external
                    // service exists for it. Guarantee and internal transactions do not go through
                    // this check.
                    if (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "E", model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, conexao))
                    {
                        OfiOrdemServico.TransacaoExterna = ConAtendimentoOrc["TIPO_TRANSACAO_EXT"]?.ToString();
                    }
                }
                else if (model?.ServicoExterno == "S")
                {
                    // The ?. on the parameter object lets a missing parameter row fall through,
                    // and then TransacaoExterna stays null. The same contact-first, default-second
                    // pattern repeats for guarantee and internal below and in the single-type
                    // branches.
                    if (!string.IsNullOrEmpty(tiposTransacaoPadraoParametro?.TipoTransacaoExterna))
                    {
                        OfiOrdemServico.TransacaoExterna = tiposTransacaoPadraoParametro.TipoTransacaoExterna;
                    }
                }

                if (ConAtendimentoOrc != null && !string.IsNullOrEmpty(ConAtendimentoOrc["TIPO_TRANSACAO_GAR"]?.ToString()))
                {
                    OfiOrdemServico.TransacaoGarantia = ConAtendimentoOrc["TIPO_TRANSACAO_GAR"]?.ToString();
                }
                else if (model?.ServicoGarantia == "S")
                {
                    if (!string.IsNullOrEmpty(tiposTransacaoPadraoParametro?.TipoTransacaoGarantia))
                    {
                        OfiOrdemServico.TransacaoGarantia = tiposTransacaoPadraoParametro.TipoTransacaoGarantia;
                    }
                }

                if (ConAtendimentoOrc != null && !string.IsNullOrEmpty(ConAtendimentoOrc["TIPO_TRANSACAO_INT"]?.ToString()))
                {
                    OfiOrdemServico.TransacaoInterna = ConAtendimentoOrc["TIPO_TRANSACAO_INT"]?.ToString();
                }
                else if (model?.ServicoInterno == "S")
                {
                    if (!string.IsNullOrEmpty(tiposTransacaoPadraoParametro?.TipoTransacaoInterna))
                    {
                        OfiOrdemServico.TransacaoInterna = tiposTransacaoPadraoParametro.TipoTransacaoInterna;
                    }
                }
            }
            else
            {
                if (Tipo == "E")
                {
                    if (ConAtendimentoOrc != null && !string.IsNullOrEmpty(ConAtendimentoOrc["TIPO_TRANSACAO_EXT"]?.ToString()))
                    {
                        OfiOrdemServico.TransacaoExterna = ConAtendimentoOrc["TIPO_TRANSACAO_EXT"]?.ToString();
                    }
                    else if (model?.ServicoExterno == "S")
                    {
                        if (!string.IsNullOrEmpty(tiposTransacaoPadraoParametro?.TipoTransacaoExterna))
                        {
                            OfiOrdemServico.TransacaoExterna = tiposTransacaoPadraoParametro.TipoTransacaoExterna;
                        }
                    }
                }


                // A revision order takes its transaction from the contact's external type,
                // TIPO_TRANSACAO_EXT. Revision has no fallback to the parameter defaults, and the
                // "T" branch never sets it. A contact without that value therefore leaves
                // TransacaoRevisao null.
                if (Tipo == "R")
                {
                    if (ConAtendimentoOrc != null)
                    {
                        if (!string.IsNullOrEmpty(ConAtendimentoOrc["TIPO_TRANSACAO_EXT"]?.ToString()))
                        {
                            OfiOrdemServico.TransacaoRevisao = ConAtendimentoOrc["TIPO_TRANSACAO_EXT"]?.ToString();
                        }
                    }
                }
                if (Tipo == "I")
                {
                    if (ConAtendimentoOrc != null && !string.IsNullOrEmpty(ConAtendimentoOrc["TIPO_TRANSACAO_INT"]?.ToString()))
                    {
                        OfiOrdemServico.TransacaoInterna = ConAtendimentoOrc["TIPO_TRANSACAO_INT"]?.ToString();
                    }
                    else if (model?.ServicoInterno == "S")
                    {
                        if (!string.IsNullOrEmpty(tiposTransacaoPadraoParametro?.TipoTransacaoInterna))
                        {
                            OfiOrdemServico.TransacaoInterna = tiposTransacaoPadraoParametro.TipoTransacaoInterna;
                        }
                    }
                }
                if (Tipo == "G")
                {
                    if (ConAtendimentoOrc != null && !string.IsNullOrEmpty(ConAtendimentoOrc["TIPO_TRANSACAO_GAR"]?.ToString()))
                    {
                        OfiOrdemServico.TransacaoGarantia = ConAtendimentoOrc["TIPO_TRANSACAO_GAR"]?.ToString();
                    }
                    else if (model?.ServicoGarantia == "S")
                    {
                        if (!string.IsNullOrEmpty(tiposTransacaoPadraoParametro?.TipoTransacaoGarantia))
                        {
                            OfiOrdemServico.TransacaoGarantia = tiposTransacaoPadraoParametro.TipoTransacaoGarantia;
                        }
                    }
                }
            }

            // Standard observation and order reason are stored as numeric codes, so these model
            // strings are converted with ToInt whenever they are filled.
            if (!string.IsNullOrEmpty(model.ObsPadrao))
            {
                OfiOrdemServico.ObservacaoPadrao = model.ObsPadrao.ToInt();
            }

            if (!string.IsNullOrEmpty(model.MotivoAtendimento))
            {
                OfiOrdemServico.MotivoOS = model.MotivoAtendimento.ToInt();
            }

            // Free-text fields are copied only when they are not empty. An empty string from the
            // form therefore leaves the property at its null default.
            if (!string.IsNullOrEmpty(model.ResponsavelVeiculo))
            {
                OfiOrdemServico.ResponsavelVeiculo = model.ResponsavelVeiculo;
            }
            if (!string.IsNullOrEmpty(model.NumeroCotec))
            {
                OfiOrdemServico.NumeroCotec = model.NumeroCotec;
            }
            if (!string.IsNullOrEmpty(model.AreaAtuacaoVW))
            {
                OfiOrdemServico.AreaAtuacao = model.AreaAtuacaoVW;
            }
            if (!string.IsNullOrEmpty(model.Observacao))
            {
                OfiOrdemServico.Observacao = model.Observacao;
            }
            // CertifUsadosVW always gets 'S' or 'N'. TemContrato, by contrast, gets 'S' or is left
            // unset, so ContratoManut "N" leaves TEM_CONTRATO at its default instead of 'N'.
            if (model.CertificacaoVW == "S")
            {
                OfiOrdemServico.CertifUsadosVW = 'S';
            }
            else
            {
                OfiOrdemServico.CertifUsadosVW = 'N';
            }
            if (model.ContratoManut == "S")
            {
                OfiOrdemServico.TemContrato = 'S';
            }

            // Like CertifUsadosVW, the revenue flag is always written explicitly as 'S' or 'N'.
            if (model.OSReceita == "S")
            {
                OfiOrdemServico.OSReceita = 'S';
            }
            else
            {
                OfiOrdemServico.OSReceita = 'N';
            }

            // A rework order takes its reason from MotivoRetrabalhoMH only when UtilizaMyLorneren
            // is on or Marca is "RENNOTIA". Otherwise MotivoRetrabalho keeps its default. When
            // UsaWCD returns "S", both origin fields are mandatory. The exception is thrown before
            // the header insert but after the contact updates and numbering above, which stay in
            // the caller's transaction.
            if (model.Retrabalho == "S")
            {
                OfiOrdemServico.OSRetrabalho = 'S';
                if (UtilizaMyLorneren(model.Empresa, model.Revenda, conexao) || GerRevendaModulo.Marca == "RENNOTIA")
                {
                    OfiOrdemServico.MotivoRetrabalho = model.MotivoRetrabalhoMH.ToInt();
                }


                if (UsaWCD(model.Empresa, model.Revenda, conexao) == "S")
                {
                    if (string.IsNullOrEmpty(model.SelOsOrigem) || string.IsNullOrEmpty(model.SelOSServico))
                    {
                        throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "O.S de Origem e Serviço de Origem"));
                    }
                }

                // Outside the UsaWCD rule each origin field is optional and filled on its own, so
                // an order may carry an origin order without an origin service.
                if (!string.IsNullOrEmpty(model.SelOsOrigem))
                {
                    OfiOrdemServico.OSOrigem = model.SelOsOrigem.ToInt();
                }
                if (!string.IsNullOrEmpty(model.SelOSServico))
                {
                    OfiOrdemServico.ServicoOrigem = model.SelOSServico.ToInt();
                }

            }
            else
            {
                // A non-rework order gets 'N' and an explicit null reason, whatever the rework
                // fields on the model hold.
                OfiOrdemServico.OSRetrabalho = 'N';
                OfiOrdemServico.MotivoRetrabalho = null;
            }

            // The express flag is always written as 'S' or 'N', so the column is never left null.
            if (model.Expressao == "S")
            {
                OfiOrdemServico.OSServExpresso = 'S';
            }
            else
            {
                OfiOrdemServico.OSServExpresso = 'N';
            }

            // When IMP_NFENTSERV is "S", the NRO_NFENTSERV numerator is consumed for every order
            // opened. Otherwise the column is set to 0 and not left null.
            if (OfiParam["IMP_NFENTSERV"]?.ToString() == "S")
            {
                OfiOrdemServico.NroNFENTSERV = funcoesGeraisOficina.BuscaProximoNumeroEmGerNumerador(model.Empresa, model.Revenda, "NRO_NFENTSERV", "OFI_ORDEM_SERVICO", conexao);
            }
            else
            {
                OfiOrdemServico.NroNFENTSERV = 0;
            }

            // The planned service value is converted only when it is filled, while ValorVeiculo
            // below is converted with no check.
            if (!string.IsNullOrEmpty(model.ValorPrevisto))
            {
                OfiOrdemServico.ValPrevistoServico = model.ValorPrevisto.ToDecimal();
            }

            // Maintenance type mapping: 0 and 1 both give 'C', and every other value, for example
            // 2, gives 'P'.
            if (model.TipoManutencao == 0)
            {
                OfiOrdemServico.TipoManutencao = 'C';
            }
            else if (model.TipoManutencao == 1)
            {
                OfiOrdemServico.TipoManutencao = 'C';
            }
            else
            {
                OfiOrdemServico.TipoManutencao = 'P';
            }

            if (!string.IsNullOrEmpty(model.PrioridadeVeiculo))
            {
                // Only the first character of PrioridadeVeiculo is kept as the numeric priority.
                // For example, "2 - Alta" gives 2.
                OfiOrdemServico.PrioridadeVeiculo = model.PrioridadeVeiculo.Substring(0, 1).ToInt();
            }

            OfiOrdemServico.ValorVeiculoNFVeic = model.ValorVeiculo.ToDecimal();

            // Breakdown indicator mapping: 0 gives 'X', 1 gives 'Y', 2 gives 'Z'. Any other value
            // stores null.
            if (model.IndicadorBreakdown == 0)
            {
                OfiOrdemServico.IndicadorBreakDown = 'X';
            }
            else if (model.IndicadorBreakdown == 1)
            {
                OfiOrdemServico.IndicadorBreakDown = 'Y';
            }
            else if (model.IndicadorBreakdown == 2)
            {
                OfiOrdemServico.IndicadorBreakDown = 'Z';
            }
            else
            {
                OfiOrdemServico.IndicadorBreakDown = null;
            }

            if (!string.IsNullOrEmpty(model.MotivoOSFordCam))
            {
                OfiOrdemServico.MotivoosFordcam = model.MotivoOSFordCam;
            }
            if (!string.IsNullOrEmpty(model.RespautirizacaoRenault))
            {
                OfiOrdemServico.ResponsavelPrimeiroTeste = model.RespautirizacaoRenault;
            }
            // Only 0 and 1 set the approval flag. Any other value leaves the column null.
            if (model.AutorizadoOrcRenault == 0)
            {
                OfiOrdemServico.ClienteAprovaOrcamento = 'S';
            }
            else if (model.AutorizadoOrcRenault == 1)
            {
                OfiOrdemServico.ClienteAprovaOrcamento = 'N';
            }
            // Only the calendar day of the authorisation is kept, because .Date cuts the time
            // part.
            if (model.DtaAutorizacaoRenault != null)
            {
                OfiOrdemServico.DtaAutorizacaoRenault = ((DateTime)model.DtaAutorizacaoRenault).Date;
            }
            // Same scheme as the budget approval above: 0 gives 'S', 1 gives 'N', and any other
            // value leaves the column null.
            if (model.ServicoMobilidade == 0)
            {
                OfiOrdemServico.ServicoMobilidade = 'S';
            }
            else if (model.ServicoMobilidade == 1)
            {
                OfiOrdemServico.ServicoMobilidade = 'N';
            }
            // Each brand feature is checked against the database inside the transaction. The model
            // value is copied only when the feature is on and the value is not empty. With the
            // feature off, a filled value on the model is ignored.
            if (UsaCRYam(model.Empresa, model.Revenda, conexao) && !string.IsNullOrEmpty(model.NumRevYamaha))
            {
                OfiOrdemServico.NumeroRevisaoYamaha = model.NumRevYamaha.ToInt();
            }
            if (UsaMVP(model.Empresa, model.Revenda, conexao) && !string.IsNullOrEmpty(model.ContratoMVP))
            {
                OfiOrdemServico.ContratoMVP = model.ContratoMVP;
            }
            // A second FuncoesGeraisOficinaModulo on the same DbContext builds the launch log and,
            // after the insert, refreshes the order's alteration date.
            var cb = new FuncoesGeraisOficinaModulo(DbContext);

            // The log statement is only built here, while the order number is known. It is run
            // after the insert and the date update below.
            SQLLog = cb.SQLLogLancamento(model.Empresa, model.Revenda, model.UsuarioLogado, "S", model.Contato.ToString(), "", "", "", "", "", "", OfiOrdemServico.NroOS.ToString(), "A", conexao);



            #region GM

            if (GerRevendaModulo.Marca == "GM")
            {
                // A failure in sending to the GM system is swallowed, so that it cannot stop the
                // order from opening. A plain false result only adds a warning to the customer
                // message.
                try
                {
                    if (!funcoesGeraisOficina.EnviaConversaoOsOssGM(model.Empresa, model.Revenda, model.Contato, model.NroOS.ToInt(), model.DataEmissao.ToString(), conexao))
                    {
                        modelResposta.MensagemCliente += "\n Registro não enviado para o OSS da GM! ";
                    }
                }
                catch
                {
                }
            }

            #endregion

            // The recap marker is stored as a char. A non-empty marker also makes the signature
            // refresh below be skipped.
            if (!string.IsNullOrEmpty(recapagemAlvodor))
            {
                OfiOrdemServico.OsRecapagemAlvodor = recapagemAlvodor.ToChar();
            }

            // The signature refresh is best effort, and any error from it is ignored. Autoshop and
            // recap orders skip it entirely.
            try
            {
                if (!isAutoshop && string.IsNullOrEmpty(recapagemAlvodor))
                {
                    mobileAssinaturaOrdemServicoModulo.Atualizar(new DTO.Requests.Mobile.MobileAssinaturaOrdemServicoRequest() { Empresa = model.Empresa, Revenda = model.Revenda, Contato = model.Contato, Checkout = false }, model.CodigoAgenda, conexao);
                }
            }
            catch { }


            // Every column is listed explicitly. A new property on OfiOrdemServicoModel is stored
            // only if its column and parameter are added here in the same position.
            string sqlInsert = @"insert into OFI_ORDEM_SERVICO (
                                                EMPRESA,
                                                REVENDA,
                                                NRO_OS,
                                                CONTATO,
                                                SITUACAO_OS,
                                                SITUACAO_LANCAMENTO,
                                                DTA_EMISSAO,
                                                DTA_ENCERRAMENTO,
                                                DTA_CONCLUSAO,
                                                DTA_PROMETIDA,
                                                CATEGORIA_OS,
                                                NRO_PRISMA,
                                                COR_PRISMA,
                                                NRO_VIRADA,
                                                KILOMETRAGEM,
                                                VAL_FRANQUIA,
                                                DESCONTO_FRANQUIA,
                                                OBSERVACAO_PADRAO,
                                                FONTE_PAGADORA,
                                                TIPO_SERVICO_RALRETOR,
                                                SERVICO_EXTERNO,
                                                SERVICO_INTERNO,
                                                SERVICO_GARANTIA,
                                                SERVICO_REVISAO,
                                                DTA_FIM_EXTERNO,
                                                DTA_FIM_INTERNO,
                                                DTA_FIM_GARANTIA,
                                                DTA_FIM_REVISAO,
                                                DTA_FIM_FRANQUIA,
                                                SITUACAO_FRANQUIA,
                                                NIVEL_COMBUSTIVEL,
                                                BRIRAZO_PECA,
                                                PROXIMO_SERVICO,
                                                DEPARTAMENTO_DEBITO,
                                                SIT_GARANTIA,
                                                OBSERVACAO,
                                                CUPOM_REVISAO_LORNEREN,
                                                DTA_NF_REVISAO_LORNEREN,
                                                CONTATO_NFREVISAO_LORNEREN,
                                                MOTIVO_CANCELAMENTO,
                                                NRO_NFENTSERV,
                                                GEROU_NFDESCLIVR_GARANTIA,
                                                VAL_PREVISTO_SERVICO,
                                                OS_JA_ENVIADA_GM,
                                                RG_GARANTIA,
                                                TEM_CONTRATO,
                                                TIPO_MANUTENCAO,
                                                OS_RECEITA,
                                                PRIORIDADE_VEICULO,
                                                OBSERVACAO_OFICINA,
                                                DTA_INICIO_TESTE,
                                                DTA_FINAL_TESTE,
                                                USU_RESPONSAVEL_TESTE,
                                                CERTIF_USADOS_VW,
                                                FONTE_PAGADORA_EXT,
                                                FONTE_PAGADORA_REV,
                                                FONTE_PAGADORA_INT,
                                                FONTE_PAGADORA_GAR,
                                                VALOR_VEICULO_NFVEIC,
                                                TIPOOS_FORDCAM,
                                                NUMEROBO_FORDCAM,
                                                MOTIVOOS_FORDCAM,
                                                EMITE_CUPOM_ECANCELA,
                                                VEICULO_ENTREGUE,
                                                DTA_ENTREGA_VEICULO,
                                                AREA_ATUACAO,
                                                RESPONSAVEL_VEICULO,
                                                NUMERO_COTEC,
                                                NUMERO_CTS,
                                                KM_SAIDA,
                                                RETIRADO_ENTREGUE,
                                                MOTIVO_OS,
                                                REVENDA_DEBITO,
                                                NFVEICULO_OSINT,
                                                USUARIO_AUTORIZANTE_OS_E,
                                                USUARIO_AUTORIZANTE_OS_I,
                                                USUARIO_AUTORIZANTE_OS_G,
                                                USUARIO_AUTORIZANTE_OS_R,
                                                OS_RETRABALHO,
                                                OS_SERV_EXPRESSO,
                                                DTA_ALTERACAO_DBM,
                                                ENVIADO_DBM,
                                                CONDICAOPAG_DIFERENTE,
                                                VAL_FRANQUIA_PECAS,
                                                VAL_FRANQUIA_SERVICOS,
                                                DTA_ULTIMA_ALTERACAO,
                                                PECA_CAUSADORA,
                                                CD_GRUPO_ISS_LORNEREN,
                                                CD_SUBGRUPO_ISS_LORNEREN,
                                                CD_SINTOMA_ISS_LORNEREN,
                                                USU_FECHAMENTO_EXT,
                                                USU_FECHAMENTO_GAR,
                                                USU_FECHAMENTO_REV,
                                                USU_FECHAMENTO_INT,
                                                USU_FECHAMENTO_FRANQUIA,
                                                DTA_FECHAMENTO_EXT,
                                                DTA_FECHAMENTO_GAR,
                                                DTA_FECHAMENTO_REV,
                                                DTA_FECHAMENTO_INT,
                                                DTA_FECHAMENTO_FRANQUIA,
                                                USU_CANCELAMENTO_OS,
                                                DTA_CANCELAMENTO_OS,
                                                WARRANTY_STATUS,
                                                INDICADOR_BREAKDOWN,
                                                CORTESIA_ILS,
                                                CLAIM_NO_ILS,
                                                ATUALIZADO_SAGA_ILS,
                                                GARANTIA_BALCAO_ILS,
                                                TRABALHO_FOI_FEITO,
                                                PRIMEIRO_TESTE_RODAGEM,
                                                DTA_PRIMEIRO_TESTE,
                                                RESPONSAVEL_PRIMEIRO_TESTE,
                                                SEGUNDO_TESTE_RODAGEM,
                                                DTA_SEGUNDO_TESTE,
                                                RESPONSAVEL_SEGUNDO_TESTE,
                                                VEICULO_LIMPO,
                                                TECNICO_RESP,
                                                DTA_TECNICO_RESP,
                                                WARRANTY_STATUS_REVISAO,
                                                ULTIMO_ENVIO_ILS,
                                                DTA_PREVISTA_INI_SERVICO,
                                                DTA_EFETIVA_INI_SERVICO,
                                                DTA_AUTORIZACAO_RENAULT,
                                                CLIENTE_APROVA_ORCAMENTO,
                                                MECANICO_COTECH,
                                                SERVICO_MOBILIDADE,
                                                TRANSACAO_EXTERNA,
                                                TRANSACAO_REVISAO,
                                                TRANSACAO_GARANTIA,
                                                TRANSACAO_INTERNA,
                                                MOTIVO_RETRABALHO,
                                                AGUARDA_AUTORIZ_MONTADORA,
                                                AGUARDA_AUTORIZ_CLIENTE,
                                                ENVIADO_SAGA_ILS,
                                                NUMERO_REVISAO_YAMAHA,
                                                CONTRATO_MVP,
                                                PER_RENTABILIDADE_PECAS,
                                                CODIGO_SIEBEL,
                                                NRO_TICKET,
                                                OS_ORIGEM,
                                                SERVICO_ORIGEM,
                                                SITUACAO_XENTRY,
                                                DTA_HORA_ENCERRAMENTO,
                                                USU_REABERTURA_OS,
                                                DTA_REABERTURA_OS,
                                                DEPARTAMENTO_FRANQUIA_PECAS,
                                                DEPARTAMENTO_FRANQUIA_OFICINA,
                                                CTRL_EMISSAO_TIPO,
                                                ID_PAYHUB_EXTERNO,
                                                ID_PAYHUB_INTERNO,
                                                ID_PAYHUB_GARANTIA,
                                                ID_PAYHUB_REVISAO,
                                                DTA_PROMETIDA_ORIGINAL,
                                                QTD_ALTERACAO_DTA_PROMETIDA,
                                                ORDEM_PRODUCAO,
                                                NRO_CHECKIN,
                                                VEICULO_IMOBILIZADO,
                                                OS_RECAPAGEM_ALVODOR) 
                                     values (
                                                :Empresa ,
                                                :Revenda ,
                                                :NroOS ,
                                                :Contato ,
                                                :SituacaoOS ,
                                                :SituacaoLancamento ,
                                                :DtaEmissao ,
                                                :DtaEncerramento ,
                                                :DtaConclusao ,
                                                :DtaPrometida ,
                                                :CategoriaOS ,
                                                :NroPrisma ,
                                                :CorPrisma ,
                                                :NroVirada ,
                                                :Kilometragem ,
                                                :ValFranquia ,
                                                :DescontoFranquia ,
                                                :ObservacaoPadrao ,
                                                :FontePagadora ,
                                                :TipoServicoRalretor,
                                                :ServicoExterno ,
                                                :ServicoInterno ,
                                                :ServicoGarantia ,
                                                :ServicoRevisao ,
                                                :DtaFimExterno ,
                                                :DtaFimInterno ,
                                                :DtaFimGarantia ,
                                                :DtaFimRevisao,
                                                :DtaFimFranquia ,
                                                :SituacaoFranquia ,
                                                :NivelCombustivel ,
                                                :BrirazoPeca ,
                                                :ProximoServico ,
                                                :DepartamentoDebito ,
                                                :SitGarantia ,
                                                :Observacao ,
                                                :CupomRevisaoLorneren ,
                                                :DtaNFRevisaoLorneren ,
                                                :ContatoNFRevisaoLorneren ,
                                                :MotivoCancelamento ,
                                                :NroNFENTSERV ,
                                                :GerouNFDESCLIVRGarantia ,
                                                :ValPrevistoServico ,
                                                :OSJaEnviadaGM ,
                                                :RGGarantia ,
                                                :TemContrato ,
                                                :TipoManutencao ,
                                                :OSReceita ,
                                                :PrioridadeVeiculo,
                                                :ObservacaoOficina ,
                                                :DtaInicioTeste ,
                                                :DtaFinalTeste ,
                                                :UsuResponsavelTeste ,
                                                :CertifUsadosVW ,
                                                :FontePagadoraEXT ,
                                                :FontePagadoraREV ,
                                                :FontePagadoraINT ,
                                                :FontePagadoraGAR ,
                                                :ValorVeiculoNFVeic ,
                                                :TipoOsFordCam ,
                                                :NumeroboFordcam ,
                                                :MotivoosFordcam ,
                                                :EmiteCupomEcancela ,
                                                :VeiculoEntregue ,
                                                :DtaEntregaVeiculo ,
                                                :AreaAtuacao ,
                                                :ResponsavelVeiculo ,
                                                :NumeroCotec ,
                                                :NumeroCTS ,
                                                :KmSaida ,
                                                :RetiradoEntregue ,
                                                :MotivoOS ,
                                                :RevendaDebito ,
                                                :NFVeiculoOSINT ,
                                                :UsuarioAutorizanteOSE ,
                                                :UsuarioAutorizanteOSI ,
                                                :UsuarioAutorizanteOSG ,
                                                :UsuarioAutorizanteOSR ,
                                                :OSRetrabalho ,
                                                :OSServExpresso ,
                                                :DtaAlteracaoDBM ,
                                                :EnviadoDBM ,
                                                :CondicaoPagDiferente ,
                                                :ValFranquiaPecas ,
                                                :ValFranquiaServicos,
                                                :DtaUltimaAlteracao ,
                                                :PecaCausadora,
                                                :CDGrupoISSLorneren,
                                                :CDSubgrupoISSLorneren,
                                                :CDSintomaISSLorneren,
                                                :UsuFechamentoEXT ,
                                                :UsuFechamentoGAR ,
                                                :UsuFechamentoREV ,
                                                :UsuFechamentoINT ,
                                                :UsuFechamentoFranquia ,
                                                :DtaFechamentoEXT ,
                                                :DtaFechamentoGAR ,
                                                :DtaFechamentoREV ,
                                                :DtaFechamentoINT ,
                                                :DtaFechamentoFranquia ,
                                                :UsuCancelamentoOS ,
                                                :DtaCancelamentoOS ,
                                                :WarrantyStatus ,
                                                :IndicadorBreakDown ,
                                                :CortesiaILS,
                                                :ClaimNOILS,
                                                :AtualizadoSagaILS ,
                                                :GarantiaBalcaoILS ,
                                                :TrabalhoFoiFeito ,
                                                :PrimeiroTesteRodagem ,
                                                :DtaPrimeiroTeste ,
                                                :ResponsavelPrimeiroTeste ,
                                                :SegundoTesteRodagem ,
                                                :DtaSegundoTeste ,
                                                :ResponsavelSegundoTeste ,
                                                :VeiculoLimpo ,
                                                :TecnicoResp ,
                                                :DtaTecnicoResp ,
                                                :WarrantyStatusRevisao ,
                                                :UltimoEnvioILS ,
                                                :DtaPrevistaIniServico ,
                                                :DtaEfetivaIniServico ,
                                                :DtaAutorizacaoRenault ,
                                                :ClienteAprovaOrcamento ,
                                                :MecanicoCotech ,
                                                :ServicoMobilidade ,
                                                :TransacaoExterna ,
                                                :TransacaoRevisao ,
                                                :TransacaoGarantia ,
                                                :TransacaoInterna ,
                                                :MotivoRetrabalho ,
                                                :AguardaAutorizMontadora ,
                                                :AguardaAutorizCliente ,
                                                :EnviadoSagaILS ,
                                                :NumeroRevisaoYamaha,
                                                :ContratoMVP ,
                                                :PerRentabilidadePecas ,
                                                :CodigoSiebel ,
                                                :NroTicket ,
                                                :OSOrigem ,
                                                :ServicoOrigem ,
                                                :SituacaoXentry ,
                                                :DtaHoraEncerramento,
                                                :UsuaReabteruraOS ,
                                                :DtaReaberturaOS ,
                                                :DepartamentoFranquiaPecas ,
                                                :DepartamentoFranquiaOficina ,
                                                :CtrlEmissaoTipo ,
                                                :IDPayhubExterno,
                                                :IDPayhubInterno ,
                                                :IDPayhubGarantia ,
                                                :IDPayhubRevisao ,
                                                :DtaPrometidaOriginal ,
                                                :QtdAlteracaoDtaPrometida ,
                                                :OrdemProducao ,
                                                :NroCheckin ,
                                                :VeiculoImobilizado,
                                                :OsRecapagemAlvodor)";

            // The header row must exist before the Selrozo lookup, the parts and labour lines and
            // the later header updates, because all of them refer to this NRO_OS.
            DbContext.Execute(sqlInsert, OfiOrdemServico, conexao);

            // AtualizaNroOSAgendamentoSelrozo runs for every "TOYO" revenda, whether or not the
            // sales-file query finds a row, and it receives conexao by ref.
            if (GerRevendaModulo.Marca == "TOYO")
            {
                // Looks up the sales file of a new vehicle whose proposal is not in situation 8.
                // This applies only when the contact has a request of type CAI, IAN or IAC.
                // ToDictionary returns null when nothing matches, and then no activity or event is
                // written.
                var sqlFichaTOYO = @"select  DISTINCT CCF.FICHA
                                   from OFI_ORDEM_SERVICO OOS
                                   inner join OFI_ATENDIMENTO OFA
                                          on ( OFA.EMPRESA = OOS.EMPRESA
                                          and  OFA.REVENDA = OOS.REVENDA
                                          and  OFA.CONTATO = OOS.CONTATO)
                                   inner join VEI_VEICULO VEI
                                          on (VEI.EMPRESA = OFA.EMPRESA
                                          and VEI.CHASSI = OFA.CHASSI
                                          and VEI.NOVO_USADO = 'N')
                                   inner join VEI_PROPOSTA PRO
                                          on (PRO.EMPRESA = VEI.EMPRESA
                                          and PRO.VEICULO = VEI.VEICULO
                                          and PRO.SITUACAO <> '8')
                                   inner join CAC_FICHA CCF
                                          on (CCF.EMPRESA = PRO.EMPRESA
                                          and CCF.REVENDA = PRO.REVENDA
                                          and CCF.CONTATO_PRINCIPAL = PRO.CONTATO)
                                   inner join OFI_SOLICITACAO OSO  
                                           on (OSO.EMPRESA = OFA.EMPRESA  
                                           and OSO.REVENDA = OFA.REVENDA  
                                           and OSO.CONTATO = OFA.CONTATO)  
                                   where OOS.EMPRESA = :Empresa
                                   and   OOS.REVENDA = :Revenda
                                     and   OOS.NRO_OS = :nroOS
                                   and   OSO.TIPO_SERVICO in ('CAI', 'IAN', 'IAC') ";

                var contatoTOYO = DbContext.ToDictionary(sqlFichaTOYO, new { Empresa = model.Empresa, Revenda = model.Revenda, nroOS = OfiOrdemServico.NroOS }, conexao);
                if (contatoTOYO != null)
                {
                    // fichaPatio stays non-zero only for Selrozo orders with a matching file. Near
                    // the end it decides whether a PRF event is recorded.
                    fichaPatio = contatoTOYO["FICHA"].ToString().ToLong();
                    // The "AOS" activity is recorded against the file with status "P" and the
                    // current time passed as text.
                    funcoesGeraisOficina.PostCacAtividade(model.Empresa, model.Revenda, model.Contato, "AOS", fichaPatio, "P", DateTime.Now.ToString());
                }
                AtualizaNroOSAgendamentoSelrozo(model.Empresa, model.Revenda, model.Contato, OfiOrdemServico.NroOS, ref conexao);
            }

            // Runs once the header and any "TOYO" steps are written. This gives the order its
            // alteration date before the log statement and the request moves.
            cb.AtualizaDataAlteracaoOS(model.Empresa.ToString(), model.Revenda.ToString(), OfiOrdemServico.NroOS.ToString(), conexao);

            // The log statement runs with an empty parameter object, so everything it needs was
            // fixed when SQLLogLancamento built it.
            DbContext.Execute(SQLLog, new { }, conexao);

            // LevaPecaSub 0 means "S" and 1 means "N". Any other value leaves LEVA_PECAS_SUBST
            // unchanged.
            if (model.LevaPecaSub == 0)
            {
                SqlExiste = @"update OFI_ATENDIMENTO 
                   set LEVA_PECAS_SUBST = 'S'
                where EMPRESA = :Empresa
                 and REVENDA = :Revenda
                  and CONTATO = :Contato ";
                DbContext.Execute(SqlExiste, model, conexao);
            }
            else if (model.LevaPecaSub == 1)
            {
                SqlExiste = @"update OFI_ATENDIMENTO 
                   set LEVA_PECAS_SUBST = 'N'
                where EMPRESA = :Empresa
                 and REVENDA = :Revenda
                  and CONTATO = :Contato ";
                DbContext.Execute(SqlExiste, model, conexao);
            }

            // Receives the header with the transaction types chosen above. It runs after the
            // attendance flag and before the requests are moved.
            AtualizarTransacaoContato(OfiOrdemServico, conexao);
            // Pending parts already recorded for the contact are moved to this order number.
            SqlExiste = @"UPDATE OFI_PECA_PENDENTE 
                      SET NRO_OS = :nroOS
                    WHERE CONTATO = :Contato
                       and EMPRESA = :Empresa
                      and REVENDA = :Revenda ";
            DbContext.Execute(SqlExiste, new { nroOS = OfiOrdemServico.NroOS, model.Contato, model.Empresa, model.Revenda }, conexao);

            #region

            //Grava Solicitaçao de M.de Obra e Peça na Os
            foreach (IDictionary<string, object> OfiSolicitacao in moduloOfiSolicitacao.ListDictionaryOfiSolicitacao(model.Empresa, model.Revenda, model.Contato, conexao))
            {

                // For "T" the list gets each request's own service type. Otherwise it gets Tipo
                // once per request, even for requests that are skipped below. One default service
                // is added per entry at the end of the method.
                if (Tipo == "T")
                {
                    tiposServicosConcat.Add(OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString());
                }
                else
                {
                    tiposServicosConcat.Add(Tipo);
                }

                bool atualizaSolicitacaoDict = false;
                // A request is moved into the order when Tipo is "T", or when its service type
                // equals Tipo. When a single request number is given, every other request is
                // skipped.
                if (Tipo == "T" || (Tipo == "E" && OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "E") || (Tipo == "I" && OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "I") || (Tipo == "G" && OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "G") || (Tipo == "R" && OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "R"))
                {
                    atualizaSolicitacaoDict = true;
                }

                int nroLanSol = 1;
                // Example: with Tipo "G" and nroSolicitacaoSeparada 2, only request 2 of type G is
                // moved. Request 3 of type G is skipped, but it has already added "G" to the
                // default-service list.
                if (nroSolicitacaoSeparada > -1 && OfiSolicitacao["NRO_SOLICITACAO"].ToString().ToInt() != nroSolicitacaoSeparada)
                {
                    atualizaSolicitacaoDict = false;
                }

                if (atualizaSolicitacaoDict)
                {
                    //'Marca flag de feito na solicitacao
                    c = OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString();
                    if (OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "E")
                    {
                        temOSExterna = true;
                        // nroLanSol is used only by the yard-insurance service. That service
                        // attaches to the last external request seen, and it defaults to 1 for
                        // other types.
                        nroLanSol = OfiSolicitacao["NRO_SOLICITACAO"].ToString().ToInt();
                    }
                    else if (OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "I")
                    {
                        temOSInterna = true;
                    }
                    else if (OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "R")
                    {
                        temOSRevisao = true;
                    }
                    else if (OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "G")
                    {
                        temOSGarantia = true;
                    }
                    else if (OfiSolicitacao["TIPO_SERVICO_OS"]?.ToString() == "C")
                    {
                        // A request whose service type matches none of these letters still has its
                        // parts and services moved. It sets no flag, so the header's service
                        // columns stay 0 for it.
                        temPmsScania = true;
                    }
                    // A fresh parts module is built for each moved request on the shared
                    // DbContext. Every part line of that request is written through it.
                    OfiPecaOSModulo ofiPecaOSModulo = new OfiPecaOSModulo(DbContext);
                    //'Pediu Peça - Abrir Peça OS contato
                    foreach (IDictionary<string, object> OfiPecaSolicitada in moduloOfiPecaSolicitada.DictionaryOfiPecaSolicitada(model.Empresa, model.Revenda, model.Contato, OfiSolicitacao["NRO_SOLICITACAO"].ToString().ToInt(), conexao))
                    {
                        OfiPecaOSModel linha = new OfiPecaOSModel();

                        // Only parts with situation above 1 are handled. Situation 4 means that
                        // the part is still missing. The missing quantity, the requested quantity
                        // minus the allocated quantity, is recorded as pending on this order,
                        // except for autoshop orders.
                        if (OfiPecaSolicitada["SITUACAO"]?.ToString().ToInt() > 1)
                        {
                            if (OfiPecaSolicitada["SITUACAO"]?.ToString().ToInt() == 4)
                            {
                                if (!isAutoshop)
                                {
                                    // Example: QUANTIDADE 5 with QTD_ALOCADA 3 records 2 as
                                    // pending, and the line below then carries 3.
                                    // ObservacaoPendente and FonteFornecedora are instance
                                    // members, read as they stand at this point.
                                    funcoesGeraisOficina.GravaPecaPendente(model.Empresa, model.Revenda, OfiPecaSolicitada["CONTATO"].ToString().ToInt(), OfiPecaSolicitada["NRO_SOLICITACAO"].ToString().ToInt(), OfiPecaSolicitada["NRO_LANCAMENTO"].ToString().ToInt(), OfiOrdemServico.NroOS, OfiPecaSolicitada["QUANTIDADE"].ToString().ToFloat() - OfiPecaSolicitada["QTD_ALOCADA"].ToString().ToFloat(), ObservacaoPendente, FonteFornecedora, model.UsuarioLogado, conexao, false);
                                }
                            }
                            // A line is created only for a non-zero allocated quantity, and the
                            // order line carries only that allocated amount.
                            if (OfiPecaSolicitada["QTD_ALOCADA"] != null && !OfiPecaSolicitada["QTD_ALOCADA"].ToString().ToFloat().CompareTo(0f).Equals(0))
                            {
                                // Empresa and revenda come from the requested part row, not from
                                // the model, while the order number is the one just inserted. A
                                // situation-4 part with nothing allocated produces only the
                                // pending record and no line.
                                linha.Empresa = OfiPecaSolicitada["EMPRESA"].ToString().ToInt();
                                linha.Revenda = OfiPecaSolicitada["REVENDA"].ToString().ToInt();
                                linha.NroOS = OfiOrdemServico.NroOS;
                                // Each line asks for the next part item of the order. Items must
                                // be inserted one by one, so that the next lookup sees the
                                // previous insert.
                                linha.NroLancamento = funcoesGeraisOficina.BuscaProximoItemOs(model.Empresa, model.Revenda, OfiOrdemServico.NroOS, true, conexao);
                                linha.Contato = OfiPecaSolicitada["CONTATO"].ToString().ToInt();
                                linha.NroSolicitacao = OfiPecaSolicitada["NRO_SOLICITACAO"].ToString().ToInt();
                                // Here the request line number may be null. On service lines it is
                                // converted without ?., so there it must be present.
                                linha.NroLancamentoSOL = OfiPecaSolicitada["NRO_LANCAMENTO"]?.ToString()?.ToInt();
                                if (!string.IsNullOrEmpty(OfiPecaSolicitada["KIT"]?.ToString()))
                                {
                                    linha.Kit = OfiPecaSolicitada["KIT"].ToString().ToInt();
                                }
                                linha.ItemEstoque = OfiPecaSolicitada["ITEM_ESTOQUE"].ToString().ToInt();
                                // ConAtendimentoOrc must not be null here. A part line without the
                                // contact's parameters throws.
                                linha.Vendedor = ConAtendimentoOrc["VENDEDOR"].ToString().ToInt();
                                // The line takes TIPO_SERVICO from the request. This is a
                                // different column from TIPO_SERVICO_OS, which picks the requests
                                // and sets the flags.
                                linha.TipoServico = OfiSolicitacao["TIPO_SERVICO"].ToString();
                                linha.Quantidade = OfiPecaSolicitada["QTD_ALOCADA"].ToString().ToDecimal();
                                linha.ValDesconto = OfiPecaSolicitada["VAL_DESCONTO"]?.ToString()?.ToDecimal();
                                linha.PerDesconto = OfiPecaSolicitada["PER_DESCONTO"]?.ToString()?.ToDecimal();
                                linha.ValUnitario = OfiPecaSolicitada["VAL_UNITARIO"].ToString().ToDecimal();
                                // The guarantee base price is looked up per line with the part
                                // row's empresa and item, so an item repeated on several lines is
                                // looked up each time.
                                linha.ValBaseGarantia = funcoesGeraisOficina.BuscaPrecoBaseGarantia(OfiPecaSolicitada["EMPRESA"].ToString().ToInt(), OfiPecaSolicitada["ITEM_ESTOQUE"].ToString().ToInt(), conexao);
                                // Every part line opened here has launch type 1 and attendance
                                // type "1".
                                linha.TipoLancamento = 1;
                                linha.TipoAtendimento = "1";
                                // In quick service every part line enters as "R" with the user's
                                // mechanic, and the requested part's situation is ignored. The
                                // check at the start makes sure that mechanic is not 0.
                                if (AtendimentoRapido)
                                {
                                    linha.Mecanico = moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao);
                                    linha.Situacao = "R";
                                }
                                else
                                {
                                    // MecanicoUsuario is read up to twice per line. A user with no
                                    // mechanic leaves Mecanico at its default.
                                    if (moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao) > 0)
                                    {
                                        linha.Mecanico = moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao) ?? 0;
                                    }

                                    // Outside quick service, a part requested with situation 9
                                    // enters as "R". All others enter as "A".
                                    if (OfiPecaSolicitada["SITUACAO"].ToString().ToInt() == 9)
                                    {
                                        linha.Situacao = "R";
                                    }
                                    else
                                    {
                                        linha.Situacao = "A";
                                    }
                                }
                                // The discount type is copied as text, and IndTot is always 1 for
                                // part lines opened from a request.
                                linha.TipoDesconto = OfiPecaSolicitada["TIPO_DESCONTO"].ToString();
                                linha.IndTot = 1;

                                ofiPecaOSModulo.InsertOfiPecaOS(linha, conexao);

                            }
                        }
                    }
                    #region
                    // Both are reset for every request, so the yard-insurance step below sees only
                    // the services of the request being processed.
                    int nroLancServ = 0;
                    IDictionary<string, object> ofiSolServAux = null;
                    //'Pediu Mão de Obra - Abrir Servico OS
                    foreach (IDictionary<string, object> OfiServicoSolicitado in moduloOfiServicoSolicitado.ListDictionaryOfiServicoSolicitado(model.Empresa, model.Revenda, model.Contato, OfiSolicitacao["NRO_SOLICITACAO"].ToString().ToInt(), conexao))
                    {
                        OfiServicoOSModel ofiServicoOs = new OfiServicoOSModel();
                        // The number is taken before the insert and kept in nroLancServ. That way
                        // the schedule rows below can point to this same service line.
                        nroLancServ = funcoesGeraisOficina.BuscaProximoItemOs(model.Empresa, model.Revenda, OfiOrdemServico.NroOS, false, conexao);
                        ofiServicoOs.Empresa = OfiServicoSolicitado["EMPRESA"].ToString().ToInt();
                        ofiServicoOs.Revenda = OfiServicoSolicitado["REVENDA"].ToString().ToInt();
                        ofiServicoOs.NroOS = OfiOrdemServico.NroOS;
                        ofiServicoOs.NroLancamento = nroLancServ;
                        ofiServicoOs.Contato = OfiServicoSolicitado["CONTATO"].ToString().ToInt();
                        ofiServicoOs.NroSolicitacao = OfiServicoSolicitado["NRO_SOLICITACAO"].ToString().ToInt();
                        ofiServicoOs.NroLancamentoSOL = OfiServicoSolicitado["NRO_LANCAMENTO"].ToString().ToInt();
                        ofiServicoOs.Servico = OfiServicoSolicitado["SERVICO"].ToString().ToInt();
                        if (!string.IsNullOrEmpty(OfiServicoSolicitado["KIT"]?.ToString()))
                        {
                            ofiServicoOs.Kit = OfiServicoSolicitado["KIT"].ToString().ToInt();
                        }
                        // Service lines use the same request TIPO_SERVICO as the part lines, read
                        // here through ?.
                        ofiServicoOs.TipoServico = OfiSolicitacao["TIPO_SERVICO"]?.ToString();
                        ofiServicoOs.Quantidade = OfiServicoSolicitado["QUANTIDADE"].ToString().ToDecimal();
                        ofiServicoOs.ValDesconto = OfiServicoSolicitado["VAL_DESCONTO"]?.ToString()?.ToDecimal();
                        ofiServicoOs.PerDesconto = OfiServicoSolicitado["PER_DESCONTO"]?.ToString()?.ToDecimal();
                        ofiServicoOs.ValServico = OfiServicoSolicitado["VAL_UNITARIO"].ToString().ToDecimal();
                        // TipoDesconto is set only when the column is not null. Otherwise the line
                        // keeps the model's default.
                        if (OfiServicoSolicitado["TIPO_DESCONTO"] != null)
                        {
                            ofiServicoOs.TipoDesconto = OfiServicoSolicitado["TIPO_DESCONTO"].ToString().ToChar();
                        }

                        ofiServicoOs.Descricao = OfiServicoSolicitado["DESCRICAO"]?.ToString();
                        //Não há correlaçao entre data Solicitação do serviço cliente e OS 
                        //antes esta linha era executada, no entanto, consolidar as solicitações agora faz com que as solicitações sejam MERGED na mesma OS
                        //e antigamente criava uma OS apartada com a data errada
                        ofiServicoOs.DtaRequisicao = DateTime.Now.Date;
                        // The service record is read with the row's empresa and service code. Its
                        // TIPO_REQUISICAO is stored on the line and drives the third-party rule
                        // below.
                        IDictionary<string, object> OfiServAux = DictionaryConServico(OfiServicoSolicitado["EMPRESA"].ToString().ToInt(), OfiServicoSolicitado["SERVICO"].ToString().ToInt(), conexao);
                        ofiServicoOs.TipoRequisicao = OfiServAux["TIPO_REQUISICAO"].ToString().ToInt();
                        // Set only for scheduled services, and set back to false on the
                        // third-party path. When it is true, the service's schedule rows are
                        // pointed at this order after the line is posted.
                        bool enviouOsScania = false;

                        // Situation decision: a scheduled service opens as "A" with its scheduled
                        // mechanic. Quick service opens as "F". A third-party service (requisition
                        // type 2), when a third-party mechanic is set, opens as "F" with that
                        // mechanic. All others open as "O".
                        if (OfiServicoSolicitado["AGENDADO"]?.ToString() == "S")
                        {
                            //Se a solicitação de serviço já estiver agendada, a OS jÁ é aberta com ela concluída, pois estará inclusa 
                            //no cupom do caixa
                            ofiServicoOs.Situacao = "A";
                            ofiServicoOs.Mecanico = OfiServicoSolicitado["MECANICO"]?.ToString()?.ToInt();
                            // Only scheduled services have their schedule rows moved to this
                            // order.
                            enviouOsScania = true;
                        }
                        else if (AtendimentoRapido)
                        {
                            ofiServicoOs.Situacao = "F";
                            // The third-party rule needs requisition type 2 and a
                            // MECANICO_SERVICO_TERCEIRO above 0. If either is missing or null, the
                            // comparison is false and the user's mechanic is used. For example,
                            // type 2 with the parameter at 15 gives mechanic 15.
                            if (OfiServAux["TIPO_REQUISICAO"]?.ToString()?.ToInt() == 2 && OfiParam["MECANICO_SERVICO_TERCEIRO"]?.ToString()?.ToInt() > 0)
                            {
                                ofiServicoOs.Mecanico = OfiParam["MECANICO_SERVICO_TERCEIRO"]?.ToString()?.ToInt() ?? 0;
                            }
                            else
                            {
                                ofiServicoOs.Mecanico = moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao);

                            }
                        }
                        else
                        {
                            if (OfiServAux["TIPO_REQUISICAO"]?.ToString()?.ToInt() == 2 && OfiParam["MECANICO_SERVICO_TERCEIRO"]?.ToString()?.ToInt() > 0)
                            {
                                ofiServicoOs.Mecanico = OfiParam["MECANICO_SERVICO_TERCEIRO"]?.ToString()?.ToInt() ?? 0;
                                ofiServicoOs.Situacao = "F";
                                enviouOsScania = false;
                            }
                            else
                            {
                                // Outside quick service, a user with no mechanic leaves Mecanico
                                // unset. The line still opens as "O".
                                if (moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao) > 0)
                                {
                                    ofiServicoOs.Mecanico = moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao);
                                }
                                ofiServicoOs.Situacao = "O";
                            }
                        }

                        // On autoshop the mechanic from the request always overrides the one
                        // chosen above.
                        if (isAutoshop)
                        {
                            // This runs after every branch, including the scheduled one. A request
                            // row with no MECANICO gives a null mechanic.
                            ofiServicoOs.Mecanico = OfiServicoSolicitado["MECANICO"]?.ToString()?.ToInt();
                        }
                        ofiServicoOSModulo.PostOfiServicoOS(ofiServicoOs, conexao);

                        if (enviouOsScania)
                        {
                            // Lists the schedule rows for this exact requested service line. A
                            // null result means there is nothing to point at the order, and an
                            // empty list runs no update.
                            List<IDictionary<string, object>> profissional = moduloOfiProgramacaoOficina.DictionaryProgramacaoPorContato(OfiServicoSolicitado["EMPRESA"].ToString().ToInt(), OfiServicoSolicitado["REVENDA"].ToString().ToInt(), OfiServicoSolicitado["CONTATO"].ToString().ToInt(), OfiServicoSolicitado["NRO_SOLICITACAO"].ToString().ToInt(), OfiServicoSolicitado["NRO_LANCAMENTO"].ToString().ToInt(), conexao);
                            if (profissional != null)
                            {
                                //'Scania
                                foreach (var item in profissional)
                                {
                                    // Each row is matched on its own full key, including mechanic
                                    // and scheduled date. Only that schedule entry receives the
                                    // order number and the service item reserved before the
                                    // insert.
                                    DbContext.Execute("update OFI_PROGRAMACAO_OFICINA set NRO_OS = :NroOS , NRO_LANCAMENTO_OS = :NroLancamentoOS " +
                                                        "where EMPRESA = :Empresa and REVENDA = :Revenda and MECANICO = :Mecanico and DTA_AGENDAMENTO = :DtaAgendamento " +
                                                        " and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao and NRO_LANCAMENTO = :NroLancamento",
                                        new
                                        {
                                            Empresa = item["EMPRESA"].ToString().ToInt(),
                                            Revenda = item["REVENDA"].ToString().ToInt(),
                                            Contato = item["CONTATO"].ToString().ToInt(),
                                            Mecanico = item["MECANICO"].ToString(),
                                            DtaAgendamento = item["DTA_AGENDAMENTO"].ToString().ToDateTime(),
                                            NroSolicitacao = item["NRO_SOLICITACAO"].ToString().ToInt(),
                                            NroLancamento = item["NRO_LANCAMENTO"].ToString().ToInt(),
                                            NroOS = OfiOrdemServico.NroOS,
                                            NroLancamentoOS = nroLancServ
                                        }, conexao);

                                }
                            }
                        }
                        //Marca flag de servico agendado na viu baixada

                        DbContext.Execute("update OFI_SERVICO_SOLICITADO set SITUACAO = :Situacao" +
                                                        " where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_LANCAMENTO = :NroLancamento and NRO_SOLICITACAO = :NroSolicitacao",
                            new
                            {
                                Empresa = OfiServicoSolicitado["EMPRESA"].ToString().ToInt(),
                                Revenda = OfiServicoSolicitado["REVENDA"].ToString().ToInt(),
                                Contato = OfiServicoSolicitado["CONTATO"].ToString().ToInt(),
                                NroLancamento = OfiServicoSolicitado["NRO_LANCAMENTO"].ToString(),
                                NroSolicitacao = OfiServicoSolicitado["NRO_SOLICITACAO"].ToString(),
                                Situacao = 2
                            }, conexao);

                        // The last service read gives the yard-insurance request line its number:
                        // the last NRO_LANCAMENTO plus 1. With no service read, it is 1.
                        ofiSolServAux = OfiServicoSolicitado;
                    }

                    // Situation 6 marks the whole request as moved into the order, even when it
                    // had no parts or services.
                    DbContext.Execute(@"update OFI_SOLICITACAO set SITUACAO = :Situacao, INFORMADA_ATENDIMENTO = :InformadaAtendimento
                                                        where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO =:NroSolicitacao",
                                            new
                                            {
                                                model.Empresa,
                                                model.Revenda,
                                                model.Contato,
                                                NroSolicitacao = OfiSolicitacao["NRO_SOLICITACAO"].ToString(),
                                                Situacao = 6,
                                                InformadaAtendimento = "S"
                                            }, conexao);

                    //'Foi feito Orçamento
                    if (temOSExterna && retorno == false)
                    {
                        // The yard service needs SERVICO_PATIO to be set. temOSExterna stays true
                        // for the rest of the loop. If the first attempt finds no price, every
                        // later moved request, of any type, tries again and may append the warning
                        // again.
                        if (!string.IsNullOrEmpty(OfiParam["SERVICO_PATIO"]?.ToString()))
                        {
                            // Price lookup: the vehicle model's MODELO_SERVICO links to the
                            // workshop service price, and the labour code must equal
                            // SERVICO_PATIO.
                            string SQLPatio = "select   OFI.VAL_SERVICO_UNITARIO, OFI.SERVICO,OBR.DES_RESUMIDA, OFI.UNIDADE_TEMPO  \n"
                                 + "from    VEI_MODELO VEI,   OFI_SERVICO OFI,Ofi_Maodeobra obr\n"
                                 + "where   vei.empresa = :Empresa\n"
                                 + "and     VEI.EMPRESA = OFI.EMPRESA  \n"
                                 + "and     vei.modelo  = :Modelo\n"
                                 + "and     OBR.maodeobra = :ServicoPatio\n"
                                 + "and     VEI.MODELO_SERVICO = OFI.MODELO_SERVICO\n"
                                 + "and     OBR.maodeobra = OFI.maodeobra     \n"
                                 + "and     OFI.EMPRESA = OBR.EMPRESA";

                            // model.Modelo is the vehicle model that the join filters on, and
                            // SERVICO_PATIO is passed as text.
                            var itemPatio = DbContext.ToDictionary(SQLPatio, new { model.Empresa, model.Modelo, ServicoPatio = OfiParam["SERVICO_PATIO"]?.ToString() }, conexao);
                            // No price for the yard service on this vehicle model leaves only a
                            // warning, and the order still opens.
                            if (itemPatio == null)
                            {
                                modelResposta.MensagemCliente += "\nAtenção! O.S. não possui serviço de seguro do pátio.";
                            }
                            else
                            {
                                // A null unit price counts as 0, and UNIDADE_TEMPO becomes the
                                // quantity of both lines.
                                valorServicoPatio = itemPatio["VAL_SERVICO_UNITARIO"] == null ? 0 : itemPatio["VAL_SERVICO_UNITARIO"].ToString().ToFloat();
                                fatorTempoPatio = itemPatio["UNIDADE_TEMPO"].ToString().ToFloat();
                                idServicoPatio = itemPatio["SERVICO"].ToString().ToInt();
                                // The service item for the order line is reserved before either
                                // insert. The requested line number is worked out separately from
                                // ofiSolServAux.
                                itemServicoPatio = funcoesGeraisOficina.BuscaProximoItemOs(model.Empresa, model.Revenda, OfiOrdemServico.NroOS, false, conexao);

                                // Example: if the last service read for this request had
                                // NRO_LANCAMENTO 3, the new requested line gets 4.
                                int nroLancSoli = 1;
                                if (ofiSolServAux != null)
                                {
                                    nroLancSoli = ofiSolServAux["NRO_LANCAMENTO"].ToString().ToInt() + 1;
                                }

                                resumoServicoPatio = itemPatio["DES_RESUMIDA"].ToString();

                                // Set before the inserts. Even if an insert throws, the exception
                                // leaves the method, so the flag only matters for the requests
                                // that follow in this call.
                                retorno = true;

                                // The yard service is first recorded as a requested service under
                                // the request number in nroLanSol. Like the moved services it is
                                // in situation "2", with no discount and not scheduled.
                                SQLPatio = @"Insert into OFI_SERVICO_SOLICITADO(
                                                        EMPRESA, 
                                                        REVENDA, 
                                                        CONTATO, 
                                                        NRO_SOLICITACAO, 
                                                        NRO_LANCAMENTO, 
                                                        SITUACAO,  
                                                        SERVICO, 
                                                        QUANTIDADE, 
                                                        VAL_UNITARIO, 
                                                        VAL_DESCONTO, 
                                                        PER_DESCONTO, 
                                                        VAL_AJUSTADO,
                                                        TIPO_DESCONTO, 
                                                        AGENDADO,
                                                        MECANICO, 
                                                        DESCRICAO) 
                                            values (
                                                        :Empresa,
                                                        :Revenda,
                                                        :Contato,
                                                        :NroSolicitacao,
                                                        :NroLancamento,
                                                        :Situacao,
                                                        :Servico,
                                                        :Quantidade,
                                                        :ValUnitario,
                                                        :ValDesconto,
                                                        :PerDesconto,
                                                        :ValAjustado,
                                                        :TipoDesconto,
                                                        :Agendado,
                                                        :Mecanico,
                                                        :Descricao
                                                        )";
                                // Quantity and unit price are rounded to two places. The comma is
                                // replaced so the text uses a dot under cultures that format
                                // decimals with a comma. For example, 12.5 formatted as "12,50"
                                // becomes "12.50" before conversion.
                                DbContext.Execute(SQLPatio, new
                                {
                                    model.Empresa,
                                    model.Revenda,
                                    model.Contato,
                                    NroSolicitacao = nroLanSol,
                                    NroLancamento = nroLancSoli,
                                    Situacao = "2",
                                    Servico = idServicoPatio,
                                    Quantidade = fatorTempoPatio.ToString("0.00").Replace(",", ".").ToDouble(),
                                    ValUnitario = valorServicoPatio.ToString("0.00").Replace(",", ".").ToDouble(),
                                    ValDesconto = "0",
                                    PerDesconto = "0",
                                    ValAjustado = "0",
                                    TipoDesconto = "N",
                                    Agendado = "N",
                                    Mecanico = OfiParam["MECANICO_SERVICO_PATIO"].ToString(),
                                    Descricao = "Servico Seguro Patio"
                                }, conexao);



                                SQLPatio = @"Insert into OFI_SERVICO_OS 
                                                        (EMPRESA, 
                                                         REVENDA, 
                                                         CONTATO, 
                                                         NRO_SOLICITACAO, 
                                                         NRO_LANCAMENTO, 
                                                         NRO_OS, 
                                                         SERVICO,
                                                         NRO_LANCAMENTO_SOL, 
                                                         QUANTIDADE, 
                                                         TIPO_SERVICO, 
                                                         DTA_REQUISICAO, 
                                                         VAL_SERVICO, 
                                                         VAL_SERVICO_IMP, 
                                                         SITUACAO,
                                                         MECANICO, 
                                                         DESCRICAO,
                                                         OBSERVACAO) 
                                            values (
                                                    :Empresa,
                                                    :Revenda,
                                                    :Contato,
                                                    :NroSolicitacao,
                                                    :NroLancamento,
                                                    :NroOS,
                                                    :Servico,
                                                    :NroLancamentoSol,
                                                    :Quantidade,
                                                    :TipoServico,
                                                    :DtaRequisicao,
                                                    :ValServico,
                                                    :ValServicoImp,
                                                    :Situacao,
                                                    :Mecanico,
                                                    :Descricao,
                                                    :Observacao)";
                                // The order line points back to the requested line through
                                // NroLancamentoSol and opens as "F" with the yard mechanic from
                                // the parameters. VAL_SERVICO and VAL_SERVICO_IMP both get the
                                // same rounded price.
                                DbContext.Execute(SQLPatio, new
                                {
                                    model.Empresa,
                                    model.Revenda,
                                    model.Contato,
                                    NroSolicitacao = nroLanSol,
                                    NroLancamento = itemServicoPatio,
                                    OfiOrdemServico.NroOS,
                                    Servico = idServicoPatio,
                                    NroLancamentoSol = nroLancSoli,
                                    Quantidade = fatorTempoPatio.ToString("0.00").Replace(",", ".").ToDouble(),
                                    TipoServico = OfiSolicitacao["TIPO_SERVICO"].ToString(),
                                    DtaRequisicao = DateTime.Now,
                                    ValServico = valorServicoPatio.ToString("0.00").Replace(",", ".").ToDouble(),
                                    ValServicoImp = valorServicoPatio.ToString("0.00").Replace(",", ".").ToDouble(),
                                    Situacao = "F",
                                    Mecanico = OfiParam["MECANICO_SERVICO_PATIO"].ToString(),
                                    Descricao = resumoServicoPatio,
                                    Observacao = "Servico Seguro Patio"
                                }, conexao);

                                // After the insert, the next free service item is read again.
                                // PROXIMO_SERVICO of the request is set to that item plus 1.
                                itemServicoPatio = funcoesGeraisOficina.BuscaProximoItemOs(model.Empresa, model.Revenda, OfiOrdemServico.NroOS, false, conexao);

                                SQLPatio = @"Update OFI_SOLICITACAO set PROXIMO_SERVICO = :ilclcto1 
                                            where EMPRESA = :Empresa
                                              and   REVENDA = :Revenda
                                               and   CONTATO = :Contato
                                               and   NRO_SOLICITACAO = :ilclcto";
                                // Example: if the next free item read back is 5, PROXIMO_SERVICO
                                // of the request becomes 6. The request is the one in nroLanSol,
                                // the same one used by both inserts above.
                                DbContext.Execute(SQLPatio, new
                                {
                                    model.Empresa,
                                    model.Revenda,
                                    model.Contato,
                                    ilclcto1 = itemServicoPatio + 1,
                                    ilclcto = nroLanSol
                                }, conexao);

                            }
                        }
                    }
                    #endregion
                }
            }

            #endregion
            // UTILIZA_INDUSTRIALIZACAO is read straight from OFI_PARAMETRO here, not from the
            // OfiParam dictionary loaded earlier.
            string TipoIndustrializacao = DbContext.ExecuteScalar<string>(@"Select UTILIZA_INDUSTRIALIZACAO from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", model, conexao);
            var CategoriaIndustria = "";

            // With an empty CategoriaOS the category type stays an empty string, and the
            // industrialisation block below is skipped.
            if (!string.IsNullOrEmpty(model.CategoriaOS))
            {
                CategoriaIndustria = DbContext.ExecuteScalar<string>(@"Select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS where EMPRESA = :Empresa and REVENDA = :Revenda and CATEGORIA_OS = :CategoriaOS ", model, conexao);
            }
            // Industrialisation services are added only when the parameter is "S" and the category
            // has a type. The category is read from model.CategoriaOS whatever Tipo is. Users
            // without a mechanic skip this step silently.
            if (TipoIndustrializacao == "S" && !string.IsNullOrEmpty(CategoriaIndustria))
            {
                // The mechanic found here becomes the mechanic of every industrialisation service,
                // and it is used to find their workshop section.
                int mecanico = moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao) ?? 0;
                if (mecanico > 0)
                {
                    if (PerguntaMecanicoUsuario == null)
                    {
                        // The transaction is rolled back before the confirmation dialog is thrown,
                        // so everything written so far is undone. The caller must run GravaOS
                        // again from the start with PerguntaMecanicoUsuario set. On that second
                        // run the existence check finds no order yet, and the whole order is
                        // rebuilt.
                        if (conexao != null)
                            conexao.Rollback();
                        var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Solicitar autorização para o atendimento? ", campoPergunta: "PerguntaMecanicoUsuario");
                        // Code 208 together with the dialog tells the caller that this exception
                        // is a question for the user, not a failure. The dialog field
                        // "PerguntaMecanicoUsuario" must match the parameter name the answer comes
                        // back in.
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
                    }
                    else if (PerguntaMecanicoUsuario == "S")
                    {
                        // The mechanic's workshop section is passed to every GravaServico call
                        // below.
                        var secao = DbContext.ExecuteScalar<int>(@"Select SECAO_OFICINA from OFI_MECANICO 
                                                               where EMPRESA = :Empresa and REVENDA = :Revenda and MECANICO = :mecanicoAux", new { model.Empresa, model.Revenda, mecanicoAux = mecanico }, conexao);
                        // Takes the industrialisation costs of the category's type that are not
                        // inactive, meaning INATIVO_CONSULTAS is 'N' or null, each with its labour
                        // description. They are ordered by DES_CUSTO, and the services are written
                        // in that order.
                        var modelosRevisao = DbContext.ToListDictionary(@"Select OCI.*, OMO.DES_RESUMIDA
                                                        from OFI_CUSTO_INDUSTRIALIZACAO OCI, OFI_SERVICO OSE, OFI_MAODEOBRA OMO
                                                       where OCI.EMPRESA = :Empresa
                                                         and (OCI.INATIVO_CONSULTAS = 'N'
                                                          or  OCI.INATIVO_CONSULTAS is null)
                                                         and OSE.EMPRESA   = OCI.EMPRESA
                                                         and OSE.SERVICO   = OCI.SERVICO
                                                         and OMO.EMPRESA   = OSE.EMPRESA
                                                         and OMO.MAODEOBRA = OSE.MAODEOBRA
                                                         and OCI.TIPO_INDUSTRIALIZACAO = :TipoIndustrializacao
                                                       order by OCI.DES_CUSTO", new { model.Empresa, TipoIndustrializacao = CategoriaIndustria }, conexao);
                        int servicoItem = 0;

                        foreach (IDictionary<string, object> item in modelosRevisao)
                        {
                            // servicoItem is passed by ref, so each GravaServico call can advance
                            // the item number for the next one.
                            funcoesGeraisOficina.GravaServico(model.Empresa, model.Revenda, NroOS, mecanico, item["SERVICO"].ToString().ToInt(), secao, 0, c, item["DES_RESUMIDA"].ToString(), "", 1, 0, ref servicoItem, true, conexao);
                        }
                    }
                    else
                    {
                        // Answering other than "S" replaces the whole customer message built so
                        // far instead of appending to it.
                        modelResposta.MensagemCliente = " \n Mecânico não está cadastrado ou não pode ser selecionado.";
                    }
                }
            }

            // The attendance row is updated only when it exists. It gets situation 1, the order's
            // NroVirada and Kilometragem, and INSPECAO "S" only for model.Inspecao "S", otherwise
            // "N".
            if (DbContext.ToDictionary(@"Select * from OFI_ATENDIMENTO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato", model, conexao) != null)
            {
                comando = @"update OFI_ATENDIMENTO set SITUACAO = :situacao , 
                    NRO_VIRADA = :nroVirada, 
                    KILOMETRAGEM = :kilometragem , 
                    INSPECAO = :inspecao 
                    where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";
                DbContext.Execute(comando, new { model.Empresa, model.Revenda, model.Contato, situacao = 1, nroVirada = OfiOrdemServico.NroVirada, kilometragem = OfiOrdemServico.Kilometragem, inspecao = model.Inspecao == "S" ? "S" : "N" }, conexao);
            }


            // The service flags are rewritten from what was actually moved from the requests. This
            // replaces the values taken from the model at insert time.
            DbContext.ExecuteCommand(@"update OFI_ORDEM_SERVICO set 
                                                SERVICO_INTERNO = :servicoInterno, 
                                                SERVICO_EXTERNO = :servicoExterno,
                                                SERVICO_GARANTIA = :servicoGarantia,
                                                SERVICO_REVISAO = :servicoRevisao,
                                                SERVICO_PMS_SCANIA = :servicoPmsScania
                                        where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :nroOS", new
            {
                model.Empresa,
                model.Revenda,
                nroOS = OfiOrdemServico.NroOS,
                servicoInterno = temOSInterna ? 1 : 0,
                servicoExterno = temOSExterna ? 1 : 0,
                servicoGarantia = temOSGarantia ? 1 : 0,
                servicoRevisao = temOSRevisao ? 1 : 0,
                servicoPmsScania = temPmsScania ? 1 : 0
            }, conexao, true);

            // The contact row is read whole so that its MOTIVO_VENDA is kept when the model brings
            // none. With no contact row, neither NRO_OS nor the reason is written.
            IDictionary<string, object> conOrcMaster = DbContext.ToDictionary("Select * from CAC_CONTATO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato", model, conexao);

            if (conOrcMaster != null)
            {
                // NRO_OS on the contact is overwritten on every call, so after several orders for
                // the same contact it holds the last one written.
                DbContext.Execute(@"update CAC_CONTATO 
                                         set NRO_OS = :nroOS 
                                         , MOTIVO_VENDA = :motivoVenda
                                       where EMPRESA = :Empresa
                                         and REVENDA = :Revenda
                                         and CONTATO = :Contato", new
                {
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    nroOS = OfiOrdemServico.NroOS,
                    motivoVenda = string.IsNullOrEmpty(model.MotivoServico) ? conOrcMaster["MOTIVO_VENDA"]?.ToString() : model.MotivoServico
                }, conexao);
            }

            // Combined and guarantee orders both call AtualizaDTC with the new number, and other
            // types skip it.
            if (Tipo == "T" || Tipo == "G")
                AtualizaDTC(model.Empresa, model.Revenda, model.Contato, OfiOrdemServico.NroOS, conexao);

            // The number is written back to the model field for Tipo, so that the caller can open
            // the next type on the same model. Separate guarantee orders are collected in a list
            // instead.
            if (Tipo == "T")
            {
                model.NroOS = $"{OfiOrdemServico.NroOS}";
            }
            else if (Tipo == "E")
            {
                model.NroOSExt = $"{OfiOrdemServico.NroOS}";
            }
            else if (Tipo == "I")
            {
                model.NroOSInt = $"{OfiOrdemServico.NroOS}";
            }
            else if (Tipo == "G")
            {
                // Separate guarantee orders are appended to NrosOSGar, which must already exist as
                // a list. For example, two calls with request numbers 1 and 2 leave two numbers
                // there, and NroOSGar stays unchanged.
                if (nroSolicitacaoSeparada > -1)
                    model.NrosOSGar.Add($"{OfiOrdemServico.NroOS}");
                else
                    model.NroOSGar = $"{OfiOrdemServico.NroOS}";
            }
            else if (Tipo == "R")
            {
                model.NroOSRev = $"{OfiOrdemServico.NroOS}";
            }

            // Example: an order with external and guarantee requests sends "E", and an order with
            // no moved request sends an empty string.
            string tpServicos = "";
            // Only one type is sent to the SMS, in this priority: E, I, G, R, C.
            if (temOSExterna)
            {
                tpServicos = "E";
            }
            else if (temOSInterna)
            {
                tpServicos = "I";
            }
            else if (temOSGarantia)
            {
                tpServicos = "G";
            }
            else if (temOSRevisao)
            {
                tpServicos = "R";
            }
            else if (temPmsScania)
            {
                tpServicos = "C";
            }

            // The SMS step writes into a local message that is then appended, so earlier warnings
            // in modelResposta are kept. PerguntaGeraContato is handed through unchanged.
            if (funcoesGerais.UsaSMS(model.Empresa, model.Revenda, conexao))
            {
                var MensagemCliente = "";
                SolicitaEnvioSMS(model.Empresa, model.Revenda, model.UsuarioLogado, ref conexao, model.Cliente, OfiOrdemServico.NroOS, tpServicos, ref MensagemCliente, PerguntaGeraContato);
                modelResposta.MensagemCliente += MensagemCliente;
            }

            // Runs after every part and service line is written, so the statuses it assigns take
            // into account everything moved by this call.
            funcoesGeraisOficina.AtribuiStatusPecasServicos(model.Empresa, model.Revenda, model.Contato, conexao);

            // The PRF event row takes its ID from ProximoID and is stored with status "P" and the
            // current time.
            if (fichaPatio != 0)
            {
                DbContext.Execute(@"INSERT INTO TOY_LISTA_EVENTOS
                  (ID, EMPRESA, REVENDA, CONTATO, FICHA, EVENTO, DTA_EVENTO, STATUS)
                  VALUES (:proximoID, :Empresa, :Revenda, :Contato, :Ficha, 'PRF', :Data, 'P') ", new
                {
                    proximoID = ProximoID(),
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    Ficha = fichaPatio,
                    Data = DateTime.Now
                }, conexao);
            }

            if (isAutoshop && tiposServicosConcat.IsAny())
            {
                // Autoshop removes duplicate types, so that each type gets its default service
                // once. A null type becomes an empty string.
                tiposServicosConcat = tiposServicosConcat.GroupBy(item => item).Select(group => group.Key ?? "").ToList();
            }

            foreach (var tipoServicoConcat in tiposServicosConcat)
            {
                InsereSolicitacaoPadrao(model.Empresa, model.Revenda, model.Contato, OfiOrdemServico.NroOS, tipoServicoConcat, conexao, isAutoshop);
            }
            // The Lorneren Motos check-in, when one exists, is linked to the order together with its
            // checklist and evidence rows.
            if (ofiAtendimentoModulo.UsaCheckInLornerenMotos(OfiOrdemServico.Empresa, OfiOrdemServico.Revenda, GerRevendaModulo.Marca, GerRevendaModulo.TipoMarca, conexao))
            {
                // The check-in number is looked up by contact and new order number. Without one,
                // nothing is linked.
                var nroCheckin = mobCheckinModulo.ObterNroCheckin(OfiOrdemServico.Empresa, OfiOrdemServico.Revenda, OfiOrdemServico.Contato, OfiOrdemServico.NroOS, conexao);
                if (nroCheckin.HasValue)
                {
                    // These modules are built on the same DbContext, and every call below passes
                    // conexao.
                    var ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
                    var mobChecklistMecOSModulo = new MobChecklistMecOSModulo(DbContext);
                    var mobChecklistMecEvidenciaModulo = new MobChecklistMecEvidenciaModulo(DbContext);

                    // The check-in receives a list holding only this order's number.
                    ofiOrdemServicoModulo.AtualizaNroCheckin(new DTO.Models.Oficina.AtualizaCheckinRequest()
                    {
                        Empresa = OfiOrdemServico.Empresa,
                        Revenda = OfiOrdemServico.Revenda,
                        NroCheckin = nroCheckin.Value,
                        NrosOS = new List<int>() { OfiOrdemServico.NroOS }
                    }, conexao);

                    mobChecklistMecOSModulo.AtualizaNroOs(OfiOrdemServico.Empresa, OfiOrdemServico.Revenda, OfiOrdemServico.Contato, OfiOrdemServico.NroOS, conexao);
                    mobChecklistMecEvidenciaModulo.AtualizaNroOs(OfiOrdemServico.Empresa, OfiOrdemServico.Revenda, OfiOrdemServico.Contato, OfiOrdemServico.NroOS, conexao);
                }
            }
            // Cleared only on the success path. An exception, the mechanic question or the early
            // false return leaves PrimeiraOs as it was, so a repeated first call is still treated
            // as the first.
            PrimeiraOs = false;

            // This method never commits. Every write went through conexao, and the caller decides
            // whether to commit.
            return true;
        }
    }
}
