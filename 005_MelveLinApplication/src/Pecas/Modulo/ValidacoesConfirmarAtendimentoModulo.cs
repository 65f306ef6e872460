/*
 * Validates a counter-sale contact, identified by empresa, revenda and contato, before it is
 * confirmed and sent to the Frente de Caixa, and also offers a customer search.
 * ValidaSePodeConfirmar is the entry point: it loads totals, customer and transaction data once,
 * then runs its checks in a fixed order and throws BeltaroException at the first one that fails.
 * Some failures carry a confirmation dialog instead of a plain error. Most other public methods
 * here are steps it calls. Some steps write rows along the way, so data can already be written
 * when a later check throws. PesquisarCliente builds its SQL text from lists of filters and
 * returns the matching customers ordered by name.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.ComcarEstoque;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Application.Pecas.Modulo
{
    public class ValidacoesConfirmarAtendimentoModulo : BaseModulo
    {


        /// <summary>
        /// Helper modules created once per instance and shared by the methods below;
        /// ValidaSePodeConfirmar and VerificaCamposAbaInformacoesAdicionais both use
        /// atendimentoBalcao.
        /// </summary>
        private readonly SelPecaPaiSelectionModulo selPecaPai = new SelPecaPaiSelectionModulo();
        private readonly AtendimentoBalcaoModulo atendimentoBalcao = new AtendimentoBalcaoModulo();
        private readonly FatCadastroClienteModulo fatCadastroClienteModulo = new FatCadastroClienteModulo();


       
        /// <summary>
        /// Checks run in this order and each throws on failure, so the first failing rule decides
        /// the message the user sees. Between the checks the method inserts an NF address row,
        /// stamps the customer on each item, runs the rateio and updates CAC_CONTATO, and these
        /// writes come before checks that can still throw.
        /// </summary>
        public void ValidaSePodeConfirmar(DadosConfirmacaoAtendimento item)
        {
            //verifica se atendimento foi cancelado por outro usuario
            selPecaPai.VerificaSeAtendimentoFoiCancelado(item.Empresa, item.Revenda, item.Contato, true);

            // The totals loaded here feed the IR/PCC test, the discount block and the
            // ICMS-as-discount value passed to VerificaCamposAbaInformacoesAdicionais.
            PecResumoGeralAtendimentoBalcaoModel RetornoValor = atendimentoBalcao.RetornaValorRentabilidadeETotal(item.Empresa, item.Revenda, item.Contato, item.ConsiderarCustoFinanceiro, item.SomaIcmsNormalEmNotaPecaImportada, null, false);
            // The PCC base is the parts value plus IPI; for example Valor 100 and ValorIpi 10 give
            // 110, which is passed with the retained ICMS to GetValorPCC.
            decimal valorPecasComIpi = Convert.ToDecimal(RetornoValor.Valor) + RetornoValor.ValorIpi;
            decimal valorPCC = atendimentoBalcao.GetValorPCC(item.Empresa, item.Revenda, item.Contato, valorPecasComIpi, RetornoValor.ValorIcmsRetido, null);

            // The customer record returned here is reused for the IR flags, the discount block and
            // the Categoria shown in the CFOP error message.
            var objFatClienteForm = AtendimentoBalcaoModulo.BuscaDadosCliente(item.Empresa, item.Revenda, item.Contato, -1);

            //VERIFICA EXIGÊNCIA DE CÓDIGO DE PAGAMENTO DE IR E PCC
            if (objFatClienteForm.ReterIR == 'S' && objFatClienteForm.PercentualIRPecas > 0)
            {
                // The rule applies only when the customer has ReterIR 'S' with a positive IR
                // percentage and some IR or PCC value exists. For example, IRRF 0 plus PCC 4.65
                // gives 4.65, so the codes are examined.
                if (RetornoValor.ValorDescontoIrrf + valorPCC > 0)
                {
                    // Both payment codes are treated as missing when null or 0. The error is
                    // thrown only when neither the IR code nor the PCC code is set; one of them
                    // being set is enough to pass.
                    if ((item.CodigoPagamentoIR ?? 0) == 0)
                    {
                        if ((item.CodigoPagamentoPCC ?? 0) == 0)
                        {
                            throw new BeltaroException("Necessário abrir a modal com os campos 'códigos de pagamentos PCC e códigos de pagamentos IR'");
                        }
                    }
                }
            }

            // A customer flagged 'S' for blocked discount fails if the contact has either a total
            // discount value or a gross discount percentage above zero.
            if (objFatClienteForm.BloqueadoParaDesconto == 'S')
            {
                if ((RetornoValor.DescontoTotalDoAtendimento > 0) || ((RetornoValor.PercentualDescontoBruto > 0)))
                {
                    throw new BeltaroException("Cliente Bloqueado para Desconto em: \r\nFaturamento > Manutenção de Clientes > Cadastro de Clientes, aba Crédito.");
                }
            }

            // For an adjustment-reversal note the complementary NF tab must carry a number. When
            // DadosNotaFiscal itself is null this check does not throw.
            if (item.AjusteEstorno == 'S' && item.DadosNotaFiscal != null && item.DadosNotaFiscal.NumeroNotaFiscal == null)
            {
                throw new BeltaroException("Necessário preencher a aba NF Complementar!");
            }

            // The transaction details drive several later branches: subtype 'D' needs an access
            // key here and the import-tax test, and subtype 'T' triggers the transfer checks
            // inside the item loop.
            TipoTransacaoDetalhe DadosTransacao = AtendimentoBalcaoModulo.BuscaDadosTransacao(item.TipoTransacao);
            if (DadosTransacao.SubTipoTransacao == 'D')
            {
                // For subtype 'D' the error is thrown when there is no NF data, or when the fiscal
                // model is anything other than "01" and the access key is empty. Model "01" is
                // accepted without a key.
                if ((item.DadosNotaFiscal == null || (item.DadosNotaFiscal?.CodigoModeloNFUsoFiscal != "01" && string.IsNullOrEmpty(item.DadosNotaFiscal?.NotaFiscalChaveAcesso))))
                {
                    throw new BeltaroException("Chave de acesso não informada na aba NF Complementar!");
                }
            }

            // DadosAdicionais may be null. The transport check in the item loop and the
            // desoneração check both run only when it exists.
            FatDadosAdicionaisRateioModel DadosAdicionais = atendimentoBalcao.GetFatDadoAdicional(item.Empresa, item.Revenda, item.Contato, null);
            VerificaCamposAbaInformacoesAdicionais(item, DadosAdicionais, RetornoValor.ValorIcmsComoDesconto);

            // verifica se o endereço com contato já existe
            string SQL = "SELECT END_NF_PECA FROM GER_ENDERECO_EMISSAO_NF where EMPRESA = :Empresa\n" +
                                                                                                 "and REVENDA = :Revenda\n" +
                                                                                                 "and CONTATO = :Contato";
            // The lookup only tests for existence; the stored END_NF_PECA value itself is not
            // read.
            var Lista = DbContext.ObterLista<string>(SQL, new { Empresa = item.Empresa, Revenda = item.Revenda, Contato = item.Contato });
            // A row is inserted only when the contact has none, so an existing address row keeps
            // its value and item.NroEndereco is ignored.
            if (Lista.Count == 0)
            {
                SQL = "INSERT INTO GER_ENDERECO_EMISSAO_NF (EMPRESA, REVENDA, CONTATO, CLIENTE, END_NF_PECA)\r\n" +
                                            "values (:Empresa, :Revenda, :Contato, :Cliente, :EndNFPeca)";
                DbContext.Execute(SQL, new { item.Empresa, item.Revenda, item.Contato, item.Cliente, EndNFPeca = item.NroEndereco });
            }

            // Valida campos customizados quando é uma transação EMP e REV que estão usando
            string Marca = GerRevendaModulo.BuscaGerRevenda(item.Empresa, item.Revenda, "MARCA");
            // The same instance serves both brand branches below, which look up missing mandatory
            // customer fields for the given brand code.
            FatClienteModulo fatClienteModulo = new FatClienteModulo();

            // For brand code "RENA" a non-empty list of missing mandatory customer fields stops
            // the flow with an OK-only dialog that lists the fields inside brackets.
            if (Marca.Equals("RENA"))   //Dentro de consultas é verificado se a marca = RENA, por isso é criada a variavel aqui
            {
                var campoObrigCliente = fatClienteModulo.CamposObrNaoPreenchidosCli(item.Cliente, Marca, true);
                if (!string.IsNullOrEmpty(campoObrigCliente))
                {
                    BeltaroDialogConfirmationModel MensagemDialogo = ConfiguracoesComunsDeDialogo.DialogoOk(string.Format("Para a Renault os campos listados a seguir devem ser preenchidos no cadastro do cliente em razão do processo de envio de dados de clientes para a montadora. O contato só poderá ser enviado para o Frente de Caixa após este ajuste. \r\nCampos faltantes:\r\n" +
                                                                    "[{0}]", campoObrigCliente));
                    // Thrown as ExceptionType.Confirmation so the dialog model travels with the
                    // exception instead of a plain error text.
                    throw new BeltaroException("Operação necessita de confirmação", ExceptionType.Confirmation, MensagemDialogo);
                }
            }

            // Brand code "NISS" runs the same mandatory-field test as "RENA" and then a second
            // validation of the customer record.
            if (Marca.Equals("NISS"))
            {
                // This throw happens first, so the dealer-integration check below is reached only
                // when no mandatory field is missing.
                string campoObrigCliente = fatClienteModulo.CamposObrNaoPreenchidosCli(item.Cliente, Marca, true);
                if (!string.IsNullOrEmpty(campoObrigCliente))
                {
                    BeltaroDialogConfirmationModel MensagemDialogo = ConfiguracoesComunsDeDialogo.DialogoOk(string.Format("Para a Drabetix os campos listados a seguir devem ser preenchidos no cadastro do cliente em razão do processo de envio de dados de clientes para a montadora. O contato só poderá ser enviado para o Frente de Caixa após este ajuste. \r\nCampos faltantes:\r\n" +
                                                                "[{0}]", campoObrigCliente));
                    throw new BeltaroException("Operação necessita de confirmação", ExceptionType.Confirmation, MensagemDialogo);
                }

                // Drabetix also requires the dealer-integration data; the missing fields are listed
                // with commas by FiltroVirgula.
                string pendenciasCampos = fatCadastroClienteModulo.ValidaDadosCliente(item.Cliente);
                // A non-empty result from ValidaDadosCliente is a plain error rather than a
                // dialog. The raw list is passed through FiltroVirgula before it is shown.
                if (!string.IsNullOrEmpty(pendenciasCampos))
                {
                    throw new BeltaroException($@"Atenção\r\n
                                                   Essa empresa utiliza o Processo Drabetix Dealer Integration.\r\n
                                                   Não é possível prosseguir pois existem dados não informados no Cadastro do Cliente\r\n
                                                   Conferir os campos abaixo:\r\n
                                                   {CNPUtils.FiltroVirgula(pendenciasCampos)}");
                }
            }

            // The selected parts are needed for several later steps: the term-payment check, the
            // per-item loop and the customer stamping.
            List<PecPecaBalcaoModel> LstItensAtendimentos = AtendimentoBalcaoModulo.GetPecasSelecionadas(item.Empresa, item.Revenda, item.Contato);
            // An empty selection throws. Otherwise only the first item in the list is tested for
            // DemandaCriada 'S'.
            if (LstItensAtendimentos.Count < 1)
                throw new BeltaroException($"Nenhuma peça selecionada para realizar a confirmação do atendimento.");
            else if (LstItensAtendimentos[0].DemandaCriada == 'S')
                throw new BeltaroException("Item de demanda criada necessita informar entrada do item.");

            // When the transaction requires an order note, the contact's CUM_NF_ORDEM_ITEM status
            // must be 'O' or 'P'.
            if (MelveLin.Pecas.Modulos.AtendimentoBalcaoModulo.BuscaNotaOrdem(item.TipoTransacao) == 'S')
            {
                string sqlStatus = "Select STATUS from CUM_NF_ORDEM_ITEM WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
                char novaOrdem = 'N';
                // Passing item as the parameter object binds :Empresa, :Revenda and :Contato from
                // its properties. A missing row gives null, which counts as not concluded and
                // throws.
                char? status = DbContext.ObterScalar<char?>(sqlStatus, item);
                if (status != 'O' && status != 'P')
                    novaOrdem = 'S';
                if (novaOrdem == 'S')
                    throw new BeltaroException("[Erro public const string e2636] Não é possível gerar nota sem processo de ordem concluído.");
            }

            // The user must have a cash register linked for this empresa and revenda; a null
            // result blocks confirmation with error 2066.
            int? usuarioTemCaixaVinculado = new UsuariosModulo().BuscaCaixaUsuarioRevenda(item.Empresa, item.Revenda, item.Usuario);
            if (usuarioTemCaixaVinculado == null)
            {
                throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].");
            }

            // The import-tax test does nothing unless both the subtype and the NF-e purpose code
            // are 'D'.
            TestaImpostosPecasImportadas(item.Empresa, item.Revenda, item.Contato, DadosTransacao.SubTipoTransacao, DadosTransacao.CodigoFinNfe);
            // LstItensAtendimentos is known to be non-empty at this point, which
            // VerificaSeTemCondicaoAPrazo relies on when it reads the first item's user.
            VerificaSeTemCondicaoAPrazo(item.Empresa, item.Revenda, item.Contato, LstItensAtendimentos);


            // Holds the sum of the ValidaCFOPEntradaTransf results (0, 1 or 2) over all items. For
            // example, three items returning 0, 2 and 0 give 2, and any total above zero triggers
            // the transfer checks at the end.
            int errosValidaReferenciaCFOPTransferencia = 0;
            // The presence indicator is read once and reused for every item's CFOP lookup.
            int codIndPresenca = selPecaPai.AchaIndicadorDePresenca(item.Empresa, item.Revenda, item.Contato, null);
            String ufEmissao = GerRevendaModulo.GetUF(item.Empresa, item.Revenda);
            int empresaDestino = 0;
            int revendaDestino = 0;
            // Destination empresa and revenda come from the branch registration of the customer.
            // When the customer is not registered as a branch, both stay 0.
            EmpresaRevendaDestinoModel EmpresaRevendaDestino = GerRevendaModulo.BuscaEmpresaRevendaDestino(item.Cliente);
            if (EmpresaRevendaDestino != null)
            {
                empresaDestino = EmpresaRevendaDestino.Empresa;
                revendaDestino = EmpresaRevendaDestino.Revenda;
            }

            // A null result becomes 0. This value is passed to ValidaCFOPEntradaTransf as its
            // clienteDestino argument.
            var revendaDestinoOrigem = new GerRevendaModulo().ObterRevendaCliente(item.Empresa, item.Revenda) ?? 0;


            // The destination empresa and revenda are passed. When the customer is
            // not a branch these are 0, and dadosTransferencia may then be unusable for the checks
            // at the end.
            PecParametroTransferenciaModel dadosTransferencia = PecParametroModulo.BuscaDadosTransferencia(empresaDestino, revendaDestino);
            // dadosRevenda and dados are loaded here and are not read again in the rest of this
            // method.
            GerRevendaAuxiliarModel dadosRevenda = GerRevendaModulo.RetornaDadosPecas(item.Empresa, item.Revenda);
            TipoTransacaoDetalhe dados = atendimentoBalcao.BuscaItensACalcular(item.TipoTransacao);
            int CodFiscalOperacao;
            string itensCFOPExigeTransportadora = "";
            // Each item runs its checks in order: value and quantity, tax-code override, transfer
            // rules, CFOP lookup, transport requirement, and finally the customer stamp. An item
            // is stamped only after all its own checks pass.
            foreach (PecPecaBalcaoModel itemAtendimento in LstItensAtendimentos)
            {
                // A zero total value or a zero or negative quantity on any item stops the whole
                // confirmation.
                if (itemAtendimento.ValTotal == 0 || itemAtendimento.Quantidade <= 0)
                {
                    throw new BeltaroException("Atenção! Contato possui peças com valor total zerado, não poderá ser enviado para o Frente de Caixa!");
                }

                // Busca informações da peça no estoque
                CodigoTributacaoPecaModel dadosPecaEstoque = AtendimentoBalcaoModulo.ObterDadosPecItemEstoque(item.Empresa, itemAtendimento.ItemEstoque);

                // An entry tax code greater than -1 replaces the stock tax code for this item. For
                // example, CodigoTributacaoItemEntrada 40 makes the CFOP lookup below use 40.
                if (itemAtendimento.CodigoTributacaoItemEntrada > -1)
                    dadosPecaEstoque.CodigoTributacaoS = (int)itemAtendimento.CodigoTributacaoItemEntrada;


                // Transfer subtype 'T' accumulates the CFOP-reference result for the destination
                // revenda. It then requires the customer to be a branch and to belong to a revenda
                // other than the current one.
                if (DadosTransacao.SubTipoTransacao == 'T')
                {
                    // The accumulated value is only read after the loop, so a missing reference
                    // never stops the loop itself.
                    errosValidaReferenciaCFOPTransferencia += ValidaCFOPEntradaTransf(item.Empresa, item.Revenda, empresaDestino, revendaDestino, revendaDestinoOrigem, item.Cliente, item.TipoTransacao, item.Contato, dadosPecaEstoque.CodigoTributacaoS, codIndPresenca, dadosTransferencia);
                    EmpresaRevendaDestinoModel empRevDest = GerRevendaModulo.BuscaEmpresaRevendaDestino(item.Cliente);
                    if (empRevDest == null)
                    {
                        throw new BeltaroException("Código do cliente não consta como filial.\r\n\r\nVerifique em [Faturamento - Cadastros - Tipos de Transação] se o SubTipo da transação utilizada está marcada como [Transferência].\r\n\r\nPara que seja possível prosseguir, verifique em [Configurações - Cadastros - Empresas e Revendas] se o [Código de Cliente] informado é o mesmo do atendimento balcão.");
                    }
                    if (empRevDest.Revenda == item.Revenda)
                    {
                        throw new BeltaroException("Cód. do cliente igual ao cód. cliente da revenda.");
                    }
                }


                //*******************************************************************//
                // Verifica se o CFOP pode ser encontrado e gerado
                //*******************************************************************//
                string uf = null;
                // RetornaCFO returns -1 when no mapping exists. The uf argument is passed out
                // and is filled so it can be shown in the error message.
                CodFiscalOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(
                    item.Empresa, item.Revenda, GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(item.Cliente), item.TipoTransacao, item.Cliente,
                    dadosPecaEstoque.CodigoTributacaoS, "P", "", dadosPecaEstoque.PosicaoFiscal, out uf, codIndPresenca, null, null);
                bool nenhumCFOPEncontrado = false;
                // RetornaCFO signals a missing mapping with -1. Any other value is treated as a
                // valid CFOP for the rest of the item's checks.
                if (CodFiscalOperacao == -1)
                {
                    nenhumCFOPEncontrado = true;
                }

                if (nenhumCFOPEncontrado)
                {
                    throw new BeltaroException($"[Erro 2619] Não foi encontrado Mapeamento do Código Fiscal da Operação, para este Código de Tributação usado na nota da Franquia: [{itemAtendimento.ItemEstoquePub}] \r\n" +
                        $"            mapeado para esta Empresa [{item.Empresa}] e Revenda [{item.Revenda}], esta Transacao [{item.TipoTransacao}], \r\n" +
                        $"            esta Categoria de Cliente [{objFatClienteForm.Categoria}] e esta UF [{uf}]. \r\n" +
                        $"            Cadastre-o no Menu (58315): Faturamento > Cadastros > Referência Código Fiscal Operação");
                }

                // Se o CFOP encontrado exige transportadora e o campo transportador em informações adicionais não for preenchido mostra mensagem informativa sobre o problema.
                if (DadosAdicionais != null)
                {
                    // The transport requirement is checked only when additional data exists and no
                    // carrier is set in it; with a carrier set, no CFOP lookup is made.
                    if (DadosAdicionais.Transportador == null)
                    {
                        string SQL_CFOP_EXIGE_TRANSPORTADORA = "Select CFOP_EXIGE_TRANSPORTADORA from FAT_CODFISCAL_OPERACAO Where " +
                            "EMPRESA = :Empresa and REVENDA = :Revenda and CODFISCAL_OPERACAO = :codigoCFO";
                        // Reads the CFOP_EXIGE_TRANSPORTADORA flag of the CFOP found for this
                        // item; only 'S' adds the code to the list.
                        char? exigeTransportadora = DbContext.ObterScalar<char?>(
                            SQL_CFOP_EXIGE_TRANSPORTADORA,
                            new
                            {
                                item.Empresa,
                                item.Revenda,
                                codigoCFO = CodFiscalOperacao
                            });
                        if (exigeTransportadora == 'S')
                        {
                            // Builds a comma-separated list, for example "5405" and then "5405,
                            // 6102".
                            if (itensCFOPExigeTransportadora == "")
                                itensCFOPExigeTransportadora = CodFiscalOperacao.ToString();
                            else
                                itensCFOPExigeTransportadora += ", " + CodFiscalOperacao.ToString();
                        }
                    }
                }

                // The test sits inside the loop and throws as soon as the list is non-empty, so
                // the message normally names the first CFOP that needs a carrier. Quantity is
                // already known to be above zero from the earlier check.
                if (itensCFOPExigeTransportadora != "" && itemAtendimento.Quantidade > 0)
                    throw new BeltaroException($"Existem itens com CFOP que exige Transportadora, porém, ainda não foi informada transportadora! CFOPs: [{itensCFOPExigeTransportadora}].\r\n" +
                               "Informe a transportadora pelo botão < Inf. Adicionais>.");

                // Writes the confirming customer into the item's PEC_PECA_BALCAO row before the
                // next item is checked.
                GravaClienteAtendimentoPecPecaBalcao(itemAtendimento, item.Cliente);
            }

            //Fazer o rateio da verba de Rodape e sinistro entre os itens da entrada do cabeçalho do atendimento
            atendimentoBalcao.RateioDadosAdicionais(item.Empresa, item.Revenda, item.Contato, "P");

            // Called with true; it runs after every item has passed its checks and after the
            // rateio.
            atendimentoBalcao.VerificaSeFoiPraFrenteDeCaixaEExpedicao(item.Empresa, item.Revenda, item.Contato, true);

            // When the revenda parameter requires a purchase motive, a missing Motivo throws with
            // message code 503 before anything is written.
            if (PecParametroModulo.RequisitarMotivo(item.Empresa, item.Revenda) && !item.Motivo.HasValue)
            {
                throw new BeltaroException("Necessário informar o motivo da compra!", ExceptionType.Application, idCodeErrorMessage: 503);
            }

            if (PecParametroModulo.RequisitarMotivo(item.Empresa, item.Revenda))
            {
                if (item.Motivo.HasValue)
                {
                    SQL = "Update CAC_CONTATO Set MOTIVO_VENDA = :Motivo where EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";

                    // Binds :Motivo, :Empresa, :Revenda and :Contato from item's properties.
                    DbContext.Execute(SQL, item);
                }
            }

            // For brand code "HOND" a supplied TipoCliente is stored even if a later check fails;
            // the requirement that it be present is tested separately below.
            if (Marca.Equals("HOND")) //Dentro de consultas é verificado se a marca = HOND, por isso é criada a variavel aqui
            {
                if (item.TipoCliente.HasValue)
                {
                    SQL = "Update CAC_CONTATO Set MOTIVO_VENDA_TIPO_CLIENTE = :TipoCliente where EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";

                    DbContext.Execute(SQL, item);
                }
            }


            // PedeTipoCliente is true only for "HOND" revendas that have motive rows of type 'J';
            // then TipoCliente is mandatory and its absence throws code 503.
            if (PedeTipoCliente(item.Empresa, item.Revenda))
            {
                if (!item.TipoCliente.HasValue)
                {
                    throw new BeltaroException("Necessário informar o Tipo de Cliente (myLorneren)!", ExceptionType.Application, idCodeErrorMessage: 503);
                }
            }

            // With a positive error total and BloquearNFEntradaTransferencia 'S', confirmation is
            // refused outright.
            if (errosValidaReferenciaCFOPTransferencia > 0)
            {
                if (dadosTransferencia.BloquearNFEntradaTransferencia == 'S')
                {
                    throw new BeltaroException("Atenção! Existe(m) item(s) sem referência(s) de CFOP para a NF de Entrada de Transferência automática na revenda de destino. Nota não pode ser enviada para o Frente de Caixa.");
                }
            }

            // With a positive error total and the block flag null or 'N', the user gets a yes/no
            // dialog warning that the entry note will not be recorded automatically.
            if (errosValidaReferenciaCFOPTransferencia > 0)
            {
                if ((dadosTransferencia.BloquearNFEntradaTransferencia ?? 'N') == 'N')
                {
                    BeltaroDialogConfirmationModel mensagemDialogoSimNao = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Atenção! Existe(m) item(s) sem referência(s) de CFOP para a NF de Entrada de Transferência automática na revenda de destino. A nota de entrada não será gravada automaticamente. Deseja enviar para o Frente de Caixa mesmo assim?");
                    throw new BeltaroException("Operação necessita de confirmação", ExceptionType.Confirmation, mensagemDialogoSimNao);
                }
            }
        }

        /// <summary>
        /// Returns true only when the revenda's brand is "HOND" and at least one GER_MOTIVO row of
        /// type 'J' exists for it.
        /// </summary>
        public bool PedeTipoCliente(int empresa, int revenda)
        {
            if (new GerRevendaModulo(empresa, revenda).Marca == "HOND")
            {
                var sql = $@"select count(1) from GER_MOTIVO 
                             where EMPRESA = :empresa  and REVENDA = :revenda  and TIPO_MOTIVO = 'J' ";
                // A null count compares as not greater than 0, so it yields false.
                if (base.DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda }) > 0)
                {
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Builds one SELECT over FAT_CLIENTE with filters from the model. Person (PF) and company
        /// (PJ) filters go into IN subqueries, and when both kinds are present the two variants are
        /// joined with UNION. Throws when no row matches.
        /// </summary>
        public List<ResultadoClientes> PesquisarCliente(SelecaoClientes model)
        {
            int temFiltro = 0;
            string SQL2 = "";
            // The database kind picks both the SELECT dialect and the date literal format passed
            // to DataPSql.
            string TGFBD = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            List<string> ListaFiltroMaster = new List<string>();
            List<string> ListaFiltroPF = new List<string>();
            List<string> ListaFiltroPJ = new List<string>();

            // TipoCliente 0 searches all clients, 1 only FISJUR 'F' and 2 only FISJUR 'J'. It also
            // rewrites the model's ValidaRg and NascidoEntre flags, which gate the RG and
            // birth-date filters below.
            switch (model.TipoCliente)
            {
                case 0:
                    model.ValidaRg = true;
                    model.NascidoEntre = true;
                    break;
                case 1:
                    ListaFiltroMaster.Add("FISJUR = 'F'");
                    model.ValidaRg = true;
                    model.NascidoEntre = true;
                    break;
                case 2:
                    ListaFiltroMaster.Add("FISJUR = 'J'");
                    model.ValidaRg = false;
                    model.NascidoEntre = false;
                    break;
            }

            // Name, city and fantasy name are matched with LIKE; their parameters get a trailing %
            // below, so they act as prefix searches.
            if (!string.IsNullOrEmpty(model.Nome))
            {
                ListaFiltroMaster.Add("NOME like :Nome");
            }

            if (!string.IsNullOrEmpty(model.Cidade))
            {
                ListaFiltroMaster.Add("MUNICIPIO_ENTREGA like :Cidade");
            }

            if (!string.IsNullOrEmpty(model.UF))
            {
                ListaFiltroMaster.Add("UF_ENTREGA = :Uf");
            }

            // These filters are added whenever the value's string form is non-empty, and the value
            // is bound as that string.
            if (!string.IsNullOrEmpty(model.Cep.ToString()))
            {
                ListaFiltroMaster.Add("CEP_ENTREGA = :Cep");
            }
            if (!string.IsNullOrEmpty(model.Ddd.ToString()))
            {
                ListaFiltroMaster.Add("DDD_TELEFONE = :Ddd");
            }
            if (!string.IsNullOrEmpty(model.Telefone.ToString()))
            {
                ListaFiltroMaster.Add("TELEFONE = :Telefone");
            }


            if (!string.IsNullOrEmpty(model.Categoria))
            {
                ListaFiltroMaster.Add("CATEGORIA = :Categoria");
            }

            if (!string.IsNullOrEmpty(model.Fantasia))
            {
                ListaFiltroMaster.Add("FANTASIA like :Fantasia");
            }


            // TipoClassificacao selects CLIFOR 'C', 'F' or 'R'. The same value also decides below
            // which of the PF and PJ filter lists are filled.
            switch (model.TipoClassificacao)
            {
                case 0:
                    ListaFiltroMaster.Add("CLIFOR = 'C'");
                    break;
                case 1:
                    ListaFiltroMaster.Add("CLIFOR = 'F'");
                    break;
                case 2:
                    ListaFiltroMaster.Add("CLIFOR = 'R'");
                    break;
            }

            // With ConsultaLGPD set, clients flagged DIREITO_ESQUECIMENTO 'S' for this empresa and
            // revenda are excluded. The empresa and revenda values are written into the SQL text
            // rather than bound as parameters.
            if (model.ConsultaLGPD)
            {

                ListaFiltroMaster.Add($" not exists (select 1\r\n" +
                                        $"                                                from FAT_CLIENTE_LGPD\r\n" +
                                        $"                                                where EMPRESA = {model.Empresa}\r\n" +
                                        $"                                                  and REVENDA = {model.Revenda}\r\n" +
                                        $"                                                  and CLIENTE = FC.CLIENTE\r\n" +
                                        $"                                                  and coalesce(DIREITO_ESQUECIMENTO, 'N') = 'S') ");
            }

            //verifica se marcou chkbox PF
            if (model.TipoClassificacao == 0 || model.TipoClassificacao == 1)
            {
                if (!string.IsNullOrEmpty(model.CnpjCPF.ToString()))
                {
                    ListaFiltroPF.Add("CPF = :Cpf");
                }

                if (model.ValidaRg && !string.IsNullOrEmpty(model.Rg.ToString()))
                {
                    ListaFiltroPF.Add("IDENTIDADE = :Rg");
                }

                // The birth-date range needs both the NascidoEntre flag from the switch and the
                // checkbox. Dates are written as literals formatted for the current database.
                if (model.NascidoEntre && model.NascidoEntreChecked)
                {
                    ListaFiltroPF.Add("DTA_NASCIMENTO between " + CNPUtils.DataPSql(model.NascidoInicial, TGFBD) + "\r\n" +
                                                     " and " + CNPUtils.DataPSql(model.NascidoFinal, TGFBD));
                }
            }

            //verifica se marcou chkbox PJ
            if (model.TipoClassificacao == 0 || model.TipoClassificacao == 2)
            {
                if (!string.IsNullOrEmpty(model.CnpjCPF.ToString()))
                {
                    ListaFiltroPJ.Add("CGC = :Cgc");
                }

                if (model.NascidoEntreChecked)
                {
                    ListaFiltroPJ.Add("DTA_FUNDACAO between " + CNPUtils.DataPSql(model.NascidoInicial, TGFBD) + "\r\n" +
                                                     " and " + CNPUtils.DataPSql(model.NascidoFinal, TGFBD));
                }
            }

            // Parameters are bound by name, so unused ones are simply not referenced by the SQL
            // text. For example, Nome "SIL" is bound as "SIL%". Cpf receives CnpjCPF unchanged
            // while Cgc receives its string form.
            var parametros = new
            {
                Nome = model.Nome + "%",
                Cidade = model.Cidade + "%",
                Uf = model.UF,
                Cep = model.Cep.ToString(),
                Ddd = model.Ddd.ToString(),
                Telefone = model.Telefone.ToString(),
                Categoria = model.Categoria,
                Fantasia = model.Fantasia + "%",
                Cpf = model.CnpjCPF,
                Rg = model.Rg.ToString(),
                Cgc = model.CnpjCPF.ToString()
            };

            string SQL1 = "";
            if (TGFBD == "SQLSERVER")
            {
                // The SQL Server branch left-pads the document to 11 (CPF) or 14 (CNPJ) digits,
                // e.g. 123 becomes "00000000123". The columns are aliased to the model names
                // as the Oracle branch does.
                SQL1 = " SELECT FC.CLIENTE as Cliente, FC.NOME as Nome, FC.UF_ENTREGA as UF, \r\n" +
                                   "  FC.LOGRADOURO_ENTREGA as Endereco, FC.TIPOCLI as TipoCli, FC.FISJUR as FisJur, FC.MUNICIPIO_ENTREGA as Cidade,\r\n" +
                                   "                            case when FC.FISJUR in ('F', 'O') then right(replicate('0', 11) + CAST(FPF.CPF AS VARCHAR), 11)\r\n" +
                                   "                                 when FC.FISJUR = 'J' then right(replicate('0', 14) + CAST(FPJ.CGC AS VARCHAR), 14) \r\n" +
                                   "                            end CnpjCpf \r\n" +
                             " from FAT_CLIENTE FC\r\n" +
                             " left outer join FAT_PESSOA_FISICA FPF on (FC.CLIENTE = FPF.CLIENTE)\r\n" +
                             " left outer join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)";
            }
            else
            {
                // Oracle variant: lpad pads the CPF to 11 digits and the CNPJ to 14, matching the
                // SQL Server branch.
                SQL1 = " SELECT FC.CLIENTE as Cliente, FC.NOME as Nome, FC.UF_ENTREGA as UF,\r\n" +
                                   "  FC.LOGRADOURO_ENTREGA as Endereco, FC.TIPOCLI as TipoCli, FC.FISJUR as FisJur, FC.MUNICIPIO_ENTREGA as Cidade,\r\n" +
                                   "                            case when FC.FISJUR in ('F', 'O') then cast(lpad (FPF.CPF,11,0) as varchar(11))\r\n" +
                                   "                                 when FC.FISJUR = 'J' then cast(lpad (FPJ.CGC,14,0) as varchar(14))\r\n" +
                                   "                            end CnpjCpf\r\n" +


                             " from FAT_CLIENTE FC\r\n" +
                             " left outer join FAT_PESSOA_FISICA FPF on (FC.CLIENTE = FPF.CLIENTE)\r\n" +
                             " left outer join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE) ";
            }

            // The first master filter opens the WHERE clause and every later one is joined with
            // AND.
            foreach (string Filtro in ListaFiltroMaster)
            {
                if (temFiltro == 0)
                {
                    SQL1 = SQL1 + " where " + Filtro + " ";
                }
                else
                {
                    SQL1 = SQL1 + " and " + Filtro + " ";
                }
                temFiltro++;
            }

            temFiltro = 0;
            // When both PF and PJ filters exist, the base query with master filters is copied
            // before the PF subquery is appended, so the two branches can be combined with UNION.
            if ((ListaFiltroPF.Count > 0) && (ListaFiltroPJ.Count > 0))
            {
                SQL2 = SQL1;
            }
            if (ListaFiltroPF.Count > 0)
            {
                // The subquery opener is added only for TipoCliente 0 or 1; its keyword is WHERE
                // or AND depending on whether master filters exist.
                if (model.TipoCliente == 0 || model.TipoCliente == 1)
                {
                    if (ListaFiltroMaster.Count == 0)
                    {
                        SQL1 = SQL1 + " where FC.CLIENTE in (select CLIENTE from FAT_PESSOA_FISICA";
                    }
                    else
                    {
                        SQL1 = SQL1 + " and FC.CLIENTE in (select CLIENTE from FAT_PESSOA_FISICA";
                    }

                }

                // Inside the subquery the first PF filter gets WHERE and the rest AND; the closing
                // parenthesis follows the loop.
                foreach (string Filtro in ListaFiltroPF)
                {
                    if (temFiltro == 0)
                    {
                        SQL1 = SQL1 + " where " + Filtro;
                    }
                    else
                    {
                        SQL1 = SQL1 + " and " + Filtro;
                    }

                    temFiltro++;
                }
                SQL1 = SQL1 + ")";

                temFiltro = 0;
                // With PJ filters as well, the copied base query gets a FAT_PESSOA_JURIDICA
                // subquery. For example, TipoClassificacao 0 with a document number gives "... CPF
                // = :Cpf) union ... CGC = :Cgc)".
                if (ListaFiltroPJ.Count > 0)
                {
                    if (model.TipoCliente == 0 || model.TipoCliente == 2)
                    {
                        if (ListaFiltroMaster.Count == 0)
                        {
                            SQL2 = SQL2 + " where FC.CLIENTE in (select CLIENTE from FAT_PESSOA_JURIDICA";
                        }
                        else
                        {
                            SQL2 = SQL2 + " and FC.CLIENTE in (select CLIENTE from FAT_PESSOA_JURIDICA";
                        }

                    }
                    foreach (string Filtro in ListaFiltroPJ)
                    {
                        if (temFiltro == 0)
                        {
                            SQL2 = SQL2 + " where " + Filtro;
                        }
                        else
                        {
                            SQL2 = SQL2 + " and " + Filtro;
                        }
                        temFiltro++;
                    }

                    SQL2 = SQL2 + ")";

                    SQL1 = SQL1 + " union " + SQL2;
                }
            }
            else
            {
                temFiltro = 0;
                // With no PF filters, the PJ subquery is appended straight to the main query with
                // an AND prefix.
                if (ListaFiltroPJ.Count > 0)
                {
                    SQL1 = SQL1 + " and FPJ.CLIENTE in (select CLIENTE from FAT_PESSOA_JURIDICA";
                    foreach (string Filtro in ListaFiltroPJ)
                    {
                        if (temFiltro == 0)
                        {
                            SQL1 = SQL1 + " where " + Filtro;
                        }
                        else
                        {
                            SQL1 = SQL1 + " and " + Filtro;
                        }
                        temFiltro++;
                    }
                    SQL1 = SQL1 + ")";
                }
            }

            // Orders by the second select column, Nome; in the UNION case this applies to the
            // combined result.
            SQL1 = SQL1 + " order by 2";

            var consultaSql = DbContext.ObterLista<ResultadoClientes>(SQL1, parametros);

            // No match is turned into an error; otherwise the list is returned as is.
            switch (consultaSql.Count)
            {
                case 0:
                    throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");

                default:
                    return consultaSql;
            }

        }

        /// <summary>
        /// Stamps the customer on one PEC_PECA_BALCAO row, identified by empresa, revenda, item,
        /// contact and order number. The customer code is concatenated into the SQL, while the key
        /// values are bound from item's properties.
        /// </summary>
        public void GravaClienteAtendimentoPecPecaBalcao(PecPecaBalcaoModel item, int cliente)
        {
            // A null Ordem must match with IS NULL, because "= NULL" matches no row in SQL. Ordem
            // 3 gives "ORDEM = 3".
            string condicaoSQLOrdem = (item.Ordem.HasValue ? " = " + item.Ordem.Value.ToString() : "IS NULL");
            string SQL = "update PEC_PECA_BALCAO set CLIENTE_ATENDIMENTO = " + cliente + "\r\n" +
                        " where EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_ESTOQUE = :ItemEstoque and ATENDE_BALCAO = :AtendeBalcao and ORDEM " + condicaoSQLOrdem + "";

            DbContext.Execute(SQL, item);
        }

        /// <summary>
        /// Validates the Informações Adicionais tab. In order: justification text for reversal
        /// notes, sinistro requirements, service request, desoneração motive against the CSTs in
        /// use, and the presence indicator when FCP partilha is in use.
        /// </summary>
        public void VerificaCamposAbaInformacoesAdicionais(DadosConfirmacaoAtendimento item,
            FatDadosAdicionaisRateioModel dadosAdicionais,
            decimal valorIcmsComoDesconto)
        {
            // An adjustment-reversal note needs a non-empty OBSERVACAO_ALTERADA in
            // FAT_DADO_ADICIONAL for the contact; the parameters are bound from item.
            if (item.AjusteEstorno == 'S')
            {
                string SQL_VERIFICACAO_JUSTIFICATIVA = "SELECT OBSERVACAO_ALTERADA FROM FAT_DADO_ADICIONAL WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
                string resultadoVerificacao1 = DbContext.ObterScalar<string>(SQL_VERIFICACAO_JUSTIFICATIVA, item);
                if (string.IsNullOrEmpty(resultadoVerificacao1))
                    throw new BeltaroException("Necessario informar uma justificativa para a geração da nota de Ajuste de Estorno!" + "Informe a justificativa na aba < Observação Alterada > no botão Informações Adicionais");
            }
                // This call runs for every contact, not only for reversal notes.
                atendimentoBalcao.VerificaObrigatoriedadeSinistroDadosAdicionais(item.Empresa, item.Revenda, item.Contato, item.Cliente);

            ValidaSolicitacaoServico(item.Empresa, item.Revenda, item.Contato, item.Cliente);

            if (dadosAdicionais != null)
            {
                // The CST check runs only when ICMS is treated as a discount and a desoneração
                // motive other than Indefinido is set.
                if (valorIcmsComoDesconto > 0 && dadosAdicionais.MotivoDesoneracao != MotivoDesoneracaoEnum.Indefinido)
                {
                    List<int> cst = new AtendimentoBalcaoModulo().BuscaCSTReferenciaCruzada(item.Empresa, item.Revenda, item.Contato);
                    FuncoesGerais.VerificaMotivoDesoneracaoPorCST(cst, dadosAdicionais.MotivoDesoneracao);
                }
            }


            //*******************************************************************//
            // ESTADO E CONSUMIDOR FINAL DO CONTATO EM QUESTÃO
            //*******************************************************************//
            bool utilizaFCPPartilha = GerRevendaModulo.GetAcrescimoPartilha(item.Empresa, item.Revenda);
            string ufEmissao = GerRevendaModulo.GetUF(item.Empresa, item.Revenda);
            // With FCP partilha enabled, the first entry of the returned array is the presence
            // indicator. A value of "0" or null means it was not saved, and the user is asked to
            // enter it again.
            if (utilizaFCPPartilha)
            {
                var indPresenca = atendimentoBalcao.RetornaIndPresEConsFinal(item.Empresa, item.Revenda, item.Contato, ufEmissao);
                if (indPresenca[0] == "0" || indPresenca[0] == null)
                    throw new BeltaroException("Atenção! Por algum motivo o Indicador de Presença não ficou gravado. \n" +
                        "Informe-o novamente e clique no botão <OK> para que seja gravado na base de dados!");
            }
        }

        /// <summary>
        /// Applies only when the revenda's parameter says discounted term sales need approval. The
        /// approval request is made when the contact has a payment condition whose TIPO_PAGTO is
        /// not 'D' and any item has a discount.
        /// </summary>
        public void VerificaSeTemCondicaoAPrazo(int empresa, int revenda, long contato, List<PecPecaBalcaoModel> pecas)
        {
            if (PecParametroModulo.AprovaDescontoVendaAPrazo(empresa, revenda))
            {
                int countCondicaoPagamentoAPrazo = DbContext.ObterScalar<int>(@"Select count(FCP.CONDICAO) from OFI_FORMA_PAGAMENTO OFP, FAT_CONDICAO_PAGAMENTO FCP where OFP.EMPRESA = :empresa and OFP.REVENDA = :revenda
                           and OFP.CONTATO = :contato and FCP.EMPRESA = OFP.EMPRESA and FCP.CONDICAO = OFP.CONDICAO and FCP.TIPO_PAGTO <> 'D' ", new { empresa, revenda, contato });
                bool temItemComDesconto = false;
                if (countCondicaoPagamentoAPrazo > 0)
                {
                    //verifica se itens possuem desconto
                    foreach (var item in pecas)
                    {
                        // Either a discount value or a discount percentage above zero counts. One
                        // such item is enough, and the loop still visits the rest.
                        if (item.ValDesconto > 0 || item.PerDesconto > 0)
                        {
                            temItemComDesconto = true;
                        }
                    }

                    if (temItemComDesconto)
                    {
                        // Asks for approval function 504 for the contact on behalf of the first
                        // item's user, so the list must hold at least one item.
                        GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                            empresa,
                            revenda,
                            contato,
                            pecas[0].Usuario,
                            504,
                            "Solicitar autorização para venda a prazo com desconto? ",
                            true,
                            null,
                            -1,
                            'P',
                            0,
                            0,
                            0,
                            0,
                            "Aprovação para venda a prazo com desconto",
                            true,
                            null,
                            null,
                            null,
                            null,
                            null);
                    }
                }
            }
        }


        /// <summary>
        /// Runs only for a return: subtype 'D' with NF-e purpose 'D'. Every counter item's CFOP
        /// must map to a book code starting with 5, 6 or 7; other codes raise error 2233.
        /// </summary>
        public void TestaImpostosPecasImportadas(int empresa, int revenda, long contato, char subTipoTransacao, char? codigoFinNFE)
        {
            if (subTipoTransacao == 'D' && codigoFinNFE == 'D') // D = Devolucao
            {
                List<PecaImpostoDevolucaoModel> lista = ObterListaPecasImpostosDaDevolucao(empresa, revenda, contato);

                foreach (PecaImpostoDevolucaoModel peca in lista)
                {
                    string SQL = "Select CODIGO_LIVROFISCAL from FAT_CODFISCAL_OPERACAO where EMPRESA = :Empresa and REVENDA = :Revenda and CODFISCAL_OPERACAO = :CodFiscalOperacao";
                    // Parameters are bound from the item's Empresa, Revenda and CodFiscalOperacao;
                    // a CFOP stored as null was read as 0.
                    string codigoLivroFiscal = base.DbContext.ObterScalar<string>(SQL, peca);
                    // An item whose CFOP has no book code (null or empty) is skipped rather than
                    // rejected.
                    if (!string.IsNullOrEmpty(codigoLivroFiscal))
                    {
                        switch (CNPUtils.Copy(codigoLivroFiscal, 0, 1)) // PRIMEIRO CARACTERE DA REFERÊNCIA
                        {
                            case "5":
                            case "6":
                            case "7":
                                break;
                            default:
                                throw new BeltaroException("[Erro 2233] Código fiscal da operação inválido. Aba Impostos da Devolução.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the customer has INF_SOLICITACAO_SERVICO 'S', the contact's FAT_DADO_ADICIONAL must
        /// hold a non-blank SOLICITACAO_SERVICO; any other flag value, or null, skips the check.
        /// </summary>
        public void ValidaSolicitacaoServico(int empresa, int revenda, long contato, int cliente)
        {
            var percisaNota = DbContext.ObterScalar<char?>("select INF_SOLICITACAO_SERVICO from FAT_CLIENTE where CLIENTE = :cliente", new { cliente });
            if (percisaNota == 'S')
            {
                var valorSolicitacao = DbContext
                    .ObterScalar<string>(@"select max(SOLICITACAO_SERVICO) from FAT_DADO_ADICIONAL where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato",
                    new { empresa, revenda, contato });
                if (string.IsNullOrWhiteSpace(valorSolicitacao))
                    throw new BeltaroException("Informe a Solicitação de Serviço pelo botão < Inf. Adicionais>, para enviar ao frente de caixa.");
            }
        }

        /// <summary>
        /// 0 CFO ENCONTRADO OU VALIDAÇÃO NÃO SE APLICA
        /// 1 NENHUM CFO ENCONTRADO E A NF DE ENTRADA DE TRANSFERÊNCIA É BLOQUEADA
        /// 2 NENHUM CFO ENCONTRADO MAS GERA NOTA E MANDA MENSAGEM NO FECHAMENTO
        /// </summary>
        public int ValidaCFOPEntradaTransf(int empresa,
            int revenda,
            int empresaDestino,
            int revendaDestino,
            int clienteDestino,
            int cliente,
            string tipoTransacao,
            long contato,
            int codigoTributacaoS,
            int indicadorPresenca,
            PecParametroTransferenciaModel dadosTransferencia)
        {
            // 0 is also the result when the check does not apply: transfer data missing, an entry
            // transaction type already configured, or no entry department set.
            int CodFiscalOperacao = 0;
            #region Validação Referência CFOP entrada de transferencia

            if (dadosTransferencia != null && string.IsNullOrEmpty(dadosTransferencia.TipoTransacaoEntTransferencia) && (dadosTransferencia.DepartamentoNFEntTransferencia ?? 0) > 0)
            {
                // The entry transaction type is derived for the destination revenda. When none is
                // found, the method returns 0 and no CFOP is looked up.
                var tipoTransacaoAux = FuncoesGerais.RetornaTipoTransacao(empresa, revenda, revendaDestino, tipoTransacao);
                if (!string.IsNullOrEmpty(tipoTransacaoAux))
                {
                    int codTribut = FuncoesGerais.RetornaCodTributacao(empresa, revenda, tipoTransacao, codigoTributacaoS, cliente);
                    // The lookup runs in the destination empresa and revenda, using the tax code
                    // as converted by RetornaCodTributacao and no fiscal position argument.
                    CodFiscalOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresaDestino, revendaDestino, GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(cliente), tipoTransacaoAux, clienteDestino, codTribut, "P", "", null, indicadorPresenca, null, null);
                    if (CodFiscalOperacao == -1)
                    {
                        // A missing CFOP returns 1 when the block flag is 'S' and 2 when it is
                        // null or 'N'. Any other flag value falls through to 0.
                        if ((dadosTransferencia.BloquearNFEntradaTransferencia ?? 'N') == 'S')
                        {
                            return 1;
                        }
                    }
                    if (CodFiscalOperacao == -1)
                    {
                        if ((dadosTransferencia.BloquearNFEntradaTransferencia ?? 'N') == 'N')
                        {
                            return 2;
                        }
                    }
                    return 0;
                }
            }
            return 0;

            #endregion Validação Referência CFOP entrada de transferencia
        }

        /// <summary>
        /// Reads every PEC_PECA_BALCAO row of the contact in ORDEM order. A null CFOP becomes 0, so
        /// the caller always gets a number to look up.
        /// </summary>
        public List<PecaImpostoDevolucaoModel> ObterListaPecasImpostosDaDevolucao(int empresa, int revenda, long contato)
        {
            const string SQL = @"select PPB.ATENDE_BALCAO AtendeBalcao, PPB.EMPRESA Empresa, PPB.REVENDA Revenda, 
                         PPB.ITEM_ESTOQUE ItemEstoque, PPB.ORDEM Ordem, COALESCE(PPB.CODFISCAL_OPERACAO, 0) CodFiscalOperacao
                         from PEC_PECA_BALCAO PPB where PPB.EMPRESA = :empresa and PPB.REVENDA = :revenda and PPB.ATENDE_BALCAO = :contato order by PPB.ORDEM";

            return base.DbContext.ObterLista<PecaImpostoDevolucaoModel>(SQL, new { empresa, revenda, contato });
        }

    }
}
