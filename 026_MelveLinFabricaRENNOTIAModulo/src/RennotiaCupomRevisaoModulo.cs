/*
 * Maintains the revision coupon rows in RENNOTIA_CUPOM_REVISAO: reading, inserting, editing,
 * recording NCR receipt, filtered searching, and preparing and marking transmission. A coupon is
 * keyed by company, dealer and order number, and its SITUACAO and DTA_TRANSMISSAO columns drive
 * the flow. An insert starts the coupon as not transmitted, and ObterListaCupomRevisaoTransmissao
 * picks up only rows with no transmission date. AtualizaCupomRevisaoTransmitido then stamps the
 * date and bumps the counter. Editing an already transmitted coupon needs a two-step confirmation
 * in ValidaRetransmissaoRegistro, and confirming resets the date and situation so the row becomes
 * eligible for transmission again.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaCupomRevisaoModulo : BaseModulo
    {
        #region ' Construtores '
        public RennotiaCupomRevisaoModulo()
        { }

        public RennotiaCupomRevisaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }
        #endregion
        #region ' Métodos Uteis '
        /// <summary>
        /// Retorna a query de selecao. Pode ser informada a passagem de uma whereclause.
        /// </summary>
        private static string SqlCupomRevisao(string whereClause)
        {
            // Shared full-row select used by both ObterCupomRevisao and ObterCupomRevisaoNcr. The
            // where clause is appended directly, so fragments must begin with whitespace.
            var sql = @"SELECT
	                                EMPRESA Empresa,
	                                REVENDA Revenda,
	                                NRO_OS NroOs,
	                                OPERACAO Operacao,
	                                PLANO_DE_REVISAO PlanoDeRevisao,
	                                UNIDADE_REVISAO UnidadeRevisao,
	                                NUMERO_PROGRESSIVO NumeroProgressivo,
	                                BAUMUSTER Baumuster,
	                                DTA_RETORNO DtaRetorno,
	                                DTA_BAIXA DtaBaixa,
	                                USUARIO_BAIXA UsuarioBaixa,
	                                NUMERO_NCR NumeroNcr,
	                                DTA_NCR DtaNcr,
	                                VLR_NCR_1 VlrNcr1,
	                                VLR_NCR_2 VlrNcr2,
	                                SITUACAO Situacao,
	                                DTA_TRANSMISSAO DtaTransmissao,
	                                NUM_TRANSMISSAO NumTransmissao,
	                                TRANSMITIR Transmitir
                                FROM
	                                RENNOTIA_CUPOM_REVISAO";

            if (!string.IsNullOrEmpty(whereClause))
            {
                sql += whereClause;
            }

            return sql;
        }
        private static string SqlListaConsulta()
        {
            // The query already ends with the company and dealer filters, so ObterListaConsulta
            // can append optional conditions that each start with AND. The CASE turns SITUACAO
            // codes 0 to 3 into readable labels and passes any other value through as text; for
            // example, 1 becomes 'Transmitido' and 7 stays '7'.
            var sql = @"SELECT
	                                RENNOTIA_CR.EMPRESA Empresa,
	                                RENNOTIA_CR.REVENDA Revenda,
	                                RENNOTIA_CR.NRO_OS NroOs,
	                                RENNOTIA_CR.NUMERO_NCR NumeroNcr,
	                                RENNOTIA_CR.DTA_TRANSMISSAO DtaTransmissao,
	                                RENNOTIA_CR.NUM_TRANSMISSAO NumTransmissao,
	                                CASE
		                                WHEN CAST(SITUACAO AS VARCHAR(50)) = '0' THEN 'Não Transmitido'
		                                WHEN CAST(SITUACAO AS VARCHAR(50)) = '1' THEN 'Transmitido'
		                                WHEN CAST(SITUACAO AS VARCHAR(50)) = '2' THEN 'Retorno OK'
		                                WHEN CAST(SITUACAO AS VARCHAR(50)) = '3' THEN 'Retorno com Erro'
		                                ELSE CAST(SITUACAO AS VARCHAR(50))
	                                END DesSituacao
                                FROM
	                                RENNOTIA_CUPOM_REVISAO RENNOTIA_CR
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda";

            return sql;
        }
        #endregion

        #region 'Cupom de Revisão'
        #region 'Obter'
        public RennotiaCupomRevisaoModel ObterCupomRevisao(RennotiaCupomRevisaoBaseModel parametros, IDbTransaction transaction = null)
        {
            var sql = SqlCupomRevisao(@"	WHERE 
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND NRO_OS = :NroOs");

            // The three keys are bound by name from parametros. Passing the transaction runs the
            // read inside the caller's unit of work.
            return this.DbContext.Obter<RennotiaCupomRevisaoModel>(sql, parametros, transaction);
        }
        #endregion

        #region 'Alterar'
        public void AlterarCupomRevisao(RennotiaCupomRevisaoModel registro, bool confirmaAvisoRetransmissao, bool confirmaRetransmissao, IDbTransaction transaction = null)
        {
            // Validation runs first and can throw, in which case nothing is written.
            ValidaRetransmissaoRegistro(registro, confirmaAvisoRetransmissao, confirmaRetransmissao);

            // A confirmed retransmission clears the transmission date and sets situation 0, which
            // the search labels as not transmitted. This also lets
            // ObterListaCupomRevisaoTransmissao select the row again, since that query requires
            // DTA_TRANSMISSAO to be null.
            if (confirmaRetransmissao)
            {
                registro.DtaTransmissao = null;
                registro.Situacao = 0;
            }

            // Every column except the three keys is overwritten from registro, so each field is
            // stored as whatever the model currently holds rather than kept from the database.
            var sql = @"UPDATE
	                                RENNOTIA_CUPOM_REVISAO
                                SET
	                                OPERACAO = :Operacao,
	                                PLANO_DE_REVISAO = :PlanoDeRevisao,
	                                UNIDADE_REVISAO = :UnidadeRevisao,
	                                NUMERO_PROGRESSIVO = :NumeroProgressivo,
	                                BAUMUSTER = :Baumuster,
	                                DTA_RETORNO = :DtaRetorno,
	                                DTA_BAIXA = :DtaBaixa,
	                                USUARIO_BAIXA = :UsuarioBaixa,
	                                NUMERO_NCR = :NumeroNcr,
	                                DTA_NCR = :DtaNcr,
	                                VLR_NCR_1 = :VlrNcr1,
	                                VLR_NCR_2 = :VlrNcr2,
	                                SITUACAO = :Situacao,
	                                DTA_TRANSMISSAO = :DtaTransmissao,
	                                NUM_TRANSMISSAO = :NumTransmissao,
	                                TRANSMITIR = :Transmitir
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND NRO_OS = :NroOs";

            DbContext.Execute(sql, registro, transaction);
        }
        #endregion

        #region 'Inserir'
        public void InserirCupomRevisao(RennotiaCupomRevisaoModel registro, IDbTransaction transaction = null)
        {
            // Operation and situation are always forced here, so any values the caller set on
            // registro for them are discarded and a new coupon starts out not transmitted.
            var operacao = 1;//Inserir
            var situacao = (int)RennotiaSituacaoCupomRevisao.NaoTransmitido;
            registro.Operacao = operacao;
            registro.Situacao = situacao;

            var sql = @"INSERT
								INTO
									RENNOTIA_CUPOM_REVISAO (
									EMPRESA,
									REVENDA,
									NRO_OS,
									OPERACAO,
									PLANO_DE_REVISAO,
									UNIDADE_REVISAO,
									NUMERO_PROGRESSIVO,
									BAUMUSTER,
									DTA_RETORNO,
									DTA_BAIXA,
									USUARIO_BAIXA,
									NUMERO_NCR,
									DTA_NCR,
									VLR_NCR_1,
									VLR_NCR_2,
									SITUACAO,
									DTA_TRANSMISSAO,
									NUM_TRANSMISSAO,
									TRANSMITIR)
								VALUES(
									:Empresa,
									:Revenda,
									:NroOs,
									:Operacao,
									:PlanoDeRevisao,
									:UnidadeRevisao,
									:NumeroProgressivo,
									:Baumuster,
									:DtaRetorno,
									:DtaBaixa,
									:UsuarioBaixa,
									:NumeroNcr,
									:DtaNcr,
									:VlrNcr1,
									:VlrNcr2,
									:Situacao,
									:DtaTransmissao,
									:NumTransmissao,
									:Transmitir)";

            DbContext.Execute(sql, registro, transaction);
        }
        #endregion

        #region 'Excluir'
        /// <summary>
        /// Deletes only the coupon row; the error rows in RENNOTIA_CUPOM_REVISAO_ERRO have their
        /// own delete in RennotiaCupomRevisaoErroModulo.
        /// </summary>
        public void ExcluirCupomRevisao(RennotiaCupomRevisaoBaseModel registro, IDbTransaction transaction = null)
        {
            var sql = @"DELETE
								FROM
									RENNOTIA_CUPOM_REVISAO
								WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND NRO_OS = :NroOs";

            DbContext.Execute(sql, registro, transaction);
        }
        #endregion
        #endregion

        #region 'Cupom de Revisão - NCR'
        #region 'Obter'
        public RennotiaCupomRevisaoNcrModel ObterCupomRevisaoNcr(RennotiaCupomRevisaoBaseModel parametros, IDbTransaction transaction = null)
        {
            // Reads the same full row and keys as ObterCupomRevisao but maps the columns into the
            // NCR model type.
            var sql = SqlCupomRevisao(@"	WHERE 
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND NRO_OS = :NroOs");

            return DbContext.Obter<RennotiaCupomRevisaoNcrModel>(sql, parametros, transaction);
        }
        #endregion

        #region 'Alterar'
        public void AlterarCupomRevisaoNcr(RennotiaCupomRevisaoNcrModel registro, int usuario, IDbTransaction transaction = null)
        {
            // Missing required fields are collected into one message, each on its own line, so the
            // caller sees every gap at once. For example, no number and no date give 'Informações
            // Obrigatórias: ' followed by two lines. The second credit value and the write-off
            // date are not checked.
            var erro = string.Empty;

            if (!registro.NumeroNcr.HasValue)
            {
                erro += Environment.NewLine + " Número do NCR";
            }

            if (!registro.DtaNcr.HasValue)
            {
                erro += Environment.NewLine + " Data do NCR";
            }

            if (!registro.VlrNcr1.HasValue)
            {
                erro += Environment.NewLine + " Valor de Crédito 1";
            }

            if (!string.IsNullOrEmpty(erro))
            {
                throw new BeltaroParametrosRequestInvalidos("Informações Obrigatórias: " + erro);
            }

            // The given user is only a fallback; a write-off user already present on the record is
            // kept.
            if (!registro.UsuarioBaixa.HasValue)
            {
                registro.UsuarioBaixa = usuario;
            }

            // Only the write-off and NCR columns are touched, so the coupon's situation and
            // transmission fields stay as they are.
            var sql = @"UPDATE
									RENNOTIA_CUPOM_REVISAO
								SET
									DTA_BAIXA = :DtaBaixa,
									USUARIO_BAIXA = :UsuarioBaixa,
									NUMERO_NCR = :NumeroNcr,
									DTA_NCR = :DtaNcr,
									VLR_NCR_1 = :VlrNcr1,
									VLR_NCR_2 = :VlrNcr2
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND NRO_OS = :NroOs";

            DbContext.Execute(sql, registro, transaction);
        }
        #endregion
        #endregion

        #region 'Cupom de Revisão - Consulta'
        #region 'Obter'
        public List<RennotiaCupomRevisaoConsultaModel> ObterListaConsulta(RennotiaCupomRevisaoConsultaParametrosModel parametros)
        {
            // Range checks run before any filter is built, so inconsistent ranges fail without
            // querying.
            ValidarParametros(parametros);

            var whereClause = string.Empty;
            // Each true flag adds its situation code, and a flag that is null or false adds
            // nothing. If no flag is true, the list stays empty and no situation filter is
            // applied, so every situation is returned. For example, SitNaoTransmitidos and
            // SitRetornoErro set to true give SITUACAO IN with exactly those two codes.
            var situacao = new List<int>();

            if (parametros.SitNaoTransmitidos.HasValue)
            {
                if (parametros.SitNaoTransmitidos.Value)
                {
                    situacao.Add((int)RennotiaSituacaoCupomRevisao.NaoTransmitido);
                }
            }

            if (parametros.SitTransmitidos.HasValue)
            {
                if (parametros.SitTransmitidos.Value)
                {
                    situacao.Add((int)RennotiaSituacaoCupomRevisao.Transmitido);
                }
            }

            if (parametros.SitRetornoOk.HasValue)
            {
                if (parametros.SitRetornoOk.Value)
                {
                    situacao.Add((int)RennotiaSituacaoCupomRevisao.RetornoOk);
                }
            }

            if (parametros.SitRetornoErro.HasValue)
            {
                if (parametros.SitRetornoErro.Value)
                {
                    situacao.Add((int)RennotiaSituacaoCupomRevisao.RetornoErro);
                }
            }

            if (situacao.Any())
            {
                // The list is stored on parametros because that whole object is the parameter
                // source, so :Situacao binds to this property by name.
                whereClause += " AND SITUACAO IN :Situacao";
                parametros.Situacao = situacao;
            }

            if (parametros.OrdemServico.HasValue)
            {
                whereClause += " AND NRO_OS = :OrdemServico";
            }

            // Start and end progressive numbers are separate filters, so one alone gives an
            // open-ended range; ValidarParametros compares them only when both are set.
            if (parametros.NumeroProgressivoInicial.HasValue)
            {
                whereClause += " AND NUMERO_PROGRESSIVO >= :NumeroProgressivoInicial";
            }

            if (parametros.NumeroProgressivoFinal.HasValue)
            {
                whereClause += " AND NUMERO_PROGRESSIVO <= :NumeroProgressivoFinal";
            }

            // ValidarParametros already ensures that both transmission dates are set or neither
            // is, so these two conditions are always added together.
            if (parametros.PeriodoTransmissaoInicial.HasValue)
            {
                whereClause += " AND DTA_TRANSMISSAO >= :PeriodoTransmissaoInicial";
            }

            if (parametros.PeriodoTransmissaoFinal.HasValue)
            {
                whereClause += " AND DTA_TRANSMISSAO <= :PeriodoTransmissaoFinal";
            }

            var sql = SqlListaConsulta() + whereClause;

            var lista = DbContext.ObterLista<RennotiaCupomRevisaoConsultaModel>(sql, parametros);

            // An empty result is turned into an error instead of being returned, so callers never
            // get an empty list from this method.
            if (!lista.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return lista;
        }
        #endregion
        #endregion

        #region 'Configurações Gerais'
        public RennotiaCupomRevisaoConfiguracoesGeraisModel ObterCupomRevisaoConfiguracoesGerais(int usuario)
        {
            // Builds fixed confirmation texts for unsaved NCR and coupon changes, plus the user's
            // permission for function 217 looked up through FuncoesGerais; nothing is read from
            // the coupon table.
            var modelo = new RennotiaCupomRevisaoConfiguracoesGeraisModel()
            {
                MsgAlteracoesNcrNaoSalvas = "As alterações realizadas no Recebimento de NCR ainda não foram salvas." + Environment.NewLine + "Deseja salvar as modificações?",
                MsgAlteracoesCupomNaoSalvas = "As alterações realizadas no Cupom de Revisão ainda não foram salvas." + Environment.NewLine + "Deseja salvar as modificações?",
                Permissao217 = new FuncoesGerais().PermissaoFuncao(usuario, 217),
            };

            return modelo;
        }
        #endregion
        #region ' Diversos '
        /// <summary>
        /// Two-step confirmation for editing a transmitted coupon. On the first call, with
        /// confirmaAvisoRetransmissao false, a stored row that has a transmission date makes it
        /// throw a BeltaroException with code 208 carrying a yes/no dialog. The caller then repeats
        /// with the warning confirmed. If confirmaRetransmissao is false the edit is refused; if it
        /// is true the method returns and AlterarCupomRevisao resets the transmission. A missing
        /// stored row, or one with no transmission date, passes the first check.
        /// </summary>
        public void ValidaRetransmissaoRegistro(RennotiaCupomRevisaoModel registro, bool confirmaAvisoRetransmissao, bool confirmaRetransmissao)
        {
            // The stored row, not the incoming registro, decides whether the coupon was already
            // transmitted.
            var obterRegistro = ObterCupomRevisao(registro);

            if (!confirmaAvisoRetransmissao && obterRegistro != null)
            {
                if (obterRegistro.DtaTransmissao.HasValue)
                {
                    var dtaTramissao = obterRegistro.DtaTransmissao.Value.ToString("dd/MM/yyyy");
                    var configuraDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Registro já transmitido em [{dtaTramissao}].\r\nDesmarcar para retransmitir ?");
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", configuraDialogo);
                }
            }

            // Confirming the warning but declining retransmission cancels the edit, and this
            // throws even when the stored row was never transmitted.
            if (confirmaAvisoRetransmissao && !confirmaRetransmissao)
            {
                throw new BeltaroParametrosRequestInvalidos("As alterações não foram salvas!");
            }
        }

        private static void ValidarParametros(RennotiaCupomRevisaoConsultaParametrosModel parametros)
        {

            // The lifted comparison is false when either bound is null, so this only fires when
            // both are set. For example, 50 to 10 fails, while 50 with no end passes.
            if (parametros.NumeroProgressivoInicial > parametros.NumeroProgressivoFinal && (parametros.NumeroProgressivoInicial.HasValue && parametros.NumeroProgressivoFinal.HasValue))
            {
                throw new BeltaroParametrosRequestInvalidos("Intervalo de Número Progressivo incorreto.");
            }

            // A transmission period needs both ends: exactly one date set is rejected, and no date
            // set means no date filter.
            if (parametros.PeriodoTransmissaoInicial.HasValue && !parametros.PeriodoTransmissaoFinal.HasValue
                || !parametros.PeriodoTransmissaoInicial.HasValue && parametros.PeriodoTransmissaoFinal.HasValue)
            {
                throw new BeltaroParametrosRequestInvalidos("Período de Datas inválido.");
            }

            if (parametros.PeriodoTransmissaoInicial.HasValue && parametros.PeriodoTransmissaoFinal.HasValue)
            {
                // Equal start and end dates are accepted, since the search compares both bounds
                // inclusively.
                if (parametros.PeriodoTransmissaoInicial > parametros.PeriodoTransmissaoFinal)
                {
                    throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
                }
            }

        }

        #endregion

        #region 'Transmissão Cupom de Revisão'

        /// <summary>
        /// Obter Cupom de Revisão para transmissão
        /// </summary>
        public List<RennotiaCupomRevisaoTransmissaoModel> ObterListaCupomRevisaoTransmissao(int empresa)
        {
            // Collects the company's coupons across all its dealers that have no transmission
            // date, are flagged TRANSMITIR = 'S' and belong to orders whose SERVICO_REVISAO is 9.
            // These are joined with order, attendance, seller, invoice and dealer parameter data.
            // DISTINCT collapses repeated rows that arise when the inner join with OFI_SERVICO_OS
            // matches several services of one order. Left joins keep a coupon even without seller,
            // invoice or parameter rows, leaving those fields null. The invoice STATUS and TIPO_OS
            // filters sit in the join condition, so a non-matching invoice nulls its columns
            // instead of dropping the coupon.
            var sql = @"SELECT
							DISTINCT 
							MCR.NUM_TRANSMISSAO NumTransmissao,
							MCR.OPERACAO Operacao,
							MCR.PLANO_DE_REVISAO PlanoDeRevisao,
							OOS.KILOMETRAGEM Km,
							MCR.UNIDADE_REVISAO UnidadeRevisao,
							OOS.DTA_FIM_REVISAO DtaRevisao,
							MCR.EMPRESA Empresa,
							MCR.REVENDA Revenda,
							FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
							FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
							FMC.TOT_NOTA_FISCAL ValRevisao,
							OA.VENDEDOR Consultor,
							FV.NOME NomeConsultor,
							OOS.NRO_OS NroOs,
							FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
							MCR.DTA_NCR DtaNcr,
							MP.CONTA_REVISOR ContaRevisor,
							OFM.CHASSI Chassi,
							MCR.BAUMUSTER Baumuster,
							MCR.NRO_OS NroOsCupom
						FROM
							OFI_SERVICO_OS OSO
						INNER JOIN RENNOTIA_CUPOM_REVISAO MCR ON
							OSO.EMPRESA = MCR.EMPRESA
							AND OSO.REVENDA = MCR.REVENDA
							AND OSO.NRO_OS = MCR.NRO_OS
						INNER JOIN OFI_ORDEM_SERVICO OOS ON
							OOS.EMPRESA = OSO.EMPRESA
							AND OOS.REVENDA = OSO.REVENDA
							AND OOS.NRO_OS = OSO.NRO_OS
						INNER JOIN OFI_ATENDIMENTO OA ON
							OA.EMPRESA = OOS.EMPRESA
							AND OA.REVENDA = OOS.REVENDA
							AND OA.CONTATO = OOS.CONTATO
						LEFT JOIN FAT_VENDEDOR FV ON
							FV.EMPRESA = OA.EMPRESA
							AND FV.REVENDA = OA.REVENDA
							AND FV.VENDEDOR = OA.VENDEDOR
						LEFT JOIN OFI_FICHA_MOVIMENTO OFM ON
							OOS.EMPRESA = OFM.EMPRESA
							AND OOS.REVENDA = OFM.REVENDA
							AND OOS.NRO_OS = OFM.NRO_OS
						LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON
							OFM.EMPRESA = FMC.EMPRESA
							AND OFM.REVENDA = FMC.REVENDA
							AND OFM.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
							AND OFM.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
							AND OFM.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
							AND OFM.CONTADOR = FMC.CONTADOR
							AND FMC.STATUS = 'F'
							AND FMC.TIPO_OS = 'R'
						LEFT JOIN RENNOTIA_PARAMETRO MP ON
							MP.EMPRESA = MCR.EMPRESA
							AND MP.REVENDA = MCR.REVENDA
						WHERE
							MCR.EMPRESA = :Empresa
							AND MCR.DTA_TRANSMISSAO IS NULL
							AND OOS.SERVICO_REVISAO IN (9)
							AND MCR.TRANSMITIR = 'S'
						ORDER BY
							MCR.NRO_OS";

            return DbContext.ObterLista<RennotiaCupomRevisaoTransmissaoModel>(sql, new { Empresa = empresa });
        }


        /// <summary>
        /// Atualiza a ordem de serviço informando que foi transmitida.
        /// </summary>
        public void AtualizaCupomRevisaoTransmitido(int empresa, int revenda, int nroOs, DateTime dtaTransmissao, int? numTransmissao, IDbTransaction transaction = null)
        {
            // Situation 1 is the code SqlListaConsulta labels 'Transmitido'.
            var situacao = 1;

            var sql = @"UPDATE
								RENNOTIA_CUPOM_REVISAO
							SET
								SITUACAO = :Situacao,
								DTA_TRANSMISSAO = :DtaTransmissao,
								NUM_TRANSMISSAO = :NumTransmissao
							WHERE
								EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND NRO_OS = :NroOs";

            // The stored counter is the given value plus one, so 2 becomes 3; a null
            // numTransmissao stays null through the lifted addition.
            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs, NumTransmissao = numTransmissao + 1, DtaTransmissao = dtaTransmissao, Situacao = situacao }, transaction);
        }
        #endregion
    }
}
