/*
 * Reads a branch's workshop settings, keyed by the empresa and revenda pair, from several
 * parameter tables and assembles them into models for the autoshop screens. Most methods run one
 * parameterized query through DbContext and return a single row, a scalar or a list. A few accept
 * an optional transaction so they can read inside a caller's unit of work. ObterParametrosAutoshop
 * and ObterParametrosResumidoAutoshop build a base model from an OFI_PARAMETRO row and then fill
 * it through a chain of separate lookups, each its own query. ObterParametrosConfiguracaoAutoshop
 * instead fetches most fields in one joined query and adds the rest only when that row exists.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Dapper;
using MelveLin.Infra.Interfaces;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Oficina;
using Newtonsoft.Json.Linq;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Tordavo;
#endregion

namespace MelveLin.Oficina.Modulo
{
	public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
	{

		/// <summary>
		/// Reads the catalogue integration row from FRA_PARAMETRO for the branch, including the API
		/// connection settings and the default part brand and group. ObterParametrosAutoshop and
		/// ObterParametrosConfiguracaoAutoshop both attach it as Catalogo.
		/// </summary>
		public CatalogoParametroModel ObterParametrosCatalogo(int empresa, int revenda)
		{
			string SQL = @"SELECT 
						ID_FRA_PARAM IdFraParam,
						EMPRESA Empresa,
						REVENDA Revenda,
						ATIVO Ativo,
						MERCADOID Mercadoid,
						GRANT_TYPE GrantType,
						CLIENT_ID ClientId,
						CLIENT_SECRET ClientSecret,
						AZURE_FUNCTIONS_URL AzureFunctionsUrl,
						AZURE_FUNCTIONS_KEY AzureFunctionsKey,
						PAGE_SIZE_CONSULTA_API PageSizeConsultaApi,
						ESPECIFICACAOID_NCM EspecificacaoIdNcm,
						ESPECIFICACAOID_EAN EspecificacaoIdEan,
						PECA_MARCA PecaMarca,
						PECA_GRUPO PecaGrupo,
						PECA_CATEGORIA PecaCategoria,
						PECA_GRUPO_DESCONTO PecaGrupoDesconto,
						PECA_DESCRICAO PecaDescricao,
						PECA_PRECO PecaPreco,
						PECA_QTD PecaQtd,
						PECA_PESO PecaPeso,
						PECA_CODIGO_TRIBUTACAO_E PecaCodigoTributacaoE,
						PECA_CODIGO_TRIBUTACAO_S PecaCodigoTributacaoS,
						PEC_COD_SEGMENTO_NCM PecCodSegmentoNcm,
						GRANT_TYPE_V1 GrantTypeV1,
						CLIENT_ID_V1 ClientIdV1,
						CLIENT_SECRET_V1 ClientSecretV1,
						MARCA_PADRAO MarcaPadrao,
						GRUPO_PADRAO GrupoPadrao
					FROM FRA_PARAMETRO 
					WHERE EMPRESA= :empresa AND REVENDA= :revenda";

			return DbContext.Obter<CatalogoParametroModel>(SQL, new
			{
				empresa,
				revenda
			});
		}

		/// <summary>
		/// Reads login settings stored as JSON text in GER_REVENDA.PAR_LOGIN_TOPMOTIVE and
		/// deserializes them. The result is never null: a null or empty column and text that fails
		/// to parse all yield an empty LoginTopmotiveParametros.
		/// </summary>
		public LoginTopmotiveParametros ObterLoginTopmotive(int empresa, int revenda)
		{
			string SQL = @"SELECT PAR_LOGIN_TOPMOTIVE FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			string configTopmotive = DbContext.ExecuteScalar<string>(SQL, new
			{
				empresa,
				revenda
			});
			if (!string.IsNullOrEmpty(configTopmotive))
			{
				try
				{
					return JsonConvert.DeserializeObject<LoginTopmotiveParametros>(configTopmotive);
				}
				catch (Exception)
				{
					// The parse error is swallowed, so a bad stored value does not abort the full
					// parameter loads that call this method.
					return new LoginTopmotiveParametros();
				}
			}
			else
			{
				return new LoginTopmotiveParametros();
			}
		}

		public OfiAutoshopClienteNaoIdentificadoModel ObterClienteNaoIdentificadoAutoshop(int empresa, int revenda)
		{
			// The LEFT OUTER JOIN keeps the CRM parameter row when the configured client code has
			// no FAT_CLIENTE match, so the code comes back with a null name.
			string SQL = @"SELECT CP.CLIENTE_NAO_IDENTIFICADO CodigoClienteNaoIdentificado, FC.NOME NomeClienteNaoIdentificado FROM CAC_PARAMETRO CP LEFT OUTER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CP.CLIENTE_NAO_IDENTIFICADO WHERE CP.EMPRESA = :empresa AND CP.REVENDA = :revenda ";

			OfiAutoshopClienteNaoIdentificadoModel oficinaAutoshopClienteNaoIdentificado = DbContext.Obter<OfiAutoshopClienteNaoIdentificadoModel>(SQL, new
			{
				empresa,
				revenda
			});

			return oficinaAutoshopClienteNaoIdentificado;
		}

		/// <summary>
		/// Reads the default service type and its description, plus the internal and warranty
		/// service types. The description join also matches empresa and revenda, so a code defined
		/// only in another branch gives a null description.
		/// </summary>
		public OfiAutoshopTipoServicoModel ObterTipoServicoAutoshop(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string SQL = @"SELECT OP.TIPO_SERVICO_AUTOSHOP CodigoServicoAutoshop, OTS.DES_TIPO_SERVICO DescricaoServico, OP.TIPO_SERVICO_AUTOSHOP_INT TipoServicoOsInterna, OP.TIPO_SERVICO_AUTOSHOP_GAR TipoServicoOsGarantia FROM OFI_PARAMETRO OP LEFT OUTER JOIN OFI_TIPO_SERVICO OTS ON OP.TIPO_SERVICO_AUTOSHOP = OTS.TIPO_SERVICO AND OP.EMPRESA = OTS.EMPRESA AND OP.REVENDA = OTS.REVENDA WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

			OfiAutoshopTipoServicoModel oficinaAutoshopTipoServico = DbContext.Obter<OfiAutoshopTipoServicoModel>(SQL, new
			{
				empresa,
				revenda
			},transaction);

			return oficinaAutoshopTipoServico;
		}

		public List<OfiTipoServicoParaParametroModel> ObterListaTipoServicos(int empresa, int revenda, int usuario, char? tipoOs)
		{
			// The first SELECT adds a placeholder row with an empty code, and UNION keeps it once
			// even if GER_DBVERSAO holds several rows. The filters appended below attach only to
			// the second SELECT, so the placeholder is always included. With no ORDER BY, the row
			// order is left to the database.
			string SQL = @"SELECT '' CodigoServico, '-- SELECIONE --' DescricaoServico FROM GER_DBVERSAO UNION SELECT OTS.TIPO_SERVICO CodigoServico, OTS.DES_TIPO_SERVICO DescricaoServico FROM OFI_TIPO_SERVICO OTS WHERE OTS.EMPRESA = :empresa AND OTS.REVENDA = :revenda ";

			// A null type defaults to 'E', so a call without tipoOs lists only services whose
			// TIPO_SERVICO_OS is 'E'.
			if (tipoOs == null)
				tipoOs = 'E';
			// '.' selects services with no OS type at all. Any other value is bound as :tipoOs and
			// compared for equality; for example, 'G' returns only rows with TIPO_SERVICO_OS =
			// 'G'.
			if (tipoOs == '.')
				SQL += " AND OTS.TIPO_SERVICO_OS IS NULL ";
			else
				SQL += " AND OTS.TIPO_SERVICO_OS = :tipoOs ";


			return DbContext.ObterLista<OfiTipoServicoParaParametroModel>(SQL, new
			{
				empresa,
				revenda,
				tipoOs
			});
		}

		/// <summary>
		/// COALESCE turns a null flag into 'N', so a revenda row with no setting still returns a
		/// definite character.
		/// </summary>
		public char ObterAprovacaoNovoProduto(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string SQL = @"SELECT COALESCE(APROVACAO_NOVO_PRODUTO, 'N') AprovacaoNovoProduto FROM GER_REVENDA GR WHERE GR.EMPRESA = :empresa AND GR.REVENDA = :revenda ";

			return DbContext.ExecuteScalar<char>(SQL, new
			{
				empresa,
				revenda
			},transaction);
		}

		/// <summary>
		/// Same pattern as the product flag: a null column reads as 'N'.
		/// </summary>
		public char ObterAprovacaoNovoServico(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string SQL = @"SELECT COALESCE(APROVACAO_NOVO_SERVICO, 'N') AprovacaoNovoServico FROM GER_REVENDA GR WHERE GR.EMPRESA = :empresa AND GR.REVENDA = :revenda ";

			return DbContext.ExecuteScalar<char>(SQL, new
			{
				empresa,
				revenda
			},transaction);			
		}

		/// <summary>
		/// Returns the default mechanic code and name. The join requires the same empresa and
		/// revenda, so a code with no mechanic in that branch yields a null name.
		/// </summary>
		public OfiAutoshopMecanicoModel ObterMecanicoAutoshop(int empresa, int revenda)
		{
			string SQL = @"SELECT OP.AUTOSHOP_MECANICO_PADRAO MecanicoPadraoAutoshop, M.NOME NomeMecanico FROM OFI_PARAMETRO OP LEFT OUTER JOIN OFI_MECANICO M ON OP.EMPRESA = M.EMPRESA AND OP.REVENDA = M.REVENDA AND OP.AUTOSHOP_MECANICO_PADRAO = M.MECANICO WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

			return DbContext.Obter<OfiAutoshopMecanicoModel>(SQL, new
			{
				empresa,
				revenda
			});
		}

		/// <summary>
		/// Builds a single-choice selection over mechanics with PRODUTIVO = 'S' and STATUS other
		/// than 2, ordered by name. It is keyed by the numeric Mecanico column, with Nome as the
		/// description. Every property is set before execute() runs the configured command, and the
		/// executed object is returned.
		/// </summary>
		public SelRegistro ObterSelRegistroMecanico(int empresa, int revenda, int usuario)
		{
			SelRegistro retorno = new SelRegistro();

			retorno.fChaveTipoString = false;
			retorno.fCampoChave = "Mecanico";
			retorno.fSeparadorCampo = ".";
			retorno.fSeparadorRegistro = ",";
			retorno.fCommandText = $@"SELECT MECANICO, NOME from OFI_MECANICO
                                       where 
                                           EMPRESA = {empresa} 
                                           AND REVENDA = {revenda}
                                           AND PRODUTIVO = 'S'
                                           AND STATUS != 2
                                       ORDER BY NOME";
			retorno.Colunas = new string[] { "Mecanico", "Nome" };
			retorno.fIndice = 0;
			retorno.fMultiplaEscolha = false;
			retorno.fSelecionados = "";
			retorno.fCampoDescricao = "Nome";
			retorno.execute();

			return retorno;
		}

		/// <summary>
		/// Full set of observation and behaviour flags, used as the base object of
		/// ObterParametrosAutoshop. Unlike the summary query, it also reads AUTOSHOP_ESTOQUE_ZERO,
		/// UTILIZA_NOME_FANTASIA and TERMO_PADRAO_DEFAULT.
		/// </summary>
		private OfiParametroAutoshopModel ObterParametrosObservacaoAutoshop(int empresa, int revenda)
		{
			string SQL = @"SELECT
                        OP.TEXTO_RODAPE_OS TextoRodapeOs,
                        OP.OBS_ORCAMENTO ObsOrcamento,
                        OP.OBS_ATENDIMENTO ObsAtendimento,
                        VERIFICA_CLIENTE_FAT_ALTERADO VerificaClienteFatAlterado,
                        AUTOSHOP_MECANICO_REQUERIDO AutoShopMecanicoRequerido,
                        AUTOSHOP_ESTOQUE_ZERO AutoshopEstoqueZero,
                        AUTOSHOP_TITULO_DOC AutoShopTituloDocumento,
                        AUTOSHOP_ORIG_TRAF_OBRIG AutoShopOrigemTrafegoObrigatorio,
                        AUTOSHOP_SAUDACAO_WHATSAPP AutoShopSaudacaoWhatsApp,
                        AUTOSHOP_CICLO_VIDA_WHATSAPP AutoShopCicloVidaWhatsApp,
                        AUTOSHOP_APROVACAO_PECA AutoshopAprovacaoPeca,
                        OP.PERMITE_DATA_RETROATIVA_AGENDA PermiteDataRetroativaAgenda,
                        OP.UTILIZA_NOME_FANTASIA UtilizaNomeFantasia,
                        OP.TERMO_PADRAO_DEFAULT  TermoPadraoDefault 
                        FROM OFI_PARAMETRO OP 
                        WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

			OfiParametroAutoshopModel parametroObservacao = DbContext.Obter<OfiParametroAutoshopModel>(SQL, new
			{
				empresa,
				revenda
			});

			return parametroObservacao;
		}

		/// <summary>
		/// Same columns as the full query minus those three; it feeds
		/// ObterParametrosResumidoAutoshop.
		/// </summary>
		private OfiParametroResumidoAutoshopModel ObterParametrosResumidoObservacaoAutoshop(int empresa, int revenda)
		{
			string SQL = @"SELECT 
                            OP.TEXTO_RODAPE_OS TextoRodapeOs,
                            OP.OBS_ORCAMENTO ObsOrcamento,
                            OP.OBS_ATENDIMENTO ObsAtendimento,
                            VERIFICA_CLIENTE_FAT_ALTERADO VerificaClienteFatAlterado,
                            AUTOSHOP_MECANICO_REQUERIDO AutoShopMecanicoRequerido,
                            AUTOSHOP_TITULO_DOC AutoShopTituloDocumento,
                            AUTOSHOP_ORIG_TRAF_OBRIG AutoShopOrigemTrafegoObrigatorio,
                            AUTOSHOP_SAUDACAO_WHATSAPP AutoShopSaudacaoWhatsApp,
                            AUTOSHOP_CICLO_VIDA_WHATSAPP AutoShopCicloVidaWhatsApp,
                            AUTOSHOP_APROVACAO_PECA AutoshopAprovacaoPeca,
                            OP.PERMITE_DATA_RETROATIVA_AGENDA PermiteDataRetroativaAgenda
                        FROM OFI_PARAMETRO OP
                        WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

			OfiParametroResumidoAutoshopModel parametroObservacao = DbContext.Obter<OfiParametroResumidoAutoshopModel>(SQL, new
			{
				empresa,
				revenda
			});

			return parametroObservacao;
		}

		/// <summary>
		/// Reads only the footer text and the quote and service observations, leaving every other
		/// property of the model at its default.
		/// </summary>
		public OfiParametroConfiguradoAutoshopModel ObterParametrosConfiguracaoObservacaoAutoshop(int empresa, int revenda)
		{
			string SQL = @"SELECT OP.TEXTO_RODAPE_OS TextoRodapeOs, OP.OBS_ORCAMENTO ObsOrcamento, OP.OBS_ATENDIMENTO ObsAtendimento FROM OFI_PARAMETRO OP WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

			OfiParametroConfiguradoAutoshopModel parametroObservacao = DbContext.Obter<OfiParametroConfiguradoAutoshopModel>(SQL, new
			{
				empresa,
				revenda
			});

			return parametroObservacao;
		}

		public OfiParametroAutoshopModel ObterParametrosAutoshop(int empresa, int revenda, int usuario, char? tipoOs)
		{
			// The branch must have a CAC_PARAMETRO row before anything else is read. A count of 0
			// throws with a message asking for the CRM parameters, and no other query runs.
			string sqlValida = @"select count(*) from cac_parametro where empresa = :empresa and revenda = :revenda ";

			int? valida = DbContext.ObterScalar<int?>(sqlValida, new
			{
				empresa,
				revenda
			});

			if (valida == 0)
				throw new BeltaroParametrosRequestInvalidos("Preencha os parâmetros de CRM");

			// When the branch has no OFI_PARAMETRO row, the lookups below still run on a fresh
			// model, so the caller gets default observation flags rather than null.
			OfiParametroAutoshopModel parametros = ObterParametrosObservacaoAutoshop(empresa, revenda) ?? new OfiParametroAutoshopModel();
			
			// Each selected value is loaded on the line before the selection builder that receives
			// it. Swapping the two lines would pass the still-unset property instead.
			parametros.CategoriaSelecionada = ObterCategoriaVeiculoAutoshop(empresa, revenda);
			parametros.SelCategoriaVeiculo = ObterSelRegistroSelCategoriaVeiculo(empresa, revenda, usuario, parametros?.CategoriaSelecionada);
			
			parametros.ClienteNaoIdentificado = ObterClienteNaoIdentificadoAutoshop(empresa, revenda);
			
			parametros.CombustivelSelecionado = ObterTipoCombustivelAutoshop(empresa, revenda);
			parametros.SelTipoCombustivel = ObterSelRegistroSelTipoCombustivel(empresa, revenda, usuario, parametros?.CombustivelSelecionado);
			
			// tipoOs passes through unchanged, so null here lists the 'E' service types.
			parametros.ListaTipoServico = ObterListaTipoServicos(empresa, revenda, usuario, tipoOs);
			
			parametros.MecanicoSelecionado = ObterMecanicoAutoshop(empresa, revenda);
			
			parametros.ModeloSelecionado = ObterModeloFichaSimplificada(empresa, revenda);
			parametros.SelModeloVeiculo = ObterSelRegistroSelModeloVeiculo(empresa, revenda, usuario, parametros?.ModeloSelecionado);
			
			parametros.CorSelecionada = ObterCorFichaSimplificada(empresa, revenda);
			parametros.SelCorVeiculo = ObterSelRegistroSelCorVeiculo(empresa, revenda, parametros?.CorSelecionada);
			
			// No transaction is passed, so each lookup in this method runs as its own query
			// outside any transaction.
			parametros.TipoServicoSelecionado = ObterTipoServicoAutoshop(empresa, revenda, null);
			
			parametros.Permissoes = this.VerificaPermissoesDoUsuario(empresa, revenda, usuario);
			
			parametros.AprovacaoNovoProduto = this.ObterAprovacaoNovoProduto(empresa, revenda, null);
			parametros.AprovacaoNovoServico = this.ObterAprovacaoNovoServico(empresa, revenda,null );
			parametros.UrlTopmotive = this.ObterUrlTopmotive(empresa, revenda);
			parametros.LoginTopmotive = this.ObterLoginTopmotive(empresa, revenda);

			// A missing layout row leaves the three layout models null through the
			// null-conditional reads instead of failing.
			OfiParametrosImpressaoLayoutModel config = this.ObterConfiguracaoLayoutImpressao(empresa, revenda);
			parametros.ModeloLayoutOrcamento = config?.ModeloLayoutOrcamento;
			parametros.ModeloLayoutRomaneio = config?.ModeloLayoutRomaneio;
			parametros.ModeloLayoutOS = config?.ModeloLayoutOS;
			parametros.SubirAprovacoes = this.ObterParametroSubirAprovacoes(empresa, revenda);
			parametros.Catalogo = ObterParametrosCatalogo(empresa, revenda);

			return parametros;
		}

		public OfiParametroResumidoAutoshopModel ObterParametrosResumidoAutoshop(int empresa, int revenda, int usuario)
		{
			// Same flow as ObterParametrosAutoshop, but without the CRM check, the selection
			// components, the service type list, the approval flags and the catalogue. A missing
			// row falls back to a new OfiParametroAutoshopModel, which the assignment requires to
			// be usable as the summary type.
			OfiParametroResumidoAutoshopModel parametros = ObterParametrosResumidoObservacaoAutoshop(empresa, revenda) ?? new OfiParametroAutoshopModel();

			parametros.CategoriaSelecionada = ObterCategoriaVeiculoAutoshop(empresa, revenda);
			
			parametros.ClienteNaoIdentificado = ObterClienteNaoIdentificadoAutoshop(empresa, revenda);

			parametros.CombustivelSelecionado = ObterTipoCombustivelAutoshop(empresa, revenda);

			parametros.MecanicoSelecionado = ObterMecanicoAutoshop(empresa, revenda);

			parametros.ModeloSelecionado = ObterModeloFichaSimplificada(empresa, revenda);

			parametros.CorSelecionada = ObterCorFichaSimplificada(empresa, revenda);

			parametros.TipoServicoSelecionado = ObterTipoServicoAutoshop(empresa, revenda);

			parametros.Permissoes = VerificaPermissoesDoUsuario(empresa, revenda, usuario);
			
			parametros.UrlTopmotive = ObterUrlTopmotive(empresa, revenda);
			parametros.LoginTopmotive = ObterLoginTopmotive(empresa, revenda);

			OfiParametrosImpressaoLayoutModel config = this.ObterConfiguracaoLayoutImpressao(empresa, revenda);
			parametros.ModeloLayoutOrcamento = config?.ModeloLayoutOrcamento;
			parametros.ModeloLayoutRomaneio = config?.ModeloLayoutRomaneio;
			parametros.ModeloLayoutOS = config?.ModeloLayoutOS;

			return parametros;
		}

		public OfiParametroConfiguradoAutoshopModel ObterParametrosConfiguracaoAutoshop(int empresa, int revenda, int usuario)
		{
			// One joined read of OFI_PARAMETRO, with descriptions from the mechanic, service type,
			// category, fuel, model, colour and GER_REVENDA tables. Every join is outer, so an
			// unmatched code, or a category or model flagged inactive, still returns the row with
			// a null description.
			string SQL = "SELECT OP.EMPRESA Empresa, OP.REVENDA Revenda, OP.TEXTO_RODAPE_OS TextoRodapeOs, OP.OBS_ORCAMENTO ObsOrcamento, OP.OBS_ATENDIMENTO ObsAtendimento, OP.AUTOSHOP_MECANICO_PADRAO MecanicoPadraoAutoshop, M.NOME NomeMecanico, OP.TIPO_SERVICO_AUTOSHOP CodigoServicoAutoshop, OTS.DES_TIPO_SERVICO DescricaoServico, OP.FICHA_SIMPLIFICADA_CAT_VEI CategoriaVeiculo, V.DES_CATEGORIA_VEICULO DescricaoCategoria, OP.FICHA_SIMPLIFICADA_COMB TipoCombustivel, VC.DES_COMBUSTIVEL DescricaoCombustivel, OP.FICHA_SIMPLIFICADA_MODELO ModeloSimplificado, VM.DES_MODELO DescricaoModelo, OP.FICHA_SIMPLIFICADA_COR CorSimplificada, COR.DES_COR DescricaoCor, OP.VERIFICA_CLIENTE_FAT_ALTERADO VerificaClienteFatAlterado, OP.AUTOSHOP_MECANICO_REQUERIDO AutoShopMecanicoRequerido, OP.AUTOSHOP_ESTOQUE_ZERO AutoshopEstoqueZero, GR.URL_TOPMOTIVE UrlTopmotive, OP.AUTOSHOP_TITULO_DOC AutoShopTituloDocumento, OP.AUTOSHOP_ORIG_TRAF_OBRIG AutoShopOrigemTrafegoObrigatorio, OP.AUTOSHOP_SAUDACAO_WHATSAPP AutoShopSaudacaoWhatsApp, OP.AUTOSHOP_CICLO_VIDA_WHATSAPP AutoShopCicloVidaWhatsApp,OP.PERMITE_DATA_RETROATIVA_AGENDA PermiteDataRetroativaAgenda, OP.TIPO_SERVICO_AUTOSHOP_GAR TipoServicoOsGarantia, OP.TIPO_SERVICO_AUTOSHOP_INT TipoServicoOsInterna, OP.AUTOSHOP_APROVACAO_PECA AutoshopAprovacaoPeca, OP.TIPO_SERVICO_AUTOSHOP_INT TipoServicoOsInterna, OP.UTILIZA_NOME_FANTASIA UtilizaNomeFantasia, OP.TERMO_PADRAO_DEFAULT TermoPadraoDefault, GR.APROVACAO_NOVO_SERVICO AprovacaoNovoServico, GR.APROVACAO_NOVO_PRODUTO AprovacaoNovoProduto, GR.APROVACAO_NOVO_SERVICO AprovacaoNovoServico, GR.SUBIR_APROVACOES SubirAprovacoes FROM OFI_PARAMETRO OP LEFT OUTER JOIN OFI_MECANICO M ON OP.EMPRESA = M.EMPRESA AND OP.REVENDA = M.REVENDA AND OP.AUTOSHOP_MECANICO_PADRAO = M.MECANICO LEFT OUTER JOIN OFI_TIPO_SERVICO OTS ON OP.TIPO_SERVICO_AUTOSHOP = OTS.TIPO_SERVICO AND OP.EMPRESA = OTS.EMPRESA AND OP.REVENDA = OTS.REVENDA LEFT OUTER JOIN VEI_CATEGORIA_VEICULO V ON OP.EMPRESA = V.EMPRESA AND OP.FICHA_SIMPLIFICADA_CAT_VEI = V.CATEGORIA_VEICULO AND V.INATIVO_CONSULTAS <> 'S' LEFT OUTER JOIN VEI_COMBUSTIVEL VC ON OP.FICHA_SIMPLIFICADA_COMB = VC.COMBUSTIVEL LEFT OUTER JOIN VEI_MODELO VM ON OP.EMPRESA = VM.EMPRESA AND OP.FICHA_SIMPLIFICADA_MODELO = VM.MODELO AND VM.INATIVO <> 'S' LEFT OUTER JOIN GER_REVENDA GR ON GR.EMPRESA = OP.EMPRESA and GR.REVENDA = OP.REVENDA LEFT OUTER JOIN VEI_COR COR ON (OP.EMPRESA = COR.EMPRESA AND OP.FICHA_SIMPLIFICADA_COR = COR.COR) WHERE OP.EMPRESA = :empresa AND OP.REVENDA = :revenda ";

			OfiParametroConfiguradoAutoshopModel parametroConfiguracao = DbContext.Obter<OfiParametroConfiguradoAutoshopModel>(SQL, new
			{
				empresa,
				revenda
			});

			// With no OFI_PARAMETRO row, the method returns null and none of the extra lookups
			// run.
			if (parametroConfiguracao != null)
            {
				OfiAutoshopClienteNaoIdentificadoModel cliNaoIdentificado = ObterClienteNaoIdentificadoAutoshop(empresa, revenda);
				// The client code and name are copied only when the CRM lookup returns a row;
				// otherwise they keep what the main query left.
				if (cliNaoIdentificado != null)
                {
					parametroConfiguracao.CodigoClienteNaoIdentificado = cliNaoIdentificado.CodigoClienteNaoIdentificado;
					parametroConfiguracao.NomeClienteNaoIdentificado = cliNaoIdentificado.NomeClienteNaoIdentificado;
				}
				parametroConfiguracao.LoginTopmotive = this.ObterLoginTopmotive(empresa, revenda);
				
				parametroConfiguracao.Permissoes = this.VerificaPermissoesDoUsuario(empresa, revenda, usuario);


				OfiParametrosImpressaoLayoutModel config = this.ObterConfiguracaoLayoutImpressao(empresa, revenda);
				parametroConfiguracao.ModeloLayoutOrcamento = config?.ModeloLayoutOrcamento;
				parametroConfiguracao.ModeloLayoutRomaneio = config?.ModeloLayoutRomaneio;
				parametroConfiguracao.ModeloLayoutOS = config?.ModeloLayoutOS;
				parametroConfiguracao.Catalogo = ObterParametrosCatalogo(empresa, revenda);
				// A null UTILIZA_NOME_FANTASIA is stored back as 'N'; a value that is already set
				// is kept.
				parametroConfiguracao.UtilizaNomeFantasia = parametroConfiguracao.UtilizaNomeFantasia.GetValueOrDefault('N');


			}

			return parametroConfiguracao;
		}

		/// <summary>
		/// The layout models the branch chose for its quote, packing slip and work order prints
		/// (MODELO_LAYOUT_* of OFI_PARAMETRO); null when the branch has no parameters.
		/// </summary>
		public OfiParametrosImpressaoLayoutModel ObterConfiguracaoLayoutImpressao(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string sql = @"SELECT EMPRESA Empresa,
			                      REVENDA Revenda,
			                      MODELO_LAYOUT_ORCAMENTO ModeloLayoutOrcamento,
			                      MODELO_LAYOUT_ROMANEIO ModeloLayoutRomaneio,
			                      MODELO_LAYOUT_OS ModeloLayoutOS
			                 FROM OFI_PARAMETRO
			                WHERE EMPRESA = :empresa
			                  AND REVENDA = :revenda";

			// The transaction argument, null by default, lets this read share a caller's
			// transaction.
			return DbContext.Obter<OfiParametrosImpressaoLayoutModel>(sql, new { empresa, revenda }, transaction);
		}
	}
}
