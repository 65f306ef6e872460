/*
 * Decides whether a service order may be opened for a contact when the contact's vehicle already
 * has another open order of the same kind: external, internal, warranty or review, coded E, I, G
 * and R. The per-kind switches and service-type lists come from OFI_PARAMETRO. The contact's
 * solicitations without a quote mark which kinds apply. A query by chassi then confirms, for each
 * marked kind, that an open solicitation of that kind exists. Each confirmed kind goes through an
 * approval step that either records a GER_APROVACAO row or throws BeltaroException, and every read
 * and insert runs on the optional transaction.
 */
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Returns 0 when no kind was flagged or every flagged kind ended approved. Returns 1 only
        /// when a kind matched the contact's solicitations but none of the chassi queries found an
        /// open one, because PermitirOS then keeps the value set before those queries. A kind that
        /// still needs approval throws instead of returning.
        /// </summary>
        public int BloqueioMesmoTipoServico(int Empresa, int Revenda, long Contato, int UsuarioLogado, DbTransaction conexao = null)
        {
            // The PermitirOS*MesmaTipo flags hold the parameter switches. The PermitirOS* flags
            // hold the kinds found, and later the kinds confirmed by chassi. The Permite* flags
            // record whether the found service type is in the configured list.
            bool PermiteEXT = false, PermiteI = false, PermiteG = false, PermiteRev = false, PermitirOSExt = false, PermitirOSInt = false, PermitirOSGar = false, PermitirOSRev = false, PermitirOS = false, PermitirOSExtMesmaTipo = false, PermitirOSIntMesmaTipo = false, PermitirOSGarMesmaTipo = false, PermitirOSRevMesmaTipo = false;
            string tiposervExt = "", MobsDesc = "", tiposervInt = "", tiposervGar = "", tiposervRev = "", sqlTipo = "", sqlBase = "";
            string NroChassi = "";
            string sql = "";

            // Reads the contact's chassi through OFI_FICHA_SEGUIMENTO. When no row comes back,
            // NroChassi stays empty, and that empty value is what the later chassi queries bind.
            var chassi = DbContext.ToDictionary("Select OA.CHASSI, OFS.DTA_VENDA\n" +
                                                    ",OFS.DTA_PRIMEIRA_VENDA, OFS.PLACA\n" +
                                              "  from OFI_ATENDIMENTO OA, OFI_FICHA_SEGUIMENTO OFS\n" +
                                              " where OA.EMPRESA = :Empresa\n" +
                                              "   and OA.REVENDA = :Revenda\n" +
                                              "   and OA.CONTATO = :Contato\n" +
                                              "   and OFS.CHASSI = OA.CHASSI",
                                                                         new { Empresa, Revenda, Contato }, conexao);
            // When the user has no manager, or the value is null, the approver used for pending
            // requests falls back to 0.
            var gerente = DbContext.ExecuteScalar<int?>($"select GERENTE  from GER_USUARIO gu where USUARIO = :UsuarioLogado  ", new { UsuarioLogado }, conexao) ?? 0;

            if (chassi != null)
            {
                NroChassi = chassi["CHASSI"]?.ToString();
                var placa = chassi["PLACA"]?.ToString();
            }

            sql = "Select AUT_ABRIR_OS_MESMO_TIPO_EXT, AUT_ABRIR_OS_MESMO_TIPO_INT,\n" +
                  "       AUT_ABRIR_OS_MESMO_TIPO_GAR, AUT_ABRIR_OS_MESMO_TIPO_REV,\n" +
                  "      AUTORIZAR_ORCAMENTO, TIPO_SERV_AUT_MESMO_TIPO_EXT, \n" +
                  "       TIPO_SERV_AUT_MESMO_TIPO_INT, TIPO_SERV_AUT_MESMO_TIPO_GAR, \n" +
                  "       TIPO_SERV_AUT_MESMO_TIPO_REV\n" +
                    "  from OFI_PARAMETRO\n" +
                    " where EMPRESA = :Empresa\n" +
                    "   and REVENDA = :Revenda";
            // Without a parameter row, all four switches stay false and every later step is
            // skipped, so the method returns 0.
            var retSql = DbContext.ToDictionary(sql, new { Empresa, Revenda }, conexao);
            if (retSql != null)
            {
                PermitirOSExtMesmaTipo = retSql["AUT_ABRIR_OS_MESMO_TIPO_EXT"]?.ToString() == "S";
                PermitirOSIntMesmaTipo = retSql["AUT_ABRIR_OS_MESMO_TIPO_INT"]?.ToString() == "S";
                PermitirOSRevMesmaTipo = retSql["AUT_ABRIR_OS_MESMO_TIPO_REV"]?.ToString() == "S";
                PermitirOSGarMesmaTipo = retSql["AUT_ABRIR_OS_MESMO_TIPO_GAR"]?.ToString() == "S";
                // The type lists default to empty rather than null so that TipoNaLista can split
                // them without a null check.
                tiposervExt = retSql["TIPO_SERV_AUT_MESMO_TIPO_EXT"]?.ToString() ?? "";
                tiposervRev = retSql["TIPO_SERV_AUT_MESMO_TIPO_REV"]?.ToString() ?? "";
                tiposervInt = retSql["TIPO_SERV_AUT_MESMO_TIPO_INT"]?.ToString() ?? "";
                tiposervGar = retSql["TIPO_SERV_AUT_MESMO_TIPO_GAR"]?.ToString() ?? "";
            }

            // PermitirOS first works only as a gate: the solicitation query runs only when at
            // least one kind is switched on.
            if (PermitirOSExtMesmaTipo || PermitirOSIntMesmaTipo || PermitirOSRevMesmaTipo || PermitirOSGarMesmaTipo)
            {
                PermitirOS = true;
            }
            else
            {
                PermitirOS = false;
            }

            if (PermitirOS)
            {
                // Only solicitations without a quote number count, that is, the ones still being
                // opened for this contact.
                sql = "Select TIPO_SERVICO_OS, TIPO_SERVICO from OFI_SOLICITACAO\n" +
                      "           where EMPRESA = :Empresa\n" +
                      "             and REVENDA = :Revenda\n" +
                      "             and CONTATO = :Contato\n" +
                      "             and NRO_ORCAMENTO is null";

                // An empty or null result leaves every kind unflagged, so PermitirOS becomes false
                // below.
                var tipoServicoOs = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Contato }, conexao);
                if (tipoServicoOs != null && tipoServicoOs.Count > 0)
                {
                    // Whether the type is an entry of a comma-separated configured list, whose
                    // entries may be quoted.
                    static bool TipoNaLista(string lista, string tipo) => lista.Split(',').Select(t => t.Trim().Trim('\'')).Contains(tipo);

                    // The flags only go from false to true inside this loop, so one matching
                    // solicitation is enough to flag its kind.
                    foreach (var ret in tipoServicoOs)
                    {
                        if (PermitirOSExtMesmaTipo)
                        {
                            if (ret["TIPO_SERVICO_OS"]?.ToString() == "E")
                            {
                                // The kind is flagged even when its service type is missing from
                                // the configured list. The list only decides whether the later
                                // chassi query is narrowed.
                                PermitirOSExt = true;
                                // This is a lookup in the comma-separated configured list. A
                                // match decides whether the later query is narrowed by
                                // the configured types.
                                if (TipoNaLista(tiposervExt, ret["TIPO_SERVICO"]?.ToString()))
                                    PermiteEXT = true;
                            }
                        }

                        if (PermitirOSIntMesmaTipo)
                        {
                            if (ret["TIPO_SERVICO_OS"]?.ToString() == "I")
                            {
                                // Same rule as the external branch, using the internal switch and
                                // list.
                                PermitirOSInt = true;
                                if (TipoNaLista(tiposervInt, ret["TIPO_SERVICO"]?.ToString()))
                                    PermiteI = true;
                            }
                        }

                        if (PermitirOSRevMesmaTipo)
                        {
                            if (ret["TIPO_SERVICO_OS"]?.ToString() == "R")
                            {
                                // Same rule, for review solicitations.
                                PermitirOSRev = true;
                                if (TipoNaLista(tiposervRev, ret["TIPO_SERVICO"]?.ToString()))
                                    PermiteRev = true;
                            }
                        }

                        if (PermitirOSGarMesmaTipo)
                        {
                            if (ret["TIPO_SERVICO_OS"]?.ToString() == "G")
                            {
                                // Same rule, for warranty solicitations.
                                PermitirOSGar = true;
                                if (TipoNaLista(tiposervGar, ret["TIPO_SERVICO"]?.ToString()))
                                    PermiteG = true;
                            }
                        }
                    }
                }
            }

            // PermitirOS is recomputed from the kinds actually found. This decides whether the
            // chassi queries run, and it is the return value when none of them hits.
            if (PermitirOSExt || PermitirOSInt || PermitirOSRev || PermitirOSGar)
            {
                PermitirOS = true;
            }
            else
            {
                PermitirOS = false;
            }

            if (PermitirOS)
            {
                #region SQL
                // Empresa and Revenda are placed into the text, while the chassi is bound. The
                // query counts open solicitations across all service orders on the chassi,
                // excluding order statuses 7 and 9 and solicitation statuses 8 and 9.
                sqlBase = $"select SOL.TIPO_SERVICO_OS, SOL.TIPO_SERVICO       \n" +
                        $"    from OFI_ATENDIMENTO ATE, OFI_ORDEM_SERVICO OOS, \n" +
                        $"         OFI_SOLICITACAO SOL                         \n" +
                        $"   where ATE.EMPRESA = {Empresa}\n" +
                        $"     and ATE.REVENDA = {Revenda}\n" +
                        $"    and ATE.CHASSI  = :Chassi\n" +
                        $"     and ATE.EMPRESA = SOL.EMPRESA                   \n" +
                        $"     and ATE.REVENDA = SOL.REVENDA                   \n" +
                        $"     and ATE.CONTATO = SOL.CONTATO                   \n" +
                        $"     and OOS.EMPRESA = ATE.EMPRESA                   \n" +
                        $"     AND OOS.REVENDA = ATE.REVENDA                   \n" +
                        $"     AND OOS.CONTATO = ATE.CONTATO                   \n" +
                        $"     AND OOS.SITUACAO_os not in (7,9)                \n" +
                        $"     and SOL.SITUACAO not in (8, 9)                  ";
                #endregion

                // Each kind runs its own copy of the base query. The configured list is pasted
                // into IN (...) as written, so its entries must already be valid SQL literals,
                // which explains the quote stripping in TipoNaLista.
                if (PermitirOSExtMesmaTipo && PermitirOSExt)
                {
                    sqlTipo = sqlBase + "and SOL.TIPO_SERVICO_OS = 'E'";
                    if (PermiteEXT)
                    { sqlTipo = sqlTipo + "and SOL.TIPO_SERVICO IN ( " + tiposervExt + " )"; }
                    // The flag now means that an open solicitation of this kind exists on the
                    // chassi. Any row at all sets it to true.
                    PermitirOSExt = DbContext.ToDictionary(sqlTipo, new { Chassi = NroChassi }, conexao) != null;
                }
                if (PermitirOSIntMesmaTipo && PermitirOSInt)
                {
                    sqlTipo = sqlBase + "and SOL.TIPO_SERVICO_OS = 'I'";
                    if (PermiteI)
                    { sqlTipo = sqlTipo + "and SOL.TIPO_SERVICO IN ( " + tiposervInt + " )"; }
                    // Same confirmation, for internal solicitations.
                    PermitirOSInt = DbContext.ToDictionary(sqlTipo, new { Chassi = NroChassi }, conexao) != null;
                }
                if (PermitirOSRevMesmaTipo && PermitirOSRev)
                {
                    sqlTipo = sqlBase + "and SOL.TIPO_SERVICO_OS = 'R'";
                    if (PermiteRev)
                    { sqlTipo = sqlTipo + "and SOL.TIPO_SERVICO IN ( " + tiposervRev + " )"; }
                    // Same confirmation, for review solicitations.
                    PermitirOSRev = DbContext.ToDictionary(sqlTipo, new { Chassi = NroChassi }, conexao) != null;
                }
                if (PermitirOSGarMesmaTipo && PermitirOSGar)
                {
                    sqlTipo = sqlBase + "and SOL.TIPO_SERVICO_OS = 'G'";
                    if (PermiteG)
                    { sqlTipo = sqlTipo + "and SOL.TIPO_SERVICO IN ( " + tiposervGar + " )"; }
                    // Same confirmation, for warranty solicitations.
                    PermitirOSGar = DbContext.ToDictionary(sqlTipo, new { Chassi = NroChassi }, conexao) != null;
                }
            }

            // The chassi line is appended to the observation text of every approval request built
            // below.
            MobsDesc = MobsDesc + "Chassi: " + NroChassi + " \n";

            #region SQL
            sql = "Insert into GER_APROVACAO (EMPRESA, REVENDA, APROVACAO, CONTATO, FUNCAO, TIPO_OPERACAO, USUARIO_SOLIC, USUARIO_APROV, APROVADO, OBS_IDA, DTA_INCLUSAO)\n" +
                                                        "                          values (:Empresa, :Revenda,:Aprovacao, :Contato,:Funcao,:TipoOperacao,:UsuarioSolic,:UsuarioAprov,:Aprovado,:ObsIda,:DtaInclusao)";

            #endregion

            // One model is shared by all four kinds. Aprovacao, Funcao, ObsIda, UsuarioAprov and
            // Aprovado are overwritten before each insert, while the date is read once.
            var gerApro = new GerAprovacaoCompletaModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                TipoOperacao = 'O',
                UsuarioSolic = UsuarioLogado,
                DtaInclusao = funcoesGerais.DataHoraBD(conexao),
            };
            // The sections run in this order: external (567), internal (568), warranty (569) and
            // review (570). A section either throws or leaves PermitirOS false, so later sections
            // run only after earlier ones passed.
            if (PermitirOSExt)
            {
                // The code treats 'S' from AprovacaoPendente as passing and 'P' as blocking
                // without another insert. Any other value leads to a new request.
                var perm = AprovacaoPendente(Empresa, Revenda, Contato, 567, conexao);
                if (perm != 'S' && perm != 'P')
                {
                    // Each inserted request takes the next APROVACAO number, so two sections that
                    // both insert get different numbers.
                    gerApro.Aprovacao = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1, "", 0, conexao);
                    gerApro.Funcao = 567;
                    gerApro.ObsIda = $"Autorizar abertura de O.S. para Chassi que já possui o mesmo tipo de serviço aberto [{"EXTERNA"}]. {MobsDesc}";

                    // A user who holds function 567 self-approves and passes. Otherwise the
                    // request is left unapproved with the manager as approver, and the check
                    // blocks.
                    if (funcoesGerais.PermissaoFuncao(UsuarioLogado, 567, conexao))
                    {
                        gerApro.UsuarioAprov = UsuarioLogado;
                        gerApro.Aprovado = 'S';
                        PermitirOS = false;
                    }
                    else
                    {
                        gerApro.UsuarioAprov = gerente;
                        gerApro.Aprovado = null;
                        PermitirOS = true;
                    }

                    // The row is inserted before the possible throw, on the same transaction, so
                    // its survival depends on how the caller handles the exception.
                    DbContext.Execute(sql, gerApro, conexao);
                }
                else
                {
                    // An existing 'S' lets the check pass. An existing 'P' sets PermitirOS and
                    // throws the message below without a new insert.
                    PermitirOS = perm != 'S';
                }

                if (PermitirOS)
                {
                    string msg = "O usuário não possui a função 567, enviado para o gerente, solicitação de aprovação para abertura de O.S. com Chassi que possui o mesmo tipo de serviço aberto EXTERNA.";
                    // The exception stops the method, so the remaining kinds are not evaluated.
                    throw new BeltaroException(msg);
                }
            }

            if (PermitirOSInt)
            {
                // Same approval flow as the external section, for function 568.
                var perm = AprovacaoPendente(Empresa, Revenda, Contato, 568, conexao);
                if (perm != 'S' && perm != 'P')
                {
                    gerApro.Aprovacao = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1, "", 0, conexao);
                    gerApro.Funcao = 568;
                    gerApro.ObsIda = $"Autorizar abertura de O.S. para Chassi que já possui o mesmo tipo de serviço aberto [{"INTERNA"}]. {MobsDesc}";

                    // Holding function 568 self-approves the internal request. Otherwise it goes
                    // to the manager.
                    if (funcoesGerais.PermissaoFuncao(UsuarioLogado, 568, conexao))
                    {
                        gerApro.UsuarioAprov = UsuarioLogado;
                        gerApro.Aprovado = 'S';
                        PermitirOS = false;
                    }
                    else
                    {
                        gerApro.UsuarioAprov = gerente;
                        gerApro.Aprovado = null;
                        PermitirOS = true;
                    }

                    // Same insert as above, with the internal function and text.
                    DbContext.Execute(sql, gerApro, conexao);
                }
                else
                {
                    // Same handling of an existing 'S' or 'P' result.
                    PermitirOS = perm != 'S';
                }

                if (PermitirOS)
                {
                    string msg = "O usuário não possui a função 568, enviado para o gerente, solicitação de aprovação para abertura de O.S. com Chassi que possui o mesmo tipo de serviço aberto INTERNA.";
                    throw new BeltaroException(msg);
                }
            }
            if (PermitirOSGar)
            {
                // Same approval flow, for warranty with function 569.
                var perm = AprovacaoPendente(Empresa, Revenda, Contato, 569, conexao);
                if (perm != 'S' && perm != 'P')
                {
                    gerApro.Aprovacao = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1, "", 0, conexao);
                    gerApro.Funcao = 569;
                    gerApro.ObsIda = $"Autorizar abertura de O.S. para Chassi que já possui o mesmo tipo de serviço aberto [{"GARANTIA"}]. {MobsDesc}";

                    if (funcoesGerais.PermissaoFuncao(UsuarioLogado, 569, conexao))
                    {
                        gerApro.UsuarioAprov = UsuarioLogado;
                        gerApro.Aprovado = 'S';
                        PermitirOS = false;
                    }
                    else
                    {
                        gerApro.UsuarioAprov = gerente;
                        gerApro.Aprovado = null;
                        PermitirOS = true;
                    }

                    // Same insert, with the warranty function and text.
                    DbContext.Execute(sql, gerApro, conexao);
                }
                else
                {
                    PermitirOS = perm != 'S';
                }

                if (PermitirOS)
                {
                    string msg = "O usuário não possui a função 569, enviado para o gerente, solicitação de aprovação para abertura de O.S. com Chassi que possui o mesmo tipo de serviço aberto GARANTIA.";
                    throw new BeltaroException(msg);
                }
            }

            if (PermitirOSRev)
            {
                // Same approval flow, for review with function 570.
                var perm = AprovacaoPendente(Empresa, Revenda, Contato, 570, conexao);

                if (perm != 'S' && perm != 'P')
                {
                    gerApro.Aprovacao = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1, "", 0, conexao);
                    gerApro.Funcao = 570;
                    gerApro.ObsIda = $"Autorizar abertura de O.S. para Chassi que já possui o mesmo tipo de serviço aberto [{"REVISÃO"}]. {MobsDesc}";

                    if (funcoesGerais.PermissaoFuncao(UsuarioLogado, 570, conexao))
                    {
                        gerApro.UsuarioAprov = UsuarioLogado;
                        gerApro.Aprovado = 'S';
                        PermitirOS = false;
                    }
                    else
                    {
                        gerApro.UsuarioAprov = gerente;
                        gerApro.Aprovado = null;
                        PermitirOS = true;
                    }

                    // Same insert, with the review function and text.
                    DbContext.Execute(sql, gerApro, conexao);
                }
                else
                {
                    PermitirOS = perm != 'S';
                }

                if (PermitirOS)
                {
                    string msg = "O usuário não possui a função 570, enviado para o gerente, solicitação de aprovação para abertura de O.S. com Chassi que possui o mesmo tipo de serviço aberto REVISÃO.";
                    throw new BeltaroException(msg);
                }
            }
            // PermitirOS can only be true here when no approval section ran, which is the case
            // where kinds were found but no chassi query confirmed them.
            if (PermitirOS)
            {
                return 1;
            }

            return 0;
        }
    }
}
