/*
 * Builds and runs the SQL behind one mapping board's categories of CRM contacts, their actions
 * (CAC_PROVIDENCIA) and workshop attendances (OFI_ATENDIMENTO). Each method joins text pieces into
 * one statement: a select list from the caller, a DtaContato column, a WHERE head from the caller,
 * its own category filters, and user and campaign filters from the caller. It then passes that
 * statement, the request, the response item and the transaction to BuscaPreencheItens. Methods
 * that issue two statements pass the same response item to both calls, one after the other. No
 * method keeps anything between calls. Each depends only on its parameters and on
 * BuscaPreencheItens.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Responses;
using MelveLin.Infra.Modulos;
using MelveLin.CRM.Modulo;
using System.Data;
using Dapper;
using System.Data.Common;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
  public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
  {
    #region GerarDadosMapeamentoSQLEventosDescartados002
    /// <summary>
    /// Reads the shared fragments from one parameter object and runs two statements. The first
    /// covers closed contacts whose latest action carries a motive of TIPO_MOTIVO '*'. The second
    /// covers closed contacts with no action at all. A contact that has actions, but whose latest
    /// action has another motive type, appears in neither.
    /// </summary>
    private void GerarDadosMapeamentoSQLEventosDescartados002(GerarDadosMapeamentoSqlEventosDescartados002Parametros parametros, IDbTransaction transaction)
    {
      // Acordos - Eventos Descartados - Cliente com Eventos Cadastrados e não Processados
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // The text is glued raw. SqlCamposBasico must end in a select list with no trailing comma,
      // because the DtaContato piece starts with one. SqlWhereBasico must open a WHERE clause that
      // ends in a complete condition, because every following line starts with "and". The
      // comma-join keys sit in this same WHERE. Dropping any EMPRESA, REVENDA or CONTATO pair
      // turns the join into a cross product.
      string sql = $@" {parametros.SqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC
                              {parametros.SqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and (select max(A.PROVIDENCIA)
                                     from CAC_PROVIDENCIA A
                                    where A.EMPRESA = PROV.EMPRESA
                                      and A.REVENDA = PROV.REVENDA
                                      and A.CONTATO = PROV.CONTATO) = PROV.PROVIDENCIA
                              and CC.ATIVO_PASSIVO = 'A'
                              and CC.SITUACAO = 'F'
                              and CC.ORIGEM = 'R'
                              and PROV.MOTIVO in (select MOT.MOTIVO
                                                    from GER_MOTIVO MOT
                                                   where PROV.EMPRESA = MOT.EMPRESA
                                                     and PROV.REVENDA = MOT.REVENDA
                                                     and MOT.TIPO_MOTIVO = '*')
                              {parametros.SqlUsuariosProv}
                              {parametros.SqlGeralCampanhaProv} ";

      // The max subquery keeps only each contact's highest PROVIDENCIA. For a contact with actions
      // 3, 5 and 7, only the row for 7 survives, and only if its MOTIVO is a '*' motive of the
      // same company and resale. So each contact adds at most one row here. The call runs before
      // sql is rebuilt below, since the variable is reused.
      BuscaPreencheItens(sql, parametros.Request, parametros.ResponseItem, transaction: transaction);

      // Rows of the next statement carry null PROV columns, so the date has to come from the
      // contact itself.
      sqlProv = " ,CC.DTA_FECHAMENTO as DtaContato ";
      // Second half of the same count, for contacts with no action at all. The left join yields a
      // single row with null PROV columns. The NOT IN subquery keeps only those rows, so no
      // contact is counted by both queries. For the same reason the user filter tests the
      // contact's CC.USUARIO_ABRIU, as the other CAC_CONTATO-only queries do, not PROV.USUARIO.
      sql = $@" {parametros.SqlCamposBasico}
                              {sqlProv}
                              from CAC_CONTATO CC left join CAC_PROVIDENCIA PROV on (    PROV.EMPRESA = CC.EMPRESA
                                                                                      and PROV.REVENDA = CC.REVENDA
                                                                                      and PROV.CONTATO = CC.CONTATO)
                              {parametros.SqlWhereBasico}
                              and CC.ATIVO_PASSIVO = 'A'
                              and CC.ORIGEM = 'R'
                              and CC.CONTATO not in (select A.CONTATO
                                                       from CAC_PROVIDENCIA A
                                                      where A.EMPRESA = CC.EMPRESA
                                                        and A.REVENDA = CC.REVENDA
                                                        and A.CONTATO = CC.CONTATO)
                              and CC.SITUACAO = 'F'
                              {parametros.SqlUsuariosCC}
                              {parametros.SqlGeralCampanhaCCDtaFechamento} ";

      // The NOT IN subquery is correlated on A.CONTATO = CC.CONTATO, so it can only return
      // non-null values and works as a plain "has no action" test. Example: a closed contact whose
      // only action is number 3, with a motive that is not '*', is dropped here. It also fails the
      // first statement.
      BuscaPreencheItens(sql, parametros.Request, parametros.ResponseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLLigacoesEfetivas004
    /// <summary>
    /// One row per action of a contact with ATIVO_PASSIVO 'A' and ORIGEM 'R' whose TENTATIVA_VALIDA
    /// is set. It takes the fragments as separate strings rather than a parameter object, but they
    /// play the same roles. Any action counted by the 006 ('N') or 007 ('S') method also passes
    /// this is-not-null test.
    /// </summary>
    private void GerarDadosMapeamentoSQLLigacoesEfetivas004(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosProv, string sqlGeralCampanhaProv, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Acordos - Ligações Efetivas
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // DtaContato comes from the action, so rows are dated per action. A contact with three
      // qualifying actions gives three rows, each with its own DTA_PROVIDENCIA.
      string sql = $@" {sqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and PROV.TENTATIVA_VALIDA is not null
                              and CC.ATIVO_PASSIVO = 'A'
                              and CC.ORIGEM = 'R'
                              {sqlUsuariosProv}
                              {sqlGeralCampanhaProv} ";

      // The only call in this method; the statement is built once and handed over with the
      // caller's transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLLigacoesNaoProdutivas005
    /// <summary>
    /// Runs two statements from different sources into the same response item. The first takes
    /// actions of contacts with ORIGEM 'K'. The second takes closed contacts with ORIGEM 'M' that
    /// have no join to actions.
    /// </summary>
    private void GerarDadosMapeamentoSQLLigacoesNaoProdutivas005(GerarDadosMapeamentoSqlLigacoesNaoProdutivas005Parametros parametros, IDbTransaction transaction)
    {
      // Eventos Callcenter BeltaroCloud
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // Same shape as the 004 statement, except that ORIGEM is 'K' and there is no ATIVO_PASSIVO
      // test. Both 'A' and 'P' contacts are therefore counted.
      string sql = $@" {parametros.SqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC
                              {parametros.SqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and PROV.TENTATIVA_VALIDA is not null                              
                              and CC.ORIGEM = 'K'
                              {parametros.SqlUsuariosProv}
                              {parametros.SqlGeralCampanhaProv} ";

      // The first result is handed over before the second statement is built. Both calls use
      // parametros.ResponseItem.
      BuscaPreencheItens(sql, parametros.Request, parametros.ResponseItem, transaction: transaction);

      // Eventos Callcenter
      string sqlCC = " ,CC.DTA_FECHAMENTO as DtaContato ";
      // This statement reads only CAC_CONTATO, so it takes SqlUsuariosCC and the campaign piece
      // named for DtaFechamento. That pairs it with DtaContato = CC.DTA_FECHAMENTO. The
      // is-not-null test guarantees every row has that date. LEMBRAR in (1,2) drops contacts with
      // LEMBRAR null, 0 or any other value.
      string sqlCC2 = $@" {parametros.SqlCamposBasico}
                              {sqlCC}
                              from CAC_CONTATO CC
                              {parametros.SqlWhereBasico}
                              and CC.ORIGEM = 'M'
                              and CC.LEMBRAR in (1,2)
                              and CC.DTA_FECHAMENTO is not null
                              {parametros.SqlUsuariosCC}
                              {parametros.SqlGeralCampanhaCCDtaFechamento} ";

      // A separate variable name is used here, but it plays the same role as sql in the other
      // methods.
      BuscaPreencheItens(sqlCC2, parametros.Request, parametros.ResponseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLAtivoContatosSemSucesso006
    /// <summary>
    /// One row per action with TENTATIVA_VALIDA exactly 'N' for contacts with ATIVO_PASSIVO 'A' and
    /// ORIGEM 'R'. Actions with a null TENTATIVA_VALIDA are excluded by the equality test.
    /// </summary>
    private void GerarDadosMapeamentoSQLAtivoContatosSemSucesso006(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosProv, string sqlGeralCampanhaProv, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Contatos Ativos sem Sucesso
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // The filters match the 007 statement except for the TENTATIVA_VALIDA value, so no action
      // can be counted by both.
      string sql = $@" {sqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and CC.ATIVO_PASSIVO = 'A'
                              and PROV.TENTATIVA_VALIDA = 'N'
                              and CC.ORIGEM = 'R'
                              {sqlUsuariosProv}
                              {sqlGeralCampanhaProv} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLAtivoContatosComSucesso007
    /// <summary>
    /// Counterpart of the 006 method with TENTATIVA_VALIDA 'S'. All other filters are identical, so
    /// together the two split the same set of actions by this single column.
    /// </summary>
    private void GerarDadosMapeamentoSQLAtivoContatosComSucesso007(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosProv, string sqlGeralCampanhaProv, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Contatos Ativos com Sucesso
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // As in the other PROV statements, rows are per action. A contact with two successful
      // actions in range gives two rows.
      string sql = $@" {sqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and CC.ATIVO_PASSIVO = 'A'
                              and PROV.TENTATIVA_VALIDA = 'S'
                              and CC.ORIGEM = 'R'
                              {sqlUsuariosProv}
                              {sqlGeralCampanhaProv} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLAtivoContatosClienteNaoAgendou008
    /// <summary>
    /// Selects actions with SUB_TIPO_PROVIDENCIA 'P' for contacts with ATIVO_PASSIVO 'A' and ORIGEM
    /// 'R'. Each such action must belong to a contact with more than one action, or carry a motive
    /// of TIPO_MOTIVO '+'.
    /// </summary>
    private void GerarDadosMapeamentoSQLAtivoContatosClienteNaoAgendou008(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosProv, string sqlGeralCampanhaProv, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Contatos Ativos Cliente Quer Retorno
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // The count subquery counts every action of the contact regardless of subtype. Example: a
      // contact has action 1 (subtype 'P', motive not '+') and action 2 (another subtype). The
      // count is 2, so action 1 qualifies, and action 2 is then dropped by the subtype test. If
      // action 1 were the contact's only action, the count would be 1 and it would qualify only
      // through a '+' motive.
      string sql = $@" {sqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and (((select count(A.PROVIDENCIA)
                                       from CAC_PROVIDENCIA A
                                      where A.EMPRESA = PROV.EMPRESA
                                        and A.REVENDA = PROV.REVENDA
                                        and A.CONTATO = PROV.CONTATO) > 1) or (PROV.MOTIVO in (select MOT.MOTIVO
                                                                                                 from GER_MOTIVO MOT
                                                                                                where PROV.EMPRESA = MOT.EMPRESA
                                                                                                  and PROV.REVENDA = MOT.REVENDA
                                                                                                  and MOT.TIPO_MOTIVO = '+'
                                                                                              )
                                                                              )
                                  )
                              and CC.ATIVO_PASSIVO = 'A'
                              and CC.ORIGEM = 'R'
                              and PROV.SUB_TIPO_PROVIDENCIA = 'P'
                              {sqlUsuariosProv}
                              {sqlGeralCampanhaProv} ";

      // Every qualifying action is a row, so one contact can add several rows here.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLAtivoContatosClienteAgendou009
    /// <summary>
    /// Works at contact level: one row per contact with ATIVO_PASSIVO 'A' and ORIGEM 'O' that has
    /// at least one qualifying attendance. With no PROV alias in the query, it takes the CC user
    /// piece and the ClienteAgendou campaign piece.
    /// </summary>
    private void GerarDadosMapeamentoSQLAtivoContatosClienteAgendou009(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaClienteAgendou, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Contatos Ativos Cliente Agendou
      string sqlCC = " ,CC.DTA_CONTATO as DtaContato ";
      // The IN subquery is correlated on OFI.CONTATO = CC.CONTATO, so it only tests existence. A
      // contact with three matching attendances still gives one row, unlike the join in the 015
      // method. coalesce counts a null OS_CONTINUACAO as 'N', so such contacts are kept.
      string sql = $@" {sqlCamposBasico}
                              {sqlCC}             
                              from CAC_CONTATO CC
                              {sqlWhereBasico}
                              and CC.ATIVO_PASSIVO = 'A'
                              and CC.ORIGEM = 'O'
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and CC.CONTATO in (select OFI.CONTATO
                                                   from OFI_ATENDIMENTO OFI
                                                  where OFI.EMPRESA = CC.EMPRESA
                                                    and OFI.REVENDA = CC.REVENDA
                                                    and OFI.CONTATO = CC.CONTATO
                                                    and OFI.DTA_AGENDAMENTO is not null
                                                    and OFI.STATUS is not null
                                                    and OFI.SITUACAO <> 8
                                                    and OFI.STATUS <> 'P'
                                                )
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaClienteAgendou} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLReceptivoOutros011
    /// <summary>
    /// One row per action of contacts with ATIVO_PASSIVO 'P' and ORIGEM 'M' whose motive has
    /// TIPO_MOTIVO 'L'.
    /// </summary>
    private void GerarDadosMapeamentoSQLReceptivoOutros011(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosProv, string sqlGeralCampanhaProv, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Receptivo - Outros
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // The motive lookup is scoped by the action's EMPRESA and REVENDA. A motive code that is 'L'
      // only under another company or resale does not match.
      string sql = $@" {sqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and CC.ATIVO_PASSIVO = 'P'
                              and CC.ORIGEM = 'M'
                              and PROV.MOTIVO in (select MOT.MOTIVO
                                                    from GER_MOTIVO MOT
                                                   where PROV.EMPRESA = MOT.EMPRESA
                                                     and PROV.REVENDA = MOT.REVENDA
                                                     and MOT.TIPO_MOTIVO = 'L')
                              {sqlUsuariosProv}
                              {sqlGeralCampanhaProv} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLReceptivoNaoAgendado012
    /// <summary>
    /// Same shape as the 011 method but with ORIGEM 'O' and TIPO_MOTIVO '+', the same motive type
    /// the 008 method accepts.
    /// </summary>
    private void GerarDadosMapeamentoSQLReceptivoNaoAgendado012(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosProv, string sqlGeralCampanhaProv, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Receptivo - Cliente Não Agendou
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // As in every PROV statement here, the row's date is the action's DTA_PROVIDENCIA, and each
      // matching action is a separate row.
      string sql = $@" {sqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and CC.ATIVO_PASSIVO = 'P'
                              and CC.ORIGEM = 'O'
                              and PROV.MOTIVO in (select MOT.MOTIVO
                                                    from GER_MOTIVO MOT
                                                   where PROV.EMPRESA = MOT.EMPRESA
                                                     and PROV.REVENDA = MOT.REVENDA
                                                     and MOT.TIPO_MOTIVO = '+')
                              {sqlUsuariosProv}
                              {sqlGeralCampanhaProv} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLReceptivoAgendado013
    /// <summary>
    /// Identical to the 009 method except for ATIVO_PASSIVO 'P'. The attendance subquery and the
    /// OS_CONTINUACAO test are shared text, so a change to one needs the same change in the other
    /// to keep the two counts comparable.
    /// </summary>
    private void GerarDadosMapeamentoSQLReceptivoAgendado013(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaClienteAgendou, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Receptivo - Cliente Agendou
      string sqlCC = " ,CC.DTA_CONTATO as DtaContato ";
      // Contact level again: the IN subquery yields at most one row per contact, dated by
      // CC.DTA_CONTATO.
      string sql = $@" {sqlCamposBasico}
                              {sqlCC}             
                              from CAC_CONTATO CC
                              {sqlWhereBasico}
                              and CC.ATIVO_PASSIVO = 'P'
                              and CC.ORIGEM = 'O'
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and CC.CONTATO in (select OFI.CONTATO
                                                   from OFI_ATENDIMENTO OFI
                                                  where OFI.EMPRESA = CC.EMPRESA
                                                    and OFI.REVENDA = CC.REVENDA
                                                    and OFI.CONTATO = CC.CONTATO
                                                    and OFI.DTA_AGENDAMENTO is not null
                                                    and OFI.STATUS is not null
                                                    and OFI.SITUACAO <> 8
                                                    and OFI.STATUS <> 'P'
                                                )
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaClienteAgendou} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLAgendamentosProgramMesAtivoRecep015
    /// <summary>
    /// Joins attendances directly to contacts, giving one row per attendance, with no ATIVO_PASSIVO
    /// test. Example: a contact with two scheduled attendances gives two rows here, but only one
    /// row in the 009 or 013 method. DtaContato is OFI.DTA_AGENDAMENTO, matching the campaign piece
    /// named for that column.
    /// </summary>
    private void GerarDadosMapeamentoSQLAgendamentosProgramMesAtivoRecep015(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaOfiDtaAgendamento, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Agendamentos Realizados Progr Mes Ativo - Receptivo
      string sqlOFI = " ,OFI.DTA_AGENDAMENTO as DtaContato ";
      // The attendance filters repeat those in the 009 and 013 subqueries. Keeping them identical
      // keeps this count aligned with those.
      string sql = $@" {sqlCamposBasico}
                              {sqlOFI}             
                              from OFI_ATENDIMENTO OFI, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and OFI.EMPRESA = CC.EMPRESA
                              and OFI.REVENDA = CC.REVENDA
                              and OFI.CONTATO = CC.CONTATO
                              and OFI.DTA_AGENDAMENTO is not null
                              and OFI.SITUACAO <> 8
                              and OFI.STATUS is not null
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS <> 'P'
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaOfiDtaAgendamento} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLReagendamentos036
    /// <summary>
    /// One row per contact with ORIGEM 'O' whose CONTATO_ORIGEM names a contact with an attendance
    /// of STATUS 'NC' and SITUACAO_AGENDAMENTO 'C'. It has no ATIVO_PASSIVO test.
    /// </summary>
    private void GerarDadosMapeamentoSQLReagendamentos036(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaClienteAgendou, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Reagendamentos
      string sqlCC = " ,CC.DTA_CONTATO as DtaContato ";
      // The subquery is correlated on ATE.CONTATO = CC.CONTATO_ORIGEM, so it looks at the
      // originating contact, not this one. A contact with a null CONTATO_ORIGEM fails the IN test
      // and is left out.
      string sql = $@" {sqlCamposBasico}
                              {sqlCC}             
                              from CAC_CONTATO CC
                              {sqlWhereBasico}
                              and CC.ORIGEM = 'O'
                              and CC.CONTATO_ORIGEM in (select ATE.CONTATO
                                                          from OFI_ATENDIMENTO ATE
                                                         where ATE.EMPRESA = CC.EMPRESA
                                                           and ATE.REVENDA = CC.REVENDA
                                                           and ATE.CONTATO = CC.CONTATO_ORIGEM
                                                           and ATE.STATUS = 'NC'
                                                           and ATE.SITUACAO_AGENDAMENTO = 'C')
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaClienteAgendou} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLExclusoesAgendamento043
    /// <summary>
    /// Joins GER_MOTIVO as a table instead of using IN. Each action appears once per GER_MOTIVO row
    /// that matches its EMPRESA, REVENDA and MOTIVO with TIPO_MOTIVO 'X'.
    /// </summary>
    private void GerarDadosMapeamentoSQLExclusoesAgendamento043(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosProv, string sqlGeralCampanhaExclusoes, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Exclusões de Agendamento
      string sqlProv = " ,PROV.DTA_PROVIDENCIA as DtaContato ";
      // The three-way comma join depends on all six key conditions below. ORIGEM 'O' is the only
      // contact filter; there is no ATIVO_PASSIVO test.
      string sql = $@" {sqlCamposBasico}
                              {sqlProv}
                              from CAC_PROVIDENCIA PROV, CAC_CONTATO CC, GER_MOTIVO MOT
                              {sqlWhereBasico}
                              and PROV.EMPRESA = CC.EMPRESA
                              and PROV.REVENDA = CC.REVENDA
                              and PROV.CONTATO = CC.CONTATO
                              and PROV.EMPRESA = MOT.EMPRESA
                              and PROV.REVENDA = MOT.REVENDA
                              and PROV.MOTIVO = MOT.MOTIVO
                              and MOT.TIPO_MOTIVO = 'X'
                              and CC.ORIGEM = 'O'
                              {sqlUsuariosProv}
                              {sqlGeralCampanhaExclusoes} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLComparecidosOrigemAtivo039
    /// <summary>
    /// Splits attendances of contacts with ATIVO_PASSIVO 'A' into two statements. The split is on
    /// whether OFI_ORDEM_SERVICO has a row for the same EMPRESA, REVENDA and CONTATO. Both
    /// statements use the same response item and campaign piece.
    /// </summary>
    private void GerarDadosMapeamentoSQLComparecidosOrigemAtivo039(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaComparecidos, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Comparecidos Origem Ativo
      string sqlOFI = " ,OFI.DTA_AGENDAMENTO as DtaContato ";
      // The NOT IN subquery is correlated on OFI.CONTATO = OS.CONTATO, so it returns only non-null
      // values and acts as a plain "no service order" test. Without an OS, STATUS must be one of
      // 'ON', 'SN' or 'SO'.
      string sql = $@" {sqlCamposBasico}
                              {sqlOFI}             
                              from OFI_ATENDIMENTO OFI, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and OFI.EMPRESA = CC.EMPRESA
                              and OFI.REVENDA = CC.REVENDA
                              and CC.ATIVO_PASSIVO = 'A'
                              and OFI.CONTATO = CC.CONTATO
                              and OFI.DTA_AGENDAMENTO is not null
                              and OFI.SITUACAO <> 8
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS in ('ON','SN','SO')
                              and OFI.CONTATO not in (select OS.CONTATO
                                                        from OFI_ORDEM_SERVICO OS
                                                       where OFI.EMPRESA = OS.EMPRESA
                                                         and OFI.REVENDA = OS.REVENDA
                                                         and OFI.CONTATO = OS.CONTATO)
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaComparecidos} ";

      // Runs before sqlOFI and sql are reassigned for the with-OS half.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);

      // Comparecidos com OS
      sqlOFI = " ,OFI.DTA_AGENDAMENTO as DtaContato ";
      // This half uses STATUS <> 'P' instead of the three-code list. Example: an attendance with
      // STATUS 'XX' is counted here if it has an OS, but is counted in neither half if it has
      // none.
      sql = $@" {sqlCamposBasico}
                              {sqlOFI}             
                              from OFI_ATENDIMENTO OFI, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and OFI.EMPRESA = CC.EMPRESA
                              and OFI.REVENDA = CC.REVENDA
                              and CC.ATIVO_PASSIVO = 'A'
                              and OFI.CONTATO = CC.CONTATO
                              and OFI.DTA_AGENDAMENTO is not null
                              and OFI.SITUACAO <> 8
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.CONTATO in (select OS.CONTATO
                                                    from OFI_ORDEM_SERVICO OS
                                                   where OFI.EMPRESA = OS.EMPRESA
                                                     and OFI.REVENDA = OS.REVENDA
                                                     and OFI.CONTATO = OS.CONTATO)
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaComparecidos} ";

      // Second call with the same responseItem; the IN and NOT IN tests keep the two halves
      // disjoint.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLComparecidosOrigemReceptivo040
    /// <summary>
    /// Mirror of the 039 method for ATIVO_PASSIVO 'P'. The one difference is the campaign piece:
    /// the caller's DTA_AGENDAMENTO fragment instead of the Comparecidos fragment.
    /// </summary>
    private void GerarDadosMapeamentoSQLComparecidosOrigemReceptivo040(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaOfiDtaAgendamento, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Comparecidos Origem Receptivo
      // Modificação SC1037/2022 - 12/12/2022
      string sqlOFI = " ,OFI.DTA_AGENDAMENTO as DtaContato ";
      // SITUACAO <> (8) compares the same way as <> 8 in the other statements; the brackets change
      // nothing.
      string sql = $@" {sqlCamposBasico}
                              {sqlOFI}             
                              from OFI_ATENDIMENTO OFI, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and OFI.EMPRESA = CC.EMPRESA
                              and OFI.REVENDA = CC.REVENDA
                              and CC.ATIVO_PASSIVO = 'P'
                              and OFI.CONTATO = CC.CONTATO
                              and OFI.DTA_AGENDAMENTO is not null
                              and OFI.SITUACAO <> (8)
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS in ('ON','SN','SO')
                              and OFI.CONTATO not in (select OS.CONTATO
                                                        from OFI_ORDEM_SERVICO OS
                                                       where OFI.EMPRESA = OS.EMPRESA
                                                         and OFI.REVENDA = OS.REVENDA
                                                         and OFI.CONTATO = OS.CONTATO)
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaOfiDtaAgendamento} ";

      // Runs before sqlOFI and sql are reassigned for the with-OS half.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);

      // Comparecidos com OS
      sqlOFI = " ,OFI.DTA_AGENDAMENTO as DtaContato ";
      // The conditions are listed in a different order than in the 039 method, but ANDed SQL
      // conditions do not depend on order, so the filter is the same apart from ATIVO_PASSIVO.
      sql = $@" {sqlCamposBasico}
                              {sqlOFI}             
                              from OFI_ATENDIMENTO OFI, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and OFI.EMPRESA = CC.EMPRESA
                              and OFI.REVENDA = CC.REVENDA
                              and OFI.CONTATO = CC.CONTATO
                              and CC.ATIVO_PASSIVO = 'P'
                              and OFI.DTA_AGENDAMENTO is not null
                              and OFI.SITUACAO <> 8
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.CONTATO in (select OS.CONTATO
                                                    from OFI_ORDEM_SERVICO OS
                                                   where OFI.EMPRESA = OS.EMPRESA
                                                     and OFI.REVENDA = OS.REVENDA
                                                     and OFI.CONTATO = OS.CONTATO)
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaOfiDtaAgendamento} ";

      // Both halves pass the same responseItem and campaign fragment.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLComparecidosTotaisComOsSemOs016
    /// <summary>
    /// The same no-OS and with-OS split as the 039 and 040 methods, but with no ATIVO_PASSIVO test,
    /// so attendances of every contact kind are counted. It uses the Comparecidos campaign piece,
    /// as the 039 method does.
    /// </summary>
    private void GerarDadosMapeamentoSQLComparecidosTotaisComOsSemOs016(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaComparecidos, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Comparecidos Totais Sem OS
      string sqlOFI = " ,OFI.DTA_AGENDAMENTO as DtaContato ";
      // As in 039, the no-OS half accepts only STATUS 'ON', 'SN' or 'SO'. The correlated NOT IN
      // cannot see nulls.
      string sql = $@" {sqlCamposBasico}
                              {sqlOFI}             
                              from OFI_ATENDIMENTO OFI, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and OFI.EMPRESA = CC.EMPRESA
                              and OFI.REVENDA = CC.REVENDA
                              and OFI.CONTATO = CC.CONTATO
                              and OFI.DTA_AGENDAMENTO is not null
                              and OFI.SITUACAO <> 8
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS in ('ON','SN','SO')
                              and OFI.CONTATO not in (select OS.CONTATO
                                                       from OFI_ORDEM_SERVICO OS
                                                       where OFI.EMPRESA = OS.EMPRESA
                                                         and OFI.REVENDA = OS.REVENDA
                                                         and OFI.CONTATO = OS.CONTATO)
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaComparecidos} ";

      // Runs before the variables are reassigned for the with-OS half.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);

      // Comparecidos Totais Com OS
      sqlOFI = " ,OFI.DTA_AGENDAMENTO as DtaContato ";
      // The with-OS half accepts any non-null STATUS other than 'P'. This half and the 017
      // method's STATUS test can never both hold for one attendance.
      sql = $@" {sqlCamposBasico}
                              {sqlOFI}             
                              from OFI_ATENDIMENTO OFI, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and OFI.EMPRESA = CC.EMPRESA
                              and OFI.REVENDA = CC.REVENDA
                              and OFI.CONTATO = CC.CONTATO
                              and OFI.DTA_AGENDAMENTO is not null
                              and OFI.SITUACAO <> 8
                              and coalesce(CC.OS_CONTINUACAO, 'N') = 'N'
                              and OFI.STATUS is not null
                              and OFI.STATUS <> 'P'
                              and OFI.CONTATO in (select OS.CONTATO
                                                    from OFI_ORDEM_SERVICO OS
                                                   where OFI.EMPRESA = OS.EMPRESA
                                                     and OFI.REVENDA = OS.REVENDA
                                                     and OFI.CONTATO = OS.CONTATO)
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaComparecidos} ";

      // Both halves pass the same responseItem.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
    #region GerarDadosMapeamentoSQLPassantes017
    /// <summary>
    /// One row per attendance that has a service order and whose STATUS is null or 'P'. It has no
    /// DTA_AGENDAMENTO or ATIVO_PASSIVO test, so unscheduled attendances count too.
    /// </summary>
    private void GerarDadosMapeamentoSQLPassantes017(GestaoQuadroMapeamentoRequest request, GestaoQuadroMapeamentoItem responseItem, string sqlUsuariosCC, string sqlGeralCampanhaCCDtaContato, string sqlCamposBasico, string sqlWhereBasico, IDbTransaction transaction)
    {
      // Passantes - Clientes com OS's cadastradas sem encerrar
      string sqlCC = " ,CC.DTA_CONTATO as DtaContato ";
      // The STATUS test is the exact opposite of "is not null and <> 'P'" used by the with-OS
      // statements. The date is CC.DTA_CONTATO, paired with the campaign piece named for that
      // column, even though attendances are joined.
      string sql = $@" {sqlCamposBasico}
                              {sqlCC}
                              from OFI_ATENDIMENTO OFI, CAC_CONTATO CC
                              {sqlWhereBasico}
                              and OFI.EMPRESA = CC.EMPRESA
                              and OFI.REVENDA = CC.REVENDA
                              and OFI.CONTATO = CC.CONTATO
                              and OFI.SITUACAO <> 8
                              and ((OFI.STATUS is null) or (OFI.STATUS = 'P'))
                              and OFI.CONTATO in (select OS.CONTATO
                                                    from OFI_ORDEM_SERVICO OS
                                                   where OFI.EMPRESA = OS.EMPRESA
                                                     and OFI.REVENDA = OS.REVENDA
                                                     and OFI.CONTATO = OS.CONTATO)
                              {sqlUsuariosCC}
                              {sqlGeralCampanhaCCDtaContato} ";

      // Hands the statement over with the caller's request, response item and transaction.
      BuscaPreencheItens(sql, request, responseItem, transaction: transaction);
    }
    #endregion
  }
}
