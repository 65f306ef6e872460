/*
 * Looks up the vehicles linked to a workshop customer and loads one vehicle's record for the
 * vehicle-swap screen. BuscaVeiculosCliente picks one of several fixed SQL texts from the request
 * flags and runs it as a list query. SelRegistroVeiculosCliente builds and executes a
 * selection-list object over the same owner/user vehicle set. TrocaVeiculoCliente resolves a
 * single vehicle through up to three successive queries, stopping at the first that returns a row,
 * and then fills screen-control flags from the revenda's brand. The first of those queries comes
 * from MontaPrimeiroSqlTrocaVeiculoCliente.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace MelveLin.Oficina.Modulo;

public partial class OfiFichaSeguimentoModulo : BaseModulo, IOfiFichaSeguimentoModulo
{
	/// <summary>
	/// Returns the customer's vehicles as one flat list. Each SQL branch projects the same column
	/// aliases so the rows map onto BuscaVeiculosClienteResult. The request object is changed in
	/// place (date and chassis pattern) and is then passed whole as the parameter source, so the
	/// caller sees the altered values afterwards.
	/// </summary>
	public List<BuscaVeiculosClienteResult> BuscaVeiculosCliente(BuscaVeiculosClienteRequest request)
	{
		// A missing processing date defaults to the current moment, so the contract subqueries
		// below always have a date to compare against.
		if (!request.DataProcessamento.HasValue)
		{
			request.DataProcessamento = DateTime.Now;
		}
		// Truncating to midnight makes the contract date window compare whole days. For example,
		// 15:30 on the 10th becomes 00:00 on the 10th, so a contract with dta_final on the 10th
		// still counts as active.
		request.DataProcessamento = request.DataProcessamento.Value.Date;
		// The chassis is wrapped for a LIKE match, so "ABC12" becomes "%ABC12%" and matches any
		// chassis containing it. Running this twice on the same request would add another pair of
		// percent signs, which still matches the same rows.
		if (!string.IsNullOrEmpty(request.Chassi))
		{
			request.Chassi = "%" + request.Chassi + "%";
		}
		// Exactly one assignment below sets this, depending on PesquisarVeiculoEmAtendimento,
		// Chassi and Frota in that order of precedence.
		string sql;
		// This mode unions registered vehicles with open service appointments that have no chassis
		// yet. Chassi takes precedence over Frota when choosing the vehicle part. Frota alone
		// decides which appointment part is appended.
		if (request.PesquisarVeiculoEmAtendimento)
		{
			// In every vehicle query here, the Contrato subquery returns the highest contract
			// number among maintenance contracts linked to the chassis and active on
			// :DataProcessamento. A contract from the 1st to the 5th is skipped for a date of the
			// 10th; one starting on the 1st with no end date is included.
			if (!string.IsNullOrEmpty(request.Chassi))
			{
				// Matches the chassis pattern among vehicles the customer currently owns
				// (proprietario_atual = 'S'), plus vehicles where the customer is listed as a user
				// (cliente_usuario). UNION drops rows that appear in both halves. Every vehicle
				// row reports Contato 0.
				sql = "select fs.MODELO Modelo, \r\n                                fs.DTA_VENDA DtaVenda, \r\n                                fs.CHASSI Chassi, \r\n                                fs.PLACA Placa, \r\n                                fs.COD_FROTA CodFrota, \r\n                                fp.VENDEDOR Vendedor, \r\n                                fs.ANO_MODELO AnoModelo, \r\n                                fs.ANO_FABRICACAO AnoFabricao, \r\n                                fs.LISTA_NEGRA ListaNegra, \r\n                              fs.REVISAO_ANTECIPADA RevisaoAntecipada, \r\n                              vemo.DES_MODELO DesModelo, \r\n                             (select max(cm.contrato) \r\n                                from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                               where cc.empresa = cm.empresa  \r\n                                 and cc.revenda = cm.revenda  \r\n                                 and cc.contrato= cm.contrato \r\n                                 and cc.chassi = fs.chassi \r\n                                 and cm.dta_inicial <= :DataProcessamento\r\n                                 and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato,\r\n                              cast('0' as integer) Contato \r\n                         from ofi_ficha_proprietario fp \r\n                              inner join ofi_ficha_seguimento fs \r\n                           on (fp.chassi = fs.chassi) \r\n                              left outer join vei_modelo vemo\r\n                           on (fs.empresa = vemo.empresa)\r\n                          and (fs.modelo = vemo.modelo) \r\n                        where fs.chassi like :Chassi\r\n                          and fp.chassi  = fs.chassi\r\n                          and fp.cliente = :Cliente\r\n                          and fp.proprietario_atual = 'S'\r\n\r\n                        union \r\n\r\n                       select fs.MODELO Modelo, \r\n                                fs.DTA_VENDA DtaVenda, \r\n                                fs.CHASSI Chassi, \r\n                                fs.PLACA Placa, \r\n                                fs.COD_FROTA CodFrota, \r\n                                fp.VENDEDOR Vendedor,                        \r\n                                fs.ANO_MODELO AnoModelo, \r\n                                fs.ANO_FABRICACAO AnoFabricao, \r\n                                fs.LISTA_NEGRA ListaNegra, \r\n                              fs.REVISAO_ANTECIPADA RevisaoAntecipada, \r\n                              vemo.DES_MODELO DesModelo, \r\n                             (select max(cm.contrato) \r\n                                from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                               where cc.empresa = cm.empresa  \r\n                                 and cc.revenda = cm.revenda  \r\n                                 and cc.contrato= cm.contrato \r\n                                 and cc.chassi = fs.chassi \r\n                                 and cm.dta_inicial <= :DataProcessamento\r\n                                 and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato,\r\n                              cast('0' as integer) Contato\r\n                         from ofi_ficha_proprietario_usuario fpu\r\n                              inner join ofi_ficha_proprietario fp \r\n                           on (fp.chassi  = fpu.chassi)\r\n                          and (fp.cliente = fpu.cliente)\r\n                              inner join ofi_ficha_seguimento fs \r\n                           on (fs.chassi = fpu.chassi) \r\n                              left outer join vei_modelo vemo\r\n                           on (fs.empresa = vemo.empresa)\r\n                          and (fs.modelo = vemo.modelo) \r\n                        where fpu.chassi like :Chassi\r\n                          and fpu.cliente_usuario = :Cliente ";
			}
			else if (!string.IsNullOrEmpty(request.Frota))
			{
				// With a fleet code and no chassis, vehicles are filtered only by fs.cod_frota,
				// with no customer condition, and Vendedor is returned as an empty one-character
				// value. The customer still restricts the appointment part appended below.
				sql = "select fs.MODELO Modelo, \r\n                                fs.DTA_VENDA DtaVenda, \r\n                                fs.CHASSI Chassi, \r\n                                fs.PLACA Placa, \r\n                                fs.COD_FROTA CodFrota,  \r\n                                cast('' as char(1)) Vendedor, \r\n                                fs.ANO_MODELO AnoModelo, \r\n                                fs.ANO_FABRICACAO AnoFabricacao, \r\n                                fs.LISTA_NEGRA ListaNegra, \r\n                                fs.REVISAO_ANTECIPADA RevisaoAtencipada, \r\n                                vemo.DES_MODELO DesModelo, \r\n                               (select max(cm.contrato) \r\n                                  from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                                 where cc.empresa = cm.empresa  \r\n                                   and cc.revenda = cm.revenda  \r\n                                   and cc.contrato= cm.contrato \r\n                                   and cc.chassi = fs.chassi \r\n                                   and cm.dta_inicial <= :DataProcessamento\r\n                                   and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato,\r\n                           cast('0' as integer) Contato \r\n                          from  ofi_ficha_seguimento fs \r\n                          left outer join vei_modelo vemo on (fs.empresa = vemo.empresa) and (fs.modelo = vemo.modelo) \r\n                          where fs.cod_frota = :Frota ";
			}
			else
			{
				// With neither chassis nor fleet, all vehicles the customer currently owns are
				// returned, plus those where the customer is a registered user.
				sql = "select \r\n                                fs.MODELO Modelo, \r\n                                fs.DTA_VENDA DtaVenda, \r\n                                fs.CHASSI Chassi,                       \r\n                                fs.PLACA Placa, \r\n                                fs.COD_FROTA CodFrota, \r\n                                fp.VENDEDOR Vendedor,               \r\n                                fs.ANO_MODELO AnoModelo, \r\n                                fs.ANO_FABRICACAO AnoFabricacao, \r\n                                fs.LISTA_NEGRA ListaNegra, \r\n                                fs.REVISAO_ANTECIPADA RevisaoAntecipada, \r\n                                vemo.DES_MODELO, \r\n                               (select max(cm.contrato) \r\n                                  from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                                 where cc.empresa = cm.empresa  \r\n                                   and cc.revenda = cm.revenda  \r\n                                   and cc.contrato= cm.contrato \r\n                                   and cc.chassi = fs.chassi \r\n                                   and cm.dta_inicial <= :DataProcessamento\r\n                                   and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato,\r\n                                cast('0' as integer) Contato\r\n                          from  ofi_ficha_proprietario fp \r\n                                inner join ofi_ficha_seguimento fs \r\n                             on  (fp.chassi = fs.chassi) \r\n                                left outer join vei_modelo vemo \r\n                             on (fs.empresa = vemo.empresa) \r\n                            and (fs.modelo = vemo.modelo) \r\n                          where fp.proprietario_atual = 'S' \r\n                            and fp.cliente = :Cliente\r\n\r\n                          union \r\n\r\n                         select \r\n                                fs.MODELO Modelo, \r\n                                fs.DTA_VENDA DtaVenda, \r\n                                fs.CHASSI Chassi,\r\n                                fs.PLACA Placa,\r\n                                fs.COD_FROTA CodFrota, \r\n                                fp.VENDEDOR Vendedor, \r\n                                fs.ANO_MODELO AnoModelo, \r\n                                fs.ANO_FABRICACAO AnoFabricacao, \r\n                                fs.LISTA_NEGRA ListaNegra, \r\n                                fs.REVISAO_ANTECIPADA RevisaoAntecipada, \r\n                                vemo.DES_MODELO DesModelo, \r\n                               (select max(cm.contrato) \r\n                                  from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                                 where cc.empresa = cm.empresa  \r\n                                   and cc.revenda = cm.revenda  \r\n                                   and cc.contrato= cm.contrato \r\n                                   and cc.chassi = fs.chassi \r\n                                   and cm.dta_inicial <= :DataProcessamento\r\n                                   and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato, \r\n                                cast('0' as integer) Contato\r\n                          from  ofi_ficha_proprietario_usuario fpu\r\n                                inner join ofi_ficha_proprietario fp\r\n                             on (fp.chassi  = fpu.chassi)\r\n                            and (fp.cliente = fpu.cliente)\r\n                                inner join ofi_ficha_seguimento fs \r\n                             on (fpu.chassi = fs.chassi) \r\n                                left outer join vei_modelo vemo \r\n                             on (fs.empresa = vemo.empresa) \r\n                            and (fs.modelo = vemo.modelo) \r\n                          where fpu.cliente_usuario = :Cliente ";
			}
			// The leading and trailing spaces keep the keyword separate from both the previous
			// query's last token and the appointment query that follows.
			sql = sql + " union ";
			// This choice depends only on Frota, so a request with both Chassi and Frota pairs the
			// chassis vehicle query with the fleet appointment query.
			if (!string.IsNullOrEmpty(request.Frota))
			{
				// Appointment rows put the scheduling date in DtaVenda and the appointment's
				// contact in Contato. They fix ListaNegra and RevisaoAntecipada to 'N' and
				// Contrato to 0. Only appointments without a chassis are included, whose fleet
				// code matches, whose contact belongs to the customer, and whose SITUACAO is not
				// 8.
				sql += " select distinct mv.MODELO Modelo,  \r\n                                 ato.dta_agendamento DtaVenda, \r\n                                 ato.CHASSI Chassi, \r\n                                 ato.PLACA Placa, \r\n                                 ato.COD_FROTA CodFrota, \r\n                                 v.nome Vendedor, \r\n                                 ato.ANO_MODELO AnoModelo, \r\n                                 ato.ANO_FABRICACAO AnoFabricacao, \r\n                                 cast('N' as CHAR(1)) ListaNegra, \r\n                                 cast('N' as CHAR(1)) RevisaoAntecipada, \r\n                                 mv.DES_MODELO DesModelo, \r\n                                 cast('0' as integer) Contrato, \r\n                                 ATO.Contato Contato\r\n                           from  OFI_ATENDIMENTO ATO, CAC_CONTATO CT, VEI_MODELO MV, FAT_VENDEDOR V \r\n                           where V.EMPRESA  = ATO.EMPRESA\r\n                           and   V.REVENDA  = ATO.REVENDA\r\n                           and   V.VENDEDOR = ATO.VENDEDOR\r\n                           and   MV.EMPRESA = ATO.EMPRESA\r\n                           and   MV.MODELO  = ATO.MODELO\r\n                           and   ATO.EMPRESA = CT.EMPRESA\r\n                           and   ATO.REVENDA = CT.REVENDA\r\n                           and   ATO.CONTATO = CT.CONTATO\r\n                           and   ATO.SITUACAO <> 8\r\n                           and   ATO.CHASSI is null\r\n                           and   ATO.COD_FROTA = :Frota\r\n                           and   CT.CLIENTE = :Cliente ";
			}
			else
			{
				// Without a fleet code, the appointment part is narrower than the fleet variant:
				// SITUACAO must equal 0 and the scheduling date must be after the truncated
				// processing date. An appointment scheduled for the processing day itself is
				// therefore left out.
				sql += " select distinct mv.MODELO Modelo,  \r\n                                 ato.dta_agendamento DtaVenda, \r\n                                 ato.CHASSI Chassi, \r\n                                 ato.PLACA Placa, \r\n                                 ato.COD_FROTA CodFrota, \r\n                                 v.nome Vendedor, \r\n                                 ato.ANO_MODELO AnoModelo, \r\n                                 ato.ANO_FABRICACAO AnoFabricao, \r\n                                 cast('N' as CHAR(1)) ListaNegra, \r\n                                 cast('N' as CHAR(1)) RevisaoAntecipada, \r\n                                 mv.DES_MODELO DesModelo, \r\n                                 cast('0' as integer) Contrato, \r\n                                 ATO.Contato Contato\r\n                           from  OFI_ATENDIMENTO ATO, CAC_CONTATO CT, VEI_MODELO MV, FAT_VENDEDOR V \r\n                           where V.EMPRESA  = ATO.EMPRESA\r\n                           and   V.REVENDA  = ATO.REVENDA\r\n                           and   V.VENDEDOR = ATO.VENDEDOR\r\n                           and   MV.EMPRESA = ATO.EMPRESA\r\n                           and   MV.MODELO  = ATO.MODELO\r\n                           and   ATO.EMPRESA = CT.EMPRESA\r\n                           and   ATO.REVENDA = CT.REVENDA\r\n                           and   ATO.CONTATO = CT.CONTATO\r\n                           and   ATO.SITUACAO = 0\r\n                           and   ATO.CHASSI is null\r\n                           and   ATO.DTA_AGENDAMENTO is not null\r\n                           and   ATO.DTA_AGENDAMENTO > :DataProcessamento\r\n                           and   CT.CLIENTE = :Cliente ";
			}
		}
		else if (!string.IsNullOrEmpty(request.Frota))
		{
			// Outside appointment mode the Chassi pattern is not used, even though it was wrapped
			// above. This query returns the owned and user vehicles of the customer that also
			// carry the fleet code. These rows include C.CALCULA_ICMRET_VENDA_DE from the customer
			// table and have no Contato column, and they are sorted by chassis.
			sql = "select \r\n                              fs.MODELO Modelo, \r\n                              fs.DTA_VENDA DtaVenda, \r\n                              fs.CHASSI Chassi,                          \r\n                              fs.PLACA Placa, \r\n                              fs.COD_FROTA CodFrota, \r\n                              fp.VENDEDOR Vendedor,            \r\n                              fs.ANO_MODELO AnoModelo, \r\n                              fs.ANO_FABRICACAO AnoFabricacao, \r\n                              fs.LISTA_NEGRA ListaNegra, \r\n                              fs.REVISAO_ANTECIPADA RevisaoAntecipada, \r\n                              C.CALCULA_ICMRET_VENDA_DE, \r\n                              vemo.DES_MODELO DesModelo, \r\n                             (select max(cm.contrato) \r\n                                from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                               where cc.empresa = cm.empresa  \r\n                                 and cc.revenda = cm.revenda  \r\n                                 and cc.contrato= cm.contrato \r\n                                 and cc.chassi = fs.chassi \r\n                                 and cm.dta_inicial <= :DataProcessamento\r\n                                 and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato \r\n                        from  ofi_ficha_proprietario fp \r\n                              inner join ofi_ficha_seguimento fs\r\n                           on (fp.chassi = fs.chassi) \r\n                              inner join fat_cliente c \r\n                           on (fp.cliente = c.cliente) \r\n                              left outer join vei_modelo vemo\r\n                           on (fs.empresa = vemo.empresa)\r\n                          and (fs.modelo = vemo.modelo) \r\n                        where fp.proprietario_atual = 'S'\r\n                        and   c.cliente  = :Cliente\r\n                        and   fs.cod_frota = :Frota\r\n\r\n                        union \r\n\r\n                       select fs.MODELO Modelo, \r\n                              fs.DTA_VENDA DtaVenda, \r\n                              fs.CHASSI Chassi,                        \r\n                              fs.PLACA Placa, \r\n                              fs.COD_FROTA CodFrota, \r\n                              fp.VENDEDOR Vendedor,                \r\n                              fs.ANO_MODELO AnoModelo, \r\n                              fs.ANO_FABRICACAO AnoFabricacao, \r\n                              fs.LISTA_NEGRA ListaNegra, \r\n                              fs.REVISAO_ANTECIPADA RevisaoAtencipada, \r\n                              C.CALCULA_ICMRET_VENDA_DE, \r\n                              vemo.DES_MODELO DesModelo, \r\n                             (select max(cm.contrato) \r\n                                from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                               where cc.empresa = cm.empresa  \r\n                                 and cc.revenda = cm.revenda  \r\n                                 and cc.contrato= cm.contrato \r\n                                 and cc.chassi = fs.chassi \r\n                                 and cm.dta_inicial <= :DataProcessamento\r\n                                 and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato \r\n                        from  ofi_ficha_proprietario_usuario fpu\r\n                              inner join ofi_ficha_proprietario fp \r\n                           on (fp.chassi  = fpu.chassi) \r\n                          and (fp.cliente = fpu.cliente) \r\n                              inner join ofi_ficha_seguimento fs\r\n                           on (fs.chassi = fpu.chassi) \r\n                              inner join fat_cliente c \r\n                           on (fp.cliente = c.cliente) \r\n                              left outer join vei_modelo vemo\r\n                           on (fs.empresa = vemo.empresa)\r\n                          and (fs.modelo = vemo.modelo) \r\n                        where fpu.cliente_usuario = :Cliente\r\n                        and   fs.cod_frota = :Frota\r\n                        order by chassi";
		}
		else
		{
			// Outside appointment mode, with no fleet code, every owned or user vehicle of the
			// customer is returned, sorted by chassis. The inner join to fat_cliente drops any
			// vehicle whose owner has no customer row.
			sql = "select \r\n                              fs.MODELO Modelo, \r\n                              fs.DTA_VENDA DtaVenda, \r\n                              fs.CHASSI Chassi,              \r\n                              fs.PLACA Placa, \r\n                              fs.COD_FROTA CodFrota, \r\n                              fp.VENDEDOR Vendedor,   \r\n                              fs.ANO_MODELO AnoModelo, \r\n                              fs.ANO_FABRICACAO AnoFabricao, \r\n                              C.CALCULA_ICMRET_VENDA_DE, \r\n                              fs.LISTA_NEGRA ListaNegra, \r\n                              fs.REVISAO_ANTECIPADA RevisaoAtencipada, \r\n                              vemo.DES_MODELO DesModelo, \r\n                             (select max(cm.contrato) \r\n                                from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                               where cc.empresa = cm.empresa  \r\n                                 and cc.revenda = cm.revenda  \r\n                                 and cc.contrato= cm.contrato \r\n                                 and cc.chassi = fs.chassi \r\n                                 and cm.dta_inicial <= :DataProcessamento\r\n                                 and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato \r\n                        from  ofi_ficha_proprietario fp \r\n                              inner join ofi_ficha_seguimento fs\r\n                           on (fp.chassi = fs.chassi) \r\n                              inner join fat_cliente c \r\n                           on (fp.cliente = c.cliente) \r\n                              left outer join vei_modelo vemo \r\n                           on (fs.empresa = vemo.empresa) \r\n                          and (fs.modelo = vemo.modelo) \r\n                        where fp.proprietario_atual = 'S'\r\n                        and   c.cliente  = :Cliente\r\n\r\n                        union \r\n\r\n                       select \r\n                               fs.MODELO Modelo, \r\n                               fs.DTA_VENDA DtaVenda, \r\n                               fs.CHASSI Chassi,                       \r\n                               fs.PLACA Placa,\r\n                               fs.COD_FROTA CodFrota, \r\n                               fp.VENDEDOR Vendedor,                           \r\n                               fs.ANO_MODELO AnoModelo, \r\n                               fs.ANO_FABRICACAO AnoFabricao, \r\n                               C.CALCULA_ICMRET_VENDA_DE, \r\n                              fs.LISTA_NEGRA ListaNegra, \r\n                              fs.REVISAO_ANTECIPADA RevisaoAntecipada, \r\n                              vemo.DES_MODELO DesModelo, \r\n                             (select max(cm.contrato) \r\n                                from ofi_contrato_chassi cc, ofi_contrato_manutencao cm \r\n                               where cc.empresa = cm.empresa  \r\n                                 and cc.revenda = cm.revenda  \r\n                                 and cc.contrato= cm.contrato \r\n                                 and cc.chassi = fs.chassi \r\n                                 and cm.dta_inicial <= :DataProcessamento\r\n                                 and (cm.dta_final is null or cm.dta_final >= :DataProcessamento)) Contrato \r\n                        from  ofi_ficha_proprietario_usuario fpu\r\n                              inner join ofi_ficha_proprietario fp \r\n                           on (fp.chassi  = fpu.chassi)\r\n                          and (fp.cliente = fpu.cliente) \r\n                              inner join ofi_ficha_seguimento fs\r\n                           on (fp.chassi = fs.chassi) \r\n                              inner join fat_cliente c \r\n                           on (fp.cliente = c.cliente) \r\n                              left outer join vei_modelo vemo \r\n                           on (fs.empresa = vemo.empresa) \r\n                          and (fs.modelo = vemo.modelo) \r\n                        where fpu.cliente  = :Cliente\r\n                        order by chassi";
		}
		// Runs whichever text was built, using the mutated request as the parameter source for the
		// named placeholders.
		return base.DbContext.ObterLista<BuscaVeiculosClienteResult>(sql, request);
	}

	/// <summary>
	/// Reads ID_RENAVE from the tracking record whose PLACA equals the given plate. The plate goes
	/// through a bind parameter, not into the SQL text.
	/// </summary>
	public int ObterIdRenave(string placa)
	{
		string sql = "SELECT ID_RENAVE FROM OFI_FICHA_SEGUIMENTO WHERE PLACA = :placa";
		return base.DbContext.ObterScalar<int>(sql, new
		{
			placa
		});
	}

	/// <summary>
	/// Builds a single-choice selection list of the customer's vehicles, keyed by plate, and
	/// executes it before returning it to the caller.
	/// </summary>
	public SelRegistro SelRegistroVeiculosCliente(SelRegistroVeiculosClienteRequest pFiltro)
	{
		// The customer code is interpolated straight into the text rather than bound. The query
		// unions currently owned vehicles with those where the customer is a registered user, and
		// ORDER BY 2 sorts on the second column, the chassis.
		string sqlComplemento = $" SELECT FIC.PLACA,\r\n                                    FIC.CHASSI, FIC.MODELO\r\n                               FROM OFI_FICHA_PROPRIETARIO PRO,\r\n                                    OFI_FICHA_SEGUIMENTO FIC\r\n                              WHERE PRO.CLIENTE = {pFiltro.CodigoCliente}\r\n                                AND FIC.CHASSI = PRO.CHASSI\r\n                                AND PRO.PROPRIETARIO_ATUAL = 'S'\r\n                              UNION\r\n                             SELECT FIC.PLACA,\r\n                                    FIC.CHASSI,\r\n                                    FIC.MODELO\r\n                               FROM OFI_FICHA_PROPRIETARIO_USUARIO FPU,\r\n                                    OFI_FICHA_SEGUIMENTO FIC\r\n                              WHERE FPU.CLIENTE_USUARIO = {pFiltro.CodigoCliente}\r\n                                AND FIC.CHASSI = FPU.CHASSI\r\n                              ORDER BY 2 ";
		// Colunas lists the three selected columns in the same order as the SELECT, and
		// fCampoChave names the plate column as the key. fChaveTipoString is false and only one
		// row may be picked.
		SelRegistro selRegistro = new SelRegistro
		{
			fChaveTipoString = false,
			fCampoChave = "Placa",
			fCaption = "Seleção de Veículo do Cliente",
			fSeparadorCampo = ".",
			fSeparadorRegistro = ",",
			fCommandText = sqlComplemento,
			Colunas = new string[3] { "Placa", "Chassi", "Modelo" },
			fIndice = 0,
			fMultiplaEscolha = false
		};
		// The object is run here, so the caller receives it already executed, not just configured.
		selRegistro.execute();
		return selRegistro;
	}

	/// <summary>
	/// Resolves one vehicle by chassis, with fallbacks, and sets the swap screen's controls. The
	/// optional transaction is handed to every query, so the reads take part in the caller's
	/// transaction when one is given.
	/// </summary>
	public TrocaVeiculoCliente TrocaVeiculoCliente(int empresa, int revenda, int codigoCliente, int usuario, string chassi, string placa, IDbTransaction transaction = null)
	{
		// These defaults are what the caller gets if the chassis is empty. In that case none of
		// the brand-specific screen settings below are applied.
		TrocaVeiculoCliente retorno = new TrocaVeiculoCliente
		{
			Dados = new ObterVeiculoChassiResult(),
			ControleTela = new ControleTelaTrocaVeiculos()
		};
		// The brand is read before the empty-chassis check, so the revenda lookup happens even
		// when the method then returns early.
		string marca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "MARCA");
		string sqlComplemento = "";
		// An empty or null chassis returns the default object without querying.
		if (string.IsNullOrEmpty(chassi))
		{
			return retorno;
		}
		// The first attempt matches the chassis exactly; when codigoCliente is positive it also
		// requires the customer to be the current owner.
		sqlComplemento = MontaPrimeiroSqlTrocaVeiculoCliente(marca, codigoCliente);
		// Obter yields null when no row matches. Parameters the query text does not use are still
		// included in the anonymous object.
		ObterVeiculoChassiResult result = base.DbContext.Obter<ObterVeiculoChassiResult>(sqlComplemento, new
		{
			empresa,
			codigoCliente,
			chassi
		}, transaction);
		// Fallbacks run only for a positive customer code. With codigoCliente 0 the first query
		// had no owner filter, so a miss there leaves Dados null.
		if (result == null && codigoCliente > 0)
		{
			// The second attempt uses the query text from MontaSegundoSqlTrocaVeiculoCliente with
			// the same three parameters.
			sqlComplemento = MontaSegundoSqlTrocaVeiculoCliente(marca);
			result = base.DbContext.Obter<ObterVeiculoChassiResult>(sqlComplemento, new
			{
				empresa,
				codigoCliente,
				chassi
			}, transaction);
			// For Selrozo only, a last attempt looks the vehicle up by plate among the vehicles
			// this customer is a registered user of. This can find a vehicle whose chassis didn't
			// match.
			if (CNPMarcas.VerificaMarca(marca, "TOYO") && result == null)
			{
				// The plate is matched exactly, and the row must also join to a colour of the same
				// empresa and to a fuel code. A vehicle missing either match is still not found.
				sqlComplemento = "select FS.Chassi, \r\n                                    FS.Placa, \r\n                                    FS.Modelo, \r\n                                    FS.Ano_Fabricacao as AnoFabricacao, \r\n                                    FS.Ano_Modelo as AnoModelo, \r\n                                    FS.Categoria,\r\n                                    FS.KM_Media as KMMedia, \r\n                                    FS.KM_Atual as KMAtual, \r\n                                    FS.Tipo_Veiculo as TipoVeiculo, \r\n                                    FS.Combustivel,\r\n                                    COR.Cor, \r\n                                    COR.Des_Cor as DesCor, \r\n                                    FS.GRUPO_MANUTENCAO as GrupoManutencao,\r\n                                    VOM.DES_COMBUSTIVEL as DesCombustivel\r\n                               from OFI_FICHA_SEGUIMENTO FS\r\n                              inner join OFI_FICHA_PROPRIETARIO_USUARIO FPU\r\n                                 on (FPU.CHASSI  = FS.CHASSI\r\n                                and FPU.CLIENTE_USUARIO = :codigoCliente), VEI_COR COR, VEI_COMBUSTIVEL VOM\r\n                              where FS.PLACA = :placa\r\n                                and COR.EMPRESA = FS.EMPRESA\r\n                                and COR.COR = FS.COR\r\n                                and VOM.COMBUSTIVEL = FS.COMBUSTIVEL";
				// The plate is added to the parameters here because only this query uses :placa.
				result = base.DbContext.Obter<ObterVeiculoChassiResult>(sqlComplemento, new
				{
					empresa,
					codigoCliente,
					chassi,
					placa
				}, transaction);
			}
		}
		// This replaces the empty instance created above, so Dados is null when all attempts miss.
		// That is why the code below reads it with null-conditional access.
		retorno.Dados = result;
		// The VW branch never sets BotaoClassificaCondicaoVisivel, so that flag keeps whatever
		// default ControleTelaTrocaVeiculos gives it.
		if (CNPMarcas.VerificaMarca(marca, "VW"))
		{
			// The button is enabled only if the user holds permission function 235.
			retorno.ControleTela.BotaoClassificaCondicaoHabilitado = new FuncoesGerais().PermissaoFuncao(usuario, 235, null);
			// A GrupoManutencao of 1 selects 'C'. Any other value, or a null Dados, selects 'A'.
			retorno.ControleTela.RadioGrupoManutencaoVwIndex = retorno.Dados?.GrupoManutencao == 1 ? 'C' : 'A';
			retorno.ControleTela.RadioGrupoManutencaoVwVisivel = true;
		}
		else
		{
			// Other brands hide both the classification button and the maintenance-group radio.
			retorno.ControleTela.BotaoClassificaCondicaoVisivel = false;
			retorno.ControleTela.RadioGrupoManutencaoVwVisivel = false;
		}
		// Single-letter type codes are expanded to display words; P becomes PASSEIO. Any other
		// code is left as stored, and a null Dados matches no case, so nothing changes.
		switch (retorno.Dados?.TipoVeiculo)
		{
		case "P":
			retorno.Dados.TipoVeiculo = "PASSEIO";
			break;
		case "C":
			retorno.Dados.TipoVeiculo = "COMERCIAL";
			break;
		case "T":
			retorno.Dados.TipoVeiculo = "TAXI";
			break;
		}
		return retorno;
	}

	/// <summary>
	/// Assembles the exact-chassis query in three pieces: a brand-dependent SELECT/FROM head, an
	/// optional owner join, and a shared tail. The order matters, because ANSI joins must attach to
	/// FS before the comma-joined tables of the tail.
	/// </summary>
	private string MontaPrimeiroSqlTrocaVeiculoCliente(string marca, int codigoCliente)
	{
		// The empty initial value is overwritten at once by the brand-dependent head.
		string sql = "";
		// For Selrozo, Modelo comes from a second VEI_MODELO match on MODELO_SELROZO within
		// :empresa, so Modelo is null when no such row exists. Other brands read Modelo directly
		// from the tracking record.
		sql = ((!CNPMarcas.VerificaMarca(marca, "TOYO")) ? " select FS.Chassi, \r\n                                 FS.Placa, \r\n                                 FS.Modelo, \r\n                                 FS.Ano_Fabricacao as AnoFabricacao, \r\n                                 FS.Ano_Modelo as AnoModelo, \r\n                                 FS.Categoria,\r\n                                 FS.KM_Media as KMMedia, \r\n                                 FS.KM_Atual as KMAtual, \r\n                                 FS.Tipo_Veiculo as TipoVeiculo, \r\n                                 FS.Combustivel,\r\n                                 COR.Cor, \r\n                                 COR.Des_Cor as DesCor, \r\n                                 FS.GRUPO_MANUTENCAO as GrupoManutencao,\r\n                                 VOM.DES_COMBUSTIVEL as DesCombustivel\r\n                            from OFI_FICHA_SEGUIMENTO FS " : "SELECT FS.Chassi, \r\n                                FS.Placa, \r\n                                VM3.Modelo, \r\n                                FS.Ano_Fabricacao as AnoFabricacao, \r\n                                FS.Ano_Modelo as AnoModelo, \r\n                                FS.Categoria, \r\n                                FS.KM_Media as KMMedia, \r\n                                FS.KM_Atual as KMAtual, \r\n                                FS.Tipo_Veiculo as TipoVeiculo, \r\n                                FS.Combustivel, \r\n                                COR.Cor,\r\n                                COR.Des_Cor as DesCor,\r\n                                FS.GRUPO_MANUTENCAO as GrupoManutencao,\r\n                                VOM.DES_COMBUSTIVEL as DesCombustivel\r\n                           from OFI_FICHA_SEGUIMENTO FS\r\n                           left outer join VEI_MODELO VM on (VM.EMPRESA = FS.EMPRESA\r\n                                                         and VM.MODELO = FS.MODELO)\r\n                           left outer join (select VM2.EMPRESA, VM2.MODELO, VM2.MODELO_SELROZO\r\n                                              from VEI_MODELO VM2\r\n                                             where VM2.EMPRESA = :empresa) VM3 on (VM3.EMPRESA = :empresa\r\n                                                                               and VM3.MODELO = VM.MODELO\r\n                                                                               and VM3.MODELO_SELROZO = VM.MODELO_SELROZO)");
		// Only a positive customer code limits the match to that customer's current ownership.
		// With zero or a negative code, any chassis on file can match.
		if (codigoCliente > 0)
		{
			// This is an inner join, so a chassis the customer does not currently own yields no
			// row at all, and the caller then moves on to its fallbacks.
			sql += "inner join OFI_FICHA_PROPRIETARIO OFP on (OFP.CHASSI = FS.CHASSI\r\n                                                                and OFP.PROPRIETARIO_ATUAL = 'S'\r\n                                                                and OFP.CLIENTE = :codigoCliente) ";
		}
		// The tail joins colour and fuel through WHERE conditions, so a vehicle without a matching
		// VEI_COR row for its empresa, or without a VEI_COMBUSTIVEL row, is not returned. Its
		// leading space separates it from the preceding piece.
		return sql + " , VEI_COR COR, VEI_COMBUSTIVEL VOM\r\n                              where FS.CHASSI = :chassi \r\n                                and COR.EMPRESA = FS.EMPRESA\r\n                                and COR.COR = FS.COR\r\n                                and VOM.COMBUSTIVEL = FS.COMBUSTIVEL";
	}
}
