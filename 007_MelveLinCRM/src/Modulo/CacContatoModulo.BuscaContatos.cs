/*
 * Reads and writes CRM contact rows for three uses: listing open workshop contacts, an advanced
 * search over scheduled workshop attendances, and looking up or creating contacts for leads from
 * an external dealer channel. Each method builds its SQL text by appending fragments to a base
 * statement, then hands the text and a parameter object to DbContext, which fills the
 * colon-prefixed parameters by name. The value from Conexao.BancoDados() picks the string
 * concatenation syntax: "+" or CONCAT for SQLSERVER, "||" for any other value. The two search
 * methods change date fields on the request model before the query runs, so callers see the
 * changed values afterwards. Creating a lead contact runs in order: NovoContato, then an UPDATE on
 * the new row, then opt-in and visit handling.
 */
using Dapper;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Gestao;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using Microsoft.IdentityModel.Tokens;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
	public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
	{
		/// <summary>
		/// Returns the open workshop contacts of one Empresa/Revenda, each with its client,
		/// attendance and any service order. A contact is listed when CC.ORIGEM is 'O', CC.SITUACAO
		/// is not 'F', the attendance has a VENDEDOR, and the order is missing or has SITUACAO_OS
		/// other than 7 and 9. Rows come back ordered by contact date.
		/// </summary>
		public List<BuscaContatosAndamentoResult> BuscaContatosAndamento(BuscaContatosAndamentoRequest model)
		{

			// Only the exact text "SQLSERVER" selects CONCAT; every other value falls through to
			// the "||" operator in the phone columns below.
			string SGBD = Conexao.BancoDados();
			string report = "";


			// When no processing date is given, the current moment is used. The next line always
			// cuts it to midnight.
			if(model.DataProcessamento == null)
			{
				model.DataProcessamento = DateTime.Now;
			}  
			model.DataProcessamento = ((System.DateTime) model.DataProcessamento).Date;

			// Icone is 3 when a service order exists, else 2 when the attendance has a scheduling
			// date, else 1. IconeDescricao follows the same order. Example: a contact with
			// DTA_AGENDAMENTO set and no NRO_OS gets Icone 2, 'Agendado'. The service order is a
			// LEFT JOIN on EMPRESA, REVENDA and CONTATO, so contacts with no order still appear
			// with null order columns. The status CASEs yield null for codes they do not list.
			report = $@"SELECT CC.EMPRESA Empresa,
                               CC.REVENDA Revenda,
                               coalesce((case when OOS.NRO_OS is not null then 3 else null end),
                                        (case when OAT.DTA_AGENDAMENTO is not null then 2 else null end), 
                                       1) Icone,
                               coalesce((case when OOS.NRO_OS is not null then 'O.S. Aberta' else null end),
                                        (case when OAT.DTA_AGENDAMENTO is not null then 'Agendado' else null end), 
                                        'Aberto') IconeDescricao,
                               CC.CONTATO Contato,
                               {(SGBD == "SQLSERVER" ? "CONCAT(FC.DDD_TELEFONE, FC.TELEFONE)" : "FC.DDD_TELEFONE || FC.TELEFONE")} as Telefone,
                               {(SGBD == "SQLSERVER" ? "CONCAT(FC.DDD_CELULAR, FC.CELULAR)" : "FC.DDD_CELULAR || FC.CELULAR")} as Celular,
                               FC.NOME Nome, 
                               CC.DTA_CONTATO DtaContato, 
                               (select VEN.NOME 
                                  from FAT_VENDEDOR VEN
                                 where VEN.EMPRESA = OAT.EMPRESA 
                                   and VEN.REVENDA = OAT.REVENDA 
                                   and VEN.VENDEDOR = OAT.VENDEDOR_AGENDADO
                               ) Consultor,
                               CC.USUARIO_ENCAMINHADO UsuarioEncaminhado, 
                               case when OAT.DTA_CONFIRMACAO_AGENDAMENTO is null then 0 else 1 end AgeConfirmado,
                               OAT.CHASSI Chassi,
                               OAT.SITUACAO as Situacao,
                               (case OAT.SITUACAO
                                  when 0 then 'Aberto'
                                  when 1 then 'Ordem de Serviço'
                                  when 8 then 'Cancelado'
                                  when 9 then 'Encerrado'
                               end) as SituacaoDescricao, 
                               OAT.DTA_AGENDAMENTO DtaAgendamento, 
                               OAT.DTA_CONFIRMACAO_AGENDAMENTO DtaConfirmacaoAgendamento, 
                               FC.CLIENTE Cliente, 
                               OAT.PLACA Placa, 
                               OAT.DTA_ENTREGA DtaEntrega, 
                               OOS.NRO_OS NroOS, 
                               (SELECT DES_CATEGORIA
                                  FROM OFI_CATEGORIA_OS
                                 WHERE EMPRESA = OOS.EMPRESA
                                   AND REVENDA = OOS.REVENDA
                                   AND CATEGORIA_OS = OOS.CATEGORIA_OS
                               ) DesCategoria, 
                               (SELECT NOME
                                  FROM GER_USUARIO GU 
                                 WHERE GU.USUARIO = CC.USUARIO_ENCAMINHADO
                               ) NomeEncaminhado, 
                               (case OOS.SERVICO_EXTERNO
                                 when 0 then ''
                                 when 1 then 'Aberto'
                                 when 8 then 'Frente de Caixa' 
                                 when 9 then 'Faturado' 
                               end) ServicoExternoSit, 
                               (case OOS.SERVICO_INTERNO 
                                 when 0 then ''
                                 when 1 then 'Aberto'
                                 when 8 then 'Frente de Caixa' 
                                 when 9 then 'Faturado' 
                               end) ServicoInternoSit,
                               (case OOS.SERVICO_GARANTIA
                                 when 0 then ''
                                 when 1 then 'Aberto'
                                 when 8 then 'Frente de Caixa'
                                 when 9 then 'Faturado'
                                 end) ServicoGarantiaSit, 
                               (case OOS.SERVICO_REVISAO 
                                 when 0 then ''
                                 when 1 then 'Aberto'
                                 when 8 then 'Frente de Caixa'
                                 when 9 then 'Faturado'
                               end) ServicoRevisaoSit,
                               (select MO.DES_MODELO 
                                  from VEI_MODELO MO, 
                                       OFI_FICHA_SEGUIMENTO FICHA 
                                 where FICHA.CHASSI = OAT.CHASSI 
                                   and MO.EMPRESA = FICHA.EMPRESA 
                                   and MO.MODELO = FICHA.MODELO) DesModelo, 
                               (select FAM.DES_FAMILIA 
                                 from VEI_MODELO MO, 
                                      OFI_FICHA_SEGUIMENTO FICHA, 
                                      VEI_FAMILIA FAM 
                                where FICHA.CHASSI = OAT.CHASSI 
                                  and MO.EMPRESA = FICHA.EMPRESA 
                                  and MO.MODELO = FICHA.MODELO 
                                  and MO.EMPRESA = FAM.EMPRESA 
                                  and MO.FAMILIA = FAM.FAMILIA) DesFamilia 
                          FROM CAC_CONTATO CC,
                               FAT_CLIENTE FC, 
                               OFI_ATENDIMENTO OAT LEFT JOIN OFI_ORDEM_SERVICO OOS ON OOS.EMPRESA = OAT.EMPRESA AND OOS.REVENDA = OAT.REVENDA AND OOS.CONTATO = OAT.CONTATO 
                         WHERE CC.EMPRESA = :Empresa
                           AND CC.REVENDA = :Revenda
                           AND CC.ORIGEM = 'O'
                           AND CC.SITUACAO <> 'F'
                           AND FC.CLIENTE = CC.CLIENTE 
                           AND OAT.EMPRESA = CC.EMPRESA 
                           AND OAT.REVENDA = CC.REVENDA
                           AND OAT.CONTATO = CC.CONTATO 
                           and OAT.VENDEDOR is not null 
                           AND (OOS.SITUACAO_OS not in (7,9) OR OOS.SITUACAO_OS IS NULL) ";
			// With ApenasRecentes equal to "S", only contacts on or after :DataProcessamento are
			// kept. Any other value, null included, adds no date limit.
			if((model.ApenasRecentes ?? null) == "S")
			{
				report += "  and CC.DTA_CONTATO >= :DataProcessamento ";
			}
			report += " ORDER BY CC.DTA_CONTATO ";

			// This runs after the SQL text is finished but before binding, so :DataProcessamento
			// is bound as the truncated date minus 365 days. The "recent" filter therefore covers
			// the year before the processing date. Example: a processing date at midnight binds
			// the midnight 365 days earlier. The model keeps this shifted value after the call.
			model.DataProcessamento = ((System.DateTime)model.DataProcessamento).AddDays(-365); 
			return DbContext.ObterLista<BuscaContatosAndamentoResult>(report, model);
		}

		/// <summary>
		/// Builds the advanced search over workshop attendances. Optional filters from the request
		/// are appended to the base query as AND clauses. When ImprimirAgendamento is set, a copy
		/// of the filter text is also returned in FiltroPerfil.
		/// </summary>
		public ProcurarContatoAvancadoResult ProcurarContatoAvancado(ProcurarContatoAvancadoRequest model)
		{
			ProcurarContatoAvancadoResult result = new ProcurarContatoAvancadoResult();

			// A missing date counts as DateTime's default value here. A start date with no end
			// date therefore always fails the check, because the default end is earlier. Two
			// missing dates pass.
			if((model.DataFinal?? new DateTime()).Date < (model.DataInicial?? new DateTime()).Date)
			{
				throw new BeltaroException("Data final inferior a data inicial informada."); 
			}

			// Printing the schedule needs both dates in the same period. The check adds month and
			// year of each date and throws when the two sums differ. GetValueOrDefault turns a
			// missing date into the default value first.
			if(model.ImprimirAgendamento)
			{
				model.DataInicial.GetValueOrDefault().DecodeDate(out int AnoIni, out int MesIni, out int DiaIni);
				model.DataFinal.GetValueOrDefault().DecodeDate(out int AnoFin, out int MesFin, out int DiaFin);

				if( MesIni + AnoIni != MesFin + AnoFin )
				{
					throw new BeltaroException("Mês/Ano da data final deve ser igual ao Mês/Ano da data inicial."); 
				}
			}

			string SGBD = Conexao.BancoDados();
			string SQLFilter = "";
			string SQLFilterContatosAgendados = "";

			// The date range filter is added only when both dates are present. PrimeiraHora and
			// UltimaHora then reset the bound values, and the change is left on the model. Those
			// two values are also the ones the TempoBloqueado subquery below binds.
			if(((DateTime?) model.DataInicial) != null)
			{
				if((model.DataFinal?? null) != null)
				{
					SQLFilter = SQLFilter + " AND ATENDE.DTA_AGENDAMENTO between :DataInicial and :DataFinal ";
					model.DataInicial = ((DateTime) model.DataInicial).PrimeiraHora();
					model.DataFinal = ((DateTime) model.DataFinal).UltimaHora();
				}
			}
			// Most filters below go into both strings. SQLFilter goes into this query.
			// SQLFilterContatosAgendados goes to FiltroPerfil, and it never gets the date range
			// clause.
			if(!string.IsNullOrEmpty(model.Placa))
			{
				SQLFilter = SQLFilter + " AND ATENDE.PLACA = :Placa ";
				SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.PLACA = :Placa ";
			}
			if(!string.IsNullOrEmpty(model.Chassi))
			{
				// The chassis is matched anywhere in the column by wrapping the parameter in '%'
				// on both sides, using the dialect's own concatenation.
				string chassiLike = SGBD == "SQLSERVER" ? "'%' + :Chassi + '%'" : "'%' || :Chassi || '%'";
				SQLFilter = SQLFilter + " AND ATENDE.CHASSI LIKE " + chassiLike + " ";
				SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.CHASSI LIKE " + chassiLike + " ";
			}
			if(model.TempoBloqueado)
			{
				// Leaves out contacts that have an attendance for the same Empresa/Revenda with
				// SITUACAO 9, an empty or null plate, a cancellation reason, and
				// SITUACAO_AGENDAMENTO other than 'C' or null. The attendance date must also fall
				// between :DataInicial and :DataFinal.
				SQLFilter =  SQLFilter + @" AND CONTATO.CONTATO not in ( select OA.CONTATO 
                                         from OFI_ATENDIMENTO OA 
                                         where OA.SITUACAO = 9 
                                           and (OA.SITUACAO_AGENDAMENTO <> 'C' or OA.SITUACAO_AGENDAMENTO is null)
                                           and (OA.PLACA = '' or OA.PLACA is null) 
                                           and OA.MOTIVO_CANCELAMENTO_AGENDA is not null
                                           and OA.EMPRESA = :Empresa
                                           and OA.REVENDA = :Revenda
                                           and OA.DTA_AGENDAMENTO between :DataInicial and :DataFinal )";
				SQLFilterContatosAgendados = SQLFilterContatosAgendados + @" AND CONTATO.CONTATO not in ( select OA.CONTATO 
                                          from OFI_ATENDIMENTO OA 
                                          where OA.SITUACAO = 9 
                                            and (OA.SITUACAO_AGENDAMENTO <> 'C' or OA.SITUACAO_AGENDAMENTO is null)
                                            and (OA.PLACA = '' or OA.PLACA is null) 
                                            and OA.MOTIVO_CANCELAMENTO_AGENDA is not null
                                            and OA.EMPRESA = :Empresa
                                            and OA.REVENDA = :Revenda
                                            and OA.DTA_AGENDAMENTO between :DataInicial and :DataFinal)";
			}
			if(!string.IsNullOrEmpty(model.NomeCliente))
			{
				// The client name is a prefix match: only a '%' after the parameter, so names must
				// start with the given text.
				string nomeLike = SGBD == "SQLSERVER" ? ":NomeCliente + '%'" : ":NomeCliente || '%'";
				SQLFilter = SQLFilter + " AND CLIENTE.NOME LIKE " + nomeLike + " ";
				SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND CLIENTE.NOME LIKE " + nomeLike + " ";
			}
			if((model.Departamento ?? null) != null)
			{
				SQLFilter = SQLFilter + " AND ATENDE.DEPARTAMENTO = :Departamento ";
				SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.DEPARTAMENTO = :Departamento ";
			}
			if((model.Consultor ?? null) != null)
			{
				SQLFilter = SQLFilter + " AND ATENDE.VENDEDOR_AGENDADO = :Consultor ";
				SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.VENDEDOR_AGENDADO = :Consultor ";
			}
			if((model.CallCenter ?? null) != null)
			{
				SQLFilter = SQLFilter + " AND CONTATO.USUARIO_ABRIU = :CallCenter ";
				SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND CONTATO.USUARIO_ABRIU = :CallCenter ";
			}
			if((model.Contato ?? null) != null)
			{
				SQLFilter = SQLFilter + " AND ATENDE.CONTATO = :Contato ";
				SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.CONTATO = :Contato ";
			}
			if((model.MelhorPeriodo ?? null) != null)
			{
				// The code maps to a period letter: 0 is 'M', 1 is 'T', 2 is 'N'. Any other value
				// adds no clause.
				switch(model.MelhorPeriodo.ToInt())
				{
					case 0:
						SQLFilter = SQLFilter + " AND CONTATO.MELHOR_PERIODO = 'M' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND CONTATO.MELHOR_PERIODO = 'M' ";
						break;
					case 1:
						SQLFilter = SQLFilter + " AND CONTATO.MELHOR_PERIODO = 'T' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND CONTATO.MELHOR_PERIODO = 'T' ";
						break;
					case 2:
						SQLFilter = SQLFilter + " AND CONTATO.MELHOR_PERIODO = 'N' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND CONTATO.MELHOR_PERIODO = 'N' ";
						break;
				}
			}
			if((model.OSAberta ?? null) != null)
			{
				// 0 keeps attendances with no service order and 1 keeps those with one. Any other
				// value adds no clause.
				switch(model.OSAberta.ToInt())
				{
					case 0:
						SQLFilter = SQLFilter + " AND OS.NRO_OS is null ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND OS.NRO_OS is null ";
						break;
					case 1:
						SQLFilter = SQLFilter + " AND OS.NRO_OS is not null ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND OS.NRO_OS is not null ";
						break;
				}
			}
			if((model.VeiculoRecebido ?? null) != null)
			{
				// 0 keeps vehicles not yet received, meaning a null entry date. 1 keeps received
				// ones.
				switch(model.VeiculoRecebido.ToInt())
				{
					case 0:
						SQLFilter = SQLFilter + " AND ATENDE.DTA_ENTRADA_VEICULO is null ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.DTA_ENTRADA_VEICULO is null ";
						break;
					case 1:
						SQLFilter = SQLFilter + " AND ATENDE.DTA_ENTRADA_VEICULO is not null ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.DTA_ENTRADA_VEICULO is not null ";
						break;
				}
			}
			if((model.AgendaConfirmada ?? null) != null)
			{
				// 0 keeps schedules with no confirmation date and 1 keeps confirmed ones.
				switch(model.AgendaConfirmada.ToInt())
				{
					case 0:
						SQLFilter = SQLFilter + " AND ATENDE.DTA_CONFIRMACAO_AGENDAMENTO is null ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.DTA_CONFIRMACAO_AGENDAMENTO is null ";
						break;
					case 1:
						SQLFilter = SQLFilter + " AND ATENDE.DTA_CONFIRMACAO_AGENDAMENTO is not null ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.DTA_CONFIRMACAO_AGENDAMENTO is not null ";
						break;
				}
			}
			if((model.Status ?? null) != null)
			{
				// The codes 0 to 6 map in order to the STATUS values AE, AN, P, NC, SO, SN and ON.
				// Other codes add no clause. Example: Status 3 appends ATENDE.STATUS = 'NC'.
				switch(model.Status.ToInt())
				{
					case 0:
						SQLFilter = SQLFilter + " AND ATENDE.STATUS = 'AE' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.STATUS = 'AE' ";
						break;
					case 1:
						SQLFilter = SQLFilter + " AND ATENDE.STATUS = 'AN' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.STATUS = 'AN' ";
						break;
					case 2:
						SQLFilter = SQLFilter + " AND ATENDE.STATUS = 'P' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.STATUS = 'P' ";
						break;
					case 3:
						SQLFilter = SQLFilter + " AND  ATENDE.STATUS = 'NC' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.STATUS = 'NC' ";
						break;
					case 4:
						SQLFilter = SQLFilter + " AND ATENDE.STATUS = 'SO' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.STATUS = 'SO' ";
						break;
					case 5:
						SQLFilter = SQLFilter + " AND ATENDE.STATUS = 'SN' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.STATUS = 'SN' ";
						break;
					case 6:
						SQLFilter = SQLFilter + " AND ATENDE.STATUS = 'ON' ";
						SQLFilterContatosAgendados = SQLFilterContatosAgendados + " AND ATENDE.STATUS = 'ON' ";
						break;
				}
			}
			string SQLNomeCustomizado = "";
			// With AgendadoPor equal to 0, NomeUsuario is the user who opened the contact.
			// Otherwise it is the user on the highest-numbered CAC_PROVIDENCIA of the attendance,
			// and the opener is used only when the attendance has no providencia.
			if(model.AgendadoPor == 0)
			{
				SQLNomeCustomizado = " USUARIO.NOME NomeUsuario, ";
			}
			else
			{
				SQLNomeCustomizado = @" case when (Select count(CPR.PROVIDENCIA) from CAC_PROVIDENCIA CPR
                                   where CPR.EMPRESA = ATENDE.EMPRESA
                                     and CPR.REVENDA = ATENDE.REVENDA
                                     and cpr.CONTATO = ATENDE.CONTATO) = 0 then USUARIO.NOME
                            else 
                                 (Select NOME From GER_USUARIO
                                   where USUARIO = (Select PROV.USUARIO from CAC_PROVIDENCIA PROV 
                                                     where PROV.EMPRESA = ATENDE.EMPRESA 
                                                       and PROV.REVENDA = ATENDE.REVENDA
                                                       and PROV.CONTATO = ATENDE.CONTATO
                                                       and PROV.PROVIDENCIA = (Select MAX(PROV2.PROVIDENCIA)
                                                                                 from CAC_PROVIDENCIA PROV2
                                                                                where PROV2.EMPRESA = PROV.EMPRESA 
                                                                                  and PROV2.REVENDA = PROV.REVENDA 
                                                                                  and PROV2.CONTATO = PROV.CONTATO)))
                       end NomeUsuario,";

			}
			// Tipo is always the one-character 'A'. The service order and the vehicle record are
			// outer joins, so their columns are null when missing. The remaining tables join in
			// the WHERE clause added below.
			string report = $@"select CAST ('A' AS VARCHAR(1)) Tipo, 
                          ATENDE.SITUACAO_AGENDAMENTO SituacaoAgendamento, 
                          ATENDE.DTA_AGENDAMENTO DtaAgendamento,
                          ATENDE.PLACA Placa, 
                          ATENDE.CHASSI Chassi, 
                          OS.NRO_OS NroOS, 
                          CONTATO.EMPRESA Empresa,
                          CONTATO.REVENDA Revenda, 
                          CONTATO.CONTATO Contato,
                          CONTATO.CLIENTE Cliente, 
                          CLIENTE.NOME Nome, 
                          VENDEDOR.NOME NomeVendedor, 
                          ATENDE.STATUS Status, 
                          ATENDE.VENDEDOR_AGENDADO VendedorAgendado, 
                          VENDEDOR.DEPARTAMENTO Departamento,
                          VENDEDOR.USUARIO UsuarioVendedor, 
                          {SQLNomeCustomizado}
                          OFI.DTA_VENDA DtaVenda, 
                          OFI.ANO_FABRICACAO AnoFabricacao, 
                          ATENDE.DTA_ENTRADA_VEICULO DtaEntradaVeiculo, 
                          ATENDE.LOCALIZACAO_VEICULO LocalizacaoVeiculo,
                          (Select NOME from GER_USUARIO
                            where USUARIO = ATENDE.USU_ENTRADA_VEICULO) UsuRecebeuVeiculo,
                          ATENDE.DTA_CONFIRMACAO_AGENDAMENTO DtaConfirmacaoAgendamento,
                          (Select NOME from GER_USUARIO
                            where USUARIO = ATENDE.USU_CONFIRMACAO_AGENDAMENTO) UsuConfirmouAgenda,
                          CONTATO.DDD_1 DDD1, 
                          CONTATO.TELEFONE_1 Telefone1, 
                          CONTATO.TELEFONE_2 Telefone2, 
                          CONTATO.TELEFONE_3 Telefone3
                    from OFI_ATENDIMENTO ATENDE
                          left outer join OFI_ORDEM_SERVICO OS
                       on OS.EMPRESA = ATENDE.EMPRESA
                      and OS.REVENDA = ATENDE.REVENDA
                      and OS.CONTATO = ATENDE.CONTATO 
                          left outer join OFI_FICHA_SEGUIMENTO OFI
                       on OFI.EMPRESA = ATENDE.EMPRESA 
                      and OFI.CHASSI = ATENDE.CHASSI,  
                          CAC_CONTATO CONTATO, FAT_CLIENTE CLIENTE, FAT_VENDEDOR VENDEDOR, GER_USUARIO USUARIO ";

			// The printed schedule can cover several Empresa/Revenda pairs: the list in
			// EmpresaRevenda is turned into a WHERE over ATENDE.EMPRESA and ATENDE.REVENDA by
			// SQLChaveCompostaCNPUtilsV2. A blank list, or no printing, limits the query to the
			// single :Empresa and :Revenda.
			if (!string.IsNullOrEmpty(model.EmpresaRevenda?.Trim()) && model.ImprimirAgendamento)
			{
				report += " WHERE " + new FuncoesGerais().SQLChaveCompostaCNPUtilsV2(model.EmpresaRevenda, "ATENDE.EMPRESA;ATENDE.REVENDA", ".", ",", "") + " ";
			}
			else
			{
				report += @" WHERE ATENDE.REVENDA = :Revenda 
                                AND ATENDE.EMPRESA = :Empresa ";

			}


			// Cancelled attendances (SITUACAO 8) are kept only when SITUACAO_AGENDAMENTO is 'C'.
			// The not-exists clause leaves out clients whose FAT_CLIENTE_LGPD row has
			// DIREITO_ESQUECIMENTO 'S' together with LIBERA_ATENDOFICINA 'N' or null. Because the
			// vendor and user tables are inner-joined here, an attendance with no matching
			// VENDEDOR_AGENDADO or opener is left out.
			report += $@"  and (ATENDE.SITUACAO <> 8 or (ATENDE.SITUACAO = 8 
                            and ATENDE.SITUACAO_AGENDAMENTO = 'C'))
                            and CONTATO.EMPRESA   = ATENDE.EMPRESA
                            and CONTATO.REVENDA   = ATENDE.REVENDA
                            and CONTATO.CONTATO   = ATENDE.CONTATO
                            and CLIENTE.CLIENTE   = CONTATO.CLIENTE
                            and VENDEDOR.EMPRESA  = ATENDE.EMPRESA
                            and VENDEDOR.REVENDA  = ATENDE.REVENDA
                            and VENDEDOR.VENDEDOR = ATENDE.VENDEDOR_AGENDADO
                            and USUARIO.USUARIO   = CONTATO.USUARIO_ABRIU
                            and not exists (select 1 
                                           from FAT_CLIENTE_LGPD 
                                           where EMPRESA = CONTATO.EMPRESA 
                                             and REVENDA = CONTATO.REVENDA 
                                             and CLIENTE = CONTATO.CLIENTE 
                                             and (LIBERA_ATENDOFICINA = 'N'
			                                  or LIBERA_ATENDOFICINA IS NULL )
                                             and coalesce(DIREITO_ESQUECIMENTO,'N') = 'S' ) ";
			report += SQLFilter;
			// FiltroPerfil is set to empty text only when printing, and gets the clause text only
			// when ServicosAgendado is also set. Without printing it is not touched.
			if(model.ImprimirAgendamento)
			{
				result.FiltroPerfil = "";
				if(model.ServicosAgendado)
				{
					result.FiltroPerfil += SQLFilterContatosAgendados;
				} 
			}
			report += " ORDER BY ATENDE.DTA_AGENDAMENTO, ATENDE.PLACA, CLIENTE.NOME, VENDEDOR.NOME ";

			// The whole request model is the parameter object, so every colon parameter above must
			// match a property name on it.
			List<ContatosAvancado> Itens = DbContext.ObterLista<ContatosAvancado>(report, model);

			result.ListaContatos = Itens;


			// An empty search is an error only for the on-screen search. Printing returns the
			// empty list inside the result.
			if(Itens == null || Itens.Count == 0) 
			{
				if(!model.ImprimirAgendamento)
				{
					throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
				}
			}

			return result;
		}

		#region Drabetix Dealer
		#region Lead Drabetix
		/// <summary>
		/// Looks up a contact of the given Empresa/Revenda by external id, lead code, or either
		/// one. The OR group is built only from the ids that are present. Example: both given
		/// yields "(ID_DDT = :IdDdt OR CODIGO_LEAD_NA_RENAULT = :IdLead)", and only idLead yields
		/// "( CODIGO_LEAD_NA_RENAULT = :IdLead)".
		/// </summary>
		public NisValidaLeadModel ExisteRegistroDdtAtivo(int empresa, int revenda, string idDdt, string idLead)
		{
			string sql = @"
                            SELECT 
                                ATIVO_PASSIVO          AtivoPassivo,
                                DES_CONTATO            Observacoes,
                                CONTATO                Contato,
                                ID_DDT                 IdDdt,
                                CODIGO_LEAD_NA_RENAULT IdLead
                            FROM 
                                CAC_CONTATO
                            WHERE 
                                EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND (
                            ";

			if (!string.IsNullOrEmpty(idDdt))
			{
				sql += "ID_DDT = :IdDdt";
			}

			// idDdt is tested with IsNullOrEmpty but idLead with IsNullOrWhiteSpace, so a lead id
			// of only spaces is ignored while an idDdt of spaces is still matched.
			if (!string.IsNullOrWhiteSpace(idLead))
			{
				// " OR " is written only when the idDdt clause was added before it, so the group
				// never starts with OR.
				if (!string.IsNullOrEmpty(idDdt))
					sql += " OR ";

				sql += " CODIGO_LEAD_NA_RENAULT = :IdLead";
			}

			sql += ")";
			
			return DbContext.Obter<NisValidaLeadModel>(sql, new { Empresa = empresa, Revenda = revenda, IdDdt = idDdt, IdLead = idLead });
		}

		/// <summary>
		/// Lists active ('A') contacts of origin 'V' for the Empresa/Revenda made strictly after
		/// pDtaLimiteContato that belong to the same person. The match is on document number, or on
		/// home e-mail or phone when those are given.
		/// </summary>
		public List<NisValidaLeadModel> ObterContatoRecenteDdt(int pEmpresa, int pRevenda, string pCgcCpf, DateTime pDtaLimiteContato, string pEmail = "", string pTelefone = "")
		{
			// The PESSOA subquery gives each client one document column: the CGC cast to 14
			// characters when FISJUR is 'J', otherwise the CPF cast to 11. The inner join on
			// CAC_ORIGEM_TRAFEGO leaves out contacts whose traffic origin has no row for the same
			// EMPRESA.
			string sql = @"
                        
                        SELECT 
                            CC.ATIVO_PASSIVO          AtivoPassivo,
                            CC.DES_CONTATO            Observacoes,
                            CC.CONTATO                Contato,
	                        COT.CODIGO_MYHONDA        MidiaAtracao,
	                        CC.DTA_CONTATO            DtaLead,
	                        PESSOA.CPF_CNPJ           CgcCpf,
                            CC.ID_DDT                 IdDdt,
                            CC.CODIGO_LEAD_NA_RENAULT IdLead
                        FROM CAC_CONTATO CC
                        INNER JOIN CAC_ORIGEM_TRAFEGO COT ON CC.EMPRESA = COT.EMPRESA AND CC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO
                        INNER JOIN (
                        SELECT FC.CLIENTE,
                               FC.TELEFONE,
                               FC.E_MAIL_CASA,
                            CASE
                                WHEN (FC.FISJUR = 'J') THEN
                                    CAST(FPJ.CGC AS VARCHAR(14))
                                ELSE
                                    CAST(FPF.CPF AS VARCHAR(11))
                            END CPF_CNPJ
                        FROM FAT_CLIENTE FC
                            LEFT JOIN FAT_PESSOA_FISICA FPF ON
                                (FPF.CLIENTE = FC.CLIENTE)
                            LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON
                                (FPJ.CLIENTE = FC.CLIENTE)
                    ) PESSOA ON (CC.CLIENTE = PESSOA.CLIENTE)
                        WHERE 
                            CC.SITUACAO = 'A'
                        AND CC.ORIGEM = 'V'
                        AND CC.EMPRESA = :Empresa
                        AND CC.REVENDA = :Revenda
                        AND DTA_CONTATO > :DtaLimiteContato
                        AND (PESSOA.CPF_CNPJ = :CgcCpf
                        ";

			// E-mail and phone widen the match as OR alternatives inside the group that the
			// document comparison opens. Example: only pEmail given yields "(PESSOA.CPF_CNPJ =
			// :CgcCpf OR PESSOA.E_MAIL_CASA = :Email)". Empty strings add nothing, though they are
			// still bound.
			if (!string.IsNullOrEmpty(pEmail))
			{
				sql += " OR PESSOA.E_MAIL_CASA = :Email ";
			}

			if (!string.IsNullOrEmpty(pTelefone))
			{
				sql += " OR PESSOA.TELEFONE = :Telefone";
			}

			sql += ")";

			return DbContext.ObterLista<NisValidaLeadModel>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, CgcCpf = pCgcCpf, Email = pEmail, Telefone = pTelefone, DtaLimiteContato = pDtaLimiteContato });
		}

		/// <summary>
		/// Creates a contact from a lead in fixed steps. NovoContato inserts the row and returns
		/// its number, and the UPDATE then fills the lead-specific columns on that row, so it must
		/// run after the insert. Opt-ins and a visit providencia follow when the lead carries them.
		/// The int contact number is returned widened to long.
		/// </summary>
		public long NovoContatoDrabetixDealer(ParametroNovoContato novoContato, CustomerLeadItemModel lead, string idDdt)
		{
			int codContato = NovoContato(novoContato.Situacao, novoContato.DesContato, novoContato.AtivoPassivo,
				novoContato.Origem, novoContato.Departamento, novoContato.Tipo, novoContato.SubTipo, novoContato.Usuario,
				novoContato.Encaminhado, novoContato.Cliente, novoContato.Forma, novoContato.OrigemTrafego, novoContato.Empresa,
				novoContato.Revenda, novoContato.ContatoOrigem, novoContato.DataHoraContato, novoContato.TipoAtendimento,
				novoContato.TipoTrafego, novoContato.AnoAgenda, novoContato.MesAgenda, novoContato.PreVenda, false);

			// Each ENVIADO_FL flag is reset to 'N', and NOVO_USADO is set to 'N'. The COALESCE
			// keeps a lead code already on the row and writes :IdLead only when the column is
			// null.
			string sql = @"
                            UPDATE 
                                CAC_CONTATO
                            SET 
                                ID_DDT = :IdDdt,
                                ENVIADO_FL001 = 'N',
                                ENVIADO_FL003 = 'N',
                                ENVIADO_FL005 = 'N',
                                ENVIADO_FL008 = 'N',
                                ENVIADO_FL009 = 'N',
                                NIS_FORMA_CONTATO = :FormaContato,
                                NOVO_USADO = 'N',
                                CODIGO_LEAD_NA_RENAULT = COALESCE(CODIGO_LEAD_NA_RENAULT, :IdLead)
                            ";

			// DTA_NOVO_CONTATO is written only when the lead has a schedule date, so a missing
			// date does not clear the column. The parameter is bound either way.
			if (lead.SCHEDULE_DATE.HasValue)
			{
				sql += ",DTA_NOVO_CONTATO = :DtaNovoContato";
			}

			sql += @"
                            WHERE
                                EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            ";

			DbContext.Execute(sql, new
			{
				IdDdt = idDdt,
				FormaContato = lead.FORM_CONTACT,
				DtaNovoContato = lead.SCHEDULE_DATE,
				Empresa = novoContato.Empresa,
				Revenda = novoContato.Revenda,
				Contato = codContato,
				IdLead = lead.ID_LEAD
			});

			// Opt-ins are updated when either flag is present. Absent flags are left to
			// AtualizaOptInDrabetix.
			if (lead.OPT_IN_AD_NEWS.HasValue || lead.OPT_IN_FINANCE.HasValue)
			{
				new FatClienteModulo().AtualizaOptInDrabetix(novoContato.Empresa, novoContato.Revenda, novoContato.Cliente, lead);
			}
			
			// A visit providencia is recorded only when the lead carries a visit date. It uses the
			// new contact number and the contact's user.
			if (lead.VISIT_DATE.HasValue)
			{
				IncluiVisitaProvidenciaDrabetixDealer(codContato, novoContato.Empresa, novoContato.Revenda, novoContato.Usuario, lead.VISIT_DATE.Value);
			}

			return codContato;
		}

		#endregion Lead Drabetix
		#endregion Drabetix Dealer
	}
}
