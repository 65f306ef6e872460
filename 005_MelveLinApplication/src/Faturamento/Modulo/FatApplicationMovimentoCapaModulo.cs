/*
 * Runs the closing step of an incoming invoice held in FatMovimentoCapaModel: checks the header
 * against permissions, the closed diary book, its fiscal model and access key, and the ICMS split
 * of freight, insurance, packaging and financial charges. It then saves the header, possibly
 * several times, through CriaAlteraNotaEntrada with action 'A'. The header and its simplified item
 * list are loaded once at the start and shared by every later check. A check that needs a yes or
 * no from the user throws a confirmation exception, and the caller must call again with the answer
 * in PerguntasValidacao. The returned TotalizaResult carries button states, alert text and which
 * follow-up screens to open.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using static MelveLin.Geral.FuncoesGerais;
using MelveLin.Geral;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Financeiro.Modulo;

namespace MelveLin.Application.Faturamento.Modulo{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo{
        /// <summary>
        /// Validates, saves and finishes an incoming invoice, then returns which screens and
        /// buttons come next. Every validation failure is a thrown BeltaroException, so nothing
        /// below a failing check is saved. notaEntradaErro keeps the Totaliza button enabled and
        /// skips the warehouse integration, the freight-split marking and the follow-up screens
        /// except the closing screen.
        /// </summary>
        public TotalizaResult Totaliza(TotalizaRequest request, bool notaEntradaErro = false){

            // Result object filled step by step; the NCM divergence path returns it early, before
            // the main save and before the screen flags are set.
            TotalizaResult retorno = new TotalizaResult();
            FuncoesGerais funcoes = new FuncoesGerais();
            // Built with the request's company and branch and used twice: to find the branch used
            // for accounting integration and to read the WMS integration flag.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            PecParametroModulo pecPecParametroModulo = new PecParametroModulo();
            CacContatoModulo cacContatoModulo = new CacContatoModulo();
            // Parts parameters for this company and branch; ControleRecebimentoCompra and
            // DespesaEntradaPecasVei drive the order-number and vehicle-expense checks further
            // down.
            var PecParametroModel = pecPecParametroModulo.ObterRegistroPecParametro(request.Empresa, request.Revenda);
            // The header is read fresh by IdentificaNotaEntrada, so every change below is applied
            // to this instance and written back through CriaAlteraNotaEntrada.
            var FatMovimentoCapaModel = FatMovimentoCapaModulo.ObterRegistroFatMovimentoCapa(request.IdentificaNotaEntrada);
            // Items are looked up by the header's own company, branch, number, series, transaction
            // type and counter, not by the request. The list feeds the freight sum, the order
            // check, the movement check, the quantity check and the Spark integration.
            List<ItemEntradaSimplificadoModel> movimentoItemsSimplificado = new FatMovimentoItemModulo()
                        .ItensEntradaSimplificado(FatMovimentoCapaModel.Empresa,
                                                  FatMovimentoCapaModel.Revenda,
                                                  FatMovimentoCapaModel.NumeroNotaFiscal, 
                                                  FatMovimentoCapaModel.SerieNotaFiscal, 
                                                  FatMovimentoCapaModel.TipoTransacao, 
                                                  FatMovimentoCapaModel.Contador);
            // Transaction type of the header; its BloquearEntradaSemicmst and SubtipoTransacao
            // flags gate the ICMS ST and order-number checks.
            FatTipoTransacaoModel TipoTransacaoModel = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(FatMovimentoCapaModel.TipoTransacao);
            // For model "55", a user without permission function 664 must already have an access
            // key on the header; the key lookup further down is not reached for such a user.
            if (FatMovimentoCapaModel.CodModeloNfUsofiscal == "55") {
                if (funcoes.PermissaoFuncao(request.Usuario, 664) == false){                    
                    if(string.IsNullOrEmpty(FatMovimentoCapaModel.NfeChaveAcesso)){
                        throw new BeltaroException("Para totaliza uma nota de modelo <55> é necessário importar uma NF-e.");
                    }
                }
            }
            //Verifica permissao de alterar notas com datas de movimento anterior a data da ultima impressao do livro
            if(!funcoes.PermissaoFuncao(request.Usuario, 121)){
                // Uses the branch set up for accounting integration, or the request's branch when
                // that lookup gives null, and reads the last diary-book date with the "D"
                // argument.
                DateTime DtImpressaoUltimoLivroDiario = new FatNumeracaoLivrosModulo().DataDiario(request.Empresa, gerRevendaModulo.RevendaIntegracaoContabil(request.Empresa,request.Revenda) ?? request.Revenda, "D");
                DateTime DtaEntradaSaida =  FatMovimentoCapaModel.DtaEntradaSaida;
                // Only dates are compared, so an entry dated the same day as the last printed
                // diary is rejected too. Example: diary printed on the 10th, entry date on the
                // 10th at any hour, error 2199.
                if(DtaEntradaSaida.Date <= DtImpressaoUltimoLivroDiario.Date){
                    throw new BeltaroException("[Erro 2199] Livro Diário definitivo da contabilidade já emitido.");
                }
            }
            // With freight-outside ticked ('S'), every expense-document field and the header's
            // ValFrete must be filled. A null or empty value in any one of them raises the error.
            if (request.CkbFretePorFora is 'S' && (request.DespesaCliente == null || request.DespesaNumero == null || string.IsNullOrEmpty(request.DespesaSerie) || string.IsNullOrEmpty(request.DespesaTransacao) || request.DespesaContador == null || FatMovimentoCapaModel.ValFretePf == null || string.IsNullOrEmpty(request.DespesaOrigem) || string.IsNullOrEmpty(request.DespesaDtaDocumento))){
                throw new BeltaroException("Para lançar nota de frete, preencha todos os campos da aba Frete por Fora.");
            }
            // Department is required before anything is saved.
            if (FatMovimentoCapaModel.Departamento == null){
                throw new BeltaroException("[Erro 2183] É necessário informar o departamento.");
            }
            // This must run before the ImprimirNota checks below: a header with
            // TipoIndustrializacao '1' is always treated as not printed, which turns on the model
            // and key checks and can enable the NF-e confirm button.
            if (FatMovimentoCapaModel.TipoIndustrializacao is '1'){
                request.ImprimirNota = false;
            }
            // The NF-e confirm button is enabled only when the note is not printed and the user
            // holds permission function 427; every other case disables it.
            if (request.ImprimirNota == true){
                retorno.BtnConfirmaNfeEnabled = false;
            }
            else{
                if (funcoes.PermissaoFuncao(request.Usuario, 427) == false){
                    retorno.BtnConfirmaNfeEnabled = false;
                }
                else{
                    retorno.BtnConfirmaNfeEnabled = true;
                }
            }
            if (request.ImprimirNota == true){
                // The checks for function 531 run only on the printed path; the model and key
                // checks below run only on the non-printed path.
                ValidaFuncao0531(request, FatMovimentoCapaModel);
            }
            if (request.ImprimirNota == false){
                if (string.IsNullOrEmpty(FatMovimentoCapaModel.CodModeloNfUsofiscal) == true){
                    throw new BeltaroException("O Modelo NF é obrigatório.");
                }
                // A missing key is looked up by note number, series and customer, with a null
                // customer sent as 0.
                if (FatMovimentoCapaModel.CodModeloNfUsofiscal == "55" || FatMovimentoCapaModel.CodModeloNfUsofiscal == "57"){
                    if (string.IsNullOrEmpty(FatMovimentoCapaModel.NfeChaveAcesso)){
                        // A property cannot be passed by ref, so the key goes through a local and
                        // is copied back to the header after the lookup.
                        string nfeChaveAcesso = FatMovimentoCapaModel.NfeChaveAcesso;
                        BuscaChaveNFe(FatMovimentoCapaModel.NumeroNotaFiscal, FatMovimentoCapaModel.SerieNotaFiscal, (int)(FatMovimentoCapaModel.Cliente == null ? 0 : FatMovimentoCapaModel.Cliente), ref nfeChaveAcesso);
                        FatMovimentoCapaModel.NfeChaveAcesso = nfeChaveAcesso;
                    }

                    // Length must be exactly 44 characters. If the lookup leaves the key null,
                    // it counts as length 0 and gets the message.
                    if ((FatMovimentoCapaModel.NfeChaveAcesso?.Length ?? 0) != 44){
                        throw new BeltaroException("Para Modelo NF igual a 55, 57, 65 ou 67 é obrigatório informar a Chave de Acesso Nota Fiscal Eletrônica com 44 caracteres. Esta informação é obrigatória no SPED.");
                    }
                }

                // The reverse rule: a key on a header whose model is neither "55" nor "57" is
                // rejected, even when the model field itself was filled.
                if (!string.IsNullOrEmpty(FatMovimentoCapaModel.NfeChaveAcesso)){
                    if (FatMovimentoCapaModel.CodModeloNfUsofiscal != "55" && FatMovimentoCapaModel.CodModeloNfUsofiscal != "57"){
                        throw new BeltaroException("A Chave de Acesso Nota Fiscal Eletrônica foi informada. O Modelo NF deve ser igual a 55, 57, 65 ou 67.");
                    }
                }
            }
            // When the charges follow the items' tax codes ('S'), the CFOP of each absent charge
            // is cleared and the header is saved before the per-charge checks run.
            if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is 'S'){
                if (FatMovimentoCapaModel.ValFrete == null){
                    // With no freight value the flag drops to 'N' in both branches, so the
                    // insurance, packaging and financial-charge checks below no longer skip. A
                    // positive ValSeguro then needs CfopIcmsSeguro.
                    if (request.CkbFreteCodTributItens is not 'S'){
                        FatMovimentoCapaModel.FreteUsaCodtrbutItem = 'N';
                    }
                    else{
                        FatMovimentoCapaModel.FreteUsaCodtrbutItem = 'N';
                        FatMovimentoCapaModel.CfopIcmsFrete = null;
                    }
                }
                if (FatMovimentoCapaModel.ValSeguro == null){
                    FatMovimentoCapaModel.CfopIcmsSeguro = null;
                }
                if (FatMovimentoCapaModel.ValEmbalagem == null){
                    FatMovimentoCapaModel.CfopIcmsEmbalagem = null;
                }
                if (FatMovimentoCapaModel.ValEncargosFinanceiros == null){
                    FatMovimentoCapaModel.CfopIcmsEncFinanceiro = null;
                }
                // This save happens before the charge checks, so a later validation error still
                // leaves these cleared CFOPs and flag stored.
                CriaAlteraNotaEntrada(new ManipulaNotaEntradaModel{
                    RegistroAtual = FatMovimentoCapaModel,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    UsuarioAplicacao = request.Usuario,
                    ImprimeNota = request.ImprimirNota,
                    ModuloFabrica = request.ModuloFabrica,
                    SerieNota = "EP",
                    Modalidade = 'V'
                },
                request.IdentificaNotaEntrada, 'A');

            }
            // The freight check runs only for a positive value and when the charges do not follow
            // the item codes. A CFOP is required, and the ICMS split must match the freight value.
            if (FatMovimentoCapaModel.ValFrete != null){
                if (FatMovimentoCapaModel.ValFrete > 0){
                    if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is not 'S'){
                        if (FatMovimentoCapaModel.CfopIcmsFrete == null){
                            throw new BeltaroException("Necessário informar o código fiscal do frete.");
                        }
                        var validaBaseNull = 0m;
                        // With a reduced calculation base only BaseIcmsFrete is compared.
                        // Otherwise base, outros and isento are added, null counting as 0.
                        // Example: 60 + 30 + 10 = 100 is compared with ValFrete 100.
                        if (FatMovimentoCapaModel.BaseCalculoReduzida is 'S'){
                            validaBaseNull = FatMovimentoCapaModel.BaseIcmsFrete ?? 0;
                        }
                        else
                        if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is 'S'){
                            validaBaseNull = FatMovimentoCapaModel.ValFrete ?? 0;
                        }
                        else{
                            validaBaseNull = (FatMovimentoCapaModel.BaseIcmsFrete ?? 0) + (FatMovimentoCapaModel.ValIcmsOutrosFrete ?? 0) + (FatMovimentoCapaModel.ValIcmsIsentoFrete ?? 0);
                        }
                        // The comparison uses a tolerance of 0.001; any non-zero result from
                        // CompareValue stops the process.
                        if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(validaBaseNull, FatMovimentoCapaModel.ValFrete ?? 0, 0.001) != 0){
                            throw new BeltaroException("Base ICMS/Outros/Isento de frete não fecham com o valor do frete.");
                        }
                    }
                }
            }
            // The same pattern as freight, applied to insurance: CFOP required and the
            // base/outros/isento split compared with ValSeguro.
            if (FatMovimentoCapaModel.ValSeguro != null){
                if ((FatMovimentoCapaModel.ValSeguro ?? 0) > 0){
                    if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is not 'S'){
                        if (FatMovimentoCapaModel.CfopIcmsSeguro == null){
                            throw new BeltaroException("Necessário informar o código fiscal do seguro.");
                        }
                        var validaBaseNull = 0m;
                        if (FatMovimentoCapaModel.BaseCalculoReduzida is 'S'){
                            validaBaseNull = FatMovimentoCapaModel.BaseIcmsSeguro ?? 0;
                        }
                        else
                        if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is 'S'){
                            validaBaseNull = FatMovimentoCapaModel.ValSeguro ?? 0;
                        }
                        else{
                            validaBaseNull = (FatMovimentoCapaModel.BaseIcmsSeguro ?? 0) + (FatMovimentoCapaModel.ValIcmsOutrosSeguro ?? 0) + (FatMovimentoCapaModel.ValIcmsIsentoSeguro ?? 0);
                        }
                        if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(validaBaseNull, FatMovimentoCapaModel.ValSeguro ?? 0, 0.001) != 0){
                            throw new BeltaroException("Base ICMS/Outros/Isento de seguro não fecham com o valor do seguro.");
                        }
                    }
                }
            }
            // The same pattern for packaging, compared with ValEmbalagem.
            if (FatMovimentoCapaModel.ValEmbalagem != null){
                if ((FatMovimentoCapaModel.ValEmbalagem ?? 0) > 0){
                    if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is not 'S'){
                        if (FatMovimentoCapaModel.CfopIcmsEmbalagem == null){
                            throw new BeltaroException("Necessário informar o código fiscal da embalagem.");
                        }
                        var validaBaseNull = 0m;
                        if (FatMovimentoCapaModel.BaseCalculoReduzida is 'S'){
                            validaBaseNull = FatMovimentoCapaModel.BaseIcmsEmbalagem ?? 0;
                        }
                        else
                        if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is 'S'){
                            validaBaseNull = FatMovimentoCapaModel.ValEmbalagem ?? 0;
                        }
                        else{
                            validaBaseNull = (FatMovimentoCapaModel.BaseIcmsEmbalagem ?? 0) + (FatMovimentoCapaModel.ValIcmsOutrosEmbalagem ?? 0) + (FatMovimentoCapaModel.ValIcmsIsentoEmbalagem ?? 0);
                        }
                        if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(validaBaseNull, FatMovimentoCapaModel.ValEmbalagem ?? 0, 0.001) != 0){
                            throw new BeltaroException("Base ICMS/Outros/Isento de embalagem não fecham com o valor da embalagem.");
                        }
                    }
                }
            }
            // The same pattern for financial charges, compared with ValEncargosFinanceiros.
            if (FatMovimentoCapaModel.ValEncargosFinanceiros != null){
                if ((FatMovimentoCapaModel.ValEncargosFinanceiros ?? 0) > 0){
                    if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is not 'S'){
                        if (FatMovimentoCapaModel.CfopIcmsEncFinanceiro == null){
                            throw new BeltaroException("Necessário informar o código fiscal do encargo financeiro.");
                        }
                        var validaBaseNull = 0m;
                        if (FatMovimentoCapaModel.BaseCalculoReduzida is 'S'){
                            validaBaseNull = FatMovimentoCapaModel.BaseIcmsEncFinanceiro ?? 0;
                        }
                        else
                        if (FatMovimentoCapaModel.FreteUsaCodtrbutItem is 'S'){
                            validaBaseNull = FatMovimentoCapaModel.ValEncargosFinanceiros ?? 0;
                        }
                        else{
                            validaBaseNull = (FatMovimentoCapaModel.BaseIcmsEncFinanceiro ?? 0) + (FatMovimentoCapaModel.ValIcmsOutrosEncFinanceiro ?? 0) + (FatMovimentoCapaModel.ValIcmsIsentoEncFinanceiro ?? 0);
                        }
                        if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(validaBaseNull, FatMovimentoCapaModel.ValEncargosFinanceiros ?? 0, 0.001) != 0){
                            throw new BeltaroException("Base ICMS/Outros/Isento de encargo financeiro não fecham com o valor do encargo financeiro.");
                        }
                    }
                }
            }
            // When the transaction type blocks entry without ICMS ST, both the retained base and
            // the retained value must be non-zero; null counts as zero.
            if (TipoTransacaoModel.BloquearEntradaSemicmst is 'S'){
                if ((FatMovimentoCapaModel.ValBaseIcmRetido ?? 0) == 0 || (FatMovimentoCapaModel.ValIcmsRetido ?? 0) == 0){
                    throw new BeltaroException("[Erro e2650] Para essa transação é obrigatório informar base e valor de ICMS ST. \r\n");
                }
            }

            // The result starts with the request's tick state; it changes to 'N' only when the
            // user confirms the untick question below.
            retorno.CkbUsarEstesVlrsICMSRet = request.CkbUsarEstesVlrsICMSRet;
            if (request.CkbUsarEstesVlrsICMSRet is 'S'){
                var ckbUsarEstesVlrsICMSRetMensage = "";

                // Builds the list of empty retained fields: base only gives "Base", value only
                // gives "Valor", both give "Base e Valor".
                if ((FatMovimentoCapaModel.ValBaseIcmRetido ?? 0) == 0){
                    ckbUsarEstesVlrsICMSRetMensage = "Base";
                }

                if ((FatMovimentoCapaModel.ValIcmsRetido ?? 0) == 0){
                    if (string.IsNullOrEmpty(ckbUsarEstesVlrsICMSRetMensage)){
                        ckbUsarEstesVlrsICMSRetMensage = "Valor";
                    }
                    else{
                        ckbUsarEstesVlrsICMSRetMensage = ckbUsarEstesVlrsICMSRetMensage + " e Valor";
                    }
                }
                if (string.IsNullOrEmpty(ckbUsarEstesVlrsICMSRetMensage) == false){
                    // On the first call there is no answer, so a confirmation exception with code
                    // 208 and a yes/no dialog is thrown. PerguntasValidacao is dereferenced here,
                    // so it must be set whenever this point is reached.
                    if (string.IsNullOrEmpty(request.PerguntasValidacao.PerguntaRateioPecasSubstTribut)){
                        string strMsg = string.Format("A opção <Usar estes valores p/ Rateio entre as peças com Subst.Tribut.> está marcada, \r\nmas não há dados no(s) campo(s) [{0}] de ICMS Retido.\r\nDeseja desmarcar opção?", ckbUsarEstesVlrsICMSRetMensage);
                        BeltaroException beltaro = new BeltaroException("Operação necessita de confirmação",
                                        "",
                                        null,
                                        208,
                                        "",
                                        ConfiguracoesComunsDeDialogo.PerguntaSimNao(strMsg, null, null));
                            throw beltaro;
                    }
                    // On the repeat call, "S" unticks the option in the result and processing goes
                    // on; any other answer cancels the whole operation.
                    if (request.PerguntasValidacao.PerguntaRateioPecasSubstTribut == "S"){
                        retorno.CkbUsarEstesVlrsICMSRet = 'N';
                    }
                    else{
                        throw new BeltaroException("Ação cancelada!");
                    }
                }
            }
            //Frete
            decimal VlrFrete = 0;
            // Unless the header's freight value is forced ('S'), the items' freight is summed and
            // must equal ValFrete within 0.005, with a null ValFrete taken as 0.
            if (request.CkbUsarEsteVlrFrete is not 'S'){
                VlrFrete = SomaFreteItens(movimentoItemsSimplificado);
            }
            if (request.CkbUsarEsteVlrFrete is not 'S'){
                if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(VlrFrete, FatMovimentoCapaModel.ValFrete ?? 0, 0.005) != 0){
                    var mensagemRetorno = "";
                    // The mismatch text is built by MostraErroTotalFrete from the summed and
                    // header values and thrown as is.
                    MostraErroTotalFrete(VlrFrete, FatMovimentoCapaModel.ValFrete ?? 0, ref mensagemRetorno);
                    throw new BeltaroException(mensagemRetorno);
                }
            }

            // With purchase-receipt control on, every transaction subtype except 'D' needs the
            // order number checked on the items.
            if (PecParametroModel.ControleRecebimentoCompra == 'S'){
                if (TipoTransacaoModel.SubtipoTransacao is not 'D'){
                    if (ValidarNumeroPedidoNota(movimentoItemsSimplificado) == false){
                        throw new BeltaroException($"Campo requerido não informado. {"Pedido"}");
                    }
                }
            }
            // Applies only when an origin vehicle is set and the parts parameters define an entry
            // expense: the same note number and counter may not already be an expense of that
            // vehicle.
            if (string.IsNullOrEmpty(FatMovimentoCapaModel.VeiculoOrigemItem) == false){
                if (PecParametroModel.DespesaEntradaPecasVei != null){
                    if (new VeiDespesaVeiculoModulo().VeiculoPossuiDespesa(request.Empresa, FatMovimentoCapaModel.VeiculoOrigemItem, FatMovimentoCapaModel.NumeroNotaFiscal, FatMovimentoCapaModel.Contador)){
                        throw new BeltaroException("Já existe uma Nota Fiscal de Despesa com o mesmo número cadastrada para o Veículo informado. \r\nÉ necessário excluir os Itens e alterar o número do contador!");
                    }
                }
            }

            //Verifica NCM
            var validaNCM = new FatMovimentoItemModulo().ValidaNCMItens(pecPecParametroModulo, FatMovimentoCapaModel.Empresa, FatMovimentoCapaModel.Revenda, FatMovimentoCapaModel.NumeroNotaFiscal, FatMovimentoCapaModel.SerieNotaFiscal, FatMovimentoCapaModel.TipoTransacao, FatMovimentoCapaModel.Contador);
            // An NCM divergence is not an exception. The alert and log go back and the method
            // returns before the main save, leaving BtnTotalizaEnabled and the screen flags at
            // their defaults. An earlier save from the item-tax-code branch may already have run.
            if (!validaNCM.Result)
            {
                retorno.MensagemAlerta = "Existe divergencia de NCM em um ou mais itens da nota importada e o cadastro da peça.Por favor verifique na aba 'Log'";
                retorno.Log = validaNCM.Itens;

                return retorno;

            }

            // The customer's state is refreshed from the customer record, with a null customer
            // passed as 0, before the main save.
            FatMovimentoCapaModel.UfCliente = RetornaUFCLiente(request.Empresa, request.Revenda, (int)(FatMovimentoCapaModel.Cliente == null ? 0 : FatMovimentoCapaModel.Cliente));
            FatMovimentoCapaModel.Usuario = request.Usuario;
            // Main save of the validated header with the requesting user; the saves below write
            // the same instance again after each status change.
            CriaAlteraNotaEntrada(new ManipulaNotaEntradaModel{
                RegistroAtual = FatMovimentoCapaModel,
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                UsuarioAplicacao = request.Usuario,
                ImprimeNota = request.ImprimirNota,
                ModuloFabrica = request.ModuloFabrica,
                SerieNota = "EP",
                Modalidade = 'V'
            },
             request.IdentificaNotaEntrada, 'A');
            // A header with no Cancelar status is marked 'E' and saved again.
            if (FatMovimentoCapaModel.Cancelar == null){
                FatMovimentoCapaModel.Cancelar = 'E';
                CriaAlteraNotaEntrada(new ManipulaNotaEntradaModel{
                    RegistroAtual = FatMovimentoCapaModel,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    UsuarioAplicacao = request.Usuario,
                    ImprimeNota = request.ImprimirNota,
                    ModuloFabrica = request.ModuloFabrica,
                    SerieNota = "EP",
                    Modalidade = 'V'
                }, request.IdentificaNotaEntrada, 'A');
            }
            // Printing imported notes sets Cancelar to 'C' and saves, replacing the 'E' that the
            // step just above may have set.
            if (request.ImprimeNFImportados == true){
                FatMovimentoCapaModel.Cancelar = 'C';
                CriaAlteraNotaEntrada(new ManipulaNotaEntradaModel{
                    RegistroAtual = FatMovimentoCapaModel,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    UsuarioAplicacao = request.Usuario,
                    ImprimeNota = request.ImprimirNota,
                    ModuloFabrica = request.ModuloFabrica,
                    SerieNota = "EP",
                    Modalidade = 'V'
                }, request.IdentificaNotaEntrada, 'A');
            }
            if (request.CkbVerMovimento is 'S'){
                string mensagens = null;
                // The movement check reads only the simplified items loaded at the start, not the
                // header saved above.
                mensagens = FatMovimentoCapaModulo.VerificaMovimentoPecas(movimentoItemsSimplificado);
                // The text from the movement check is appended to MensagemAlerta, with a null
                // MensagemAlerta treated as empty text.
                if (string.IsNullOrEmpty(mensagens) == false){
                    retorno.MensagemAlerta = (retorno.MensagemAlerta ?? "") + mensagens;
                }
            }
            // After a normal totalize the Totaliza button is disabled; in error mode it stays
            // enabled so the user can run it again.
            if (notaEntradaErro == true){
                retorno.BtnTotalizaEnabled = true;
            }
            else{
                retorno.BtnTotalizaEnabled = false;
            }

            //Quantidade
            VerificaQtdes(ref FatMovimentoCapaModel, movimentoItemsSimplificado);
            //Spark
            if (notaEntradaErro == false && gerRevendaModulo.ObtemIntegracaoWMS(request.Empresa, request.Revenda) == 'S'){
                // The Spark entry runs only outside error mode and when the branch has WMS
                // integration 'S'. Its message is always appended, with a null alert treated as
                // empty text by string concatenation.
                var notaEntradaSpark = NotasDeEntradaSpark(FatMovimentoCapaModel, movimentoItemsSimplificado);
                retorno.MensagemAlerta += "\r\n " + notaEntradaSpark.Mensagem;
                if (notaEntradaSpark.Result == false){
                    // The header saves above have already run when this exception is thrown; only
                    // the steps after this point are skipped.
                    throw new BeltaroException(retorno.MensagemAlerta + " \r\n Não foi possível realizar as Notas Fiscais de Entrada Spark. Verifique as Peças da Nota Fiscal e tente novamente.");
                }
            }

            // Freight-split marking moves NfSemrateio one step: 'R' becomes 'F', any other value
            // except 'F' becomes 'T', and 'F' is left as it is. Example: a header at 'R' is saved
            // as 'F', so a later totalize skips this block.
            if (request.CkbUsaRateioFrete is 'S'){
                if (FatMovimentoCapaModel.NfSemrateio is not 'F'){
                    if (notaEntradaErro == false){
                        retorno.BtnTotalizaEnabled = false;
                        if (FatMovimentoCapaModel.NfSemrateio is 'R'){
                            FatMovimentoCapaModel.NfSemrateio = 'F';
                        }
                        else{
                            FatMovimentoCapaModel.NfSemrateio = 'T';
                        }
                        CriaAlteraNotaEntrada(new ManipulaNotaEntradaModel{
                            RegistroAtual = FatMovimentoCapaModel,
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            UsuarioAplicacao = request.Usuario,
                            ImprimeNota = request.ImprimirNota,
                            ModuloFabrica = request.ModuloFabrica,
                            SerieNota = "EP",
                            Modalidade = 'V'
                        }, request.IdentificaNotaEntrada, 'A');
                    }
                }
            }
            //Fechamento

            retorno.ChamaTelaFechamento = true;
            // Outside error mode the closing screen is requested, and the internal-movement
            // reconciliation screen too when CkbFechaMovIterna is 'S'.
            if (notaEntradaErro == false){
                retorno.ChamaTelaFechamento = true;
            }
            if (notaEntradaErro == false){
                if (request.CkbFechaMovIterna is 'S'){
                    retorno.ChamaTelaConciliarNfFechamentoMovimentacaoInterna = true;
                }
            }

            // The closing-query button is enabled on every path that reaches the end, error mode
            // included.
            retorno.BtnConsultaFechamentoEnabled = true;
            return retorno;
        }
    }
}
