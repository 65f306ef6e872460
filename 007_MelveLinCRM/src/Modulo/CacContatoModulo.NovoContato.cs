/*
 * Creates one customer-service contact and returns its number, or 0 when no number could be
 * reserved. It reserves a CAC_CONTATO number, reads the branch's CAC_PARAMETRO row and the
 * customer's tier and VIP data, and sends internal GER_MENSAGEM notices. It then inserts the
 * contact and copies the customer's current phone numbers onto the client's open contacts. Writes
 * go through DbContext.Execute when a transaction is passed and through Conexao otherwise, while
 * every read goes through Conexao. The complaint history is queried before the insert, so the new
 * contact never counts towards it, and the phone sync runs after it.
 */
using System;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Enum;
using MelveLin.Infra.Modulos;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.CRM.Modulo;

public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
{    
    /// <summary>
    /// Origem must hold at least one character, because its first letter is read with Origem[0]
    /// before any check. pDataHoraContato "0" or blank means the current moment, and zero for
    /// ContatoOrigem, Mes_Agenda or Ano_Agenda is written as NULL.
    /// </summary>
    public int NovoContato(
        string Situacao, string Des_Contato, string Ativo_Passivo, string Origem,
        int Departamento, long Tipo, long Sub_Tipo, int Usuario,
        int Encaminhado, int Cliente, int Forma, int? Origem_Trafego, int Empresa, int Revenda, long ContatoOrigem = 0,
        string pDataHoraContato = "0", string TipoAtendimento = "", string TipoTrafego = "",
        int Ano_Agenda = 0, int Mes_Agenda = 0, bool bPbPrevenda = false, bool bOrigemIntegracao = false, string tipoTransacao = null, string idLeadRennotia = null, IDbTransaction transaction = null)
    {
        FuncoesGerais clsGr = new FuncoesGerais();
        // Banco is passed to every DataHoraPSql call that formats a date literal in the generated
        // SQL.
        string Banco = Utils.Conexao.BancoDados();
        int Contato, Contf;
        string saux, Grupo, usu_dpto;
        string sCampos, sAux, sCep, sComp, sMsg, TipoAtend, campanha;
        int n;
        bool bV;
        DateTime? DtaContato;

        Contato = 0;   
        n = 0;
        // For example, "0" or "  " leave DtaContato null so the database clock is used further
        // down, while any other text is converted by ToDateTime.
        DtaContato = pDataHoraContato == "0" || string.IsNullOrWhiteSpace(pDataHoraContato) ? null : pDataHoraContato.ToDateTime();
        // Retries until the numerator hands out a nonzero number. On the 101st pass the method
        // returns 0 before anything is written, so callers must treat 0 as no contact created.
        while (Contato == 0)
        {
            n++;
            Contato = clsGr.BuscaProximoNumero(Empresa, Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0);
            if (n > 100)
            {
                return 0;
            }
        }

        Grupo = "";
        usu_dpto = "";
        saux = "";
        // n is reset here because it now stops being the retry counter and holds the complaint
        // window in months.
        n = 0;
        sComp = "";
        TipoAtend = TipoAtendimento;
        campanha = "";

        // Requires a GER_REVENDA row for this Empresa and Revenda, since Rows[0] is read without a
        // count check.
        string marca = clsGr.BuscaParametros(new[] { "MARCA" }, "GER_REVENDA", new[] { $"EMPRESA = {Empresa}", $" REVENDA = {Revenda}" }).Tables[0].Rows[0]["MARCA"].ToString();

        DadosClienteVipModel vipCliente;
        // With a transaction, the customer data is read through the shared DbContext inside that
        // transaction; otherwise a module with its own connection is used.
        if (transaction == null)
        {
            vipCliente = new FatClienteModulo().ObterDadosClienteVip(Cliente);
        }
        else
        {
            vipCliente = new FatClienteModulo(DbContext).ObterDadosClienteVip(Cliente, transaction);
        }

        sAux =
            " select mail_usu_c1,          mail_usu_c2,          mail_usu_c3," +
            "         alerta_cliente_reclamacao,           validade_reclamacao_cliente," +
            "         usu_alerta_cliente_reclamacao,        tipo_atendimento";
        sAux = sAux +
            "   from cac_parametro  " +
            "  where empresa = " + Empresa + 
            "    and revenda = " + Revenda + "";
        var dsAux = Conexao.GetInstance().GetData(sAux);
        if (dsAux != null && dsAux.Tables.Count > 0)
        {
            // Every row overwrites the values of the previous one, so if several parameter rows
            // exist the last one wins.
            foreach (DataRow dr in dsAux.Tables[0].Rows)
            {
                // The branch default only applies when the caller passed no TipoAtendimento; a
                // caller value is never replaced.
                if (TipoAtend == "")
                {
                    TipoAtend = dr["tipo_atendimento"].ToString();
                }
                sComp = dr["alerta_cliente_reclamacao"].ToString();
                n = dr["validade_reclamacao_cliente"].ToString().ToInt();
                usu_dpto = dr["usu_alerta_cliente_reclamacao"].ToString();
                // Only origins starting with O or V pick a tier group and its mail list. Origins
                // starting with P still reach the complaint alert below, but with an empty Grupo.
                if (Origem[0] == 'O' || Origem[0] == 'V')
                {
                    if (vipCliente != null)
                    {
                        // Tipocli '1', '2' and '3' map to the three tiers, each with its own
                        // mail_usu column. Any other code leaves Grupo and saux empty, so no tier
                        // notice is sent.
                        switch (vipCliente.Tipocli)
                        {
                            case '1':
                                Grupo = "Ouro";
                                saux = dr["mail_usu_c1"].ToString();
                                break;
                            case '2':
                                Grupo = "Prata";
                                saux = dr["mail_usu_c2"].ToString();
                                break;
                            case '3':
                                Grupo = "Bronze";
                                saux = dr["mail_usu_c3"].ToString();
                                break;
                        }
                    }
                }
            }
        }        

        if (Origem[0] == 'O' || Origem[0] == 'V')
        {
            var Dpto = GerDepartamentoModulo.ObterNomeDepartamento(Empresa, Revenda, Departamento);
            // Both the tier and a user list are needed. saux is used unchanged as the IN list of
            // user numbers, so it is expected to hold comma-separated numbers.
            if (Grupo != "" && saux != "")
            {
                sMsg = "Foi aberto um contato para o cliente " + Grupo + " [" + vipCliente?.Nome + "] no departamento de " + Dpto;
                // Only users that exist in GER_USUARIO receive the notice, so numbers in the list
                // that no longer exist are dropped.
                sCampos = " select USUARIO from GER_USUARIO where  USUARIO in ( " + saux + ")";
                var ds2 = Conexao.GetInstance().GetData(sCampos);
                if (ds2 != null && ds2.Tables.Count > 0)
                {
                    foreach (DataRow dr in ds2.Tables[0].Rows)
                    {
                        // One message row per recipient, with origin user 0 and situation 'N'.
                        // Single quotes in the message are doubled because the customer name is
                        // part of it.
                        sCampos = "Insert into GER_MENSAGEM (DTA_MENSAGEM, USUARIO_ORIGEM,USUARIO_DESTINO,ASSUNTO,MENSAGEM,SITUACAO) values(" +
                            $"{CNPUtils.DataHoraPSql(DateTime.Now, Banco)}" +
                            $",{0},{dr["USUARIO"]}" +
                            ",'VISITA DE CLIENTE ESPECIAL','" + sMsg.Replace("'", "''") + "','N')";
                        if (transaction == null)
                        {
                            Conexao.GetInstance().ManipulasiData(sCampos);
                        }
                        else
                        {
                            DbContext.Execute(sCampos, null, transaction);
                        }
                    }
                }
            }

            // The VIP notice is sent independently of the tier notice, and only when the VIP
            // record names the user who recommended the customer.
            if (vipCliente?.ClienteVip == 'S')
            {
                if (vipCliente?.UsuIndicouVip > 0)
                {
                    sMsg = "Foi aberto um contato para o cliente VIP [" + vipCliente?.Nome + "] no departamento de " + Dpto;
                    // Stamped five seconds after the current time, so its DTA_MENSAGEM is later
                    // than that of the tier notices written just before.
                    sCampos = "Insert into GER_MENSAGEM (DTA_MENSAGEM, USUARIO_ORIGEM,USUARIO_DESTINO,ASSUNTO,MENSAGEM,SITUACAO) values(" +
                        $"{CNPUtils.DataHoraPSql(DateTime.Now.AddSeconds(5), Banco)},{0},{vipCliente?.UsuIndicouVip}" +
                        ",'VISITA DE CLIENTE VIP','" + sMsg.Replace("'", "''") + "','N')";
                    if (transaction == null)
                    {
                        Conexao.GetInstance().ManipulasiData(sCampos);
                    }
                    else
                    {
                        DbContext.Execute(sCampos, null, transaction);
                    }
                }
            }
        }
        // The complaint alert needs alerta_cliente_reclamacao 'S' and a configured user list, and
        // it only fires for origins starting with O, P or V.
        if (sComp == "S" && usu_dpto != "")
        {
            if (Origem[0] == 'O' || Origem[0] == 'P' || Origem[0] == 'V')
            {
                bV = false;
                // A prior contact counts as a complaint when its type description is 'RECLAMAÇÃO'
                // or when any of its providências is flagged reclamacao 'S'.
                sCampos = " select c.contato from cac_contato c, cac_tipo_contato t " +
                    "  where c.empresa = " + Empresa +
                    "    and c.revenda = " + Revenda +
                    "    and c.cliente = " + Cliente +
                    "    and t.empresa      = c.empresa" +
                    "    and t.tipo_contato = c.tipo_contato" +
                    "    and (t.des_tipo_contato = 'RECLAMAÇÃO' " +
                    "    or exists (Select contato from cac_providencia" +
                    "                 where empresa = c.empresa" +
                    "                   and revenda = c.revenda" +
                    "                   and contato = c.contato" +
                    "                   and reclamacao = 'S'))";
                // For example, validade_reclamacao_cliente 6 limits the search to contacts from
                // the last six months. Zero or a negative value searches the whole history.
                if (n > 0)
                {
                    sCampos += " and c.dta_contato >= " + CNPUtils.DataHoraPSql(DateTime.Now.AddMonths((n * -1)), Banco);
                }
                var ds1 = Conexao.GetInstance().GetData(sCampos);
                if (ds1 != null && ds1.Tables.Count > 0)
                {
                    // Any row at all is enough; the loop only records that the result set was not
                    // empty.
                    foreach (DataRow dr in ds1.Tables[0].Rows)
                    {
                        bV = true;
                    }
                }
                if (bV)
                {
                    var Dpto = GerDepartamentoModulo.ObterNomeDepartamento(Empresa, Revenda, Departamento);
                    // For a P origin, or a customer with no tier, Grupo is empty and the text just
                    // shows the name in brackets.
                    sMsg = "Foi aberto um contato para o cliente " + Grupo + " [" + vipCliente?.Nome + "] no departamento de " + Dpto;
                    sCampos = " select USUARIO from GER_USUARIO where  USUARIO in ( " + usu_dpto + ")";
                    var ds2 = Conexao.GetInstance().GetData(sCampos);
                    if (ds2 != null && ds2.Tables.Count > 0)
                    {
                        foreach (DataRow dr in ds2.Tables[0].Rows)
                        {
                            sCampos = "Insert into GER_MENSAGEM (DTA_MENSAGEM, USUARIO_ORIGEM,USUARIO_DESTINO,ASSUNTO,MENSAGEM,SITUACAO) values(" +
                                $"{CNPUtils.DataHoraPSql(DateTime.Now, Banco)}" +
                                $",{0},{dr["USUARIO"]}" +
                                ",'ATENDIMENTO P/CLIENTE COM RECLAMAÇÃO','" + sMsg.Replace("'", "''") + "','N')";
                            if (transaction == null)
                            {
                                Conexao.GetInstance().ManipulasiData(sCampos);
                            }
                            else
                            {
                                DbContext.Execute(sCampos, null, transaction);
                            }
                        }
                    }
                }
            }
        }

        // A pre-sale contact takes an extra number from the PRE_VENDA numerator, which is stored
        // in PRE_VENDA; otherwise that column gets NULL.
        if (bPbPrevenda)
        {
            Contf = clsGr.BuscaProximoNumero(Empresa, Revenda, "GER_NUMERADOR", "PRE_VENDA", 1, "", 0);
        }
        else
        {
            Contf = 0;
        }

        // The column list and the value list below must stay in the same order and have the same
        // count. Every value piece ends with a comma, except the last three, which supply their
        // own separators.
        sAux = "insert into CAC_CONTATO  (EMPRESA, REVENDA, CONTATO, DTA_CONTATO, SITUACAO, DES_CONTATO," +
            "ATIVO_PASSIVO , DEPARTAMENTO, TIPO_CONTATO, SUB_TIPO_CONTATO, USUARIO_ABRIU," +
            "USUARIO_ENCAMINHADO_ORIGINAL , USUARIO_ENCAMINHADO," +
            "CLIENTE, FORMA_CONTATO, ORIGEM_TRAFEGO, TIPO_TRAFEGO , ORIGEM, CONTATO_ORIGEM, MES_AGENDAMENTO, ANO_AGENDAMENTO";
        sAux += ", DDD_1, TELEFONE_1 , MELHOR_TELEFONE, DDD_2, TELEFONE_2, CAMPANHA";
        sAux += ", CODIGO_LEAD_NA_RENAULT , CODIGO_LEAD_NA_ORIGEM, STATUS_LEADS, NUMERO_DN, EH_CLIENTE_RENAULT , DTA_LEADS_ORIGEM, SITUACAO_CONTEMPLACAO, HORARIO_ATENDIMENTO";
        sAux += " , TIPO_ATENDIMENTO, PRE_VENDA, ORIGEM_INTEGRACAO, TIPO_TRANSACAO , ID_LEAD_RENNOTIA)";
        sAux += @" values (";
        sAux +=
            AddSql(Empresa.ToString(), "N") +
            AddSql(Revenda.ToString(), "N") +
            AddSql(Contato.ToString(), "N");

        // Without a caller date, the contact gets today's local date combined with the database's
        // time of day. For example, a database clock of 14:05:30 gives today at 14:05:30.
        if (!DtaContato.HasValue)
        {
            var horaAtendimento = clsGr.DataHoraBD(null);
            DtaContato = DateTime.Now.Date.AddHours(horaAtendimento.Hour).AddMinutes(horaAtendimento.Minute).AddSeconds(horaAtendimento.Second);
        }
        // Encaminhado is written twice, so USUARIO_ENCAMINHADO_ORIGINAL and USUARIO_ENCAMINHADO
        // start equal. In Des_Contato, quotes are removed rather than doubled.
        sAux +=

            AddSql(DtaContato.ToString(), "H") +
            AddSql(Situacao?.Replace("'", "''"), "A") +
            AddSql(Des_Contato.Replace("'", ""), "A") +
            AddSql(Ativo_Passivo?.Replace("'", "''"), "A") +
            AddSql(Departamento.ToString(), "N") +
            AddSql(Tipo.ToString(), "N") +
            AddSql(Sub_Tipo.ToString(), "N") +
            AddSql(Usuario.ToString(), "N") +
            AddSql(Encaminhado.ToString(), "N") +
            AddSql(Encaminhado.ToString(), "N") +
            AddSql(Cliente.ToString(), "N") +
            AddSql(Forma.ToString(), "N") +
            AddSql(Origem_Trafego.ToString(), "N") +
            AddSql(TipoTrafego?.Replace("'", "''"), "A");
        sAux += AddSql(Origem?.Replace("'", "''"), "A");
        // Zero or a negative value means no linked contact and is stored as NULL.
        if (ContatoOrigem > 0)
        {
            sAux += AddSql(ContatoOrigem.ToString(), "N");
        }
        else
        {
            sAux += "NULL,";
        }

        if (Mes_Agenda > 0)
        {
            sAux += AddSql(Mes_Agenda.ToString(), "N");
        }
        else
        {
            sAux += "NULL,";
        }
        if (Ano_Agenda > 0)
        {
            sAux += AddSql(Ano_Agenda.ToString(), "N");
        }
        else
        {
            sAux += "NULL,";
        }

        // Supplies five values, in this order: DDD_1, TELEFONE_1, MELHOR_TELEFONE, DDD_2 and
        // TELEFONE_2.
        if (vipCliente != null)
        {
            if (vipCliente?.DDDTelefone > 0)
            {
                sAux += AddSql(vipCliente?.DDDTelefone.ToString(), "N");
            }
            else
            {
                sAux += "NULL,";
            }
            // An 8-digit number such as 32345678 is stored, and MELHOR_TELEFONE is set to 1. A
            // 9-digit one such as 987654321 gives NULL with MELHOR_TELEFONE 1, and zero gives NULL
            // for both.
            if (vipCliente.Telefone > 0)
            {
                if (vipCliente.Telefone.ToString().Length < 9)
                {
                    sAux += AddSql(vipCliente.Telefone.ToString(), "N") + "1,";
                }
                else
                {
                    sAux += "NULL,1,";
                }
            }
            else
            {
                sAux += "NULL,NULL,";
            }
            if (vipCliente?.DDDCelular > 0)
            {
                sAux += AddSql(vipCliente?.DDDCelular.ToString(), "N");
            }
            else
            {
                sAux += "NULL,";
            }
            // The mobile number follows the same rule of fewer than nine digits but sets no
            // best-phone flag.
            if (vipCliente.Celular > 0)
            {
                if (vipCliente.Celular.ToString().Length < 9)
                {
                    sAux += AddSql(vipCliente.Celular.ToString(), "N");
                }
                else
                {
                    sAux += "NULL,";
                }
            }
            else
            {
                sAux += "NULL,";
            }
        }
        else
        {
            // Without customer data, all five phone columns are NULL.
            sAux += "NULL,NULL,NULL,NULL,NULL,";
        }
        // A campaign number is written only when one exists and campanha equals Origem; otherwise
        // CAMPANHA is NULL.
        if (clsGr.BuscaNroCampanha() > 0)
        {
            if (campanha == Origem)
            {
                sAux += AddSql(clsGr.BuscaNroCampanha().ToString(), "N");
            }
            else
            {
                sAux += "NULL,";
            }
        }
        else
        {
            sAux += "NULL,";
        }
        // Only brand code "RENA" with Origem exactly "V" fills the eight lead columns. Both lead
        // codes take the new contact number, status is 4, and situation and schedule are "*" and
        // "01". These two lookups run without the transaction.
        if (marca == "RENA" && Origem == "V")
        {
            sAux += AddSql(Contato.ToString(), "A") +
                AddSql(Contato.ToString(), "A") +
                AddSql("4", "N") +
                AddSql(BuscaCodigoDNRenault(Empresa, Revenda), "A") +
                AddSql(BuscaClienteRenault(Cliente), "A") +
                AddSql(DtaContato.ToString(), "H") +
                AddSql("*", "A") +
                AddSql("01", "A");
        }
        else
        {
            sAux += "NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,";
        }
        sAux += AddSql(TipoAtend?.Replace("'", "''"), "A");
        // The value is rebuilt from AddSql minus its last character, plus a comma, keeping the
        // separator count aligned.
        if (Contf > 0)
        {
            sAux += CNPUtils.Copy(AddSql(Contf.ToString(), "N"), 1, AddSql(Contf.ToString(), "N").Length - 1) + ",";
        }
        else
        {
            sAux += "NULL,";
        }

        if (bOrigemIntegracao)
            sAux += "'S'";
        else
            sAux += "'N'";

        // The last two values are quoted by hand with doubled quotes. The final piece closes the
        // value list, whichever branch is taken.
        sAux += string.IsNullOrEmpty(tipoTransacao) ? ", NULL" : $", '{tipoTransacao.Replace("'", "''")}'";
        sAux += string.IsNullOrEmpty(idLeadRennotia) ? ", NULL)" : $", '{idLeadRennotia.Replace("'", "''")}')";

        // The insert joins the caller's transaction when one is given; otherwise it runs on its
        // own through Conexao.
        if (transaction == null)
        {
            Conexao.GetInstance().ManipulasiData(sAux);
        }
        else
        {
            DbContext.Execute(sAux, null, transaction);
        }

        // Selects the client's open contacts in any company or branch whose stored phone columns
        // differ from the customer's current data or are NULL.
        sAux =
            " select EMPRESA," +
            "            REVENDA," +
            "            CONTATO" +
            "       from CAC_CONTATO  " +
            "   where SITUACAO =  'A'" +
            "    and CLIENTE =   " + Cliente;
        sCep = "";
        // Each phone field adds its test only when its current value is nonzero. This way, a blank
        // number on the customer never counts as a difference.
        if (vipCliente == null || vipCliente.DDDTelefone != 0)
        {
            sCep +=
                "        (DDD_1     <>      " + vipCliente?.DDDTelefone +
                 ") " + "   or  (DDD_1 is null      )";
        }

        if (vipCliente == null || vipCliente.Telefone != 0)
        {
            if (sCep != "")
            {
                sCep += " or ";
            }
            sCep +=
                "        (TELEFONE_1 <>      " +
                vipCliente?.Telefone +
                ") " + "   or  (TELEFONE_1 is null " + ")";
        }

        if (vipCliente == null || vipCliente.DDDCelular != 0)
        {
            if (sCep != "")
            {
                sCep += " or ";
            }
            sCep +=
                "        (DDD_2      <>      " + vipCliente?.DDDCelular +
                 ") " + "   or  (DDD_2      is null " + ")";
        }
        if (vipCliente == null || vipCliente.Celular != 0)
        {
            if (sCep != "")
            {
                sCep += " or ";
            }
            sCep +=
                "        (TELEFONE_2 <>      " +
                vipCliente?.Celular +
                ") " + "   or  (TELEFONE_2 is null " + ")";
        }
        if (vipCliente == null || vipCliente.DDDFax != 0)
        {
            if (sCep != "")
            {
                sCep += " or ";
            }
            sCep +=
                "        (DDD_3      <>      " + vipCliente?.DDDFax + ") " + "   or  (DDD_3      is null " + ")";
        }
        if (vipCliente == null || vipCliente.Fax != 0)
        {
            if (sCep != "")
            {
                sCep += " or ";
            }
            sCep +=
                "        (TELEFONE_3 <>      " + vipCliente?.Fax + ") " + "   or  (TELEFONE_3 is null " + ")";
        }
        // If every phone field is zero there is nothing to copy, and "1 = 2" makes the query
        // return no rows.
        if (sCep != "")
        {
            sAux += "    and (" + sCep + ")";
        }
        else
        {
            sAux += "    and 1 = 2";
        }
        var ds3 = Conexao.GetInstance().GetData(sAux);
        if (ds3 != null && ds3.Tables.Count > 0)
        {
            // This also covers the row just inserted when its SITUACAO is 'A' and the insert is
            // visible to this read. Its NULL columns, such as a TELEFONE_1 of nine digits or the
            // never-inserted DDD_3 and TELEFONE_3, pass the is-null tests.
            foreach (DataRow dr in ds3.Tables[0].Rows)
            {
                sCep = "";
                // The SET list repeats the nonzero rule, so a contact keeps its stored value for
                // any field that is zero on the customer. The first assignment has no leading
                // comma.
                if (vipCliente == null || vipCliente.DDDTelefone != 0)
                {
                    if (sCep != "")
                    {
                        sCep += " ,DDD_1   = " + vipCliente?.DDDTelefone;
                    }
                    else
                    {
                        sCep += " DDD_1   = " + vipCliente?.DDDTelefone;
                    }
                }

                if (vipCliente == null || vipCliente.Telefone != 0)
                {
                    if (sCep != "")
                    {
                        sCep += " ,TELEFONE_1 = " + vipCliente?.Telefone;
                    }
                    else
                    {
                        sCep += " TELEFONE_1 = " + vipCliente?.Telefone;
                    }
                }

                if (vipCliente == null || vipCliente.DDDCelular != 0)
                {
                    if (sCep != "")
                    {
                        sCep += " ,DDD_2   = " + vipCliente?.DDDCelular;
                    }
                    else
                    {
                        sCep += " DDD_2   = " + vipCliente?.DDDCelular;
                    }
                }
                if (vipCliente == null || vipCliente.Celular != 0)
                {
                    if (sCep != "")
                    {
                        sCep += " ,TELEFONE_2 = " + vipCliente?.Celular;
                    }
                    else
                    {
                        sCep += " TELEFONE_2 = " + vipCliente?.Celular;
                    }
                }
                if (vipCliente == null || vipCliente.DDDFax != 0)
                {
                    if (sCep != "")
                    {
                        sCep += " ,DDD_3   = " + vipCliente?.DDDFax;
                    }
                    else
                    {
                        sCep += " DDD_3   = " + vipCliente?.DDDFax;
                    }
                }
                if (vipCliente == null || vipCliente.Fax != 0)
                {
                    if (sCep != "")
                    {
                        sCep += " ,TELEFONE_3 = " + vipCliente?.Fax;
                    }
                    else
                    {
                        sCep += " TELEFONE_3 = " + vipCliente?.Fax;
                    }
                }
                // Each update is keyed by the contact, client, company and branch read from the
                // row, so only that one contact changes.
                if (sCep != "")
                {
                    sCep =
                        " update CAC_CONTATO    " + " set " + sCep +
                        " where CONTATO = " + dr["CONTATO"].ToString().ToInt() +
                        "    and CLIENTE = " + Cliente +
                        "    and EMPRESA = " + dr["EMPRESA"].ToString().ToInt() +
                        "    and REVENDA = " + dr["REVENDA"].ToString().ToInt();
                    if (transaction == null)
                    {
                        Conexao.GetInstance().ManipulasiData(sCep);
                    }
                    else
                    {
                        DbContext.Execute(sCep, null, transaction);
                    }
                }
            }
        }

        // The number reserved at the start is returned, even if no message or phone update was
        // written.
        return Contato;
    }

    /// <summary>
    /// The Renault dealer number (REN_PARAMETRO.NUMERO_DN) of the branch, or null; read by
    /// FuncoesGeraisVeiculoModulo.
    /// </summary>
    public string BuscaCodigoDNRenault(int Empresa, int Revenda, IDbTransaction transaction = null)
    {
        // A new vehicle module is built on the shared DbContext for each call, and the caller's
        // transaction is passed through to the lookup.
        return new MelveLin.Veiculo.Modulo.FuncoesGeraisVeiculoModulo(DbContext).BuscaCodigoDNRenault(Empresa, Revenda, transaction);
    }

    /// <summary>
    /// "S" when the customer owns a Renault vehicle, otherwise "N"; read by
    /// FuncoesGeraisVeiculoModulo.
    /// </summary>
    public string BuscaClienteRenault(int Cliente, IDbTransaction transaction = null)
    {
        // Same pattern as the dealer-number lookup: the call is delegated with the shared
        // DbContext and the caller's transaction.
        return new MelveLin.Veiculo.Modulo.FuncoesGeraisVeiculoModulo(DbContext).BuscaClienteRenault(Cliente, transaction);
    }
}
