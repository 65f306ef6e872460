/*
 * Saves stock items from the maintenance screen and supplies the flags the screen uses to set
 * itself up. SalvarGeralManutencaoItemEstoque is the entry point. Inside one transaction it either
 * inserts a new item or updates an existing one through AlterarPecItemEstoque. Then, keyed by the
 * internal item number obtained in either branch, it updates the tax, purchase-block, Ford, GMB,
 * Rennotia and additional-information data. AlterarPecItemEstoque rewrites the whole
 * PEC_ITEM_ESTOQUE row from the validated model and logs the before and after images when a row
 * changed. The three Obtem methods are read-only lookups that turn brand codes and 'S'/'N'
 * parameter characters into booleans and labels.
 */
using System;
using System.Collections.Generic;
using Microsoft.IdentityModel.Tokens;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Citroen.Modulo;
using MelveLin.Fabrica.Tordavik.Modulo;
using Microsoft.EntityFrameworkCore.Update.Internal;
using System.Data;
using Dapper;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Altera um item de estoque.
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="itemEstoquePubOriginal">item estoque pub. original</param>
        /// <param name="revenda"></param>
        public string AlterarPecItemEstoque(
            PecItemEstoqueCompletoModel registro,
            string itemEstoquePubOriginal,
            int revenda,
            int usuario,
            IDbTransaction transaction = null)
        {
            // Validacoes.
            if (registro.Empresa == 0)
            {
                // Company 0 is treated as not supplied. The request is rejected with status 412
                // before any database read.
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, null, 412);
            }
            // IsNullOrWhiteSpace rejects null, empty and blank codes alike, because the public
            // code is the lookup key for the read below.
            if (string.IsNullOrWhiteSpace(registro.ItemEstoquePub))
            {
                throw new BeltaroException("Nenhum Item Estoque Público informado!", null, 412);
            }

            // The stored row is read by company and the incoming public code, through the same
            // transaction. It is kept for the validation step and as the "before" image in the
            // change log.
            var registroOriginal = GetPecItemEstoque(
                registro.Empresa,
                registro.ItemEstoquePub,
                transaction
            );

            // Validation runs in mode "A" with the company, revenda and user, and returns the
            // model that is actually written. From here on the SQL and the log use
            // registroAlterado, not the incoming registro.
            var registroAlterado = ValidaRegistroSalvarGeralPecItemEstoque(
                registro,
                new IdentificadorBaseAtendimentoModel
                {
                    Empresa = registro.Empresa,
                    Revenda = revenda,
                    Usuario = usuario,
                },
                "A",
                registroOriginal,
                transaction
            );

            // Every listed column is set from registroAlterado, so a property that is null in the
            // model is written as NULL rather than keeping the stored value. Bind names come from
            // nameof, so renaming a model property renames its parameter with it. The row is
            // located by the original public code, which lets ITEM_ESTOQUE_PUB itself change in
            // the SET list. For example, original "ABC-1" and new "ABC1" rewrites the row keyed
            // "ABC-1" so it is then keyed "ABC1".
            string sqlUp =
            $@"UPDATE PEC_ITEM_ESTOQUE SET 
									EMPRESA = :{nameof(registroAlterado.Empresa)},
									MARCA = :{nameof(registroAlterado.Marca)},
									GRUPO = :{nameof(registroAlterado.Grupo)},
									GRUPO_DESCONTO = :{nameof(registroAlterado.GrupoDesconto)},
									ITEM_ESTOQUE_PUB = :{nameof(registroAlterado.ItemEstoquePub)},
									DES_ITEM_ESTOQUE = :{nameof(registroAlterado.DesItemEstoque)},
									PRECO_PUBLICO_ATUAL = :{nameof(registroAlterado.PrecoPublicoAtual)},
									PRECO_GARANTIA = :{nameof(registroAlterado.PrecoGarantia)},
									QTD_EMBALAGEM = :{nameof(registroAlterado.QtdEmbalagem)},
									PESO_ITEM = :{nameof(registroAlterado.PesoItem)},
									PRECO_CUSTO = :{nameof(registroAlterado.PrecoCusto)},
									CODIGO_TRIBUTACAO_E = :{nameof(registroAlterado.CodigoTributacaoE)},
									CODIGO_TRIBUTACAO_S = :{nameof(registroAlterado.CodigoTributacaoS)},
                                    CODIGO_TRIBUTACAO_BONIF = :{nameof(registroAlterado.CodigoTributacaoBonif)},
									UNIDADE_MEDIDA = :{nameof(registroAlterado.UnidadeMedida)},
									CATEGORIA = :{nameof(registroAlterado.Categoria)},
									EXCECAO = :{nameof(registroAlterado.Excecao)},
									USUARIO_EXCECAO = :{nameof(registroAlterado.UsuarioExcecao)},
									DTA_EXCECAO = :{nameof(registroAlterado.DtaExcecao)},
									UTILIZACAO_ITEM = :{nameof(registroAlterado.UtilizacaoItem)},
									DTA_PRECO_ATUAL = :{nameof(registroAlterado.DtaPrecoAtual)},
									CODIGO_ITEM_FILIAL = :{nameof(registroAlterado.CodigoItemFilial)},
									PRECO_ALTERNATIVO = :{nameof(registroAlterado.PrecoAlternativo)},
									INDICE_DE_PRECO = :{nameof(registroAlterado.IndiceDePreco)},
									PRECO_A_VISTA = :{nameof(registroAlterado.PrecoAVista)},
									PRECO_PUBLICO_ANTER = :{nameof(registroAlterado.PrecoPublicoAnter)},
									DTA_PRECO_ANTER = :{nameof(registroAlterado.DtaPrecoAnter)},
									POSICAO_FISCAL = :{nameof(registroAlterado.PosicaoFiscal)},
									PESO_EMBALAGEM = :{nameof(registroAlterado.PesoEmbalagem)},
									SIST_CODIFICACAO_MB = :{nameof(registroAlterado.SistCodificacaoMb)},
									SAZONAL = :{nameof(registroAlterado.Sazonal)},
									DTA_DO_CADASTRO = :{nameof(registroAlterado.DtaDoCadastro)},
									IPI_VENDA = :{nameof(registroAlterado.IpiVenda)},
									SITUACAO = :{nameof(registroAlterado.Situacao)},
									CANCELADO_FABRICA = :{nameof(registroAlterado.CanceladoFabrica)},
									STATUS_GMB = :{nameof(registroAlterado.StatusGmb)},
									AUTOGIRO_GMB = :{nameof(registroAlterado.AutogiroGmb)},
									DEMANDA_DIARIA_GMB = :{nameof(registroAlterado.DemandaDiariaGmb)},
									ITEM_ESTOQUE_ANTERIOR = :{nameof(registroAlterado.ItemEstoqueAnterior)},
									ITEM_ESTOQUE_SUBSTITUTO = :{nameof(registroAlterado.ItemEstoqueSubstituto)},
									ACRESCIMO_DESCONTO = :{nameof(registroAlterado.AcrescimoDesconto)},
									ITEM_DE_FABRICA = :{nameof(registroAlterado.ItemDeFabrica)},
									FORNECEDOR = :{nameof(registroAlterado.Fornecedor)},
									CODIGO_REFERENCIA_FABRICA = :{nameof(registroAlterado.CodigoReferenciaFabrica)},
									LOTE_ECONOMICO = :{nameof(registroAlterado.LoteEconomico)},
									PRECO_BASE_GARANTIA = :{nameof(registroAlterado.PrecoBaseGarantia)},
									PRECO_GARANTIA_BALCAO = :{nameof(registroAlterado.PrecoGarantiaBalcao)},
									PECA_DSH = :{nameof(registroAlterado.PecaDsh)},
									COD_REFERENCIA_RENNOTIA = :{nameof(registroAlterado.CodReferenciaRennotia)},
									CANCEL_DISTRIB = :{nameof(registroAlterado.CancelDistrib)},
									DTA_CANCEL_DISTRIB = :{nameof(registroAlterado.DtaCancelDistrib)},
									PRECO_EMERGENCIAL_IXVIVAN = :{nameof(registroAlterado.PrecoEmergencialIxvivan)},
									STATUS_IXVIVAN = :{nameof(registroAlterado.StatusIxvivan)},
									COD_PRODUTO_ANP = :{nameof(registroAlterado.CodProdutoAnp)},
									COD_CARACTERISTICA_ANP = :{nameof(registroAlterado.CodCaracteristicaAnp)},
									COD_AFERICAO_ANP = :{nameof(registroAlterado.CodAfericaoAnp)},
									COD_UNID_MED_CARACT_ANP = :{nameof(registroAlterado.CodUnidMedCaractAnp)},
									VAL_CARACTERISTICA_ANP = :{nameof(registroAlterado.ValCaracteristicaAnp)},
									MASSA_ESPECIFICA = :{nameof(registroAlterado.MassaEspecifica)},
									PRECO_MARKUP = :{nameof(registroAlterado.PrecoMarkup)},
									DATA_PRECO_MARKUP = :{nameof(registroAlterado.DataPrecoMarkup)},
									ARREDONDA_TRUNCA = :{nameof(registroAlterado.ArredondaTrunca)},
									MANUFATURA_PROPRIA_TERCEIROS = :{nameof(registroAlterado.ManufaturaPropriaTerceiros)},
									DEPOSITO_PREF_ATEND_FORD = :{nameof(registroAlterado.DepositoPrefAtendFord)},
									CLASSE_FABRICA = :{nameof(registroAlterado.ClasseFabrica)},
									COD_EAN_GTIN = :{nameof(registroAlterado.CodEanGtin)},
									COD_EAN_TRIB_GTIN = :{nameof(registroAlterado.CodEanTribGtin)},
									PECA_SPRINTER = :{nameof(registroAlterado.PecaSprinter)},
									TIPO_INDUSTRIALIZACAO = :{nameof(registroAlterado.TipoIndustrializacao)},
									ICMS_FIASA = :{nameof(registroAlterado.IcmsFiasa)},
									ICMS_CONCESS = :{nameof(registroAlterado.IcmsConcess)},
									PIS_COFINS_FIASA = :{nameof(registroAlterado.PisCofinsFiasa)},
									PIS_COFINS_CONCESS = :{nameof(registroAlterado.PisCofinsConcess)},
									SUBSTITUIDO_VNR_RALRETOR = :{nameof(registroAlterado.SubstituidoVnrRalretor)},
									DES_ITEM_ESTOQUE_ANP = :{nameof(registroAlterado.DesItemEstoqueAnp)},
									CODIGO_SPEEDER = :{nameof(registroAlterado.CodigoSpeeder)},
									SUBSTITUIDO_CITROEN_TORDAVIK = :{nameof(registroAlterado.SubstituidoCitroenTordavik)},
									CEST = :{nameof(registroAlterado.Cest)},
									UNIDADE_MEDIDA_CONVERSAO = :{nameof(registroAlterado.UnidadeMedidaConversao)},
									PRE_SEL_INVENTARIO = :{nameof(registroAlterado.PreSelInventario)},
									COD_MKT = :{nameof(registroAlterado.CodMkt)},
									ENVIADO_DATALAKE = :{nameof(registroAlterado.EnviadoDatalake)},
									DTA_ENVIADO_DATALAKE = :{nameof(registroAlterado.DtaEnviadoDatalake)},
									QTDE_REPOS_AUTOPART_VW = :{nameof(registroAlterado.QtdeReposAutopartVw)},
									BASE_DA_TROCA = :{nameof(registroAlterado.BaseDaTroca)},
									CALCULA_PIS_COFINS_ST_MONOFASE = :{nameof(registroAlterado.CalculaPisCofinsStMonofase)},
									COD_SEGMENTO_NCM = :{nameof(registroAlterado.CodSegmentoNcm)},
									ITEM_RAIZ_AGRUPADO = :{nameof(registroAlterado.ItemRaizAgrupado)},
									FRANCHISE = :{nameof(registroAlterado.Franchise)},
									LOTE_COMPRA = :{nameof(registroAlterado.LoteCompra)},
									ALTURA_ITEM = :{nameof(registroAlterado.AlturaItem)},
									LARGURA_ITEM = :{nameof(registroAlterado.LarguraItem)},
									COMPRIMENTO_ITEM = :{nameof(registroAlterado.ComprimentoItem)},
									DTA_PROCESSAMENTO = :{nameof(registroAlterado.DtaProcessamento)},
									SUB_GRUPO = :{nameof(registroAlterado.SubGrupo)},
									DIVCOD_RENNOTIA = :{nameof(registroAlterado.DivcodRennotia)},
									INDICE_LINXCOMMERCE = :{nameof(registroAlterado.IndiceLinxcommerce)},
									ITEM_RECON = :{nameof(registroAlterado.ItemRecon)},
									ITEM_VENDIDO_RECON = :{nameof(registroAlterado.ItemVendidoRecon)},
									PERC_DESCONTO_AUTO_BUSCA = :{nameof(registroAlterado.PercDescontoAutoBusca)},
									REDUCAO_BASE_ICMS = :{nameof(registroAlterado.ReducaoBaseIcms)},
									NAO_CONSIDERA_ADRCST = :{nameof(registroAlterado.NaoConsideraAdrcst)},
									COR_ITEM = :{nameof(registroAlterado.CorItem)},
									TAMANHO_ITEM = :{nameof(registroAlterado.TamanhoItem)},
									DESCR_LONGA = :{nameof(registroAlterado.DescrLonga)},
									PREFIXO_VOLVO = :{nameof(registroAlterado.PrefixoVolvo)},
									PARTNUMBER_VOLVO = :{nameof(registroAlterado.PartnumberVolvo)},
									PRECO_DEALER_NET_RS_VOLVO = :{nameof(registroAlterado.PrecoDealerNetRsVolvo)},
									PRECO_DEALER_NET_SC_VOLVO = :{nameof(registroAlterado.PrecoDealerNetScVolvo)},
									PRECO_DEALER_NET_PR_VOLVO = :{nameof(registroAlterado.PrecoDealerNetPrVolvo)},
									DRT_RENNOTIA = :{nameof(registroAlterado.DrtRennotia)},
									CODIGO_FABRICANTE = :{nameof(registroAlterado.CodigoFabricante)},
									DIAS_PREPARACAO_ENVIO = :{nameof(registroAlterado.DiasPreparacaoEnvio)},
									DES_TITULO_ECOMMERCE = :{nameof(registroAlterado.DesTituloEcommerce)},
									DTA_ALTER_PRECO_ECOMMERCE = :{nameof(registroAlterado.DtaAlterPrecoEcommerce)},
									COD_BARRA = :{nameof(registroAlterado.CodBarra)},
									COD_BARRA_TRIB = :{nameof(registroAlterado.CodBarraTrib)},
                                    COD_BARRA_CAIXA = :{nameof(registroAlterado.CodBarraCaixa)},
									CODIGO_TOPMOTIVE = :{nameof(registroAlterado.CodigoTopmotive)},
									PERC_DESCONTO_SCA = :{nameof(registroAlterado.PercDescontoSca)},
									ICMS_NAO_CONTRIBUINTE = :{nameof(registroAlterado.IcmsNaoContribuinte)},
									ICMS_COMPRA = :{nameof(registroAlterado.IcmsCompra)},
                                    IGNORAR_TRIGGER = :{nameof(registroAlterado.IgnorarTrigger)},
									MARGEM_CONTRIBUICAO = :{nameof(registroAlterado.MargemContribuicao)},
                                    DTA_ALTER_ECOMMERCE = :{nameof(registroAlterado.DtaAlterEcommerce)},
                                    CALCULA_PIS_COFINS_ST_NAOMONOF= :{nameof(registroAlterado.CalculaPisCofinsStNaoMonof)},
                                    CODIGO_CAI = :{nameof(registroAlterado.CodigoCai)},
                                    COMMERCE_GARANTIA = :{nameof(registroAlterado.CommerceGarantia)},
                                    COMMERCE_SOMENTE_SKU = :{nameof(registroAlterado.CommerceSomenteSku)},
                                    SUB_CATEGORIA = :{nameof(registroAlterado.SubCategoria)},
                                    PCT_LUCRO_ITEM = :{nameof(registroAlterado.PctLucroItem)},
                                    SCA_PECA_ENVIO_DSM = :{nameof(registroAlterado.ScaPecaEnvioDsm)},
                                    DTA_INATIVACAO = :{nameof(registroAlterado.DtaInativacao)},
                                    ITEM_CORINGA = :{nameof(registroAlterado.ItemCoringa)},
                                    BLOQUEAR_COMPRA = :{nameof(registroAlterado.BloquearCompra)}
								WHERE 
									EMPRESA = :{nameof(registroAlterado.Empresa)} AND 
									ITEM_ESTOQUE_PUB = :ItemEstoquePubOriginal ";

            // DynamicParameters built from an object exposes its public properties as parameters
            // by name, matching the nameof-based names in the SQL. ItemEstoquePubOriginal is not a
            // model property, so it is added separately.
            var parametros = new DynamicParameters(registroAlterado);
            parametros.Add("ItemEstoquePubOriginal", itemEstoquePubOriginal);

            // Execute returns the affected row count. Zero means no row matched the company and
            // original code, and that case returns a message instead of throwing.
            if (DbContext.Execute(sqlUp, parametros, transaction) > 0)
            {
                // The log entry records mode "A" on PEC_ITEM_ESTOQUE, the original and validated
                // rows, and a key built as company-item. For example, company 1 and item 4520 give
                // "1-4520". It is written through the same transaction as the update.
                funcoesGerais.GravaLogAlteracao(
                    registro.Empresa,
                    1,
                    "A",
                    PEC_ITEM_ESTOQUE,
                    $"{registro.Empresa}-{registro.ItemEstoque}",
                    registroOriginal,
                    registroAlterado,
                    transaction
                );
                // The outcome is reported only as one of two message constants, not as a count or
                // a flag.
                return REG_ATUALIZADO;
            }

            // Reached when no row matched; nothing is logged in that case.
            return NENHUM_REG_ATUALIZADO;
        }

        /// <summary>
        /// Controla a inserção e atualização do Item Estoque pela tela de Manutenção
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public SalvarItemEstoqueResultModel SalvarGeralManutencaoItemEstoque(
            SalvarPecItemEstoqueGeralRequestModel filtro,
            IDbTransaction transaction = null
        )
        {
            // Same checks as in AlterarPecItemEstoque, done before any transaction is opened, so a
            // rejected request has nothing to roll back.
            if (filtro.ItemEstoque.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, null, 412);
            }
            if (string.IsNullOrWhiteSpace(filtro.ItemEstoque.ItemEstoquePub))
            {
                throw new BeltaroException("Nenhum Item Estoque Público informado!", null, 412);
            }

            if(transaction == null)
            {
                // A transaction is opened here only when none was passed. The rollback and commit
                // below act on whichever transaction is held, including one supplied by the
                // caller.
                transaction = DbContext.IniciaTransacao();
            }

            try
            {
                // Accents are stripped from the ANP description before either path saves it, so
                // insert and update both store the accent-free text.
                if (!string.IsNullOrEmpty(filtro.ItemEstoque.DesItemEstoqueAnp))
                {
                    filtro.ItemEstoque.DesItemEstoqueAnp = new FuncoesGerais(DbContext).RemoveAcentos(filtro.ItemEstoque.DesItemEstoqueAnp);
                }

                // Existence is decided by company plus public code. A null result selects the
                // insert path.
                var itemEstoqueResult = GetPecItemEstoque(filtro.ItemEstoque.Empresa, filtro.ItemEstoque.ItemEstoquePub, transaction);
                if (itemEstoqueResult is null)
                {
                    // INSERE
                    filtro.ItemEstoque.ItemEstoque = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1, 1, PEC_ITEM_ESTOQUE,
                                                        ITEM_ESTOQUE, 1, "", 0, transaction);

                    // Before this insert, the next internal ITEM_ESTOQUE number for
                    // PEC_ITEM_ESTOQUE was fetched and stored on the model. The insert and the two
                    // relation inserts below all use that same number.
                    CadastrarPecItemEstoque(filtro.ItemEstoque, filtro.Revenda, filtro.Usuario, transaction);

                    // Runs after the insert, with the newly assigned internal number.
                    IncluirItemRelacao(filtro.ItemEstoque.Empresa, filtro.ItemEstoque.ItemEstoque, transaction);

                    // The new item is linked only to the revenda given in the request.
                    IncluirItemNaPecRevenda(filtro.ItemEstoque.ItemEstoque, filtro.ItemEstoque.Empresa, filtro.Revenda, transaction);
                }
                else
                {
                    // ALTERA

                    /**
                     * Item 6: Se a consulta da PEC_GRUPO_MONTADORA for válido :
                     * ·      Se a consulta em GER_REVENDA por "CODIGO_MARCA" for = "VW"
                     * Porque queremos validar a modificação do código (SERV_CODIGO_INFORMADO) somente com marca VW dentro da VW e nenhuma outra fábrica.
                     * */

                    var marca_revenda = moduloGerRevenda.ObterDadosMarca(filtro.ItemEstoque.Empresa, filtro.Revenda) is var marca && marca.Marca == "VW";
                    // The `is var` pattern always matches, so marca_revenda is simply whether the
                    // revenda's brand code equals "VW". Because && short-circuits, GrupoMontadora
                    // is queried only for VW revendas; for any other brand pecGrupo_Montadora
                    // stays false.
                    var pecGrupo_Montadora = marca_revenda && new PecGrupoModulo().GrupoMontadora(filtro.ItemEstoque.Grupo, filtro.ItemEstoque.Marca);

                    if (marca_revenda && pecGrupo_Montadora)
                    {
                        // The edit-code validation runs only when both conditions hold: a VW
                        // revenda, and a group that GrupoMontadora accepts for the item's brand.
                        ValidacaoCodigoEdicaoVW(filtro, transaction);
                    }

                    // The current public code is also passed as the original code. On this path
                    // the row is located and rewritten under the same code, so the code itself
                    // does not change.
                    AlterarPecItemEstoque(
                    filtro.ItemEstoque,
                    filtro.ItemEstoque.ItemEstoquePub,
                    filtro.Revenda,
                    filtro.Usuario,
                    transaction);

                    // The internal number is taken from the stored row rather than from the
                    // request, so every later step keys on the value actually in the table.
                    filtro.ItemEstoque.ItemEstoque = GetPecItemEstoque(filtro.ItemEstoque.Empresa, filtro.ItemEstoque.ItemEstoquePub, transaction).ItemEstoque;
                }

                // Runs for both new and existing items. Convert.ToDecimal turns a null value into
                // 0, so missing rates are saved as zero. The NCM is taken from PosicaoFiscal.
                AlterarImpostoItemEstoque(
                    filtro.Usuario,
                    filtro.ItemEstoque.Empresa,
                    filtro.ItemEstoque.ItemEstoque,
                    new PecItemImpostoModel()
                    {
                        AliqCofinsImp = Convert.ToDecimal(filtro.ItemEstoque.PctCofinsImporta),
                        AliqMajoracaoCofins = Convert.ToDecimal(filtro.ItemEstoque.AliqMajoracaoCofins),
                        AliqPisImp = Convert.ToDecimal(filtro.ItemEstoque.PctPisImporta),
                        AliquotaIpi = Convert.ToDecimal(filtro.ItemEstoque.AliquotaIpi),
                        BaseCofins = Convert.ToDecimal(filtro.ItemEstoque.BaseCofins),
                        BasePis = Convert.ToDecimal(filtro.ItemEstoque.BasePis),
                        Cest = filtro.ItemEstoque.Cest,
                        CodigoExtarifario = filtro.ItemEstoque.CodigoExtarifario,
                        ImpostoImportacao = Convert.ToDecimal(filtro.ItemEstoque.ImpostoImportacao),
                        IpiVenda = filtro.ItemEstoque.IpiVenda,
                        Ncm = filtro.ItemEstoque.PosicaoFiscal,
                        OrigemPeca = filtro.ItemEstoque.OrigemPeca,
                        SegmentoNcm = filtro.ItemEstoque.CodSegmentoNcm
                    },
                    transaction
                );

                var bloqueioCompra = new AtualizaAtributosBloqueioCompraRequestModel
                {
                    Empresa = filtro.ItemEstoque.Empresa,
                    ItemEstoque = filtro.ItemEstoque.ItemEstoque,
                    UsuarioBloqueioCompra = filtro.Usuario
                };
                // Refreshes the purchase-block attributes for this item, recording the requesting
                // user as UsuarioBloqueioCompra.
                AtualizaAtributosBloqueioCompra(bloqueioCompra, transaction);

                // Ford data takes the item's supplier as the DSH supplier, together with the Ford
                // preferred service warehouse.
                AlteraFordItemEstoque(
                    filtro.ItemEstoque.Empresa,
                    filtro.ItemEstoque.ItemEstoque,
                    new PecItemFordModel()
                    {
                        FornecedorItemDsh = filtro.ItemEstoque.Fornecedor,
                        DepositoPreferencialAtendimento = filtro.ItemEstoque.DepositoPrefAtendFord
                    },
                    transaction
                );

                // GMB data carries the two warranty prices, the factory class and the GMB status
                // from the same request.
                AlteraGmbItemEstoque(
                    filtro.ItemEstoque.Empresa,
                    filtro.ItemEstoque.ItemEstoque,
                    new PecItemGmbModel()
                    {
                        BaseGarantia = filtro.ItemEstoque.PrecoBaseGarantia,
                        ClasseFabrica = filtro.ItemEstoque.ClasseFabrica,
                        GarantiaBalcao = filtro.ItemEstoque.PrecoGarantiaBalcao,
                        Status = filtro.ItemEstoque.StatusGmb
                    },
                    transaction
                );

                // Rennotia data carries the coding system, marketing code, reference code and the
                // sprinter flag.
                AlterarRennotiaItemEstoque(
                    filtro.ItemEstoque.Empresa,
                    filtro.ItemEstoque.ItemEstoque,
                    new PecItemRennotiaModel()
                    {
                        Codificacao = filtro.ItemEstoque.SistCodificacaoMb,
                        CodigoMkt = filtro.ItemEstoque.CodMkt,
                        CodigoReferencia = filtro.ItemEstoque.CodReferenciaRennotia,
                        PecaSprinter = filtro.ItemEstoque.PecaSprinter,
                    },
                    transaction
                );

                // The edit code falls back to the public code when ItemEdicao is blank. For
                // example, ItemEdicao "" with public code "XY123" stores "XY123". The LoteCompra
                // `is var` pattern always matches, so that value passes through unchanged, null
                // included.
                AlteraInformacoesAdicionaisItemEstoque(
                    filtro.ItemEstoque.Empresa,
                    filtro.ItemEstoque.ItemEstoque,
                    new PecItemInformacoesAdicionaisModel()
                    {
                        CalculaPisCofinsStMonofase = filtro.ItemEstoque.CalculaPisCofinsStMonofase,
                        CanceladoFabrica = filtro.ItemEstoque.CanceladoFabrica,
                        CodigoEanGtin = filtro.ItemEstoque.CodEanGtin,
                        CodigoEanTributacaoGtin = filtro.ItemEstoque.CodEanTribGtin,
                        CodigoEdicao = string.IsNullOrWhiteSpace(filtro.ItemEstoque.ItemEdicao) ? filtro.ItemEstoque.ItemEstoquePub : filtro.ItemEstoque.ItemEdicao,
                        CodigoFornecedorItemDsh = filtro.ItemEstoque.Fornecedor,
                        CodigoInvertido = filtro.ItemEstoque.CodigoInvertido,
                        CodigoLoteEconomico = filtro.ItemEstoque.LoteEconomico,
                        CodigoReferenciaFabrica = filtro.ItemEstoque.CodigoReferenciaFabrica,
                        ItemSazonal = filtro.ItemEstoque.Sazonal,
                        LoteCompra = (filtro.ItemEstoque.LoteCompra is var lote_compra) ? lote_compra: null,
                        PreSelecionadoInventario = filtro.ItemEstoque.PreSelInventario,
                        TipoIndustrializacao = filtro.ItemEstoque.TipoIndustrializacao,
                        UnidadeMedidaConversao = filtro.ItemEstoque.UnidadeMedidaConversao
                    },
                    transaction
                );
            }
            catch (BeltaroException le)
            {
                // Only BeltaroException is caught here. It is rolled back and rethrown with status
                // 500 and the full text of the original exception. Any other exception type leaves
                // the method without reaching the rollback or the commit.
                DbContext.RollbackTransaction(transaction);
                // The caught exception is kept as the inner argument, and MensagemResumida derives
                // the short message from its full text. A new stack trace with file information is
                // captured at this point.
                throw new BeltaroException(le, BeltaroException.MensagemResumida(le.ToString()), le.ToString(), new System.Diagnostics.StackTrace(true), 500);
            }

            // Reached only when every step above finished without an exception.
            DbContext.CommitTransaction(transaction);

            // Returns the internal item number, newly assigned on insert or read back on update,
            // with a fixed success message.
            return new SalvarItemEstoqueResultModel
            {
                ItemEstoque = filtro.ItemEstoque.ItemEstoque,
                Mensagem = "Registro salvo com sucesso"
            };
        }

        /// <summary>
        /// Realiza busca no banco de dados dos campos Speeder, Para Brisa, Indice Lincxcommerce, Substituido Citroen Tordavik, Código SCO, partindo do código da marca acessado na tela de Manutenção
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        public ObtemCamposMarcasItemEstoqueModel ObtemCamposMarcasItemEstoque(int Empresa, int Revenda)
        {
            // Every flag below is derived from a single read of the revenda's brand record.
            var retorno = new ObtemCamposMarcasItemEstoqueModel();
            var marca = moduloGerRevenda.ObterDadosMarca(Empresa, Revenda);

            // Only the CITR and PEUG brand codes have a display text; it becomes the Speeder label
            // below.
            var mapaMarca = new Dictionary<string, string>()
            {
                { "CITR", "Citroën" },
                { "PEUG", "Tordavik" }
            };

            // Each flag is an exact, case-sensitive comparison with the brand code, so "volv" or
            // "VOLV " would not set HabilitaVolvo.
            retorno.HabilitaVolvo = marca.Marca == "VOLV";
            retorno.HabilitaSelrozo = marca.Marca == "TOYO";
            retorno.MarcaGM = marca.Marca == "GM";
            // RENNOTIA revendas show a longer label for the usage field.
            retorno.LabelUtilizacaoRennotia = marca.Marca == "RENNOTIA" ? "Utilização/Inf. Técnica" : "Utilização";

            // Speeder is enabled only for CITR or PEUG revendas whose own brand parameter returns
            // "S". Only the matching brand's parameter module is queried. For example, a PEUG
            // revenda with parameter "S" gets true, while a GM revenda gets false without any
            // parameter read.
            retorno.UtilizaSpeederMarcas = new ObtemCamposUtilizaSpeederMarcaItemEstoqueModel
            {
                Habilita =  marca.Marca == "CITR" ? citParametroModulo.CitrUtilizaSpeeder(Empresa, Revenda) == "S" :
                                (marca.Marca == "PEUG" && peuParametroModulo.PeugUtilizaSpeeder(Empresa, Revenda) == "S")
            };

            // Brands outside the map get an empty text, never null.
            if (mapaMarca.TryGetValue(marca.Marca, out var texto))
            {
                retorno.UtilizaSpeederMarcas.Texto = texto;
            }
            else
            {
                retorno.UtilizaSpeederMarcas.Texto = "";
            }
            // TipoMarca "P" sets CaracteristicaTipoQuimica; any other value clears it.
            retorno.CaracteristicaTipoQuimica = marca.TipoMarca == "P";

            return retorno;
        }

        /// <summary>
        /// Método responsável por verificar no banco de dados o campo Hifen em parâmetros e brisas, e em seguida retorná-los na tela de Manutenção com as descrições sugeridas
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>

        public ObtemCamposPecParamentroItemEstoqueModel ObtemCamposHifenItemEstoque(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            // When no parameter record is found, the result is returned with its flags left at
            // their default values.
            var retorno = new ObtemCamposPecParamentroItemEstoqueModel();

            // Parameters are read for the given company and revenda, through the caller's
            // transaction when one is passed.
            var parametrosBrisa = pecParametroModulo.BuscaParametrosHifen(new BuscaParametrosHifenRequestModel()        
            {
                Empresa = Empresa,
                Revenda = Revenda
            }, transaction);
           
            if(parametrosBrisa != null)
            {
                // Each flag is true only for the character 'S'; 'N', a blank or any other
                // character gives false. For example, ObrigarNcm 'S' yields ObrigarNCM true.
                if (parametrosBrisa.HifenCodigoBarras == 'S')
                {
                    retorno.HifenCodigoBarras = true;
                }
                else
                {
                    retorno.HifenCodigoBarras = false;
                }

                if (parametrosBrisa.ObrigarNcm == 'S')
                {
                    retorno.ObrigarNCM = true;
                }
                else
                {
                    retorno.ObrigarNCM = false;
                }

                // The same 'S'-only rule applies to the swap flag.
                if (parametrosBrisa.TrocaPontoVirgulaBarra == 'S')
                {
                    retorno.TrocaPontoVirgulaPorBarra = true;
                }
                else
                {
                    retorno.TrocaPontoVirgulaPorBarra = false;
                }
            }
            
            return retorno;
        }

        /// <summary>
        /// Reads the revenda's WMS integration setting and exposes it to the screen as a boolean.
        /// </summary>
        public ObtemCamposGerRevendaItemEstoqueModel ObtemCamposUsarIntegracaoWMSItemEstoque(int Empresa, int Revenda)
        {
            var retorno = new ObtemCamposGerRevendaItemEstoqueModel();
            var integracaoWMS = moduloGerRevenda.ObtemIntegracaoWMS(Empresa, Revenda);

            // Compared as a char: only 'S' enables the integration; every other value, including
            // 'N', disables it.
            if (integracaoWMS == 'S')
            {
                retorno.UsarIntegracaoWMS = true;
            }
            else
            {
                retorno.UsarIntegracaoWMS = false;
            } 

            return retorno;
        }
    }
}
