/*
 * Handles checking workshop tools out (requisition) and back in (return), plus editing an existing
 * requisition and building a PDF. Each operation first runs every validation, then changes the
 * tool's counts and writes movement rows inside a single database transaction. That transaction is
 * either passed in by the caller or opened here on the shared DbContext, and it is committed or
 * rolled back only when it was opened here. A return is split into movements for tools in good
 * condition and for damaged ones.
 */
using MelveLin.DTO.Models;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiMovimentoFerramentaServiceModulo : BaseModulo
    {
        private readonly OfiFerramentaModulo ofiFerramentaModulo;
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly OfiMecanicoModulo ofiMecanicoModulo;
        private readonly GerUsuarioRomaneioModulo gerUsuarioRomaneioModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly OfiMovimentoFerramentaModulo ofiMovimentoFerramentaModulo;

        public OfiMovimentoFerramentaServiceModulo() : this(null) { }

        public OfiMovimentoFerramentaServiceModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Only the tool module and the movement module receive base.DbContext, so their writes
            // can be enlisted in the transaction that the methods below open on that same context.
            ofiFerramentaModulo             = new OfiFerramentaModulo(base.DbContext);
            ofiOrdemServicoModulo           = new OfiOrdemServicoModulo();
            ofiMecanicoModulo               = new OfiMecanicoModulo();
            gerUsuarioRomaneioModulo        = new GerUsuarioRomaneioModulo();
            funcoesGerais                   = new FuncoesGerais();
            ofiMovimentoFerramentaModulo    = new OfiMovimentoFerramentaModulo(base.DbContext);
        }

        /// <summary>
        /// All checks run before a transaction is opened, so a rejected request writes nothing.
        /// Example: with Disponivel = 3, a Quantidade of 4 or of 0 is rejected, while 1 to 3 is
        /// accepted.
        /// </summary>
        public void RequisitarFerramenta(OfiMovimentoFerramentaRequisicaoModel parametro, DbTransaction dbTransaction = null)
        {
            // Regra 1
            OfiFerramentaDisponivelModel ofiFerramentaDisModel = ofiFerramentaModulo.ObterFerramenta(parametro.Empresa, parametro.Revenda, parametro.Ferramenta);
            if (ofiFerramentaDisModel == null)
                throw new BeltaroException(string.Format("Informação não cadastrada no sistema: [{0}].", ("Ferramenta")));

            // Regra 2
            if((parametro.Quantidade > ofiFerramentaDisModel.Disponivel) || parametro.Quantidade < 1)
                throw new BeltaroException("Quantidade informada maior que o disponível ou menor que 1.");

            // Regra 3
            if (parametro.NroOs != null)
                ValidarOs(parametro.Empresa, parametro.Revenda, parametro.NroOs);

            // Regra Extra - valida se mecanico esta cadastrado
            if (ofiMecanicoModulo.ObtemNome(parametro.Empresa, parametro.Revenda, parametro.Mecanico) == null)
                throw new BeltaroException("Mecânico não está cadastrado ou não pode ser selecionado.");

            // The flag records who owns the transaction, so a caller's outer transaction is never
            // committed or rolled back partway through its work.
            bool flgCriouTransacao = false;
            if (dbTransaction == null) { dbTransaction = DbContext.BeginTrasaction(); flgCriouTransacao = true; }

            // The movement's QtdRealAnt and QtdAlocadaAnt come from the model read before
            // AtualizarQtdeAlocada runs, so they hold the tool's counts as they were before this
            // requisition.
            try
            {
                // Consumir a disponibilidade da ferramenta.
                ofiFerramentaModulo.AtualizarQtdeAlocada(parametro.Empresa, parametro.Revenda, parametro.Ferramenta, parametro.Quantidade, 'R', dbTransaction);
                
                // Registrar movimentação      
                var ofiMovimentoFerramentaModel = new OfiMovimentoFerramentaModel()
                {
                    Empresa = parametro.Empresa,
                    Revenda = parametro.Revenda,
                    Ferramenta = parametro.Ferramenta,
                    DtaMovimento = DateTime.Now,
                    TipoTransacao = 'R',
                    Mecanico = parametro.Mecanico.ToString(),
                    NroOs = parametro.NroOs,
                    Quantidade = parametro.Quantidade,
                    QtdRealAnt = (int?)ofiFerramentaDisModel.QtdReal,
                    QtdAlocadaAnt = (int?)ofiFerramentaDisModel.QtdAlocada,
                    QtdDevolvida = 0,
                    RomaneioEmitido = 'N',
                    Observacao = parametro.Observacao,
                    CondFerramenta = 'N'
                };

                ofiMovimentoFerramentaModulo.InserirMovimento(ofiMovimentoFerramentaModel, dbTransaction);

                // The commit happens only after both the allocation update and the movement insert
                // succeed, so the two writes persist together or not at all.
                if (flgCriouTransacao == true) { DbContext.CommitTransaction(); }

            }
            catch (Exception)
            {
                if (flgCriouTransacao == true) { DbContext.RollbackTransaction(); }
                // The bare throw passes the original exception to the caller unchanged, after any
                // rollback this method owns.
                throw;
            }
        }

        // Validar se Ordem de Serviço esta encerrada ou cancelada - Regra 3 RequisitarFerramenta
        public void ValidarOs(int empresa, int revenda, int? nroOs)
        {
            // A null order number passes without any check, so requests that are not tied to a
            // service order are accepted.
            if (nroOs != null)
            {
                OfiOrdemServicoModel ofiOrdemServicoModel = (OfiOrdemServicoModel)ofiOrdemServicoModulo.ObterOrdemServico(empresa, revenda, (int)nroOs);
                if (ofiOrdemServicoModel == null)
                    throw new BeltaroException("Ordem de Serviço não encontrada.");

                // Only the two statuses that the messages describe as closed and canceled are
                // rejected. Any other SituacaoOS value allows the requisition.
                if (ofiOrdemServicoModel.SituacaoOS == 9)
                    throw new BeltaroException("Para OS Encerrada não pode ser requisitado ferramenta");

                else if (ofiOrdemServicoModel.SituacaoOS == 7)
                    throw new BeltaroException("Para OS Cancelada não pode ser requisitado ferramenta");
            }
        }

        // Método para DEVOLVER ferramenta
        public void DevolverFerramenta(OfiMovimentoFerramentaRequisicaoModel parametro, DbTransaction dbTransaction = null)
        {
            // Regra 1 - Ferramenta cadastrada com o codigo recebido?
            OfiFerramentaDisponivelModel ofiFerramentaDisModel = ofiFerramentaModulo.ObterFerramenta(parametro.Empresa, parametro.Revenda, parametro.Ferramenta);
            // Checking the tool first means an unknown tool reports error 2021 before the movement
            // lookup in ValidarDevolucao can report error 2020.
            if (ofiFerramentaDisModel == null)
                throw new BeltaroException("[Erro 2021] Ferramenta não encontrada no Cadastro. Impossível efetuar Devolução.");
            
            // Regras 2 à 6
            ValidarDevolucao(parametro);

            bool flgCriouTransacao = false;
            if (dbTransaction == null) { dbTransaction = DbContext.BeginTrasaction(); flgCriouTransacao = true; }

            try
            {
                // Atualizar quantidade alocada da ferramenta e quantidade devolvida no movimento
                ofiFerramentaModulo.AtualizarQtdeAlocada(parametro.Empresa, parametro.Revenda, parametro.Ferramenta, parametro.Quantidade, 'D', dbTransaction);
                // DtaMovimento identifies the original requisition movement whose returned total
                // is increased here. ValidarDevolucao has already dereferenced it, so a null value
                // fails before this point.
                ofiMovimentoFerramentaModulo.AtualizarQtdeDevolvidaNoMovimento(parametro.Empresa, parametro.Revenda, parametro.Ferramenta, parametro.DtaMovimento.Value, parametro.Quantidade, dbTransaction);

                // Inserir movimento das ferramentas em perfeito estado
                int qtdDevolvidaPerfContInser = (int)parametro.Quantidade;

                // The returned quantity is split by condition. Example: Quantidade 5 with
                // QuantidadeDanificada 2 gives a good-condition movement of 3 (CondFerramenta 'N')
                // and a damaged movement of 2 (CondFerramenta 'D').
                if (parametro.QuantidadeDanificada != null)
                {
                    qtdDevolvidaPerfContInser = (int)(qtdDevolvidaPerfContInser - parametro.QuantidadeDanificada);
                }

                // When the whole quantity is damaged, for example 5 of 5, the good count is 0 and
                // no good-condition movement is written.
                if (qtdDevolvidaPerfContInser > 0)
                {
                    var ofiMovimentoFerramentaModel = new OfiMovimentoFerramentaModel()
                    {
                        Empresa = parametro.Empresa,
                        Revenda = parametro.Revenda,
                        Ferramenta = parametro.Ferramenta,
                        DtaMovimento = DateTime.Now,
                        TipoTransacao = 'D',
                        Mecanico = parametro.Mecanico.ToString(),
                        NroOs = parametro.NroOs,
                        Quantidade = (int)qtdDevolvidaPerfContInser,
                        QtdRealAnt = (int?)ofiFerramentaDisModel.QtdReal,
                        QtdAlocadaAnt = (int?)ofiFerramentaDisModel.QtdAlocada,
                        QtdDevolvida = (int?)qtdDevolvidaPerfContInser,
                        RomaneioEmitido = 'N',
                        Observacao = parametro.Observacao,
                        CondFerramenta = 'N'
                    };

                    ofiMovimentoFerramentaModulo.InserirMovimento(ofiMovimentoFerramentaModel, dbTransaction);

                }

                // Inserir movimento das ferramentas danificadas
                if (parametro.QuantidadeDanificada != null)
                {
                    // A QuantidadeDanificada of 0 writes no damaged movement and leaves the tool's
                    // damaged count unchanged.
                    if (parametro.QuantidadeDanificada > 0)
                    {
                        var ofiMovimentoFerramentaModel = new OfiMovimentoFerramentaModel()
                        {
                            Empresa = parametro.Empresa,
                            Revenda = parametro.Revenda,
                            Ferramenta = parametro.Ferramenta,
                            DtaMovimento = DateTime.Now,
                            TipoTransacao = 'D',
                            Mecanico = parametro.Mecanico.ToString(),
                            NroOs = parametro.NroOs,
                            Quantidade = (int)parametro.QuantidadeDanificada,
                            QtdRealAnt = (int?)ofiFerramentaDisModel.QtdReal,
                            QtdAlocadaAnt = (int?)ofiFerramentaDisModel.QtdAlocada,
                            QtdDevolvida = (int?)parametro.QuantidadeDanificada,
                            RomaneioEmitido = 'N',
                            Observacao = parametro.ObservacaoFerramentaDanificada,
                            CondFerramenta = 'D'
                        };

                        ofiMovimentoFerramentaModulo.InserirMovimento(ofiMovimentoFerramentaModel, dbTransaction);
                        // Only the damaged portion is added to the tool's damaged count. The full
                        // returned quantity was already released from the allocation above.
                        ofiFerramentaModulo.AtualizarQtdeDanificada(parametro.Empresa, parametro.Revenda, parametro.Ferramenta, parametro.QuantidadeDanificada.Value, dbTransaction);
                    }
                }

                // Every update and insert in the return shares one commit, so a failure in any of
                // them undoes the others when this method owns the transaction.
                if (flgCriouTransacao == true) { DbContext.CommitTransaction(); }

            }
            catch (Exception)
            {
                if (flgCriouTransacao == true) { DbContext.RollbackTransaction(); }
                throw;
            }
        }

        // Método para validar devolução
        private void ValidarDevolucao(OfiMovimentoFerramentaRequisicaoModel parametro)
        {
            // Regra 2 - Ferramenta Requisitada?
            OfiMovimentoFerramentaModel ofiMovimentoFerramentaModel = ofiMovimentoFerramentaModulo.ObterMovimentoFerramenta(parametro.Empresa, parametro.Revenda, parametro.Ferramenta, parametro.DtaMovimento.Value);
            // The requisition is located by company, store, tool and movement date. If no
            // requisition matches, the return is refused.
            if (ofiMovimentoFerramentaModel == null)
                throw new BeltaroException("[Erro 2020] Movimento de Requisição não foi encontrado. Impossível efetuar Devolução.");

            // Regra 3 - Quantidade maior que a requisitada?
            if ((parametro.Quantidade > ofiMovimentoFerramentaModel.Quantidade - (ofiMovimentoFerramentaModel.QtdDevolvida ?? 0)) || parametro.Quantidade < 1)
                throw new BeltaroException("Quantidade informada maior que a requisitada ou menor que 1.");

            // The quantity still open on the requisition is its Quantidade minus QtdDevolvida,
            // with a null QtdDevolvida counted as 0. Example: 5 requisitioned with 2 already
            // returned allows 1 to 3 now. The damaged part may not exceed the amount being
            // returned.
            if (parametro.QuantidadeDanificada != null && parametro.QuantidadeDanificada > parametro.Quantidade)
                throw new BeltaroException("Quantidade danificada maior que a quantidade devolvida.");

            if (ofiMecanicoModulo.ObtemNome(parametro.Empresa, parametro.Revenda, parametro.Mecanico) == null)
                throw new BeltaroException("Mecânico não está cadastrado ou não pode ser selecionado.");

            // Any non-null QuantidadeDanificada, including 0, requires a written justification.
            if (parametro.QuantidadeDanificada != null && string.IsNullOrEmpty(parametro.ObservacaoFerramentaDanificada))
                throw new BeltaroException("Uma justificativa do motivo pelo qual a ferramenta foi danificada, deve ser preenchida.");
        }

        /// <summary>
        /// The first list entry is decoded from Base64 and passed as image bytes, and the whole
        /// list, including that first entry, goes to GerarPDF. An empty list throws
        /// ArgumentOutOfRangeException, and invalid Base64 throws FormatException.
        /// </summary>
        public byte[] GeraArquivoPDF(List<string> arquivo)
        {
            byte[] arquivoImagem = Convert.FromBase64String(arquivo[0]);
            return new PecRomaneioModulo().GerarPDF(arquivo, false, null, arquivoImagem);
        }

        public void PutRequisicao(OfiMovimentoFerramentaUpdateModel request)
        {
            // The user's permission for function 784 is checked before any lookup, so a user
            // without it cannot even learn whether the record exists.
            bool hasPermission = funcoesGerais.PermissaoFuncao(request.Usuario, 784);
            if (!hasPermission)
                throw new BeltaroException("Usuário não possui permissão para executar a função.");
            
            // The requisition is found by company, store, tool and movement date. When nothing
            // matches, an exception is thrown and no update is attempted.
            if (ofiMovimentoFerramentaModulo.ObterRequisicao(new GetMovimentoFerramenta()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Ferramenta = request.Ferramenta,
                DtaMovimento = request.DtaMovimento
            }) == null)
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");

            // The update runs without an explicit transaction here, unlike the requisition and
            // return paths.
            ofiMovimentoFerramentaModulo.AlterarRequisicao(request);
        }
    }
}
