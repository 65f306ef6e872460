/*
 * Lists and loads direct-from-factory vehicle sale proposals and fills vehicle description
 * templates. The search method reads the vehicle parameters for the company and branch, appends
 * optional filters to a fixed SQL select, and returns the matching rows, raising an error coded
 * 412 when nothing matches. The detail method reads one proposal joined with its customer, seller,
 * vehicle and final negotiation, splits the flat row into grouped response sections, and then runs
 * a second query for the proposal's optional items. A small method reports two function
 * permissions for a user. The template method replaces placeholder tags in a text with looked-up
 * values or with blanks. Every query runs through the DbContext held by BaseModulo.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VendaDiretasFabricaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, so which context the queries use in
        /// that case is decided by BaseModulo.
        /// </summary>
        public VendaDiretasFabricaModulo() : this(null)
        {
        }
        /// <summary>
        /// Hands the given context to BaseModulo; every query in this class goes through it as
        /// DbContext.
        /// </summary>
        public VendaDiretasFabricaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        /// <summary>
        /// Builds the search SQL by concatenating a fixed select with filter clauses, and uses the
        /// same Model object as the bind-parameter source. The text filters are rewritten in place
        /// on the caller's Model, so after the call those properties hold the wrapped LIKE patterns
        /// rather than the original input.
        /// </summary>
        public List<GetDynamicTableVendaDiretasFabricaModel> GetDynamicTableVendaDiretasFabrica(RequestVendaDiretasFabrica Model)
        {
            #region Obter tabela parâmetro de veículos 
            // The parameters are read with a null third argument. Their VinculaFinanceiro flag
            // later decides which proposal situations are allowed. If the lookup returned null,
            // reading that flag would throw a NullReferenceException.
            VeiParametroModulo _veiParametroModulo = new VeiParametroModulo();
            var parametroVeiculo = _veiParametroModulo.ObterVeiParametro(Model.Empresa, Model.Revenda, null);
            #endregion
            #region Select Coluna
            // The inner joins keep only proposals that have a contact, customer, proposal vehicle,
            // color, final negotiation, seller and model. The vehicle and follow-up tables are
            // full outer joined, but the WHERE tests columns of P, which drops any row without a
            // proposal. Two aliases join VEI_COR: the color description is read from VC, while the
            // color filter below tests C.
            string select = @"SELECT
									P.EMPRESA Empresa,
									P.REVENDA Revenda,
									P.PROPOSTA Proposta,
									L.NOME NomeCliente,
									M.DES_MODELO Modelo,
									VC.DES_COR Cor,
									VPV.ANO_MODELO AnoModelo,
									VPV.ANO_FABRICA AnoFabrica,
									VV.COM_AVALIAS CheckAvalias,
									VPV.COMBUSTIVEL Combustivel,
									E.NOME NomeVendedor,
									P.TIPO_VENDA TipoVenda
							FROM
									VEI_PROPOSTA P
							INNER JOIN CAC_CONTATO O ON
									(P.EMPRESA = O.EMPRESA
									 AND P.REVENDA = O.REVENDA
									 AND P.CONTATO = O.CONTATO)
							INNER JOIN FAT_CLIENTE L ON
									(O.CLIENTE = L.CLIENTE)
							INNER JOIN VEI_PROPOSTA_VEICULO VPV ON
									(P.EMPRESA = VPV.EMPRESA
									 AND P.REVENDA = VPV.REVENDA
									 AND P.PROPOSTA = VPV.PROPOSTA)
                            INNER JOIN VEI_COR VC ON
					        (VC.EMPRESA = P.EMPRESA
					        AND VC.COR = VPV.COR)
							INNER JOIN VEI_NEGOCIACAO VN ON
									(P.EMPRESA = VN.EMPRESA
									 AND P.REVENDA = VN.REVENDA
									 AND P.PROPOSTA = VN.PROPOSTA
									 AND P.NEGOCIACAO_FINAL = VN.NEGOCIACAO)
							INNER JOIN FAT_VENDEDOR E ON
									(P.EMPRESA = E.EMPRESA
									 AND P.REVENDA = E.REVENDA
									 AND P.VENDEDOR = E.VENDEDOR)
							INNER JOIN VEI_MODELO M ON
									(VPV.EMPRESA = M.EMPRESA
									 AND VPV.MODELO = M.MODELO)
							INNER JOIN VEI_COR C ON
									(VPV.EMPRESA = C.EMPRESA
									 AND VPV.COR = C.COR)
							FULL OUTER JOIN VEI_VEICULO VV ON
							(VV.EMPRESA  = P.EMPRESA 
							AND VV.VEICULO = P.VEICULO)
							FULL OUTER JOIN OFI_FICHA_SEGUIMENTO OFS ON
							( OFS.CHASSI = VV.CHASSI)
					

							WHERE
							P.EMPRESA = :Empresa
							AND P.REVENDA = :Revenda ";
            #endregion
            #region Filtros
            // Every clause starts with AND because it is appended after the two fixed company and
            // branch conditions in the select.
            string where = "";
            // The named placeholders such as :Proposta are bound from the Model property with the
            // same name, so a property and its placeholder must keep matching names.
            if (Model.Proposta != null)
            {
                where += " AND P.PROPOSTA = :Proposta ";
            }
            if (!string.IsNullOrEmpty(Model.DesModelo))
            {
                // Wrapping the text in percent signs turns LIKE into a substring match. For
                // example, "GOL" becomes "%GOL%", which matches any model description that
                // contains GOL.
                Model.DesModelo = "%" + Model.DesModelo + "%";
                where += " AND M.DES_MODELO LIKE :DesModelo";
            }
            if (!string.IsNullOrEmpty(Model.DesCor))
            {
                Model.DesCor = "%" + Model.DesCor + "%";
                where += " AND C.DES_COR LIKE :DesCor";
            }
            if (!string.IsNullOrEmpty(Model.NomeCliente))
            {
                Model.NomeCliente = "%" + Model.NomeCliente + "%";
                where += " AND L.NOME LIKE :NomeCliente";
            }
            // A TipoVenda of 0 keeps only 'D' sales and 1 keeps only 'F' sales. Any other value
            // keeps both, so for example 2 returns D and F proposals together.
            switch (Model.TipoVenda)
            {
                case 0:
                    where += " AND P.TIPO_VENDA = 'D'";
                    break;
                case 1:
                    where += " AND P.TIPO_VENDA = 'F'";
                    break;
                default:
                    where += " AND P.TIPO_VENDA IN ('D', 'F') ";
                    break;
            }
            // When the parameter flag is 'S', only situation '5' is listed; any other flag value
            // also admits situation '2'.
            if (parametroVeiculo.VinculaFinanceiro == 'S')
            {
                where += " AND P.SITUACAO = '5' ";
            }
            else
            {
                where += " AND P.SITUACAO IN ('2','5') ";
            }
            #endregion
            // The parameter object is the whole Model, so :Empresa, :Revenda and each optional
            // placeholder are read from its properties.
            var listaRetorno = DbContext.ObterLista<GetDynamicTableVendaDiretasFabricaModel>(select + where, Model);

            #region Resultado da pesquisa
            // An empty result is reported as an exception with code 412 rather than as an empty
            // list. Callers therefore never receive an empty list from this method.
            if (listaRetorno.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);
            }
            return listaRetorno;
            #endregion
        }
        /// <summary>
        /// Returns one permission result for function 681 and one for function 686 for the given
        /// user. Both checks pass null as the third argument.
        /// </summary>
        public InputsVisiveisModel ObterInputsVisiveis(int usuario)
        {
            // A new helper is created on every call; it holds no state between calls here.
            FuncoesGerais _funcoesGerais = new FuncoesGerais();
            InputsVisiveisModel objRetorno = new InputsVisiveisModel
            {
                Funcao681 = _funcoesGerais.PermissaoFuncao(usuario, 681, null),
                Funcao686 = _funcoesGerais.PermissaoFuncao(usuario, 686, null)
            };

            return objRetorno;
        }
        /// <summary>
        /// Loads the optional items of one proposal. Each value comes from the model-and-edition
        /// price when one matches the proposal vehicle's model year and edition, and falls back to
        /// the model price otherwise. For example, a model price of 1000 with an edition price of
        /// 1200 yields 1200, and 1000 is used when no edition row exists.
        /// </summary>
        private List<OpcionaisVendaDiretaModel> GetOpcionaisVendaDireta(int empresa, int revenda, long proposta)
        {
            string sql = @"select m.OPCIONAL_PUB OpcionalPub, coalesce(e.VAL_OPCIONAL, m.VAL_OPCIONAL) ValOpcional, m.MODELO Modelo,
							 o.DES_OPCIONAL DesOpcional, o.OPCIONAL Opcional  from vei_proposta_opc_veic p
					  inner join vei_proposta_veiculo v
						on (v.empresa  = p.empresa  and
							v.revenda  = p.revenda  and      v.proposta = p.proposta)
					  inner join vei_opcional_modelo m    on (m.EMPRESA  = p.EMPRESA  and
							 m.MODELO   = p.MODELO  and        m.OPCIONAL = p.OPCIONAL)
					   inner join vei_opcional o    on (o.OPCIONAL = m.OPCIONAL)
					   left outer join vei_opcional_modelo_edicao e
						 on (e.EMPRESA  = p.EMPRESA  and
							 e.MODELO   = p.MODELO   and
							 e.OPCIONAL = p.OPCIONAL and
							 e.ANO_MODELO = v.ANO_MODELO and      e.EDICAO   = v.EDICAO)
					   where p.EMPRESA  = :empresa   and p.REVENDA  = :revenda
					   and p.PROPOSTA = :proposta";
            // The anonymous object's member names match the :empresa, :revenda and :proposta
            // placeholders.
            var listaOpcionais = DbContext.ObterLista<OpcionaisVendaDiretaModel>(sql, new { empresa, revenda, proposta });

            return listaOpcionais;
        }
        /// <summary>
        /// Returns one proposal split into sections. It throws code 412 when the proposal is not
        /// found, and the optional items are queried only after the main row has been read.
        /// </summary>
        public VendaDiretaFabricaResponse GetVendaDiretasFabrica(int empresa, int revenda, long proposta)
        {
            // The vehicle, follow-up and owner tables are left joined, so a proposal with no
            // linked vehicle still returns, with those fields null. TotalNF is the vehicle value
            // plus freight and insurance, minus discount and bonus, with missing extras counted as
            // 0. For example, 50000 + 1000 + null − 2000 − 500 gives 48500. VAL_VEICULO is not
            // coalesced, so a null vehicle value makes the total null.
            string sql = @"
						SELECT
								P.EMPRESA Empresa,
								P.REVENDA Revenda,
								P.PROPOSTA Proposta,
                                P.CONTATO Contato,
								CONCAT(L.DDD_TELEFONE, L.TELEFONE) Telefone,
								CONCAT(L.DDD_CELULAR, L.CELULAR) Celular,
								L.CLIENTE CodCliente,
								L.NOME NomeCliente,
								O.DEPARTAMENTO DepartamentoContato,
								P.VENDEDOR CodVendedor,
								L.RAMAL Ramal,
								E.NOME NomeVendedor,
								P.DTA_EMISSAO DtaEmissao,
								VV.CHASSI Chassi,
								VV.NOTIFICACAO_CREDITO NotificacaoCredito,
								VV.DTA_NOTIFICACAO_CREDITO DtaNotificacaoCredito,
								VV.VAL_COMISSAO_CONCESSIONARIA ComissaoConcessionaria,
								VV.PER_COMISSAO_CONCESSIONARIA PorComissaoConcessionaria,
								VV.VAL_COMISSAO_VENDEDOR ComissaoVendedor,
								VV.SITUACAO SituacaoVeiculo,
								VV.FORNECEDOR_VENDADIRETA Fornecedor,
								VV.TIPO_TRANSACAO_VENDA_DIRETA Transacao,
								VV.SERIE_NOTA_FISCAL_VENDA_DIRETA SerieNF,
								VV.CFOP_VENDA_DIRETA Cfo,
								P.NRO_NOTA_VD NotaFiscal,
								VV.DTA_COMPRA_FABRICA DtaDocumento,
								VV.PEDIDO PedidoFab,
								VV.TIPO_COMERCIALIZACAO TipoComercializacao,
								VV.CATEGORIA_VEICULO CategoriaVeiculo,
								VV.FORMULA FormulaCusteio,
								VV.DTA_ENTRADA DtaEntrada,
								VV.DTA_VENDA DtaVenda,
								VV.NUMERO_PORTAS Portas,
								OFS.KM_MEDIA KmMedia,
								VV.TIPO_VEICULO TipoVeiculo,
								VV.VEICULO Veiculo,
								VPV.COR Cor,
								VPV.ANO_MODELO AnoModelo,
								VPV.NOVO_USADO NovoUsado,
								VPV.ANO_FABRICA AnoFabrica,
								VPV.COMBUSTIVEL Combustivel,
								E.NOME NomeVendedor,
								P.TIPO_VENDA TipoVenda,
								P.PRC_PUBLICO_VD PrcPubVD,
								P.VLR_DESCONTO_VD VlrDescontoVD,
								P.PER_DESCONTO_VD PerDescontoVD,
								P.VLR_COMISSAO_VD VlrComissaoVD,
								P.PER_COMISSAO_VD PerComissaoVD,
								P.VLR_CORTESIA_VD VlrCortesiaVD,
								P.NRO_PROCESSO_VD NroProcessoVD,
								P.SEGMENTO_VD SegmentoVD,
								P.OBSERVACAO_1_VD Observacao1VD,
								P.OBSERVACAO_2_VD Observacao2VD,
								P.NRO_NOTA_VD NroNotaVD,
								P.DTA_BAIXA_VD DtaBaixaVD,
								P.DTA_CHEGADA_FAB_VD DtaChegadaFabVD,
								P.DTA_ENTREGA_VD DtaEntregaVD,
								P.DTA_CREDITO_VD DtaCreditoVD,
								VPV.EDICAO Edicao,
								VV.DEPARTAMENTO Departamento,
								M.MODELO Modelo,
								M.TRIBUTA_VEICULO TributaVeiculo,
								M.TRIBUTA_OPCIONAIS TributaOpcionais,
								M.TRIBUTA_FRETE TributaFrete,
								M.TRIBUTA_SEGURO TributaSeguro,
								M.FORMULA Formula,
								VV.ALIQUOTA_IPI  AliquotaIPI,
								VV.DES_VEICULO Descricao,
								VV.COM_AVALIAS CheckAvalias,
								VV.DES_AVALIAS OIAvalias,
								(VN.VAL_VEICULO + COALESCE(VN.VAL_FRETE, 0) + COALESCE(VN.VAL_SEGURO, 0)
								- COALESCE(VN.VAL_DESCONTO, 0) -  COALESCE(VN.VAL_BONUS, 0)) TotalNF,
								OFP.DTA_VEN_LICENCIAMENT DtaLicenciamento,
								OFP.DTA_VEN_SEGURO DtaSeguro,
								OFP.PRAZO_FINANCIAMENTO PrazoFinanciamento,
								OFP.PERIODICIDADE_TROCA PeriodoTroca,
                                VV.COD_MODELO_NF_VENDA_DIRETA ModeloNFVendaDireta,
                                VV.NFE_CHAVE_ACESSO_VENDA_DIRETA ChaveNFVendaDireta
								FROM
								VEI_PROPOSTA P
				INNER JOIN CAC_CONTATO O ON
								(P.EMPRESA = O.EMPRESA
								 AND P.REVENDA = O.REVENDA
								 AND P.CONTATO = O.CONTATO)
				INNER JOIN FAT_CLIENTE L ON
								(O.CLIENTE = L.CLIENTE)
				INNER JOIN VEI_PROPOSTA_VEICULO VPV ON
								(P.EMPRESA = VPV.EMPRESA
								 AND P.REVENDA = VPV.REVENDA
								 AND P.PROPOSTA = VPV.PROPOSTA)
				INNER JOIN VEI_NEGOCIACAO VN ON
								(P.EMPRESA = VN.EMPRESA
								 AND P.REVENDA = VN.REVENDA
								 AND P.PROPOSTA = VN.PROPOSTA
								 AND P.NEGOCIACAO_FINAL = VN.NEGOCIACAO)
				INNER JOIN FAT_VENDEDOR E ON
								(P.EMPRESA = E.EMPRESA
								 AND P.REVENDA = E.REVENDA
								 AND P.VENDEDOR = E.VENDEDOR)
				INNER JOIN VEI_MODELO M ON
								(VPV.EMPRESA = M.EMPRESA
								 AND VPV.MODELO = M.MODELO)
				INNER JOIN VEI_COR C ON
								(VPV.EMPRESA = C.EMPRESA
								 AND VPV.COR = C.COR)
			    LEFT JOIN VEI_VEICULO VV ON
				                (VV.EMPRESA  = P.EMPRESA 
				                AND VV.VEICULO = P.VEICULO)
				LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON
				                (OFS.CHASSI = VV.CHASSI)
				                LEFT JOIN OFI_FICHA_PROPRIETARIO OFP ON
				                (OFP.CLIENTE = L.CLIENTE AND OFP.CHASSI = VV.CHASSI)
				WHERE
				                P.EMPRESA = :empresa
				                AND P.REVENDA = :revenda 
				                AND P.PROPOSTA = :proposta";
            // Obter maps a single row to the flat DTO. Its field names come from the column
            // aliases in the SQL above.
            var retornoDto = DbContext.Obter<ReturnVendaDiretaFabrica>(sql, new { empresa, revenda, proposta });
            // A null DTO means no proposal matched the three keys, and that case is reported with
            // code 412.
            if (retornoDto == null)
            {
                throw new BeltaroException("Nenhum Registro Encontrado!!", null, 412);
            }
            // The flat row is copied into separate section objects, so any new column needs both
            // an alias in the SQL and an assignment in the right section here.
            return new VendaDiretaFabricaResponse
            {
                header = new headerVdf
                {
                    Celular = retornoDto.Celular,
                    CodCliente = retornoDto.CodCliente,
                    CodVendedor = retornoDto.CodVendedor,
                    DepartamentoContato = retornoDto.DepartamentoContato,
                    DtaEmissao = retornoDto.DtaEmissao,
                    Empresa = retornoDto.Empresa,
                    NomeCliente = retornoDto.NomeCliente,
                    NomeVendedor = retornoDto.NomeVendedor,
                    Proposta = retornoDto.Proposta,
                    Ramal = retornoDto.Ramal,
                    Revenda = retornoDto.Revenda,
                    Telefone = retornoDto.Telefone,
                    Contato = retornoDto.Contato
                },
                NotificacaoCredito = new NotificacaoCreditoVdf
                {
                    Cfo = retornoDto.Cfo,
                    ComissaoConcessionaria = retornoDto.ComissaoConcessionaria,
                    ComissaoVendedor = retornoDto.ComissaoVendedor,
                    DtaDocumento = retornoDto.DtaDocumento,
                    DtaNotificacaoCredito = retornoDto.DtaNotificacaoCredito,
                    Fornecedor = retornoDto.Fornecedor,
                    NotaFiscal = retornoDto.NotaFiscal,
                    NotificacaoCredit = retornoDto.NotificacaoCredit,
                    PedidoFab = retornoDto.PedidoFab,
                    PorComissaoConcessionaria = retornoDto.PorComissaoConcessionaria,
                    SerieNf = retornoDto.SerieNF,
                    SituacaoVeiculo = retornoDto.SituacaoVeiculo,
                    TipoVenda = retornoDto.TipoVenda,
                    TotalNf = retornoDto.TotalNF,
                    Transacao = retornoDto.Transacao,
                    ModeloNFVendaDireta = retornoDto.ModeloNFVendaDireta,
                    ChaveNFVendaDireta = retornoDto.ChaveNFVendaDireta
                },
                ControleVendaDireta = new ControleVendaDiretaVdf
                {
                    DtaBaixaVD = retornoDto.DtaBaixaVD,
                    DtaChegadaFabVD = retornoDto.DtaChegadaFabVD,
                    DtaCreditoVD = retornoDto.DtaCreditoVD,
                    DtaEntregaVD = retornoDto.DtaEntregaVD,
                    NroNotaVD = retornoDto.NroNotaVD,
                    NroProcessoVD = retornoDto.NroProcessoVD,
                    Observacao1VD = retornoDto.Observacao1VD,
                    Observacao2VD = retornoDto.Observacao2VD,
                    PerComissaoVD = retornoDto.PerComissaoVD,
                    PerDescontoVD = retornoDto.PerDescontoVD,
                    PrcPubVD = retornoDto.PrcPubVD,
                    SegmentoVD = retornoDto.SegmentoVD,
                    VlrComissaoVD = retornoDto.VlrComissaoVD,
                    VlrCortesiaVD = retornoDto.VlrCortesiaVD,
                    VlrDescontoVD = retornoDto.VlrDescontoVD
                },
                Descricao = new DescricaoVdf
                {
                    Descricao = retornoDto.Descricao,
                    Formula = retornoDto.Formula
                },
                OutrasInformacoes = new OutrasInformacoesVdf
                {
                    CheckAvalias= retornoDto.CheckAvalias,
                    OIAvalias = retornoDto.OIAvalias
                },
                Veiculo = new VeiculoVdf
                {
                    AliquotaIpi = retornoDto.AliquotaIPI,
                    AnoFabrica = retornoDto.AnoFabrica,
                    AnoModelo = retornoDto.AnoModelo,
                    Veiculo = retornoDto.Veiculo,
                    CategoriaVeiculo = retornoDto.CategoriaVeiculo,
                    Chassi = retornoDto.Chassi,
                    Combustivel = retornoDto.Combustivel,
                    Cor = retornoDto.Cor,
                    Departamento = retornoDto.Departamento,
                    DtaEntrada = retornoDto.DtaEntrada,
                    DtaVenda = retornoDto.DtaVenda,
                    Edicao = retornoDto.Edicao,
                    FormulaCusteio = retornoDto.FormulaCusteio,
                    KmMedia = retornoDto.KmMedia,
                    Modelo = retornoDto.Modelo,
                    NovoUsado = retornoDto.NovoUsado,
                    Portas = retornoDto.Portas,
                    TipoComercializacao = retornoDto.TipoComercializacao,
                    TipoVeiculo = retornoDto.TipoVeiculo,
                    TributaFrete = retornoDto.TributaFrete,
                    TributaOpcionais = retornoDto.TributaOpcionais,
                    TributaSeguro = retornoDto.TributaSeguro,
                    TributaVeiculo = retornoDto.TributaVeiculo
                },
                Opcionais = GetOpcionaisVendaDireta(empresa, revenda, proposta)
            };
        }

		/// <summary>
		/// Fills a template by replacing each tag with a value from the request, or with an empty
		/// string when the value is absent. String.Replace swaps every occurrence and is
		/// case-sensitive, so a tag written in different case stays in the text. A null TextoPadrao
		/// makes the first Replace call throw.
		/// </summary>
		public string MontaDescricaoPadrao(RequestDescricaoPadraoVeiculoModel request)
		{
            string descricaoVeiculo = request.TextoPadrao;

			//Modelo
            var veiModelo = new VeiModeloModulo();
            // All four model tags depend on the model code: they are filled from lookups when a
            // code is given and blanked otherwise.
            if (!string.IsNullOrEmpty(request.Modelo))
            {
                // These three lookups each take the model code. Lotacao does not take the company.
                string modelo = veiModelo.ObterDescricaoModelo(request.Empresa, request.Modelo);
                int? lotacao = veiModelo.Lotacao(request.Modelo);
                string marca = veiModelo.ObtemMarcaDoModelo(request.Empresa, request.Modelo, null);

				descricaoVeiculo = descricaoVeiculo.Replace("<CODIGO-MODELO>", request.Modelo);
				descricaoVeiculo = descricaoVeiculo.Replace("<MODELO>", modelo);
				// Lotacao is nullable, and a null value converts to an empty string, so the
				// passenger tag is blanked in that case.
				descricaoVeiculo = descricaoVeiculo.Replace("<N-PASSAGEIROS>", lotacao.ToString());
				// A null newValue passed to String.Replace removes the tag, so a lookup that
				// returns null blanks its tag rather than throwing.
				descricaoVeiculo = descricaoVeiculo.Replace("<MARCA>", marca);
			}
            else
            {
				// With no model code, all four model tags are removed so that no raw tags remain
				// in the text.
				descricaoVeiculo = descricaoVeiculo.Replace("<CODIGO-MODELO>", "");
				descricaoVeiculo = descricaoVeiculo.Replace("<MODELO>", "");
				descricaoVeiculo = descricaoVeiculo.Replace("<N-PASSAGEIROS>", "");
				descricaoVeiculo = descricaoVeiculo.Replace("<MARCA>", "");
			}

            //Cor
            if (!string.IsNullOrEmpty(request.Cor))
            {
                var veiCor = new VeiCorModulo();
                // The color description is looked up by company and color code, while the code
                // itself fills the <CODIGO-COR> tag.
                var cor = veiCor.ObterDescricaoVeiCor(request.Empresa, request.Cor);
                descricaoVeiculo = descricaoVeiculo.Replace("<CODIGO-COR>", request.Cor);
                descricaoVeiculo = descricaoVeiculo.Replace("<DESCRICAO-COR>", cor);
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<CODIGO-COR>", "");
                descricaoVeiculo = descricaoVeiculo.Replace("<DESCRICAO-COR>", "");
            }

            //Combustível
            if (!string.IsNullOrEmpty(request.Combustivel))
            {
                var veiCombustivel = new VeiCombustivelModulo();
                // The fuel description is looked up by fuel code alone, with no company.
                var combustivel = veiCombustivel.GetDesCombustivel(request.Combustivel);
                descricaoVeiculo = descricaoVeiculo.Replace("<COMBUSTIVEL>", combustivel);
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<COMBUSTIVEL>", "");
            }

            //Categoria Veículo
            if(request.Categoria != 0)
            {
                // A category of 0 is treated as no category, so the lookup runs only for nonzero
                // codes.
                var veiCategoriaVeiculo = new VeiCategoriaVeiculoModulo();
                var categoria = veiCategoriaVeiculo.ObterDesCategoriaVeiculo(request.Empresa, request.Categoria);
                descricaoVeiculo = descricaoVeiculo.Replace("<CATEGORIA>", categoria);
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<CATEGORIA>", "");
            }

            //Chassi
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                // The chassis is inserted as given. Because every tag includes both angle
                // brackets, replacing <CHASSI> leaves <CHASSI-PAIS-ORIGEM> untouched.
                descricaoVeiculo = descricaoVeiculo.Replace("<CHASSI>", request.Chassi);
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<CHASSI>", "");
            }

            //Ano Fabricação
            if (request.AnoFab != 0)
            {
                // A year of 0 means not given. For example, an AnoFab of 2020 becomes the text
                // "2020".
                descricaoVeiculo = descricaoVeiculo.Replace("<ANO-FABRICACAO>", request.AnoFab.ToString());
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<ANO-FABRICACAO>", "");
            }

            //Ano Modelo
            if (request.AnoMod != 0)
            {
                // Same rule as the manufacturing year: a model year of 0 blanks the tag.
                descricaoVeiculo = descricaoVeiculo.Replace("<ANO-MODELO>", request.AnoMod.ToString());
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<ANO-MODELO>", "");
            }

            //Portas
            if (!string.IsNullOrEmpty(request.Portas))
            {
                // The door count is a string, so an empty string blanks the tag just as null does.
                descricaoVeiculo = descricaoVeiculo.Replace("<NRO-PORTAS>", request.Portas);
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<NRO-PORTAS>", "");
            }

            //Nota Entrada
            if (!string.IsNullOrEmpty(request.NotaFiscal))
            {
                // The entry invoice number comes from request.NotaFiscal without any lookup.
                descricaoVeiculo = descricaoVeiculo.Replace("<NOTA-ENTRADA>", request.NotaFiscal);
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<NOTA-ENTRADA>", "");
            }

            //Data do Documento
            if (request.DtaDocumento != null)
            {
                // The value is written with ToString and no format argument, so the template
                // receives the type's default text form.
                descricaoVeiculo = descricaoVeiculo.Replace("<DATA-DOCTO>", request.DtaDocumento.ToString());
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<DATA-DOCTO>", "");
            }

            //Data de Entrada
            if (request.DtaEntrada != null)
            {
                // The entry date follows the same rule as the document date: null blanks the tag,
                // and any other value uses ToString with no format.
                descricaoVeiculo = descricaoVeiculo.Replace("<DATA-ENTRADA>", request.DtaEntrada.ToString());
            }
            else
            {
                descricaoVeiculo = descricaoVeiculo.Replace("<DATA-ENTRADA>", "");
            }

            //RENAVAM
            descricaoVeiculo = descricaoVeiculo.Replace("<RENAVAM>", "");

            //MOTOR
            descricaoVeiculo = descricaoVeiculo.Replace("<MOTOR>", "");

            //IDENTIFICACAO
            descricaoVeiculo = descricaoVeiculo.Replace("<IDENTIFICACAO>", "");

            //ACABAMENTO
            descricaoVeiculo = descricaoVeiculo.Replace("<ACABAMENTO>", "");

            //GUIA-IMPORTACAO
            descricaoVeiculo = descricaoVeiculo.Replace("<GUIA-IMPORTACAO>", "");

            //DOC-IMPORTACAO
            descricaoVeiculo = descricaoVeiculo.Replace("<DOC-IMPORTACAO>", "");

            //DATA-IMPORTACAO
            descricaoVeiculo = descricaoVeiculo.Replace("<DATA-IMPORTACAO>", "");

            //DATA-GUIA-IMPORTACAO
            descricaoVeiculo = descricaoVeiculo.Replace("<DATA-GUIA-IMPORTACAO>", "");

            //PAIS-ORIGEM
            descricaoVeiculo = descricaoVeiculo.Replace("<PAIS-ORIGEM>", "");

            //CHASSI-PAIS-ORIGEM
            descricaoVeiculo = descricaoVeiculo.Replace("<CHASSI-PAIS-ORIGEM>", "");

            //OBSERVACAO
            descricaoVeiculo = descricaoVeiculo.Replace("<OBSERVACAO>", "");

			//CILINDRADA
			descricaoVeiculo = descricaoVeiculo.Replace("<CILINDRADA>", "");

			//PACOTE
			descricaoVeiculo = descricaoVeiculo.Replace("<PACOTE>", "");

			//DES-PACOTE
			descricaoVeiculo = descricaoVeiculo.Replace("<DES-PACOTE>", "");

			//PLACA
			descricaoVeiculo = descricaoVeiculo.Replace("<PLACA>", "");

			// At this point every tag handled above has been replaced or removed, and any other
			// text in the template is returned unchanged.
			return descricaoVeiculo;
        }
    }
}
