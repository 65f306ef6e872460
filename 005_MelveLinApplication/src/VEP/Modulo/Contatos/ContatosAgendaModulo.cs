/*
 * Lists the open contacts with origin 'P' for one empresa and revenda, running a single SQL
 * statement on either SQL Server or Oracle and mapping each row to ContatosAgendaModel.
 * ObterListaAgenda builds the base select, appends filters chosen by opcaoContato and by the
 * user's status, then orders by the next contact date. SqlDiaMesAniversario supplies the birthday
 * day and month columns in the dialect of the current connection. Empresa, Revenda and Usuario are
 * bound as named parameters, while the current date and time are written into the SQL text as
 * literals when the statement is built.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.VEP.Contatos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.VEP.Modulo.Contatos
{
	public class ContatosAgendaModulo : BaseModulo
	{
		/// <summary>
		/// An opcaoContato of 1, 2 or 3 adds a filter on counter parts sales (pec_peca_balcao), and
		/// any other value adds none. Users whose status is "U" see only their own contacts; other
		/// users see every matching contact of the revenda.
		/// </summary>
		public List<ContatosAgendaModel> ObterListaAgenda(int empresa, int revenda, int usuario, int opcaoContato)
		{
			// Anything that is not SQL Server is treated as Oracle; this name tells CNPUtils how
			// to format the date literals.
			string bancoDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
			// PreAnalise is 'S' when the client has a pre-approved credit analysis from the last
			// five days, and null otherwise, because MIN over no rows yields null. SituacaoCon
			// takes the first match in this order: rescued 'R', open budget 'N', counter sale 'P',
			// providence 'C', otherwise 'I'. QuantidadeDias subtracts the contact date from now;
			// SQL Server casts the result to numeric and Oracle rounds it. ModeloInteresse uses
			// the interest with the highest INTERESSE number. StatusProvidencia ranks status 5
			// 'S', then an existing order 'P', then any pending part 'A', otherwise 'N'. FPF is
			// left joined to CLI, so clients without a FAT_PESSOA_FISICA row keep null birthday
			// columns.
			string sql = $@"select
						CAC.EMPRESA Empresa,
						CAC.DES_CONTATO DescricaoContato,
						CAC.DTA_VISITA_AGENDADA_PERSEG DataVisitaAgendada,
						(select	MIN('S') from FAT_CLIENTE_ANALISE_CREDITO LANRERIA
						where
							LANRERIA.CLIENTE = CAC.CLIENTE
							and LANRERIA.PRE_APROVADO = 'S'
							and LANRERIA.DTA_ANALISE >= {CNPUtils.DataPSql(DateTime.Now.AddDays(-5), bancoDados)}) PreAnalise,
						CAC.NOVO_USADO NovoUsado,
						coalesce(
						(case CAC.RESGATE when 'S' then 'R'
						else null
					end),
						(case
							when(
							select
								count(*)
							from
								OFI_ORCAMENTO
							where
								empresa = cac.empresa
								and revenda = cac.revenda
								and contato = cac.contato
								and situacao in (0, 1)) > 0 then 'N'
							when(
							select
								COUNT(*)
							from
								PEC_PECA_BALCAO PPB
							where
								PPB.EMPRESA = CAC.EMPRESA
								and PPB.REVENDA = CAC.REVENDA
								and PPB.ATENDE_BALCAO = CAC.CONTATO) > 0 then 'P'
							when(select count(*) from CAC_PROVIDENCIA PROV where
								PROV.EMPRESA = CAC.EMPRESA
								and PROV.REVENDA = CAC.REVENDA
								and PROV.CONTATO = CAC.CONTATO) > 0 then 'C'
							else 'I'
						end)) SituacaoCon,
						CAP.QUESTIONARIO Questionario,
						coalesce(CAC.POSVENDA, 'N') PosVenda,
						CAC.CLIENTE Cliente,
						{(DbContext.IsSqlServer() ? "cast" : "round")}({CNPUtils.DataHoraPSql(DateTime.Now, bancoDados)} - CAC.DTA_CONTATO {(DbContext.IsSqlServer() ? " as numeric" : "")}) QuantidadeDias,
						CAC.DTA_CONTATO DataContato,
						CAC.REVENDA Revenda,
						CAC.ATIVO_PASSIVO AtivoPassivo,
						COT.DES_ORIGEM_TRAFEGO DescricaoOrigemTrafego,
						CASE
							CAC.ATIVO_PASSIVO WHEN 'A' THEN 'Ativo'
							ELSE 'Receptivo'
						END AtivoReceptivo,
						coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) ProximoContato,
						CAC.ORIGEM Origem,
						(select	MD.DES_MODELO from CAC_INTERESSE INTE, VEI_MODELO MD where
							INTE.EMPRESA = CAC.EMPRESA
							and INTE.REVENDA = CAC.REVENDA
							and INTE.CONTATO = CAC.CONTATO
							and INTE.EMPRESA = MD.EMPRESA
							and INTE.MODELO = MD.MODELO
							and INTE.INTERESSE = (
							select MAX(INTE2.INTERESSE) from CAC_INTERESSE INTE2 where
								INTE2.EMPRESA = INTE.EMPRESA
								and INTE2.REVENDA = INTE.REVENDA
								and INTE2.CONTATO = INTE.CONTATO)) ModeloInteresse,
						CASE
							CAC.ORIGEM WHEN 'A' THEN 'Mensagem SMS'
							WHEN 'C' THEN 'Consórcio'
							WHEN 'E' THEN 'Entradas'
							WHEN 'G' THEN 'Seguro'
							WHEN 'M' THEN 'Manual'
							WHEN 'O' THEN 'Oficina'
							WHEN 'P' THEN 'Peças'
							WHEN 'R' THEN 'Revisão'
							WHEN 'S' THEN 'Pesquisa Satisfação'
							WHEN 'T' THEN 'Telefone'
							WHEN 'V' THEN 'Veículos'
							WHEN 'K' THEN 'Atualização de KM'
						END DescricaoOrigem,
						CAC.CONTATO Contato,
						(select	MIN(PROP.PROPOSTA) from
							VEI_PROPOSTA PROP
						where
							PROP.EMPRESA = CAC.EMPRESA
							and PROP.REVENDA = CAC.REVENDA
							and PROP.CONTATO = CAC.CONTATO) Proposta,
						GUR.LOGIN Login,
						CLI.NOME Nome,
						{SqlDiaMesAniversario()}
						cast('' as varchar(3)) Aniversariante,
						CLI.DDD_TELEFONE DDDTelefone,
						CLI.TELEFONE NumeroBaseTelefone,
						CLI.DDD_CELULAR DDDCelular,
						CLI.CELULAR NumeroBaseCelular,
						coalesce((
						select
							'SIM'
						from
							FAT_CATEGORIA_CLIENTE CAT
						where
							CAT.CATEGORIA = CLI.CATEGORIA
							and CAT.FROTISTA = 'S'), 'NÃO') Frotista,
						case
							when CAC.CAMPANHA is null then 'NÃO'
							else 'SIM'
						end Campanha,
						case
							CLI.PROCON when 'S' then 'SIM'
							else 'NÃO'
						end Procon,
						(select	count(*) from
							CAC_PROVIDENCIA PROV
						where
							PROV.EMPRESA = CAC.EMPRESA
							and PROV.REVENDA = CAC.REVENDA
							and PROV.CONTATO = CAC.CONTATO) Providencias,
						(select	STT.DES_SUBTIPO	from
							CAC_SUBTIPO_TRAFEGO STT
						where
							STT.EMPRESA = CAC.EMPRESA
							and STT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO
							and STT.SUBTIPO = CAC.SUBTIPO_TRAFEGO) SubTipoTrafego,
						case
							CAC.ATENCAO_VENDEDOR WHEN 'S' THEN 'Atenção'
						end AtencaoVendedor,
						CAC.PROXIMO_CONTATO_PERSEGUIDORA ProximoContatoPerseguidora,
						(case
							when(
							select
								count(*)
							from
								pec_peca_balcao ppb
							where
								ppb.empresa = cac.empresa
								and ppb.revenda = cac.revenda
								and ppb.atende_balcao = cac.contato
								and ppb.motivo is not null) > 0 then 'S'
							else 'N'
						end) ProblemaExpedicao,
						(case
							when(
							select count(*) from
								ofi_peca_pendente opp
							where
								opp.empresa = cac.empresa
								and opp.revenda = cac.revenda
								and opp.contato = cac.contato
								and opp.status_providencia = 5) > 0 then 'S'
							when(select count(*) from ofi_peca_pendente opp where
								opp.empresa = cac.empresa
								and opp.revenda = cac.revenda
								and opp.contato = cac.contato
								and opp.pedido is not null) > 0 then 'P'
							when(select	count(*) from
								ofi_peca_pendente opp
							where
								opp.empresa = cac.empresa
								and opp.revenda = cac.revenda
								and opp.contato = cac.contato) > 0 then 'A'
							else 'N'
						end) StatusProvidencia
					from
						GER_USUARIO GUR,
						CAC_ORIGEM_TRAFEGO COT,
						FAT_CLIENTE CLI
					left join FAT_PESSOA_FISICA FPF on
						(FPF.CLIENTE = CLI.CLIENTE) ,
						CAC_CONTATO CAC
					left join CAC_AGENDA_PESQUISA CAP on
						(CAP.EMPRESA = CAC.EMPRESA
						and CAP.REVENDA = CAC.REVENDA
						and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA)
					where
						CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
						and CAC.CLIENTE = CLI.CLIENTE
						and CAC.EMPRESA = COT.EMPRESA
						and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO
						and CAC.ORIGEM = 'P'
						and(((CAC.EMPRESA = :Empresa
						and CAC.REVENDA = :Revenda)))
						and CAC.SITUACAO <> 'F'	";
			// Keeps contacts that have at least one counter sale and none with a motivo set. The
			// left join to FAT_EXPEDICAO removes no rows, so ppb.motivo alone decides the result.
			// For example, a contact whose only counter sale has a null motivo is kept, and the
			// same contact is dropped once that motivo is filled.
			if (opcaoContato == 1)
			{
				sql += @" and not exists(select FE.CONTATO from pec_peca_balcao ppb left join FAT_EXPEDICAO FE on (ppb.empresa = fe.empresa
						 and ppb.revenda = fe.revenda and ppb.atende_balcao = fe.contato) where ppb.EMPRESA = CAC.EMPRESA
						 and ppb.REVENDA = CAC.REVENDA and ppb.atende_balcao = CAC.CONTATO and (ppb.motivo is not null))
						 and exists(select CAC.CONTATO from pec_peca_balcao ppb where ppb.EMPRESA = CAC.EMPRESA and ppb.REVENDA = CAC.REVENDA
						 and ppb.atende_balcao = CAC.CONTATO)";
			}
			else if (opcaoContato == 2)
			{
				// The inner join requires the counter sale to have a matching FAT_EXPEDICAO row,
				// and that sale must also have a motivo or a romaneio.
				sql += @" and exists (select FE.CONTATO from pec_peca_balcao ppb inner join FAT_EXPEDICAO FE on (ppb.empresa = fe.empresa and ppb.revenda = fe.revenda and
						ppb.atende_balcao = fe.contato) WHERE ppb.EMPRESA = CAC.EMPRESA AND ppb.REVENDA = CAC.REVENDA AND ppb.atende_balcao = CAC.CONTATO
						and (ppb.motivo is not null or ppb.romaneio is not null))";
			}
			else if (opcaoContato == 3)
			{
				// Keeps only contacts that have no counter sale at all.
				sql += @" and not exists(select ppb.atende_balcao from pec_peca_balcao ppb WHERE ppb.EMPRESA = CAC.EMPRESA 
						AND ppb.REVENDA = CAC.REVENDA AND ppb.atende_balcao = CAC.CONTATO)";
			}
			// Status "U" limits the list to contacts forwarded to this user, plus rescued contacts
			// that were first forwarded to them. Both references to :Usuario bind the same value.
			if (GerUsuario.BuscaStatus(usuario) == "U")
			{
				sql += " and ((CAC.USUARIO_ENCAMINHADO = :Usuario) or (CAC.USUARIO_ENCAMINHADO_ORIGINAL = :Usuario and CAC.RESGATE = 'S'))";
			}
			// Uses the same expression as the ProximoContato column, so contacts with no new
			// contact date fall back to their contact date.
			sql += @" order by
						coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO)";
			// Usuario is always passed, even when the status filter was not appended and the SQL
			// never references it.
			return DbContext.ObterLista<ContatosAgendaModel>(sql, new
			{
				Empresa = empresa,
				Revenda = revenda,
				Usuario = usuario
			});
		}

		/// <summary>
		/// The returned fragment ends with a comma because it is inserted in the middle of the
		/// select list, just before Aniversariante. Oracle needs EXTRACT, and the other dialect
		/// uses DAY and MONTH.
		/// </summary>
		private string SqlDiaMesAniversario()
		{
			if (DbContext.IsOracle())
			{
				return " EXTRACT(DAY FROM FPF.DTA_NASCIMENTO) DiaAniversario, EXTRACT(MONTH FROM FPF.DTA_NASCIMENTO) MesAniversario, ";
			}
			return " DAY(FPF.DTA_NASCIMENTO) DiaAniversario, MONTH(FPF.DTA_NASCIMENTO) MesAniversario, ";
		}
	}
}
