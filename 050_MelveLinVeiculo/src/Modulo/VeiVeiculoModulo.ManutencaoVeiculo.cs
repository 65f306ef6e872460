/*
 * Checks and saves a vehicle's maintenance screen, reserves the vehicle, and sends it to the
 * brand's SalesForce integration. ValidaAtualizaMntVeiculo checks that invoice fields are filled
 * as complete sets, along with the responsible users, passenger count and GTIN codes. It also
 * handles pre-reservation end dates and sets AlterouDados for Renault, Chrysler and Jeep dealers.
 * It then hands the same result to AtualizaMntVeiculo, which runs the integration when that flag
 * is set and writes the record. dtsCadastroUpdateData derives or clears the reservation fields
 * from the reservation client and seller, and BuscaNota rejects partly filled invoice references.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using MelveLin.DTO;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.SisLog;
using System.Xml.Schema;
using MelveLin.DTO.Models.Comunicacao;
using MelveLin.Geral.Modulos;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.DTO.Enum;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Runs every check before any write, so a rejected record never reaches AtualizaMntVeiculo
        /// or the SalesForce call; each failure is raised as a BeltaroException.
        /// </summary>
        public AtualizaMntVeiculoResult ValidaAtualizaMntVeiculo(VeiVeiculoModel registro, int empresa, int revenda, int usuario)
        {
            var result = new AtualizaMntVeiculoResult();

            var parChrModul = new ChrParametroModulo();

            // The brand code read here chooses the Renault branch or the Chrysler/Jeep branch
            // further down.
            string marca = new GerRevendaModulo(empresa, revenda).Marca;

            // This is the stored copy of the vehicle, used below to tell whether the reservation
            // end date or the reserved flag is changing.
            var veiculoBD = ObterVeiculo(registro.Empresa, registro.Veiculo, null);

            var parametroGeral = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);


            // When passenger count is mandatory, a model whose registered capacity is zero or less
            // blocks the save.
            if (parametroGeral.ObrigarLotacao == 'S')
            {
                var lotacao = new MelveLin.Veiculo.Modulo.VeiModeloModulo().Lotacao(registro.Modelo);
                if (lotacao <= 0)
                {
                    throw new BeltaroException(@$"A parametrização de veículos obriga a informar o número de passageiros no arquivo xml da nota fiscal, mas esta 
                                      informação não foi preenchida no 'Cadastro de Modelos'. Por favor, acesse esta tela para preencher o numero de 
                                      passageiros do modelo [{registro.Modelo}] e tente novamente ");
                }
            }

            if (registro.DtaRevisaoEntrega.HasValue && !registro.UsuRevisaoEntrega.HasValue)
                throw new BeltaroException("Informar o usuário responsável pela revisão de entrega.");

            if (registro.DtaComunicado.HasValue && !registro.UsuRespComunicado.HasValue)
                throw new BeltaroException("Informar o usuário responsável pelo comunicado de venda (Aba Entrega Seminovo).");

            if (registro.DtaTransferencia.HasValue && !registro.UsuRespTransferencia.HasValue)
                throw new BeltaroException("Informar o usuário responsável pela transferência (Aba Entrega Seminovo).");

            // An invoice reference is checked only once any of its fields is filled, so a
            // reference left fully blank passes. A null nullable number turns into an empty string
            // through ToString, which BuscaNota then reports as missing.
            if (registro.EmpresaNfentrada.HasValue || registro.RevendaNfentrada.HasValue
                            || registro.NumeroNotaNfentrada != null || !string.IsNullOrEmpty(registro.SerieNotaNfentrada)
                             || registro.ContadorNfentrada != null || !string.IsNullOrEmpty(registro.TipoTransacaoNfentrada))
            {
                BuscaNota(registro.EmpresaNfentrada.ToString(), registro.RevendaNfentrada.ToString(), registro.NumeroNotaNfentrada.ToString(), registro.SerieNotaNfentrada, 
                                      registro.ContadorNfentrada.ToString(), registro.TipoTransacaoNfentrada, "Entrada");
            }

            if (registro.EmpresaNffrete.HasValue || registro.RevendaNffrete.HasValue
                 || registro.NumeroNotaFiscalNffrete != null || !string.IsNullOrEmpty(registro.SerieNotaFiscalNffrete)
                 || registro.ContadorNffrete != null || !string.IsNullOrEmpty(registro.TipoTransacaoNffrete))
            {
                BuscaNota(registro.EmpresaNffrete.ToString(), registro.RevendaNffrete.ToString(), registro.NumeroNotaFiscalNffrete.ToString(), registro.SerieNotaFiscalNffrete,
                     registro.ContadorNffrete.ToString(), registro.TipoTransacaoNffrete, "Frete");
            }

            if (registro.EmpresaNfsaida.HasValue || registro.RevendaNfsaida.HasValue
                 || registro.NumeroNotaNfsaida != null || !string.IsNullOrEmpty(registro.SerieNotaFiscalNfsaida)
                 || registro.ContadorNfsaida != null || !string.IsNullOrEmpty(registro.TipoTransacaoNfsaida))
            {
                BuscaNota(registro.EmpresaNfsaida.ToString(), registro.RevendaNfsaida.ToString(), registro.NumeroNotaNfsaida.ToString(), registro.SerieNotaFiscalNfsaida,
                         registro.ContadorNfsaida.ToString(), registro.TipoTransacaoNfsaida, "Saída");
            }

            if (registro.NumeroNotaVendaDireta != null || !string.IsNullOrEmpty(registro.SerieNotaFiscalVendaDireta))
            {
                // The direct-sale invoice uses the current company and dealer and passes "0" for
                // counter and transaction type, so only its number and series can be reported
                // missing.
                BuscaNota(empresa.ToString(), revenda.ToString(), registro.NumeroNotaVendaDireta.ToString(), registro.SerieNotaFiscalVendaDireta, "0", "0", "Venda Direta");
            }


           if(parametroGeral.UtilizaPreReserva == 'S')
            {
                // With no end date, the reservation routine may derive one from TempoMaximoReserva
                // before the comparison below.
                if (!registro.DtaFimReserva.HasValue)
                    this.dtsCadastroUpdateData(ref registro, empresa, revenda);

                if (registro.DtaFimReserva.HasValue)
                {
                    // The pre-reservation status is touched only when an existing stored end date
                    // is being replaced. A first end date on a vehicle with none stored is left
                    // alone.
                    if (veiculoBD.DtaFimReserva != registro.DtaFimReserva)
                    {
                        if (veiculoBD.DtaFimReserva != null)
                        {
                            // AlteraStatusVeiculo reports failure as a non-empty string, which is
                            // raised here so the save stops.
                            var erro = new VeiPreReservaModulo().AlteraStatusVeiculo(empresa, revenda, usuario, registro.Veiculo, StatusPreReserva.CRIADA, registro.DtaFimReserva);
                            if (!string.IsNullOrEmpty(erro))
                                throw new BeltaroException(erro);
                        }
                    }
                }
            }
            if (marca == "RENA")
            {
                var modRen = new RenParametroModulo();
                if (modRen.UtilizaSalesForce(empresa, revenda))
                {
                    // Sets the change flag only when the situation differs from the value the
                    // result already holds and the new situation is "IM".
                    if (registro.Situacao != result.Situacao)
                        if (registro.Situacao == "IM")
                            result.AlterouDados = true;
                    result.Situacao = registro.Situacao;
                }
            }

            if (marca == "CHRY" || marca == "JEEP")
            {
                if (parChrModul.UtilizaSalesForceChr(empresa, revenda)) 
                {
                    string _mensagem = "";

                    // The blocking code is matched as a substring of the situation, so any
                    // situation that contains it counts as blocked.
                    string situacaoBloqueio = parChrModul.BloqueioSalesForce(empresa, revenda);
                    if (registro.Situacao != result.Situacao)
                    {
                        if (registro.Situacao.IndexOf(situacaoBloqueio) > -1)
                            _mensagem = "- Situação do veículo alterada para Bloqueio";
                    }
                    result.Situacao = registro.Situacao;

                    if (registro.Situacao != result.SituacaoBq)
                    {
                        if (result.SituacaoBq.IndexOf(situacaoBloqueio) > -1)
                            _mensagem = "- Situação do veículo alterada para Disponível";
                    }
                    result.SituacaoBq = registro.Situacao;

                    // A price change marks the record as changed only when ValVeiculoCR is '2'.
                    if (registro.PrecoConcessionaria != result.PrecoConcessionaria)
                    {
                        if (parametroGeral.ValVeiculoCR == '2')
                            _mensagem = "- Valor do veículo modificado";
                    }
                    result.PrecoConcessionaria = registro.PrecoConcessionaria;

                    if (registro.Reservado == 'S' && veiculoBD.Reservado != 'S')
                    {
                        _mensagem = "- Inclusão de reserva";
                    }

                    // Each check above overwrites _mensagem. Only whether it ended non-empty
                    // matters, since that alone sets AlterouDados.
                    if (!string.IsNullOrEmpty(_mensagem))
                        result.AlterouDados = true;
                }
            }

            // Each GTIN must be numeric or the exact text "SEM GTIN".
            if (!(registro.CodEanGtin.IsNumber()) && registro.CodEanGtin != "SEM GTIN")
                throw new BeltaroException("Código EAN Gtin: informe o código ou 'SEM GTIN' ");

            if (!(registro.CodEanTribGtin.IsNumber()) && registro.CodEanTribGtin != "SEM GTIN")
                throw new BeltaroException("Código EAN Trib. Gtin: informe o código ou 'SEM GTIN' ");


            // The result goes by reference, so the integration message and reset flag written
            // there are what this method returns.
            this.AtualizaMntVeiculo(registro, ref result, empresa, revenda, usuario);

            return result;
        }
        /// <summary>
        /// Also callable on its own with a prepared result. It integrates first, then checks the
        /// asset fields, fills the reservation data and writes the record.
        /// </summary>
        public void AtualizaMntVeiculo(VeiVeiculoModel registro, ref AtualizaMntVeiculoResult result, int empresa, int revenda, int usuario)
        {
            string marca = new GerRevendaModulo(empresa, revenda).Marca;

            if (result.AlterouDados)
            {
                // Chrysler and Jeep use their own stock integration. Other brands go to the
                // generic SalesForce routine with the change flag.
                if (marca == "CHRY" || marca == "JEEP")
                    result.MensagemRetorno = btnIntegraSalesChrClick(registro, empresa, revenda, usuario);
                else
                    result.MensagemRetorno = btnIntegraSalesClick(registro, empresa, revenda, usuario, result.AlterouDados);
                // Clears the flag once the message is stored, so the caller's result no longer
                // asks for an integration.
                result.AlterouDados = false;
            }

            // The asset control fields are all-or-nothing. Filling any one of company, dealer,
            // asset code or aggregate requires the other three.
            if (registro.EmpresaAfx != null || registro.RevendaAfx != null || registro.BemAfx != null || registro.AgregadoAfx != null)
            {
                if ((registro.EmpresaAfx == null || registro.RevendaAfx == null || registro.BemAfx == null || registro.AgregadoAfx == null))
                {
                    throw new BeltaroException(String.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "Empresa, Revenda, Código do Bem e Agregado da aba Controle Patrimonial"));
                }
            }

            // A missing NCM segment defaults to 1 before saving.
            if (!registro.CodSegmentoNcm.HasValue) registro.CodSegmentoNcm = 1;

            // Runs even when validation already ran it for a pre-reservation, so the reservation
            // fields are always derived right before the write.
            dtsCadastroUpdateData(ref registro, empresa, revenda);

            // The second argument carries only company and vehicle, the key of the row to update.
            AlteraRegistroVeiVeiculo(
                   registro,
                   new VeiVeiculoBaseModel
                   {
                       Empresa = registro.Empresa,
                       Veiculo = registro.Veiculo
                   });
        }
        /// <summary>
        /// A reservation exists when either the client or the seller is non-zero. Otherwise
        /// Reservado is set to 'N' and the dates are kept as given.
        /// </summary>
        public void dtsCadastroUpdateData(ref VeiVeiculoModel registro, int empresa, int revenda)
        {
            VeiVeiculoModel veiBD = ObterVeiculo(registro.Empresa, registro.Veiculo, null);
            var parametroGeral = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);

            if (registro.ClienteReserva.GetValueOrDefault(0) != 0 || registro.VendedorReserva.GetValueOrDefault(0) != 0)
            {
                // Only a change of client checks for a reservation that is still active, so
                // re-saving the same client does not clash with its own reservation.
                if (veiBD.ClienteReserva != registro.ClienteReserva)
                {
                    var verificaReserva = VerificaReserva(empresa, registro.Veiculo);

                    if (verificaReserva.Result)
                        throw new BeltaroException(verificaReserva.Mensagem);
                }
                registro.Reservado = 'S';
                if (registro.VendedorReserva.GetValueOrDefault(0) != 0)
                {
                    // The seller's company and dealer are stamped with the current ones only when
                    // the seller changes.
                    if (veiBD.VendedorReserva != registro.VendedorReserva)
                    {
                        registro.EmpresaVendedorReserva = empresa;
                        registro.RevendaVendedorReserva = revenda;
                    }
                }

                // When no end date is given and a maximum time is configured, the dates are
                // derived. Start becomes today and end becomes now plus that many hours. For
                // example, TempoMaximoReserva 48 saved at 10:00 gives an end two days later at
                // 10:00.
                if (registro.DtaFimReserva == null && parametroGeral.TempoMaximoReserva != 0)
                {
                    registro.DtaReserva = DateTime.Now.Date;
                    registro.DtaFimReserva = DateTime.Now.AddHours(parametroGeral.TempoMaximoReserva);
                }
                // With no configured maximum time and no start date, the start becomes today's
                // date. The end date is then still required.
                if (registro.DtaReserva == null)
                    registro.DtaReserva = DateTime.Now.Date;

                // Either ID alone is enough to enter this branch, but both are required here. For
                // example, client 10 with seller 0 reaches this line and is rejected, as is an end
                // date earlier than the start.
                if (registro.ClienteReserva.GetValueOrDefault(0) == 0 || registro.VendedorReserva.GetValueOrDefault(0) == 0 || registro.DtaReserva == null || registro.DtaFimReserva == null || registro.DtaFimReserva < registro.DtaReserva)
                    throw new BeltaroException("Os campos Cliente, Vendedor e Datas de Inicio e Fim de Reserva são obrigatórios.");


            }
            else
            {
                registro.Reservado = 'N';
            }
        }
        /// <summary>
        /// Later checks override earlier ones, so the priority is Alocado, then Reservado,
        /// Bloqueio, Transito, and Estoque last. For example, a situation equal to the factory
        /// status with proposal 5 gives "Alocado".
        /// </summary>
        public string MontaStatusVeiculoSalesChr(DateTime? validadeReserva, string statusVeiculo, string statusMontadora, string statusBloqueio, int proposta)
        {
            string statusMontado = "Estoque";

            if (statusVeiculo == statusMontadora)
                statusMontado = "Transito";

            // An empty blocking code never matches, so it cannot turn every situation into
            // Bloqueio.
            if (!string.IsNullOrEmpty(statusBloqueio) && statusVeiculo.IndexOf(statusBloqueio) > -1)
                statusMontado = "Bloqueio";

            if (validadeReserva != null)
                statusMontado = "Reservado";

            if (proposta > 0)
                statusMontado = "Alocado";

            return statusMontado;
        }
        /// <summary>
        /// Sends the vehicle of the reservation screen to SalesForce, as the vehicle screen does,
        /// with the vehicle as now stored.
        /// </summary>
        public string IntegraSalesforce(IntegraSalesforceRequest request)
        {
            var registro = ObterVeiculo(request.Empresa, request.Veiculo);

            return IntegraSalesForce(registro, request.Empresa, request.Revenda, request.Usuario);
        }

        /// <summary>
        /// Non-Chrysler brands always receive true as the change flag, so a manual send is treated
        /// as a change.
        /// </summary>
        public string IntegraSalesForce(VeiVeiculoModel registro, int empresa, int revenda, int usuario)
        {
            string marca = new GerRevendaModulo(empresa, revenda).Marca;

            if (marca == "CHRY" || marca == "JEEP")
                return btnIntegraSalesChrClick(registro, empresa, revenda, usuario);

            else
                return btnIntegraSalesClick(registro, empresa, revenda, usuario, true);
        }
        /// <summary>
        /// Builds a stock status from the current record and its last proposal, then sends it to
        /// the Chrysler stock update when a dealer number exists. Returns a success or failure text
        /// rather than throwing.
        /// </summary>
        public string btnIntegraSalesChrClick(VeiVeiculoModel registro, int empresa, int revenda, int usuario)
        {
            var parametroGeral = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);
            var ultimaProposta = new VeiPropostaModulo().RetornaUltimaProposta(registro.Empresa, registro.Veiculo);

            var mod = new ChrParametroModulo();

            string retorno = "";
            DateTime? reservaRegistro = null;

            // A reservation counts only if its end date is after the start of today. For example,
            // an end at 15:00 today counts, while one at midnight today does not.
            if (registro.DtaFimReserva != null)
                if (registro.DtaFimReserva > DateTime.Now.Date)
                    reservaRegistro = registro.DtaFimReserva;
            
            // The general parameter situation serves as the factory status that yields "Transito".
            // A missing proposal counts as 0.
            string situacaoRegistro = this.MontaStatusVeiculoSalesChr(reservaRegistro, registro.Situacao, parametroGeral.Situacao, mod.BloqueioSalesForce(empresa, revenda), ultimaProposta.GetValueOrDefault());

            
            string dealerNumber = new ChrParametroModulo().RetornaNumeroDN(empresa, revenda);

            string msgAlerta = "";

            if (!string.IsNullOrEmpty(dealerNumber))
            {
                // When the origin dealer does not use SalesForce, a reservation is sent as a
                // block.
                if (!mod.UtilizaSalesForceChr(registro.Empresa, registro.RevendaOrigem) && situacaoRegistro == "Reservado")
                    situacaoRegistro = "Bloqueio";

                // Reserved vehicles are sent only by users whose status is "G". For everyone else
                // the message explains that a reservation is not sent.
                if (situacaoRegistro != "Reservado" || new MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo().ObterStatusUsuario(usuario) == "G")
                {
                    // Only new vehicles ('N') update stock. The status text must match an
                    // OperacaoEstoque name, ignoring case, or Enum.Parse throws. A used vehicle
                    // makes no call and still gets the success text, since msgAlerta stays empty.
                    if (registro.NovoUsado == 'N')
                        new FuncoesSalesForceChryslerBD().AtualizaEstoque(registro.Empresa, registro.RevendaOrigem, registro.Veiculo, (OperacaoEstoque)Enum.Parse(typeof(OperacaoEstoque), situacaoRegistro, true));
                }
                else
                    msgAlerta = $@"Veículo Reservado não deve ser enviado. \r\n
                              Data final da reserva: {reservaRegistro} ";
            }
            else
                msgAlerta = $@"Número DN não informado nos parâmetros do Fábrica. \r\n
                   Empresa/Revenda Origem: {registro.Empresa}'.'{registro.RevendaOrigem}";

            if (string.IsNullOrEmpty(msgAlerta))
                retorno = "Integração realizada com sucesso!";
            else
                retorno = "Integração não realizada! " + msgAlerta;

            return retorno;
        }

        /// <summary>
        /// Result is true only when the stored vehicle is marked 'S' and its end date is later than
        /// the current date and time. A null end date never compares greater, so the result is then
        /// false.
        /// </summary>
        public VerificaReservaResult VerificaReserva(int empresa, string veiculo)
        {
            var result = new VerificaReservaResult();

            var veiBD = this.ObterVeiculo(empresa, veiculo);

            if (veiBD.Reservado == 'S')
            {
                if (veiBD.DtaFimReserva > DateTime.Now)
                {
                    // Null seller keys are passed as 0 for the name lookup.
                    var vendedorNome = new FatVendedorModulo().ObterVendedorNome(veiBD.EmpresaVendedorReserva.GetValueOrDefault(0), veiBD.RevendaVendedorReserva.GetValueOrDefault(0),
                                       veiBD.VendedorReserva.GetValueOrDefault(0), null);
                    result.Mensagem = string.Format("Este veículo já está reservado.\r\nVendedor [{0}]", vendedorNome) + $@"  Data de Fim da Reserva: {veiBD.DtaFimReserva}";
                    result.Result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Lists every empty field of one invoice reference, then throws a single error naming them
        /// after FiltroVirgula processes the list. Returns true only when all six are filled, so
        /// callers rely on the exception, not on a false result.
        /// </summary>
        public bool BuscaNota(string empresa, string revenda, string nota, string serie, string contador, string transacao, string campo)
        {
            string requeridos = "";
            if (String.IsNullOrEmpty(empresa)) { requeridos += "Empresa, "; }
            if (String.IsNullOrEmpty(revenda)) { requeridos += "Revenda, "; }
            if (String.IsNullOrEmpty(nota)) { requeridos += "Nota, "; }
            if (String.IsNullOrEmpty(serie)) { requeridos += "Serie, "; }
            if (String.IsNullOrEmpty(transacao)) { requeridos += "Transação, "; }
            if (String.IsNullOrEmpty(contador)) { requeridos += "Contador, "; }
            requeridos = requeridos.FiltroVirgula();

            if (!string.IsNullOrEmpty(requeridos))
            {
                throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", requeridos));
            }
            return true;
        }
    }
}
