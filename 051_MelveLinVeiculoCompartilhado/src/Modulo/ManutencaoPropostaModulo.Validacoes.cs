/*
 * Validates the data of a vehicle sales proposal before it is saved. It covers payment conditions,
 * financing, the client's credit block, the user's seller link, how complete the client record is,
 * and whether the vehicle is available. Each validator appends messages to the ExceptionList
 * passed by ref instead of throwing, so one call can gather several problems. Some validators
 * return early after the first fatal message. The loaders keep vehicle, proposal and order rows in
 * the DadosVeiculo, DadosProposta and DadosPedidoSelrozo members and query again only when the
 * requested key changes. CarregaDadosProposta stores a placeholder with Proposta -1 when no
 * proposal exists for the contact, and the vehicle and advance checks read that value.
 */
using Dapper;
using MelveLin.Utils;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

using MVeiProposta = MelveLin.Veiculo.Modulo.VeiPropostaModulo;
using MVeiVeiculo = MelveLin.Veiculo.Modulo.VeiVeiculoModulo;
using MFatCondicoesPagamento = MelveLin.Faturamento.Modulo.FatCondicoesPagamentoModulo;
using MVeiPagamento = MelveLin.Veiculo.Modulo.VeiPagamentoModulo;
using MAdiantamento = MelveLin.Veiculo.Modulo.AdiantamentoModulo;
using MVeiSituacao = MelveLin.Veiculo.Modulo.VeiSituacaoModulo;
using MFatVendedor = MelveLin.Faturamento.Modulo.FatVendedorModulo;
using MVeiPedidoModulo = MelveLin.VeiculoCompartilhado.Modulo.VeiPedidoModulo;
using MVeiPedidoVWModulo = MelveLin.VeiculoCompartilhado.Modulo.VeiPedidoModulo;
using MFatClienteModulo = MelveLin.Faturamento.Modulo.FatClienteModulo;
using MFatCliente = MelveLin.Faturamento.Modulo.FatClienteModulo;
using MVeiVeiculoModulo = MelveLin.Veiculo.Modulo.VeiVeiculoModulo;
using MVeiPedido = MelveLin.VeiculoCompartilhado.Modulo.VeiPedidoModulo;
using MGerMarca = MelveLin.Geral.Modulos.GerMarcaModulo;


