/*
 * Runs the server side of the entry-invoice screen. It deletes an invoice header and, after
 * confirmation, its items, NF-e event rows and XML import parameters. It also checks the origin
 * vehicle typed on an item against user permissions 483 and 484, works out which controls and
 * flags apply once a transaction type is chosen, and builds a multi-select list of service-order
 * parts to import. To ask for confirmation, the code throws an exception that carries a yes/no
 * dialog; the caller then repeats the call with the answer filled in. TipoTransacaoNotaExit hands
 * the department choice to BuscaDepTransacao. Each method creates its own module instances, except
 * the shared FatMovimentoCapaModulo.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        /// <summary>
        /// Deletion takes two calls when Cancelar is 'A': the first call, with no answer, throws a
        /// confirmation, and the second, with "S", removes the dependent rows before the header.
        /// 'E' and 'C' block deletion. Any other Cancelar value skips the dependent deletions and
        /// removes only the header.
        /// </summary>
        public void DeletaNotaEntrada(DeletaNotaEntradaRequest request)
        {
            var regMovCapaDados = this.FatMovimentoCapaModulo.ObterRegistroFatMovimentoCapa(request);

            // The accounting check runs before any question, so the user is never asked to confirm
            // a note that cannot be deleted. It matches on company, Revenda, operation and invoice
            // number.
            if (new CtbLancamentoModulo().ExisteDocumentoCtbLancamento(regMovCapaDados.Empresa, regMovCapaDados.Revenda, regMovCapaDados.Operacao, regMovCapaDados.NumeroNotaFiscal))
            {
                throw new BeltaroException("[Erro e2651] Atenção! Esta Nota Fiscal não pode ser excluída, pois já está consolidada na contabilidade");
            }

            // A pending cash-register record for this contact, transaction type and cash register
            // also stops the deletion before anything is changed.
            if (new FatFrenteCaixaModulo().ExisteContatoFrenteCaixaPendente(regMovCapaDados.Empresa, regMovCapaDados.Revenda, regMovCapaDados.Contato, regMovCapaDados.TipoTransacao, regMovCapaDados.Caixa))
            {
                throw new BeltaroException("[Erro 2639] Adiantamento possui saldo menor que o valor do pagamento.");
            }

            if(regMovCapaDados.Cancelar == 'A')
            {
                // A null or empty answer means the user has not yet been asked.
                if (string.IsNullOrEmpty(request.PerguntaExcluirNotaEItens))
                {
                    // Nothing has been changed at this point, so when the caller repeats the
                    // request with the answer, all the checks above run again from the start.
                    BeltaroDialogConfirmationModel retorno = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma Excluir esta Nota Fiscal e todos os seus itens?");
                    // Code 208 together with the dialog model signals a confirmation to the caller
                    // rather than a plain error.
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", retorno);
                }
                else
                {
                    // Only "S" goes ahead; any other non-empty answer cancels the whole operation.
                    if (request.PerguntaExcluirNotaEItens == "S")
                    {
                        // The contact's invoice-reference flag is set to 'N' before the invoice
                        // rows are removed. A null contact is passed as the default int value.
                        new CacContatoModulo().AlteraContatoRefereNF(regMovCapaDados.Empresa, regMovCapaDados.Revenda, regMovCapaDados.Contato.GetValueOrDefault(), 'N', null);
                        // Excluir Itens da Nota
                        new FatMovimentoItemModulo().ExcluiMovimentoItens(regMovCapaDados.Empresa, regMovCapaDados.Revenda,
                                                                            regMovCapaDados.NumeroNotaFiscal, regMovCapaDados.SerieNotaFiscal, regMovCapaDados.TipoTransacao, regMovCapaDados.Contador
                                                                            );
                        // Only event rows of type "210200" are removed. They use the same six-part
                        // key as the items: company, Revenda, number, series, transaction type and
                        // counter.
                        new FatNfeEventoModulo().ExcluiEventoItens(regMovCapaDados.Empresa, regMovCapaDados.Revenda,
                                                                            regMovCapaDados.NumeroNotaFiscal, regMovCapaDados.SerieNotaFiscal, regMovCapaDados.TipoTransacao, regMovCapaDados.Contador, "210200"
                                                                            );
                        // The XML import parameters are removed last among the dependent rows; the
                        // header itself is deleted after the Cancelar branches.
                        new FatParametrosImportacaoXmlModulo().ExcluiParametrosNota(regMovCapaDados.Empresa, regMovCapaDados.Revenda,
                                                                            regMovCapaDados.NumeroNotaFiscal, regMovCapaDados.SerieNotaFiscal, regMovCapaDados.TipoTransacao, regMovCapaDados.Contador
                                                                            );
                    }
                    else
                    {
                        // An answer other than "S" ends here without deleting anything.
                        throw new BeltaroException("Ação cancelada!");
                    }
                }
            }
            else if (regMovCapaDados.Cancelar == 'E')
            {
                // Notes marked 'E' are rejected here, so the header is not removed.
                throw new BeltaroException("Atenção!\r\nEste Item\nota Fiscal só podem ser excluidos utilizando a opção de exclusão de Notas Fiscais de Entrada!");
            }
            else if (regMovCapaDados.Cancelar == 'C')
            {
                // Notes marked 'C' can never be deleted through this method.
                throw new BeltaroException("Atenção!\r\nEsta Nota Fiscal não pode ser excluida do sistema!");
            }
            // Excluir Movimento Capa
            this.FatMovimentoCapaModulo.ExcluiRegistroFatMovimentoCapa(regMovCapaDados.Empresa, regMovCapaDados.Revenda,
                                                                        regMovCapaDados.NumeroNotaFiscal, regMovCapaDados.SerieNotaFiscal, regMovCapaDados.TipoTransacao, regMovCapaDados.Contador
                                                                       );
        }

        /// <summary>
        /// An empty origin-vehicle field skips every check. Otherwise, the vehicle must exist and
        /// must not have location "F". Users with both 483 and 484, or with neither, may pick any
        /// remaining vehicle. A user with only 483 cannot pick a vehicle located at "V", and a user
        /// with only 484 cannot pick one located at "E".
        /// </summary>
        public void VeiculoOrigemExit(VeiculoOrigemExitRequest request)
        {
            // Used only for the permission lookups below.
            FuncoesGerais cfg = new FuncoesGerais();

            if (!string.IsNullOrEmpty(request.VeiculoOrigemItem))
            {
                //busca local e situaçao do veiculo.
                var veiculo = new VeiVeiculoModulo().RetornaLocalicazaoVeiculo(request.Empresa, request.VeiculoOrigemItem);
                // A null result means the vehicle code was not found for this company.
                if (veiculo == null)
                {
                    throw new BeltaroException("Favor informar um veículo existente no cadastro");
                }
                //funçao 483:usuario com essa funçao só pode informar veiculo em estoque.
                //funçao 484: usuario com essa função só pode informar veiculo vendido
                //se o usuario tem 483 e não tem 484e o veiculo esta vendido (V)
                //e o usuario tem 484 e não tem 483 e o veiculo esta em estoque

                if (veiculo.Localizacao == "F")
                    throw new BeltaroException("Veículo com situação Indisponível. Favor informar outro veículo!");

                // função 483 e 484 são IN contrárias, logo se usuario tiver liberado as duas funçoes ele pode informar qualquer
                // e não é feito validação.
                if (!cfg.PermissaoFuncao(request.Usuario, 483) || !cfg.PermissaoFuncao(request.Usuario, 484))
                {
                    // Example: a user with 483 but not 484 who picks a vehicle at "V" is rejected
                    // here; the same user picking a vehicle at "E" passes.
                    if (cfg.PermissaoFuncao(request.Usuario, 483) && veiculo.Localizacao == "V")
                    {
                        throw new BeltaroException("Usuário com permissão na função 483, poderá informar somente veiculo em estoque");
                    }
                    else if (cfg.PermissaoFuncao(request.Usuario, 484) && veiculo.Localizacao == "E")
                    {
                        throw new BeltaroException("Usuário com permissão na função 484, poderá informar somente veiculo vendido");
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the flags the screen already holds, then overrides them from the
        /// transaction-type setup and the parts parameters. Every flag is recomputed each time the
        /// transaction type changes.
        /// </summary>
        public TipoTransacaoNotaExitResult TipoTransacaoNotaExit(TipoTransacaoNotaExitRequest request)
        {
            TipoTransacaoNotaExitResult retorno = new TipoTransacaoNotaExitResult();

            // Parametrização de Peças
            var paramPecas = new PecParametroModulo().ObterRegistroPecParametro(request.Empresa, request.Revenda);

            // This list is read only to decide whether the import buttons may be enabled. A null
            // invoice number or counter is sent as 0.
            var existeItens = new FatMovimentoItemModulo().ItensEntradaSimplificado(request.Empresa, request.Revenda, request.NumeroNotaFiscal.GetValueOrDefault(0)
                                                                                                                          , request.SerieNotaFiscal, request.TipoTransacao, request.Contador.GetValueOrDefault(0)
                                                                                                                      );

            var parametroTransacao = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(request.TipoTransacao);

            FuncoesGerais cfg = new FuncoesGerais();

            // An unknown transaction type stops the screen before any flag is set.
            if (parametroTransacao == null)
            {
                throw new BeltaroException(@"Para uma transação ser exibida nesta tela é necessário que em seu cadastro em: [Faturamento - Cadastros - Tipos de Transação]. \r\n
           Esteja com o [Tipo = Entrada] e [Subtipo = Normal] e [Utilização = Peças]. \r\n
           \r\n
           Caso o subtipo seja Devolução, o usuário precisa ter a função 362 em seu cadastro em: [Configuração - Cadastros - Menus/Usuários - Usuários e Permissões].");
            }

            // The current screen values are copied first, so they survive unchanged for
            // transaction types other than 'E'.
            retorno.NotaOrdem = request.NotaOrdem;
            retorno.NfSemrateio = request.NfSemrateio;
            retorno.SomaIcmsRetido = request.SomaIcmsRetido;
            retorno.SomaIcmretCusto = request.SomaIcmretCusto;
            retorno.CkbUsaRateioFrete = request.CkbUsaRateioFrete;

            // The vehicle-origin group is enabled only when the type requires a vehicle code and
            // the user holds both 483 and 484; otherwise it keeps the result's default.
            if (parametroTransacao.CodVeiculoObrigatorio == 'S' && cfg.PermissaoFuncao(request.Usuario, 483) && cfg.PermissaoFuncao(request.Usuario, 484))
            {
                retorno.GrupoBoxVeiculoOrigemItemEnabled = true;
            }

            // A missing setting falls back to 'N'.
            retorno.EntradaIndustrializacao = parametroTransacao.EntradaIndustrializacao.GetValueOrDefault('N');
            if (parametroTransacao.SomaIcmsNormalCusto != null)
            {
                retorno.SomaIcmsNormalCusto = parametroTransacao.SomaIcmsNormalCusto;
            }
            else
            {
                // A null setting is shown as 'N'.
                retorno.SomaIcmsNormalCusto = 'N';
            }

            // Configurações da verificação da nota
            if (parametroTransacao.MarcarItensConfere != null)
            {
                // A null setting also ends up as 'N', through the else branch below.
                retorno.CkbConferencia = parametroTransacao.MarcarItensConfere.GetValueOrDefault('N');
            }
            else
            {
                retorno.CkbConferencia = 'N';
            }
            // This control is always enabled, whatever the transaction type.
            retorno.CkbNfRefNotaCancelEnabled = true;

            // Setando informações do departamento
            var depTransacao = this.BuscaDepTransacao(request.TipoTransacao, request.Departamento);
            // BuscaDepTransacao reads the transaction type again and decides both the department
            // value and whether it stays editable.
            retorno.Departamento = depTransacao.Departamento;
            retorno.DepartamentoEnabled = depTransacao.DepartamentoEnabled;

            // For entry types, the freight-apportionment box follows BloouearNfSemrateio. With
            // 'S', the box and NotaOrdem become 'S' and NfSemrateio keeps the request value. With
            // any other value, the box, NfSemrateio and NotaOrdem all become 'N'.
            if (parametroTransacao.Tipo == 'E')
            {
                if (parametroTransacao.BloouearNfSemrateio == 'S')
                    retorno.CkbUsaRateioFrete = 'S';
                else
                    retorno.CkbUsaRateioFrete = 'N';

                if (retorno.CkbUsaRateioFrete == 'S')
                    retorno.NotaOrdem = 'S';
                else
                {
                    retorno.NfSemrateio = 'N';
                    retorno.NotaOrdem = 'N';
                }

                // The retained-ICMS total flag follows the type setting; anything other than 'S'
                // becomes 'N'.
                if (parametroTransacao.AutoSomaIcmsTotNota == 'S')
                    retorno.SomaIcmsRetido = 'S';
                else
                    retorno.SomaIcmsRetido = 'N';

                // The retained-ICMS cost flag works the same way: only 'S' keeps it on.
                if (parametroTransacao.AutoSomaIcmsCustoMedio == 'S')
                    retorno.SomaIcmretCusto = 'S';
                else
                    retorno.SomaIcmretCusto = 'N';
            }

            // Both controls start enabled, and the rules below may switch them off.
            retorno.NavManutencaoEnabled = true;
            retorno.BtnImportaDadosNfeEnabled = true;

            // When the parts parameter TransfSomenteImportacao is 'S', subtypes 'T' and 'R' lose
            // the NF-e import button.
            if (paramPecas.TransfSomenteImportacao == 'S')
            {
                if (parametroTransacao.SubtipoTransacao == 'T'
                    ||
                    parametroTransacao.SubtipoTransacao == 'R'
                    )
                {
                    retorno.BtnImportaDadosNfeEnabled = false;
                }
            }

            // The import button is switched on only while the note has no items: for entry
            // subtypes 'T' and 'R', and for 'D'. In every other case it keeps the result's
            // default.
            if (parametroTransacao.Tipo == 'E')
            {
                if (parametroTransacao.SubtipoTransacao == 'T'
                    ||
                    parametroTransacao.SubtipoTransacao == 'R'
                   )
                {
                    // Once any item is saved, importing again is not offered.
                    if (existeItens.Count == 0)
                    {
                        retorno.BtnImportarEnabled = true;
                    }
                }

                // A 'D' note with no items may import or read a service order.
                if (parametroTransacao.SubtipoTransacao == 'D' && existeItens.Count == 0)
                {
                    if (existeItens.Count == 0)
                    {
                        retorno.BtnImportarEnabled = true;
                        retorno.BtnLerOSEnabled = true;

                        if (paramPecas.ObrigarNforigem == 'S')
                        {
                            // When ObrigarNforigem is 'S', maintenance navigation is turned off,
                            // so the items have to come from an import.
                            retorno.NavManutencaoEnabled = false;
                        }
                    }
                }
            }

            // The caller receives flags for every control, including those left at their defaults.
            return retorno;
        }

        /// <summary>
        /// Lists the parts of a service order that were sent out and not yet returned, so they can
        /// be imported into an invoice with no items. The checks run in this order: the note exists
        /// and has no items, supplier (Cliente) and department are filled, the order exists with a
        /// number above 0 and a situation of 1 or less, the attendance type is 'E', and the order
        /// has at least one part item.
        /// </summary>
        public SelRegistro LerOsNotaSelRegistro(LerOsNotaSelRegistroRequest request)
        {
            var regMovCapa = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(request);

            // The items are read before the null check on the note.
            var existeItens = new FatMovimentoItemModulo().ItensEntradaSimplificado(request.Empresa, request.Revenda
                                                                                                    , request.NumeroNotaFiscal, request.SerieNotaFiscal
                                                                                                    , request.TipoTransacao, request.Contador
                                                                                    );

            if(regMovCapa == null)
            {
                throw new BeltaroException(@"Nenhuma nota encontrada!");
            }

            if (existeItens.Count > 0)
            {
                throw new BeltaroException("Já existem itens gravados na nota fiscal. \r\n Não é possível importar da O.S..");
            }

            if (regMovCapa.Cliente == null)
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Fornecedor"));
            }

            if (regMovCapa.Departamento == null)
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Departamento"));
            }

            var verificaOS = new OfiOrdemServicoModulo().RetornaSituacaoOrdemServico(request.Empresa, request.Revenda, request.NroOS);
            // A missing order or one numbered 0 or below counts as not found.
            if (verificaOS == null || verificaOS.NroOs <= 0)
            {
                throw new BeltaroException("O.S. não encontrada.");
            }

            // Situations 0 and 1 pass; any higher value is rejected.
            if (verificaOS.SituacaoOs > 1)
            {
                throw new BeltaroException("O.S. cancelada ou já encerrada.");
            }

            if (new OfiAtendimentoModulo().RetornaTipoAtendimentoOs(request.Empresa, request.Revenda, request.NroOS.Value)
                != 'E')
            {
                throw new BeltaroException("O.S. não é atendimento externo.");
            }

            // A total of 0 means no parts were sent out under this order.
            if (new OfiPecaOSModulo().RetornaTotalItensNroOS(request.Empresa, request.Revenda, request.NroOS.Value) <= 0)
            {
                throw new BeltaroException("O.S. não possui itens enviados para terceiros.");
            }

            // SQL
            string sql = $@"Select OPO.NRO_LANCAMENTO, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE,
                          OPO.QUANTIDADE, OPO.VAL_UNITARIO, FMC.NUMERO_NOTA_FISCAL
                     from OFI_PECA_OS OPO, PEC_ITEM_ESTOQUE PIE, FAT_MOVIMENTO_CAPA FMC
                    where OPO.EMPRESA = {request.Empresa}
                      and OPO.REVENDA = {request.Revenda}
                      and OPO.NRO_OS  = {request.NroOS}
                      and OPO.CONTATO_NF_RETORNO is null
                      and PIE.EMPRESA = OPO.EMPRESA
                      and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE
                      and FMC.EMPRESA = OPO.EMPRESA
                      and FMC.REVENDA = OPO.REVENDA
                      and FMC.CONTATO = OPO.CONTATO_NF_REMESSA
                    order by OPO.NRO_LANCAMENTO";

            // The query lists only parts with no return contact. Each row is joined to its
            // stock-item description and to the invoice whose contact matches the remittance
            // contact, ordered by launch number.
            var esVerificaPedido = new SelRegistro();
            esVerificaPedido.fChaveTipoString = false;
            esVerificaPedido.fCampoChave = "Revenda";
            esVerificaPedido.fCampoDescricao = "Nome Fantasia";
            esVerificaPedido.fSeparadorCampo = ".";
            esVerificaPedido.fSeparadorRegistro = ",";
            esVerificaPedido.fCommandText = sql;
            esVerificaPedido.Colunas = new String[] { "Revenda", "Nome Fantasia" };
            esVerificaPedido.fIndice = 0;
            // Several rows may be chosen; the selection already made comes from the request.
            esVerificaPedido.fMultiplaEscolha = true;
            esVerificaPedido.fSelecionados = request.Selecionados;
            // execute is called before returning, so the caller gets the object after its command
            // text has run.
            esVerificaPedido.execute();

            return esVerificaPedido;
        }

        /// <summary>
        /// The transaction's DepartamentoPecas, when set, replaces the department passed in, and
        /// the field is locked whenever a department results. Example: passed 5 with a setting of
        /// 12 gives 12, locked; passed 5 with no setting gives 5, locked; passed null with no
        /// setting gives null, editable.
        /// </summary>
        public BuscaDepTransacaoResult BuscaDepTransacao(string tipoTransacao, int? departamento)
        {
            BuscaDepTransacaoResult retorno = new BuscaDepTransacaoResult();

            // Busca F8 de Transacao
            var parametroTransacao = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(tipoTransacao);

            // Setando informações do departamento
            retorno.Departamento = departamento;
            if (parametroTransacao.DepartamentoPecas != null)
            {
                retorno.Departamento = parametroTransacao.DepartamentoPecas;
            }
            // Once a department is known, the user cannot change it on screen.
            if (retorno.Departamento != null)
            {
                retorno.DepartamentoEnabled = false;
            }
            else
            {
                retorno.DepartamentoEnabled = true;
            }

            return retorno;
        }
    }
}
