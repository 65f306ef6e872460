/*
 * Prepares a part-selection session for a calling screen, checks who may use it, and exposes the
 * tax and discount checks that the selection relies on. PreparaSelecao is the entry point. It
 * first validates the origin data and the company and branch through VerificaDadosOrigemValidos,
 * applies the origin's simulation and edit rules, and blocks service types marked for blocking.
 * Only then does it create the selection and return its index. Business refusals are raised as
 * BeltaroException carrying one of the class status codes, so the caller can tell a warning from a
 * front-end inconsistency. The remaining helpers read stock, client and tax rows through
 * DbContext, optionally inside the caller's transaction.
 */
using Dapper;
using MelveLin.DTO;
using MelveLin.DTO.Enums.Financeiro;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.DTO.Models.Peca;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.DTO.Results.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Security.Claims;
using System.Text.Json;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Faz a seleção de peças de pai que deseja abrir para selecionar
    /// Reaproveitado do projeto BLL, na hora de fazer a porta do modulo, não foi colocado o pai de todos os modulos que é o PecasBaseModulo, pois assim então as linhas de seleção dos itens que 
    /// estão em outro projeto e reaproveitados no Peças
    /// </summary>
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        #region Construtor
        /// <summary>
        /// Only the constructor with optional parameters assigns these two dependencies; an
        /// instance built with the parameterless or the single-context constructor leaves both
        /// null.
        /// </summary>
        private readonly MelveLin.DTO.Interfaces.IBeltaroPromoMotorModulo beltaroPromoMotor;
        private readonly MelveLin.DTO.Interfaces.IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo;

        /// <summary>
        /// Status codes carried by BeltaroException so the caller can tell a business warning (412)
        /// from a confirmation request (208) and from inconsistent input sent by the front end
        /// (503).
        /// </summary>
        public const int CodigoStatusWarning = 412;
        public const int CodigoStatusConfirmationRequired = 208;
        public const int CodigoErroDoFront = 503;
        /// <summary>
        /// The cast to IMelveLinDbContext makes this call bind to the single-argument constructor
        /// rather than the overload with optional parameters, so no base context is passed.
        /// </summary>
        public SelPecaPaiSelectionModulo() : this((IMelveLinDbContext)null)
        {
        }

        /// <summary>
        /// Field initializers run for every construction path, so each instance gets its own module
        /// objects here; none of them receives the DbContext given to the constructor.
        /// </summary>
        private readonly NorvinoPromoPecaModulo norvinoPromoPecaModulo = new NorvinoPromoPecaModulo();
        private readonly PecParametrosDMSModulo pecParametroModulo = new PecParametrosDMSModulo();
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo = new OfiSolicitacaoModulo();

        public SelPecaPaiSelectionModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public SelPecaPaiSelectionModulo(
            MelveLin.DTO.Interfaces.IBeltaroPromoMotorModulo beltaroPromoMotor = null,
            MelveLin.DTO.Interfaces.IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo = null,
            IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            this.beltaroPromoMotor = beltaroPromoMotor;
            this.beltaroPromoMotorAlteraOpcaoModulo = beltaroPromoMotorAlteraOpcaoModulo;
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Faz toda a preparação para criação do candidato na seleção de pai, guardando o que foi passado por parâmetro e retornando a mensagem de sucesso ou de erro
        /// </summary>
        /// <param name="dadosOrigem">É o configurador da origem e dos parâmetros de seleção informados pela tela que usa a seleção</param>
        /// <param name="dataProcessamento">Data do processamento</param>
        /// <param name="atendimentoSimulado">Atendimento simulado</param>
        /// <param name="dbTransaction">Transação aberta pela aplicação</param>
        public SelPecaPaiVerificaStatusSelecao PreparaSelecao(SelPecaPaiConfiguraOrigemModel dadosOrigem, DateTime? dataProcessamento, bool atendimentoSimulado, int? usuarioAprovador, int? numeroOrdemSimulacao, DbTransaction dbTransaction = null)
        {
            // This module is the only one here built with the instance's DbContext, so the
            // service-type lookup uses the same context as the rest of the class.
            OfiTipoServicoModulo ofiTipoServicoModulo = new OfiTipoServicoModulo(DbContext);

            // Validation runs first, so a mismatched company or branch, a missing company or
            // branch, or a denied transaction type stops the flow before any origin rules are
            // evaluated.
            VerificaDadosOrigemValidos(dadosOrigem);
            SelPecaPaiVerificaStatusSelecao resultado = new SelPecaPaiVerificaStatusSelecao();
            // Selecionado is set optimistically; any refusal below is reported by throwing, not by
            // clearing this flag.
            resultado.Selecionado = true;

            if (atendimentoSimulado)
            {
                // A simulated service only needs the origin to allow simulation; it skips the
                // regular selection permission check.
                SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).VerificaSePermiteSimulacaoDeItens();
            }
            else
            {
                SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).VerificaSePermiteSelecaoDeItens(false);
                // Outside simulation, any simulation order number is discarded so that the edit
                // check and CriaSelecao below both receive null for it.
                if (numeroOrdemSimulacao != null)
                    numeroOrdemSimulacao = null;
            }

            SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).VerificaValoresValidosNosParametros(dadosOrigem.parametrosSelecao);
            // A missing solicitation falls back to an empty result, and a null contact is sent as
            // 0, so the service-type lookup below never dereferences null.
            SolicitacaoDataResult solicitacao = (ofiSolicitacaoModulo.ObterDadosSolicitacaoOrdemServicoInclusaoServico(dadosOrigem.parametrosSelecao.Empresa, dadosOrigem.parametrosSelecao.Revenda, dadosOrigem.parametrosSelecao.Contato ?? 0, null)) ?? new SolicitacaoDataResult();

            OfiTipoServicoModel tipoServico = new OfiTipoServicoModel();
            // The service type is looked up only for a real service whose origin code is not 32;
            // otherwise the freshly created empty model is kept.
            if (!atendimentoSimulado && dadosOrigem.configuracaoOrigem.CodigoOrigem != 32)
            {
                tipoServico = ofiTipoServicoModulo.GetOfiTipoServico(dadosOrigem.parametrosSelecao.Empresa, dadosOrigem.parametrosSelecao.Revenda, solicitacao?.TipoServico, dbTransaction);
            }

            // When the lookup returns null, the default "N" stays and parts are not blocked; only
            // the exact value "S" blocks, and any other value, including null, lets the flow
            // continue.
            string bloquearPeca = "N";
            if (tipoServico != null)
                bloquearPeca = tipoServico.BloquearPeca;
            //verificação de BloquearPeca Serviço = S
            if (bloquearPeca == "S")
            {
                throw new BeltaroException("Tipo de serviço está bloqueado para incluir peças.\r\nConforme marcação do parâmetro: [Bloquear Peças em Solicitações] em [Oficina - Cadastros - Tipo de Serviço]", null, CodigoStatusWarning);
            }

            // The origin decides whether the existing selection may be edited and may return a
            // message the user has to confirm before proceeding.
            resultado.MensagemConfirmacao = SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).VerificaSePermiteEditarSelecao(this, dadosOrigem.parametrosSelecao, atendimentoSimulado, usuarioAprovador, numeroOrdemSimulacao);

            // This specific message is moved from confirmation to alert, so the caller shows it as
            // information instead of asking the user to confirm.
            if (resultado.MensagemConfirmacao == "Para venda a prazo, consulte o departamento financeiro")
            {
                resultado.MensagemConfirmacao = null;
                resultado.MensagemAlerta = "Para venda a prazo, consulte o departamento financeiro";
            }

            // The selection is created only after every check above has passed, and its index is
            // what the caller uses to refer to it later.
            resultado.IndiceSelecao = this.CriaSelecao(dadosOrigem, dataProcessamento, atendimentoSimulado, numeroOrdemSimulacao, dbTransaction);

            return resultado;
        }
        /// <summary>
        /// Delegates to the origin configuration to tell whether this origin is an Autoshop
        /// service.
        /// </summary>
        public bool TestaOrigemAtendimentoAutoshop(SelPecaPaiConfiguraOrigemModel dadosOrigem)
        {
            return SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).AtendimentoAutoshop();
        }
        /// <summary>
        /// Lists the selected parts of one order for the given origin, ordered by item counter.
        /// Rows with ITEM 0 are excluded. Because the image table is inner-joined, only parts that
        /// have a linked photo are returned.
        /// </summary>
        private IEnumerable<SelPecaPaiSelectionModel> RetornaListaPecaSelecionadaAuto(IdentificadorBaseAtendimentoModel configuracaoOrigem, int numeroDeOrdem)
        {
            string sql = @"SELECT
                            PEC.EMPRESA EMPRESA, 
                            PEC.REVENDA REVENDA, 
                            PEC.ORIGEM ORIGEM, 
                            PEC.ORDEM ORDEM, 
                            PEC.ITEM CONTADORITEM,
                            PEC.ITEM_ESTOQUE ITEMESTOQUE,
                            PEC.QUANTIDADE QUANTIDADE,
                            PEC.ORDEM_COMPRA_CLIENTE ORDEMCOMPRACLIENTE,
                            PEC.COD_ITEM_PEDIDO_COMPRA CODIGOITEMPEDIDOCOMPRA,
                            PEC.ITEM_ESTOQUE_PUB ITEMESTOQUEPUBLICO,
                            PEC.DES_ITEM_ESTOQUE DESCRICAOITEMESTOQUE,
                            PEC.LOCACAO LOCALIZACAO,
                            PEC.ITEM_ESTOQUE_PUB_PAF ITEMESTOQUEPAF,
                            PEC.VALOR_UNITARIO VALORUNITARIO,
                            PEC.VALOR_DESCONTO DESCONTO,
                            PEC.VALOR_TOTAL VALORTOTAL,
                            PEC.PCT_DESCONTO PERCENTUALDESCONTO,
                            PEC.QTD_DISPONIVEL QUANTIDADEDISPONIVEL,
                            PEC.QTD_PERTENCE_TERCEIROS QUANTIDADEPERTENCETERCEIROS,
                            PEC.VALOR_IPI VALORIPI,
                            PEC.VALOR_ICMS VALORICMS,
                            PEC.VALOR_PIS_COFINS VALORPISCOFINS,
                            PEC.VALOR_ICMS_RETIDO VALORICMSRETIDO,
                            PEC.VALOR_ICMS_COMO_DESCONTO VALORICMSCOMODESCONTO,
                            PEC.VALOR_RENTABILIDADE RENTABILIDADE,
                            PEC.LOTE_ECONOMICO LOTEECONOMICO,
                            PEC.FORNECEDOR FORNECEDOR,
                            PEC.NRO_SOLICITACAO NROSOLICITACAO,
                            IMG.IMAGEM IMAGEM
                        FROM PEC_PECA_SELECAO PEC
                        LEFT JOIN PEC_FOTO_PECA PFP ON(PFP.ITEM_ESTOQUE_PUB = PEC.ITEM_ESTOQUE_PUB)
                        INNER JOIN PEC_FOTO_IMAGEM IMG ON(IMG.ID_FOTO = PFP.ID_FOTO)
                        WHERE
                            PEC.EMPRESA = :empresa
                            AND PEC.REVENDA = :revenda
                            AND PEC.ORIGEM = :codigoOrigem
                            AND PEC.ORDEM = :numeroDeOrdem
                            AND PEC.ITEM > 0 ORDER BY PEC.ITEM";

            // The anonymous object's property names must match the :empresa, :revenda,
            // :codigoOrigem and :numeroDeOrdem bind names in the SQL text.
            return DbContext.ObterLista<SelPecaPaiSelectionModel>(sql,
                new
                {
                    empresa = configuracaoOrigem.Empresa,
                    revenda = configuracaoOrigem.Revenda,
                    codigoOrigem = configuracaoOrigem.CodigoOrigem,
                    numeroDeOrdem
                });
        }

        /// <summary>
        /// Tem como finalidade testar valores obrigatórios para o funcionamento da busca da peça
        /// </summary>
        private void VerificaDadosOrigemValidos(SelPecaPaiConfiguraOrigemModel dadosOrigem)
        {
            #region Valores divergentes informados pelo front
            // Company and branch arrive twice, in the origin configuration and in the selection
            // parameters; any difference is treated as a front-end inconsistency and raised with
            // status 503.
            if (dadosOrigem.configuracaoOrigem.Empresa != dadosOrigem.parametrosSelecao.Empresa)
                throw new BeltaroException("Parâmetros divergentes informados: configuracaoOrigem.Empresa e parametrosSelecao.Empresa devem ser iguais", "", null, CodigoErroDoFront);
            if (dadosOrigem.configuracaoOrigem.Revenda != dadosOrigem.parametrosSelecao.Revenda)
                throw new BeltaroException("Parâmetros divergentes informados: configuracaoOrigem.Revenda e parametrosSelecao.Revenda devem ser iguais", "", null, CodigoErroDoFront);
            #endregion

            #region Verifica se a empresa e revenda existem na base de dados

            // The company check comes before the branch check, so an unknown company is reported
            // as such rather than as a branch missing from that company.
            string sql = $"SELECT count(*) FROM GER_EMPRESA WHERE EMPRESA = {dadosOrigem.configuracaoOrigem.Empresa}";
            int existsEmpresa = Conexao.GetInstance().GetScalar<int>(sql, null);
            if (existsEmpresa == 0)
            {
                throw new BeltaroException($"Empresa {dadosOrigem.configuracaoOrigem.Empresa} não existe na base de dados", "", null, CodigoStatusWarning);
            }

            sql = $"SELECT count(*) FROM GER_REVENDA WHERE EMPRESA = {dadosOrigem.configuracaoOrigem.Empresa} AND REVENDA = {dadosOrigem.configuracaoOrigem.Revenda}";
            int existsRevenda = Conexao.GetInstance().GetScalar<int>(sql, null);
            if (existsRevenda == 0)
            {
                throw new BeltaroException($"Revenda {dadosOrigem.configuracaoOrigem.Revenda} não existe vinculada à Empresa {dadosOrigem.configuracaoOrigem.Empresa}", "", null, CodigoStatusWarning);
            }
            #endregion

            // Only origin code 32 requires the user's permitted transaction types to be checked;
            // as in PreparaSelecao, a null contact is passed as 0.
            if (dadosOrigem.configuracaoOrigem.CodigoOrigem == 32)
            {
                this.ValidaTipoTransacao(dadosOrigem.configuracaoOrigem.Empresa,
                                        dadosOrigem.configuracaoOrigem.Revenda,
                                        dadosOrigem.configuracaoOrigem.Usuario,
                                        dadosOrigem.parametrosSelecao.Contato ?? 0);
            }
        }

        /// <summary>
        /// Throws a 412 warning when the user may not use the transaction type configured for this
        /// company, branch and contact. When no permission record comes back, every type is
        /// allowed.
        /// </summary>
        public void ValidaTipoTransacao(int empresa, int revenda, int usuario, long contato)
        {
            string tipotransacao = new PecParametroModulo().GetTipoTransacao(empresa, revenda, contato);
            var grupoUsuario = new UsuariosModulo().TransacoesPermitidasGrupoUsuario(usuario);

            bool tipotransacaoOk = false;
            if (grupoUsuario != null)
            {
                // The user's own list takes precedence. If it is non-null, the group list is never
                // consulted, so an empty user list denies everything. For example, a user list
                // ["A"] denies type "B" even when the group allows "B".
                if (grupoUsuario.TipoTransacaoUsuario != null)
                {
                    foreach (string item in grupoUsuario.TipoTransacaoUsuario)
                    {
                        if (item == tipotransacao)
                            tipotransacaoOk = true;
                    }
                }
                else if (grupoUsuario.TipoTransacaoGrupo != null)
                {
                    foreach (string item in grupoUsuario.TipoTransacaoGrupo)
                    {
                        if (item == tipotransacao)
                            tipotransacaoOk = true;
                    }
                }
            }
            else
            {
                // With no permission data returned for the user, nothing restricts the transaction
                // and the check passes.
                tipotransacaoOk = true;
            }

            // Reached with false when the matching list exists but lacks the type, or when both
            // lists are null.
            if (!tipotransacaoOk)
            {
                throw new BeltaroException(@"Você não possui permissão para utilizar esta transação [" + tipotransacao + @"]. 
                                           Verifique as permissões do usuário em: [Configurações - Cadastros - Menus / Usuários - Usuários e Permissões] no campo [Transações permitidas para emitir notas fiscais].",
                                                "", null, CodigoStatusWarning);
            }
        }
        /// <summary>
        /// Returns true when no category filter is given, or when the stock item's CATEGORIA equals
        /// the filter. For example, filter 5 against an item in category 7 gives false.
        /// </summary>
        private bool CalculaStPeca(int empresa, int itemEstoque, int? categoriaPecaSubstituicaoTributaria, DbTransaction dbTransaction = null)
        {
            if (categoriaPecaSubstituicaoTributaria != null)
            {
                var i = categoriaPecaSubstituicaoTributaria;
                var categoria = DbContext.ExecuteScalar<int>(
                    $@"SELECT CATEGORIA FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :empresa AND ITEM_ESTOQUE = :itemEstoque ",
                    parameters: new
                    {
                        empresa,
                        itemEstoque,
                    }, transaction: dbTransaction);

                if (i != categoria) return false;
            }
            return true;
        }
        /// <summary>
        /// Decides whether the withheld ICMS field applies to a client. It applies when the
        /// calculation base is not 'N' and the client has a state registration, or when the
        /// consumer is classified 'F'. Otherwise it falls back to the client's
        /// CALCULA_ICMRET_VENDA_DE flag.
        /// </summary>
        private bool CampoICMSRetido(char baseCalculoIcmsRetido, int cliente, DbTransaction dbTransaction = null)
        {
            bool result = false;
            string sqlInsc = @"select INSCRICAO_ESTADUAL from FAT_PESSOA_JURIDICA where CLIENTE = :cliente ";
            string inscricaoEstadual = DbContext.ExecuteScalar<string>(sqlInsc, new { cliente }, dbTransaction);
            // A client with no legal-entity row, or with an empty registration, is handled exactly
            // like one registered as "ISENTO".
            if (string.IsNullOrEmpty(inscricaoEstadual))
            {
                inscricaoEstadual = "ISENTO";
            }

            if ((baseCalculoIcmsRetido != 'N' && inscricaoEstadual != "ISENTO") ||
                (this.ConsumidorPessoaFisicaJuridica(cliente, dbTransaction) == 'F'))
            {
                result = true;
            }

            // The client flag is read only when the first rule did not already decide true.
            if (result == false)
            {
                if (CalculaICMRetVendaDE(cliente) == 'S')
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// COALESCE makes a null flag read as 'N', so only an explicit 'S' on the client row counts
        /// as enabled.
        /// </summary>
        private char CalculaICMRetVendaDE(int cliente, DbTransaction transaction = null)
        {
            const string sql = @"SELECT COALESCE(CALCULA_ICMRET_VENDA_DE, 'N') FROM FAT_CLIENTE fc WHERE CLIENTE = :cliente ";

            var calcula_ICMRET_Venda_DE = DbContext.ExecuteScalar<char>(sql, new
            {
                cliente
            }, transaction);

            return calcula_ICMRET_Venda_DE;
        }

        /// <summary>
        /// Returns true only when the client's CALCULA_ICMRET_VENDA_DE flag is 'S', the item has a
        /// positive substitution margin, and a positive average stock value without withheld ICMS
        /// can be derived.
        /// </summary>
        private bool ObterCalculaSTOPPeca(int empresa, int revenda, int itemEstoque, char baseCalculoIcmsRetido, int cliente, DbTransaction transaction = null)
        {
            bool resultado = false;

            double valorMedioSemIcmsRetido = 0;
            string campoPctMargemLucro = "PIR.PCT_MARGEM_LUCRO";
            // Base 'V' reads the margin from the branch item row; any other base reads it from the
            // item's category. Only one of these two fixed column names is ever concatenated into
            // the SQL.
            if (baseCalculoIcmsRetido != 'V')
            {
                campoPctMargemLucro = "PC.PCT_MARGEM_LUCRO";
            }

            string sql = @"SELECT PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                PIE.CATEGORIA,
                                COALESCE(GCT.SUBSTITUICAO, 'N') Substituicao,
                                COALESCE(" + campoPctMargemLucro + @",0) PctMargemLucro,
                                COALESCE(PIR.BASE_ICMS_RETIDO,0) BaseIcmsRetido,
                                COALESCE(PIR.QTD_CONTABIL,0) QtdContabil,
                                COALESCE(PIR.VAL_ESTOQUE_SEM_ICMSRET,0) ValEstoqueSemIcmsret
                           FROM PEC_ITEM_ESTOQUE PIE
                          INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA AND PIR.REVENDA = :revenda AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                          INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA AND PC.CATEGORIA = PIE.CATEGORIA)
                           LEFT JOIN GER_CODIGO_TRIBUTACAO GCT ON (GCT.EMPRESA = PIE.EMPRESA AND GCT.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)
                          WHERE PIE.EMPRESA = :empresa
                            AND PIE.ITEM_ESTOQUE = :itemEstoque ";

            // When no row matches, for example an item without a branch or category row, an empty
            // model is used, so the checks below run on its default values.
            CalculaSTOPPecaModel item = DbContext.Obter<CalculaSTOPPecaModel>(sql, new
            {
                empresa,
                revenda,
                itemEstoque
            }, transaction) ?? new CalculaSTOPPecaModel();

            // A margin only counts when the tax code marks substitution 'S'; a missing tax code
            // row reads as 'N' through COALESCE, and the margin is zeroed.
            if (item.Substituicao != 'S' || item.PctMargemLucro.IsEqual(0))
                item.PctMargemLucro = 0;

            // Both values must be positive, which also prevents dividing by zero. For example, a
            // value of 150 over a quantity of 3 averages 50 before rounding with RoundToCNP.
            if (item.ValEstoqueSemIcmsret > 0 && item.QtdContabil > 0)
            {
                valorMedioSemIcmsRetido = CNPUtils.RoundToCNP((item.ValEstoqueSemIcmsret / item.QtdContabil), -2);
            }

            // The flag is read inside the same transaction as the item query.
            if (CalculaICMRetVendaDE(cliente, transaction) == 'S')
            {
                if (item.PctMargemLucro > 0 && valorMedioSemIcmsRetido > 0)
                {
                    resultado = true;
                }
            }

            return resultado;
        }

        /// <summary>
        /// Compares the discount in use with the item's maximum allowed discount. It returns true
        /// and fills detalhesDesconto.Mensagem when the maximum is exceeded, and throws instead
        /// when travaTela is true.
        /// </summary>
        public bool TrataDescontoMaximoPemitido(SelPecaPaiInsereNaSelecaoModel dadosOperacao, double? percentualDescontoDesejado = 0, bool travaTela = true)
        {
            double descontoMaximoPermitido = new PecItemEstoqueModulo().BuscaPercentualDescontoMaximoPermitido(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa, dadosOperacao.dadosDoItem.ItemEstoque);
            // The desired percentage is used only when the screen is not locked and it is greater
            // than zero; a null or zero value falls back to the operation's own
            // descontoPercentual.
            var percentualDescontoAplicado = (travaTela == false && percentualDescontoDesejado > 0) ? percentualDescontoDesejado : dadosOperacao.detalhesDesconto.descontoPercentual;
            // A maximum of 0 means no limit is registered, so any discount passes. For example, a
            // maximum of 10 with 15 applied exceeds it, while a null applied value never does.
            if (descontoMaximoPermitido > 0 && (percentualDescontoAplicado > descontoMaximoPermitido))
            {
                dadosOperacao.detalhesDesconto.Mensagem = $@"Percentual de desconto aplicado de {percentualDescontoAplicado}%, 
                                            é MAIOR que o percentual de desconto máximo permitido {descontoMaximoPermitido}%, 
                                            cadastrado para o código interno do item [{dadosOperacao.dadosDoItem.ItemEstoque}]. 
                                            Tela Peças -> Cadastros -> Itens";

                // The message is stored on the operation before throwing, so it remains available
                // to the caller in both cases.
                if (travaTela)
                {
                    throw new BeltaroException(dadosOperacao.detalhesDesconto.Mensagem, "", null, CodigoStatusWarning);
                }

                return true;
            }

            return false;
        }
        #endregion//Metodos
    }
}