using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Results.Pecas;
using MelveLin.DTO.Enum;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Models.Veiculo.Proposta;
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        #region Métodos        

        /// <summary>
        ///  validar se as condições de pagamento é valida
        /// </summary>
        private void ValidarCondicoesPagamento(ref ExceptionList Exception, ref ManterPropostaRequest ManterProposta, int NroProposta)
        {
            // When the request has no payment list the whole method is skipped, including the
            // per-condition checks in the last loop.
            if (ManterProposta.CondicoesPagamento != null)
            {
                MAdiantamento modulo = new MAdiantamento();
                // Working copy that keeps only entries with a positive condition code. Entries
                // matching an already stored payment are removed from it below, so only new or
                // changed payments reach the due-date check. Entries with code 0 or less are left
                // out here and rejected by the last loop.
                List<CondicaoPagamentoModel> lstCondicoesPagamento = ManterProposta.CondicoesPagamento.Where(x => x.Condicao > 0).Select(x => x).ToList();

                int index;
                #region Alteração de pagamento

                // Only an existing proposal (number above zero) is compared with its stored
                // payments, which are read with 1 as the last argument.
                if (NroProposta > 0)
                {
                    foreach (VeiPagamentoModel VeiPagamentoAnt in veiPagamentoModulo.ObterVeiPagamentos(ManterProposta.Empresa, ManterProposta.Revenda, NroProposta, 1))
                    {

                        // A stored payment counts as unchanged when condition, value and due date
                        // all match. Dates are compared as dd/MM/yyyy text, so the time of day is
                        // ignored. A missing date on either side is replaced by today, so a
                        // request without a date matches a stored payment due today.
                        index = lstCondicoesPagamento.FindIndex(x => x.Condicao == VeiPagamentoAnt.Condicao && x.ValPagamento == VeiPagamentoAnt.ValPagamento && x.DtaVencimento.GetValueOrDefault(DateTime.Now).ToString("dd/MM/yyyy") == VeiPagamentoAnt.DtaVencimento.GetValueOrDefault(DateTime.Now).ToString("dd/MM/yyyy"));
                        // Removing the match means an unchanged payment, even one whose due date
                        // has already passed, is not rejected by the due-date loop. Removing it
                        // also stops a second identical request entry from matching the same
                        // stored payment.
                        if (index >= 0)
                        {
                            //Estão igual
                            lstCondicoesPagamento.RemoveAt(index);
                        }
                        else if (VeiPagamentoAnt.Titulo > 0)
                        {
                            // A stored payment with no match in the request and a title above zero
                            // is treated as removed or altered. That is blocked only when its
                            // condition's type code, read with 'T', is "B".
                            if (fatCondicoesPagamentoModulo.ObterTipoPagto(ManterProposta.Empresa, VeiPagamentoAnt.Condicao, 'T') == "B")
                            {
                                Exception.AddMessage("Não é permitido alterar forma de pagamento com boleto vinculado.");
                                // The break ends the comparison after the first blocked payment,
                                // so stored payments after it are not matched against the working
                                // list.
                                break;
                            }
                        }
                    }
                }
                #endregion

                foreach (CondicaoPagamentoModel item in lstCondicoesPagamento)
                {
                    // Only calendar dates are compared, so a due date of today passes. A missing
                    // due date defaults to now and also passes. Only the first overdue entry is
                    // reported.
                    if (item.DtaVencimento.GetValueOrDefault(DateTime.Now).Date < DateTime.Now.Date)
                    {
                        // The value is formatted as currency with the pt-BR culture whatever the
                        // thread culture is. A null due date would print the DateTime default.
                        Exception.AddMessage($"Data de vencimento do pagamento não pode se menor que a data atual. Condição de Pagamento [{item.DesCondicao}] Data Vencimento [{item.DtaVencimento.GetValueOrDefault().ToString("dd/MM/yyyy")}] Valor [{String.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:C}", item.ValPagamento)}]");
                        break;
                    };
                }

                // Runs over the full request list, including entries already matched to stored
                // payments and entries with no condition.
                foreach (CondicaoPagamentoModel CondPagamento in ManterProposta.CondicoesPagamento)
                {
                    // The first entry with no condition, or with a zero value, ends the whole
                    // method, so later entries are not checked at all.
                    if (CondPagamento.Condicao <= 0)
                    {
                        Exception.AddMessage("Condição de pagamento não informada.");
                        return;
                    }
                    if (CondPagamento.ValPagamento == 0)
                    {
                        Exception.AddMessage("Valor do pagamento não pode ser 0 (zero).");
                        return;
                    }
                    // The type code of the condition drives the rules below. A missing type is
                    // reported and replaced by an empty string so the comparisons that follow
                    // still run.
                    string TipoPagto = fatCondicoesPagamentoModulo.ObterTipoPagto(ManterProposta.Empresa, CondPagamento.Condicao, 'T');
                    if (TipoPagto == null)
                    {
                        TipoPagto = "";
                        Exception.AddMessage($"Tipo de pagamento da condição de pagamento [{CondPagamento.Condicao}] não cadastrado.");
                    }
                    // Only type "A" accepts a negative value. For example, -1000 on a condition of
                    // type "B" is rejected.
                    if (TipoPagto != "A" && CondPagamento.ValPagamento < 0)
                    {
                        Exception.AddMessage("Valor negativo requer uma condição de ADIANTAMENTO.");
                    }
                    // Types matching the pattern "A|H|R" (case ignored) with a positive value must
                    // carry a selected advance whose identifying fields are all filled.
                    if (TipoPagto.Match("A|H|R", RegexOptions.IgnoreCase).Success && CondPagamento.ValPagamento > 0)
                    {
                        if (CondPagamento.Adiantamento == null)
                        {
                            Exception.AddMessage("Condição de Adiantameto sem adiantamento selecionado.");
                        }
                        else
                        {
                            if (CondPagamento.Adiantamento.Titulo <= 0)
                            {
                                Exception.AddMessage("Título do Adiantameto não informado.");
                            }
                            if (String.IsNullOrEmpty(CondPagamento.Adiantamento.Duplicata))
                            {
                                Exception.AddMessage("Duplicata do Adiantameto não informada.");
                            }
                            if (CondPagamento.Adiantamento.RevendaTitulo <= 0)
                            {
                                Exception.AddMessage("Revenda do Adiantameto não informada.");
                            }
                            if (CondPagamento.Adiantamento.Cliente <= 0)
                            {
                                Exception.AddMessage("Cliente do Adiantameto não informado.");
                            }
                            if (String.IsNullOrEmpty(CondPagamento.Adiantamento.Tipo))
                            {
                                Exception.AddMessage("Tipo do Adiantameto não informado.");
                            }
                            // The available balance is checked only when all five identifying
                            // fields passed, because the balance lookup needs them.
                            if (CondPagamento.Adiantamento.Titulo > 0 && !String.IsNullOrEmpty(CondPagamento.Adiantamento.Duplicata) && CondPagamento.Adiantamento.RevendaTitulo > 0 && CondPagamento.Adiantamento.Cliente > 0 && !String.IsNullOrEmpty(CondPagamento.Adiantamento.Tipo))
                            {
                                // With no title company given, the proposal's company is used. The
                                // request object is changed in place, and the change stays visible
                                // to the caller.
                                if (CondPagamento.Adiantamento.EmpresaTitulo <= 0)
                                {
                                    CondPagamento.Adiantamento.EmpresaTitulo = ManterProposta.Empresa;
                                }

                                // Loads the proposal for the contact to get its number. When none
                                // exists, the placeholder makes Proposta -1.
                                CarregaDadosProposta(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Contato);
                                // These fields identify the payment for
                                // ValorDisponivelAdiantamento: negotiation 1 and payment number 0
                                // are fixed here. They also stay set on the request's advance
                                // object after validation.
                                CondPagamento.Adiantamento.EmpresaPagamento = ManterProposta.Empresa;
                                CondPagamento.Adiantamento.RevendaPagamento = ManterProposta.Revenda;
                                CondPagamento.Adiantamento.Proposta = DadosProposta.Proposta;
                                CondPagamento.Adiantamento.Negociacao = 1;
                                CondPagamento.Adiantamento.NumeroPagamento = 0;
                                decimal ValDisponivel = modulo.ValorDisponivelAdiantamento(CondPagamento, false);
                                // For example, an advance with 500 available and a payment of 800
                                // produces the message. A payment of 500 passes.
                                if (ValDisponivel < CondPagamento.ValPagamento)
                                {
                                    Exception.AddMessage($"Valor do Adiantameto disponível [{ValDisponivel}] menor que valor do pagamento [{CondPagamento.ValPagamento}].");
                                }
                            }
                        }
                    }
                    // A consortium condition cannot share a negotiation with financing, and it
                    // must carry group, administrator and quota.
                    if (MFatCondicoesPagamento.CondicaoConsorcio(ManterProposta.Empresa, CondPagamento.Condicao))
                    {
                        if (ManterProposta.Financiamento != null)
                        {
                            Exception.AddMessage("[Erro 2534] Não é permitido incluir Financiamento e Consórcio na mesma negociação.");
                        }
                        if (CondPagamento.Consorcio != null)
                        {
                            // Null and values of zero or less are both treated as not informed.
                            // The same rule applies to the quota and the administrator below.
                            if (CondPagamento.Consorcio.GrupoConsorcioNegoc == null || CondPagamento.Consorcio.GrupoConsorcioNegoc <= 0)
                            {
                                Exception.AddMessage("Grupo do Consorcio não informado.");
                            }
                            if (CondPagamento.Consorcio.CotaConsorcioNegoc == null || CondPagamento.Consorcio.CotaConsorcioNegoc <= 0)
                            {
                                Exception.AddMessage("Cota do Consorcio não informado.");
                            }
                            if (CondPagamento.Consorcio.AdministradoraConsorcioNegoc == null || CondPagamento.Consorcio.AdministradoraConsorcioNegoc <= 0)
                            {
                                Exception.AddMessage("Administradora do Consorcio não informado.");
                            }
                        }
                        else
                        {
                            Exception.AddMessage("Dados referentes ao Consorcio não informados, edite a forma de pagamento e preencha os mesmos.");
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  validar Financiamento
        /// </summary>
        private void ValidarFinanciamento(ref ExceptionList Exception, ref ManterPropostaRequest ManterProposta)
        {
            // Financing is required only when the balance to finance is positive. A null balance
            // counts as 0, so the method does nothing in that case.
            if (ManterProposta.SaldoFinanciar.GetValueOrDefault(0) > 0)
            {
                if (ManterProposta.Financiamento == null)
                {
                    Exception.AddMessage("Financiamento não informado.");
                    // Returns early because the checks below read members of the financing object.
                    return;
                }
                // Term or installment value missing or zero, or an empty type text, gives one
                // combined message.
                if (ManterProposta.Financiamento.Prazo.GetValueOrDefault(0) == 0 ||
                    ManterProposta.Financiamento.ValParcelas.GetValueOrDefault(0) == 0 ||
                    String.IsNullOrEmpty(ManterProposta.Financiamento.Tipo.ToString()))
                {
                    Exception.AddMessage("Valores referentes ao financiamento incompletos.");
                }
                if (ManterProposta.Financiamento.Financeira.GetValueOrDefault(0) <= 0)
                {
                    Exception.AddMessage("Financeira não informada.");
                }
                // A condition on the financing takes priority. When it is null, the parameter
                // CondicaoFinanciamento is used instead. The message appears only when the chosen
                // value is 0 or both are null. For example, null with a parameter of 12 passes.
                if (ManterProposta.Financiamento.Condicao.GetValueOrDefault(VeiParametros.CondicaoFinanciamento.GetValueOrDefault(0)) == 0)
                {
                    Exception.AddMessage("Condição de financiamento não informada.");
                }
            }
        }

        /// <summary>
        /// Validar se o cliente tem bloqueio de crédito
        /// </summary>
        private void ValidarBloqueiCredito(ref ExceptionList Exception, int Cliente)
        {
            // The client number follows a literal 0 in the query text, so 123 becomes 0123.
            string strBloqueio = $"select BLOQUEIO_CREDITO from FAT_CLIENTE where CLIENTE=0{Cliente}";
            // Only the code "5" produces the suspended-sales message. Any other code, or no value,
            // passes.
            if (Conexao.GetInstance().GetScalar<string>(strBloqueio) == "5")
            {
                Exception.AddMessage("Cliente com venda suspensa.");
            }
        }

        /// <summary>
        /// Validar se o usuario pertence a um vendedor e a um departamento na empresa
        /// </summary>
        private void ValidarVendedor(ref ExceptionList Exception, int Empresa, int Revenda, int Usuario)
        {
            MFatVendedor moduloVendedor = new MFatVendedor();
            int? Vendedor = moduloVendedor.ObterVendedor(Empresa, Revenda, Usuario);
            int Departamento = moduloVendedor.ObterDepartamento(Empresa, Revenda, Usuario);
            // A null seller is treated like -1. Either the seller or the department being -1 means
            // the user is not linked in that company and revenda.
            if ((Vendedor ?? -1) == -1 || Departamento == -1)
            {
                Exception.AddMessage($"Usuário não vinculado a um departamento ou vendedor na Empresa {Empresa}.{Revenda}.");
            }
        }

        /// <summary>
        /// Public wrapper that reports the completeness check as a status and a message. Status
        /// starts true and stays true for any brand that VerificaMarca does not match against
        /// "TOYO|LX".
        /// </summary>
        public ValidarClienteCompletoModel ValidarClienteCompleto(int empresa, int revenda, int cliente)
        {
            var validarClienteCompletoModel = new ValidarClienteCompletoModel();
            validarClienteCompletoModel.Status = true;

            // For those other brands the client is not checked at all.
            if (!CNPMarcas.VerificaMarca(MGerMarca.ObterMarca(empresa, revenda), "TOYO|LX"))
            {
                return validarClienteCompletoModel;
            }

            // A fresh message list keeps this check apart from any other validation in progress.
            var ex = new ExceptionList();

            ValidarClienteCompleto(ref ex, cliente);

            var exException = ex.GetMessages();

            // Any collected message turns the status false and is returned as the message text.
            if (!string.IsNullOrEmpty(exException))
            {
                validarClienteCompletoModel.Status = false;
                validarClienteCompletoModel.Mensagem = exException;
            }

            return validarClienteCompletoModel;
        }

        /// <summary>
        /// Validar se o cliente tem todos os dados prenchidos.
        /// </summary>
        private void ValidarClienteCompleto(ref ExceptionList Exception, int Cliente)
        {
            // A null result means no client row was found. The method then reports that one
            // message and skips the field checks.
            ClienteCompletoModel Dados = ObterClienteCompleto(Cliente);
            // Labels of the missing fields are joined here, each followed by ", ".
            string CamposIncompletos = "";

            if (Dados == null)
            {
                Exception.AddMessage($"Cliente [{Cliente}] não identificado!");
                return;
            }
            if (String.IsNullOrEmpty(Dados.CgcCpf))
            {
                CamposIncompletos += "CPF/CNPJ, ";
            }
            if (String.IsNullOrEmpty(Dados.Nome))
            {
                CamposIncompletos += "Nome, ";
            }
            if (String.IsNullOrEmpty(Dados.FisJur))
            {
                CamposIncompletos += "Tipo (FIS./JUR.), ";
            }
            // CEP, phones and their area codes are nullable numbers, so only a missing value
            // counts. Text fields also fail when empty.
            if (!Dados.Cep.HasValue)
            {
                CamposIncompletos += "CEP, ";
            }
            if (String.IsNullOrEmpty(Dados.Endereco))
            {
                CamposIncompletos += "Endereço, ";
            }
            if (String.IsNullOrEmpty(Dados.Bairro))
            {
                CamposIncompletos += "Bairro, ";
            }
            if (String.IsNullOrEmpty(Dados.Municipio))
            {
                CamposIncompletos += "Município, ";
            }
            if (String.IsNullOrEmpty(Dados.UF))
            {
                CamposIncompletos += "UF, ";
            }
            if (!Dados.DDDTelefone.HasValue)
            {
                CamposIncompletos += "DDD do Telefone, ";
            }
            if (!Dados.Telefone.HasValue)
            {
                CamposIncompletos += "Telefone, ";
            }
            if (!Dados.DDDCelular.HasValue)
            {
                CamposIncompletos += "DDD do Celular, ";
            }
            if (!Dados.Celular.HasValue)
            {
                CamposIncompletos += "Celular, ";
            }
            if (String.IsNullOrEmpty(Dados.EMailCasa))
            {
                CamposIncompletos += "E-mail, ";
            }
            // The trailing ", " is cut off before the message is built. For example, "CEP, UF, "
            // becomes "CEP, UF".
            if (!String.IsNullOrEmpty(CamposIncompletos))
            {
                CamposIncompletos = CamposIncompletos.Substring(0, CamposIncompletos.Length - 2);
                Exception.AddMessage($"Cadastro do cliente [{Dados.Nome}] incompleto. Informe [{CamposIncompletos}]");
            }
        }

        /// <summary>
        /// Obter cliente por codigo
        /// </summary>
        private ClienteCompletoModel ObterClienteCompleto(int Cliente)
        {
            // CgcCpf comes from the legal-person table when FISJUR is 'J' and from the
            // natural-person table otherwise. Each address field prefers the delivery value and
            // falls back to the billing value.
            string strSQL = $" SELECT FC.CLIENTE,\n" +
                            $"                                    CASE\n" +
                            $"                                       WHEN FC.FISJUR = 'J' THEN Cast(FPJ.CGC AS VARCHAR(14))\n" +
                            $"                                       ELSE Cast(FPF.CPF AS VARCHAR(11))\n" +
                            $"                                    END as CgcCpf,\n" +
                            $"                                    FC.NOME,\n" +
                            $"                                    FC.FISJUR,\n" +
                            $"                                    COALESCE(FC.CEP_ENTREGA, FC.CEP_COBRANCA) as CEP,\n" +
                            $"                                    COALESCE(FC.LOGRADOURO_ENTREGA, FC.LOGRADOURO_COBRANCA) as ENDERECO,\n" +
                            $"                                    COALESCE(FC.BAIRRO_ENTREGA, FC.BAIRRO_COBRANCA) as BAIRRO,\n" +
                            $"                                    COALESCE(FC.MUNICIPIO_ENTREGA, FC.MUNICIPIO_COBRANCA) as MUNICIPIO,\n" +
                            $"                                    COALESCE(FC.UF_ENTREGA, FC.UF_COBRANCA) as UF,\n" +
                            $"                                    FC.DDD_TELEFONE DDDTelefone,\n" +
                            $"                                    FC.TELEFONE,\n" +
                            $"                                    FC.DDD_CELULAR DDDCelular,\n" +
                            $"                                    FC.CELULAR,\n" +
                            $"                                    FC.E_MAIL_CASA EMailCasa,\n" +
                            $"                                    FC.ACEITA_CONTATADO AceitaContatado,\n" +
                            $"                                    FC.ACEITA_SMS AceitaSms\n" +
                            $"                               FROM FAT_CLIENTE FC\n" +
                            $"                               LEFT JOIN FAT_PESSOA_FISICA FPF ON( FPF.CLIENTE = FC.CLIENTE )\n" +
                            $"                               LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON( FPJ.CLIENTE = FC.CLIENTE )\n" +
                            $"                              WHERE FC.CLIENTE = {Cliente}";

            // Obter maps one row to the model. The caller treats a null result as a client that
            // does not exist.
            return Conexao.GetInstance().Obter<ClienteCompletoModel>(strSQL);
        }

        /// <summary>
        /// Valida os dados do veículo da proposta.
        /// </summary>
        private void ValidarDadosVeiculo(ref ExceptionList Exception, int Empresa, int Revenda, string Veiculo, int? EmpresaVeiculo, int Usuario, int Contato, char Tipo = 'E')
        {
            // With no vehicle company, the vehicle checks are skipped, but the open-proposal query
            // below still runs with company 0.
            if ((EmpresaVeiculo ?? 0) <= 0)
            {
                Exception.AddMessage($"Empresa do veículo não informada.");
            }
            else
            {
                // Fills DadosVeiculo, reusing the cached row when company and vehicle are
                // unchanged.
                CarregaDadosVeiculo(EmpresaVeiculo.Value, Veiculo);
                if (DadosVeiculo != null)
                {
                    // Reservations are enforced only when the PropostaVeiReservado parameter is
                    // 'N'. A reservation counts only while its end date is in the future.
                    if (VeiParametros.PropostaVeiReservado == 'N')
                    {
                        if (DadosVeiculo.Reservado == 'S' && DadosVeiculo.DtaFimReserva > DateTime.Now)
                        {
                            // The reserving user may go on only when Tipo is 'E'. Any other Tipo
                            // is blocked even for that same user.
                            if ((DadosVeiculo.Usuario != Usuario || Tipo != 'E'))
                            {
                                Exception.AddMessage($"Este veículo já está reservado.\r\nVendedor [{ DadosVeiculo.Nome }]");
                            }
                        }
                    }

                    // With Tipo 'E' the vehicle must belong to the proposal's company. With any
                    // other Tipo the origin revenda must match instead.
                    if (DadosVeiculo.Empresa != Empresa && Tipo == 'E')
                    {
                        Exception.AddMessage($"Veículo pertence a empresa nr. [{ DadosVeiculo.Empresa }]");
                    }

                    if (DadosVeiculo.RevendaOrigem != Revenda && Tipo != 'E')
                    {
                        // For brands matching "TOYO|LX" the message also says the vehicle must be
                        // transferred before the proposal is sent for approval.
                        if (CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
                        {
                            Exception.AddMessage($"Veículo pertence a filial nr. [{DadosVeiculo.RevendaOrigem}]" + ". "+Environment.NewLine+"Antes de enviar a proposta para aprovação será necessário realizar a transferência do veículo.");
                        }
                        else
                        {
                            Exception.AddMessage($"Veículo pertence a filial nr. [{ DadosVeiculo.RevendaOrigem }]");
                        }
                    }

                    // For those same brands the vehicle must have a situation whose location is
                    // "E". Otherwise its code and description are reported.
                    if (CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
                    {
                        if (String.IsNullOrEmpty(DadosVeiculo.Situacao))
                        {
                            Exception.AddMessage("Cadastro do veículo [" + DadosVeiculo.Veiculo + "] sem situação (VEI_VEICULO.SITUACAO).");
                        }
                        else if (DadosVeiculo.Localizacao != "E")
                        {
                            Exception.AddMessage($"Veículo [{DadosVeiculo.Veiculo}] com situação [{DadosVeiculo.Situacao} - {DadosVeiculo.DesSituacao}].");
                        }
                    }
                }
                else if (Tipo == 'E')
                {
                    Exception.AddMessage($"Veículo inexistente.");
                }
            }

            // Lists the seller name and situation of every other open proposal (situations 7, 8
            // and 9 excluded) for this vehicle in the vehicle's company. Single quotes in the
            // vehicle code are doubled inside the literal.
            string StrSQL1 = $" SELECT DISTINCT U.NOME,\n" +
                             $"                                        P.SITUACAO\n" +
                             $"                                   FROM VEI_PROPOSTA P,\n" +
                             $"                                        FAT_VENDEDOR V,\n" +
                             $"                                        GER_USUARIO U\n" +
                             $"                                  WHERE P.EMPRESA = V.EMPRESA\n" +
                             $"                                    AND P.REVENDA = V.REVENDA\n" +
                             $"                                    AND P.VENDEDOR = V.VENDEDOR\n" +
                             $"                                    AND V.USUARIO = U.USUARIO\n" +
                             $"                                    AND P.EMPRESA = {EmpresaVeiculo ?? 0}\n" +
                             $"                                    AND P.SITUACAO NOT IN ('7','8','9')\n" +
                             $"                                    AND P.VEICULO = '{Veiculo?.Replace("'", "''")}'";

            List<NomeSituacaoModel> Lista = Conexao.GetInstance().ObterLista<NomeSituacaoModel>(StrSQL1);
            // The current proposal for the contact decides below whether this is a new proposal
            // (-1) or an existing one.
            CarregaDadosProposta(Empresa, Revenda, Contato);

            if (DadosVeiculo != null)
            {
                // Looks for an open proposal whose linked order has its chassis confirmed for this
                // vehicle. The :Empresa and :Veiculo parameters are bound by name from the
                // properties of DadosVeiculo.
                string Sql = "SELECT VP.PROPOSTA                             " +
                             "  FROM VEI_PROPOSTA VP                         " +
                             "  INNER JOIN VEI_PEDIDO VPO ON(VP.EMPRESA = VPO.EMPRESA and VP.PEDIDO = VPO.PEDIDO) " +
                             " WHERE VP.EMPRESA = :Empresa                   " +
                             "   AND VP.VEICULO = :Veiculo                   " +
                             "   AND VP.SITUACAO NOT IN('7', '8', '9')       " +
                             "   AND COALESCE(VPO.CHASSI_CONFIRMADO, 'N') = 'S' ";
                // A proposal found other than the current one blocks the vehicle. The current
                // proposal confirming its own chassis is accepted.
                int? Proposta = DbContext.ObterScalar<int?>(Sql, DadosVeiculo);
                if (Proposta.HasValue && (DadosProposta == null || DadosProposta.Proposta != Proposta.GetValueOrDefault()))
                {
                    Exception.AddMessage($"Veículo [{DadosVeiculo.Veiculo}] já esta confirmado na proposta [{Proposta}].");
                }
            }

            if (Lista != null && Lista.Count > 0)
            {
                // Situations "2" and "5" are treated as approved, and with Tipo 'E' they block the
                // vehicle.
                if (Lista.Exists(x => x.Situacao == "2" || x.Situacao == "5") && Tipo == 'E')
                {
                    Exception.AddMessage("Já existe uma proposta aprovada para este veículo.");
                }

                string Vendedores = "";
                foreach (NomeSituacaoModel item in Lista)
                {
                    // Names are collected without duplicates by a substring test, so a name
                    // already contained in the text is not added again.
                    if (!Vendedores.Contains(item.Nome))
                    {
                        Vendedores += item.Nome + ", ";
                    }
                }

                // Because && binds tighter than ||, this holds for a new proposal (-1), or for an
                // existing proposal whose stored vehicle differs from this one.
                if (DadosProposta?.Proposta == -1 || DadosProposta?.Proposta > 0 && DadosProposta?.Veiculo != Veiculo)
                {
                    // The negotiation message is shown when the BloqVeiculoNegociacao parameter is
                    // 'S'. With any other Tipo than 'E' it is also shown whenever at least one
                    // name was collected. Length > 2 means at least one "name, " was appended.
                    if (VeiParametros.BloqVeiculoNegociacao == 'S' || (Tipo != 'E' && Vendedores.Length > 2))
                    {
                        Exception.AddMessage(String.Format("Veículo em negociação pelo(s) seguinte(s) vendedor(es): [{0}]", Vendedores.Substring(0, Vendedores.Length - 2)));
                    }
                    // Only a new proposal is checked for an older vehicle. A non-empty result from
                    // ObterVeiculoMaisAntigo blocks it when BloqPropostaVeicMaisNovo is 'S'.
                    if (DadosProposta?.Proposta == -1)
                    {
                        if (!String.IsNullOrEmpty(new MVeiVeiculo().ObterVeiculoMaisAntigo(Empresa, Revenda, 0, Veiculo)))
                        {
                            if (VeiParametros.BloqPropostaVeicMaisNovo.GetValueOrDefault() == 'S')
                            {
                                {
                                    Exception.AddMessage("Usuario não possui a função 634, finalize o processo no sistema (MelveLin desktop) para solicitar a aprovação.");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps one vehicle row keyed by company and vehicle code. A null lookup result is not
        /// kept, so the next call queries again.
        /// </summary>
        private void CarregaDadosVeiculo(int Empresa, string Veiculo)
        {
            if (DadosVeiculo != null)
            {
                if (DadosVeiculo.Empresa != Empresa || DadosVeiculo.Veiculo != Veiculo)
                {
                    DadosVeiculo = null;
                }
            }
            if (DadosVeiculo == null)
            {
                DadosVeiculo = ObterDadosVeiculo(Empresa, Veiculo);
            }
        }

        /// <summary>
        /// Joins the reserving seller and the situation with outer joins, so a vehicle with no
        /// reservation or no situation still returns a row with those columns null.
        /// </summary>
        private DadosVeiculoModel ObterDadosVeiculo(int Empresa, string Veiculo)
        {
            string StrSQL = $" SELECT V.VEICULO,\n" +
                            $"                                    V.EMPRESA,\n" +
                            $"                                    V.REVENDA_ORIGEM RevendaOrigem,\n" +
                            $"                                    V.RESERVADO,\n" +
                            $"                                    V.DTA_FIM_RESERVA DtaFimReserva,\n" +
                            $"                                    V.CHASSI,\n" +
                            $"                                    V.DEPARTAMENTO,\n" +
                            $"                                    R.NOME,\n" +
                            $"                                    R.USUARIO,\n" +
                            $"                                    S.SITUACAO,\n" +
                            $"                                    S.LOCALIZACAO,\n" +
                            $"                                    S.DISP_VENDA DispVenda,\n" +
                            $"                                    S.DES_SITUACAO DesSituacao,\n" +
                            $"                                    v.NOVO_USADO NovoUsado\n" +
                            $"                               FROM VEI_VEICULO V\n" +
                            $"                               LEFT OUTER JOIN FAT_VENDEDOR R ON (R.EMPRESA = V.EMPRESA_VENDEDOR_RESERVA AND R.REVENDA = V.REVENDA_VENDEDOR_RESERVA AND R.VENDEDOR = V.VENDEDOR_RESERVA)\n" +
                            $"                               LEFT JOIN VEI_SITUACAO S ON (S.EMPRESA = V.EMPRESA AND S.SITUACAO = V.SITUACAO)\n" +
                            $"                              WHERE V.EMPRESA = {Empresa}\n" +
                            $"                                AND V.VEICULO = '{Veiculo?.Replace("'", "''")}'";

            return Conexao.GetInstance().Obter<DadosVeiculoModel>(StrSQL);
        }

        /// <summary>
        /// Same caching rule as CarregaDadosVeiculo, keyed by company and order number.
        /// </summary>
        private void CarregaDadosPedidoSelrozo(int Empresa, int Pedido)
        {
            if (DadosPedidoSelrozo != null)
            {
                if (DadosPedidoSelrozo.Empresa != Empresa || DadosPedidoSelrozo.Pedido != Pedido)
                {
                    DadosPedidoSelrozo = null;
                }
            }
            if (DadosPedidoSelrozo == null)
            {
                DadosPedidoSelrozo = ObterDadosPedidoSelrozo(Empresa, Pedido);
            }
        }

        /// <summary>
        /// Reads the order's situation, model, colors, chassi confirmation and validation dates for
        /// one company and order.
        /// </summary>
        private DadosPedidoSelrozoModel ObterDadosPedidoSelrozo(int Empresa, int Pedido)
        {

            string strSQL = $"select VP.EMPRESA,\n" +
                            $"                                   VP.PEDIDO,\n" +
                            $"                                   VP.SITUACAO,\n" +
                            $"                                   VP.MODELO,\n" +
                            $"                                   VP.COR,\n" +
                            $"                                   VP.COR_INTERNA as CorInterna,\n" +
                            $"                                   VP.CHASSI_CONFIRMADO as ChassiConfirmado,\n" +
                            $"                                   VP.CHASSI,\n" +
                            $"                                   VP.DTA_VALIDACAO as DtaValidacao,\n" +
                            $"                                   VP.DTA_REVALIDACAO as DtaRevalidacao\n" +
                            $"                             from VEI_PEDIDO VP\n" +
                            $"                            where VP.EMPRESA = {Empresa}\n" +
                            $"                              and VP.PEDIDO = {Pedido}";

            return Conexao.GetInstance().Obter<DadosPedidoSelrozoModel>(strSQL);
        }

        /// <summary>
        /// Computes the amount left to finance from the down payment and the total. A down payment
        /// above the total is offset by the excess, so the result never goes below 0. For example,
        /// a payment of 30000 on 100000 leaves 70000, while 120000 on 100000 gives 100000 + 20000 -
        /// 120000 = 0.
        /// </summary>
        private void SaldoFinanciar(decimal pEdtValEntrada, decimal ValTotal, out decimal SaldoFinanciar)
        {
            decimal Excedente;
            Excedente = 0;
            SaldoFinanciar = 0;
            if (pEdtValEntrada > 0)
            {
                if (pEdtValEntrada > ValTotal)
                {
                    Excedente = pEdtValEntrada - ValTotal;
                }
                SaldoFinanciar = ValTotal + Excedente - pEdtValEntrada;
            }
            else if (pEdtValEntrada == 0)
            {
                SaldoFinanciar = ValTotal;
            }
        }

        /// <summary>
        /// Keeps the proposal row keyed by company, revenda and contact. After this call
        /// DadosProposta is never null.
        /// </summary>
        private void CarregaDadosProposta(int Empresa, int Revenda, int Contato)
        {
            if (DadosProposta != null)
            {
                if (DadosProposta.Empresa != Empresa || DadosProposta.Revenda != Revenda || DadosProposta.Contato != Contato)
                {
                    DadosProposta = null;
                }
            }
            if (DadosProposta == null)
            {
                DadosProposta = ObterDadosProposta(Empresa, Revenda, Contato);
            }
            if (DadosProposta == null)
            {
                // The placeholder has Proposta -1 and an empty situation. Its company, revenda and
                // contact stay at their defaults, so the key test above fails on the next call
                // with a real key and the query runs again.
                DadosProposta = new DadosPropostaModel() { Proposta = -1, Situacao = "" };
            }
        }

        private DadosPropostaModel ObterDadosProposta(int Empresa, int Revenda, int Contato)
        {
            // The contact number follows a literal 0 in the query, as the client number does in
            // ValidarBloqueiCredito.
            string StrSQL =
                $"select EMPRESA,\n" +
                            $"                                   REVENDA,\n" +
                            $"                                   PROPOSTA,\n" +
                            $"                                   CONTATO,\n" +
                            $"                                   SITUACAO,\n" +
                            $"                                   VEICULO,\n" +
                            $"                                   FIRM_ORDER FirmOrder\n" +
                            $"                              from VEI_PROPOSTA\n" +
                            $"                             where EMPRESA = {Empresa}\n" +
                            $"                               and REVENDA = {Revenda}\n" +
                            $"                               and CONTATO = 0{Contato}";

            return Conexao.GetInstance().Obter<DadosPropostaModel>(StrSQL);
        }

        /// <summary>
        /// Valida se o cliente já tem uma proposta em andamento
        /// </summary>
        public string ConfirmaSobreporProposta(int Empresa, int Revenda, int Contato)
        {
            // Returns an empty string unless a proposal exists for the contact with situation "0".
            // In that case the text asks whether to overwrite it and includes the situation
            // description from VeiPropostaModulo.
            String Msg = "";
            CarregaDadosProposta(Empresa, Revenda, Contato);
            // The placeholder's empty situation never equals "0", so a contact without a proposal
            // always gets an empty string.
            if (DadosProposta != null && DadosProposta.Situacao == "0")
            {
                Msg = $"Já existe a proposta [{DadosProposta.Proposta}] para este contato.{Environment.NewLine}Situação [{DadosProposta.Situacao}-{new MVeiProposta().ObterDescricaoPropostaSituacao(DadosProposta.Situacao)}].{Environment.NewLine}Sobrepor a proposta já existente?";
            }
            return Msg;
        }

        #endregion

    }
}
