/*
 * Validation and screen-state methods for an outgoing invoice form, held in the
 * NotaComissaoFIModulo partial class on BaseModulo. Most methods take a request model and query
 * modules reached through fields such as gerRevendaModulo, fatTipoTransacao and
 * fatParametroModulo. They then either throw BeltaroException with status 412 or fill a response
 * model with flags that enable, disable or prefill fields. ValidaSerie hands off to
 * ValidaNumeracaoNotaDataPassada when the modality is 'N' and a number is given. ModalidadeClick
 * takes its read-only flags from NotaDataPassada under the same condition.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo.Transacoes.Saidas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulo.NFe;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Linq;
using System.Data;

namespace MelveLin.Veiculo.Modulo.Transacoes.Saidas
{
    public partial class NotaComissaoFIModulo : BaseModulo
    {
        /// <summary>
        /// Starts from defaults (base 100, exempt/other 'O', no rate) and overlays them in order.
        /// The resale's ISSQN rate applies if found; a tax code with fiscal operation 'S' and a
        /// rate set then replaces it. Whenever the tax code exists, its operation, base and
        /// exempt/other flag replace the defaults, whatever the operation. Example: resale 5% and
        /// tax code 'S' at 3% give 3%, while a tax code with any other operation keeps 5%.
        /// </summary>
        public BuscaAliquotaIssResponseModel BuscaAliquotaISS(BuscaAliquotaIssRequestModel pFiltro)
        {
            var response = new BuscaAliquotaIssResponseModel();
            response.BaseIcm = 100;
            response.IsentoOutro = 'O';

            var issqn = gerRevendaModulo.ObterISSQN(new GerRevendaBaseModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda
            });

            if (issqn != null)
            {
                response.AliquotaIssqn = issqn.PctIssqn;
            }

            var codigoTributacao = gerCodigoTributacaoModulo.ObterCodigoTributacao(pFiltro.Empresa, pFiltro.CodigoTributacao);

            if (codigoTributacao != null)
            {
                if (codigoTributacao.OperacaoFiscal == 'S')
                {
                    if (codigoTributacao.AliquotaIssqn.HasValue)
                    {
                        response.AliquotaIssqn = codigoTributacao.AliquotaIssqn.HasValue ? Convert.ToDecimal(codigoTributacao.AliquotaIssqn) : 0;
                    }
                }

                response.OperacaoFiscal = codigoTributacao.OperacaoFiscal;
                response.BaseIcm = codigoTributacao.BaseIcm;
                response.IsentoOutro = codigoTributacao.BcredIsenOut;
            }

            return response;
        }

        /// <summary>
        /// Both calls are made only for their checks; an exception from the first stops the second
        /// and propagates to the caller.
        /// </summary>
        public void ValidaClienteAjusteInventario(int cliente)
        {
            fatClienteModulo.BuscaSituacaoIrregularCliente(cliente);
            fatClienteModulo.ValidaCadastroIncompletoEnderecoCC(cliente);
        }

        public void ValidaSerie(ValidaSerieRequestModel pFiltro)
        {
            #region Validacoes

            // A missing series is rejected only when the note is not printed and the menu is not
            // 81000; that menu's number check is in ValidaChave.
            if (!pFiltro.ImprimeNota)
            {
                if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal) && pFiltro.MenuChamado != 81000)
                {
                    throw new BeltaroException("[Erro 2236] Necessário informar o número e série da Nota Fiscal.",
                                            null,
                                            412);
                }
            }

            // For modality 'N' with a number in Chaves, the numbering checks run whether or not
            // the note is printed.
            if (pFiltro.Modalidade == 'N' && !String.IsNullOrEmpty(pFiltro.Chaves))
            {
                ValidaNumeracaoNotaDataPassada(pFiltro);
            }

            #endregion
        }

        /// <summary>
        /// Runs three checks in order and stops at the first failure. The number must be below the
        /// numerator's next value, the header lookup must not return 0, and the number and series
        /// must not be in a voided range. Chaves must parse as an integer or Convert throws first.
        /// Example: next value 1500 rejects "1500" and lets "1499" go on.
        /// </summary>
        private void ValidaNumeracaoNotaDataPassada(ValidaSerieRequestModel pFiltro, IDbTransaction transaction = null)
        {
            BuscaFormularioNotasResult formNota = gerRevendaModulo.BuscaFormularioNotas(pFiltro.Empresa, pFiltro.Revenda, 'S', 'P');
            // The output-form number ('S', 'P') selects the numerator column, formed as
            // NUMERO_NOTA_ followed by that number.
            int valor = new FuncoesGerais().BuscaProximoNumeroTran(pFiltro.Empresa, pFiltro.Revenda, "FAT_MOVIMENTO_CAPA", "NUMERO_NOTA_" + formNota.FormularioNota.ToString(),
                0, "", 0, transaction);

            if (Convert.ToInt32(pFiltro.Chaves) >= valor)
            {
                throw new BeltaroException("Não é possivel informar Nro Nota Fiscal igual ou maior ao próximo numero do cadastro de Numeradores.", null, 412);
            }

            if (fatMovimentoCapaModulo.RetornaNumeroNotaFiscal(
                new RetornaNumeroNotaFiscalModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NumeroNotaFiscal = Convert.ToInt64(pFiltro.Chaves),
                    SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                    TipoTransacao = pFiltro.TipoTransacao
                }) == 0)
            {
                throw new BeltaroException("Erro: Numeração/Série/Transação com nota cadastrada.", null, 412);
            }

            if (fatInutilizaNumerosNfeModulo.GetNroInicial(new GetNroInicialRequestModel() { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, SerieNotaFiscal = pFiltro.SerieNotaFiscal, NotaFiscalChaveAcesso = pFiltro.Chaves }) > 0)
            {
                throw new BeltaroException("Erro: Numeração/Série inutilizada.", null, 412);
            }
        }

        /// <summary>
        /// Static, so it reads no module state; only menu 81000 is checked here.
        /// </summary>
        public static void ValidaChave(ValidaChaveRequestModel pFiltro)
        {
            #region Validacoes

            if (!pFiltro.ImprimeNota)
            {
                if (string.IsNullOrWhiteSpace(pFiltro.NumeroNotaFiscal.ToString()) && pFiltro.MenuChamado == 81000)
                {
                    throw new BeltaroException("[Erro 2236] Necessário informar o número e série da Nota Fiscal.",
                                            null,
                                            412);
                }
            }

            #endregion
        }

        /// <summary>
        /// Returns null rather than an empty response when the vehicle-entry flag is set, so
        /// callers must handle null. Otherwise flags are set only when an entry ('E') type is
        /// found, and keep their defaults if none is.
        /// </summary>
        public MarcaChangeResponseModel MarcaChange(MarcaChangeRequestModel pFiltro)
        {
            var response = new MarcaChangeResponseModel();

            if (pFiltro.GeraEntVei)
            {
                return null;
            }

            var tipotransacao = fatTipoTransacao.BuscaTipoTransacao(new BuscaTipoTransacaoRequestModel
            {
                TipoTransacao = pFiltro.TipoTransacao,
                Tipo = 'E'
            });

            if (tipotransacao != null)
            {
                if (!string.IsNullOrEmpty(tipotransacao.Tipo.ToString()))
                {
                    if (tipotransacao.CalculaPisCofins == 'N')
                    {
                        response.CalculaPisCofins = true;
                    }
                    else
                    {
                        response.CalculaPisCofins = false;
                    }

                    response.TipoTransacaoDespesas = tipotransacao.UtilizaDespesas == 'S';

                    // Expense apportionment needs both a transaction type that uses expenses and
                    // modality 'D'.
                    response.RateioDespesa = response.TipoTransacaoDespesas && pFiltro.Modalidade == 'D';

                    // Import is set to true only for a sale-to-order type with a supplier code and
                    // a registration status other than 'I'; it is not set back to false here.
                    if (tipotransacao.VendaAOrdem == 'S' && !String.IsNullOrEmpty(pFiltro.CodigoFornecedor) && pFiltro.StatusCadastro != 'I')
                    {
                        response.Importar = true;
                    }

                    // This flag depends only on whether Marca is non-empty.
                    if (!string.IsNullOrEmpty(pFiltro.Marca))
                    {
                        response.NfRefNotaCancel = true;
                    }
                    else
                    {
                        response.NfRefNotaCancel = false;
                    }

                }
            }

            return response;
        }

        public MarcaExitResponseModel MarcaExit(MarcaExitRequestModel pFiltro)
        {
            var response = new MarcaExitResponseModel();
            // The date picker is always returned; its date and enabled state are set only when an
            // entry transaction type is found.
            response.ComponenteDatePicker = new DBDatePicker();

            var tipotransacao = this.fatTipoTransacao.BuscaTipoTransacaoEntrada();

            if (tipotransacao != null)
            {
                if (!string.IsNullOrEmpty(tipotransacao.Tipo.ToString()))
                {
                    // With the entry-date lock parameter at 'S', the picker is prefilled with the
                    // current UTC time and enabled; otherwise it is cleared and disabled.
                    if (fatParametroModulo.GetBloquearDtaEntrada(pFiltro.Empresa, pFiltro.Revenda) == 'S')
                    {
                        response.ComponenteDatePicker.Date = DateTime.UtcNow;
                        response.ComponenteDatePicker.Enabled = true;
                    }
                    else
                    {
                        response.ComponenteDatePicker.Date = null;
                        response.ComponenteDatePicker.Enabled = false;
                    }
                }
            }

            if (pFiltro.GeraVendaAOrdem)
            {
                var tiptran = fatTipoTransacao.GetTipoTransacao();
                var pFiltroRemessa = new ObterRemessaTerceiroRequestModel();
                pFiltroRemessa.Empresa = pFiltro.Empresa;
                pFiltroRemessa.Revenda = pFiltro.Revenda;
                pFiltroRemessa.NroRequisicaoServ = pFiltro.NroRequisicaoServ;
                // The remittance is fetched before the transaction check, so the lookup happens
                // even when that check then throws for a given TipoTransacao whose looked-up code
                // differs from Marca.
                var remessa = ObterRemessaTerceiro(pFiltroRemessa);

                if (!string.IsNullOrEmpty(pFiltro.TipoTransacao) && tiptran.TipoTransacao != pFiltro.Marca)
                {
                    throw new BeltaroException("[Erro 2198] Transação inválida.", null, 412);
                }

                //transação de saida
                if (pFiltro.TipoContraNota != 'A' && pFiltro.TipoTransacao != "" && tiptran.SubtipoTransacao == 'D')
                {
                    // Import is enabled for a counter-note type other than 'A' with a transaction
                    // type and subtype 'D'. Otherwise it is disabled only when no remittance
                    // exists, and left unchanged when one does.
                    response.HabilitaBtnImport = true;
                }
                else
                {
                    //VerificaRemessaTerceiro
                    if (remessa == null)
                    {
                        response.HabilitaBtnImport = false;
                    }
                }

            }


            return response;
        }

        public ModalidadeClickResponseModel ModalidadeClick(ModalidadeClickRequestModel pFiltro)
        {
            var response = new ModalidadeClickResponseModel()
            {
                NotaFiscalDebitoECreditoImposto = new Checkbox()
            };

            char[] modalidadeCPChars = new char[] { 'C', 'P' };
            char[] modalidadeCLPMUChars = new char[] { 'C', 'L', 'P', 'M', 'U' };

            var tipotransacao = fatTipoTransacao.BuscaTipoTransacao(new BuscaTipoTransacaoRequestModel
            {
                TipoTransacao = pFiltro.TipoTransacao,
                Tipo = 'E'
            });

            // Modalities 'C' and 'P' allow the debit/credit tax checkbox, tested with
            // ContemCaracteres on one-character strings. When the box is disabled its value is
            // also cleared so no earlier tick remains.
            if (modalidadeCPChars.ToList().Exists(s => ContemCaracteres(s.ToString(), pFiltro.Modalidade.ToString())))
            {
                response.NotaFiscalDebitoECreditoImposto.Enabled = true;
            }
            else
            {
                response.NotaFiscalDebitoECreditoImposto.Enabled = false;
                response.NotaFiscalDebitoECreditoImposto.Value = false;
            }


            // The verification, complement-tab and adjustment flags move together: on for
            // modalities C, L, P, M and U, for a found type with subtype 'D' or 'S', or when the
            // adjustment/reversal box is ticked.
            if (modalidadeCLPMUChars.ToList().Exists(s => ContemCaracteres(s.ToString(), pFiltro.Modalidade.ToString()))
                || (tipotransacao != null && tipotransacao.SubtipoTransacao == 'D') || (tipotransacao != null && tipotransacao.SubtipoTransacao == 'S') || pFiltro.ChkAjusteEstorno)
            {
                response.HabilitaVerificaNF = true;
                response.HabilitaAbaComplementoVisivel = true;
                response.HabilitaNFAjusteVisivel = true;
            }
            else
            {
                response.HabilitaVerificaNF = false;
                response.HabilitaAbaComplementoVisivel = false;
                response.HabilitaNFAjusteVisivel = false;
            }

            if (pFiltro.Modalidade == 'N' && !String.IsNullOrEmpty(pFiltro.Chaves))
            {
                var permissoes = new ObterPermissoesGeraisResponseModel();
                // NotaDataPassada fills permissoes by reference; the number and series read-only
                // flags are copied from its Configuracao and keep their defaults for other
                // modalities.
                NotaDataPassada(pFiltro.Empresa, pFiltro.Revenda, pFiltro.PerguntaOkModalidade, ref permissoes);
                response.HabilitaReadOnlyNroNotaFiscal = permissoes.Configuracao.HabilitaReadOnlyNroNotaFiscal;
                response.HabilitaReadOnlySerie = permissoes.Configuracao.HabilitaReadOnlySerie;
            }

            return response;
        }

        /// <summary>
        /// Each nullable field is checked only when present: null passes and zero throws with that
        /// field's message. Checks run in the order shown, so only the first zero is reported.
        /// </summary>
        public static void ValidationParameter(ValidationParameterRequestModel pFiltro)
        {
            if (pFiltro.Empresa != null && pFiltro.Empresa == 0)
            {
                throw new BeltaroException(strEmpresa, null, 412);
            }

            if (pFiltro.Revenda != null && pFiltro.Revenda == 0)
            {
                throw new BeltaroException(strRevenda, null, 412);
            }

            if (pFiltro.NumeroNotaFiscal != null && pFiltro.NumeroNotaFiscal == 0)
            {
                throw new BeltaroException(strNumeroNotaFiscal, null, 412);
            }

            if (pFiltro.Cliente != null && pFiltro.Cliente == 0)
            {
                throw new BeltaroException(strCliente, null, 412);
            }

            if (pFiltro.NfReferencialNota != null && pFiltro.NfReferencialNota == 0)
            {
                throw new BeltaroException(strNfReferencialNota, null, 412);
            }

            if (pFiltro.NfReferencialContador != null && pFiltro.NfReferencialContador == 0)
            {
                throw new BeltaroException(strNfReferencialContador, null, 412);
            }
        }

        private static string SqlNaoUsaContabilidadeInterna(int empresa, int revenda)
        {
            // Returns the SQL text listing origin code and description for the given company and
            // resale whose utilization flag is 'N'.
            return $"SELECT fo.origem, fo.des_origem\n                        FROM fin_origem fo\n                        LEFT JOIN FIN_UTILIZACAO_ORIGEM fuo ON (fuo.empresa = fo.EMPRESA\n                         AND fuo.revenda= fo.revenda\n                    \t AND fuo.origem = fo.ORIGEM)\n                       WHERE fo.empresa = {empresa}\n                    \t AND fo.revenda = {revenda}\n                         AND fuo.utilizacao = 'N' ";
        }
    }
}
