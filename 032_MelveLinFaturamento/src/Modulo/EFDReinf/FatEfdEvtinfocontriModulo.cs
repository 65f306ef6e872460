/*
 * Provides data access for the EFD_EVTINFOCONTRI table: listing every row, reading one by ID,
 * inserting, updating, deleting, and fetching the newest row for an inscription number with
 * developer-company data merged in. Each SQL method hands its optional transaction straight to
 * DbContext, so a caller can group several of these calls in one unit of work. Colon-prefixed SQL
 * parameters are bound from same-named properties of the object passed alongside the SQL, and
 * SELECT aliases map columns onto model properties, for example URL_ASSINC onto UrlAssinc. Update
 * and delete wrap any failure in a BeltaroException with status 412, while the reads and the
 * insert let exceptions propagate unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    public class FatEfdEvtinfocontriModulo : BaseModulo
    {
		public FatEfdEvtinfocontriModulo() : this(null)
		{
		}

        public FatEfdEvtinfocontriModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Returns every row with no filter or ordering, so row order is whatever the database
		/// yields; an empty anonymous object is passed because the query binds no parameters.
		/// </summary>
		public List<FatEfdEvtinfocontriModel> ObterListaEfdEvtinfocontri(IDbTransaction transaction = null)
		{
			// Each alias must match a property name on FatEfdEvtinfocontriModel, otherwise that
			// column is not mapped onto the result.
			var sql = @"SELECT 
						ID Id,
						TPAMB Tpamb,
						PROCEMI Procemi,
						VERPROC Verproc,
						TPINSC Tpinsc,
						NRINSC Nrinsc,
						INIVALID Inivalid,
						FIMVALID Fimvalid,
						CLASSTRIB Classtrib,
						INDESCRITURACAO Indescrituracao,
						INDDESONERACAO Inddesoneracao,
						INDACORDOISENMULTA Indacordoisenmulta,
						INDSITPJ Indsitpj,
						NMCTT Nmctt,
						CPFCTT Cpfctt,
						FONEFIXO Fonefixo,
						FONECEL Fonecel,
						EMAILCTT Emailctt,
						CNPJSOFTHOUSE Cnpjsofthouse,
						NMRAZAO Nmrazao,
						NMCONT Nmcont,
						TELEFONE Telefone,
						EMAIL Email,
						IDEEFR Ideefr,
						CNPJEFR Cnpjefr,
						URL Url,
						CERTIFICADO Certificado,
						SENHA Senha,
						VERSAO Versao,
						INIVALIDNOVA Inivalidnova,
						FIMVALIDNOVA Fimvalidnova,
						STATUS Status,
						INDUNIAO Induniao,
						DTOBITO Dtobito,
						DTTRANSFFINSLUCR Dttransffinslucr,
						URL_ASSINC UrlAssinc,
						VERSAO_ASSINC VersaoAssinc,
						VERPROC_ASSINC VerprocAssinc,
						CENTRALIZA_MATRIZ CentralizaMatriz
					FROM EFD_EVTINFOCONTRI";

			return DbContext.ObterLista<FatEfdEvtinfocontriModel>(sql, new { }, transaction);
		}

		/// <summary>
		/// The :Id placeholder is filled from the Id property of identificadorRegistro, so only
		/// that property of the argument matters here.
		/// </summary>
		public FatEfdEvtinfocontriModel ObterRegistroEfdEvtinfocontri(FatEfdEvtinfocontriBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						ID Id,
						TPAMB Tpamb,
						PROCEMI Procemi,
						VERPROC Verproc,
						TPINSC Tpinsc,
						NRINSC Nrinsc,
						INIVALID Inivalid,
						FIMVALID Fimvalid,
						CLASSTRIB Classtrib,
						INDESCRITURACAO Indescrituracao,
						INDDESONERACAO Inddesoneracao,
						INDACORDOISENMULTA Indacordoisenmulta,
						INDSITPJ Indsitpj,
						NMCTT Nmctt,
						CPFCTT Cpfctt,
						FONEFIXO Fonefixo,
						FONECEL Fonecel,
						EMAILCTT Emailctt,
						CNPJSOFTHOUSE Cnpjsofthouse,
						NMRAZAO Nmrazao,
						NMCONT Nmcont,
						TELEFONE Telefone,
						EMAIL Email,
						IDEEFR Ideefr,
						CNPJEFR Cnpjefr,
						URL Url,
						CERTIFICADO Certificado,
						SENHA Senha,
						VERSAO Versao,
						INIVALIDNOVA Inivalidnova,
						FIMVALIDNOVA Fimvalidnova,
						STATUS Status,
						INDUNIAO Induniao,
						DTOBITO Dtobito,
						DTTRANSFFINSLUCR Dttransffinslucr,
						URL_ASSINC UrlAssinc,
						VERSAO_ASSINC VersaoAssinc,
						VERPROC_ASSINC VerprocAssinc,
						CENTRALIZA_MATRIZ CentralizaMatriz
					FROM EFD_EVTINFOCONTRI 
					WHERE 
						ID = :Id";

			return DbContext.Obter<FatEfdEvtinfocontriModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// The ID is taken from the caller's model and is not generated here; the outcome is
		/// reported as a message string instead of a boolean.
		/// </summary>
		public string CriaRegistroEfdEvtinfocontri(FatEfdEvtinfocontriModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO EFD_EVTINFOCONTRI (
					ID,
					TPAMB,
					PROCEMI,
					VERPROC,
					TPINSC,
					NRINSC,
					INIVALID,
					FIMVALID,
					CLASSTRIB,
					INDESCRITURACAO,
					INDDESONERACAO,
					INDACORDOISENMULTA,
					INDSITPJ,
					NMCTT,
					CPFCTT,
					FONEFIXO,
					FONECEL,
					EMAILCTT,
					CNPJSOFTHOUSE,
					NMRAZAO,
					NMCONT,
					TELEFONE,
					EMAIL,
					IDEEFR,
					CNPJEFR,
					URL,
					CERTIFICADO,
					SENHA,
					VERSAO,
					INIVALIDNOVA,
					FIMVALIDNOVA,
					STATUS,
					INDUNIAO,
					DTOBITO,
					DTTRANSFFINSLUCR,
					URL_ASSINC,
					VERSAO_ASSINC,
					VERPROC_ASSINC,
					CENTRALIZA_MATRIZ)
					VALUES (
					:Id,
					:Tpamb,
					:Procemi,
					:Verproc,
					:Tpinsc,
					:Nrinsc,
					:Inivalid,
					:Fimvalid,
					:Classtrib,
					:Indescrituracao,
					:Inddesoneracao,
					:Indacordoisenmulta,
					:Indsitpj,
					:Nmctt,
					:Cpfctt,
					:Fonefixo,
					:Fonecel,
					:Emailctt,
					:Cnpjsofthouse,
					:Nmrazao,
					:Nmcont,
					:Telefone,
					:Email,
					:Ideefr,
					:Cnpjefr,
					:Url,
					:Certificado,
					:Senha,
					:Versao,
					:Inivalidnova,
					:Fimvalidnova,
					:Status,
					:Induniao,
					:Dtobito,
					:Dttransffinslucr,
					:UrlAssinc,
					:VersaoAssinc,
					:VerprocAssinc,
					:CentralizaMatriz)";

			// Execute yields the affected-row count, so any count above zero is reported as
			// success and zero falls through to the second message.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			 return "Registro gravado com sucesso";
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The SET list includes ID = :Id while the WHERE clause matches :OriginalId, so an update
		/// can change a row's key; for example an identifier of "5" with a registro Id of "7" moves
		/// the row from ID 5 to 7.
		/// </summary>
		public string AlteraRegistroEfdEvtinfocontri(FatEfdEvtinfocontriModel registro, FatEfdEvtinfocontriBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE EFD_EVTINFOCONTRI SET 
						ID = :Id,
						TPAMB = :Tpamb,
						PROCEMI = :Procemi,
						VERPROC = :Verproc,
						TPINSC = :Tpinsc,
						NRINSC = :Nrinsc,
						INIVALID = :Inivalid,
						FIMVALID = :Fimvalid,
						CLASSTRIB = :Classtrib,
						INDESCRITURACAO = :Indescrituracao,
						INDDESONERACAO = :Inddesoneracao,
						INDACORDOISENMULTA = :Indacordoisenmulta,
						INDSITPJ = :Indsitpj,
						NMCTT = :Nmctt,
						CPFCTT = :Cpfctt,
						FONEFIXO = :Fonefixo,
						FONECEL = :Fonecel,
						EMAILCTT = :Emailctt,
						CNPJSOFTHOUSE = :Cnpjsofthouse,
						NMRAZAO = :Nmrazao,
						NMCONT = :Nmcont,
						TELEFONE = :Telefone,
						EMAIL = :Email,
						IDEEFR = :Ideefr,
						CNPJEFR = :Cnpjefr,
						URL = :Url,
						CERTIFICADO = :Certificado,
						SENHA = :Senha,
						VERSAO = :Versao,
						INIVALIDNOVA = :Inivalidnova,
						FIMVALIDNOVA = :Fimvalidnova,
						STATUS = :Status,
						INDUNIAO = :Induniao,
						DTOBITO = :Dtobito,
						DTTRANSFFINSLUCR = :Dttransffinslucr,
						URL_ASSINC = :UrlAssinc,
						VERSAO_ASSINC = :VersaoAssinc,
						VERPROC_ASSINC = :VerprocAssinc,
						CENTRALIZA_MATRIZ = :CentralizaMatriz
					WHERE
						ID = :OriginalId";


			try
			{
				// The parameter object is built from both the new values and the identifier
				// because the statement binds :OriginalId alongside the ordinary column
				// placeholders.
				if (DbContext.Execute(sql, new FatEfdEvtinfocontriUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				return "Nenhum registro foi atualizado";
			}
			catch(Exception ex)
			{
				// Any failure is rethrown as BeltaroException with status 412, and the full inner
				// exception text is appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'EFD_EVTINFOCONTRI'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
			}
		}

		/// <summary>
		/// Deletes by key only; a zero count returns a message instead of throwing, so callers must
		/// inspect the text to detect a missing row.
		/// </summary>
		public string ExcluiRegistroEfdEvtinfocontri(string Id, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM EFD_EVTINFOCONTRI WHERE ID = :Id";

			try
			{
				// A model with only Id set serves as the parameter object, since :Id is the single
				// placeholder in the statement.
				var registrosExcluido = DbContext.Execute(sql, new FatEfdEvtinfocontriModel(){ Id = Id }, transaction);
				if (registrosExcluido > 0)
					return registrosExcluido + " registro(s) excluído(s) com sucesso";
				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'EFD_EVTINFOCONTRI'." + ex.ToString(), null, 412, "", null);
			}
		}

        /// <summary>
        /// Takes the row with the highest ID among those whose NRINSC equals cnpjRaiz, then
        /// overwrites its developer-related fields with data from the developer-company lookup;
        /// unlike the other methods it takes no transaction.
        /// </summary>
        public FatEfdEvtinfocontriModel ConsultarDadosDoContribuinteCnpjRaiz(string cnpjRaiz)
        {
            var sql = @"SELECT
							ID Id,
							TPAMB Tpamb,
							PROCEMI Procemi,
							VERPROC Verproc,
							TPINSC Tpinsc,
							NRINSC Nrinsc,
							INIVALID Inivalid,
							FIMVALID Fimvalid,
							CLASSTRIB Classtrib,
							INDESCRITURACAO Indescrituracao,
							INDDESONERACAO Inddesoneracao,
							INDACORDOISENMULTA Indacordoisenmulta,
							INDSITPJ Indsitpj,
							NMCTT Nmctt,
							CPFCTT Cpfctt,
							FONEFIXO Fonefixo,
							FONECEL Fonecel,
							EMAILCTT Emailctt,
							CNPJSOFTHOUSE Cnpjsofthouse,
							NMRAZAO Nmrazao,
							NMCONT Nmcont,
							TELEFONE Telefone,
							EMAIL Email,
							IDEEFR Ideefr,
							CNPJEFR Cnpjefr,
							URL Url,
							CERTIFICADO Certificado,
							SENHA Senha,
							VERSAO Versao,
							INIVALIDNOVA Inivalidnova,
							FIMVALIDNOVA Fimvalidnova,
							STATUS Status,
							INDUNIAO Induniao,
							DTOBITO Dtobito,
							DTTRANSFFINSLUCR Dttransffinslucr,
							URL_ASSINC UrlAssinc,
							VERSAO_ASSINC VersaoAssinc,
							VERPROC_ASSINC VerprocAssinc,
							CENTRALIZA_MATRIZ CentralizaMatriz
						FROM EFD_EVTINFOCONTRI ee
						WHERE ee.ID = (SELECT MAX(ee2.ID) FROM EFD_EVTINFOCONTRI ee2 WHERE ee2.NRINSC = :cnpjRaiz)";

            // The anonymous object's property name cnpjRaiz is what binds the :cnpjRaiz
            // placeholder in the subquery.
            var resultado = DbContext.Obter<FatEfdEvtinfocontriModel>(sql, new { cnpjRaiz });
            // With no matching row the method stops here, so the revenda and developer lookups run
            // only when a record exists.
            if (resultado == null)
                return null;

            // Empresa and Revenda for the lookup are derived from the stored NRINSC of the found
            // row rather than from the cnpjRaiz argument.
            var gerRevendaModulo = new GerRevendaModulo(resultado.Nrinsc, true);

			// Vigencia is the current time, so the developer data returned is the one in force at
			// the moment of the call, with Consolidado set to "S".
			var busca = new BuscaEmpresaDesenvolvedoraRequestModel()
			{
				Empresa = gerRevendaModulo.Empresa,
				Revenda = gerRevendaModulo.Revenda,
				Consolidado = "S",
				Vigencia = DateTime.Now
			};

			var refModulo = new GerEmpresaDesenvolvedoraModelo();
			var refModel = refModulo.RetornaEmpresaDesenvolvedora(busca);
			// These five assignments change only the returned object; nothing here writes them
			// back to EFD_EVTINFOCONTRI, so stored values for these columns stay as they were.
			resultado.Email = refModel.EmailDesenv;
			resultado.Cnpjsofthouse =  refModel.CnpjEmpresaDesenv;
			resultado.Nmcont = refModel.ResponsavelTecnicoDesenv;
			resultado.Telefone = refModel.TelefoneDesenv;
			resultado.Nmrazao = refModel.RazaoSocialDesenv;

            return resultado;
        }
    }
}
