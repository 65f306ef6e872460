/*
 * Reads and updates one stock item's location, tax, factory price, extra information, GMB and
 * Rennotia data, plus its supplier links. The data lives in PEC_ITEM_REVENDA (per company and
 * dealership) and PEC_ITEM_ESTOQUE (per company), and the two lookup lists come from
 * PEC_CLASS_FISCAL and PEC_UNIDADE_MEDIDA. Several read methods keep a column-to-property
 * dictionary that builds the select list and names the fields handed to HabilitaCampos. Permission
 * numbers checked through funcoesGerais.PermissaoFuncao decide which fields are enabled. The
 * matching update methods check the same numbers to decide which columns go into the SET clause,
 * so the read side and the write side must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Runs two queries: one gets the dealership's MARCA from GER_REVENDA, the other gets the
        /// item's location row from PEC_ITEM_REVENDA. The result is wrapped in a PecItemModelView,
        /// and the brand and the user's permissions 518 and 48 pick the property names passed to
        /// HabilitaCampos or RemoveCampos.
        /// </summary>
        public PecItemModelView<PecItemLocalizacaoModel> ObtemLocalizacaoItemEstoque(int usuario, int empresa, int revenda, int itemEstoque)
        {
            // The brand is read only to choose the MadFixo handling further down. Its parameter
            // object is reused for the second query.
            var commandText = @"select MARCA from GER_REVENDA where EMPRESA = :Empresa and REVENDA = :Revenda";
            var parametros = new { Empresa = empresa, Revenda = revenda };
            var marca = this.DbContext.Obter<string>(commandText, parametros);

            // Keys are PEC_ITEM_REVENDA columns and values are PecItemLocalizacaoModel property
            // names. The same map builds the select aliases and supplies the field names for
            // HabilitaCampos, so a new column needs one entry here and a matching SET line in
            // AlterarLocalizacaoItemEstoque.
            var locacaoPecaMap = new Dictionary<string, string>()
            {
                {"LOCACAO_ZONA", "Zona"},
                {"COD_ITEM_TRANSFERENCIA", "CodigoRecebimentoTransferencia"},
                {"LOCACAO_ZONA_A", "ZonaAlternativa"},
                {ESTOQUE_IDEAL_MAD_FIXO_TOY, "MadFixo"},
                {"LOCACAO_RUA", "Rua"},
                {"LOCACAO_RUA_A", "RuaAlternativa"},
                {"LOCACAO_ESTANTE", "Estante"},
                {"LOCACAO_ESTANTE_A", "EstanteAlternativa"},
                {"LOCACAO_PRATELEIRA", "Prateleira"},
                {"LOCACAO_PRATELEIRA_A", "PrateleiraAlternativa"},
                {"LOCACAO_NUMERO", "Numero"},
                {"LOCACAO_NUMERO_A", "NumeroAlternativo"},
                {"QTD_RES_OFICINA", "ReservaTecnica"},
                {"PRC_IMPORTACAO_CI", "ImportacaoCI"},
                {"CODIGO_FCI", "CodigoFCI"},
                {"PCT_MARGEM_LUCRO", "MargemLucro"}
            };

            // Each pair becomes "COLUMN as Property", for example "LOCACAO_ZONA as
            // Zona,LOCACAO_RUA as Rua,...". Column order does not matter because the mapping goes
            // by alias.
            commandText = $"select {string.Join(",", locacaoPecaMap.Select(kv => string.Format("{0} as {1}", kv.Key, kv.Value)).ToArray())}\n" +
                          @"                            from
	                            PEC_ITEM_REVENDA
                            where EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_ESTOQUE = :ItemEstoque";
            // Only EMPRESA, REVENDA and ITEM_ESTOQUE filter the row, so a single location row per
            // item and dealership is expected.
            var pecItem = new PecItemModelView<PecItemLocalizacaoModel>(this.DbContext.Obter<PecItemLocalizacaoModel>(commandText, new { Empresa = parametros.Empresa, Revenda = parametros.Revenda, ItemEstoque = itemEstoque }));

            // The brand must equal "TOYO" exactly. A null brand or any other value takes the else
            // branch, which removes the MadFixo field.
            if (marca == "TOYO")
            {
                pecItem.HabilitaCampos(locacaoPecaMap[ESTOQUE_IDEAL_MAD_FIXO_TOY]);
            }
            else
            {
                pecItem.RemoveCampos(locacaoPecaMap[ESTOQUE_IDEAL_MAD_FIXO_TOY]);
            }

            // Permission 518 adds only the transfer receiving code. AlterarLocalizacaoItemEstoque
            // checks the same number before it writes COD_ITEM_TRANSFERENCIA.
            if (this.funcoesGerais.PermissaoFuncao(usuario, 518))
            {
                pecItem.HabilitaCampos(locacaoPecaMap["COD_ITEM_TRANSFERENCIA"]);
            }

            // Permission 48 enables every other mapped field, 14 of the 16. That matches the 14
            // SET lines the update adds under the same number.
            if (this.funcoesGerais.PermissaoFuncao(usuario, 48))
            {
                // The transfer code and MadFixo are left out here because the checks above already
                // handle them.
                var camposLocacaoSemTranferencia = locacaoPecaMap.Where(pair => pair.Key != "COD_ITEM_TRANSFERENCIA" && pair.Key != ESTOQUE_IDEAL_MAD_FIXO_TOY).Select(pair => pair.Value);
                pecItem.HabilitaCampos(camposLocacaoSemTranferencia.ToArray());
            }

            return pecItem;
        }

        /// <summary>
        /// Builds an UPDATE of PEC_ITEM_REVENDA whose SET list depends on the user's permissions.
        /// Values are bound by name from the properties of item, and columns not listed keep their
        /// stored values.
        /// </summary>
        public void AlterarLocalizacaoItemEstoque(int usuario, int empresa, int revenda, int itemEstoque, PecItemLocalizacaoModel item, IDbTransaction transaction = null)
        {
            // Company 0 and item 0 are rejected with status 412. Only a negative user is rejected,
            // so user 0 passes. The revenda value is not checked.
            if (empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, statusCode: 412);
            }

            if (usuario < 0)
            {
                throw new BeltaroException("Nenhum usuário informado!", statusCode: 412);
            }

            if (itemEstoque == 0)
            {
                throw new BeltaroException(ITEM_NAO_INFORMADO, statusCode: 412);
            }

            // MadFixo is always written, whatever the brand and the permissions, so item.MadFixo
            // is saved even when the read side removed that field.
            var locacaoPecaUpLinesUpdate = new List<string>
            {
                "ESTOQUE_IDEAL_MAD_FIXO_TOY = :MadFixo"
            };

            // This is the same permission 518 that enables the transfer code on the read side.
            if (this.funcoesGerais.PermissaoFuncao(usuario, 518))
            {
                locacaoPecaUpLinesUpdate.Add("COD_ITEM_TRANSFERENCIA = :CodigoRecebimentoTransferencia");
            }

            // These 14 assignments match the fields enabled under permission 48 in
            // ObtemLocalizacaoItemEstoque, and the parameter names must equal the model's property
            // names.
            if (this.funcoesGerais.PermissaoFuncao(usuario, 48))
            {
                locacaoPecaUpLinesUpdate.Add("LOCACAO_ZONA = :Zona");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_ZONA_A = :ZonaAlternativa");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_RUA = :Rua");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_RUA_A = :RuaAlternativa");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_ESTANTE = :Estante");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_ESTANTE_A = :EstanteAlternativa");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_PRATELEIRA = :Prateleira");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_PRATELEIRA_A = :PrateleiraAlternativa");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_NUMERO = :Numero");
                locacaoPecaUpLinesUpdate.Add("LOCACAO_NUMERO_A = :NumeroAlternativo");
                locacaoPecaUpLinesUpdate.Add("QTD_RES_OFICINA = :ReservaTecnica");
                locacaoPecaUpLinesUpdate.Add("PRC_IMPORTACAO_CI = :ImportacaoCI");
                locacaoPecaUpLinesUpdate.Add("CODIGO_FCI =  :CodigoFCI");
                locacaoPecaUpLinesUpdate.Add("PCT_MARGEM_LUCRO = :MargemLucro");
            }

            // The SET entries are joined with commas. Because at least the MadFixo line is always
            // present, the clause is never empty. The key values are written into the SQL text as
            // integers.
            var commandText = $@"update
                                PEC_ITEM_REVENDA
                            set 
                                {string.Join(",", locacaoPecaUpLinesUpdate)}
                            where
                                EMPRESA = {empresa}
                            and REVENDA = {revenda}
                            and ITEM_ESTOQUE = {itemEstoque}";

            // The optional transaction lets the caller include this update in a larger unit of
            // work. When it is null, the command runs without one.
            this.DbContext.Execute(commandText, item, transaction);
        }

        /// <summary>
        /// Builds a single-choice lookup over every fiscal classification, sorted by CLASSIFICACAO.
        /// The key is NCM, and the list shows NCM and Codigo.
        /// </summary>
        public SelRegistro SelPosicaoFiscalImpostos(string selecionados)
        {
            var commandText = @"select
                                CLASSIFICACAO as NCM,
                                COD_SEGMENTO_NCM as Codigo,
                                BASE_PIS_NAC,
                                BASE_COFINS_NAC,
                                BASE_PIS_IMP,
                                ALIQ_PIS_IMP,
                                BASE_COFINS_IMP,
                                ALIQ_COFINS_IMP,
                                ALIQ_IPI_NAC,
                                ALIQ_IPI_IMP,
                                IMPOSTO_IMPORTACAO,
                                CALCULA_IPI,
                                ALIQ_MAJORACAO_COFINS
                            from
                                PEC_CLASS_FISCAL
                            order by
                                CLASSIFICACAO";

            // The key field is NCM and ChaveTipoString is false. Selecionados is passed through
            // unchanged to mark the rows already chosen.
            return this.pecItemEstoqueFuncoes.CriaSelRegistro(new SelRegistroParam()
            {
                CampoChave = "NCM",
                ChaveTipoString = false,
                Colunas = new[] { "NCM", "Codigo" },
                CommandText = commandText,
                MultiplaEscolha = false,
                CampoDescricao = "NCM",
                Selecionados = selecionados
            });
        }

        /// <summary>
        /// Reads the tax columns of PEC_ITEM_ESTOQUE for one company and item. The segment code and
        /// CEST are always enabled, and permissions 519 and 683 enable further groups of fields.
        /// </summary>
        public PecItemModelView<PecItemImpostoModel> ObtemImpostoItemEstoque(int usuario, int empresa, int itemEstoque)
        {
            // Keys are PEC_ITEM_ESTOQUE columns and values are PecItemImpostoModel properties. For
            // example, POSICAO_FISCAL is read as Ncm, and the update writes :Ncm back to it.
            var equivalenciaPropriedade = new Dictionary<string, string>()
            {
                {"ORIGEM_PECA", "OrigemPeca"},
                {"POSICAO_FISCAL", "Ncm"},
                {"COD_SEGMENTO_NCM", "SegmentoNcm"},
                {"CEST", "Cest"},
                {"BASE_PIS", "BasePis"},
                {"PCT_PIS_IMPORTA", "AliqPisImp"},
                {"BASE_COFINS", "BaseCofins"},
                {"PCT_COFINS_IMPORTA", "AliqCofinsImp"},
                {"ALIQUOTA_IPI", "AliquotaIpi"},
                {"CODIGO_EXTARIFARIO", "CodigoExtarifario"},
                {"IMPOSTO_IMPORTACAO", "ImpostoImportacao"},
                {"ALIQ_MAJORACAO_COFINS", "AliqMajoracaoCofins"},
                {"IPI_VENDA", "IpiVenda"}
            };

            // This uses the same "COLUMN as Property" join as the location query. Only EMPRESA and
            // ITEM_ESTOQUE filter the row, because this table is not split by dealership.
            var commandText = $"select {string.Join(",", equivalenciaPropriedade.Select(kv => string.Format("{0} as {1}", kv.Key, kv.Value)).ToArray())}\n" +
                          $@"                            from
                                PEC_ITEM_ESTOQUE where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque";
            var pecItem = new PecItemModelView<PecItemImpostoModel>(this.DbContext.Obter<PecItemImpostoModel>(commandText, new { Empresa = empresa, ItemEstoque = itemEstoque }));
            // These two fields are enabled for every user, and the update always writes both of
            // them.
            pecItem.HabilitaCampos(equivalenciaPropriedade["COD_SEGMENTO_NCM"], equivalenciaPropriedade["CEST"]);

            // Permission 519 enables OrigemPeca and Ncm. The update always writes Ncm, but it
            // writes OrigemPeca only under 519.
            if (this.funcoesGerais.PermissaoFuncao(usuario, 519))
            {
                pecItem.HabilitaCampos(equivalenciaPropriedade["ORIGEM_PECA"], equivalenciaPropriedade["POSICAO_FISCAL"]);
            }

            // Permission 683 enables the other nine fields, IpiVenda included. The update writes
            // eight of them under 683 and always writes IpiVenda.
            if (this.funcoesGerais.PermissaoFuncao(usuario, 683))
            {
                // The four keys excluded here are the ones already handled by the unconditional
                // call and by permission 519.
                var camposImposto = equivalenciaPropriedade.Where(f => !new[] { "ORIGEM_PECA", "POSICAO_FISCAL", "COD_SEGMENTO_NCM", "CEST" }.Contains(f.Key)).Select(f => f.Value);
                pecItem.HabilitaCampos(camposImposto.ToArray());
            }

            return pecItem;
        }

        /// <summary>
        /// Builds an UPDATE of PEC_ITEM_ESTOQUE whose SET list grows with permissions 519 and 683.
        /// The checks receive the caller's transaction, so they run inside it.
        /// </summary>
        public void AlterarImpostoItemEstoque(int usuario, int empresa, int itemEstoque, PecItemImpostoModel item, IDbTransaction transaction = null)
        {
            if (empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, statusCode: 412);
            }

            if (usuario < 0)
            {
                throw new BeltaroException("Nenhum usuário informado!", statusCode: 412);
            }

            if (itemEstoque == 0)
            {
                throw new BeltaroException(ITEM_NAO_INFORMADO, statusCode: 412);
            }

            // These four columns are written on every call, so the model must always carry valid
            // Ncm, SegmentoNcm, Cest and IpiVenda values. Otherwise the stored values are
            // overwritten by whatever the model holds.
            var propriedadesUpdate = new List<string>()
            {
                "POSICAO_FISCAL = :Ncm",
                "COD_SEGMENTO_NCM = :SegmentoNcm",
                "CEST = :Cest",
                "IPI_VENDA = :IpiVenda"
            };

            // OrigemPeca is written only for users with permission 519.
            if (this.funcoesGerais.PermissaoFuncao(usuario, 519, transaction))
            {
                propriedadesUpdate.Add("ORIGEM_PECA = :OrigemPeca");
            }

            // This adds the eight PIS, COFINS, IPI and import-tax columns enabled by the same
            // permission on the read side.
            if (this.funcoesGerais.PermissaoFuncao(usuario, 683, transaction))
            {
                propriedadesUpdate.Add("BASE_PIS = :BasePis");
                propriedadesUpdate.Add("PCT_PIS_IMPORTA = :AliqPisImp");
                propriedadesUpdate.Add("BASE_COFINS = :BaseCofins");
                propriedadesUpdate.Add("PCT_COFINS_IMPORTA = :AliqCofinsImp");
                propriedadesUpdate.Add("ALIQUOTA_IPI = :AliquotaIpi");
                propriedadesUpdate.Add("CODIGO_EXTARIFARIO = :CodigoExtarifario");
                propriedadesUpdate.Add("IMPOSTO_IMPORTACAO = :ImpostoImportacao");
                propriedadesUpdate.Add("ALIQ_MAJORACAO_COFINS = :AliqMajoracaoCofins");
            }

            // The SET list always has at least four entries, and company and item are written into
            // the SQL text as integers.
            var commandText = $@"update
                                PEC_ITEM_ESTOQUE
                             set
                                {string.Join(",", propriedadesUpdate)}
                            where
                                EMPRESA = {empresa} and ITEM_ESTOQUE = {itemEstoque}";

            this.DbContext.Execute(commandText, item, transaction);
        }

        /// <summary>
        /// Returns the factory and markup prices of one item. Users without permission 326 get
        /// status 412 before any query runs.
        /// </summary>
        public PecItemPrecosFabricaModel ObtemPrecosFabricaItemEstoque(int usuario, int empresa, int itemEstoque)
        {
            // This check has no transaction argument, unlike the one in the update method.
            if (!this.funcoesGerais.PermissaoFuncao(usuario, 326))
            {
                throw new BeltaroException("Você não tem a função n°326 para consultar essa informação.", string.Empty, 412);
            }

            // PRECO_MARKUP and DATA_PRECO_MARKUP are read here, but
            // AlterarPrecosFabricaItemEstoque does not write them back.
            var commandText = @"select
                                PRECO_PUBLICO_ATUAL as PublicoAtual,
                                PRECO_PUBLICO_ANTER as PublicoAnterior,
                                PRECO_GARANTIA as Garantia,
                                PRECO_ALTERNATIVO as Alternativo,
                                PRECO_A_VISTA as Avista,
                                PRECO_MARKUP as PrecoMarkUp,
                                DATA_PRECO_MARKUP as PrecoDataMarkUp
                            from
                                PEC_ITEM_ESTOQUE
                            where
                                ITEM_ESTOQUE = :ItemEstoque and
                                EMPRESA = :Empresa";
            var parametros = new
            {
                ItemEstoque = itemEstoque,
                Empresa = empresa
            };

            var itemPrecosFabrica = this.DbContext.Obter<PecItemPrecosFabricaModel>(commandText, parametros);

            return itemPrecosFabrica;
        }

        /// <summary>
        /// Writes five price columns of one PEC_ITEM_ESTOQUE row from precosFabrica. It requires
        /// permission 326, checked inside the given transaction.
        /// </summary>
        public void AlterarPrecosFabricaItemEstoque(int usuario, int empresa, int itemEstoque, PecItemPrecosFabricaModel precosFabrica, IDbTransaction transacao = null)
        {
            if (!this.funcoesGerais.PermissaoFuncao(usuario, 326, transacao))
            {
                throw new BeltaroException("Você não tem a função n°326 para atualizar essa informação.", string.Empty, 412);
            }

            // All five prices are overwritten on every call, so a caller must send the current
            // values of any price it does not intend to change. Company and item are not checked
            // for zero here.
            var commandText = $@"update
                                PEC_ITEM_ESTOQUE
                            set
                                PRECO_PUBLICO_ATUAL = :PublicoAtual,
                                PRECO_PUBLICO_ANTER = :PublicoAnterior,
                                PRECO_GARANTIA = :Garantia,
                                PRECO_ALTERNATIVO = :Alternativo,
                                PRECO_A_VISTA = :Avista
                            where
                                ITEM_ESTOQUE = {itemEstoque} and
                                EMPRESA = {empresa}";

            this.DbContext.Execute(commandText, precosFabrica, transacao);
        }

        /// <summary>
        /// Reads 14 additional-information columns. Every field except CodigoInvertido is enabled,
        /// and no permission is checked.
        /// </summary>
        public PecItemModelView<PecItemInformacoesAdicionaisModel> ObtemInformacoesAdicionaisItemEstoque(int empresa, int itemEstoque)
        {
            var equivalenciaPropriedade = new Dictionary<string, string>()
            {
                {"SAZONAL", "ItemSazonal"},
                {"CANCELADO_FABRICA", "CanceladoFabrica"},
                {"PRE_SEL_INVENTARIO", "PreSelecionadoInventario"},
                {"CODIGO_INVERTIDO", "CodigoInvertido"},
                {"LOTE_COMPRA", "LoteCompra"},
                {"ITEM_EDICAO", "CodigoEdicao"},
                {"LOTE_ECONOMICO", "CodigoLoteEconomico"},
                {"CODIGO_REFERENCIA_FABRICA", "CodigoReferenciaFabrica"},
                {"COD_EAN_GTIN", "CodigoEanGtin"},
                {"COD_EAN_TRIB_GTIN", "CodigoEanTributacaoGtin"},
                {"TIPO_INDUSTRIALIZACAO", "TipoIndustrializacao"},
                {"FORNECEDOR", "CodigoFornecedorItemDsh"},
                {"UNIDADE_MEDIDA_CONVERSAO", "UnidadeMedidaConversao"},
                {"CALCULA_PIS_COFINS_ST_MONOFASE", "CalculaPisCofinsStMonofase"}
            };

            // The select list comes from the dictionary, so the column count and the aliases
            // follow its entries.
            var commandText = $@"select 

                                {string.Join(",", equivalenciaPropriedade.Select(kv => string.Format("{0} as {1}", kv.Key, kv.Value)).ToArray())}
                            from
                                PEC_ITEM_ESTOQUE
                            where
                                ITEM_ESTOQUE = :ItemEstoque and
                                EMPRESA = :Empresa";

            var pecItem = new PecItemModelView<PecItemInformacoesAdicionaisModel>(this.DbContext.Obter<PecItemInformacoesAdicionaisModel>(commandText, new { ItemEstoque = itemEstoque, Empresa = empresa }));
            // Filtering on the property value rather than the column leaves CodigoInvertido as the
            // only field not enabled. AlteraInformacoesAdicionaisItemEstoque does not write
            // CODIGO_INVERTIDO either.
            pecItem.HabilitaCampos(equivalenciaPropriedade.Values.Where(c => c != "CodigoInvertido").ToArray());

            return pecItem;
        }

        /// <summary>
        /// Builds a single-choice lookup of measurement units with Codigo, Descricao and Fator
        /// columns. Its Selecionados value comes from the model argument.
        /// </summary>
        public SelRegistro SelPecUnidadeMedidaConversao(SelPecUnidadeMedidaModel selUnidadeMedidaConv)
        {
            // Units whose conversion factor is zero or negative are left out of the lookup.
            var commandText = @"select
                                UNIDADE_MEDIDA as Codigo,
                                DES_UNIDADE_MEDIDA as Descricao,
                                FATOR_CONVERSAO_MEDIDA as Fator
                            from
                                PEC_UNIDADE_MEDIDA
                            where
                                FATOR_CONVERSAO_MEDIDA > 0";

            return this.pecItemEstoqueFuncoes.CriaSelRegistro(new SelRegistroParam()
            {
                ChaveTipoString = false,
                Colunas = new[] { "Codigo", "Descricao", "Fator" },
                CommandText = commandText,
                MultiplaEscolha = false,
                Selecionados = selUnidadeMedidaConv.Selecionados
            });
        }

        /// <summary>
        /// Rejects company 0 or item 0 with status 412. It then overwrites the 13 writable
        /// additional-information columns from item.
        /// </summary>
        public void AlteraInformacoesAdicionaisItemEstoque(int empresa, int itemEstoque, PecItemInformacoesAdicionaisModel item, IDbTransaction transaction = null)
        {
            if (empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, statusCode: 412);
            }

            if (itemEstoque == 0)
            {
                throw new BeltaroException(ITEM_NAO_INFORMADO, statusCode: 412);
            }

            // Every mapped column except CODIGO_INVERTIDO appears here. Adding a column to the
            // read dictionary needs a matching line here unless it is meant to be read-only.
            var commandText = $@"update
                                PEC_ITEM_ESTOQUE
                            set
                                 SAZONAL = :ItemSazonal,
                                 CANCELADO_FABRICA = :CanceladoFabrica,
                                 PRE_SEL_INVENTARIO = :PreSelecionadoInventario,
                                 LOTE_COMPRA = :LoteCompra,
                                 ITEM_EDICAO = :CodigoEdicao,
                                 LOTE_ECONOMICO = :CodigoLoteEconomico,
                                 CODIGO_REFERENCIA_FABRICA = :CodigoReferenciaFabrica,
                                 COD_EAN_GTIN = :CodigoEanGtin,
                                 COD_EAN_TRIB_GTIN = :CodigoEanTributacaoGtin,
                                 TIPO_INDUSTRIALIZACAO = :TipoIndustrializacao,
                                 FORNECEDOR = :CodigoFornecedorItemDsh,
                                 UNIDADE_MEDIDA_CONVERSAO = :UnidadeMedidaConversao,
                                 CALCULA_PIS_COFINS_ST_MONOFASE = :CalculaPisCofinsStMonofase
                            where
                                ITEM_ESTOQUE = {itemEstoque} and
                                EMPRESA = {empresa}";

            this.DbContext.Execute(commandText, item, transaction);
        }

        /// <summary>
        /// Returns the public price, sales IPI, markup price, IPI rate and warranty price used by
        /// the pricing policy. The item and company are written into the SQL text instead of being
        /// bound.
        /// </summary>
        public DadosPoliticaPrecoModel DadosPolitica(int empresa, int itemEstoque)
        {
            // The aliases have no "as", which the SQL dialect accepts. They must match the
            // DadosPoliticaPrecoModel property names.
            var sql = $@"Select PRECO_PUBLICO_ATUAL PrecoPublicoAtual, IPI_VENDA IpiVenda, PRECO_MARKUP PrecoMarkup, ALIQUOTA_IPI AliquotaIpi, PRECO_GARANTIA PrecoGarantia
                         from PEC_ITEM_ESTOQUE where EMPRESA = {empresa} and ITEM_ESTOQUE = {itemEstoque}";
            return DbContext.Obter<DadosPoliticaPrecoModel>(sql);
        }

        /// <summary>
        /// Lists the suppliers linked to one item, each with its code and its name from
        /// FAT_CLIENTE.
        /// </summary>
        public List<PecFornecedorModel> ObtemFornecedoresItemEstoque(int empresa, int itemEstoque)
        {
            // Both joins are inner, so a link row with no matching FAT_CLIENTE or PEC_ITEM_ESTOQUE
            // row is left out of the result.
            var commandText = @"select
	                            PIF.FORNECEDOR as Codigo,
	                            FCL.NOME as Nome
                            from
                                PEC_ITEM_FORNECEDOR PIF
                                inner join FAT_CLIENTE FCL on(FCL.CLIENTE = PIF.FORNECEDOR)
                                inner join PEC_ITEM_ESTOQUE PIE on(PIE.EMPRESA = PIF.EMPRESA and PIE.ITEM_ESTOQUE = PIF.ITEM_ESTOQUE)
                            where
                                PIF.EMPRESA = :Empresa and
                                PIF.ITEM_ESTOQUE = :ItemEstoque";

            var parametros = new { Empresa = empresa, ItemEstoque = itemEstoque };
            var fornecedores = this.DbContext.ObterLista<PecFornecedorModel>(commandText, parametros);

            return fornecedores;
        }

        /// <summary>
        /// Links a supplier to an item in PEC_ITEM_FORNECEDOR. It first checks for the same
        /// company, supplier and item triple.
        /// </summary>
        public void AdicionaFornecedorItemEstoque(int empresa, int fornecedor, int itemEstoque)
        {
            var commandText = @"select EMPRESA from PEC_ITEM_FORNECEDOR where EMPRESA = :Empresa and FORNECEDOR = :Fornecedor and ITEM_ESTOQUE = :ItemEstoque";
            var parametros = new { Empresa = empresa, Fornecedor = fornecedor, ItemEstoque = itemEstoque };
            // The existence test is a select over the full triple, so only an exact duplicate
            // prevents the insert.
            var existe = this.DbContext.ToDictionary(commandText, parametros);

            // The insert runs only when the lookup returns null. A repeated call with an existing
            // triple does nothing and raises no error.
            if (existe == null)
            {
                // The values are positional, so their order (company, supplier, item) must follow
                // the column order of PEC_ITEM_FORNECEDOR.
                commandText = @"insert into PEC_ITEM_FORNECEDOR values(:Empresa, :Fornecedor, :ItemEstoque)";
                this.DbContext.Execute(commandText, parametros);
            }
        }

        /// <summary>
        /// Deletes one supplier link in its own transaction. If the triple does not exist, no rows
        /// are deleted and no error is raised.
        /// </summary>
        public void RemoveFornecedorItemEstoque(int empresa, int fornecedor, int itemEstoque)
        {
            // The transaction is opened here and is ended only by the rollback in the catch or by
            // the commit after the try block.
            var transaction = this.DbContext.BeginTrasaction();

            try
            {
                var commandText = @"delete from PEC_ITEM_FORNECEDOR where EMPRESA = :Empresa and FORNECEDOR = :Fornecedor and ITEM_ESTOQUE = :ItemEstoque";
                var parametros = new { Empresa = empresa, Fornecedor = fornecedor, ItemEstoque = itemEstoque };
                this.DbContext.Execute(commandText, parametros, transaction);
            }
            catch (Exception e)
            {
                // The rollback runs before the exception is rethrown, so a failed delete leaves no
                // pending change.
                this.DbContext.RollbackTransaction(null);
                // A BeltaroException is rethrown as is. Any other error is wrapped with status 500
                // and the full exception text.
                throw e is BeltaroException ? e : new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()), e.ToString(), new StackTrace(true), 500);
            }

            // This is reached only when the delete succeeded.
            this.DbContext.CommitTransaction(null);
        }

        /// <summary>
        /// Reads the GMB status, counter warranty price, warranty base price and factory class. The
        /// optional transaction lets a caller read rows it changed earlier in the same transaction.
        /// </summary>
        public PecItemGmbModel ObtemGmbItemEstoque(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            var commandText = @"select
                                STATUS_GMB as Status,
                                PRECO_GARANTIA_BALCAO as GarantiaBalcao,
                                PRECO_BASE_GARANTIA as BaseGarantia,
                                CLASSE_FABRICA as ClasseFabrica
                            from
                                PEC_ITEM_ESTOQUE
                            where
                                ITEM_ESTOQUE = :ItemEstoque and
                                EMPRESA = :Empresa";

            // PecItemGmbModel's properties must match the aliases Status, GarantiaBalcao,
            // BaseGarantia and ClasseFabrica.
            var pecItem = this.DbContext.Obter<PecItemGmbModel>(commandText, new { ItemEstoque = itemEstoque, Empresa = empresa }, transaction);

            return pecItem;
        }

        /// <summary>
        /// Rejects company 0 or item 0 with status 412, then overwrites all four GMB columns with
        /// the values in model.
        /// </summary>
        public void AlteraGmbItemEstoque(int empresa, int itemEstoque, PecItemGmbModel model, IDbTransaction transaction = null)
        {
            if (empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, statusCode: 412);
            }

            if (itemEstoque == 0)
            {
                throw new BeltaroException(ITEM_NAO_INFORMADO, statusCode: 412);
            }

            var commandText = $@"update
                                PEC_ITEM_ESTOQUE
                            set
                                STATUS_GMB = :Status,
                                PRECO_GARANTIA_BALCAO = :GarantiaBalcao,
                                PRECO_BASE_GARANTIA = :BaseGarantia,
                                CLASSE_FABRICA = :ClasseFabrica
                            where
                                ITEM_ESTOQUE = {itemEstoque} and
                                EMPRESA = {empresa}";

            this.DbContext.Execute(commandText, model, transaction);
        }

        /// <summary>
        /// Reads the coding system, Rennotia reference, MKT code and Sprinter flag of one item,
        /// with no permission check.
        /// </summary>
        public PecItemRennotiaModel ObtemRennotiaItemEstoque(int empresa, int itemEstoque)
        {
            var commandText = @"select
                                SIST_CODIFICACAO_MB as Codificacao,
                                COD_REFERENCIA_RENNOTIA as CodigoReferencia,
                                COD_MKT as CodigoMkt,
                                PECA_SPRINTER as PecaSprinter
                            from
                                PEC_ITEM_ESTOQUE
                            where
                                ITEM_ESTOQUE = :ItemEstoque and
                                EMPRESA = :Empresa";

            var pecModel = this.DbContext.Obter<PecItemRennotiaModel>(commandText, new { ItemEstoque = itemEstoque, Empresa = empresa });

            return pecModel;
        }
    }
}
