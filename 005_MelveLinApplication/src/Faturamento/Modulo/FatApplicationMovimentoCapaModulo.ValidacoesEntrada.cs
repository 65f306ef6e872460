/*
 * Validates inbound invoice (nota de entrada) data and runs the side steps around totalizing and
 * saving it: permission and transaction-type checks, freight and quantity sums, NF-e key lookup,
 * the print decision, and per-item receipt notices sent to the WMS. The methods keep no shared
 * instance state; each one creates the module objects it needs on every call. Rejections are
 * raised as BeltaroException, so callers stop at the first failed rule.
 * ManutencaoCriaAlteraNotaEntrada applies its checks in a fixed order and then hands the record to
 * CriaAlteraNotaEntrada.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas.IntegracaoWMSModel;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        /// <summary>
        /// Reads the CWS operation record, inside the caller's transaction when one is given, and
        /// throws when its stored return transaction type equals tipoTransacao; any other value
        /// returns without effect.
        /// </summary>
        public void VerificaTransacaoCws(string tipoTransacao, ScaLocalOperacaoCwsBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var consulta = new ScaLocalOperacaoCwsModulo().ObterRegistroScaLocalOperacaoCws(identificadorRegistro, transaction);

            if (consulta.TipoTransacaoRetorno == tipoTransacao)
            {
                throw new BeltaroException($"O Tipo de Transação deve ser {consulta.TipoTransacaoRetorno}");
            }
        }

        /// <summary>
        /// nfeChaveAcesso is overwritten only when a key is found, so the caller's earlier value
        /// survives when the client has no CGC or no received XML matches.
        /// </summary>
        public void BuscaChaveNFe(long numeroNotaFiscal, string serieNotaFiscal, int cliente, ref string nfeChaveAcesso)
        {
            var pessoaJuridico = new FatPessoaJuridicaModulo().ObterPessoaJuridicaSimplificado(cliente);

            if (string.IsNullOrEmpty(pessoaJuridico?.CGC))
            {
                return;
            }
            // The CGC is converted to a number and back to text, so the XML lookup uses that
            // numeric text form rather than the stored string.
            var cgc = pessoaJuridico.CGC.ToLong().ToString();
            var chave = new FatXmlNfeRecebidoModulo().ObterChaveNfeXmlRecebido(cgc, numeroNotaFiscal, serieNotaFiscal);

            if (!string.IsNullOrEmpty(chave))
            {
                nfeChaveAcesso = chave;
            }
        }

        /// <summary>
        /// Only builds the message and does no comparison; the caller decides when the totals
        /// differ. "F" formatting uses the current culture's default decimals, e.g. 12.5m shows as
        /// 12.50.
        /// </summary>
        public void MostraErroTotalFrete(decimal totalFreteItens, decimal totalFreteCapa, ref string mensagem)
        {
            mensagem = $"Diferença entre Valor do Frete informado na aba < Valores > Valores Acessórios campo Frete > [{totalFreteCapa.ToString("F")}] e a soma dos valores dos Fretes informados nos itens [{totalFreteItens.ToString("F")}]. Estes dois valores precisam fechar entre si.";
        }

        /// <summary>
        /// Returns false at the first item whose Pedido is null or empty and true otherwise,
        /// including for an empty list; the loop's result variable only matters for that early
        /// return.
        /// </summary>
        public bool ValidarNumeroPedidoNota(List<ItemEntradaSimplificadoModel> itemNFCon)
        {
            bool result = true;

            foreach (var item in itemNFCon)
            {
                result = !string.IsNullOrEmpty(item.Pedido);

                if (!result)
                {
                    return result;
                }
            }

            return true;
        }

        /// <summary>
        /// A null ValFrete counts as zero, so items without freight do not break the sum; an empty
        /// list gives 0.
        /// </summary>
        public decimal SomaFreteItens(List<ItemEntradaSimplificadoModel> itemNFCon)
        {
            decimal totalFreteItens = 0;

            foreach (var item in itemNFCon)
            {
                totalFreteItens += item.ValFrete ?? 0;
            }

            return totalFreteItens;
        }

        /// <summary>
        /// Sums item quantities and Simples Nacional ICMS credits into the header, then saves the
        /// header keyed by its own identifying fields; ref lets the caller keep the updated totals.
        /// </summary>
        public void VerificaQtdes(ref FatMovimentoCapaDadosModel consulta, List<ItemEntradaSimplificadoModel> listaItens)
        {
            double totQtd = 0;
            decimal ValorSimplesNacional = 0;

            foreach (ItemEntradaSimplificadoModel itens in listaItens)
            {
                // Quantidade is summed as double and converted to decimal at the end; a total
                // outside decimal's range makes that conversion throw OverflowException.
                totQtd += itens.Quantidade;
                // Null credits count as zero, e.g. items with 5.00, null and 2.50 give 7.50.
                ValorSimplesNacional += itens.ValCreditoIcmsSimplesNac ?? 0;
            }

            consulta.TotQuantidades = (decimal)totQtd;
            consulta.ValCreditoIcmsSimplesNac = (decimal)ValorSimplesNacional;

            new FatMovimentoCapaModulo().AlteraRegistroFatMovimentoCapa(consulta, new FatMovimentoCapaBaseModel
            {
                Contador = consulta.Contador,
                Empresa = consulta.Empresa,
                NumeroNotaFiscal = consulta.NumeroNotaFiscal,
                Revenda = consulta.Revenda,
                SerieNotaFiscal = consulta.SerieNotaFiscal,
                TipoTransacao = consulta.TipoTransacao
            });
        }

        /// <summary>
        /// Only entry ('E') or return ('D') subtypes are checked, and only when the user lacks
        /// function 531. For a legal-person client an approver must exist, otherwise it throws;
        /// with one, a pending approval request is registered. Whenever the method returns, it
        /// returns true, so a rejection arrives only as an exception.
        /// </summary>
        public bool ValidaFuncao0531(TotalizaRequest request, FatMovimentoCapaDadosModel model)
        {
            bool aprovada = true;
            var tipoTra = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(model.TipoTransacao);

            if ((tipoTra.SubtipoTransacao == 'E' || tipoTra.SubtipoTransacao == 'D')
                 && !(new FuncoesGerais().PermissaoFuncao(request.Usuario, 531)))
            {
                var cliente = new FatClienteModulo().ObterClienteSimplificado(model.Cliente.GetValueOrDefault());
                // Natural-person clients skip the approval step even when the user lacks function
                // 531.
                if (cliente.Fisjur == 'J')
                {
                    //Regras para aprovação.
                    var usuarioAprovador = new GerFuncaoUsuarioModulo().RetornaUsuarioAprovador(request.Usuario, 531);
                    if (usuarioAprovador == null)
                    {
                        throw new BeltaroException("Não existe usuário com permissão para autorizar o recebimento de compras.");
                    }
                    else
                    {
                        // gera aprovacao
                        GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(nroempresa: request.Empresa,
                                                                          cplRevenda: request.Revenda,
                                                                          codigoContato: model.Contato.GetValueOrDefault(),
                                                                          usuario: request.Usuario,
                                                                          funcao: 531,
                                                                          verificaRestricaoRevenda: true,
                                                                          usuarioPermitido: (int)usuarioAprovador,
                                                                          solAprovado: -1,
                                                                          situacaoAprovacao: 'P',
                                                                          valorSolicitado: 0.00,
                                                                          valorMinimo: 0.00,
                                                                          valorCusto: 0.00m,
                                                                          valorVenda: 0.00m,
                                                                          observacao: "Solicito autorização para Emissão nota de devolução de peças de pessoa Jurídica",
                                                                          gerarCtrlBanco: false,
                                                                          tipoReferencia: null,
                                                                          codigoReferencia: null,
                                                                          tipoReferenciaTipoTransacaoExcecao: null);
                    }
                }
            }
            return aprovada;
        }

        /// <summary>
        /// Decides whether the invoice is printed after totalizing. Type '1' industrialization
        /// never prints. Otherwise a missing answer raises a yes/no question, 'S' prints as decided
        /// by the vendor/contact update, and any other answer does not print.
        /// </summary>
        public ValidaTotalizaResult ValidaTotaliza(ValidaTotalizaRequest request)
        {
            var retorno = new ValidaTotalizaResult();

            if (request.TipoIndustrializacao == '1')
            {
                retorno.ImprimirNota = false;
            }
            else
            {
                // '\0' and whitespace both mean the question has not been answered yet.
                if (request.PerguntaImprimirNota == '\0' || char.IsWhiteSpace(request.PerguntaImprimirNota))
                {
                    var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Emitir (Imprimir) Nota Fiscal?");
                    // The exception carries the yes/no dialog and code 208, so the caller can ask
                    // the user and call again with PerguntaImprimirNota filled in.
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
                }
                else
                {
                    if (request.PerguntaImprimirNota == 'S')
                    {
                        var mensagemAlerta = "";
                        // The print decision comes from this update call, and any alert it
                        // produces is passed back to the caller as MensagemAlerta.
                        retorno.ImprimirNota = new FatMovimentoCapaModulo().AlteraInsereVendedorContato(request.Empresa, request.Revenda, request.Usuario, request.Contato, ref mensagemAlerta, new OfiAtendimentoModulo());
                        retorno.MensagemAlerta = mensagemAlerta;
                    }
                    else
                    {
                        retorno.ImprimirNota = false;
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Sends one WMS receipt notice per item and stores each returned notice number on its item
        /// row. Result stays true when nothing is sent, either because a notice number already
        /// exists or because the NF-e key is missing; in the second case Mensagem explains why. It
        /// becomes false only when the WMS returns no number for an item.
        /// </summary>
        public NotasDeEntradaSparkResult NotasDeEntradaSpark(FatMovimentoCapaDadosModel model, List<ItemEntradaSimplificadoModel> itemNFCon)
        {
            var ehJaRecebido = false;
            var OrdemServico = 0;
            var resultNotaEntradaSpark = new NotasDeEntradaSparkResult();
            var modPedido = new PecPedidoModulo();
            var modWms = new WMSModulo();
            var modItens = new FatMovimentoItemModulo();
            resultNotaEntradaSpark.Result = true;
            var tipoTra = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(model.TipoTransacao);

            var nrosAvisoPendentes = modItens.RetornaNroAvisoRecebimentoWms(model.Empresa, model.Revenda, model.NumeroNotaFiscal, model.SerieNotaFiscal, model.TipoTransacao, model.Contador);
            // A single non-empty stored notice number is enough to treat the whole invoice as
            // already received and to skip sending.
            foreach (var nroAviso in nrosAvisoPendentes)
            {
                if (!string.IsNullOrEmpty(nroAviso))
                {
                    ehJaRecebido = true;
                }
            }

            if (ehJaRecebido)
            {
                return resultNotaEntradaSpark;
            }

            if (String.IsNullOrEmpty(model.NfeChaveAcesso))
            {
                resultNotaEntradaSpark.Mensagem = @"Chave da nota fiscal eletrônica não cadastrada. \r\n
                                   Não é possivel enviar o(s) aviso(s) de recebimento. \r\n
                                   É necessário totalizar a nota novamente para enviar \r\n
                                   o aviso de recebimento.";
                return resultNotaEntradaSpark;
            }

            foreach (var item in itemNFCon)
            {
                // The service order comes from the item's order when one is set, e.g. a lookup
                // returning null gives 0; without an order the item's own NroOs is used only when
                // positive, e.g. 15 gives 15.
                if (!String.IsNullOrEmpty(item.Pedido))
                {
                    OrdemServico = modPedido.RetornaNumeroOSPedido(item.Empresa, item.Revenda, item.Pedido) ?? 0;
                }
                else
                {
                    OrdemServico = 0;
                    if ((item.NroOs != null) && (item.NroOs > 0))
                    {
                        OrdemServico = item.NroOs.Value;
                    }
                }
                // Negative values from the lookup are clamped to 0 so that OrdemProducao below
                // goes out empty instead of negative.
                if (OrdemServico < 0)
                {
                    OrdemServico = 0;
                }

                // Only a return entry (type 'E', subtype 'D') without industrialization is
                // flagged, which sends "DEVOLUCAO" with blocking "1"; every other case sends "N"
                // with "-1".
                var tipoBloqueio = ((!model.TipoIndustrializacao.HasValue && tipoTra.Tipo == 'E' && tipoTra.SubtipoTransacao == 'D') ? true : false);

                //Enviando NotaEntradaSpark
                var notaEntradaSpark = new NotaFiscalWMSModel
                {
                    ConteudoAdicional = tipoBloqueio ? "DEVOLUCAO" : "N",
                    NumeroAviso = "",
                    NumeroPedido = model.Contato != null ? model.Contato.ToString() : null,
                    Chave = model.NfeChaveAcesso,
                    DataLote = model.DtaEntradaSaida.ToString(),
                    NumeroCliente = $"{model.Empresa}.{model.Revenda}",
                    CodigoProduto = item.ItemEstoquePub,
                    TipoBloqueio = tipoBloqueio ? "1" : "-1",
                    OrdemProducao = OrdemServico > 0 ? OrdemServico.ToString() : "",
                    QtdRecebimentoProduto = item.Quantidade.ToString(),
                    PrevisaoChegada = model.DtaPrevisaoRecebimentoWms.ToString()
                };

                // Each item is sent with its own Empresa and Revenda, while the stored number is
                // written under the header's keys and the item's Ordem.
                string nroAvisoRecebimento = modWms.NotaFiscalWMS(notaEntradaSpark, item.Empresa, item.Revenda);
                if (!string.IsNullOrEmpty(nroAvisoRecebimento))
                {
                    modItens.AlteraNroAvisoRecebimento(model.Empresa, model.Revenda, model.NumeroNotaFiscal, model.SerieNotaFiscal, model.TipoTransacao, model.Contador, item.Ordem, nroAvisoRecebimento);
                }
                else
                {
                    // Sending stops at the first item with no returned number; items already sent
                    // keep their stored notice numbers.
                    resultNotaEntradaSpark.Result = false;
                    return resultNotaEntradaSpark;
                }
            }
            return resultNotaEntradaSpark;
        }

        /// <summary>
        /// Returns the contact unchanged only when its attendance type is 'R'; every other type,
        /// including no match, yields 0.
        /// </summary>
        public long VerificaAtendimentoCampo(int empresa, int revenda, long contato)
        {
            var tipoAtendimento = new OfiAtendimentoModulo().RetornaTipoAtendimento(empresa, revenda, contato);
            if (tipoAtendimento == 'R')
            {
                return contato;
            }

            return 0;
        }

        /// <summary>
        /// tipo 'I' creates a record and 'A' alters one, and the checks specific to alteration run
        /// only for 'A'. Each rule throws on failure, in the order written; when all pass, the work
        /// is delegated to CriaAlteraNotaEntrada.
        /// </summary>
        public ManipulaNotaEntradaResult ManutencaoCriaAlteraNotaEntrada(ManipulaNotaEntradaModel model, FatMovimentoCapaBaseModel modelOriginal, char tipo = 'I')
        {
            var fncGerais = new FuncoesGerais();
            var modRevenda = new GerRevendaModulo(model.Empresa, model.Revenda);
            var parPecas = new PecParametroModulo().ObterRegistroPecParametro(model.Empresa, model.Revenda);

            // Manually creating a model 55 invoice needs function 664; other models and
            // alterations skip this check.
            if ((tipo == 'I') && (model.RegistroAtual.CodModeloNfUsofiscal == "55") && (!fncGerais.PermissaoFuncao(model.UsuarioAplicacao, 664)))
            {
                throw new BeltaroException("Para criar uma nota de modelo <55> é necessário importar uma NF-e.");
            }
            // For a transport bill, the expense number and series become the freight bill
            // reference on the record.
            if (model.CkbEhConhecTransp == 'S')
            {
                model.RegistroAtual.ConhecimentoFrete = model.DespesaNumero;
                model.RegistroAtual.SerieFrete = model.DespesaSerie;
            }

            var tipoTra = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(model.RegistroAtual.TipoTransacao);

            if (tipoTra == null)
            {
                throw new BeltaroException(@"Para uma transação ser exibida nesta tela é necessário que em seu cadastro em: [Faturamento - Cadastros - Tipos de Transação]. \r\n
           Esteja com o [Tipo = Entrada] e [Subtipo = Normal] e [Utilização = Peças]. \r\n
           \r\n
           Caso o subtipo seja Devolução, o usuário precisa ter a função 362 em seu cadastro em: [Configuração - Cadastros - Menus/Usuários - Usuários e Permissões].");
            }
            // Without function 571, only return entries are blocked; other transaction types pass.
            if (!fncGerais.PermissaoFuncao(model.UsuarioAplicacao, 571))
            {
                if (tipoTra.Tipo == 'E' && tipoTra.SubtipoTransacao == 'D')
                {
                    throw new BeltaroException("Usuário não possui permissão (função 571) para realizar devolução");
                }
            }
            // The supplier source is mandatory only when the dealership's setting returns 'S'.
            if (model.RegistroAtual.Fonte == null && modRevenda.ObtemObrigarFornecNfentrada(model.Empresa, model.Revenda) == 'S')
            {
                throw new BeltaroException($"[Erro 2385] É necessário preencher o(s) campo(s) {"Fonte Fornecedora"}.");
            }
            // An unchecked (null) box is sent as 'N'. The contact update runs before the remaining
            // checks.
            char? parCknCRMAvisoRefereNF = model.CkbNfRefNotaCancel ?? 'N';
            new CacContatoModulo().AlteraContatoRefereNF(
                                                          model.Empresa,
                                                          model.Revenda,
                                                          model.RegistroAtual.Contato.GetValueOrDefault(),
                                                          parCknCRMAvisoRefereNF,
                                                          model.ContatoCancelIndevida
                                                          );

            // When no original key is given, an empty key model is used for the lookup; for 'A' a
            // missing result is rejected just below.
            FatMovimentoCapaDadosModel modOri = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(modelOriginal ?? new FatMovimentoCapaBaseModel());
            if (tipo == 'A' && modOri == null)
            {
                throw new BeltaroException("Registro não localizado!");
            }
            // Changing the transaction type on alteration is allowed only when no payment
            // condition lacks a cross-reference for the new type; otherwise those codes are listed
            // in the error.
            if (tipo == 'A' && model.RegistroAtual.TipoTransacao != modOri.TipoTransacao)
            {
                var modTransPagto = new FatOperacaoCondicaoModulo();
                var tipoReferenciaPagto = modTransPagto.RetornaListaOperacaoRefcruzadaPagto(
                    model.RegistroAtual.Empresa, model.RegistroAtual.Revenda,
                    model.RegistroAtual.Fatoperacao, model.RegistroAtual.RevendaOrigem,
                    model.RegistroAtual.TipoTransacao);
                if (tipoReferenciaPagto.Any())
                {
                    var condPgtoInvalido = "";
                    foreach (var codigo in tipoReferenciaPagto)
                    {
                        // Codes are joined with trailing commas, e.g. 10 and 20 give "10,20,", and
                        // the text is then passed through FiltroVirgula before being quoted.
                        condPgtoInvalido += $"{codigo},";
                    }
                    condPgtoInvalido = CNPUtils.FiltroVirgula(condPgtoInvalido);
                    condPgtoInvalido = $"As condições de pagamento [{condPgtoInvalido}] \n                       não possuem referência cruzada de pagamento cadastrada \n                       para a transação [{model.RegistroAtual.TipoTransacao}].";
                    throw new BeltaroException(condPgtoInvalido);
                }
                // Called with the original transaction type after the payment check has passed.
                TrocaTipoTransacao(model.RegistroAtual, modOri.TipoTransacao);
            }
            // A client change on alteration triggers TrocaCFOCodTributacao with the original key.
            if (tipo == 'A' && model.RegistroAtual.Cliente != modOri.Cliente)
            {
                TrocaCFOCodTributacao(model.RegistroAtual, modelOriginal);
            }
            // With this parameter set to 'S', transfer-subtype notes are accepted only when they
            // were imported.
            if (parPecas.TransfSomenteImportacao == 'S')
            {
                if (tipoTra.SubtipoTransacao == 'T' && !model.NotaImportada)
                {
                    throw new BeltaroException($"Atenção! Não é permitida a inclusão de notas de transferência para esta revenda, uma vez que o parâmetro <Permitir entrada de peças por transferência somente através de importação.> está marcado.");
                }
            }

            if (tipoTra.CodVeiculoObrigatorio == 'S' && string.IsNullOrEmpty(model.RegistroAtual.VeiculoOrigemItem))
            {
                throw new BeltaroException($"O campo {"Veículo de Origem do Item"} deve ser preenchido.");
            }
            if (parPecas.InformarMotivoNfentrada == 'S' && model.RegistroAtual.Motivo == null)    
            {
                throw new BeltaroException($"O campo {nameof(model.RegistroAtual.Motivo)} deve ser preenchido.");
            }
            // A consolidated record (Status 'F') cannot be altered; for creation the status is not
            // checked.
            if (tipo == 'A' && model.RegistroAtual.Status == 'F')
            {
                throw new BeltaroException("Atenção!\r\nEsta Nota Fiscal já foi Consolidada no Sistema!");
            }
            return CriaAlteraNotaEntrada(model, modelOriginal, tipo);
        }
    }
}
