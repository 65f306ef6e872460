/*
 * Brings the parts and labour of a pending repair from an earlier workshop contact into a new
 * contact. IncluirSolicitacaoVWP250 picks the earlier contact's requests that still have unused
 * rejected rows and recreates each one in the new contact under the same number. It then advances
 * the attendance's request counter and calls IncluirPecaVWP250 and IncluirServicoVWP250 with a
 * request object that carries both contacts. Those two read the matching rejected rows and pass
 * each one to IncluiPeca or IncluiServico, which check budget, permission, order and department
 * rules, insert the item through the attendance module, and then mark the source row used. Most
 * database calls pass along the optional transaction, so a BeltaroException with code 412 leaves
 * the partial work for the caller's transaction to undo.
 */
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using System.Data;
using System.Data.Common;
using System.Linq;


namespace MelveLin.Oficina.Modulo
{
    public partial class OfiSolicitacaoModulo : BaseModulo, IOfiSolicitacaoModulo
    {
        /// <summary>
        /// Brings the pending repair of an earlier contact into the new contact: each request of the
        /// pending contact that still has unused rejected parts or labour is created again in the new
        /// contact under the same request number (the part and labour flows match their rows by that
        /// number), and its parts and labour are added through IncluirPecaVWP250 and
        /// IncluirServicoVWP250. Returns the number of the last request brought in, or null when there
        /// was none.
        /// </summary>
        public long? IncluirSolicitacaoVWP250(int empresa, int revenda, long contato, long contatoReparoPendente, string chassi = "", IAtendimentoOficinaModulo moduloAtendimento = null, IDbTransaction transaction = null, ICacProvidenciaModulo moduloProvidencia = null, ICacContatoModulo moduloCacContato = null)
        {
            // The new contact's attendance supplies the user, department and plate for every
            // request object built below. Its BrirazoSolicitacao counter is also advanced in
            // memory as each request is created, so later iterations compare against the updated
            // value.
            var atendimento = ofiAtendimentoModulo.ObterAtendimento(empresa, revenda, contato, transaction);

            if (atendimento == null)
            {
                throw new BeltaroException("Atendimento não cadastrado", null, 412);
            }

            // Brand data is read only so that UtilizaLeadsNok can decide whether the situation-8
            // filter is added. It receives the first character of TipoMarca, or null when
            // TipoMarca is null or empty; for example, "AB" passes 'A'.
            var dadosMarcaRevenda = new GerRevendaModulo(DbContext).ObterDadosMarca(empresa, revenda, transaction);

            var utilizaLeadNok = new GerProjetosModulo(DbContext).UtilizaLeadsNok(empresa, revenda, atendimento.Usuario,
                dadosMarcaRevenda.Marca, !string.IsNullOrEmpty(dadosMarcaRevenda.TipoMarca) ? dadosMarcaRevenda.TipoMarca[0] : (char?)null);

            // The same filters as the part and labour flows: chassis when given, situation 8 with
            // the project flag on, and only requests whose rejected rows are not used yet.
            var sql = @"SELECT OSO.EMPRESA Empresa,
                               OSO.REVENDA Revenda,
                               OSO.CONTATO Contato,
                               OSO.NRO_SOLICITACAO NroSolicitacao,
                               OSO.DES_SOLICITACAO DesSolicitacao,
                               OSO.TIPO_SERVICO_OS TipoServicoOs,
                               OSO.TIPO_SERVICO TipoServico,
                               OSO.PROBLEMA Problema,
                               OSO.BRIRAZO_PECA BrirazoPeca,
                               OSO.PROXIMO_SERVICO ProximoServico,
                               OSO.DES_DIAGNOSTICO DesDiagnostico,
                               OSO.POLITICA_PRECO_PECA PoliticaPrecoPeca,
                               OSO.CATEGORIA_SERVICO CategoriaServico,
                               OSO.SECAO_OFICINA SecaoOficina
                          from OFI_SOLICITACAO OSO
                         inner join OFI_ATENDIMENTO OA on
                               (OA.EMPRESA = OSO.EMPRESA
                           and OA.REVENDA = OSO.REVENDA
                           and OA.CONTATO = OSO.CONTATO)
                         where OSO.EMPRESA = :empresa
                           and OSO.REVENDA = :revenda
                           and OSO.CONTATO = :contatoReparoPendente ";

            // chassi defaults to "", and in that case no chassis condition is added. The parameter
            // object below still carries :chassi in every case, whether the SQL uses it or not.
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += @" and OA.CHASSI = :chassi ";
            }

