/*
 * Supports the stock-item module with several separate tasks: reading the industrialization
 * parameter, duplicating an existing item under a new public code, reporting a brand-specific DRT
 * flag, sending newly registered items to a WMS, stamping a purchase-block date, and validating an
 * item before the general save. Duplication loads the full source item, replaces its public code
 * and tax codes, rebuilds the inverted and edit-formatted codes from the new code, then hands the
 * item to SalvarGeralManutencaoItemEstoque. WMS registration queries the dealership's items in a
 * date range, maps each one to the WMS payload and throws at the first item the WMS does not
 * answer with "true".
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using IntegracaoWMSModel = MelveLin.DTO.Models.Pecas.IntegracaoWMSModel;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using MaskFormatter = MelveLin.Utils.Geral.MaskFormatter;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Modulos;
using MelveLin.CRM.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// One WMS client is created per module instance and reused for every item sent during a
        /// GeraCadastroWMS loop.
        /// </summary>
        private readonly WMSModulo wMS = new WMSModulo();

        /// <summary>
        /// UtilizaIndustrializacao becomes true only when the parameter is 'S' and false for any
        /// other character. If the parameter lookup returns null, the model is returned with its
        /// default value untouched.
        /// </summary>
        public ObtemCamposUtilizaIndustrializacaoItemEstoqueModel ObtemCamposUtilizaIndustrializacaoItemEstoque(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            ObtemCamposUtilizaIndustrializacaoItemEstoqueModel camposPermissao = new ObtemCamposUtilizaIndustrializacaoItemEstoqueModel();

            ObterParametrosUtilizaIndustrializacaoResponseModel utilizaIndustrializacao = pecParametroModulo.ObterParametrosUtilizaIndustrializacao(Empresa, Revenda, transaction);
            if (utilizaIndustrializacao != null)
            {
                if (utilizaIndustrializacao.UtilizaIndustrializacao == 'S')
                {
                    camposPermissao.UtilizaIndustrializacao = true;
                }
                else
                {
                    camposPermissao.UtilizaIndustrializacao = false;
                }
            }

            return camposPermissao;
        }
        
        /// <summary>
        /// Applies the mask through MaskFormatter, with ";0;" appended and an empty placeholder,
        /// then keeps only the leading run of letters, digits and underscores. For example, a
        /// formatted "AB12-34" yields "AB12". A result equal to the mask itself means nothing was
        /// filled in, so an empty string is returned. The regex times out after 100 ms and throws
        /// in that case.
        /// </summary>
        private static string FormataCodigoLimpo(string codigoLimpo, string mascara)
        {
            string codigo = new MaskFormatter(mascara + ";0;", "").FormatText(codigoLimpo);
            codigo = Regex.Match(codigo, @"^[\w]*", options: RegexOptions.IgnoreCase, matchTimeout: TimeSpan.FromMilliseconds(100)).Value;
            return !codigo.Equals(mascara) ? codigo : "";
        }

        /// <summary>
        /// The edit mask is looked up in PEC_GRUPO using the item's Marca and Grupo properties as
        /// bind values. When the group has no mask or a blank one, the public code is returned
        /// unchanged.
        /// </summary>
        private string FormataItemEdicao(PecItemEstoqueCompletoModel itemEstoque)
        {
            string itemEstoquePub = itemEstoque.ItemEstoquePub;

            string mascara = DbContext.ExecuteScalar<string>(@"SELECT  MASCARA_EDICAO
                                                                FROM    PEC_GRUPO
                                                                WHERE   MARCA = :Marca
                                                                AND     GRUPO = :Grupo", itemEstoque);

            if (!string.IsNullOrWhiteSpace(mascara))
            {
                itemEstoquePub = FormataCodigoLimpo(itemEstoquePub, mascara);
            }

            return itemEstoquePub;
        }

        /// <summary>
        /// The group-wide masks come back as a dynamic object, so MascaraEdicao and
        /// MascaraClassificacao are resolved only at run time. The code is cleaned with the edit
        /// mask, passed through CNPUtils.InverteItem with the classification mask, and finally
        /// through CNPUtils.Ascii_Ebcdic.
        /// </summary>
        private string RetornaCodigoInvertido(string itemEstoquePub)
        {
            dynamic Mascara = new PecGrupoModulo().RetornaMascaraGrupoTotal();
            String x = FormataCodigoLimpo(itemEstoquePub, Mascara.MascaraEdicao);
            x = CNPUtils.InverteItem(x, Mascara.MascaraClassificacao);
            return CNPUtils.Ascii_Ebcdic(x);
        }

        /// <summary>
        /// Both tax codes must be zero or greater and the new public code must not be blank, so
        /// CodigoTributacaoS = -1 ends in a 412. The new public code must also not already exist
        /// for the company; this check uses filtro.Empresa.
        /// </summary>
        public SalvarItemEstoqueResultModel DuplicarItemEstoque(DuplicarItemEstoqueRequestModel filtro)
        {

            if (filtro.CodigoTributacaoS < 0 || filtro.CodigoTributacaoE < 0 || string.IsNullOrWhiteSpace(filtro.ItemEstoquePub))
            {
                throw new BeltaroException("Código do Item e Tributações!", null, 412);
            }

            if (this.GetPecItemEstoque(filtro.Empresa, filtro.ItemEstoquePub) != null)
            {
                throw new BeltaroException("Código informado já cadastrado!", null, 412);
            }

            // The source item is found by its internal ItemEstoque number, while the copy is saved
            // under filtro.ItemEstoquePub.
            FiltroDetalheItemEstoqueModel filtroItemEstoque = new FiltroDetalheItemEstoqueModel
            {
                ItemEstoque = filtro.ItemEstoque,
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            };

            // Every attribute not overwritten below, including Marca and Grupo, is inherited from
            // the source item.
            PecItemEstoqueCompletoModel item = DetalheItemEstoque(filtroItemEstoque);

            item.CodigoTributacaoE = filtro.CodigoTributacaoE;
            item.CodigoTributacaoS = filtro.CodigoTributacaoS;

            // The inverted code is computed after the public code is replaced, so it is derived
            // from the new code.
            item.ItemEstoquePub = filtro.ItemEstoquePub;
            item.CodigoInvertido = RetornaCodigoInvertido(item.ItemEstoquePub);
            // This runs after ItemEstoquePub is replaced, so the edit code is built from the new
            // code using the source item's group mask.
            item.ItemEdicao = FormataItemEdicao(item);

            // The save runs without an outer transaction and takes Usuario and Revenda from the
            // request.
            return SalvarGeralManutencaoItemEstoque(new SalvarPecItemEstoqueGeralRequestModel { ItemEstoque = item, Usuario = filtro.Usuario, Revenda = filtro.Revenda }, null);
        }

        /// <summary>
        /// Returns either an empty string or a message that can be shown to the user, so callers
        /// can test for emptiness.
        /// </summary>
        public string ObtemCamposRennotiaMntItemEstoque(int Empresa, int Revenda, int ItemEstoque, IDbTransaction transaction = null)
        {
            string observacaoNaoPodeAlterar = string.Empty;

            // The DRT check applies only to dealerships whose brand is "RENNOTIA"; for others an empty
            // string is returned.
            if (moduloGerRevenda.ObterMarca(Empresa, Revenda, transaction) == "RENNOTIA")
            {
                // The value is read as char?, so a missing row and a NULL column both give null.
                // Null fails both comparisons below, and the result stays empty.
                var drt_rennotia = DbContext.ExecuteScalar<char?>(@"SELECT DRT_RENNOTIA
                                FROM PEC_ITEM_ESTOQUE
                                WHERE EMPRESA = :Empresa
	                            AND ITEM_ESTOQUE = :ItemEstoque", new { Empresa , ItemEstoque }, transaction);

                // Only 'S' or 'N' produces a message; for example, 'N' gives "Este Item é DRT
                // (N)". Any other stored character returns an empty string.
                if (drt_rennotia == 'S' || drt_rennotia == 'N')
                {
                    observacaoNaoPodeAlterar = $"Este Item é DRT ({drt_rennotia})";
                }
            }

            return observacaoNaoPodeAlterar;
        }

        /// <summary>
        /// Every item matching the date filter is sent, because the call below passes false and the
        /// dealership's integration flag is not consulted. The first rejected item throws a 500,
        /// and items sent before it are not undone by this method.
        /// </summary>
        public string GeraCadastroWMS(GeraCadastroWmsRequestModel filtro)
        {
            BuscaDadosNovoItemWmsRequestModel filtroWms = new BuscaDadosNovoItemWmsRequestModel
            {
                DataInicioWMS = filtro.DataInicioWMS,
                DataFimWMS = filtro.DataFimWMS,
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            };

            List<BuscaDadosNovoItemWmsModel> listaItensWms = BuscaDadosNovoItemWMS(filtroWms);

            if (listaItensWms != null && listaItensWms.Count > 0)
            {
                foreach (BuscaDadosNovoItemWmsModel item in listaItensWms)
                {
                    var insereWMS = InsereItemWMS(item, out var strMessageWMS, false);

                    if (!insereWMS)
                    {
                        throw new BeltaroException("Erro ao enviar item[' " + item.ItemEstoquePub + " '] para o WMS:  " + strMessageWMS, null, 500);
                    }
                }

                return "Cadastro dos itens no WMS finalizado.";
            }
            else
            {
                return "Nenhum registro foi encontrado para as opções informadas.";
            }
        }

        /// <summary>
        /// Returns true only when the WMS reply equals "true" after quotes are removed; any other
        /// reply returns false and is left in strMessageWMS. When the integration flag is not 'S'
        /// or the model is null, the method returns false with an empty message.
        /// </summary>
        private bool InsereItemWMS(BuscaDadosNovoItemWmsModel novoItemModel, out string strMessageWMS,bool verificarUtilizaIntegracao = true)
        {
            bool insereItem = false;
            strMessageWMS = "";
            char utilizaIntegracao = 'S';
            if (verificarUtilizaIntegracao)
            {
                utilizaIntegracao = moduloGerRevenda.ObtemIntegracaoWMS(novoItemModel.Empresa, novoItemModel.Revenda);
            }
            if (utilizaIntegracao == 'S')
            {
                IntegracaoWMSModel.CadastroNovoItemWMSModel novoItemWMS = new IntegracaoWMSModel.CadastroNovoItemWMSModel();

                // This property pattern is a non-null test; a null model skips the WMS call.
                if (novoItemModel is { })
                {
                    novoItemWMS = InfoNovoItemWMS(novoItemModel, novoItemWMS);
                    try
                    {
                        strMessageWMS = wMS.CadastroNovoItem(novoItemWMS, novoItemModel.Empresa, novoItemModel.Revenda);

                        // Double quotes are removed, so a reply of "true" in quotes or an
                        // unquoted true both count as success.
                        strMessageWMS = strMessageWMS.Replace("\"", string.Empty);

                        if (strMessageWMS == "true")
                        {
                            insereItem = true;
                        }
                    }
                    catch
                    {
                        // On any exception the message becomes the JSON of the payload that was
                        // being sent, and the exception itself is not kept.
                        strMessageWMS = JsonConvert.SerializeObject(novoItemWMS);

                        return false;
                    }
                }
            }

            return insereItem;
        }

        /// <summary>
        /// Fills and returns the same instance that was passed in. NumeroCliente joins company and
        /// dealership with a dot, so Empresa 1 and Revenda 3 give "1.3". Both the name and the
        /// description use the accent-stripped description. Numeric values are sent as strings, and
        /// zero or null values become "0".
        /// </summary>
        private IntegracaoWMSModel.CadastroNovoItemWMSModel InfoNovoItemWMS(BuscaDadosNovoItemWmsModel novoItemModel, IntegracaoWMSModel.CadastroNovoItemWMSModel novoItemWMS)
        {
            novoItemWMS.NumeroCliente = novoItemModel.Empresa.ToString() + "." + novoItemModel.Revenda.ToString();
            novoItemWMS.Nome = funcoesGerais.RemoveAcentos(novoItemModel.DesItemEstoque);
            novoItemWMS.CodigoProduto = novoItemModel.ItemEstoquePub;
            novoItemWMS.DescricaoProduto = funcoesGerais.RemoveAcentos(novoItemModel.DesItemEstoque);
            novoItemWMS.EstoqueSeguranca = novoItemModel.QtdResOficina != 0 ? novoItemModel.QtdResOficina.ToString() : "0";
            novoItemWMS.Lote = "0";
            novoItemWMS.EntradaEstoque = "0";
            novoItemWMS.UnidadeMedida = novoItemModel.UnidadeMedida;
            // MultiploVenda is null when the item has no conversion unit, because of the outer
            // join in BuscaDadosNovoItemWMS. In that case "0" decimal places are sent.
            novoItemWMS.NumeroCasasDecimais = novoItemModel.MultiploVenda.HasValue ? funcoesGerais.CasasDecimaisByString(Convert.ToDecimal(novoItemModel.MultiploVenda)) : "0";
            // An empty code or the literal "SEM GTIN" sends an empty label.
            novoItemWMS.Etiqueta = (!string.IsNullOrEmpty(novoItemModel.CodEanGtin) && novoItemModel.CodEanGtin != "SEM GTIN") ? novoItemModel.CodEanGtin : "";
            novoItemWMS.Zona = "";
            novoItemWMS.Altura = novoItemModel.AlturaItem != null && novoItemModel.AlturaItem != 0 ? novoItemModel.AlturaItem.ToString() : "0";
            novoItemWMS.Largura = novoItemModel.LarguraItem != null && novoItemModel.LarguraItem != 0 ? novoItemModel.LarguraItem.ToString() : "0";
            novoItemWMS.Profundidade = novoItemModel.ComprimentoItem != null && novoItemModel.ComprimentoItem != 0 ? novoItemModel.ComprimentoItem.ToString() : "0";
            novoItemWMS.Peso = novoItemModel.PesoItem != 0 ? novoItemModel.PesoItem.ToString() : "0";
            novoItemWMS.Volume = "0";
            novoItemWMS.Marca = !string.IsNullOrEmpty(novoItemModel.Marca) ? novoItemModel.Marca : "";

            return novoItemWMS;
        }

        /// <summary>
        /// Company and dealership must both be non-zero. Item, stock data and brand are
        /// inner-joined through the WHERE clause, so an item whose brand is missing from GER_MARCA
        /// is not returned. The unit of measure is outer-joined, so items without a conversion unit
        /// still appear with null factor and multiple.
        /// </summary>
        private List<BuscaDadosNovoItemWmsModel> BuscaDadosNovoItemWMS(BuscaDadosNovoItemWmsRequestModel filtro, IDbTransaction transaction = null)
        {
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, null, 412);
            }
            if (filtro.Revenda == 0)
            {
                throw new BeltaroException(REVENDA_NAO_INFORMADA, null, 412);
            }

            string query = @"SELECT PIR.EMPRESA Empresa
	                                    ,PIR.REVENDA Revenda
	                                    ,PIR.ITEM_ESTOQUE ItemEstoque
	                                    ,PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
	                                    ,PIE.DES_ITEM_ESTOQUE DesItemEstoque
	                                    ,PIE.UNIDADE_MEDIDA UnidadeMedida
	                                    ,PIE.COD_EAN_GTIN CodEanGtin
	                                    ,PIE.ALTURA_ITEM AlturaItem
	                                    ,PIE.LARGURA_ITEM LarguraItem
	                                    ,PIE.COMPRIMENTO_ITEM ComprimentoItem
	                                    ,PIE.PESO_ITEM PesoItem
	                                    ,PUM.FATOR_CONVERSAO_MEDIDA FatorConversaoMedida
	                                    ,PUM.MULTIPLO_VENDA multiploVenda
	                                    ,GMA.NOME_MARCA Marca
	                                    ,PIR.QTD_RES_OFICINA QtdResOficina
                                    FROM PEC_ITEM_REVENDA PIR
	                                    ,PEC_ITEM_ESTOQUE PIE
                                    LEFT OUTER JOIN PEC_UNIDADE_MEDIDA PUM ON PUM.UNIDADE_MEDIDA = PIE.UNIDADE_MEDIDA_CONVERSAO
	                                    ,GER_MARCA GMA
                                    WHERE PIR.EMPRESA = :Empresa
	                                    AND PIR.REVENDA = :Revenda
	                                    AND PIE.EMPRESA = PIR.EMPRESA
	                                    AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
	                                    AND GMA.MARCA = PIE.MARCA";

            // With only a start date, items registered on or after it are included. With both
            // dates, BETWEEN includes both ends. With only an end date or no dates, every item of
            // the dealership is returned. The dates are written into the SQL in the format for
            // BancoDeDados, while the other values are bound from filtro.
            if (filtro.DataInicioWMS != null && filtro.DataFimWMS == null)
            {
                query += " AND PIE.DTA_DO_CADASTRO >= " + CNPUtils.DataPSql((DateTime)filtro.DataInicioWMS, this.BancoDeDados);
            }

            if (filtro.DataInicioWMS != null && filtro.DataFimWMS != null)
            {
                query += " AND PIE.DTA_DO_CADASTRO between " + CNPUtils.DataPSql((DateTime)filtro.DataInicioWMS, this.BancoDeDados) + " and " + CNPUtils.DataPSql((DateTime)filtro.DataFimWMS, this.BancoDeDados);
            }

            return DbContext.ObterLista<BuscaDadosNovoItemWmsModel>(query, filtro, transaction);
        }

        /// <summary>
        /// Company and item must be non-zero. The block timestamp comes from
        /// FuncoesGerais().DataHoraBD() and is written into the SQL text in the dialect of
        /// BancoDeDados. The user is bound from UsuarioBloqueioCompra.
        /// </summary>
        public void AtualizaAtributosBloqueioCompra(AtualizaAtributosBloqueioCompraRequestModel registro, IDbTransaction transaction = null)
        {
            if (registro.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, null, 412);
            }
            if (registro.ItemEstoque == 0)
            {
                throw new BeltaroException("Nenhum item estoque informado!", null, 412);
            }

            string updateQury = @"UPDATE PEC_ITEM_ESTOQUE
                            SET DTA_BLOQUEIO_COMPRA = " + CNPUtils.DataHoraPSql(new FuncoesGerais().DataHoraBD(), this.BancoDeDados) + @"
	                            ,USUARIO_BLOQUEIO_COMPRA = :UsuarioBloqueioCompra
                            WHERE EMPRESA = :Empresa
	                            AND ITEM_ESTOQUE = :ItemEstoque";

            DbContext.Execute(updateQury, registro, transaction);
        }

        /// <summary>
        /// Permission is checked first; ValidaAlgunsCamposPecEstoqueCompleto then produces the
        /// record that is returned. The checks that follow read the incoming registros but write
        /// their defaults onto registroSalvar.
        /// </summary>
        private PecItemEstoqueCompletoModel ValidaRegistroSalvarGeralPecItemEstoque(PecItemEstoqueCompletoModel registros, IdentificadorBaseAtendimentoModel identificador, string tipo, PecItemEstoqueCompletoModel registrosOld = null, IDbTransaction transaction = null)
        {
            PermissaoFuncoesPecItemEstoque(identificador, transaction);

            PecItemEstoqueCompletoModel registroSalvar = ValidaAlgunsCamposPecEstoqueCompleto(registros, identificador, tipo, registrosOld, transaction);

            // NCM is required only when ObrigaInformarNcm is true for this company and dealership.
            if (ObrigaInformarNcm(identificador.Empresa, identificador.Revenda, transaction) && registros.PosicaoFiscal == null)
            {
                throw new BeltaroException("É necessário informar o NCM para continuar a operação.", null, 412);
            }

            if (registros.BasePis == null || registros.BaseCofins == null)
            {
                throw new BeltaroException("[Erro 2169] Necessário Informar BASE PIS e BASE COFINS.", null, 412);
            }
            if (string.IsNullOrEmpty(registros.Marca))
            {
                throw new BeltaroException("Necessário Informar Marca.", null, 412);
            }
            if (string.IsNullOrEmpty(registros.GrupoDesconto))
            {
                throw new BeltaroException("Necessário Informar Grupo de Desconto.", null, 412);
            }
            if (string.IsNullOrEmpty(registros.UnidadeMedida))
            {
                throw new BeltaroException("Necessário Informar Unidade de Medida.", null, 412);
            }
            if (string.IsNullOrEmpty(registros.ItemEstoquePub))
            {
                throw new BeltaroException("Necessário Informar Código do Fabricante.", null, 412);
            }
            if (string.IsNullOrEmpty(registros.DesItemEstoque))
            {
                throw new BeltaroException("Necessário Informar Descrição do item.", null, 412);
            }
            // Only negative prices are rejected; zero is accepted.
            if (registros.PrecoPublicoAtual < 0)
            {
                throw new BeltaroException("Valor inválido para o Preço Público.", null, 412);
            }
            // A missing or zero cash price defaults to the public price. For example, null with
            // PrecoPublicoAtual 12.5 saves 12.5.
            if (registros.PrecoAVista == null || registros.PrecoAVista == 0)
            {
                registroSalvar.PrecoAVista = registros.PrecoPublicoAtual;
            }
            // This reads the incoming value, not the defaulted one; a null PrecoAVista compares
            // false and passes.
            if (registros.PrecoAVista < 0)
            {
                throw new BeltaroException("Valor inválido para o Preço À Vista.", null, 412);
            }
            if (registros.PrecoGarantia < 0)
            {
                throw new BeltaroException("Valor inválido para o Preço de Garantia.", null, 412);
            }

            // An inverted code is generated only when none was supplied, so a duplicated item
            // keeps the one computed from its new code.
            if (string.IsNullOrEmpty(registros.CodigoInvertido))
            {
                // The generated code depends on the public code, brand and group of the incoming
                // record.
                registroSalvar.CodigoInvertido = GeraCodigoInvertido(registros.ItemEstoquePub, registros.Marca, registros.Grupo, transaction);
            }

            return registroSalvar;
        }
    }
}
