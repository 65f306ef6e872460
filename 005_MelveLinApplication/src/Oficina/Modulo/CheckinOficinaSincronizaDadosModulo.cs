/*
 * Replays one mobile check-in, read from the MOB_CHECKIN_* tables, onto a contact's workshop
 * requests, service lines and part lines. SincronizaDados loads the contact's current rows and the
 * check-in's requests, parts and services, and keeps the check-in parts and services in instance
 * fields so IncluiSolicitacao can reach them. A check-in request not marked deleted updates the
 * request it points to, matching lines by launch number, or is created new. A request marked
 * deleted cancels its origin request or is created already cancelled. New request, service and
 * part numbers come from counters that are read and then advanced, and contact lines not kept by a
 * match are deleted at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;

namespace MelveLin.Application.Oficina.Modulo;

/// <summary>
/// Each instance works on one check-in at a time, because SincronizaDados leaves that check-in's
/// parts and services in instance fields for the private helpers.
/// </summary>
public class CheckinOficinaSincronizaDadosModulo : BaseModulo
{
    /// <summary>
    /// Helper modules built in the constructor over the same DbContext, so their reads and writes
    /// share this module's context.
    /// </summary>
    private OfiSolicitacaoModulo ofiSolicitacaoModulo;
    private OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo;
    private OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo;
    private CacContatoModulo cacContatoModulo;
    
    public CheckinOficinaSincronizaDadosModulo() : this(null){}
    
    /// <summary>
    /// Check-in parts and services for the check-in being synchronised. SincronizaDados overwrites
    /// them on each call, and IncluiSolicitacao filters them by check-in request number, so they
    /// must be loaded before any request is created.
    /// </summary>
    List<PecasSolicitadasEstoqueModel> pecasEstoque = new();
    List<MobServicoMaoDeObraModel> servicosMaoDeObra = new();

    public CheckinOficinaSincronizaDadosModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
        ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
        ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
        ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
        cacContatoModulo = new CacContatoModulo(DbContext);
    }

    /// <summary>
    /// The three -1 defaults mean no user and no prospection. With either prospection value at -1,
    /// GetDtaAgendada returns null and no repair-pending contact is created. The transaction is
    /// handed down to the module calls so the whole replay can run in one unit.
    /// </summary>
    public void SincronizaDados(int empresa, int revenda, long contato, int nroCheckin, int codigoUsuario = -1, int tipoProspeccao = -1, int diasProspeccao = -1, IDbTransaction transaction = null)
    {
        // The contact's current lines and requests, read with both filters null. SincronizaDados
        // removes matched lines from these lists, and whatever is left is deleted at the end.
        List<OfiServicoSolicitadoModel> servicos = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorContato(empresa, revenda, contato, null, null, transaction);
        List<OfiPecaSolicitadaModel> pecas = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(empresa, revenda, contato, null, null, transaction);
        List<OfiSolicitacaoResultModel> solicitacoes = ofiSolicitacaoModulo.ObterListaOfiSolicitacao(empresa, revenda, contato, transaction);

        // Check-in side: requests joined with their service type, plus parts and labour services
        // keyed by check-in request number.
        List<SolicitacoesTipoServicoModel> solicitacoesTipoServico = obterSolicitacoesTipoServico(empresa, revenda, nroCheckin, transaction);
        pecasEstoque = obterPecasEstoque(empresa, revenda, nroCheckin, transaction);
        servicosMaoDeObra = obterServicoMaoDeObra(empresa, revenda, nroCheckin, transaction);

        // The brand decides between deleting everything first (the four codes below) and deleting
        // only unmatched lines at the end.
        string marca = new GerRevendaModulo().ObterMarca(empresa, revenda);
        // Request number as text for the item being processed. It is set before any line of that
        // item is written and is parsed back to int when needed.
        string novoNroSolicitacao = "";
        // For these brand codes the contact's existing service lines, parts lines and requests are
        // all deleted before the check-in is replayed. Any exception from that deletion is passed
        // on to the caller.
        if(marca == "HYD" || marca == "HYU" || marca == "HYUN" || marca == "HMB") {
            ApagaServicos(servicos, transaction);
            ApagaPecas(pecas, transaction);
            ApagaSolicitacoes(solicitacoes, transaction);
            // Emptying the list means no check-in item can find its origin request. Every item
            // then goes through IncluiSolicitacao, including deleted ones, because the Any test
            // further down fails.
            solicitacoes.Clear();
        }

        // Excluido holds a character code: 'N' is 78 and 'S' is 83. ToList takes a snapshot before
        // the loop starts writing.
        foreach(SolicitacoesTipoServicoModel item in solicitacoesTipoServico.Where(s => s.Excluido == Convert.ToInt32('N')).ToList())
        {
            // An origin number that matches a request still loaded for the contact means that
            // request is updated in place. An origin with no match, or no origin at all, creates a
            // new request.
            if( item.NroSolicitacaoOrigem != null ){
                OfiSolicitacaoResultModel itemSolicitacao = solicitacoes.Where(s => s.NroSolicitacao == (int) item.NroSolicitacaoOrigem)
                                                                        .FirstOrDefault();
                if( itemSolicitacao != null ){
                    // From here on, lines of this item are written to the origin request's number.
                    novoNroSolicitacao = $"{(int) itemSolicitacao.NroSolicitacao}";
                    itemSolicitacao.TipoServico = "S"; //Tipo de Serviço
                    // The check-in's description replaces the stored one on the existing request.
                    ofiSolicitacaoModulo.AtualizaDescricaoOfiSolicitacao(empresa, revenda, contato, (int) item.NroSolicitacaoOrigem, item.Descricao, transaction);
                    // These are the lines of the matched request, from both the contact and the
                    // check-in. If the check-in has neither services nor parts for it, the block
                    // below is skipped. The contact's lines for this request then stay in servicos
                    // and pecas, and the final cleanup deletes them unless the brand is one of the
                    // four codes.
                    List<OfiPecaSolicitadaModel> pecasFiltradas = pecas.Where(p => p.NroSolicitacao == (int) itemSolicitacao.NroSolicitacao)
                                                                       .ToList();
                    List<OfiServicoSolicitadoModel> servicosFiltrados = servicos.Where(s => s.NroSolicitacao == (int) itemSolicitacao.NroSolicitacao)
                                                                       .ToList();
                    List<PecasSolicitadasEstoqueModel> pecasFiltradasEstoque = pecasEstoque.Where(p => p.NroSolicitacao == (int) itemSolicitacao.NroSolicitacao)
                                                                       .ToList();
                    List<MobServicoMaoDeObraModel> servicosFiltradosMaoDeObra = servicosMaoDeObra.Where(s => s.NroSolicitacao == (int) itemSolicitacao.NroSolicitacao)
                                                                       .ToList();

                    //Servico
                    if( (servicosFiltradosMaoDeObra != null && servicosFiltradosMaoDeObra.Count > 0) || pecasFiltradasEstoque.Count > 0)
                    {
                        foreach( MobServicoMaoDeObraModel itemFiltrado in servicosFiltradosMaoDeObra )
                        {
                            // A check-in service with a launch number is matched against the
                            // contact's line with the same number in this request.
                            if( itemFiltrado.NroLancamento != null ){
                                OfiServicoSolicitadoModel itemServico = servicosFiltrados.Where(f => f.NroLancamento == (int) itemFiltrado.NroLancamento).FirstOrDefault();
                                if( itemServico != null ){
                                    // The quantity is written even when the check-in marks the
                                    // line deleted.
                                    ofiServicoSolicitadoModulo.AtualizaQuantidadeOfiServicoSolicitado(empresa, revenda, contato, itemServico.NroSolicitacao, itemServico.NroLancamento, itemFiltrado.Quantidade, transaction);
                                    // A deleted line is recorded in the exclusion table under its
                                    // existing launch number. It is not removed from the lists, so
                                    // the final ApagaServicos deletes it.
                                    if( itemFiltrado.Excluida ){
                                        new OfiServicoSolicitadoExclModulo(DbContext).Insere(empresa, revenda, contato, Convert.ToInt32(novoNroSolicitacao), itemServico.NroLancamento, transaction);
                                    }else{
                                        // Removing the kept line from both lists keeps it out of
                                        // the final deletion.
                                        servicosFiltrados.Remove(itemServico);
                                        servicos.Remove(itemServico);
                                    }
                                }else{
                                    // The launch number is not found on the contact, so the line
                                    // is added with a fresh number taken from the request's
                                    // counter.
                                    IncluiServico(empresa, revenda, contato, novoNroSolicitacao, itemFiltrado, itemFiltrado.Excluida, transaction);
                                }
                            }else{
                                // A service with no launch number is always a new line.
                                IncluiServico(empresa, revenda, contato, novoNroSolicitacao, itemFiltrado, itemFiltrado.Excluida, transaction);
                            }
                        }

                        //Pecas
                        foreach( PecasSolicitadasEstoqueModel itemFiltrado in pecasFiltradasEstoque )
                        {
                            // Parts follow the same rules as services: update the quantity on a
                            // match, log deleted ones to the exclusion table, and spare kept ones
                            // from deletion.
                            if( itemFiltrado.NroLancamento != null ){
                                OfiPecaSolicitadaModel itemPeca = pecasFiltradas.Where(f => f.NroLancamento == (int) itemFiltrado.NroLancamento).FirstOrDefault();
                                if( itemPeca != null ){
                                    ofiPecaSolicitadaModulo.AtualizaQuantidadeOfiPecaSolicitada(empresa, revenda, contato, itemPeca.NroSolicitacao, itemPeca.NroLancamento, itemFiltrado.Quantidade, transaction);
                                    if( itemFiltrado.Excluida ){
                                        new OfiPecaSolicitadaExclModulo(DbContext).Insere(empresa, revenda, contato, Convert.ToInt32(novoNroSolicitacao), itemPeca.NroLancamento, transaction);
                                    }else{
                                        pecasFiltradas.Remove(itemPeca);
                                        pecas.Remove(itemPeca);
                                    }
                                }else{
                                    IncluiPeca(empresa, revenda, contato, novoNroSolicitacao, itemFiltrado, itemFiltrado.Excluida, transaction);
                                }
                            }else{
                                IncluiPeca(empresa, revenda, contato, novoNroSolicitacao, itemFiltrado, itemFiltrado.Excluida, transaction);
                            }
                        }
                    }
                }else{
                    // The origin number points to a request not loaded for the contact, so a new
                    // request is created with its own number.
                    IncluiSolicitacao(empresa, revenda, contato, codigoUsuario, tipoProspeccao, diasProspeccao, item, transaction);
                }
            }else{
                IncluiSolicitacao(empresa, revenda, contato, codigoUsuario, tipoProspeccao, diasProspeccao, item, transaction);
            }
        }

        // Check-in requests marked deleted ('S', 83).
        foreach(SolicitacoesTipoServicoModel item in solicitacoesTipoServico.Where(s => s.Excluido == Convert.ToInt32('S')).ToList())
        {
            // Only a positive origin number of a request still on the contact counts as an existing
            // request to cancel. Anything else becomes a new request created already cancelled
            // (situation 8) by IncluiSolicitacao.
            if( item.NroSolicitacaoOrigem != null && item.NroSolicitacaoOrigem > 0 && solicitacoes.Any(s => s.NroSolicitacao == (int) item.NroSolicitacaoOrigem) ){
                // The exclusion motive travels as text, or as null when absent.
                ofiSolicitacaoModulo.CancelaOfiSolicitacao(empresa, revenda, contato, (int) item.NroSolicitacaoOrigem, item.IdMotivoExclusao == null ? null : item.IdMotivoExclusao.ToString(),transaction);
                DateTime? dtaAgendada = null;
                // A repair-pending contact can be scheduled only when the request carries
                // IdVwbCorServico, a date comes out of GetDtaAgendada, and the contact did not
                // originate from an alert or campaign.
                if( item.IdVwbCorServico != null )
                {
                    bool originadoAlertaOuCampanha = cacContatoModulo.GetContatoOriginadoAlertaOuCampanha(empresa, revenda, contato, transaction);
                    dtaAgendada = GetDtaAgendada(tipoProspeccao, diasProspeccao);

                    if(dtaAgendada != null && !originadoAlertaOuCampanha)
                    {
                        cacContatoModulo.NovoContatoReparoPend(new CacContatoReparoPendenteParametros {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            NroSolicitacao = (int) item.NroSolicitacaoOrigem,
                            DataContato = dtaAgendada.Value,
                            CodigoUsuario = codigoUsuario,
                            GravaProvidenciaItensExcluidos = false
                        }, transaction);
                    }
                }
                // Check-in lines are keyed by the check-in request number, not by the origin
                // number.
                List<PecasSolicitadasEstoqueModel> pecasFiltradasEstoque = pecasEstoque.Where(p => p.NroSolicitacao == item.NroSolicitacao)
                                                                                        .ToList();
                List<MobServicoMaoDeObraModel> servicosFiltradosMaoDeObra = servicosMaoDeObra.Where(s => s.NroSolicitacao == item.NroSolicitacao)
                                                                                             .ToList();
                // The lines are attached to the cancelled origin request.
                novoNroSolicitacao = ((int) item.NroSolicitacaoOrigem).ToString();

                if( servicosFiltradosMaoDeObra != null && servicosFiltradosMaoDeObra.Count > 0 ){
                    foreach( MobServicoMaoDeObraModel itemFiltrado in servicosFiltradosMaoDeObra ){
                        // Inside this loop item.Excluido is always 'S', so the flag is true and
                        // every line goes to the exclusion tables with a new launch number.
                        IncluiServico(empresa, revenda, contato, novoNroSolicitacao, itemFiltrado, item.Excluido == Convert.ToInt32('S'), transaction);
                    }
                }

                if( pecasFiltradasEstoque != null && pecasFiltradasEstoque.Count > 0 ){
                    foreach( PecasSolicitadasEstoqueModel itemFiltrado in pecasFiltradasEstoque ){
                        IncluiPeca(empresa, revenda, contato, novoNroSolicitacao, itemFiltrado, item.Excluido == Convert.ToInt32('S'), transaction);
                    }
                }
            }else{
                IncluiSolicitacao(empresa, revenda, contato, codigoUsuario, tipoProspeccao, diasProspeccao, item, transaction);
            }
        }

        // For the other brands, only leftover lines are deleted: contact lines with no check-in
        // match, or matched but marked deleted. Requests themselves are kept.
        if(marca != "HYD" && marca != "HYU" && marca != "HYUN" && marca != "HMB") {
            ApagaServicos(servicos, transaction);
            ApagaPecas(pecas, transaction);
        }
    }

    /// <summary>
    /// The inner join with OFI_TIPO_SERVICO on company, store and type drops check-in requests
    /// whose type has no row there. Only int values are placed into the text.
    /// </summary>
    private List<SolicitacoesTipoServicoModel> obterSolicitacoesTipoServico(int empresa, int revenda, int nroCheckin, IDbTransaction transaction = null)
    {
        string sql = $@"
                            select A.NRO_SOLICITACAO NroSolicitacao,
                                   A.DESCRICAO Descricao,
                                   A.TIPO_SERVICO TipoServico,
                                   A.NRO_SOLICITACAO_ORIGEM NroSolicitacaoOrigem,
                                   A.ID_VWB_COR_SERVICO IdVwbCorServico,
                                   A.EXCLUIDO Excluido,
                                   A.ID_MOTIVO_EXCLUSAO IdMotivoExclusao,
                                   B.TIPO_SERVICO_OS TipoServicoOs 
                            from MOB_CHECKIN_SOLICITACAO A, OFI_TIPO_SERVICO B 
                           where A.EMPRESA = B.EMPRESA 
                             and A.REVENDA = B.REVENDA 
                             and A.TIPO_SERVICO = B.TIPO_SERVICO 
                             and A.EMPRESA = {empresa}
                             and A.REVENDA = {revenda}
                             and A.NRO_CHECKIN = {nroCheckin}
                            ";
        return DbContext.ObterLista<SolicitacoesTipoServicoModel>(sql, null, transaction);
    }
    
    /// <summary>
    /// Parts are joined to PEC_ITEM_ESTOQUE on company and item only, which supplies
    /// ItemEstoquePub. The check-in's EXCLUIDO column is mapped to ExcluidaBD.
    /// </summary>
    private List<PecasSolicitadasEstoqueModel> obterPecasEstoque(int empresa, int revenda, int nroCheckin, IDbTransaction transaction = null)
    {
        string sql = $@"
                            select A.NRO_LANCAMENTO NroLancamento,
                                   A.QUANTIDADE Quantidade,
                                   A.NRO_SOLICITACAO NroSolicitacao,
                                   A.VAL_UNITARIO ValUnitario,
                                   A.ITEM_ESTOQUE ItemEstoque,
                                   B.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                   A.EXCLUIDO ExcluidaBD
                              from MOB_CHECKIN_PECA_SOLICITADA A, 
                                   PEC_ITEM_ESTOQUE B 
                             where A.EMPRESA = B.EMPRESA 
                               and A.ITEM_ESTOQUE = B.ITEM_ESTOQUE 
                               and A.EMPRESA = {empresa}
                               and A.REVENDA = {revenda}
                               and A.NRO_CHECKIN = {nroCheckin}
                            ";
        return DbContext.ObterLista<PecasSolicitadasEstoqueModel>(sql, null, transaction);
    }
    
    /// <summary>
    /// Services are joined through OFI_SERVICO to OFI_MAODEOBRA to pick up the labour code and
    /// short description that IncluiServico stores.
    /// </summary>
    private List<MobServicoMaoDeObraModel> obterServicoMaoDeObra(int empresa, int revenda, int nroCheckin, IDbTransaction transaction = null)
    {
        string sql = $@"
                            select A.NRO_SOLICITACAO NroSolicitacao,
                            A.SERVICO Servico,
                            A.QUANTIDADE Quantidade,
                            A.VAL_UNITARIO ValUnitario,
                            A.NRO_LANCAMENTO NroLancamento,
                            C.DES_RESUMIDA DesResumida, 
                            C.MAODEOBRA MaoDeObra,
                            A.EXCLUIDO ExcluidaBD
                              from MOB_CHECKIN_SERVICO_SOLICITADO A, 
                                   OFI_SERVICO B, 
                                   OFI_MAODEOBRA C 
                             where A.EMPRESA = B.EMPRESA 
                               and A.SERVICO = B.SERVICO 
                               and B.EMPRESA = C.EMPRESA 
                               and B.MAODEOBRA = C.MAODEOBRA 
                               and A.EMPRESA = {empresa}
                               and A.REVENDA = {revenda}
                               and A.NRO_CHECKIN = {nroCheckin}
                            ";
        return DbContext.ObterLista<MobServicoMaoDeObraModel>(sql, null, transaction);
    }

    /// <summary>
    /// Gives the service a launch number by reading the request's PROXIMO_SERVICO and then
    /// advancing it. Two services added to the same request in a row therefore get consecutive
    /// numbers, for example 1 and then 2 on a new request. isExcl chooses between the active table
    /// and the exclusion table.
    /// </summary>
    private void IncluiServico(int empresa, int revenda, long contato, string nroSolicitacao, MobServicoMaoDeObraModel item, bool isExcl = false, IDbTransaction transaction = null)
    {
        var sql = $@"
                              select PROXIMO_SERVICO Codigo
                                from OFI_SOLICITACAO 
                               where EMPRESA = {empresa}
                                 and REVENDA = {revenda}
                                 and CONTATO = {contato}
                                 and NRO_SOLICITACAO = {nroSolicitacao}
                            ";
        // int.Parse throws when the request row is missing or its counter is not numeric.
        int novoNroServico = int.Parse(DbContext.Obter<TipoGenericoModel>(sql, null, transaction).Codigo);

        // The counter is advanced before the insert, so the next call reads a new number even if
        // this one writes to the exclusion table.
        ofiSolicitacaoModulo.AtualizaProximoServicooOfiSolicitacao(empresa, revenda, contato, Int32.Parse(nroSolicitacao), transaction);

        // Labour codes are left-padded with zeros to 14 characters, so "123" becomes
        // "00000000000123". Longer codes are kept as they are, and a null code fails on Length.
        if( item.MaoDeObra.Length < 14 ){
            item.MaoDeObra = item.MaoDeObra.PadLeft(14, '0');
        }
        // An active line is inserted with situation 1 and no discount, not scheduled.
        if(!isExcl){
            ofiServicoSolicitadoModulo.InsereOfiServicoSolicitado(new OfiServicoSolicitadoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                NroSolicitacao = Int32.Parse(nroSolicitacao),
                NroLancamento = novoNroServico,
                Situacao = 1,
                Servico = item.Servico,
                Quantidade = item.Quantidade,
                ValUnitario = item.ValUnitario,
                ValDesconto = 0,
                PerDesconto = 0,
                ValAjustado = 0,
                TipoDesconto = 'N',
                Agendado = 'N',
                Descricao = item.DesResumida,
                MaodeobraPaf = item.MaoDeObra
            }, transaction);
        }else{
            // An excluded line goes to OFI_SERVICO_SOLICITADO_EXCL. Quantity and unit price are
            // bound as parameters, and single quotes in the description are doubled so it stays
            // one string literal.
            sql = $@"
                             insert into OFI_SERVICO_SOLICITADO_EXCL 
                               (EMPRESA, 
                                REVENDA, 
                                CONTATO, 
                                NRO_SOLICITACAO, 
                                NRO_LANCAMENTO, 
                                SERVICO, 
                                QUANTIDADE, 
                                VAL_UNITARIO, 
                                VAL_DESCONTO, 
                                PER_DESCONTO, 
                                DESCRICAO) 
                             values 
                             ({empresa}, 
                             {revenda}, 
                             {contato}, 
                             {nroSolicitacao}, 
                             {novoNroServico}, 
                             {item.Servico}, 
                             :Quantidade, 
                             :ValUnitario, 
                             0, 
                             0, 
                             '{item.DesResumida?.Replace("'", "''")}')
                            ";
            DbContext.Execute(sql, new { item.Quantidade, item.ValUnitario }, transaction);
        }
    }

    /// <summary>
    /// Part counterpart of IncluiServico: it takes a launch number from the request's part counter
    /// and writes either an active part line or an exclusion row.
    /// </summary>
    private void IncluiPeca(int empresa, int revenda, long contato, string nroSolicitacao, PecasSolicitadasEstoqueModel item, bool isExcl = false, IDbTransaction transaction = null)
    {
        var sql = $@"
                              select BRIRAZO_PECA Codigo
                                from OFI_SOLICITACAO 
                               where EMPRESA = {empresa}
                                 and REVENDA = {revenda}
                                 and CONTATO = {contato}
                                 and NRO_SOLICITACAO = {nroSolicitacao}
                            ";
        // The same read-then-advance rule applies as for services, using the BRIRAZO_PECA counter.
        int novoNroPeca = int.Parse(DbContext.Obter<TipoGenericoModel>(sql, null, transaction).Codigo);

        // The counter is advanced before either insert, just as for services.
        ofiSolicitacaoModulo.AtualizaBrirazoPecaoOfiSolicitacao(empresa, revenda, contato, Int32.Parse(nroSolicitacao), transaction);

        // Public item codes are zero-padded to 14 characters the same way labour codes are.
        if( item.ItemEstoquePub.Length < 14 ){
            item.ItemEstoquePub = item.ItemEstoquePub.PadLeft(14, '0');
        }
        // The create method takes a DbTransaction, so the IDbTransaction is cast. A null passes
        // through, while another implementation throws InvalidCastException.
        if(!isExcl){
            ofiPecaSolicitadaModulo.CriaRegistroOfiPecaSolicitada(new OfiPecaSolicitadaModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                NroSolicitacao = Int32.Parse(nroSolicitacao),
                NroLancamento = novoNroPeca,
                Situacao = 1,
                ItemEstoque = item.ItemEstoque,
                Quantidade = (decimal)item.Quantidade,
                ValUnitario = (decimal)item.ValUnitario,
                ValDesconto = 0,
                PerDesconto = 0,
                ValAjustado = 0,
                TipoDesconto = "N",
                ItemEstoquePubPaf = item.ItemEstoquePub
            }, (System.Data.Common.DbTransaction)transaction);
        }else{
            // Exclusion rows for parts carry no description column.
            sql = $@"
                             insert into OFI_PECA_SOLICITADA_EXCL 
                               (EMPRESA, 
                                REVENDA, 
                                CONTATO, 
                                NRO_SOLICITACAO, 
                                NRO_LANCAMENTO, 
                                ITEM_ESTOQUE, 
                                QUANTIDADE, 
                                VAL_UNITARIO, 
                                VAL_DESCONTO, 
                                PER_DESCONTO) 
                             values 
                             ({empresa}, 
                             {revenda}, 
                             {contato}, 
                             {nroSolicitacao}, 
                             {novoNroPeca}, 
                             {item.ItemEstoque}, 
                             :Quantidade, 
                             :ValUnitario, 
                             0, 
                             0)
                            ";
            DbContext.Execute(sql, new { item.Quantidade, item.ValUnitario }, transaction);
        }
    }

    /// <summary>
    /// Creates a request numbered from the contact's BRIRAZO_SOLICITACAO counter on OFI_ATENDIMENTO
    /// and then adds the check-in's services and parts to it. For a deleted item, or an item with
    /// any deleted line, it may also cancel the request and schedule a repair-pending contact.
    /// </summary>
    private void IncluiSolicitacao(int empresa, int revenda, long contato, int codigoUsuario, int tipoProspeccao, int diasProspeccao, SolicitacoesTipoServicoModel item, IDbTransaction transaction = null)
    {
        var sql = $@"
                              select BRIRAZO_SOLICITACAO Codigo
                                from OFI_ATENDIMENTO 
                               where EMPRESA = {empresa}
                                 and REVENDA = {revenda}
                                 and CONTATO = {contato}
                            ";
        // The counter is read through Conexao.GetInstance() rather than DbContext, and the
        // transaction argument is not passed to it.
        int novoNroSolicitacao = int.Parse(Conexao.GetInstance().Obter<TipoGenericoModel>(sql, true).Codigo);

        // Advancing the counter right after the read gives the next new request a different
        // number.
        new OfiAtendimentoModulo(DbContext).AtualizaBrirazoSolicitacao(empresa, revenda, contato, transaction);

        // Situation 8 for a deleted check-in request, 1 otherwise.
        var situacao = item.Excluido == Convert.ToInt32('S') ? 8 : 1;
        int? idMotivoExcl = null;
        int? idVwbCorServico = null;
        DateTime? dtaAgendada = null;

        // Only a positive motive is kept; zero or a negative value is stored as null.
        if( item.IdMotivoExclusao != null && item.IdMotivoExclusao > 0 )
        {
            idMotivoExcl = item.IdMotivoExclusao;
        }

        if( item.IdVwbCorServico != null )
        {
            idVwbCorServico = item.IdVwbCorServico;
        }

        // Both line counters start at 1, so the first service and the first part added below each
        // get launch number 1.
        ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(new OfiSolicitacaoModel
        {
            Empresa = empresa,
            Revenda = revenda,
            Contato = contato,
            NroSolicitacao = novoNroSolicitacao,
            DesSolicitacao = item.Descricao,
            Situacao = situacao,
            TipoServicoOs = Convert.ToChar(item.TipoServicoOs),
            TipoServico = item.TipoServico,
            BrirazoPeca = 1,
            ProximoServico = 1,
            IdVwbCorServico = idVwbCorServico,
            MotivoCancelamento = idMotivoExcl,
            DtaInclusao = DateTime.Now
        }, transaction);
        
        // Set when any check-in line of this request is marked deleted. It later moves a request
        // that is not itself deleted to situation 8 and is passed on to the repair-pending
        // contact.
        bool gravaProvidenciaItensExcluidos = false;
        List<PecasSolicitadasEstoqueModel> pecasFiltradasEstoque = pecasEstoque.Where(p => p.NroSolicitacao == item.NroSolicitacao)
                                                                                .ToList();
        List<MobServicoMaoDeObraModel> servicosFiltradosMaoDeObra = servicosMaoDeObra.Where(s => s.NroSolicitacao == item.NroSolicitacao)
                                                                                     .ToList();
        
        if( servicosFiltradosMaoDeObra != null && servicosFiltradosMaoDeObra.Count > 0){
            foreach(MobServicoMaoDeObraModel itemServ in servicosFiltradosMaoDeObra){
                if(itemServ.Excluida){
                    gravaProvidenciaItensExcluidos = true;
                }
                // A line goes to the exclusion table when either the request or the line itself is
                // deleted.
                IncluiServico(empresa, revenda, contato, novoNroSolicitacao.ToString(), itemServ, item.Excluido == Convert.ToInt32('S') || itemServ.Excluida, transaction);
            }
        }

        if( pecasFiltradasEstoque != null && pecasFiltradasEstoque.Count > 0)
        {
            foreach(PecasSolicitadasEstoqueModel itemPeca in pecasFiltradasEstoque){
                if( itemPeca.Excluida )
                {
                    gravaProvidenciaItensExcluidos = true;
                }

                IncluiPeca(empresa, revenda, contato, novoNroSolicitacao.ToString(), itemPeca, item.Excluido == Convert.ToInt32('S') || itemPeca.Excluida, transaction);
            }
        }

        if(item.IdVwbCorServico != null)
        {
            // Example: an active request with one deleted part still ends in situation 8 here,
            // because gravaProvidenciaItensExcluidos is true.
            if( item.Excluido == Convert.ToInt32('S') || gravaProvidenciaItensExcluidos ){
                bool originadoAlertaOuCampanha = cacContatoModulo.GetContatoOriginadoAlertaOuCampanha(empresa, revenda, contato, transaction);
                dtaAgendada = GetDtaAgendada(tipoProspeccao, diasProspeccao);

                // Rewrites the new request as cancelled, with the scheduled date as its probable
                // date. StatusReparoPend is 'P' only for contacts that came from an alert or
                // campaign.
                ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(new OfiSolicitacaoModel {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    NroSolicitacao = novoNroSolicitacao,
                    NroOrcamento = null,
                    Situacao = 8, //Seta a solicitacao para nao apresentar no prospectador
                    DtaExclusao = DateTime.Now,
                    DtaProvavel = dtaAgendada,
                    MotivoCancelamento = idMotivoExcl,
                    StatusReparoPend = originadoAlertaOuCampanha ? 'P' : (char?)null
                }, transaction);

                // The separate repair-pending contact is created only for contacts that did not
                // come from an alert or campaign, and only when a date exists.
                if(dtaAgendada != null && !originadoAlertaOuCampanha)
                {
                    cacContatoModulo.NovoContatoReparoPend(new CacContatoReparoPendenteParametros {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contato,
                        NroSolicitacao = novoNroSolicitacao,
                        DataContato = dtaAgendada.Value,
                        CodigoUsuario = codigoUsuario,
                        GravaProvidenciaItensExcluidos = gravaProvidenciaItensExcluidos
                    }, transaction);
                }
            }
        }
    }

    /// <summary>
    /// Each line's entry in OfiProgramacaoOficinaModulo is removed first, then the line itself,
    /// both keyed by the line's company, store, contact, request and launch number.
    /// </summary>
    private void ApagaServicos(List<OfiServicoSolicitadoModel> servicos, IDbTransaction transaction = null)
    {
        var ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
        foreach (var item in servicos)
        {
            ofiProgramacaoOficinaModulo.ExcluirOfiProgramacaoOficina(item.Empresa, item.Revenda, item.Contato, item.NroLancamento, item.NroSolicitacao, transaction);
            ofiServicoSolicitadoModulo.DeletaOfiServicoSolicitado(item, transaction);
        }
    }

    private void ApagaPecas(List<OfiPecaSolicitadaModel> pecas, IDbTransaction transaction = null)
    {
        foreach (var item in pecas)
        {
            ofiPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(item, transaction);
        }
    }

    /// <summary>
    /// Deletes each request and then calls the attendance counter update once with the number
    /// deleted, using the first item's company, store and contact. An empty list skips that call.
    /// </summary>
    private void ApagaSolicitacoes(List<OfiSolicitacaoResultModel> solicitacoes, IDbTransaction transaction = null)
    {
        foreach (var item in solicitacoes)
        {
            ofiSolicitacaoModulo.ExcluiOfiSolicitacao(item, transaction);
        }

        if (solicitacoes.Count > 0)
        {
            var itemSolicitacao = solicitacoes[0];
            new OfiAtendimentoModulo(DbContext).AtualizaBrirazoSolicitacao(itemSolicitacao.Empresa, itemSolicitacao.Revenda, itemSolicitacao.Contato, solicitacoes.Count, transaction);
        }
    }

    /// <summary>
    /// Scheduled date for prospection. Type 0 counts in days, 1 in weeks and 2 in months, so type 1
    /// with 2 gives now plus 14 days. A -1 in either argument, or any other type, gives null.
    /// </summary>
    private DateTime? GetDtaAgendada(int tipoProspeccao, int diasProspeccao)
    {
        if(tipoProspeccao > -1 && diasProspeccao > -1)
        {
            switch (tipoProspeccao)
            {
                case 0:
                    return DateTime.Now.AddDays(diasProspeccao);
                case 1:
                    return DateTime.Now.AddDays(diasProspeccao * 7);
                case 2:
                    return DateTime.Now.AddMonths(diasProspeccao);
            }
        }

        return null;
    }
}
