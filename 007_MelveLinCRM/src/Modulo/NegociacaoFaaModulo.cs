/*
 * Turns a price simulation (a VEI_FORMACAO row chosen by its sequence) into a vehicle sale
 * proposal, and supplies the data behind the negotiation screen. GerarProposta picks the
 * simulation, loads it through GetNegociacao and GetParametrosGravarSimulacao, and copies it into
 * a GerarNegociacaoModel. It then runs brand, client, payment-sum and one-proposal-per-contact
 * checks, and may return early so the screen can open an advance-payment dialog. Otherwise it
 * hands the model to GravaProposta, which writes the proposal, negotiation, payments and vehicle
 * data in one transaction. The remaining methods read simulations, proposals and prices, compute
 * model values, subtotals and due dates, and duplicate an attendance, all through the DbContext
 * inherited from BaseModulo.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO;
using System.Data;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.CRM;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Geral;
using System.Net;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.Fabrica.Drabetix.Modulo;
using Dapper;
using MelveLin.DTO.Models.Compartilhados;

namespace MelveLin.CRM.Modulo
{
    public partial class NegociacaoFaaModulo : BaseModulo, INegociacaoFaaModulo
    {
        /// <summary>
        /// Chains to the context constructor with a null context; the other modules in this class
        /// are created the same way, with new and no arguments.
        /// </summary>
        public NegociacaoFaaModulo() :
            this(null)
        {
        }

        /// <summary>
        /// The given context is handed to BaseModulo and becomes the DbContext used by every query
        /// and write in this class, including GravaProposta's transaction.
        /// </summary>
        public NegociacaoFaaModulo(IMelveLinDbContext dbContext) :
            base(dbContext)
        {
        }

        /// <summary>
        /// Validates a simulation and saves it as a proposal, or returns early asking the screen to
        /// open the advance-payment dialog. Hard stops (no seller, no vehicle, suspended client,
        /// blocked brand rule, an existing proposal that cannot be reused) throw at once. Softer
        /// problems are gathered in erros and raised together just before saving. A caller that
        /// received AbreModalAdiantamentos = true calls again with DadosModalAdiantamentosRequest
        /// filled in, and then the dialog step is skipped.
        /// </summary>
        public ReturnInicializaProposta GerarProposta(GeraPropostaNegociacaoModel dadosOrigem)
        {
            // The modal list starts empty so its Count can decide whether the dialog must be
            // opened.
            var retorno = new ReturnInicializaProposta();
            retorno.DadosPreviosModalAdiantamentos = new List<DadosPreviosAdiantamentos>();
            // Collects validation messages so the user sees them all at once instead of one per
            // attempt.
            var erros = new ExceptionList();

            // A missing or zero sequence means the caller did not pick a simulation, so the latest
            // one is used.
            var sequencia = dadosOrigem.Sequencia.GetValueOrDefault(0);
            if (sequencia == 0)
            {
                // Takes the highest sequence that this user recorded for the client and contact.
                // For example, with sequences 10 and 12 stored, 12 is chosen.
                sequencia = DbContext
                    .ObterScalar<int>(@"select max(SEQUENCIA) from VEI_FORMACAO where CLIENTE = :Cliente "
                                        + "and EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato "
                                        + "and USUARIO = :UsuarioAplicacao ", dadosOrigem);
            }

            // Without a contact, the contact is recovered from the chosen simulation, so later
            // filters by contact (proposal lookup, seller data) use the simulation's own contact.
            if (dadosOrigem.Contato == 0 && sequencia > 0)
            {
                // GetValueOrDefault turns a simulation without a contact into 0.
                dadosOrigem.Contato = new VeiFormacaoModulo().RetornaContato(sequencia).GetValueOrDefault();
            }

            // Loads the simulation with its payment conditions and accessories.
            // GetParametrosGravarSimulacao throws when no row matches, so a missing simulation
            // ends the flow here.
            var negociacao = this.GetNegociacao(sequencia, dadosOrigem.Empresa, dadosOrigem.Revenda, dadosOrigem.Contato, dadosOrigem.Cliente, dadosOrigem.UsuarioAplicacao);

            // Copies the simulation into the proposal model. Owner and responsible client both
            // start as the simulation's client, Retorno takes the simulation's return value, and
            // TotalEntrada is COALESCE(VAL_ENTRADA, 0) from the simulation query.
            var negFaa = new GerarNegociacaoModel
            {
                Cliente = negociacao.Parametros.Cliente,
                ClienteProprietario = negociacao.Parametros.Cliente,
                ClienteResponsavel = negociacao.Parametros.Cliente,
                CondicaoFinanceira = negociacao.Parametros.CondPagFinanciamento,
                Contato = negociacao.Contato.GetValueOrDefault(),
                Edicao = negociacao.Parametros.Edicao,
                Empresa = negociacao.Empresa,
                Fator = negociacao.Parametros.Fator,
                memoObservacaoInterna = negociacao.Parametros.ObservacaoInterna,
                Modelo = negociacao.Parametros.Modelo,
                Prazo = negociacao.Parametros.Prazo,
                PropostaSemVeiculo = negociacao.Parametros.PropostaSemVeiculo,
                Retorno = negociacao.Parametros.ValRetorno,
                Revenda = negociacao.Revenda,
                SaldoFinanciar = negociacao.Parametros.SaldoFinanciar,
                Sequencia = negociacao.Sequencia,
                Tipo = negociacao.Parametros.Tipo,
                Usuario = negociacao.UsuarioAplicacao,
                ValBase = negociacao.Parametros.ValBase,
                ValBonus = negociacao.Parametros.ValBonus,
                ValDescontos = negociacao.Parametros.ValDesconto,
                ValFrete = negociacao.Parametros.ValFrete,
                ValEntrada = negociacao.Parametros.ValEntrada,
                TotalEntrada = negociacao.Parametros.TotalEntrada,
                ValParcelas = negociacao.Parametros.ValParcelas,
                ValSeguro = negociacao.Parametros.ValSeguro,
                ValTotal = negociacao.Parametros.ValTotal,
                Veiculo = negociacao.Parametros.Veiculo,
                memoObservacao = negociacao.Parametros.Observacoes,
                GrupoConsorcio = negociacao.Parametros.Grupo,
                CotaConsorcio = negociacao.Parametros.Cota,
                AdministradoraConsorcio = negociacao.Parametros.Administradora
            };

            // The seller is the one bound to the logged user in this company and dealership, not
            // the simulation's user.
            negFaa.VendedorUsuario = DbContext
                .ObterScalar<int?>(@"select VENDEDOR
                  from FAT_VENDEDOR WHERE EMPRESA = :Empresa and REVENDA = :Revenda and USUARIO = :UsuarioAplicacao ",
                    new
                    {
                        dadosOrigem.Empresa,
                        dadosOrigem.Revenda,
                        dadosOrigem.UsuarioAplicacao
                    });
            // A user without a FAT_VENDEDOR row cannot own a proposal, so the flow stops before
            // any other lookup.
            if(negFaa.VendedorUsuario is null)
            {
                throw new BeltaroException("Usuário sem vendedor cadastrado.");
            }
            // A department of 0 does not stop here; it is reported later together with the other
            // validation messages.
            negFaa.Departamento = new FatVendedorModulo().ObterDepartamento(dadosOrigem.Empresa, dadosOrigem.Revenda, dadosOrigem.UsuarioAplicacao);

            // Looked up by company, dealership, client and the chosen sequence.
            negFaa.CodTabelaFin = DbContext
                .ObterScalar<string>(@"select COD_TABELA_FIN
                  from VEI_FORMACAO F WHERE EMPRESA = :Empresa and REVENDA = :Revenda
                  and CLIENTE = :Cliente and SEQUENCIA = :Sequencia",
                    new
                    {
                        dadosOrigem.Empresa,
                        dadosOrigem.Revenda,
                        dadosOrigem.Cliente,
                        Sequencia = sequencia
                    });

            // The finance company comes from the request rather than from the simulation, and it
            // is required later only when there is a balance to finance.
            negFaa.Financeira = dadosOrigem.Financeira;
            // PropostaFirmOrder is fixed to false here, so in this flow only a stored FIRM_ORDER
            // of "S" blocks the reuse of an existing proposal.
            negFaa.PropostaFirmOrder = false;
            // The return value is also kept as text, because VEI_NEGOCIACAO receives it in
            // TABELA_RETORNO.
            negFaa.TabelaRetorno = Convert.ToString(negociacao.Parametros.ValRetorno);

            // The dealership's brand (Marca) selects the brand rules below: PEUG and CITR for the
            // new-vehicle block, TOYO for the extra required fields.
            var dadosRevenda = new GerRevendaModulo(negFaa.Empresa, negFaa.Revenda);

            var formacaoModulo = new FormacaoPrecoModulo();
            var UtilizaPEUG = false;
            var marca = dadosRevenda.Marca;

            // The vehicle is looked up even for a proposal without a vehicle; then it may be null,
            // and GravaProposta gets a null chassis.
            var veiculoModulo = new VeiVeiculoModulo();
            var veiculo = veiculoModulo.ObterVeiculo(dadosOrigem.Empresa, negFaa.Veiculo);

            // With a vehicle, year, category, color and fuel come from the stored vehicle. Without
            // one, each of these must be typed in the request, and the first missing field throws
            // its own message.
            if (!dadosOrigem.PropostaSemVeiculo)
            {
                
                if (veiculo is null)
                {
                    throw new BeltaroException("Informar um veículo.");
                }
                // The model year comes from the simulation, while the manufacturing year is the
                // year of the vehicle's factory invoice date.
                negFaa.AnoMod = negociacao.Parametros.AnoModelo;
                negFaa.AnoFab = veiculo.DtaFatFabrica.Year;
                negFaa.Categoria = veiculo.CategoriaVeiculo;
                negFaa.Cor = veiculo.Cor;

                // Fuel is read from the workshop follow-up sheet of the vehicle's chassis, found
                // through the vehicle code.
                var ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();
                string chassi = veiculoModulo.BuscarChassi(negFaa.Empresa, negFaa.Veiculo);
                negFaa.Combustivel = ofiFichaSeguimentoModulo.BuscarCombustivel(chassi);
            }
            else
            {
                // Each ?? throw makes the field mandatory only on this path; TipoVenda is set only
                // for proposals without a vehicle.
                negFaa.TipoVenda = dadosOrigem.TipoVenda ?? throw new BeltaroException("Informar o campo Tipo Venda.");
                negFaa.AnoFab = dadosOrigem.AnoFab ?? throw new BeltaroException("Informar o campo Ano Fab.");
                negFaa.AnoMod = dadosOrigem.AnoMod ?? throw new BeltaroException("Informar o campo AnoMod.");
                negFaa.Cor = dadosOrigem.Cor ?? throw new BeltaroException("Informar o campo Cor.");
                negFaa.Categoria = dadosOrigem.Categoria ?? throw new BeltaroException("Informar o campo Categoria.");
                negFaa.Combustivel = dadosOrigem.Combustivel ?? throw new BeltaroException("Informar o campo Combustível.");
            }

            // For PEUG dealerships the flag comes from PEU_PARAMETRO.CADASTRAR_CLIENTE; a value of
            // 'S' turns it on.
            if (marca == "PEUG")
            {
                UtilizaPEUG = DbContext
                    .ObterScalar<char>(@"select CADASTRAR_CLIENTE 
                                                            from PEU_PARAMETRO     
                                                            where EMPRESA = :Empresa
                                                                and REVENDA = :Revenda", new { negFaa.Empresa, negFaa.Revenda }) == 'S';
            }
            // For CITR dealerships the same column is read from CIT_PARAMETRO instead; other
            // brands leave the flag false.
            if (marca == "CITR")
            {
                UtilizaPEUG = DbContext
                    .ObterScalar<char>(@"select CADASTRAR_CLIENTE 
                                                            from CIT_PARAMETRO     
                                                            where EMPRESA = :Empresa
                                                                and REVENDA = :Revenda", new { negFaa.Empresa, negFaa.Revenda }) == 'S';
            }

            // Even with the flag on, a user whose GER_USUARIO status is 'G' is exempt, so the flag
            // stays set only for other statuses.
            if (UtilizaPEUG)
            {
                UtilizaPEUG = DbContext
                    .ObterScalar<char>(@"select STATUS 
                                                           from GER_USUARIO 
                                                             where USUARIO = :Usuario", new { negFaa.Usuario }) != 'G';
            }

            // True only when the vehicle's NOVO_USADO is 'N'; any other value, or no row, leaves
            // it false.
            var novoUsado = DbContext
                .ObterScalar<char>(@"select NOVO_USADO  
					                                    from VEI_VEICULO 
					                                    where EMPRESA = :Empresa
					                                    and VEICULO = :Veiculo", new { negFaa.Empresa, negFaa.Veiculo }) == 'N';

            // New vehicles at a flagged dealership must be proposed through the other system, so
            // the flow stops before the simulation is saved again.
            if (UtilizaPEUG && novoUsado)
            {
                throw new BeltaroException("Inclusão de proposta de compra (Veículos Novos) deve ser realizada apenas através do sistema OPV.");
            }

            // Reloads the simulation with the keys now held in negFaa, which may differ from the
            // request's keys when the sequence or contact was filled in above.
            var paramGravarSimulacao = this.GetNegociacao(negFaa.Sequencia, negFaa.Empresa, negFaa.Revenda, negFaa.Contato, negFaa.Cliente, negFaa.Usuario);

            var cacContatoModulo = new CacContatoModulo();

            // Saves the simulation again before the proposal checks below, outside GravaProposta's
            // transaction, so a later failed check does not undo it.
            formacaoModulo.GravarSimulacao(paramGravarSimulacao, cacContatoModulo);

            // 0 and "" mean a new proposal; they change only when an open proposal of the contact
            // is reused.
            int nroProposta = 0;
            string veic = "", aux = "";

            // A contact may hold only one proposal. An open proposal (situation 0) is reused: its
            // number and vehicle are passed to GravaProposta, which deletes its old payments. Any
            // other situation stops the flow before anything else is written.
            if (negFaa.Sequencia != 0)
            {
                // Reads one proposal of the contact by column name; a null result is treated as
                // "no proposal yet".
                var paramContrato = DbContext
                    .ToDictionary(@"select PROPOSTA, CONTATO, SITUACAO, VEICULO, FIRM_ORDER from VEI_PROPOSTA
                                                            where EMPRESA = :Empresa
                                                            and REVENDA = :Revenda
                                                            and CONTATO = :Contato", new { negFaa.Empresa, negFaa.Revenda, negFaa.Contato });

                if (paramContrato != null)
                {
                    // A FIRM_ORDER of "S" aborts here, before the situation is checked. "N" or
                    // empty aborts only when a firm order proposal is being generated.
                    if (paramContrato["FIRM_ORDER"] != null)
                    {
                        if (paramContrato["FIRM_ORDER"].ToString() == "S")
                        { throw new BeltaroException("Proposta não pode ser modificada para Negócio Fechado."); }
                        else if (negFaa.PropostaFirmOrder && (paramContrato["FIRM_ORDER"].ToString() == "N" || paramContrato["FIRM_ORDER"].ToString() == ""))
                        { throw new BeltaroException("Proposta não pode ser modificada para Firm Order."); }
                    }
                    if (paramContrato["SITUACAO"] != null)
                    {
                        // Only builds the label for the error message. For example, a situation of
                        // "2" shows as [2-Aprovada (Ger)]; an unlisted code leaves the label
                        // empty.
                        switch (paramContrato["SITUACAO"].ToString())
                        {
                            case "0":
                                aux = "0-Aberta";
                                break;
                            case "1":
                                aux = "1-Pendente";
                                break;
                            case "2":
                                aux = "2-Aprovada (Ger)";
                                break;
                            case "5":
                                aux = "5-Aprovada (Fin)";
                                break;
                            case "7":
                                aux = "7-Nota Fiscal";
                                break;
                            case "8":
                                aux = "8-Cancelada";
                                break;
                            case "9":
                                aux = "9-Encerrada";
                                break;
                        }

                        // Only an open proposal can be reused; its number and vehicle travel to
                        // GravaProposta, which updates the proposal instead of inserting a new
                        // one.
                        if (paramContrato["SITUACAO"].ToString() == "0")
                        {
                            nroProposta = Convert.ToInt32(paramContrato["PROPOSTA"]);
                            veic = Convert.ToString(paramContrato["VEICULO"]);

                            // Old VEI_PAGAMENTO rows are removed only after the user has confirmed
                            // overwriting, by GravaProposta in the proposal's transaction. Without
                            // confirmation nothing is deleted and the action is cancelled.
                            if (!dadosOrigem.PerguntaPropostaExiste)
                            {
                                throw new BeltaroException("Ação cancelada pelo o usuário!");
                            }
                        }
                        else
                        {
                            // Any other situation, including an unlisted code, blocks the flow,
                            // because a contact may hold a single proposal and it must be reopened
                            // first.
                            throw new BeltaroException($"Já existe a proposta [{paramContrato["PROPOSTA"].ToString()}] para este contato. Situação [{aux}] Só é possível abrir uma proposta por contato. Será necessário reabrir a proposta.");
                        }
                    }
                }
            }

            // TOYO dealerships also require owner, responsible client and a base value. ValBase is
            // null when the simulation's model has no price stored.
            if (marca == "TOYO")
            {
                if (negFaa.ClienteProprietario is null)
                {
                    throw new BeltaroException("Informe o campo Proprietário.");
                }
                if (negFaa.ClienteResponsavel is null)
                {
                    throw new BeltaroException("Informe o campo Responsável.");
                }
                if (negFaa.ValBase is null)
                {
                    throw new BeltaroException("Proposta não pode ser aberta. Modelo selecionado sem valor cadastrado.");
                }
            }

            // These checks only add messages, so the user gets every missing item in one response.
            if (negFaa.Veiculo == null && !negFaa.PropostaSemVeiculo && negFaa.PropostaFirmOrder)
            {
                erros.AddMessage("Veículo não informado");
            }

            if (string.IsNullOrEmpty(negFaa.Modelo))
            {
                erros.AddMessage("Modelo do veículo não informado");
            }

            // BLOQUEIO_CREDITO "5" marks a suspended client, the same code that VerificaInteresse
            // checks through FatClienteModulo.
            var bloqueioCredito = DbContext
                .ObterScalar<string>(@"select BLOQUEIO_CREDITO from FAT_CLIENTE 
                     where CLIENTE = :Cliente", new { negFaa.Cliente });
            if (bloqueioCredito == "5")
            {
                throw new BeltaroException("Cliente com venda suspensa.");
            }

            // The value stays 0 unless the down payment is larger than the total, and only then
            // does it enter the down-payment check below.
            decimal valorTotalEntrada = 0;
            if (negFaa.ValEntrada > negFaa.ValTotal)
            {
                valorTotalEntrada = negFaa.ValEntrada.GetValueOrDefault();
            }

            // ValTotal is passed through Trunca(2) before it is compared, while both parts of the
            // sum are rounded with Math.Round to 2 places.
            if (negFaa.ValTotal is not null)
            {
                negFaa.ValTotal = negFaa.ValTotal.Value.Trunca(2);
            }

            // The negotiated total must equal down payment plus financed balance within 0.001. For
            // example, 80000 = 20000 + 60000 passes, while a 60010 balance adds a message. A
            // nonzero CompareValue result counts as a mismatch.
            if (CNPUtils.CompareValue(Convert.ToDecimal(negFaa.ValTotal ?? 0), Math.Round(Convert.ToDecimal(negFaa.TotalEntrada ?? 0), 2) + Math.Round(Convert.ToDecimal(negFaa.SaldoFinanciar ?? 0), 2), 0.001) != 0)
            {
                erros.AddMessage("Somatório das formas de pagamento diferente do valor negociado.");
            }

            // The down payment is passed through Trunca(2) only after the total check, so the
            // total check uses the untouched ValEntrada only through TotalEntrada.
            if (negFaa.ValEntrada is not null)
            {
                negFaa.ValEntrada = negFaa.ValEntrada.Value.Trunca(2);
            }

            // The down payment must match TotalEntrada (plus valorTotalEntrada when the down
            // payment exceeds the total) within 0.001.
            if (CNPUtils.CompareValue(Convert.ToDecimal(negFaa.ValEntrada ?? 0), Math.Round(Convert.ToDecimal(negFaa.TotalEntrada ?? 0), 2) + Math.Round(valorTotalEntrada, 2), 0.001) != 0)
            {
                erros.AddMessage("Somatório das condições de pagamento diferentes do valor da entrada.");
            }
            // A balance to finance needs a term, an instalment value, a type and a finance
            // company; with no balance, none of these are required.
            if (negFaa.SaldoFinanciar > 0)
            {
                if (negFaa.Prazo == 0 || negFaa.ValParcelas == 0 || negFaa.Tipo is null)
                {
                    erros.AddMessage("Valores referentes ao financiamento incompletos.");
                }

                if (string.IsNullOrEmpty(negFaa.Financeira))
                {
                    erros.AddMessage("Financeira não informada.");
                }
            }
            // Both a zero seller and a zero department count as "not linked"; a null seller has
            // already thrown above.
            if (negFaa.VendedorUsuario == 0 || negFaa.Departamento == 0)
            {
                erros.AddMessage($"Usuário não vinculado a um departamento ou vendedor na Empresa {negFaa.Empresa}.{negFaa.Revenda}");
            }
            // The simulation's payment conditions with their names, in payment order. The same
            // rows are copied into VEI_PAGAMENTO by GravaProposta.
            var dadosCondicoes = DbContext
                .ToListDictionary(@"select C.EMPRESA, C.CONDICAO, C.DES_CONDICAO, F.VAL_PAGAMENTO,
                                                       F.PAGAMENTO, F.AVALIACAO 
                                                  from VEI_FORMACAO_CONDICAO F 
                                                 inner join FAT_CONDICAO_PAGAMENTO C 
                                                   on (C.EMPRESA = F.EMPRESA and 
                                                       C.CONDICAO = F.CONDICAO) 
                                                 where F.SEQUENCIA = :Sequencia
                                                 order by F.PAGAMENTO", new { negFaa.Sequencia });



            // A negative payment is allowed only with a condition whose total type (queried with
            // "T") is "A". Each offending row adds the same message, so duplicates are possible.
            foreach (var item in dadosCondicoes)
            {
                double pagto = Convert.ToDouble(item["VAL_PAGAMENTO"] ?? 0);
                int codCondicao = Convert.ToInt32(item["CONDICAO"] ?? 0);
                string tipoPagto = formacaoModulo.BuscaTipoPagto(negFaa.Empresa, codCondicao, "T");
                if (pagto < 0 && tipoPagto != "A")
                {
                    erros.AddMessage("Valor negativo requer uma condição de ADIANTAMENTO.");
                }
            }

            // Set to false first, so only the dialog branch below can turn it on.
            retorno.AbreModalAdiantamentos = false;

            // On the first call (no dialog data in the request), each positive payment whose
            // condition type OnShowAdiantamento accepts becomes a dialog entry. Zero and negative
            // payments are skipped.
            if (dadosOrigem.DadosModalAdiantamentosRequest is null)
            {
                foreach (var item in dadosCondicoes)
                {
                    double pagto = Convert.ToDouble(item["VAL_PAGAMENTO"] ?? 0);
                    int codCondicao = Convert.ToInt32(item["CONDICAO"] ?? 0);
                    string tipoPagto = formacaoModulo.BuscaTipoPagto(dadosOrigem.Empresa, codCondicao, "T");
                    if (pagto > 0)
                    {
                        var dadosAdiantamento = this.OnShowAdiantamento(dadosOrigem.Empresa, dadosOrigem.Revenda, (decimal)pagto, codCondicao, tipoPagto.ToChar());
                        if (dadosAdiantamento is not null)
                        {
                            retorno.DadosPreviosModalAdiantamentos.Add(dadosAdiantamento);
                        }
                    }
                }
                // Any entry returns at once, before the collected messages are raised and before
                // anything is saved. The second call, carrying DadosModalAdiantamentosRequest,
                // skips this block and goes on to GravaProposta.
                if(retorno.DadosPreviosModalAdiantamentos.Count > 0)
                {
                    retorno.AbreModalAdiantamentos = true;
                    return retorno;
                }
            }

            // Raises the messages collected above in one exception with status PreconditionFailed
            // (412). Reaching GravaProposta depends on this call not throwing.
            erros.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, null);

            // The chassis is null when no vehicle was found, which skips the option freezing in
            // GravaProposta.
            return this.GravaProposta(negFaa, veiculo?.Chassi, nroProposta, veic);
        }

        /// <summary>
        /// Saves the proposal of a checked negotiation (the last step of GerarProposta), all in one
        /// transaction: the proposal itself in VEI_PROPOSTA (a new number, or the open proposal
        /// nroProposta of the contact, reused), a new negotiation in VEI_NEGOCIACAO with the
        /// simulation's values, the simulation's payment conditions as the negotiation's payments in
        /// VEI_PAGAMENTO (a reused proposal's old payments deleted first), the vehicle data typed in
        /// for a proposal without a vehicle in VEI_PROPOSTA_VEICULO, and the simulation tied to the
        /// proposal (VEI_FORMACAO.PROPOSTA). With a chassis the option values of the vehicle are frozen
        /// on the proposal. Returns the data of the saved proposal for the screen.
        /// </summary>
        /// <param name="negFaa">Negotiation data gathered and validated by GerarProposta</param>
        /// <param name="chassi">Chassis of the vehicle, null for a proposal without one</param>
        /// <param name="nroProposta">The contact's open proposal, or 0 to open a new one</param>
        /// <param name="veic">Vehicle of the reused open proposal ("" for a new one)</param>
        private ReturnInicializaProposta GravaProposta(GerarNegociacaoModel negFaa, string chassi, int nroProposta, string veic)
        {
            // A proposal without a vehicle keeps no vehicle columns; otherwise the negotiation's
            // vehicle is used, and a reused proposal keeps its own when the negotiation has none.
            string veiculo = negFaa.PropostaSemVeiculo ? null : (string.IsNullOrEmpty(negFaa.Veiculo) ? veic : negFaa.Veiculo);
            // An empty vehicle code is stored as NULL, so EMPRESA_VEICULO is also NULL for it.
            if (string.IsNullOrEmpty(veiculo))
            {
                veiculo = null;
            }

            // The issue date of a new proposal; for a reused one it is replaced by the stored
            // date.
            DateTime dataEmissao = DateTime.Now;
            // The choice depends only on nroProposta: GerarProposta passes 0 unless it found an
            // open proposal for the contact.
            bool propostaNova = nroProposta == 0;
            int negociacao;

            // Every statement below receives this transaction, so a failure at any step rolls back
            // all of them, including a freshly taken proposal number.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                if (propostaNova)
                {
                    // The next number is taken inside the transaction, just before the INSERT that
                    // uses it.
                    nroProposta = new FuncoesGerais().BuscaProximoNumero(negFaa.Empresa, negFaa.Revenda, "VEI_PROPOSTA", "PROPOSTA", 1, "", 0);

                    // New proposals always start with situation 0 (open), the same code that
                    // GerarProposta accepts for reuse and that the returned CodigoSituacao
                    // reports.
                    DbContext.Execute(@"INSERT INTO VEI_PROPOSTA (EMPRESA, REVENDA, PROPOSTA, DTA_EMISSAO, SITUACAO, CONTATO,
                                                                  EMPRESA_VEICULO, VEICULO, VENDEDOR, OBSERVACAO, OBSERVACAO_INTERNA,
                                                                  CLIENTE_PROPRIETARIO, CLIENTE_RESPONSAVEL)
                                        VALUES (:Empresa, :Revenda, :Proposta, :DtaEmissao, 0, :Contato,
                                                :EmpresaVeiculo, :Veiculo, :Vendedor, :Observacao, :ObservacaoInterna,
                                                :ClienteProprietario, :ClienteResponsavel)",
                        new
                        {
                            negFaa.Empresa,
                            negFaa.Revenda,
                            Proposta = nroProposta,
                            DtaEmissao = dataEmissao,
                            negFaa.Contato,
                            EmpresaVeiculo = veiculo == null ? (int?)null : negFaa.Empresa,
                            Veiculo = veiculo,
                            Vendedor = negFaa.VendedorUsuario,
                            Observacao = negFaa.memoObservacao,
                            ObservacaoInterna = negFaa.memoObservacaoInterna,
                            negFaa.ClienteProprietario,
                            negFaa.ClienteResponsavel
                        }, transaction);
                }
                else
                {
                    // The open proposal keeps its number, issue date and situation; the rest is
                    // taken from the negotiation now being turned into it.
                    dataEmissao = DbContext.ObterScalar<DateTime?>(@"select DTA_EMISSAO from VEI_PROPOSTA
                                                                      where EMPRESA = :Empresa
                                                                        and REVENDA = :Revenda
                                                                        and PROPOSTA = :Proposta",
                        new { negFaa.Empresa, negFaa.Revenda, Proposta = nroProposta }, transaction) ?? dataEmissao;

                    DbContext.Execute(@"UPDATE VEI_PROPOSTA SET EMPRESA_VEICULO = :EmpresaVeiculo,
                                                                VEICULO = :Veiculo,
                                                                VENDEDOR = :Vendedor,
                                                                OBSERVACAO = :Observacao,
                                                                OBSERVACAO_INTERNA = :ObservacaoInterna,
                                                                CLIENTE_PROPRIETARIO = :ClienteProprietario,
                                                                CLIENTE_RESPONSAVEL = :ClienteResponsavel
                                         WHERE EMPRESA = :Empresa
                                           AND REVENDA = :Revenda
                                           AND PROPOSTA = :Proposta",
                        new
                        {
                            negFaa.Empresa,
                            negFaa.Revenda,
                            Proposta = nroProposta,
                            EmpresaVeiculo = veiculo == null ? (int?)null : negFaa.Empresa,
                            Veiculo = veiculo,
                            Vendedor = negFaa.VendedorUsuario,
                            Observacao = negFaa.memoObservacao,
                            ObservacaoInterna = negFaa.memoObservacaoInterna,
                            negFaa.ClienteProprietario,
                            negFaa.ClienteResponsavel
                        }, transaction);

                    // The filter has no NEGOCIACAO, so the payments of every earlier negotiation
                    // of the proposal are removed, and only the new negotiation gets payments
                    // below.
                    DbContext.Execute(@"delete from VEI_PAGAMENTO
                                    where EMPRESA = :Empresa
                                    and REVENDA  = :Revenda
                                    and PROPOSTA = :propostaAux", new { negFaa.Empresa, negFaa.Revenda, propostaAux = nroProposta }, transaction);
                }

                // Each generation adds the next negotiation of the proposal, so the earlier ones of
                // a reused proposal stay as its history.
                negociacao = DbContext.ObterScalar<int?>(@"select max(NEGOCIACAO) from VEI_NEGOCIACAO
                                                            where EMPRESA = :Empresa
                                                              and REVENDA = :Revenda
                                                              and PROPOSTA = :Proposta",
                    new { negFaa.Empresa, negFaa.Revenda, Proposta = nroProposta }, transaction).GetValueOrDefault() + 1;

                // Financeira is held as text and converted to a number here: an empty value is
                // stored as NULL, and a non-numeric value makes Convert.ToInt32 throw, which rolls
                // back everything written so far.
                DbContext.Execute(@"INSERT INTO VEI_NEGOCIACAO (EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, FINANCEIRA, VAL_VEICULO,
                                                                DTA_NEGOCIACAO, VAL_FRETE, VAL_SEGURO, QTD_PARCELAS, VAL_FINANCIADO,
                                                                VAL_PARCELAS, VAL_DESCONTO, VAL_BONUS, VAL_RETORNO_FINANC,
                                                                VAL_OUTROS_RET_FIN, VAL_COMISSAO_FIN, VAL_RET_TAC_FIN, VAL_PLUS_FIN,
                                                                VAL_SEGURO_FIN, TABELA_RETORNO, TAXA_FINANC, FATOR_PARCELA, CODIGO,
                                                                COD_TABELA_FIN, TAXA_RETORNO, GRUPO_CONSORCIO_NEGOC,
                                                                COTA_CONSORCIO_NEGOC, ADMINISTRADORA_CONSORCIO_NEGOC)
                                    VALUES (:Empresa, :Revenda, :Proposta, :Negociacao, :Financeira, :ValVeiculo,
                                            :DtaNegociacao, :ValFrete, :ValSeguro, :QtdParcelas, :ValFinanciado,
                                            :ValParcelas, :ValDesconto, :ValBonus, :ValRetornoFinanc,
                                            :ValOutrosRetFin, :ValComissaoFin, :ValRetTacFin, :ValPlusFin,
                                            :ValSeguroFin, :TabelaRetorno, :TaxaFinanc, :FatorParcela, :Codigo,
                                            :CodTabelaFin, :TaxaRetorno, :GrupoConsorcio,
                                            :CotaConsorcio, :AdministradoraConsorcio)",
                    new
                    {
                        negFaa.Empresa,
                        negFaa.Revenda,
                        Proposta = nroProposta,
                        Negociacao = negociacao,
                        Financeira = string.IsNullOrEmpty(negFaa.Financeira) ? (int?)null : Convert.ToInt32(negFaa.Financeira),
                        ValVeiculo = negFaa.ValTotal,
                        DtaNegociacao = DateTime.Now,
                        negFaa.ValFrete,
                        negFaa.ValSeguro,
                        QtdParcelas = negFaa.Prazo,
                        ValFinanciado = negFaa.SaldoFinanciar,
                        negFaa.ValParcelas,
                        ValDesconto = negFaa.ValDescontos,
                        negFaa.ValBonus,
                        ValRetornoFinanc = negFaa.Retorno,
                        negFaa.ValOutrosRetFin,
                        negFaa.ValComissaoFin,
                        negFaa.ValRetTacFin,
                        negFaa.ValPlusFin,
                        negFaa.ValSeguroFin,
                        negFaa.TabelaRetorno,
                        negFaa.TaxaFinanc,
                        FatorParcela = negFaa.Fator,
                        negFaa.Codigo,
                        negFaa.CodTabelaFin,
                        negFaa.TaxaRetorno,
                        negFaa.GrupoConsorcio,
                        negFaa.CotaConsorcio,
                        negFaa.AdministradoraConsorcio
                    }, transaction);

                // The payments are the simulation's conditions in their order; an evaluation
                // (used vehicle taken as payment) keeps its company and number.
                DbContext.Execute(@"INSERT INTO VEI_PAGAMENTO (EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, NUMERO_PAGAMENTO,
                                                               CONDICAO, VAL_PAGAMENTO, EMPRESA_AVALIACAO, AVALIACAO)
                                    SELECT :Empresa, :Revenda, :Proposta, :Negociacao, F.PAGAMENTO,
                                           F.CONDICAO, F.VAL_PAGAMENTO,
                                           CASE WHEN F.AVALIACAO IS NULL THEN NULL ELSE F.EMPRESA END, F.AVALIACAO
                                      FROM VEI_FORMACAO_CONDICAO F
                                     WHERE F.SEQUENCIA = :Sequencia",
                    new { negFaa.Empresa, negFaa.Revenda, Proposta = nroProposta, Negociacao = negociacao, negFaa.Sequencia }, transaction);

                // Without a vehicle, the typed-in vehicle data describe what is being sold.
                if (negFaa.PropostaSemVeiculo)
                {
                    // Deleting first keeps a single vehicle row per proposal; a reused proposal
                    // has its earlier typed-in data replaced.
                    DbContext.Execute(@"DELETE FROM VEI_PROPOSTA_VEICULO
                                         WHERE EMPRESA = :Empresa
                                           AND REVENDA = :Revenda
                                           AND PROPOSTA = :Proposta",
                        new { negFaa.Empresa, negFaa.Revenda, Proposta = nroProposta }, transaction);

                    // Fuel and edition are stored as text through ToString; null values stay NULL.
                    DbContext.Execute(@"INSERT INTO VEI_PROPOSTA_VEICULO (EMPRESA, REVENDA, PROPOSTA, COR, MODELO, CATEGORIA_VEICULO,
                                                                          ANO_FABRICA, ANO_MODELO, COMBUSTIVEL, EDICAO)
                                        VALUES (:Empresa, :Revenda, :Proposta, :Cor, :Modelo, :CategoriaVeiculo,
                                                :AnoFabrica, :AnoModelo, :Combustivel, :Edicao)",
                        new
                        {
                            negFaa.Empresa,
                            negFaa.Revenda,
                            Proposta = nroProposta,
                            negFaa.Cor,
                            negFaa.Modelo,
                            CategoriaVeiculo = negFaa.Categoria,
                            AnoFabrica = negFaa.AnoFab,
                            AnoModelo = negFaa.AnoMod,
                            Combustivel = negFaa.Combustivel?.ToString(),
                            Edicao = negFaa.Edicao?.ToString()
                        }, transaction);
                }

                // Linking the simulation to the proposal is what ObterNegociacoes and
                // ObterDadosNegociacaoFaa later show in their Proposta column.
                DbContext.Execute(@"UPDATE VEI_FORMACAO SET PROPOSTA = :Proposta
                                     WHERE SEQUENCIA = :Sequencia",
                    new { Proposta = nroProposta, negFaa.Sequencia }, transaction);

                // Options are frozen only when a real chassis exists; proposals without a vehicle
                // skip this step.
                if (!string.IsNullOrEmpty(chassi))
                {
                    // Runs inside the same transaction, so a failure while freezing options also
                    // undoes the proposal.
                    this.CongelaValoresDaProposta(chassi, negFaa.Empresa, negFaa.Revenda, nroProposta, transaction);
                }

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                // Rolls back and rethrows the original exception, so the caller gets the real
                // error and nothing partial stays in the database.
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            // The situation is always reported as open (0). A reused proposal is also open,
            // because only situation "0" is reused, and its situation is not changed by the
            // update.
            return new ReturnInicializaProposta
            {
                Proposta = nroProposta,
                Vendedor = negFaa.VendedorUsuario.GetValueOrDefault(),
                Departamento = negFaa.Departamento,
                Situacao = "Aberta",
                CodigoSituacao = 0,
                DataEmissao = dataEmissao,
                Cliente = negFaa.Cliente,
                CodVeiculo = veiculo,
                Modelo = negFaa.Modelo,
                ED = negFaa.Edicao,
                Cor = negFaa.Cor,
                AnoFab = negFaa.AnoFab.GetValueOrDefault(),
                AnoMod = negFaa.AnoMod.GetValueOrDefault(),
                Chassi = chassi,
                Categoria = negFaa.Categoria,
                Combustivel = negFaa.Combustivel,
                Observacoes = negFaa.memoObservacao,
                ObservacoesInterna = negFaa.memoObservacaoInterna,
                AbreModalAdiantamentos = false
            };
        }

        /// <summary>
        /// Builds the dialog entry for a payment whose condition type is 'A', 'H' or 'R', copying
        /// value, condition, company and dealership. Any other type yields null, and GerarProposta
        /// adds only non-null entries, so those payments never open the dialog.
        /// </summary>
        public DadosPreviosAdiantamentos OnShowAdiantamento(int empresa, int revenda, decimal valor, int condicao, char tipoPagto)
        {
            var retorno = new DadosPreviosAdiantamentos();
            switch (tipoPagto)
            {
                case 'A':
                case 'H':
                case 'R':
                    retorno.Valor = valor;
                    retorno.Condicao = condicao;
                    retorno.Empresa = empresa;
                    retorno.Revenda = revenda;
                    retorno.TipoAdiantamento = tipoPagto;
                    return retorno;
                default: return null;
            }
        }

        /// <summary>
        /// Fixes the option prices of a vehicle on a proposal. First, each option of the chassis
        /// that has no VAL_OPCIONAL gets the first non-null value among the proposal's own option
        /// value, the model-edition value for the chassis's model year and edition, and the model
        /// value. For example, with no proposal value, edition 1500 and model 1200, it gets 1500.
        /// Options that already have a value keep it. Then the proposal's option rows are replaced
        /// by the chassis's values. The update must run before the delete, since it reads
        /// VEI_PROPOSTA_OPCIONAL.
        /// </summary>
        public void CongelaValoresDaProposta(string chassi, int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            DbContext.Execute($@"update OFI_FICHA_OPCIONAL
                  set VAL_OPCIONAL = (SELECT COALESCE(P.VAL_OPCIONAL, E.VAL_OPCIONAL, M.VAL_OPCIONAL)
                                        FROM VEI_OPCIONAL_MODELO M
                                       INNER JOIN OFI_FICHA_SEGUIMENTO F
                                         ON (F.CHASSI = :chassi)
                                       LEFT OUTER JOIN VEI_OPCIONAL_MODELO_EDICAO E
                                         ON (E.EMPRESA  = M.EMPRESA  AND
                                             E.MODELO   = M.MODELO   AND
                                             E.OPCIONAL = M.OPCIONAL AND
                                             E.ANO_MODELO = F.ANO_MODELO AND
                                             E.EDICAO   = F.EDICAO)
                                       LEFT OUTER JOIN VEI_PROPOSTA_OPCIONAL P
                                         ON (P.EMPRESA  = :empresa
                                         AND P.REVENDA  = :revenda
                                         AND P.PROPOSTA = :proposta
                                         AND P.OPCIONAL = M.OPCIONAL)
                                       WHERE M.EMPRESA  = OFI_FICHA_OPCIONAL.EMPRESA
                                         AND M.MODELO   = OFI_FICHA_OPCIONAL.MODELO
                                         AND M.OPCIONAL = OFI_FICHA_OPCIONAL.OPCIONAL)
                where CHASSI    = :chassi
                  and VAL_OPCIONAL IS NULL", new {
        chassi,
        empresa,
        revenda,
        proposta
    }, transaction);
            // Clearing the proposal's options before copying avoids duplicate OPCIONAL rows for
            // the same proposal.
            DbContext.Execute(@"delete from VEI_PROPOSTA_OPCIONAL
                where EMPRESA  = :empresa
                  and REVENDA  =:revenda
                  and PROPOSTA = :proposta", new { empresa, revenda, proposta }, transaction);
                          // Copies every option of the chassis, including any whose value is still
                          // NULL because no source had a price.
                          DbContext.Execute(@"INSERT INTO VEI_PROPOSTA_OPCIONAL (EMPRESA, REVENDA, PROPOSTA, OPCIONAL, VAL_OPCIONAL) 
                 SELECT :empresa, :revenda, :proposta, OPCIONAL, 
                        VAL_OPCIONAL FROM OFI_FICHA_OPCIONAL 
                where CHASSI = :chassi", new { empresa, revenda, chassi, proposta }, transaction);
        }

        /// <summary>
        /// Lists the simulations of a contact, newest first. ValTotal is down payment plus financed
        /// balance, each taken as 0 when null; for example, 20000 + 60000 gives 80000. The three
        /// keys are written straight into the SQL text rather than passed as parameters.
        /// </summary>
        public List<NegociacaoFaaModel> ObterDadosNegociacaoFaa(int empresa, int revenda, long contato)
        {
            var select = $@" select F.SEQUENCIA as Sequencia,
                                    F.EMPRESA as Empresa, 
                                    F.REVENDA as Revenda,  
                                    F.CONTATO as Contato,
                                    F.DTA_FORMACAO as DtaFormacao, 
                                    F.VEICULO as Veiculo, 
	                                F.MODELO as Modelo,
	                                M.DES_MODELO as DesModelo,
	                                F.VAL_ENTRADA as ValEntrada,
                                    F.VAL_PARCELAS as ValParcelas, 
	                                U.LOGIN as Login,
	                                I.NOME as Nome,
                               	    F.PROPOSTA as Proposta, 
	                                F.FINANCEIRA as Financeira,
	                                F.PRAZO as NroParcelas,
                                    coalesce(VAL_ENTRADA,0)+coalesce(SALDO_FINANCIAR,0) ValTotal 
                            from VEI_FORMACAO F 
                                inner join GER_USUARIO U on(U.USUARIO = F.USUARIO) 
                                left outer join FAT_CLIENTE I on(I.CLIENTE = F.FINANCEIRA) 
                                left outer join VEI_MODELO M on(M.EMPRESA = F.EMPRESA and M.MODELO = F.MODELO) 
                            where F.EMPRESA = {empresa} 
                              and F.REVENDA = {revenda} 
                              and F.CONTATO = {contato} 
                            order by F.DTA_FORMACAO desc ";

            return DbContext.ObterLista<NegociacaoFaaModel>(select);
        }

        /// <summary>
        /// Prepares the screen for a new simulation. A contact without interest throws with the
        /// message from CacInteresseModulo. A suspended client (credit block '5') does not throw;
        /// only MensagemRetorno is set, so the screen still opens. Parameters carry the client and
        /// the dealership's financing condition.
        /// </summary>
        public DadosGravarSimulacao VerificaInteresse(int empresa, int revenda, long contato, int usuarioAplicacao)
        {
            var respostaInteresse = new CacInteresseModulo().VerificaInteresseContato(empresa, revenda, contato);

            if (!respostaInteresse.PossuiInteresse)
            {
                throw new BeltaroException(respostaInteresse.MensagemErro);
            }

            var contatoEntity = new CacContatoModulo().DadosContato(empresa, revenda, contato, null);

            var retorno = new DadosGravarSimulacao()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                UsuarioAplicacao = usuarioAplicacao
            };

            // The contact's client is checked with GetBloqueioCredito; '5' is the same
            // suspended-sale code that GerarProposta rejects.
            var isBloqueado = new FatClienteModulo().GetBloqueioCredito(contatoEntity.Cliente, true) == '5';

            if (isBloqueado)
            {
                retorno.MensagemRetorno = "Cliente com venda suspensa.";
            }

            retorno.Parametros = GetParametrosGravarNovaSimulacao(empresa, revenda, contato);

            return retorno;
        }

        /// <summary>
        /// Wraps a saved simulation with the keys used to fetch it. GetParametrosGravarSimulacao
        /// throws when no row matches, so parametros is null only if that method returns null
        /// without throwing.
        /// </summary>
        public DadosGravarSimulacao GetNegociacao(int sequencia, int empresa, int revenda, long contato, int cliente, int usuarioAplicacao)
        {
            var retorno = new DadosGravarSimulacao()
            {
                Empresa = empresa,
                Revenda = revenda,
                UsuarioAplicacao = usuarioAplicacao,
                Sequencia = sequencia,
                Contato = contato
            };

            var parametros = GetParametrosGravarSimulacao(sequencia, empresa, revenda, cliente, contato);

            if (parametros != null)
            {
                retorno.Parametros = parametros;

                // Conditions and accessories are loaded by the sequence passed in, which may be 0
                // when the simulation was found through the client and contact only.
                retorno.Parametros.CondicoesPagamentos = ObterParametrosCondicaoPagamento(sequencia);
                retorno.Parametros.Acessorios = ObterParametrosAcessorioModel(sequencia);
                // A null model year becomes 0, so callers get a value and the edition lookup has
                // something to match.
                retorno.Parametros.AnoModelo = !retorno.Parametros.AnoModelo.HasValue ? 0 : retorno.Parametros.AnoModelo;
            }

            return retorno;
        }

        /// <summary>
        /// Defaults for a simulation not saved yet: the contact's client and name, and the
        /// dealership's financing condition from VEI_PARAMETRO. The left joins let a contact
        /// without a client or parameters still return a row.
        /// </summary>
        public ParametrosGravarSimulacao GetParametrosGravarNovaSimulacao(int empresa, int revenda, long contato)
        {
            const string SQL = @"SELECT CC.CLIENTE Cliente,
                                       FC.NOME NomeCliente,
                                       VP.CONDICAO_FINANCIAMENTO CondPagFinanciamento,
                                       FCP.DES_CONDICAO DesCondPagFinanciamento
                                  FROM CAC_CONTATO CC
                       LEFT OUTER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
                       LEFT OUTER JOIN VEI_PARAMETRO VP ON (VP.EMPRESA = CC.EMPRESA AND VP.REVENDA = CC.REVENDA)
                       LEFT OUTER JOIN FAT_CONDICAO_PAGAMENTO FCP ON(FCP.EMPRESA = VP.EMPRESA AND FCP.CONDICAO = VP.CONDICAO_FINANCIAMENTO)
                                 WHERE CC.EMPRESA = :empresa
                                   AND CC.REVENDA = :revenda
                                   AND CC.CONTATO = :contato";

            return DbContext.Obter<ParametrosGravarSimulacao>(SQL, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Loads one simulation with totals computed in SQL. Sequence and contact filter only when
        /// nonzero, and the rows are ordered newest first. ValTotal starts as base + freight +
        /// insurance + bonus − discount, then gains the vehicle's option values and every accessory
        /// value. For example, 70000 + 1000 + 2000 + 500 − 3000 = 70500, plus a 1500 option and an
        /// 800 accessory gives 72800. NovoUsado maps 'N' to 0, 'U' to 1 and anything else to −1.
        /// </summary>
        public ParametrosGravarSimulacao GetParametrosGravarSimulacao(int sequencia, int empresa, int revenda, int cliente, long contato)
        {
            string sql = @"SELECT 
                                       VF.SEQUENCIA Sequencia,
                                       VF.CLIENTE Cliente, 
                                       COALESCE(FC.NOME, FC2.NOME) NomeCliente,
                                       FC2.NOME NomeFinanceira,
                                       VF.VEICULO Veiculo,
                                       VF.MODELO Modelo,
                                       VF.VAL_MODELO ValModelo,
                                       VF.PACOTE Pacote,
                                       VP.DES_PACOTE DesPacote,
                                       VF.VAL_PACOTE ValPacote,
                                       VF.VAL_BASE ValBase,
                                       VF.PER_DESCONTO PerDesconto,
                                       VF.VAL_DESCONTO ValDesconto,
                                       VF.VAL_BONUS ValBonus,
                                       VF.VAL_FRETE ValFrete,
                                       VF.VAL_SEGURO ValSeguro,
                                       VF.PER_ENTRADA PerEntrada,
                                       VF.VAL_ENTRADA ValEntrada,
                                       VF.PRAZO Prazo,
                                       VF.FATOR Fator,
                                       VF.VAL_PARCELAS ValParcelas,
                                       VF.VAL_RETORNO ValRetorno,
                                       VF.SALDO_FINANCIAR SaldoFinanciar,
                                       VF.VAL_BASE SubTotal,
                                       COALESCE(VF.VAL_BASE, 0) + COALESCE(VF.VAL_FRETE, 0) + COALESCE(VF.VAL_SEGURO, 0) + COALESCE(VF.VAL_BONUS, 0) - COALESCE(VF.VAL_DESCONTO, 0) ValTotal,
                                       COALESCE(VF.PRAZO, 0) * COALESCE(VF.VAL_PARCELAS, 0) Totalizando,
                                       COALESCE(VF.PRAZO, 0) * COALESCE(VF.VAL_PARCELAS, 0) + VF.VAL_ENTRADA TotalGeral,
                                       COALESCE(VF.VAL_ENTRADA, 0) TotalEntrada,
                                       VF.ANO_MODELO AnoModelo,
                                       CASE VF.NOVO_USADO
                                            WHEN 'N' THEN 0
                                            WHEN 'U' THEN 1
                                            ELSE -1
                                       END NovoUsado,
                                       VF.TIPO Tipo,
                                       VPARAM.CONDICAO_FINANCIAMENTO CondPagFinanciamento,
                                       FCP.DES_CONDICAO DesCondPagFinanciamento,
                                       VF.FINANCEIRA Financeira,
                                       VF.OBSERVACAO Observacoes,
                                       VF.OBSERVACAO_INTERNA ObservacaoInterna,
                                       CASE VF.SEM_VEICULO
                                            WHEN 'S' THEN 1
                                            ELSE 0
                                       END PropostaSemVeiculo,
	                                   VM.DES_MODELO DesModelo,
                                       OFS.EDICAO Edicao,
                                       VF.GRUPO_CONSORCIO_NEGOC Grupo,
                                       VF.COTA_CONSORCIO_NEGOC Cota,
                                       VF.ADMINISTRADORA_CONSORCIO_NEGOC Administradora
                                  FROM VEI_FORMACAO VF
                            INNER JOIN GER_USUARIO GU ON (GU.USUARIO = VF.USUARIO)
                       LEFT OUTER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = VF.CLIENTE)
                       LEFT OUTER JOIN FAT_CLIENTE FC2 ON (FC2.CLIENTE = VF.FINANCEIRA)
                       LEFT OUTER JOIN VEI_PARAMETRO VPARAM ON (VPARAM.EMPRESA = VF.EMPRESA AND VPARAM.REVENDA = VF.REVENDA)
                       LEFT OUTER JOIN FAT_CONDICAO_PAGAMENTO FCP ON(FCP.EMPRESA = VPARAM.EMPRESA AND FCP.CONDICAO = VPARAM.CONDICAO_FINANCIAMENTO)
                       LEFT OUTER JOIN VEI_PACOTE VP ON (VP.EMPRESA = VF.EMPRESA AND VP.PACOTE = VF.PACOTE)
                       LEFT OUTER JOIN VEI_MODELO VM ON (VM.EMPRESA = VF.EMPRESA AND VM.MODELO = VF.MODELO)
                       LEFT OUTER JOIN VEI_VEICULO VV ON (VV.EMPRESA = VF.EMPRESA AND VV.VEICULO = VF.VEICULO)
                       LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = VV.CHASSI)
                                 WHERE VF.EMPRESA = :empresa
                                   AND VF.REVENDA = :revenda
                                   AND VF.CLIENTE = :cliente";

            // Zero means "no filter", so a zero sequence returns the client's latest simulation,
            // optionally limited to the contact.
            if (sequencia != 0)
            {
                sql += " AND VF.SEQUENCIA = :sequencia";
            }
            if (contato != 0)
            {
                sql += " AND VF.CONTATO = :contato";
            }

            sql += " ORDER BY VF.DTA_FORMACAO DESC";
            var resultado = DbContext.Obter<ParametrosGravarSimulacao>(sql, new
            {
                sequencia,
                empresa,
                revenda,
                cliente,
                contato
            });
            // The exception carries status 500 along with the SQL and its parameters, so the
            // failing lookup can be repeated.
            if(resultado is null)
            {
                throw new BeltaroException("Não foi possível obter a negociação", (System.Diagnostics.StackTrace?)null, (int)HttpStatusCode.InternalServerError, sql, new
                {
                    sequencia,
                    empresa,
                    revenda,
                    cliente,
                    contato
                });
            }

            // Options count only when the simulation has a vehicle; a simulation without one gets
            // no option values.
            if (!string.IsNullOrEmpty(resultado.Veiculo))
            {
                foreach (var item in ObterParametrosOpcionais(empresa, resultado.Veiculo))
                {
                    resultado.ValTotal += item.ValorOpcional;
                }
            }            
            // Accessories are added whatever their Somar flag is.
            foreach (var item in ObterParametrosAcessorioModel(resultado.Sequencia))
            {
                resultado.ValTotal += item.Valor;
            }

            // Picks the edition row matching both the model year and the edition of the vehicle's
            // follow-up sheet; without a match EdicaoAnoModelo stays null.
            var edicaoAnoModelo = GetEdicao(empresa, resultado.Modelo)
                .Where(x => x.Value.AnoModelo == resultado.AnoModelo 
                            && x.Value.Edicao == resultado.Edicao)
                .FirstOrDefault();

            resultado.EdicaoAnoModelo = edicaoAnoModelo?.Value;

            return resultado;
        }

        /// <summary>
        /// Conditions come in payment-number order, the same PAGAMENTO numbers GravaProposta copies
        /// into NUMERO_PAGAMENTO.
        /// </summary>
        public List<ParametrosCondicaoPagamentoModel> ObterParametrosCondicaoPagamento(long sequencia)
        {
            const string SQL = @"SELECT FCP.EMPRESA Empresa,
                                       FCP.CONDICAO Condicao,
                                       FCP.DES_CONDICAO DesCondicao,
                                       VFC.VAL_PAGAMENTO ValorPagamento,
                                       VFC.PAGAMENTO Pagamento,
                                       VFC.AVALIACAO Avaliacao
                                  FROM VEI_FORMACAO_CONDICAO VFC
                            INNER JOIN FAT_CONDICAO_PAGAMENTO FCP ON (FCP.EMPRESA = VFC.EMPRESA AND FCP.CONDICAO = VFC.CONDICAO)
                                 WHERE VFC.SEQUENCIA = :sequencia
                              ORDER BY VFC.PAGAMENTO";
            return DbContext.ObterLista<ParametrosCondicaoPagamentoModel>(SQL, new { sequencia });
        }

        /// <summary>
        /// ValMinimo and PerDesconto are fixed to 0 in the query, so these fields carry no stored
        /// limits.
        /// </summary>
        public List<ParametrosAcessorioModel> ObterParametrosAcessorioModel(long sequencia)
        {
            const string SQL = @"SELECT VFA.EMPRESA Empresa,
                                       VFA.ACESSORIO Acessorio,
                                       VFA.VAL_ACESSORIO Valor,
                                       VFA.SOMAR Somar,
                                       AC.DES_ACESSORIO DesAcessorio,
                                       0 ValMinimo,
                                       0 PerDesconto
                                  FROM VEI_FORMACAO_ACESSORIO VFA
                            INNER JOIN VEI_ACESSORIO AC ON (AC.EMPRESA = VFA.EMPRESA AND AC.ACESSORIO = VFA.ACESSORIO)
                                 WHERE SEQUENCIA = :sequencia
                              ORDER BY VFA.ACESSORIO";
            return DbContext.ObterLista<ParametrosAcessorioModel>(SQL, new { sequencia });
        }

        /// <summary>
        /// Delegates to VeiVeiculoModulo; GetParametrosGravarSimulacao sums the returned
        /// ValorOpcional values into the total.
        /// </summary>
        public List<ParametrosOpcionaisModel> ObterParametrosOpcionais(int empresa, string veiculo)
        {
            var veiculoModulo = new VeiVeiculoModulo();
            var teste = veiculoModulo.ObterOpcionaisVeiculo(empresa, veiculo);
            return teste;
        }

        /// <summary>
        /// Returns the accessories of the selected kits. Selecionados is a comma-separated list
        /// whose items may be quoted; for example "'K1', 'K2',," becomes K1 and K2. An empty or
        /// blank list returns an empty list without querying. Every row comes back with Somar 'N',
        /// so SomaSubTotal adds none of them.
        /// </summary>
        public List<ObjetoAcessorioModel> ObterObjetoKitAcessorios(ObterObjetoAcessoriosModel model)
        {
            if (!string.IsNullOrEmpty(model.Selecionados))
            {
                var kits = model.Selecionados.Split(',')
                    .Select(k => k.Trim().Trim('\'').Trim())
                    .Where(k => k.Length > 0)
                    .ToList();

                if (kits.Count == 0)
                {
                    return new List<ObjetoAcessorioModel>();
                }

                string sql = @"SELECT ACESSORIO Acessorio,
                                        DES_ACESSORIO DesAcessorio,
                                        'N' Somar,
                                        'Não somado' SomarDesc,
                                        VAL_ACESSORIO Valor,
                                        VAL_MINIMO ValorMinimo
                                   FROM VEI_ACESSORIO 
                                  WHERE EMPRESA = :Empresa
                                    AND ACESSORIO IN (SELECT ACESSORIO 
                                                       FROM VEI_KIT_ACESSORIO_ITEM
                                                       WHERE EMPRESA = :Empresa 
                                                         AND KIT IN :Kits)";

                // Dapper expands the Kits list into the values of the IN clause.
                return DbContext.ObterLista<ObjetoAcessorioModel>(sql, new { model.Empresa, Kits = kits });
            }
            return new List<ObjetoAcessorioModel>();
        }

        /// <summary>
        /// Gets the bonus of a stocked vehicle from its chassis, model and follow-up sheet data.
        /// The inner joins with the follow-up sheet and the color table mean a vehicle missing
        /// either one returns null. Missing edition, package, purchase date and doors become '0',
        /// "", DateTime.MinValue and 0 before being passed on; the calculation itself is done by
        /// VeiculoCompartilhadoModulo.
        /// </summary>
        public decimal? BuscaValorBonus(int empresa, string veiculo)
        {
            string select = @"SELECT V.CHASSI,
						           V.MODELO,
						           F.EDICAO, 
						           F.PACOTE, 
						           V.DTA_COMPRA_FABRICA,
						           F.ANO_FABRICACAO, 
						           F.ANO_MODELO, 
						           F.PORTAS
					          FROM VEI_VEICULO V, OFI_FICHA_SEGUIMENTO F, VEI_COR VC
					         WHERE V.CHASSI = F.CHASSI
					           AND V.COR = VC.COR
					           AND V.EMPRESA = :empresa
					           AND V.VEICULO = :veiculo";

            var resultado = DbContext.ToDictionary(select, new { empresa, veiculo });

            if (resultado != null)
            {
                var calculoBonusService = new VeiculoCompartilhadoModulo();
                var valorBonus = calculoBonusService.BuscaValorBonus(veiculo,
                        resultado["CHASSI"].ToString(),
                        resultado["MODELO"].ToString(),
                        resultado["EDICAO"] == null ? '0' : resultado["EDICAO"].ToString().ToChar(),
                        resultado["PACOTE"] == null ? "" : resultado["PACOTE"].ToString(),
                        resultado["DTA_COMPRA_FABRICA"] == null ? DateTime.MinValue : resultado["DTA_COMPRA_FABRICA"].ToString().ToDateTime(),
                        DateTime.Now,
                        empresa,
                        resultado["ANO_FABRICACAO"].ToString().ToInt(),
                        resultado["ANO_MODELO"].ToString().ToInt(),
                        resultado["PORTAS"] == null ? 0 : resultado["PORTAS"].ToString().ToInt()
                        );

                return valorBonus;
            }

            return null;
        }

        /// <summary>
        /// Creates a new contact copying an attendance, in two calls. Without permission 765 it
        /// throws. With no answer it throws a yes/no confirmation dialog, and the caller repeats
        /// the call with the answer. "S" creates the contact and returns true; any other answer
        /// returns false without writing.
        /// </summary>
        public bool DuplicarAtendimento(FiltroDuplicarAtendimento pFiltro, string perguntaDuplicarAtendimento)
        {
            if (!new FuncoesGerais().PermissaoFuncao(pFiltro.AplicacaoUsuario, 765))
            {
                throw new BeltaroException("Usuário não possui permissão para esta função.\r\nFunção [765].");
            }

            if (string.IsNullOrEmpty(perguntaDuplicarAtendimento))
            {
                var perguntaDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja duplicar os dados deste atendimento?");
                throw new BeltaroException("Operação necessita de confirmação", perguntaDialogo);
            }

            if (perguntaDuplicarAtendimento.Equals("S"))
            {
                var prameters = new
                {
                    pFiltro.Empresa,
                    pFiltro.Revenda,
                    pFiltro.Contato
                };
                // Reads the contact's traffic origin and the dealership's default contact type and
                // subtype from VEI_PARAMETRO for the new contact.
                var sqlTipoContato = DbContext
                    .Obter<DuplicarAtendimentoModel>(@"SELECT CC.ORIGEM_TRAFEGO OrigemTrafego,
                                           VP.TIPO_CONTATO TipoContato,
                                           VP.SUB_TIPO_CONTATO SubTipoContato
                                      FROM CAC_CONTATO CC
                                 LEFT JOIN VEI_PARAMETRO VP ON (VP.EMPRESA = CC.EMPRESA AND VP.REVENDA = CC.REVENDA)
                                     WHERE CC.EMPRESA = :Empresa
                                       AND CC.REVENDA = :Revenda
                                       AND CC.CONTATO = :Contato", prameters);

                // The new contact's description names the source contact, and it takes the user's
                // department, the client, the contact form and the source contact's traffic
                // origin.
                var formCont = new CacContatoModulo().NovoContato("A", "ATENDIMENTO DUPLICADO DO CONTATO " + pFiltro.Contato.ToString(), "P", "V",
                    new FatVendedorModulo().ObterDepartamento(pFiltro.Empresa, pFiltro.Revenda, pFiltro.AplicacaoUsuario)
                    , sqlTipoContato.TipoContato, sqlTipoContato.SubTipoContato, pFiltro.AplicacaoUsuario, pFiltro.AplicacaoUsuario, pFiltro.Cliente,
                    pFiltro.FormaContato, DbContext.ExecuteScalar<int>(@"SELECT CC.ORIGEM_TRAFEGO OrigemTrafego from CAC_CONTATO CC 
                                        WHERE CC.EMPRESA = :Empresa AND CC.REVENDA = :Revenda AND CC.CONTATO = :Contato", new
                    {
                        pFiltro.Empresa,
                        pFiltro.Revenda,
                        Contato = pFiltro.Contato
                    }), pFiltro.Empresa, pFiltro.Revenda, -1, "0", "", "", -1, -1);

                // NovoContato's result is treated as the new contact number; zero or less means
                // nothing was created.
                if (formCont <= 0)
                {
                    throw new BeltaroException("Erro ao gravar atendimento.");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refreshes the negotiation screen for a contact: its proposal with a situation label and
        /// approval dates, that proposal's negotiations with payment totals, the contact's
        /// simulations and, for TOYO, which page to open. The button changes are written into the
        /// caller's pFiltro.StatusBotoes, while retorno.Botoes only gets the print flag from
        /// permission 363.
        /// </summary>
        public ResultadoAtualizaDadosProposta AtualizaDadosProposta(FiltroAtualizaDadosProposta pFiltro)
        {
            var retorno = new ResultadoAtualizaDadosProposta();
            retorno.Botoes = new StatusBotoesProposta();

            // A company of zero or less is rejected before any query runs.
            if (pFiltro.Empresa <= 0)
            {
                throw new BeltaroException("Não foi possível atualizar os dados a empresa informada é igual ou inferior à 0.");
            }
            var prameters = new
            {
                pFiltro.Empresa,
                pFiltro.Revenda,
                pFiltro.Contato
            };
            string select = @"SELECT PROP.NEGOCIACAO_FINAL NegociacaoFinal,
                                       PROP.VEICULO Veiculo,
                                       PROP.DTA_EMISSAO DtaEmissao,
                                       PROP.SITUACAO SituacaoCodigo,
                                       CASE PROP.SITUACAO
                                            WHEN '0' THEN  'Aberta'
                                            WHEN '1' THEN 'Pendente'
                                            WHEN '2' THEN 'Aprovada (Gerencial)'
                                            WHEN '5' THEN 'Aprovada (Financeiro)'
                                            WHEN '7' THEN 'Nota emitida'
                                            WHEN '8' THEN 'Rejeitada'
                                            WHEN '9' THEN 'Encerrada'
                                            WHEN 'I' THEN 'Interna'
                                       END Situacao,
                                       (SELECT NEG.DTA_APR_GERENCIAL
                                          FROM VEI_NEGOCIACAO NEG
                                         WHERE NEG.EMPRESA = PROP.EMPRESA
                                           AND NEG.REVENDA = PROP.REVENDA
                                           AND NEG.PROPOSTA = PROP.PROPOSTA
                                           AND NEG.NEGOCIACAO = PROP.NEGOCIACAO_FINAL) DtaAprovacaoGerente,
                                       PROP.DTA_APROVACAO_FINANCEIRO DtaAprovacaoFinanceiro,
                                       PROP.PROPOSTA Proposta,
                                       PROP.REVENDA Revenda,
                                       VEI.MODELO Modelo,
                                       VEI.CHASSI Chassi,
                                       MOD.DES_MODELO DesModelo,
                                       PROP.PEDIDO Pedido
                                  FROM VEI_PROPOSTA PROP
                             LEFT JOIN VEI_VEICULO VEI ON (PROP.EMPRESA = VEI.EMPRESA AND PROP.VEICULO = VEI.VEICULO)
                             LEFT JOIN VEI_MODELO MOD ON (VEI.EMPRESA = MOD.EMPRESA AND VEI.MODELO = MOD.MODELO)
                                 WHERE PROP.EMPRESA = :Empresa
                                   AND PROP.REVENDA = :Revenda
                                   AND PROP.CONTATO = :Contato";

            retorno.CdsProposta = DbContext.Obter<CdsPropostaFaa>(select, prameters);

            // Include is switched off when the contact has no proposal yet, and open and print are
            // switched on when it has one.
            if (pFiltro.StatusBotoes.StatusBotaoIncluirProposta && retorno.CdsProposta == null)
            {
                pFiltro.StatusBotoes.StatusBotaoIncluirProposta = false;
            }

            if (retorno.CdsProposta != null)
            {
                pFiltro.StatusBotoes.StatusBotaoAbrirProposta = true;
                pFiltro.StatusBotoes.StatusBotaoImprimeProposta = true;
            }

            select = "SELECT ORIGEM FROM CAC_CONTATO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";

            string origemAtendimento = DbContext.ExecuteScalar<string>(select, new
            {
                pFiltro.Empresa,
                pFiltro.Revenda,
                pFiltro.Contato
            });

            // An attendance whose origin is anything but "V" cannot include, price or open
            // proposals; an empty origin leaves the flags as they are.
            if (!string.IsNullOrEmpty(origemAtendimento))
            {
                if (!origemAtendimento.Equals("V"))
                {
                    pFiltro.StatusBotoes.StatusBotaoIncluirProposta = false;
                    pFiltro.StatusBotoes.StatusBotaoFormacaoPreco = false;
                    pFiltro.StatusBotoes.StatusBotaoAbrirProposta = false;
                }
            }

            // Negotiations are loaded only for a real proposal number. Each carries the sum of its
            // payments, which is NULL for a negotiation without payments.
            if (retorno.CdsProposta != null && retorno.CdsProposta.Proposta != 0)
            {
                var prop = new
                {
                    pFiltro.Empresa,
                    pFiltro.Revenda,
                    retorno.CdsProposta.Proposta
                };

                select = @"SELECT NEG.NEGOCIACAO Negociacao,
                                    NEG.DTA_NEGOCIACAO DtaNegociacao,
                                    (SELECT SUM(PGTO.VAL_PAGAMENTO)
                                       FROM VEI_PAGAMENTO PGTO
                                      WHERE PGTO.EMPRESA = NEG.EMPRESA
                                        AND PGTO.REVENDA = NEG.REVENDA
                                        AND PGTO.PROPOSTA = NEG.PROPOSTA
                                        AND PGTO.NEGOCIACAO = NEG.NEGOCIACAO) Valor
                               FROM VEI_NEGOCIACAO NEG
                              WHERE NEG.EMPRESA = :Empresa
                                AND NEG.REVENDA = :Revenda
                                AND NEG.PROPOSTA = :Proposta
                           ORDER BY NEG.NEGOCIACAO";

                retorno.CdsNegociacoes = DbContext.Obter<CdsNegociacoesFaa>(select, prop);
            }

            select = @"SELECT F.EMPRESA Empresa, 
                                 F.REVENDA Revenda,  
                                 F.CONTATO Contato,
                                 F.DTA_FORMACAO DtaFormacao, 
                                 F.VEICULO Veiculo, 
	                             F.MODELO Modelo,
	                             M.DES_MODELO DesModelo,
	                             F.VAL_ENTRADA ValEntrada,
                                 F.VAL_PARCELAS ValParcelas, 
	                             U.LOGIN Login,
	                             I.NOME Nome,
                             	 F.PROPOSTA Proposta, 
	                             F.FINANCEIRA Financeira,
	                             F.PRAZO NroParcelas,
                                 COALESCE(VAL_ENTRADA,0)+COALESCE(SALDO_FINANCIAR,0) ValTotal 
                            FROM VEI_FORMACAO F 
                      INNER JOIN GER_USUARIO U ON (U.USUARIO = F.USUARIO) 
                 LEFT OUTER JOIN FAT_CLIENTE I ON (I.CLIENTE = F.FINANCEIRA) 
                 LEFT OUTER JOIN VEI_MODELO M ON (M.EMPRESA = F.EMPRESA AND M.MODELO = F.MODELO) 
                           WHERE F.EMPRESA = :Empresa 
                             AND F.REVENDA = :Revenda 
                             AND F.CONTATO = :Contato 
                           ORDER BY F.DTA_FORMACAO DESC ";

            retorno.CdsFormacao = DbContext.Obter<NegociacaoFaaModel>(select, prameters);
            retorno.Botoes.StatusBotaoImprimeProposta = new FuncoesGerais().PermissaoFuncao(pFiltro.AplicacaoUsuario, 363);



            var revendaModulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);

            // Only TOYO dealerships get a page index; other brands leave NegociacaoPaginaIndex at
            // its default.
            if (revendaModulo.Marca.Equals("TOYO"))
            {
                const string sql = @"SELECT FIRM_ORDER FirmOrder,
                                    COALESCE(PEDIDO, 0) Pedido
                               FROM VEI_PROPOSTA
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CONTATO = :Contato";
                var resultado = DbContext.Obter<VeiPropostaAuxiliar>(sql, prameters);

                // Qual caminho seguir de acordo com a(s) proposta(s) anterior(es)
                if (resultado is not null)
                {
                    // Page 2 when the proposal is a firm order with no order yet (Pedido 0 through
                    // COALESCE), page 1 for any other existing proposal, page 0 when the contact
                    // has none.
                    if (resultado.FirmOrder.HasValue && resultado.FirmOrder.Equals('S') && resultado.Pedido == 0)
                    {
                        retorno.NegociacaoPaginaIndex = 2;
                    }
                    else
                    {
                        retorno.NegociacaoPaginaIndex = 1;
                    }
                }
                else
                {
                    retorno.NegociacaoPaginaIndex = 0;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Lists the model's editions with their model years, ordered by edition, each row wrapped
        /// in an EdicaoModel. GetParametrosGravarSimulacao searches this list by year and edition.
        /// </summary>
        public List<EdicaoModel> GetEdicao(int empresa, string modelo)
        {
            var resultado = new List<EdicaoModel>();

            string sql = @"SELECT EDICAO as Edicao,
                                        ANO_MODELO as AnoModelo
                                   FROM VEI_MODELO_EDICAO
                                  WHERE EMPRESA = :empresa
                                    AND MODELO = :modelo
                               ORDER BY EDICAO";
            var lista = DbContext.ObterLista<Value>(sql, new { empresa, modelo });

            foreach (var item in lista)
            {
                var edicaoModel = new EdicaoModel
                {
                    Value = item
                };
                resultado.Add(edicaoModel);
            }

            return resultado;
        }

        /// <summary>
        /// Public price of a package for the company.
        /// </summary>
        public decimal GetValorPacote(int empresa, string pacote)
        {
            const string sql = @"SELECT VAL_PACOTE
                                  FROM VEI_PACOTE 
                                 WHERE EMPRESA = :empresa 
                                   AND PACOTE = :pacote";
            return DbContext.ExecuteScalar<decimal>(sql, new { empresa, pacote });
        }

        /// <summary>
        /// Returns the model price. It returns 0 early on a dealership that uses DrabetixDi when the
        /// model is not in the range file, if the model year is 2013 or later or no vehicle is
        /// given.
        /// </summary>
        public decimal GetValorModelo(int empresa, int revenda, string modelo, string veiculo, int? anoModelo, char? edicao)
        {
            // Stays 0 unless the price query finds a row, so 0 also means "no price".
            decimal valorModelo = 0;
            string select;

            var revendaModulo = new GerRevendaModulo(empresa, revenda);

            var drabetix = new NisParametroModulo();
            if (drabetix.UtilizaDrabetixDi(empresa, revenda))
            {
                select = @"SELECT OFS.ANO_MODELO 
                                FROM VEI_VEICULO VV 
                            INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON VV.CHASSI = OFS.CHASSI
                                WHERE VV.VEICULO = :modelo";

                // True when the looked-up model year is 2013 or later, or when no vehicle was
                // given.
                var lAnoMod = DbContext.ExecuteScalar<int>(select, new
                {
                    modelo
                }) >= 2013 || string.IsNullOrEmpty(veiculo);

                if (lAnoMod)
                {
                    FormacaoPrecoModulo formacaoService = new FormacaoPrecoModulo();
                    if (!formacaoService.VerificaModeloFichaEvtanix(empresa, modelo, false))
                    {
                        return valorModelo;
                    }
                }
            }

            // The query grows with the inputs. A vehicle adds its dealer price, its new/used flag,
            // a join and a filter. An edition adds an edition filter. TOYO dealerships leave out
            // models marked inactive for sales.
            select = @"SELECT VM.PRECO_PUBLICO AS PrecoModelo,
	                                VE.PRECO_PUBLICO AS PrecoEdicao";
            if (!string.IsNullOrEmpty(veiculo))
            {
                select += @", VI.PRECO_CONCESSIONARIA PrecoConcessionaria,
                                    VI.NOVO_USADO NovoUsado";
            }
            select += @" FROM VEI_MODELO VM
                                LEFT JOIN VEI_MODELO_EDICAO VE ON (VE.EMPRESA = :empresa AND VE.MODELO = :modelo)";

            if (!string.IsNullOrEmpty(veiculo))
            {
                select += " LEFT JOIN VEI_VEICULO VI ON (VI.EMPRESA = :empresa AND VI.VEICULO = :veiculo) ";
            }


            select += " WHERE VM.EMPRESA = :empresa" +
                            " AND VM.MODELO = :modelo ";


            if (!string.IsNullOrEmpty(veiculo))
            {
                select += " AND VI.VEICULO = :veiculo ";
            }

            if (edicao is not null)
            {
                select += " AND VE.EDICAO = :edicao ";
            }

            if (revendaModulo.Marca.Equals("TOYO"))
            {
                select += " AND (VM.INATIVO_VENDAS_SELROZO = 'N' OR VM.INATIVO_VENDAS_SELROZO IS NULL) ";
            }

            select += " ORDER BY VM.DES_MODELO";

            var resultado = DbContext.Obter<ValorModelo>(select, new { empresa, revenda, modelo, veiculo, edicao });
            decimal precoEdicao;
            decimal precoModelo;
            decimal valorVeiculoConcessionaria = 0;

            // A new vehicle, or a used one with no vehicle code, is priced at the higher of the
            // model and edition public prices. A used vehicle with a code is priced at its dealer
            // price. For example, model 90000 and edition 95000 give 95000 when new, while a used
            // vehicle with a dealer price of 60000 gives 60000.
            if (resultado != null)
            {
                precoEdicao = !resultado.PrecoEdicao.HasValue ? 0 : resultado.PrecoEdicao.ToString().ToDecimal();
                precoModelo = !resultado.PrecoModelo.HasValue ? 0 : resultado.PrecoModelo.ToString().ToDecimal();
                // An empty new/used value counts as new ("N").
                string novoUsado = string.IsNullOrEmpty(resultado.NovoUsado.ToString()) ? "N" : resultado.NovoUsado.ToString();

                if (!string.IsNullOrEmpty(veiculo))
                {
                    valorVeiculoConcessionaria = !resultado.PrecoConcessionaria.HasValue ? 0 : resultado.PrecoConcessionaria.ToString().ToDecimal();
                    novoUsado = novoUsado == null ? "N" : novoUsado;
                }

                if (novoUsado != null)
                {
                    valorModelo = precoModelo;
                    if (precoEdicao > precoModelo)
                    {
                        valorModelo = precoEdicao;
                    }
                }

                if (novoUsado == "N" || (novoUsado == "U" && string.IsNullOrEmpty(veiculo)))
                {
                    valorModelo = precoModelo;
                    if (precoEdicao > precoModelo)
                    {
                        valorModelo = precoEdicao;
                    }
                }
                else if (!string.IsNullOrEmpty(veiculo))
                {
                    valorModelo = valorVeiculoConcessionaria;
                }
            }

            return valorModelo;
        }

        /// <summary>
        /// Método que soma o valor total das informações passadas por parâmetro
        /// </summary>
        public decimal SomaTotal(ParametrosSomaTotal parametros)
        {
            // Total = subtotal + freight + insurance + bonus + accessories − discount, each null
            // taken as 0. For example, 70000 + 1000 + 2000 + 500 + 800 − 3000 = 71300.
            return parametros.SubTotal.GetValueOrDefault(0)
                 + parametros.ValorFrete.GetValueOrDefault(0)
                 + parametros.ValorSeguro.GetValueOrDefault(0)
                 + parametros.ValorBonus.GetValueOrDefault(0)
                 + parametros.ValorAcessorio.GetValueOrDefault(0)
                 - parametros.ValorDesconto.GetValueOrDefault(0);
        }

        /// <summary>
        /// Subtotal = base value + option values + the values of accessories marked "S", the last
        /// only when the dealership has no accessory payment condition. For example, base 70000,
        /// options 1500 and an "S" accessory of 800 give 72300 when the condition is 0. With a
        /// condition set, accessories stay out of the subtotal and are only checked against their
        /// minimum. Lists of any other element type are ignored.
        /// </summary>
        public ResultadoSomaSubTotal SomaSubTotal<T>(ParametrosSomaSubTotal<T> parametros) where T : class
        {
            decimal somaOpcionais = 0;
            decimal somaAcessorios = 0;
            // A nonzero COND_PGTO_ACESSORIOS means accessories are paid under their own condition
            // rather than added to the vehicle subtotal.
            int condPagtoAcessorios = GetCondPgtoAcessorio(parametros.Empresa, parametros.Revenda);

            var resultado = new ResultadoSomaSubTotal();

            if (parametros.Opcionais != null && parametros.Opcionais.Count > 0)
            {
                foreach (var item in parametros.Opcionais)
                {
                    somaOpcionais += item.ValorOpcional.GetValueOrDefault(0);
                }
            }

            if (parametros.Acessorios != null && parametros.Acessorios.Count > 0)
            {
                if (parametros.Acessorios is List<VeiAcessorioNegociacaoModel>)
                {
                    foreach (var acessorio in parametros.Acessorios as List<VeiAcessorioNegociacaoModel>)
                    {
                        if (condPagtoAcessorios != 0)
                        {
                            if (acessorio.Somar.Equals("S"))
                            {
                                somaAcessorios += acessorio.ValAcessorio;

                                // Throws on the first "S" accessory priced below its minimum, so
                                // no result is returned for the whole call.
                                if (acessorio.ValAcessorio < acessorio.ValMinimo)
                                {
                                    somaAcessorios = 0;
                                    throw new BeltaroException("Valor inferior ao mínimo permitido.");
                                }
                            }
                        }
                        else
                        {
                            if (acessorio.Somar.Equals("S"))
                            {
                                somaOpcionais += acessorio.ValAcessorio;
                            }
                        }
                    }
                }
                else if (parametros.Acessorios is List<ObjetoAcessorioModel>)
                {
                    foreach (var acessorio in parametros.Acessorios as List<ObjetoAcessorioModel>)
                    {
                        if (condPagtoAcessorios != 0)
                        {
                            // Object accessories are only checked against their minimum here;
                            // their values are not summed.
                            if (acessorio.Somar.Equals("S") && acessorio.Valor < acessorio.ValorMinimo)
                            {
                                somaAcessorios = 0;
                                throw new BeltaroException("Valor inferior ao mínimo permitido.");
                            }
                        }
                        else
                        {
                            if (acessorio.Somar.Equals("S"))
                            {
                                somaOpcionais += acessorio.Valor;
                            }
                        }
                    }
                }
            }

            // A missing base value counts as 0, so the subtotal can be just the options.
            resultado.SubTotal = (parametros.ValorBase.GetValueOrDefault(0)) + somaOpcionais;
            return resultado;
        }

        /// <summary>
        /// Reads the dealership's accessory payment condition; SomaSubTotal treats 0 as "none".
        /// </summary>
        public int GetCondPgtoAcessorio(int empresa, int revenda)
        {
            const string SQL = @"SELECT COND_PGTO_ACESSORIOS 
                             FROM VEI_PARAMETRO 
                            WHERE EMPRESA = :empresa 
                              AND REVENDA = :revenda";
            return DbContext.ExecuteScalar<int>(SQL, new { empresa, revenda });
        }

        /// <summary>
        /// Due date of a payment condition: the processing date (today when null), with its time
        /// removed, plus the smallest day count of the condition. For example, with a 30-day
        /// minimum the due date is 30 days after the processing date. With 0 days, or a count not
        /// above 0, the due date is the processing date itself.
        /// </summary>
        public DateTime CalculaDataVencimento(int empresa, int condicao, DateTime? dataProcessamento = null)
        {
            if (dataProcessamento == null)
            {
                dataProcessamento = DateTime.Now;
            }

            dataProcessamento = dataProcessamento.Value.Date;

            var dataVenda = dataProcessamento.Value;
            var select =
$@" select min(CD.QUANTIDADE_DIAS)
                               from FAT_CONDICAO_DIAS CD
                              where CD.EMPRESA  = {empresa}
                                and CD.CONDICAO = {condicao}";

            int dias = DbContext.ExecuteScalar<int>(select, new { empresa, condicao });

            if (dias > 0)
            {
                dataVenda = dataProcessamento.Value.AddDays(dias);
            }

            return dataVenda;
        }

        /// <summary>
        /// Returns true only when the contact has no proposal. An open proposal ('0') throws a
        /// yes/no dialog asking whether to overwrite it; any other situation throws an error saying
        /// the proposal must be reopened. It therefore never returns false.
        /// </summary>
        public bool AbrirModalExisteProposta(int empresa, int revenda, long contato)
        {
            var querySql = @"select
                                PROPOSTA Proposta, 
                                SITUACAO Situacao
                              from VEI_PROPOSTA
                                 where EMPRESA = :empresa
                                 and REVENDA = :revenda
                                 and CONTATO = :contato ";

            var resultado = DbContext.Obter<ConsultaAbrirModalExisteProposta>(querySql, new
            {
                empresa,
                revenda,
                contato
            });

            if (resultado is null)
            {
                return true;
            }

            var aux = "";
            // Builds the situation label for the message; an unlisted code leaves it empty.
            switch (resultado.Situacao)
            {
                case '0':
                    aux = "0-Aberta";
                    break;
                case '1':
                    aux = "1-Pendente";
                    break;
                case '2':
                    aux = "2-Aprovada (Ger)";
                    break;
                case '5':
                    aux = "5-Aprovada (Fin)";
                    break;
                case '7':
                    aux = "7-Nota Fiscal";
                    break;
                case '8':
                    aux = "8-Cancelada";
                    break;
                case '9':
                    aux = "9-Encerrada";
                    break;
            }

            if (resultado.Situacao == '0')
            {
                var perguntaDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Já existe a proposta [{resultado.Proposta}] para este contato. Situação [{aux}]. Sobrepor a proposta já existente?");
                throw new BeltaroException("Operação necessita de confirmação", perguntaDialogo);
            }
            else
            {
                throw new BeltaroException($"Já existe a proposta [{resultado.Proposta}] para este contato. Situação [{aux}] Só é possível abrir uma proposta por contato. Será necessário reabrir a proposta.");
            }
        }

        /// <summary>
        /// Lists every simulation of a client across all contacts, newest first. Valor is the down
        /// payment plus the financed balance, each taken as 0 when null, and Financeira shows the
        /// finance company's name.
        /// </summary>
        public List<ObterNegociacoesResultModel> ObterNegociacoes(int empresa, int revenda, int cliente)
        {
            const string sql = @"SELECT F.CONTATO Contato,
                                     F.SEQUENCIA Sequencia,
                                     F.DTA_FORMACAO DtaFormacao,
                                     F.VEICULO Veiculo,
                                     f.MODELO Modelo,
                                     M.DES_MODELO DesModelo,
                                     coalesce(VAL_ENTRADA, 0) + coalesce(SALDO_FINANCIAR, 0) Valor,
                                     f.PROPOSTA Proposta,
                                     I.NOME Financeira,
                                     U.LOGIN Usuario
                            FROM VEI_FORMACAO F
                              INNER JOIN GER_USUARIO U on(U.USUARIO = F.USUARIO)
                              LEFT OUTER JOIN FAT_CLIENTE I on(I.CLIENTE = F.FINANCEIRA)
                              LEFT OUTER JOIN VEI_MODELO M ON (M.EMPRESA = F.EMPRESA
                                                               AND M.MODELO = F.MODELO) 
                            WHERE F.EMPRESA = :empresa
                              AND F.REVENDA = :revenda
                              AND F.CLIENTE = :cliente
                            ORDER BY F.DTA_FORMACAO DESC";
            return DbContext.ObterLista<ObterNegociacoesResultModel>(sql, new { empresa, revenda, cliente });
        }
    }
}
