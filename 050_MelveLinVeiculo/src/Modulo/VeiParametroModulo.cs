/*
 * Reads and writes VEI_PARAMETRO rows, where each empresa and revenda pair keys one row of vehicle
 * settings. Most methods run a single SQL statement through the inherited DbContext with bound
 * parameters. A few go through the Conexao singleton or build the SQL text with interpolated
 * values. Two long column lists map a row onto VeiParametroGeralModel: GetSelectString, which also
 * joins the supplier's FAT_PESSOA_JURIDICA row, and the list inside ObterVeiParametro.
 * AlteraRegistroVeiParametro loads the current row as a before-image, fills defaults, validates
 * numbering prefixes and reservation hours, writes the whole row and logs the change.
 * BuscaCodigoVeiculo pairs a read with AtualizaParametro to hand out sequential vehicle codes, and
 * the remaining members return fixed option lists, screen flags and cost-calculation state.
 */
using Dapper;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
	/// <summary>
	/// Classe que representa métodos na tabela VEI_PARAMETRO
	/// </summary>
	public class VeiParametroModulo : BaseModulo
	{
		/// <summary>
		/// Created with each module instance and used only by AlteraRegistroVeiParametro, which
		/// passes it the before and after images of an edited row through GravaLogAlteracao.
		/// </summary>
		private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
		/// <summary>
		/// Construtor da classe <see cref="VeiParametroModulo"/>.
		/// </summary>
		public VeiParametroModulo()
		{
		}

		/// <summary>
		/// Construtor da classe <see cref="VeiParametroModulo"/>.
		/// </summary>
		/// <param name="dbContext">Instancia do <see cref="IMelveLinDbContext"/></param>
		public VeiParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}
		/// <summary>
		/// Retorna true ou false dependendo do parâmetro de bloqueio de avaliação duplicada da revenda.
		/// </summary>
		/// <param name="empresa"></param>
		/// <param name="revenda"></param>
		/// <returns>Bloqueio de avaliação duplicada, ou nao</returns>
		public bool RetornaAvalicao(int empresa, int revenda)
		{
			// Starts false, so a missing row, a null column or any flag value other than "S" all
			// report that duplicate evaluations are not blocked.
			bool bRetorno = false;
			// Empresa and revenda are turned into text and concatenated, so the statement carries
			// their literal values. It runs through the Conexao singleton rather than the
			// inherited DbContext and takes no transaction.
			string sSelect = "   select BLOQ_AVALICAO_DUPLICADA " +
							 "     from VEI_PARAMETRO " +
							 "     where EMPRESA = " + empresa.ToString() +
							 "      and REVENDA = " + revenda.ToString();
			// GetData returns a DataSet and only its first table is read. If the revenda has no
			// VEI_PARAMETRO row the table is empty, and the Rows.Count test below stops before any
			// row index is touched.
			DataTable data = Conexao.GetInstance().GetData(sSelect).Tables[0];
			// The row count is tested first and && short-circuits, so Rows[0] is read only when a
			// row exists. A database null arrives as DBNull, whose ToString is an empty string, so
			// it never equals "S". The comparison is ordinal and case-sensitive. Example: a stored
			// "S" gives true; "N", a lower-case "s" or null give false.
			if (data.Rows.Count > 0 && data.Rows[0][0].ToString() == "S")
			{
				bRetorno = true;
			}
			return bRetorno;
		}

		/// <summary>
		/// Obtém o valor da coluna informada da VEI_PARAMETRO
		/// </summary>
		/// <param name="Empresa"></param>
		/// <param name="Revenda"></param>
		/// <param name="Parametro"></param>
		/// <param name="transaction"></param>
		/// <returns></returns>
		public T ObterParametro<T>(int Empresa, int Revenda, string Parametro, IDbTransaction transaction = null)
		{
			// The column name and both keys are interpolated into the SQL text as given. Parametro
			// must therefore be an existing VEI_PARAMETRO column name spelled as the database
			// expects. Example: Parametro "FORMA_CONTATO" with Empresa 1 and Revenda 3 selects
			// FORMA_CONTATO from the row keyed by 1 and 3.
			string query = $@"select {Parametro}
                           from VEI_PARAMETRO
                          where Empresa = {Empresa}
                            and Revenda = {Revenda}";
			// ExecuteScalar converts the first column of the first row to T. Passing the caller's
			// transaction makes the read part of that transaction, so it sees that transaction's
			// own earlier writes.
			return DbContext.ExecuteScalar<T>(query, null, transaction);
		}

		/// <summary>
		/// Obtem a chave do Fib da revenda
		/// </summary>
		/// <param name="empresa"></param>
		/// <param name="revenda"></param>
		/// <returns>chave do fib</returns>
		public static string ObterChaveFib(int Empresa, int Revenda)
		{
			// Static, so it needs neither a module instance nor a DbContext. It reads through the
			// Conexao singleton, with both keys interpolated as literals in the text.
			string query = $@"select CHAVE_FIB
                           from VEI_PARAMETRO
                          where Empresa = {Empresa}
                            and Revenda = {Revenda}";
			// GetScalar<string> returns the CHAVE_FIB text of the matching row.
			return Conexao.GetInstance().GetScalar<string>(query);
		}

		/// <summary>
		/// Reads four contact-default columns. Each is aliased to a VeiParametroModel property name
		/// (TipoContato, SubtipoContato, FormaContato, OrigemTrafego) so the mapper can fill it by
		/// name. Every other property of the returned model keeps its default value.
		/// </summary>
		public VeiParametroModel GetParametrosNovoContato(int empresa, int revenda)
		{
			string query = $@" SELECT 
                    TIPO_CONTATO TipoContato,
                    SUB_TIPO_CONTATO SubtipoContato,
                    FORMA_CONTATO FormaContato,
                    ORIGEM_TRAFEGO OrigemTrafego
                FROM VEI_PARAMETRO 
                WHERE 
                    EMPRESA = {empresa}
                    AND REVENDA = {revenda}";

			// Goes through the Conexao singleton instead of DbContext and takes no transaction
			// argument, so it always runs on its own.
			return Conexao.GetInstance().Obter<VeiParametroModel>(query);
		}

        /// <summary>
        /// Método para buscar o horario de testdrive
        /// </summary>
        /// <param name="empresa">empresa da revenda</param>
        /// <param name="revenda">revenda</param>
        public HorarioTestDrive RetornaHorarioTestDrive(int empresa, int revenda)
        {
            // Uses bind placeholders. The anonymous object below takes its member names from the
            // C# variables, so empresa and revenda must keep matching :empresa and :revenda, or
            // the binding no longer lines up.
            string query = @" SELECT 
                    HORARIO_TESTDRIVE HorarioTestdrive,
                    HORARIO_TESTDRIVE_SABADO HorarioTestdriveSabado
                FROM VEI_PARAMETRO 
                WHERE 
                    EMPRESA = :empresa
                    AND REVENDA = :revenda ";

            // Obter maps the row onto HorarioTestDrive through the aliases HorarioTestdrive and
            // HorarioTestdriveSabado, which carry the weekday and Saturday test-drive hour
            // columns.
            return DbContext.Obter<HorarioTestDrive>(query, new { empresa, revenda });
        }

		/// <summary>
        /// Método para buscar a forma de contato do veículo
        /// </summary>
        /// <param name="empresa">empresa da revenda</param>
        /// <param name="revenda">revenda</param>
		public int BuscaFormaContatoVeiculo(int Empresa, int Revenda)
		{
			// Reads one column of the row keyed by :Empresa and :Revenda. The values come from the
			// anonymous object below, whose member names match the placeholders.
			string query = @"SELECT FORMA_CONTATO
                                            FROM VEI_PARAMETRO
                                        WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda";

			// The scalar is read as int, so FORMA_CONTATO must hold a value that converts to an
			// integer code.
			return DbContext.ObterScalar<int>(query, new
			{
				Empresa = Empresa,
				Revenda = Revenda
			});
		}

		/// <summary>
		/// Método para buscar a descrição de veículo utilizada na incondicional
		/// </summary>
		public int BuscaDescricaoIncondicional(int Empresa, int Revenda)
		{
			// UTILIZA_DESC_INCONDICIONAL is the column that ObterVeiParametro exposes as
			// DescricaoIncondicional and that AlteraRegistroVeiParametro writes from the same
			// property. Here it is read as an int.
			string query = @"SELECT UTILIZA_DESC_INCONDICIONAL
                                            FROM VEI_PARAMETRO
                                        WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda";

			return DbContext.ObterScalar<int>(query, new
			{
				Empresa = Empresa,
				Revenda = Revenda
			});
		}

		/// <summary>
		/// Método para buscar o flag de permição de alteração de proposta
		/// </summary>
		public bool BloqueiaAlteracaoProposta(int Empresa, int Revenda)
		{
			string query = @"SELECT BLOQUEAR_ALTERACAO_PROPOSTA
                                FROM VEI_PARAMETRO
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

			// The column is read as a single char, and only an upper-case 'S' counts as blocked.
			// Any other character, including 's', gives false.
			return DbContext.ObterScalar<char>(query, new
			{
				Empresa = Empresa,
				Revenda = Revenda
			}) == 'S';
		}

		/// <summary>
		/// Método para buscar a quantidade de dias em que uma avaliação é válida.
		/// </summary>
		public int? ObtemDiasValidade(int empresa, int revenda)
		{
			// DIAS_CAL_AUT_DATA_AVALIACAO holds a count of days. It is read through
			// ObterScalar<int> and widened to the nullable return type.
			string query = @"SELECT DIAS_CAL_AUT_DATA_AVALIACAO 
                            FROM VEI_PARAMETRO
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda";

			return DbContext.ObterScalar<int>(query, new { empresa, revenda });
		}

		/// <summary>
		/// Chooses one of two column lists. With isRenault, the row is joined to REN_PARAMETRO on
		/// the same empresa and revenda through a comma join, so a revenda without a REN_PARAMETRO
		/// row returns no row at all. That branch adds one REN_PARAMETRO column and leaves
		/// DtaCalculoEstoque unset. The default branch reads VEI_PARAMETRO alone and fills
		/// DtaCalculoEstoque instead.
		/// </summary>
		public VeiParametroEstoque BuscaParametrosEstoque(int Empresa, int Revenda, bool isRenault = false)
		{
			string query;
			if (isRenault)
			{
				// Both tables have EMPRESA and REVENDA columns, so every filter is qualified with
				// VP to keep the column references unambiguous.
				query = @"select VP.VAL_VEICULO_C_R VaLVeiculoCR, VP.UTILIZA_PRECO_EDICAO UtilizaPrecoEdicao, VP.UTILIZA_PRECO_PACOTE UtilizaPrecoPacote,
                                                    RP.ENVIO_OPCIONAIS_SALESFORCE EnvioOpcionaisSalesForce 
                                               from VEI_PARAMETRO VP, REN_PARAMETRO RP
                                              where VP.EMPRESA = RP.EMPRESA 
                                                and VP.REVENDA = RP.REVENDA 
                                                and VP.EMPRESA = :Empresa
                                                and VP.REVENDA = :Revenda";
			}
			else
			{
				query =
					@"select VAL_VEICULO_C_R ValVeiculoCR,
                                                    UTILIZA_PRECO_EDICAO UtilizaPrecoEdicao,
                                                    UTILIZA_PRECO_PACOTE UtilizaPrecoPacote,
														DTA_CALCULO_ESTOQUE DtaCalculoEstoque
                                                  from VEI_PARAMETRO  
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda";
			}

			// Both branches use the same :Empresa and :Revenda placeholders, so one anonymous
			// object serves whichever query was chosen.
			return DbContext.Obter<VeiParametroEstoque>(query,
												new
												{
													Empresa = Empresa,
													Revenda = Revenda
												});
		}

		/// <summary>
		/// Select a ser utilizado para trazer os registros da VEI_PARAMETRO com os campos definidos em <see cref="VeiParametroModel"/>
		/// </summary>
		/// <returns></returns>
		public static string GetSelectString()
		{
			// Returns only the SELECT and FROM clauses, with no WHERE, so callers append their own
			// filter, as AlteraRegistroVeiParametro does. The LEFT JOIN on FORNECEDOR = CLIENTE
			// keeps the parameter row even when no FAT_PESSOA_JURIDICA row matches; Cgc then comes
			// back null. PRAZO_UTIL_RESERVA, UTILIZA_PRE_RESERVA and OBRIGAR_LOTACAO are wrapped
			// in COALESCE, so a null maps to 'N'. Each alias must match a property name of the
			// target model to be filled.
			return @"SELECT vp.EMPRESA Empresa,
					vp.REVENDA Revenda,
					vp.OBSERVACAO_NF_RENNOTIA ObservacaoNfRennotia,
					vp.UB_PADRAO UbPadrao,
					vp.UF_PADRAO UfPadrao,
					vp.IMPRIME_VALOR_OPCIONAIS ImprimeValorOpcionais,
					vp.IMPRIME_VALOR_OPCIONAIS_REL ImprimeValorOpcionaisRel,
					vp.IMPRIME_DESCRICAO_OPCIONAIS ImprimeDescricaoOpcionais,
					vp.IMPRIME_CODIGO_OPCIONAIS ImprimeCodigoOpcionais,
					vp.VAL_VEICULO_C_R ValVeiculoCR,
					vp.ORDEM_CLASSIFICACAO OrdemClassificacao,
					vp.PROPOSTA_VEI_RESERVADO PropostaVeiReservado,
					vp.VINCULA_FINANCEIRO VinculaFinanceiro,
					vp.FINANCEIRO_ENTREGA FinanceiroEntrega,
					vp.RESERVA_NEGOCIACAO ReservaNegociacao,
					vp.TEMPO_MAXIMO_RESERVA TempoMaximoReserva,
					vp.DTA_CALCULO_ESTOQUE DtaCalculoEstoque,
					vp.PREFIXO_NOVO PrefixoNovo,
					vp.NUMERO_USADO NumeroUsado,
					vp.PREFIXO_USADO PrefixoUsado,
					vp.NUMERO_NOVO NumeroNovo,
					vp.TIPO_CONTATO TipoContato,
					vp.SUB_TIPO_CONTATO SubTipoContato,
					vp.FORMA_CONTATO FormaContato,
					vp.ORIGEM_TRAFEGO OrigemTrafego,
					vp.IMPRIME_INFO_COMPL ImprimeInfoCompl,
					vp.TIPO_TRANSACAO TipoTransacao,
					vp.DEPARTAMENTO Departamento,
					vp.VIA_TRANSPORTE ViaTransporte,
					vp.FORNECEDOR Fornecedor,
					vp.SITUACAO Situacao,
					vp.CATEGORIA Categoria,
					vp.TIPO_COMERCIALIZACAO TipoComercializacao,
					vp.TRIBUTA_VEICULO TributaVeiculo,
					vp.TRIBUTA_FRETE TributaFrete,
					vp.TRIBUTA_SEGURO TributaSeguro,
					vp.INTEGRA_OS_INTERNA IntegraOsInterna,
					vp.TRIBUTA_OPCIONAIS TributaOpcionais,
					vp.CODFISCAL_OPERACAO CodfiscalOperacao,
					vp.DESPESA Despesa,
					vp.SITUACAO_AUXILIAR SituacaoAuxiliar,
					vp.CATEGORIA_OS CategoriaOs,
					vp.FONTE Fonte,
					vp.BLOQ_ATEND_OUTRO_USUARIO BloqAtendOutroUsuario,
					vp.BLOQ_VEICULO_NEGOCIACAO BloqVeiculoNegociacao,
					vp.FI_OBRIGATORIO FiObrigatorio,
					vp.CONDICAO_FINANCIAMENTO CondicaoFinanciamento,
					vp.PER_RESULTADO_FINAL PerResultadoFinal,
					vp.PER_QUANTIDADE_ATINGIDA PerQuantidadeAtingida,
					vp.PER_VALOR_ATINGIDO PerValorAtingido,
					vp.PER_QUALITATIVO PerQualitativo,
					vp.MINIMO_NOVOS_E_WEB MinimoNovosEWeb,
					vp.MINIMO_USADOS MinimoUsados,
					vp.DESPESAS_ADM_NOVOS DespesasAdmNovos,
					vp.DESPESAS_ADM_USADOS DespesasAdmUsados,
					vp.PER_COMISSAO_WEB PerComissaoWeb,
					vp.DTA_ULT_CALC_CUSTO DtaUltCalcCusto,
					vp.TIPO_TRANSACAO_VENDA TipoTransacaoVenda,
					vp.DTA_ULTIMA_AGENDA DtaUltimaAgenda,
					vp.IMPRIME_BONUS_NF ImprimeBonusNf,
					vp.CONCEDER_DESC_BONUS ConcederDescBonus,
					vp.DEPARTAMENTO_USADO DepartamentoUsado,
					vp.CATEGORIA_USADO CategoriaUsado,
					vp.FORMULA_USADO FormulaUsado,
					vp.FONTE_USADO FonteUsado,
					vp.TIPO_COMERCIALIZACAO_USADO TipoComercializacaoUsado,
					vp.MOTIVO_USADO MotivoUsado,
					vp.OBSERVACAO_PROPOSTA ObservacaoProposta,
					vp.INTERESSE_OBRIGATORIO InteresseObrigatorio,
					vp.IMPRIME_HORA_PROPOSTA ImprimeHoraProposta,
					vp.QUE_CHECKLIST QueChecklist,
					vp.FINANCEIRO_PORTARIA FinanceiroPortaria,
					vp.CONTA Conta,
					vp.FATURAMENTO_LEASING FaturamentoLeasing,
					vp.UTILIZA_WEBMOTORS UtilizaWebmotors,
					vp.CONTA_RETORNO_TAC ContaRetornoTac,
					vp.CONTA_RETORNO_PLUS ContaRetornoPlus,
					vp.CONTA_RETORNO_SEGURO ContaRetornoSeguro,
					vp.CONTA_RETORNO_OUTROS ContaRetornoOutros,
					vp.AVALIACAO_OBRIGATORIA AvaliacaoObrigatoria,
					vp.GERAR_AGENDA_ENTREGA GerarAgendaEntrega,
					vp.PRAZO_ENTREGA_VEICULO PrazoEntregaVeiculo,
					vp.QTD_ENTREGA_DIA QtdEntregaDia,
					vp.DTA_LIMITE_VER_PROPOSTA DtaLimiteVerProposta,
					vp.RECEBE_NOTA_VEICNV RecebeNotaVeicnv,
					vp.SITUACAO_VD SituacaoVd,
					vp.PEDIDO_OBRIGATORIO PedidoObrigatorio,
					vp.SITUACAO_RECEBERVEIC SituacaoReceberveic,
					vp.ATUALIZA_CUSTO AtualizaCusto,
					vp.AGENDA_ENTREGA_MULTI_EMP AgendaEntregaMultiEmp,
					vp.KM_MEDIA_PROPOSTA KmMediaProposta,
					vp.TRANSACAO_SEM_AVALIACAO TransacaoSemAvaliacao,
					vp.CONTA_RETORNO_BONUS ContaRetornoBonus,
					vp.TIPO_RETORNO_CORTESIA TipoRetornoCortesia,
					vp.CLIENTE_BONUS ClienteBonus,
					vp.TEMPO_MAXIMO_RESERVA_PEDIDO TempoMaximoReservaPedido,
					vp.REVENDA_GRAVAR_AGENDA RevendaGravarAgenda,
					vp.BICMS_VUSADO_DIFERENTE BicmsVusadoDiferente,
					vp.TIPO_RETORNO_ACESSORIOS TipoRetornoAcessorios,
					vp.EMITE_OBS_CORVENINT EmiteObsCorvenint,
					vp.DTA_LIMITE_GARANTIA DtaLimiteGarantia,
					vp.HABILITAR_CHECK_APROV_FIN HabilitarCheckAprovFin,
					vp.PESQUISA_TEST_DRIVE PesquisaTestDrive,
					vp.LISTA_PADRAO_ENTREGA ListaPadraoEntrega,
					vp.INVENTARIO_PERSONALIZADO InventarioPersonalizado,
					vp.AVISAR_INTERESSE_ABERTO AvisarInteresseAberto,
					vp.HORARIO_TESTDRIVE HorarioTestdrive,
					vp.HORARIO_TESTDRIVE_SABADO HorarioTestdriveSabado,
					vp.OBRIGAR_NOTIFICACAO ObrigarNotificacao,
					vp.OBRIGA_APROV_SAIDAVEIC ObrigaAprovSaidaveic,
					vp.BPISCOFINS_VUSADO_DIFERENTE BpiscofinsVusadoDiferente,
					vp.TEXTO_NFE TextoNfe,
					vp.VALIDA_VALVEICULO_PRECO_MINIMO ValidaValveiculoPrecoMinimo,
					vp.MOTIVO_NOVO MotivoNovo,
					vp.OTIMIZA_PROCESSO OtimizaProcesso,
					vp.LUGAR_LEASING LugarLeasing,
					vp.BLOQ_SAIDA_PROPOSTA_APROVADA BloqSaidaPropostaAprovada,
					vp.DESPESA_NOTA_DESPESA DespesaNotaDespesa,
					vp.REGISTRAR_INTERESSE_TESTDRIVE RegistrarInteresseTestdrive,
					vp.PREENCHER_PESQUISA_TESTDRIVE PreencherPesquisaTestdrive,
					vp.USA_PROPOSTA_DOCUMENTO UsaPropostaDocumento,
					vp.DOC_PROPOSTA DocProposta,
					vp.TIPO_TRANSACAO_VENDA_USADO TipoTransacaoVendaUsado,
					vp.FICHA_CADASTRAL_PF FichaCadastralPf,
					vp.FICHA_CADASTRAL_PJ FichaCadastralPj,
					vp.UTILIZA_PRECO_PACOTE UtilizaPrecoPacote,
					vp.UTILIZA_PRECO_EDICAO UtilizaPrecoEdicao,
					vp.TRANSACAO_INTERNA TransacaoInterna,
					vp.CHAVE_FIB ChaveFib,
					vp.LOJA_FIB LojaFib,
					vp.CONTA_RETORNO_PLUS_META ContaRetornoPlusMeta,
					vp.CONDICAO_ENTRADA_ESPECIE CondicaoEntradaEspecie,
					vp.CONDICAO_ENTRADA_USADO CondicaoEntradaUsado,
					vp.CONDICAO_TROCO CondicaoTroco,
					vp.MOSTRAR_CONT_ABERTOS MostrarContAbertos,
					vp.BLOQUEIA_AGENDA_ENTR_OS_INT BloqueiaAgendaEntrOsInt,
					vp.BLOQUEIA_AGENDA_ENTR_OS_EXT BloqueiaAgendaEntrOsExt,
					vp.BLOQUEIA_AGENDA_ENTR_OS_REV BloqueiaAgendaEntrOsRev,
					vp.BLOQUEIA_AGENDA_ENTR_OS_GAR BloqueiaAgendaEntrOsGar,
					vp.CONS_CLIENTE_SAIDA_DEMO ConsClienteSaidaDemo,
					vp.URL_FIB UrlFib,
					vp.MINIMO_HORAS_AGENDAMENTO MinimoHorasAgendamento,
					vp.BLOQUEAR_ALTERACAO_PROPOSTA BloquearAlteracaoProposta,
					vp.TIPO_TRANSACAO_DEV_DEMO TipoTransacaoDevDemo,
					vp.KM_MEDIA_AGENDA KmMediaAgenda,
					vp.USA_AVALIACAO_DOCUMENTO UsaAvaliacaoDocumento,
					vp.DOC_AVALIACAO DocAvaliacao,
					vp.OBRIGAR_TITULO_ORIGEM ObrigarTituloOrigem,
					vp.TEMPO_ANALISE TempoAnalise,
					vp.CHAVE_PARCEIRO_2PROCESS ChaveParceiro2process,
					vp.TRANSACAO_APROV_SAIDAVEIC TransacaoAprovSaidaveic,
					vp.QTDE_PROPOSTAS QtdePropostas,
					vp.CONSULTAR_RETORNO_FIN ConsultarRetornoFin,
					vp.AREA_ATUACAO AreaAtuacao,
					vp.OBRIGAR_WEBMOTORS_AVALIACAO ObrigarWebmotorsAvaliacao,
					vp.CONSIDERAR_FINAL_SEMANA ConsiderarFinalSemana,
					vp.DIF_AVALIACAO_ENTRADA DifAvaliacaoEntrada,
					vp.DIF_AVALIACAO_SAIDA DifAvaliacaoSaida,
					vp.VINCULAR_MODELOACESS VincularModeloacess,
					vp.DEPTO_VENDEDOR_PROPOSTA DeptoVendedorProposta,
					vp.COD_PROPOSTA_ESPECIAL CodPropostaEspecial,
					vp.OBRIGAR_FOTO_CONSULTA_MULTAS ObrigarFotoConsultaMultas,
					vp.DESCVEICULO_MODELO DescveiculoModelo,
					vp.DESCVEICULO_PRETENDIDO DescveiculoPretendido,
					vp.CONTA_RETORNO_REBATE ContaRetornoRebate,
					vp.PER_FATURAMENTO PerFaturamento,
					vp.LISTA_PADRAO_PROPOSTA ListaPadraoProposta,
					vp.OBRIGAR_OPCIONAL_AVAL ObrigarOpcionalAval,
					vp.EXCLUIR_AGENDA_ENTREGA ExcluirAgendaEntrega,
					vp.VALIDA_ORIGEM_NOTA_DESPESA ValidaOrigemNotaDespesa,
					vp.USA_PCT_BASE_PISCOFINS_VEICULO UsaPctBasePiscofinsVeiculo,
					vp.DIAS_ANALISE_AVALIACOES DiasAnaliseAvaliacoes,
					vp.BLOQ_AVAL_VEIC_JA_AVALIADOS BloqAvalVeicJaAvaliados,
					vp.DIAS_CAL_AUT_DATA_AVALIACAO DiasCalAutDataAvaliacao,
					vp.IMP_DTA_PREV_PROPOSTA ImpDtaPrevProposta,
					vp.OBSERVACAO_PROPOSTA1 ObservacaoProposta1,
					vp.CONGELAR_VALORES_PROPOSTA CongelarValoresProposta,
					vp.BLOQ_ENTREGA_DOMINGO_FERIADO BloqEntregaDomingoFeriado,
					vp.UTILIZA_INTEGRACAO_VMOTORS UtilizaIntegracaoVmotors,
					vp.WEB_VMOTORS_API WebVmotorsApi,
					vp.ACESSO_VMOTORS AcessoVmotors,
					vp.CHAVE_VMOTORS ChaveVmotors,
					vp.COND_PAGTO_ICMS_ST CondPagtoIcmsSt,
					vp.DIAS_COND_PAGTO_ICMS_ST DiasCondPagtoIcmsSt,
					vp.COPIAR_DESPESAS CopiarDespesas,
					vp.IMPRIME_LINHA_DESCONTO ImprimeLinhaDesconto,
					vp.OBRIGAR_DTA_GARANTIA_USADO ObrigarDtaGarantiaUsado,
					vp.IMPRIME_IMAGENS_AVALIACAO ImprimeImagensAvaliacao,
					vp.HABILITAR_NFEMITIDA_FI HabilitarNfemitidaFi,
					vp.IMPRIME_OPCIONAIS_PROPOSTA ImprimeOpcionaisProposta,
					vp.OBSERVACAO_FORMACAO ObservacaoFormacao,
					vp.CALCULO_TRIBUTOS CalculoTributos,
					vp.TITULO_PROPOSTA_ABERTA TituloPropostaAberta,
					vp.TITULO_PROPOSTA_APROVADA TituloPropostaAprovada,
					vp.BUSCA_DESPESA_EMPRESAS BuscaDespesaEmpresas,
					vp.DES_CONDICAO_PADRAO_NFE DesCondicaoPadraoNfe,
					vp.UTILIZA_VAL_PED_CLIENTE_AVAL UtilizaValPedClienteAval,
					vp.ALTERAR_VAL_AVALIACAO_PROPOSTA AlterarValAvaliacaoProposta,
					vp.VINCULA_PROPOSTA_QUITADA VinculaPropostaQuitada,
					vp.DIR_PASTA_ANEXOS DirPastaAnexos,
					vp.BLOQ_PROPOSTA_VEIC_MAIS_NOVO BloqPropostaVeicMaisNovo,
					vp.OBRIGA_NCM_RECEB_VENDA ObrigaNcmRecebVenda,
					vp.BLOQ_ENV_APROV_GER_PROSPEC BloqEnvAprovGerProspec,
					vp.BLOQ_ENV_APROV_GER_LISTA_NEGRA BloqEnvAprovGerListaNegra,
					vp.DEPTO_NF_ENTRADA_TRANSF_VN DeptoNfEntradaTransfVn,
					vp.DEPTO_NF_ENTRADA_TRANSF_VU DeptoNfEntradaTransfVu,
					vp.BLOQUEAR_NF_ENTRADA_TRANSF BloquearNfEntradaTransf,
					vp.TIPO_TRANSACAO_ENTR_TRANSF_VN TipoTransacaoEntrTransfVn,
					vp.TIPO_TRANSACAO_ENTR_TRANSF_VU TipoTransacaoEntrTransfVu,
					vp.BLOQUEAR_DTA_ENTRADA BloquearDtaEntrada,
					vp.BLOQ_AVALICAO_DUPLICADA BloqAvalicaoDuplicada,
					vp.OBRIGAR_VENDA_PERDIDA ObrigarVendaPerdida,
					vp.CONSISTE_BASE_ICMS ConsisteBaseIcms,
					vp.OBRIGA_SERV_PERIODICO ObrigaServPeriodico,
					vp.DIR_PASTA_DOC_VINCULADO DirPastaDocVinculado,
					vp.BICMS_VUSADO_DIFER_FORA_UF BicmsVusadoDiferForaUf,
					vp.BLOQ_OPC_FS_PROP_ABERTA BloqOpcFsPropAberta,
					vp.BLOQ_OPC_FS_PROP_PENDENTE BloqOpcFsPropPendente,
					vp.BLOQ_OPC_FS_PROP_APROVGEREN BloqOpcFsPropAprovgeren,
					vp.BLOQ_OPC_FS_PROP_APROVFINAN BloqOpcFsPropAprovfinan,
					vp.BLOQ_OPC_FS_PROP_NFEMITIDA BloqOpcFsPropNfemitida,
					vp.BLOQ_OPC_FS_PROP_CANCELADA BloqOpcFsPropCancelada,
					vp.BLOQ_OPC_FS_PROP_ENCERRADA BloqOpcFsPropEncerrada,
					vp.TIPO_CONTATO_CVD TipoContatoCvd,
					vp.SUB_TIPO_CONTATO_CVD SubTipoContatoCvd,
					vp.FORMA_CONTATO_CVD FormaContatoCvd,
					vp.ORIGEM_TRAFEGO_CVD OrigemTrafegoCvd,
					vp.TIPO_TRANSACAO_CVD TipoTransacaoCvd,
					vp.TRIBUTA_CVD TributaCvd,
					vp.CODFISCAL_OPERACAO_CVD CodfiscalOperacaoCvd,
					vp.CLIENTE_CVD ClienteCvd,
					vp.DES_INTERMEDIACAO_CVD DesIntermediacaoCvd,
					vp.ENVIAR_TODAS_VENDAS_FIB EnviarTodasVendasFib,
					vp.SOBREPOR_OBSERVACOES_FIB SobreporObservacoesFib,
					vp.IMPORTAR_AGREGADOS_FIB ImportarAgregadosFib,
					vp.SOBREPOR_CONDPAGTO_FIB SobreporCondpagtoFib,
					vp.ALTERAR_AGREGADOS_FIB AlterarAgregadosFib,
					vp.ALTERAR_RECEITAS_FIB AlterarReceitasFib,
					vp.CONTA_RETORNO_CORTESIA ContaRetornoCortesia,
					vp.SITUACAO_FABRICA_VD SituacaoFabricaVd,
					vp.OBS_PADRAO_ASSINATURA ObsPadraoAssinatura,
					vp.OBRIGAR_VLRVENDA_AVAL ObrigarVlrvendaAval,
					vp.ATUALIZA_CUSTEIO_HISTORICO AtualizaCusteioHistorico,
					vp.FATURAMENTO_CDC FaturamentoCdc,
					vp.SITUACAO_BLOQUEIO SituacaoBloqueio,
					vp.OBSERVACAO_PORTARIA ObservacaoPortaria,
					vp.BLOQ_VENDA_SEM_NF_USADO BloqVendaSemNfUsado,
					vp.BLOQ_VERIFICA_ICMS_RETIDO BloqVerificaIcmsRetido,
					vp.BAIXAR_ADIANTAMENTO_VD BaixarAdiantamentoVd,
					vp.ATUALIZAR_CEST_CADVEIC AtualizarCestCadveic,
					vp.TIPO_TRANSACAO_SAIDA_TRANSF_VN TipoTransacaoSaidaTransfVn,
					vp.TIPO_TRANSACAO_SAIDA_TRANSF_VU TipoTransacaoSaidaTransfVu,
					vp.REC_TRANSF_OUTRA_REVENDA RecTransfOutraRevenda,
					vp.FAZ_TRANSF_OUTRA_REVENDA FazTransfOutraRevenda,
					vp.CONDICAO_ENTRADA_TRAN_VN CondicaoEntradaTranVn,
					vp.CONDICAO_ENTRADA_TRAN_VU CondicaoEntradaTranVu,
					vp.CONDICAO_SAIDA_TRAN_VN CondicaoSaidaTranVn,
					vp.CONDICAO_SAIDA_TRAN_VU CondicaoSaidaTranVu,
					vp.FONTE_TRANSFERENCIA FonteTransferencia,
					vp.MOTIVO_TRANSFERENCIA MotivoTransferencia,
					vp.TIPO_TRAN_AUTO_OBRIGATORIA TipoTranAutoObrigatoria,
					vp.BLOQUEAR_DTA_DOCUMENTO BloquearDtaDocumento,
					vp.USA_INTEGRACAO_AVONALE UsaIntegracaoAvonale,
					vp.URL_AVONALE UrlAvonale,
					vp.URL_WS_AVONALE UrlWsAvonale,
					vp.BLOQ_VENDADIRETA_SEM_BOLETO BloqVendadiretaSemBoleto,
					vp.AGENDA_AUTO_NOVO_USADO AgendaAutoNovoUsado,
					vp.COD_FINANCEIRA_BANCOVW CodFinanceiraBancovw,
					vp.COD_REGIONAL_BANCOVW CodRegionalBancovw,
					vp.AGENDA_AUTO_VENDA_DIRETA AgendaAutoVendaDireta,
					vp.AGENDA_AUTO_FROTISTA AgendaAutoFrotista,
					vp.AGENDA_AUTO_NORMAL AgendaAutoNormal,
					vp.OBRIGA_OBSERVACAO_PORTARIA ObrigaObservacaoPortaria,
					vp.AVONALE_FIN_INT_OBRIGATORIO AvonaleFinIntObrigatorio,
					vp.AVONALE_FIN_EXT_OBRIGATORIO AvonaleFinExtObrigatorio,
					vp.AVONALE_AVISTA_OBRIGATORIO AvonaleAvistaObrigatorio,
					vp.CONTA_RETORNO_TAXA_CARTAO ContaRetornoTaxaCartao,
					vp.DEVOLVER_PROPOSTA_COM_TITULOS DevolverPropostaComTitulos,
					vp.UTILIZA_MODALIDADE UtilizaModalidade,
					vp.OBSERVACAO_PROPOSTA2 ObservacaoProposta2,
					vp.N_FINACIMENTOS_CONSC NFinacimentosConsc,
					vp.DN_RECEBIMENTO_VEICULO DnRecebimentoVeiculo,
					vp.BLOQ_CONDICAO_PAGAMENTO_ICMSST BloqCondicaoPagamentoIcmsst,
					vp.AUTORIZA_TITULOS_PORTARIA AutorizaTitulosPortaria,
					vp.LISTAR_SOMENTE_CR_PORTARIA ListarApenasCRPortaria,
					vp.USA_PRECO_REVENDA_VD UsaPrecoRevendaVd,
					vp.SITUACAO_FABRICA_BD SituacaoFabricaBd,
					vp.PER_MINIMO_ACESSORIOS PerMinimoAcessorios,
					vp.PER_MINIMO_ACESSORIOS_COMISSAO PerMinimoAcessoriosComissao,
					vp.COND_PGTO_ACESSORIOS CondPgtoAcessorios,
					vp.CONSOLIDA_CAMPOS ConsolidaCampos,
					vp.DESCONSIDERAR_APR_VD_PORTARIA DesconsiderarAprVdPortaria,
					vp.TEM_ICMS_DESONERADO_VU TemIcmsDesoneradoVu,
					vp.MOTIVO_DESONERACAO MotivoDesoneracao,
					COALESCE(PRAZO_UTIL_RESERVA, 'N') PrazoUtilReserva,
					COALESCE(UTILIZA_PRE_RESERVA, 'N') UtilizaPreReserva,
                    vp.ATUALIZAR_CONDPAGTO_FIB as AtualizarCondpagtoFib,
				    vp.TRANSACAO_LEASING_FORA_UF as TransacaoLeasingForaUf,
					vp.JORNADA_RES_INI as JornadaResIni,
					vp.JORNADA_RES_FIM as JornadaResFim,
					vp.JORNADA_RES_SAB_INI as JornadaResSabIni,
					vp.JORNADA_RES_SAB_FIM as JornadaResSabFim,
					vp.RESERVA_PROCESSOS as ReservaProcessos,
					vp.RESERVA_PROCESSOS_FINANCEIRO as ReservaProcessosFinanceiro,
					vp.TEMPO_RESERVA_AVALIACAO as TempoReservaAvaliacao,
					vp.TEMPO_RESERVA_ENVIO_FI as TempoReservaEnvioFi,
					vp.TEMPO_RESERVA_APROVOU_FI as TempoReservaAprovouFi,
					vp.TEMPO_RESERVA_APROVADA as TempoReservaAprovada,
					vp.TEMPO_RESERVA_FINANCEIRO_F1 as TempoReservaFinanceiroF1,
					vp.VALOR_FINAL_F1  as ValorFinalF1,
					vp.TEMPO_RESERVA_FINANCEIRO_F2  as TempoReservaFinanceiroF2,
					vp.VALOR_FINAL_F2  as ValorFinalF2,
					vp.TEMPO_RESERVA_FINANCEIRO_F3  as TempoReservaFinanceiroF3,
					vp.VALOR_FINAL_F3  as ValorFinalF3,
					vp.TEMPO_RESERVA_FINANCEIRO_F4  as TempoReservaFinanceiroF4,
					vp.VALOR_FINAL_F4  as ValorFinalF4,
					vp.TEMPO_RESERVA_PROCESSOS  as TempoReservaProcessos,
					vp.AVONALE_ALT_CONDICAO  as AvonaleAltCondicao,
					COALESCE(OBRIGAR_LOTACAO, 'N')  as ObrigarLotacao,
					vp.CONF_ENT_AUT_PORTARIA  as ConfEntAutPortaria,
					vp.API_NEGOCIACAO_ATIVA  as ApiNegociacaoAtiva,
					vp.API_NEGOCIACAO_LOG  as ApiNegociacaoLog,
					vp.API_NEGOCIACAO_SECRET_ID  as ApiNegociacaoSecretId,
					vp.API_NEGOCIACAO_CLIENT_ID  as ApiNegociacaoClientId,
					vp.API_NEGOCIACAO_PATHLOG  as ApiNegociacaoPathlog,
					vp.API_NEGOCIACAO_URL  as ApiNegociacaoUrl,
					vp.DEPARTAMENTO_VD  as DepartamentoVd,
					vp.DESC_AGREGADO_UTILIZA  as DescAgregadoUtiliza,
					vp.DESC_AGREGADO_CON_PAG_NOVOS  as DescAgregadoConPagNovos,
					vp.DESC_AGREGADO_CON_PAG_USADOS  as DescAgregadoConPagUsados,
					vp.DESC_AGREGADO_FI  as DescAgregadoFi,
					vp.AVONALE_ALT_AVALIACAO  as AvonaleAltAvaliacao,
					fpj.CGC as Cgc,
					vp.BLOQ_IMP_NOTA_TRANSF_POR_XML BloqImpNotaTransfPorXML,
					vp.DEPARTAMENTO_NOVO DepartamentoNovo,
					DTA_INVENTARIO_VEICULO DtaInventarioVeiculo,
					vp.DEPARTAMENTO_VEI_USADO DepartamentoVeiUsado
					FROM VEI_PARAMETRO vp LEFT JOIN FAT_PESSOA_JURIDICA fpj ON (VP.FORNECEDOR = FPJ.CLIENTE) ";
		}
		/// <summary>
		/// Retorna os dados da VEI_PARAMETRO com os campos definidos em <see cref="VeiParametroModel"/>
		/// </summary>
		/// <param name="empresa">Empresa a ser buscado</param>
		/// <param name="revenda">Revenda a ser buscado</param>
		/// <param name="transaction">Transação</param>
		/// <returns></returns>
		public VeiParametroGeralModel ObterVeiParametro(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// This list differs from GetSelectString: it has no supplier join or Cgc. Some columns
			// appear only here, such as PERMITE_CADASTROS, ENCERRAR_PROPOSTA_RENNOTIA,
			// MOTIVO_CAN_PRO_RENNOTIA, UTILIZA_DESC_INCONDICIONAL and PERMITIR_ALT_PROPOSTA_APROVFIN.
			// UTILIZA_PRE_RESERVA is read without the 'N' default.
			string query = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					UB_PADRAO UbPadrao,
					UF_PADRAO UfPadrao,
					IMPRIME_VALOR_OPCIONAIS ImprimeValorOpcionais,
					IMPRIME_VALOR_OPCIONAIS_REL ImprimeValorOpcionaisRel,
					IMPRIME_DESCRICAO_OPCIONAIS ImprimeDescricaoOpcionais,
					IMPRIME_CODIGO_OPCIONAIS ImprimeCodigoOpcionais,
					VAL_VEICULO_C_R ValVeiculoCR,
					ORDEM_CLASSIFICACAO OrdemClassificacao,
					PROPOSTA_VEI_RESERVADO PropostaVeiReservado,
					VINCULA_FINANCEIRO VinculaFinanceiro,
					FINANCEIRO_ENTREGA FinanceiroEntrega,
					RESERVA_NEGOCIACAO ReservaNegociacao,
					TEMPO_MAXIMO_RESERVA TempoMaximoReserva,
					DTA_CALCULO_ESTOQUE DtaCalculoEstoque,
					PREFIXO_NOVO PrefixoNovo,
					NUMERO_USADO NumeroUsado,
					PREFIXO_USADO PrefixoUsado,
					NUMERO_NOVO NumeroNovo,
					TIPO_CONTATO TipoContato,
					SUB_TIPO_CONTATO SubTipoContato,
					FORMA_CONTATO FormaContato,
					ORIGEM_TRAFEGO OrigemTrafego,
					IMPRIME_INFO_COMPL ImprimeInfoCompl,
					TIPO_TRANSACAO TipoTransacao,
					DEPARTAMENTO Departamento,
					VIA_TRANSPORTE ViaTransporte,
					FORNECEDOR Fornecedor,
					SITUACAO Situacao,
					CATEGORIA Categoria,
					TIPO_COMERCIALIZACAO TipoComercializacao,
					TRIBUTA_VEICULO TributaVeiculo,
					TRIBUTA_FRETE TributaFrete,
					TRIBUTA_SEGURO TributaSeguro,
					INTEGRA_OS_INTERNA IntegraOsInterna,
					TRIBUTA_OPCIONAIS TributaOpcionais,
					CODFISCAL_OPERACAO CodfiscalOperacao,
					DESPESA Despesa,
					SITUACAO_AUXILIAR SituacaoAuxiliar,
					CATEGORIA_OS CategoriaOs,
					FONTE Fonte,
					BLOQ_ATEND_OUTRO_USUARIO BloqAtendOutroUsuario,
					BLOQ_VEICULO_NEGOCIACAO BloqVeiculoNegociacao,
					FI_OBRIGATORIO FiObrigatorio,
					CONDICAO_FINANCIAMENTO CondicaoFinanciamento,
					PER_RESULTADO_FINAL PerResultadoFinal,
					PER_QUANTIDADE_ATINGIDA PerQuantidadeAtingida,
					PER_VALOR_ATINGIDO PerValorAtingido,
					PER_QUALITATIVO PerQualitativo,
					MINIMO_NOVOS_E_WEB MinimoNovosEWeb,
					MINIMO_USADOS MinimoUsados,
					DESPESAS_ADM_NOVOS DespesasAdmNovos,
					DESPESAS_ADM_USADOS DespesasAdmUsados,
					PER_COMISSAO_WEB PerComissaoWeb,
					DTA_ULT_CALC_CUSTO DtaUltCalcCusto,
					TIPO_TRANSACAO_VENDA TipoTransacaoVenda,
					DTA_ULTIMA_AGENDA DtaUltimaAgenda,
					IMPRIME_BONUS_NF ImprimeBonusNf,
					CONCEDER_DESC_BONUS ConcederDescBonus,
					DEPARTAMENTO_USADO DepartamentoUsado,
					CATEGORIA_USADO CategoriaUsado,
					FORMULA_USADO FormulaUsado,
					FONTE_USADO FonteUsado,
					TIPO_COMERCIALIZACAO_USADO TipoComercializacaoUsado,
					MOTIVO_USADO MotivoUsado,
					OBSERVACAO_PROPOSTA ObservacaoProposta,
					INTERESSE_OBRIGATORIO InteresseObrigatorio,
					IMPRIME_HORA_PROPOSTA ImprimeHoraProposta,
					QUE_CHECKLIST QueChecklist,
					FINANCEIRO_PORTARIA FinanceiroPortaria,
					CONTA Conta,
					FATURAMENTO_LEASING FaturamentoLeasing,
					UTILIZA_WEBMOTORS UtilizaWebmotors,
					CONTA_RETORNO_TAC ContaRetornoTac,
					CONTA_RETORNO_PLUS ContaRetornoPlus,
					CONTA_RETORNO_SEGURO ContaRetornoSeguro,
					CONTA_RETORNO_OUTROS ContaRetornoOutros,
					AVALIACAO_OBRIGATORIA AvaliacaoObrigatoria,
					GERAR_AGENDA_ENTREGA GerarAgendaEntrega,
					PRAZO_ENTREGA_VEICULO PrazoEntregaVeiculo,
					QTD_ENTREGA_DIA QtdEntregaDia,
					DTA_LIMITE_VER_PROPOSTA DtaLimiteVerProposta,
					RECEBE_NOTA_VEICNV RecebeNotaVeicnv,
					SITUACAO_VD SituacaoVd,
					PEDIDO_OBRIGATORIO PedidoObrigatorio,
					SITUACAO_RECEBERVEIC SituacaoReceberveic,
					ATUALIZA_CUSTO AtualizaCusto,
					AGENDA_ENTREGA_MULTI_EMP AgendaEntregaMultiEmp,
					KM_MEDIA_PROPOSTA KmMediaProposta,
					TRANSACAO_SEM_AVALIACAO TransacaoSemAvaliacao,
					CONTA_RETORNO_BONUS ContaRetornoBonus,
					TIPO_RETORNO_CORTESIA TipoRetornoCortesia,
					CLIENTE_BONUS ClienteBonus,
					TEMPO_MAXIMO_RESERVA_PEDIDO TempoMaximoReservaPedido,
					REVENDA_GRAVAR_AGENDA RevendaGravarAgenda,
					BICMS_VUSADO_DIFERENTE BicmsVusadoDiferente,
					TIPO_RETORNO_ACESSORIOS TipoRetornoAcessorios,
					EMITE_OBS_CORVENINT EmiteObsCorvenint,
					DTA_LIMITE_GARANTIA DtaLimiteGarantia,
					HABILITAR_CHECK_APROV_FIN HabilitarCheckAprovFin,
					PESQUISA_TEST_DRIVE PesquisaTestDrive,
					LISTA_PADRAO_ENTREGA ListaPadraoEntrega,
					INVENTARIO_PERSONALIZADO InventarioPersonalizado,
					AVISAR_INTERESSE_ABERTO AvisarInteresseAberto,
					HORARIO_TESTDRIVE HorarioTestdrive,
					HORARIO_TESTDRIVE_SABADO HorarioTestdriveSabado,
					OBRIGAR_NOTIFICACAO ObrigarNotificacao,
					OBRIGA_APROV_SAIDAVEIC ObrigaAprovSaidaveic,
					BPISCOFINS_VUSADO_DIFERENTE BpiscofinsVusadoDiferente,
					TEXTO_NFE TextoNfe,
					VALIDA_VALVEICULO_PRECO_MINIMO ValidaValveiculoPrecoMinimo,
					MOTIVO_NOVO MotivoNovo,
					LUGAR_LEASING LugarLeasing,
					BLOQ_SAIDA_PROPOSTA_APROVADA BloqSaidaPropostaAprovada,
					DESPESA_NOTA_DESPESA DespesaNotaDespesa,
					REGISTRAR_INTERESSE_TESTDRIVE RegistrarInteresseTestdrive,
					PREENCHER_PESQUISA_TESTDRIVE PreencherPesquisaTestdrive,
					USA_PROPOSTA_DOCUMENTO UsaPropostaDocumento,
					DOC_PROPOSTA DocProposta,
					TIPO_TRANSACAO_VENDA_USADO TipoTransacaoVendaUsado,
					FICHA_CADASTRAL_PF FichaCadastralPf,
					FICHA_CADASTRAL_PJ FichaCadastralPj,
					UTILIZA_PRECO_PACOTE UtilizaPrecoPacote,
					UTILIZA_PRECO_EDICAO UtilizaPrecoEdicao,
					TRANSACAO_INTERNA TransacaoInterna,
					CHAVE_FIB ChaveFib,
					LOJA_FIB LojaFib,
					CONTA_RETORNO_PLUS_META ContaRetornoPlusMeta,
					CONDICAO_ENTRADA_ESPECIE CondicaoEntradaEspecie,
					CONDICAO_ENTRADA_USADO CondicaoEntradaUsado,
					CONDICAO_TROCO CondicaoTroco,
					MOSTRAR_CONT_ABERTOS MostrarContAbertos,
					BLOQUEIA_AGENDA_ENTR_OS_INT BloqueiaAgendaEntrOsInt,
					BLOQUEIA_AGENDA_ENTR_OS_EXT BloqueiaAgendaEntrOsExt,
					BLOQUEIA_AGENDA_ENTR_OS_REV BloqueiaAgendaEntrOsRev,
					BLOQUEIA_AGENDA_ENTR_OS_GAR BloqueiaAgendaEntrOsGar,
					CONS_CLIENTE_SAIDA_DEMO ConsClienteSaidaDemo,
					URL_FIB UrlFib,
					MINIMO_HORAS_AGENDAMENTO MinimoHorasAgendamento,
					BLOQUEAR_ALTERACAO_PROPOSTA BloquearAlteracaoProposta,
					TIPO_TRANSACAO_DEV_DEMO TipoTransacaoDevDemo,
					KM_MEDIA_AGENDA KmMediaAgenda,
					USA_AVALIACAO_DOCUMENTO UsaAvaliacaoDocumento,
					DOC_AVALIACAO DocAvaliacao,
					OBRIGAR_TITULO_ORIGEM ObrigarTituloOrigem,
					TEMPO_ANALISE TempoAnalise,
					CHAVE_PARCEIRO_2PROCESS ChaveParceiro2process,
					TRANSACAO_APROV_SAIDAVEIC TransacaoAprovSaidaveic,
					QTDE_PROPOSTAS QtdePropostas,
					CONSULTAR_RETORNO_FIN ConsultarRetornoFin,
					AREA_ATUACAO AreaAtuacao,
					OBRIGAR_WEBMOTORS_AVALIACAO ObrigarWebmotorsAvaliacao,
					CONSIDERAR_FINAL_SEMANA ConsiderarFinalSemana,
					DIF_AVALIACAO_ENTRADA DifAvaliacaoEntrada,
					DIF_AVALIACAO_SAIDA DifAvaliacaoSaida,
					VINCULAR_MODELOACESS VincularModeloacess,
					DEPTO_VENDEDOR_PROPOSTA DeptoVendedorProposta,
					COD_PROPOSTA_ESPECIAL CodPropostaEspecial,
					OBRIGAR_FOTO_CONSULTA_MULTAS ObrigarFotoConsultaMultas,
					DESCVEICULO_MODELO DescveiculoModelo,
					DESCVEICULO_PRETENDIDO DescveiculoPretendido,
					CONTA_RETORNO_REBATE ContaRetornoRebate,
					PER_FATURAMENTO PerFaturamento,
					LISTA_PADRAO_PROPOSTA ListaPadraoProposta,
					OBRIGAR_OPCIONAL_AVAL ObrigarOpcionalAval,
					EXCLUIR_AGENDA_ENTREGA ExcluirAgendaEntrega,
					VALIDA_ORIGEM_NOTA_DESPESA ValidaOrigemNotaDespesa,
					USA_PCT_BASE_PISCOFINS_VEICULO UsaPctBasePiscofinsVeiculo,
					DIAS_ANALISE_AVALIACOES DiasAnaliseAvaliacoes,
					BLOQ_AVAL_VEIC_JA_AVALIADOS BloqAvalVeicJaAvaliados,
					DIAS_CAL_AUT_DATA_AVALIACAO DiasCalAutDataAvaliacao,
					IMP_DTA_PREV_PROPOSTA ImpDtaPrevProposta,
					OBSERVACAO_PROPOSTA1 ObservacaoProposta1,
					CONGELAR_VALORES_PROPOSTA CongelarValoresProposta,
					BLOQ_ENTREGA_DOMINGO_FERIADO BloqEntregaDomingoFeriado,
					UTILIZA_INTEGRACAO_VMOTORS UtilizaIntegracaoVmotors,
					WEB_VMOTORS_API WebVmotorsApi,
					ACESSO_VMOTORS AcessoVmotors,
					CHAVE_VMOTORS ChaveVmotors,
					COND_PAGTO_ICMS_ST CondPagtoIcmsSt,
					DIAS_COND_PAGTO_ICMS_ST DiasCondPagtoIcmsSt,
					COPIAR_DESPESAS CopiarDespesas,
					IMPRIME_LINHA_DESCONTO ImprimeLinhaDesconto,
					OBRIGAR_DTA_GARANTIA_USADO ObrigarDtaGarantiaUsado,
					IMPRIME_IMAGENS_AVALIACAO ImprimeImagensAvaliacao,
					HABILITAR_NFEMITIDA_FI HabilitarNfemitidaFi,
					IMPRIME_OPCIONAIS_PROPOSTA ImprimeOpcionaisProposta,
					OBSERVACAO_FORMACAO ObservacaoFormacao,
					CALCULO_TRIBUTOS CalculoTributos,
					TITULO_PROPOSTA_ABERTA TituloPropostaAberta,
					TITULO_PROPOSTA_APROVADA TituloPropostaAprovada,
					BUSCA_DESPESA_EMPRESAS BuscaDespesaEmpresas,
					DES_CONDICAO_PADRAO_NFE DesCondicaoPadraoNfe,
					UTILIZA_VAL_PED_CLIENTE_AVAL UtilizaValPedClienteAval,
					ALTERAR_VAL_AVALIACAO_PROPOSTA AlterarValAvaliacaoProposta,
					VINCULA_PROPOSTA_QUITADA VinculaPropostaQuitada,
					DIR_PASTA_ANEXOS DirPastaAnexos,
					BLOQ_PROPOSTA_VEIC_MAIS_NOVO BloqPropostaVeicMaisNovo,
					OBRIGA_NCM_RECEB_VENDA ObrigaNcmRecebVenda,
					BLOQ_ENV_APROV_GER_PROSPEC BloqEnvAprovGerProspec,
					BLOQ_ENV_APROV_GER_LISTA_NEGRA BloqEnvAprovGerListaNegra,
					DEPTO_NF_ENTRADA_TRANSF_VN DeptoNfEntradaTransfVn,
					DEPTO_NF_ENTRADA_TRANSF_VU DeptoNfEntradaTransfVu,
					BLOQUEAR_NF_ENTRADA_TRANSF BloquearNfEntradaTransf,
					TIPO_TRANSACAO_ENTR_TRANSF_VN TipoTransacaoEntrTransfVn,
					TIPO_TRANSACAO_ENTR_TRANSF_VU TipoTransacaoEntrTransfVu,
					BLOQUEAR_DTA_ENTRADA BloquearDtaEntrada,
					BLOQ_AVALICAO_DUPLICADA BloqAvalicaoDuplicada,
					OBRIGAR_VENDA_PERDIDA ObrigarVendaPerdida,
					CONSISTE_BASE_ICMS ConsisteBaseIcms,
					OBRIGA_SERV_PERIODICO ObrigaServPeriodico,
					DIR_PASTA_DOC_VINCULADO DirPastaDocVinculado,
					BICMS_VUSADO_DIFER_FORA_UF BicmsVusadoDiferForaUf,
					BLOQ_OPC_FS_PROP_ABERTA BloqOpcFsPropAberta,
					BLOQ_OPC_FS_PROP_PENDENTE BloqOpcFsPropPendente,
					BLOQ_OPC_FS_PROP_APROVGEREN BloqOpcFsPropAprovgeren,
					BLOQ_OPC_FS_PROP_APROVFINAN BloqOpcFsPropAprovfinan,
					BLOQ_OPC_FS_PROP_NFEMITIDA BloqOpcFsPropNfemitida,
					BLOQ_OPC_FS_PROP_CANCELADA BloqOpcFsPropCancelada,
					BLOQ_OPC_FS_PROP_ENCERRADA BloqOpcFsPropEncerrada,
					TIPO_CONTATO_CVD TipoContatoCvd,
					SUB_TIPO_CONTATO_CVD SubTipoContatoCvd,
					FORMA_CONTATO_CVD FormaContatoCvd,
					ORIGEM_TRAFEGO_CVD OrigemTrafegoCvd,
					TIPO_TRANSACAO_CVD TipoTransacaoCvd,
					TRIBUTA_CVD TributaCvd,
					CODFISCAL_OPERACAO_CVD CodfiscalOperacaoCvd,
					CLIENTE_CVD ClienteCvd,
					DES_INTERMEDIACAO_CVD DesIntermediacaoCvd,
					ENVIAR_TODAS_VENDAS_FIB EnviarTodasVendasFib,
					SOBREPOR_OBSERVACOES_FIB SobreporObservacoesFib,
					IMPORTAR_AGREGADOS_FIB ImportarAgregadosFib,
					SOBREPOR_CONDPAGTO_FIB SobreporCondpagtoFib,
					ALTERAR_AGREGADOS_FIB AlterarAgregadosFib,
					ALTERAR_RECEITAS_FIB AlterarReceitasFib,
					CONTA_RETORNO_CORTESIA ContaRetornoCortesia,
					SITUACAO_FABRICA_VD SituacaoFabricaVd,
					OBS_PADRAO_ASSINATURA ObsPadraoAssinatura,
					OBRIGAR_VLRVENDA_AVAL ObrigarVlrvendaAval,
					ATUALIZA_CUSTEIO_HISTORICO AtualizaCusteioHistorico,
					FATURAMENTO_CDC FaturamentoCdc,
					SITUACAO_BLOQUEIO SituacaoBloqueio,
					OBSERVACAO_PORTARIA ObservacaoPortaria,
					BLOQ_VENDA_SEM_NF_USADO BloqVendaSemNfUsado,
					BLOQ_VERIFICA_ICMS_RETIDO BloqVerificaIcmsRetido,
					BAIXAR_ADIANTAMENTO_VD BaixarAdiantamentoVd,
					ATUALIZAR_CEST_CADVEIC AtualizarCestCadveic,
					TIPO_TRANSACAO_SAIDA_TRANSF_VN TipoTransacaoSaidaTransfVn,
					TIPO_TRANSACAO_SAIDA_TRANSF_VU TipoTransacaoSaidaTransfVu,
					REC_TRANSF_OUTRA_REVENDA RecTransfOutraRevenda,
					FAZ_TRANSF_OUTRA_REVENDA FazTransfOutraRevenda,
					CONDICAO_ENTRADA_TRAN_VN CondicaoEntradaTranVn,
					CONDICAO_ENTRADA_TRAN_VU CondicaoEntradaTranVu,
					CONDICAO_SAIDA_TRAN_VN CondicaoSaidaTranVn,
					CONDICAO_SAIDA_TRAN_VU CondicaoSaidaTranVu,
					FONTE_TRANSFERENCIA FonteTransferencia,
					MOTIVO_TRANSFERENCIA MotivoTransferencia,
					TIPO_TRAN_AUTO_OBRIGATORIA TipoTranAutoObrigatoria,
					BLOQUEAR_DTA_DOCUMENTO BloquearDtaDocumento,
					USA_INTEGRACAO_AVONALE UsaIntegracaoAvonale,
					URL_AVONALE UrlAvonale,
					URL_WS_AVONALE UrlWsAvonale,
					BLOQ_VENDADIRETA_SEM_BOLETO BloqVendadiretaSemBoleto,
					AGENDA_AUTO_NOVO_USADO AgendaAutoNovoUsado,
					COD_FINANCEIRA_BANCOVW CodFinanceiraBancovw,
					COD_REGIONAL_BANCOVW CodRegionalBancovw,
					AGENDA_AUTO_VENDA_DIRETA AgendaAutoVendaDireta,
					AGENDA_AUTO_FROTISTA AgendaAutoFrotista,
					AGENDA_AUTO_NORMAL AgendaAutoNormal,
					OBRIGA_OBSERVACAO_PORTARIA ObrigaObservacaoPortaria,
					AVONALE_FIN_INT_OBRIGATORIO AvonaleFinIntObrigatorio,
					AVONALE_FIN_EXT_OBRIGATORIO AvonaleFinExtObrigatorio,
					AVONALE_AVISTA_OBRIGATORIO AvonaleAvistaObrigatorio,
					CONTA_RETORNO_TAXA_CARTAO ContaRetornoTaxaCartao,
					DEVOLVER_PROPOSTA_COM_TITULOS DevolverPropostaComTitulos,
					UTILIZA_MODALIDADE UtilizaModalidade,
					OBSERVACAO_PROPOSTA2 ObservacaoProposta2,
					N_FINACIMENTOS_CONSC NFinacimentosConsc,
					DN_RECEBIMENTO_VEICULO DnRecebimentoVeiculo,
					BLOQ_CONDICAO_PAGAMENTO_ICMSST BloqCondicaoPagamentoIcmsst,
					AUTORIZA_TITULOS_PORTARIA AutorizaTitulosPortaria,
					PERMITE_CADASTROS PermiteCadastros,
					USA_PRECO_REVENDA_VD UsaPrecoRevendaVd,
					SITUACAO_FABRICA_BD SituacaoFabricaBd,
					PER_MINIMO_ACESSORIOS PerMinimoAcessorios,
					PER_MINIMO_ACESSORIOS_COMISSAO PerMinimoAcessoriosComissao,
					COND_PGTO_ACESSORIOS CondPgtoAcessorios,
					CONSOLIDA_CAMPOS ConsolidaCampos,
					DESCONSIDERAR_APR_VD_PORTARIA DesconsiderarAprVdPortaria,
					TEM_ICMS_DESONERADO_VU TemIcmsDesoneradoVu,
					MOTIVO_DESONERACAO MotivoDesoneracao,
					UTILIZA_PRE_RESERVA UtilizaPreReserva,
					BLOQ_IMP_NOTA_TRANSF_POR_XML BloqImpNotaTransfPorXML,
                    ENCERRAR_PROPOSTA_RENNOTIA EncerrarPropostaRennotia,
                    MOTIVO_CAN_PRO_RENNOTIA MotivoCanProRennotia,
					DEPARTAMENTO_NOVO DepartamentoNovo,
					DEPARTAMENTO_VEI_USADO DepartamentoVeiUsado, 
					UTILIZA_DESC_INCONDICIONAL DescricaoIncondicional,
					DTA_INVENTARIO_VEICULO DtaInventarioVeiculo,
					PERMITIR_ALT_PROPOSTA_APROVFIN PermitirAltPropostaAprovfin
					FROM VEI_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
			// The optional transaction lets this read run inside the caller's unit of work.
			// BuscaCodigoVeiculo passes its transaction here before updating the counters it
			// reads. The single row keyed by empresa and revenda is mapped onto
			// VeiParametroGeralModel by the aliases in the list above.
			return DbContext.Obter<VeiParametroGeralModel>(query, new
			{
				empresa,
				revenda
			}, transaction);
		}

		/// <summary>
		/// Altera os dados da VEI_PARAMETRO de acordo com os campos definidos em <see cref="VeiParametroModel"/>
		/// </summary>
		/// <param name="registro"></param>
		/// <param name="identificadorRegistro"></param>
		/// <param name="transaction"></param>
		/// <returns></returns>
		public string AlteraRegistroVeiParametro(VeiParametroGeralModel registro, VeiParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Loads the row as it stands before the update, using the GetSelectString list plus a
			// WHERE on the identifying keys. This before-image is later given to
			// GravaLogAlteracao. It is read without the transaction argument.
			var registroOriginal = DbContext.Obter<VeiParametroGeralModel>(GetSelectString() + " where EMPRESA = :empresa and REVENDA = :revenda", new { identificadorRegistro.Empresa, identificadorRegistro.Revenda });
			// When evaluation is not mandatory, the transaction for sales without evaluation is
			// cleared, so TRANSACAO_SEM_AVALIACAO is written as null. Any other flag value leaves
			// the property as the caller sent it.
			if (registro.AvaliacaoObrigatoria == 'N')
			{
				registro.TransacaoSemAvaliacao = null;
			}

			// A null or empty open-proposal title is replaced by a fixed default before saving, so
			// this path never stores a blank title. The default text begins with a space and is
			// stored exactly as written.
			if (string.IsNullOrEmpty(registro.TituloPropostaAberta))
			{
				registro.TituloPropostaAberta = " SIMULAÇÃO DE PROPOSTA DE COMPRA DE VEÍCULO";
			}

			// Same defaulting for the approved-proposal title, with its own fixed text.
			if (string.IsNullOrEmpty(registro.TituloPropostaAprovada))
			{
				registro.TituloPropostaAprovada = " PROPOSTA DE COMPRA DE VEÍCULO";
			}

			// Every listed column is set from registro, EMPRESA and REVENDA included. The row is
			// located through :OriginalEmpresa and :OriginalRevenda, supplied by the
			// VeiParametroUpdateModel built from both arguments. Properties the caller left unset
			// are written as their defaults, so registro must carry the whole row. Columns such as
			// OTIMIZA_PROCESSO, LISTAR_SOMENTE_CR_PORTARIA and the JORNADA_RES_* and
			// TEMPO_RESERVA_* columns are written here but not selected by ObterVeiParametro.
			string query = @"UPDATE VEI_PARAMETRO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						UB_PADRAO = :UbPadrao,
						UF_PADRAO = :UfPadrao,
						IMPRIME_VALOR_OPCIONAIS = :ImprimeValorOpcionais,
						IMPRIME_VALOR_OPCIONAIS_REL = :ImprimeValorOpcionaisRel,
						IMPRIME_DESCRICAO_OPCIONAIS = :ImprimeDescricaoOpcionais,
						IMPRIME_CODIGO_OPCIONAIS = :ImprimeCodigoOpcionais,
						VAL_VEICULO_C_R = :ValVeiculoCR,
						ORDEM_CLASSIFICACAO = :OrdemClassificacao,
						PROPOSTA_VEI_RESERVADO = :PropostaVeiReservado,
						VINCULA_FINANCEIRO = :VinculaFinanceiro,
						FINANCEIRO_ENTREGA = :FinanceiroEntrega,
						RESERVA_NEGOCIACAO = :ReservaNegociacao,
						TEMPO_MAXIMO_RESERVA = :TempoMaximoReserva,
						DTA_CALCULO_ESTOQUE = :DtaCalculoEstoque,
						PREFIXO_NOVO = :PrefixoNovo,
						NUMERO_USADO = :NumeroUsado,
						PREFIXO_USADO = :PrefixoUsado,
						NUMERO_NOVO = :NumeroNovo,
						TIPO_CONTATO = :TipoContato,
						SUB_TIPO_CONTATO = :SubTipoContato,
						FORMA_CONTATO = :FormaContato,
						ORIGEM_TRAFEGO = :OrigemTrafego,
						IMPRIME_INFO_COMPL = :ImprimeInfoCompl,
						TIPO_TRANSACAO = :TipoTransacao,
						DEPARTAMENTO = :Departamento,
						VIA_TRANSPORTE = :ViaTransporte,
						FORNECEDOR = :Fornecedor,
						SITUACAO = :Situacao,
						CATEGORIA = :Categoria,
						TIPO_COMERCIALIZACAO = :TipoComercializacao,
						TRIBUTA_VEICULO = :TributaVeiculo,
						TRIBUTA_FRETE = :TributaFrete,
						TRIBUTA_SEGURO = :TributaSeguro,
						INTEGRA_OS_INTERNA = :IntegraOsInterna,
						TRIBUTA_OPCIONAIS = :TributaOpcionais,
						CODFISCAL_OPERACAO = :CodfiscalOperacao,
						DESPESA = :Despesa,
						SITUACAO_AUXILIAR = :SituacaoAuxiliar,
						CATEGORIA_OS = :CategoriaOs,
						FONTE = :Fonte,
						BLOQ_ATEND_OUTRO_USUARIO = :BloqAtendOutroUsuario,
						BLOQ_VEICULO_NEGOCIACAO = :BloqVeiculoNegociacao,
						FI_OBRIGATORIO = :FiObrigatorio,
						CONDICAO_FINANCIAMENTO = :CondicaoFinanciamento,
						PER_RESULTADO_FINAL = :PerResultadoFinal,
						PER_QUANTIDADE_ATINGIDA = :PerQuantidadeAtingida,
						PER_VALOR_ATINGIDO = :PerValorAtingido,
						PER_QUALITATIVO = :PerQualitativo,
						MINIMO_NOVOS_E_WEB = :MinimoNovosEWeb,
						MINIMO_USADOS = :MinimoUsados,
						DESPESAS_ADM_NOVOS = :DespesasAdmNovos,
						DESPESAS_ADM_USADOS = :DespesasAdmUsados,
						PER_COMISSAO_WEB = :PerComissaoWeb,
						DTA_ULT_CALC_CUSTO = :DtaUltCalcCusto,
						TIPO_TRANSACAO_VENDA = :TipoTransacaoVenda,
						DTA_ULTIMA_AGENDA = :DtaUltimaAgenda,
						IMPRIME_BONUS_NF = :ImprimeBonusNf,
						CONCEDER_DESC_BONUS = :ConcederDescBonus,
						DEPARTAMENTO_USADO = :DepartamentoUsado,
						CATEGORIA_USADO = :CategoriaUsado,
						FORMULA_USADO = :FormulaUsado,
						FONTE_USADO = :FonteUsado,
						TIPO_COMERCIALIZACAO_USADO = :TipoComercializacaoUsado,
						MOTIVO_USADO = :MotivoUsado,
						OBSERVACAO_PROPOSTA = :ObservacaoProposta,
						INTERESSE_OBRIGATORIO = :InteresseObrigatorio,
						IMPRIME_HORA_PROPOSTA = :ImprimeHoraProposta,
						QUE_CHECKLIST = :QueChecklist,
						FINANCEIRO_PORTARIA = :FinanceiroPortaria,
						CONTA = :Conta,
						FATURAMENTO_LEASING = :FaturamentoLeasing,
						UTILIZA_WEBMOTORS = :UtilizaWebmotors,
						CONTA_RETORNO_TAC = :ContaRetornoTac,
						CONTA_RETORNO_PLUS = :ContaRetornoPlus,
						CONTA_RETORNO_SEGURO = :ContaRetornoSeguro,
						CONTA_RETORNO_OUTROS = :ContaRetornoOutros,
						AVALIACAO_OBRIGATORIA = :AvaliacaoObrigatoria,
						GERAR_AGENDA_ENTREGA = :GerarAgendaEntrega,
						PRAZO_ENTREGA_VEICULO = :PrazoEntregaVeiculo,
						QTD_ENTREGA_DIA = :QtdEntregaDia,
						DTA_LIMITE_VER_PROPOSTA = :DtaLimiteVerProposta,
						RECEBE_NOTA_VEICNV = :RecebeNotaVeicnv,
						SITUACAO_VD = :SituacaoVd,
						PEDIDO_OBRIGATORIO = :PedidoObrigatorio,
						SITUACAO_RECEBERVEIC = :SituacaoReceberveic,
						ATUALIZA_CUSTO = :AtualizaCusto,
						AGENDA_ENTREGA_MULTI_EMP = :AgendaEntregaMultiEmp,
						KM_MEDIA_PROPOSTA = :KmMediaProposta,
						TRANSACAO_SEM_AVALIACAO = :TransacaoSemAvaliacao,
						CONTA_RETORNO_BONUS = :ContaRetornoBonus,
						TIPO_RETORNO_CORTESIA = :TipoRetornoCortesia,
						CLIENTE_BONUS = :ClienteBonus,
						TEMPO_MAXIMO_RESERVA_PEDIDO = :TempoMaximoReservaPedido,
						REVENDA_GRAVAR_AGENDA = :RevendaGravarAgenda,
						BICMS_VUSADO_DIFERENTE = :BicmsVusadoDiferente,
						TIPO_RETORNO_ACESSORIOS = :TipoRetornoAcessorios,
						EMITE_OBS_CORVENINT = :EmiteObsCorvenint,
						DTA_LIMITE_GARANTIA = :DtaLimiteGarantia,
						HABILITAR_CHECK_APROV_FIN = :HabilitarCheckAprovFin,
						PESQUISA_TEST_DRIVE = :PesquisaTestDrive,
						LISTA_PADRAO_ENTREGA = :ListaPadraoEntrega,
						INVENTARIO_PERSONALIZADO = :InventarioPersonalizado,
						AVISAR_INTERESSE_ABERTO = :AvisarInteresseAberto,
						HORARIO_TESTDRIVE = :HorarioTestdrive,
						HORARIO_TESTDRIVE_SABADO = :HorarioTestdriveSabado,
						OBRIGAR_NOTIFICACAO = :ObrigarNotificacao,
						OBRIGA_APROV_SAIDAVEIC = :ObrigaAprovSaidaveic,
						BPISCOFINS_VUSADO_DIFERENTE = :BpiscofinsVusadoDiferente,
						TEXTO_NFE = :TextoNfe,
						VALIDA_VALVEICULO_PRECO_MINIMO = :ValidaValveiculoPrecoMinimo,
						MOTIVO_NOVO = :MotivoNovo,
						OTIMIZA_PROCESSO = :OtimizaProcesso,
						LUGAR_LEASING = :LugarLeasing,
						BLOQ_SAIDA_PROPOSTA_APROVADA = :BloqSaidaPropostaAprovada,
						DESPESA_NOTA_DESPESA = :DespesaNotaDespesa,
						REGISTRAR_INTERESSE_TESTDRIVE = :RegistrarInteresseTestdrive,
						PREENCHER_PESQUISA_TESTDRIVE = :PreencherPesquisaTestdrive,
						USA_PROPOSTA_DOCUMENTO = :UsaPropostaDocumento,
						DOC_PROPOSTA = :DocProposta,
						TIPO_TRANSACAO_VENDA_USADO = :TipoTransacaoVendaUsado,
						FICHA_CADASTRAL_PF = :FichaCadastralPf,
						FICHA_CADASTRAL_PJ = :FichaCadastralPj,
						UTILIZA_PRECO_PACOTE = :UtilizaPrecoPacote,
						UTILIZA_PRECO_EDICAO = :UtilizaPrecoEdicao,
						TRANSACAO_INTERNA = :TransacaoInterna,
						CHAVE_FIB = :ChaveFib,
						LOJA_FIB = :LojaFib,
						CONTA_RETORNO_PLUS_META = :ContaRetornoPlusMeta,
						CONDICAO_ENTRADA_ESPECIE = :CondicaoEntradaEspecie,
						CONDICAO_ENTRADA_USADO = :CondicaoEntradaUsado,
						CONDICAO_TROCO = :CondicaoTroco,
						MOSTRAR_CONT_ABERTOS = :MostrarContAbertos,
						BLOQUEIA_AGENDA_ENTR_OS_INT = :BloqueiaAgendaEntrOsInt,
						BLOQUEIA_AGENDA_ENTR_OS_EXT = :BloqueiaAgendaEntrOsExt,
						BLOQUEIA_AGENDA_ENTR_OS_REV = :BloqueiaAgendaEntrOsRev,
						BLOQUEIA_AGENDA_ENTR_OS_GAR = :BloqueiaAgendaEntrOsGar,
						CONS_CLIENTE_SAIDA_DEMO = :ConsClienteSaidaDemo,
						URL_FIB = :UrlFib,
						MINIMO_HORAS_AGENDAMENTO = :MinimoHorasAgendamento,
						BLOQUEAR_ALTERACAO_PROPOSTA = :BloquearAlteracaoProposta,
						TIPO_TRANSACAO_DEV_DEMO = :TipoTransacaoDevDemo,
						KM_MEDIA_AGENDA = :KmMediaAgenda,
						USA_AVALIACAO_DOCUMENTO = :UsaAvaliacaoDocumento,
						DOC_AVALIACAO = :DocAvaliacao,
						OBRIGAR_TITULO_ORIGEM = :ObrigarTituloOrigem,
						TEMPO_ANALISE = :TempoAnalise,
						CHAVE_PARCEIRO_2PROCESS = :ChaveParceiro2process,
						TRANSACAO_APROV_SAIDAVEIC = :TransacaoAprovSaidaveic,
						QTDE_PROPOSTAS = :QtdePropostas,
						CONSULTAR_RETORNO_FIN = :ConsultarRetornoFin,
						AREA_ATUACAO = :AreaAtuacao,
						OBRIGAR_WEBMOTORS_AVALIACAO = :ObrigarWebmotorsAvaliacao,
						CONSIDERAR_FINAL_SEMANA = :ConsiderarFinalSemana,
						DIF_AVALIACAO_ENTRADA = :DifAvaliacaoEntrada,
						DIF_AVALIACAO_SAIDA = :DifAvaliacaoSaida,
						VINCULAR_MODELOACESS = :VincularModeloacess,
						DEPTO_VENDEDOR_PROPOSTA = :DeptoVendedorProposta,
						COD_PROPOSTA_ESPECIAL = :CodPropostaEspecial,
						OBRIGAR_FOTO_CONSULTA_MULTAS = :ObrigarFotoConsultaMultas,
						DESCVEICULO_MODELO = :DescveiculoModelo,
						DESCVEICULO_PRETENDIDO = :DescveiculoPretendido,
						CONTA_RETORNO_REBATE = :ContaRetornoRebate,
						PER_FATURAMENTO = :PerFaturamento,
						LISTA_PADRAO_PROPOSTA = :ListaPadraoProposta,
						OBRIGAR_OPCIONAL_AVAL = :ObrigarOpcionalAval,
						EXCLUIR_AGENDA_ENTREGA = :ExcluirAgendaEntrega,
						VALIDA_ORIGEM_NOTA_DESPESA = :ValidaOrigemNotaDespesa,
						USA_PCT_BASE_PISCOFINS_VEICULO = :UsaPctBasePiscofinsVeiculo,
						DIAS_ANALISE_AVALIACOES = :DiasAnaliseAvaliacoes,
						BLOQ_AVAL_VEIC_JA_AVALIADOS = :BloqAvalVeicJaAvaliados,
						DIAS_CAL_AUT_DATA_AVALIACAO = :DiasCalAutDataAvaliacao,
						IMP_DTA_PREV_PROPOSTA = :ImpDtaPrevProposta,
						OBSERVACAO_PROPOSTA1 = :ObservacaoProposta1,
						CONGELAR_VALORES_PROPOSTA = :CongelarValoresProposta,
						BLOQ_ENTREGA_DOMINGO_FERIADO = :BloqEntregaDomingoFeriado,
						UTILIZA_INTEGRACAO_VMOTORS = :UtilizaIntegracaoVmotors,
						WEB_VMOTORS_API = :WebVmotorsApi,
						ACESSO_VMOTORS = :AcessoVmotors,
						CHAVE_VMOTORS = :ChaveVmotors,
						COND_PAGTO_ICMS_ST = :CondPagtoIcmsSt,
						DIAS_COND_PAGTO_ICMS_ST = :DiasCondPagtoIcmsSt,
						COPIAR_DESPESAS = :CopiarDespesas,
						IMPRIME_LINHA_DESCONTO = :ImprimeLinhaDesconto,
						OBRIGAR_DTA_GARANTIA_USADO = :ObrigarDtaGarantiaUsado,
						IMPRIME_IMAGENS_AVALIACAO = :ImprimeImagensAvaliacao,
						HABILITAR_NFEMITIDA_FI = :HabilitarNfemitidaFi,
						IMPRIME_OPCIONAIS_PROPOSTA = :ImprimeOpcionaisProposta,
						OBSERVACAO_FORMACAO = :ObservacaoFormacao,
						CALCULO_TRIBUTOS = :CalculoTributos,
						TITULO_PROPOSTA_ABERTA = :TituloPropostaAberta,
						TITULO_PROPOSTA_APROVADA = :TituloPropostaAprovada,
						BUSCA_DESPESA_EMPRESAS = :BuscaDespesaEmpresas,
						DES_CONDICAO_PADRAO_NFE = :DesCondicaoPadraoNfe,
						UTILIZA_VAL_PED_CLIENTE_AVAL = :UtilizaValPedClienteAval,
						ALTERAR_VAL_AVALIACAO_PROPOSTA = :AlterarValAvaliacaoProposta,
						VINCULA_PROPOSTA_QUITADA = :VinculaPropostaQuitada,
						DIR_PASTA_ANEXOS = :DirPastaAnexos,
						BLOQ_PROPOSTA_VEIC_MAIS_NOVO = :BloqPropostaVeicMaisNovo,
						OBRIGA_NCM_RECEB_VENDA = :ObrigaNcmRecebVenda,
						BLOQ_ENV_APROV_GER_PROSPEC = :BloqEnvAprovGerProspec,
						BLOQ_ENV_APROV_GER_LISTA_NEGRA = :BloqEnvAprovGerListaNegra,
						DEPTO_NF_ENTRADA_TRANSF_VN = :DeptoNfEntradaTransfVn,
						DEPTO_NF_ENTRADA_TRANSF_VU = :DeptoNfEntradaTransfVu,
						BLOQUEAR_NF_ENTRADA_TRANSF = :BloquearNfEntradaTransf,
						TIPO_TRANSACAO_ENTR_TRANSF_VN = :TipoTransacaoEntrTransfVn,
						TIPO_TRANSACAO_ENTR_TRANSF_VU = :TipoTransacaoEntrTransfVu,
						BLOQUEAR_DTA_ENTRADA = :BloquearDtaEntrada,
						BLOQ_AVALICAO_DUPLICADA = :BloqAvalicaoDuplicada,
						OBRIGAR_VENDA_PERDIDA = :ObrigarVendaPerdida,
						CONSISTE_BASE_ICMS = :ConsisteBaseIcms,
						OBRIGA_SERV_PERIODICO = :ObrigaServPeriodico,
						DIR_PASTA_DOC_VINCULADO = :DirPastaDocVinculado,
						BICMS_VUSADO_DIFER_FORA_UF = :BicmsVusadoDiferForaUf,
						BLOQ_OPC_FS_PROP_ABERTA = :BloqOpcFsPropAberta,
						BLOQ_OPC_FS_PROP_PENDENTE = :BloqOpcFsPropPendente,
						BLOQ_OPC_FS_PROP_APROVGEREN = :BloqOpcFsPropAprovgeren,
						BLOQ_OPC_FS_PROP_APROVFINAN = :BloqOpcFsPropAprovfinan,
						BLOQ_OPC_FS_PROP_NFEMITIDA = :BloqOpcFsPropNfemitida,
						BLOQ_OPC_FS_PROP_CANCELADA = :BloqOpcFsPropCancelada,
						BLOQ_OPC_FS_PROP_ENCERRADA = :BloqOpcFsPropEncerrada,
						TIPO_CONTATO_CVD = :TipoContatoCvd,
						SUB_TIPO_CONTATO_CVD = :SubTipoContatoCvd,
						FORMA_CONTATO_CVD = :FormaContatoCvd,
						ORIGEM_TRAFEGO_CVD = :OrigemTrafegoCvd,
						TIPO_TRANSACAO_CVD = :TipoTransacaoCvd,
						TRIBUTA_CVD = :TributaCvd,
						CODFISCAL_OPERACAO_CVD = :CodfiscalOperacaoCvd,
						CLIENTE_CVD = :ClienteCvd,
						DES_INTERMEDIACAO_CVD = :DesIntermediacaoCvd,
						ENVIAR_TODAS_VENDAS_FIB = :EnviarTodasVendasFib,
						SOBREPOR_OBSERVACOES_FIB = :SobreporObservacoesFib,
						IMPORTAR_AGREGADOS_FIB = :ImportarAgregadosFib,
						SOBREPOR_CONDPAGTO_FIB = :SobreporCondpagtoFib,
						ALTERAR_AGREGADOS_FIB = :AlterarAgregadosFib,
						ALTERAR_RECEITAS_FIB = :AlterarReceitasFib,
						CONTA_RETORNO_CORTESIA = :ContaRetornoCortesia,
						SITUACAO_FABRICA_VD = :SituacaoFabricaVd,
						OBS_PADRAO_ASSINATURA = :ObsPadraoAssinatura,
						OBRIGAR_VLRVENDA_AVAL = :ObrigarVlrvendaAval,
						ATUALIZA_CUSTEIO_HISTORICO = :AtualizaCusteioHistorico,
						FATURAMENTO_CDC = :FaturamentoCdc,
						SITUACAO_BLOQUEIO = :SituacaoBloqueio,
						OBSERVACAO_PORTARIA = :ObservacaoPortaria,
						BLOQ_VENDA_SEM_NF_USADO = :BloqVendaSemNfUsado,
						BLOQ_VERIFICA_ICMS_RETIDO = :BloqVerificaIcmsRetido,
						BAIXAR_ADIANTAMENTO_VD = :BaixarAdiantamentoVd,
						ATUALIZAR_CEST_CADVEIC = :AtualizarCestCadveic,
						TIPO_TRANSACAO_SAIDA_TRANSF_VN = :TipoTransacaoSaidaTransfVn,
						TIPO_TRANSACAO_SAIDA_TRANSF_VU = :TipoTransacaoSaidaTransfVu,
						REC_TRANSF_OUTRA_REVENDA = :RecTransfOutraRevenda,
						FAZ_TRANSF_OUTRA_REVENDA = :FazTransfOutraRevenda,
						CONDICAO_ENTRADA_TRAN_VN = :CondicaoEntradaTranVn,
						CONDICAO_ENTRADA_TRAN_VU = :CondicaoEntradaTranVu,
						CONDICAO_SAIDA_TRAN_VN = :CondicaoSaidaTranVn,
						CONDICAO_SAIDA_TRAN_VU = :CondicaoSaidaTranVu,
						FONTE_TRANSFERENCIA = :FonteTransferencia,
						MOTIVO_TRANSFERENCIA = :MotivoTransferencia,
						TIPO_TRAN_AUTO_OBRIGATORIA = :TipoTranAutoObrigatoria,
						BLOQUEAR_DTA_DOCUMENTO = :BloquearDtaDocumento,
						USA_INTEGRACAO_AVONALE = :UsaIntegracaoAvonale,
						URL_AVONALE = :UrlAvonale,
						URL_WS_AVONALE = :UrlWsAvonale,
						BLOQ_VENDADIRETA_SEM_BOLETO = :BloqVendadiretaSemBoleto,
						AGENDA_AUTO_NOVO_USADO = :AgendaAutoNovoUsado,
						COD_FINANCEIRA_BANCOVW = :CodFinanceiraBancovw,
						COD_REGIONAL_BANCOVW = :CodRegionalBancovw,
						AGENDA_AUTO_VENDA_DIRETA = :AgendaAutoVendaDireta,
						AGENDA_AUTO_FROTISTA = :AgendaAutoFrotista,
						AGENDA_AUTO_NORMAL = :AgendaAutoNormal,
						OBRIGA_OBSERVACAO_PORTARIA = :ObrigaObservacaoPortaria,
						AVONALE_FIN_INT_OBRIGATORIO = :AvonaleFinIntObrigatorio,
						AVONALE_FIN_EXT_OBRIGATORIO = :AvonaleFinExtObrigatorio,
						AVONALE_AVISTA_OBRIGATORIO = :AvonaleAvistaObrigatorio,
						CONTA_RETORNO_TAXA_CARTAO = :ContaRetornoTaxaCartao,
						DEVOLVER_PROPOSTA_COM_TITULOS = :DevolverPropostaComTitulos,
						UTILIZA_MODALIDADE = :UtilizaModalidade,
						OBSERVACAO_PROPOSTA2 = :ObservacaoProposta2,
						N_FINACIMENTOS_CONSC = :NFinacimentosConsc,
						DN_RECEBIMENTO_VEICULO = :DnRecebimentoVeiculo,
						BLOQ_CONDICAO_PAGAMENTO_ICMSST = :BloqCondicaoPagamentoIcmsst,
						AUTORIZA_TITULOS_PORTARIA = :AutorizaTitulosPortaria,
						PERMITE_CADASTROS = :PermiteCadastros,
						LISTAR_SOMENTE_CR_PORTARIA = :ListarApenasCRPortaria,
						USA_PRECO_REVENDA_VD = :UsaPrecoRevendaVd,
						SITUACAO_FABRICA_BD = :SituacaoFabricaBd,
						PER_MINIMO_ACESSORIOS = :PerMinimoAcessorios,
						PER_MINIMO_ACESSORIOS_COMISSAO = :PerMinimoAcessoriosComissao,
						COND_PGTO_ACESSORIOS = :CondPgtoAcessorios,
						CONSOLIDA_CAMPOS = :ConsolidaCampos,
						DESCONSIDERAR_APR_VD_PORTARIA = :DesconsiderarAprVdPortaria,
						TAMANHO_FONTE_OBS_PROPOSTA = :TamanhoFonteObsProposta,
						NF_VEI_USADO_ANDAMENTO = :NfVeiUsadoAndamento,
						OBSERVACAO_NF_RENNOTIA = :ObservacaoNfRennotia,
						UTILIZA_PRE_RESERVA = :UtilizaPreReserva,
						PRAZO_UTIL_RESERVA = :PrazoUtilReserva,
						TEM_ICMS_DESONERADO_VU = :TemIcmsDesoneradoVu,
						MOTIVO_DESONERACAO = :MotivoDesoneracao,
						ATUALIZAR_CONDPAGTO_FIB = :AtualizarCondpagtoFib,
						TRANSACAO_LEASING_FORA_UF = :TransacaoLeasingForaUf,
						JORNADA_RES_INI = :JornadaResIni,
						JORNADA_RES_FIM = :JornadaResFim,
						JORNADA_RES_SAB_INI = :JornadaResSabIni,
						JORNADA_RES_SAB_FIM = :JornadaResSabFim,
						RESERVA_PROCESSOS = :ReservaProcessos,
						RESERVA_PROCESSOS_FINANCEIRO = :ReservaProcessosFinanceiro,
						TEMPO_RESERVA_AVALIACAO = :TempoReservaAvaliacao,
						TEMPO_RESERVA_ENVIO_FI = :TempoReservaEnvioFi,
						TEMPO_RESERVA_APROVOU_FI = :TempoReservaAprovouFi,
						TEMPO_RESERVA_APROVADA = :TempoReservaAprovada,
						TEMPO_RESERVA_FINANCEIRO_F1 = :TempoReservaFinanceiroF1,
						VALOR_FINAL_F1 = :ValorFinalF1,
						TEMPO_RESERVA_FINANCEIRO_F2 = :TempoReservaFinanceiroF2,
						VALOR_FINAL_F2 = :ValorFinalF2,
						TEMPO_RESERVA_FINANCEIRO_F3 = :TempoReservaFinanceiroF3,
						VALOR_FINAL_F3 = :ValorFinalF3,
						TEMPO_RESERVA_FINANCEIRO_F4 = :TempoReservaFinanceiroF4,
						VALOR_FINAL_F4 = :ValorFinalF4,
						TEMPO_RESERVA_PROCESSOS = :TempoReservaProcessos,
						AVONALE_ALT_CONDICAO = :AvonaleAltCondicao,
						OBRIGAR_LOTACAO = :ObrigarLotacao,
						CONF_ENT_AUT_PORTARIA = :ConfEntAutPortaria,
						API_NEGOCIACAO_ATIVA = :ApiNegociacaoAtiva,
						API_NEGOCIACAO_LOG = :ApiNegociacaoLog,
						API_NEGOCIACAO_SECRET_ID = :ApiNegociacaoSecretId,
						API_NEGOCIACAO_CLIENT_ID = :ApiNegociacaoClientId,
						API_NEGOCIACAO_PATHLOG = :ApiNegociacaoPathlog,
						API_NEGOCIACAO_URL = :ApiNegociacaoUrl,
						DEPARTAMENTO_VD = :DepartamentoVd,
						DESC_AGREGADO_UTILIZA = :DescAgregadoUtiliza,
						DESC_AGREGADO_CON_PAG_NOVOS = :DescAgregadoConPagNovos,
						DESC_AGREGADO_CON_PAG_USADOS = :DescAgregadoConPagUsados,
						DESC_AGREGADO_FI = :DescAgregadoFi,
						AVONALE_ALT_AVALIACAO = :AvonaleAltAvaliacao,
						BLOQ_IMP_NOTA_TRANSF_POR_XML = :BloqImpNotaTransfPorXML,
                        ENCERRAR_PROPOSTA_RENNOTIA = :EncerrarPropostaRennotia,
                        MOTIVO_CAN_PRO_RENNOTIA = :MotivoCanProRennotia,
						DEPARTAMENTO_NOVO = :DepartamentoNovo,
						DEPARTAMENTO_VEI_USADO = :DepartamentoVeiUsado,
						DTA_INVENTARIO_VEICULO = :DtaInventarioVeiculo,
						UTILIZA_DESC_INCONDICIONAL = :DescricaoIncondicional
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";

            // Rejects a new-vehicle prefix that another revenda of the same empresa already uses.
            // The revenda being edited is excluded, so keeping its own prefix passes. The check
            // runs before the try block, so this message reaches the caller unchanged rather than
            // being wrapped in the generic update error.
            if (ValidarPrefixoRevenda(registro.PrefixoNovo, identificadorRegistro.Empresa, identificadorRegistro.Revenda, true))
				throw new BeltaroException("O prefixo " + registro.PrefixoNovo + " da Numeração de Veículos Novos já existe na(s) Revenda(s)");

			// Same check for the used-vehicle prefix, searched in PREFIXO_USADO.
			if (ValidarPrefixoRevenda(registro.PrefixoUsado, identificadorRegistro.Empresa, identificadorRegistro.Revenda, false))
				throw new BeltaroException("O prefixo " + registro.PrefixoUsado + " da Numeração de Veículos Usados já existe na(s) Revenda(s)");

			// Throws when a start hour is later than its end hour. Its true return value is
			// ignored; only the exception matters here. This check also runs before the try block.
			VerificaPreReserva(registro.JornadaResIni, registro.JornadaResFim, registro.JornadaResSabIni, registro.JornadaResSabFim);

            try
            {
                // Execute returns the number of affected rows. Zero means no row matched the
                // original empresa and revenda; that is reported as a message, not as an error.
                if (DbContext.Execute(query, new VeiParametroUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    // The log is written only after at least one row changed. It receives
                    // operation "A", the table name, a key built from the new values in registro
                    // (for example "1-3" for empresa 1 and revenda 3), and the before and after
                    // images. If the key itself changed, the logged key is the new one.
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "A", "VEI_PARAMETRO", $"{registro.Empresa}-{registro.Revenda}", registroOriginal, registro);
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // Any failure during the update or the logging is rethrown as BeltaroException,
                // with the full inner exception text appended to the message.
                throw new BeltaroException(
                    "Erro ao atualizar registro na tabela 'VEI_PARAMETRO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),
                    "", 500);
            }
		}

		/// <summary>
		/// Returns true when the prefix is already taken by another revenda of the given empresa.
		/// The novo flag chooses whether PREFIXO_NOVO or PREFIXO_USADO is searched, and the revenda
		/// being edited is excluded with &lt;&gt;.
		/// </summary>
		public bool ValidarPrefixoRevenda(string prefixo, int empresa, int revenda, bool novo)
		{
			string query = "";
			// Only the compared column differs between the two branches; the filters and
			// placeholders are identical.
			if (novo == true)
			{
				query = @"select revenda 
                 from vei_parametro 
                 where PREFIXO_NOVO = :prefixo
                   and empresa = :empresa
                   and revenda <>	:revenda ";
			}
			else
			{
				query = @"select revenda 
                 from vei_parametro 
                 where PREFIXO_USADO = :prefixo
                   and empresa = :empresa
                   and revenda <>	:revenda ";
			}

			// The query yields a matching revenda number, read through ObterScalar<bool>. A true
			// result reports the prefix as taken.
			if (DbContext.ObterScalar<bool>(query, new { prefixo, empresa, revenda }))
				return true;

			return false;
		}

		/// <summary>
		/// Validates the weekday and Saturday reservation hours, one pair at a time. Only the time
		/// of day is compared, so the date parts are ignored. A pair is checked only when both ends
		/// are set, and equal start and end pass. Example: a start of 18:00 and an end of 08:00
		/// compare above zero and throw; 08:00 to 18:00 passes. The method either throws or returns
		/// true.
		/// </summary>
		public bool VerificaPreReserva(DateTime? jornadaResIni, DateTime? jornadaResFim, DateTime? jornadaResSabIni, DateTime? jornadaResSabFim)
		{
			if (jornadaResIni != null && jornadaResFim != null)
			{
				if (TimeSpan.Compare(jornadaResIni.Value.TimeOfDay, jornadaResFim.Value.TimeOfDay) > 0)
					throw new BeltaroException("A hora final da Jornada Normal deve ser superior ou igual à inicial.");
			}

			if (jornadaResSabIni != null && jornadaResSabFim != null)
			{
				// Same comparison for the JornadaResSab pair, with its own message.
				if (TimeSpan.Compare(jornadaResSabIni.Value.TimeOfDay, jornadaResSabFim.Value.TimeOfDay) > 0)
					throw new BeltaroException("A hora final da Jornada Manhã deve ser superior ou igual à inicial.");
			}
			return true;
		}

		/// <summary>
		/// Reads OBSERVACAO_FORMACAO for one row through ObterScalar&lt;int?&gt;, as a nullable
		/// int.
		/// </summary>
		public int? ObservacaoFormacao(int empresa, int revenda)
		{
			string query = @"SELECT
                                            OBSERVACAO_FORMACAO
                                          FROM
                                            VEI_PARAMETRO vp
                                          WHERE
                                            vp.EMPRESA = :empresa
                                            AND vp.REVENDA = :revenda";
			return DbContext.ObterScalar<int?>(query, new
			{
				empresa,
				revenda
			});
		}

		/// <summary>
		/// Fixed option list for the VAL_VEICULO_C_R setting, built fresh on each call without
		/// touching the database. The codes are the strings "1", "2" and "3", unlike the integer
		/// codes of the other lists here.
		/// </summary>
		public List<ValoresVeiculos> RetornaListaValoresVeiculos()
		{
			var retorno = new List<ValoresVeiculos>
			{
				new ValoresVeiculos()
				{
					CodigoValVeiculoCR = "1",
					DescricaoValoresVeiculos = "Cadastro de Modelos"
				},
				new ValoresVeiculos()
				{
					CodigoValVeiculoCR = "2",
					DescricaoValoresVeiculos = "Preço Concessionário"
				},
				new ValoresVeiculos()
				{
					CodigoValVeiculoCR = "3",
					DescricaoValoresVeiculos = "Valor Sugerido Cfe. %Lucro"
				},
			};
			return retorno;
		}

		/// <summary>
		/// Fixed list of three date choices with integer codes 1 to 3, in that order. A new list is
		/// built on every call, so callers may change the returned list freely.
		/// </summary>
		public List<DataCalculo> RetornaListaDataParaCalculo()
		{
			var retorno = new List<DataCalculo>
			{
				new DataCalculo()
				{
					CodigoDataCalculo = 1,
					DescricaoDataCalculo = "Data Início Correção"
				},
				new DataCalculo()
				{
					CodigoDataCalculo = 2,
					DescricaoDataCalculo = "Data Fatura Fábrica"
				},
				new DataCalculo()
				{
					CodigoDataCalculo = 3,
					DescricaoDataCalculo = "Data Entrada do Veículo"
				},
			};
			return retorno;
		}

		/// <summary>
		/// Fixed list of five regional codes with their city names, kept in the order written
		/// rather than sorted by code. The codes are not consecutive, so look entries up by Codigo,
		/// not by position.
		/// </summary>
		public List<CodigoRegional> RetornaListaCodigoRegionalVW()
		{
			var retorno = new List<CodigoRegional>
			{
				new CodigoRegional()
				{
					Codigo = 8,
					DescricaoCodigoRegional = "Belo Horizonte"
				},
				new CodigoRegional()
				{
					Codigo = 3,
					DescricaoCodigoRegional = "Brasilia"
				},
				new CodigoRegional()
				{
					Codigo = 4,
					DescricaoCodigoRegional = "Curitiba"
				},
				new CodigoRegional()
				{
					Codigo = 10,
					DescricaoCodigoRegional = "Recife"
				},
				new CodigoRegional()
				{
					Codigo = 1,
					DescricaoCodigoRegional = "São Paulo"
				},
			};

			return retorno;
		}

		/// <summary>
		/// Builds the visibility flags for the parameter screen from three inputs: the products
		/// licensed for the empresa, the revenda's state and the revenda's brand code. Every flag
		/// is recomputed on each call, and nothing is read from VEI_PARAMETRO.
		/// </summary>
		public InputVisiveisVeiParametrosModel VerificarInputsVisiveis(int empresa, int revenda)
		{
			// The financing combo name starts as an empty string and is filled only for the two
			// brand codes handled below. Every other brand gets an empty string, not null.
			var retorno = new InputVisiveisVeiParametrosModel
			{
				NomeComboBoxFinanceira = ""
			};
			// The brand code comes from a GerRevendaModulo instance built for the pair, while the
			// state comes from the static GetUF.
			var revendaModulo = new GerRevendaModulo(empresa, revenda);
			var uf = GerRevendaModulo.GetUF(empresa, revenda);
			var marca = revendaModulo.Marca;

			// Each FI tab is shown only when ProdutoLiberado reports that product code as licensed
			// for the empresa. The revenda plays no part in these three flags.
			retorno.AbaFIPlus = ChaveMelveLinModulo.ProdutoLiberado(empresa, "FIP");
			retorno.AbaFIAvonale = ChaveMelveLinModulo.ProdutoLiberado(empresa, "FIA");
			retorno.AbaFIBrasil = ChaveMelveLinModulo.ProdutoLiberado(empresa, "FIB");
			// The internal-outputs tab depends only on the state. The match is exact and
			// case-sensitive, so only "SP" turns it on.
			retorno.AbaSaidasInternas = uf == "SP";
			// Every brand test below is an exact, case-sensitive string comparison. A brand code
			// stored in another case matches none of them.
			retorno.ObservacaoNotasFiscaisMercedesBenz = marca == "MB" || marca == "RENNOTIA";
			retorno.BancoDigitalVWCodigoRegional = marca == "VW" || marca == "VALVIVIA";
			retorno.BancoDigitalVWFinanceira = marca == "VW" || marca == "VALVIVIA";
			if (marca == "VW")
			{
				retorno.NomeComboBoxFinanceira = "Portal Digital Banco Teltara";
			}
			else if (marca == "VALVIVIA")
			{
				retorno.NomeComboBoxFinanceira = "Portal Digital Valvivia Financial Services";
			}
			// The direct-sale and best-drive situation flags test the same four brand codes, so
			// they are always equal.
			retorno.SituacaoVendaDireta = marca == "VW" || marca == "FORD" || marca == "JEEP" || marca == "RALRETOR";
			retorno.SituacaoBestDrive = marca == "VW" || marca == "FORD" || marca == "JEEP" || marca == "RALRETOR";
			retorno.RecebimentoVeiculos = marca == "VW";
			retorno.ListaFormularioVW = marca == "VW";
			retorno.ConfEntregaComAutorizacaoPortaria = marca == "MITS" || marca == "SUZU";
			retorno.EncerrarPropostaRennotia = marca == "RENNOTIA";
			// Both the "RALRETOR" and the "RENA" brand codes turn off the unconditional-description
			// option.
			retorno.MarcaValidaDescIncondicional = marca != "RALRETOR" && marca != "RENA";
			return retorno;

		}

		/// <summary>
		/// Returns DTA_CALCULO_ESTOQUE as a string, while BuscaParametrosEstoque maps the same
		/// column into DtaCalculoEstoque. Callers receive the raw stored value.
		/// </summary>
		public string ObterDtaCalculoEstoque(int pEmpresa, int pRevenda)
		{
			string query = "Select DTA_CALCULO_ESTOQUE from VEI_PARAMETRO Where EMPRESA = :Empresa and REVENDA = :Revenda";
			return DbContext.ObterScalar<string>(query, new
			{
				Empresa = pEmpresa,
				Revenda = pRevenda
			});
		}

		/// <summary>
		/// Selects only DtaUltCalcCusto and SituacaoUltCalcCusto, so every other property of the
		/// returned model keeps its default.
		/// </summary>
		public VeiParametroGeralModel GetUltCalcCustoVeiculos(int empresa, int revenda)
		{
			string query = "SELECT DTA_ULT_CALC_CUSTO DtaUltCalcCusto, SITUACAO_ULT_CALC_CUSTO SituacaoUltCalcCusto FROM VEI_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.Obter<VeiParametroGeralModel>(query, new
			{
				empresa,
				revenda
			});
		}

		/// <summary>
		/// Lists every empresa and revenda whose SITUACAO_ULT_CALC_CUSTO is 'S', across all
		/// empresas, filling only Empresa and Revenda. AlteraCalcCustoParametro writes that same
		/// flag.
		/// </summary>
		public List<VeiParametroGeralModel> GetCalculoDeCustoDeVeiculosSolicitados()
		{
			string query = "SELECT EMPRESA Empresa, REVENDA Revenda FROM VEI_PARAMETRO WHERE SITUACAO_ULT_CALC_CUSTO = 'S' ";

			return DbContext.ObterLista<VeiParametroGeralModel>(query, new { });
		}

		/// <summary>
		/// Writes the given character to SITUACAO_ULT_CALC_CUSTO for one row. Writing 'S' makes the
		/// row appear in GetCalculoDeCustoDeVeiculosSolicitados; any other value takes it out of
		/// that list.
		/// </summary>
		public void AlteraCalcCustoParametro(int empresa, int revenda, char situacao)
		{
			string query = "UPDATE VEI_PARAMETRO SET SITUACAO_ULT_CALC_CUSTO = :situacao WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			DbContext.Execute(query, new { empresa, revenda, situacao });
		}

		/// <summary>
		/// Stores today's date from the local clock with the time part cleared, so repeated calls
		/// on the same day write the same value.
		/// </summary>
		public void UpdateDtaUltCalcCusto(int empresa, int revenda)
		{
			string query = @" UPDATE VEI_PARAMETRO
                                      SET DTA_ULT_CALC_CUSTO = :DtaUltCalcCusto
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda";

			DbContext.Execute(query, new
			{
				empresa = empresa,
				revenda = revenda,
				DtaUltCalcCusto = DateTime.Now.Date
			});
		}

		/// <summary>
		/// Takes an optional comma-separated list of empresa codes. Each entry is trimmed of spaces
		/// and single quotes and kept only if it parses as an int; the survivors are joined with
		/// commas into an IN list. Example: "1, '2', x" becomes "1,2", giving WHERE EMPRESA IN( 1,2
		/// ). A null or empty argument instead selects every row with EMPRESA above zero.
		/// </summary>
		public List<VeiParametroGeralModel> GetDtaUltCalcCustoEmpresas(string empresas)
		{
			string query = @" SELECT EMPRESA, 
                             REVENDA, 
                             DTA_ULT_CALC_CUSTO 
                      FROM VEI_PARAMETRO ";

			if (!string.IsNullOrEmpty(empresas))
			{
				string filtroEmpresas = string.Join(",", empresas.Split(',')
					.Select(empresa => empresa.Trim().Trim('\'').Trim())
					.Where(empresa => int.TryParse(empresa, out _)));
				// The base query ends with a space, so the appended WHERE stays separated from the
				// table name.
				query += "WHERE EMPRESA IN( " + filtroEmpresas + " ) ";
			}
			else
				query += " WHERE EMPRESA > 0 ";

			// No parameters are bound, because the filter values are already part of the text.
			return DbContext.ObterLista<VeiParametroGeralModel>(query);
		}

		/// <summary>
		/// Returns the USA_PCT_BASE_PISCOFINS_VEICULO flag as a nullable char and leaves its
		/// meaning to the caller.
		/// </summary>
		public char? RetornaParametroUsaPctBasePiscofinsVeiculo(int empresa, int revenda)
		{
			string query = @" select USA_PCT_BASE_PISCOFINS_VEICULO from VEI_PARAMETRO 
                                 where EMPRESA = :empresa
                                  and REVENDA = :revenda";

			return DbContext.ObterScalar<char?>(query, new { empresa, revenda });
		}

		/// <summary>
		/// Generic single-column update. Parametro is interpolated as the column name and must be a
		/// real VEI_PARAMETRO column; the new value and the keys are bound. The optional
		/// transaction keeps it in the same unit of work as a preceding read. It runs through
		/// ExecuteScalar, and BuscaCodigoVeiculo ignores what it returns.
		/// </summary>
		public T AtualizaParametro<T>(int Empresa, int Revenda, string Parametro, T value, IDbTransaction transaction = null)
		{
			string query = $@"UPDATE VEI_PARAMETRO SET 
							{Parametro} = :value
                          where Empresa = :Empresa
                            and Revenda = :Revenda";

			return DbContext.ExecuteScalar<T>(query, new { value, Empresa, Revenda }, transaction);
		}

		/// <summary>
		/// Hands out the next vehicle code for the revenda. 'N' uses the new-vehicle counter and
		/// prefix; any other character uses the used-vehicle ones. It reads the row, adds one to
		/// the counter, saves the counter with AtualizaParametro and returns the prefix plus the
		/// number as it was before the increment. Read and write share the same optional
		/// transaction.
		/// </summary>
		public string BuscaCodigoVeiculo(int empresa, int revenda, char novo_usado, IDbTransaction transaction = null)
		{
			// Buscando o parametro
			if (novo_usado == 'N')
			{
				var parametro = ObterVeiParametro(empresa, revenda, transaction);

				// Incrementando...
				parametro.NumeroNovo += 1;

				// Atualiza parametro
				this.AtualizaParametro(empresa, revenda, "NUMERO_NOVO", parametro.NumeroNovo, transaction);

				// Example: PrefixoNovo "ab" with NumeroNovo 41 stores 42 and returns "AB00041", so
				// the stored counter is the next code to issue. Only this branch upper-cases the
				// prefix. The format "00000" sets a minimum width, so 123456 prints in full with
				// six digits.
				return parametro.PrefixoNovo.ToUpper() + (parametro.NumeroNovo - 1).ToString("00000");
			}
			else
			{
				var parametro = ObterVeiParametro(empresa, revenda, transaction);

				// Incrementando...
				parametro.NumeroUsado += 1;

				// Atualiza parametro
				this.AtualizaParametro(empresa, revenda, "NUMERO_USADO", parametro.NumeroUsado, transaction);

				// Same scheme for used vehicles, but the prefix is appended exactly as stored.
				// Example: PrefixoUsado "U" with NumeroUsado 7 stores 8 and returns "U00007".
				return parametro.PrefixoUsado + (parametro.NumeroUsado - 1).ToString("00000");
			}
		}

		/// <summary>
		/// Sets DTA_ULTIMA_AGENDA for one row. The row count from Execute is not read, so the same
		/// success text is returned whether or not a row matched.
		/// </summary>
		public string AlteraUltimaAgenda(int empresa, int revenda, DateTime ultimaAgenda)
		{
			string query = @"UPDATE VEI_PARAMETRO SET 
							DTA_ULTIMA_AGENDA = :ultimaAgenda
						WHERE 
							EMPRESA = :empresa 
						AND REVENDA = :revenda";

			DbContext.Execute(query, new { empresa, revenda, ultimaAgenda });

			return "Registro atualizado com sucesso";
		}

		/// <summary>
		/// Raises NUMERO_NOVO by one inside the database statement. A null counter is treated as 1
		/// and becomes 2; 41 becomes 42. The optional transaction lets it join the caller's unit of
		/// work.
		/// </summary>
		public void IncrementarNumeroNovo(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string query =
				@"UPDATE VEI_PARAMETRO
                    SET NUMERO_NOVO = COALESCE(NUMERO_NOVO, 1) + 1
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda";

			DbContext.Execute(query, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Same increment for NUMERO_USADO, including a null counter becoming 2.
		/// </summary>
		public void IncrementarNumeroUsado(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string query =
				@"UPDATE VEI_PARAMETRO
                    SET NUMERO_USADO = COALESCE(NUMERO_USADO, 1) + 1
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda";

			DbContext.Execute(query, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Tries the given access credentials against the remote authorization endpoint. It returns
		/// a readable report, or an error text when the call fails, instead of throwing for call
		/// failures.
		/// </summary>
		public string TestarAuthVMotors(TestarAuthVMotorsRequest request)
		{
			// Each input is trimmed of surrounding whitespace. The null-conditional keeps a null
			// property as null, and the emptiness check below then rejects it.
			string acessoVmotors = request.AcessoVmotors?.Trim();
			string chaveVmotors = request.ChaveVmotors?.Trim();
			string webVmotorsApi = request.WebVmotorsApi?.Trim();

			// All three values are required. This check throws outside the try block, so missing
			// input reaches the caller as a BeltaroException, while failures of the remote call
			// are caught below and returned as text.
			if (string.IsNullOrEmpty(acessoVmotors) || string.IsNullOrEmpty(chaveVmotors) || string.IsNullOrEmpty(webVmotorsApi))
			{
				throw new BeltaroException("Necessário informar Código e Chave de Acesso e Endereço da API na Web!");
			}

			try
			{
				// The fixed path /authorization is appended to the trimmed base address, so a base
				// that ends in a slash produces a double slash.
				webVmotorsApi = webVmotorsApi + "/authorization";
				ObtemAutorizacaoResult response = new CvMotorsModulo().ObtemAutorizacao(acessoVmotors, chaveVmotors, webVmotorsApi);
				string t1 = response.Result;
				// The report puts the Result value and the raw UltimoRetorno text in brackets,
				// each on its own line, separated by the platform newline.
				return $"Autorização: {Environment.NewLine} [{t1}] {Environment.NewLine} JSON {Environment.NewLine} [{response.UltimoRetorno}]";
			}
			catch (Exception exc)
			{
				// Only the exception message is kept in the returned text; the exception type and
				// stack trace are not included.
				return "Erro [" + exc.Message + "]";
			}
		}
	}
}
