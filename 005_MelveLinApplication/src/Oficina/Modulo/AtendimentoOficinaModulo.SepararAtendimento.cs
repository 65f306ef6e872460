/*
 * Moves a chosen set of requests out of an existing workshop visit into a new visit with its own
 * contact. SepararAtendimento first checks, without writing anything, that the visit exists, that
 * it has no service order, that at least one request was sent and that none of those requests has
 * a budget. It then creates a contact, inserts a copy of the visit under it and, for each request,
 * creates a copy, moves its parts and services to the copy's key and deletes the original. All
 * writes share one DbTransaction, which the method opens, commits and rolls back itself only when
 * the caller passed none.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.CRM.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {

        /// <summary>
        /// Returns a success message carrying the new contact number, and raises every rule failure
        /// as a BeltaroException. When dbTransaction is supplied, the caller owns it: the method
        /// writes through it but neither commits nor rolls it back, so the returned message means
        /// the work is still pending until the caller commits.
        /// </summary>
        public string SepararAtendimento(SeparaAtendimentoModel request, DbTransaction dbTransaction = null)
        {
            // Stays 0 until NovoContato succeeds. The return statement reads it only after the try
            // block completes, so a failed call never reaches the message.
            int novoContato = 0;

            // The visit is looked up by request.Contato without dbTransaction. It is the source of
            // every field copied to the new visit and of the contact whose data is read further
            // down.
            var atendimentoAtual = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, request.Contato);

            if (atendimentoAtual == null)
                throw new BeltaroException($"[Erro 2801] Atendimento [{request.Contato.ToString()}] não localizado.");

            // Any number above 0 means the visit already has a service order. In that case the
            // split is refused before any request is read.
            var os = ofiOrdemServicoModulo.ObterNroOs(request.Empresa, request.Revenda, request.Contato, dbTransaction);
            if (os > 0)
                throw new BeltaroException("Atendimento já possui Ordem de Serviço.\r\n\r\nConsulte a ordem de serviço em: [Oficina - Ordem de Serviço - Manutenção].");

            // This check runs after the visit and order checks. An empty selection on a missing
            // visit therefore reports the missing visit first.
            if (request.Solicitacoes.Count == 0)
                throw new BeltaroException(string.Format("Informação obrigatória não enviada: [{0}].", "Solicitações Selecionadas"));

            // This flag is set if any selected request has a budget. One such request is enough to
            // block the split of all of them.
            var temOrcamento = false;

            foreach (var itemSolic in request.Solicitacoes)
            {
                // This read is for validation only and its result is discarded. Each request is
                // read again inside the try block, through dbTransaction, before it is copied.
                var solicitacaoAtual = ofiSolicitacaoModulo.ObterOfiSolicitacao(itemSolic.Empresa, itemSolic.Revenda, itemSolic.Contato, itemSolic.NroSolicitacao, dbTransaction);

                if (solicitacaoAtual.NroOrcamento > 0)
                {
                    temOrcamento = true;
                }
            }

            
            // The exception is thrown before the transaction opens, so a blocked split writes
            // nothing. The message names the visit's contact, not the request that has the budget.
            if (temOrcamento)
                throw new BeltaroException($"Solicitação do Atendimento {request.Contato.ToString()} já possui Orçamento gerado.");

            // The new visit copies the current one field by field, apart from Contato and
            // BrirazoSolicitacao. BrirazoSolicitacao restarts at 1 because the new visit begins
            // with no requests of its own. The copy is built before the transaction opens, and
            // nothing is written yet.
            var novoAtendimento = new OfiAtendimento
            {
                Empresa = atendimentoAtual.Empresa,
                Revenda = atendimentoAtual.Revenda,
                Origem = atendimentoAtual.Origem,
                Situacao = atendimentoAtual.Situacao,
                ClienteEmissaoNf = atendimentoAtual.ClienteEmissaoNf,
                ClienteFaturamento = atendimentoAtual.ClienteFaturamento,
                ClienteEmissaoNfS = atendimentoAtual.ClienteEmissaoNfS,
                ClienteFaturamentoS = atendimentoAtual.ClienteFaturamentoS,
                Chassi = atendimentoAtual.Chassi,
                Placa = atendimentoAtual.Placa,
                AnoFabricacao = atendimentoAtual.AnoFabricacao,
                AnoModelo = atendimentoAtual.AnoModelo,
                CodFrota = atendimentoAtual.CodFrota,
                Vendedor = atendimentoAtual.Vendedor,
                VendedorAgendado = atendimentoAtual.VendedorAgendado,
                PoliticaPreco = atendimentoAtual.PoliticaPreco,
                Modelo = atendimentoAtual.Modelo,
                Departamento = atendimentoAtual.Departamento,
                NroVirada = atendimentoAtual.NroVirada,
                Kilometragem = atendimentoAtual.Kilometragem,
                DtaAgendamento = atendimentoAtual.DtaAgendamento,
                Condutor = atendimentoAtual.Condutor,
                Destino = atendimentoAtual.Destino,
                Procedencia = atendimentoAtual.Procedencia,
                Status = atendimentoAtual.Status,
                Retorno = atendimentoAtual.Retorno,
                Inspecao = atendimentoAtual.Inspecao,
                Requisicao = atendimentoAtual.Requisicao,
                Revisao = atendimentoAtual.Revisao,
                Explicado = atendimentoAtual.Explicado,
                Recall = atendimentoAtual.Recall,
                Usuario = atendimentoAtual.Usuario,
                Observacao = atendimentoAtual.Observacao,
                QtdTempos = atendimentoAtual.QtdTempos,
                BrirazoSolicitacao = 1,
                TipoAtendimento = atendimentoAtual.TipoAtendimento,
                Localizacao = atendimentoAtual.Localizacao,
                Regiao = atendimentoAtual.Regiao,
                NomeContato = atendimentoAtual.NomeContato,
                Mecanico = atendimentoAtual.Mecanico,
                SituacaoAgendamento = atendimentoAtual.SituacaoAgendamento,
                NroAtendimentoExterno = atendimentoAtual.NroAtendimentoExterno,
                MaquinaParada = atendimentoAtual.MaquinaParada,
                PossuiRecall = atendimentoAtual.PossuiRecall,
                IdAgendamentoSB = atendimentoAtual.IdAgendamentoSB,
                Seguradora = atendimentoAtual.Seguradora,
                ValFranquia = atendimentoAtual.ValFranquia,
                DtaPrevista = atendimentoAtual.DtaPrevista,
                LavarCarro = atendimentoAtual.LavarCarro,
                LevaPecasSubst = atendimentoAtual.LevaPecasSubst,
                ClienteAguarda = atendimentoAtual.ClienteAguarda,
                SgPadrao = atendimentoAtual.SgPadrao,
                DepartamentoDebito = atendimentoAtual.DepartamentoDebito,
                RevendaDebito = atendimentoAtual.RevendaDebito,
                TipoTransacaoInt = atendimentoAtual.TipoTransacaoInt,
                TipoTransacaoExt = atendimentoAtual.TipoTransacaoExt,
                TipoTransacaoGar = atendimentoAtual.TipoTransacaoGar,
                ClienteCondutor = atendimentoAtual.ClienteCondutor,
                CodRelacProprietario = atendimentoAtual.CodRelacProprietario,
                PrecisaTesteRodagem = atendimentoAtual.PrecisaTesteRodagem,
                DepartamentoFranquiaPecas = atendimentoAtual.DepartamentoFranquiaPecas,
                DepartamentoFranquiaOficina = atendimentoAtual.DepartamentoFranquiaOficina,
                ColaboracaoVenda = atendimentoAtual.ColaboracaoVenda,
                OficDedicadaAtendCampo = atendimentoAtual.OficDedicadaAtendCampo,
                DtaValidade = atendimentoAtual.DtaValidade,
                AgendamentoInspecao = atendimentoAtual.AgendamentoInspecao,
                VeiculoRebocado = atendimentoAtual.VeiculoRebocado,
                MunServExt = atendimentoAtual.MunServExt,
                TipoLogradouroLocalServico = atendimentoAtual.TipoLogradouroLocalServico,
                LogradouroLocalServico = atendimentoAtual.LogradouroLocalServico,
                NroLocalServico = atendimentoAtual.NroLocalServico,
                ComplementoLocalServico = atendimentoAtual.ComplementoLocalServico,
                BairroLocalServico = atendimentoAtual.BairroLocalServico,
                MunicipioLocalServico = atendimentoAtual.MunicipioLocalServico,
                UfLocalServico = atendimentoAtual.UfLocalServico,
                CepLocalServico = atendimentoAtual.CepLocalServico
            };

            // The contact data of the current visit supplies the type, subtype, client, form of
            // contact and traffic origin for the new contact. It is fetched before the
            // transaction, so a missing contact fails with nothing to undo.
            var dadosContato = cacContatoModulo.DadosContato(atendimentoAtual.Empresa, atendimentoAtual.Revenda, atendimentoAtual.Contato);

            if (dadosContato == null)
                throw new BeltaroException($"[Erro 2440] Não foi possível obter as informações do contato atual!");

            // Records whether this call opened the transaction, and therefore whether this call
            // must commit it or roll it back.
            var finalizaTransacao = false;

            if(dbTransaction is null)
            {
                // A transaction is opened only here, after every check has passed, so a validation
                // failure never begins one.
                dbTransaction = DbContext.BeginTrasaction();
                finalizaTransacao = true;
            }

            try
            {

                // Creates the contact that keys the new visit. Departamento is read through
                // .Value, so the current visit must have a department. Both user arguments come
                // from the current visit, not from the request.
                novoContato = cacContatoModulo.NovoContato("A", "ATENDIMENTO NA OFICINA", "P", "O", atendimentoAtual.Departamento.Value, dadosContato.TipoContato,
                                                           dadosContato.SubtipoContato, atendimentoAtual.Usuario,
                                                           atendimentoAtual.Usuario, dadosContato.Cliente, dadosContato.FormaContato, dadosContato.OrigemTrafego,
                                                           atendimentoAtual.Empresa, atendimentoAtual.Revenda, 0, null, "", "", 0, 0, false, false, null, null);

                // The initializer leaves Contato unset because the number exists only once
                // NovoContato returns. The assignment must come before the insert so the new visit
                // is stored under the new contact.
                novoAtendimento.Contato = novoContato;

                // The new visit row is written before any of its requests. This matters because
                // CriaRegistroOfiSolicitacao receives novoAtendimento together with each copy.
                ofiAtendimentoModulo.InserirOfiAtendimento(novoAtendimento, dbTransaction);

                foreach (var itemSolic in request.Solicitacoes)
                {

                    // The request is read again under dbTransaction, so the copy reflects the same
                    // state that the later moves and the delete act on.
                    var solicitacaoAtual = ofiSolicitacaoModulo.ObterOfiSolicitacao(itemSolic.Empresa, itemSolic.Revenda, itemSolic.Contato, itemSolic.NroSolicitacao, dbTransaction);

                    // This builds a copy of the request under the new contact. NroSolicitacao is 0
                    // here; the number actually used is the one CriaRegistroOfiSolicitacao
                    // returns. NroOrcamento is copied as it is, and the earlier check found it at
                    // 0 or below.
                    var novaSolicitacao = new OfiSolicitacaoModel
                    {
                        Empresa = solicitacaoAtual.Empresa,
                        Revenda = solicitacaoAtual.Revenda,
                        Contato = novoContato,
                        NroSolicitacao = 0,
                        NroOrcamento = solicitacaoAtual.NroOrcamento,
                        DesSolicitacao = solicitacaoAtual.DesSolicitacao,
                        Situacao = solicitacaoAtual.Situacao,
                        TipoServicoOs = solicitacaoAtual.TipoServicoOs,
                        TipoServico = solicitacaoAtual.TipoServico,
                        Problema = solicitacaoAtual.Problema,
                        DtaProvavel = solicitacaoAtual.DtaProvavel,
                        BrirazoPeca = solicitacaoAtual.BrirazoPeca,
                        ProximoServico = solicitacaoAtual.ProximoServico,
                        InformadaAtendimento = solicitacaoAtual.InformadaAtendimento,
                        DesDiagnostico = solicitacaoAtual.DesDiagnostico,
                        PoliticaPrecoPeca = solicitacaoAtual.PoliticaPrecoPeca,
                        ReclamacaoGwm = solicitacaoAtual.ReclamacaoGwm,
                        CodCccReclamacao = solicitacaoAtual.CodCccReclamacao,
                        CategoriaServico = solicitacaoAtual.CategoriaServico,
                        SecaoOficina = solicitacaoAtual.SecaoOficina,
                        ItemChecklist = solicitacaoAtual.ItemChecklist,
                        MotivoCancelamento = solicitacaoAtual.MotivoCancelamento,
                        ContadorCupomFiscal = solicitacaoAtual.ContadorCupomFiscal,
                        NumeroCoo = solicitacaoAtual.NumeroCoo,
                        QuandoOcorrem = solicitacaoAtual.QuandoOcorrem,
                        OndeOcorrem = solicitacaoAtual.OndeOcorrem,
                        FreqOcorrem = solicitacaoAtual.FreqOcorrem,
                        HistVeiculo = solicitacaoAtual.HistVeiculo,
                        TipoSolicitacaoMontadora = solicitacaoAtual.TipoSolicitacaoMontadora,
                        AssistTecnica1 = solicitacaoAtual.AssistTecnica1,
                        AssistTecnica2 = solicitacaoAtual.AssistTecnica2,
                        AssistTecnica3 = solicitacaoAtual.AssistTecnica3,
                        AssistTecnica4 = solicitacaoAtual.AssistTecnica4,
                        AssistTecnica5 = solicitacaoAtual.AssistTecnica5,
                        ItemEstoqueCausador1 = solicitacaoAtual.ItemEstoqueCausador1,
                        ItemEstoqueCausador2 = solicitacaoAtual.ItemEstoqueCausador2,
                        ItemEstoqueCausador3 = solicitacaoAtual.ItemEstoqueCausador3,
                        ItemEstoqueCausador4 = solicitacaoAtual.ItemEstoqueCausador4,
                        ItemEstoqueCausador5 = solicitacaoAtual.ItemEstoqueCausador5,
                        CodFalha = solicitacaoAtual.CodFalha,
                        CausadorProblema = solicitacaoAtual.CausadorProblema,
                        TipoServicoOsAnterior = solicitacaoAtual.TipoServicoOsAnterior,
                        AtualizadoElsaIls = solicitacaoAtual.AtualizadoElsaIls,
                        NumeroCooDav = solicitacaoAtual.NumeroCooDav,
                        ImprimuOs = solicitacaoAtual.ImprimuOs,
                        DtaInclusao = solicitacaoAtual.DtaInclusao,
                        DesCancelamento = solicitacaoAtual.DesCancelamento,
                        IdVwbCorServico = solicitacaoAtual.IdVwbCorServico,
                        CodBarras = solicitacaoAtual.CodBarras,
                        RennotiaServiceMeasure = solicitacaoAtual.RennotiaServiceMeasure,
                        RenaultEdr = solicitacaoAtual.RenaultEdr,
                        TipoRevisaoServico = solicitacaoAtual.TipoRevisaoServico,
                        GarRecallLanreria = solicitacaoAtual.GarRecallLanreria,
                        ConfirmadoCliente = solicitacaoAtual.ConfirmadoCliente,
                        Pesquisar = solicitacaoAtual.Pesquisar,
                        RevisaoExpressa = solicitacaoAtual.RevisaoExpressa,
                        ReclameClienteRenault = solicitacaoAtual.ReclameClienteRenault,
                        DtaExclusao = solicitacaoAtual.DtaExclusao,
                        StatusReparoPend = solicitacaoAtual.StatusReparoPend,
                        DesSolicitacaoDetalhada = solicitacaoAtual.DesSolicitacaoDetalhada,
                        Utilizado = solicitacaoAtual.Utilizado,
                        SolicAgendado = solicitacaoAtual.SolicAgendado,
                        TipoBarulho = solicitacaoAtual.TipoBarulho,
                        TipoPiso = solicitacaoAtual.TipoPiso,
                        PsaFfTipo = solicitacaoAtual.PsaFfTipo,
                        PoliticaPrecoServico = solicitacaoAtual.PoliticaPrecoServico,
                        MotivoRetrabalho = solicitacaoAtual.MotivoRetrabalho,
                        SolicitacaoAprovada = solicitacaoAtual.SolicitacaoAprovada,
                        NovoDefeito = solicitacaoAtual.NovoDefeito,
                        DesNovoDefeito = solicitacaoAtual.DesNovoDefeito,
                        Mecanico = solicitacaoAtual.Mecanico,
                        FordBlocoServTransf = solicitacaoAtual.FordBlocoServTransf,
                        FordTipoServTransf = solicitacaoAtual.FordTipoServTransf,
                        ServiceCodAgenda = solicitacaoAtual.ServiceCodAgenda,
                        PriceStf = solicitacaoAtual.PriceStf,
                        BloquearTipoSolicitacao = solicitacaoAtual.BloquearTipoSolicitacao
                    };

                    // For example, if NovoContato returned 812 and request 3 of contact 500 was
                    // selected, this call creates the copy under 812 and returns its number. The
                    // next calls use that number as the destination key.
                    var nroSolicitacaoNova = ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(novaSolicitacao, dbTransaction, novoAtendimento, true);

                    // This is the key of the original request. The two move calls use it to find
                    // the parts and services still attached to that request.
                    var solicitacao = new OfiSolicitacaoPadraoModel()
                    {
                        Empresa = solicitacaoAtual.Empresa,
                        Revenda = solicitacaoAtual.Revenda,
                        Contato = solicitacaoAtual.Contato,
                        NroSolicitacao = solicitacaoAtual.NroSolicitacao
                    };

                    // Parts and then services move from the original key to novoContato and
                    // nroSolicitacaoNova. Both moves run before the delete, so the original
                    // request still exists while its children are moved.
                    ofiPecaSolicitadaModulo.TrocarPecaAtendimento(solicitacao, novoContato, nroSolicitacaoNova, dbTransaction);
                    ofiServicoSolicitadoModulo.TrocarServicoAtendimento(solicitacao, novoContato, nroSolicitacaoNova, dbTransaction);

                    // The original request is removed from the current visit. Requests that were
                    // not selected are not touched and stay under the old contact.
                    ofiSolicitacaoModulo.ExcluiOfiSolicitacao(solicitacaoAtual, dbTransaction);
                }

                // The transaction is committed only when this call opened it. A caller-supplied
                // transaction is left open for the caller.
                if (finalizaTransacao)
                {
                    DbContext.CommitTransaction();
                }

            }
            catch (System.Exception)
            {

                // Any failure rolls back only a transaction this call opened, including a
                // BeltaroException from a called module or a missing Departamento value. A
                // caller's transaction is left for the caller to undo.
                if (finalizaTransacao)
                {
                    DbContext.RollbackTransaction();
                }

                // throw; rethrows the same exception with its original stack trace, so the caller
                // sees the underlying error rather than a wrapper.
                throw;
            }

            // Reports the new contact number, which is the key under which the moved requests and
            // their parts and services now sit.
            return string.Format("Atendimento gerado com sucesso, número do contato: [{0}].", novoContato.ToString());
        }
    }
}
