/*
 * Saves a mobile vehicle check-in and loads the lookup lists its form needs. ManterCheckinApollo
 * opens one transaction. In mode "I" it creates a check-in header with the next free number. In
 * modes "A" and "N" it rewrites the header and, when an agenda code is given, stamps vehicle entry
 * on the attendance record. In every mode it then deletes and re-inserts the check-in's
 * solicitations, parts, services and checklist rows. Mode "A" with an agenda also runs a data
 * sync, and errors are caught and returned in the response instead of being thrown.
 * GetNovoCodigoCheckin and DeletaDadosCheckin are helpers that must run inside that same
 * transaction.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Mobile;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Geral;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Mobile.Modulo;
using System.Runtime.Versioning;
using ManterCheckinRequestModel = MelveLin.Oficina.CheckinOficina.ManterCheckinRequestModel;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class CheckinOficinaMetodosModulo
    {
        /// <summary>
        /// The response starts with Erro = 1 and is switched to 0 only after a successful commit.
        /// Any exception is turned into a message in the response, so callers must inspect
        /// Resposta.Erro rather than expect a throw.
        /// </summary>
        public ManterCheckinResponseModel ManterCheckinApollo(ManterCheckinRequestModel parametros)
        {
            ManterCheckinResponseModel retorno = new()
            {
                Resposta = { Erro = 1 }
            };
            if (parametros.Checkin is not null && parametros.Checkin.PlacaVeiculo is not null)
            {
                // Dashes are removed from the plate before anything is stored. Example: "ABC-1234"
                // is stored as "ABC1234".
                parametros.Checkin.PlacaVeiculo = parametros.Checkin.PlacaVeiculo.Replace("-", "");
            }

            try
            {
                string SQL;
                int CodigoCheckin;
                string CodigoAgenda = null;
                string banco = Conexao.BancoDados();
                // Every statement below, including those in the helpers and the sync, receives
                // this transaction, so a failure anywhere undoes the whole save.
                var transacao = DbContext.BeginTrasaction();

                if (parametros.Modo == "I")
                { // INCLUIR
                    // The new number is read inside the transaction that inserts it. The insert
                    // stores only the keys, evaluator, timestamp, contact and consultant; the
                    // remaining header fields are written only by the "A" and "N" update.
                    CodigoCheckin = GetNovoCodigoCheckin(transacao);
                    SQL = $@"
                                insert into mob_checkin
                                 (empresa, revenda, nro_checkin, avaliador, dta_checkin, contato, vendedor)
                                 values
                                 ({parametros.Empresa}, 
                                     {parametros.Revenda}, 
                                     {CodigoCheckin}, 
                                     :CodigoUsuario, 
                                     {CNPUtils.DataHoraPSql(DateTime.Now, banco)},
                                     :Contato, 
                                     :CodigoConsultor)
                                ";
                    string contatoInclusao = null;
                    // Blank input and "0" both mean no agenda, leaving contato null. Example: "0"
                    // stores null, while "15" stores 15.
                    if (!string.IsNullOrWhiteSpace(parametros.CodigoAgenda) && parametros.CodigoAgenda != "0")
                    {
                        contatoInclusao = parametros.CodigoAgenda;
                    }
                    DbContext.Execute(SQL, new
                    {
                        CodigoUsuario = parametros.CodigoUsuario,
                        Contato = contatoInclusao,
                        CodigoConsultor = parametros.CodigoConsultor
                    }, transacao);
                }
                else
                { // ALTERAR
                    // Any mode other than "I" is treated as an existing check-in and takes its
                    // number from the request.
                    CodigoCheckin = parametros.Checkin.CodigoCheckin;
                }
                // A non-positive number skips every header and detail write. The transaction is
                // still committed, and that number is returned as CodigoCheckin.
                if (CodigoCheckin > 0)
                {
                    if (parametros.Modo == "A" || parametros.Modo == "N")
                    {
                        string aguardandoProducaoMob;
                        // Unlike the insert path, only null or empty counts as no agenda here, so
                        // "0" is treated as an agenda code. The value also decides the IMPORTADO
                        // flag written below: "S" with an agenda, "N" without.
                        if (!string.IsNullOrEmpty(parametros.CodigoAgenda))
                        {
                            CodigoAgenda = parametros.CodigoAgenda;
                            aguardandoProducaoMob = "S";
                            // Stamps the user and current time as vehicle entry on the attendance
                            // row identified by the agenda code.
                            SQL = $@"
                                        update OFI_ATENDIMENTO 
                                            set USU_ENTRADA_VEICULO = {parametros.CodigoUsuario},
                                                DTA_ENTRADA_VEICULO = {CNPUtils.DataHoraPSql(DateTime.Now, banco)}
                                            where EMPRESA = {parametros.Empresa}
                                            and REVENDA = {parametros.Revenda}
                                            and CONTATO = :Contato
                                        ";
                            DbContext.Execute(SQL, new { Contato = CodigoAgenda }, transacao);
                        }
                        else
                        {
                            aguardandoProducaoMob = "N";
                        }
                        // Maps the mobile vehicle-type code to the type id for the company's
                        // mobile vehicle brand. A result of 0 means no match and is stored as
                        // null.
                        string tmvDestino = Convert.ToString(new MobTipoVeiculoModulo().ObterId((int)parametros.Checkin.CodigoTipoVeiculo, new MobileMetodos().ObterMarcaMobVeiculo(parametros.Empresa, parametros.Revenda, null), null));

                        if (tmvDestino == "0")
                        {
                            tmvDestino = null;
                        }

                        // Contato is set from CodigoAgenda, which is null when no agenda was sent,
                        // so an existing contact on the check-in is cleared in that case.
                        SQL = @"
                                    update mob_checkin
                                        set proprietario = :Proprietario, 
                                        avaliador = :CodigoUsuario, 
                                        nivel_combustivel = :NivelCombustivel, 
                                        kilometragem = :Quilometragem, 
                                        nro_prisma = :NumeroPrisma, 
                                        cor_prisma = :CorPrisma, 
                                        dta_checkin = :DtaCheckin, 
                                        observacao = :Observacao, 
                                        veiculo = :Veiculo, 
                                        placa = :PlacaVeiculo, 
                                        id_tipo_veiculo = :CodigoTipoVeiculo, 
                                        IMPORTADO = :Importado, 
                                        contato = :Contato
                                        where empresa = :Empresa
                                        and revenda = :Revenda
                                        and nro_checkin = :NroCheckin
                                    ";
                        DbContext.Execute(SQL, new
                        {
                            Proprietario = parametros.Checkin.Proprietario,
                            CodigoUsuario = parametros.CodigoUsuario,
                            NivelCombustivel = parametros.Checkin.NivelCombustivel,
                            Quilometragem = parametros.Checkin.Quilometragem,
                            NumeroPrisma = parametros.Checkin.NumeroPrisma,
                            CorPrisma = parametros.Checkin.CorPrisma,
                            DtaCheckin = DateTime.Now,
                            Observacao = parametros.Checkin.Observacao,
                            Veiculo = parametros.Checkin.Veiculo,
                            PlacaVeiculo = parametros.Checkin.PlacaVeiculo,
                            CodigoTipoVeiculo = tmvDestino,
                            Importado = aguardandoProducaoMob,
                            Contato = CodigoAgenda,
                            Empresa = parametros.Empresa,
                            Revenda = parametros.Revenda,
                            NroCheckin = CodigoCheckin
                        }, transacao);
                    }
                    // Detail rows are replaced, never merged: all four tables are cleared for this
                    // check-in and rebuilt from the request. Part and service rows are removed
                    // before the solicitation rows they are numbered under.
                    DeletaDadosCheckin("mob_checkin_peca_solicitada", parametros.Empresa, parametros.Revenda, CodigoCheckin, transacao);
                    DeletaDadosCheckin("mob_checkin_servico_solicitado", parametros.Empresa, parametros.Revenda, CodigoCheckin, transacao);
                    DeletaDadosCheckin("mob_checkin_solicitacao", parametros.Empresa, parametros.Revenda, CodigoCheckin, transacao);
                    DeletaDadosCheckin("mob_checkin_item_checklist", parametros.Empresa, parametros.Revenda, CodigoCheckin, transacao);

                    // With no Checkin payload, the check-in ends with its detail tables empty.
                    if (parametros.Checkin is not null)
                    {
                        for (int i = 0; i < parametros.Checkin.Solicitacoes.Count; i++)
                        {
                            SolicitacaoManterCheckinModel Solicitacao = parametros.Checkin.Solicitacoes[i];
                            // Solicitations are renumbered 1..n in list order on every save. Their
                            // items are stored under that same number, so reordering the list
                            // renumbers them. CodigoSolicitacaoOrigem keeps the earlier link, and
                            // excluded solicitations are still stored with EXCLUIDO = 'S'.
                            int Sequencia = i + 1;
                            SQL = $@"
                                    insert into mob_checkin_solicitacao (empresa, revenda, nro_checkin, EXCLUIDO, nro_solicitacao, NRO_SOLICITACAO_ORIGEM, descricao, tipo_servico)
                                    values (
                                        {parametros.Empresa}, 
                                        {parametros.Revenda}, 
                                        {CodigoCheckin}, 
                                        '{(Solicitacao.Excluida ? "S" : "N")}', 
                                        {Sequencia}, 
                                        {(Solicitacao.CodigoSolicitacaoOrigem > 0 ? Solicitacao.CodigoSolicitacaoOrigem.ToString() : "null")}, 
                                        :DescricaoSolicitacao, 
                                        :CodigoTipoServico)
                                    ";
                            DbContext.Execute(SQL, new
                            {
                                DescricaoSolicitacao = Solicitacao.DescricaoSolicitacao ?? "",
                                CodigoTipoServico = $"{Solicitacao.CodigoTipoServico}"
                            }, transacao);
                            for (int j = 0; j < Solicitacao.Itens.Count; j++)
                            {
                                var Item = Solicitacao.Itens[j];
                                
                                // A launch number of 0 or less is written as SQL null instead of
                                // 0.
                                var NroLancamento = "null";

                                if (Item.NroLancamento > 0) 
                                {
                                    NroLancamento = Item.NroLancamento.ToString();
                                }

                                var quantidade = Item.QuantidadeItem;
                                
                                // Only "PCA" (part) and "SRV" (service) items are stored; items of
                                // any other type are skipped without error.
                                if (Item.TipoItem == "PCA")
                                {
                                    if (!VerificaCampoAtualizado("MOB_CHECKIN_PECA_SOLICITADA", transacao))
                                    {
                                        // When VerificaCampoAtualizado returns false, the quantity
                                        // is cut to a whole number. The dot is swapped for a comma
                                        // before float.Parse, which reads with the current
                                        // culture. Under a comma-decimal culture, "2.5" parses as
                                        // 2.5, truncates to 2, and is written back as "2".
                                        quantidade = MathF.Truncate(float.Parse(quantidade.Replace(".", ","))).ToString().Replace(",", ".");
                                    }

                                    // An item with a package code also stores it in the kit
                                    // column; otherwise the kit column is left out of the insert.
                                    if (!string.IsNullOrEmpty(Item.CodigoPacote))
                                    {
                                        SQL = $@"
                                                insert into mob_checkin_peca_solicitada
                                                    (empresa, revenda, nro_checkin, nro_solicitacao, item_estoque, quantidade, val_unitario, kit, NRO_LANCAMENTO)
                                                    values (
                                                    {parametros.Empresa}, 
                                                    {parametros.Revenda}, 
                                                    {CodigoCheckin}, 
                                                    {Sequencia}, 
                                                    :CodigoItem, 
                                                    :Quantidade, 
                                                    :ValorUnitario, 
                                                    :CodigoPacote, 
                                                    {NroLancamento})
                                                ";
                                        DbContext.Execute(SQL, new
                                        {
                                            CodigoItem = Item.CodigoItem,
                                            Quantidade = Convert.ToDecimal(quantidade, CultureInfo.InvariantCulture),
                                            ValorUnitario = Convert.ToDecimal(Item.ValorUnitario, CultureInfo.InvariantCulture),
                                            CodigoPacote = Item.CodigoPacote
                                        }, transacao);
                                    }
                                    else
                                    {
                                        SQL = $@"
                                                insert into mob_checkin_peca_solicitada
                                                    (empresa, revenda, nro_checkin, nro_solicitacao, item_estoque, quantidade, val_unitario, NRO_LANCAMENTO)
                                                    values (
                                                {parametros.Empresa}, 
                                                {parametros.Revenda}, 
                                                {CodigoCheckin}, 
                                                {Sequencia}, 
                                                :CodigoItem, 
                                                :Quantidade, 
                                                :ValorUnitario, 
                                                {NroLancamento})
                                                ";
                                        DbContext.Execute(SQL, new
                                        {
                                            CodigoItem = Item.CodigoItem,
                                            Quantidade = Convert.ToDecimal(quantidade, CultureInfo.InvariantCulture),
                                            ValorUnitario = Convert.ToDecimal(Item.ValorUnitario, CultureInfo.InvariantCulture)
                                        }, transacao);
                                    }
                                }
                                else if (Item.TipoItem == "SRV")
                                {

                                    if (!VerificaCampoAtualizado("MOB_CHECKIN_SERVICO_SOLICITADO", transacao))
                                    {
                                        // Same whole-number truncation as for parts, governed by
                                        // the service table's own VerificaCampoAtualizado result.
                                        quantidade = MathF.Truncate(float.Parse(quantidade.Replace(".", ","))).ToString().Replace(",", ".");
                                    }

                                    if (!string.IsNullOrEmpty(Item.CodigoPacote))
                                    {
                                        SQL = $@"
                                                insert into mob_checkin_servico_solicitado
                                                    (empresa, revenda, nro_checkin, nro_solicitacao, servico, quantidade, val_unitario, kit, NRO_LANCAMENTO)
                                                    values (
                                                    {parametros.Empresa}, 
                                                    {parametros.Revenda}, 
                                                    {CodigoCheckin}, 
                                                    {Sequencia}, 
                                                    :CodigoItem, 
                                                    :Quantidade, 
                                                    :ValorUnitario, 
                                                    :CodigoPacote, 
                                                    {NroLancamento})
                                                ";
                                        DbContext.Execute(SQL, new
                                        {
                                            CodigoItem = Item.CodigoItem,
                                            Quantidade = Convert.ToDecimal(quantidade, CultureInfo.InvariantCulture),
                                            ValorUnitario = Convert.ToDecimal(Item.ValorUnitario, CultureInfo.InvariantCulture),
                                            CodigoPacote = Item.CodigoPacote
                                        }, transacao);
                                    }
                                    else
                                    {
                                        SQL = $@"
                                                insert into mob_checkin_servico_solicitado
                                                    (empresa, revenda, nro_checkin, nro_solicitacao, servico, quantidade, val_unitario, NRO_LANCAMENTO)
                                                    values (
                                                {parametros.Empresa}, 
                                                {parametros.Revenda}, 
                                                {CodigoCheckin}, 
                                                {Sequencia}, 
                                                :CodigoItem, 
                                                :Quantidade, 
                                                :ValorUnitario, 
                                                {NroLancamento})
                                                ";
                                        DbContext.Execute(SQL, new
                                        {
                                            CodigoItem = Item.CodigoItem,
                                            Quantidade = Convert.ToDecimal(quantidade, CultureInfo.InvariantCulture),
                                            ValorUnitario = Convert.ToDecimal(Item.ValorUnitario, CultureInfo.InvariantCulture)
                                        }, transacao);
                                    }
                                }
                            }
                        }

                        foreach (var checklistCategoria in parametros.Checkin.CodigosItemChecklistCategoria)
                        {
                            foreach (var itemCheck in checklistCategoria.Itens)
                            {
                                // Repair takes precedence over attention. Example: Reparar true
                                // with Atencao true stores "S", Reparar false with Atencao true
                                // stores "A", and neither stores "N".
                                var resolverStr = itemCheck.Reparar ? "S" : itemCheck.Atencao ? "A" : "N";

                                SQL = $@"
                                            insert into mob_checkin_item_checklist (empresa, 
                                                                             revenda, 
                                                                             nro_checkin, 
                                                                             item_checklist, 
                                                                             item_ok, 
                                                                             reparar, 
                                                                             observacao) 
                                            values (
                                                {parametros.Empresa}, 
                                                {parametros.Revenda}, 
                                                {CodigoCheckin}, 
                                                {itemCheck.CodigoItemChecklist}, 
                                                '{(itemCheck.Ok ? "S" : "N")}', 
                                                '{resolverStr}', 
                                                :Observacao)
                                            ";
                                // A null observation is stored as an empty string; the same rule
                                // is applied to solicitation descriptions.
                                DbContext.Execute(SQL, new { Observacao = itemCheck.Observacao ?? "" }, transacao);
                            }
                        }
                    }
                }
                // The sync runs only in mode "A" with an agenda code, and int.Parse requires that
                // code to be numeric. It runs before the commit, so its failure rolls back the
                // whole save.
                if (parametros.Modo == "A" && CodigoAgenda != null)
                {
                    new CheckinOficinaSincronizaDadosModulo(DbContext).SincronizaDados(parametros.Empresa, parametros.Revenda, int.Parse(CodigoAgenda), CodigoCheckin, -1, -1, -1, transacao);
                }
                // Erro and CodigoCheckin are set only after the commit succeeds.
                DbContext.CommitTransaction();
                retorno.Resposta.Erro = 0;
                retorno.CodigoCheckin = CodigoCheckin;
                return retorno;
            }
            catch (Exception ex)
            {
                List<string> trataErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                string msgErro;
                // The second message from RetornaMensagemUsuario is preferred when there is more
                // than one; otherwise the first is used.
                if (trataErro.Count > 1)
                {
                    msgErro = trataErro[1];
                }
                else
                {
                    msgErro = trataErro[0];
                }
                // Erro is still 1 at this point, so the prefix always reads "[P 1]". The exception
                // text and the user message are joined by a newline.
                retorno.Resposta.Mensagens.Add("[Erro 7074] [P " + retorno.Resposta.Erro + "]" + ex.Message + "\n" + msgErro);
                // Undoes every insert, update and delete made since the transaction began,
                // including the header created in mode "I".
                DbContext.RollbackTransaction();
                return retorno;
            }
        }

        /// <summary>
        /// The next number is the highest nro_checkin in the whole table plus one, with no company
        /// or branch filter. An empty table yields 1. The value comes back as text in Codigo and is
        /// parsed to int.
        /// </summary>
        private int GetNovoCodigoCheckin(IDbTransaction transaction = null)
        {
            var SQL = " select coalesce(max(nro_checkin), 0) + 1 as Codigo from mob_checkin";
            return int.Parse(base.DbContext.Obter<TipoGenericoModel>(SQL, true, transaction).Codigo);
        }

        /// <summary>
        /// Removes every row of the named table that belongs to this company, branch and check-in
        /// number, inside the caller's transaction.
        /// </summary>
        private void DeletaDadosCheckin(string tabela, int empresa, int revenda, int nroCheckin, IDbTransaction transaction = null)
        {
            var SQL = $@"
                            delete from {tabela}
                            where empresa = {empresa}
                            and revenda = {revenda}
                            and nro_checkin = {nroCheckin}
                            ";
            base.DbContext.Execute(SQL, null, transaction);
        }

        /// <summary>
        /// Builds the check-in form data in one call: vehicle types, checklist items for the
        /// company's brand, colors, fuel types, street types and service types. Permission 539 is
        /// evaluated for the user of the current request context, not for a user passed in
        /// parametros.
        /// </summary>
        public CarregarCamposCheckinApolloResponse CarregarCamposCheckinApollo(CarregarCamposCheckinApolloModel parametros)
        {
            return new CarregarCamposCheckinApolloResponse
            {
                TiposVeiculos = new MobTipoVeiculoModulo().ObterLista(parametros.Empresa, parametros.Revenda),
                ItensChecklistCategorias = new MobItemChecklistModulo().ObterItensChecklist(parametros.Empresa, parametros.Bandeira),
                Cores = new CoresModulo().GetCorVeiculoSimples(parametros.Empresa),
                TiposCombustivel = new VeiCombustivelModulo().GetListaCombustivelSimples(),
                TiposVia = new GerTipoviaModulo().ObterTiposViaSimples(),
                TiposServicos = new OfiTipoServicoModulo().GetOfiTipoServicoSimples(parametros.Empresa, parametros.Revenda),
                PermissaoFuncao539 = new FuncoesGerais().PermissaoFuncao(Convert.ToInt32(ContextRequest.ContextUser()), 539)
            };
        }
    }
}