            if (utilizaLeadNok)
            {
                sql += @" and OSO.SITUACAO = 8 ";
            }

            // A request qualifies when either its rejected parts or its rejected labour has a row
            // whose UTILIZADO is 'N' or null. Sorting by request number means the value returned
            // at the end is the highest number brought in.
            sql += @" and (exists (select 1 from OFI_PECA_SOLICITADA_EXCL OPS
                                    where OPS.EMPRESA = OSO.EMPRESA
                                      and OPS.REVENDA = OSO.REVENDA
                                      and OPS.CONTATO = OSO.CONTATO
                                      and OPS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                                      and coalesce(OPS.UTILIZADO, 'N') = 'N')
                        or exists (select 1 from OFI_SERVICO_SOLICITADO_EXCL OSS
                                    where OSS.EMPRESA = OSO.EMPRESA
                                      and OSS.REVENDA = OSO.REVENDA
                                      and OSS.CONTATO = OSO.CONTATO
                                      and OSS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                                      and coalesce(OSS.UTILIZADO, 'N') = 'N'))
                      order by OSO.NRO_SOLICITACAO";

            // The anonymous object's property names match the bind names :empresa, :revenda,
            // :contatoReparoPendente and :chassi used in the query.
            var pendentes = DbContext.ObterLista<OfiSolicitacaoModel>(sql, new { empresa, revenda, contatoReparoPendente, chassi }, transaction);

            // Stays null when the query finds no qualifying request, and that null is what the
            // method returns.
            long? nroSolicitacaoIncluida = null;

            foreach (var pendente in pendentes)
            {
                // The new request copies the pending request's descriptive and pricing fields but
                // starts at situation 1 with the current time. Keeping the pending number lets the
                // part and labour flows pair the source rows with this request.
                var solicitacao = new OfiSolicitacaoModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    NroSolicitacao = pendente.NroSolicitacao,
                    DesSolicitacao = pendente.DesSolicitacao,
                    Situacao = 1,
                    TipoServicoOs = pendente.TipoServicoOs,
                    TipoServico = pendente.TipoServico,
                    Problema = pendente.Problema,
                    BrirazoPeca = pendente.BrirazoPeca,
                    ProximoServico = pendente.ProximoServico,
                    DesDiagnostico = pendente.DesDiagnostico,
                    PoliticaPrecoPeca = pendente.PoliticaPrecoPeca,
                    CategoriaServico = pendente.CategoriaServico,
                    SecaoOficina = pendente.SecaoOficina,
                    DtaInclusao = DateTime.Now
                };

                // The request row is written before its parts and labour, because IncluiPeca and
                // IncluiServico read it back through ObterOfiSolicitacao and throw when it is
                // missing.
                CriaRegistroOfiSolicitacao(solicitacao, transaction, atendimento);

                // The request number was kept, so the attendance's next-request counter must pass it.
                if (atendimento.BrirazoSolicitacao <= solicitacao.NroSolicitacao)
                {
                    // Example: counter 3 and kept number 5 set the counter to 6, both in memory
                    // and in the database. A later pending number 4 then leaves it at 6, because 6
                    // is greater than 4.
                    atendimento.BrirazoSolicitacao = solicitacao.NroSolicitacao + 1;
                    ofiAtendimentoModulo.AtualizaBrirazoSolicitacao(empresa, revenda, contato, solicitacao.NroSolicitacao + 1, transaction);
                }

                // Contato and NroSolicitacao address the new request, while ContatoReparoPendente
                // and NroSolicitacaoPendente address the source rows. Here both numbers are equal.
                // A null chassi becomes "".
                var request = new IncluirPecaServicoRequest
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Usuario = atendimento.Usuario,
                    Contato = contato,
                    Departamento = atendimento.Departamento,
                    NroSolicitacao = solicitacao.NroSolicitacao,
                    ContatoReparoPendente = contatoReparoPendente,
                    NroSolicitacaoPendente = pendente.NroSolicitacao,
                    Placa = atendimento.Placa,
                    Chassi = chassi ?? ""
                };

                // Parts are handled before labour. Each flow marks its source rows used, so
                // running this again over the same pending contact finds those rows excluded by
                // the UTILIZADO filter in the query above.
                IncluirPecaVWP250(request, transaction, moduloAtendimento);
                IncluirServicoVWP250(request, transaction, moduloAtendimento, moduloProvidencia, moduloCacContato);

                // Overwritten on each pass; because of the ORDER BY, the last value is the highest
                // request number.
                nroSolicitacaoIncluida = solicitacao.NroSolicitacao;
            }

            return nroSolicitacaoIncluida;
        }

        /// <summary>
        /// Reads the unused rejected part rows of one pending request. It inserts each row into the
        /// new contact through IncluiPeca and then flags it used with UpdatePecaVWP250. The lead
        /// flag is computed again here so that the situation filter matches the one applied when
        /// the request was chosen.
        /// </summary>
        public void IncluirPecaVWP250(IncluirPecaServicoRequest request, IDbTransaction transaction = null, IAtendimentoOficinaModulo moduloAtendimento = null)
        {
            var pecaSolicitadaExclOficinaModulo = new OfiPecaSolicitadaExclModulo(DbContext);

            var gerProjetosModulo = new GerProjetosModulo(DbContext);

            var gerRevendaModulo = new GerRevendaModulo(DbContext);
            var dadosMarcaRevenda = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda, transaction);

            var funcEmpOutput = request.Usuario;

            var utilizaLeadNok = gerProjetosModulo.UtilizaLeadsNok(request.Empresa, request.Revenda, funcEmpOutput,
                dadosMarcaRevenda.Marca, !string.IsNullOrEmpty(dadosMarcaRevenda.TipoMarca) ? dadosMarcaRevenda.TipoMarca[0] : (char?)null);

            var sql = @"SELECT PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.ITEM_ESTOQUE ItemEstoque,
                                OPS.VAL_UNITARIO ValUnitario,
                                OPS.QUANTIDADE Quantidade,
                                OPS.EMPRESA Empresa,
                                OPS.REVENDA Revenda,
                                OPS.CONTATO Contato,
                                OPS.NRO_SOLICITACAO NroSolicitacao,
                                OPS.NRO_LANCAMENTO NroLancamento
                           from OFI_SOLICITACAO OSO ";

            // The attendance join is added only when a chassis is given, because OA is referenced
            // only by the chassis condition below. Both pieces test the same value, so the alias
            // exists whenever it is used.
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                sql += @" inner join OFI_ATENDIMENTO OA on 
                          (OA.EMPRESA = OSO.EMPRESA
                          and OA.REVENDA = OSO.REVENDA
                          and OA.CONTATO = OSO.CONTATO) ";
            }

            // The join to PEC_ITEM_ESTOQUE supplies the public stock code. Because it is an inner
            // join, a rejected row whose item has no stock record is not returned.
            sql += @" inner join OFI_PECA_SOLICITADA_EXCL OPS on
                       (OPS.EMPRESA = OSO.EMPRESA
                       and OPS.REVENDA = OSO.REVENDA
                       and OPS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                       and OPS.CONTATO = OSO.CONTATO) 
                       inner join PEC_ITEM_ESTOQUE PIE on
                       (PIE.EMPRESA = OPS.EMPRESA
                       and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE) 
                       where OSO.EMPRESA = :empresa
                         and OSO.REVENDA = :revenda ";

            if (!string.IsNullOrEmpty(request.Chassi))
            {
                sql += @" and OA.CHASSI = :chassi ";
            }

            if (utilizaLeadNok)
            {
                sql += @" and OSO.SITUACAO = 8 ";
            }

            // The contact and request number always come from the pending side of the request.
            // Only rows still marked 'N', or with a null flag, are returned.
            sql += @" and OSO.CONTATO = :contatoReparoPendente
                       and OSO.NRO_SOLICITACAO = :nroSolicitacaoPendente
                       and coalesce(OPS.UTILIZADO, 'N') = 'N'";

            // Property names here supply the binds :empresa, :revenda, :chassi,
            // :contatoReparoPendente and :nroSolicitacaoPendente.
            var resultado = DbContext.ObterLista<InserePecaVw>(sql, new
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Chassi = request.Chassi,
                ContatoReparoPendente = request.ContatoReparoPendente,
                NroSolicitacaoPendente = request.NroSolicitacaoPendente
            }, transaction);

            foreach (var item in resultado)
            {
                // Rows come from the pending request NroSolicitacaoPendente, and a row is handled
                // only when its number equals the new request's number. IncluirSolicitacaoVWP250
                // sets both to the same value, so every row passes there; a caller giving
                // different numbers gets no insertions.
                if (item.NroSolicitacao == request.NroSolicitacao)
                {
                    // The insert comes before the mark, so when IncluiPeca throws, the row is not
                    // flagged used by this loop.
                    IncluiPeca(request, item, moduloAtendimento, transaction);

                    pecaSolicitadaExclOficinaModulo.UpdatePecaVWP250(item.Empresa,
                                                                     item.Revenda,
                                                                     item.Contato,
                                                                     item.NroSolicitacao,
                                                                     item.NroLancamento,
                                                                     transaction);
                }
            }
        }

        /// <summary>
        /// Validates the target request and its attendance, then inserts one part. The order is:
        /// budget block by service type, budget permission, no open service order, department type
        /// "O", the insert, then a check after the insert that deletes and throws, and finally the
        /// agenda update.
        /// </summary>
        public void IncluiPeca(IncluirPecaServicoRequest request, InserePecaVw item, IAtendimentoOficinaModulo moduloAtendimento, IDbTransaction transaction = null)
        {
            var gerRevendaModulo = new GerRevendaModulo(DbContext);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            var funcoesGerais = new FuncoesGerais(DbContext);
            var ofiParametroModulo = new OfiParametroModulo(DbContext);
            var ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
            var funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(DbContext);
            var ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            // Holds the new contact's attendance as read here. It is not re-read after
            // AlteraDepartamento below.
            var ofiAtendimento = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, request.Contato, transaction);
            var dadosMarcaRevenda = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda, transaction);
            var ofiParametro = ofiParametroModulo.ObterRegistroOfiParametro(request.Empresa, request.Revenda, transaction);
            // Reads the target request in the new contact, not the pending request the row came
            // from.
            var ofiSolicitacao = ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

            if (ofiSolicitacao == null)
            {
                throw new BeltaroException("Não há solicitações cadastradas.", null, 412);
            }

            // Each BloquearSemOrcamento flag equal to 83 blocks its own TipoServicoOs value (69,
            // 73, 71 or 82). For brand "SCA", the BloquearSemOrcamentoGar flag also covers type
            // 67. Only when one of these pairs matches is the budget's approval looked up.
            if ((ofiParametro.BloquearSemOrcamentoExt == 83 && ofiSolicitacao.TipoServicoOs == 69) ||
                (ofiParametro.BloquearSemOrcamentoInt == 83 && ofiSolicitacao.TipoServicoOs == 73) ||
                (ofiParametro.BloquearSemOrcamentoGar == 83 && ofiSolicitacao.TipoServicoOs == 71) ||
                (ofiParametro.BloquearSemOrcamentoRev == 83 && ofiSolicitacao.TipoServicoOs == 82) ||
                (dadosMarcaRevenda.Marca == "SCA" && ofiParametro.BloquearSemOrcamentoGar == 83 && ofiSolicitacao.TipoServicoOs == 67))
            {
                // With no budget number the block does not apply, even when a flag matched.
                if (ofiSolicitacao.NroOrcamento != null)
                {
                    var aprovado = new OfiOrcamentoModulo(DbContext).RetornaAprovadoOrcamento(request.Empresa, request.Revenda, ofiSolicitacao.Contato, ofiSolicitacao.NroOrcamento, transaction);

                    // An approval value of 83 stops the insert, and the message names the budget
                    // number to use instead.
                    if (aprovado == 83)
                    {
                        throw new BeltaroException(string.Format("Esta solicitação possui um orçamento aprovado.\r\nInclusões ou alterações de itens devem ser feitas através do orçamento [{0}].", ofiSolicitacao.NroOrcamento), null, 412);
                    }
                }
            }

            // For a request that already has a budget, the result of PermissaoFuncao for function
            // 97 decides: a true result throws.
            if (ofiSolicitacao.NroOrcamento != null)
            {
                if (funcoesGerais.PermissaoFuncao(request.Usuario, 97, transaction))
                {
                    throw new BeltaroException("Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função (97).", null, 412);
                }
            }

            // Any service order already recorded for the contact stops the insert, whatever
            // request it belongs to.
            if (ofiOrdemServicoModulo.ExisteRegistroContato(request.Empresa, request.Revenda, request.Contato, transaction))
            {
                throw new BeltaroException("Ordem de Serviço já aberta", null, 412);
            }

            // The request's part counter is read here, before the insert, and passed to
            // AtualizaPecaSolicitadaAgendaScania at the end.
            var brirazoPeca = ofiSolicitacao.BrirazoPeca;

            // The department is written to the attendance only when the request has one and the
            // attendance had none.
            if (request.Departamento != null)
            {
                if (ofiAtendimento.Departamento == null)
                {
                    ofiAtendimentoModulo.AlteraDepartamento(request.Empresa,
                                                                      request.Revenda,
                                                                      request.Contato,
                                                                      request.Departamento ?? 0);
                }
            }

            // The department comes from the service record read at the start of this method, or
            // from the request when the record had none, and null is passed as 0.
            var aux = funcoesGeraisOficinaModulo.BuscaTipoDepartamento(request.Empresa,
                                                                       request.Revenda,
                                                                       ofiAtendimento.Departamento ?? request.Departamento ?? 0);

            // Only department type "O" lets the insert proceed; any other result throws.
            if (aux != "O")
            {
                throw new BeltaroException("Ordem de Serviço possui serviços lançados, não é possível excluir", null, 412);
            }

            // The row keeps the source row's contact, request number and entry number. A null
            // quantity or unit price becomes 0, and no discount is applied (type "N", zero amount
            // and percentage).
            var pecaSolicitada = new OfiPecaSolicitadaInsereModel
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Contato = item.Contato,
                NroSolicitacao = item.NroSolicitacao,
                NroLancamento = item.NroLancamento,
                ItemEstoque = item.ItemEstoque,
                Quantidade = (decimal)(item.Quantidade ?? 0),
                ValUnitario = (decimal)(item.ValUnitario ?? 0),
                ValDesconto = 0,
                PerDesconto = 0,
                TipoDesconto = "N",
                Usuario = request.Usuario,
                Mecanico = null
            };

            // The IDbTransaction is cast to DbTransaction. A null transaction casts to null, while
            // an implementation that is not a DbTransaction throws InvalidCastException.
            moduloAtendimento.InserirPecaAtendimentoOfi(pecaSolicitada, (DbTransaction)transaction, false, 19);

            // Counts parts in situation 1 for the contact, but only when the target request is in
            // situation 6. The parts side is joined by contact alone, not by request number.
            var existePecaATEL = $@"Select count(OPS.ITEM_ESTOQUE) NRO_ITENS
                      from OFI_SOLICITACAO OSO, OFI_PECA_SOLICITADA OPS
                     where OSO.EMPRESA  = :Empresa
                       and OSO.REVENDA  = :Revenda
                       and OSO.CONTATO  = :Contato 
                       and OSO.NRO_SOLICITACAO = :NroSolicitacao
                       and OSO.SITUACAO = 6
                       and OPS.EMPRESA  = OSO.EMPRESA
                       and OPS.REVENDA  = OSO.REVENDA
                       and OPS.CONTATO  = OSO.CONTATO
                       and OPS.SITUACAO = 1 ";

            // This runs after the insert. A count above zero deletes through
            // DeletaPecaSolicitadaFechamentoOs and throws, so the part just inserted remains
            // unless the caller's transaction is rolled back.
            if (DbContext.ExecuteScalar<int>(existePecaATEL, new { Empresa = request.Empresa, Revenda = request.Revenda, Contato = request.Contato, NroSolicitacao = request.NroSolicitacao }, transaction) > 0)
            {
                ofiPecaSolicitadaModulo.DeletaPecaSolicitadaFechamentoOs(request.Empresa, request.Revenda, request.Contato, transaction);

                throw new BeltaroException("Ordem de Serviço já aberta. Lançamento deve ser realizado pela Manunteção da O.S.", null, 412);
            }

            // Reached only when no check threw. It uses the counter captured before the insert.
            ofiPecaSolicitadaModulo.AtualizaPecaSolicitadaAgendaScania(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, brirazoPeca, transaction);
        }

        /// <summary>
        /// Does for labour what IncluirPecaVWP250 does for parts. The query unions the pending
        /// request's unused rejected labour with labour rows from OFI_SERVICO_SOLICITADO for
        /// requests with the pending number. UNION drops rows that are identical in every selected
        /// column.
        /// </summary>
        public void IncluirServicoVWP250(IncluirPecaServicoRequest request, IDbTransaction transaction = null, IAtendimentoOficinaModulo moduloAtendimento = null, ICacProvidenciaModulo moduloProvidencia = null, ICacContatoModulo moduloCacContato = null)
        {
            var servicoSolicitadoExclModulo = new OfiServicoSolicitadoExclModulo(DbContext);

            var gerProjetosModulo = new GerProjetosModulo(DbContext);

            var gerRevendaModulo = new GerRevendaModulo(DbContext);
            // The lead flag is recomputed from the brand data so that both halves of the union
            // apply the same situation filter as the request query.
            var dadosMarcaRevenda = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);

            var funcEmpOutput = request.Usuario;

            var utilizaLeadNok = gerProjetosModulo.UtilizaLeadsNok(request.Empresa, request.Revenda, funcEmpOutput,
                                                                   dadosMarcaRevenda.Marca, !string.IsNullOrEmpty(dadosMarcaRevenda.TipoMarca) ? dadosMarcaRevenda.TipoMarca[0] : (char?)null);

            // The joins to OFI_SERVICO and OFI_MAODEOBRA supply the labour code and short
            // description that IncluiServico records. Because they are inner joins, services
            // without those rows are left out.
            var sql = @"SELECT OS.MAODEOBRA MaodeObra,
                                MO.DES_RESUMIDA DesResumida,
                                OSS.SERVICO Servico,
                                OSS.VAL_UNITARIO ValUnitario,
                                OSS.QUANTIDADE Quantidade,
                                OSS.EMPRESA Empresa,
                                OSS.REVENDA Revenda,
                                OSS.CONTATO Contato,
                                OSS.NRO_SOLICITACAO NroSolicitacao,
                                OSS.NRO_LANCAMENTO NroLancamento
                           from OFI_SOLICITACAO OSO
                          inner join OFI_ATENDIMENTO OA on
                                (OA.EMPRESA = OSO.EMPRESA
                            and OA.REVENDA = OSO.REVENDA
                            and OA.CONTATO = OSO.CONTATO)
                          inner join OFI_SERVICO_SOLICITADO_EXCL OSS on
                                (OSS.EMPRESA = OSO.EMPRESA
                            and OSS.REVENDA = OSO.REVENDA
                            and OSS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                            and OSS.CONTATO = OSO.CONTATO)
                          inner join OFI_SERVICO OS on
                                (OS.EMPRESA = OSS.EMPRESA
                            and OS.SERVICO = OSS.SERVICO)
                          inner join OFI_MAODEOBRA MO on
                                (MO.EMPRESA = OS.EMPRESA
                            and MO.MAODEOBRA = OS.MAODEOBRA)
                          where OSO.EMPRESA = :Empresa
                            and OSO.REVENDA = :Revenda ";

            // The attendance join is always present in this query, so the chassis condition can be
            // added freely. It is repeated further down because each half of the union needs its
            // own copy.
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                sql += @" and OA.CHASSI = :Chassi ";
            }

            if (utilizaLeadNok)
            {
                sql += @" and OSO.SITUACAO = 8 ";
            }

            // Only the first half is limited to the pending contact and to rows still marked 'N'
            // or null.
            sql += @" and OSO.CONTATO = :ContatoReparoPendente
                       and OSO.NRO_SOLICITACAO = :NroSolicitacaoPendente
                       and coalesce(OSS.UTILIZADO, 'N') = 'N'
                           union
                           SELECT OS.MAODEOBRA MaodeObra,
                                  MO.DES_RESUMIDA DesResumida,
                                  OSS.SERVICO Servico,
                                  OSS.VAL_UNITARIO ValUnitario,
                                  OSS.QUANTIDADE Quantidade,
                                  OSS.EMPRESA Empresa,
                                  OSS.REVENDA Revenda,
                                  OSS.CONTATO Contato,
                                  OSS.NRO_SOLICITACAO NroSolicitacao,
                                  OSS.NRO_LANCAMENTO NroLancamento
                             from OFI_SOLICITACAO OSO
                            inner join OFI_ATENDIMENTO OA on   
                                  (OA.EMPRESA = OSO.EMPRESA
                              and OA.REVENDA = OSO.REVENDA
                              and OA.CONTATO = OSO.CONTATO)
                            inner join OFI_SERVICO_SOLICITADO OSS on
                                  (OSS.EMPRESA = OSO.EMPRESA
                              and OSS.REVENDA = OSO.REVENDA
                              and OSS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                              and OSS.CONTATO = OSO.CONTATO)
                            inner join OFI_SERVICO OS on
                                  (OS.EMPRESA = OSS.EMPRESA
                              and OS.SERVICO = OSS.SERVICO)
                            inner join OFI_MAODEOBRA MO on
                                  (MO.EMPRESA = OS.EMPRESA
                              and MO.MAODEOBRA = OS.MAODEOBRA)
                            where OSO.EMPRESA = :Empresa
                              and OSO.REVENDA = :Revenda";

            if (!string.IsNullOrEmpty(request.Chassi))
            {
                sql += @" and OA.CHASSI = :Chassi ";
            }

            if (utilizaLeadNok)
            {
                sql += @" and OSO.SITUACAO = 8 ";
            }

            sql += @" and OSO.NRO_SOLICITACAO = :NroSolicitacaoPendente";

            // The request object itself is the parameter object here. Its Empresa, Revenda,
            // Chassi, ContatoReparoPendente and NroSolicitacaoPendente properties fill the binds
            // of the same names.
            var resultado = DbContext.ObterLista<RetornaSolicitacaoServicoVw>(sql, request, transaction);

            foreach (var item in resultado)
            {
                // This is the same number match as in the part flow; called from
                // IncluirSolicitacaoVWP250, every returned row passes.
                if (item.NroSolicitacao == request.NroSolicitacao)
                {
                    // Each row's own labour code is passed, with periodico false, so the periodic
                    // branch in IncluiServico is skipped. The row's quantity is passed, or 0 when
                    // it is null.
                    IncluiServico(request,
                                  item,
                                  moduloAtendimento,
                                  moduloProvidencia,
                                  moduloCacContato, 
                                  item.MaodeObra, 
                                  false, 
                                  item.Quantidade ?? 0, 
                                  true, 
                                  transaction);

                    // The mark is written after the insert, so a row is flagged used only once
                    // IncluiServico has returned without throwing.
                    servicoSolicitadoExclModulo.UpdateServicoVWP250(item.Empresa,
                                                                    item.Revenda,
                                                                    item.Contato,
                                                                    item.NroSolicitacao,
                                                                    item.NroLancamento,
                                                                    transaction);
                }
            }
        }

        /// <summary>
        /// Validates the target request, then, when a labour code is given, may run the periodic
        /// steps and records the service unless a kit already covers that labour. The final agenda
        /// update runs whether or not a service was recorded.
        /// </summary>
        public void IncluiServico(IncluirPecaServicoRequest request, 
                                  RetornaSolicitacaoServicoVw item, 
                                  IAtendimentoOficinaModulo moduloAtendimento, 
                                  ICacProvidenciaModulo moduloProvidencia, 
                                  ICacContatoModulo moduloCacContato, 
                                  string maoDeObra, 
                                  bool periodico,
                                  double qtdHoras,
                                  bool aceitaQtdZerada,
                                  IDbTransaction transaction = null)
        {
            var gerRevendaModulo = new GerRevendaModulo(DbContext);
            var funcoesGerais = new FuncoesGerais(DbContext);
            var ofiParametroModulo = new OfiParametroModulo(DbContext);
            var ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
            var ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            var ofiRevisaoServicoModulo = new OfiRevisaoServicoModulo(DbContext);

            var dadosMarcaRevenda = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda, transaction);
            var ofiParametro = ofiParametroModulo.ObterRegistroOfiParametro(request.Empresa, request.Revenda, transaction);
            // The target request is cast to OfiSolicitacaoModel so that its Situacao and
            // ProximoServico can be read below.
            var ofiSolicitacao = (OfiSolicitacaoModel)ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

          
            if (ofiSolicitacao == null)
            {
                throw new BeltaroException("Não há solicitações cadastradas.", null, 412);
            }

            // Same rule as in IncluiPeca: for a request with a budget, a true result from
            // PermissaoFuncao for function 97 throws.
            if (ofiSolicitacao.NroOrcamento != null)
            {
                if (funcoesGerais.PermissaoFuncao(request.Usuario, 97, transaction))
                {
                    throw new BeltaroException("Usuário não possui permissão para incluir itens em uma solicitação já orçada. Função (97).", null, 412);
                }
            }

            // Situations above 4 reject the insert. Requests created by IncluirSolicitacaoVWP250
            // start at 1 and pass; a request at 6 would throw.
            if (ofiSolicitacao.Situacao > 4)
            {
                throw new BeltaroException("Solicitação fechada para requisição de peças e serviços", null, 412);
            }

            // Captured from the request as read at the start, and handed to the agenda update at
            // the end.
            var proximoServico = ofiSolicitacao.ProximoServico;

            // For brand "GM", the chassis must have exactly 17 characters. A null or empty chassis
            // counts as length 0 and throws.
            if (dadosMarcaRevenda.Marca == "GM" && (request.Chassi?.Length ?? 0) != 17)
            {
                throw new BeltaroException("Número do Chassi incorreto.", null, 412);
            }

            

            // An empty labour code skips both the periodic steps and the insert.
            if (!string.IsNullOrEmpty(maoDeObra))
            {
                var gravaServico = true;

                if (periodico)
                {
                    // The parameter's contact form is passed twice to NovaProvidencia.
                    var formContatoTipoCanal = ofiParametro.FormaContato;

                    // The note text joins the revision-type description with the plate and chassis
                    // suffix from MontaPlacaChassi. A null TipoRevisaoServico is looked up as 0.
                    moduloProvidencia.NovaProvidencia(request.Empresa, 
                                                      request.Revenda, 
                                                      request.Contato, 
                                                      request.Usuario, 
                                                      request.Usuario, 
                                                      formContatoTipoCanal, 
                                                      formContatoTipoCanal, 
                                                      "Serviço periódico (" + ofiRevisaoServicoModulo.BuscaDescricaoTipoRevisao(request.TipoRevisaoServico ?? 0, transaction) + ")incluído em agendamento." + MontaPlacaChassi(request.Placa, request.Chassi), 
                                                      null, 
                                                      -1, 
                                                      "S", 
                                                      "N", 
                                                      "R", 
                                                      "M", 
                                                      "N", 
                                                      "", 
                                                      null);

                    // The periodic sheet, the CRM contact's revision type and the attendance's
                    // scheduling type (set to 0) are updated in that order, each with a null
                    // revision type sent as 0.
                    ofiFichaPeriodicosModulo.AtualizarContatoFichaPeriodicos(request.Empresa, 
                                                                             request.Revenda, 
                                                                             request.Contato, 
                                                                             request.Chassi, 
                                                                             request.TipoRevisaoServico ?? 0, 
                                                                             transaction);

                    moduloCacContato.AtualizarTipoRevisaoServico(request.Empresa,
                                                                 request.Revenda,
                                                                 request.Contato,
                                                                 request.TipoRevisaoServico ?? 0,
                                                                 transaction);

                    ofiAtendimentoModulo.AlteraTipoAgendamento(request.Empresa, request.Revenda, request.Contato, 0, transaction);

                    // When the request names a kit, the service is written only if none of the
                    // kit's services uses this labour code. Example: one kit service with this
                    // labour gives a count of 1, so gravaServico is false; a count of 0 or null
                    // keeps it true.
                    if ((request.Kit ?? 0) != 0)
                    {
                        var sqlConsultaServicoKit = @"select count(*) 
                                  from PEC_KIT_SERVICO A, OFI_SERVICO B 
                                 where A.EMPRESA = B.EMPRESA 
                                   and A.SERVICO = B.SERVICO 
                                   and A.EMPRESA = :Empresakit
                                   and A.KIT = :Kit
                                   and B.MAODEOBRA = :maoDeObra ";

                        // The kit query binds Empresakit rather than Empresa, and it is run
                        // without the transaction.
                        var registroKit = DbContext.ExecuteScalar<int?>(sqlConsultaServicoKit, new { maoDeObra = maoDeObra, Kit = request.Kit, Empresakit = request.Empresakit });

                        gravaServico = (registroKit ?? 0) == 0;
                    }
                }

                if (gravaServico)
                {
                    // The service takes its keys, service, labour and description from the source
                    // row. A null quantity or unit price is recorded as 0.
                    var filtros = new ManutencaoAtendimentoServicosItem
                    {
                        Usuario = request.Usuario,
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        Contato = item.Contato,
                        NroSolicitacao = item.NroSolicitacao,
                        NroLancamento = item.NroLancamento,
                        Servico = item.Servico,
                        Quantidade = item.Quantidade ?? 0,
                        MaoDeObra = item.MaodeObra,
                        Descricao = item.DesResumida,
                        ValUnitario = item.ValUnitario ?? 0,
                        Mecanico = null
                    };

                    // Uses the same DbTransaction cast as the part insert, with the same
                    // InvalidCastException case for other transaction types.
                    moduloAtendimento.InserirServico(filtros, (DbTransaction)transaction);
                }
            }

            // Runs within the transaction, even when no service was recorded.
            ofiServicoSolicitadoModulo.AtualizaServicoSolicitadoAgendaScania(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, proximoServico, transaction);
        }

        /// <summary>
        /// Builds the suffix appended to the periodic note. Each part starts with a space and is
        /// added only when non-empty. For example, plate "P1" with an empty chassis gives " Placa:
        /// P1", and both empty give "".
        /// </summary>
        public string MontaPlacaChassi(string placa, string chassi)
        {
            string result = "";

            if (!string.IsNullOrEmpty(placa))
            {
                result += " Placa: " + placa;
            }
            if (!string.IsNullOrEmpty(chassi))
            {
                result += " Chassi: " + chassi;
            }

            return result;
        }
    }
}
