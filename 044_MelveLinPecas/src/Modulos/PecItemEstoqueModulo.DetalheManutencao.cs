/*
 * Reads, edits and deletes stock items in PEC_ITEM_ESTOQUE and manages the photos linked to them.
 * All database work goes through the shared DbContext, with colon-prefixed bind parameters filled
 * from the properties of the request objects. The detail lookup and the group/brand search throw a
 * 412 BeltaroException when nothing matches. The maintenance read and write build their column
 * lists from the same three permission checks, so a user with given permissions writes the same
 * columns they were given to read. Photo listing loads each image from disk or from the stored
 * record, and photo insert/remove and item removal each run several statements in one DbContext
 * transaction, rolling back and rethrowing on failure.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {

        /// <summary>
        /// Returns every mapped column of one item, matched by the filter's ItemEstoque and Empresa
        /// properties; a missing row becomes a 412 error instead of a null return.
        /// </summary>
        public PecItemEstoqueCompletoModel DetalheItemEstoque(FiltroDetalheItemEstoqueModel filtro)
        {
            string filtros = string.Empty, query, select = string.Empty;

            #region de para ordem usado no from, pos indica a ordem no retorno
            // Each column is aliased to the PecItemEstoqueCompletoModel property name so Obter can
            // map the row by name; a new column needs both its SQL name and an alias that matches
            // a property.
            select = @"SELECT 
						EMPRESA Empresa,
						ITEM_ESTOQUE ItemEstoque,
						MARCA Marca,
						GRUPO Grupo,
						GRUPO_DESCONTO GrupoDesconto,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						CODIGO_INVERTIDO CodigoInvertido,
						DES_ITEM_ESTOQUE DesItemEstoque,
						PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
						PRECO_GARANTIA PrecoGarantia,
						ALIQUOTA_IPI AliquotaIpi,
						QTD_EMBALAGEM QtdEmbalagem,
						PESO_ITEM PesoItem,
						PRECO_CUSTO PrecoCusto,
						CODIGO_TRIBUTACAO_E CodigoTributacaoE,
						CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                        CODIGO_TRIBUTACAO_BONIF CodigoTributacaoBonif,
						UNIDADE_MEDIDA UnidadeMedida,
						CATEGORIA Categoria,
						EXCECAO Excecao,
						USUARIO_EXCECAO UsuarioExcecao,
						DTA_EXCECAO DtaExcecao,
						UTILIZACAO_ITEM UtilizacaoItem,
						DTA_PRECO_ATUAL DtaPrecoAtual,
						CODIGO_ITEM_FILIAL CodigoItemFilial,
						PRECO_ALTERNATIVO PrecoAlternativo,
						INDICE_DE_PRECO IndiceDePreco,
						PRECO_A_VISTA PrecoAVista,
						PRECO_PUBLICO_ANTER PrecoPublicoAnter,
						DTA_PRECO_ANTER DtaPrecoAnter,
						POSICAO_FISCAL PosicaoFiscal,
						PESO_EMBALAGEM PesoEmbalagem,
						BASE_PIS BasePis,
						BASE_COFINS BaseCofins,
						SIST_CODIFICACAO_MB SistCodificacaoMb,
						SAZONAL Sazonal,
						DTA_DO_CADASTRO DtaDoCadastro,
						IPI_VENDA IpiVenda,
						SITUACAO Situacao,
						CANCELADO_FABRICA CanceladoFabrica,
						STATUS_GMB StatusGmb,
						AUTOGIRO_GMB AutogiroGmb,
						DEMANDA_DIARIA_GMB DemandaDiariaGmb,
						ITEM_EDICAO ItemEdicao,
						ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
						ITEM_ESTOQUE_SUBSTITUTO ItemEstoqueSubstituto,
						ACRESCIMO_DESCONTO AcrescimoDesconto,
						ITEM_DE_FABRICA ItemDeFabrica,
						FORNECEDOR Fornecedor,
						CODIGO_REFERENCIA_FABRICA CodigoReferenciaFabrica,
						LOTE_ECONOMICO LoteEconomico,
						PRECO_BASE_GARANTIA PrecoBaseGarantia,
						PRECO_GARANTIA_BALCAO PrecoGarantiaBalcao,
						PECA_DSH PecaDsh,
						COD_REFERENCIA_RENNOTIA CodReferenciaRennotia,
						CANCEL_DISTRIB CancelDistrib,
						DTA_CANCEL_DISTRIB DtaCancelDistrib,
						PRECO_EMERGENCIAL_IXVIVAN PrecoEmergencialIxvivan,
						STATUS_IXVIVAN StatusIxvivan,
						PCT_PIS_IMPORTA PctPisImporta,
						PCT_COFINS_IMPORTA PctCofinsImporta,
						COD_PRODUTO_ANP CodProdutoAnp,
						COD_CARACTERISTICA_ANP CodCaracteristicaAnp,
						COD_AFERICAO_ANP CodAfericaoAnp,
						COD_UNID_MED_CARACT_ANP CodUnidMedCaractAnp,
						VAL_CARACTERISTICA_ANP ValCaracteristicaAnp,
						MASSA_ESPECIFICA MassaEspecifica,
						PRECO_MARKUP PrecoMarkup,
						DATA_PRECO_MARKUP DataPrecoMarkup,
						ARREDONDA_TRUNCA ArredondaTrunca,
						MANUFATURA_PROPRIA_TERCEIROS ManufaturaPropriaTerceiros,
						DEPOSITO_PREF_ATEND_FORD DepositoPrefAtendFord,
						CLASSE_FABRICA ClasseFabrica,
						COD_EAN_GTIN CodEanGtin,
						COD_EAN_TRIB_GTIN CodEanTribGtin,
						PECA_SPRINTER PecaSprinter,
						ORIGEM_PECA OrigemPeca,
						IMPOSTO_IMPORTACAO ImpostoImportacao,
						ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
						TIPO_INDUSTRIALIZACAO TipoIndustrializacao,
						ICMS_FIASA IcmsFiasa,
						ICMS_CONCESS IcmsConcess,
						PIS_COFINS_FIASA PisCofinsFiasa,
						PIS_COFINS_CONCESS PisCofinsConcess,
						SUBSTITUIDO_VNR_RALRETOR SubstituidoVnrRalretor,
						DES_ITEM_ESTOQUE_ANP DesItemEstoqueAnp,
						CODIGO_SPEEDER CodigoSpeeder,
						SUBSTITUIDO_CITROEN_TORDAVIK SubstituidoCitroenTordavik,
						CODIGO_EXTARIFARIO CodigoExtarifario,
						CEST Cest,
						UNIDADE_MEDIDA_CONVERSAO UnidadeMedidaConversao,
						PRE_SEL_INVENTARIO PreSelInventario,
						COD_MKT CodMkt,
						ENVIADO_DATALAKE EnviadoDatalake,
						DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
						QTDE_REPOS_AUTOPART_VW QtdeReposAutopartVw,
						BASE_DA_TROCA BaseDaTroca,
						CALCULA_PIS_COFINS_ST_MONOFASE CalculaPisCofinsStMonofase,
						COD_SEGMENTO_NCM CodSegmentoNcm,
						ITEM_RAIZ_AGRUPADO ItemRaizAgrupado,
						FRANCHISE Franchise,
						LOTE_COMPRA LoteCompra,
						ALTURA_ITEM AlturaItem,
						LARGURA_ITEM LarguraItem,
						COMPRIMENTO_ITEM ComprimentoItem,
						DTA_PROCESSAMENTO DtaProcessamento,
						SUB_GRUPO SubGrupo,
						DIVCOD_RENNOTIA DivcodRennotia,
						INDICE_LINXCOMMERCE IndiceLinxcommerce,
						ITEM_RECON ItemRecon,
						ITEM_VENDIDO_RECON ItemVendidoRecon,
						PERC_DESCONTO_AUTO_BUSCA PercDescontoAutoBusca,
						REDUCAO_BASE_ICMS ReducaoBaseIcms,
						NAO_CONSIDERA_ADRCST NaoConsideraAdrcst,
						COR_ITEM CorItem,
						TAMANHO_ITEM TamanhoItem,
						DESCR_LONGA DescrLonga,
						PREFIXO_VOLVO PrefixoVolvo,
						PARTNUMBER_VOLVO PartnumberVolvo,
						PRECO_DEALER_NET_RS_VOLVO PrecoDealerNetRsVolvo,
						PRECO_DEALER_NET_SC_VOLVO PrecoDealerNetScVolvo,
						PRECO_DEALER_NET_PR_VOLVO PrecoDealerNetPrVolvo,
						DRT_RENNOTIA DrtRennotia,
						CODIGO_FABRICANTE CodigoFabricante,
						DIAS_PREPARACAO_ENVIO DiasPreparacaoEnvio,
						DES_TITULO_ECOMMERCE DesTituloEcommerce,
						DTA_ALTER_PRECO_ECOMMERCE DtaAlterPrecoEcommerce,
						COD_BARRA CodBarra,
						COD_BARRA_TRIB CodBarraTrib,
                        COD_BARRA_CAIXA CodBarraCaixa,
						CODIGO_TOPMOTIVE CodigoTopmotive,
						PERC_DESCONTO_SCA PercDescontoSca,
						ICMS_NAO_CONTRIBUINTE IcmsNaoContribuinte,
						ICMS_COMPRA IcmsCompra,
						MARGEM_CONTRIBUICAO MargemContribuicao,
						CALCULA_PIS_COFINS_ST_NAOMONOF CalculaPisCofinsStNaomonof,
						IGNORAR_TRIGGER IgnorarTrigger,
						DTA_ALTER_ECOMMERCE DtaAlterEcommerce,
						CODIGO_CAI CodigoCai,
						COMMERCE_GARANTIA CommerceGarantia,
						COMMERCE_SOMENTE_SKU CommerceSomenteSku,
						SUB_CATEGORIA SubCategoria,
						PCT_LUCRO_ITEM PctLucroItem,
						SCA_PECA_ENVIO_DSM ScaPecaEnvioDsm,
						DTA_INATIVACAO DtaInativacao,
						ITEM_CORINGA ItemCoringa,
						BLOQUEAR_COMPRA BloquearCompra,
						DTA_BLOQUEIO_COMPRA DtaBloqueioCompra,
						USUARIO_BLOQUEIO_COMPRA UsuarioBloqueioCompra";
            #endregion;

            query = select;
            query += " FROM PEC_ITEM_ESTOQUE";
            filtros += @" WHERE ITEM_ESTOQUE = :ItemEstoque 
                           AND EMPRESA = :Empresa";
            // The result is the select list, " FROM PEC_ITEM_ESTOQUE", a space, then the WHERE
            // clause; the leading spaces keep the pieces from running together.
            string sql = $"{query} {filtros}";
            // filtro is the parameter source, so it must expose ItemEstoque and Empresa for the
            // :ItemEstoque and :Empresa binds.
            var itemEstoque = DbContext.Obter<PecItemEstoqueCompletoModel>(sql, filtro);

            if (itemEstoque == null)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", string.Empty, null, 412, "", null);
            }

            return itemEstoque;
        }

        /// <summary>
        /// Lists company, code and description of the items of one brand and group, optionally
        /// narrowed by description text and item number; an empty result throws a 412 error rather
        /// than returning an empty list.
        /// </summary>
        public List<PecItemEstoqueBaseDescModel> BuscarItensGrupoMarca(PecItemFiltroGrupoMarcaRequest filtro)
        {
            // Each optional condition starts with AND because it is appended after the fixed WHERE
            // conditions of the query below.
            string filtros = string.Empty;
            if (!string.IsNullOrEmpty(filtro.DescricaoItem))
            {
                // The caller's request object is changed in place: "abc" becomes "%abc%", matching
                // any description that contains it. If the same request is passed again the value
                // is wrapped again, "%%abc%%", which still matches the same text.
                filtro.DescricaoItem = "%" + filtro.DescricaoItem + "%";
                filtros += "AND DES_ITEM_ESTOQUE LIKE :DescricaoItem ";
            }

            // ItemEstoque can be null; only a non-null number adds the exact-match condition.
            if (filtro.ItemEstoque != null)
            {
                filtros += "AND ITEM_ESTOQUE = :ItemEstoque ";
            }

            string query = $@"SELECT
                            EMPRESA Empresa,
                            ITEM_ESTOQUE ItemEstoque,
                            DES_ITEM_ESTOQUE DesItemEstoque
                        FROM
                            PEC_ITEM_ESTOQUE
                        WHERE
                            MARCA = :Marca
                            AND GRUPO = :Grupo
                            AND EMPRESA = :Empresa
                            {filtros}
                        ";

            // Marca, Grupo and Empresa always bind from the request, plus DescricaoItem and
            // ItemEstoque when their conditions were added.
            List<PecItemEstoqueBaseDescModel> listaItem = DbContext.ObterLista<PecItemEstoqueBaseDescModel>(query, filtro);
            if (listaItem.Count > 0)
            {
                return listaItem;
            }
            else
            {
                throw new BeltaroException("Nenhum registro encontrado", null, 412, "", null);
            }
        }

        /// <summary>
        /// Reads the editable fields of one item, choosing columns by the user's permissions, and
        /// returns them wrapped with the field names the screen may enable.
        /// </summary>
        public PecItemModelView<PecItemManutencaoModel> ObtemManutencaoPecItemEstoque(int usuario, int empresa, int itemEstoque)
        {
            // Keys are table columns; values are the aliases that become PecItemManutencaoModel
            // property names and the field names passed to HabilitaCampos.
            var coluns = new Dictionary<string, string>{
                    {"ITEM_ESTOQUE_PUB", "CodigoFabricante"},
                    {"MARCA", "Marca"},
                    {"GRUPO", "Grupo"},
                    {"SUB_GRUPO", "SubGrupo"},
                    {"GRUPO_DESCONTO", "GrupoDesconto"},
                    {"UNIDADE_MEDIDA", "UnidadeMedida"},
                    {"INDICE_DE_PRECO", "IndicePreco"},
                    {"QTD_EMBALAGEM", "QtdEmbalagem"},
                    {"CATEGORIA", "Categoria"},
                    {"UTILIZACAO_ITEM", "Utilizacao"},
                    {"PESO_ITEM", "PesoItem"},
                    {"PESO_EMBALAGEM", "PesoEmbalagem"},
                    {"MASSA_ESPECIFICA", "MassaEspecifica"},
                    {"DTA_PRECO_ATUAL", "DataPrecoAtual"},
                    {"DTA_PRECO_ANTER", "DataPrecoAnterior"},
                    {"DTA_DO_CADASTRO", "DataCadastro"},
                    {"SITUACAO", "Situacao"},
                    {"BASE_DA_TROCA", "BaseTroca"},
                    {"ITEM_DE_FABRICA", "ItemFabrica"},

            };
            // Permission codes 788, 326 and 377 each unlock extra columns;
            // AlterarManutencaoItemEstoque checks the same codes, so the update covers the same
            // columns as this read.
            if (funcoesGerais.PermissaoFuncao(usuario, 788, null))
                coluns.Add("DES_ITEM_ESTOQUE", "Descricao");

            if (funcoesGerais.PermissaoFuncao(usuario, 326, null))
                coluns.Add("ACRESCIMO_DESCONTO", "AcrescimoDesconto");

            if (funcoesGerais.PermissaoFuncao(usuario, 377, null))
            {
                coluns.Add("CODIGO_TRIBUTACAO_E", "CodigoTributacaoEntrada");
                coluns.Add("CODIGO_TRIBUTACAO_S", "CodigoTributacaoSaida");
            }

            // Each pair becomes "COLUMN as Alias ", joined by commas, e.g. "MARCA as Marca ,GRUPO
            // as Grupo ".
            string columns = $@"select
                               {string.Join(",", coluns.Select(kv => $"{kv.Key} as {kv.Value} ").ToArray())}
                            from
                                PEC_ITEM_ESTOQUE
                            where
                                ITEM_ESTOQUE = :ItemEstoque and
                                EMPRESA = :Empresa";
            // Item and company bind from an anonymous object whose property names match
            // :ItemEstoque and :Empresa.
            PecItemModelView<PecItemManutencaoModel> retorno = new PecItemModelView<PecItemManutencaoModel>(DbContext.Obter<PecItemManutencaoModel>(columns, new { ItemEstoque = itemEstoque, Empresa = empresa }));

            //sempre habilita os campos mesmo q eles estejam vazios, ja que no SqlDataReader vai ignora-los no modelo
            retorno.HabilitaCampos(coluns.Values.ToArray());

            // These calls enable the permission-dependent fields again only when their column was
            // added; the dictionary is looked up by column, and the name enabled is the alias.
            if (coluns.ContainsKey("DES_ITEM_ESTOQUE"))
            {
                retorno.HabilitaCampos(coluns["DES_ITEM_ESTOQUE"]);
            }
            if (coluns.ContainsKey("ACRESCIMO_DESCONTO"))
            {
                retorno.HabilitaCampos(coluns["ACRESCIMO_DESCONTO"]);
            }
            if (coluns.ContainsKey("CODIGO_TRIBUTACAO_E"))
            {
                retorno.HabilitaCampos(coluns["CODIGO_TRIBUTACAO_E"]);
                retorno.HabilitaCampos(coluns["CODIGO_TRIBUTACAO_S"]);
            }

            return retorno;
        }

        /// <summary>
        /// Updates the item's maintenance fields from model, writing only the columns the user's
        /// permissions allow, using the same permission codes as ObtemManutencaoPecItemEstoque.
        /// </summary>
        public void AlterarManutencaoItemEstoque(int usuario, int itemEstoque, PecItemManutencaoModel model)
        {
            // Each bind name equals the alias used in ObtemManutencaoPecItemEstoque, so a model
            // read there can be sent back; values come from model's properties of those names.
            List<string> filtros = new List<string>()
            {
                "ITEM_ESTOQUE_PUB = :CodigoFabricante",
                "MARCA = :Marca",
                "GRUPO = :Grupo",
                "SUB_GRUPO = :SubGrupo",
                "GRUPO_DESCONTO = :GrupoDesconto",
                "UNIDADE_MEDIDA = :UnidadeMedida",
                "INDICE_DE_PRECO = :IndicePreco",
                "QTD_EMBALAGEM = :QtdEmbalagem",
                "CATEGORIA = :Categoria",
                "UTILIZACAO_ITEM = :Utilizacao",
                "PESO_ITEM = :PesoItem",
                "PESO_EMBALAGEM = :PesoEmbalagem",    
                "MASSA_ESPECIFICA = :MassaEspecifica",
                "DTA_PRECO_ATUAL = :DataPrecoAtual",
                "DTA_PRECO_ANTER = :DataPrecoAnterior",
                "DTA_DO_CADASTRO = :DataCadastro",
                "SITUACAO = :Situacao",
                "BASE_DA_TROCA = :BaseTroca",
                "ITEM_DE_FABRICA = :ItemFabrica",
            };

            if (funcoesGerais.PermissaoFuncao(usuario, 788, null))
                filtros.Add("DES_ITEM_ESTOQUE = :Descricao");

            if (funcoesGerais.PermissaoFuncao(usuario, 326, null))
                filtros.Add("ACRESCIMO_DESCONTO = :AcrescimoDesconto");

            if (funcoesGerais.PermissaoFuncao(usuario, 377, null))
            {
                filtros.Add("CODIGO_TRIBUTACAO_E = :CodigoTributacaoEntrada");
                filtros.Add("CODIGO_TRIBUTACAO_S = :CodigoTributacaoSaida");
            }

            // The item number from the argument is placed into the SQL text as a literal, not
            // bound; model supplies every other value.
            string columns = $@"update
                                PEC_ITEM_ESTOQUE
                            set
                               {string.Join(",", filtros)}
                            where
                                ITEM_ESTOQUE = {itemEstoque}";
            DbContext.Execute(columns, model, null, true);
        }

        /// <summary>
        /// Lists the photos of one published item together with the branch's image directory,
        /// building each row's full file path in SQL.
        /// </summary>
        public IEnumerable<PecaFotoCapaModel> ConsultaDiretorioDeFotos(DadosPecaFotosModel pecaFotos)
        {
            // SQL Server concatenates strings with "+" and the other provider used here with "||",
            // so the path expression uses whichever the current connection needs.
            string concat = (DbContext.IsSqlServer()) ? "+" : "||";
            // Caminho is the directory plus CAMINHO_ARQUIVO, e.g. "dir/" and "a.jpg" give
            // "dir/a.jpg"; rows without a directory are dropped, and Capa shows 'Não' for 'N' and
            // 'Sim' for any other value.
            string sqlSelectPath =
                $@"select
	                        CP.ID_FOTO Id,
	                        CP.DATA_INCLUSAO DataInclusao,
	                        EMP.DIR_IMAGEM_ITEM Diretorio,
	                        (case CH.CAPA when 'N' then 'Não' else 'Sim' end) Capa,
	                        (EMP.DIR_IMAGEM_ITEM {concat} CP.CAMINHO_ARQUIVO) Caminho
                            from
	                            PEC_FOTO_PECA CH,
	                            PEC_FOTO_CAPA CP
                            inner join
	                        GER_REVENDA EMP ON (EMP.EMPRESA = :Empresa and EMP.REVENDA = :Revenda)
                            inner join
	                        PEC_ITEM_ESTOQUE VM ON VM.ITEM_ESTOQUE_PUB = :ItemEstoquePub and VM.EMPRESA = :Empresa
                            where
	                        CH.ID_FOTO = CP.ID_FOTO
	                        and EMP.DIR_IMAGEM_ITEM is not null
	                        and CH.ITEM_ESTOQUE_PUB = :ItemEstoquePub";

            return DbContext.ObterLista<PecaFotoCapaModel>(sqlSelectPath, pecaFotos);
        }

        /// <summary>
        /// Fills each photo's Imagem as Base64 text, from the file on disk when the path exists,
        /// otherwise from the stored image record looked up by photo Id.
        /// </summary>
        public IEnumerable<PecaFotoCapaModel> ObterPecaFotos(DadosPecaFotosModel pecaFotos)
        {
            var fotos = ConsultaDiretorioDeFotos(pecaFotos);
            // Loop bodies run on several threads, so failures go into a thread-safe queue instead
            // of stopping the loop; every photo is attempted before any error is reported.
            var exceptions = new ConcurrentQueue<Exception>();

            Parallel.ForEach(fotos, foto =>
            {
                try
                {
                    // When neither the file nor a stored record exists, Imagem keeps whatever the
                    // query left in it.
                    if (File.Exists(foto.Caminho))
                    {
                        byte[] bytes = File.ReadAllBytes(foto.Caminho);
                        foto.Imagem = Convert.ToBase64String(bytes);
                    }
                    else
                    {
                        PecFotoImagemModel fotoPeca = new PecFotoImagemModulo().Obter(foto.Id, null);

                        if (fotoPeca != null)
                        {
                            foto.Imagem = fotoPeca.Imagem;
                        }
                    }
                }
                catch (Exception ex)
                {
                    exceptions.Enqueue(ex);
                }
            });

            // All collected errors become one AggregateException wrapped in a 412
            // BeltaroException, so one unreadable photo fails the whole call.
            if (exceptions.Any())
            {
                var error = new AggregateException(exceptions);
                throw new BeltaroException(error, error.Message, string.Empty, null, 412, "", null);
            }

            // The objects filled by the loop are the ones returned; ObterLista yields a list, as
            // BuscarItensGrupoMarca assigns it, so the Imagem values persist.
            return fotos;
        }

        /// <summary>
        /// Writes a photo as three records in one transaction: the cover record first, because its
        /// returned id links the item and image records.
        /// </summary>
        public void AdicionaFotoItem(PecFotoPostRequestModel dadosRequisicao)
        {
            var transaction = DbContext.BeginTrasaction();

            try
            {
                var idInserido = new PecFotoCapaModulo(DbContext).Gravar(dadosRequisicao, transaction);
                new PecFotoPecaModulo(DbContext).Gravar(dadosRequisicao, idInserido, transaction);
                new PecFotoImagemModulo(DbContext).Gravar(dadosRequisicao, idInserido, transaction);
            }catch (Exception ex)
            {
                // Rolling back means none of the three records stays when any write fails; a
                // BeltaroException passes through unchanged, others become 500 errors carrying
                // their full text.
                DbContext.RollbackTransaction();
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true), 500, "", null);
            }

            // Commit is reached only when all three writes succeeded.
            DbContext.CommitTransaction();
        }

        /// <summary>
        /// Deletes a photo's image, item link and cover records in one transaction, in the reverse
        /// order of AdicionaFotoItem.
        /// </summary>
        public void RemoveFotoItem(PecFotoPecaRequestModel dadosRequisicao)
        {
            var transaction = DbContext.BeginTrasaction();

            try
            {
                new PecFotoImagemModulo(DbContext).Apagar(dadosRequisicao, transaction);
                new PecFotoPecaModulo(DbContext).Apagar(dadosRequisicao, transaction);
                new PecFotoCapaModulo(DbContext).Apagar(dadosRequisicao, transaction);

            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction();
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true), 500, "", null);
            }

            // Commit is reached only after all three deletes succeeded; any failure rolls back
            // above.
            DbContext.CommitTransaction();
        }

        /// <summary>
        /// Deletes a company's item and its rows in related tables, all inside one transaction so a
        /// failure rolls every delete back.
        /// </summary>
        public void RemoveItemEstoque(int idEmpresa, int idItemEstoque)
        {
            // The loop deletes from these tables in this order, so the last entry,
            // PEC_ITEM_ESTOQUE, is deleted after the other tables.
            string[] tabelasRelacionadasEstoque = new string[] {"PEC_ITEM_RELACAO", "PEC_ITEM_REVENDA", "PEC_TABELA_PRECO_ITEM", "NIS_ITEM_ESTOQUE", PEC_ITEM_ESTOQUE};

            // Relations are removed where the item appears on either side, as ITEM_ESTOQUE or as
            // ITEM_PUBLICO.
            string sql = @"delete from 
                                PEC_ITEM_RELACAO
                            where 
                                EMPRESA = :Empresa 
                                and (ITEM_ESTOQUE = :ItemEstoque or ITEM_PUBLICO = :ItemEstoque)";

            var transaction = DbContext.BeginTrasaction();
            try
            {
                // One anonymous object binds :Empresa and :ItemEstoque for every statement in the
                // transaction.
                var request = new { Empresa = idEmpresa, ItemEstoque = idItemEstoque };

                // Remove a relação do item com outros itens.
                DbContext.Execute(sql, request, transaction);

                // Remove os relacionamentos relacionados a empresa e ao item estoque
                foreach (string tabela in tabelasRelacionadasEstoque)
                {
                    // Table names cannot be bind parameters, so each is inserted into the SQL
                    // text; every listed table must have EMPRESA and ITEM_ESTOQUE columns.
                    sql = $@"delete from {tabela} where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque";
                    DbContext.Execute(sql, request, transaction);
                }


            } catch(Exception ex)
            {
                // A BeltaroException is rethrown as is so its status code and message survive; any
                // other exception is wrapped with status 500 and its full text.
                DbContext.RollbackTransaction();
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new StackTrace(true), 500, "", null);
            }
            // Commit is reached only after every delete succeeded.
            DbContext.CommitTransaction();
        }
    }
}
