/*
 * Builds the oficina service-visit (OFI_ATENDIMENTO) reads and the starting model for a new visit,
 * going through DbContext and several other modules. ObterAtendimentoComSolicitacao loads one
 * visit and, under it, its solicitations with their pieces and services. ObterListaAtendimento
 * searches visits by filters and, when none match, looks for the vehicle's current owner instead.
 * IniciarAtendimentoOfi checks the customer, vehicle record, seller and open bookings, then fills
 * an unsaved OfiAtendimentoPadraoModel. Several checks throw a BeltaroException that carries a
 * dialog, and the caller must call again with an answer field filled in before the method goes on.
 */
namespace MelveLin.Oficina.Modulo
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using MelveLin.Infra.Modulos;
    using MelveLin.Infra.Utils;
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.DTO.Requests.Oficina.Atendimento;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.DTO.Models;
    using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
    using MelveLin.DTO.Interfaces.Oficina;
    using MelveLin.ExceptionManager;
    using MelveLin.Geral.Modulos;
    using MelveLin.Utils;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.Faturamento.Modulo;
    using MelveLin.Oficina.Modulo;
    using MelveLin.Veiculo.Modulo;
    using System.Linq;

    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        #region Public Methods

        /// <summary>
        /// Obtém Ofi Atendimento - Solicitação
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Contato"></param>
        /// <returns>
        /// OfiAtendimentoComSolicitacaoModel
        /// </returns>
        public OfiAtendimentoComSolicitacaoModel ObterAtendimentoComSolicitacao(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            // The three key values are written into the SQL text instead of being bound, so Obter
            // is given null as its parameter object.
            string sql = $" {SQL_SELECT_OFI_ATENDIMENTO} \n" +
                                $"                                    Where OfiAtendimento.EMPRESA = {pEmpresa} \n" +
                                $"                                        and OfiAtendimento.REVENDA = {pRevenda}\n" +
                                $"                                        and OfiAtendimento.CONTATO = {pContato}";

            // Every read in this method uses the caller's transaction when one is given, so nested
            // lookups see the same unit of work.
            OfiAtendimentoComSolicitacaoModel atendimento = DbContext.Obter<OfiAtendimentoComSolicitacaoModel>(sql, null, transaction);

            // A null result means no visit row matched the key and falls through to the 412
            // exception at the end.
            if (atendimento != null)
            {
                // The three helper modules are created on each call and used only to fill the
                // solicitation list below.
                OfiSolicitacaoModulo solicitacaoModulo = new OfiSolicitacaoModulo();
                OfiPecaSolicitadaModulo pecaModulo = new OfiPecaSolicitadaModulo();
                OfiServicoSolicitadoModulo servicoModulo = new OfiServicoSolicitadoModulo();
                var listaSolicitacoes = solicitacaoModulo.ObterListaOfiSolicitacao(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, transaction);
                // Solicitacoes is assigned only when at least one solicitation exists; with none,
                // the property is left as the model created it.
                if (listaSolicitacoes != null && listaSolicitacoes.Count > 0)
                {
                    atendimento.Solicitacoes = new List<OfiSolicitacaoComItemModel>();
                    foreach (var solicitacao in listaSolicitacoes)
                    {
                        // Each base solicitation is converted into the item-carrying model so that
                        // its Pecas and Servicos can be attached.
                        var solicitacaoComItem = CNPUtilsInfra.ConverteObjeto<OfiSolicitacaoComItemModel>(solicitacao, null);
                        // Pieces and services are both found by the four-part key of company,
                        // dealership, contact and solicitation number.
                        solicitacaoComItem.Pecas = pecaModulo.ObterOfiPecaSolicitada(solicitacaoComItem.Empresa, solicitacaoComItem.Revenda, solicitacaoComItem.Contato, solicitacaoComItem.NroSolicitacao, true, transaction);
                        solicitacaoComItem.Servicos = servicoModulo.ObterOfiServicoSolicitadoPorContato(solicitacaoComItem.Empresa, solicitacaoComItem.Revenda, solicitacaoComItem.Contato, solicitacaoComItem.NroSolicitacao, true, transaction);

                        atendimento.Solicitacoes.Add(solicitacaoComItem);
                    }
                }

                return atendimento;
            }

            // Reached only when no visit matched, and raised with status 412.
            throw new BeltaroException($"[Erro 2801] Atendimento [{pContato}] não localizado.", null, 412);
        }

        /// <summary>
        /// Busca a assinatura do cliente
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="contato"></param>
        /// <param name="transaction"></param>
        /// <returns>Retorna o código da Assinatura do cliente</returns>
        public long? ObterAssinaturaCliente(int empresa, int revenda, int? nroOs, long? contato = null, Boolean checkout = false, IDbTransaction transaction = null)
        {
            // An OS number, when given, takes priority over the contact. Because OFI_ORDEM_SERVICO
            // is left-joined, a visit with no service order can only be found by contact.
            var campoWhere = nroOs != null ? "oo.NRO_OS = :NroOs" : "oa.CONTATO = :Contato";

            // checkout chooses between the delivery signature column and the normal one. The same
            // flag chooses the column in AtualizaAssinaturaCliente, so the two calls pair up.
            var sql = $@"
                            select {(checkout ? "ID_ASSINATURA_CLIENTE_ENTREGA" : "ID_ASSINATURA_CLIENTE")}
                            from OFI_ATENDIMENTO oa
                            left join OFI_ORDEM_SERVICO oo on (oo.EMPRESA = oa.EMPRESA
					                                        and oo.REVENDA = oa.REVENDA
					                                        and oo.CONTATO = oa.CONTATO)
                            WHERE oa.EMPRESA = :Empresa
                            AND oa.REVENDA = :Revenda
                            AND {campoWhere}
                            ";
            // Both NroOs and Contato are always supplied, but only the one named in campoWhere is
            // referenced by the SQL.
            var ret = DbContext.ObterScalar<long?>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOs = nroOs,
                Contato = contato
            }, transaction);

            return ret;
        }

        /// <summary>
        /// Atualiza o campo de Assinatura do cliente
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="assinaturaCliente"></param>
        /// <param name="transaction"></param>
        /// <returns>Indicação de sucesso na atualização</returns>
        public string AtualizaAssinaturaCliente(int empresa, int revenda, long contato, long? assinaturaCliente, bool checkout = false, IDbTransaction transaction = null)
        {
            // The column is chosen the same way as in ObterAssinaturaCliente:
            // ID_ASSINATURA_CLIENTE_ENTREGA when checkout is true, otherwise
            // ID_ASSINATURA_CLIENTE.
            var sql = @"
                        UPDATE OFI_ATENDIMENTO
                        SET " + (checkout ? "ID_ASSINATURA_CLIENTE_ENTREGA" : "ID_ASSINATURA_CLIENTE") + @" = :AssinaturaCliente
                        WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND CONTATO = :Contato
                        ";

            try
            {
                
                int retorno = DbContext.Execute(sql, new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    AssinaturaCliente = assinaturaCliente,
                }, transaction);

                // Execute returns the affected row count. A key that matches no row gives 0 and
                // the "nothing updated" text instead of an exception.
                if (retorno > 0)
                {
                    // The count is joined directly to the text, so one updated row yields
                    // "1Registro(s) atualizado(s) com sucesso.".
                    return retorno + "Registro(s) atualizado(s) com sucesso.";
                }
                else
                {
                    return "Nenhum registro foi atualizado.";
                }



            }
            catch (Exception ex)
            {
                // Any database failure is rethrown as a BeltaroException with status 412, and the
                // full original exception text is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_ATENDIMENTO'." +
                                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Obtém Politica Preco do atendimento
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pRevenda"></param>
        /// <param name="pContato"></param>
        /// <returns>
        /// Código da política de preço
        /// </returns>
        public int ObterPoliticaPreco(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            // Reads the single POLITICA_PRECO value of the visit identified by company, dealership
            // and contact.
            string sql = "Select POLITICA_PRECO From OFI_ATENDIMENTO" +
                              " Where EMPRESA = :Empresa" +
                                " AND REVENDA = :Revenda and CONTATO = :Contato";

            return DbContext.ObterScalar<int>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction);
        }

        public AtendimentoResult ObterListaAtendimento(AtendimentoRequest request)
        {
            // At least one of the seven filters must be set. Company and dealership alone are
            // refused, so the search never lists every visit of a dealership.
            if (!request.CodigoContato.HasValue && !request.Situacao.HasValue && string.IsNullOrEmpty(request.Placa) && string.IsNullOrEmpty(request.Chassi) && !request.NumeroOrdemServico.HasValue && !request.NumeroOrcamento.HasValue && !request.CodigoCliente.HasValue)
            {
                throw new BeltaroException("Informe os dados dos filtros.");
            }

            // Used only for the chassis ownership check, which appears in both the main and the
            // fallback query.
            FuncoesGeraisOficinaModulo funcaoParametros = new FuncoesGeraisOficinaModulo();

            // DISTINCT is needed because the left join to OFI_SOLICITACAO returns one row per
            // solicitation, and none of its columns is selected. A visit with three solicitations
            // would otherwise appear three times.
            string sql = @" select distinct ATENDE.EMPRESA         as CodigoEmpresa,
                                            ATENDE.REVENDA         as CodigoRevenda,
                                            ATENDE.CONTATO         as Atendimento,
                                            OS.NRO_OS              as NumeroOrdemServico,
                                            ATENDE.PLACA           as Placa,
                                            ATENDE.VENDEDOR        as CodigoVendedor,
                                            CONTATO.DTA_CONTATO    as DataContato,
                                            ATENDE.DTA_AGENDAMENTO as DataAgendamento,
                                            ATENDE.CHASSI          as Chassi,
                                            CONTATO.CLIENTE        as Cliente
                                       from OFI_ATENDIMENTO ATENDE inner join CAC_CONTATO CONTATO       on CONTATO.EMPRESA = ATENDE.EMPRESA 
                                                                                                       and CONTATO.REVENDA = ATENDE.REVENDA
                                                                                                       and CONTATO.CONTATO = ATENDE.CONTATO
                                                                   left outer join OFI_ORDEM_SERVICO OS on OS.EMPRESA = ATENDE.EMPRESA
                                                                                                       and OS.REVENDA = ATENDE.REVENDA
                                                                                                       and OS.CONTATO = ATENDE.CONTATO
                                                                   left outer join OFI_SOLICITACAO SOL  on SOL.EMPRESA = ATENDE.EMPRESA
                                                                                                       and SOL.REVENDA = ATENDE.REVENDA
                                                                                                       and SOL.CONTATO = ATENDE.CONTATO
                                                                   left outer join FAT_CLIENTE FCL      on FCL.CLIENTE = CONTATO.CLIENTE
                                      where ATENDE.EMPRESA = :CodigoEmpresa
                                        and ATENDE.REVENDA = :CodigoRevenda ";

            // Each optional filter appends an AND clause. Its named placeholder is later bound
            // from the property of the same name on request.
            if (request.CodigoContato.HasValue)
            {
                sql += " AND ATENDE.CONTATO = :CodigoContato ";
            }
            if (request.Situacao.HasValue)
            {
                // Only Aberto (SITUACAO 0 or 1) and Cancelado (SITUACAO 9) add a clause; any other
                // value of Situacao leaves the situation unfiltered.
                switch (request.Situacao)
                {
                    case AtendimentoRequest.EnumSituacao.Aberto: sql += " AND ATENDE.SITUACAO in (0, 1) "; break;
                    case AtendimentoRequest.EnumSituacao.Cancelado: sql += " AND ATENDE.SITUACAO = 9 "; break;
                }
            }
            else
            {
                // Without a Situacao filter, rows with SITUACAO 8 are excluded.
                sql += " AND ATENDE.SITUACAO <> 8 ";
            }

            if (!string.IsNullOrEmpty(request.Placa))
            {
                sql += " AND ATENDE.PLACA = :Placa ";
            }

            if (!string.IsNullOrEmpty(request.Chassi))
            {
                // A chassis with no owner record stops the search with a 412 before any query
                // runs.
                if (funcaoParametros.NaoExisteFichaProprietario(request.Chassi))
                {
                    throw new BeltaroException("Chassi informado não pertence a nenhum cliente!", null, 412);
                }
                sql += " AND ATENDE.CHASSI = :Chassi ";
            }

            if (request.NumeroOrdemServico.HasValue)
            {
                // This filter applies to the left-joined OFI_ORDEM_SERVICO, so it keeps only
                // visits that have a service order with that number.
                sql += " AND OS.NRO_OS = :NumeroOrdemServico ";
            }
            if (request.NumeroOrcamento.HasValue)
            {
                // This filters on the joined solicitations, matching visits where any solicitation
                // carries the budget number.
                sql += $" AND SOL.NRO_ORCAMENTO = :NumeroOrcamento ";
            }
            if (request.CodigoCliente.HasValue)
            {
                sql += " AND CONTATO.CLIENTE = :CodigoCliente ";
            }

            // Sorting by contact makes the first row, used for NroCliente and NroChassi below, the
            // visit with the lowest contact number.
            sql += " ORDER BY ATENDE.CONTATO ";

            AtendimentoResult retorno = new AtendimentoResult();

            // request itself is the parameter object, so CodigoEmpresa, CodigoRevenda and every
            // other placeholder are read from its properties.
            var atendimento = DbContext.ObterLista<AtendimentoBase>(sql, request);

            retorno.Atendimento = atendimento;

            // With no visit found, the method falls back to finding the vehicle's current owner so
            // the caller still gets a customer and chassis.
            if (atendimento == null || atendimento.Count == 0)
            {
                // Joins owner records marked PROPRIETARIO_ATUAL = 'S' to their vehicle record and
                // customer, so only current owners are returned.
                sql = "select OFP.CLIENTE NroCliente, FC.NOME, OFS.CHASSI NroChassi, OFS.PLACA \n" +
                        "                        from OFI_FICHA_PROPRIETARIO OFP, OFI_FICHA_SEGUIMENTO OFS, FAT_CLIENTE FC \n" +
                        "                        where OFP.CHASSI = OFS.CHASSI\n" +
                          "                          and OFP.PROPRIETARIO_ATUAL = 'S'\n" +
                          "                          and OFP.CLIENTE = FC.CLIENTE ";
                if (!string.IsNullOrEmpty(request.Placa))
                {
                    sql += " AND OFS.PLACA = :Placa ";
                }

                if (!string.IsNullOrEmpty(request.Chassi))
                {
                    if (funcaoParametros.NaoExisteFichaProprietario(request.Chassi))
                    {
                        throw new BeltaroException("Chassi informado não pertence a nenhum cliente!", null, 412);
                    }
                    sql += " AND OFS.CHASSI = :Chassi ";
                }
                if (request.CodigoCliente.HasValue)
                {
                    sql += " AND OFP.CLIENTE = :CodigoCliente ";
                }
                // With no plate, chassis or customer filter, this clause forces an empty result.
                // The method then throws "Nenhum veículo encontrado" instead of returning an
                // arbitrary owner.
                if (string.IsNullOrEmpty(request.Placa) && string.IsNullOrEmpty(request.Chassi) && !request.CodigoCliente.HasValue)
                {
                    sql += " AND 1 = 0 ";
                }

                // Ordering by customer name decides which owner's data is taken when several rows
                // match.
                sql += "order by FC.NOME ";

                // Only the plate, chassis and customer filters narrow this query; a search by
                // contact, order, budget or situation alone matches no owner.
                var atendimentoVeiculo = DbContext.ObterLista<AtendimentoResult>(sql, request);

                // Only the first owner row is used. retorno.Atendimento keeps the empty or null
                // visit list from the first query.
                if (atendimentoVeiculo.Count > 0)
                {
                    retorno.NroCliente = atendimentoVeiculo.FirstOrDefault().NroCliente;
                    retorno.NroChassi = atendimentoVeiculo.FirstOrDefault().NroChassi;
                }
                else
                {
                    // An empty fallback result is reported as an exception, so the method never
                    // returns with neither visits nor an owner.
                    throw new BeltaroException("Nenhum veículo encontrado para os dados informados.");
                }
            }
            else
            {
                // With visits found, the customer and chassis come from the first visit in contact
                // order.
                retorno.NroCliente = atendimento.FirstOrDefault().Cliente;
                retorno.NroChassi = atendimento.FirstOrDefault().Chassi;
            }

            return retorno;
        }

        /// <summary>
        /// Componente de listagem para seleção de múltiplas Solicitações do Atendimento
        /// </summary>
        /// <param name="request"></param>
        /// <returns>SelRegistro</returns>
        public SelRegistro SelRegistroSolicitacoesAtendimento(SelRegistroSelecionadosRequest request)
        {

            // Lists the visit's solicitations except those with SITUACAO 8, in solicitation-number
            // order; the key values are written directly into the text.
            var sql = $@"SELECT NRO_SOLICITACAO,
                                NRO_ORCAMENTO,
                                DES_SOLICITACAO,
                                TIPO_SERVICO,
                                TIPO_SERVICO_OS
                           FROM OFI_SOLICITACAO
                          where EMPRESA = {request.Empresa}
                            and REVENDA = {request.Revenda}
                            and CONTATO = {request.Contato}
                            and SITUACAO <> 8
                          order by NRO_SOLICITACAO";

            SelRegistro fSelRegistro = new SelRegistro();

            fSelRegistro.fCaption = "Marque as Solicitações do Novo Atendimento";
            // The key is numeric and is taken from the first selected column, NRO_SOLICITACAO.
            fSelRegistro.fChaveTipoString = false;
            fSelRegistro.fCampoChave = "Nro.";
            fSelRegistro.fCampoDescricao = "";
            // Fields in the returned selection are separated by "." and records by ",".
            fSelRegistro.fSeparadorCampo = ".";
            fSelRegistro.fSeparadorRegistro = ",";
            fSelRegistro.fCommandText = sql;

            // The headers match the five selected columns by position, so adding a column to the
            // SQL requires a header here too.
            fSelRegistro.Colunas = new[]
            {
                "Nro.", "Orçamento", "Descrição", "Tipo", "Tp"
            };
            fSelRegistro.fIndice = 0;
            // Multiple choice lets several solicitations be marked at once.
            fSelRegistro.fMultiplaEscolha = true;

            // Solicitations already chosen by the caller are passed in so they show as marked.
            fSelRegistro.fSelecionados = request.Selecionados;

            var select = fSelRegistro;

            // execute runs fCommandText on the same object that is returned, so the caller gets
            // the configuration together with the results.
            select.execute();

            return select;
        }



        /// <summary>
        /// Iniciar Atendimento Ofi
        /// </summary>
        /// <param name="request"></param>
        /// <returns>OfiAtendimentoPadraoModel</returns>
        public OfiAtendimentoPadraoModel IniciarAtendimentoOfi(IniciarAtendimentoOfiModel request)
        {

            // Cliente and chassi are filled by one of the two branches below, and every later step
            // relies on them.
            int Cliente = 0;
            string chassi = "";

            FatClienteModulo fatClienteModulo = new FatClienteModulo();

            // With an existing contact, the vehicle comes from that visit and the customer is its
            // current owner. Otherwise both are taken from the request.
            if (request.Contato > 0)
            {

                chassi = this.ObterAtendimentoOfi(request.Empresa, request.Revenda, (long)request.Contato, null).Chassi;

                // An owner lookup that returns 0 means the chassis has no current owner, which
                // stops the flow.
                Cliente = ofiFichaProprietarioModulo.ObterProprietarioAtualVeiculo(chassi);

                if (Cliente == 0)
                {
                    throw new BeltaroException("Cliente não possui veículo associado.", null, 412);
                }
            }
            else
            {
                // A missing Cliente becomes 0. It must then yield a non-empty name from
                // FatClienteModulo to pass the check below.
                Cliente = request.Cliente.GetValueOrDefault();
                chassi = request.Chassi;

                if (string.IsNullOrEmpty(fatClienteModulo.ObterClienteNome(Cliente)))
                {
                    throw new BeltaroException("Não existe cliente selecionado", null, 412);
                }

                if (string.IsNullOrEmpty(chassi))
                {
                    throw new BeltaroException($"Informação obrigatória não enviada: [{nameof(ObterFichaSeguimentoRequest.Chassi)}].", null, 412);
                }
            }

            ObterFichaSeguimentoRequest fichaSeguimentoRequest = new ObterFichaSeguimentoRequest
            {
                Chassi = chassi
            };

            // The vehicle record for the chassis supplies the plate, model and years, so its
            // absence is a 412 error.
            OfiFichaSeguimento fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(fichaSeguimentoRequest);

            if (fichaSeguimento == null)
            {
                throw new BeltaroException($"Informação não cadastrada no sistema: [{nameof(ObterFichaSeguimentoRequest.Chassi)}].", null, 412);
            }

            
            FatVendedorModulo vendedorModulo = new FatVendedorModulo();

            // The seller is found from the logged-in user. No seller and a seller with Ativo = 'N'
            // both stop the flow, while a null Ativo is accepted.
            int? vendedor = vendedorModulo.ObterVendedor(request.Empresa, request.Revenda, request.Usuario);

            if (vendedor == null)
            {
                throw new BeltaroException("Informação não cadastrada no sistema: [Vendedor].", null, 412);
            }
            else
            {
                FatMntVendedorModel fatMntVendedor = vendedorModulo.GetFatMntVendedor(request.Empresa, request.Revenda, (int)vendedor);
                if (fatMntVendedor.Ativo != null && fatMntVendedor.Ativo == 'N')
                {
                    throw new BeltaroException("Vendedor não está ativo.", null, 412);

                }
            }

            // retorno is created before the booking check so that a "no" answer can return it
            // still blank.
            OfiAtendimentoPadraoModel retorno = new OfiAtendimentoPadraoModel();

            #region Verificar se possui agendamento em aberto
            // Looks for the vehicle's open visits by plate, using the same SITUACAO 0 and 1 that
            // ObterListaAtendimento treats as Aberto.
            string sql = $@"select CONTATO as Contato, 
                                  POSSUI_RECALL as PossuiRecall, 
                                  DTA_AGENDAMENTO as DtaAgendamento, 
                                  SITUACAO as Situacao
                             from OFI_ATENDIMENTO 
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and PLACA   = :Placa
                              and SITUACAO in (0, 1)";

            var agendamentoAberto = DbContext.Obter<ObterAgendamentoVeiculoModel>(sql, new
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Placa = fichaSeguimento.Placa
            });

            if(agendamentoAberto != null)
            {
                // First call: no answer yet, so a yes/no dialog is thrown with status 208. The
                // caller repeats the call with PerguntaPossuiAgendamentoAberto set.
                if (string.IsNullOrEmpty(request.PerguntaPossuiAgendamentoAberto))
                {
                    var fim = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Cliente possui Agendamento em Aberto.Prosseguir?");
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", fim);
                }
                else if (request.PerguntaPossuiAgendamentoAberto != "S")
                {
                    // Any answer other than "S" ends the flow and returns the blank model, so
                    // nothing is filled in.
                    return retorno; 
                }
            
            }


            #endregion

            #region Verificar serviço de recall

            // The dealership's brand description decides the two brand-specific steps: the recall
            // warning here and the condition of use at the end.
            string descricaoMarca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

          

            if (CNPMarcas.VerificaMarca(descricaoMarca,"TOYO"))
            {
                // Only runs when an open visit exists with PossuiRecall 'S'. The warning is thrown
                // once, and the caller passes it by repeating the call with
                // AlertaContinuaAtendimento filled in.
                if (agendamentoAberto?.PossuiRecall == 'S' && string.IsNullOrEmpty(request.AlertaContinuaAtendimento))
                {
                    string msg = "";



                    // A visit still in situation "0" without a booking date gets the wording about
                    // missing scheduling; any other state gets the plain recall warning.
                    if ((agendamentoAberto.Situacao == "0" && agendamentoAberto.DtaAgendamento == null))
                    {
                        msg = string.Format("Aviso, continuando atendimento [{0}] que já possui serviço de recall cadastrado e não contem agendamento!", agendamentoAberto.Contato.ToString());
                    }
                    else
                    {
                        msg = string.Format("Aviso, atendimento [{0}] que possui serviço de recall cadastrado!", agendamentoAberto.Contato.ToString());
                    }


                        var fim = ConfiguracoesComunsDeDialogo.DialogoOk($"{msg}");
                        // An OK-only dialog is thrown with status 208, in the same way as the
                        // booking question.
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", fim);
                    
                  
                }
            }


            #endregion

            // Contato and Situacao are 0 because this model is only the unsaved starting point of
            // a new visit; this method does not insert it.
            retorno.Empresa = request.Empresa;
            retorno.Revenda = request.Revenda;
            retorno.Contato = 0;
            retorno.Usuario = request.Usuario;
            retorno.Situacao = 0;
            retorno.Chassi = fichaSeguimento.Chassi;
            retorno.Placa = fichaSeguimento.Placa;
            retorno.CodFrota = fichaSeguimento.CodFrota;
            retorno.Modelo = fichaSeguimento.Modelo;
            retorno.AnoFabricacao = fichaSeguimento.AnoFabricacao;
            retorno.AnoModelo = fichaSeguimento.AnoModelo;

            VeiModeloModulo modeloModulo = new VeiModeloModulo();
            retorno.DescricaoModelo = modeloModulo.ObterDescricaoModelo(request.Empresa, retorno.Modelo);

            // All four billing and invoicing customer roles start as the resolved owner or the
            // selected customer.
            retorno.ClienteEmissaoNfPecas = Cliente;
            retorno.ClienteFaturamentoPecas = Cliente;
            retorno.ClienteEmissaoNfServicos = Cliente;
            retorno.ClienteFaturamentoServicos = Cliente;
            retorno.Vendedor = (int)vendedor;
            retorno.NomeVendedor = vendedorModulo.ObterVendedorNome(request.Empresa, request.Revenda, retorno.Vendedor);
            retorno.Cliente = Cliente;
            retorno.NomeCliente = fatClienteModulo.ObterClienteNome(Cliente);
            
            OfiParametroModulo parametroModulo = new OfiParametroModulo(request.Empresa, request.Revenda);

            //Politica Preco 
            retorno.PoliticaPreco = parametroModulo.ObterPoliticaPadrao(request.Empresa, request.Revenda, null);

            OfiPoliticaPrecoModulo politicaPrecoModulo = new OfiPoliticaPrecoModulo();
            OfiPoliticaPrecoModel politicaPreco = politicaPrecoModulo.GetOfiPoliticaPreco(request.Empresa, request.Revenda, retorno.PoliticaPreco);

            retorno.DescricaoPoliticaPreco = politicaPreco.DesPolitica;


            // A FormaContato missing from the parameters becomes 0, and its description is looked
            // up with that value.
            retorno.FormaContato = parametroModulo.FormaContato.GetValueOrDefault();

            retorno.DescricaoFormaContato = DbContext.ObterScalar<string>("select DES_FORMA_CONTATO from CAC_FORMA_CONTATO where EMPRESA = :Empresa and FORMA_CONTATO = :FormaContato", new
            {
                Empresa = request.Empresa,
                FormaContato = retorno.FormaContato
            });

            retorno.Departamento = vendedorModulo.ObterDepartamento(request.Empresa, request.Revenda, request.Usuario);

            GerDepartamentoModulo gerDepartamentoModulo = new GerDepartamentoModulo();
            var gerDepartamento = gerDepartamentoModulo.GetGerDepartamento(request.Empresa, request.Revenda, retorno.Departamento);

            // A seller whose department is missing or not identified as "O" only gets a warning in
            // Mensagem. The visit can still be started.
            if (gerDepartamento == null || gerDepartamento.Identificacao != "O")
            {
                retorno.Mensagem = "Departamento do vendedor não pertence a oficina.";
            }

            // The department name is filled whenever the department exists, even when the warning
            // above was set.
            if (gerDepartamento != null)
            {
                retorno.DescricaoDepartamento = gerDepartamento.Nome;

            }

            // These fields are cleared on purpose; they are left for the user to fill in.
            retorno.NroVirada = null;
            retorno.Km = null;
            retorno.Seguradora = null;
            retorno.ValorFranquia = null;
            retorno.CodigoRelacionamentoProprietario = null;
            retorno.DepartamentoFranquiaServico = null;
            retorno.DepartamentoFranquiaPeca = null;
            retorno.ClienteCondutor = null;
            retorno.PrevisaoEntrega = null;
            retorno.Mecanico = null;
            retorno.DataVisita = null;
            retorno.DataValidade = null;
            retorno.CodigoMunicipio = null;
            retorno.Numero = null;
            retorno.Cep = null;
            retorno.CondicaoUso = null;

            // Only for the brand that matches "VW", the condition of use comes from the vehicle
            // record's GrupoManutencao when it is set.
            if (CNPMarcas.VerificaMarca(descricaoMarca, "VW"))
            {
                if (fichaSeguimento.GrupoManutencao != null)
                {
                    retorno.CondicaoUso = fichaSeguimento.GrupoManutencao;
                }
            }

            return retorno;
        }

        /// <summary>
        /// The result is always true. Any failure in VincularVeiculoAtendimento reaches the caller
        /// as an exception.
        /// </summary>
        public bool AlterarVeiculoAtendimentoAutoshop(VincularVeiculoAtendimentoAutoShopRequest request)
        {
            VincularVeiculoAtendimento(request);
            return true;
        }
        #endregion
    }
}
