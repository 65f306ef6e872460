/*
 * Handles part removal and return on a workshop service order, the returning of part items with
 * renumbering and reprinting of their romaneios, category value checks, and validation of
 * third-party service remittances. TerminaExcluirEVendaPerdidaPeca looks up the part line, records
 * any brand-specific event, and calls DevolucaoItens. That method hands the return to
 * FuncoesGeraisOficinaModulo and, once it finishes, rewrites the contact's romaneio rows and
 * reprints them. NotaRemessaServicoTerceiro chains ConsultaRemessaTerceiro, a transaction-type
 * existence query and RemessaTerceirosValido, and each failure raises a BeltaroException with code
 * 412. DevolverPeca only checks access and returns a flag telling the caller to open the part
 * requisition screen.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Linq;


namespace MelveLin.Application.Oficina.Modulo
{
    #region Classe
    public partial class AtendimentoOficinaModulo : MelveLin.Infra.Modulos.BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Reads the part line, runs any brand-specific bookkeeping, then returns the items through
        /// DevolucaoItens and returns a fixed success message. The TOYO event and the NISS recall
        /// history are written before DevolucaoItens runs, so they happen even when the return
        /// reports false; only the SCA queue entry depends on that result.
        /// </summary>
        public string TerminaExcluirEVendaPerdidaPeca(ExcluirPecaBaseRequest request)
        {
            var gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo(request.Empresa, request.Revenda);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();

            // The part is matched only by NroLancamento within the parts of this OS and contact;
            // if there is no match the whole operation stops with a 412 error before any side
            // effect.
            var reg = ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato).Find(x => x.NroLancamento == request.NroLancamento);
            if (reg == null)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Peça não encontrado!", null, 412, "", null);
            }

            var ordemServicoModel = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);
            var ofiAtendimentoModel = new OfiAtendimentoModulo().ObterAtendimento(request.Empresa, request.Revenda, request.Contato);
            // Insere Evento DCheck para Selrozo
            if (gerRevendaModulo.Marca == "TOYO")
            {
                (new MelveLin.Fabrica.Selrozo.Modulos.ToyEventoModulo(request.Empresa, request.Revenda))
                    .InserirToyEventoDCheck(ordemServicoModel.Contato, "IOS");
            }
            // Alimenta a tabela de OFI_CONTROLERECALL pra garantia
            if (gerRevendaModulo.Marca == "NISS")
            {
                // The recall history is written only when this project switch is active and the
                // part is a 'G' service type line flagged 'S' in GarRecallLanreria; it is recorded
                // with "E" together with the item, quantity and the attendance's chassis.
                var projAtivo654 = (new MelveLin.Utils.Geral.GerProjetosModulo(null)).ProjetoAtivoGerProjetos(new GerProjetosModel
                {
                    Descricao = "ProjetoGarRecallAtivo",
                    Projeto = "P639"
                });
                if (projAtivo654 && reg.TipoServicoOs == 'G' & reg.GarRecallLanreria == 'S')
                {
                    new OfiControleRecallModulo().RegistraHistoricoControleRecall(request.Empresa, request.Revenda, request.Contato, reg.ItemEstoque, reg.Quantidade, ofiAtendimentoModel.Chassi, "E");
                }
            }


            // Passes the quantity and launch number taken from the stored part line rather than
            // from the request, so the full recorded quantity is returned.
            if (DevolucaoItens(request.Empresa, request.Revenda, request.Usuario, request.Contato, reg.NroOs, reg.NroLancamento, reg.Quantidade))
            {


                if (gerRevendaModulo.Marca == "SCA")
                {
                    // Queues the change for sending with action 2 and event 'P'; a part with no
                    // solicitation launch number is sent with launch number 0.
                    new Fabrica.Scania.Services.ScaOsEnviarService().GravaFilaOSEnviar(new DTO.Requests.Fabrica.Scania.ScaOsEnviarRequest
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = ordemServicoModel.Contato,
                        NroOs = request.NroOs,
                        Acao = 2, //operação incluir/alterar
                        Evento = 'P', //operacao peca 
                        NroSolicitacao = reg.NroSolicitacao,
                        NroLancamento = reg.NroLancamentoSol ?? 0,
                        Quantidade = reg.Quantidade,
                        DesItemEstoque = reg.DesItemEstoque,
                        ItemEstoquePub = reg.ItemEstoquePub
                    });
                }

            }

            return string.Format("{0} excluído(s) com sucesso!", "Peça");
        }

        /// <summary>
        /// Returns whatever FuncoesGeraisOficinaModulo.DevolucaoItens returns; the romaneio
        /// renumbering and reprint below are driven separately by its finalizouCorrentemente out
        /// flag, and the other out values are not used here.
        /// </summary>
        public bool DevolucaoItens(int empresa, int revenda, int usuario, long contato, int nroOs, int nroLancamento, double qtd)
        {
            // Only the date part is kept, so every requisition updated in this call gets the same
            // day with no time.
            var dataSistema = DateTime.Now.Date;
            bool finalizouCorrentemente;
            var regOS = new OfiOrdemServicoModulo().ObterConPecaOs(empresa, revenda, nroOs);
            var ofiPecaOSModulo = new OfiPecaOSModulo();
            var retorno = new FuncoesGeraisOficinaModulo()
                .DevolucaoItens(empresa, revenda, usuario, contato, nroOs, nroLancamento, qtd, regOS, out finalizouCorrentemente, out var mensagem, out var tipoOperacao, out var valorProduto, new MelveLin.Pecas.Modulos.PecParametrosDMSModulo(), new OrdemServicoModulo(), new MelveLin.Application.Pecas.Modulo.ConfiguraRomaneioModulo());

            if (finalizouCorrentemente)
            {
                var pecRomaneiroModulo = new MelveLin.Pecas.Modulos.PecRomaneioModulo();
                // Loads all romaneio rows for this contact, so rows from earlier operations on the
                // same contact are also walked and reprinted.
                var romaneioNovo = pecRomaneiroModulo.ObterRegistroPecRomaneio(new DTO.Models.Pecas.PecRomaneioBaseModel { Empresa = empresa, Revenda = revenda, Contato = contato });
                
                if (romaneioNovo.IsAny())
                {
                    // Rows are grouped by printer in the order they come back. The first row's
                    // printer is the starting printer, so the leading rows sent to that printer keep
                    // their original romaneio number; from the first printer change on, each run of
                    // rows takes a new number.
                    var impressora = romaneioNovo[0].Impressora;
                    // Stays null until the first printer change, which is what lets the leading
                    // rows keep their original number. Example: printers A, A, B, B, A give the
                    // first two rows their own numbers, both B rows one new number, and the last A
                    // row a second new number.
                    long? romaneioAtual = null;
                    foreach (var item in romaneioNovo)
                    {
                        var numRomaneioOriginal = item.Romaneio;
                        // Only rows of type 'D' are renumbered and marked 'I'; other rows are left
                        // as they are but still take part in the reprint below.
                        if (item.Tipo == 'D')
                        {
                            //se mudar de impressora, atribuir um novo numero de romaneio
                            if (item.Impressora != impressora) {
                                impressora = item.Impressora;
                                // Draws the next value of the PEC_ROMANEIO.ROMANEIO sequence each
                                // time the printer changes, so going back to an earlier printer
                                // also gets a fresh number.
                                romaneioAtual = funcoesGerais.BuscaProximoNumero(empresa, revenda, "PEC_ROMANEIO", "ROMANEIO");
                            }
                            if (romaneioAtual.HasValue)
                            {
                                item.Romaneio = romaneioAtual.Value;
                            }
                            item.Situacao = 'I';
                            // The row is located by its number before the change and rewritten
                            // with situation 'I' and the number now held in item.Romaneio, which
                            // is why the original is saved first.
                            pecRomaneiroModulo.AlteraRegistroPecRomaneio(empresa, revenda, numRomaneioOriginal, contato, item.NroLancamento, item.ItemEstoque, 'I', item.Romaneio);

                            // Keeps the OS part requisition pointing at the same romaneio number
                            // as the updated row, with the system date.
                            ofiPecaOSModulo.AlteraRequisicaoPecaOs(empresa, revenda, item.NroOs, item.NroLancamento, dataSistema, item.Romaneio);
                        }
                    }
                    // Built over every loaded row, including non-'D' rows, and Distinct makes each
                    // romaneio number reprint once.
                    var romaneiosIdentificadores = romaneioNovo.Select(x => x.Romaneio).Distinct();
                    foreach (var romaneio in romaneiosIdentificadores)
                    {
                        new MelveLin.Pecas.Modulos.PecRomaneioModulo().ReimprimeRomaneio(new DTO.Models.Pecas.RomaneioIdentificador
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Romaneio = romaneio,
                            Usuario = usuario,
                            Contato = contato
                        });
                    }
                }
            }
            return retorno;
        }
        /// <summary>
        /// Asks BloqueioTipoServico whether the change from vlrAnterior to vlrAtual is allowed for
        /// the service type, with the value taken without discount. Return 1 means the user lacks
        /// permission for the category and 2 means the value is above the allowed maximum, and both
        /// throw 412; any other return lets the call end silently.
        /// </summary>
        public void VerificaVlrCategoriaOS(int empresa, int revenda, int usuario, int nroOs, string tipoServicoOs, decimal vlrAnterior, decimal vlrAtual, string tipo)
        {
            var retorno = new FuncoesGeraisOficinaModulo().BloqueioTipoServico(empresa, revenda, 0, usuario, 0, nroOs, vlrAnterior, vlrAtual, tipo, tipoServicoOs, vlrSemDesconto: true);
            //Tratamento do erro
            switch (retorno)
            {
                case 1://usuário não tem permissão para usar a categoria, permissão por usuário
                    throw new MelveLin.ExceptionManager.BeltaroException("Para utilizar o tipo de serviço é necessário autorização. Monte um orçamento e envie para aprovação.", "", null, 412, "", null);
                case 2: //usuário não pode aprovar valor acima do max permitido, 
                    throw new MelveLin.ExceptionManager.BeltaroException("Valor superior ao permitido para a categoria. Monte um orçamento e envie para aprovação.", "", null, 412, "", null);
            }
        }
        public void NotaRemessaServicoTerceiro(NotaRemessaServicoTerceiroRequest request)
        {
            var ordemServicoModulo = new OfiOrdemServicoModulo();
            // Finds the service line by launch number among the OS services; a missing line stops
            // with a 412 error.
            var reg = ordemServicoModulo.RetornaDadosServicoOficina(request.Empresa, request.Revenda, request.NroOs, false).Find(x => x.NroLancamento == request.NroLancamento);
            if (reg == null)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Serviço não encontrado!", null, 412, "", null);
            }

            // A service with no requisition number is queried with 0; a null result or a
            // requisition number of zero or less is treated as having no third-party remittance.
            var consultaRemessaTerceiroModel = ConsultaRemessaTerceiro(reg.Empresa, reg.Revenda, reg.NroRequisicaoServ ?? 0);
            if (consultaRemessaTerceiroModel == null || consultaRemessaTerceiroModel.NroRequisicaoServ <= 0)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Não possui remessa terceiro!", null, 412, "", null);
            }

            // A remittance note with status 'F' means the next note is an entry; anything else
            // means an exit, and this only changes the wording of the error below.
            var tipoRemessa = consultaRemessaTerceiroModel.Status == 'F' ? "Entrada" : "Saída";
            // Builds a query that yields 1 when some transaction type is flagged NOTAS_DE_REMESSA
            // = 'S'; on Oracle it must also be TIPO 'E' with SUBTIPO_TRANSACAO 'D', and otherwise
            // TIPO 'S'. FROM DUAL is added only for Oracle.
            var responseTexto = "SELECT 1 " + (base.DbContext.IsOracle() ? "FROM   DUAL" : "") +
                                @"
                            WHERE  EXISTS( SELECT  1 " +
                                                                 @"
                                                 FROM    FAT_TIPO_TRANSACAO 
                                                 WHERE   NOTAS_DE_REMESSA = 'S'
                                                 "
                                                 + (base.DbContext.IsOracle() ?
                                                     @" AND TIPO = 'E' AND  SUBTIPO_TRANSACAO = 'D' "
                                                     : @" AND TIPO = 'S' "
                                                     ) + " )";

            string response = base.DbContext.ExecuteScalar<string>(responseTexto);
            // When no such type exists the scalar is not "1", and the message lists the flags to
            // set, adding the Devolução subtype for the entry case.
            if (response != "1")
            {
                throw new MelveLin.ExceptionManager.BeltaroException($"Para continuar deve ser configurado um Tipo de Transação de {tipoRemessa} " +
                    @" (Menu: Faturamento > Cadastros > Tipos de Transação)" +
                                       $"marcando os parâmetros 'Descrição Livre {(tipoRemessa.Equals("Entrada") ? ", 'Notas de Remessa' e o Subtipo da Transação deve ser de 'Devolução'" : " e 'Notas de Remessa'")}", null, 412, "", null);
            }
            RemessaTerceirosValido(consultaRemessaTerceiroModel);
            throw new BeltaroException("Ação em desenvolvimento, realize o fluxo pelo o MelveLin Desktop!", null, 412, "", null);
        }

        /// <summary>
        /// Checks only remittances whose note has status 'F': series "DL" means the note is still
        /// pending at the cash front, and a note of type 'E' that is neither in situation 'A' nor
        /// has Cstat 100 is reported as failed. Every other case returns true, so the method never
        /// returns false. The caller has already ruled out a null model.
        /// </summary>
        public bool RemessaTerceirosValido(ConsultaRemessaTerceiroModel model)
        {
            if (model.Status == 'F')
            {
                if (model.SerieNotaFiscal == "DL")
                {
                    throw new BeltaroException($"A Nota Fiscal Eletrônica {model.NumeroNotaFiscal}-{model.SerieNotaFiscal} está pendente no Frente Caixa.", null, 412, "", null);
                }

                if (model.NfeSituacao != 'A' && model.Cstat != 100 && model.TipoNf == 'E')
                {
                    throw new BeltaroException($"A Nota Fiscal Eletrônica {model.NumeroNotaFiscal}-{model.SerieNotaFiscal} apresentou erros no envio. Verifique os erros encontrados e tente reenviar novamente a nota.", null, 412, "", null);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the active ('A') third-party requisition with its remittance note, the billing
        /// header and the transaction subtype through left joins, so the note fields can be null.
        /// The OR filter keeps the row when the note series is DL, when the requisition has no
        /// remittance of type 'E', when a note with FATOPERACAO_ORIGINAL is not in status 'F', or
        /// when a note in status 'F' has CSTAT other than 100. A requisition with no remittance row
        /// at all has a null NFR.EMPRESA, the inner subquery then finds nothing, and the row is
        /// still returned with empty note fields.
        /// </summary>
        public ConsultaRemessaTerceiroModel ConsultaRemessaTerceiro(int empresa, int revenda, long nroRequisicaoServ)
        {
            string select = @"SELECT 
                          FMC.NFE_SITUACAO NfeSituacao,
                          FMC.CSTAT Cstat,
                          FMC.TIPO_NF TipoNf,
                          FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                          FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                          FMC.STATUS Status,
                          FTT.SUBTIPO_TRANSACAO SubtipoTransacao, 
                          ORS.VALOR_CUSTO ValorCusto, 
                          ORS.NRO_REQUISICAO_SERV NroRequisicaoServ, 
                          ORS.FORNECEDOR Fornecedor, 
                          NFR.TIPO_REMESSA TipoRemessa
                        FROM 
                          OFI_REQUISICAO_SERVTERC ORS
                          LEFT JOIN OFI_NF_REMESSA_REQ_SERVTERC NFR ON ORS.EMPRESA = NFR.EMPRESA 
                          AND ORS.REVENDA = NFR.REVENDA 
                          AND ORS.NRO_REQUISICAO_SERV = NFR.NRO_REQUISICAO_SERV 
                          LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON FMC.EMPRESA = NFR.EMPRESA 
                          AND FMC.REVENDA = NFR.REVENDA 
                          AND FMC.NUMERO_NOTA_FISCAL = NFR.NUMERO_NOTA_FISCAL 
                          AND FMC.SERIE_NOTA_FISCAL = NFR.SERIE_NOTA_FISCAL 
                          AND FMC.TIPO_TRANSACAO = NFR.TIPO_TRANSACAO 
                          AND FMC.CONTADOR = NFR.CONTADOR 
                          LEFT JOIN FAT_TIPO_TRANSACAO FTT ON FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                        WHERE 
                          ORS.EMPRESA = :empresa
                          AND ORS.REVENDA = :revenda
                          AND ORS.NRO_REQUISICAO_SERV = :nroRequisicaoServ
                          AND ORS.SITUACAO = 'A' 
                          AND (
                            (FMC.SERIE_NOTA_FISCAL = 'DL') 
                            OR (
                              NOT EXISTS(
                                SELECT 
                                  1 
                                FROM 
                                  OFI_NF_REMESSA_REQ_SERVTERC NFR_IN 
                                WHERE 
                                  NFR_IN.EMPRESA = NFR.EMPRESA 
                                  AND NFR_IN.REVENDA = NFR.REVENDA 
                                  AND NFR_IN.NRO_REQUISICAO_SERV = NFR.NRO_REQUISICAO_SERV 
                                  AND NFR_IN.TIPO_REMESSA = 'E'
                              )
                            ) 
                            OR (
                              FMC.FATOPERACAO_ORIGINAL IS NOT NULL 
                              AND FMC.STATUS <> 'F'
                            ) 
                            OR (
                              FMC.STATUS = 'F' 
                              AND FMC.CSTAT <> 100
                            )
                          ) ";
            // The anonymous object's property names match the :empresa, :revenda and
            // :nroRequisicaoServ bind names in the query.
            return base.DbContext.Obter<ConsultaRemessaTerceiroModel>(select, new { empresa, revenda, nroRequisicaoServ });

        }


        /// <summary>
        /// Validates that the part line exists, that maintenance is still open for its service
        /// type, and that the user holds the function for that type. It then runs the solicitation
        /// closing check. No data is changed here. The result only tells the caller to open the
        /// part requisition screen for this OS.
        /// </summary>
        public DevolverPecaResult DevolverPeca(DevolverPecaRequest request)
        {
            var retorno = new DevolverPecaResult();
            var gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo(request.Empresa, request.Revenda);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var reg = ofiOrdemServicoModulo.RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato).Find(x => x.NroLancamento == request.NroLancamento);
            if (reg == null) throw new MelveLin.ExceptionManager.BeltaroException("Peça não encontrado!", null, 412, "", null);

            // LiberaManutencao gets the service type as a one-character string; a false result
            // means the type is closed or the OS no longer accepts entries.
            if (!ofiOrdemServicoModulo.LiberaManutencao(request.Empresa, request.Revenda, reg.NroOs, reg.TipoServicoOs.ToString()))
                throw new MelveLin.ExceptionManager.BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null, 412, "", null);

            if (reg.TipoServicoOs == 'I')
            {
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, 443))
                {
                    throw new MelveLin.ExceptionManager.BeltaroException($"O usuário não possui permissão na função [{"443-" + funcoesGerais.BuscaDescricaoFuncao(443) + "Processo abortado."}]. ", null, 412, "", null);
                }
            }
            if (reg.TipoServicoOs == 'E')
            {
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, 444))
                {
                    throw new MelveLin.ExceptionManager.BeltaroException($"O usuário não possui permissão na função [{"444-" + funcoesGerais.BuscaDescricaoFuncao(444) + "Processo abortado."}]. ", null, 412, "", null);
                }
            }
            if (reg.TipoServicoOs == 'G')
            {
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, 445))
                {
                    throw new MelveLin.ExceptionManager.BeltaroException($"O usuário não possui permissão na função [{"445-" + funcoesGerais.BuscaDescricaoFuncao(445) + "Processo abortado."}]. ", null, 412, "", null);
                }
            }
            if (reg.TipoServicoOs == 'R')
            {
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, 446))
                {
                    throw new MelveLin.ExceptionManager.BeltaroException($"O usuário não possui permissão na função [{"446-" + funcoesGerais.BuscaDescricaoFuncao(446) + "Processo abortado."}]. ", null, 412, "", null);
                }
            }
            if (gerRevendaModulo.Marca == "SCA")
            {
                // On SCA dealers, type C reuses function 445, the same one required for type G.
                if (reg.TipoServicoOs == 'C')
                {
                    if (!funcoesGerais.PermissaoFuncao(request.Usuario, 445))
                    {
                        throw new MelveLin.ExceptionManager.BeltaroException($"O usuário não possui permissão na função [{"445-" + funcoesGerais.BuscaDescricaoFuncao(445) + "Processo abortado."}]. ", null, 412, "", null);
                    }
                }
            }

            // Runs after the permission checks, so a user without permission gets the permission
            // error first.
            ValidaEncerrarOsPorSolicitacaoScania(request.Empresa, request.Revenda, request.NroOs, reg.NroSolicitacao, "Peça");

            retorno.AbrirTelaRequisicaoPecaOs = true;
            retorno.NroOs = request.NroOs;
            return retorno;
        }

    }
    #endregion 

}
