/*
 * Decides whether a contact's requested services may go ahead and returns 0 (allowed), 1 (service
 * type blocked), 2 (value over the category limit) or 3 (pending budget). It first loads the
 * vehicle from the service order or the contact, then reads per-type authorization flags from the
 * shop parameters, or from the vehicle's situation when none are set. It then scans the contact's
 * solicitations to mark which service types (E, I, R, G, and C for brand "SCA") are pending, and
 * narrows them by the configured type-code lists. Where the logged user holds the matching
 * permission, it writes a self-approved GER_APROVACAO row instead of blocking. Finally it compares
 * the summed requested values with the category limit and, for an existing order with a non-zero
 * result, deletes requested services in situations 0 and 1; every query runs on the passed
 * transaction.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// <para>Função: 'Pode usar tipo de serviço no documento'.</para>
        /// <para>Autorização: 'OUS - Autorizar a abertura de OS com / para contatos que não possuem solicitação aprovada.</para>
        /// <para>Retorno: '0' -> Pode Usar</para>
        /// <para>Retorno: '1' -> Tipo de Serviço Bloqueado</para>
        /// <para>Retorno: '2' -> Valor Bloqueado</para>
        /// <para>Retorno: '3' -> Orçamento Pendente</para>
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <param name="Contato">Contato do cliente</param>
        /// <param name="UsuarioLogado">Usuario Logado</param>
        /// <param name="CategoriaOS">Categoria OS</param>
        /// <param name="NroOS">Número da OS</param>
        /// <param name="VlrAnterior">Valor da peça/serviço anterior</param>
        /// <param name="VlrAtual">Valor da peça/serviço atual</param>
        /// <param name="Tipo">'P' -> Peça, 'S' -> Serviço</param>
        /// <param name="TipoServicoOS">Tipo de Serviço da OS</param>
        /// <param name="ValidaVlrCategoriaOS">Valida o valor da categoria do serviço</param>
        /// <param name="vlrSemDesconto">Soma os itens solicitados sem o desconto (o valor comparado vem sem desconto)</param>
        public int BloqueioTipoServico(int Empresa, int Revenda, long Contato,
            int UsuarioLogado, int CategoriaOS, int NroOS = 0, decimal VlrAnterior = 0, decimal VlrAtual = 0,
            string Tipo = "", string TipoServicoOS = "", bool ValidaVlrCategoriaOS = true, DbTransaction conexao = null, bool vlrSemDesconto = false)
        {
            // Set when the contact has solicitations found by the first or second lookup below;
            // together with AutorizarOrcamento it forces result 3 before any other check.
            bool retSol = false;
            bool AutorizarOrcamento = false;
            // The Trocar flags say which service types require authorization; they come from
            // OFI_PARAMETRO or, when all of those are off, from the vehicle's situation.
            bool TrocarTipoServExt = false;
            bool TrocarTipoServInt = false;
            bool TrocarTipoServRev = false;
            bool TrocarTipoServGar = false;
            // The pendencia flags mark, per type, that a solicitation or the caller's
            // TipoServicoOS uses that type; they are later narrowed by the type-code lists and
            // drive both the approval records and result 1.
            bool pendenciaServExt = false;
            bool pendenciaServInt = false;
            bool pendenciaServRev = false;
            bool pendenciaServGar = false;
            // Becomes true when any authorization flag is on, and is cleared when nothing is
            // pending, when the caller's type has no flag, or when the user self-approves; only a
            // true value here can yield result 1.
            bool sendoUsado = false;
            bool TrocarTipoServMec = false;
            // Pending flag for type "C"; it is only set when the brand is "SCA" and
            // TrocarTipoServMec is on.
            bool MecanicoInterno = false;
            decimal Total = 0;
            decimal ValAutorizacaoCategoria = 0;
            string mensagem = "";
            // Despite the names, Placa receives the chassi and DataPrimeiraVenda receives the
            // plate; they feed the chassi lookup and the approval message text.
            string Placa = "";
            string DataPrimeiraVenda = "";
            // Code lists whose characters are matched against each solicitation's TIPO_SERVICO; an
            // empty list means every pending solicitation of that type counts, because narrowing
            // is skipped.
            string tipoServBloquioExt = "";
            string tipoServBloquioInt = "";
            string tipoServBloquioRev = "";
            string tipoServBloquioGar = "";
            string tipoServBloquioPms = "";
            int retorno = 0;
            string sql = "";
            // Starts at the OLE Automation base date, far in the past, so when the vehicle has no
            // sale date the day difference computed later is very large and passes any configured
            // term.
            DateTime dataPrimeiraVenda = DateTime.FromOADate(0);
            DateTime? dtaPrimeiraVenda = null;
            // Its Marca decides whether type "C" is considered at all; every "C" branch below
            // checks it against "SCA".
            var conFabricante = new MelveLin.Geral.Modulos.GerRevendaModulo(Empresa, Revenda);
            IDictionary<string, object> dadosFabrica = null;

            VeiculoPrimeiraVendaModel veiculoOs = null;
            // With an order number the contact and category are re-read from the order, so the
            // values passed in are only fallbacks.
            if (NroOS > 0)
            {
                // Joins the order to its attendance by contact and the attendance to the follow-up
                // record by chassi, giving the vehicle's sale dates and plate.
                sql = @"Select OOS.CONTATO, OOS.CATEGORIA_OS, OA.CHASSI, OFS.DTA_VENDA
                                 ,OFS.DTA_PRIMEIRA_VENDA, OFS.PLACA
                           from OFI_ORDEM_SERVICO OOS, OFI_ATENDIMENTO OA, OFI_FICHA_SEGUIMENTO OFS
                           where OOS.EMPRESA = :Empresa
                             and OOS.REVENDA = :Revenda
                             and OOS.NRO_OS  = :NroOS
                             and OA.EMPRESA = :Empresa
                             and OA.REVENDA = :Revenda
                             and OA.CONTATO = OOS.CONTATO
                             and OFS.CHASSI = OA.CHASSI ";
                // When no row comes back the vehicle fields stay empty, so the later situation
                // lookup binds an empty chassi and the message shows the fallback texts.
                veiculoOs = DbContext.Obter<VeiculoPrimeiraVendaModel>(sql, new { Empresa, Revenda, NroOS }, conexao);
                if (veiculoOs != null)
                {
                    // The order's contact replaces the argument whenever present; every later
                    // query, the approval inserts and the final deletes use this value.
                    Contato = veiculoOs.Contato ?? Contato;
                    if (veiculoOs.CategoriaOs != null)
                    {
                        // Overrides the category used for the VLR_AUTORIZACAO limit lookup.
                        CategoriaOS = veiculoOs.CategoriaOs.Value;
                    }
                    Placa = veiculoOs.Chassi;
                    if (veiculoOs.DtaVenda != null)
                    {
                        // DTA_VENDA drives the term check on the vehicle situation, while
                        // DTA_PRIMEIRA_VENDA is kept separately and only printed in the approval
                        // message.
                        dataPrimeiraVenda = veiculoOs.DtaVenda.Value;
                    }
                    DataPrimeiraVenda = veiculoOs.Placa;
                    dtaPrimeiraVenda = veiculoOs.DtaPrimeiraVenda;
                }
            }
            else
            {
                // Without an order the same vehicle lookup runs by the passed contact; Contato and
                // CategoriaOS keep their argument values.
                sql = @" Select OA.CHASSI, OFS.DTA_VENDA
                                 ,OFS.DTA_PRIMEIRA_VENDA, OFS.PLACA
                           from OFI_ATENDIMENTO OA, OFI_FICHA_SEGUIMENTO OFS
                           where OA.EMPRESA = :Empresa
                             and OA.REVENDA = :Revenda
                             and OA.CONTATO = :Contato
                             and OFS.CHASSI = OA.CHASSI ";

                veiculoOs = DbContext.Obter<VeiculoPrimeiraVendaModel>(sql, new { Empresa, Revenda, Contato }, conexao);
                if (veiculoOs != null)
                {
                    Placa = veiculoOs.Chassi;
                    if (veiculoOs.DtaVenda != null)
                    {
                        dataPrimeiraVenda = veiculoOs.DtaVenda.Value;
                    }
                    DataPrimeiraVenda = veiculoOs.Placa;
                    dtaPrimeiraVenda = veiculoOs.DtaPrimeiraVenda;
                }
            }

            // Shop parameters per company and dealer: one authorization flag per service type, the
            // budget authorization flag and the per-type code lists.
            sql = @" Select AUTORIZAR_ABRIR_OS_EXT, AUTORIZAR_ABRIR_OS_INT,
                               AUTORIZAR_ABRIR_OS_REV, AUTORIZAR_ABRIR_OS_GAR,
                               AUTORIZAR_ORCAMENTO, TIPO_SERV_AUT_ABRIR_OS_EXT, 
                               TIPO_SERV_AUT_ABRIR_OS_REV, TIPO_SERV_AUT_ABRIR_OS_GAR, 
                               TIPO_SERV_AUT_ABRIR_OS_INT 
                          from OFI_PARAMETRO
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda";

            // A null result leaves all flags false and all code lists empty, which sends control
            // to the vehicle situation lookup.
            dadosFabrica = DbContext.ToDictionary(sql, new { Empresa, Revenda }, conexao);

            if (dadosFabrica != null)
            {
                // The null-conditional makes a null column compare unequal to "S", so a missing
                // value counts as "not enabled".
                if (dadosFabrica["AUTORIZAR_ORCAMENTO"]?.ToString() == "S")
                    AutorizarOrcamento = true;
                if (dadosFabrica["AUTORIZAR_ABRIR_OS_EXT"]?.ToString() == "S")
                    TrocarTipoServExt = true;
                if (dadosFabrica["AUTORIZAR_ABRIR_OS_INT"]?.ToString() == "S")
                    TrocarTipoServInt = true;
                if (dadosFabrica["AUTORIZAR_ABRIR_OS_REV"]?.ToString() == "S")
                    TrocarTipoServRev = true;
                // The guarantee flag also enables the "C" type flag; there is no separate
                // parameter column for it.
                if (dadosFabrica["AUTORIZAR_ABRIR_OS_GAR"]?.ToString() == "S")
                {
                    TrocarTipoServGar = true;
                    TrocarTipoServMec = true;
                }

                // Each type's code list is copied as text; a null column yields a null string,
                // treated as empty by the checks below.
                tipoServBloquioExt = dadosFabrica["TIPO_SERV_AUT_ABRIR_OS_EXT"]?.ToString();
                tipoServBloquioRev = dadosFabrica["TIPO_SERV_AUT_ABRIR_OS_REV"]?.ToString();
                tipoServBloquioInt = dadosFabrica["TIPO_SERV_AUT_ABRIR_OS_INT"]?.ToString();
                tipoServBloquioGar = dadosFabrica["TIPO_SERV_AUT_ABRIR_OS_GAR"]?.ToString();
                // The "C" list is read from the same guarantee column, so type "C" is narrowed by
                // the same code characters as type "G".
                tipoServBloquioPms = dadosFabrica["TIPO_SERV_AUT_ABRIR_OS_GAR"]?.ToString();
            }

            // Any shop-level flag settles the question and the vehicle situation is not consulted;
            // the "C" term only counts for brand "SCA".
            if ((TrocarTipoServExt || TrocarTipoServInt || TrocarTipoServRev || TrocarTipoServGar ||
                (conFabricante.Marca == "SCA" && TrocarTipoServMec)))
            {
                sendoUsado = true;
            }
            else
            {
                // Fallback source of the same flags: the situation record of the vehicle, found by
                // company and chassi. Revenda is bound but the query does not use it.
                sql = @"select VS.AUTORIZAR_ABRIR_OS_EXT, VS.AUTORIZAR_ABRIR_OS_INT,
                                 VS.AUTORIZAR_ABRIR_OS_REV, VS.AUTORIZAR_ABRIR_OS_GAR, VS.PRAZO_CONSIDERA_VD, VS.LOCALIZACAO
                            from VEI_VEICULO VV, VEI_SITUACAO VS
                           where VS.EMPRESA = :Empresa
                             and VS.SITUACAO = VV.SITUACAO
                             and VV.CHASSI = :chassi";

                dadosFabrica = DbContext.ToDictionary(sql, new { Empresa, Revenda, chassi = Placa }, conexao);

                if (dadosFabrica != null)
                {
                    // For situations with LOCALIZACAO "V" the flags only apply once the vehicle's
                    // sale is old enough; any other location applies them at once.
                    if (dadosFabrica["LOCALIZACAO"]?.ToString() == "V")
                    {
                        // Days since DTA_VENDA are compared with PRAZO_CONSIDERA_VD. Example: sold
                        // 40 days ago with a term of 30 gives 40 ≥ 30, so the flags are read; with
                        // a term of 60 they all stay false.
                        if (Convert.ToDecimal((DateTime.Now - dataPrimeiraVenda).TotalDays) >= (dadosFabrica["PRAZO_CONSIDERA_VD"]?.ToString()).ToInt())
                        {
                            if (dadosFabrica["AUTORIZAR_ABRIR_OS_EXT"]?.ToString() == "S")
                                TrocarTipoServExt = true;
                            if (dadosFabrica["AUTORIZAR_ABRIR_OS_INT"]?.ToString() == "S")
                                TrocarTipoServInt = true;
                            if (dadosFabrica["AUTORIZAR_ABRIR_OS_REV"]?.ToString() == "S")
                                TrocarTipoServRev = true;
                            if (dadosFabrica["AUTORIZAR_ABRIR_OS_GAR"]?.ToString() == "S")
                            {
                                TrocarTipoServGar = true;
                                TrocarTipoServMec = true;
                            }
                        }
                    }
                    else
                    {
                        if (dadosFabrica["AUTORIZAR_ABRIR_OS_EXT"]?.ToString() == "S")
                            TrocarTipoServExt = true;

                        if (dadosFabrica["AUTORIZAR_ABRIR_OS_INT"]?.ToString() == "S")
                            TrocarTipoServInt = true;

                        if (dadosFabrica["AUTORIZAR_ABRIR_OS_REV"]?.ToString() == "S")
                            TrocarTipoServRev = true;

                        if (dadosFabrica["AUTORIZAR_ABRIR_OS_GAR"]?.ToString() == "S")
                        {
                            TrocarTipoServGar = true;
                            TrocarTipoServMec = true;
                        }
                    }

                    // Same test as the shop-level check, now over the flags taken from the vehicle
                    // situation.
                    if ((TrocarTipoServExt || TrocarTipoServInt || TrocarTipoServRev || TrocarTipoServGar ||
                        (conFabricante.Marca == "SCA" && TrocarTipoServMec)))
                    {
                        sendoUsado = true;
                    }
                }
            }
            /*
             - Valida se o serviço já foi usado no contato atual, se não, permite alterar o tipo de serviço
             - Não pede aprovação caso parâmetros de permissão também não estiverem configurados
            */
            if (string.IsNullOrEmpty(TipoServicoOS))
            {
                // First source of pending types: solicitations whose budget has APROVADO null or
                // 'N'. The two fallbacks below only run when this returns nothing.
                sql = @"Select SOL.TIPO_SERVICO_OS, SOL.SITUACAO 
                            from OFI_SOLICITACAO SOL, OFI_ORCAMENTO ORC
                           where SOL.EMPRESA = :Empresa
                             and SOL.REVENDA = :Revenda
                             and SOL.CONTATO = :Contato
                             and ORC.EMPRESA = SOL.EMPRESA
                             and ORC.REVENDA = SOL.REVENDA
                             and ORC.CONTATO = SOL.CONTATO
                             and ORC.NRO_ORCAMENTO = SOL.NRO_ORCAMENTO
                             and (ORC.APROVADO is null or ORC.APROVADO = 'N')";
                var solicitacoesOrcNaoAprovado = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Contato }, conexao, true);
                // Any row, whatever its type or situation, marks retSol, so a shop with
                // AutorizarOrcamento on returns 3 here.
                if (solicitacoesOrcNaoAprovado.Count > 0)
                {
                    retSol = true;

                    // A type becomes pending only when its authorization flag is on and the row's
                    // SITUACAO is not "8". Example: with TrocarTipoServExt on, rows (E, 8) and (E,
                    // 2) set pendenciaServExt from the second row only.
                    foreach (var item in solicitacoesOrcNaoAprovado)
                    {
                        if (TrocarTipoServExt)
                        {
                            if (item["TIPO_SERVICO_OS"]?.ToString() == "E")
                            {
                                if (item["SITUACAO"]?.ToString() != "8")
                                {
                                    pendenciaServExt = true;
                                }
                            }
                        }

                        if (TrocarTipoServInt)
                        {
                            if (item["TIPO_SERVICO_OS"]?.ToString() == "I")
                            {
                                if (item["SITUACAO"]?.ToString() != "8")
                                {
                                    pendenciaServInt = true;
                                }
                            }
                        }

                        if (TrocarTipoServRev)
                        {
                            if (item["TIPO_SERVICO_OS"]?.ToString() == "R")
                            {
                                if (item["SITUACAO"]?.ToString() != "8")
                                {
                                    pendenciaServRev = true;
                                }
                            }
                        }

                        if (TrocarTipoServGar)
                        {
                            if (item["TIPO_SERVICO_OS"]?.ToString() == "G")
                            {
                                if (item["SITUACAO"]?.ToString() != "8")
                                {
                                    pendenciaServGar = true;
                                }
                            }
                        }

                        // Type "C" is checked only for brand "SCA" with its flag on, and sets
                        // MecanicoInterno instead of a pendencia flag.
                        if ((conFabricante.Marca == "SCA" && TrocarTipoServMec))
                        {
                            if (item["TIPO_SERVICO_OS"]?.ToString() == "C")
                            {
                                if (item["SITUACAO"]?.ToString() != "8")
                                {
                                    MecanicoInterno = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Second source: solicitations not linked to any budget, checked with the same
                    // per-type and SITUACAO rules and also marking retSol.
                    sql = @"Select TIPO_SERVICO_OS , SITUACAO from OFI_SOLICITACAO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and NRO_ORCAMENTO is null";
                    var solicitacoesSemOrcamento = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Contato }, conexao, true);
                    if (solicitacoesSemOrcamento.Count > 0)
                    {
                        retSol = true;
                        foreach (var item in solicitacoesSemOrcamento)
                        {
                            if (TrocarTipoServExt)
                            {
                                if (item["TIPO_SERVICO_OS"]?.ToString() == "E")
                                {
                                    if (item["SITUACAO"]?.ToString() != "8")
                                    {
                                        pendenciaServExt = true;
                                    }
                                }
                            }

                            if (TrocarTipoServInt)
                            {
                                if (item["TIPO_SERVICO_OS"]?.ToString() == "I")
                                {
                                    if (item["SITUACAO"]?.ToString() != "8")
                                    {
                                        pendenciaServInt = true;
                                    }
                                }
                            }

                            if (TrocarTipoServRev)
                            {
                                if (item["TIPO_SERVICO_OS"]?.ToString() == "R")
                                {
                                    if (item["SITUACAO"]?.ToString() != "8")
                                    {
                                        pendenciaServRev = true;
                                    }
                                }
                            }

                            if (TrocarTipoServGar)
                            {
                                if (item["TIPO_SERVICO_OS"]?.ToString() == "G")
                                {
                                    if (item["SITUACAO"]?.ToString() != "8")
                                    {
                                        pendenciaServGar = true;
                                    }
                                }
                            }

                            if ((conFabricante.Marca == "SCA" && TrocarTipoServMec))
                            {
                                if (item["TIPO_SERVICO_OS"]?.ToString() == "C")
                                {
                                    if (item["SITUACAO"]?.ToString() != "8")
                                    {
                                        MecanicoInterno = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Last source, reached only when the contact has no unapproved budgets and
                        // no budgetless solicitations, so these rows belong to approved budgets;
                        // SITUACAO is not checked and retSol stays false.
                        sql = @"Select TIPO_SERVICO_OS from OFI_SOLICITACAO
                               where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and CONTATO = :Contato
                                 and NRO_ORCAMENTO is not null";
                        var solicitacoesComOrcamento = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Contato }, conexao, true);
                        if (solicitacoesComOrcamento.Count > 0)
                        {
                            foreach (var item in solicitacoesComOrcamento)
                            {
                                if (TrocarTipoServExt && item["TIPO_SERVICO_OS"].ToString() == "E")
                                    pendenciaServExt = true;

                                if (TrocarTipoServInt && item["TIPO_SERVICO_OS"].ToString() == "I")
                                    pendenciaServInt = true;

                                if (TrocarTipoServRev && item["TIPO_SERVICO_OS"].ToString() == "R")
                                    pendenciaServRev = true;

                                if (TrocarTipoServGar && item["TIPO_SERVICO_OS"].ToString() == "G")
                                    pendenciaServGar = true;

                                if ((conFabricante.Marca == "SCA" && TrocarTipoServMec))
                                {
                                    if (item["TIPO_SERVICO_OS"]?.ToString() == "C")
                                    {
                                        MecanicoInterno = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A caller-supplied type skips the lookups and marks that type pending directly,
                // whatever the authorization flags say.
                if (TipoServicoOS == "E")
                {
                    pendenciaServExt = true;
                }

                if (TipoServicoOS == "I")
                {
                    pendenciaServInt = true;
                }

                if (TipoServicoOS == "R")
                {
                    pendenciaServRev = true;
                }

                if (TipoServicoOS == "G")
                {
                    pendenciaServGar = true;
                }

                if (conFabricante.Marca == "SCA" && TipoServicoOS == "C")
                {
                    MecanicoInterno = true;
                }

                // When the caller's type has no authorization flag, sendoUsado is cleared.
                // Example: TipoServicoOS "I" with only TrocarTipoServExt on gives sendoUsado
                // false, so result 1 cannot occur.
                if (!TrocarTipoServExt && TipoServicoOS == "E")
                {
                    sendoUsado = false;
                }

                if (!TrocarTipoServInt && TipoServicoOS == "I")
                {
                    sendoUsado = false;
                }

                if (!TrocarTipoServRev && TipoServicoOS == "R")
                {
                    sendoUsado = false;
                }

                if (!TrocarTipoServGar && TipoServicoOS == "G")
                {
                    sendoUsado = false;
                }

                if (conFabricante.Marca == "SCA" && !TrocarTipoServMec && TipoServicoOS == "C")
                {
                    sendoUsado = false;
                }

            }

            // Narrowing runs only when some pending type has a non-empty code list; && binds
            // tighter than ||, so each line pairs one type's flag with its own list.
            if (pendenciaServExt && !string.IsNullOrEmpty(tipoServBloquioExt) ||
                pendenciaServInt && !string.IsNullOrEmpty(tipoServBloquioInt) ||
                pendenciaServRev && !string.IsNullOrEmpty(tipoServBloquioRev) ||
                pendenciaServGar && !string.IsNullOrEmpty(tipoServBloquioGar) ||
                (conFabricante.Marca == "SCA" && MecanicoInterno && !string.IsNullOrEmpty(tipoServBloquioPms)))
            {
                // Reads every solicitation of the contact, with no budget or situation filter, to
                // compare TIPO_SERVICO with the code lists.
                sql = @"select TIPO_SERVICO_OS, TIPO_SERVICO 
                            from OFI_SOLICITACAO 
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and CONTATO = :Contato";
                List<IDictionary<string, object>> servicos = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Contato }, conexao, true); ;

                if (servicos != null)
                {
                    if (pendenciaServExt && !string.IsNullOrEmpty(tipoServBloquioExt))
                    {
                        // A type stays pending only when at least one solicitation of that type
                        // has a TIPO_SERVICO containing any character of the list. Example: list
                        // "AB" keeps a row with "B" pending, while a row with "C" alone clears the
                        // flag.
                        var idm = servicos.Where((item) =>
                        {
                            return item["TIPO_SERVICO_OS"].ToString() == "E" &&
                            tipoServBloquioExt.Any(item["TIPO_SERVICO"].ToString().Contains);
                        }).ToList().ToList();

                        if (idm != null && idm.Count > 0)
                        {
                            pendenciaServExt = true; ;
                        }

                        else
                            pendenciaServExt = false;
                    }

                    if (pendenciaServInt && !string.IsNullOrEmpty(tipoServBloquioInt))
                    {
                        var idm = servicos.Where((item) =>
                        {
                            return item["TIPO_SERVICO_OS"].ToString() == "I" &&
                            tipoServBloquioInt.Any(item["TIPO_SERVICO"].ToString().Contains);
                        }).ToList().ToList();

                        if (idm != null && idm.Count > 0)
                        {
                            pendenciaServInt = true;
                        }

                        else
                            pendenciaServInt = false;
                    }

                    // The guarantee check is ordered before the "C" check, but both read only the
                    // shared list and their own flag, so the order does not change the result.
                    if (pendenciaServGar && !string.IsNullOrEmpty(tipoServBloquioGar))
                    {
                        var idm = servicos.Where((item) =>
                        {
                            return item["TIPO_SERVICO_OS"].ToString() == "G" &&
                            tipoServBloquioGar.Any(item["TIPO_SERVICO"].ToString().Contains);
                        }).ToList().ToList();

                        if (idm != null && idm.Count > 0)
                        {
                            pendenciaServGar = true;
                        }

                        else
                            pendenciaServGar = false;
                    }

                    // No brand test is needed here, since MecanicoInterno can only be true for
                    // brand "SCA".
                    if (MecanicoInterno && !string.IsNullOrEmpty(tipoServBloquioPms))
                    {
                        var pms = servicos.Where((item) =>
                        {
                            return item["TIPO_SERVICO_OS"].ToString() == "C" &&
                            tipoServBloquioPms.Any(item["TIPO_SERVICO"].ToString().Contains);
                        }).ToList().ToList();

                        if (pms != null && pms.Count > 0)
                        {
                            MecanicoInterno = true;
                        }

                        else
                            MecanicoInterno = false;
                    }

                    if (pendenciaServRev && !string.IsNullOrEmpty(tipoServBloquioRev))
                    {
                        var idm = servicos.Where((item) =>
                        {
                            return item["TIPO_SERVICO_OS"].ToString() == "R" &&
                            tipoServBloquioRev.Any(item["TIPO_SERVICO"].ToString().Contains);
                        }).ToList().ToList();

                        if (idm != null && idm.Count > 0)
                        {
                            pendenciaServRev = true;
                        }

                        else
                            pendenciaServRev = false;
                    }
                }
            }

            // With no type left pending there is nothing to block, so result 1 is ruled out
            // whatever the flags said.
            if (!pendenciaServExt && !pendenciaServInt && !pendenciaServRev &&
                !pendenciaServGar && !MecanicoInterno)
            {
                sendoUsado = false;
            }

            // Approval records are only written when the category value check is off; with it on,
            // this step is skipped and sendoUsado cannot yield result 1.
            if (sendoUsado && !ValidaVlrCategoriaOS)
            {
                // The text appended to each approval observation: the chassi, then the plate and
                // the first sale date, with a fixed notice when either is missing.
                mensagem = "Chassi: " + Placa + " \n";

                if (!string.IsNullOrEmpty(DataPrimeiraVenda))
                {
                    mensagem += "Placa: " + DataPrimeiraVenda + " ";
                }

                else
                    mensagem += "Placa: Informação não consta na Ficha de Seguimento. ";

                if (dtaPrimeiraVenda != null)
                {
                    // The nullable date is formatted by its ToString in the current culture.
                    mensagem += "Data da primeira venda: " + dtaPrimeiraVenda.ToString() + " ";
                }

                else
                    mensagem += "Data da primeira venda: Informação não consta na Ficha de Seguimento.";

                if (pendenciaServExt)
                {
                    // A user holding function 144 approves the pending external type personally:
                    // the row records the same user as requester and approver with APROVADO "S".
                    if (funcoesGerais.PermissaoFuncao(UsuarioLogado, 144, tr: conexao))
                    {
                        // sendoUsado is one shared flag, so clearing it here removes result 1 for
                        // every pending type, not just this one.
                        sendoUsado = false;

                        sql = @"Insert into GER_APROVACAO (EMPRESA, REVENDA, APROVACAO, CONTATO, FUNCAO,
                                   TIPO_OPERACAO, USUARIO_SOLIC, USUARIO_APROV, APROVADO, OBS_IDA, DTA_INCLUSAO) 
                                    values (:Empresa,:Revenda,:Aprovacao,:Contato,:Funcao,:TipoOperacao,:UsuarioSolic,:UsuarioAprov,:Aprovado,:ObsIDA,:DtaInclusao)";

                        DbContext.Execute(sql, new
                        {
                            Empresa,
                            Revenda,
                            Aprovacao = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1),
                            Contato,
                            Funcao = 144,
                            TipoOperacao = "O",
                            UsuarioSolic = UsuarioLogado,
                            UsuarioAprov = UsuarioLogado,
                            Aprovado = "S",
                            ObsIDA = string.Format("Autorizar utilização do tipo de serviço [{0}].", "EXTERNA") + " " + mensagem,
                            DtaInclusao = funcoesGerais.DataHoraBD(conexao)
                        }, conexao);
                    }
                }

                if (pendenciaServInt)
                {
                    // Same self-approval for the internal type under function 145.
                    if (funcoesGerais.PermissaoFuncao(UsuarioLogado, 145, tr: conexao))
                    {
                        sendoUsado = false;

                        sql = @"Insert into GER_APROVACAO (EMPRESA, REVENDA, APROVACAO, CONTATO, FUNCAO,
                                   TIPO_OPERACAO, USUARIO_SOLIC, USUARIO_APROV, APROVADO, OBS_IDA, DTA_INCLUSAO) 
                                    values (:Empresa,:Revenda,:Aprovacao,:Contato,:Funcao,:TipoOperacao,:UsuarioSolic,:UsuarioAprov,:Aprovado,:ObsIDA,:DtaInclusao)";

                        DbContext.Execute(sql, new
                        {
                            Empresa,
                            Revenda,
                            Aprovacao = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1),
                            Contato,
                            Funcao = 145,
                            TipoOperacao = "O",
                            UsuarioSolic = UsuarioLogado,
                            UsuarioAprov = UsuarioLogado,
                            Aprovado = "S",
                            ObsIDA = string.Format("Autorizar utilização do tipo de serviço [{0}].", "INTERNA") + " " + mensagem,
                            DtaInclusao = funcoesGerais.DataHoraBD(conexao)
                        }, conexao);
                    }
                }

                // Guarantee and the "SCA" type "C" share function 146 and the "GARANTIA" label, so
                // one record covers both.
                if (pendenciaServGar || (conFabricante.Marca == "SCA" && MecanicoInterno))
                {
                    if (funcoesGerais.PermissaoFuncao(UsuarioLogado, 146, tr: conexao))
                    {
                        sendoUsado = false;

                        sql = @"Insert into GER_APROVACAO (EMPRESA, REVENDA, APROVACAO, CONTATO, FUNCAO,
                                   TIPO_OPERACAO, USUARIO_SOLIC, USUARIO_APROV, APROVADO, OBS_IDA, DTA_INCLUSAO) 
                                    values (:Empresa,:Revenda,:Aprovacao,:Contato,:Funcao,:TipoOperacao,:UsuarioSolic,:UsuarioAprov,:Aprovado,:ObsIDA,:DtaInclusao)";

                        DbContext.Execute(sql, new
                        {
                            Empresa,
                            Revenda,
                            Aprovacao = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1),
                            Contato,
                            Funcao = 146,
                            TipoOperacao = "O",
                            UsuarioSolic = UsuarioLogado,
                            UsuarioAprov = UsuarioLogado,
                            Aprovado = "S",
                            ObsIDA = string.Format("Autorizar utilização do tipo de serviço [{0}].", "GARANTIA") + " " + mensagem,
                            DtaInclusao = funcoesGerais.DataHoraBD(conexao)
                        }, conexao);
                    }
                }

                // Review type under function 147; the pending test and the permission check are
                // combined in one condition, so the permission is only queried when the type is
                // pending.
                if (pendenciaServRev && funcoesGerais.PermissaoFuncao(UsuarioLogado, 147, tr: conexao))
                {
                    sendoUsado = false;

                    sql = @"Insert into GER_APROVACAO (EMPRESA, REVENDA, APROVACAO, CONTATO, FUNCAO,
                                   TIPO_OPERACAO, USUARIO_SOLIC, USUARIO_APROV, APROVADO, OBS_IDA, DTA_INCLUSAO) 
                                    values (:Empresa,:Revenda,:Aprovacao,:Contato,:Funcao,:TipoOperacao,:UsuarioSolic,:UsuarioAprov,:Aprovado,:ObsIDA,:DtaInclusao)";

                    DbContext.Execute(sql, new
                    {
                        Empresa,
                        Revenda,
                        Aprovacao = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1),
                        Contato,
                        Funcao = 147,
                        TipoOperacao = "O",
                        UsuarioSolic = UsuarioLogado,
                        UsuarioAprov = UsuarioLogado,
                        Aprovado = "S",
                        ObsIDA = string.Format("Autorizar utilização do tipo de serviço [{0}].", "EXTERNA") + " " + mensagem,
                        DtaInclusao = funcoesGerais.DataHoraBD(conexao)
                    }, conexao);
                }
            }

            // The category limit is only loaded and compared when requested; otherwise the limit
            // stays 0 and the result falls to 0 unless 3 or 1 applies.
            if (ValidaVlrCategoriaOS)
            {
                sql = @"Select VLR_AUTORIZACAO from OFI_CATEGORIA_OS
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and CATEGORIA_OS = :CategoriaOS";
                dadosFabrica = DbContext.ToDictionary(sql, new { Empresa, Revenda, CategoriaOS }, conexao);
                if (dadosFabrica != null)
                {
                    // VLR_AUTORIZACAO is converted through ToDecimal; with no category row the
                    // limit stays 0, meaning no limit.
                    ValAutorizacaoCategoria = dadosFabrica["VLR_AUTORIZACAO"].ToString().ToDecimal();
                }


                // With no positive limit the sums are not queried and Total stays 0.
                if (ValAutorizacaoCategoria > 0)
                {
                    // Totals for requested services and requested parts are kept apart so the
                    // pending edit can be applied to the right one.
                    decimal TotServ = 0;
                    decimal TotPecas = 0;
                    // Each line contributes unit value times quantity, minus its discount (left out
                    // when vlrSemDesconto). For example, 2 × 150.00 − 20.00 gives 280.00.
                    sql = @"Select sum((VAL_UNITARIO * QUANTIDADE)" + (vlrSemDesconto ? "" : " - VAL_DESCONTO") + @") TOTAL
                              from OFI_SERVICO_SOLICITADO
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and CONTATO = :Contato";

                    // The sum covers every requested service line of the contact, in any
                    // situation.
                    dadosFabrica = DbContext.ToDictionary(sql, new { Empresa, Revenda, Contato }, conexao);

                    if (dadosFabrica != null)
                    {
                        TotServ = dadosFabrica["TOTAL"].ToString().ToDecimal();
                    }

                    // Same sum over requested parts.
                    sql = @"Select sum((VAL_UNITARIO * QUANTIDADE)" + (vlrSemDesconto ? "" : " - VAL_DESCONTO") + @") TOTAL
                              from OFI_PECA_SOLICITADA
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and CONTATO = :Contato";

                    dadosFabrica = DbContext.ToDictionary(sql, new { Empresa, Revenda, Contato }, conexao);

                    if (dadosFabrica != null)
                    {
                        TotPecas = dadosFabrica["TOTAL"].ToString().ToDecimal();
                    }

                    // Replaces the old value of the item being edited with the new one, which is
                    // not yet stored. Example: parts 500.00, VlrAnterior 100.00, VlrAtual 180.00
                    // gives 580.00; any Tipo other than "P" or "S" leaves both totals as read.
                    if (Tipo == "P")
                    {
                        TotPecas = TotPecas + VlrAtual - VlrAnterior;
                    }

                    if (Tipo == "S")
                    {
                        TotServ = TotServ + VlrAtual - VlrAnterior;
                    }

                    // Example: services 280.00 plus parts 580.00 gives 860.00, which exceeds a
                    // limit of 800.00.
                    Total = TotServ + TotPecas;
                }
            }


            // Results are ranked: a pending budget (3) wins over a blocked type (1), which wins
            // over any value check.
            if (AutorizarOrcamento && retSol)
            {
                retorno = 3;
            }
            else if (sendoUsado && !ValidaVlrCategoriaOS)
            {
                // Only reachable when the value check is off, since sendoUsado is tested together
                // with !ValidaVlrCategoriaOS.
                retorno = 1;
            }
            else if (ValAutorizacaoCategoria == 0)
            {
                // A zero limit, from a missing category, a zero VLR_AUTORIZACAO or a disabled
                // value check, always allows.
                retorno = 0;
            }
            else if (Total <= ValAutorizacaoCategoria && ValAutorizacaoCategoria > 0)
            {
                // Within the limit. Example: Total 780.00 against a limit of 800.00 returns 0.
                retorno = 0;
            }

            /*
             - Valida se Total é maior que o valor de Autorização da categoria
             - E se o usuário tem permissão de alterar
            */
            else if (Total > ValAutorizacaoCategoria && funcoesGerais.PermissaoFuncao(UsuarioLogado, 151, tr: conexao))
            {
                // Over the limit but the user holds function 151: the excess is self-approved and
                // recorded, and the result is 0.
                retorno = 0;
                sql = @"Insert into GER_APROVACAO (EMPRESA, REVENDA, APROVACAO, CONTATO, FUNCAO,
                                   TIPO_OPERACAO, USUARIO_SOLIC, USUARIO_APROV, APROVADO, OBS_IDA, DTA_INCLUSAO) 
                                    values (:Empresa,:Revenda,:Aprovacao,:Contato,:Funcao,:TipoOperacao,:UsuarioSolic,:UsuarioAprov,:Aprovado,:ObsIDA,:DtaInclusao)";

                DbContext.Execute(sql, new
                {
                    Empresa,
                    Revenda,
                    Aprovacao = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "GER_APROVACAO", "APROVACAO", 1),
                    Contato,
                    Funcao = 151,
                    TipoOperacao = "O",
                    UsuarioSolic = UsuarioLogado,
                    UsuarioAprov = UsuarioLogado,
                    Aprovado = "S",
                    ObsIDA = "Autorizar valor superior ao permitido para a categoria de serviço.",
                    DtaInclusao = funcoesGerais.DataHoraBD(conexao)
                }, conexao);
            }

            else
            {
                // Over the limit without the permission: value blocked.
                retorno = 2;
            }

            // For an existing order any non-zero result removes the contact's requested services
            // in situations 0 and 1, using the contact read from the order.
            if (NroOS > 0 && retorno > 0)
            {
                sql = @"Delete from OFI_SERVICO_SOLICITADO
                           where EMPRESA  = :Empresa
                             and REVENDA  = :Revenda
                             and CONTATO  = :Contato
                             and SITUACAO = 0";

                DbContext.Execute(sql, new { Empresa, Revenda, Contato }, conexao);

                sql = @"Delete from OFI_SERVICO_SOLICITADO
                           where EMPRESA  = :Empresa
                             and REVENDA  = :Revenda
                             and CONTATO  = :Contato
                             and SITUACAO = 1";

                DbContext.Execute(sql, new { Empresa, Revenda, Contato }, conexao);
            }
            // The caller gets one of 0, 1, 2 or 3, as ranked above.
            return retorno;
        }
    }
}
