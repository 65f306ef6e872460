/*
 * Builds and maintains the counter quote for a contact. GeraOrcamentoAtendimento runs status
 * checks, loads the contact's quote (filling in the discount total and a default observation),
 * applies the user's saved print settings and, for manual runs, adds an approval message when
 * items still need authorization. Other public methods update the quote row in OFI_ORCAMENTO, save
 * print options, and prepare and send the quote by e-mail as a PDF.
 * AtualizaDadosDosItensDoAtendimento recalculates ICMS fields for each item in PEC_PECA_BALCAO by
 * chaining several lookups. SQL runs through this.DbContext, with named parameters bound from the
 * model or anonymous object passed in.
 */
using AspNetCore.Reporting;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Quote operations for a counter contact, where the contact number is matched against
    /// ATENDE_BALCAO in PEC_PECA_BALCAO and CONTATO in OFI_ORCAMENTO.
    /// </summary>
    public class PecOrcamentoModulo : BaseModulo
    {
        /// <summary>
        /// Returns the print model for the contact's quote. Exceptions from the status checks, from
        /// the quote lookup or from the approval helper stop the method before a model is returned.
        /// </summary>
        public ImpressaoOrcamentoModel GeraOrcamentoAtendimento(DadosIdentificacaoAtendimentoModel infoContato, int? usuarioAprovador, bool gravacaoAutomatica = false)
        {
            var selPecaPai = new SelPecaPaiSelectionModulo();
            // The four checks run before any quote data is read. The trailing boolean is false for
            // the first two calls and true for the last two.
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(infoContato.Empresa, infoContato.Revenda, infoContato.Contato, false);
            selPecaPai.VerificaSeJaFoiEnviadoParaExpedicao(infoContato.Empresa, infoContato.Revenda, infoContato.Contato, false);
            selPecaPai.VerificaSeAtendimentoFoiCancelado(infoContato.Empresa, infoContato.Revenda, infoContato.Contato, true);
            selPecaPai.VerificaDavImpressoPeloEcf(infoContato.Empresa, infoContato.Revenda, infoContato.Contato, true);
            // VerificaOrcamentoVinculado throws when the contact has no quote. It may also write
            // the default observation to OFI_ORCAMENTO, so building the model can change the
            // database.
            var impressaOrcamentoModel = new ImpressaoOrcamentoModel(VerificaOrcamentoVinculado(infoContato), infoContato);
            // Saved defaults are keyed by company, dealer, the literal form name
            // "PecOrcamentoModulo.cs", user and counter 0. AlteraConfiguracaoImpressao saves under
            // the same key, so the two calls must stay in step.
            var cfgImpressao = new GerDefault().ObterDefault<ConfiguraImpressaoOrcamentoModel>(
                empresa: infoContato.Empresa,
                revenda: infoContato.Revenda,
                formulario: "PecOrcamentoModulo.cs",
                usuario: infoContato.Usuario,
                contador: 0
            );
            // When no default is stored, the model keeps the configuration it received in its
            // constructor.
            if (cfgImpressao != null)
            {
                impressaOrcamentoModel.ConfiguraImpressaoOrcamento = cfgImpressao;
            }
            // Automatic saves skip the approval prompt. Otherwise the alert is requested only when
            // at least one item has a request that is not authorized. The km, hours and totals are
            // passed as zero, with status 'P' and origin -1.
            if (gravacaoAutomatica == false && VerificaItensNaoAprovadosNoAtendimento(infoContato))
            {
                impressaOrcamentoModel.MensagemAlerta = GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                    empresa: infoContato.Empresa,
                    revenda: infoContato.Revenda,
                    contato: infoContato.Contato,
                    usuario: infoContato.Usuario,
                    funcao: Enumeradores.Funcao.autOrcamento,
                    pergunta: "Solicitar autorização para o atendimento? ",
                    isOrigemServico: true,
                    usuarioAprovador: usuarioAprovador,
                    origem: -1,
                    statusOrdem: 'P',
                    km: 0,
                    horas: 0,
                    valorTotalPecas: decimal.Zero,
                    valorTotalServico: decimal.Zero,
                    mensagemDefault: "Existem Itens para Autorizar ou Não Autorizados."
                );
            }
            return impressaOrcamentoModel;
        }

        /// <summary>
        /// Stores the new validity date and returns the same model. A date earlier than the
        /// processing date, or earlier than today when none is given, is raised to that day and an
        /// alert is set. Example: validity on the 10th with processing on the 12th is saved as the
        /// 12th.
        /// </summary>
        public ImpressaoOrcamentoModel AlteraValidadeOrcamento(ImpressaoOrcamentoModel dadosIdentificacao, DateTime? dataProcessamento)
        {
            // The alert is cleared first, so a message from an earlier call is not returned with a
            // valid date.
            dadosIdentificacao.MensagemAlerta = "";

            // Both sides are truncated to the date, so the time of day is ignored and a date equal
            // to the processing day is kept.
            if (dadosIdentificacao.DataValidade.Date < dataProcessamento.GetValueOrDefault(DateTime.Now).Date)
            {
                dadosIdentificacao.DataValidade = dataProcessamento.GetValueOrDefault(DateTime.Now).Date;
                dadosIdentificacao.MensagemAlerta = "Data de validade não pode ser anterior à data de processamento";
            }
            string strUpdate = @"UPDATE OFI_ORCAMENTO SET DTA_VALIDADE = :DataValidade WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND NRO_ORCAMENTO = :NumeroOrcamento";

            // A result of zero or less is treated as no quote updated, and the method throws
            // instead of returning the model.
            if(this.DbContext.Execute(
                sqlCommand: strUpdate,
                param: new
                {
                    DataValidade = dadosIdentificacao.DataValidade,
                    Empresa = dadosIdentificacao.InfoContato.Empresa,
                    Revenda = dadosIdentificacao.InfoContato.Revenda,
                    Contato = dadosIdentificacao.InfoContato.Contato,
                    NumeroOrcamento = dadosIdentificacao.NumeroOrcamento
                }
                ) > 0)
            {
                return dadosIdentificacao;
            }
            else
            {
                throw new BeltaroException(
                        mensagemRetorno: $"Falha ao atualizar o orçamento {dadosIdentificacao.NumeroOrcamento} do contato {dadosIdentificacao.InfoContato.Contato}. Verifique os dados informados."
                    );
            }
        }

        /// <summary>
        /// Flags the quote as generated with GEROU_ORCAMENTO = 'S'. Unlike the other update
        /// methods, the result of Execute is not checked, so a quote number that matches no row
        /// raises no error.
        /// </summary>
        public void RegistraGeracaoDoOrcamento(ImpressaoOrcamentoModel dadosIdentificacao)
        {
            string strUpdate = @"UPDATE OFI_ORCAMENTO SET GEROU_ORCAMENTO = 'S' WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND NRO_ORCAMENTO = :NumeroOrcamento";
            this.DbContext.Execute(
                sqlCommand: strUpdate,
                param: new
                {
                    Empresa = dadosIdentificacao.InfoContato.Empresa,
                    Revenda = dadosIdentificacao.InfoContato.Revenda,
                    Contato = dadosIdentificacao.InfoContato.Contato,
                    NumeroOrcamento = dadosIdentificacao.NumeroOrcamento
                }
            );
        }

        /// <summary>
        /// Saves the observation and returns the exact text stored. With import enabled, a CRLF and
        /// the contact's negotiation note are appended. Example: "Prazo 5 dias" plus the note
        /// "Cliente VIP" becomes "Prazo 5 dias\r\nCliente VIP". A null note only adds the CRLF.
        /// </summary>
        public string AlteraObservacaoOrcamento(DadosIdentificacaoAtendimentoModel infoContato, long numeroOrcamento, string observacao, bool importarObservacaoAtendimento)
        {
            if (importarObservacaoAtendimento)
            {
                observacao += "\r\n" + ObterObservacaoNegociacaoContato(infoContato);
            }

            string strUpdate = @"UPDATE OFI_ORCAMENTO SET OBSERVACAO = :Observacao WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND NRO_ORCAMENTO = :NumeroOrcamento";
            if (this.DbContext.Execute(
                sqlCommand: strUpdate,
                param: new
                {
                    Observacao = observacao,
                    Empresa = infoContato.Empresa,
                    Revenda = infoContato.Revenda,
                    Contato = infoContato.Contato,
                    NumeroOrcamento = numeroOrcamento
                }
                ) > 0)
            {
                return observacao;
            }
            else
            {
                throw new BeltaroException(
                        mensagemRetorno: $"Falha ao atualizar o orçamento {numeroOrcamento} do contato {infoContato.Contato}. Verifique os dados informados."
                    );
            }

        }

        /// <summary>
        /// Reads OBS_NEGOCIACAO from CAC_CONTATO. Empresa, Revenda and Contato are bound by name
        /// from the model's properties.
        /// </summary>
        private string ObterObservacaoNegociacaoContato(DadosIdentificacaoAtendimentoModel infoContato)
        {
            string strCommand = @"SELECT OBS_NEGOCIACAO FROM CAC_CONTATO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";

            return this.DbContext.ObterScalar<string>(strCommand, infoContato);
        }

        /// <summary>
        /// True when any counter item of the contact has a SOLICITACAO and AUTORIZADO other than
        /// 'S'. COALESCE makes a null AUTORIZADO count as 'N', so it is still pending.
        /// </summary>
        public bool VerificaItensNaoAprovadosNoAtendimento(DadosIdentificacaoAtendimentoModel infoContato)
        {
            string strCommand = @"SELECT COUNT(*) FROM PEC_PECA_BALCAO 
                        WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato AND SOLICITACAO IS NOT NULL AND COALESCE(AUTORIZADO,'N') <> 'S'";

            return this.DbContext.ObterScalar<int>(strCommand, infoContato) > 0;
        }

        /// <summary>
        /// Uses the first quote in the list returned by ManipulaOrcamentoModulo. An empty or null
        /// list throws with the payment-condition message.
        /// </summary>
        private NumeroOrcamentoModel VerificaOrcamentoVinculado(DadosIdentificacaoAtendimentoModel infoContato)
        {
            List<NumeroOrcamentoModel> orcamentosContato = new ManipulaOrcamentoModulo().AchaOrcamentosDoContato(infoContato);
            if (orcamentosContato == null || !orcamentosContato.Any())
            {
                throw new BeltaroException(string.Format("Condição de pagamento não selecionada."));
            }

            // The discount is replaced with the sum of VAL_DESCONTO over the contact's counter
            // items. This is set on the model only and not written back.
            orcamentosContato[0].ValorDesconto = CalculaTotalDescontosAtendimentoBalcao(infoContato);

            // An empty observation is filled from the parts parameter and saved right away,
            // without importing the negotiation note, so later reads of the quote see the same
            // text.
            if (string.IsNullOrEmpty(orcamentosContato[0].Observacao))
            {
                orcamentosContato[0].Observacao = PecParametroModulo.GetParametroObservacaoOrcamento(infoContato.Empresa, infoContato.Revenda);
                AlteraObservacaoOrcamento(infoContato, orcamentosContato[0].NumeroOrcamento, orcamentosContato[0].Observacao, false);
            }
            return orcamentosContato[0];
        }

        /// <summary>
        /// Normalizes dependent nullable print flags and saves them as the user's default. A
        /// sub-option becomes null when its parent option rules it out; otherwise an unset value
        /// becomes false.
        /// </summary>
        public ImpressaoOrcamentoModel AlteraConfiguracaoImpressao(ImpressaoOrcamentoModel dadosIdentificacao)
        {
            // When the code is not printed, the internal-code choice has no meaning and is cleared
            // to null.
            if (dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbNaoImprimeCodigo)
            {
                dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeCodigoInterno = null;
            }
            else if (!dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeCodigoInterno.HasValue)
            {
                dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeCodigoInterno = false;
            }
            // When promotions are not printed, the promotional unit value choice is cleared. This
            // runs before the next check, which reads its result.
            if (!dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimePromocao)
            {
                dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeValorUnitarioPromocao = null;
            }
            else if (!dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeValorUnitarioPromocao.HasValue)
            {
                dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeValorUnitarioPromocao = false;
            }
            // Example: promotion printing off gives a null promotional unit flag, which reads as
            // false here, so the net unit value flag is kept or set to false. With both promotion
            // flags true, the net unit value is cleared.
            if (dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeValorUnitarioPromocao.GetValueOrDefault())
            {
                dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeValorLiquidoUnitario = null;
            }
            else if (!dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeValorLiquidoUnitario.HasValue)
            {
                dadosIdentificacao.ConfiguraImpressaoOrcamento.CkbImprimeValorLiquidoUnitario = false;
            }
            // Saved under the same key that GeraOrcamentoAtendimento reads.
            GerDefault.GravaDefault(dadosIdentificacao.InfoContato.Empresa, dadosIdentificacao.InfoContato.Revenda, "PecOrcamentoModulo.cs", dadosIdentificacao.InfoContato.Usuario, dadosIdentificacao.ConfiguraImpressaoOrcamento, 0);
            return dadosIdentificacao;
        }

        /// <summary>
        /// Sums VAL_DESCONTO over every counter item of the contact, whether or not it is
        /// authorized.
        /// </summary>
        private decimal CalculaTotalDescontosAtendimentoBalcao(DadosIdentificacaoAtendimentoModel infoContato)
        {
            string scaString = @"SELECT SUM(VAL_DESCONTO) FROM PEC_PECA_BALCAO 
                        WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato ";
            return this.DbContext.ObterScalar<decimal>(scaString, infoContato);
        }

        /// <summary>
        /// Builds the e-mail draft for the quote. It throws when the client's e-mail data is not
        /// found. The subject and body come from OFI_PARAMETRO, with placeholders filled in.
        /// </summary>
        public PecOrcamentoPorEmailModel PreparaEmail(ImpressaoOrcamentoModel dadosIdentificacao)
        {
            DadosEmailClienteBalcaoModel dadosCliente = AtendimentoBalcaoModulo.BuscaDadosEmailClienteBalcao(dadosIdentificacao.InfoContato.Empresa, dadosIdentificacao.InfoContato.Revenda, dadosIdentificacao.InfoContato.Contato);
            if (dadosCliente == null)
            {
                throw new BeltaroException("Este cliente não existe, favor pesquisar um contato válido!", new System.Diagnostics.StackTrace(true));
            }

            // The seller's name is read from the object returned by GetVendedorSelecionado and
            // goes into the $NOME_VENDEDOR$ placeholder.
            string vendedorSelecionado = AtendimentoBalcaoModulo.GetVendedorSelecionado(dadosIdentificacao.InfoContato.Empresa, dadosIdentificacao.InfoContato.Revenda, dadosIdentificacao.InfoContato.Contato).Nome;
            TextosEmailModel textoEmailOrcamento = ConfiguracaoEmail(dadosIdentificacao.InfoContato);


            PecOrcamentoPorEmailModel configuracaoEmail = new PecOrcamentoPorEmailModel
            {
                ConfiguracaoImpressao = dadosIdentificacao,
                Assunto = textoEmailOrcamento.Assunto,
                CorpoEmail = (textoEmailOrcamento.CorpoEmail ?? "").Replace("$NOME_CLIENTE$", dadosCliente.NomeCliente).Replace("$NOME_VENDEDOR$", vendedorSelecionado),
                EmailsParaEnvio = ListaEmailsEnvio(dadosCliente)
            };
            return configuracaoEmail;
        }

        /// <summary>
        /// Returns three entries in a fixed order: home, work, and a blank "other" address for the
        /// user to fill in. Home and work are preselected only when they are not empty.
        /// </summary>
        private List<IdentificadorEmailModel> ListaEmailsEnvio(DadosEmailClienteBalcaoModel dadosCliente)
        {
            List<IdentificadorEmailModel> listaDeEmails = new List<IdentificadorEmailModel>();

            IdentificadorEmailModel emailCasa = new IdentificadorEmailModel
            {
                Email = dadosCliente.EmailCasa,
                Tipo = "E-mail Casa",
                EnviarPara = !string.IsNullOrEmpty(dadosCliente.EmailCasa)
            };

            IdentificadorEmailModel emailTrabalho = new IdentificadorEmailModel
            {
                Email = dadosCliente.EmailTrabalho,
                Tipo = "E-mail Trabalho",
                EnviarPara = !string.IsNullOrEmpty(dadosCliente.EmailTrabalho)
            };

            IdentificadorEmailModel outroEmail = new IdentificadorEmailModel
            {
                Email = "",
                Tipo = "Outro E-mail",
                EnviarPara = false
            };

            listaDeEmails.Add(emailCasa);
            listaDeEmails.Add(emailTrabalho);
            listaDeEmails.Add(outroEmail);

            return listaDeEmails;
        }

        /// <summary>
        /// The column aliases map to TextosEmailModel properties. When there is no parameter row,
        /// empty strings are returned so that PreparaEmail gets a non-null object.
        /// </summary>
        private TextosEmailModel ConfiguracaoEmail(DadosIdentificacaoAtendimentoModel infoContato)
        {
            string cmmc = @"SELECT EMAIL_ORCAMENTO_ASSUNTO Assunto, EMAIL_ORCAMENTO_CONTEUDO CorpoEmail FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            TextosEmailModel textoEmailOrcamento = this.DbContext.Obter<TextosEmailModel>(cmmc, infoContato);
            if (textoEmailOrcamento == null)
            {
                textoEmailOrcamento = new TextosEmailModel() { Assunto = "", CorpoEmail = "" };
            }
            return textoEmailOrcamento;
        }

        /// <summary>
        /// Returns the discount group, a promotion marker and a shortage flag for one item. The
        /// group lookup matches ITEM_ESTOQUE_PUB, bound from the item's properties.
        /// </summary>
        internal PecInformacoesItemOrcamentoModel InformacoesComplementaresDoItem(PecPecaBalcaoModel item, DateTime dataOrcamento)
        {
            string strCommand = @"SELECT PIE.GRUPO_DESCONTO GrupoDesconto
                        FROM PEC_ITEM_ESTOQUE PIE 
                        WHERE PIE.EMPRESA = :Empresa AND PIE.ITEM_ESTOQUE_PUB = :ItemEstoquePub";
            var itemOrcamento = this.DbContext.Obter<PecInformacoesItemOrcamentoModel>(strCommand, item);

            // The marker is 'P' when a promotion covers the quote date, otherwise a blank. Only
            // the date part is passed.
            itemOrcamento.Promocao = ItemEmPromocao(new
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                ItemEstoque = item.ItemEstoque,
                DataOrcamento = dataOrcamento.Date
            }) ? 'P' : ' ';
            // A fully committed item has Comprometido 'S' and a committed quantity equal to its
            // quantity; it is never short. Otherwise quantity is compared with the available
            // counter balance. Example: quantity 5 with 3 available gives EmFaltaDeEstoque true.
            if (item.Comprometido != 'S' || item.QtdeComprometida != item.Quantidade)
            {
                var QtdeDisponivel = (decimal)new MovimentaItemModulo().MovimentaItem(item.Empresa, item.Revenda, item.ItemEstoque, "DISPONIVEL", "BALCAO", 0);
                itemOrcamento.EmFaltaDeEstoque = item.Quantidade > QtdeDisponivel;
            }
            else
            {
                itemOrcamento.EmFaltaDeEstoque = false;

            }
            return itemOrcamento;
        }

        /// <summary>
        /// Sends the PDF bytes to the selected addresses and returns the sender's message. It
        /// throws when no address is selected or when the reply does not report success.
        /// </summary>
        public string EnviaEmail(PecOrcamentoPorEmailModel configuracaoEmail, byte[] result)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            string emailsCliente = "";
            foreach (var email in configuracaoEmail.EmailsParaEnvio)
            {
                if (email.EnviarPara && !string.IsNullOrEmpty(email.Email.Trim()))
                {
                    emailsCliente += email.Email.Trim() + ";";
                }
            }
            if (string.IsNullOrEmpty(emailsCliente))
            {
                throw new BeltaroException("Verifique o endereço do destinatário.");
            }

            // The attachment name pads the quote number to ten digits. Example: 123 becomes
            // Orcamento0000000123.pdf.
            string retornoEnvioEmail = gerRevendaModulo.EnviaEmail(configuracaoEmail.ConfiguracaoImpressao.InfoContato.Empresa, configuracaoEmail.ConfiguracaoImpressao.InfoContato.Revenda, emailsCliente, configuracaoEmail.Assunto,
                              configuracaoEmail.CorpoEmail, $"Orcamento{configuracaoEmail.ConfiguracaoImpressao.NumeroOrcamento:0000000000}.pdf", false, result, new ContentType("application", "pdf"), null);
            // Success is recognized only by the text "Email enviado" in the reply. Any other reply
            // is thrown with its text appended.
            if (retornoEnvioEmail.Contains("Email enviado"))
            {
                return retornoEnvioEmail;
            }
            else
            {
                throw new BeltaroException("Falha ao enviar o e-mail para o cliente: " + retornoEnvioEmail);
            }
        }

        /// <summary>
        /// True when any promotion linked to the item has a start date on or before the quote date
        /// and an end date on or after it. Both ends are inclusive.
        /// </summary>
        private bool ItemEmPromocao(object param)
        {
            string strCommand = @"SELECT COUNT(*) FROM PEC_ITEM_PROMOCAO IP, PEC_PROMOCAO PP
                        WHERE IP.EMPRESA = PP.EMPRESA AND IP.REVENDA = PP.REVENDA AND IP.PROMOCAO = PP.PROMOCAO
                            AND IP.EMPRESA = :Empresa AND IP.REVENDA = :Revenda AND IP.ITEM_ESTOQUE = :ItemEstoque
                            AND PP.DTA_INICIO <= :DataOrcamento AND PP.DTA_FIM >= :DataOrcamento";
            return this.DbContext.ObterScalar<int>(strCommand, param) > 0;
        }

        /// <summary>
        /// Returns the standard observation text chosen by OBSERVACAO_PADRAO_ORCAMENTO in
        /// FIN_PARAMETRO for the company and dealer.
        /// </summary>
        internal string VerificaObservacaoPadrao(DadosIdentificacaoAtendimentoModel infoContato)
        {
            string strCommand = @"select GOP.OBSERVACAO from GER_OBSERVACAO_PADRAO GOP, FIN_PARAMETRO FP 
                        where GOP.EMPRESA = :Empresa AND GOP.REVENDA = :Revenda 
                            AND GOP.EMPRESA = FP.EMPRESA AND GOP.REVENDA = FP.REVENDA AND GOP.OBSERVACAO_PADRAO = FP.OBSERVACAO_PADRAO_ORCAMENTO";
            return this.DbContext.ObterScalar<string>(strCommand, infoContato);
        }

        /// <summary>
        /// Recalculates ALIQUOTA_ICMS, BASE_ICMS and VALOR_ICMS for every counter item of the
        /// contact. The transaction type, client and client UF are read once; the tax code, CFO,
        /// ICMS data and base percentage are read for each item.
        /// </summary>
        internal void AtualizaDadosDosItensDoAtendimento(DadosIdentificacaoAtendimentoModel infoContato)
        {
            string tipoTransacao = AchaTipoTransacao(infoContato);
            new SelPecaPaiSelectionModulo().AchaIndicadorDePresenca(infoContato.Empresa, infoContato.Revenda, infoContato.Contato);
            int? codigoCliente = new PecPrecoCustoModulo().AchaCodigoCliente(infoContato.Empresa, infoContato.Revenda, infoContato.Contato);
            // Without a client, no CFO can be derived, so the whole recalculation stops.
            if(codigoCliente == null)
            {
                throw new BeltaroException("Falha ao localizar o cliente do atendimento");
            }
            var ufcliente = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente);

            string strScriptPecPecaBalcao = "SELECT * FROM PEC_PECA_BALCAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato";
            List<IDictionary<string, object>> itensDoAtendimento = this.DbContext.ToListDictionary(strScriptPecPecaBalcao, infoContato);
            foreach (var item in itensDoAtendimento)
            {
                // Values are parsed from their string form. An item code that is not an integer
                // aborts the loop at that item.
                if (!int.TryParse(item["ITEM_ESTOQUE"].ToString(), out int codigoItem))
                {
                    throw new BeltaroException("Falha ao interpretar código do item: " + item["ITEM_ESTOQUE"].ToString());
                }
                int? ordem = null;
                // An empty or non-numeric ORDEM stays null, and AtualizaIcmsPecPecaBalcao then
                // matches ORDEM IS NULL.
                if (!string.IsNullOrEmpty(item["ORDEM"].ToString()) && int.TryParse(item["ORDEM"].ToString(), out int ordemItem))
                {
                    ordem = ordemItem;
                }

                // Items with no output tax code get -1 here and are passed to RetornaCFO as is.
                int codigoTributacao = AchaCodigoTributacao(infoContato.Empresa, codigoItem);
                int codigoCFO = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(
                    empresa: infoContato.Empresa,
                    revenda: infoContato.Revenda,
                    UF: ufcliente,
                    tipoTransacao: tipoTransacao,
                    codigoCliente: codigoCliente.Value,
                    codigoTributacao: codigoTributacao,
                    tipoItem: "P",
                    ufForaMunicipio: "",
                    NCM: null
                );
                PecDadosIcmsParaCalculoDoOrcamentoModel dadosIcms = AchaDadosParaCalculoIcms(infoContato.Empresa, infoContato.Revenda, codigoCFO);
                decimal percentualBaseIcmsTributacao = AchaBaseIcmsTributacao(infoContato.Empresa, codigoTributacao);
                // A VAL_TOTAL that cannot be parsed counts as 0, giving a zero base and zero ICMS.
                decimal itemValorTotal = 0;
                if (decimal.TryParse(item["VAL_TOTAL"].ToString(), out decimal value))
                {
                    itemValorTotal = value;
                }
                // Example: total 200.00 with a base percentage of 80 gives a base of 160.00.
                // Rounding to two places happens before the ICMS step.
                decimal baseIcms = (itemValorTotal * percentualBaseIcmsTributacao / 100).Arredonda(2);
                PecAtualizaValoresIcmsDoOrcamentoModel itemParaAtualizar = new PecAtualizaValoresIcmsDoOrcamentoModel
                {
                    Empresa = infoContato.Empresa,
                    Revenda = infoContato.Revenda,
                    Contato = infoContato.Contato,
                    ItemEstoque = codigoItem,
                    Ordem = ordem,
                    AliquotaIcms = dadosIcms.AliquotaIcms,
                    BaseIcms = baseIcms,
                    ValorIcms = CalculaIcmsConsiderandoNt201305(baseIcms, dadosIcms)
                };

                AtualizaIcmsPecPecaBalcao(itemParaAtualizar);
            }
        }

        /// <summary>
        /// Matches the row by item and order. The ORDEM clause is chosen at run time because "=
        /// :Ordem" with a null value never matches in SQL. The trailing space in the base string
        /// keeps the appended clause separate.
        /// </summary>
        private void AtualizaIcmsPecPecaBalcao(PecAtualizaValoresIcmsDoOrcamentoModel itemParaAtualizar)
        {
            string strCmmAtualizacao = @"UPDATE PEC_PECA_BALCAO SET ALIQUOTA_ICMS = :AliquotaIcms, BASE_ICMS = :BaseIcms, VALOR_ICMS = :ValorIcms
                        WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato AND ITEM_ESTOQUE = :ItemEstoque ";
            if (itemParaAtualizar.Ordem.HasValue)
            {
                strCmmAtualizacao += "AND ORDEM = :Ordem";
            }
            else
            {
                strCmmAtualizacao += "AND ORDEM IS NULL";
            }
            this.DbContext.Execute(sqlCommand: strCmmAtualizacao, param: itemParaAtualizar);
        }

        /// <summary>
        /// ICMS is the base times the rate over 100. When CalcIcmsDiferNt201305 is 'S' and both the
        /// ICMS and the deferral rate are positive, the deferred part is subtracted. Example: base
        /// 160, rate 18 gives 28.80; a 50 deferral removes 14.40, leaving 14.40. Each step is
        /// rounded separately.
        /// </summary>
        private decimal CalculaIcmsConsiderandoNt201305(decimal baseIcms, PecDadosIcmsParaCalculoDoOrcamentoModel dadosIcms)
        {
            decimal valorIcms = (baseIcms * dadosIcms.AliquotaIcms / 100).Arredonda(2);

            if (dadosIcms.CalcIcmsDiferNt201305 == 'S' && valorIcms > 0)
            {
                if (dadosIcms.AliqDiferimentoIcms > 0)
                {
                    decimal valorIcmsDiferido = (valorIcms * dadosIcms.AliqDiferimentoIcms.GetValueOrDefault() / 100).Arredonda(2);
                    valorIcms -= valorIcmsDiferido;
                }
            }
            return valorIcms;
        }

        /// <summary>
        /// Reads the ICMS settings of the CFO. When no row is found, zero rates and 'N' are
        /// returned, so the item's ICMS comes out as zero.
        /// </summary>
        private PecDadosIcmsParaCalculoDoOrcamentoModel AchaDadosParaCalculoIcms(int empresa, int revenda, int codigoCFO)
        {
            string strCmmQuerryDadosParaCalculo = @"SELECT SOMA_ICMS_RETIDO_NOTA SomaIcmsRetidoNota, 
                            ALIQUOTA_ICMS AliquotaIcms, 
                            ICMS_RETIDO IcmsRetido, 
                            CALC_ICMS_DIFER_NT201305 CalcIcmsDiferNt201305, 
                            ALIQ_DIFERIMENTO_ICMS AliqDiferimentoIcms
                        FROM FAT_CODFISCAL_OPERACAO 
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CODFISCAL_OPERACAO = :codigoCFO";

            PecDadosIcmsParaCalculoDoOrcamentoModel dadosParaCalculo =
                this.DbContext.Obter<PecDadosIcmsParaCalculoDoOrcamentoModel>(strCmmQuerryDadosParaCalculo, new { empresa, revenda, codigoCFO });
            if (dadosParaCalculo == null)
            {
                dadosParaCalculo = new PecDadosIcmsParaCalculoDoOrcamentoModel
                {
                    AliquotaIcms = 0,
                    IcmsRetido = 0
                };
                dadosParaCalculo.AliqDiferimentoIcms = 0M;
                dadosParaCalculo.CalcIcmsDiferNt201305 = 'N';
            }

            return dadosParaCalculo;
        }

        /// <summary>
        /// A missing base percentage returns 0, which makes both the base and the ICMS zero.
        /// </summary>
        private decimal AchaBaseIcmsTributacao(int empresa, int codigoTributacao)
        {
            string strQueryBaseIcmsTributacao = @"SELECT BASE_ICM FROM GER_CODIGO_TRIBUTACAO WHERE EMPRESA = :empresa AND CODIGO_TRIBUTACAO = :codigoTributacao";
            decimal? baseIcmsTributacao = this.DbContext.ObterScalar<decimal?>(strQueryBaseIcmsTributacao, new { empresa, codigoTributacao });
            return baseIcmsTributacao.GetValueOrDefault(0);
        }

        /// <summary>
        /// A missing tax code returns -1 instead of null.
        /// </summary>
        private int AchaCodigoTributacao(int empresa, int codigoItem)
        {
            string strItensPeca = @"SELECT CODIGO_TRIBUTACAO_S FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :empresa AND ITEM_ESTOQUE = :codigoItem";
            int? codigoTributacao = this.DbContext.ObterScalar<int?>(strItensPeca, new { empresa, codigoItem });
            return codigoTributacao.GetValueOrDefault(-1);
        }

        /// <summary>
        /// Takes TIPO_TRANSACAO from the contact's counter items; with several rows, the scalar is
        /// the value the query returns first. When it is null or empty, the PEC_PARAMETRO value for
        /// the company and dealer is used.
        /// </summary>
        private string AchaTipoTransacao(DadosIdentificacaoAtendimentoModel infoContato)
        {
            string strCmTransacao = @"SELECT TIPO_TRANSACAO FROM PEC_PECA_BALCAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato";
            string transacao = this.DbContext.ObterScalar<string>(strCmTransacao, infoContato);
            if (string.IsNullOrEmpty(transacao))
            {
                strCmTransacao = @"SELECT TIPO_TRANSACAO FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
                transacao = this.DbContext.ObterScalar<string>(strCmTransacao, infoContato);
            }
            return transacao;
        }

        /// <summary>
        /// Calls CacIntegraCrmGM.FazIntegracao only when VerificaIntegracao is true for the
        /// contact, passing fixed values: method 7, motivoGM -1, opcao true, fecha false,
        /// veiculoNovo false.
        /// </summary>
        public void FazIntegracao(int empresa, int revenda, long contato)
        {
            if (CacIntegraCrmGM.VerificaIntegracao(empresa, revenda, contato))
            {
                CacIntegraCrmGM.FazIntegracao(
                    new CacFazIntegracaoGM
                    {
                        empresa = empresa,
                        revenda = revenda,
                        contato = contato,
                        metodo = 7,
                        motivoGM = -1,
                        opcao = true,
                        fecha = false,
                        veiculoNovo = false
                    }
                    );
            }
        }
    }
}
