/*
 * Reads and writes rows of GER_EMPRESA, the per-company settings table keyed by EMPRESA. Each
 * method sends inline SQL with named parameters through the DbContext inherited from BaseModulo.
 * Most methods take an optional IDbTransaction so callers can group them in one unit of work. The
 * write methods return Portuguese status messages based on the affected-row count rather than
 * throwing when nothing matched. Two selection helpers build SelRegistro pick lists from constant
 * values.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Geral.Modulos
{
	public class GerEmpresaModulo : BaseModulo
	{
		/// <summary>
		/// Reads the photo-directory setting for one company as a scalar string, with no
		/// transaction parameter.
		/// </summary>
		public string GetDirFotoVei(int empresa)
		{
			var query = @"SELECT DIR_FOTO_VEI  
                FROM GER_EMPRESA 
                WHERE 
                    EMPRESA = :empresa ";
			return DbContext.ExecuteScalar<string>(query, new { empresa });
		}

		/// <summary>
		/// Chains to the injecting constructor with null, leaving BaseModulo to decide which
		/// context to use.
		/// </summary>
		public GerEmpresaModulo()
			: this(null)
		{

		}

		public GerEmpresaModulo(IMelveLinDbContext dbContext)
			: base(dbContext)
		{

		}

		/// <summary>
		/// Uses the same column list and aliases as ObterRegistroGerEmpresa but returns a list.
		/// Because it filters on EMPRESA, the list normally holds zero or one entry.
		/// </summary>
		public List<GerEmpresaModel> ObterListaGerEmpresa(int empresa, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						EMPRESA Empresa,
						CODIGO_CNP CodigoCnp,
						NUMERO_FILIAIS NumeroFiliais,
						CHAVE_LIBERACAO ChaveLiberacao,
						IDIOMA Idioma,
						TIPOINT_NFE TipointNfe,
						INTEGRACAO_SAP IntegracaoSap,
						DIR_FOTO_VEI DirFotoVei,
						CHAVE_LICENCA ChaveLicenca,
						CANCELA_RESERVA_BANCO CancelaReservaBanco,
						ULTIMA_ATUALIZACAO_SESSAO UltimaAtualizacaoSessao,
						ULTIMA_EXECUCAO_AGENDA UltimaExecucaoAgenda,
						AVISAR_NOVA_VERSAO AvisarNovaVersao,
						INTERVALO_VERIFICACAO IntervaloVerificacao,
						USUARIOS_MENSAGEM UsuariosMensagem,
						ENDERECO_WEB EnderecoWeb,
						VERIFICA_CERTIFICADO VerificaCertificado,
						DTA_VERIF_CERTIFICADO DtaVerifCertificado,
						USA_DATALAKE UsaDatalake,
						URL_API_DATALAKE UrlApiDatalake,
						USR_DATALAKE UsrDatalake,
						PWD_DATALAKE PwdDatalake,
						DMN_DATALAKE DmnDatalake,
						URL_REGISTRA UrlRegistra,
						RESPTEC_CNPJ ResptecCnpj,
						RESPTEC_CONTATO ResptecContato,
						RESPTEC_EMAIL ResptecEmail,
						RESPTEC_FONE ResptecFone
					FROM GER_EMPRESA
						 WHERE EMPRESA = :empresa ";
			return DbContext.ObterLista<GerEmpresaModel>(query, new { empresa }, transaction);
		}

		public GerEmpresaModel ObterRegistroGerEmpresa(int empresa, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						EMPRESA Empresa,
						CODIGO_CNP CodigoCnp,
						NUMERO_FILIAIS NumeroFiliais,
						CHAVE_LIBERACAO ChaveLiberacao,
						IDIOMA Idioma,
						TIPOINT_NFE TipointNfe,
						INTEGRACAO_SAP IntegracaoSap,
						DIR_FOTO_VEI DirFotoVei,
						CHAVE_LICENCA ChaveLicenca,
						CANCELA_RESERVA_BANCO CancelaReservaBanco,
						ULTIMA_ATUALIZACAO_SESSAO UltimaAtualizacaoSessao,
						ULTIMA_EXECUCAO_AGENDA UltimaExecucaoAgenda,
						AVISAR_NOVA_VERSAO AvisarNovaVersao,
						INTERVALO_VERIFICACAO IntervaloVerificacao,
						USUARIOS_MENSAGEM UsuariosMensagem,
						ENDERECO_WEB EnderecoWeb,
						VERIFICA_CERTIFICADO VerificaCertificado,
						DTA_VERIF_CERTIFICADO DtaVerifCertificado,
						USA_DATALAKE UsaDatalake,
						URL_API_DATALAKE UrlApiDatalake,
						USR_DATALAKE UsrDatalake,
						PWD_DATALAKE PwdDatalake,
						DMN_DATALAKE DmnDatalake,
						URL_REGISTRA UrlRegistra,
						RESPTEC_CNPJ ResptecCnpj,
						RESPTEC_CONTATO ResptecContato,
						RESPTEC_EMAIL ResptecEmail,
						RESPTEC_FONE ResptecFone
                FROM GER_EMPRESA 
                WHERE 
                    EMPRESA = :empresa ";
			// Maps the single row whose EMPRESA matches onto GerEmpresaModel through the column
			// aliases.
			return DbContext.Obter<GerEmpresaModel>(query, new { empresa }, transaction);
		}

		/// <summary>
		/// Every column is bound by name from the model's properties, so each :Name must keep
		/// matching a GerEmpresaModel property.
		/// </summary>
		public string CriaRegistroGerEmpresa(GerEmpresaModel registro, IDbTransaction transaction = null)
		{
			var query = @"INSERT INTO GER_EMPRESA (
					EMPRESA,
					CODIGO_CNP,
					NUMERO_FILIAIS,
					CHAVE_LIBERACAO,
					IDIOMA,
					TIPOINT_NFE,
					INTEGRACAO_SAP,
					DIR_FOTO_VEI,
					CHAVE_LICENCA,
					CANCELA_RESERVA_BANCO,
					ULTIMA_ATUALIZACAO_SESSAO,
					ULTIMA_EXECUCAO_AGENDA,
					AVISAR_NOVA_VERSAO,
					INTERVALO_VERIFICACAO,
					USUARIOS_MENSAGEM,
					ENDERECO_WEB,
					VERIFICA_CERTIFICADO,
					DTA_VERIF_CERTIFICADO,
					USA_DATALAKE,
					URL_API_DATALAKE,
					USR_DATALAKE,
					PWD_DATALAKE,
					DMN_DATALAKE,
					URL_REGISTRA,
					RESPTEC_CNPJ,
					RESPTEC_CONTATO,
					RESPTEC_EMAIL,
					RESPTEC_FONE)
					VALUES (
					:Empresa,
					:CodigoCnp,
					:NumeroFiliais,
					:ChaveLiberacao,
					:Idioma,
					:TipointNfe,
					:IntegracaoSap,
					:DirFotoVei,
					:ChaveLicenca,
					:CancelaReservaBanco,
					:UltimaAtualizacaoSessao,
					:UltimaExecucaoAgenda,
					:AvisarNovaVersao,
					:IntervaloVerificacao,
					:UsuariosMensagem,
					:EnderecoWeb,
					:VerificaCertificado,
					:DtaVerifCertificado,
					:UsaDatalake,
					:UrlApiDatalake,
					:UsrDatalake,
					:PwdDatalake,
					:DmnDatalake,
					:UrlRegistra,
					:ResptecCnpj,
					:ResptecContato,
					:ResptecEmail,
					:ResptecFone)";

			// A count above zero yields the success message; zero yields the "nothing written"
			// message.
			if (DbContext.Execute(query, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
		}
		/// <summary>
		/// The SET list also assigns EMPRESA, so a row can be renumbered. The row to change is
		/// located by :OriginalEmpresa, which is bound from the parameter object built from both
		/// arguments.
		/// </summary>
		public string AlteraRegistroGerEmpresa(GerEmpresaModel registro, GerEmpresaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"UPDATE GER_EMPRESA SET 
						EMPRESA = :Empresa,
						CODIGO_CNP = :CodigoCnp,
						NUMERO_FILIAIS = :NumeroFiliais,
						CHAVE_LIBERACAO = :ChaveLiberacao,
						IDIOMA = :Idioma,
						TIPOINT_NFE = :TipointNfe,
						INTEGRACAO_SAP = :IntegracaoSap,
						DIR_FOTO_VEI = :DirFotoVei,
						CHAVE_LICENCA = :ChaveLicenca,
						CANCELA_RESERVA_BANCO = :CancelaReservaBanco,
						ULTIMA_ATUALIZACAO_SESSAO = :UltimaAtualizacaoSessao,
						ULTIMA_EXECUCAO_AGENDA = :UltimaExecucaoAgenda,
						AVISAR_NOVA_VERSAO = :AvisarNovaVersao,
						INTERVALO_VERIFICACAO = :IntervaloVerificacao,
						USUARIOS_MENSAGEM = :UsuariosMensagem,
						ENDERECO_WEB = :EnderecoWeb,
						VERIFICA_CERTIFICADO = :VerificaCertificado,
						DTA_VERIF_CERTIFICADO = :DtaVerifCertificado,
						USA_DATALAKE = :UsaDatalake,
						URL_API_DATALAKE = :UrlApiDatalake,
						USR_DATALAKE = :UsrDatalake,
						PWD_DATALAKE = :PwdDatalake,
						DMN_DATALAKE = :DmnDatalake,
						URL_REGISTRA = :UrlRegistra,
						RESPTEC_CNPJ = :ResptecCnpj,
						RESPTEC_CONTATO = :ResptecContato,
						RESPTEC_EMAIL = :ResptecEmail,
						RESPTEC_FONE = :ResptecFone
					WHERE
						EMPRESA = :OriginalEmpresa";

			// Any database failure is rethrown as BeltaroException with the full inner exception
			// text appended to the message.
			try
			{
				// GerEmpresaUpdateModel merges the new values with the identifier of the existing
				// row, so one object supplies both the SET and WHERE parameters.
				var updateParams = new GerEmpresaUpdateModel(registro, identificadorRegistro);
				if (DbContext.Execute(query, updateParams, transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (System.Exception e)
			{
				// Passes an empty second argument and null status code and source to the
				// exception.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'GER_EMPRESA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", statusCode: null, source: null);
			}
		}

		/// <summary>
		/// Deletes by key and reports how many rows went. For example, one matching row gives "1
		/// registro(s) excluído(s) com sucesso".
		/// </summary>
		public string ExcluiRegistroGerEmpresa(int Empresa, IDbTransaction transaction = null)
		{
			var query = @"DELETE FROM GER_EMPRESA WHERE EMPRESA = :Empresa";

			try
			{
				// A GerEmpresaModel with only Empresa filled serves as the parameter object for
				// :Empresa.
				var rowsAffected = DbContext.Execute(query, new GerEmpresaModel { Empresa = Empresa }, transaction);
				return rowsAffected > 0 ? $"{rowsAffected} registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
			}
			catch (System.Exception e)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'GER_EMPRESA'." + e.ToString());
			}
		}

		/// <summary>
		/// COALESCE turns a null column into 'N'. If no row exists, the scalar comes back null or
		/// empty and the method returns false. Only the exact string "S" returns true, so "s" gives
		/// false.
		/// </summary>
		public bool UsaIntegracaoSAP(int Empresa, IDbTransaction transaction = null)
		{
			var query = $@" Select COALESCE(INTEGRACAO_SAP, 'N') as IntegracaoSap 
                           from GER_EMPRESA 
                          where EMPRESA = :Empresa";
			var result = DbContext.ExecuteScalar<string>(query, new { Empresa }, transaction);
			return string.IsNullOrEmpty(result) ? false : (result == "S" ? true : false);
		}

		/// <summary>
		/// Each SELECT returns a constant code from the company 1 row, and UNION merges them,
		/// giving the rows C, L and M. If GER_EMPRESA has no EMPRESA = 1 row, the query returns
		/// nothing.
		/// </summary>
		public SelRegistro SelRegistroTipoModeloGSA(BuscaSelRegistro pFiltro, bool multiplaEscolha = false)
		{
			var query = @" SELECT 'C'
							FROM GER_EMPRESA
							WHERE EMPRESA = 1
							UNION
								SELECT 'L'
									FROM GER_EMPRESA
									WHERE EMPRESA = 1
							UNION
								SELECT 'M'
									FROM GER_EMPRESA
									WHERE EMPRESA = 1";


			SelRegistro selModelo = new SelRegistro
			{
				fChaveTipoString = false,
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fCaption = "Seleção Tipos de Modelos GSA",
				fMultiplaEscolha = multiplaEscolha,
				fCampoChave = "Tipo",
				Colunas = new string[] { "Tipo" },
				fCommandText = query,
				fSelecionados = pFiltro.Selecionados
			};
			// execute runs on the configured object before it is handed back to the caller.
			selModelo.execute();
			return selModelo;
		}

		/// <summary>
		/// Uses ObterScalar rather than ExecuteScalar, and returns whatever that call yields when
		/// no row matches.
		/// </summary>
		public string ObterEnderecoWeb(int pEmpresa, IDbTransaction transaction = null)
		{
			var query = $@"Select ENDERECO_WEB From GER_EMPRESA Where EMPRESA = :Empresa";
			var result = DbContext.ObterScalar<string>(query, new { Empresa = pEmpresa }, transaction);

			return result;
		}

		/// <summary>
		/// Offers three fixed interest types, N, U and C, each drawn from the caller's company row
		/// and combined with UNION. The company number is written into the SQL text rather than
		/// bound as a parameter.
		/// </summary>
		public SelRegistro SelRegistroTipoInteresse(SelRegistroTipoInteresseRequest filtro, bool multiplaEscolha = false)
		{
			SelRegistro selTipos = new SelRegistro
			{
				fChaveTipoString = false,
				fCampoChave = "Cód.",
				fCampoDescricao = "Descrição",
				fCaption = "Selecione os Tipos de Interesse",
				Colunas = new string[] { "Cód.", "Descrição" },
				fCommandText = $@" select 'N' Codigo, 'Novos Varejo' Descricao from GER_EMPRESA where EMPRESA = {filtro.Empresa}
								union select 'U' Codigo, 'Usados' Descricao from GER_EMPRESA where EMPRESA = {filtro.Empresa}
								union select 'C' Codigo, 'Vendas Corporativas' Descricao from GER_EMPRESA where EMPRESA = {filtro.Empresa}",

				fIndice = 0,
				fMultiplaEscolha = multiplaEscolha,
				fSelecionados = filtro.Selecionados
			};
			selTipos.execute();
			return selTipos;
		}
		public bool VerificaIntegraSap(int empresa, IDbTransaction transaction = null)
		{
			var query = "Select INTEGRACAO_SAP from GER_EMPRESA where EMPRESA = :empresa";
			// The column is read as a nullable char, so a null value or a missing row compares
			// unequal to 'S' and gives false.
			string integraSap = DbContext.ExecuteScalar<char?>(query, new { empresa }, transaction) == 'S' ? "S" : "N";
			return integraSap == "S";
		}
	}
}
