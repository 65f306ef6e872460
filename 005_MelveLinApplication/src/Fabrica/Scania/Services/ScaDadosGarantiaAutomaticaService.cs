/*
 * Generates warranty requests (RRs) automatically for one service order. It first validates the
 * order and loads its pending warranty solicitations. Then, inside a single database transaction,
 * it creates one warranty record per solicitation, followed by that record's part lines (type 'P')
 * and service lines (type 'S'). All writes go through modules built on the inherited DbContext and
 * receive the same transaction. Any exception inside the transaction rolls everything back and is
 * rethrown wrapped. On success it returns a message listing the created RR numbers.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaDadosGarantiaAutomaticaService : BaseModulo
    {
        /// <summary>
        /// The four collaborators below are all constructed on this instance's DbContext, so they
        /// share its connection and the transaction passed to them.
        /// </summary>
        OfiOrdemServicoModulo ofiOrdemServicoModulo;
        ScaDadosGarantiaAutomaticaModulo scaDadosGarantiaAutomaticaModulo;
        ScaDadosGarantiaService scaDadosGarantiaService;
        ScaDadosGarantiaProdutosService scaDadosGarantiaProdutosService;

        public ScaDadosGarantiaAutomaticaService() : base()
        {
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(this.DbContext);
            scaDadosGarantiaAutomaticaModulo = new ScaDadosGarantiaAutomaticaModulo(this.DbContext);
            scaDadosGarantiaService = new ScaDadosGarantiaService(this.DbContext);
            scaDadosGarantiaProdutosService = new ScaDadosGarantiaProdutosService(this.DbContext);
        }

        public string GeraRrAutomatica(DTO.Requests.Fabrica.Scania.ScaDadosGarantiaAutomaticaRequest filtro)
        {
            // Declared outside the try so the catch block can roll back the same transaction.
            var dbTransaction = (System.Data.Common.DbTransaction)null;

            List<string> nroRrString = new List<string>(); 

            // Validation runs before any transaction is opened, so these failures throw status 412
            // (PreconditionFailed) with nothing to undo.
            var dadosOs = ofiOrdemServicoModulo.ObterDadosOrdemServico(filtro.Empresa, filtro.Revenda, filtro.Contato, filtro.NroOs, null);

            if (dadosOs == null)
                throw new BeltaroException($"Não foi possível gerar RR(s) automática(s). O.S. {filtro.NroOs} inválida ou não encontrada." , "", null, (int)System.Net.HttpStatusCode.PreconditionFailed);                       
            else
            if (dadosOs.SituacaoOs == 7 || dadosOs.SituacaoOs == 9)
                throw new BeltaroException($"Não foi possível gerar RR(s) automática(s). O.S. {filtro.NroOs} já Cancelada/Faturada.", "", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            
            var listGarantiaAutomatica = scaDadosGarantiaAutomaticaModulo.RetornaSolicitacoesGarantiaPmsOs(filtro, null);

            // Only null is rejected. An empty list passes, commits an empty transaction and
            // returns the "já criada(s)" message.
            if (listGarantiaAutomatica == null)
                throw new BeltaroException($"Não foi possível gerar RR(s) automática(s). Na O.S. {filtro.NroOs} não existe solicitações pendentes para gerar a RR", "", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            try
            {
                dbTransaction = this.DbContext.BeginTrasaction();

                // Solicitations are processed in ascending solicitation number, so the RR numbers
                // in the returned message follow that order.
                foreach (var garantiaAut in listGarantiaAutomatica.OrderBy(x => x.NroSolicitacao))
                {
                    // IdGarantia 0 and an empty NroRr mark a new record. The RR number is read
                    // back from the record returned by the create call. Maintenance and
                    // warranty-type codes are copied only when the service type is 'C'; otherwise
                    // they are null.
                    var inclusaoGarantiaModel = new DTO.Models.Fabrica.Scania.ScaDadosGarantiaCodModel()
                    {
                        IdGarantia = 0,
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        NroOs = filtro.NroOs,
                        NroRr = "",
                        NroRrOrigem = null,
                        NroGarantia = null,
                        Desmembramento = 'N',
                        DtaOcorrencia = DateTime.Now,
                        TelefoneCliente = garantiaAut.TelefoneCliente,
                        EnvioGarantiaFabrica = 'N',
                        Reconsideracao = 'N',
                        OrigemCriacao = 'A',
                        CodManutencao = garantiaAut.TipoServicoOs == 'C' ? garantiaAut.CodManutencao : null,
                        CodTipoGarantia = garantiaAut.TipoServicoOs == 'C' ? garantiaAut.CodTipoGarantia : null,
                        NroSolicitacao = garantiaAut.NroSolicitacao
                    };

                    var inclusaoGarantia = scaDadosGarantiaService.CriaRegistroScaDadosGarantia(inclusaoGarantiaModel, dbTransaction);

                    // A null result or a zero id counts as a failed insert. The throw is caught
                    // below, so the whole transaction is rolled back and the error is rewrapped as
                    // status 500.
                    if (inclusaoGarantia == null || inclusaoGarantia?.IdGarantia == 0)
                        throw new BeltaroException($"Não foi possível gravar a RR para a O.S. {filtro.NroOs} Solicitação {garantiaAut.NroSolicitacao}-{garantiaAut.DesSolicitacao}", null, (int)System.Net.HttpStatusCode.InternalServerError);


                    // Passing the transaction makes this read run inside the same transaction as
                    // the inserts.
                    var listPecasGarantiaAutomatica = scaDadosGarantiaAutomaticaModulo.RetornaPecasSolicitacoesGarantiaPmsOs(filtro, garantiaAut.NroSolicitacao, dbTransaction);

                    foreach (var itemPeca in listPecasGarantiaAutomatica)
                    {
                        // Each part becomes one line linked by the new IdGarantia. Sequencia comes
                        // from the solicitation entry number, and both quantities start equal to
                        // the order quantity.
                        var scaDadosGarantiaProdutos = new DTO.Models.Fabrica.Scania.ScaDadosGarantiaProdutosModel()
                        {
                            IdGarantiaProduto = 0,
                            IdGarantia = inclusaoGarantia.IdGarantia,
                            Sequencia = itemPeca.NroLancamentoSol,
                            Empresa = filtro.Empresa,
                            Item = itemPeca.ItemEstoque,
                            QtdOs = itemPeca.Quantidade,
                            QtdRr = itemPeca.Quantidade,
                            NroSolicitacao = garantiaAut.NroSolicitacao,
                            VlrUnitario = itemPeca.ValUnitario,
                            Tipo = 'P'
                        };

                        scaDadosGarantiaProdutosService.CriaRegistroScaDadosGarantiaProdutos(scaDadosGarantiaProdutos, dbTransaction);
                    }

                    var listServicosGarantiaAutomatica = scaDadosGarantiaAutomaticaModulo.RetornaServicosSolicitacoesGarantiaPmsOs(filtro, garantiaAut.NroSolicitacao, dbTransaction);

                    foreach (var itemServico in listServicosGarantiaAutomatica)
                    {
                        // Service lines reuse the product model. Item holds the service code and
                        // the unit value comes from ValServico.
                        var scaDadosGarantiaProdutos = new DTO.Models.Fabrica.Scania.ScaDadosGarantiaProdutosModel()
                        {
                            IdGarantiaProduto = 0,
                            IdGarantia = inclusaoGarantia.IdGarantia,
                            Sequencia = itemServico.NroLancamentoSol,
                            Empresa = filtro.Empresa,
                            Item = itemServico.Servico,
                            QtdOs = itemServico.Quantidade,
                            QtdRr = itemServico.Quantidade,
                            NroSolicitacao = garantiaAut.NroSolicitacao,
                            VlrUnitario = itemServico.ValServico,
                            Tipo = 'S'
                        };

                        scaDadosGarantiaProdutosService.CriaRegistroScaDadosGarantiaProdutos(scaDadosGarantiaProdutos, dbTransaction);
                    }

                    // Collected only for the response message. If a later solicitation fails,
                    // these RRs are rolled back too.
                    nroRrString.Add(inclusaoGarantia.NroRr);
                }
                
                // The commit runs only after every solicitation and all of its lines have been
                // written, so a single failure undoes all of them.
                this.DbContext.FazCommit(dbTransaction);

                if (nroRrString?.Count > 0)
                {
                    // For example, RR numbers "X" and "Y" produce "RR(s) X, Y criada(s) com
                    // sucesso."
                    var nroRr = string.Join(", ", nroRrString);

                    return "RR(s) " + nroRr + " criada(s) com sucesso.";
                }
                else
                    return "RR(s) já criada(s).";
            }
            catch(Exception ex)
            {
                // This also catches the BeltaroException thrown inside the try. Its message is
                // embedded in the new 500 error.
                this.DbContext.FazRollback(dbTransaction);

                throw new BeltaroException($"Não foi possível gerar RR(s) automática(s) para a O.S. {filtro.NroOs}. Erro: {ex.Message}", "", null, (int)System.Net.HttpStatusCode.InternalServerError);
            }

        }
    }
}
