/*
 * Maintains the defect table OFI_DEFEITO per EMPRESA and writes a change-log entry after each
 * insert, update and delete. GetSelectString is the shared column list that maps columns onto
 * OfiMntDefeitoModel. Update and delete first read the current row with it, so the log can record
 * the prior state. Log calls use operation codes I, A and E, with the key formatted as
 * empresa-defeito. VerificaBanco and SelRegistroDefeito serve lookups: an existence check and a
 * pick-list component.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using Dapper;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Fabrica.Ford;
using System.Net.Http.Json;
using MelveLin.DTO.Models.Pecas;
using Microsoft.IdentityModel.Tokens;
using MelveLin.DTO.Models.Fabrica.RTPT;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Oficina.Modulo
{
	public class OfiMntDefeitoModulo : BaseModulo
	{
		/// <summary>
		/// One instance per module, used by the insert, update and delete methods to write their
		/// change-log entries.
		/// </summary>
		private readonly MelveLin.Geral.FuncoesGerais _funcoesGerais = new MelveLin.Geral.FuncoesGerais();

		public List<OfiMntDefeitoModel> GetOfiMntDefeito(int empresa)
		{
			string query = GetSelectString() + " where EMPRESA = :Empresa order by DEFEITO";
			return DbContext.ObterLista<OfiMntDefeitoModel>(query, new { Empresa = empresa });
		}

		/// <summary>
		/// The text ends with a space after OFI_DEFEITO so that callers can append a where clause
		/// directly.
		/// </summary>
		private static string GetSelectString()
		{
			return
			@"select 
                        EMPRESA as Empresa,
                        DEFEITO as Defeito,
                        DES_DEFEITO as DesDefeito,
                        COMPLEMENTO as Complemento,
                        TIPO_DEFEITO as TipoDefeito
                    from OFI_DEFEITO ";
		}

		public void PostOfiMntDefeito(OfiMntDefeitoModel model)
		{
			string sqlInsert = @"insert into OFI_DEFEITO 
                                    (EMPRESA, DEFEITO, DES_DEFEITO, COMPLEMENTO, TIPO_DEFEITO)
                                values
                                    (:Empresa, :Defeito, :DesDefeito, :Complemento, :TipoDefeito)";

			DbContext.Execute(sqlInsert, model);

			// For an insert there is no prior state, so the model is logged as both the old and
			// the new record.
			_funcoesGerais.GravaLogAlteracao(model.Empresa, (int)IntegraTelasLog.OFI_DEFEITOS, "I", "OFI_DEFEITO", $"{model.Empresa}-{model.Defeito}", model, model, null, null);
		}

		/// <summary>
		/// The defeito argument is the current key, and model.Defeito may differ from it. In that
		/// case the update renames the defect and rewrites the other columns in the same statement.
		/// </summary>
		public void PutOfiMntDefeito(OfiMntDefeitoModel model, string defeito)
		{
			var parametros = new
			{
				Empresa = model.Empresa,
				Defeito = model.Defeito,
				DesDefeito = model.DesDefeito,
				Complemento = model.Complemento,
				TipoDefeito = model.TipoDefeito,
				DefeitoOld = defeito
			};

			// Read before the update so the log holds the prior values. The lookup uses DefeitoOld
			// because the row still carries the old key at this point.
			OfiMntDefeitoModel registroAntigo = DbContext.Obter<OfiMntDefeitoModel>(GetSelectString() + " where EMPRESA = :Empresa and DEFEITO = :DefeitoOld", parametros);

			string sqlUpdate = @"update OFI_DEFEITO set
                                    DEFEITO = :Defeito,
                                    DES_DEFEITO = :DesDefeito,
                                    COMPLEMENTO = :Complemento,
                                    TIPO_DEFEITO = :TipoDefeito
                                 where
                                    EMPRESA = :Empresa and
                                    DEFEITO = :DefeitoOld";

			DbContext.Execute(sqlUpdate, parametros);

			// The log key uses the new code: for example, empresa 1 renaming defect X to Y logs
			// the key 1-Y.
			_funcoesGerais.GravaLogAlteracao(model.Empresa, (int)IntegraTelasLog.OFI_DEFEITOS, "A", "OFI_DEFEITO", $"{model.Empresa}-{model.Defeito}", registroAntigo, model, null, null);
		}

		public void DeleteOfiMntDefeito(int empresa, string defeito)
		{
			var parametros = new
			{
				Empresa = empresa,
				Defeito = defeito
			};

			// Captured before the delete. It is logged as both the old and the new state, since no
			// row remains afterwards.
			OfiMntDefeitoModel registroAntigo = DbContext.Obter<OfiMntDefeitoModel>(GetSelectString() + " where EMPRESA = :Empresa and DEFEITO = :Defeito", parametros);

			string sqlDelete = @"delete from OFI_DEFEITO 
                                where
                                    EMPRESA = :Empresa and
                                    DEFEITO = :Defeito";

			this.DbContext.Execute(sqlDelete, parametros);

			_funcoesGerais.GravaLogAlteracao(empresa, (int)IntegraTelasLog.OFI_DEFEITOS, "E", "OFI_DEFEITO", $"{empresa}-{defeito}", registroAntigo, registroAntigo, null, null);
		}

		public bool VerificaBanco(int empresa, string defeito)
		{
			var registro = new { Empresa = empresa, Defeito = defeito };
			// Delegates to the base class's existence check, passing the table name and a where
			// fragment whose placeholders are bound from the anonymous object.
			return base.ExisteRegistro("OFI_DEFEITO", "EMPRESA = :Empresa and DEFEITO = :Defeito", registro);
		}

		public SelRegistro SelRegistroDefeito(SelRegistroDefeitoRequestModel pFiltro, bool fMultiplaEscolha)
		{
			string commandText = $@" select 
                                DEFEITO as Defeito,
                                DES_DEFEITO as DesDefeito
                            from OFI_DEFEITO
                                  where EMPRESA = {pFiltro.Empresa}
                            order by DEFEITO";

			// The component is set up for string keys, with ';' between fields and ',' between
			// records, and pFiltro.Selecionados as the preselection. execute() is called before
			// returning, so the caller receives the component already run.
			var component = new SelRegistro
			{
				fChaveTipoString = true,
				fCampoChave = "Defeito",
				fCampoDescricao = "Descrição defeito",
				fSeparadorCampo = ";",
				fSeparadorRegistro = ",",
				fCommandText = commandText,
				Colunas = new string[] { "Defeito", "Descrição defeito" },
				fIndice = 0,
				fMultiplaEscolha = fMultiplaEscolha,
				fSelecionados = pFiltro.Selecionados
			};

			component.execute();
			return component;
		}
	}
}
