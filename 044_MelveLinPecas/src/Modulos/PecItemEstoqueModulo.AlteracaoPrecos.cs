/*
 * Reads, writes and prices rows of PEC_ITEM_ESTOQUE, the stock item table. Rows are keyed by
 * company plus either the public item code (ITEM_ESTOQUE_PUB) or the numeric item number
 * (ITEM_ESTOQUE). Most methods run one SQL statement through DbContext and accept an optional
 * IDbTransaction, so callers can group several writes and reads in one unit.
 * CalculaCustoFidelidade gathers item, _forParametroModulo and discount-group data into a
 * ParamCustoFidelModel and passes it to the private CalculaCustoFidel for the arithmetic.
 * MontaCondItensEmConferencia only builds a condition fragment; the caller assembles the query and
 * binds its parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Overwrites every listed column of one item from registro. Each :Name placeholder is
        /// filled from the registro property of the same name, so adding a column means adding a
        /// matching property. The row is found by itemEstoquePubOriginal rather than
        /// registro.ItemEstoquePub, which lets the same call change the public item code itself.
        /// </summary>
        public void UpdatePecItemEstoque(PecItemEstoqueCompletoModel registro, string itemEstoquePubOriginal, IDbTransaction transaction = null)
        {
            // Empresa appears in both SET and WHERE with the same bound value, so the company of
            // the row never changes here. Only ITEM_ESTOQUE_PUB can move to a new value.
            // IGNORAR_TRIGGER is written from the model as well and stays set until
            // DesativaIgnorarTrigger clears it.
            var sql = @"UPDATE PEC_ITEM_ESTOQUE SET 
										Empresa = :Empresa,
										MARCA = :Marca,
										Grupo = :Grupo,
										GRUPO_DESCONTO = :GrupoDesconto,
										ITEM_ESTOQUE_PUB = :ItemEstoquePub,
										CODIGO_INVERTIDO = :CodigoInvertido,
										DES_ITEM_ESTOQUE = :DesItemEstoque,
										PRECO_PUBLICO_ATUAL = :PrecoPublicoAtual,
										PRECO_GARANTIA = :PrecoGarantia,
										ALIQUOTA_IPI = :AliquotaIpi,
										QTD_EMBALAGEM = :QtdEmbalagem,
										PESO_ITEM = :PesoItem,
										PRECO_CUSTO = :PrecoCusto,
										CODIGO_TRIBUTACAO_E = :CodigoTributacaoE,
										CODIGO_TRIBUTACAO_S = :CodigoTributacaoS,
										UNIDADE_MEDIDA = :UnidadeMedida,
										CATEGORIA = :Categoria,
										Excecao = :Excecao,
										USUARIO_EXCECAO = :UsuarioExcecao,
										DTA_EXCECAO = :DtaExcecao,
										UTILIZACAO_ITEM = :UtilizacaoItem,
										DTA_PRECO_ATUAL = :DtaPrecoAtual,
										CODIGO_ITEM_FILIAL = :CodigoItemFilial,
										PRECO_ALTERNATIVO = :PrecoAlternativo,
										INDICE_DE_PRECO = :IndiceDePreco,
										PRECO_A_VISTA = :PrecoAVista,
										PRECO_PUBLICO_ANTER = :PrecoPublicoAnter,
										DTA_PRECO_ANTER = :DtaPrecoAnter,
										POSICAO_FISCAL = :PosicaoFiscal,
										PESO_EMBALAGEM = :PesoEmbalagem,
										BASE_PIS = :BasePis,
										BASE_COFINS = :BaseCofins,
										SIST_CODIFICACAO_MB = :SistCodificacaoMb,
										SAZONAL = :Sazonal,
										DTA_DO_CADASTRO = :DtaDoCadastro,
										IPI_VENDA = :IpiVenda,
										SITUACAO = :Situacao,
										CANCELADO_FABRICA = :CanceladoFabrica,
										STATUS_GMB = :StatusGmb,
										AUTOGIRO_GMB = :AutogiroGmb,
										DEMANDA_DIARIA_GMB = :DemandaDiariaGmb,
										ITEM_EDICAO = :ItemEdicao,
										ITEM_ESTOQUE_ANTERIOR = :ItemEstoqueAnterior,
										ITEM_ESTOQUE_SUBSTITUTO = :ItemEstoqueSubstituto,
										ACRESCIMO_DESCONTO = :AcrescimoDesconto,
										ITEM_DE_FABRICA = :ItemDeFabrica,
										FORNECEDOR = :Fornecedor,
										CODIGO_REFERENCIA_FABRICA = :CodigoReferenciaFabrica,
										LOTE_ECONOMICO = :LoteEconomico,
										PRECO_BASE_GARANTIA = :PrecoBaseGarantia,
										PRECO_GARANTIA_BALCAO = :PrecoGarantiaBalcao,
										PECA_DSH = :PecaDsh,
										COD_REFERENCIA_RENNOTIA = :CodReferenciaRennotia,
										CANCEL_DISTRIB = :CancelDistrib,
										DTA_CANCEL_DISTRIB = :DtaCancelDistrib,
										PRECO_EMERGENCIAL_IXVIVAN = :PrecoEmergencialIxvivan,
										STATUS_IXVIVAN = :StatusIxvivan,
										PCT_PIS_IMPORTA = :PctPisImporta,
										PCT_COFINS_IMPORTA = :PctCofinsImporta,
										COD_PRODUTO_ANP = :CodProdutoAnp,
										COD_CARACTERISTICA_ANP = :CodCaracteristicaAnp,
										COD_AFERICAO_ANP = :CodAfericaoAnp,
										COD_UNID_MED_CARACT_ANP = :CodUnidMedCaractAnp,
										VAL_CARACTERISTICA_ANP = :ValCaracteristicaAnp,
										MASSA_ESPECIFICA = :MassaEspecifica,
										PRECO_MARKUP = :PrecoMarkup,
										DATA_PRECO_MARKUP = :DataPrecoMarkup,
										ARREDONDA_TRUNCA = :ArredondaTrunca,
										MANUFATURA_PROPRIA_TERCEIROS = :ManufaturaPropriaTerceiros,
										DEPOSITO_PREF_ATEND_FORD = :DepositoPrefAtendFord,
										CLASSE_FABRICA = :ClasseFabrica,
										COD_EAN_GTIN = :CodEanGtin,
										COD_EAN_TRIB_GTIN = :CodEanTribGtin,
										PECA_SPRINTER = :PecaSprinter,
										ORIGEM_PECA = :OrigemPeca,
										IMPOSTO_IMPORTACAO = :ImpostoImportacao,
										ALIQ_MAJORACAO_COFINS = :AliqMajoracaoCofins,
										TIPO_INDUSTRIALIZACAO = :TipoIndustrializacao,
										ICMS_FIASA = :IcmsFiasa,
										ICMS_CONCESS = :IcmsConcess,
										PIS_COFINS_FIASA = :PisCofinsFiasa,
										PIS_COFINS_CONCESS = :PisCofinsConcess,
										SUBSTITUIDO_VNR_RALRETOR = :SubstituidoVnrRalretor,
										DES_ITEM_ESTOQUE_ANP = :DesItemEstoqueAnp,
										CODIGO_SPEEDER = :CodigoSpeeder,
										SUBSTITUIDO_CITROEN_TORDAVIK = :SubstituidoCitroenTordavik,
										CODIGO_EXTARIFARIO = :CodigoExtarifario,
										CEST = :Cest,
										UNIDADE_MEDIDA_CONVERSAO = :UnidadeMedidaConversao,
										PRE_SEL_INVENTARIO = :PreSelInventario,
										COD_MKT = :CodMkt,
										ENVIADO_DATALAKE = :EnviadoDatalake,
										DTA_ENVIADO_DATALAKE = :DtaEnviadoDatalake,
										QTDE_REPOS_AUTOPART_VW = :QtdeReposAutopartVw,
										BASE_DA_TROCA = :BaseDaTroca,
										CALCULA_PIS_COFINS_ST_MONOFASE = :CalculaPisCofinsStMonofase,
										COD_SEGMENTO_NCM = :CodSegmentoNcm,
										Item_Raiz_Agrupado = :ItemRaizAgrupado,
										FRANCHISE = :Franchise,
										LOTE_COMPRA = :LoteCompra,
										ALTURA_ITEM = :AlturaItem,
										LARGURA_ITEM = :LarguraItem,
										COMPRIMENTO_ITEM = :ComprimentoItem,
										DTA_PROCESSAMENTO = :DtaProcessamento,
										SUB_GRUPO = :SubGrupo,
										DIVCOD_RENNOTIA = :DivcodRennotia,
										INDICE_LINXCOMMERCE = :IndiceLinxcommerce,
										ITEM_RECON = :ItemRecon,
										ITEM_VENDIDO_RECON = :ItemVendidoRecon,
										PERC_DESCONTO_AUTO_BUSCA = :PercDescontoAutoBusca,
										REDUCAO_BASE_ICMS = :ReducaoBaseIcms,
										NAO_CONSIDERA_ADRCST = :NaoConsideraAdrcst,
										COR_ITEM = :CorItem,
										TAMANHO_ITEM = :TamanhoItem,
										DESCR_LONGA = :DescrLonga,
										PREFIXO_VOLVO = :PrefixoVolvo,
										PARTNUMBER_VOLVO = :PartnumberVolvo,
										PRECO_DEALER_NET_RS_VOLVO = :PrecoDealerNetRsVolvo,
										PRECO_DEALER_NET_SC_VOLVO = :PrecoDealerNetScVolvo,
										PRECO_DEALER_NET_PR_VOLVO = :PrecoDealerNetPrVolvo,
										DRT_RENNOTIA = :DrtRennotia,
										CODIGO_FABRICANTE = :CodigoFabricante,
										DIAS_PREPARACAO_ENVIO = :DiasPreparacaoEnvio,
										DES_TITULO_ECOMMERCE = :DesTituloEcommerce,
										DTA_ALTER_PRECO_ECOMMERCE = :DtaAlterPrecoEcommerce,
										COD_BARRA=:CodBarra,
										COD_BARRA_TRIB=:CodBarraTrib,
                                        COD_BARRA_CAIXA=:CodBarraCaixa,
										CODIGO_TOPMOTIVE=:CodigoTopmotive,
										PERC_DESCONTO_SCA=:PercDescontoSca,
										ICMS_NAO_CONTRIBUINTE=:IcmsNaoContribuinte,
										ICMS_COMPRA=:IcmsCompra,
                                        IGNORAR_TRIGGER=:IgnorarTrigger,
                                        MARGEM_CONTRIBUICAO=:MargemContribuicao
								 WHERE 
										EMPRESA = :Empresa AND 
										ITEM_ESTOQUE_PUB = '" + itemEstoquePubOriginal?.Replace("'", "''") + "' ";

            // Single quotes in the original code are doubled before it is placed inside the quoted
            // literal. For example, the code AB'C becomes 'AB''C' in the SQL text.
            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Deletes the item row that matches the company and public code. Parameter names are used
        /// as the bind names, so :Empresa and :ItemEstoquePub must keep matching them.
        /// </summary>
        public void DeletePecItemEstoque(int Empresa, string ItemEstoquePub, IDbTransaction transaction = null)
        {
            var sql = "DELETE FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :Empresa AND ITEM_ESTOQUE_PUB = :ItemEstoquePub";
            DbContext.Execute(sql, new {Empresa, ItemEstoquePub}, transaction);
        }

        /// <summary>
        /// Clears the IGNORAR_TRIGGER flag on every row flagged 'S', in all companies. It runs
        /// outside any caller transaction because none is passed to Execute.
        /// </summary>
        public void DesativaIgnorarTrigger()
        {
            var sql = @"UPDATE PEC_ITEM_ESTOQUE SET IGNORAR_TRIGGER = 'N' WHERE IGNORAR_TRIGGER = 'S' ";

            DbContext.Execute(sql, new { });
        }

        /// <summary>
        /// Retorna tributacao e posição fiscal de um item
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pItemEstoque"></param>
        /// <returns></returns>
        public TributacaoPecaModel ObterTributacaoSaida(int pEmpresa, int pItemEstoque)
        {
            // Company and item number are written into the SQL as integers. The column aliases map
            // the two columns onto TributacaoPecaModel properties.
            var sql = $@"Select   CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                                            POSICAO_FISCAL PosicaoFiscal
                                   From PEC_ITEM_ESTOQUE
                                   Where EMPRESA = {pEmpresa}
                                      and ITEM_ESTOQUE = {pItemEstoque}";

            return DbContext.Obter<TributacaoPecaModel>(sql);
        }

        /// <summary>
        /// O cogido de tributação da peça é definido pela informação fiscal da operação.
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pItemEstoque"></param>
        /// <param name="pEntradaSaida"></param>
        /// <returns>
        /// PEC_ITEM_ESTOQUE.CODIGO_TRIBUTACAO_E ou
        /// PEC_ITEM_ESTOQUE.CODIGO_TRIBUTACAO_S
        /// </returns>
        public int PegaCodTributacaoPecaInv(int pEmpresa, int pItemEstoque, string pEntradaSaida,
            IDbTransaction transaction = null)
        {
            // Both tax codes are read in one query, and the caller's direction then picks one of
            // them. The aliases must match the PecItemEstoqueModel property names for the mapping
            // to fill them.
            var sql = @"SELECT   CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                                  CODIGO_TRIBUTACAO_E CodigoTributacaoE   
                                   From PEC_ITEM_ESTOQUE
                                   Where EMPRESA = :Empresa
                                      and ITEM_ESTOQUE = :ItemEstoque";

            var tributacaoPecas =  DbContext.Obter<PecItemEstoqueModel>(sql, new {Empresa = pEmpresa, ItemEstoque = pItemEstoque }, transaction);

            // Only the exact value "E" selects the entry code. Any other value, including null or
            // lowercase "e", returns the exit code CODIGO_TRIBUTACAO_S.
            return pEntradaSaida == "E" ? tributacaoPecas.CodigoTributacaoE : tributacaoPecas.CodigoTributacaoS;
        }

        /// <summary>
        /// Verifica se o item permite aplicação de desconto na pec_itens
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pItemEstoque"></param>
        /// <param name="pKit"></param>
        /// <returns></returns>
        public bool PermiteDescontoPeca(int pEmpresa, int pItemEstoque, int? pKit = null)
        {
            // ACRESCIMO_DESCONTO is read as a string, and only the codes 'D' and 'S' count as
            // allowing a discount.
            var sql = $@"Select ACRESCIMO_DESCONTO 
                      From PEC_ITEM_ESTOQUE 
                      Where EMPRESA = {pEmpresa} and ITEM_ESTOQUE = {pItemEstoque}";

            var acrescimoDesconto = DbContext.ExecuteScalar<string>(sql);

            // A null kit makes this lifted comparison false, so the kit check runs only for a
            // positive kit number.
            if (pKit > 0)
            {
                var pecKitModulo = new PecKitModulo();
                var pctDesc = pecKitModulo.BuscaDescontoKit(pEmpresa, pKit.GetValueOrDefault());

                // A kit with a zero discount percentage blocks the discount whatever the item flag
                // says. For example, an item with 'S' inside kit 7 whose BuscaDescontoKit returns
                // 0 yields false, while a kit returning 5 falls through to the item flag.
                if (pctDesc == 0)
                    return false;
            }

            return acrescimoDesconto == "D" || acrescimoDesconto == "S";
        }

        /// <summary>
        /// Trazer o preco de garantia do item.
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pItemEstoque"></param>
        /// <returns></returns>
        public decimal ObterPrecoGarantia(int pEmpresa, int pItemEstoque)
        {
            // Returns PRECO_GARANTIA for the item as a decimal, through ObterScalar with bound
            // company and item number.
            return DbContext.ObterScalar<decimal>(
                @"Select PRECO_GARANTIA From PEC_ITEM_ESTOQUE 
                    Where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque"
                , new { Empresa = pEmpresa, ItemEstoque = pItemEstoque });
        }

        /// <summary>
        /// Busca de PRECO_PUBLICO_ATUAL do PEC_ITEM_ESTOQUE
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pItemEstoque"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public PrecoPecaModel ObterPrecos(int pEmpresa, int pItemEstoque, IDbTransaction transaction = null)
        {
            // Returns the public, warranty and markup prices in one row. The aliases map each
            // column onto the PrecoPecaModel property of the same name.
            return DbContext.Obter<PrecoPecaModel>(
                    @"  Select  PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                                                PRECO_GARANTIA PrecoGarantia,
                                                                PRECO_MARKUP PrecoMarkup
                                                        From PEC_ITEM_ESTOQUE 
                                                        Where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque",
                    new { Empresa = pEmpresa, ItemEstoque = pItemEstoque }, transaction
                );
        }

        /// <summary>
        /// Busca de PRECO_PUBLICO_ATUAL do PEC_ITEM_ESTOQUE.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="itemEstoque"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public decimal ObterPrecoPublicoAtual(int empresa, int revenda, int itemEstoque,
            IDbTransaction transaction = null)
        {
            // The selected price is the expression CNPUtilsInfra.GeraSQLTabelaPreco builds from
            // PRECO_PUBLICO_ATUAL and the revenda, not the raw column. That result is aliased
            // PrecoPublicoAtual and read as a single decimal. The revenda is also supplied as a
            // bind value next to company and item.
            return DbContext.ExecuteScalar<decimal>(
                @"  Select  " + CNPUtilsInfra.GeraSQLTabelaPreco($"PRECO_PUBLICO_ATUAL", "", revenda, true) + @" PrecoPublicoAtual
                                                        From PEC_ITEM_ESTOQUE 
                                                        Where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque",
                new { Empresa = empresa, ItemEstoque = itemEstoque, revenda = revenda }, transaction
            );
        }

        /// <summary>
        /// Verifica se o item entra na incidência para ser calculado o PIS e o COFINS.
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pItemEstoque"></param>
        /// <param name="pTipoTransacao"></param>
        /// <returns></returns>
        public bool IncidePisCofins(int pEmpresa, int pItemEstoque, string pTipoTransacao = null,
            IDbTransaction transaction = null)
        {
            // Stays false unless every condition below holds, so a missing transaction type always
            // means no PIS/COFINS incidence.
            var ret = false;

            if (!string.IsNullOrEmpty(pTipoTransacao))
            {
                // The transaction type is loaded without the caller's IDbTransaction; only the
                // later existence check joins it.
                var tipo = new FatTipoTransacaoModulo(DbContext).CarregaDadosTransacao(pTipoTransacao, false);

                // The type must exist, have Valorizacao 'M', and have both
                // AplicaAcrescimoPisCofins and CalculaPisCofins set to 'S'. If any one of these
                // fails, the item is never queried.
                if (tipo != null &&
                    tipo.Valorizacao == "M" &&
                    tipo.AplicaAcrescimoPisCofins == "S" &&
                    tipo.CalculaPisCofins == "S")
                {
                    // The item qualifies only when both BASE_PIS and BASE_COFINS are above zero. A
                    // row with either base at zero, or no row at all, gives false.
                    ret = ExisteRegistro(PEC_ITEM_ESTOQUE, @" EMPRESA = :Empresa 
                                                                            and ITEM_ESTOQUE = :ItemEstoque
                                                                            and BASE_PIS > 0
                                                                            and BASE_COFINS > 0",
                        new { Empresa = pEmpresa, ItemEstoque = pItemEstoque }, transaction);
                }
            }

            return ret;
        }

        /// <summary>
        /// Calsula o valor do custo fidelidade.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="CodigoInterno"></param>
        /// <param name="PercLote"></param>
        /// <returns></returns>
        public decimal CalculaCustoFidelidade(int Empresa, int Revenda, int CodigoInterno, double PercLote = 0.0d)
        {
            // PercLote is set first so it reaches the calculation even when the item is not found
            // and no other field is filled.
            var paramCustoFidel = new ParamCustoFidelModel
            {
                PercLote = PercLote
            };

            // The _forParametroModulo data for the company and revenda is fetched up front but
            // used only when the item's Marca passes the brand check below.
            var modelForParametro = _forParametroModulo.RetornaDadosForParametro(Empresa, Revenda);
            var model = GetPecItemEstoque(Empresa, CodigoInterno);
            if (model != null)
            {
                paramCustoFidel.GrupoDesconto = model.GrupoDesconto;
                // Null prices and PIS/COFINS bases become 0. A zero base for both later selects
                // the PctDescontoMonofasicas discount path in CalculaCustoFidel.
                paramCustoFidel.PrecoAVista = model.PrecoAVista.GetValueOrDefault(0);
                paramCustoFidel.AliquotaIPI = model.AliquotaIpi;
                paramCustoFidel.BasePIS = model.BasePis.GetValueOrDefault(0);
                paramCustoFidel.BaseCofins = model.BaseCofins.GetValueOrDefault(0);
                paramCustoFidel.Marca = model.Marca;

                if (CNPMarcas.VerificaMarca(paramCustoFidel.Marca, "FORD"))
                {
                    // Loyalty percentage, the two adjustment factors and the replacement-cost
                    // option are copied only for items that pass the brand check. The calculation
                    // uses them only on that same branch.
                    paramCustoFidel.Fidelidade = modelForParametro.PercFidelidade;
                    paramCustoFidel.AjusteBahia = modelForParametro.FatAjusteBa;
                    paramCustoFidel.AjusteSaoPaulo = modelForParametro.FatAjusteSp;
                    paramCustoFidel.OpcaoCustoReposicao = modelForParametro.OpcCalcRepos;
                }

                var modelGrupoDesconto =
                    _pecGrupoDescontoModulo.GetGrupoDesconto(Empresa, paramCustoFidel.GrupoDesconto);

                if (modelGrupoDesconto != null)
                {
                    // Only the first entry returned for the discount group supplies PctDesconto
                    // and the PctDescMonofasicas value, with a null PctDescMonofasicas becoming 0.
                    paramCustoFidel.PctDesconto = modelGrupoDesconto[0].PctDesconto;
                    //Backlog 22252 - Agilidade Tributaria
                    paramCustoFidel.PctDescontoMonofasicas =
                        modelGrupoDesconto[0].PctDescMonofasicas.GetValueOrDefault(0);
                }
            }

            return CalculaCustoFidel(paramCustoFidel);
        }

        /// <summary>
        /// /Calcula custo fidelidade a partir dos parametros passados
        /// </summary>
        /// <param name="paramCustoFidel"></param>
        /// <returns></returns>
        private decimal CalculaCustoFidel(ParamCustoFidelModel paramCustoFidel)
        {
            // Items failing the brand check skip all arithmetic, and the method returns whatever
            // ValorFidelidade already holds on the model.
            if (CNPMarcas.VerificaMarca(paramCustoFidel.Marca, "FORD"))
            {
                //PIS e COFINS 
                if (paramCustoFidel.BasePIS.Equals(0)
                    && paramCustoFidel.BaseCofins.Equals(0))
                {
                    // When both PIS and COFINS bases are zero, PrecoAVista is reduced by
                    // PctDescontoMonofasicas percent. Otherwise the else branch uses PctDesconto
                    // instead.
                    paramCustoFidel.ValorFidelidade = paramCustoFidel.PrecoAVista - (paramCustoFidel.PrecoAVista *
                                                                                    (paramCustoFidel
                                                                                            .PctDescontoMonofasicas /
                                                                                     (decimal) 100));

                    // V - V*(1 - factor) leaves V*factor, so the adjustment factor acts as a
                    // multiplier, for example 0.9 keeps 90%. Option 'B' selects AjusteBahia, and
                    // any other char selects AjusteSaoPaulo.
                    if (paramCustoFidel.OpcaoCustoReposicao == 'B')
                        paramCustoFidel.ValorFidelidade = paramCustoFidel.ValorFidelidade -
                                                          (paramCustoFidel.ValorFidelidade *
                                                           (1 - Convert.ToDecimal(paramCustoFidel.AjusteBahia)));
                    else
                        paramCustoFidel.ValorFidelidade = paramCustoFidel.ValorFidelidade -
                                                          (paramCustoFidel.ValorFidelidade *
                                                           (1 - Convert.ToDecimal(paramCustoFidel.AjusteSaoPaulo)));
                }
                else
                {
                    // The same two-step pattern as the zero-base branch, but with the discount
                    // group's regular PctDesconto. Worked example: PrecoAVista 200 and PctDesconto
                    // 25 give 150, and a factor of 0.9 then gives 135.
                    paramCustoFidel.ValorFidelidade = paramCustoFidel.PrecoAVista - (paramCustoFidel.PrecoAVista *
                                                                                     (paramCustoFidel.PctDesconto /
                                                                                      (decimal) 100));
                    if (paramCustoFidel.OpcaoCustoReposicao == 'B')
                        paramCustoFidel.ValorFidelidade = paramCustoFidel.ValorFidelidade -
                                                          (paramCustoFidel.ValorFidelidade *
                                                           (1 - Convert.ToDecimal(paramCustoFidel.AjusteBahia)));
                    else
                        paramCustoFidel.ValorFidelidade = paramCustoFidel.ValorFidelidade -
                                                          (paramCustoFidel.ValorFidelidade *
                                                           (1 - Convert.ToDecimal(paramCustoFidel.AjusteSaoPaulo)));
                }


                // Applies the loyalty percentage Fidelidade as a further percent reduction.
                // Continuing the example, 135 with Fidelidade 10 becomes 121.5.
                paramCustoFidel.ValorFidelidade = paramCustoFidel.ValorFidelidade -
                                                  (paramCustoFidel.ValorFidelidade *
                                                   (Convert.ToDecimal(paramCustoFidel.Fidelidade) / (decimal) 100));
                // Applies the lot percentage PercLote the same way. With the default 0.0 the value
                // is unchanged, so 121.5 stays 121.5.
                paramCustoFidel.ValorFidelidade = paramCustoFidel.ValorFidelidade -
                                                  (paramCustoFidel.ValorFidelidade *
                                                   (Convert.ToDecimal(paramCustoFidel.PercLote) / (decimal) 100));
                // Subtracting V - V/(1 + IPI/100) from V leaves V/(1 + IPI/100), which removes the
                // IPI portion from the value. With AliquotaIPI 8, 121.5 / 1.08 gives a final
                // 112.5.
                paramCustoFidel.ValorFidelidade -= paramCustoFidel.ValorFidelidade - paramCustoFidel.ValorFidelidade /
                    (1 + Convert.ToDecimal(paramCustoFidel.AliquotaIPI) / (decimal) 100);
            }

            return paramCustoFidel.ValorFidelidade;
        }

        /// <summary>
        /// Seta no campo SCA_PECA_ENVIO_DSM na tabela PEC_ITEM_ESTOQUE para S quando existir algum SCA_MOVIMENTACAO_PECA com TIPO_MOVIMENTACAO = PV com o preço alterado.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="itemEstoque"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string AlteraScaPecaEnvioDsmPecItemEstoque(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            // Sets SCA_PECA_ENVIO_DSM to 'S' for the single item identified by company and numeric
            // item number.
            var sql = @"UPDATE PEC_ITEM_ESTOQUE SET 
                         SCA_PECA_ENVIO_DSM = 'S'
                  WHERE
                         EMPRESA = :Empresa
                     AND ITEM_ESTOQUE = :ItemEstoque ";

            try
            {
                // The row count from Execute decides the reply: REG_ATUALIZADO when at least one
                // row changed, NENHUM_REG_ATUALIZADO when the item did not match.
                if (DbContext.Execute(sql, new { Empresa = empresa, ItemEstoque = itemEstoque }, transaction) > 0)
                    return REG_ATUALIZADO;
                else
                    return NENHUM_REG_ATUALIZADO;
            }
            catch (Exception ex)
            {
                // Any database error is rethrown as a BeltaroException with code 412. The full
                // text of the original exception is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_ITEM_ESTOQUE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }

        }

        /// <summary>
        /// Builds only "and ..." conditions that refer to the alias MVC, so the caller must append
        /// them to a query that defines MVC. The caller must also bind CodigoFornecedor,
        /// NumeroInicialNF and NumeroFinalNF from the filter. With no filter fields set, nothing is
        /// added.
        /// </summary>
        public string MontaCondItensEmConferencia(ConsultaLiberacaoItensEmConferenciaModel filtro)
        {

            var sql = "";

            if (filtro.CodigoFornecedor != null)
            {
                sql += @" and MVC.CLIENTE = :CodigoFornecedor";
            }

            // A start number alone becomes an equality test, and a start plus an end becomes an
            // inclusive range. An end number without a start number is ignored.
            if (filtro.NumeroInicialNF != null)
            {
                if (filtro.NumeroFinalNF != null)
                {
                    sql += @" and MVC.NUMERO_NOTA_FISCAL >= :NumeroInicialNF ";
                    sql += @" and MVC.NUMERO_NOTA_FISCAL <= :NumeroFinalNF "; ;
                }
                else
                {
                    sql += @" and MVC.NUMERO_NOTA_FISCAL = :NumeroInicialNF";
                }
            }

            if (filtro.DataInicial != null)
            {
                if (filtro.DataInicial != null)
                {
                    if (filtro.DataFinal != null)
                    {
                        if (filtro.DataFinal != null)
                        {
                            // Dates are written into the SQL as literals through
                            // CNPUtils.DataHoraPSql in the format for BancoDeDados, rather than
                            // bound. With both dates set, the result is an inclusive BETWEEN.
                            // DataFinal without DataInicial is ignored.
                            sql += $@" and MVC.DTA_DOCUMENTO BETWEEN  {CNPUtils.DataHoraPSql(filtro.DataInicial, BancoDeDados)}
                        and  {CNPUtils.DataHoraPSql(filtro.DataFinal, BancoDeDados)} ";
                        }
                        else
                        {
                            sql += @" and MVC.DTA_DOCUMENTO =" + CNPUtils.DataHoraPSql(filtro.DataInicial, BancoDeDados) + @" ";
                        }
                    }
                    else
                    {
                        // With only DataInicial set, DTA_DOCUMENTO must equal that exact date and
                        // time instead of falling in a range.
                        sql += @" and MVC.DTA_DOCUMENTO =" + CNPUtils.DataHoraPSql(filtro.DataInicial, BancoDeDados) + @" ";
                    }

                }

            }

            return sql;
        }
    }
}
