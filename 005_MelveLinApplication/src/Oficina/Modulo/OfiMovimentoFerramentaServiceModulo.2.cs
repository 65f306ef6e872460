/*
 * Builds and prints a tool picking slip from a mechanic's pending tool movements, and deletes a
 * tool requisition. GerarRomaneioFerramentas takes the user's configured slip form, turns the
 * request's dates into whole days, and reads the movements. It then builds the slip identifier,
 * the header data and one slip item per movement, and hands them to RelatorioRomaneioModulo. After
 * a non-null report it calls PosImpressao. ExcluirRequisicao checks the user's permission, loads
 * the record and asks for confirmation by throwing. Only then does it delete the record inside a
 * transaction.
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
    public partial class OfiMovimentoFerramentaServiceModulo
    {
        /// <summary>
        /// Returns the report lines from RelatorioRomaneioModulo. Throws BeltaroException when the
        /// user has no slip form configured or when no movement is pending.
        /// </summary>
        public List<string> GerarRomaneioFerramentas(ImpressaoRomaneioRequestModel request)
        {
            // A null result means no form is set for this user. The number is later passed to the
            // report as questionamentoRomaneio.Value.
            int? questionamentoRomaneio = gerUsuarioRomaneioModulo.ObterRomaneioFerramenta(request.Empresa, request.Revenda, request.Usuario);

            if (questionamentoRomaneio == null)
                throw new BeltaroException("[Erro 2025] Usuário não possui formulário de romaneio de ferramentas configurado.");

            // The request object itself is changed, so ObterListaFerramentasRomaneio and
            // PosImpressao both see the widened range. For example, a DataInicial at 14:30 becomes
            // 00:00:01 of that day, and a DataFinal at 09:00 becomes 23:59:59.
            request.DataInicial = new DateTime(request.DataInicial.Year, request.DataInicial.Month, request.DataInicial.Day, 0, 0, 1);
            request.DataFinal = new DateTime(request.DataFinal.Year, request.DataFinal.Month, request.DataFinal.Day, 23, 59, 59);
            
            List<OfiMovimentoFerramentaRequisitadaModel> listaMovimentosFerramentasRequisitadas =
                ofiMovimentoFerramentaModulo.ObterListaFerramentasRomaneio(request);

            // Stopping here means no report is built and PosImpressao never runs for an empty
            // range.
            if (listaMovimentosFerramentasRequisitadas.Count == 0)
                throw new BeltaroException("Não existem itens pendentes de romaneio.");

            // The text chosen below is shown in the header's TipoRomaneio. Any TipoRomaneio other
            // than 'R' is labelled as a return. Reimpressao 'S' adds the reissue wording, so 'R'
            // with 'S' gives "Reemissão Retirada".
            string tipoRomaneioTexto = string.Empty;

            if (request.TipoRomaneio == 'R')
            {
                if (request.Reimpressao == 'S')
                    tipoRomaneioTexto = "Reemissão Retirada";
                else
                    tipoRomaneioTexto = "Retirada";
            }
            else
            {
                if (request.Reimpressao == 'S')
                    tipoRomaneioTexto = "Reemissão Devolução";
                else
                    tipoRomaneioTexto = "Devolução";
            }

            #region montagem do objeto PecIdentificadorRomaneioModel
            // montar objeto 'PecIdentificadorRomaneioModel'
            var pecIdentificadorRomaneioModel = new PecIdentificadorRomaneioModel
            {
                Empresa             = request.Empresa,
                Revenda             = request.Revenda,
                Romaneio            = 0,
                Origem              = 'F',            // 'F'  F=Ferramentas
                TipoOrigem          = request.TipoRomaneio,            // 'D'  D=Devolução e R=Retirada
                Usuario             = request.Usuario,
                DtaRequisicao       = DateTime.Now
            };
            #endregion

            #region obtem nomeMecanico e seccaoMecanico para guardar em 'CabecalhoRomaneioFerramentas'
            // The mechanic's name and section are read once and stored only in the printed header.
            string nomeMecanico = ofiMecanicoModulo.ObtemNome(request.Empresa, request.Revenda, request.Mecanico);
            string seccaoMecanico = ofiMecanicoModulo.ObterSecaoMecanico(request.Empresa, request.Revenda, request.Mecanico);
            #endregion

            #region montagem do objeto PecDadosRomaneioModel
            // montar objeto 'PecDadosRomaneioModel'
            var pecDadosRomaneioModel = new PecDadosRomaneioModel
            {
                Empresa                 = request.Empresa,
                Revenda                 = request.Revenda,
                Usuario                 = request.Usuario,
                CodigoOrigem            = (int)PecDadosRomaneioModel.CodigoOrigemPedidoRomaneio.Ferramentas,
                Contato                 = 0,
                Impressora              = 0,
                Romaneio                = 0,
                TipoTransacaoRomaneio   = 'R',
                DtaRequisicao           = DateTime.Now,
                Departamento            = 0,
                Cliente                 = 0,
                NumeroVolume            = 1,
                NumeroOS                = 0,
                Mecanico                = request.Mecanico.ToString(),
                AnoFabricacao           = DateTime.Now.Year,
                AnoModelo               = DateTime.Now.Year,
                CabecalhoRomaneioFerramentas = new  CabecalhoRomaneioFerramentas
                {
                    Data                    = DateTime.Now.ToString("dd/MM/yyyy"),          // Data atual. Passar formatado o campo.
                    Hora                    = DateTime.Now.ToString("HH:mm:ss"),            // Hora atual. Passar formatado o campo.
                    Mecanico                = request.Mecanico.ToString(),                             // Codigo do mecanico
                    NomeMecanico            = nomeMecanico,                                 // Nome do mecanico
                    Secao                   = seccaoMecanico,                                // Seccao do mecanico
                    TipoRomaneio            = tipoRomaneioTexto
                }
            };
            #endregion

            #region montagem do objeto PecItensRomaneioModel
            // Builds one slip item per movement. These items are not tied to stock parts, so the
            // location, stock and price fields get fixed placeholder values. The tool's own data
            // sits in a single ItemRomaneioFerramentas inside each item.
            var listaPecItensRomaneioModel = new List<PecItensRomaneioModel>();

            foreach (OfiMovimentoFerramentaRequisitadaModel movimentosFerramentas in listaMovimentosFerramentasRequisitadas)
            {
                var pecItemRomaneio = new PecItensRomaneioModel
                {
                    Zona                    = "1",
                    Rua                     = 1,
                    Estante                 = 1,
                    Prateleira              = "1",
                    Numero                  = 1,
                    Contato                 = 1,               // Num Documento
                    CodigoEstoque           = 1,                                                // Não vinculado a pecas, então enviar 1.
                    DescricaoItemEstoque    = "Romaneio Ferramenta",                            // Não vinculado a pecas.
                    Quantidade              = 1,                                                // Não vinculado a pecas, então enviar 1.
                    ItemEstoquePub          = "Ferramenta",    // "Ferramenta"
                    ValorUnitario           = 1,                                                // Não vinculado a pecas, então enviar 1.
                    ValorDesconto           = 1,                                                // Não vinculado a pecas, então enviar 1.
                    NroSolicitacao          = 1,                                                // Não vinculado a pecas, então enviar 1.
                    PesoUnitario            = 1,                                                // Não vinculado a pecas, então enviar 1.
                    ItemRomaneioFerramentas = new List<ItemRomaneioFerramentas>()
                    {
                        new ItemRomaneioFerramentas
                        {
                            // The tool fields are copied as they are, except a null NroOs, which
                            // becomes 0.
                            Codigo              = movimentosFerramentas.Ferramenta,
                            Descricao           = movimentosFerramentas.DesFerramenta,
                            Locacao             = movimentosFerramentas.Locacao,
                            NroOs               = movimentosFerramentas.NroOs ?? 0,
                            Quantidade          = movimentosFerramentas.Quantidade,
                            Observacao          = movimentosFerramentas.Observacao
                        }
                    }
                };

                // The items keep the order in which ObterListaFerramentasRomaneio returned the
                // movements.
                listaPecItensRomaneioModel.Add(pecItemRomaneio);
            }
            #endregion

            // This uses the same 'S' test that chose the reissue label, so the report flag and the
            // header text agree.
            bool flgReImpressao = request.Reimpressao == 'S';

            // .Value cannot throw here, because a null form number was already rejected at the
            // start of the method.
            List<string> retornoRelatorio = new RelatorioRomaneioModulo().GeraRelatorioRomaneio(pecIdentificadorRomaneioModel, pecDadosRomaneioModel, listaPecItensRomaneioModel, questionamentoRomaneio.Value, flgReImpressao, true);

            // PosImpressao runs only when the report returned a list, and it gets the same request
            // with the widened dates.
            if (retornoRelatorio != null)
            { 
                // Fazer pos impressão
                ofiMovimentoFerramentaModulo.PosImpressao(request); 
            }
            // The result can be null, and in that case no post-printing step was done.
            return retornoRelatorio;
        }

        /// <summary>
        /// Two-step delete. A call without ConfirmaExclusao throws an exception that carries a
        /// yes/no question. The caller then sends the request again with ConfirmaExclusao filled
        /// in.
        /// </summary>
        public string ExcluirRequisicao(GetMovimentoFerramentaDelete request)
        {
            // The permission is checked before anything is read, so a user without it gets no
            // information about whether the record exists.
            bool hasPermission = funcoesGerais.PermissaoFuncao(request.Usuario, 784);
            if (!hasPermission)
                throw new BeltaroException("Usuário não possui permissão para executar a função.");

            // A missing record is reported before the confirmation question, so the user is never
            // asked to confirm deleting nothing.
            OfiMovimentoFerramentaModel model = ofiMovimentoFerramentaModulo.ObterRequisicao(request);
            if (model == null)
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");

            // Any non-empty ConfirmaExclusao counts as confirmed; the code does not look at its
            // content.
            if (string.IsNullOrEmpty(request.ConfirmaExclusao))
            {
                var questionModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                // The exception carries the yes/no dialog model and the Informe dialog code for
                // the caller to show.
                throw new BeltaroException("Operação necessita de confirmação", "", null, (int)BeltaroDialogHtmlCode.Informe, "", questionModel);
            }

            // The transaction starts only after every check has passed, so the earlier throws
            // leave nothing to roll back.
            IDbTransaction trans = base.DbContext.IniciaTransacao();
            try
            {
                // ProcessaExclusaoRequisicao makes its writes on trans, and they become permanent
                // only with the commit that follows.
                ofiMovimentoFerramentaModulo.ProcessaExclusaoRequisicao(model, trans);
                base.DbContext.FazCommit(trans);

                return "Exclusão realizada com sucesso";
            }
            catch
            {
                // Any failure, including one in the commit, rolls back and is replaced by a
                // generic BeltaroException, so the original error's details are not passed to the
                // caller.
                base.DbContext.FazRollback(trans);
                throw new BeltaroException("Erro ao realizar exclusão.");
            }
        }
    }
}
