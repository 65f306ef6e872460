/*
 * Saves a vehicle sale proposal. ManterPropostaGeral first checks the proposal's current
 * situation, the seller, the per-brand parameters and the client's credit block. It then takes one
 * of two routes chosen by the origin code: a full route that asks for confirmation and creates or
 * reuses a CRM contact and its follow-up entries, or a short route that only updates the existing
 * contact. Next it builds an INSERT or an UPDATE of VEI_PROPOSTA from a single shared list of
 * columns and writes the evaluations, vehicle data and negotiations keyed by the final proposal
 * number. GravarClick upserts each negotiation row; its two-argument overload stamps the proposal
 * number on them first.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ComponentModel.Design;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.VeiculoCompartilhado.Modulo;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Classe para manuntecao das proposta de venda de veiculo  
    /// </summary>
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Salva proposta de venda
        /// </summary>
        /// <param name="dados"></param>
        public SalvarPropostaFaaResponse ManterPropostaGeral(SalvarPropostaFaa dados)
        {
            // Modelo is checked before any database read, so a request without it fails at once.
            // Every validation failure in this method uses the same 412 code.
            if (dados.Modelo == null)
            {
                throw new BeltaroException("Campo Modelo precisa ser informado.", null, 412);
            }

            // Used only to work out the origin code below; no other member of this module is
            // called afterwards.
            PropostaGeralModulo propostaGeralMdl = new PropostaGeralModulo();
            // These are assigned only inside particular branches: iLcProximo holds the next
            // follow-up number, iFormaContato the form of contact used for the opening entry,
            // iContatoAux the contact actually worked on, sMmtAux the client's municipality and
            // sObservacaoProv the opening-entry text.
            int iLcProximo, iFormaContato, iContatoAux;
            string sCodigoOrigem, sMmtAux, sObservacaoProv;
            // Interpolated into the text of the approval request below; nothing in this method
            // assigns it afterwards.
            string sVeiculosPeriodo = "";
            string sVendedoresMsg = "";
            // The first evaluation's number is passed, or null when Avaliacao is null or empty,
            // thanks to the null-conditional chain. The result is compared later with "CADASTRO",
            // which selects the full contact route, and with "INCLUSAO", which together with
            // bVeiVeicGM triggers the vehicle reservation near the end.
            sCodigoOrigem = propostaGeralMdl.InicializaCodOrigem(dados.Empresa, dados.Negociacao.Veiculo, dados.NroPedido, dados.Avaliacao?.FirstOrDefault()?.Avaliacao);
            // bVeiVeicGM becomes true only when the CHRY/JEEP Sales Force flag is on, the vehicle
            // is new with sale type 'N', and the user's status is "G". In that case the sale is
            // let through instead of blocked, and the flag later drives the vehicle reservation.
            bool bVeiVeicGM = false;
            bool bPropostaAprovada = false;
            bool bTemAutorizacaoVenda;
            bool bPeriodoTransppVeicMaisNovo = false;
            bool bCadastrarCliTordavik = false;
            bool bSFRenault = false;
            bool bSFChrysler = false;
            bool bMyLornerenLorneren = false;
            // Nothing in this method sets it to false, so the My Lorneren guard in the short route
            // depends only on bMyLornerenLorneren.
            bool bDoMyLorneren = true;
            // The branch's brand code (Marca) selects every brand-specific rule in this method.
            // TipoMarca picks the wording of the opening follow-up entry.
            GerRevendaModulo gerRevendaModelMarca = new GerRevendaModulo(dados.Empresa, dados.Revenda);
            string sMarca = gerRevendaModelMarca.Marca;
            FuncoesGerais funcoesGeraisMdl = new FuncoesGerais();
            // The situation is read as stored before this save. It drives the edit block and the
            // cancellation branch, and it is written back unchanged by the UPDATE.
            string mySituacaoProposta = new DuplicarPropostaModulo().BuscaSituacaoProposta(dados.Empresa, dados.Revenda, dados.Proposta);
            string sNomeSituacaoProp = "";
            // Maps the stored code to a label used only in the "cannot be changed" message. "0"
            // and "*" both read as "Aberta", and a code not listed here leaves the label empty, so
            // the message shows empty brackets.
            switch (mySituacaoProposta)
            {
                case "0":
                    sNomeSituacaoProp = "Aberta";
                    break;
                case "1":
                    sNomeSituacaoProp = "Pendente de Aprovação";
                    break;
                case "2":
                    sNomeSituacaoProp = "Aprovada(Gerencial)";
                    break;
                case "5":
                    sNomeSituacaoProp = "Aprovada(Financeiro)";
                    break;
                case "7":
                    sNomeSituacaoProp = "Nota Fiscal Emitida";
                    break;
                case "8":
                    sNomeSituacaoProp = "Rejeitada";
                    break;
                case "9":
                    sNomeSituacaoProp = "Encerrada";
                    break;
                case "I":
                    sNomeSituacaoProp = "Interna";
                    break;
                case "*":
                    sNomeSituacaoProp = "Aberta";
                    break;
                case "F":
                    sNomeSituacaoProp = "Frente Vaixa";
                    break;
            }
            // Branch-level vehicle parameters feed the edit block, the area-of-activity check, the
            // contact type and subtype, the approval and freeze switches and the reservation
            // length. Its FormaContato can be overwritten in memory further down.
            VeiParametroGeralModel datasetParamVei = new VeiParametroModulo()
                .ObterVeiParametro(dados.Empresa, dados.Revenda);

            // The edit block is skipped only when the sale type is not 'N', the proposal is in
            // situation "7" or "9", and the user holds permission 187. For example, type 'D' in
            // situation "9" with the permission skips the check, while type 'N' in situation "9"
            // is always checked.
            if (dados.TipoVenda == 'N' ||
                !((mySituacaoProposta == "7" || mySituacaoProposta == "9") && funcoesGeraisMdl.PermissaoFuncao(dados.Negociacao.Usuario, 187)))
            {
                // With blocking switched on, any situation other than "0", "I" or "*" throws. A
                // proposal pending approval ("1") is therefore refused with the label "Pendente de
                // Aprovação".
                if (datasetParamVei.BloquearAlteracaoProposta == (int?)BloqueiaAlteracaoProposta.Bloquear)
                {
                    if (mySituacaoProposta != "0" && mySituacaoProposta != "I" && mySituacaoProposta != "*")
                        throw new BeltaroException($"Proposta com situação [{sNomeSituacaoProp}] não pode ser alterada.", null, 412);
                    else if (mySituacaoProposta != "0" && mySituacaoProposta != "1" && mySituacaoProposta != "I" && mySituacaoProposta != "*")
                        throw new BeltaroException($"Proposta com situação [{sNomeSituacaoProp}] não pode ser alterada.", null, 412);
                }
            }

            // A seller with no record passes; only a record whose Ativo flag equals NAO stops the
            // save. The message includes the seller's code and name.
            FatMntVendedorModel datasetVendedor = new FatVendedorModulo()
                .GetFatMntVendedor(dados.Empresa, dados.Revenda, dados.Negociacao.Vendedor);
            if (datasetVendedor != null &&
                datasetVendedor.Ativo == (int)TipoSimNao.NAO)
                throw new BeltaroException($"Vendedor [{datasetVendedor.Vendedor}] - [{datasetVendedor.Nome}] está inativo.\r\n" +
                                  "Vendas não podem ser realizadas por vendedor inativo!", null, 412);

            // Stays 0 unless the full route with IncluirNovaProposta sets it. It is the contact
            // number later used for the follow-up entries, the approval request, the cancellation
            // lookup and the CRM integration check.
            iContatoAux = 0;

            // Tordavik and Citroen share bCadastrarCliTordavik. A brand code is exactly one of
            // these, so at most one of the two reads runs.
            if ("PEUG" == sMarca)
            {
                //Marca Tordavik valida campo Cadastrar Cliente
                bCadastrarCliTordavik = DbContext.ObterScalar<char>(@"select CADASTRAR_CLIENTE 
                                                from PEU_PARAMETRO     
                                              where EMPRESA = :Empresa
                                                and REVENDA = :Revenda",
                                                                    new
                                                                    {
                                                                        Empresa = dados.Empresa,
                                                                        Revenda = dados.Revenda
                                                                    }) == 'S';
            }

            if ("CITR" == sMarca)
            {
                //Marca Citroen valida campo Cadastrar Cliente
                bCadastrarCliTordavik = DbContext.ObterScalar<char>(@"select CADASTRAR_CLIENTE 
                                                from CIT_PARAMETRO     
                                              where EMPRESA = :Empresa
                                                and REVENDA = :Revenda",
                                                                    new
                                                                    {
                                                                        Empresa = dados.Empresa,
                                                                        Revenda = dados.Revenda
                                                                    }) == 'S';
            }

            // Only a stored 'S' turns the flag on. With it, new vehicles of sale type 'N' are
            // refused in both routes.
            if ("RENA" == sMarca)
            {
                //Marca Renault valida campo Utiliza Sales Force
                bSFRenault = DbContext.ObterScalar<char>(@"select UTILIZA_SALES_FORCE 
                                                from REN_PARAMETRO     
                                              where EMPRESA = :Empresa
                                                and REVENDA = :Revenda",
                                                                   new
                                                                   {
                                                                       Empresa = dados.Empresa,
                                                                       Revenda = dados.Revenda
                                                                   }) == 'S';
            }

            // Two brand codes read the same CHR_PARAMETROS row. Unlike the other brand flags, a
            // user with status "G" may still go ahead.
            if ("CHRY" == sMarca || "JEEP" == sMarca)
            {
                //Marca Chrysler valida campo Utiliza Sales Force
                bSFChrysler = DbContext.ObterScalar<char>(@"select UTILIZA_SALES_FORCE 
                                                from CHR_PARAMETROS     
                                              where EMPRESA = :Empresa
                                                and REVENDA = :Revenda",
                                                                   new
                                                                   {
                                                                       Empresa = dados.Empresa,
                                                                       Revenda = dados.Revenda
                                                                   }) == 'S';
            }

            // The HOND flag decides whether VerificaDadosMyLorneren runs. In the full route its
            // message stops the save; in the short route it does not.
            if ("HOND" == sMarca)
            {
                //Marca Lorneren valida campo Utiliza My Lorneren
                bMyLornerenLorneren = DbContext.ObterScalar<char>(@"select UTILIZA_MYHONDA 
                                                from HON_PARAMETRO     
                                              where EMPRESA = :Empresa
                                                and REVENDA = :Revenda",
                                                                   new
                                                                   {
                                                                       Empresa = dados.Empresa,
                                                                       Revenda = dados.Revenda
                                                                   }) == 'S';
            }

            // The full route validates, asks for confirmation, and creates or reuses the contact
            // with its follow-up entries. Any other origin takes the short route at the else
            // below, which repeats the brand and credit checks and then just updates the contact.
            if (sCodigoOrigem == "CADASTRO")
            {
                if (bCadastrarCliTordavik)
                {
                    // Only a new vehicle (TipoNovoUsado.Novo) sold with type 'N' is refused. Used
                    // vehicles and other sale types pass even when the brand flag is on.
                    if (dados.NovoUsado == (int?)TipoNovoUsado.Novo && dados.TipoVenda == 'N')
                    {
                        throw new BeltaroException("Inclusão de proposta de compra (Veículos Novos) deve\n" +
                                                "                                            ser realizada apenas atravás do sistema OPV.", null, 412);
                    }
                }

                if (bSFRenault)
                {
                    if (dados.NovoUsado == (int?)TipoNovoUsado.Novo && dados.TipoVenda == 'N')
                    {
                        throw new BeltaroException("Inclusão de proposta de compra (Veículos Novos) deve\n" +
                                                "                                            ser realizada apenas atravás do sistema Salesforce.", null, 412);
                    }
                }

                // Fetched for every request on this route, though it is consulted only under the
                // CHRY/JEEP rule below.
                string sUsuarioStatusGM = new UsuariosModulo().ObterStatusUsuario(dados.Negociacao.Usuario);

                if (bSFChrysler)
                {

                    if (dados.NovoUsado == (int?)TipoNovoUsado.Novo && dados.TipoVenda == 'N')
                    {
                        if (sUsuarioStatusGM != "G")
                        {
                            throw new BeltaroException("Inclusão de proposta de compra (Veículos Novos) deve\n" +
                                                "                                            ser realizada apenas atravás do sistema Salesforce.", null, 412);
                        }
                        else
                        {
                            bVeiVeicGM = true;
                        }
                    }
                }

                // Stays null when My Lorneren is not in use, so the throw below is skipped; a
                // non-empty return from the check is used as the error text.
                string sRetornoMyLorneren = null;

                if (bMyLornerenLorneren)
                {
                    sRetornoMyLorneren = VerificaDadosMyLorneren(dados.Empresa, dados.Modelo, dados.Negociacao.Cliente, 'A');
                }

                if (!string.IsNullOrEmpty(sRetornoMyLorneren))
                {
                    throw new BeltaroException(sRetornoMyLorneren, null, 412);
                }

                // A BLOQUEIO_CREDITO value of 5 on the client's FAT_CLIENTE row stops the save
                // with a sale-suspended message. Any other value passes.
                if (DbContext.ObterScalar<int>(@"select BLOQUEIO_CREDITO from FAT_CLIENTE 
                   where CLIENTE= :Cliente",
                           new
                           {
                               Cliente = dados.Negociacao.Cliente
                           }) == 5)
                {
                    throw new BeltaroException("Cliente com venda suspensa.", null, 412);
                }

                // A non-empty result names another stock vehicle with the same characteristics
                // that has been in stock longer. Holding permission 634 suppresses both the
                // warning and the block flag. The same number 634 is later recorded as the
                // function of the approval request.
                string sVeiculoMaisAntigo = new VeiVeiculoModulo()
                    .ObterVeiculoMaisAntigo(dados.Empresa, dados.Revenda, dados.Proposta, dados.Negociacao.Veiculo);
                string sCaracteristicaModelo = "";

                if (!string.IsNullOrEmpty(sVeiculoMaisAntigo) && !funcoesGeraisMdl.PermissaoFuncao(dados.Negociacao.Usuario, 634))
                {
                    sCaracteristicaModelo = $"Existe um outro veículo [{sVeiculoMaisAntigo}] com as mesmas características" +
                                            $"(Modelo, Catálogo, Cor, Opcionais, Ano Fabricação e Ano Modelo) e que está há mais tempo em estoque." + Environment.NewLine;
                    // The warning text alone only prefixes the confirmation question. The block
                    // flag is set only when the vehicle parameter says such repeated models must
                    // be blocked.
                    if (datasetParamVei.BloqPropostaVeicMaisNovo == (int?)BloqueiaNegociacaoModelosRepetidos.Bloquear)
                    {
                        bPeriodoTransppVeicMaisNovo = true;
                    }
                }

                // A new proposal (number 0) needs a round trip. The first call, with no answer,
                // throws code 208 carrying a yes/no dialog whose question starts with any
                // older-vehicle warning. The caller then resends with "S" to go on; any other
                // answer cancels with 412.
                if (dados.Proposta == 0)
                {
                    if (string.IsNullOrEmpty(dados.PerguntaConfirmaNovaProposta))
                    {
                        string perguntaConfirmaNovaProp = sCaracteristicaModelo + "Confirma inclusão de nova proposta?";
                        var confirmacaoModal = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem: perguntaConfirmaNovaProp);
                        // Insere Modal. - Confirma inclusão de nova proposta?
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, dialogo: confirmacaoModal);
                    }
                    else if (dados.PerguntaConfirmaNovaProposta != "S")
                    {
                        throw new BeltaroException("Ação cancelada!", null, 412);
                    }
                }

                //DADOS DO CLIENTE

                // Valida município
                var datasetCli = new FatClienteModulo().GetFatCliente(dados.Negociacao.Cliente);
                // When IncluirNovaProposta is false, none of the contact work below runs and only
                // bPvNaoGravouProposta is set. The proposal row itself is still written
                // afterwards.
                if (dados.IncluirNovaProposta)
                {
                    // The area check runs only when AreaAtuacao is filled. It uses the delivery
                    // municipality unless the client's mailing address is the billing one. The
                    // test is a substring search, so municipality "B" passes against an area
                    // "A,B". A null municipality skips the check.
                    if (!string.IsNullOrEmpty(datasetParamVei.AreaAtuacao))
                    {
                        if (datasetCli.EnderecoMala != (int?)TipoEndereco.Cobranca)
                        {
                            sMmtAux = datasetCli.MunicipioEntrega;
                        }
                        else
                        {
                            sMmtAux = datasetCli.MunicipioCobranca;
                        }

                        if (sMmtAux != null && datasetParamVei.AreaAtuacao.IndexOf(sMmtAux) == -1)
                        {
                            throw new BeltaroException("Município deste cliente, " + sMmtAux +
                                                   " não pertence a área de Atuação da Revenda! área de Atuação: " + datasetParamVei.AreaAtuacao, null, 412);
                        }
                    }

                    //Se for cadastrar uma nova proposta
                    if (dados.Negociacao.Contato == 0)
                    {
                        // The request's form of contact replaces the parameter value in memory.
                        // The follow-up entries written further on in this route then use it.
                        datasetParamVei.FormaContato = dados.FormaContato;

                        // A contact number of 0 means a new contact must be created. The number
                        // returned is stored in dados.Negociacao.Contato, so the proposal INSERT,
                        // the contact updates and the response all carry it.
                        iContatoAux = new CacContatoModulo().NovoContato("A", "ATENDIMENTO VEICULO", "P", "V",
                             dados.Departamento, datasetParamVei.TipoContato, datasetParamVei.SubTipoContato, dados.Negociacao.Usuario,
                             dados.Negociacao.Usuario, dados.Negociacao.Cliente, datasetParamVei.FormaContato, datasetParamVei.OrigemTrafego, dados.Empresa, dados.Revenda, dados.Negociacao.Contato);

                        dados.Negociacao.Contato = iContatoAux;

                    }
                    else
                    {
                        //Se for cadastrar uma nova proposta para o contato atual 

                        //Validar se já possui uma proposta para o contato
                        iContatoAux = dados.Negociacao.Contato;

                        // An existing contact may back only one proposal. Any VEI_PROPOSTA row
                        // already pointing at it stops the save and shows that proposal and
                        // contact.
                        var myPropostaContato = DbContext.ToDictionary(@"select PROPOSTA, CONTATO
                                                                    from VEI_PROPOSTA
                                                                    where EMPRESA = :Empresa
                                                                    and REVENDA = :Revenda
                                                                    and CONTATO = :Contato",
                                                                    new
                                                                    {
                                                                        Empresa = dados.Empresa,
                                                                        Revenda = dados.Revenda,
                                                                        Contato = dados.Negociacao.Contato
                                                                    });


                        if (myPropostaContato != null)
                        {
                            throw new BeltaroException($"Já existe a proposta [{myPropostaContato["PROPOSTA"].ToString()}] para o contato [{myPropostaContato["CONTATO"].ToString()}]", null, 412);
                        }



                        // The department and form of contact are rewritten, and committed at once,
                        // only when DadosContato finds the contact for this company and branch.
                        var propostaContato = new CacContatoModulo()
                            .DadosContato(dados.Empresa, dados.Revenda, dados.Negociacao.Contato);

                        if (propostaContato != null)
                        {
                            DbContext.Execute("Update CAC_CONTATO set DEPARTAMENTO = :Departamento, FORMA_CONTATO = :FormaContato where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato",
                                new
                                {
                                    Empresa = dados.Empresa,
                                    Revenda = dados.Revenda,
                                    Contato = dados.Negociacao.Contato,
                                    Departamento = dados.Departamento,
                                    FormaContato = dados.FormaContato
                                }, commit: true);
                        }

                    }

                    // The post-sale contact is recorded only for a proposal still numbered 0 and
                    // only when VerificaCRP is on for the company.
                    if (new AgendaEntregaVeiculosModulo().VerificaCRP(empresa: dados.Empresa) && dados.Proposta == 0)
                    {
                        GravaContatoPosVenda gravaContatoPosVenda = new GravaContatoPosVenda();
                        gravaContatoPosVenda.GravaContatoPV(dados.Empresa, dados.Revenda, dados.Negociacao.Cliente, dados.Negociacao.Contato, 0, "11", null);
                    }

                    // Both conditions must hold: the parameter blocks repeated models, and the
                    // request asks to go ahead with this vehicle anyway. The approval request then
                    // takes the next number in GER_APROVACAO.APROVACAO and is linked to the
                    // contact with function 634 and operation 'V'. All requested and approved
                    // amounts and percentages start at zero.
                    if (bPeriodoTransppVeicMaisNovo && dados.IncluirVeiculoMesmaCarecteristicas)
                    {
                        GerAprovacaoModel manAprovPeriodo = new GerAprovacaoModel();
                        manAprovPeriodo.Empresa = dados.Empresa;
                        manAprovPeriodo.Revenda = dados.Revenda;
                        manAprovPeriodo.NumeroSolicitacaoAprovacao = funcoesGeraisMdl.BuscaProximoNumero(dados.Empresa, dados.Revenda, "GER_APROVACAO", "APROVACAO", 1, "", 0);
                        manAprovPeriodo.Contato = iContatoAux;
                        manAprovPeriodo.Funcao = 634;
                        manAprovPeriodo.TipoOperacao = 'V';
                        manAprovPeriodo.UsuarioSolicitante = dados.Negociacao.Vendedor;
                        manAprovPeriodo.UsuarioAprovador = 0;
                        manAprovPeriodo.PercentualSolicitado = 0.0;
                        manAprovPeriodo.PercentualAprovado = 0.0;
                        manAprovPeriodo.ValorSolicitado = 0;
                        manAprovPeriodo.ValorAprovado = 0;
                        manAprovPeriodo.PercentualSolicitadoMo = 0.0;
                        manAprovPeriodo.PercentualAprovadoMo = 0.0;
                        manAprovPeriodo.ValorSolicitadoMo = 0;
                        manAprovPeriodo.ValorAprovadoMo = 0;
                        manAprovPeriodo.ObservacaoIda = $"Autorização para abrir proposta para veéculo que existe outro\n" +
                                                        $"                            com as mesmas características e que está a mais tempo no estoque: VEÍCULO: {dados.Negociacao.Veiculo}\n" +
                                                        $"                            CHASSI: {dados.Chassi} VEÍCULO MAIS ANTIGO: {sVeiculosPeriodo}";
                        manAprovPeriodo.ObservacaoVolta = "";

                        GerAprovacaoModulo.GravaSolicitacaoAprovacao(manAprovPeriodo, true);
                    }


                    // Copies the request flag. When it is false and iContatoAux is 0, the contact
                    // is closed with a cancellation entry.
                    if (dados.TemAutorizacaoVenda)
                    {
                        bTemAutorizacaoVenda = true;
                    }
                    else
                    {
                        bTemAutorizacaoVenda = false;
                    }

                    // Cancelar do negócio caso a pessoa NÃO tenha permissão para sobrescever caracteristicas.
                    if (!bTemAutorizacaoVenda && iContatoAux == 0)
                    {
                        var cacContatoFAAModulo = new CacContatoFAAModulo();
                        ResgateCacContatoModel datasetCacontato = cacContatoFAAModulo.BuscaCacContatoResgate(dados.Empresa, dados.Revenda, iContatoAux);
                        DateTime sAgora = DateTime.Now;

                        if (datasetCacontato != null)
                        {
                            DbContext.Execute(@"Update CAC_CONTATO Set SITUACAO = 'F',DTA_FECHAMENTO = :agora
                                            Where EMPRESA= :Empresa and REVENDA = :Revenda and CONTATO = :CodContato",
                                                   new
                                                   {
                                                       Empresa = dados.Empresa,
                                                       Revenda = dados.Revenda,
                                                       CodContato = iContatoAux,
                                                       agora = sAgora
                                                   });
                        }

                        int iMaxProvidencia = DbContext.ObterScalar<int>(@"select max(PROVIDENCIA) PROVIDENCIA
                                                                    from CAC_PROVIDENCIA
                                                                    where EMPRESA = :Empresa 
                                                                    and REVENDA = :Revenda
                                                                    and CONTATO = :CodContato",
                                                   new
                                                   {
                                                       Empresa = dados.Empresa,
                                                       Revenda = dados.Revenda,
                                                       CodContato = iContatoAux
                                                   });

                        if (iMaxProvidencia == 0)
                        {
                            iLcProximo = 1;
                        }
                        else
                        {
                            iLcProximo = iMaxProvidencia + 1;
                        }

                        //Verificar se contador existe
                        DbContext.ObterScalar<int>(@"select PROVIDENCIA
                                                                    from CAC_PROVIDENCIA
                                                                    where EMPRESA = :Empresa 
                                                                    and REVENDA = :Revenda
                                                                    and CONTATO = :CodContato
                                                                    and PROVIDENCIA = :iLcProximo",
                                                                               new
                                                                               {
                                                                                   Empresa = dados.Empresa,
                                                                                   Revenda = dados.Revenda,
                                                                                   CodContato = iContatoAux,
                                                                                   iLcProximo = iLcProximo
                                                                               });

                        // The cancellation entry records the fixed text with the form of contact
                        // held in the parameters. That value may be the request's, after the
                        // overwrite above. Its date is the same instant used to close the contact.
                        DbContext.Execute(@"Insert into CAC_PROVIDENCIA(EMPRESA,REVENDA,CONTATO,PROVIDENCIA,USUARIO,FORMA_CONTATO,SUB_TIPO_PROVIDENCIA,
                                        ATIVO_PASSIVO,USUARIO_ENCAMINHADO,TIPO_PROVIDENCIA,AGENDA_TIPO_PROV,DTA_PROVIDENCIA,DES_PROVIDENCIA,POSSIBILIDADE_FECHAR
                                        )Values(:Empresa,:Revenda,:CodContato,:iLcProximo,:Usuario,:FormaContato,'A','P',:Usuario,'F','T',:agora,
                                        'CANCELADO PELO USUÁRIO NA ABERTURA DE PROPOSTA PARA VEÍCULO QUE EXISTE OUTRO COM AS MESMAS CARACTERÍSTICAS E QUE ESTÁ A MAIS TEMPO NO ESTOQUE',
                                        0)",
                                               new
                                               {
                                                   Empresa = dados.Empresa,
                                                   Revenda = dados.Revenda,
                                                   CodContato = iContatoAux,
                                                   iLcProximo = iLcProximo,
                                                   Usuario = dados.Negociacao.Usuario,
                                                   FormaContato = datasetParamVei.FormaContato,
                                                   agora = sAgora
                                               });

                    }

                    // A positive form of contact from automatic login takes precedence. Otherwise
                    // the parameter's value is used, which may already hold the request's value.
                    if (dados.FormaContatoLoginAutomatico > 0)
                    {
                        iFormaContato = dados.FormaContatoLoginAutomatico;
                    }
                    else
                    {
                        iFormaContato = datasetParamVei.FormaContato;
                    }

                    // TipoMarca "Q" or "T" gives the machinery wording. Every other type gives the
                    // vehicle wording, and a full stop is appended when the entry is written.
                    if (gerRevendaModelMarca.TipoMarca == "Q" || gerRevendaModelMarca.TipoMarca == "T")
                    {
                        sObservacaoProv = "Abertura de proposta de venda de Máquinas";
                    }
                    else
                    {
                        sObservacaoProv = "Abertura de proposta de venda de Veículos";
                    }

                    // Records the opening of the proposal as a follow-up on the contact in use.
                    // The same user is passed as author and addressee, and the chosen form of
                    // contact is passed twice.
                    new CacProvidenciaModulo().NovaProvidencia(dados.Empresa, dados.Revenda, iContatoAux, dados.Negociacao.Usuario, dados.Negociacao.Usuario,
                        iFormaContato, iFormaContato, sObservacaoProv + ".", null, -1, "S", "N", "V", "M", "N", "");
                }
                else
                {
                    // This is a member of the class; this method only ever sets it to true here.
                    bPvNaoGravouProposta = true;
                }
            }
            else
            {
                // The short route repeats the brand blocks. The wording differs slightly from the
                // full route, but the conditions are the same: a new vehicle with sale type 'N'.
                if (bCadastrarCliTordavik)
                {
                    if (dados.NovoUsado == (int?)TipoNovoUsado.Novo && dados.TipoVenda == 'N')
                    {
                        throw new BeltaroException("Inclusão de proposta de compra (Veículos Novos) deve \n" +
                                                "                                    ser realizada apenas através do sistema OPV.", null, 412);
                    }
                }

                if (bSFRenault)
                {
                    if (dados.NovoUsado == (int?)TipoNovoUsado.Novo && dados.TipoVenda == 'N')
                    {
                        throw new BeltaroException("Inclusão de proposta de compra (Veículos Novos) deve \n" +
                                                "                                    ser realizada apenas através do sistema SalesForce.", null, 412);
                    }
                }

                if (bSFChrysler)
                {
                    if (dados.NovoUsado == (int?)TipoNovoUsado.Novo && dados.TipoVenda == 'N')
                    {
                        // The user status is looked up only when it matters here. A "G" status
                        // again marks bVeiVeicGM instead of refusing.
                        if (new UsuariosModulo().ObterStatusUsuario(dados.Negociacao.Usuario) != "G")
                        {
                            throw new BeltaroException("Inclusão de proposta de compra (Veículos Novos) deve \n" +
                                                "                                    ser realizada apenas através do sistema SalesForce.", null, 412);
                        }
                        else
                        {
                            bVeiVeicGM = true;
                        }
                    }
                }

                // Here the My Lorneren check runs, but its returned message does not stop the save.
                if (bMyLornerenLorneren && bDoMyLorneren)
                {
                    VerificaDadosMyLorneren(dados.Empresa, dados.Modelo, dados.Negociacao.Cliente, 'A');
                }

                // Same credit-block rule as in the full route: a value of 5 means the sale is
                // suspended.
                if (DbContext.ObterScalar<int>(@"select BLOQUEIO_CREDITO from FAT_CLIENTE where CLIENTE= :Cliente",
                    new
                    {
                        Cliente = dados.Negociacao.Cliente
                    }
                    ) == 5)
                {
                    throw new BeltaroException("Cliente com venda suspensa.", null, 412);
                }

                // The short route always rewrites the department and form of contact of the
                // request's contact. No existence check is made and, unlike the full route, no
                // commit flag is passed.
                DbContext.Execute(@"Update CAC_CONTATO Set DEPARTAMENTO = :Departamento, FORMA_CONTATO = :FormaContato
                                    Where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato",
                    new
                    {
                        Empresa = dados.Empresa,
                        Revenda = dados.Revenda,
                        Contato = dados.Negociacao.Contato,
                        Departamento = dados.Departamento,
                        FormaContato = dados.FormaContato
                    }
                    );
            }

            //Confirmar se a proposta já existe
            bool bPropostaExisteAntes = DbContext.ObterScalar<int?>(@"select proposta from VEI_PROPOSTA 
                                        where EMPRESA = :Empresa and REVENDA = :Revenda and PROPOSTA = :Proposta",
                new
                {
                    Empresa = dados.Empresa,
                    Revenda = dados.Revenda,
                    Proposta = dados.Proposta
                }
                ).HasValue;

            // Three statements grow side by side. sCampos plus sValores becomes the INSERT for a
            // proposal that is not yet stored, and sUpdate becomes the UPDATE for one that is.
            // Every optional column is appended to all three, so both forms carry the same
            // columns, and only the one matching bPropostaExisteAntes is executed.
            string sCampos = "";
            string sValores = "";
            string sUpdate = "Update VEI_PROPOSTA set ";
            if (!bPropostaExisteAntes)
            {
                // A new row starts in situation 0, with its issue date and contact taken from the
                // request. The contact may be the one just created above.
                sCampos += "Insert into VEI_PROPOSTA(EMPRESA,REVENDA,PROPOSTA,DTA_EMISSAO,SITUACAO,CONTATO";
                sValores += "values(:Empresa,:Revenda,:Proposta,:DtaEmissao,0,:Contato";

                // A null order number still lists PEDIDO here, bound to null, while a non-null one
                // is added further down. So the INSERT names PEDIDO exactly once either way.
                if (dados.NroPedido == null)
                {
                    sCampos += ",PEDIDO";
                    sValores += ",:NroPedido";
                }
            }
            else
            {
                // The UPDATE opens with SITUACAO so every later fragment can start with a comma.
                // It is bound to the stored situation, so the value is written back unchanged.
                sUpdate += "SITUACAO = :SituacaoAtual";
            }
            // The vehicle columns are written only when a vehicle is given. The service sheet is
            // also updated by chassis. For example, TipoUsoVeiculo 0 with KmMedia 1500 yields "set
            // KM_MEDIA = :KmMedia Where CHASSI = :Chassi", and when both are 0 the statement is
            // not run at all.
            if (!string.IsNullOrEmpty(dados.Negociacao.Veiculo))
            {
                sCampos += ",EMPRESA_VEICULO,VEICULO";
                sValores += ",:Empresa,:Veiculo";
                sUpdate += ",EMPRESA_VEICULO = :Empresa,VEICULO = :Veiculo";

                string myUpdateFichaSeg = "Update OFI_FICHA_SEGUIMENTO set ";
                if (dados.TipoUsoVeiculo != 0)
                {
                    myUpdateFichaSeg += "TIPO_USO = :TipoUsoVeiculo";
                    if (dados.KmMedia != 0)
                    {
                        myUpdateFichaSeg += ",KM_MEDIA = :KmMedia";
                    }
                }
                else if (dados.KmMedia != 0)
                {
                    myUpdateFichaSeg += "KM_MEDIA = :KmMedia";
                }

                myUpdateFichaSeg += " Where CHASSI = :Chassi";

                if (dados.TipoUsoVeiculo != 0 || dados.KmMedia != 0)
                {
                    DbContext.Execute(myUpdateFichaSeg,
                                      new
                                      {
                                          TipoUsoVeiculo = dados.TipoUsoVeiculo,
                                          KmMedia = dados.KmMedia,
                                          Chassi = dados.Chassi
                                      }
                        );
                }
            }

            // For brands MITS and SUZU the row is flagged 'N' in ENVIADO_DATAMART on every save,
            // both insert and update.
            if (sMarca == "MITS" || sMarca == "SUZU")
            {
                sUpdate += ",ENVIADO_DATAMART = 'N'";
                sCampos += ",ENVIADO_DATAMART";
                sValores += ",'N'";
            }

            // These six columns are written on every save, so sending null clears them on an
            // existing proposal.
            sUpdate += ",COMENTARIOS = :Comentarios, VENDEDOR = :Vendedor, BANCO_PEDIDO = :BancoPedido,\n" +
                                 "                OBSERVACAO = :MemoObs,OBSERVACAO_INTERNA = :MemoObservacaoInterna,ORDEM_COMPRA_CLIENTE = :OrdemCompraCliente";
            sCampos += ",COMENTARIOS,VENDEDOR,BANCO_PEDIDO,OBSERVACAO,OBSERVACAO_INTERNA,ORDEM_COMPRA_CLIENTE";
            sValores += ",:Comentarios,:Vendedor,:BancoPedido,:MemoObs,:MemoObservacaoInterna,:OrdemCompraCliente";

            if (dados.NroPedido != null)
            {
                sUpdate += ",PEDIDO = :NroPedido";
                sCampos += ",PEDIDO";
                sValores += ",:NroPedido";
            }

            // Only 'D', 'F' and 'N' reach the statements. A null or any other sale type leaves
            // TIPO_VENDA out, so an existing value is kept.
            if (dados.TipoVenda != null)
            {
                switch (dados.TipoVenda)
                {
                    case 'D':
                        sUpdate += ",TIPO_VENDA = 'D'";
                        sCampos += ",TIPO_VENDA ";
                        sValores += ",'D'";
                        break;
                    case 'F':
                        sUpdate += ",TIPO_VENDA = 'F'";
                        sCampos += ",TIPO_VENDA ";
                        sValores += ",'F'";
                        break;
                    case 'N':
                        sUpdate += ",TIPO_VENDA = 'N'";
                        sCampos += ",TIPO_VENDA ";
                        sValores += ",'N'";
                        break;
                }
            }

            // PRIMEIRA_MOTO is always written as 'S' or 'N' from BronzeFil.
            if (dados.BronzeFil)
            {
                sUpdate += ",PRIMEIRA_MOTO = 'S'";
                sCampos += ",PRIMEIRA_MOTO ";
                sValores += ",'S'";
            }
            else
            {
                sUpdate += ",PRIMEIRA_MOTO = 'N'";
                sCampos += ",PRIMEIRA_MOTO ";
                sValores += ",'N'";
            }
            // veiVeiculoModulo is a member of the class. When the vehicle is found, its tax code
            // is bound through TributaVeiculo. Otherwise the column is set to null, which also
            // happens when no vehicle is given.
            VeiVeiculoModel oVeiculoModel = veiVeiculoModulo.ObterVeiculo(dados.Empresa, dados.Negociacao.Veiculo);
            if (oVeiculoModel != null)
            {
                sUpdate += ",CODTRIBUTACAO_VEICULO = :TributaVeiculo";
                sCampos += ",CODTRIBUTACAO_VEICULO ";
                sValores += ",:TributaVeiculo";

            }
            else
            {
                sUpdate += ",CODTRIBUTACAO_VEICULO = null ";
                sCampos += ",CODTRIBUTACAO_VEICULO ";
                sValores += ",null";
            }
            sUpdate += ",MODELO_MOTO_ANTERIOR = :ModeloMoto";
            sCampos += ",MODELO_MOTO_ANTERIOR ";
            sValores += ",:ModeloMoto";

            // MARCA_PRIMEIRA_MOTO takes the request's Marca, not the branch brand code held in
            // sMarca.
            sUpdate += ",MARCA_PRIMEIRA_MOTO = :Marca";
            sCampos += ",MARCA_PRIMEIRA_MOTO ";
            sValores += ",:Marca";

            // VEICULO_PREMIACAO is always written as 'S' or 'N'.
            if (dados.VeiculoPremiacao)
            {
                sUpdate += ",VEICULO_PREMIACAO = 'S'";
                sCampos += ",VEICULO_PREMIACAO ";
                sValores += ",'S'";
            }
            else
            {
                sUpdate += ",VEICULO_PREMIACAO = 'N'";
                sCampos += ",VEICULO_PREMIACAO ";
                sValores += ",'N'";
            }

            // Each field in this group is appended only when non-null. An update that sends null
            // therefore keeps the stored value instead of clearing it.
            if (dados.ClienteUsuarioMH != null)
            {
                sUpdate += ",CLIENTE_USUARIO = :ClienteUsuarioMH";
                sCampos += ",CLIENTE_USUARIO ";
                sValores += ",:ClienteUsuarioMH";
            }

            if (dados.RelacMH != null)
            {
                sUpdate += ",COD_RELAC_PROPRIETARIO = :RelacMH";
                sCampos += ",COD_RELAC_PROPRIETARIO ";
                sValores += ",:RelacMH";
            }

            if (dados.PrecoPublicoVD != null)
            {
                sUpdate += ",PRC_PUBLICO_VD = :PrecoPublicoVD";
                sCampos += ",PRC_PUBLICO_VD ";
                sValores += ",:PrecoPublicoVD";

            }
            if (dados.VlrDescontoVD != null)
            {
                sUpdate += ",VLR_DESCONTO_VD = :VlrDescontoVD";
                sCampos += ",VLR_DESCONTO_VD ";
                sValores += ",:VlrDescontoVD";
            }
            if (dados.PerDescontoVD != null)
            {
                sUpdate += ",PER_DESCONTO_VD = :PerDescontoVD";
                sCampos += ",PER_DESCONTO_VD ";
                sValores += ",:PerDescontoVD";
            }
            if (dados.VlrComissaoVD != null)
            {
                sUpdate += ",VLR_COMISSAO_VD = :VlrComissaoVD";
                sCampos += ",VLR_COMISSAO_VD ";
                sValores += ",:VlrComissaoVD";
            }
            if (dados.PerComissaoVD != null)
            {
                sUpdate += ",PER_COMISSAO_VD = :PerComissaoVD";
                sCampos += ",PER_COMISSAO_VD ";
                sValores += ",:PerComissaoVD";
            }
            if (dados.VlrCortesiaVD != null)
            {
                sUpdate += ",VLR_CORTESIA_VD = :VlrCortesiaVD";
                sCampos += ",VLR_CORTESIA_VD ";
                sValores += ",:VlrCortesiaVD";
            }

            // Unlike the nullable VD fields around it, the process number, segment and both
            // observations are always written. Sending null clears them.
            sUpdate += ",NRO_PROCESSO_VD = :NumeroProcessoVD";
            sCampos += ",NRO_PROCESSO_VD ";
            sValores += ",:NumeroProcessoVD";

            sUpdate += ",SEGMENTO_VD = :SegmentoVD";
            sCampos += ",SEGMENTO_VD ";
            sValores += ",:SegmentoVD";

            sUpdate += ",OBSERVACAO_1_VD = :Observacao1VD";
            sCampos += ",OBSERVACAO_1_VD ";
            sValores += ",:Observacao1VD";

            sUpdate += ",OBSERVACAO_2_VD = :Observacao2VD";
            sCampos += ",OBSERVACAO_2_VD ";
            sValores += ",:Observacao2VD";

            if (dados.NroNFVD != null)
            {
                sUpdate += ",NRO_NOTA_VD = :NroNFVD";
                sCampos += ",NRO_NOTA_VD ";
                sValores += ",:NroNFVD";
            }
            if (dados.DataBaixaVD != null)
            {
                sUpdate += ",DTA_BAIXA_VD = :DataBaixaVD";
                sCampos += ",DTA_BAIXA_VD ";
                sValores += ",:DataBaixaVD";
            }

            if (dados.DataChegadaVD != null)
            {
                sUpdate += ",DTA_CHEGADA_FAB_VD = :DataChegadaVD";
                sCampos += ",DTA_CHEGADA_FAB_VD ";
                sValores += ",:DataChegadaVD";
            }
            if (dados.DataEntregaVD != null)
            {
                sUpdate += ",DTA_ENTREGA_VD = :DataEntregaVD";
                sCampos += ",DTA_ENTREGA_VD ";
                sValores += ",:DataEntregaVD";
            }
            if (dados.DataCreditoVD != null)
            {
                sUpdate += ",DTA_CREDITO_VD = :DataCreditoVD";
                sCampos += ",DTA_CREDITO_VD ";
                sValores += ",:DataCreditoVD";
            }

            // Only a proposal about to be inserted checks for other open proposals (situation not
            // 7, 8 or 9) on the same vehicle anywhere in the company. If one is in situation 2 or
            // 5, the two approved states in the label map, the insert is refused. With no vehicle,
            // the equality on VEICULO matches no rows.
            if (!bPropostaExisteAntes)
            {
                List<IDictionary<string, object>> Vendedores = DbContext.ToListDictionary(@"SELECT DISTINCT U.NOME, P.SITUACAO
                        FROM VEI_PROPOSTA P, FAT_VENDEDOR V, GER_USUARIO U
                        WHERE P.EMPRESA = V.EMPRESA
                        AND P.REVENDA = V.REVENDA
                        AND P.VENDEDOR = V.VENDEDOR
                        AND V.USUARIO = U.USUARIO
                        AND P.EMPRESA = :Empresa
                        AND P.SITUACAO NOT IN ('7','8','9')
                        AND P.VEICULO = :Veiculo",
                        new
                        {
                            Empresa = dados.Empresa,
                            Veiculo = dados.Negociacao.Veiculo
                        });

                //Verificar se o vendedor atual nunca foi inserido na string sVendedoresMsg 
                if (Vendedores != null)
                {
                    foreach (IDictionary<string, object> Vendedor in Vendedores)
                    {
                        if (Vendedor["NOME"].ToString().IndexOf(sVendedoresMsg) == 0)
                        {
                            sVendedoresMsg = sVendedoresMsg + Vendedor["NOME"].ToString() + ", ";
                        }

                        // One approved proposal among the rows is enough. The throw comes after
                        // the loop, so every row is visited first.
                        if (Vendedor["SITUACAO"].ToString() == "2" || Vendedor["SITUACAO"].ToString() == "5")
                        {
                            bPropostaAprovada = true;
                        }
                    }

                    if (bPropostaAprovada)
                    {
                        throw new BeltaroException("Já existe uma proposta aprovada para este veículo.", null, 412);
                    }
                }
            }

            // Closes the column and value lists and adds the key filter to the UPDATE, then runs
            // whichever statement fits.
            if (!string.IsNullOrEmpty(sValores))
            {
                sValores += ")";
                sCampos += ")";
                sUpdate += " WHERE EMPRESA = :Empresa and REVENDA = :Revenda and PROPOSTA = :Proposta";
                // The proposal number is taken from the next free number in VEI_PROPOSTA just
                // before the INSERT. This replaces whatever number came in, and dados.Proposta
                // then carries the new one into the evaluations, the vehicle row, the negotiations
                // and the response.
                if (!bPropostaExisteAntes)
                {
                    //Procura o próximo número disponível para criação da proposta, que no início é igual à ser igual a 1.
                    dados.Proposta = funcoesGeraisMdl.BuscaProximoNumero(dados.Empresa, dados.Revenda, "VEI_PROPOSTA", "PROPOSTA", 1, "", 0);

                    DbContext.Execute(sCampos + sValores,
                                new
                                {
                                    Empresa = dados.Empresa,
                                    Revenda = dados.Revenda,
                                    Proposta = dados.Proposta,
                                    SituacaoAtual = dados.Situacao,
                                    DtaEmissao = dados.DtaEmissao,
                                    Contato = dados.Negociacao.Contato,
                                    NroPedido = dados.NroPedido,
                                    Veiculo = dados.Negociacao.Veiculo,
                                    Comentarios = dados.Comentarios,
                                    Vendedor = dados.Negociacao.Vendedor,
                                    BancoPedido = dados.BancoPedido,
                                    MemoObs = dados.MemoObs,
                                    MemoObservacaoInterna = dados.MemoObservacaoInterna,
                                    OrdemCompraCliente = dados.OrdemCompraCliente,
                                    ModeloMoto = dados.ModeloMoto,
                                    Marca = dados.Marca,
                                    ClienteUsuarioMH = dados.ClienteUsuarioMH,
                                    RelacMH = dados.RelacMH,
                                    PrecoPublicoVD = dados.PrecoPublicoVD,
                                    VlrDescontoVD = dados.VlrDescontoVD,
                                    NumeroProcessoVD = dados.NumeroProcessoVD,
                                    SegmentoVD = dados.SegmentoVD,
                                    Observacao1VD = dados.Observacao1VD,
                                    Observacao2VD = dados.Observacao2VD,
                                    NroNFVD = dados.NroNFVD,
                                    PerDescontoVD = dados.PerDescontoVD,
                                    VlrComissaoVD = dados.VlrComissaoVD,
                                    DataEntregaVD = dados.DataEntregaVD,
                                    DataCreditoVD = dados.DataCreditoVD,
                                    PerComissaoVD = dados.PerComissaoVD,
                                    VlrCortesiaVD = dados.VlrCortesiaVD,
                                    DataBaixaVD = dados.DataBaixaVD,
                                    DataChegadaVD = dados.DataChegadaVD,
                                    TributaVeiculo = oVeiculoModel?.TributaVeiculo
                                });
                }
                else
                {
                    // The UPDATE is bound to the stored situation, so saving never changes the
                    // situation. Its filter keys on the incoming proposal number.
                    DbContext.Execute(sUpdate,
                                new
                                {
                                    Empresa = dados.Empresa,
                                    Revenda = dados.Revenda,
                                    Proposta = dados.Proposta,
                                    SituacaoAtual = mySituacaoProposta,
                                    DtaEmissao = dados.DtaEmissao,
                                    Contato = dados.Negociacao.Contato,
                                    NroPedido = dados.NroPedido,
                                    Veiculo = dados.Negociacao.Veiculo,
                                    Comentarios = dados.Comentarios,
                                    Vendedor = dados.Negociacao.Vendedor,
                                    BancoPedido = dados.BancoPedido,
                                    MemoObs = dados.MemoObs,
                                    MemoObservacaoInterna = dados.MemoObservacaoInterna,
                                    OrdemCompraCliente = dados.OrdemCompraCliente,
                                    ModeloMoto = dados.ModeloMoto,
                                    Marca = dados.Marca,
                                    ClienteUsuarioMH = dados.ClienteUsuarioMH,
                                    RelacMH = dados.RelacMH,
                                    PrecoPublicoVD = dados.PrecoPublicoVD,
                                    VlrDescontoVD = dados.VlrDescontoVD,
                                    NumeroProcessoVD = dados.NumeroProcessoVD,
                                    SegmentoVD = dados.SegmentoVD,
                                    Observacao1VD = dados.Observacao1VD,
                                    Observacao2VD = dados.Observacao2VD,
                                    NroNFVD = dados.NroNFVD,
                                    PerDescontoVD = dados.PerDescontoVD,
                                    VlrComissaoVD = dados.VlrComissaoVD,
                                    DataEntregaVD = dados.DataEntregaVD,
                                    DataCreditoVD = dados.DataCreditoVD,
                                    PerComissaoVD = dados.PerComissaoVD,
                                    VlrCortesiaVD = dados.VlrCortesiaVD,
                                    DataBaixaVD = dados.DataBaixaVD,
                                    DataChegadaVD = dados.DataChegadaVD,
                                    TributaVeiculo = oVeiculoModel?.TributaVeiculo
                                });
                }
            }

            // The purchase reason is copied to the contact only when it is filled, so an empty
            // value keeps the old one.
            if (!string.IsNullOrEmpty(dados.MotivoCompra))
            {
                DbContext.Execute(@"update CAC_CONTATO 
                              set MOTIVO_VENDA = :MotivoCompra 
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and CONTATO = :Contato",
                  new
                  {
                      MotivoCompra = dados.MotivoCompra,
                      Empresa = dados.Empresa,
                      Revenda = dados.Revenda,
                      Contato = dados.Negociacao.Contato
                  });
            }
            // For Mercedes-Benz ("RENNOTIA") the negotiation date is set only on contacts of systematic
            // type 'S'.
            if (sMarca == "RENNOTIA")
            {
                DbContext.Execute(@"update CAC_CONTATO 
                                                set DTA_NEGOCIACAO = :DtaEmissao
                                              where EMPRESA = :Empresa
                                                and REVENDA = :Revenda
                                                and CONTATO = :Contato
                                                and TIPO_SISTEMATICA = 'S' ",
                  new
                  {
                      DtaEmissao = dados.DtaEmissao,
                      Empresa = dados.Empresa,
                      Revenda = dados.Revenda,
                      Contato = dados.Negociacao.Contato
                  });
            }

            //CANCELADO
            if (mySituacaoProposta == "8")
            {
                // Runs only when the stored situation is "8" (Rejeitada in the label map). The
                // vehicle's reservation is released, the contact is closed with result 'P', and a
                // cancellation entry naming the proposal number is added.
                VeiVeiculoModel oVeiculoModelCanc = veiVeiculoModulo.ObterVeiculo(dados.Empresa, dados.Negociacao.Veiculo);
                if (oVeiculoModelCanc != null)
                {
                    if (dados.TipoVenda == 'D')
                    {
                        //alterar situação para disponivel
                        if (mySituacaoProposta == "7" || mySituacaoProposta == "9")
                        {
                            DbContext.Execute(@"Update VEI_VEICULO set SITUACAO = :SituacaoVd,DTA_NOTIFICACAO_CREDITO = null
                                        where EMPRESA = :Empresa and VEICULO = :Veiculo",
                                  new
                                  {
                                      SituacaoVd = datasetParamVei.SituacaoVd,
                                      Empresa = dados.Empresa,
                                      Veiculo = dados.Negociacao.Veiculo
                                  });
                        }
                    }
                    //Remover reserva do veiculo
                    if (oVeiculoModelCanc.ClienteReserva == dados.Negociacao.Cliente)
                    {
                        // The reservation is cleared only when it belongs to this proposal's
                        // client. All reservation columns are nulled and RESERVADO is set to 'N',
                        // so a reservation for another client stays.
                        DbContext.Execute(@"Update VEI_VEICULO set CLIENTE_RESERVA = null,EMPRESA_VENDEDOR_RESERVA = null,REVENDA_VENDEDOR_RESERVA = null,
                                        VENDEDOR_RESERVA = null,DTA_RESERVA = null,DTA_FIM_RESERVA = null,OBSERVACAO_RESERVA =null,RESERVADO = 'N'
                                        where EMPRESA = :Empresa and VEICULO = :Veiculo",
                                new
                                {
                                    Empresa = dados.Empresa,
                                    Veiculo = dados.Negociacao.Veiculo
                                });
                    }
                }
                // The contact row is read before it is closed. Its FORMA_CONTATO and
                // DTA_FECHAMENTO therefore still hold the values from before the update below.
                var datasetContato = DbContext.ToDictionary(@"select * from CAC_CONTATO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :CodContato",
                    new
                    {
                        Empresa = dados.Empresa,
                        Revenda = dados.Revenda,
                        CodContato = iContatoAux
                    }
                    );

                DateTime sAgora = DateTime.Now;

                string sqlFechaCac = "";
                if (datasetContato != null)
                {
                    // For brand RENA, a contact that already has a lead status is also moved to
                    // STATUS_LEADS 6. Contacts without one keep it empty.
                    sqlFechaCac = @"UPDATE CAC_CONTATO set SITUACAO = 'F',RESULTADO = 'P', DTA_FECHAMENTO = :agora";

                    if ("RENA" == sMarca && !string.IsNullOrEmpty(Convert.ToString(datasetContato["STATUS_LEADS"])))
                    {
                        sqlFechaCac += ",STATUS_LEADS = 6 ";
                    }

                    sqlFechaCac += " where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";

                    DbContext.Execute(sqlFechaCac,
                          new
                          {
                              Empresa = dados.Empresa,
                              Revenda = dados.Revenda,
                              Contato = dados.Negociacao.Contato,
                              agora = sAgora
                          });
                }

                // The next follow-up number is the current maximum plus one. For example, a
                // maximum of 2 gives 3, and no entries give 1 when the maximum comes back as 0.
                int iMaximaProv = DbContext.ObterScalar<int>(@"select  max(PROVIDENCIA) PROVIDENCIA
                                                                  from CAC_PROVIDENCIA
                                                                 where EMPRESA = :Empresa 
                                                                   and REVENDA = :Revenda
                                                                   and CONTATO = :CodContato",
                                  new
                                  {
                                      Empresa = dados.Empresa,
                                      Revenda = dados.Revenda,
                                      CodContato = iContatoAux
                                  });
                iLcProximo = iMaximaProv + 1;

                sqlFechaCac = "";
                if (datasetContato != null)
                {
                    // Three variants exist. The base one is used when no extras are given. A
                    // filled Concessionaria adds that column. A non-null Motivo picks the widest
                    // one, which also lists CONCESSIONARIA and binds whatever Concessionaria
                    // holds. The proposal number is written into the description text itself.
                    sqlFechaCac = "INSERT INTO CAC_PROVIDENCIA(EMPRESA,REVENDA,CONTATO,PROVIDENCIA,USUARIO,FORMA_CONTATO,TIPO_PROVIDENCIA,SUB_TIPO_PROVIDENCIA,DTA_PROVIDENCIA,DES_PROVIDENCIA,ATIVO_PASSIVO,USUARIO_ENCAMINHADO)" +
                        $"VALUES (:Empresa,:Revenda,:Contato,:VProximo,:Usuario,:FormaContato,'F','P',:DtaFechamento,'CANCELAMENTO DA PROPOSTA NR.[{dados.Proposta}]','P',:Usuario)";

                    if (!string.IsNullOrEmpty(dados.Concessionaria))
                    {
                        sqlFechaCac =
                        "INSERT INTO CAC_PROVIDENCIA(EMPRESA,REVENDA,CONTATO,PROVIDENCIA,USUARIO,FORMA_CONTATO,TIPO_PROVIDENCIA,SUB_TIPO_PROVIDENCIA,DTA_PROVIDENCIA,DES_PROVIDENCIA,ATIVO_PASSIVO,USUARIO_ENCAMINHADO,CONCESSIONARIA)" +
                        $"VALUES (:Empresa,:Revenda,:Contato,:VProximo,:Usuario,:FormaContato,'F','P',:DtaFechamento,'CANCELAMENTO DA PROPOSTA NR.[{dados.Proposta}]'," +
                        "'P',:Usuario,:Concessionaria)";
                    }

                    if (dados.Motivo != null)
                    {
                        sqlFechaCac =
                        "INSERT INTO CAC_PROVIDENCIA(EMPRESA,REVENDA,CONTATO,PROVIDENCIA,USUARIO,FORMA_CONTATO,TIPO_PROVIDENCIA,SUB_TIPO_PROVIDENCIA,DTA_PROVIDENCIA,DES_PROVIDENCIA,ATIVO_PASSIVO,USUARIO_ENCAMINHADO,CONCESSIONARIA,MOTIVO)" +
                        $"VALUES (:Empresa,:Revenda,:Contato,:VProximo,:Usuario,:FormaContato,'F','P',:DtaFechamento,'CANCELAMENTO DA PROPOSTA NR.[{dados.Proposta}]'," +
                        "'P',:Usuario,:Concessionaria,:Motivo)";
                    }

                    // The entry reuses the contact's earlier form of contact and earlier closing
                    // date, taken from the row read before the update. The date goes into
                    // DTA_PROVIDENCIA.
                    int iFormaContatooOld = Convert.ToInt32(datasetContato["FORMA_CONTATO"]);
                    DateTime dDtaFechamentoOld = Convert.ToDateTime(datasetContato["DTA_FECHAMENTO"]);

                    DbContext.Execute(sqlFechaCac,
                                       new
                                       {
                                           dados = dados,
                                           Empresa = dados.Empresa,
                                           Revenda = dados.Revenda,
                                           Contato = dados.Negociacao.Contato,
                                           VProximo = iLcProximo,
                                           Usuario = dados.Negociacao.Usuario,
                                           Concessionaria = dados.Concessionaria,
                                           Motivo = dados.Motivo,
                                           FormaContato = iFormaContatooOld,
                                           DtaFechamento = dDtaFechamentoOld
                                       });
                }
            }

            //Grava relacionado de avaliações 
            VeiAvaliacaoPropostaModulo avaliaPropostaMdl = new VeiAvaliacaoPropostaModulo();
            // Evaluations are replaced, not merged. Every stored link for the proposal is deleted,
            // then each evaluation in the request is inserted. A null request list therefore
            // leaves the proposal with none.
            List<AvaliacoesProposta> datasetAvaliacoesProp = avaliaPropostaMdl.ObterAvaliacoesProposta(dados.Empresa, dados.Revenda, dados.Proposta);

            // Deleta os itens antes de copiar.
            if (datasetAvaliacoesProp != null)
            {
                foreach (AvaliacoesProposta rowAvaliacaoProp in datasetAvaliacoesProp)
                {
                    avaliaPropostaMdl.DeletetVeiAvaliacaoProposta(
                            dados.Empresa,
                            dados.Revenda,
                            dados.Proposta,
                            rowAvaliacaoProp.Avaliacao);
                }
            }

            // Grava os dados de várias avaliações para esta proposta, caso existam avaliações para gravar.
            if (dados.Avaliacao != null)
            {
                foreach (PropostaAvaliacaoModel rowAvaliaPropUsada in dados.Avaliacao)
                {
                    DbContext.Execute(
                        @"INSERT INTO VEI_AVALIACAO_PROPOSTA (EMPRESA,REVENDA,PROPOSTA,AVALIACAO) VALUES(:Empresa,:Revenda,:Proposta,:Avaliacao)",
                        new
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Proposta = dados.Proposta,
                            Avaliacao = rowAvaliaPropUsada.Avaliacao
                        });
                }
            }

            //GRAVA FICHA DE VEICULOS
            VeiPropostaVeiculoModulo veiPropostaVeiculoMdl = new VeiPropostaVeiculoModulo();
            //Verificar se já foi gravado veiculo dentro da ficha
            var veiPropostaVeiculoModelo = veiPropostaVeiculoMdl.ObterVeiPropostaVeiculo(dados.Empresa, dados.Revenda, dados.Proposta);

            //Alterar valores
            if (veiPropostaVeiculoModelo != null)
            {
                // The proposal's vehicle row is updated when one exists and created otherwise,
                // from the same set of fields. A null Edicao gives a null edition.
                veiPropostaVeiculoMdl.PutVeiPropostaVeiculo(new VeiPropostaVeiculoModel()
                {
                    Empresa = dados.Empresa,
                    Revenda = dados.Revenda,
                    Proposta = dados.Proposta,
                    Cor = dados.Cor,
                    Modelo = dados.Modelo,
                    Edicao = dados?.Edicao?.Edicao,
                    CategoriaVeiculo = dados.CategoriaVeiculo,
                    AnoFabrica = dados.Negociacao.AnoFabrica,
                    AnoModelo = dados.Negociacao.AnoModelo,
                    NovoUsado = dados.NovoUsado,
                    Combustivel = dados.Combustivel,
                    Catalogo = dados.Negociacao.Catalago
                });
            }
            else //Grava um novo
            {
                veiPropostaVeiculoMdl.PostVeiPropostaVeiculo(new VeiPropostaVeiculoModel()
                {
                    Empresa = dados.Empresa,
                    Revenda = dados.Revenda,
                    Proposta = dados.Proposta,
                    Cor = dados.Cor,
                    Modelo = dados.Modelo,
                    Edicao = dados?.Edicao?.Edicao,
                    CategoriaVeiculo = dados.CategoriaVeiculo,
                    AnoFabrica = dados.Negociacao.AnoFabrica,
                    AnoModelo = dados.Negociacao.AnoModelo,
                    NovoUsado = dados.NovoUsado,
                    Combustivel = dados.Combustivel,
                    Catalogo = dados.Negociacao.Catalago
                });
            }

            //Congelar valores da negociação
            if (datasetParamVei.CongelarValoresProposta == (int?)CongelaValoresPropostas.Sim)
            {
                // Negotiation values are frozen only when the vehicle parameter says Sim. This
                // runs after the proposal row is saved, so it sees the final proposal number.
                new NegociacaoFaaModulo().CongelaValoresDaProposta(dados.Chassi, dados.Empresa, dados.Revenda, dados.Proposta, null);
            }

            //Se a proposta nova é diferente do novo/usado do contato da proposta, é necessario atualizar o contato.
            IDictionary<string, object> myContatoProposta = null;
            // Finds the contact linked to this proposal and its new/used flag. A proposal still
            // numbered 0 is not looked up.
            if (dados.Proposta != 0)
            {
                myContatoProposta = DbContext.ToDictionary(@"select A.EMPRESA, A.REVENDA, A.CONTATO, A.NOVO_USADO 
                                                           from CAC_CONTATO A 
                                                          where A.CONTATO = (select min(B.CONTATO) from VEI_PROPOSTA B 
                                                                               where B.EMPRESA = A.EMPRESA 
                                                                                 and B.REVENDA = A.REVENDA 
                                                                                 and B.CONTATO = A.CONTATO 
                                                                                 and B.EMPRESA = :Empresa
                                                                                 and B.REVENDA = :Revenda
                                                                                 and B.PROPOSTA = :Proposta) ",
                                new
                                {
                                    Empresa = dados.Empresa,
                                    Revenda = dados.Revenda,
                                    Proposta = dados.Proposta
                                });
            }
            // A blank character marks "no contact found". The new/used update is skipped in that
            // case and runs otherwise, even when the stored flag already matches.
            char cMinNS = ' ';
            if (myContatoProposta != null)
            {
                cMinNS = Convert.ToChar(myContatoProposta["NOVO_USADO"]);
            }

            if (cMinNS != ' ')
            {
                DbContext.Execute(@"Update CAC_CONTATO set NOVO_USADO = :NovoUsado 
                                    where CONTATO = (select min(B.CONTATO) from VEI_PROPOSTA B 
                                                                               where B.EMPRESA = :Empresa
                                                                                 and B.REVENDA = :Revenda
                                                                                 and B.PROPOSTA = :Proposta)
                                      and EMPRESA = :Empresa and REVENDA = :Revenda",
                  new
                  {
                      NovoUsado = dados.NovoUsado,
                      Empresa = dados.Empresa,
                      Revenda = dados.Revenda,
                      Proposta = dados.Proposta
                  });
            }

            // The single & evaluates both sides, but the reservation still happens only when the
            // origin is "INCLUSAO" and the "G" user exception was taken. The vehicle is held for
            // TempoMaximoReserva days from now. For example, 3 days from the 10th ends on the
            // 13th.
            if (sCodigoOrigem == "INCLUSAO" & bVeiVeicGM)
            {
                //reservar modelo para a pessoa 

                var sAgora = DateTime.Now;
                var dtaFimReserva = sAgora.AddDays(datasetParamVei.TempoMaximoReserva);
                DbContext.Execute(@"update VEI_VEICULO 
                                        set CLIENTE_RESERVA          = :Cliente,
                                            EMPRESA_VENDEDOR_RESERVA = :Empresa,
                                            REVENDA_VENDEDOR_RESERVA = :Revenda,
                                            VENDEDOR_RESERVA         = :Vendedor,
                                            DTA_FIM_RESERVA          = :dtaFimReserva,
                                            DTA_RESERVA              = :agora,
                                            RESERVADO                = 'S',
                                            OBSERVACAO_RESERVA       = 'RESERVA ATENDIMENTO SALESFORCE',
                                            MODALIDADE_VENDA_LORNEREN   = :ModalidadeVendaLorneren,
                                            QTD_PARCELAS             = :QtdParcelas
                                    where EMPRESA = :Empresa
                                       and VEICULO = :Veiculo",
                  new
                  {
                      Cliente = dados.Negociacao.Cliente,
                      Empresa = dados.Empresa,
                      Revenda = dados.Revenda,
                      Vendedor = dados.Negociacao.Vendedor,
                      Veiculo = dados.Negociacao.Veiculo,
                      agora = sAgora,
                      dtaFimReserva = dtaFimReserva,
                      dados.ModalidadeVendaLorneren,
                      dados.QtdParcelas
                  }
                );
            }

            // Runs after the proposal number is final, so negotiations of a newly inserted
            // proposal are saved under the allocated number.
            GravarClick(dados.Negociacao, dados.Proposta);

            // The CRM integration is checked and sent for iContatoAux. That is the contact created
            // or reused by the full route, and 0 otherwise.
            if (CacIntegraCrmGM.VerificaIntegracao(dados.Empresa, dados.Revenda, iContatoAux))
            {
                CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
                {
                    empresa = dados.Empresa,
                    revenda = dados.Revenda,
                    contato = iContatoAux,
                    metodo = 5,
                    motivoGM = -1,
                    opcao = true,
                    fecha = false,
                    veiculoNovo = false
                });
            }

            // Lorneren sales send the sale notice with the Lorneren sale mode and the instalment count.
            if (gerRevendaModelMarca.Marca == "HOND")
            {
                // Called only for the HOND brand, with the vehicle and the request's sale mode and
                // instalment count.
                VerificaInformeVenda(dados.Empresa, dados.Negociacao.Veiculo, dados.ModalidadeVendaLorneren, dados.QtdParcelas);
            }

            // Returns the final proposal number and the contact. The contact may have been created
            // during this call.
            return new SalvarPropostaFaaResponse() { Proposta = dados.Proposta, Contato = dados.Negociacao.Contato };
        }

        /// <summary>
        /// Saves the negotiations of the screen (the "Gravar" of the negotiation tab): each one is
        /// updated when VEI_NEGOCIACAO already holds its company, branch, proposal and number,
        /// and inserted otherwise, so the insert and the change routes save alike.
        /// </summary>
        public void GravarClick(SalvarNegociacaoFaa model)
        {
            // The negotiation module is built on this module's DbContext, so its reads and writes
            // go through the same context as the proposal save.
            var veiNegociacaoModulo = new VeiNegociacaoModulo(DbContext);

            // A null list saves nothing. Each entry is looked up by company, branch, proposal and
            // negotiation number to choose between creating it and changing it.
            foreach (var negociacao in model.Negociacao ?? new List<NegociacaoFaa>())
            {
                if (veiNegociacaoModulo.GetVeiNegociacao(negociacao.Empresa, negociacao.Revenda, negociacao.Proposta, negociacao.Negociacao) == null)
                    veiNegociacaoModulo.CriaRegistroVeiNegociacao(negociacao);
                else
                    veiNegociacaoModulo.AlteraRegistroVeiNegociacao(negociacao);
            }
        }

        /// <summary>
        /// As above, for the negotiations of a proposal just saved: they take its number first.
        /// </summary>
        public void GravarClick(SalvarNegociacaoFaa model, int proposta)
        {
            // Overwrites Proposta on the caller's own negotiation objects before delegating. They
            // keep the new number after the call returns.
            foreach (var negociacao in model.Negociacao ?? new List<NegociacaoFaa>())
            {
                negociacao.Proposta = proposta;
            }

            GravarClick(model);
        }
    }
}
