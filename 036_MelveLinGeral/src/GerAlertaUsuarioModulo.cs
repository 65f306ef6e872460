/*
 * Reads and writes the GER_ALERTA_USUARIO rows that link an alert to a user, and builds per-user
 * summaries of pending items from GER_ALERTA and several other tables. Each method sends fixed SQL
 * text through the DbContext given to the constructor and passes the caller's optional transaction
 * through. Colon-prefixed placeholders are bound from an object whose property names match them. A
 * link row is identified by the pair (ID_ALERTA, USUARIO). The three write methods return a
 * Portuguese message built from the affected row count; update and delete wrap failures in
 * BeltaroException, while insert lets them propagate.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Geral
{
	namespace Modulos
	{
		public class GerAlertaUsuarioModulo : BaseModulo
		{
			/// <summary>
			/// Forwards a null context to the constructor below; nothing else is set up here.
			/// </summary>
			public GerAlertaUsuarioModulo() : this((IMelveLinDbContext)null)
			{
			}

			public GerAlertaUsuarioModulo(IMelveLinDbContext dbContext) : base(dbContext)
			{
			}

			/// <summary>
			/// Returns every link row with no filter, so the empty anonymous object carries no
			/// parameters. The column aliases give the result columns the model's property names.
			/// </summary>
			public List<GerAlertaUsuarioModel> ObterListaGerAlertaUsuario(IDbTransaction transaction = null)
			{
				string SQL = "SELECT \n\t\t\t\t\t\tID_ALERTA IdAlerta,\n\t\t\t\t\t\tUSUARIO Usuario\n\t\t\t\t\tFROM GER_ALERTA_USUARIO";

				List<GerAlertaUsuarioModel> ret = DbContext.ObterLista<GerAlertaUsuarioModel>(SQL, new { }, transaction);

				return ret;
			}

			/// <summary>
			/// Restricts the list to one alert. The anonymous object's property takes its name from
			/// the parameter idAlerta, which is what fills :idAlerta, so renaming the parameter
			/// would break the binding.
			/// </summary>
			public List<GerAlertaUsuarioModel> ObterListaGerAlertaUsuario(GerAlertaId idAlerta, IDbTransaction transaction = null)
			{
				string SQL = "SELECT \n\t\t\t\t\t\tID_ALERTA IdAlerta,\n\t\t\t\t\t\tUSUARIO Usuario\n\t\t\t\t\tFROM GER_ALERTA_USUARIO\n\t\t\t\t\tWHERE \n\t\t\t\t\t\tID_ALERTA = :idAlerta";

				List<GerAlertaUsuarioModel> ret = DbContext.ObterLista<GerAlertaUsuarioModel>(SQL, new { idAlerta }, transaction);

				return ret;
			}

			/// <summary>
			/// Looks up one link by its full key, matching both columns with AND. The identifier's
			/// IdAlerta and Usuario properties fill the two placeholders.
			/// </summary>
			public GerAlertaUsuarioModel ObterRegistroGerAlertaUsuario(GerAlertaUsuarioBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
				string SQL = "SELECT \n\t\t\t\t\t\tID_ALERTA IdAlerta,\n\t\t\t\t\t\tUSUARIO Usuario\n\t\t\t\t\tFROM GER_ALERTA_USUARIO \n\t\t\t\t\tWHERE \n\t\t\t\t\t\tID_ALERTA = :IdAlerta\n\t\t\t\t\tAND USUARIO = :Usuario";

				GerAlertaUsuarioModel ret = DbContext.Obter<GerAlertaUsuarioModel>(SQL, identificadorRegistro, transaction);

				return ret;
			}

			public string CriaRegistroGerAlertaUsuario(GerAlertaUsuarioModel registro, IDbTransaction transaction = null)
			{
				string ret;
				string SQL = "INSERT INTO GER_ALERTA_USUARIO (\n\t\t\t\t\tID_ALERTA,\n\t\t\t\t\tUSUARIO)\n\t\t\t\t\tVALUES (\n\t\t\t\t\t:IdAlerta,\n\t\t\t\t\t:Usuario)";
				// Any positive affected count is treated as success, which for this single-row
				// INSERT means 1. Database errors are not caught here, unlike in the update and
				// delete methods.
				if (DbContext.Execute(SQL, registro, transaction: transaction) > 0)
				{
					ret = "Registro gravado com sucesso";
				}
				else
				{
					ret = "Nenhum registro foi gravado";
				}

				return ret;
			}

			public string AlteraRegistroGerAlertaUsuario(GerAlertaUsuarioModel registro, GerAlertaUsuarioBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
				string ret;
				// Both key columns are in the SET list, so an update can move a link to another
				// alert or user, while the Original* placeholders find the row as it was. Example:
				// changing (10, 5) to (10, 6) sets USUARIO to 6 on the row where ID_ALERTA = 10
				// and USUARIO = 5.
				string SQL = "UPDATE GER_ALERTA_USUARIO SET \n\t\t\t\t\t\tID_ALERTA = :IdAlerta,\n\t\t\t\t\t\tUSUARIO = :Usuario\n\t\t\t\t\tWHERE\n\t\t\t\t\t\tID_ALERTA = :OriginalIdAlerta\n\t\t\t\t\tAND USUARIO = :OriginalUsuario";

				try
				{
					// GerAlertaUsuarioUpdateModel combines the new values and the old key into one
					// parameter object. That is how the same columns can be bound both as new
					// values and as Original* placeholders.
					if (DbContext.Execute(SQL, new GerAlertaUsuarioUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0)
					{
						ret = "Registro atualizado com sucesso";
					}
					else
					{
						// Zero rows means no link matched the original key, and this is reported
						// as a message rather than an error.
						ret = "Nenhum registro foi atualizado";
					}
				}
				catch (Exception ex)
				{
					// Every failure, whatever its cause, is rethrown as BeltaroException with code
					// 412. The full inner exception text is appended to the message.
					throw new BeltaroException(
							"Erro ao atualizar registro na tabela 'GER_ALERTA_USUARIO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
							detailedMessage: "",
							stack: null,
							errorCode: 412,
							sqlQuery: "",
							parametros: null
							);
				}

				return ret;
			}

			/// <summary>
			/// Deletes by the explicit key pair. The two arguments are packed into a
			/// GerAlertaUsuarioModel only so that its properties bind :IdAlerta and :Usuario.
			/// </summary>
			public string ExcluiRegistroGerAlertaUsuario(long IdAlerta, int Usuario, IDbTransaction transaction = null)
			{
				string ret;
				string SQL = "DELETE FROM GER_ALERTA_USUARIO WHERE ID_ALERTA = :IdAlerta\n\t\t\t\t\tAND USUARIO = :Usuario";

				try
				{
					int qtdeRegistros = DbContext.Execute(SQL, new GerAlertaUsuarioModel()
					{
						IdAlerta = IdAlerta,
						Usuario = Usuario
					}, transaction: transaction);
					// Both key columns are matched, so more than one row is removed only if the
					// table holds the same pair more than once.
					if (qtdeRegistros > 0)
					{
						ret = qtdeRegistros.ToString() + " registro(s) excluído(s) com sucesso";
					}
					else
					{
						ret = "Nenhum registro foi excluído.";
					}
				}
				catch (Exception ex)
				{
					// Unlike the update path, detailedMessage is left to its default here.
					throw new BeltaroException(
							"Erro ao excluir registro na tabela 'GER_ALERTA_USUARIO'." + ex.ToString(),
							stack: null,
							errorCode: 412,
							sqlQuery: "",
							parametros: null);
				}

				return ret;
			}

			/// <summary>
			/// Lists every GER_ALERTA row, once per matching link for the given user, with
			/// UsuarioTemAlerta marking whether that user is linked. The user filter sits in the
			/// LEFT JOIN's ON clause rather than in a WHERE, so alerts without a link still appear
			/// with 'N'. Example: with a link (3, 7), usuario 7 gives alert 3 'S' and usuario 8
			/// gives it 'N'.
			/// </summary>
			public List<GerAlertaUsuarioModel> ObterListaGerAlertaUsuarioAtivo(int usuario, IDbTransaction transaction = null)
			{
				// COALESCE turns the missing join side into 0, so the CASE yields 'N'. A stored
				// ID_ALERTA of 0 or less would also yield 'N'.
				string SQL = @"SELECT GA.ID IdAlerta, 
                                GA.ALERTA DescricaoAlerta, 
             CASE WHEN COALESCE(GAU.ID_ALERTA,0) > 0 THEN 'S' ELSE 'N' end UsuarioTemAlerta  
                           FROM GER_ALERTA GA 
                      LEFT JOIN GER_ALERTA_USUARIO GAU on (GAU.ID_ALERTA = GA.ID and GAU.USUARIO = :usuario) ";

				List<GerAlertaUsuarioModel> ret = DbContext.ObterLista<GerAlertaUsuarioModel>(SQL, new { usuario }, transaction);

				return ret;
			}

			/// <summary>
			/// Returns, for each alert, how many items are pending and the latest date among them.
			/// Each UNION part is tied to one GER_ALERTA row by a fixed ID and counts a different
			/// table. count(column) skips the nulls left by an unmatched LEFT JOIN, so no match
			/// gives 0 and a null date. Example: three pending transfers give QtdPendente 3 and
			/// their latest DTA_INCLUSAO.
			/// </summary>
			public List<GerAlertaUsuarioAtivoModel> ObterListaGerAlertaUsuarioNotificacao(int empresa, int revenda, int usuario, IDbTransaction transaction = null)
			{
				string SQL;
				//Quando 'usuario' for igual a zero, deverá ser retornado 'dados' para o 'grupo de alerta' do produto/serviço de modo geral (sem um usuário em específico).
				if (usuario == 0)
				{
					// The {n} holes in this interpolated string hold integer literals, so they
					// become plain numbers in the SQL, not bind parameters. In this branch
					// :usuario is 0, so the user columns are matched against 0. The filters sit in
					// ON clauses, so six parts return their alert row even at count 0; the
					// e-commerce part's INNER JOIN on CAC_CONTATO drops that row when no order
					// matches. A null APROVADO or FULFILLMENT_STATUS counts as pending through
					// COALESCE. The transfer-order part filters by company and REVENDA_TRANSF
					// only, not by user.
					SQL = $@"select ga.ID , ga.ALERTA, count(gap.APROVACAO) QtdPendente, max(gap.DTA_INCLUSAO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        left join GER_APROVACAO gap on (gap.EMPRESA = :empresa and gap.REVENDA = :revenda and gap.USUARIO_APROV = :usuario and COALESCE(gap.APROVADO, 'P') not in ('S', 'N'))
                        where ga.ID = {1}
                        GROUP by ga.ID, ga.ALERTA
                        UNION
                        select ga.ID , ga.ALERTA, count(gat.ID) QtdPendente, max(gat.DTA_INCLUSAO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        left join GER_ALERTA_TRANSFERENCIA gat on (gat.EMPRESA = :empresa and gat.REVENDA = :revenda and gat.USUARIO = :usuario and gat.STATUS = 'P')
                        where ga.ID = {2}
                        GROUP by ga.ID, ga.ALERTA
                        UNION 
                        select ga.ID , ga.ALERTA, count(ppe.ID_ECOMMERCE) QtdPendente, max(ppe.DTA_PEDIDO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        left join PEC_PEDIDO_ECOMMERCE ppe on (COALESCE(ppe.FULFILLMENT_STATUS, 'PENDING') in  ('PENDING', 'WAITING', 'PICKING', 'CHECKED', 'BILLING', 'BILLING_CONFIRMATION', 'PICKUP_READY'))
                        inner join CAC_CONTATO cc on (cc.CONTATO = ppe.CONTATO and cc.EMPRESA = :empresa and cc.REVENDA = :revenda and cc.USUARIO_ENCAMINHADO = :usuario)
                        where ga.ID = {3}
                        GROUP by ga.ID, ga.ALERTA
                        UNION 
                        select ga.ID , ga.ALERTA, count(ganp.ID) QtdPendente, max(ganp.DTA_INCLUSAO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        left join GER_ALERTA_PRODUTO ganp on (ganp.EMPRESA  = :empresa and ganp.REVENDA = :revenda and ganp.USUARIO = :usuario and ganp.STATUS = 'P')
                        where ga.ID = {4}
                        GROUP by ga.ID, ga.ALERTA
                        UNION 
                        select ga.ID , ga.ALERTA, count(gas.ID) QtdPendente, max(gas.DTA_INCLUSAO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        left join GER_ALERTA_SERVICO gas on (gas.EMPRESA = :empresa and gas.REVENDA = :revenda and gas.USUARIO = :usuario and gas.STATUS = 'P')
                        where ga.ID = {5}
                        GROUP by ga.ID, ga.ALERTA
                        UNION
                        select ga.ID , ga.ALERTA, count(gm.USUARIO_DESTINO) QtdPendente, max(gm.DTA_MENSAGEM) DtaUltimoAlerta
                        from GER_ALERTA GA
                        left join GER_MENSAGEM gm on (gm.USUARIO_DESTINO = :usuario and gm.SITUACAO = 'N')
                        where ga.ID = {8}
                        GROUP by ga.ID, ga.ALERTA
                        UNION
                        select ga.ID , ga.ALERTA, count(ppts.ID) QtdPendente, max(ppts.DATA_PEDIDO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        left join PEC_PEDIDO_TRANSF_SIMPLIFICADA ppts on (ppts.EMPRESA = :empresa and ppts.REVENDA_TRANSF = :revenda and ppts.STATUS = '0')
                        where ga.ID = {9}
                        GROUP by ga.ID, ga.ALERTA";
				}
				else
				{
					// In this branch, EMPRESA, REVENDA and USUARIO are tested in WHERE against
					// left-joined columns. An alert with no matching pending item therefore
					// returns no row rather than a zero count. The message part has no such
					// filter, so for a subscribed user it yields a row even at 0. The last part
					// is limited to the given user's subscription to alert 9 in that company and
					// branch.
					SQL = $@"select ga.ID , ga.ALERTA, count(gap.APROVACAO) QtdPendente, max(gap.DTA_INCLUSAO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        inner join GER_ALERTA_USUARIO gau on (gau.ID_ALERTA = ga.ID)
                        left join GER_APROVACAO gap on (gap.USUARIO_APROV = gau.USUARIO and COALESCE(gap.APROVADO, 'P') not in ('S', 'N'))
                        where gap.EMPRESA = :empresa
                        and gap.REVENDA = :revenda
                        and gau.USUARIO = :usuario
                        and ga.ID = {1}
                        GROUP by ga.ID, ga.ALERTA
                        UNION
                        select ga.ID , ga.ALERTA, count(gat.ID) QtdPendente, max(gat.DTA_INCLUSAO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        inner join GER_ALERTA_USUARIO gau on (gau.ID_ALERTA = ga.ID)
                        left join GER_ALERTA_TRANSFERENCIA gat on (gat.USUARIO = gau.USUARIO and gat.STATUS = 'P')
                        where gat.EMPRESA = :empresa
                        and gat.REVENDA = :revenda
                        and gau.USUARIO = :usuario
                        and ga.ID = {2}
                        GROUP by ga.ID, ga.ALERTA
                        UNION 
                        select ga.ID , ga.ALERTA, count(ppe.ID_ECOMMERCE) QtdPendente, max(ppe.DTA_PEDIDO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        inner join GER_ALERTA_USUARIO gau on (gau.ID_ALERTA = ga.ID)
                        left join PEC_PEDIDO_ECOMMERCE ppe on (COALESCE(ppe.FULFILLMENT_STATUS, 'PENDING') in  ('PENDING', 'WAITING', 'PICKING', 'CHECKED', 'BILLING', 'BILLING_CONFIRMATION', 'PICKUP_READY'))
                        left join CAC_CONTATO cc on (cc.CONTATO = ppe.CONTATO and cc.USUARIO_ENCAMINHADO = gau.USUARIO)
                        where cc.EMPRESA  = :empresa
                        and cc.REVENDA = :revenda
                        and gau.USUARIO = :usuario
                        and ga.ID = {3}
                        GROUP by ga.ID, ga.ALERTA
                        UNION 
                        select ga.ID , ga.ALERTA, count(ganp.ID) QtdPendente, max(ganp.DTA_INCLUSAO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        inner join GER_ALERTA_USUARIO gau on (gau.ID_ALERTA = ga.ID)
                        left join GER_ALERTA_PRODUTO ganp on (ganp.USUARIO = gau.USUARIO and ganp.STATUS = 'P')
                        where ganp.EMPRESA  = :empresa
                        and ganp.REVENDA = :revenda
                        and gau.USUARIO = :usuario
                        and ga.ID = {4}
                        GROUP by ga.ID, ga.ALERTA
                        UNION 
                        select ga.ID , ga.ALERTA, count(gas.ID) QtdPendente, max(gas.DTA_INCLUSAO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        inner join GER_ALERTA_USUARIO gau on (gau.ID_ALERTA = ga.ID)
                        left join GER_ALERTA_SERVICO gas on (gas.USUARIO = gau.USUARIO and gas.STATUS = 'P')
                        where gas.EMPRESA  = :empresa
                        and gas.REVENDA = :revenda
                        and gau.USUARIO = :usuario
                        and ga.ID = {5}
                        GROUP by ga.ID, ga.ALERTA
                        UNION
                        select ga.ID , ga.ALERTA, count(gm.USUARIO_DESTINO) QtdPendente, max(gm.DTA_MENSAGEM) DtaUltimoAlerta
                        from GER_ALERTA GA
                        inner join GER_ALERTA_USUARIO gau on (gau.ID_ALERTA = ga.ID)
                        left join GER_MENSAGEM gm on (gm.USUARIO_DESTINO = gau.USUARIO and gm.SITUACAO = 'N')
                        where gau.USUARIO = :usuario
                        and ga.ID = {8}
                        GROUP by ga.ID, ga.ALERTA
                        UNION
                        select ga.ID , ga.ALERTA, count(ppts.ID) QtdPendente, max(ppts.DATA_PEDIDO) DtaUltimoAlerta
                        from GER_ALERTA GA
                        inner join GER_ALERTA_USUARIO gau on (gau.ID_ALERTA = ga.ID)
                        left join PEC_PEDIDO_TRANSF_SIMPLIFICADA ppts on (ppts.EMPRESA = :empresa and ppts.REVENDA_TRANSF = :revenda and ppts.STATUS = '0')
                        where ppts.EMPRESA = :empresa
                        and ppts.REVENDA_TRANSF = :revenda
                        and gau.USUARIO = :usuario
                        and ga.ID = {9}
                        GROUP by ga.ID, ga.ALERTA";
				}

				// Both branches bind from this one object, so its property names must match
				// :empresa, :revenda and :usuario in whichever SQL text was chosen.
				List<GerAlertaUsuarioAtivoModel> ret = DbContext.ObterLista<GerAlertaUsuarioAtivoModel>(SQL, new { empresa, revenda, usuario }, transaction);

				return ret;
			}
		}
	}
}
