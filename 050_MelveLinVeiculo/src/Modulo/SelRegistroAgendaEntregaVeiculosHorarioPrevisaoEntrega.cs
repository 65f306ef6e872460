/*
 * Computes the free delivery start times for one responsible seller on a given date and returns
 * them as a single-choice picker. It first reads whether the agenda is multi-company; that flag
 * decides whether the delivery or the base company and dealership filter every later query. It
 * then requires the user to be a registered seller and loads that seller's weekday or weekend
 * reception schedule. Next it steps from the schedule's start to its end by the service time,
 * hopping over up to three breaks, and keeps each start with no delivery booked at that exact
 * time. The result is an in-memory table wired into SelRegistro without execute().
 */
using System;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models;

namespace MelveLin.Veiculo.Modulo
{
    public class SelRegistroAgendaEntregaVeiculosHorarioPrevisaoEntrega : BaseModulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int EmpresaEntrega { get; set; }
        public int RevendaEntrega { get; set; }

        public int? UsuarioVendedor { get; set; }
        /// <summary>
        /// The day of week picks the schedule. Each slot's hours, minutes and seconds are added
        /// onto this value to form the booking timestamp that is checked.
        /// </summary>
        public DateTime PrevisaoEntrega { get; set; }
        public DateTime AplicacaoDataProcessamento { get; set; }
        public DateTime AplicacaoDataHora { get; set; }

        public string Selecionados { get; set; }

