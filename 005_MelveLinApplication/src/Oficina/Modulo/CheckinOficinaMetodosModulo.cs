/*
 * Serves two needs of the workshop check-in. One reads a table's column metadata to see whether
 * its QUANTIDADE column has precision 7 and scale 2, using the Oracle catalog or
 * INFORMATION_SCHEMA depending on the database in use. The other builds a full check-in view. When
 * the contact's vehicle is not yet imported and the contact is still open, it first rebuilds the
 * check-in requests, parts and services from the workshop tables. It then reads back the header,
 * customer, vehicle, requests with items and totals, checklist items grouped by category with
 * their evidences, and the evidences not tied to any item. The rebuild has to run before those
 * reads so the requests read back reflect it, and every query goes through the shared Conexao
 * instance.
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
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Bug", "S2955:Generic parameters not constrained to reference types should not be compared to \"null\"", Justification = "<Pendente>")]
    public partial class CheckinOficinaMetodosModulo : BaseModulo
	{
        /// <summary>
        /// Returns true only when the QUANTIDADE column of the given table reports precision 7 and
        /// scale 2. The optional transaction is passed to the query so the check can run inside the
        /// caller's transaction. The table name is bound as given, so on Oracle it must match the
        /// case stored in the catalog.
        /// </summary>
        public bool VerificaCampoAtualizado(string tabela, IDbTransaction transaction = null)
        {
            var SQL = "";
            VerificaCampoAtualizadoModel VerificaCampoAtualizado;
            // Any value other than "ORACLE" is treated as a database exposing INFORMATION_SCHEMA.
            // Both branches read the same two aliases, so one model serves both catalogs.
            if (Conexao.BancoDados() == "ORACLE")
            {
                SQL = @"
                            SELECT DATA_PRECISION Precisao, DATA_SCALE Escala
                              FROM USER_TAB_COLUMNS 
                             WHERE TABLE_NAME = :Tabela
                               AND COLUMN_NAME = 'QUANTIDADE'
                            ";
                VerificaCampoAtualizado = base.DbContext.Obter<VerificaCampoAtualizadoModel>(SQL, new { Tabela = tabela }, transaction);
            }
            else
            {
                SQL = @"
                            SELECT NUMERIC_PRECISION Precisao, NUMERIC_SCALE Escala
                              FROM INFORMATION_SCHEMA.COLUMNS
                             WHERE TABLE_NAME = :Tabela
                               AND COLUMN_NAME = 'QUANTIDADE'
                            ";
                VerificaCampoAtualizado = base.DbContext.Obter<VerificaCampoAtualizadoModel>(SQL, new { Tabela = tabela }, transaction);
            }
            // Example: a column declared NUMBER(7,2) yields Precisao 7 and Escala 2, so the result
            // is true; NUMBER(9,3) yields false.
            return VerificaCampoAtualizado.Precisao == 7 && VerificaCampoAtualizado.Escala == 2;
        }

        /// <summary>
        /// Builds the view in up to three stages. It resolves the agenda code, optionally rebuilds
        /// the requests from the workshop tables, then reads the check-in and its children by
        /// empresa, revenda and check-in number. It always returns a response object, never null.
        /// </summary>
        public RespostaCarregarCheckinVWModel CarregarCheckinVW(ParametrosCarregarCheckinModel parametros)
        {
            var mobCheckinModulo = new MobCheckinModulo();
            // This is the class of the same name in MelveLin.Oficina.CheckinOficina, not this
            // class. It is fully qualified because both share the name, and it performs all the
            // deletes, inserts and item reads below.
            var servicosModulo = new MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo();
            RespostaCarregarCheckinVWModel retorno = new();
            string SQL;

            // A blank or "0" agenda code is replaced by the Contato of the mobile check-in when
            // one exists. The value is written back into parametros, so every later call that
            // receives parametros, and the caller, sees the resolved code.
            if (string.IsNullOrWhiteSpace(parametros.CodigoAgenda) || parametros.CodigoAgenda == "0")
            {
                var checkin = mobCheckinModulo.GetMobCheckin(parametros.Empresa, parametros.Revenda, parametros.CodigoCheckin);
                if (checkin is not null)
                {
                    parametros.CodigoAgenda = checkin.Contato is not null ? checkin.Contato.ToString() : parametros.CodigoAgenda;
                }
            }
            // Checked again after the lookup, because the check-in may have no contact and the
            // code can still be blank or "0". int.Parse requires the code to be numeric here.
            if (!string.IsNullOrWhiteSpace(parametros.CodigoAgenda) && parametros.CodigoAgenda != "0")
            {
                var VeiImportado = mobCheckinModulo.GetVeiculoImportadoCheckin(parametros.Empresa, parametros.Revenda, parametros.CodigoCheckin, int.Parse(parametros.CodigoAgenda));
                // The rebuild runs only for a contact whose vehicle is not imported ("N"), that is
                // still open ("S") and that has no vehicle set. In every other case the existing
                // check-in requests are left untouched.
                if (VeiImportado.Importado == "N" && VeiImportado.Aberto == "S" && string.IsNullOrWhiteSpace(VeiImportado.Veiculo))
                {
                    // Combines requested parts, tagged 'PCA', with requested services, tagged
                    // 'SRV', for the contact. The left joins keep a request that has no parts or
                    // no services as a row without item columns. Ordering by NroSolicitacao keeps
                    // the rows of one request together, which the grouping loop below depends on.
                    SQL = $@"
                                select SOL.NRO_SOLICITACAO NroSolicitacao, 
                                       SOL.DES_SOLICITACAO DesSolicitacao, 
                                       SOL.TIPO_SERVICO TipoServico, 
                                       'PCA' Tipo, 
                                       OPS.NRO_LANCAMENTO NroLancamento, 
                                       OPS.ITEM_ESTOQUE Codigo, 
                                       OPS.QUANTIDADE Quantidade, 
                                       OPS.VAL_UNITARIO ValUnitario, 
                                       SOL.ID_VWB_COR_SERVICO IdVwbCorServico 
                                  from OFI_SOLICITACAO SOL 
                                  left join OFI_PECA_SOLICITADA OPS 
                                  on (OPS.EMPRESA = SOL.EMPRESA 
                                   and OPS.REVENDA = SOL.REVENDA 
                                   and OPS.CONTATO = SOL.CONTATO 
                                   and OPS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO) 
                                 where SOL.EMPRESA = {parametros.Empresa}
                                   and SOL.REVENDA = {parametros.Revenda}
                                   and SOL.CONTATO = {parametros.CodigoAgenda}
                                 union 
                                select SOL.NRO_SOLICITACAO NroSolicitacao, 
                                       SOL.DES_SOLICITACAO DesSolicitacao, 
                                       SOL.TIPO_SERVICO TipoServico, 
                                       'SRV' Tipo, 
                                       OSS.NRO_LANCAMENTO NroLancamento, 
                                       OSS.SERVICO Codigo, 
                                       OSS.QUANTIDADE Quantidade, 
                                       OSS.VAL_UNITARIO ValUnitario, 
                                       SOL.ID_VWB_COR_SERVICO IdVwbCorServico 
                                  from OFI_SOLICITACAO SOL 
                                  left join OFI_SERVICO_SOLICITADO OSS 
                                  on (OSS.EMPRESA = SOL.EMPRESA 
                                   and OSS.REVENDA = SOL.REVENDA 
                                   and OSS.CONTATO = SOL.CONTATO 
                                   and OSS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO) 
                                 where SOL.EMPRESA = {parametros.Empresa}
                                   and SOL.REVENDA = {parametros.Revenda}
                                   and SOL.CONTATO = {parametros.CodigoAgenda}
                                 order by NroSolicitacao 
                                ";
                    var Servicos = Conexao.GetInstance().ObterLista<QServicosVWModel>(SQL, false);
                    if (Servicos is not null)
                    {
                        if (Servicos.Count > 0)
                        {
                            // Existing requests are removed only once rows were found, so a
                            // contact with no requests keeps the check-in's current data.
                            servicosModulo.ExcluiSolicitacao(parametros);
                            // Sequencia renumbers the requests 1, 2, 3… in the order they appear.
                            // Example: rows for requests 10, 10 and 12 create request 1 for 10,
                            // attach both rows' items to 1, then create request 2 for 12.
                            // NroSolicitacao starts at 0, so the first row opens a request unless
                            // its own number is 0.
                            int NroSolicitacao = 0, Sequencia = 0;
                            foreach (var servico in Servicos)
                            {
                                if (NroSolicitacao != servico.NroSolicitacao)
                                {
                                    Sequencia++;
                                    servicosModulo.IncluiSolicitacao(parametros, Sequencia, servico.DesSolicitacao, servico.TipoServico, servico.NroSolicitacao, true, servico.IdVwbCorServico, "N");
                                }
                                NroSolicitacao = servico.NroSolicitacao;
                                // Only rows carrying a launch number add a part or service. A row
                                // without one has still opened its request above.
                                if (servico.NroLancamento != "")
                                {
                                    // Only "PCA" rows become parts; every other tag is added as a
                                    // service.
                                    if (servico.Tipo == "PCA")
                                    {
                                        servicosModulo.IncluiPeca(parametros, servico.Codigo, servico.NroLancamento, Sequencia, servico.Quantidade, servico.ValUnitario);
                                    }
                                    else
                                    {
                                        servicosModulo.IncluiServico(parametros, servico.Codigo, servico.NroLancamento, Sequencia, servico.Quantidade, servico.ValUnitario);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Header query. The inner join to FAT_VENDEDOR drops a check-in whose seller is not
            // found, which leads to the empty model in the else branch. The left joins to
            // attendance and model leave DBChassi and the model and year columns null when there
            // is no attendance.
            SQL = $@"
                        select MC.NRO_CHECKIN       AS CodigoCheckin, 
                               MC.ID_TIPO_VEICULO   AS CodigoTipoVeiculo, 
                               MC.PLACA             AS PlacaVeiculo, 
                               MC.PROPRIETARIO      AS Proprietario, 
                               MC.VENDEDOR          AS CodigoConsultor, 
                               FV.NOME              AS NomeConsultor, 
                               MC.NIVEL_COMBUSTIVEL AS NivelCombustivel, 
                               MC.DTA_CHECKIN       AS DataHora, 
                               MC.OBSERVACAO        AS Observacao, 
                               MC.KILOMETRAGEM      AS Quilometragem, 
                               MC.COR_PRISMA        AS CorPrisma, 
                               MC.NRO_PRISMA        AS NumeroPrisma, 
                               MOD.DES_MODELO, 
                               MC.CLIENTE DBCliente, 
                               AT.CHASSI DBChassi, 
                               AT.ANO_FABRICACAO, 
                               AT.ANO_MODELO 
                          from MOB_CHECKIN MC 
                          join FAT_VENDEDOR FV 
                            on (FV.EMPRESA = MC.EMPRESA AND FV.REVENDA = MC.REVENDA AND 
                               FV.VENDEDOR = MC.VENDEDOR) 
                          left join OFI_ATENDIMENTO AT 
                            on (MC.EMPRESA = AT.EMPRESA and MC.REVENDA = AT.REVENDA and 
                               MC.CONTATO = AT.CONTATO) 
                          left join VEI_MODELO MOD 
                            on (MOD.EMPRESA = AT.EMPRESA and MOD.MODELO = AT.MODELO) 
                         where MC.EMPRESA = {parametros.Empresa}
                           and MC.REVENDA = {parametros.Revenda}
                           and MC.NRO_CHECKIN = {parametros.CodigoCheckin}
                        ";
            retorno.Checkin = Conexao.GetInstance().Obter<CheckinVWModel>(SQL, ignorarColunasAusentes: true);
            if (retorno.Checkin is not null)
            {
                // Null text fields become empty strings, so the view carries no nulls in them.
                // DtaInicio and DtaTermino are not selected, so they keep only what the model
                // holds by default.
                retorno.Checkin.Observacao = retorno.Checkin.Observacao ?? "";
                retorno.Checkin.DtaInicio = retorno.Checkin.DtaInicio ?? "";
                retorno.Checkin.DtaTermino = retorno.Checkin.DtaTermino ?? "";
                // This is the agenda code as possibly resolved at the top of the method, not
                // necessarily the one the caller sent.
                retorno.Checkin.CodigoAgenda = parametros.CodigoAgenda;
                retorno.Checkin.Cliente = new FatClienteModulo().GetCliente(retorno.Checkin.DBCliente);
                // The vehicle is loaded only when the attendance supplied a chassis; otherwise
                // VeiculoCliente keeps the model's default.
                if (!string.IsNullOrWhiteSpace(retorno.Checkin.DBChassi))
                {
                    retorno.Checkin.VeiculoCliente = servicosModulo.AlimentaVeiculo(parametros.Empresa, retorno.Checkin.DBChassi, "");
                }

                // One row per request. ValorTotal adds up VAL_UNITARIO * QUANTIDADE over the
                // request's parts and services, with COALESCE making a missing side count as 0.
                // Example: parts 2 × 10.00 plus a service 1 × 50.00 give 70.00. IMPORTADO comes
                // from the check-in itself and defaults to 'N'.
                SQL = $@"
                            SELECT MS.NRO_SOLICITACAO AS CodigoSolicitacao, 
                                   MS.NRO_SOLICITACAO_ORIGEM AS CodigoSolicitacaoOrigem, 
                                   MS.EXCLUIDO, 
                                   MS.TIPO_SERVICO AS CodigoTipoServico, 
                                   MS.ID_VWB_COR_SERVICO AS TipoClassificacao, 
                                   MS.DESCRICAO AS DescricaoSolicitacao, 
                                   MS.TIPO_PROSPECT, 
                                   MS.DIAS_PROSPECT, 
                                   (COALESCE(SUM((SELECT SUM(VAL_UNITARIO * QUANTIDADE) 
                                          FROM MOB_CHECKIN_PECA_SOLICITADA 
                                         WHERE EMPRESA = MS.EMPRESA 
                                           AND REVENDA = MS.REVENDA 
                                           AND NRO_CHECKIN = MS.NRO_CHECKIN 
                                           AND NRO_SOLICITACAO = MS.NRO_SOLICITACAO)),0) + 
                                   COALESCE(SUM((SELECT SUM(VAL_UNITARIO * QUANTIDADE) 
                                          FROM MOB_CHECKIN_SERVICO_SOLICITADO 
                                         WHERE EMPRESA = MS.EMPRESA 
                                           AND REVENDA = MS.REVENDA 
                                           AND NRO_CHECKIN = MS.NRO_CHECKIN 
                                           AND NRO_SOLICITACAO = MS.NRO_SOLICITACAO)),0))  AS ValorTotal, 
                                   COALESCE(MCK.IMPORTADO,'N') IMPORTADO 
                              FROM MOB_CHECKIN_SOLICITACAO MS, MOB_CHECKIN MCK 
                             WHERE MS.EMPRESA = MCK.EMPRESA 
                               AND MS.REVENDA = MCK.REVENDA 
                               AND MS.NRO_CHECKIN = MCK.NRO_CHECKIN 
                               AND MS.EMPRESA = {parametros.Empresa}
                               AND MS.REVENDA = {parametros.Revenda}
                               AND MS.NRO_CHECKIN = {parametros.CodigoCheckin}
                             GROUP BY MS.NRO_SOLICITACAO, MS.NRO_SOLICITACAO_ORIGEM, MS.EXCLUIDO, MS.TIPO_SERVICO, MS.ID_VWB_COR_SERVICO, MS.DESCRICAO, MS.TIPO_PROSPECT, MS.DIAS_PROSPECT, MCK.IMPORTADO 
                             ORDER BY CodigoSolicitacao
                            ";
                retorno.Checkin.Solicitacoes = Conexao.GetInstance().ObterLista<SolicitacoesVWModel>(SQL, ignorarColunasAusentes: true);

                if (retorno.Checkin.Solicitacoes is not null)
                {
                    if (retorno.Checkin.Solicitacoes.Count > 0)
                    {
                        foreach (var solicitacao in retorno.Checkin.Solicitacoes)
                        {
                            // A request stays editable unless its check-in is marked imported "S";
                            // it is flagged deleted only when EXCLUIDO is "S".
                            solicitacao.Editavel = !solicitacao.IMPORTADO.Equals("S");
                            solicitacao.Excluida = solicitacao.EXCLUIDO.Equals("S");
                            solicitacao.ValorTotal = solicitacao.ValorTotal.TrimEnd('0');
                            solicitacao.DataExclusao = solicitacao.DataExclusao ?? "";
                            solicitacao.DescricaoExclusao = solicitacao.DescricaoExclusao ?? "";
                            solicitacao.ProspectNroCheckin = solicitacao.ProspectNroCheckin ?? "";
                            solicitacao.ProspectNroSolicitacao = solicitacao.ProspectNroSolicitacao ?? "";
                            solicitacao.Status = solicitacao.Status ?? "";

                            // Items are read per request through the other module, using the
                            // request's own code in this check-in.
                            solicitacao.Itens = servicosModulo.ObterItensSolicitacoesVW(parametros.Empresa, parametros.Revenda, parametros.CodigoCheckin, solicitacao.CodigoSolicitacao);

                            foreach (var item in solicitacao.Itens)
                            {
                                item.CodigoPacote = item.CodigoPacote ?? "";
                                // The numeric text is reparsed with the current culture and
                                // written with "G29", which drops trailing zeros: "12.500" becomes
                                // "12.5". Text that does not parse is kept unchanged.
                                item.ValorUnitario = decimal.TryParse(item.ValorUnitario, out decimal ValorUnitario) ? ValorUnitario.ToString("G29") : item.ValorUnitario;
                                item.TotalItem = decimal.TryParse(item.TotalItem, out decimal TotalItem) ? TotalItem.ToString("G29") : item.TotalItem;
                                item.QuantidadeItem = decimal.TryParse(item.QuantidadeItem, out decimal QuantidadeItem) ? QuantidadeItem.ToString("G29") : item.QuantidadeItem;
                            }
                        }
                    }
                }

                // Checklist answers joined to the checklist definition. Only active definitions of
                // the same brand are kept, plus the condition MontaCondicaoMarca builds for the
                // bandeira on alias A. Ordering by category and item fixes the order of the groups
                // and items below.
                SQL = $@"
                        select A.ID_ITEMCHECK CodigoItemChecklist,
                               A.ITEM_OK ,
                               A.REPARAR REPARAR_DB,
                               A.CODIGO_PROBLEMA IdOpcaoNOK,
                               B.ID_CATEGORIA 
                          from MOB_CHECKIN_ITEM_CHECKLIST_VW A, 
                               VWB_MOB_ITEMCHECK B 
                         where A.ID_ITEMCHECK = B.ID 
                           and A.EMPRESA = {parametros.Empresa}
                           and A.REVENDA = {parametros.Revenda}
                           and A.NRO_CHECKIN = {parametros.CodigoCheckin}
                           and B.ATIVO = 'S'
                           and A.MARCA = B.MARCA
                           and {FuncoesGeraisUtils.MontaCondicaoMarca(parametros.Bandeira, "A")}
                         order by B.ID_CATEGORIA, A.ID_ITEMCHECK 
                        ";
                var result = Conexao.GetInstance().ObterLista<CodigoItemChecklistApolloVWModel>(SQL, ignorarColunasAusentes: true);

                if (result != null)
                {
                    if (result.Count > 0)
                    {
                        // GroupBy keeps keys in first-appearance order and items in source order,
                        // so categories and items follow the SQL ordering.
                        var listsCategoria = result.GroupBy(l => l.ID_CATEGORIA).Select(grp => grp.ToList()).ToList();

                        foreach (var itensCategoria in listsCategoria)
                        {
                            foreach (var itensCheck in itensCategoria)
                            {
                                // One evidence query per checklist item, filtered by its item
                                // code, so the number of round trips grows with the number of
                                // answered items.
                                SQL = $@"
                                select ME.NRO_EVIDENCIA AS SequenciaEvidencia, 
                                       ME.OBSERVACAO AS Observacao, 
                                       ME.ID_PARTE_VEICULO AS CodigoParteVeiculo, 
                                       ME.ID_FOTO AS IdFoto 
                                  from MOB_CHECKIN_EVIDENCIA ME
                                 where ME.EMPRESA = {parametros.Empresa}
                                   and ME.REVENDA = {parametros.Revenda}
                                   and ME.NRO_CHECKIN = {parametros.CodigoCheckin}
                                   and ME.ID_ITEMCHECK = {itensCheck.CodigoItemChecklist}
                                 order by 1
                                ";
                                itensCheck.Evidencias = Conexao.GetInstance().ObterLista<EvidenciaVWModel>(SQL);
                            }

                            // Each group is non-empty by construction, so First() always finds the
                            // category code.
                            ItensChecklistCategoriaVWModel cat = new()
                            {
                                CodigoCategoria = itensCategoria.First().ID_CATEGORIA
                            };
                            cat.Itens.AddRange(itensCategoria);
                            retorno.Checkin.ItensChecklistCategoria.Add(cat);
                        }
                    }
                }

                // Evidences with no checklist item belong to the check-in as a whole and go into
                // the top-level list.
                SQL = $@"
                        select ME.NRO_EVIDENCIA AS SequenciaEvidencia,
                               ME.OBSERVACAO AS Observacao,
                               ME.ID_PARTE_VEICULO AS CodigoParteVeiculo,
                               ME.ID_FOTO AS IdFoto
                          from MOB_CHECKIN_EVIDENCIA ME
                         where ME.EMPRESA = {parametros.Empresa}
                           and ME.REVENDA = {parametros.Revenda}
                           and ME.NRO_CHECKIN = {parametros.CodigoCheckin}
                           and ME.ID_ITEMCHECK is null 
                         order by 1
                        ";
                retorno.Checkin.Evidencias = Conexao.GetInstance().ObterLista<EvidenciaVWModel>(SQL);
            }
            else
            {
                // When the header query finds nothing, an empty model is returned instead of null.
                // Any rebuild done above has still been applied.
                retorno.Checkin = new CheckinVWModel();
            }
            return retorno;
        }
    }
}
