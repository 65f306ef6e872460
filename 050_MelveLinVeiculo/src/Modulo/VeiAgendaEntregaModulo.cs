/*
 * Reads and writes the vehicle delivery schedule in VEI_AGENDA_ENTREGA: per-user time-slot grids
 * for a day, booking and confirming a proposal's delivery, single-value lookups and filtered
 * listings. Slot grids are built from the delivery parameters in TOY_PARAMETRO (start hour, end
 * hour, slot length in minutes). Each listed user's pending bookings for that day are then matched
 * to slots by their "HH:mm" text. Queries use two channels: the injected DbContext, with bound
 * parameters and an optional transaction, and the shared Conexao singleton, which runs SQL text
 * built by interpolation. Writes that accept a transaction use DbContext only when one is passed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Requests.Veiculo.Atendimento.Agendamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Delivery-agenda data access built on BaseModulo, which supplies the DbContext used here
    /// alongside the Conexao singleton.
    /// </summary>
    public class VeiAgendaEntregaModulo : BaseModulo
    {
        /// <summary>
        /// Database type name read once per instance from the Conexao singleton. It is passed to
        /// the CNPUtils date formatters so that date literals match the engine in use.
        /// </summary>
        private readonly string tipoBanco = Conexao.GetInstance().BancoDeDados;

        #region Construtor e Propriedades
        /// <summary>
        /// Chains to the context constructor with null, leaving the choice of context to
        /// BaseModulo.
        /// </summary>
        public VeiAgendaEntregaModulo() : this(null) { }

        public VeiAgendaEntregaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion

        /// <summary>
        /// Busca os horarios disponiveis para agendar a entrega do veiculo em venda futura
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="usuarios">lista de usuario para mostrar na tela, exemplo: "'1530','1525','1'"</param>
        ///  <param name="proposta">numero da proposta que esta sendo agendado</param>
        /// <param name="data">a data em que sera feito o agendamento</param>
        /// <returns></returns>
        public List<VeiAgendaEntregaUsuarioModel> ObterAgendaUsuario(int empresa, int revenda, string usuarios, int proposta, DateTime data)
        {
            // Starts empty. A null user list skips every query and returns an empty list, the same
            // result as the final return.
            List<VeiAgendaEntregaUsuarioModel> Agenda = new List<VeiAgendaEntregaUsuarioModel>();
            if (usuarios != null)
            {
                int qtdLinhas;
                ToyParametroModel Param = new ToyParametroModel();
                Param = ObterParametrosEntrega(empresa, revenda);
                // Slot count is the working window in minutes divided by the slot length, rounded
                // up. Example: start 8, end 18, slot 45 gives (18-8)*60 = 600, and 600/45 = 13.33
                // gives 14 slots. Both hours must be set, and TempoEntrega must be non-zero, or
                // the division throws.
                qtdLinhas = ((int)Param.HorarioFimEntrega - (int)Param.HorarioIniEntrega) * 60;
                qtdLinhas = (int)Math.Ceiling(Convert.ToDecimal(qtdLinhas) / Convert.ToDecimal(Param.TempoEntrega));

                string strSQL = @"SELECT GU.NOME as NomeUsuario,
                            GU.USUARIO as Usuario
                  from GER_USUARIO GU
                 where GU.USUARIO in :usuarios";

                // The quoted text list is turned into ints by ListaUsuarios and bound to the
                // in-clause. Only users found in GER_USUARIO get a row, so an unknown code simply
                // disappears from the result.
                Agenda = DbContext.ObterLista<VeiAgendaEntregaUsuarioModel>(strSQL, new { usuarios = ListaUsuarios(usuarios) });

                // Chooses SQL Server FORMAT/convert or Oracle TO_CHAR/TO_DATE for the hour text
                // and the day comparison in the per-user query below.
                var isSqlServer = DbContext.IsSqlServer();

                foreach (var item in Agenda)
                {
                    // The slot clock restarts at the configured start hour for each user, so every
                    // user gets the same sequence of slot labels.
                    var inicioExpediente = TimeSpan.FromHours(Param.HorarioIniEntrega.Value);
                    // Pre-sized with qtdLinhas null entries. The loop below overwrites every
                    // index, so the list length always equals the slot count.
                    item.Horarios = new List<ModelAuxiliarHorarioAgendaEntregaUsuario>(new ModelAuxiliarHorarioAgendaEntregaUsuario[qtdLinhas]);

                    // Returns each pending ('P') booking of this user on the requested day as
                    // "HH:mm" text. STATUS is 'A' when the booking belongs to the proposal being
                    // scheduled, 'O' when it belongs to another proposal, and null when it has no
                    // proposal.
                    strSQL = $@"select	  
                                {(isSqlServer ? "FORMAT(VAE.DTA_ENTREGA_PREVISTA,'HH:mm')" : "TO_CHAR(VAE.DTA_ENTREGA_PREVISTA, 'HH24:mi')")}
	                        	 HORA,
 	                            CASE WHEN VAE.PROPOSTA IS NULL THEN NULL
                                     WHEN VAE.PROPOSTA = {proposta}
                                     THEN  'A' WHEN VAE.PROPOSTA <> {proposta}
                                     THEN  'O' END STATUS
                        from
	                        VEI_AGENDA_ENTREGA VAE
                        where
	                        VAE.USUARIO = ({item.Usuario})
	                        and VAE.EMPRESA = {empresa}
	                        and VAE.REVENDA = {revenda}
                            and {(isSqlServer ? "convert(date,VAE.DTA_ENTREGA_PREVISTA,103)" : "TO_DATE(VAE.DTA_ENTREGA_PREVISTA, 'dd/mm/rrrr')")} = {CNPUtils.DataPSql(data, tipoBanco)}
                            and VAE.SITUACAO = 'P'
                        order by
	                        VAE.USUARIO,	
	                        VAE.DTA_ENTREGA_PREVISTA ";

                    var listaHorario = DbContext.ObterLista<ModelAuxiliarHorarioAgendaEntregaUsuario>(strSQL);

                    // Each pass labels one slot and then moves the clock one slot length forward.
                    // With start 8 and 45-minute slots the labels are 08:00, 08:45, 09:30 and so
                    // on.
                    for (int i = 0; i < qtdLinhas; i++)
                    {
                        ModelAuxiliarHorarioAgendaEntregaUsuario novo = new ModelAuxiliarHorarioAgendaEntregaUsuario();
                        // Uses TimeSpan.Hours, which wraps after 24 hours, so the label keeps the
                        // "HH:mm" shape that the booking query returns.
                        novo.Hora = inicioExpediente.Hours.ToString("00") + ":" + inicioExpediente.Minutes.ToString("00");
                        inicioExpediente = inicioExpediente + TimeSpan.FromMinutes((int)Param.TempoEntrega);
                        // Matching is by exact text, so a booking whose time is not on the grid
                        // (08:50 on a 45-minute grid from 08:00) is not shown. When several
                        // bookings share a slot, the last one in the query order sets the status.
                        foreach (var horario in listaHorario)
                        {
                            if (novo.Hora == horario.Hora)
                            {
                                novo.Status = horario.Status;
                            }
                        }
                        item.Horarios[i] = novo;
                    }
                }
                return Agenda;
            }
            return new List<VeiAgendaEntregaUsuarioModel>();
        }

        /// <summary>
        /// Parses text such as "'1530','1525','1'" into [1530, 1525, 1]. Single or double quotes
        /// and spaces around each item are stripped, and empty items are dropped. Duplicates are
        /// kept, and any non-numeric item makes int.Parse throw.
        /// </summary>
        private static List<int> ListaUsuarios(string usuarios)
        {
            return usuarios.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(u => u.Trim().Trim('\'', '"').Trim())
                .Where(u => u.Length > 0)
                .Select(u => int.Parse(u))
                .ToList();
        }

        /// <summary>
        /// Atualiza a situação e a data de entrega na agenda de entrega
        /// </summary>
        /// <param name="empresa">Empresa para gravar a entrega</param>
        /// <param name="revenda">Revenda para gravar a entrega</param>
        /// <param name="proposta">Proposta para gravar a entrega</param>
        /// <param name="dtaEntregaVeiculo">Data para gravar a entrega</param>
        public void AtualizaSituacaoEntrega(int empresa, int revenda, int proposta, DateTime dtaEntregaVeiculo, IDbTransaction transaction = null)
        {
            // Relies on a booking existing for the proposal. The row returned by
            // ObterUsuarioAgendado is the one with the latest planned date, and it is read without
            // a null check.
            var _dataRow = ObterUsuarioAgendado(empresa, revenda, proposta);

            // The user and planned date of that latest booking are read back from their text form.
            // Together they pin the update to that single row.
            var usuario = int.Parse(_dataRow["USUARIO"].ToString());
            var dtaEntregaPrevista = DateTime.Parse(_dataRow["DTA_ENTREGA_PREVISTA"].ToString());

            // Marks the booking delivered ('E') and moves both the real and the planned date to
            // the actual delivery moment. Filtering on the old planned date leaves any earlier
            // rows of the same proposal untouched.
            var strSQL1 = @"UPDATE VEI_AGENDA_ENTREGA
                                      SET SITUACAO = 'E',
                                          DTA_ENTREGA_REAL = :dtaEntregaVeiculo,
                                          DTA_ENTREGA_PREVISTA = :dtaEntregaVeiculo
                                     WHERE EMPRESA = :empresa
                                       AND REVENDA = :revenda
                                       AND PROPOSTA = :proposta
                                       AND USUARIO = :usuarioBox
                                       AND DTA_ENTREGA_PREVISTA = :dtaEntregaPrevista";
            DbContext.Execute(strSQL1, new { dtaEntregaVeiculo, empresa, revenda, proposta, usuarioBox = usuario, dtaEntregaPrevista }, transaction, true);
        }

        /// <summary>
        /// Pesquisa a previsão de entrega do veículo na agenda de entrega
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Proposta"></param>
        /// <returns></returns>
        public DateTime? BuscarPrevisaoEntrega(int empresa, int revenda, long proposta, string veiculo)
        {
            // Looks up the planned date for a proposal and vehicle pair, so a proposal with
            // several vehicle rows answers for the requested vehicle only.
            var strSQL = $@"select DTA_ENTREGA_PREVISTA  
                            from VEI_AGENDA_ENTREGA
                            where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and PROPOSTA = :proposta
                            and VEICULO = :veiculo";

            return DbContext.ObterScalar<DateTime?>(strSQL, new { empresa, revenda, proposta, veiculo });
        }

        /// <summary>
        /// Retorna os parametros de entrega da selrozo
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        public ToyParametroModel ObterParametrosEntrega(int empresa, int revenda)
        {
            // Supplies the inputs of the slot grid in ObterAgendaUsuario: the box user list, the
            // start and end hours, and the slot length in minutes for this company and branch.
            var strSQL = $@"select USUARIOS_BOX_ENTREGA as UsuariosBoxEntrega,
                                HORARIO_INI_ENTREGA as HorarioIniEntrega, 
                                HORARIO_FIM_ENTREGA as HorarioFimEntrega,
                                TEMPO_ENTREGA as TempoEntrega
                           from TOY_PARAMETRO
                          where EMPRESA = {empresa}
                            and REVENDA = {revenda}";

            return DbContext.Obter<ToyParametroModel>(strSQL, new { empresa, revenda });
        }

        /// <summary>
        /// Retorna o Quadro de Entrega
        /// </summary>
        /// <param name="Filtros"></param>
        /// <param name="UsuariosBoxEntrega"></param>
        /// <returns></returns>
        public List<VeiAgendaEntregaUsuarioModel> ObterQuadroEntrega(QuadroEntregaRequest Filtros, string UsuariosBoxEntrega)
        {
            // Builds the delivery board for one day and then overlays the slot currently being
            // chosen for the proposal on top of the stored bookings.
            List<VeiAgendaEntregaUsuarioModel> Agenda = new List<VeiAgendaEntregaUsuarioModel>();

            // Finds the user who already holds this proposal within the filter date. The range
            // runs from the first to the last moment of that day as given by PrimeiraHora and
            // UltimaHora. A result that is not positive is treated below as no existing holder.
            var strSQL1 = $@"SELECT USUARIO
                              FROM VEI_AGENDA_ENTREGA
                             WHERE EMPRESA = {Filtros.Empresa}
                               AND REVENDA = {Filtros.Revenda}
                               AND PROPOSTA = {Filtros.Proposta}
                               AND DTA_ENTREGA_PREVISTA between {CNPUtils.DataHoraPSql(Filtros.Data.PrimeiraHora(), tipoBanco)} 
                                                            and {CNPUtils.DataHoraPSql(Filtros.Data.UltimaHora(), tipoBanco)} ";
            var PropostaPoss = Conexao.GetInstance().GetScalar<int>(strSQL1);

            // Passes only the calendar day, so the grid covers the whole day whatever time
            // Filtros.Data carries.
            Agenda = ObterAgendaUsuario(Filtros.Empresa, Filtros.Revenda, UsuariosBoxEntrega, Filtros.Proposta, Filtros.Data.Date);
   
            // The overlay runs only when both a box user and an hour are chosen. Filtros.Hora must
            // use the same "HH:mm" text as the grid labels to match.
            if (Filtros.UsuarioBox > 0 && !string.IsNullOrEmpty(Filtros.Hora))
            {
                foreach (var User in Agenda)
                {
                    // Clears the 'A' marks on the current holder, so the proposal's previous slot
                    // shows as free. Slots held by other proposals ('O') keep their status.
                    if (PropostaPoss > 0 && PropostaPoss == User.Usuario)
                    {
                        foreach (var horario in User.Horarios)
                        {
                            horario.Status = !string.IsNullOrEmpty(horario.Status) && horario.Status == "A" ? null : horario.Status;
                        }
                    }

                    // Marks the chosen slot 'A' for the selected user and stops at the first label
                    // that matches. The clearing above runs first for the same user. Example:
                    // holder 1525 at 09:30 and new choice 1530 at 10:15 leave 1525's 09:30 null
                    // and set 1530's 10:15 to 'A'. If the holder picks another slot, the old slot
                    // clears and the new one is marked.
                    if (User.Usuario == Filtros.UsuarioBox)
                    {
                        foreach (var horario in User.Horarios)
                        {
                            if (horario.Hora == Filtros.Hora)
                            {
                                horario.Status = "A";
                                break;
                            }
                        }
                    }
                }
            }
            return Agenda;
        }

        /// <summary>
        /// Obtém um box de entrega através da empresa, revenda e número da porposta
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Proposta"></param>
        /// <returns></returns>
        public int ObterBoxEntrega(int Empresa, int Revenda, int Proposta)
        {
            // Has no date filter. When a proposal has several rows, the scalar returns the user
            // from whichever row the database yields first.
            var strSQL = $@"  SELECT USUARIO
                              FROM VEI_AGENDA_ENTREGA
                              WHERE EMPRESA = {Empresa}
                                    AND REVENDA = {Revenda}
                                    AND PROPOSTA = {Proposta} ";
            return Conexao.GetInstance().GetScalar<int>(strSQL);
        }

        /// <summary>
        /// Insere ou atualiza uma agenda de entrega pela empresa, revenda e número da porposta
        /// </summary>
        public void InsereAtualizaAgenda(int empresa, int revenda, DateTime data, int usuario, int proposta, IDbTransaction transaction = null)
        {
            // Company, branch and proposal must be positive. The user is not checked.
            if (empresa <= 0) { throw new Exception("Empresa não informada"); }
            if (revenda <= 0) { throw new Exception("Revenda não informada"); }
            if (proposta <= 0) { throw new Exception("Proposta não informada"); }

            // The existence checks always run through the Conexao singleton, whether or not a
            // transaction is passed. Rows of this proposal under other users are removed first, so
            // afterwards the proposal can only be booked under the given user.
            var strSQLC = $@"SELECT 1 EXISTE
                          FROM VEI_AGENDA_ENTREGA
                         WHERE EMPRESA = {empresa}
                           AND REVENDA = {revenda}
                           AND PROPOSTA = {proposta}
                           AND USUARIO <> {usuario}";

            if (Conexao.GetInstance().GetScalar<int>(strSQLC) > 0)
            {
                var strSQLC2 = $@"Delete from VEI_AGENDA_ENTREGA
                                     WHERE EMPRESA = {empresa}
                                       AND REVENDA = {revenda}
                                       AND PROPOSTA = {proposta}
                                       AND USUARIO <> {usuario}";

                // With no transaction the statement runs through Conexao. Otherwise it runs
                // through DbContext inside the given transaction. The update and insert below use
                // the same switch.
                if (transaction == null)
                    Conexao.GetInstance().ManipulasiData(strSQLC2);
                else
                    DbContext.Execute(strSQLC2, transaction: transaction);
            }

            strSQLC = $@"SELECT 1 EXISTE
                          FROM VEI_AGENDA_ENTREGA
                         WHERE EMPRESA = {empresa}
                           AND REVENDA = {revenda}
                           AND PROPOSTA = {proposta}
                           AND USUARIO = {usuario}";

            // An existing row for this user gets the new planned date. Otherwise a new pending row
            // ('P', TIPO_VENDA 'N') is inserted. Example: proposal 77 held by 1525 and rebooked to
            // 1530 has 1525's row deleted, and because 1530 has no row, a new pending row is
            // inserted.
            if (Conexao.GetInstance().GetScalar<int>(strSQLC) > 0)
            {
                var strSQLU = $@"UPDATE VEI_AGENDA_ENTREGA
                                      SET DTA_ENTREGA_PREVISTA = {CNPUtils.DataHoraPSql(data, tipoBanco)},
                                          USUARIO = {usuario}
                                     WHERE EMPRESA = {empresa}
                                       AND REVENDA = {revenda}
                                       AND PROPOSTA = {proposta}
                                       AND USUARIO = {usuario}";

                if (transaction == null)
                    Conexao.GetInstance().ManipulasiData(strSQLU);
                else
                    DbContext.Execute(strSQLU, transaction: transaction);
            }
            else
            {
                var strSQLI = $@"INSERT INTO VEI_AGENDA_ENTREGA
                                (EMPRESA, REVENDA, USUARIO, DTA_ENTREGA_PREVISTA, SITUACAO, TIPO_VENDA, PROPOSTA)
                            VALUES ({empresa}, {revenda}, {usuario}, {CNPUtils.DataHoraPSql(data, tipoBanco)}, 'P', 'N', {proposta})";

                if (transaction == null)
                    Conexao.GetInstance().ManipulasiData(strSQLI);
                else
                    DbContext.Execute(strSQLI, transaction: transaction);
            }
        }

        /// <summary>
        /// Obtém o agendamento de entrega de uma proposta
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="proposta"></param>
        /// <returns></returns>
        public DateTime? ObterAgendaProposta(int empresa, int revenda, int proposta)
        {
            // Returns the earliest planned date for the proposal, from the first row in ascending
            // order, or null when there is no row. The value is converted from its text form.
            var strSQLC = $@"SELECT DTA_ENTREGA_PREVISTA
                         FROM VEI_AGENDA_ENTREGA
                         WHERE EMPRESA = {empresa}
                         AND REVENDA = {revenda}
                         AND PROPOSTA = {proposta} order by DTA_ENTREGA_PREVISTA";

            var qry = Conexao.GetInstance().GetData(strSQLC);

            if (qry.Tables[0].Rows.Count > 0)
            {
                return Convert.ToDateTime(qry.Tables[0].Rows[0][0].ToString());
            }
            return null;
        }

        /// <summary>
        /// Returns the booking row with the latest planned date, with the user's name from
        /// GER_USUARIO. It returns null when there is none. Bookings whose user has no GER_USUARIO
        /// row are dropped by the inner join. Any failure is rethrown as a new Exception whose
        /// message prefixes the original one.
        /// </summary>
        public DataRow ObterUsuarioAgendado(int Empresa, int Revenda, int Proposta)
        {
            try
            {
                var strSQL = $@"select VAE.USUARIO,
                                       VAE.DTA_ENTREGA_PREVISTA,
                                       GU.NOME
                                  from VEI_AGENDA_ENTREGA VAE
                                 inner join GER_USUARIO GU on (GU.USUARIO = VAE.USUARIO)
                                 where VAE.EMPRESA = {Empresa}
                                   and VAE.REVENDA = {Revenda}
                                   and VAE.PROPOSTA = {Proposta}
                                 order by VAE.DTA_ENTREGA_PREVISTA desc";
                var qry = Conexao.GetInstance().GetData(strSQL);
                var tabela = qry.Tables[0];
                if (tabela.Rows.Count > 0)
                {
                    return tabela.Rows[0];
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar Usuário de Entrega na VEI_AGENDA_ENTREGA. " + ex.Message);
            }
        }

        /// <summary>
        /// Shared column list for consultation queries. The aliases map the snake_case columns to
        /// the model's property names, and unaliased columns rely on a direct name match.
        /// </summary>
        private const string SQL_FROM_AGENDA_ENTREGA = @"SELECT VAE.EMPRESA,
                                                        VAE.REVENDA,
                                                        VAE.USUARIO,
                                                        VAE.DTA_ENTREGA_PREVISTA DtaEntregaPrevista,
                                                        VAE.VEICULO,
                                                        VAE.PROPOSTA,
                                                        VAE.DTA_ENTREGA_REAL DtaEntregaReal,
                                                        VAE.SITUACAO,
                                                        VAE.TIPO_VENDA TipoVenda,
                                                        VAE.OBSERVACAO,
                                                        VAE.EMPRESA_ENTREGA EmpresaEntrega,
                                                        VAE.REVENDA_ENTREGA RevendaEntrega,
                                                        VAE.DTA_PREVISAO_AUTO DtaPrevisaoAuto,
                                                        VAE.DTA_CONFIRMACAO_ENTREGA DtaConfirmacaoEntrega,
                                                        VAE.USU_CONFIRMACAO_ENTREGA UsuConfirmacaoEntrega,
                                                        VAE.DTA_ENTREGA_PREVISTA_ORI DtaEntregaPrevistaOri
                                                   from VEI_AGENDA_ENTREGA VAE ";

        /// <summary>
        /// usaDapper selects DbContext, which takes the optional transaction. Otherwise the query
        /// runs through Conexao and transacao is not used. Errors are rethrown with a prefixed
        /// message.
        /// </summary>
        public List<VeiAgendaEntregaConsultaModel> ObterVeiAgendaEntregaPorposta(int empresa, int revenda, int proposta, bool usaDapper = false, DbTransaction transacao = null)
        {
            try
            {
                var sql = SQL_FROM_AGENDA_ENTREGA + $" where EMPRESA = {empresa} and REVENDA = {revenda} and PROPOSTA = {proposta}";
                if (usaDapper)
                    return DbContext.ObterLista<VeiAgendaEntregaConsultaModel>(sql, null, transacao);
                else
                    return Conexao.GetInstance().ObterLista<VeiAgendaEntregaConsultaModel>(sql);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao obter agenda entrega proposta. " + ex.Message);
            }
        }

        /// <summary>
        /// Appends one complete SELECT for the given table alias to the shared builder.
        /// ObterVeiAgendaEntrega calls it twice with different aliases and joins the two with
        /// UNION. Placeholders use '@'. When only a start date is set, this method fills
        /// request.DataEntregaFin, and that changes what later calls and the bound parameters see.
        /// </summary>
        private void BuildSqlAgendaEntrega(VeiAgendaEntregaRequest request, string agendaEntregaAlias, ref StringBuilder sql)
        {
            sql.AppendLine("Select ");
            // Adds each booking's vehicle location, matched by company and vehicle code, ahead of
            // all agenda columns.
            sql.AppendLine($@"(select A.LOCALIZACAO 
                                from VEI_VEICULO A 
                                where A.EMPRESA = {agendaEntregaAlias}.EMPRESA 
                                    and A.VEICULO = {agendaEntregaAlias}.VEICULO) LOCALIZACAO,
                                {agendaEntregaAlias}.* 
                            from VEI_AGENDA_ENTREGA {agendaEntregaAlias}");
            // A seller filter joins the proposal and keeps only bookings whose proposal seller is
            // in the list.
            if (request.Vendedor != null && request.Vendedor.Count > 0)
            {
                sql.AppendLine($@" INNER JOIN VEI_PROPOSTA PRO 
                        ON (PRO.VENDEDOR in  @edtVendedor
                        and {agendaEntregaAlias}.EMPRESA = PRO.EMPRESA     
                        and {agendaEntregaAlias}.REVENDA = PRO.REVENDA  
                        and {agendaEntregaAlias}.PROPOSTA = PRO.PROPOSTA) ");
            }

            // A department filter needs the proposal's contact. The proposal join is added here
            // only when the seller filter did not already add it, so both filters share the alias
            // PRO.
            if (request.Departamento != null && request.Departamento.Count > 0)
            {
                if (request.Vendedor == null || request.Vendedor.Count == 0)
                {
                    sql.AppendLine($@" INNER JOIN VEI_PROPOSTA PRO 
                        ON ({agendaEntregaAlias}.EMPRESA = PRO.EMPRESA     
                        and {agendaEntregaAlias}.REVENDA = PRO.REVENDA  
                        and {agendaEntregaAlias}.PROPOSTA = PRO.PROPOSTA) ");
                }
                sql.AppendLine(" INNER JOIN CAC_CONTATO CAC ");
                sql.AppendLine(" ON CAC.DEPARTAMENTO in  @departamento ");
                if (request.Vendedor != null && request.Vendedor.Count > 0)
                {
                    sql = sql.AppendLine(" and CAC.EMPRESA = PRO.EMPRESA ");
                    sql = sql.AppendLine("  and CAC.REVENDA = PRO.REVENDA  ");
                    sql = sql.AppendLine("  and CAC.CONTATO  = PRO.CONTATO  ");
                }
                else
                {
                    sql = sql.AppendLine($"  and {agendaEntregaAlias}.EMPRESA = PRO.EMPRESA   ");
                    sql = sql.AppendLine("  and CAC.REVENDA = PRO.REVENDA  ");
                    sql = sql.AppendLine($"  and {agendaEntregaAlias}.PROPOSTA = PRO.PROPOSTA ");
                    sql = sql.AppendLine("  and CAC.EMPRESA = PRO.EMPRESA   ");
                    sql = sql.AppendLine("  and CAC.REVENDA = PRO.REVENDA  ");
                    sql = sql.AppendLine("  and CAC.CONTATO  = PRO.CONTATO  ");
                }
            }

            // The always-true condition lets every optional filter below start with "and".
            sql.AppendLine("Where (1=1)");

            if (request.TodaEmpresa != null && request.TodaEmpresa.Count > 0)
            {
                // The selected companies are joined into comma-separated text and passed to
                // GeralUtils.SQLEmpresaRevenda, which builds the company and branch condition on
                // this alias.
                sql.AppendLine(" and (" + GeralUtils.SQLEmpresaRevenda(string.Join(", ", request.TodaEmpresa), $"{agendaEntregaAlias}.EMPRESA", agendaEntregaAlias + ".REVENDA", 2) + ") ");
            }


            // Keeps bookings whose proposal has at least one checklist item with STATUS 'N'.
            if (request.SomenteCheckListAberto.HasValue && request.SomenteCheckListAberto.Value)
            {
                sql.AppendLine($@" and (select COUNT(*) 
                                           from vei_proposta_check_list CHE
                                           where {agendaEntregaAlias}.EMPRESA = CHE.EMPRESA   
                                                 and {agendaEntregaAlias}.REVENDA = CHE.REVENDA  
                                                 and {agendaEntregaAlias}.PROPOSTA = CHE.PROPOSTA
                                                 and CHE.STATUS = 'N') > 0  ");
            }

            // Not delivered means no real delivery date has been recorded.
            if (request.SomenteNaoEntregue.HasValue && request.SomenteNaoEntregue.Value)
            {
                sql.AppendLine($" and {agendaEntregaAlias}.DTA_ENTREGA_REAL is null ");
            }

            // Both ends set: filters the planned date between the two bound values.
            if (request.DataEntregaIni.HasValue & request.DataEntregaFin.HasValue)
            {
                sql.AppendLine($" and {agendaEntregaAlias}.DTA_ENTREGA_PREVISTA between ");
                sql.AppendLine(" @dtaIni and @dtaFim ");
            }
            else if (request.DataEntregaIni.HasValue)
            {
                sql.AppendLine($" and {agendaEntregaAlias}.DTA_ENTREGA_PREVISTA between ");
                sql.AppendLine(" @dtaIni and @dtaFim ");

                // With only a start date, the end becomes exactly one day later. On the second
                // call both values are set, so the first branch produces the same condition.
                if (!request.DataEntregaFin.HasValue)
                    request.DataEntregaFin = request.DataEntregaIni.Value.AddDays(1);
            }
        }

        /// <summary>
        /// Builds two identical filtered selects that differ only by alias and unites them. UNION
        /// discards duplicate rows.
        /// </summary>
        public async Task<IEnumerable<VeiAgendaEntregaModel>> ObterVeiAgendaEntrega(VeiAgendaEntregaRequest request, DbTransaction transacao = null)
        {
            var retorno = new List<VeiAgendaEntregaModel>();

            var sql = new StringBuilder();
            var ageAlias = "age";
            var agenAlias = "AGN";

            BuildSqlAgendaEntrega(request, ageAlias, ref sql);
            sql.AppendLine(" UNION ");
            BuildSqlAgendaEntrega(request, agenAlias, ref sql);
            // Built after both builder calls, so dtaFim already holds any end date filled in by
            // BuildSqlAgendaEntrega.
            var parameter = new
            {
                empresa = request.Empresa,
                revenda = request.Revenda,
                usuario = request.Usuario,
                departamento = request.Departamento,
                edtVendedor = request.Vendedor,
                fisJur = request.FisJur,
                dtaIni = request.DataEntregaIni,
                dtaFim = request.DataEntregaFin,
                tipoVenda = request.TipoVenda,
                marca = request.Marca,
                proposta = request.Proposta,
                veiculo = request.Veiculo
            };

            // For Oracle every '@' in the text becomes ':'. Placeholders must therefore be the
            // only place '@' appears in the built SQL.
            if (DbContext.IsOracle())
                sql = sql.Replace("@", ":");

            // Failures are wrapped in a BeltaroException that carries the original stack trace,
            // the final SQL text and the parameter object.
            try
            { retorno = await DbContext.ObterListaAsync<VeiAgendaEntregaModel>(sql.ToString(), parameter, transacao); }
            catch (Exception ex)
            { throw new BeltaroException("Falha ao obter agenda entrega proposta. " + ex.Message, exceptionOrigem: new StackTrace(ex, true), sql: sql.ToString(), parameters: parameter); }

            return retorno;
        }

        /// <summary>
        /// Returns true when a row with this ID_DDT exists for the company and branch. A null or
        /// empty scalar means no row.
        /// </summary>
        public bool ExisteEntregaVeiculo(int empresa, int revenda, string idDdt)
        {
            const string sql = @"
                SELECT 
                    ID_DDT
                FROM 
                    VEI_AGENDA_ENTREGA 
                WHERE 
                    EMPRESA = :Empresa 
                AND REVENDA = :Revenda 
                AND ID_DDT = :IdDdt
            ";

            return !string.IsNullOrEmpty(DbContext.ObterScalar<string>(sql, new { Empresa = empresa, Revenda = revenda, IdDdt = idDdt }));
        }

        /// <summary>
        /// Inserts a delivery that is already complete. The same user is the scheduler and the
        /// confirmer, and dtaEntrega fills the planned, confirmation and real dates. It does not
        /// check for an existing row; ExisteEntregaVeiculo answers that by ID_DDT.
        /// </summary>
        public void IncluirEntregaVeiculoDrabetixDdt(
            int empresa,
            int revenda,
            DateTime dtaEntrega,
            int usuario,
            char situacao,
            char tipoVenda,
            string veiculo,
            int proposta,
            string idDdt,
            string observacao)
        {
            const string sql = @"
                            INSERT INTO VEI_AGENDA_ENTREGA
                            (EMPRESA, REVENDA, USUARIO, DTA_ENTREGA_PREVISTA, USU_CONFIRMACAO_ENTREGA, DTA_CONFIRMACAO_ENTREGA, SITUACAO, TIPO_VENDA, DTA_ENTREGA_REAL, VEICULO, PROPOSTA, ID_DDT, OBSERVACAO)
                            VALUES (:empresa,
                                    :revenda,
                                    :usuario,
                                    :dtaEntrega,
                                    :usuario,
                                    :dtaEntrega,
                                    :situacao,
                                    :tipoVenda,
                                    :dtaEntrega,
                                    :veiculo,
                                    :proposta,
                                    :idDdt,
                                    :observacao)
                            ";

            // No transaction is passed, so this insert is not part of any caller's transaction.
            DbContext.Execute(
                    sql,
                    new
                    {
                        empresa,
                        revenda,
                        usuario,
                        dtaEntrega,
                        situacao,
                        tipoVenda,
                        veiculo,
                        proposta,
                        idDdt,
                        observacao
                    });
        }
    }
}
