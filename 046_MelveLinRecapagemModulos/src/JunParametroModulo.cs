/*
 * Reads and writes rows of the JUN_PARAMETRO table, matched by EMPRESA and REVENDA in every
 * filtered read and in both updates, by running SQL text through the database context inherited
 * from BaseModulo. Reads alias each column to a PascalCase name. Writes bind those same names as
 * colon-prefixed parameters, so one JunParametroModel shape comes out of the SELECTs and goes back
 * into the INSERT and UPDATE. Every method except the full listing takes an optional DbTransaction
 * and passes it unchanged to the context, so a caller can group several calls into one unit of
 * work. Writes turn the value returned by Execute into one of two message strings.
 */
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Recapagem.Modulos
{
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Diagnostics.CodeAnalysis;
	using MelveLin.DTO.Models.Recapagem;
	using MelveLin.Utils;

	/// <summary>
	/// Data-access module for JUN_PARAMETRO that declares no fields of its own. State lives in the
	/// inherited DbContext, and for the full listing in the instance returned by
	/// Conexao.GetInstance().
	/// </summary>
	public class JunParametroModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the other constructor with a null context, so what DbContext refers to
		/// afterwards is decided entirely inside BaseModulo.
		/// </summary>
		public JunParametroModulo() : this(null)
		{ }

		/// <summary>
		/// The supplied context is handed to BaseModulo, and every DbContext call in this class
		/// goes through what BaseModulo exposes from it.
		/// </summary>
		public JunParametroModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
		{ }

		/// <summary>
		/// Returns the rows whose EMPRESA and REVENDA equal the arguments. The anonymous object's
		/// Empresa and Revenda properties fill the :Empresa and :Revenda bind names, so renaming
		/// either side breaks the binding.
		/// </summary>
		public List<JunParametroModel> ObterListaJunParametro(int empresa, int revenda, DbTransaction transaction = null)
		{
			// This column list stops at ABE_OS_DEPARTAMENTO and, unlike the other two SELECTs in
			// this class, does not read PEDIDO_DETALHADO, so models returned by this method carry
			// no value from that column.
			string query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               URL_SERVICO UrlServico,
                               USUARIO_ALVODOR UsuarioAlvodor,
                               SENHA_ALVODOR SenhaAlvodor,
                               CODIGO_EMPRESA_ALVODOR CodigoEmpresaAlvodor,
                               ID_MARCA_ITENS_ALVODOR IdMarcaItensAlvodor,
                               INTERVALO_HORAS_LC IntervaloHorasLc,
                               DTA_ULTIMA_NF_ENVIADA DtaUltimaNfEnviada,
                               ESTOQUE_INICIAL_ENVIADO EstoqueInicialEnviado,
                               REC_CAR_TIPO_TRANSACAO RecCarTipoTransacao,
                               REC_CAR_CONDICAO_PAGAMENTO RecCarCondicaoPagamento,
                               REC_CAR_VIA_TRANSPORTE RecCarViaTransporte,
                               REC_CAR_COD_MODELO_NF RecCarCodModeloNf,
                               REC_CAR_SERIE_NF RecCarSerieNf,
                               REC_CAR_ID_MOVIMENTO_ALVODOR RecCarIdMovimentoAlvodor,
                               REC_CAR_CODIGO_TRIBUTACAO RecCarCodigoTributacao,
                               DEV_CAR_TIPO_TRANSACAO DevCarTipoTransacao,
                               DEV_CAR_CONDICAO_PAGAMENTO DevCarCondicaoPagamento,
                               DEV_CAR_VIA_TRANSPORTE DevCarViaTransporte,
                               DEV_CAR_COD_MODELO_NF DevCarCodModeloNf,
                               DEV_CAR_SERIE_NF DevCarSerieNf,
                               DEV_CAR_ID_MOVIMENTO_ALVODOR DevCarIdMovimentoAlvodor,
                               DEV_CAR_CODIGO_TRIBUTACAO DevCarCodigoTributacao,
                               ENT_EST_TIPO_TRANSACAO EntEstTipoTransacao,
                               ENT_EST_CONDICAO_PAGAMENTO EntEstCondicaoPagamento,
                               ENT_EST_VIA_TRANSPORTE EntEstViaTransporte,
                               ENT_EST_COD_MODELO_NF EntEstCodModeloNf,
                               ENT_EST_SERIE_NF EntEstSerieNf,
                               ENT_EST_CODIGO_TRIBUTACAO EntEstCodigoTributacao,
                               ABE_OS_CONDICAO_PAGAMENTO AbeOsCondicaoPagamento,
                               ABE_OS_CATEGORIA_OS AbeOsCategoriaOs,
                               ABE_OS_SERVICO_PADRAO AbeOsServicoPadrao,
                               ABE_OS_ID_MOVIMENTO_ALVODOR AbeOsIdMovimentoAlvodor,
                               ABE_OS_TIPO_SERVICO_PECAS AbeOsTipoServicoPecas,
                               ABE_OS_TIPO_SERVICO_SERVICOS AbeOsTipoServicoServicos,
                               ABE_OS_CHASSI_PADRAO AbeOsChassiPadrao,
                               ABE_OS_TIPO_TRANSACAO_PECAS AbeOsTipoTransacaoPecas,
                               ABE_OS_TIPO_TRANSACAO_SERVICOS AbeOsTipoTransacaoServicos,
                               ABE_OS_DEPARTAMENTO AbeOsDepartamento
                          FROM JUN_PARAMETRO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda";
			// Passing the caller's transaction through lets this read run inside the same unit of
			// work as writes made with that transaction.
			return DbContext.ObterLista<JunParametroModel>(sqlCommand: query, parameters: new { Empresa = empresa, Revenda = revenda }, transaction: transaction);
		}

		/// <summary>
		/// Lists every JUN_PARAMETRO row with no filter, ordered by EMPRESA and then REVENDA, so
		/// all rows of one EMPRESA come out together. It has no transaction parameter and does not
		/// use DbContext, so it cannot be given a caller's DbTransaction.
		/// </summary>
		public List<JunParametroModel> ObterListaCompletaJunParametro()
		{
			// Same columns as the single-record lookup, PEDIDO_DETALHADO included, but with no
			// WHERE clause and therefore no bind parameters.
			string query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               URL_SERVICO UrlServico,
                               USUARIO_ALVODOR UsuarioAlvodor,
                               SENHA_ALVODOR SenhaAlvodor,
                               CODIGO_EMPRESA_ALVODOR CodigoEmpresaAlvodor,
                               ID_MARCA_ITENS_ALVODOR IdMarcaItensAlvodor,
                               INTERVALO_HORAS_LC IntervaloHorasLc,
                               DTA_ULTIMA_NF_ENVIADA DtaUltimaNfEnviada,
                               ESTOQUE_INICIAL_ENVIADO EstoqueInicialEnviado,
                               REC_CAR_TIPO_TRANSACAO RecCarTipoTransacao,
                               REC_CAR_CONDICAO_PAGAMENTO RecCarCondicaoPagamento,
                               REC_CAR_VIA_TRANSPORTE RecCarViaTransporte,
                               REC_CAR_COD_MODELO_NF RecCarCodModeloNf,
                               REC_CAR_SERIE_NF RecCarSerieNf,
                               REC_CAR_ID_MOVIMENTO_ALVODOR RecCarIdMovimentoAlvodor,
                               REC_CAR_CODIGO_TRIBUTACAO RecCarCodigoTributacao,
                               DEV_CAR_TIPO_TRANSACAO DevCarTipoTransacao,
                               DEV_CAR_CONDICAO_PAGAMENTO DevCarCondicaoPagamento,
                               DEV_CAR_VIA_TRANSPORTE DevCarViaTransporte,
                               DEV_CAR_COD_MODELO_NF DevCarCodModeloNf,
                               DEV_CAR_SERIE_NF DevCarSerieNf,
                               DEV_CAR_ID_MOVIMENTO_ALVODOR DevCarIdMovimentoAlvodor,
                               DEV_CAR_CODIGO_TRIBUTACAO DevCarCodigoTributacao,
                               ENT_EST_TIPO_TRANSACAO EntEstTipoTransacao,
                               ENT_EST_CONDICAO_PAGAMENTO EntEstCondicaoPagamento,
                               ENT_EST_VIA_TRANSPORTE EntEstViaTransporte,
                               ENT_EST_COD_MODELO_NF EntEstCodModeloNf,
                               ENT_EST_SERIE_NF EntEstSerieNf,
                               ENT_EST_CODIGO_TRIBUTACAO EntEstCodigoTributacao,
                               ABE_OS_CONDICAO_PAGAMENTO AbeOsCondicaoPagamento,
                               ABE_OS_CATEGORIA_OS AbeOsCategoriaOs,
                               ABE_OS_SERVICO_PADRAO AbeOsServicoPadrao,
                               ABE_OS_ID_MOVIMENTO_ALVODOR AbeOsIdMovimentoAlvodor,
                               ABE_OS_TIPO_SERVICO_PECAS AbeOsTipoServicoPecas,
                               ABE_OS_TIPO_SERVICO_SERVICOS AbeOsTipoServicoServicos,
                               ABE_OS_CHASSI_PADRAO AbeOsChassiPadrao,
                               ABE_OS_TIPO_TRANSACAO_PECAS AbeOsTipoTransacaoPecas,
                               ABE_OS_TIPO_TRANSACAO_SERVICOS AbeOsTipoTransacaoServicos,
                               ABE_OS_DEPARTAMENTO AbeOsDepartamento,
                               PEDIDO_DETALHADO PedidoDetalhado
                          FROM JUN_PARAMETRO
                         ORDER BY EMPRESA, REVENDA";
			// This read runs on the object returned by Conexao.GetInstance() instead of the
			// injected DbContext. setInternal(true) is called on it before the query and is not
			// reset here, so the flag stays set on that shared instance after the method returns.
			Conexao.GetInstance().setInternal(true);
			// GetInstance is called a second time instead of being kept in a local, so both calls
			// must return the same object for the flag set on the line above to apply to this
			// read.
			return Conexao.GetInstance().ObterLista<JunParametroModel>(query, false);
		}

		/// <summary>
		/// Fetches the row whose EMPRESA and REVENDA equal identificadorRegistro's Empresa and
		/// Revenda. The identifier object itself is the parameter source, so its property names
		/// must match the :Empresa and :Revenda bind names.
		/// </summary>
		public JunParametroModel ObterRegistroJunParametro(JunParametroBaseModel identificadorRegistro, DbTransaction transaction = null)
		{
			// Because the UPDATE further down also writes PEDIDO_DETALHADO, a model read here
			// round-trips that column, while one taken from ObterListaJunParametro does not carry
			// it.
			string query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               URL_SERVICO UrlServico,
                               USUARIO_ALVODOR UsuarioAlvodor,
                               SENHA_ALVODOR SenhaAlvodor,
                               CODIGO_EMPRESA_ALVODOR CodigoEmpresaAlvodor,
                               ID_MARCA_ITENS_ALVODOR IdMarcaItensAlvodor,
                               INTERVALO_HORAS_LC IntervaloHorasLc,
                               DTA_ULTIMA_NF_ENVIADA DtaUltimaNfEnviada,
                               ESTOQUE_INICIAL_ENVIADO EstoqueInicialEnviado,
                               REC_CAR_TIPO_TRANSACAO RecCarTipoTransacao,
                               REC_CAR_CONDICAO_PAGAMENTO RecCarCondicaoPagamento,
                               REC_CAR_VIA_TRANSPORTE RecCarViaTransporte,
                               REC_CAR_COD_MODELO_NF RecCarCodModeloNf,
                               REC_CAR_SERIE_NF RecCarSerieNf,
                               REC_CAR_ID_MOVIMENTO_ALVODOR RecCarIdMovimentoAlvodor,
                               REC_CAR_CODIGO_TRIBUTACAO RecCarCodigoTributacao,
                               DEV_CAR_TIPO_TRANSACAO DevCarTipoTransacao,
                               DEV_CAR_CONDICAO_PAGAMENTO DevCarCondicaoPagamento,
                               DEV_CAR_VIA_TRANSPORTE DevCarViaTransporte,
                               DEV_CAR_COD_MODELO_NF DevCarCodModeloNf,
                               DEV_CAR_SERIE_NF DevCarSerieNf,
                               DEV_CAR_ID_MOVIMENTO_ALVODOR DevCarIdMovimentoAlvodor,
                               DEV_CAR_CODIGO_TRIBUTACAO DevCarCodigoTributacao,
                               ENT_EST_TIPO_TRANSACAO EntEstTipoTransacao,
                               ENT_EST_CONDICAO_PAGAMENTO EntEstCondicaoPagamento,
                               ENT_EST_VIA_TRANSPORTE EntEstViaTransporte,
                               ENT_EST_COD_MODELO_NF EntEstCodModeloNf,
                               ENT_EST_SERIE_NF EntEstSerieNf,
                               ENT_EST_CODIGO_TRIBUTACAO EntEstCodigoTributacao,
                               ABE_OS_CONDICAO_PAGAMENTO AbeOsCondicaoPagamento,
                               ABE_OS_CATEGORIA_OS AbeOsCategoriaOs,
                               ABE_OS_SERVICO_PADRAO AbeOsServicoPadrao,
                               ABE_OS_ID_MOVIMENTO_ALVODOR AbeOsIdMovimentoAlvodor,
                               ABE_OS_TIPO_SERVICO_PECAS AbeOsTipoServicoPecas,
                               ABE_OS_TIPO_SERVICO_SERVICOS AbeOsTipoServicoServicos,
                               ABE_OS_CHASSI_PADRAO AbeOsChassiPadrao,
                               ABE_OS_TIPO_TRANSACAO_PECAS AbeOsTipoTransacaoPecas,
                               ABE_OS_TIPO_TRANSACAO_SERVICOS AbeOsTipoTransacaoServicos,
                               ABE_OS_DEPARTAMENTO AbeOsDepartamento,
                               PEDIDO_DETALHADO PedidoDetalhado
                          FROM JUN_PARAMETRO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda";
			return DbContext.Obter<JunParametroModel>(sqlCommand: query, parameters: identificadorRegistro, transaction: transaction);
		}

		[SuppressMessage("ReSharper", "IdentifierTypo")]
		public string CriaRegistroJunParametro(JunParametroModel registro, DbTransaction transaction = null)
		{
			// Inserts one row with every column filled from registro. The column list and the
			// VALUES list pair up by position, so a column added to one must go at the same place
			// in the other. Each :Name must also match a readable property of JunParametroModel.
			const string query = @"INSERT INTO JUN_PARAMETRO (EMPRESA,
                                                   REVENDA,
                                                   URL_SERVICO,
                                                   USUARIO_ALVODOR,
                                                   SENHA_ALVODOR,
                                                   CODIGO_EMPRESA_ALVODOR,
                                                   ID_MARCA_ITENS_ALVODOR,
                                                   INTERVALO_HORAS_LC,
                                                   DTA_ULTIMA_NF_ENVIADA,
                                                   ESTOQUE_INICIAL_ENVIADO,
                                                   REC_CAR_TIPO_TRANSACAO,
                                                   REC_CAR_CONDICAO_PAGAMENTO,
                                                   REC_CAR_VIA_TRANSPORTE,
                                                   REC_CAR_COD_MODELO_NF,
                                                   REC_CAR_SERIE_NF,
                                                   REC_CAR_ID_MOVIMENTO_ALVODOR,
                                                   REC_CAR_CODIGO_TRIBUTACAO,
                                                   DEV_CAR_TIPO_TRANSACAO,
                                                   DEV_CAR_CONDICAO_PAGAMENTO,
                                                   DEV_CAR_VIA_TRANSPORTE,
                                                   DEV_CAR_COD_MODELO_NF,
                                                   DEV_CAR_SERIE_NF,
                                                   DEV_CAR_ID_MOVIMENTO_ALVODOR,
                                                   DEV_CAR_CODIGO_TRIBUTACAO,
                                                   ENT_EST_TIPO_TRANSACAO,
                                                   ENT_EST_CONDICAO_PAGAMENTO,
                                                   ENT_EST_VIA_TRANSPORTE,
                                                   ENT_EST_COD_MODELO_NF,
                                                   ENT_EST_SERIE_NF,
                                                   ENT_EST_CODIGO_TRIBUTACAO,
                                                   ABE_OS_CONDICAO_PAGAMENTO,
                                                   ABE_OS_CATEGORIA_OS,
                                                   ABE_OS_SERVICO_PADRAO,
                                                   ABE_OS_ID_MOVIMENTO_ALVODOR,
                                                   ABE_OS_TIPO_SERVICO_PECAS,
                                                   ABE_OS_TIPO_SERVICO_SERVICOS,
                                                   ABE_OS_CHASSI_PADRAO,
                                                   ABE_OS_TIPO_TRANSACAO_PECAS,
                                                   ABE_OS_TIPO_TRANSACAO_SERVICOS,
                                                   ABE_OS_DEPARTAMENTO,
                                                   PEDIDO_DETALHADO)
                                           VALUES (:Empresa,
                                                   :Revenda,
                                                   :UrlServico,
                                                   :UsuarioAlvodor,
                                                   :SenhaAlvodor,
                                                   :CodigoEmpresaAlvodor,
                                                   :IdMarcaItensAlvodor,
                                                   :IntervaloHorasLc,
                                                   :DtaUltimaNfEnviada,
                                                   :EstoqueInicialEnviado,
                                                   :RecCarTipoTransacao,
                                                   :RecCarCondicaoPagamento,
                                                   :RecCarViaTransporte,
                                                   :RecCarCodModeloNf,
                                                   :RecCarSerieNf,
                                                   :RecCarIdMovimentoAlvodor,
                                                   :RecCarCodigoTributacao,
                                                   :DevCarTipoTransacao,
                                                   :DevCarCondicaoPagamento,
                                                   :DevCarViaTransporte,
                                                   :DevCarCodModeloNf,
                                                   :DevCarSerieNf,
                                                   :DevCarIdMovimentoAlvodor,
                                                   :DevCarCodigoTributacao,
                                                   :EntEstTipoTransacao,
                                                   :EntEstCondicaoPagamento,
                                                   :EntEstViaTransporte,
                                                   :EntEstCodModeloNf,
                                                   :EntEstSerieNf,
                                                   :EntEstCodigoTributacao,
                                                   :AbeOsCondicaoPagamento,
                                                   :AbeOsCategoriaOs,
                                                   :AbeOsServicoPadrao,
                                                   :AbeOsIdMovimentoAlvodor,
                                                   :AbeOsTipoServicoPecas,
                                                   :AbeOsTipoServicoServicos,
                                                   :AbeOsChassiPadrao,
                                                   :AbeOsTipoTransacaoPecas,
                                                   :AbeOsTipoTransacaoServicos,
                                                   :AbeOsDepartamento,
                                                   :PedidoDetalhado)";
			// A result from Execute above zero gives the success message, and zero or less gives
			// the message below. There is no try/catch here, so a database error reaches the
			// caller as an exception rather than as a message.
			if (DbContext.Execute(sqlCommand: query, parameters: registro, transaction: transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Rewrites every column of the row found through identificadorRegistro with the values in
		/// registro, EMPRESA and REVENDA themselves included.
		/// </summary>
		[SuppressMessage("ReSharper", "IdentifierTypo")]
		public string AlteraRegistroJunParametro(JunParametroModel registro, JunParametroBaseModel identificadorRegistro, DbTransaction transaction = null)
		{
			// SET takes the new values from the :Name parameters, while WHERE matches on
			// :OriginalEmpresa and :OriginalRevenda, so a row can be moved to a new key. For
			// example, identifier (1, 2) with registro Empresa 1 and Revenda 3 leaves the row
			// formerly stored under (1, 2) stored under (1, 3). Every column is overwritten, so
			// whatever registro holds for a field is what gets stored.
			const string query = @"UPDATE JUN_PARAMETRO SET EMPRESA = :Empresa,
                                                 REVENDA = :Revenda,
                                                 URL_SERVICO = :UrlServico,
                                                 USUARIO_ALVODOR = :UsuarioAlvodor,
                                                 SENHA_ALVODOR = :SenhaAlvodor,
                                                 CODIGO_EMPRESA_ALVODOR = :CodigoEmpresaAlvodor,
                                                 ID_MARCA_ITENS_ALVODOR = :IdMarcaItensAlvodor,
                                                 INTERVALO_HORAS_LC = :IntervaloHorasLc,
                                                 DTA_ULTIMA_NF_ENVIADA = :DtaUltimaNfEnviada,
                                                 ESTOQUE_INICIAL_ENVIADO = :EstoqueInicialEnviado,
                                                 REC_CAR_TIPO_TRANSACAO = :RecCarTipoTransacao,
                                                 REC_CAR_CONDICAO_PAGAMENTO = :RecCarCondicaoPagamento,
                                                 REC_CAR_VIA_TRANSPORTE = :RecCarViaTransporte,
                                                 REC_CAR_COD_MODELO_NF = :RecCarCodModeloNf,
                                                 REC_CAR_SERIE_NF = :RecCarSerieNf,
                                                 REC_CAR_ID_MOVIMENTO_ALVODOR = :RecCarIdMovimentoAlvodor,
                                                 REC_CAR_CODIGO_TRIBUTACAO = :RecCarCodigoTributacao,
                                                 DEV_CAR_TIPO_TRANSACAO = :DevCarTipoTransacao,
                                                 DEV_CAR_CONDICAO_PAGAMENTO = :DevCarCondicaoPagamento,
                                                 DEV_CAR_VIA_TRANSPORTE = :DevCarViaTransporte,
                                                 DEV_CAR_COD_MODELO_NF = :DevCarCodModeloNf,
                                                 DEV_CAR_SERIE_NF = :DevCarSerieNf,
                                                 DEV_CAR_ID_MOVIMENTO_ALVODOR = :DevCarIdMovimentoAlvodor,
                                                 DEV_CAR_CODIGO_TRIBUTACAO = :DevCarCodigoTributacao,
                                                 ENT_EST_TIPO_TRANSACAO = :EntEstTipoTransacao,
                                                 ENT_EST_CONDICAO_PAGAMENTO = :EntEstCondicaoPagamento,
                                                 ENT_EST_VIA_TRANSPORTE = :EntEstViaTransporte,
                                                 ENT_EST_COD_MODELO_NF = :EntEstCodModeloNf,
                                                 ENT_EST_SERIE_NF = :EntEstSerieNf,
                                                 ENT_EST_CODIGO_TRIBUTACAO = :EntEstCodigoTributacao,
                                                 ABE_OS_CONDICAO_PAGAMENTO = :AbeOsCondicaoPagamento,
                                                 ABE_OS_CATEGORIA_OS = :AbeOsCategoriaOs,
                                                 ABE_OS_SERVICO_PADRAO = :AbeOsServicoPadrao,
                                                 ABE_OS_ID_MOVIMENTO_ALVODOR = :AbeOsIdMovimentoAlvodor,
                                                 ABE_OS_TIPO_SERVICO_PECAS = :AbeOsTipoServicoPecas,
                                                 ABE_OS_TIPO_SERVICO_SERVICOS = :AbeOsTipoServicoServicos,
                                                 ABE_OS_CHASSI_PADRAO = :AbeOsChassiPadrao,
                                                 ABE_OS_TIPO_TRANSACAO_PECAS = :AbeOsTipoTransacaoPecas,
                                                 ABE_OS_TIPO_TRANSACAO_SERVICOS = :AbeOsTipoTransacaoServicos,
                                                 ABE_OS_DEPARTAMENTO = :AbeOsDepartamento,
                                                 PEDIDO_DETALHADO    = :PedidoDetalhado
                         WHERE EMPRESA = :OriginalEmpresa
                           AND REVENDA = :OriginalRevenda";
			// JunParametroUpdateModel merges both arguments into one parameter object, which must
			// expose the Original* names as well as every :Name in the SET list. When Execute's
			// result is not above zero, the method returns the no-update message.
			if (DbContext.Execute(sqlCommand: query, parameters: new JunParametroUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0)
			{
				return "Registro atualizado com sucesso";
			}

			return "Nenhum registro foi atualizado";
		}

		/// <summary>
		/// Changes only DTA_ULTIMA_NF_ENVIADA on the row keyed by identificadorRegistro and leaves
		/// every other column as stored, so it needs no full model in hand.
		/// </summary>
		public string AtualizaDataUltimaNFJunParametro(DateTime DtaUltimaNfEnviada, JunParametroBaseModel identificadorRegistro, DbTransaction transaction = null)
		{
			const string query = @"UPDATE JUN_PARAMETRO SET DTA_ULTIMA_NF_ENVIADA = :DtaUltimaNfEnviada
                         WHERE EMPRESA = :OriginalEmpresa
                           AND REVENDA = :OriginalRevenda";
			// The anonymous object takes its DtaUltimaNfEnviada property name from the parameter
			// name and renames the identifier's Empresa and Revenda to the Original* bind names.
			// identificadorRegistro must not be null, because its properties are read while this
			// object is built.
			if (DbContext.Execute(sqlCommand: query, parameters: new
			{
				DtaUltimaNfEnviada,
				OriginalEmpresa = identificadorRegistro.Empresa,
				OriginalRevenda = identificadorRegistro.Revenda,
			}, transaction: transaction) > 0)
			{
				return "Registro atualizado com sucesso";
			}

			// Both outcomes reuse the message strings of AlteraRegistroJunParametro, so a caller
			// cannot tell from the result which of the two methods ran.
			return "Nenhum registro foi atualizado";
		}
	}
}