        public SelRegistro SelRegistroHorarioPrevisaoEntrega(SelRegistroAgendaEntregaVeiculosHorarioPrevisaoEntrega pFiltro)
        {
            // hini is the candidate start moving through the day and hfim the limit. tempo is the
            // slot length, read as a clock value, and temp is the candidate's end. inter1i to
            // inter3f bound the three breaks.
            DateTime hini,
                hfim,
                tempo,
                temp,
                inter1i,
                inter1f,
                inter2i,
                inter2f,
                inter3i,
                inter3f;

            var multiEmpresa = false;
            // This label goes to CNPUtils.DataHoraPSql so the timestamp literal is written for the
            // engine in use.
            var bancoDeDados = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // Every later lookup filters on this user, so the check comes before any query.
            if (!pFiltro.UsuarioVendedor.HasValue)
                throw new BeltaroException("É necessário selecionar o Responsável pela Entrega.");

            //Verificando se a Agenda Entrega é multiempresa.
            var sql = @"SELECT AGENDA_ENTREGA_MULTI_EMP 
               FROM VEI_PARAMETRO 
               WHERE EMPRESA = :Empresa 
               AND REVENDA = :Revenda";

            // A company/dealership with no parameter row is treated as not multi-company.
            if (DbContext.Obter<string>(sql, new { pFiltro.Empresa, pFiltro.Revenda }) == "S")
                multiEmpresa = true;

            // The seller lookup, the schedule join and the booking check all use the delivery
            // company and dealership when multiEmpresa is true, and the base ones otherwise.
            sql = "SELECT VENDEDOR FROM FAT_VENDEDOR ";
            if (multiEmpresa)
            {
                sql += @" WHERE EMPRESA = :EmpresaEntrega 
                AND REVENDA = :RevendaEntrega
                AND USUARIO = :UsuarioVendedor";
            }
            else
            {
                sql += @" WHERE EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND USUARIO = :UsuarioVendedor";
            }

            var vendedor = DbContext.Obter<string>(sql, new { pFiltro.Empresa, pFiltro.Revenda, pFiltro.EmpresaEntrega, pFiltro.RevendaEntrega, pFiltro.UsuarioVendedor });
            // The seller code serves only as an existence check. A user with no FAT_VENDEDOR row
            // in the chosen company stops here with error 2031.
            if (vendedor == null)
                throw new BeltaroException($"[Erro 2031] Usuário [{pFiltro.UsuarioVendedor}] não está cadastrado como Vendedor na empresa [{pFiltro.Empresa}] e revenda [{pFiltro.Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.");

            sql = @"SELECT H.EMPRESA Empresa,
               H.REVENDA Revenda,
               H.HORARIO_RECEPCAO HorarioRecepcao,
               H.DES_HORARIO DesHorario,
               H.HORA_INICIO HoraInicio,
               H.HORA_FIM HoraFim,
               H.TEMPO_ATENDIMENTO TempoAtendimento,
               H.INTERVALO1_INI Intervalo1Ini,
               H.INTERVALO1_FIM Intervalo1Fim,
               H.INTERVALO2_INI Intervalo2Ini,
               H.INTERVALO2_FIM Intervalo2Fim,
               H.INTERVALO3_INI Intervalo3Ini,
               H.INTERVALO3_FIM Intervalo3Fim
        FROM FAT_VENDEDOR V, OFI_HORARIO_RECEPCAO H
        WHERE V.EMPRESA = H.EMPRESA
          AND V.REVENDA = H.REVENDA ";
            // Saturday and Sunday both use the seller's HORARIO_RECEPCAO_SABADO; Monday to Friday
            // use HORARIO_RECEPCAO.
            if (pFiltro.PrevisaoEntrega.DayOfWeek == DayOfWeek.Sunday ||
                pFiltro.PrevisaoEntrega.DayOfWeek == DayOfWeek.Saturday)
            {
                sql += @" AND V.HORARIO_RECEPCAO_SABADO = H.HORARIO_RECEPCAO ";
            }
            else
            {
                sql += @" AND V.HORARIO_RECEPCAO = H.HORARIO_RECEPCAO ";
            }
            if (multiEmpresa)
            {
                sql += @" AND V.EMPRESA = :EmpresaEntrega 
              AND V.REVENDA = :RevendaEntrega ";
            }
            else
            {
                sql += @" AND V.EMPRESA = :Empresa 
              AND V.REVENDA = :Revenda ";
            }

            sql += @" AND V.USUARIO = :UsuarioVendedor ";

            var recepcao = DbContext.Obter<OfiHorarioRecepcaoModel>(sql, new { pFiltro.Empresa, pFiltro.Revenda, pFiltro.EmpresaEntrega, pFiltro.RevendaEntrega, pFiltro.UsuarioVendedor });
            // A null row means the seller has no schedule linked for this day type.
            if (recepcao == null)
                throw new BeltaroException("Este vendedor não possui Horário da Recepção cadastrado.");

            hini = recepcao.HoraInicio;
            hfim = recepcao.HoraFim;
            tempo = recepcao.TempoAtendimento;
            // A missing break becomes MinValue at both ends, which makes every test against it
            // false. For example, hini >= MinValue holds but hini < MinValue cannot, so unset
            // breaks never move hini or temp.
            inter1i = recepcao.Intervalo1Ini ?? DateTime.MinValue;
            inter1f = recepcao.Intervalo1Fim ?? DateTime.MinValue;
            inter2i = recepcao.Intervalo2Ini ?? DateTime.MinValue;
            inter2f = recepcao.Intervalo2Fim ?? DateTime.MinValue;
            inter3i = recepcao.Intervalo3Ini ?? DateTime.MinValue;
            inter3f = recepcao.Intervalo3Fim ?? DateTime.MinValue;

            //Criando tabela temporaria para armazenar os horarios disponiveis
            DataTable horariosDisponiveis;
            DataColumn column;
            DataRow row;
            DataColumn[] PrimaryKeyColumns = new DataColumn[1];
            DataSet dsReturn;

            // Instantiate the DataSet variable.
            dsReturn = new DataSet();
            horariosDisponiveis = new DataTable("HorariosDisponiveis");

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "horario";
            column.ReadOnly = true;
            column.Unique = false;
            // Add the Column to the DataColumnCollection.
            horariosDisponiveis.Columns.Add(column);

            // Make the horario column the primary key column.
            PrimaryKeyColumns[0] = horariosDisponiveis.Columns["horario"];
            // horario is the only column and the primary key, so adding the same 'HH:mm' text
            // twice raises a ConstraintException.
            horariosDisponiveis.PrimaryKey = PrimaryKeyColumns;

            // Add the table to the dataset.
            dsReturn.Tables.Add(horariosDisponiveis);

            //fim cria tabela horarios disponiveis

            //Carregando os horarios disponíveis
            while (DateTime.Compare(hini, hfim) < 0)
            {
                // temp is hini plus tempo's clock parts; with hini 09:50 and tempo 00:20 it is
                // 10:10. tempo needs a nonzero time of day, or hini cannot reach hfim.
                temp = hini.AddHours(tempo.Hour).AddMinutes(tempo.Minute).AddSeconds(tempo.Second);

                // A start inside a break, from its start inclusive to its end exclusive, jumps to
                // the break's end and temp is recomputed. The second and third breaks repeat this
                // pattern.
                if (DateTime.Compare(hini, inter1i) >= 0 && DateTime.Compare(hini, inter1f) < 0)
                {
                    hini = inter1f;
                    temp = hini.AddHours(tempo.Hour).AddMinutes(tempo.Minute).AddSeconds(tempo.Second);
                }
                // An end strictly inside a break is pushed past it by the overlapping part. With a
                // break from 10:00 to 10:15 and temp 10:10, temp becomes 10:15 plus 10 minutes,
                // which is 10:25.
                if (DateTime.Compare(temp, inter1i) > 0 && DateTime.Compare(temp, inter1f) < 0)
                    temp = inter1f.AddHours(temp.Hour - inter1i.Hour).AddMinutes(temp.Minute - inter1i.Minute).AddSeconds(temp.Second - inter1i.Second);

                if (DateTime.Compare(hini, inter2i) >= 0 && DateTime.Compare(hini, inter2f) < 0)
                {
                    hini = inter2f;
                    temp = hini.AddHours(tempo.Hour).AddMinutes(tempo.Minute).AddSeconds(tempo.Second);
                }

                if (DateTime.Compare(temp, inter2i) > 0 && DateTime.Compare(temp, inter2f) < 0)
                    temp = inter2f.AddHours(temp.Hour - inter2i.Hour).AddMinutes(temp.Minute - inter2i.Minute).AddSeconds(temp.Second - inter2i.Second);

                if (DateTime.Compare(hini, inter3i) >= 0 && DateTime.Compare(hini, inter3f) < 0)
                {
                    hini = inter3f;
                    temp = hini.AddHours(tempo.Hour).AddMinutes(tempo.Minute).AddSeconds(tempo.Second);
                }

                if (DateTime.Compare(temp, inter3i) > 0 && DateTime.Compare(temp, inter3f) < 0)
                    temp = inter3f.AddHours(temp.Hour - inter3i.Hour).AddMinutes(temp.Minute - inter3i.Minute).AddSeconds(temp.Second - inter3i.Second);

                //Verificando agendamento chassi
                sql = "SELECT VEICULO FROM VEI_AGENDA_ENTREGA ";
                if (multiEmpresa)
                {
                    sql += @" WHERE EMPRESA = :EmpresaEntrega 
                AND REVENDA = :RevendaEntrega ";
                }
                else
                {
                    sql += @" WHERE EMPRESA = :Empresa 
                AND REVENDA = :Revenda ";
                }

                // With a midnight PrevisaoEntrega and hini 09:50, this is that date at 09:50.
                DateTime dtaHoraPrevEntVeiculo = pFiltro.PrevisaoEntrega.AddHours(hini.Hour).AddMinutes(hini.Minute).AddSeconds(hini.Second);

                sql += $@" AND USUARIO = :UsuarioVendedor 
           AND DTA_ENTREGA_PREVISTA = " + CNPUtils.DataHoraPSql(dtaHoraPrevEntVeiculo, bancoDeDados);

                // A null or empty VEICULO means nothing is booked for this user at exactly this
                // instant, so the start is offered. A booking between two starts blocks neither of
                // them.
                if (string.IsNullOrEmpty(DbContext.Obter<string>(sql, new { pFiltro.Empresa, pFiltro.Revenda, pFiltro.EmpresaEntrega, pFiltro.RevendaEntrega, pFiltro.UsuarioVendedor })))
                {
                    //adicionando os horários disponíveis na tabela temporaria
                    row = horariosDisponiveis.NewRow();
                    // Only hours and minutes are kept, so two starts that differ only in seconds
                    // would collide on the key.
                    row["horario"] = hini.ToString("HH:mm");
                    horariosDisponiveis.Rows.Add(row);
                }

                //verificando se houve intervalo entre o horário atual e o próximo
                if (DateTime.Compare(inter1i, hini) > 0 && DateTime.Compare(inter1i, temp) < 0
                    || DateTime.Compare(inter1f, hini) > 0 && DateTime.Compare(inter1f, temp) < 0)
                {
                    // When a break begins or ends strictly between hini and temp, hini moves
                    // forward by the break length before the regular step. With 09:50, step 00:20
                    // and a break from 10:00 to 10:15, hini becomes 10:05 here and 10:25 after the
                    // step, which matches the shifted temp.
                    hini = hini.AddHours(inter1f.Hour - inter1i.Hour).AddMinutes(inter1f.Minute - inter1i.Minute).AddSeconds(inter1f.Second - inter1i.Second);
                }
                if (DateTime.Compare(inter2i, hini) > 0 && DateTime.Compare(inter2i, temp) < 0
                    || DateTime.Compare(inter2f, hini) > 0 && DateTime.Compare(inter2f, temp) < 0)
                {
                    hini = hini.AddHours(inter2f.Hour - inter2i.Hour).AddMinutes(inter2f.Minute - inter2i.Minute).AddSeconds(inter2f.Second - inter2i.Second);
                }
                if (DateTime.Compare(inter3i, hini) > 0 && DateTime.Compare(inter3i, temp) < 0
                    || DateTime.Compare(inter3f, hini) > 0 && DateTime.Compare(inter3f, temp) < 0)
                {
                    hini = hini.AddHours(inter3f.Hour - inter3i.Hour).AddMinutes(inter3f.Minute - inter3i.Minute).AddSeconds(inter3f.Second - inter3i.Second);
                }

                // The regular step. Any start earlier than hfim is listed even if its slot runs
                // past hfim: with hfim 12:00 and step 00:45, 11:30 is listed.
                hini = hini.AddHours(tempo.Hour).AddMinutes(tempo.Minute).AddSeconds(tempo.Second);
            }

            //fim carrega horarios disponíveis

            //montando a estrutura básica de blz
            SelRegistro sel = new SelRegistro()
            {
                fCampoChave = "Horário Disponível",
                fChaveTipoString = true,
                Colunas = new string[] { "Horário Disponível" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };


            #region oTClientDataSet estrutura

            sel.FTClientDataSet = dsReturn.Tables[0];

            //tratando colunas do oTClientDataSet
            foreach (DataColumn dc in sel.FTClientDataSet.Columns)
                dc.ColumnName = dc.ColumnName.ToLower();

            //estrutura de colunas 
            sel.FListaColunas = new DataTable();
            // FListaColunas pairs each title in Colunas with the data column at the same position
            // as its bind name, so here 'Horário Disponível' binds to 'horario'. Colunas must not
            // be longer than the table's column list.
            sel.FListaColunas.Columns.Add("titulo");
            sel.FListaColunas.Columns.Add("bind");

            for (int i = 0; i < sel.Colunas.Length; i++)
            {
                row = sel.FListaColunas.NewRow();
                row[0] = sel.Colunas[i];
                row[1] = sel.FTClientDataSet.Columns[i].ColumnName;
                sel.FListaColunas.Rows.Add(row);
            }

            #endregion

            return sel;
        }
    }
}
