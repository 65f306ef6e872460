/*
 * Handles the stored visit reports of a workshop service order: it reads them, filters them for a
 * list screen, inserts, updates, deletes and approves them, and mails them as a PDF. Writes check
 * a small set of required fields through reflection helpers, which turn blank properties into a
 * quoted, readable list for an error message. The list search builds its WHERE clause from the
 * filter model and then serializes that same, already-adjusted model into the query parameters, so
 * the clause must be built before the parameters. Mailing takes each selected report through
 * loading, address choice, field validation and PDF generation, then records the send date; a 1900
 * sentinel date marks a failed send, and the list filter treats that as not sent. Each insert,
 * update, delete and approval that changes a row is logged with its old and new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.Geral;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using Microsoft.IdentityModel.Tokens;
using MelveLin.DTO.Models.Geral;
using MimeKit;
using QRCoder;
using System.ComponentModel.DataAnnotations;
using RestSharp.Extensions;
using Newtonsoft.Json;
using System.Reflection;
using System.Text.RegularExpressions;

namespace MelveLin.Oficina.Modulo
{
	/// <summary>
	/// Data access and rules for OFI_RELATORIO_VISITA rows, keyed by EMPRESA, REVENDA and
	/// NRO_RELATORIO. Most queries bind colon-prefixed parameters by property name from the object
	/// passed in.
	/// </summary>
	public class OfiRelatorioVisitaModulo : BaseModulo
	{
		public OfiRelatorioVisitaModulo() : this(null)
		{

		}

		/// <summary>
		/// Loose address check used by SelecionaEmail. From the start it needs letters, digits,
		/// dots, hyphens or underscores, then an @, then any text up to a later dot. Nothing is
		/// required after that dot, so "a@b." matches. The one-second timeout makes a slow match
		/// throw instead of hanging.
		/// </summary>
		private readonly Regex rgEmail = new Regex(@"^[a-z\d\.\-_]*[@].*[\.]", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));

		/// <summary>
		/// Maps model property names to the on-screen labels used in validation messages. A
		/// property missing from this map is reported by its raw name.
		/// </summary>
		private readonly Dictionary<string, string> dicCampos = new Dictionary<string, string>
		{
			{ "NroOs", "Nro. O.S." },
			{ "Chassi", "Série da Máquina" },
			{ "LocalInspecao", "Local de Inspeção" },
			{ "Municipio", "Cidade" },
			{ "ContatoCliente", "Contato do Cliente" },
			{ "Kilometragem", "Horímetro da Máquina" },
			{ "Mecanico", "Mecânico" },
			{ "Cliente", "Cliente" }
		};

		public OfiRelatorioVisitaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{

		}

		/// <summary>
		/// Wraps the label, or the property name when no label exists, in double quotes. For
		/// example, Kilometragem gives "Horímetro da Máquina" with the quotes included.
		/// </summary>
		public string NomeCampo(PropertyInfo prop)
		{
			if (dicCampos.TryGetValue(prop.Name, out string campo))
				return $"\"{campo}\"";
			else
				return $"\"{prop.Name}\"";
		}

		/// <summary>
		/// Reflects over every public property of the given object, usually an anonymous type built
		/// by the caller, and collects a label for each property that counts as blank. Property
		/// names must match dicCampos keys to get a readable label.
		/// </summary>
		public List<string> CamposEmBranco(object consulta)
		{
			var campos = new List<string>();

			var tipos = new[] { typeof(int), typeof(decimal) };

			foreach (PropertyInfo prop in consulta.GetType().GetProperties())
			{
				var v = prop.GetValue(consulta, null);
				// Properties typed exactly int or decimal count as blank at zero or below; for
				// example, Cliente = 0 is reported. Every other type, including a nullable int,
				// goes to the string test. There Convert.ToString turns null into an empty string,
				// so null values are reported as blank.
				if (tipos.Contains(prop.PropertyType))
				{
					if (Convert.ToDecimal(v) <= 0.0M)
						campos.Add(NomeCampo(prop));
				}
				else if (Convert.ToString(v).IsNullOrEmpty())
				{
					campos.Add(NomeCampo(prop));
				}
			}

			return campos;
		}

		/// <summary>
		/// Joins the labels with ", " and turns only the last separator into " e "; for example,
		/// ["A", "B", "C"] becomes "A, B e C". A single label comes back unchanged, and an empty
		/// list gives an empty string.
		/// </summary>
		public string FormataMsgCampos(List<string> campos)
		{
			// The lookahead accepts a ", " only when no other comma follows it, which selects the
			// final separator.
			var regex = new Regex(@"(, )(?=[^,]*$)", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
			return regex.Replace(string.Join(", ", campos.ToArray()), " e ");
		}

		/// <summary>
		/// Lists the visit reports linked to one service order; several reports can share an
		/// NRO_OS, which is why a list is returned. MUNICIPIO comes back under the alias Cidade
		/// here, unlike the Municipio alias used by the full-record query.
		/// </summary>
		public List<OfiRelatorioVisitaModel> ObterOrdemServicoManutencaoRelatorioVisita(int Empresa, int Revenda, int NroOS)
		{
			string SQLCommand = $@"Select Empresa,
	                                  Revenda,
	                                  NRO_RELATORIO NroRelatorio,
	                                  DTA_EMISSAO DtaEmissao,
	                                  CLIENTE Cliente,
	                                  NRO_OS NroOs,
	                                  MUNICIPIO Cidade,
	                                  MECANICO Mecanico,
	                                  DTA_APROVACAO DtaAprovacao,
	                                  USU_APROVACAO UsuAprovacao,
	                                  DTA_ENVIO DtaEnvio
                               from OFI_RELATORIO_VISITA where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOS ";

			return DbContext.ObterLista<OfiRelatorioVisitaModel>(SQLCommand, new { Empresa, Revenda, NroOS });
		}

		/// <summary>
		/// Loads one full row by its key, reading the Empresa, Revenda and NroRelatorio parameters
		/// from the matching properties of identificadorRegistro. Updates and approvals use this
		/// row as the before-image for the change log.
		/// </summary>
		public OfiRelatorioVisitaCrudModel ObterRegistroOfiRelatorioVisitaCrud(OfiRelatorioVisitaBaseModel identificadorRegistro)
		{
			string sqlCommand = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_RELATORIO NroRelatorio,
						NRO_OS NroOs,
						DTA_EMISSAO DtaEmissao,
						CHASSI Chassi,
						CLIENTE Cliente,
						MECANICO Mecanico,
						KILOMETRAGEM Kilometragem,
						LOCAL_INSPECAO LocalInspecao,
						DES_DEFEITOS DesDefeitos,
						DES_SERVICOS DesServicos,
						DTA_INICIO DtaInicio,
						DTA_TERMINO DtaTermino,
						HORA_PLANEJADA HoraPlanejada,
						HORA_TRABALHADA HoraTrabalhada,
						HORA_DESLOCAMENTO HoraDeslocamento,
						KM_INICIAL KmInicial,
						KM_FINAL KmFinal,
						DISTANCIA Distancia,
						APR_CLIENTE AprCliente,
						MUNICIPIO Municipio,
						CONTATO_CLIENTE ContatoCliente,
						MARCA_MOTOR MarcaMotor,
						MODELO_MOTOR ModeloMotor,
						SERIE_MOTOR SerieMotor,
						KM_MOTOR KmMotor,
						DTA_APROVACAO DtaAprovacao,
						USU_APROVACAO UsuAprovacao,
						DES_PENDENCIA DesPendencia,
						DTA_ENVIO DtaEnvio,
						DTA_RECEBIMENTO DtaRecebimento,
						RETIRADA_LEITURA_MATRIS RetiradaLeituraMatris,
						OBS_LEITURA_MATRIS ObsLeituraMatris,
						INTERPRETADO_LEITURA_MATRIS InterpretadoLeituraMatris,
						DETALHE_LEITURA_MATRIS DetalheLeituraMatris,
						ENVIA_LEITURA_MATRIS_CLIENTE EnviaLeituraMatrisCliente,
						OBS_ENVIO_LEITURA ObsEnvioLeitura,
						ANALISE_OLEO AnaliseOleo,
						DETALHE_ANALISE_OLEO DetalheAnaliseOleo
					FROM OFI_RELATORIO_VISITA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_RELATORIO = :NroRelatorio";

			return DbContext.Obter<OfiRelatorioVisitaCrudModel>(sqlCommand, identificadorRegistro);
		}

		/// <summary>
		/// Counts the properties that hold a non-null value and leaves out any property marked
		/// [Required], so mandatory fields alone never count as a filter.
		/// ObterListaOfiRelatorioVisitaModel uses a count of zero to reject a search with no
		/// optional filter set.
		/// </summary>
		public int ContaPopulados(object obj)
		{
			var consulta = from prop in obj.GetType().GetProperties()
						   where prop.GetAttribute<RequiredAttribute>() == null
						   select prop.GetValue(obj, null) into v
						   where v != null
						   select v;
			return consulta.Count();
		}

		/// <summary>
		/// Builds the WHERE clause for the list query one line at a time. It also rewrites the
		/// mechanic list and the date bounds on RelParams in place, and the caller relies on that
		/// because it binds the parameters from RelParams afterwards.
		/// </summary>
		public string MontaWhere(OfiRelatorioVisitaCompletaParamModel RelParams)
		{
			// The empty first entry makes the joined text start with a line break, so it can be
			// appended straight after the last line of the FROM clause.
			var linhasWhere = new List<string>{"",
				@"WHERE   VIS.EMPRESA = :Empresa
                AND     VIS.REVENDA = :Revenda"
			};

			// SemVinculoOS takes priority. When it is set, only reports without a service order
			// (NRO_OS null or 0) are selected, and NroOS is ignored even if it is filled.
			if (RelParams.SemVinculoOS.GetValueOrDefault(false))
			{
				linhasWhere.Add("    AND     COALESCE(VIS.NRO_OS, 0) = 0");
			}
			else if (RelParams.NroOS.GetValueOrDefault() > 0)
			{
				linhasWhere.Add("    AND     VIS.NRO_OS = :NroOS");
			}

			// For the report number and client, zero or null means no filter.
			if (RelParams.NroRelatorio.GetValueOrDefault() > 0)
			{
				linhasWhere.Add("    AND     VIS.NRO_RELATORIO =:NroRelatorio");
			}

			if (RelParams.Cliente.GetValueOrDefault() > 0)
			{
				linhasWhere.Add("    AND     VIS.CLIENTE =:Cliente");
			}

			if (!string.IsNullOrEmpty(RelParams.Mecanico))
			{
				// Keeps only digits and commas, so "12, 7a" becomes "12,7". If nothing remains, as
				// with "abc", no mechanic condition is added at all.
				RelParams.Mecanico = Regex.Replace(RelParams.Mecanico, @"[^\d,]*", "", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));

				if (!RelParams.Mecanico.IsNullOrEmpty())
				{
					linhasWhere.Add($"    AND     VIS.MECANICO IN ({CNPUtils.RetornaFiltroStringParaIn(RelParams.Mecanico, ',')})");
				}
			}

			// A date range applies only when both ends are given; a lone start or end date is
			// ignored.
			if (RelParams.DtaEmissaoIni != null)
			{
				if (RelParams.DtaEmissaoFim != null)
				{
					// The start is cut to midnight and the end moved to the last second of the
					// final day, so the whole final day is included.
					RelParams.DtaEmissaoIni = RelParams.DtaEmissaoIni.Value.Date;
					RelParams.DtaEmissaoFim = (RelParams.DtaEmissaoFim.Value.Date.AddDays(1).AddSeconds(-1));
					linhasWhere.Add(@"    AND     VIS.DTA_EMISSAO BETWEEN :DtaEmissaoIni AND :DtaEmissaoFim");
				}
			}

			if (RelParams.DtaOsIni != null)
			{
				if (RelParams.DtaOsFim != null)
				{
					// Uses the same whole-day widening as the emission dates, but tests the range
					// against the service order's own emission date through EXISTS. While this
					// filter is active, reports with no matching service order row are excluded.
					RelParams.DtaOsIni = (RelParams.DtaOsIni.Value.Date);
					RelParams.DtaOsFim = (RelParams.DtaOsFim.Value.Date.AddDays(1).AddSeconds(-1));
					linhasWhere.Add(@"    AND     EXISTS(  SELECT  OFS.NRO_OS
                                                    FROM    OFI_ORDEM_SERVICO OFS
                                                    WHERE   OFS.EMPRESA = VIS.EMPRESA
                                                    AND     OFS.REVENDA = VIS.REVENDA
                                                    AND     OFS.NRO_OS = VIS.NRO_OS
                                                    AND     OFS.DTA_EMISSAO BETWEEN :DtaOsIni AND :DtaOsFim)");
				}
			}

			// A value of 1 keeps approved reports (an approving user is recorded) and 2 keeps
			// unapproved ones; any other value adds no condition.
			switch (RelParams.SitAprovacao)
			{
				case 1:
					linhasWhere.Add(@"    AND     VIS.USU_APROVACAO IS NOT NULL");
					break;
				case 2:
					linhasWhere.Add(@"    AND     VIS.USU_APROVACAO IS NULL");
					break;
			}

			// :DtNull is the 1900 sentinel added by the caller, and COALESCE maps a null send date
			// to it. So 2 (not sent) matches both never-sent reports and those whose send failed,
			// where EnviaEmail stored the sentinel. Value 1 needs a real, later date.
			switch (RelParams.SitEnvioEmail)
			{
				case 1:
					linhasWhere.Add(@"    AND     COALESCE(VIS.DTA_ENVIO, :DtNull) > :DtNull");
					break;
				case 2:
					linhasWhere.Add(@"    AND     COALESCE(VIS.DTA_ENVIO, :DtNull) = :DtNull");
					break;
			}

			// Lines are joined with CRLF. A filter with no optional field produces just the
			// leading line break plus the two base conditions.
			return string.Join("\r\n", linhasWhere.ToArray());
		}

		/// <summary>
		/// Runs the report search for the list screen. It rejects a filter with no optional field
		/// filled, appends the generated WHERE clause, binds the parameters and throws when nothing
		/// matches, so a returned list is never empty.
		/// </summary>
		public List<OfiRelatorioVisitaCompletaModel> ObterListaOfiRelatorioVisitaModel(OfiRelatorioVisitaCompletaParamModel RelParams)
		{
			if (ContaPopulados(RelParams) == 0)
				throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");

			// Every join is LEFT, so a report still appears with null columns when its client,
			// approver, machine record, mechanic, brand or service order is missing. Enviar is a
			// constant 'T'. Modelo comes from the machine record when present, otherwise from the
			// service order's attendance row. The machine record is joined on chassi alone, so
			// each OFI_FICHA_SEGUIMENTO row with that chassi yields its own result row.
			string sqlCommand = @"SELECT  CL.NOME NomeCli,
                                       CL.E_MAIL_CASA EMailCasa,
                                       CL.E_MAIL_TRABALHO EMailTrabalho,
                                       CAST('T' AS CHAR(1)) Enviar,
                                       USR.NOME NomeUserAprov,
                                       COALESCE(OFS.MODELO, ATE.MODELO) Modelo,
                                       OFS.NUMERO_SERIE NumeroSerie,
                                       VF.MARCA Marca,
                                       MEC.NOME NomeMecanico,
                                       GM.NOME_MARCA NomeMarca,
                                       VIS.EMPRESA Empresa,
                                       VIS.REVENDA Revenda,
                                       VIS.NRO_RELATORIO NroRelatorio,
                                       VIS.NRO_OS NroOs,
                                       VIS.DTA_EMISSAO DtaEmissao,
                                       VIS.CHASSI Chassi,
                                       VIS.CLIENTE Cliente,
                                       VIS.MECANICO Mecanico,
                                       VIS.KILOMETRAGEM Kilometragem,
                                       VIS.LOCAL_INSPECAO LocalInspecao,
                                       VIS.DES_DEFEITOS DesDefeitos,
                                       VIS.DES_SERVICOS DesServicos,
                                       VIS.DTA_INICIO DtaInicio,
                                       VIS.DTA_TERMINO DtaTermino,
                                       VIS.HORA_PLANEJADA HoraPlanejada,
                                       VIS.HORA_TRABALHADA HoraTrabalhada,
                                       VIS.HORA_DESLOCAMENTO HoraDeslocamento,
                                       VIS.KM_INICIAL KmInicial,
                                       VIS.KM_FINAL KmFinal,
                                       VIS.DISTANCIA Distancia,
                                       VIS.APR_CLIENTE AprCliente,
                                       VIS.MUNICIPIO Municipio,
                                       VIS.CONTATO_CLIENTE ContatoCliente,
                                       VIS.MARCA_MOTOR MarcaMotor,
                                       VIS.MODELO_MOTOR ModeloMotor,
                                       VIS.SERIE_MOTOR SerieMotor,
                                       VIS.KM_MOTOR KmMotor,
                                       VIS.DTA_APROVACAO DtaAprovacao,
                                       VIS.USU_APROVACAO UsuAprovacao,
                                       VIS.DES_PENDENCIA DesPendencia,
                                       VIS.DTA_ENVIO DtaEnvio,
                                       VIS.DTA_RECEBIMENTO DtaRecebimento,
                                       VIS.RETIRADA_LEITURA_MATRIS RetiradaLeituraMatris,
                                       VIS.OBS_LEITURA_MATRIS ObsLeituraMatris,
                                       VIS.INTERPRETADO_LEITURA_MATRIS InterpretadoLeituraMatris,
                                       VIS.DETALHE_LEITURA_MATRIS DetalheLeituraMatris,
                                       VIS.ENVIA_LEITURA_MATRIS_CLIENTE EnviaLeituraMatrisCliente,
                                       VIS.OBS_ENVIO_LEITURA ObsEnvioLeitura,
                                       VIS.ANALISE_OLEO AnaliseOleo,
                                       VIS.DETALHE_ANALISE_OLEO DetalheAnaliseOleo
                               FROM    OFI_RELATORIO_VISITA VIS
                               LEFT    JOIN FAT_CLIENTE CL
                               ON      CL.CLIENTE = VIS.CLIENTE
                               LEFT    JOIN GER_USUARIO USR
                               ON      USR.USUARIO = VIS.USU_APROVACAO
                               LEFT    JOIN OFI_FICHA_SEGUIMENTO OFS
                               ON      OFS.CHASSI = VIS.CHASSI
                               LEFT    JOIN VEI_MODELO VMF
                               ON      VMF.EMPRESA = OFS.EMPRESA
                               AND     VMF.MODELO = OFS.MODELO
                               LEFT    JOIN VEI_FAMILIA VF
                               ON      VF.EMPRESA = VMF.EMPRESA
                               AND     VF.FAMILIA = VMF.FAMILIA
                               LEFT    JOIN OFI_MECANICO MEC                               
                               ON      MEC.EMPRESA = VIS.EMPRESA
                               AND     MEC.REVENDA = VIS.REVENDA
                               AND     MEC.MECANICO = VIS.MECANICO
                               LEFT    JOIN GER_MARCA GM
                               ON      GM.MARCA = VF.MARCA
                               LEFT    JOIN OFI_ORDEM_SERVICO OS
                               ON      OS.EMPRESA = VIS.EMPRESA
                               AND     OS.REVENDA = VIS.REVENDA
                               AND     OS.NRO_OS = VIS.NRO_OS
                               LEFT    JOIN OFI_ATENDIMENTO ATE
                               ON      ATE.EMPRESA = OS.EMPRESA
                               AND     ATE.REVENDA = OS.REVENDA
                               AND     ATE.CONTATO = OS.CONTATO";

			// Must run before the serialization below. MontaWhere rewrites the mechanic list and
			// the date bounds on RelParams, and those rewritten values are the ones that get
			// bound.
			sqlCommand += MontaWhere(RelParams);

			// Round-tripping through JSON gives a dictionary-backed object holding every RelParams
			// property. The DtNull sentinel used by the send-status filter can then be added to it
			// as an extra parameter.
			dynamic vParametros = JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(JsonConvert.SerializeObject(RelParams));
			((IDictionary<String, Object>)vParametros)["DtNull"] = "01/01/1900".ToDateTime();

			List<OfiRelatorioVisitaCompletaModel> consulta = DbContext.ObterLista<OfiRelatorioVisitaCompletaModel>(sqlCommand, vParametros);

			if (!consulta.Any())
			{
				throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
			}

			return consulta;
		}

		/// <summary>
		/// Fills the defaults for a new report form: the current time as emission date, a report
		/// number prefixed by the user id, and the mechanic tied to the user.
		/// </summary>
		public CamposDefaultRelatorioVisitaModel CamposDefaultRelatorioVisita(InputVisitaRelRequestModel request)
		{
			FuncoesGerais funcoes = new();

			string vUsuario = request.Usuario.ToString();
			string vNemRelatorio = funcoes.BuscaProximoNumero(request.Empresa, request.Revenda,
						"OFI_RELATORIO_VISITA", "NRO_RELATORIO", 1, "", 0).ToString();

			// Finds the mechanic whose USUARIO matches the requesting user in this company and
			// branch; the parameters are bound from the properties of request.
			var mecanico = DbContext.ExecuteScalar<int>(@"SELECT  MECANICO
                                                             FROM    OFI_MECANICO
                                                             WHERE   EMPRESA = :Empresa
                                                             AND     REVENDA = :Revenda
                                                             AND     USUARIO = :Usuario", request);

			// The report number is the user id followed by the next sequence number, zero-padded
			// to make nine characters in all. For example, user 15 and number 42 give "15" +
			// "0000042" = "150000042". A longer number is not cut. A user id over nine digits
			// makes the pad width negative, and PadLeft then throws.
			var result = new CamposDefaultRelatorioVisitaModel
			{
				DtaEmissao = DateTime.Now,
				NroRelatorio = vUsuario + vNemRelatorio.PadLeft(9 - vUsuario.Length, '0'),
				Mecanico = mecanico
			};

			return result;
		}

		/// <summary>
		/// Writes one change-log entry through FuncoesGerais, keyed as
		/// "Empresa-Revenda-NroRelatorio" from the current object. In this class tipo is "I" for
		/// insert, "A" for update or approval and "E" for delete.
		/// </summary>
		public static void GravaLogRelVisita(OfiRelatorioVisitaCrudModel objAnterior, OfiRelatorioVisitaCrudModel objAtual, string tipo)
		{
			var funLog = new FuncoesGerais();

			funLog.GravaLogAlteracao(objAtual.Empresa, objAtual.Revenda, tipo, "OFI_RELATORIO_VISITA",
						$"{objAtual.Empresa}-{objAtual.Revenda}-{objAtual.NroRelatorio}", objAnterior, objAtual);
		}

		/// <summary>
		/// Only Cliente and Kilometragem are required to save. The anonymous object keeps their
		/// property names so the error shows their screen labels; with both blank the message lists
		/// "Cliente" e "Horímetro da Máquina".
		/// </summary>
		public void ValidaCamposGravacao(OfiRelatorioVisitaCrudModel registro)
		{

			var camposSemPreenchimento = CamposEmBranco(
						new
						{
							registro.Cliente,
							registro.Kilometragem,
						});

			if (camposSemPreenchimento.IsAny())
				throw new BeltaroException($"[Erro 2385] É necessário preencher o(s) campo(s) {FormataMsgCampos(camposSemPreenchimento)}.");
		}

		/// <summary>
		/// Validates, inserts every column from the properties of registro, and logs the insert
		/// with an empty model as the previous state. A validation failure throws before any SQL
		/// runs. The optional transaction is passed through but not committed here.
		/// </summary>
		public string CriaRegistroOfiRelatorioVisita(OfiRelatorioVisitaCrudModel registro, IDbTransaction transaction = null)
		{
			ValidaCamposGravacao(registro);

			var sqlCommand = $@"INSERT INTO OFI_RELATORIO_VISITA (
					EMPRESA,
					REVENDA,
					NRO_RELATORIO,
					NRO_OS,
					DTA_EMISSAO,
					CHASSI,
					CLIENTE,
					MECANICO,
					KILOMETRAGEM,
					LOCAL_INSPECAO,
					DES_DEFEITOS,
					DES_SERVICOS,
					DTA_INICIO,
					DTA_TERMINO,
					HORA_PLANEJADA,
					HORA_TRABALHADA,
					HORA_DESLOCAMENTO,
					KM_INICIAL,
					KM_FINAL,
					DISTANCIA,
					APR_CLIENTE,
					MUNICIPIO,
					CONTATO_CLIENTE,
					MARCA_MOTOR,
					MODELO_MOTOR,
					SERIE_MOTOR,
					KM_MOTOR,
					DTA_APROVACAO,
					USU_APROVACAO,
					DES_PENDENCIA,
					DTA_ENVIO,
					DTA_RECEBIMENTO,
					RETIRADA_LEITURA_MATRIS,
					OBS_LEITURA_MATRIS,
					INTERPRETADO_LEITURA_MATRIS,
					DETALHE_LEITURA_MATRIS,
					ENVIA_LEITURA_MATRIS_CLIENTE,
					OBS_ENVIO_LEITURA,
					ANALISE_OLEO,
					DETALHE_ANALISE_OLEO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroRelatorio,
					:NroOs,
					:DtaEmissao,
					:Chassi,
					:Cliente,
					:Mecanico,
					:Kilometragem,
					:LocalInspecao,
					:DesDefeitos,
					:DesServicos,
					:DtaInicio,
					:DtaTermino,
					:HoraPlanejada,
					:HoraTrabalhada,
					:HoraDeslocamento,
					:KmInicial,
					:KmFinal,
					:Distancia,
					:AprCliente,
					:Municipio,
					:ContatoCliente,
					:MarcaMotor,
					:ModeloMotor,
					:SerieMotor,
					:KmMotor,
					:DtaAprovacao,
					:UsuAprovacao,
					:DesPendencia,
					:DtaEnvio,
					:DtaRecebimento,
					:RetiradaLeituraMatris,
					:ObsLeituraMatris,
					:InterpretadoLeituraMatris,
					:DetalheLeituraMatris,
					:EnviaLeituraMatrisCliente,
					:ObsEnvioLeitura,
					:AnaliseOleo,
					:DetalheAnaliseOleo)";

			int AffectedRows = DbContext.Execute(sqlCommand, registro, transaction);

			// Logging happens only when the insert reports a changed row.
			if (AffectedRows > 0)
			{
				GravaLogRelVisita(new OfiRelatorioVisitaCrudModel(), registro, "I");
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Validation runs outside the try block, so its message reaches the caller unwrapped.
		/// Everything after it is wrapped in one BeltaroException with the original exception text
		/// appended.
		/// </summary>
		public string AlteraRegistroOfiRelatorioVisita(OfiRelatorioVisitaCrudModel registro, OfiRelatorioVisitaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			ValidaCamposGravacao(registro);

			// The SET list also rewrites the key columns, while the WHERE uses the Original*
			// parameters, so a report can be moved to a new key. OfiRelatorioVisitaUpdateModel is
			// built from both registro and identificadorRegistro to supply both sets of values.
			var sqlCmd = $@"UPDATE OFI_RELATORIO_VISITA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_RELATORIO = :NroRelatorio,
						NRO_OS = :NroOs,
						DTA_EMISSAO = :DtaEmissao,
						CHASSI = :Chassi,
						CLIENTE = :Cliente,
						MECANICO = :Mecanico,
						KILOMETRAGEM = :Kilometragem,
						LOCAL_INSPECAO = :LocalInspecao,
						DES_DEFEITOS = :DesDefeitos,
						DES_SERVICOS = :DesServicos,
						DTA_INICIO = :DtaInicio,
						DTA_TERMINO = :DtaTermino,
						HORA_PLANEJADA = :HoraPlanejada,
						HORA_TRABALHADA = :HoraTrabalhada,
						HORA_DESLOCAMENTO = :HoraDeslocamento,
						KM_INICIAL = :KmInicial,
						KM_FINAL = :KmFinal,
						DISTANCIA = :Distancia,
						APR_CLIENTE = :AprCliente,
						MUNICIPIO = :Municipio,
						CONTATO_CLIENTE = :ContatoCliente,
						MARCA_MOTOR = :MarcaMotor,
						MODELO_MOTOR = :ModeloMotor,
						SERIE_MOTOR = :SerieMotor,
						KM_MOTOR = :KmMotor,
						DTA_APROVACAO = :DtaAprovacao,
						USU_APROVACAO = :UsuAprovacao,
						DES_PENDENCIA = :DesPendencia,
						DTA_ENVIO = :DtaEnvio,
						DTA_RECEBIMENTO = :DtaRecebimento,
						RETIRADA_LEITURA_MATRIS = :RetiradaLeituraMatris,
						OBS_LEITURA_MATRIS = :ObsLeituraMatris,
						INTERPRETADO_LEITURA_MATRIS = :InterpretadoLeituraMatris,
						DETALHE_LEITURA_MATRIS = :DetalheLeituraMatris,
						ENVIA_LEITURA_MATRIS_CLIENTE = :EnviaLeituraMatrisCliente,
						OBS_ENVIO_LEITURA = :ObsEnvioLeitura,
						ANALISE_OLEO = :AnaliseOleo,
						DETALHE_ANALISE_OLEO = :DetalheAnaliseOleo
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_RELATORIO = :OriginalNroRelatorio";

			try
			{

				// Read before the update so the log gets the true previous state.
				var registroAntigo = ObterRegistroOfiRelatorioVisitaCrud(identificadorRegistro);

				int AffectedRows = DbContext.Execute(sqlCmd, new OfiRelatorioVisitaUpdateModel(registro, identificadorRegistro), transaction);

				if (AffectedRows > 0)
				{
					GravaLogRelVisita(registroAntigo, registro, "A");
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception eexp)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_RELATORIO_VISITA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + eexp.ToString());
			}
		}

		/// <summary>
		/// Deletes a report after removing its symptom, applied-part and part-request rows. When no
		/// transaction is passed in, one is started here. It is committed only when the report row
		/// was deleted, rolled back on any exception, and disposed in every case, including one
		/// supplied by the caller.
		/// </summary>
		public string ExcluiRegistroOfiRelatorioVisita(OfiRelatorioVisitaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sqlCmd = $@"DELETE FROM OFI_RELATORIO_VISITA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_RELATORIO = :NroRelatorio";

			transaction ??= DbContext.BeginTrasaction();

			try
			{
				// A key-only model, used both as the delete parameters and as both sides of the
				// log entry.
				var ttClassCC = new OfiRelatorioVisitaCrudModel
				{
					Empresa = identificadorRegistro.Empresa,
					Revenda = identificadorRegistro.Revenda,
					NroRelatorio = identificadorRegistro.NroRelatorio
				};

				// Exclui registros das tabelas herdadas
				var OfiRelatorioVisitaSintomaModulo = new OfiRelatorioVisitaSintomaModulo(null);
				OfiRelatorioVisitaSintomaModulo.ExcluiRegistroOfiRelatorioVisitaSintoma(ttClassCC.Empresa, ttClassCC.Revenda, ttClassCC.NroRelatorio);

				// Exclui registros das tabelas herdadas
				var OfiRelPecaAplicadaModulo = new OfiRelPecaAplicadaModulo(null);
				OfiRelPecaAplicadaModulo.ExcluiRegistroOfiRelPecaAplicada(ttClassCC.Empresa, ttClassCC.Revenda, ttClassCC.NroRelatorio);

				// Exclui registros das tabelas herdadas
				var OfiRelPecaSolicitarModulo = new OfiRelPecaSolicitarModulo(null);
				OfiRelPecaSolicitarModulo.ExcluiRegistroOfiRelPecaSolicitar(ttClassCC.Empresa, ttClassCC.Revenda, ttClassCC.NroRelatorio);

				var AffectedRows = DbContext.Execute(sqlCmd, ttClassCC, transaction);

				if (AffectedRows > 0)
				{

					GravaLogRelVisita(ttClassCC, ttClassCC, "E");

					transaction.Commit();
					return $"{AffectedRows} registro(s) excluído(s) com sucesso";
				}
				else
					return "Nenhum registro foi excluído.";
			}
			catch (Exception eexp)
			{
				transaction.Rollback();
				throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_RELATORIO_VISITA'." + eexp.ToString());
			}
			finally
			{
				transaction.Dispose();
			}
		}

		/// <summary>
		/// Builds and executes a selection list of the branch's mechanics that belong to an
		/// existing workshop section, ordered by name. The company and branch are written into the
		/// SQL text from pFiltro, and pFiltro.Selecionados carries the current selection.
		/// </summary>
		public static SelRegistro SelOfiNomeMecanico(OfiMecanicoModulo pFiltro, bool pMultiplaEscolha = true)
		{
			var sqlCommand =
						$@"SELECT  M.MECANICO, M.NOME
                            FROM    OFI_MECANICO M
                            INNER   JOIN OFI_SECAO S
                            ON      M.EMPRESA = S.EMPRESA
                            AND     M.REVENDA = S.REVENDA
                            AND     M.SECAO_OFICINA = S.SECAO_OFICINA
                            WHERE   M.EMPRESA = {pFiltro.Empresa}
                            AND     M.REVENDA = {pFiltro.Revenda}
                            ORDER   BY M.NOME";

			var retorno = new SelRegistro
			{
				fChaveTipoString = false,
				fCampoChave = "Código",
				fCampoDescricao = "Código",
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fMultiplaEscolha = pMultiplaEscolha,
				fCommandText = sqlCommand,
				Colunas = new string[] { "Código", "Descrição" },
				fIndice = 0,
				fSelecionados = pFiltro.Selecionados
			};

			retorno.execute();

			return retorno;
		}

		/// <summary>
		/// Reads button permissions for a user: one menu permission for the ficha button and two
		/// function permissions. Both email buttons follow the same send permission.
		/// </summary>
		public static PermissoesVisitaRelModel ObterPermissoesVisitaRel(InputVisitaRelRequestModel request)
		{
			var result = new PermissoesVisitaRelModel();
			FuncoesGerais funcoes = new FuncoesGerais();

			result.BtnFichaEnabled = funcoes.PermissaoMenu(70430, request.Empresa, request.Revenda, request.Usuario);
			result.BtnAprovarEnabled = funcoes.PermissaoFuncao(request.Usuario, 346);
			result.FuncEnvRelVisitaEmail = funcoes.PermissaoFuncao(request.Usuario, 347);
			result.BtnEnviaEmailRelEnabled = result.FuncEnvRelVisitaEmail;
			result.BtnEnviarEmailEnabled = result.FuncEnvRelVisitaEmail;

			return result;
		}

		/// <summary>
		/// Loads the fields a report needs before it can be mailed, plus PossuiFicha: 'S' when any
		/// OFI_FICHA_SEGUIMENTO row exists for the report's chassi, otherwise 'N'. EnviarEmails
		/// treats a null result as a report that was not found.
		/// </summary>
		public OfiRelVisitaCamposReqEmailModel CarregaCamposReq(OfiRelatorioVisitaBaseModel request)
		{
			var sqlCmd = @"SELECT  ORV.NRO_OS NroOs,
                                ORV.NRO_RELATORIO NroRelatorio,
                                ORV.CHASSI Chassi,
                                ORV.LOCAL_INSPECAO LocalInspecao,
                                ORV.MUNICIPIO Municipio,
                                ORV.CLIENTE Cliente,
                                ORV.CONTATO_CLIENTE ContatoCliente,
                                ORV.KILOMETRAGEM Kilometragem,
                                ORV.MECANICO Mecanico,
                                CASE
                                    WHEN EXISTS(SELECT  1
                                                FROM    OFI_FICHA_SEGUIMENTO OFS
                                                WHERE   OFS.CHASSI = ORV.CHASSI) THEN
                                        'S'
                                    ELSE
                                        'N'
                                END PossuiFicha
                        FROM    OFI_RELATORIO_VISITA ORV
                        WHERE   ORV.EMPRESA  = :Empresa
                        AND     ORV.REVENDA  = :Revenda
                        AND     ORV.NRO_RELATORIO = :NroRelatorio";

			return DbContext.Obter<OfiRelVisitaCamposReqEmailModel>(sqlCmd, request);
		}

		/// <summary>
		/// Returns an empty string when the report may be mailed, otherwise the first failure
		/// message. All loaded fields are tested for blanks first. PossuiFicha is never blank on a
		/// loaded row, because the query always yields 'S' or 'N', so a missing machine record is
		/// caught by the second test.
		/// </summary>
		public string ValidaCamposEmail(OfiRelVisitaCamposReqEmailModel consulta)
		{
			var camposSemPreenchimento = CamposEmBranco(consulta);

			if (camposSemPreenchimento.IsAny())
			{
				return ($"O(s) campo(s) {FormataMsgCampos(camposSemPreenchimento)} deve(m) ser preenchido(s).");
			}
			if ((consulta.PossuiFicha ?? "") != "S")
			{
				return $"Não foi possível localizar a ficha do veículo no relatório {consulta.NroRelatorio}.";
			}
			return "";
		}

		/// <summary>
		/// Sends one report PDF and records the attempt. When there is no destination address,
		/// nothing is sent or stored. When CAC_PARAMETRO has no email host with a port above zero,
		/// it returns early and also stores nothing.
		/// </summary>
		public RetornoEmailModel EnviaEmail(AgendamentoExtracaoDeDadosModel agenda, int NroRelatorio, byte[] dados)
		{
			var vSQL = "";

			var retorno = new RetornoEmailModel
			{
				Empresa = agenda.Empresa,
				Revenda = agenda.Revenda,
				NroRelatorio = NroRelatorio,
				EmailDestino = agenda.EmailDestino
			};

			if (!string.IsNullOrEmpty(agenda.EmailDestino))
			{
				vSQL = @"SELECT  HOST_EMAIL 
                        FROM    CAC_PARAMETRO
                        WHERE   EMPRESA = :Empresa
                        AND     Revenda = :Revenda
                        AND     PORT_EMAIL > 0";

				if (DbContext.ExecuteScalar<string>(vSQL, new { agenda.Empresa, agenda.Revenda }).IsNullOrEmpty())
				{
					retorno.Retorno = "Configurações de E-mail não cadastradas nos parâmetros de Clientes.";
					return retorno;
				}

				var gerrevenda = new GerRevendaModulo();

				string vAssunto = $"Relatório de Visita Número: {NroRelatorio}";
				var vdtaEnvio = DateTime.Now;

				// The attachment is named frmMntRelOS plus the report number plus the current time
				// as ddMMyyyyHHmmss, so sends in different seconds get distinct names.
				retorno.Retorno = gerrevenda.EnviaEmail(agenda.Empresa, agenda.Revenda, agenda.EmailDestino, vAssunto,
								agenda.TextoParaCorpoDaMensagem, $"frmMntRelOS{NroRelatorio}{DateTime.Now:ddMMyyyyHHmmss}.PDF", false, dados,
								new ContentType("application", "pdf"));

				// Success is read from the returned text, which must contain both the destination
				// address and "Email enviado". Otherwise an error line is put in front of the
				// message and the send date becomes the 1900 sentinel.
				if (!retorno.Retorno.Contains(agenda.EmailDestino) || !retorno.Retorno.Contains("Email enviado"))
				{
					retorno.Retorno = $"Erro enviando Relatório de Visita número: {NroRelatorio} para o e-mail : {agenda.EmailDestino}.\r\n{retorno.Retorno}";
					vdtaEnvio = Convert.ToDateTime("01-01-1900");
				}
				else
				{
					retorno.Enviado = true;
				}

				// Runs after either outcome, so a failed send also replaces an earlier send date
				// with the sentinel. The destination address is stored in DES_DEFEITOS, which
				// SelecionaEmail checks first on the next send.
				vSQL = @"UPDATE  OFI_RELATORIO_VISITA
                         SET     DTA_ENVIO = :DtaEnvio,
                                 DES_DEFEITOS = :EmailDestino
                         WHERE   EMPRESA = :Empresa
                         AND     REVENDA = :Revenda
                         AND     NRO_RELATORIO = :NroRelatorio";

				DbContext.Execute(vSQL, new { agenda.Empresa, agenda.Revenda, NroRelatorio, DtaEnvio = vdtaEnvio, agenda.EmailDestino });
			}
			else
			{
				retorno.Retorno = "Email não configurado.";
			}

			return retorno;
		}

		/// <summary>
		/// Picks the first address that matches rgEmail, in this order: the stored DesDefeitos
		/// value, then EMailTrabalho, then EMailCasa. If none matches, the DesDefeitos text is
		/// returned as it was, or empty when it is null. A non-empty value that fails the pattern
		/// therefore still passes the emptiness check in EnviarEmails.
		/// </summary>
		public string SelecionaEmail(OfiRelatorioVisitaParamEmailModel relVisita)
		{
			string EmailDestino = relVisita.DesDefeitos ?? "";

			if (!rgEmail.IsMatch(EmailDestino))
			{
				EmailDestino = rgEmail.IsMatch(relVisita.EMailTrabalho ?? "") ?
								relVisita.EMailTrabalho :
								rgEmail.IsMatch(relVisita.EMailCasa ?? "") ?
								relVisita.EMailCasa : EmailDestino;
			}

			return EmailDestino;
		}

		/// <summary>
		/// Processes each selected report on its own and returns one result per report, in input
		/// order. A failure is recorded and the loop moves on, so one bad report does not stop the
		/// rest.
		/// </summary>
		public List<RetornoEmailModel> EnviarEmails(List<OfiRelatorioVisitaParamEmailModel> RelVisitaSelecionados)
		{
			var retornoRelVisitas = new List<RetornoEmailModel>();

			foreach (var relVisita in RelVisitaSelecionados)
			{
				string falhaEmail;

				var camposReq = CarregaCamposReq(relVisita);
				var emailDestino = SelecionaEmail(relVisita);

				// The checks run in order (report missing, no address, then field validation) and
				// the first failure wins. The PDF is generated only after all of them pass.
				if (camposReq == null)
				{
					falhaEmail = $"Não foi possível localizar o relatório {relVisita.NroRelatorio}.";
				}
				else if (emailDestino.IsNullOrEmpty())
				{
					falhaEmail = $" Não foi selecionado um e-mail para o cliente {camposReq.Cliente}.\r\n O Relatório de Visita número: {camposReq.NroRelatorio} não pode ser enviado";
				}
				else
				{
					falhaEmail = ValidaCamposEmail(camposReq);
				}

				if (!falhaEmail.IsNullOrEmpty())
				{
					retornoRelVisitas.Add(new RetornoEmailModel()
					{
						Empresa = relVisita.Empresa,
						Revenda = relVisita.Revenda,
						NroRelatorio = relVisita.NroRelatorio,
						EmailDestino = emailDestino,
						Retorno = falhaEmail
					});
					continue;
				}

				AgendamentoExtracaoDeDadosModel agendamentoExtracaoDeDados = new AgendamentoExtracaoDeDadosModel()
				{
					Empresa = relVisita.Empresa,
					Revenda = relVisita.Revenda,
					EmailDestino = emailDestino,
					TextoParaCorpoDaMensagem = "Relatório de Visita"
				};

				// The PDF bytes for the same report come from RelVisitasModulo.GerarRelatorio and
				// are sent as the attachment.
				var byteArray = new RelVisitasModulo().GerarRelatorio(relVisita);

				retornoRelVisitas.Add(EnviaEmail(agendamentoExtracaoDeDados, relVisita.NroRelatorio, byteArray));
			}

			return retornoRelVisitas;
		}

		/// <summary>
		/// Marks a report approved with today's date at midnight and the given user. A service
		/// order number of zero or less is rejected before any database access.
		/// </summary>
		public string AprovarRelatorio(OfiRelatorioVisitaParamAprovarModel paramAprovar)
		{
			if (paramAprovar.NroOs <= 0)
			{
				throw new BeltaroException("Necessário informar o número da Ordem de Serviço.");
			}

			string sqlCmd = @"UPDATE  OFI_RELATORIO_VISITA
                         SET     DTA_APROVACAO = :DtaAprovacao,
                                 USU_APROVACAO = :UsuAprovacao
                         WHERE   EMPRESA = :Empresa
                         AND     REVENDA = :Revenda
                         AND     NRO_RELATORIO = :NroRelatorio";

			// A JSON round trip into a dynamic object, so DtaAprovacao can be set alongside the
			// model's own properties as a bound parameter.
			dynamic cmdParam = JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(JsonConvert.SerializeObject(paramAprovar));
			cmdParam.DtaAprovacao = DateTime.Now.Date;

			// The before-image is read first. When it exists, a clone carrying the new approval
			// date and user becomes the after-image for the log. When it is null, the approval
			// still succeeds but no log entry is written.
			var registroAntigo = ObterRegistroOfiRelatorioVisitaCrud(paramAprovar);
			int AffectedRows = DbContext.Execute(sqlCmd, cmdParam);

			if (AffectedRows > 0)
			{
				if (registroAntigo != null)
				{
					OfiRelatorioVisitaCrudModel novoRegistro = (OfiRelatorioVisitaCrudModel)registroAntigo.Clone();
					novoRegistro.DtaAprovacao = cmdParam.DtaAprovacao;
					novoRegistro.UsuAprovacao = paramAprovar.UsuAprovacao;
					GravaLogRelVisita(registroAntigo, novoRegistro, "A");
				}

				return "Aprovação do Relatório de Visita feita com sucesso.";
			}
			return "Nenhum relatório foi aprovado";

		}

		/// <summary>
		/// Returns the brand name of the branch, found through GER_REVENDA.MARCA.
		/// </summary>
		public string NomeMarcaRevenda(int Empresa, int Revenda)
		{
			var sqlCmd = @"   SELECT  GM.NOME_MARCA
                            FROM    GER_MARCA GM
                            INNER   JOIN GER_REVENDA REV
                            ON      GM.MARCA = REV.MARCA
                            WHERE   REV.EMPRESA = :Empresa
                            AND     REV.REVENDA = :Revenda";
			return DbContext.ExecuteScalar<string>(sqlCmd, new { Empresa, Revenda });
		}

		/// <summary>
		/// Lists a machine's reports by chassi across every company and branch, since only CHASSI
		/// is filtered. Unlike the service-order list, it also returns Kilometragem.
		/// </summary>
		public List<OfiRelatorioVisitaModel> ListarRelatorioVisitaPorChassi(string chassi)
		{
			string SQLCommand = @"SELECT EMPRESA Empresa,  
                                    REVENDA Revenda, 
                                    NRO_RELATORIO NroRelatorio, 
                                    DTA_EMISSAO DtaEmissao, 
                                    CLIENTE Cliente, 
                                    NRO_OS NroOs, 
                                    MUNICIPIO Cidade, 
                                    MECANICO Mecanico, 
                                    DTA_APROVACAO DtaAprovacao, 
                                    USU_APROVACAO UsuAprovacao, 
                                    DTA_ENVIO DtaEnvio, 
                                    KILOMETRAGEM Kilometragem
                               FROM OFI_RELATORIO_VISITA 
                              WHERE CHASSI = :chassi";

			return DbContext.ObterLista<OfiRelatorioVisitaModel>(SQLCommand, new { chassi });
		}
	}
}
