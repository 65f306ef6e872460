/*
 * Builds the closing preview of a service order. It picks the invoice and billing customers,
 * prices every part and service line with its taxes and retentions, spreads any deductible, and
 * returns lines, totals and payment conditions in a FechamentoOSResponse. Parts are priced first,
 * and a second pass over those lines adds ICMS ST, IRRF and ICMS-as-discount; only then are
 * service lines appended, so parts always come before services in the list and in the Lancamento
 * numbers. Working state lives in a DadosFechamentoOS instance that helpers such as
 * CalculaInssRetidoItem, MontaTotaisPisCofins and MontaIssRetido receive by ref, so each of its
 * fields must be set before the helper that reads it runs. Except on deductible orders, totGeral
 * starts as the sum of the lines and is then reduced step by step by the deductible, PCC and each
 * retention, and the method also writes the parts and services deductible split back to the order
 * through AlteraValFranquiaOs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.DTO.Responses;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using MelveLin.Pecas.Modulos;
using MelveLin.Geral;
using Microsoft.IdentityModel.Tokens;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class FechamentoOSModulo : BaseModulo
    {
        public FechamentoOSResponse MostrarItens(FechamentoOSRequest request)
        {
            // dados holds the working state for this whole call. Helpers receive it by ref and
            // read fields such as parametro, infoRevenda, consultaClienteEmissaoNf and the running
            // totals, so each field has to be filled before the first helper that depends on it is
            // called.
            DadosFechamentoOS dados = new() { request = request, modulo = this };
            GerRevendaModulo gerRevenda = new(request.Empresa, request.Revenda);
            PecItemEstoqueModulo pecItemEstoqueModulo = new();
            // This instance serves the production-order data, the promotion check on parts and
            // every ISS retained calculation below. The ISS adjust flag and rate do not stay on
            // the instance: each call returns them and they are passed into the next request by
            // hand.
            ProcessaFechamentoOsModulo processaFechamentoOsModulo = new(null);
            MelveLin.Faturamento.Modulo.FatDadoAdicionalModulo fatDadoAdicionalModulo = new();

            // The revenue record is read once. Brand, brand type, state and the IPI-on-sale flag
            // are copied into locals for the brand checks, the ICMS ST calls and the IPI test,
            // while the record stays in dados for the rates and flags read further down (PctPis,
            // PctCofins, PctInss, PccRegimeCaixa, IssqnMinimoRetencao and others).
            dados.infoRevenda = gerRevenda.ObterGerRevenda(request.Empresa, request.Revenda);
            char? tipoMarca = dados.infoRevenda.TipoMarca;
            string marca = dados.infoRevenda.Marca;
            string uf = dados.infoRevenda.Uf;
            char? ipiVenda = dados.infoRevenda.IpiVenda;
            dados.ordemServico = ofiOrdemServicoModulo.ObterOrdemServico(request.Empresa, request.Revenda, request.NroOS);
            // Used only in the IPI condition of the parts loop, where an operation that has an IPI
            // framework for the given tax code and customer gets no IPI on its lines.
            MelveLin.Faturamento.Modulo.FatEnquadramentoIPIModulo fatEnquadramentoIPIModulo = new();
            // The order must exist. Everything below reads its contact and values.
            if (dados.ordemServico == null)
            {
                throw new BeltaroException("Ordem de Serviço não encontrada.", null, 412);
            }
            // Only company and revenue are set on this key. It is used once, for the workshop
            // parameter lookup that fills dados.parametro.
            OfiParametroBaseModel ofiParametroBase = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda
            };
            // These closing parameters are read only by the ICMS-as-discount logic.
            // ComoCalcularIcmsComoDesc falls back to 'I' when null and only 'T' triggers the
            // recomputation, and IcmsdesoneradoNovaformula falls back to 'N' and must be 'N' for
            // the 'T' base to be collected.
            ConsultaParametrosFechamentoOsModel consultaParametrosFechamentoOs = gerRevenda.ConsultaParametrosFechamentoOs(request.Empresa, request.Revenda);
            bool indTipoMarca = false;

            // indTipoMarca is passed by ref and may be changed by the call. From the returned
            // model only ImprimeServicoNF is read, to decide whether internal-order services count
            // in the invoice total.
            FechaOsOrdemProducaoModel fechaOsOrdemProducaoModel = processaFechamentoOsModulo.ObterDadosOrdemProducao(
                request.Empresa, request.Revenda,
                request.NroOS, request.TipoServicoOS, ref indTipoMarca);


            // This address number feeds only the ICMS rate lookup in the ICMS-as-discount pass.
            // The addresses shown in the response are resolved separately, with their own lookups
            // for parts and services, after the customers are chosen.
            int enderecoEmissaoNf = new MelveLin.Geral.Modulos.GerEnderecoEmissaoNfModulo(null).ObterEnderecoEmissaoNf(request.Empresa, request.Revenda, dados.ordemServico.Contato, "PECA");

            // Starts true and is passed by ref to every TributaPccServico call, so whatever one
            // service's call leaves in it is what the next service's call receives.
            bool valSeguroOrdemProducao = true;

            // The contact is converted to text and back to int for this lookup. The record may be
            // absent, which is why the presence indicator, the final-consumer flag and the
            // additional values are all read through null checks.
            FatDadoAdicionalModel fatDadoAdicionalModel = fatDadoAdicionalModulo.ObterRegistroFatDadoAdicional(request.Empresa, request.Revenda, dados.ordemServico.Contato.ToString().ToInt(), request.TipoServicoOS);
            // A missing presence indicator is turned into 0 at every call that takes it: tax code
            // mapping, ICMS ST, ISS retained and the ICMS rate lookup.
            int? codIndPresenca = fatDadoAdicionalModel?.IndicadorPresenca;
            char? consumidorFinal = fatDadoAdicionalModel?.ConsumidorFinal;

            // dados.parametro is dereferenced without a null check in the customer, negotiation,
            // deductible and recall rules below, so the workshop parameter record has to exist for
            // the revenue.
            dados.parametro = ofiParametroModulo.ObterRegistroOfiParametro(ofiParametroBase);

            // The order's transaction code is passed to almost every tax function below and is
            // also echoed back to the caller as TipoTransacao.
            string transacaoOS = ordemServicoModulo.ObterTransacaoOS(request.Empresa, request.Revenda, request.NroOS, request.TipoServicoOS);
            FatTipoTransacaoModel fatTipoTransacaoModel = fatTipoTransacaoModulo.ObterRegistroFatTipoTransacao(transacaoOS);
            // A missing transaction type leaves PIS/COFINS off and parts exempt, since the
            // comparisons with null are false.
            var calculaPisCofins = fatTipoTransacaoModel?.CalculaPisCofins == 'S';
            var isentoPisCofinsPecas = fatTipoTransacaoModel?.IsentoPisCofinsPecas == 'S' || !calculaPisCofins;
            var excluiPisCofins = fatTipoTransacaoModel?.ExcluirIcmsBasePisCofins == 'S';
            var excluiFcpPisCofins = excluiPisCofins && fatTipoTransacaoModel?.ExcluirFcpBasePisCofins == 'S';

            // Read once, at the PCC deduction, where 'S' lets an internal order still have PCC
            // subtracted from the total.
            dados.servicoFeitoForaRevenda = ofiOrdemServicoModulo.RetornaServicoFeitoForaRevenda(request.Empresa, request.Revenda, request.NroOS);

            // All collections and nested objects are created empty here because later code adds to
            // them and sets their members without null checks. The final-consumer box is ticked
            // only for 'S'; a null flag defaults to 'N' and leaves it unticked.
            dados.response = new FechamentoOSResponse()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = dados.ordemServico.Contato,
                TipoTransacao = transacaoOS,
                Clientes = new ClienteOS(),
                EnderecoEmissaoNFPecas = new EnderecoClienteOS(),
                EnderecoEmissaoNFServicos = new EnderecoClienteOS(),
                Totais = new TotalOS(),
                CondicaoPagamento = new List<CondicaoPagamentoOS>(),
                Itens = new List<FechamentoOSItem>(),
                CheckBoxConsumidorFinal = consumidorFinal.GetValueOrDefault('N').Equals('S')
            };

            // For a deductible order, any discount on the deductible is taken off the amount used
            // in every later deductible calculation.
            decimal valFranquiaAuxiliar = request.ValorFranquia ?? 0;
            if (request.TipoServicoOS == 'F')
            {
                if ((request.ValorDescontoFranquia ?? 0) > 0)
                {
                    // Example: ValorFranquia 500 with ValorDescontoFranquia 50 leaves 450. A null
                    // or zero discount keeps 500, and on other order types the undiscounted amount
                    // is kept.
                    valFranquiaAuxiliar = valFranquiaAuxiliar - (request.ValorDescontoFranquia ?? 0);
                }
            }

            // The service desk record gives the default customers. Its parts invoice and parts
            // billing numbers are read with .Value just below, so both must be present or the call
            // throws InvalidOperationException.
            ClientesAtendimentoOfiModel consultaClienteAtendOfi = ofiAtendimentoModulo.ObterClientesDoAtendimento(request.Empresa, request.Revenda, dados.ordemServico.Contato);

            // These two locals, not the customers chosen for the response, are what the tax
            // lookups use. nroClienteEmissaoNFPecas is passed as the customer to nearly every tax
            // function and is reassigned only for separate warranty invoices, after the parts
            // loop; a null number becomes 0.
            int nroClienteEmissaoNFPecas = consultaClienteAtendOfi.ClienteEmissaoNFPecas ?? 0;
            int nroClienteEmissaoNFServicos = consultaClienteAtendOfi.ClienteEmissaoNFServicos ?? 0;

            // Customer data is loaded for the parts invoice customer. It is replaced by the
            // services customer before the service loop, if one exists.
            dados.consultaClienteEmissaoNf = new MelveLin.Faturamento.Modulo.FatClienteModulo().ConsultaClienteFechamentoOs(request.Empresa, request.Revenda, nroClienteEmissaoNFPecas);
            // The legal-person record may be null. Every read of it below goes through ?., so a
            // missing record simply fails the public-body and PCC comparisons.
            dados.consultaPessoaJuridicaClienteEmissaoNf = new MelveLin.Faturamento.Modulo.FatPessoaJuridicaModulo().RetornaPessoaJuridica(nroClienteEmissaoNFPecas);

            // The response starts from the service desk customers, and each rule block below may
            // overwrite some or all of the four roles.
            dados.response.Clientes.ClienteEmissaoNFPecas = consultaClienteAtendOfi.ClienteEmissaoNFPecas.Value;
            dados.response.Clientes.ClienteFaturamentoPecas = consultaClienteAtendOfi.ClienteFaturamentoPecas.Value;
            // Services fall back to the parts customers when no separate services customer is set.
            dados.response.Clientes.ClienteEmissaoNFServicos = nroClienteEmissaoNFServicos > 0 ? consultaClienteAtendOfi.ClienteEmissaoNFServicos.Value : consultaClienteAtendOfi.ClienteEmissaoNFPecas.Value;
            // A null ClienteFaturamentoServicos compares as false with > 0, so it falls back to
            // the parts billing customer exactly as a zero does.
            dados.response.Clientes.ClienteFaturamentoServicos = consultaClienteAtendOfi.ClienteFaturamentoServicos > 0 ? consultaClienteAtendOfi.ClienteFaturamentoServicos.Value : consultaClienteAtendOfi.ClienteFaturamentoPecas.Value;

            // The customer precedence follows the order of these blocks, and later blocks
            // overwrite earlier ones. For a deductible order, UtilizaClienteOsNaFranquia overrides
            // the insurer chosen just above.
            if (request.TipoServicoOS == 'E'
                && dados.ordemServico.ServicoGarantia == 1
                && (dados.ordemServico.GerouNFDESCLIVRGarantia == 'S'
                || dados.parametro.GeraNfpecasCliBaixaest == 'S'))
            {
                // All four roles move to the contact customer. ClienteContato is read with .Value
                // here and in the other rules that use it, so it must be set whenever one of them
                // applies.
                dados.response.Clientes.ClienteEmissaoNFPecas = consultaClienteAtendOfi.ClienteContato.Value;
                dados.response.Clientes.ClienteFaturamentoPecas = consultaClienteAtendOfi.ClienteContato.Value;

                dados.response.Clientes.ClienteEmissaoNFServicos = consultaClienteAtendOfi.ClienteContato.Value;
                dados.response.Clientes.ClienteFaturamentoServicos = consultaClienteAtendOfi.ClienteContato.Value;
            }

            if (request.TipoServicoOS == 'F')
            {
                // A null or zero insurer number compares as false, which leaves the customers from
                // the previous steps untouched.
                if (consultaClienteAtendOfi.ClienteSeguradora > 0)
                {
                    // With NfSeguroCliente, the insurer only pays: the invoice is still issued to
                    // the original customer.
                    if (dados.parametro.NfSeguroCliente != 'S')
                    {
                        dados.response.Clientes.ClienteEmissaoNFPecas = consultaClienteAtendOfi.ClienteSeguradora.Value;
                        dados.response.Clientes.ClienteFaturamentoPecas = consultaClienteAtendOfi.ClienteSeguradora.Value;
                        dados.response.Clientes.ClienteEmissaoNFServicos = consultaClienteAtendOfi.ClienteSeguradora.Value;
                        dados.response.Clientes.ClienteFaturamentoServicos = consultaClienteAtendOfi.ClienteSeguradora.Value;
                    }
                    else
                    {
                        // Only the two billing roles move to the insurer; both invoice roles keep
                        // the customer chosen before this block.
                        dados.response.Clientes.ClienteFaturamentoPecas = consultaClienteAtendOfi.ClienteSeguradora.Value;
                        dados.response.Clientes.ClienteFaturamentoServicos = consultaClienteAtendOfi.ClienteSeguradora.Value;
                    }
                }
            }

            if (request.TipoServicoOS == 'F'
                && dados.parametro.UtilizaClienteOsNaFranquia == 'S')
            {
                dados.response.Clientes.ClienteEmissaoNFPecas = consultaClienteAtendOfi.ClienteContato.Value;
                dados.response.Clientes.ClienteFaturamentoPecas = consultaClienteAtendOfi.ClienteContato.Value;
                dados.response.Clientes.ClienteEmissaoNFServicos = consultaClienteAtendOfi.ClienteContato.Value;
                dados.response.Clientes.ClienteFaturamentoServicos = consultaClienteAtendOfi.ClienteContato.Value;
            }

            // Warranty invoices go to the manufacturer by default. A separate parts invoice keeps
            // the customer as the addressee. Brand SCA can then override each role, but only with
            // positive numbers.
            if (request.TipoServicoOS == 'G')
            {
                // Without FabGarantia none of the fixed warranty assignments run, and a warranty
                // order keeps the service desk customers, subject only to the brand override
                // further down.
                if (dados.parametro.FabGarantia != null)
                {
                    dados.response.Clientes.ClienteEmissaoNFServicos = dados.parametro.FabGarantia.Value;
                    dados.response.Clientes.ClienteFaturamentoServicos = dados.parametro.FabGarantia.Value;

                    if (dados.parametro.NfGarantiaSeparada != 'S')
                    {
                        dados.response.Clientes.ClienteEmissaoNFPecas = dados.parametro.FabGarantia.Value;
                        dados.response.Clientes.ClienteFaturamentoPecas = dados.parametro.FabGarantia.Value;
                    }
                    else
                    {
                        // With a separate warranty parts invoice, the parts invoice is issued to
                        // the contact and billed to FabGarantia, while the services roles set just
                        // above stay with FabGarantia.
                        dados.response.Clientes.ClienteEmissaoNFPecas = consultaClienteAtendOfi.ClienteContato.Value;

                        if (dados.parametro.NfGarantiaSeparada == 'S')
                        {
                            dados.response.Clientes.ClienteFaturamentoPecas = dados.parametro.FabGarantia.Value;
                        }
                        else
                        {
                            dados.response.Clientes.ClienteFaturamentoPecas = consultaClienteAtendOfi.ClienteContato.Value;
                        }
                    }


                    // This flag is checked after the separate-invoice choice and overrides it:
                    // both invoices are issued to the contact and both are billed to FabGarantia.
                    if (dados.parametro.NfGarSeparComServ == 'S')
                    {
                        dados.response.Clientes.ClienteEmissaoNFPecas = consultaClienteAtendOfi.ClienteContato.Value;
                        dados.response.Clientes.ClienteFaturamentoPecas = dados.parametro.FabGarantia.Value;

                        dados.response.Clientes.ClienteEmissaoNFServicos = consultaClienteAtendOfi.ClienteContato.Value;
                        dados.response.Clientes.ClienteFaturamentoServicos = dados.parametro.FabGarantia.Value;
                    }
                }

                // This brand override runs even when FabGarantia is null. Each of the four numbers
                // it returns is read with .Value, so none of them may be null once a record is
                // found.
                if (FENLEMEXMarcas.VerificaMarca(marca, "SCA"))
                {
                    ClienteFaturamentoSCAModel clienteSCA = ofiSolicitacaoModulo.ObterClienteFaturamentoSCA(request.Empresa, request.Revenda, dados.ordemServico.Contato);
                    if (clienteSCA != null)
                    {
                        if (clienteSCA.ClienteEmissaoNFPecas.Value > 0)
                        {
                            dados.response.Clientes.ClienteEmissaoNFPecas = clienteSCA.ClienteEmissaoNFPecas.Value;
                        }
                        if (clienteSCA.ClienteFaturamentoPecas.Value > 0)
                        {
                            dados.response.Clientes.ClienteFaturamentoPecas = clienteSCA.ClienteFaturamentoPecas.Value;
                        }
                        if (clienteSCA.ClienteEmissaoNFServicos.Value > 0)
                        {
                            dados.response.Clientes.ClienteEmissaoNFServicos = clienteSCA.ClienteEmissaoNFServicos.Value;
                        }
                        if (clienteSCA.ClienteFaturamentoServicos.Value > 0)
                        {
                            dados.response.Clientes.ClienteFaturamentoServicos = clienteSCA.ClienteFaturamentoServicos.Value;
                        }
                    }
                }
            }

            // Internal orders go entirely to ClienteOsInterna when it is configured; without it
            // they keep the service desk customers.
            if (request.TipoServicoOS == 'I'
                && dados.parametro.ClienteOsInterna != null)
            {
                dados.response.Clientes.ClienteEmissaoNFPecas = dados.parametro.ClienteOsInterna.Value;
                dados.response.Clientes.ClienteFaturamentoPecas = dados.parametro.ClienteOsInterna.Value;
                dados.response.Clientes.ClienteEmissaoNFServicos = dados.parametro.ClienteOsInterna.Value;
                dados.response.Clientes.ClienteFaturamentoServicos = dados.parametro.ClienteOsInterna.Value;
            }

            // Invoice addresses are returned only when the revenue allows changing them and the
            // user has function 883. Otherwise both address objects stay empty.
            if (gerRevendaModulo.PermiteAlterarEnderecoNF(request.Empresa, request.Revenda) && funcoesGerais.PermissaoFuncao(request.Usuario, 883))
            {
                // The stored address number is paired with the final parts invoice customer, so
                // this lookup has to come after every customer rule above. A missing address
                // leaves the response object with empty members.
                int nroEnderecoEmissaoNfPeca = gerEnderecoEmissaoNf.ObterEnderecoEmissaoNf(request.Empresa, request.Revenda, dados.ordemServico.Contato, "PECA");

                var endereco = fatClienteEnderecoModulo.ObterClienteEndereco(dados.response.Clientes.ClienteEmissaoNFPecas, nroEnderecoEmissaoNfPeca);

                if (endereco != null)
                {
                    dados.response.EnderecoEmissaoNFPecas.NroEndereco = endereco.Numero;
                    // The street-type code stored on the address is turned into its description
                    // for display.
                    dados.response.EnderecoEmissaoNFPecas.TipoVia = gerTipoviaModulo.ObterDescricaoTipoVia(endereco.TipoVia);
                    dados.response.EnderecoEmissaoNFPecas.Logradouro = endereco.Logradouro;
                    dados.response.EnderecoEmissaoNFPecas.Bairro = endereco.Bairro;
                    dados.response.EnderecoEmissaoNFPecas.Municipio = endereco.Municipio;
                    dados.response.EnderecoEmissaoNFPecas.UF = endereco.Uf;
                    dados.response.EnderecoEmissaoNFPecas.InscricaoEstadual = endereco.InscricaoEstadual;
                }

                // The same lookup for the services invoice, keyed by "SERVICO" and the final
                // services invoice customer, so it can return a different address than the parts
                // one.
                int nroEnderecoEmissaoNfServicos = gerEnderecoEmissaoNf.ObterEnderecoEmissaoNf(request.Empresa, request.Revenda, dados.ordemServico.Contato, "SERVICO");
                var enderecoServicos = fatClienteEnderecoModulo.ObterClienteEndereco(dados.response.Clientes.ClienteEmissaoNFServicos, nroEnderecoEmissaoNfServicos);

                if (enderecoServicos != null)
                {
                    dados.response.EnderecoEmissaoNFServicos.NroEndereco = enderecoServicos.Numero;
                    dados.response.EnderecoEmissaoNFServicos.TipoVia = gerTipoviaModulo.ObterDescricaoTipoVia(enderecoServicos.TipoVia);
                    dados.response.EnderecoEmissaoNFServicos.Logradouro = enderecoServicos.Logradouro;
                    dados.response.EnderecoEmissaoNFServicos.Bairro = enderecoServicos.Bairro;
                    dados.response.EnderecoEmissaoNFServicos.Municipio = enderecoServicos.Municipio;
                    dados.response.EnderecoEmissaoNFServicos.UF = enderecoServicos.Uf;
                    dados.response.EnderecoEmissaoNFServicos.InscricaoEstadual = enderecoServicos.InscricaoEstadual;
                }
            }

            // valorAdicional is the order-level extra charged on the invoice. Example: financial
            // charges 10, freight 20, no insurance and packaging 5 give 35. It stays 0 without an
            // additional-data record.
            decimal valorAdicional = 0;
            if (fatDadoAdicionalModel != null)
            {
                valorAdicional = (fatDadoAdicionalModel.ValEncargosFinanceiros ?? decimal.Zero)
                    + (fatDadoAdicionalModel.ValFrete ?? decimal.Zero)
                    + (fatDadoAdicionalModel.ValSeguro ?? decimal.Zero)
                    + (fatDadoAdicionalModel.ValEmbalagem ?? decimal.Zero);
            }

            // The parts are read with the multi-taxation flag and the transaction, and each
            // returned line brings the tax codes, PIS/COFINS bases, IPI rate and Renault order
            // type used below.
            var pecas = ofiPecaOSModulo.ObterPecasFechamentoOs(request.Empresa, request.Revenda, request.NroOS, request.TipoServicoOS, pecParametroDMSModulo.UsaMaisDeUmaTributacao(request.Empresa, request.Revenda), transacaoOS);

            bool ignoraTotalizacao = false;
            // itemAuxiliar numbers every response line. Parts take 1 to n and new service lines
            // continue from n + 1, and the deductible spread later finds the line that absorbs its
            // remainder by this number.
            int itemAuxiliar = 0;
            decimal totalIpi = 0;
            decimal valIcmsComoDescontoTotal = 0;
            decimal valRetencaoPisCofinsTotal = 0;
            // Most of these accumulators are filled only in the parts loop. totBrutoPecas,
            // totGeral and basePccPisCofinsStTg are also changed by later steps, so their meaning
            // shifts as the method proceeds.
            dados.totBrutoPecas = decimal.Zero;
            var indPeca = false;
            int politicaPreco = 0;
            // Goods value of parts that may be negotiated. With CalcularFranquiaDesconto it is the
            // parts base for normTot and for the parts deductible rate.
            decimal totPecasNegociaveis = 0;
            decimal totDescPecasStFab = 0;
            decimal totDescPecasStCli = 0;
            decimal totDescPecasNormalFab = 0;
            decimal totDescPecasNormalCli = 0;
            decimal totChapaMao026 = 0;
            decimal totMaoObra026 = 0;
            decimal totGeralPecas = 0;
            decimal totPecasComIpi = 0;
            bool semBasePisCofins = false;
            string bem = "";
            dados.totGeral = 0;
            dados.basePccPisCofinsStTg = 0;
            dados.TotAuxPecas = 0;
            decimal totFranquiaPecas = 0;

            // Each part produces exactly one response line, in the order returned by the query,
            // including lines with zero or negative quantity.
            foreach (var itemPeca in pecas)
            {
                itemAuxiliar++;
                decimal ValIPI = 0;
                // Nullable discounts and import rates are stored as zero on the line, so the later
                // passes can do arithmetic on them without null checks.
                FechamentoOSItem fechamentoOsAux = new()
                {
                    Lancamento = itemAuxiliar,
                    Tipo = "P",
                    Codigo = itemPeca.ItemEstoque,
                    TipoServico = itemPeca.TipoServico,
                    TipoServicoOS = itemPeca.TipoServicoOS,
                    CodItem = itemPeca.ItemEstoquePub,
                    DesItem = itemPeca.DesItemEstoque,
                    Qtde = itemPeca.Quantidade,
                    ValUnitario = itemPeca.ValUnitario,
                    PerDesconto = itemPeca.PerDesconto ?? decimal.Zero,
                    ValDesconto = itemPeca.ValDesconto ?? decimal.Zero,
                    NroOS = itemPeca.NroOS,
                    IndTot = itemPeca.IndTot,
                    Contato = itemPeca.Contato,
                    NroSolicitacao = itemPeca.NroSolicitacao,
                    ValICMSComoDesconto = itemPeca.ValICMSComoDesconto ?? decimal.Zero,
                    Substituicao = itemPeca.Substituicao,
                    PctPisImporta =  itemPeca.PctPisImporta ?? decimal.Zero,
                    PctCofinsImporta = itemPeca.PctCofinsImporta ?? decimal.Zero,
                    DrtRENNOTIA = itemPeca.DrtRENNOTIA
                };
                int indTot = fechamentoOsAux.IndTot;

                int tributacao = 0;

                // This tax code is computed only to decide whether an IPI framework exempts the
                // item. The ICMS ST pass later derives its own code from the stock record.
                tributacao = funcoesGerais.RetornaCodTributacao(request.Empresa, request.Revenda, transacaoOS, itemPeca.CodigoTributacaoS, nroClienteEmissaoNFPecas, itemPeca.PosicaoFiscal.ToLong(), codIndPresenca ?? 0);

                // Lines with IndTot other than 1 keep a goods value of 0, so their value adds
                // nothing to the goods totals or the negotiable bases, although they are still
                // listed.
                decimal ValorMercadoria = 0;

                // Only billed lines (IndTot 1) have a goods value. Returns (negative quantity) use
                // the absolute product, so the value is positive. Example: -2 × 15.505 rounds to
                // 31.01, minus a discount of 1 gives 30.01.
                if (indTot == 1)
                {
                    if (itemPeca.Quantidade > decimal.Zero)
                    {
                        // The product is computed in double and rounded to cents by
                        // RoundToFENLEMEX(-2) before the discount is subtracted; the discount
                        // itself is taken as stored. Example: 3 × 10.005 rounds to 30.02 or 30.01
                        // depending on the double value, then minus the discount.
                        ValorMercadoria = Convert.ToDecimal(((double)itemPeca.Quantidade * (double)itemPeca.ValUnitario).RoundToFENLEMEX(-2)) - (itemPeca.ValDesconto ?? 0);
                    }
                    else if (itemPeca.Quantidade < decimal.Zero)
                    {
                        ValorMercadoria = Convert.ToDecimal(((double)itemPeca.Quantidade * -1 * (double)itemPeca.ValUnitario).RoundToFENLEMEX(-2)) - (itemPeca.ValDesconto ?? 0);
                    }
                }

                // IPI is charged only when the revenue and the item both sell with IPI and the
                // operation has no IPI framework. Zero or negative quantities get no IPI even
                // then.
                if (ipiVenda == 'S'
                    && itemPeca.IPIVenda == "S" && itemPeca.IPIVenda == "S" && (!fatEnquadramentoIPIModulo.EnquadramentoIpi(request.Empresa, request.Revenda, transacaoOS, tributacao, nroClienteEmissaoNFPecas)))
                {
                    if (itemPeca.Quantidade > decimal.Zero)
                    {
                        if ((itemPeca.AliquotaIPI ?? 0) > decimal.Zero)
                        {
                            // Example: goods 200.00 at 5 % IPI gives 10.00, and ValTotal becomes
                            // 210.00.
                            ValIPI = (decimal)((double)ValorMercadoria * (double)(itemPeca.AliquotaIPI ?? 0) / 100).RoundToFENLEMEX(-2);

                            fechamentoOsAux.AliquotaIPI = itemPeca.AliquotaIPI;
                            fechamentoOsAux.ValIPI = ValIPI;
                        }
                    }
                }
                else
                {
                    // Outside the IPI condition the line's IPI rate and value are set to zero
                    // explicitly, so the ST pass reads 0 for them.
                    fechamentoOsAux.AliquotaIPI = decimal.Zero;
                    fechamentoOsAux.ValIPI = decimal.Zero;
                }

                fechamentoOsAux.ValTotal = ValorMercadoria + ValIPI;

                // A kit whose kit discount lookup returns 0 blocks discounts on the line by
                // forcing "N"; otherwise the part's own flag is kept. The kit number is cast to
                // int for the lookup.
                if (itemPeca.Kit != null && pecKitModulo.BuscaDescontoKit(request.Empresa, (int)itemPeca.Kit, null) == 0)
                    fechamentoOsAux.AcrescimoDesconto = "N";
                else
                    fechamentoOsAux.AcrescimoDesconto = itemPeca.AcrescimoDesconto;

                // politicaPreco is overwritten for each part, so after the loop it holds the last
                // part's policy, or 0 when there are no parts. Every new service line copies that
                // value.
                politicaPreco = itemPeca.PoliticaPrecoPeca ?? 0;

                fechamentoOsAux.PoliticaPreco = politicaPreco;
                fechamentoOsAux.ValFranquia = decimal.Zero;

                // Retention fields on part lines start at zero; in this loop only the PIS/COFINS
                // withholding below may set any of them.
                fechamentoOsAux.ValBaseISSQNRetido = 0;
                fechamentoOsAux.ValISSRetido = 0;
                fechamentoOsAux.ValINSSRetido = 0;
                fechamentoOsAux.CodigoTributacao = 0;

                fechamentoOsAux.ValRetencaoPis = decimal.Zero;
                fechamentoOsAux.ValRetencaoCofins = decimal.Zero;

                // When the invoice customer withholds PIS/COFINS, the goods value is recalculated.
                // Here a return keeps its negative sign, unlike the value used above, so the
                // withholding follows the sign.
                if (dados.consultaClienteEmissaoNf.RetemPisCofins == 'S')
                {
                    // Both withholdings take their base percentage from BaseCofins; baseCofinsAux
                    // holds the same value under a second name and is the one the COFINS
                    // calculation checks.
                    decimal? baseCofins = itemPeca.BaseCofins;
                    decimal? baseCofinsAux = itemPeca.BaseCofins;
                    // The revenue's PIS and COFINS rates are the defaults, cast directly from the
                    // revenue record.
                    decimal aliqPisSt = (decimal)dados.infoRevenda.PctPis;

                    // An imported-item rate overrides the revenue's default PIS or COFINS rate
                    // only when it is positive.
                    if ((itemPeca.PctPisImporta ?? 0) > 0)
                    {
                        aliqPisSt = itemPeca.PctPisImporta ?? 0;
                    }

                    decimal aliqCofinsSt = (decimal)dados.infoRevenda.PctCofins;

                    if ((itemPeca.PctCofinsImporta ?? 0) > 0)
                    {
                        aliqCofinsSt = itemPeca.PctCofinsImporta ?? 0;
                    }

                    if(itemPeca.Quantidade > decimal.Zero)
                    {
                        ValorMercadoria = Convert.ToDecimal(((double)itemPeca.Quantidade * (double)itemPeca.ValUnitario).RoundToFENLEMEX(-2)) - (itemPeca.ValDesconto ?? 0);
                    }
                    else
                    {
                        // Example for a return: -2 × 15.505 becomes -31.01, and a discount of 1
                        // gives -32.01, so the withholding computed from it below comes out
                        // negative.
                        ValorMercadoria = Convert.ToDecimal(((double)itemPeca.Quantidade * -1 * (double)itemPeca.ValUnitario).RoundToFENLEMEX(-2)) * -1 - (itemPeca.ValDesconto ?? 0);
                    }

                    var valICMSRetido = decimal.Zero;
                    var tmpValIcmsComoDesconto = decimal.Zero;

                    // ICMS is removed from the PIS/COFINS base only when the transaction excludes
                    // it and both the base and the rate are positive. Otherwise valICMSRetido
                    // stays zero and the full value is used.
                    if (!isentoPisCofinsPecas && calculaPisCofins && baseCofins > decimal.Zero && aliqPisSt > decimal.Zero && excluiPisCofins)
                    {
                        // The ICMS is computed on the goods value plus the part's freight,
                        // insurance, packaging and financial charges, each missing amount counted
                        // as zero, and is then subtracted from the PIS and COFINS base.
                        valICMSRetido = (decimal)FuncoesGerais.CalculaIcmsItem(fechamentoOsAux.Codigo, nroClienteEmissaoNFPecas, transacaoOS, ValorMercadoria + (itemPeca.ValFrete ?? 0) + (itemPeca.ValSeguro ?? 0) + (itemPeca.ValEmbalagem ?? 0) + (itemPeca.ValEncargosFinanceiros ?? 0), "", request.Empresa, request.Revenda, 0);

                        if (excluiFcpPisCofins)
                        {
                            tmpValIcmsComoDesconto = decimal.Zero;
                        }
                    }

                    // PIS withholding needs a positive base and rate for both PIS and COFINS,
                    // while the COFINS withholding below checks only its own base and rate.
                    decimal valRetencaoPis = 0;

                    if (indTot == 1 && !isentoPisCofinsPecas && calculaPisCofins)
                    {
                        if (baseCofins > decimal.Zero && aliqPisSt > decimal.Zero && baseCofinsAux > decimal.Zero && aliqCofinsSt > decimal.Zero)
                        {
                            // Example: value 1000, base 100 %, PIS 1.65 % gives 1000 × 100 =
                            // 100000, / 100 = 1000, × 0.0165 = 16.50.
                            valRetencaoPis = (decimal)(((double)((ValorMercadoria - valICMSRetido - tmpValIcmsComoDesconto) * (baseCofins ?? 0))).RoundToFENLEMEX(-2) / 100 * (double)(aliqPisSt / 100)).RoundToFENLEMEX(-2);
                        }
                    }

                    fechamentoOsAux.ValRetencaoPis = valRetencaoPis;
                    // The combined PIS/COFINS withholding total is reported as
                    // TotalRetencaoPisCofins and subtracted from totGeral near the end.
                    valRetencaoPisCofinsTotal = valRetencaoPisCofinsTotal + valRetencaoPis;

                    decimal valRetencaoCofins = 0;

                    if (indTot == 1 && !isentoPisCofinsPecas && calculaPisCofins)
                    {
                        if (baseCofinsAux > decimal.Zero && aliqCofinsSt > decimal.Zero)
                        {
                            // Example: value 1000, base 100 %, COFINS 7.6 % gives 1000 × 100 =
                            // 100000, / 100 = 1000, × 0.076 = 76.00, which joins the same
                            // withholding total as PIS.
                            valRetencaoCofins = (decimal)(((double)((ValorMercadoria - valICMSRetido - tmpValIcmsComoDesconto) * (baseCofinsAux ?? 0))).RoundToFENLEMEX(-2) / 100 * (double)(aliqCofinsSt / 100)).RoundToFENLEMEX(-2);
                        }
                    }

                    fechamentoOsAux.ValRetencaoCofins = valRetencaoCofins;
                    valRetencaoPisCofinsTotal = valRetencaoPisCofinsTotal + valRetencaoCofins;
                }

                // FCP fields start at zero; the ICMS ST pass fills them when the item has FCP.
                fechamentoOsAux.ValBCFCP = decimal.Zero;
                fechamentoOsAux.AliqICMSCombPobre = decimal.Zero;
                // The recall flag decides whether the ICMS ST pass and the deductible spread skip
                // this line.
                fechamentoOsAux.GarRecallLANRERIA = itemPeca.GarRecallLANRERIA;

                indPeca = false;

                // "S" and "D" mark items that accept a discount. Whether they become negotiable
                // also depends on the per-order-type parameter, and types not listed here are
                // never negotiable.
                if (fechamentoOsAux.AcrescimoDesconto == "S" || fechamentoOsAux.AcrescimoDesconto == "D")
                {
                    if (fechamentoOsAux.TipoServicoOS == "I" && dados.parametro.PermiteNegociarInt == 'S')
                    {
                        indPeca = true;
                    }
                    else if (fechamentoOsAux.TipoServicoOS == "E" && dados.parametro.PermiteNegociarExt == 'S')
                    {
                        indPeca = true;
                    }
                    else if (fechamentoOsAux.TipoServicoOS == "G" && dados.parametro.PermiteNegociarGar == 'S')
                    {
                        indPeca = true;
                    }
                    else if (fechamentoOsAux.TipoServicoOS == "R" && dados.parametro.PermiteNegociarRev == 'S')
                    {
                        indPeca = true;
                    }
                }

                // A user without function 55 cannot negotiate items that are on promotion.
                if (indPeca && !funcoesGerais.PermissaoFuncao(request.Usuario, 55) &&
                    processaFechamentoOsModulo.ItemEmPromocao(request.Empresa, request.Revenda, itemPeca.ItemEstoque))
                           indPeca = false;

                if (indPeca)
                {
                    // The negotiable value is the goods value without IPI, even though the line's
                    // ValTotal includes IPI.
                    totPecasNegociaveis = totPecasNegociaveis + ValorMercadoria;
                }

                // Renault warranty splits the goods by ST or not and by order type. Type 490 goes
                // to the manufacturer, 450 and 480 go to the customer, and any other type is left
                // out of these totals.
                if (request.GarantiaRenault.GetValueOrDefault(false))
                {
                    if (itemPeca.Substituicao == "ST")
                    {
                        if (itemPeca.TipoPedidoRenault == "490")
                        {
                            totDescPecasStFab = totDescPecasStFab + ValorMercadoria;
                        }
                        else if (itemPeca.TipoPedidoRenault == "450" || itemPeca.TipoPedidoRenault == "480")
                        {
                            totDescPecasStCli = totDescPecasStCli + ValorMercadoria;
                        }
                    }
                    else
                    {
                        if (itemPeca.TipoPedidoRenault == "490")
                        {
                            totDescPecasNormalFab = totDescPecasNormalFab + ValorMercadoria;
                        }
                        else if (itemPeca.TipoPedidoRenault == "450" || itemPeca.TipoPedidoRenault == "480")
                        {
                            totDescPecasNormalCli = totDescPecasNormalCli + ValorMercadoria;
                        }
                    }
                }

                if (!ignoraTotalizacao)
                {
                    if (itemPeca.Substituicao == "ST")
                    {
                        totChapaMao026 = totChapaMao026 + ValorMercadoria;
                    }
                    else
                    {
                        totMaoObra026 = totMaoObra026 + ValorMercadoria;
                    }

                    // bem is "S" for every part unless the invoice customer is a public body, in
                    // which case the item's CalculaPisCofinsSTNaomonof flag replaces it.
                    bem = "S";
                    if (dados.consultaPessoaJuridicaClienteEmissaoNf?.EhOrgaoPublico == 'S')
                    {
                        bem = itemPeca.CalculaPisCofinsSTNaomonof;
                    }

                    // A part with no PIS or COFINS base enters the PCC base only through the
                    // single-phase ST route. For public bodies, the item flag decides instead of
                    // the default "S".
                    semBasePisCofins = (itemPeca.BasePis ?? 0) + (itemPeca.BaseCofins ?? 0) == 0;

                    bool somaBasePcc = (!semBasePisCofins && bem == "S")
                        || (dados.infoRevenda.ReterPiscofinsStMonoOp == 'S' && itemPeca.CalculaPisCofinsSTMonoFase == "S");

                    if (dados.consultaPessoaJuridicaClienteEmissaoNf?.CalculaPccPecas == 'S' && somaBasePcc)
                    {
                        // TotAuxPecas and basePccPisCofinsStTg share this condition, but
                        // basePccPisCofinsStTg below also requires the parts not to be exempt from
                        // PIS/COFINS.
                        dados.TotAuxPecas = dados.TotAuxPecas + ValorMercadoria;
                    }

                    // The running totals are rounded to cents after every item, so they can differ
                    // by cents from a sum of unrounded values.
                    dados.totBrutoPecas = (decimal)((double)(dados.totBrutoPecas + ValorMercadoria + ValIPI)).RoundToFENLEMEX(-2);

                    // totalIpi sums the already rounded item IPI without rounding again and is
                    // reported as TotalIPI.
                    totalIpi += ValIPI;
                    dados.totGeral = (decimal)((double)(dados.totGeral + ValorMercadoria + ValIPI)).RoundToFENLEMEX(-2);

                    // totGeralPecas excludes IPI and the additional values and is reported as
                    // TotalPecas.
                    totGeralPecas = (decimal)((double)(totGeralPecas + ValorMercadoria)).RoundToFENLEMEX(-2);

                    totPecasComIpi += ValIPI + ValorMercadoria;

                    if (fechamentoOsAux.AcrescimoDesconto == "S" || fechamentoOsAux.AcrescimoDesconto == "D")
                    {
                        // This total of discount-accepting parts ignores the per-order-type
                        // negotiation parameters and is reported as PermiteDescPecas.
                        totFranquiaPecas += ValorMercadoria;
                    }

                    if (!isentoPisCofinsPecas)
                    {
                        if (dados.consultaPessoaJuridicaClienteEmissaoNf?.CalculaPccPecas == 'S' && somaBasePcc)
                        {
                            dados.basePccPisCofinsStTg = dados.basePccPisCofinsStTg + ValorMercadoria;
                        }
                    }
                }
                // The line is added only after all its fields are set, so the second pass sees
                // complete part lines.
                dados.response.Itens.Add(fechamentoOsAux);
            }

            // The additional values (freight, insurance and so on) are spread over the items
            // before valorAdicional joins the parts total. The spread is based on the gross parts
            // value only.
            FuncoesGerais.RateioDadosAdicionais(request.Empresa, request.Revenda, dados.ordemServico.Contato, request.TipoServicoOS.ToString(), (double)dados.totBrutoPecas, "T", dados.response.Itens);

            // From here totBrutoPecas includes the order-level extras, and it is the parts base
            // for the deductible rates when CalcularFranquiaDesconto is off. Example: 1000 of
            // parts plus 35 gives 1035.
            dados.totBrutoPecas = dados.totBrutoPecas + valorAdicional;

            // nroClienteIcmsRetido is the customer passed to the ICMS ST and ICMS-as-discount
            // calculations.
            int nroClienteIcmsRetido = nroClienteEmissaoNFPecas;

            // For separate warranty invoices, ICMS ST is computed for the customer on the order.
            // The parts invoice customer follows it too, except for brand RENNOTIA with tipoMarca 'C'.
            if (request.TipoServicoOS == 'G'
                && dados.parametro.NfGarantiaSeparada == 'S')
            {
                int? nroClienteOs = ofiOrdemServicoModulo.RetornaClienteOs(request.Empresa, request.Revenda, request.NroOS);
                // A null order customer becomes 0 for those calculations.
                nroClienteIcmsRetido = nroClienteOs ?? 0;

                if (nroClienteOs != null
                    && !(marca == "RENNOTIA" && tipoMarca == 'C'))
                {
                    // Reassigning nroClienteEmissaoNFPecas here changes the customer for every
                    // later tax lookup (tax code mapping, IR rates, ISS retained, ICMS rate), but
                    // not for the parts already priced above.
                    nroClienteEmissaoNFPecas = nroClienteIcmsRetido;
                }

                char? consumidorFinalAux = ofiOrdemServicoModulo.RetornaConsumidorFinal(request.Empresa, request.Revenda, request.NroOS);

                // Any stored final-consumer flag on the order aborts the closing here with error
                // 2631.
                if (consumidorFinalAux != null)
                {
                    throw new BeltaroParametrosRequestInvalidos("[Erro 2631] Ocorreu um erro na atualização do indicador de presença desta O.S.! Verifique se o Indicador de presença está correto, clicando no botão < Inf. Adicionais>!");
                }
            }

            decimal icmsComoDescontoBase = 0;
            decimal aliqIcmsComoDescMaximo = 0;
            dados.totIcmsRetido = decimal.Zero;
            decimal totBaseIcmsRetido = 0;
            decimal totBaseIssRetido = 0;
            decimal totBcFcpSt = decimal.Zero;
            decimal totFcpSt = decimal.Zero;
            decimal vlrTotalFcpPobreza = decimal.Zero;
            decimal valorTotalICMSRetido = 0;
            decimal valDescIrrfTotal = 0;
            bool garRecallAtivo = false;
            decimal aliqIssRetidoAux = 0;
            bool ajustaIssqnRetidoAux = true;
            decimal totServicosNegociaveis = 0;
            decimal valIcmsComoDescontoItem = 0;

            // At this point the list holds only part lines. Services are appended afterwards, so
            // this pass never touches them.
            foreach (var itemTerceiro in dados.response.Itens)
            {
                // Items under recall warranty ("S") are skipped when the parameter enables recall
                // handling. They get no ICMS ST, IRRF or ICMS-as-discount in this pass.
                if (dados.parametro.UtilizaGarRecall != 'S' || garRecallAtivo || itemTerceiro.GarRecallLANRERIA != "S")
                {
                    // The stock record supplies the item's sales and bonus tax codes; when it is
                    // missing the code starts at 0 before the mapping below.
                    var pecaEmPromocao = pecItemEstoqueModulo.GetPecItemEstoque(request.Empresa, itemTerceiro.Codigo);
                    int tributacaoItem = 0;
                    if (pecaEmPromocao != null)
                    {
                        if (itemTerceiro.IndTot == 1)
                        {
                            tributacaoItem = pecaEmPromocao.CodigoTributacaoS;
                        }
                        else
                        {
                            tributacaoItem = pecaEmPromocao.CodigoTributacaoBonif;
                        }
                    }

                    // The item's sales or bonus tax code is mapped through the transaction and
                    // customer. When more than one taxation is enabled, a code recorded for this
                    // specific order line takes precedence.
                    tributacaoItem = FuncoesGerais.RetornaCodTributacao(request.Empresa, request.Revenda, transacaoOS, tributacaoItem, nroClienteEmissaoNFPecas);

                    if (pecParametroDMSModulo.UsaMaisDeUmaTributacao(request.Empresa, request.Revenda))
                    {
                        var tributacaoBitrib = funcoesGerais.RetornaCodTributBitribOS(
                            request.Empresa, request.Revenda, itemTerceiro.Codigo,
                            itemTerceiro.NroOS, itemTerceiro.NroSolicitacao,
                            itemTerceiro.Lancamento, itemTerceiro.Contato);

                        if (!string.IsNullOrEmpty(tributacaoBitrib))
                        {
                            tributacaoItem = tributacaoBitrib.ToInt();
                        }
                    }

                    // nroClienteIcmsRetido can differ from the invoice customer for separate
                    // warranty invoices, so ST uses the order customer there. The IndTot flag is
                    // passed so that bonus lines are taxed as such.
                    var retornoVlrIcmsRetido = FuncoesGerais.CalculaIcmsRetido(request.Empresa, request.Revenda, uf, itemTerceiro.Codigo, dados.ordemServico.Contato,
                        (double)itemTerceiro.Qtde, (double)itemTerceiro.ValDesconto, (double)itemTerceiro.ValUnitario,
                        (double)(itemTerceiro.ValFrete ?? 0), (double)(itemTerceiro.ValSeguro ?? 0), (double)(itemTerceiro.ValEmbalagem ?? 0),
                        (double)(itemTerceiro.ValEncargosFinanceiros ?? 0), (double)(itemTerceiro.ValIPI ?? 0), transacaoOS, nroClienteIcmsRetido,
                        dados.consultaClienteEmissaoNf.SomaIpiBaseIcmsCalcSt.ToString(), codIndPresenca ?? 0, tributacaoItem, itemTerceiro.IndTot);

                    // The ST results overwrite the line's fields each time this pass runs, and the
                    // deductible pass later reads them back to swap the old values for new ones in
                    // the totals.
                    itemTerceiro.ValICMSRetido = (decimal)retornoVlrIcmsRetido.ValorIcmsRetido;
                    itemTerceiro.BaseICMSRetido = (decimal)retornoVlrIcmsRetido.BaseIcmsRetido;
                    itemTerceiro.SomaICMSRetido = retornoVlrIcmsRetido.SomaIcmsRetido.ToString();
                    itemTerceiro.CalcICMSRetidoSemSomarNF = retornoVlrIcmsRetido.CalcIcmsRetidoSemSomarNf.ToString();

                    if (retornoVlrIcmsRetido.ValFcp > 0)
                    {
                        // The plain FCP base is filled with the ICMS ST base rather than a
                        // separate FCP base. With no FCP, all three plain FCP fields are cleared.
                        itemTerceiro.ValBCFCP = (decimal)retornoVlrIcmsRetido.BaseIcmsRetido;
                        itemTerceiro.AliqICMSCombPobre = (decimal)retornoVlrIcmsRetido.PctFcp;
                        itemTerceiro.ValICMSCombPobreza = (decimal)retornoVlrIcmsRetido.ValFcp;
                    }
                    else
                    {
                        itemTerceiro.ValBCFCP = 0;
                        itemTerceiro.AliqICMSCombPobre = 0;
                        itemTerceiro.ValICMSCombPobreza = 0;
                    }

                    if (retornoVlrIcmsRetido.VlrFcpSt > 0)
                    {
                        itemTerceiro.ValBCFCPST = (decimal)retornoVlrIcmsRetido.BaseFcpSt;
                        itemTerceiro.AliqFCPST = (decimal)retornoVlrIcmsRetido.AliqFcpSt;
                        itemTerceiro.ValFCPST = (decimal)retornoVlrIcmsRetido.VlrFcpSt;
                    }
                    else
                    {
                        itemTerceiro.ValBCFCPST = decimal.Zero;
                        itemTerceiro.AliqFCPST = decimal.Zero;
                        itemTerceiro.ValFCPST = decimal.Zero;
                    }

                    // Only ST marked to be added to the invoice increases totGeral. ST that is
                    // computed but not added is summed separately and never changes the total.
                    if (retornoVlrIcmsRetido.SomaIcmsRetido == 'S')
                    {
                        // Example: ST 12.34 and FCP ST 1.00 raise totGeral by 13.34, while
                        // totIcmsRetido grows by 12.34 only.
                        dados.totGeral = dados.totGeral + (decimal)(retornoVlrIcmsRetido.ValorIcmsRetido + retornoVlrIcmsRetido.VlrFcpSt);
                        dados.totIcmsRetido = dados.totIcmsRetido + (decimal)retornoVlrIcmsRetido.ValorIcmsRetido;
                        totBaseIcmsRetido = totBaseIcmsRetido + (decimal)retornoVlrIcmsRetido.BaseIcmsRetido;
                        totBcFcpSt = totBcFcpSt + (decimal)retornoVlrIcmsRetido.BaseFcpSt;
                        totFcpSt = totFcpSt + (decimal)retornoVlrIcmsRetido.VlrFcpSt;
                        // vlrTotalFcpPobreza collects FCP ST, not the plain FCP. It is later
                        // subtracted when normTot is built for the deductible spread.
                        vlrTotalFcpPobreza = vlrTotalFcpPobreza + (decimal)retornoVlrIcmsRetido.VlrFcpSt;
                    }
                    else if (retornoVlrIcmsRetido.CalcIcmsRetidoSemSomarNf == 'S')
                    {
                        // ST that is computed but not added to the invoice is kept apart in
                        // valorTotalICMSRetido.
                        valorTotalICMSRetido = valorTotalICMSRetido + (decimal)retornoVlrIcmsRetido.ValorIcmsRetido;
                    }

                    var ValorMercadoriaICMSRetido = decimal.Zero;

                    if (itemTerceiro.Qtde > decimal.Zero)
                    {
                        // The goods value is rebuilt from the line's quantity, price and discount
                        // without the IndTot filter of the parts loop, so bonus lines get a value
                        // here too, and for returns the product is taken as positive.
                        ValorMercadoriaICMSRetido = (decimal)((double)(itemTerceiro.Qtde * itemTerceiro.ValUnitario)).RoundToFENLEMEX(-2) - itemTerceiro.ValDesconto;
                    }
                    else
                    {
                        ValorMercadoriaICMSRetido = (decimal)((double)itemTerceiro.Qtde * -1 * (double)itemTerceiro.ValUnitario).RoundToFENLEMEX(-2) - itemTerceiro.ValDesconto;
                    }

                    // IRRF starts at zero for each line, so a customer without IR withholding
                    // leaves none on any part.
                    itemTerceiro.ValDescontoIRRF = decimal.Zero;

                    if (dados.consultaClienteEmissaoNf.ReterIr == 'S')
                    {
                        // The category record decides the product type for the IR rate lookup.
                        var codTributacao = pecItemEstoqueModulo.RetornaIdentificacaoTipoCategoria(request.Empresa, itemTerceiro.Codigo);

                        char identificacaoTipoProduto = 'P';

                        // TipoCategoria wins over Identificacao. With no record, the item counts
                        // as a product ('P') for the IR rate lookup.
                        if (codTributacao != null)
                        {
                            identificacaoTipoProduto = codTributacao.TipoCategoria ?? codTributacao.Identificacao;
                        }

                        // For public-body customers with the revenue flag set, IRRF uses goods
                        // value plus item ST. Otherwise only billed lines (IndTot 1) are charged,
                        // on valorAdicional instead of the item value.
                        if (dados.infoRevenda.BasePccTprodIcmsst == 'S'
                            && dados.consultaPessoaJuridicaClienteEmissaoNf?.EhOrgaoPublico == 'S')
                        {
                            // Example: goods 100 plus ST 10 at an IR rate of 1.5 % give 1.65.
                            itemTerceiro.ValDescontoIRRF = (decimal)((double)((ValorMercadoriaICMSRetido + (itemTerceiro.ValICMSRetido ?? 0)) * (FuncoesGerais.BuscaAliquotaIR(request.Empresa, request.Revenda, nroClienteEmissaoNFPecas, identificacaoTipoProduto) / 100))).RoundToFENLEMEX(-2);
                        }
                        else if (itemTerceiro.IndTot == 1)
                        {
                            // Example: valorAdicional 40 at 1.5 % gives 0.60, charged on each
                            // billed line.
                            itemTerceiro.ValDescontoIRRF = (decimal)((double)(valorAdicional * (FuncoesGerais.BuscaAliquotaIR(request.Empresa, request.Revenda, nroClienteEmissaoNFPecas, identificacaoTipoProduto) / 100))).RoundToFENLEMEX(-2);
                        }

                        if (!ignoraTotalizacao)
                        {
                            valDescIrrfTotal += itemTerceiro.ValDescontoIRRF.Value;
                        }
                    }

                    if (dados.consultaClienteEmissaoNf.IcmsComoDesconto == 'S'
                        && itemTerceiro.IndTot == 1)
                    {
                        // The ICMS used as discount is computed with the ST customer on the goods
                        // value plus the line's spread extras, and only for billed lines.
                        valIcmsComoDescontoItem = (decimal)FuncoesGerais.CalculaIcmsItem(itemTerceiro.Codigo, nroClienteIcmsRetido,
                            transacaoOS, ValorMercadoriaICMSRetido + (itemTerceiro.ValFrete ?? 0) +
                            (itemTerceiro.ValSeguro ?? 0) + (itemTerceiro.ValEmbalagem ?? 0) +
                            (itemTerceiro.ValEncargosFinanceiros ?? 0), "", request.Empresa, request.Revenda, 0);

                        // In mode 'T' this value marks the item as qualifying; the redistribution
                        // below overwrites it with the item's share of the recomputed total.
                        itemTerceiro.ValICMSComoDesconto = valIcmsComoDescontoItem;

                        if (valIcmsComoDescontoItem > decimal.Zero)
                        {
                            if (consultaParametrosFechamentoOs.ComoCalcularIcmsComoDesc.GetValueOrDefault('I') == 'T'
                                && consultaParametrosFechamentoOs.IcmsdesoneradoNovaformula.GetValueOrDefault('N') == 'N')
                            {
                                // The base collects goods values, without the extras, of the items
                                // whose ICMS is positive.
                                icmsComoDescontoBase += ValorMercadoriaICMSRetido;

                                // The rate is fetched only while the running total is still zero.
                                // It comes from the first qualifying item, and later items reuse
                                // it.
                                if (FENLEMEXUtils.CompareValue(valIcmsComoDescontoTotal, decimal.Zero, 0.001) == 0)
                                {
                                    aliqIcmsComoDescMaximo = RetornaAliqICMS(request.Empresa, request.Revenda, nroClienteEmissaoNFPecas, transacaoOS, codIndPresenca ?? 0, enderecoEmissaoNf, itemTerceiro.CodItem.ToInt(), itemTerceiro.NroOS, itemTerceiro.NroSolicitacao, itemTerceiro.NroLancamentoOS ?? 0, itemTerceiro.Contato, itemTerceiro.IndTot);
                                }
                            }
                        }

                        // Every qualifying item adds its own ICMS to the total in either mode;
                        // mode 'T' replaces the total afterwards when a base exists.
                        valIcmsComoDescontoTotal += valIcmsComoDescontoItem;
                    }
                }
            }

            decimal auxMaiorTotal = 0;
            decimal auxCodigoMaiorTotal = 0;
            decimal auxSomaIcmsComoDesconto = 0;
            decimal auxDiferencaIcmsComoDesconto = 0;

            // In mode 'T' the ICMS-as-discount total is recomputed as base × the highest rate. The
            // total is then redistributed to the items, and the leftover goes to the largest item
            // so the sum matches.
            if (icmsComoDescontoBase > decimal.Zero)
            {
                if (consultaParametrosFechamentoOs.ComoCalcularIcmsComoDesc.GetValueOrDefault('I') == 'T')
                {
                    decimal auxTotalAux = 0;
                    // Example: base 1000 at a stored rate of 12 % gives 120.00, which replaces the
                    // per-item sum.
                    valIcmsComoDescontoTotal = (decimal)((double)(icmsComoDescontoBase * (aliqIcmsComoDescMaximo / 100))).RoundToFENLEMEX(-2);

                    foreach (var itemTerceiro in dados.response.Itens)
                    {
                        if ((itemTerceiro.ValICMSComoDesconto ?? 0) > decimal.Zero)
                        {
                            if (itemTerceiro.Qtde > decimal.Zero)
                            {
                                auxTotalAux = (decimal)((double)(itemTerceiro.Qtde * itemTerceiro.ValUnitario - itemTerceiro.ValDesconto)).RoundToFENLEMEX(-2);
                            }
                            else
                            {
                                auxTotalAux = (decimal)((double)(itemTerceiro.Qtde * -1) * (double)itemTerceiro.ValUnitario).RoundToFENLEMEX(-2) * -1 - itemTerceiro.ValDesconto;
                            }

                            if (auxTotalAux > auxMaiorTotal)
                            {
                                auxMaiorTotal = auxTotalAux;
                                // The largest item is remembered by Codigo, not by Lancamento, so
                                // the remainder goes to the first line carrying that code.
                                auxCodigoMaiorTotal = itemTerceiro.Codigo;
                            }

                            // Example: an item of 400 within a base of 1000 and a total of 120.00
                            // receives 400 / 1000 × 120 = 48.00.
                            valIcmsComoDescontoItem = (decimal)((double)(auxTotalAux / icmsComoDescontoBase * valIcmsComoDescontoTotal)).RoundToFENLEMEX(-2);

                            itemTerceiro.ValICMSComoDesconto = valIcmsComoDescontoItem;

                            auxSomaIcmsComoDesconto += valIcmsComoDescontoItem;
                        }
                    }

                    // Example: shares of 48.00, 36.00 and 35.99 against 120.00 leave 0.01 for the
                    // largest item.
                    auxDiferencaIcmsComoDesconto = valIcmsComoDescontoTotal - auxSomaIcmsComoDesconto;

                    // The remainder is only added when positive. A negative difference is left
                    // unassigned and the items keep their rounded values.
                    if (FENLEMEXUtils.CompareValue(auxDiferencaIcmsComoDesconto, decimal.Zero, 0.001) != 0)
                    {
                        foreach (var itemTerceiro in dados.response.Itens)
                        {
                            if (itemTerceiro.Codigo == auxCodigoMaiorTotal && auxDiferencaIcmsComoDesconto > decimal.Zero)
                            {
                                itemTerceiro.ValICMSComoDesconto = itemTerceiro.ValICMSComoDesconto + auxDiferencaIcmsComoDesconto;
                                break;
                            }
                        }
                    }
                }
            }

            // The services IR rate is fetched once, with category 'S' and the parts invoice
            // customer, which may have been reassigned for a separate warranty invoice.
            decimal aliqIrServicos = FuncoesGerais.BuscaAliquotaIR(request.Empresa, request.Revenda, nroClienteEmissaoNFPecas, 'S');
            // Services come from their own query and are appended after the parts; none of them
            // passes through the ICMS ST pass above.
            var servicos = ofiServicoOSModulo.ObterServicosFechamentoOs(request.Empresa, request.Revenda, request.NroOS, request.TipoServicoOS);
            decimal totDescontoServicos = 0;
            dados.totBaseInssRetido = 0;
            dados.totInssRetido = 0;
            dados.tributaPccServico = 'N';
            dados.reterInssServico = "";
            dados.pctBaseInssFm = 0;
            dados.baseInssAux = 0;
            dados.baseInss = 0;
            dados.baseInssfm = 0;
            decimal valDescontoIss = 0;
            decimal totIssRetido = 0;
            decimal totBaseServicoIss = 0;
            decimal baseIssRetido = 0;
            decimal percBaseIss = 0;
            decimal totServicosBruto = 0;
            decimal totServicos = 0;
            decimal totServicosPermiteDesc = 0;
            dados.totAuxServicos = 0;
            // isentarInss is taken from the parts invoice customer before the switch below. The
            // deductible ISS calculation and the ISS recomputation after the deductible spread use
            // it, while the services loop reads IsentarInss from the switched record.
            char? isentarInss = dados.consultaClienteEmissaoNf.IsentarInss;

            if (nroClienteEmissaoNFServicos > 0)
            {
                // From here dados.consultaClienteEmissaoNf is the services invoice customer when
                // one exists, so ReterIr, IsentarInss, ReterInss, SomaIpiBaseIcmsCalcSt and the
                // IRRF minimum are read from that customer.
                dados.consultaClienteEmissaoNf = new MelveLin.Faturamento.Modulo.FatClienteModulo().ConsultaClienteFechamentoOs(request.Empresa, request.Revenda, nroClienteEmissaoNFServicos);
            }

            // reterInss turns 'S' as soon as one service withholds INSS and never goes back; it
            // gates the INSS pass after the deductible spread.
            char reterInss = 'N';

            foreach (var servicoOs in servicos)
            {
                decimal valorServico = 0;
                string mensagemAlerta = dados.response.MensagemAlerta;
                // TributaPccServico may append an alert message and update the insurance flag
                // through ref. The message is read back after each service.
                dados.tributaPccServico = TributaPccServico(servicoOs.Empresa, servicoOs.Revenda, servicoOs.TipoServico, servicoOs.Contato, servicoOs.NroOS, nroClienteEmissaoNFPecas, ref mensagemAlerta, ref valSeguroOrdemProducao, servicoOs.Servico).ToChar();
                dados.response.MensagemAlerta = mensagemAlerta;
                // reterInssServico is overwritten for each service before that service's INSS
                // calculation runs.
                dados.reterInssServico = servicoOs.ReterInss;

                if (servicoOs.ReterInss == "S" || calculaPisCofins && dados.consultaClienteEmissaoNf.Fisjur == 'J' && servicoOs.ReterInss == "S")
                {
                    reterInss = 'S';
                }

                // A repeated service at the same unit price, within 0.009, is merged into the
                // existing line. The quantity and discount are summed, and the service values are
                // recalculated for the merged line.
                FechamentoOSItem itemExistente = dados.response.Itens.FirstOrDefault(x => x.Tipo == "S" && x.Codigo == servicoOs.Servico);
                FechamentoOSItem itemServico = null;

                // Matching uses the first service line with the same code; a service whose unit
                // price differs by more than the tolerance creates another line with the same
                // code.
                if (itemExistente != null && FENLEMEXUtils.CompareValue(servicoOs.ValServico, itemExistente.ValUnitario, 0.009) == 0)
                {
                    itemExistente.Qtde += servicoOs.Quantidade;
                    itemExistente.ValDesconto = itemExistente.ValDesconto + (servicoOs.ValDesconto ?? 0);

                    if (FENLEMEXMarcas.VerificaMarca(marca, "GM") && (request.TipoServicoOS == 'G' || request.TipoServicoOS == 'R'))
                    {
                        itemExistente.ValTotal = itemExistente.ValTotal + (Convert.ToDecimal((double)servicoOs.Quantidade * (double)servicoOs.ValServico) - (servicoOs.ValDesconto ?? 0));
                    }
                    else
                    {
                        itemExistente.ValTotal = itemExistente.ValTotal + (Convert.ToDecimal(((double)servicoOs.Quantidade * (double)servicoOs.ValServico).RoundToFENLEMEX(-2)) - (servicoOs.ValDesconto ?? 0));
                    }

                    if (!ignoraTotalizacao)
                    {
                        totDescontoServicos = totDescontoServicos + (servicoOs.ValDesconto ?? 0);
                    }

                    dados.baseInssAux = 0;

                    // On a merged line valorServico and the INSS base cover only the incoming
                    // service's quantity, price and discount, not the merged totals.
                    if (marca == "GM" && (servicoOs.TipoServicoOS == "G" || servicoOs.TipoServicoOS == "R"))
                    {
                        valorServico = (decimal)((double)(servicoOs.Quantidade * servicoOs.ValServico)).TruncaValor(2) - (servicoOs.ValDesconto ?? 0);
                        dados.baseInssAux = (decimal)((double)(servicoOs.Quantidade * servicoOs.ValServico)).TruncaValor(2);
                    }
                    else
                    {
                        valorServico = (decimal)((double)(servicoOs.Quantidade * servicoOs.ValServico)).RoundToFENLEMEX(-2) - (servicoOs.ValDesconto ?? 0);
                        dados.baseInssAux = (decimal)((double)(servicoOs.Quantidade * servicoOs.ValServico)).RoundToFENLEMEX(-2);
                    }

                    if (!ignoraTotalizacao)
                    {
                        dados.totBaseInssRetido = dados.totBaseInssRetido - (itemExistente.ValBaseISSQNRetido ?? 0);
                    }

                    itemExistente.ValTotal = valorServico;
                    itemExistente.ValBaseISSQNRetido = 0;
                    itemExistente.ValISSRetido = 0;

                    if (!ignoraTotalizacao)
                    {
                        dados.totInssRetido = dados.totInssRetido + (itemExistente.ValISSRetido ?? 0);
                        dados.totBaseInssRetido = dados.totBaseInssRetido + (itemExistente.ValBaseISSQNRetido ?? 0);

                        // CalculaInssRetidoItem receives the line and the shared state by ref,
                        // after dados.baseInssAux has been set for this service.
                        CalculaInssRetidoItem(ref itemExistente, ref dados);

                        itemExistente.ValDescontoIRRF = 0;

                        if (dados.consultaClienteEmissaoNf.ReterIr == 'S' && itemExistente.IndTot == 1)
                        {
                            // Example: a service value of 200 at 1.5 % adds 3.00 of IRRF to this
                            // line and to the running total.
                            itemExistente.ValDescontoIRRF = (decimal)((double)(valorServico * (aliqIrServicos / 100))).RoundToFENLEMEX(-2);
                            valDescIrrfTotal = valDescIrrfTotal + (itemExistente.ValDescontoIRRF ?? 0);
                        }
                    }

                    itemServico = itemExistente;
                }
                else
                {
                    // A new line continues the numbering after the parts, for example 6 when there
                    // were five parts.
                    itemAuxiliar++;
                    FechamentoOSItem itemNovo = new()
                    {
                        Lancamento = itemAuxiliar,
                        Tipo = "S",
                        Codigo = servicoOs.Servico,
                        TipoServicoOS = servicoOs.TipoServicoOS,
                        TipoServico = servicoOs.TipoServico
                    };

                    // The printed code depends on the setup. With PAF-ECF in homologation the PAF
                    // code is used. GM also adds engineering detail and an extra code.
                    if (gerRevendaModulo.Homologacao(request.Empresa, request.Revenda) && gerRevendaModulo.UsaPAFECF(request.Empresa, request.Revenda))
                    {
                        itemNovo.CodItem = servicoOs.MaodeobraPaf;
                    }
                    else if (FENLEMEXMarcas.VerificaMarca(marca, "GM"))
                    {
                        // For the brand checked here the code joins model, labor, engineering
                        // detail and extra code with single spaces; a null part becomes an empty
                        // slot between spaces.
                        itemNovo.CodItem = servicoOs.ModeloServico + " " + servicoOs.Maodeobra + " " + servicoOs.DetalhamentoEngenharia + " " + servicoOs.AdicionalServico;
                    }
                    else
                    {
                        itemNovo.CodItem = servicoOs.ModeloServico + " " + servicoOs.Maodeobra;
                    }

                    itemNovo.DesItem = servicoOs.Descricao;
                    itemNovo.Qtde = servicoOs.Quantidade;
                    itemNovo.ValUnitario = servicoOs.ValServico;
                    itemNovo.PerDesconto = servicoOs.PerDesconto ?? decimal.Zero;
                    itemNovo.ValDesconto = servicoOs.ValDesconto ?? decimal.Zero;

                    if (!ignoraTotalizacao)
                    {
                        totDescontoServicos = totDescontoServicos + (servicoOs.ValDesconto ?? 0);
                    }

                    dados.baseInssAux = 0;

                    if (marca == "GM" && (servicoOs.TipoServicoOS == "G" || servicoOs.TipoServicoOS == "R"))
                    {
                        // Example: 2 × 10.3349 = 20.6698 truncates to 20.66 here, while the
                        // rounding branch gives 20.67.
                        valorServico = (decimal)((double)(servicoOs.Quantidade * servicoOs.ValServico)).TruncaValor(2) - (servicoOs.ValDesconto ?? 0);

                        if (!ignoraTotalizacao)
                        {
                            dados.baseInssAux = (decimal)((double)(servicoOs.Quantidade * servicoOs.ValServico)).TruncaValor(2);
                        }
                    }
                    else
                    {
                        valorServico = (decimal)((double)(servicoOs.Quantidade * servicoOs.ValServico)).RoundToFENLEMEX(-2) - (servicoOs.ValDesconto ?? 0);

                        if (!ignoraTotalizacao)
                        {
                            dados.baseInssAux = (decimal)((double)(servicoOs.Quantidade * servicoOs.ValServico)).RoundToFENLEMEX(-2);
                        }
                    }

                    // ValTotal is the service value net of its discount; the deductible spread
                    // later multiplies it by the services rate.
                    itemNovo.ValTotal = valorServico;

                    if (servicoOs.Kit != null && pecKitModulo.BuscaDescontoKit(request.Empresa, (int)servicoOs.Kit, null) == 0)
                        itemNovo.AcrescimoDesconto = "N";
                    else
                        itemNovo.AcrescimoDesconto = servicoOs.AcrescimoDesconto;

                    itemNovo.AliquotaIPI = decimal.Zero;
                    itemNovo.ValIPI = decimal.Zero;
                    itemNovo.PoliticaPreco = politicaPreco;
                    itemNovo.ValFranquia = decimal.Zero;
                    itemNovo.CodigoTributacao = servicoOs.CodigoTributacao;
                    itemNovo.ValBaseISSQNRetido = 0;
                    itemNovo.ValISSRetido = 0;

                    if (!ignoraTotalizacao)
                    {
                        // ISS retained is computed only when the customer is exempt from INSS or
                        // the request asks for it. With a conditional discount, the discount is
                        // not passed to the ISS calculation.
                        if (dados.consultaClienteEmissaoNf.IsentarInss == 'S' || request.CalculaIssqnRetidoFm == 'S')
                        {
                            if ((request.DescontoCondicional ?? 0) == 0)
                            {
                                // Without a conditional discount the service's own discount is
                                // passed to the ISS calculation.
                                valDescontoIss = servicoOs.ValDesconto ?? 0;
                            }
                            else
                            {
                                valDescontoIss = 0;
                            }

                            // Only services marked as ISS-taxed call CalculaIssRetido; the others
                            // keep ValISSRetido 0 and add nothing to totBaseServicoIss.
                            if (TributaisSqnServico(servicoOs.Empresa, servicoOs.Revenda, servicoOs.TipoServico, servicoOs.Servico))
                            {
                                // The parts invoice customer is passed as ClienteNf and
                                // ClienteNfSer is 0 for every service.
                                CalculaIssRetidoResult retornoIss = processaFechamentoOsModulo.CalculaIssRetido(new CalculaIssRetidoRequest
                                {
                                    Empresa = request.Empresa,
                                    Revenda = request.Revenda,
                                    VlrServico = valorServico,
                                    VlrDesconto = valDescontoIss,
                                    CodTributacao = servicoOs.CodigoTributacao,
                                    ClienteNf = nroClienteEmissaoNFPecas,
                                    ClienteNfSer = 0,
                                    IndicadorPresenca = codIndPresenca ?? 0,
                                    TransacaoNf = transacaoOS,
                                    PctIssqnfm = request.PctIssqnfm,
                                    AjustaIssqnRetAux = ajustaIssqnRetidoAux,
                                    AliqIssqnRetAux = aliqIssRetidoAux
                                });

                                // The adjust flag and rate returned by CalculaIssRetido are fed
                                // into the next call. Each service therefore sees the state left
                                // by the previous one, and the order of services matters.
                                ajustaIssqnRetidoAux = retornoIss.AjustaIssqnRetAux;
                                aliqIssRetidoAux = retornoIss.AliqIssqnRetAux;

                                baseIssRetido = retornoIss.BaseIssRetido;
                                percBaseIss = retornoIss.PercBaseIss;
                                itemNovo.ValISSRetido = retornoIss.Result;

                                // totBaseServicoIss sums the service values sent to
                                // CalculaIssRetido and is the base AjustarValorIssRetido uses when
                                // it re-derives the total.
                                totBaseServicoIss += valorServico;
                            }

                            // The ISS base is stored on the line only when some ISS was retained.
                            if (itemNovo.ValISSRetido != decimal.Zero)
                            {
                                itemNovo.ValBaseISSQNRetido = baseIssRetido;
                            }
                            else
                            {
                                itemNovo.ValBaseISSQNRetido = 0;
                            }
                        }

                        // These totals include every new service line, even those outside the ISS
                        // condition, where both values are 0.
                        totIssRetido = totIssRetido + (itemNovo.ValISSRetido ?? 0);
                        totBaseIssRetido = totBaseIssRetido + (itemNovo.ValBaseISSQNRetido ?? 0);

                        CalculaInssRetidoItem(ref itemNovo, ref dados);

                        itemNovo.ValDescontoIRRF = 0;

                        if (dados.consultaClienteEmissaoNf.ReterIr == 'S'
                            && TributaIrServico(servicoOs.Empresa, servicoOs.Revenda, servicoOs.TipoServico, servicoOs.Servico))
                        {
                            // New lines need TributaIrServico for IRRF, while merged lines above
                            // only check IndTot.
                            itemNovo.ValDescontoIRRF = (decimal)((double)(valorServico * (aliqIrServicos / 100))).RoundToFENLEMEX(-2);
                        }

                        valDescIrrfTotal = valDescIrrfTotal + (itemNovo.ValDescontoIRRF ?? 0);
                    }

                    itemServico = itemNovo;
                    dados.response.Itens.Add(itemNovo);
                }

                // Service lines never carry ICMS-as-discount or PIS/COFINS withholding, whether
                // new or merged.
                itemServico.ValICMSComoDesconto = decimal.Zero;
                itemServico.ValRetencaoPis = decimal.Zero;
                itemServico.ValRetencaoCofins = decimal.Zero;
                itemServico.GarRecallLANRERIA = servicoOs.GarRecallLANRERIA;

                indPeca = false;

                // The negotiation rule for services mirrors the parts rule, without the promotion
                // check.
                if (itemServico.AcrescimoDesconto == "S" || itemServico.AcrescimoDesconto == "D")
                {
                    if (itemServico.TipoServicoOS == "I" && dados.parametro.PermiteNegociarInt == 'S')
                    {
                        indPeca = true;
                    }
                    else if (itemServico.TipoServicoOS == "E" && dados.parametro.PermiteNegociarExt == 'S')
                    {
                        indPeca = true;
                    }
                    else if (itemServico.TipoServicoOS == "G" && dados.parametro.PermiteNegociarGar == 'S')
                    {
                        indPeca = true;
                    }
                    else if (itemServico.TipoServicoOS == "R" && dados.parametro.PermiteNegociarRev == 'S')
                    {
                        indPeca = true;
                    }
                }

                if (!ignoraTotalizacao)
                {
                    if (indPeca)
                    {
                        // The negotiable services value feeds normTot and the services rate when
                        // CalcularFranquiaDesconto is on.
                        totServicosNegociaveis += valorServico;
                    }

                    // Services flagged Corretivo "S" stay out of both PCC bases.
                    if (dados.tributaPccServico == 'S' && servicoOs.Corretivo != "S")
                    {
                        dados.totAuxServicos = dados.totAuxServicos + valorServico;
                    }

                    // totServicosBruto is the services base for the deductible rates when
                    // CalcularFranquiaDesconto is off.
                    totServicosBruto += valorServico;

                    // Internal-order services add to the invoice total only when the production
                    // order prints services on the invoice.
                    if (servicoOs.TipoServicoOS == "I" && fechaOsOrdemProducaoModel.ImprimeServicoNF)
                    {
                        dados.totGeral = dados.totGeral + valorServico;
                    }

                    if (servicoOs.TipoServicoOS != "I")
                    {
                        dados.totGeral = dados.totGeral + valorServico;
                    }

                    if (dados.infoRevenda.PccRegimeCaixa != 'S' && calculaPisCofins && dados.tributaPccServico == 'S' && servicoOs.Corretivo != "S")
                    {
                        dados.basePccPisCofinsStTg = dados.basePccPisCofinsStTg + valorServico;
                    }

                    totServicos += valorServico;

                    if (itemServico.AcrescimoDesconto == "S" || itemServico.AcrescimoDesconto == "D")
                    {
                        // The discount-accepting services total is reported as
                        // PermiteDescServicos.
                        totServicosPermiteDesc += valorServico;
                    }
                }
            }

            // For a deductible order, the invoice total is just the deductible plus the additional
            // values. ISS is computed once on the deductible, using the services amount when the
            // description is free.
            if (request.TipoServicoOS == 'F')
            {
                if (isentarInss == 'S' || request.CalculaIssqnRetidoFm == 'S')
                {
                    // The deductible is taxed with the revenue's TributaFranquia code, 0 when
                    // unset.
                    int tributaFranquia = dados.infoRevenda.TributaFranquia ?? 0;
                    baseIssRetido = 0;

                    // A conditional discount again keeps the discount out of the ISS call;
                    // otherwise the deductible's own discount is passed.
                    if ((request.DescontoCondicional ?? 0) != 0)
                    {
                        valDescontoIss = decimal.Zero;
                    }
                    else
                    {
                        valDescontoIss = request.ValorDescontoFranquia ?? 0;
                    }

                    CalculaIssRetidoResult retornoIssFranquia;

                    if (dados.parametro.FranquiaDescrLivre == 'S')
                    {
                        retornoIssFranquia = processaFechamentoOsModulo.CalculaIssRetido(new CalculaIssRetidoRequest
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            VlrServico = dados.ordemServico.ValFranquiaServicos ?? 0,
                            VlrDesconto = valDescontoIss,
                            CodTributacao = tributaFranquia,
                            ClienteNf = nroClienteEmissaoNFPecas,
                            ClienteNfSer = 0,
                            IndicadorPresenca = codIndPresenca ?? 0,
                            TransacaoNf = transacaoOS,
                            PctIssqnfm = request.PctIssqnfm,
                            AjustaIssqnRetAux = ajustaIssqnRetidoAux,
                            AliqIssqnRetAux = aliqIssRetidoAux
                        });
                    }
                    else
                    {
                        // Without a free description the discounted deductible itself is the
                        // service value for ISS.
                        retornoIssFranquia = processaFechamentoOsModulo.CalculaIssRetido(new CalculaIssRetidoRequest
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            VlrServico = valFranquiaAuxiliar,
                            VlrDesconto = valDescontoIss,
                            CodTributacao = tributaFranquia,
                            ClienteNf = nroClienteEmissaoNFPecas,
                            ClienteNfSer = 0,
                            IndicadorPresenca = codIndPresenca ?? 0,
                            TransacaoNf = transacaoOS,
                            PctIssqnfm = request.PctIssqnfm,
                            AjustaIssqnRetAux = ajustaIssqnRetidoAux,
                            AliqIssqnRetAux = aliqIssRetidoAux
                        });
                    }

                    ajustaIssqnRetidoAux = retornoIssFranquia.AjustaIssqnRetAux;
                    aliqIssRetidoAux = retornoIssFranquia.AliqIssqnRetAux;
                    baseIssRetido = retornoIssFranquia.BaseIssRetido;
                    percBaseIss = retornoIssFranquia.PercBaseIss;
                    // For deductible orders the ISS total is this single result, replacing the sum
                    // built in the services loop, while the service lines keep their own values.
                    totIssRetido = retornoIssFranquia.Result;
                }

                // Example: deductible 450 plus extras 35 gives 485. Line sums, ST and IPI added
                // earlier no longer count in the total.
                dados.totGeral = valFranquiaAuxiliar + valorAdicional;
            }
            else
            {
                // On other orders, the deductible is subtracted from the total. It is spread over
                // the items further down.
                dados.totGeral = dados.totGeral + valorAdicional - valFranquiaAuxiliar;
            }

            decimal valorAjuste = 0;
            // primeiroItem is null when the order has no items. The two corrections below that
            // write to it only run when a nonzero total exists, which implies at least one item.
            FechamentoOSItem primeiroItem = dados.response.Itens.Count > 0 ? dados.response.Itens[0] : null;

            // INSS retained per item is rounded item by item. Comparing with the total base × rate
            // finds the cent difference, which is charged to the first item. Example: per-item sum
            // 33.01 against 3000 × 1.1 % = 33.00 moves 0.01.
            if (FENLEMEXUtils.CompareValue(dados.totInssRetido, decimal.Zero, 0.005) != 0)
            {
                valorAjuste = (decimal)((double)(dados.totBaseInssRetido * (decimal)((dados.infoRevenda.PctInss ?? 0) / 100))).RoundToFENLEMEX(-2);
                valorAjuste = (decimal)((double)(dados.totInssRetido - valorAjuste)).RoundToFENLEMEX(-2);

                if (valorAjuste != decimal.Zero)
                {
                    primeiroItem.ValINSSRetido -= valorAjuste;
                }
            }

            // The ISS retained total is kept before the adjustment. The same cent-level difference
            // is then moved to the first item, so the item values match the adjusted total.
            decimal totIssRetidoAntesAjuste = totIssRetido;

            // The total ISS is re-derived from the aggregate base only when a conditional discount
            // is present and the ISS calculation reported both a rate and the need to adjust.
            if (ajustaIssqnRetidoAux && aliqIssRetidoAux > decimal.Zero && totBaseServicoIss > decimal.Zero)
            {
                if ((request.DescontoCondicional ?? 0) != 0)
                {
                    totIssRetido = AjustarValorIssRetido(aliqIssRetidoAux, totIssRetido, totBaseServicoIss, dados.infoRevenda.ArredondaIssqn, percBaseIss);
                }
            }

            valorAjuste = (decimal)((double)(totIssRetidoAntesAjuste - totIssRetido)).RoundToFENLEMEX(-2);

            if (valorAjuste != decimal.Zero)
            {
                primeiroItem.ValINSSRetido -= valorAjuste;
            }

            // PCC is computed by default for the final services invoice customer. fisJurClientePcc
            // stays 'N' unless the revenue's PccEmnomeCliente is 'F', and the PCC deduction below
            // requires 'J', so that deduction only happens in that mode.
            int nroClientePcc = dados.response.Clientes.ClienteEmissaoNFServicos;
            dados.incidePis = 'N';
            dados.clienteEmissaoNfRetemPccPecas = 'N';
            char? fisJurClientePcc = 'N';

            if (dados.infoRevenda.PccEmnomeCliente == 'F')
            {
                // In that mode the service desk billing customer for parts decides who bears PCC,
                // with its PIS ST incidence and its parts PCC flag.
                var clienteAtendimento = ofiAtendimentoModulo.ConsultaClienteAtendimento(request.Empresa, request.Revenda, dados.response.Clientes.ClienteFaturamentoPecas, dados.ordemServico.Contato);
                nroClientePcc = clienteAtendimento.ClienteFaturamento ?? 0;
                dados.incidePis = clienteAtendimento.IncidePisSt;
                dados.clienteEmissaoNfRetemPccPecas = clienteAtendimento.CalculaPccPecas;
                fisJurClientePcc = clienteAtendimento.Fisjur;
            }

            decimal valPisServicos = 0;
            decimal valCofinsServicos = 0;
            decimal valCsllServicos = 0;
            decimal valPisPecas = 0;
            decimal valCofinsPecas = 0;
            decimal valCsllPecas = 0;
            decimal diferencaPcc = 0;
            // The PCC fields in dados are zeroed here, before the deductible branch and the PCC
            // call fill them.
            dados.basePccPisCofinsSt = 0;
            dados.basePccCsll = 0;
            dados.valPisSt = 0;
            dados.valCofinsSt = 0;
            dados.valCsll = 0;
            decimal valPccPisCofinsTotal = decimal.Zero;
            decimal normTot = 0;
            dados.totPccCsll = decimal.Zero;
            dados.totPccPisCofinsSt = decimal.Zero;

            // For deductible orders, PIS, COFINS and CSLL are computed separately on the services
            // and parts deductible amounts. Any rounding difference against the tax on their sum
            // goes to the larger side.
            if (request.TipoServicoOS == 'F')
            {
                if (dados.parametro.FranquiaTributPecaServico == 'S')
                {
                    // MontaTotaisPisCofins reads these fields of dados. They must be set before each
                    // call, and its results are copied out before the next call overwrites them.
                    dados.totAuxServicos = dados.ordemServico.ValFranquiaServicos ?? 0;
                    // The services deductible is computed first: the same amount is used as the
                    // aggregate base and as both PCC bases.
                    dados.basePccPisCofinsStTg = dados.totAuxServicos;
                    dados.basePccPisCofinsSt = dados.totAuxServicos;
                    dados.basePccCsll = dados.totAuxServicos;
                    MontaTotaisPisCofins(ref dados);
                    valPisServicos = dados.valPisSt;
                    valCofinsServicos = dados.valCofinsSt;
                    valCsllServicos = dados.valCsll;
                }

                if (dados.parametro.FranquiaTributPecaServico == 'S')
                {
                    dados.basePccPisCofinsStTg = 0;
                    // totBrutoPecas is replaced by the parts deductible amount from here on. Any
                    // later use of it in this method sees the deductible, not the parts total.
                    dados.totAuxServicos = dados.ordemServico.ValFranquiaPecas ?? 0;
                    dados.totBrutoPecas = dados.totAuxServicos;
                    dados.basePccPisCofinsStTg = dados.totBrutoPecas;
                    dados.basePccPisCofinsSt = dados.totBrutoPecas;
                    dados.basePccCsll = dados.totBrutoPecas;
                    MontaTotaisPisCofins(ref dados);
                    valPisPecas = dados.valPisSt;
                    valCofinsPecas = dados.valCofinsSt;
                    valCsllPecas = dados.valCsll;
                    dados.basePccPisCofinsStTg = dados.totAuxServicos + dados.totBrutoPecas;

                    if (valPisServicos + valPisPecas > decimal.Zero)
                    {
                        // Example: PIS 0.65 % on services 100 and parts 101 gives 0.65 + 0.66 =
                        // 1.31 against 201 × 0.65 % = 1.31, so no difference. A one-cent gap would
                        // be added to the larger of the two values.
                        diferencaPcc = CalculoPisSt(dados.totAuxServicos + dados.totBrutoPecas, ref dados) - (valPisServicos + valPisPecas);

                        if (FENLEMEXUtils.CompareValue(diferencaPcc, decimal.Zero, 0.005) != 0)
                        {
                            // A difference under half a cent is ignored. When both sides are
                            // equal, the parts side receives the difference.
                            if (valPisServicos > valPisPecas)
                            {
                                valPisServicos += diferencaPcc;
                            }
                            else
                            {
                                valPisPecas += diferencaPcc;
                            }
                        }
                    }

                    // COFINS and CSLL follow the same rule as PIS: the difference against the
                    // combined calculation goes to the larger side, or to parts on a tie.
                    if (valCofinsServicos + valCofinsPecas > decimal.Zero)
                    {
                        diferencaPcc = CalculoCofinsSt(dados.totAuxServicos + dados.totBrutoPecas, ref dados) - (valCofinsServicos + valCofinsPecas);

                        if (FENLEMEXUtils.CompareValue(diferencaPcc, decimal.Zero, 0.005) != 0)
                        {
                            if (valCofinsServicos > valCofinsPecas)
                            {
                                valCofinsServicos += diferencaPcc;
                            }
                            else
                            {
                                valCofinsPecas += diferencaPcc;
                            }
                        }
                    }

                    if (valCsllServicos + valCsllPecas > decimal.Zero)
                    {
                        diferencaPcc = CalculoCsll(dados.totAuxServicos + dados.totBrutoPecas, ref dados) - (valCsllServicos + valCsllPecas);

                        if (FENLEMEXUtils.CompareValue(diferencaPcc, decimal.Zero, 0.005) != 0)
                        {
                            if (valCsllServicos > valCsllPecas)
                            {
                                valCsllServicos += diferencaPcc;
                            }
                            else
                            {
                                valCsllPecas += diferencaPcc;
                            }
                        }
                    }
                }

                dados.response.Totais.TotalPCC = valPccPisCofinsTotal;
                valPccPisCofinsTotal = valPisServicos + valCofinsServicos + valCsllServicos + valPisPecas + valCofinsPecas + valCsllPecas;
            }

            // Parts and services deductible shares. They stay 0 for deductible orders or without a
            // deductible, and are written to the order near the end whatever their value.
            decimal vlrFranquiaTotal2 = 0;
            decimal vlrFranquiaTotal3 = 0;

            // The spread only happens for orders that are not deductible orders and have a
            // positive deductible.
            if (request.TipoServicoOS != 'F' && valFranquiaAuxiliar > decimal.Zero)
            {
                // nroLancamentoFranquia and maiorValorFranquia track the line that absorbs the
                // rounding remainder, and valAuxFranquiaTotal sums the rounded shares for
                // comparison with the deductible.
                decimal nroLancamentoFranquia = 0;
                decimal maiorValorFranquia = 0;
                decimal valAuxFranquiaTotal = 0;
                decimal rateioProporcional = 0;
                // vlrFranquiaTotal holds the per-unit deductible rate for services, as
                // rateioProporcional does for parts.
                decimal vlrFranquiaTotal = 0;

                // The ISS and INSS totals are cleared because the passes below rebuild them on
                // bases net of the deductible.
                totIssRetido = 0;
                totBaseIssRetido = 0;
                dados.totBaseInssRetido = 0;
                dados.totInssRetido = 0;

                if (dados.parametro.CalcularFranquiaDesconto == 'S')
                {
                    normTot = totPecasNegociaveis + totServicosNegociaveis + dados.totPccCsll + dados.totPccPisCofinsSt + totIssRetido - dados.totIcmsRetido - vlrTotalFcpPobreza;
                }
                else
                {
                    // normTot adds back the deductible subtracted from totGeral and removes ST and
                    // FCP ST. Example: totGeral 1535 with deductible 500, ST 35 and no FCP ST
                    // gives 2000.
                    normTot = dados.totGeral + valFranquiaAuxiliar + dados.totPccCsll + dados.totPccPisCofinsSt + totIssRetido - dados.totIcmsRetido - vlrTotalFcpPobreza;
                }

                if (((dados.ordemServico.ValFranquiaServicos ?? 0) != 0 || (dados.ordemServico.ValFranquiaPecas ?? 0) != 0)
                    && request.PerFranquiaPecas == null
                    && request.PerFranquiaServicos == null)
                {
                    // When the order already stores deductible amounts and the request brings no
                    // split, the stored amounts are echoed back with TipoRateio 1. The rates below
                    // still use the proportional branch for this call.
                    dados.response.Totais.TipoRateio = 1;
                    dados.response.Totais.PerFranquiaServicos = dados.ordemServico.ValFranquiaServicos ?? 0;
                    dados.response.Totais.PerFranquiaPecas = dados.ordemServico.ValFranquiaPecas ?? 0;
                }

                // When the request carries either percentage, the split comes from the request and
                // a missing side counts as 0.
                if (request.PerFranquiaPecas != null || request.PerFranquiaServicos != null)
                {
                    if ((request.TipoRateio ?? 0) == 0)
                    {
                        if (dados.parametro.CalcularFranquiaDesconto == 'S')
                        {
                            if (totPecasNegociaveis > decimal.Zero)
                            {
                                // TipoRateio 0 means the request percentages are percentages of
                                // the deductible. Example: deductible 500, PerFranquiaPecas 40,
                                // negotiable parts 800 gives 500 × 40 / 100 / 800 = 0.25 per unit
                                // of item total.
                                rateioProporcional = valFranquiaAuxiliar * (request.PerFranquiaPecas ?? 0) / 100 / totPecasNegociaveis;
                            }

                            if (totServicosNegociaveis > decimal.Zero)
                            {
                                vlrFranquiaTotal = valFranquiaAuxiliar * (request.PerFranquiaServicos ?? 0) / 100 / totServicosNegociaveis;
                            }
                        }
                        else
                        {
                            if (dados.totBrutoPecas > decimal.Zero)
                            {
                                // Example: deductible 500, PerFranquiaPecas 40 and parts of 1035
                                // give 200 / 1035, about 0.1932 per unit; the rate is not rounded,
                                // only each item's share.
                                rateioProporcional = valFranquiaAuxiliar * (request.PerFranquiaPecas ?? 0) / 100 / dados.totBrutoPecas;
                            }

                            if (totServicosBruto > decimal.Zero)
                            {
                                vlrFranquiaTotal = valFranquiaAuxiliar * (request.PerFranquiaServicos ?? 0) / 100 / totServicosBruto;
                            }
                        }
                    }
                    else
                    {
                        if (dados.parametro.CalcularFranquiaDesconto == 'S')
                        {
                            if (totPecasNegociaveis > decimal.Zero)
                            {
                                // Any other TipoRateio means the request fields already hold
                                // amounts, not percentages. The amount is divided straight by the
                                // base to get the per-unit rate.
                                rateioProporcional = (request.PerFranquiaPecas ?? 0) / totPecasNegociaveis;
                            }

                            if (totServicosNegociaveis > decimal.Zero)
                            {
                                vlrFranquiaTotal = (request.PerFranquiaServicos ?? 0) / totServicosNegociaveis;
                            }
                        }
                        else
                        {
                            if (dados.totBrutoPecas > decimal.Zero)
                            {
                                // Example: PerFranquiaPecas 200 over parts of 1000 gives 0.20 per
                                // unit of item total.
                                rateioProporcional = (request.PerFranquiaPecas ?? 0) / dados.totBrutoPecas;
                            }

                            if (totServicosBruto > decimal.Zero)
                            {
                                vlrFranquiaTotal = (request.PerFranquiaServicos ?? 0) / totServicosBruto;
                            }
                        }
                    }
                }
                else
                {
                    // With neither value in the request, the split follows each side's weight in
                    // normTot.
                    if (dados.parametro.CalcularFranquiaDesconto == 'S')
                    {
                        if (totPecasNegociaveis > decimal.Zero)
                        {
                            // Without an explicit split, each side's share of the deductible is
                            // its rounded percentage of normTot. The per-unit rate then multiplies
                            // each item's ValTotal. Example: deductible 300, parts 600, normTot
                            // 1000 gives 60.00 %, so the rate is 300 × 60 / 100 / 600 = 0.30 per
                            // unit of parts value.
                            rateioProporcional = valFranquiaAuxiliar * (decimal)((double)(totPecasNegociaveis * 100 / normTot)).RoundToFENLEMEX(-2) / 100 / totPecasNegociaveis;
                        }

                        if (totServicosNegociaveis > decimal.Zero)
                        {
                            vlrFranquiaTotal = valFranquiaAuxiliar * (decimal)((double)(totServicosNegociaveis * 100 / normTot)).RoundToFENLEMEX(-2) / 100 / totServicosNegociaveis;
                        }
                    }
                    else
                    {
                        if (dados.totBrutoPecas > decimal.Zero)
                        {
                            rateioProporcional = valFranquiaAuxiliar * (decimal)((double)(dados.totBrutoPecas * 100 / normTot)).RoundToFENLEMEX(-2) / 100 / dados.totBrutoPecas;
                        }

                        if (totServicosBruto > decimal.Zero)
                        {
                            // Example: deductible 300, services 400, normTot 1000 gives 40.00 %,
                            // so the rate is 300 × 40 / 100 / 400 = 0.30.
                            vlrFranquiaTotal = valFranquiaAuxiliar * (decimal)((double)(totServicosBruto * 100 / normTot)).RoundToFENLEMEX(-2) / 100 / totServicosBruto;
                        }
                    }
                }

                // The deductible is spread per item by the rate of its own type, parts or
                // services. Each share is rounded to cents, and the largest ValTotal item is
                // remembered to absorb the rounding difference later.
                foreach (var itemTerceiro2 in dados.response.Itens)
                {
                    /* Caso garRecall seja "S" não aplicar franquia !! */
                    if (dados.parametro.UtilizaGarRecall != 'S'
                        || garRecallAtivo || itemTerceiro2.GarRecallLANRERIA != "S")
                    {
                        // aplicaPercFranquia starts true for every eligible line; only the
                        // discount flag check below can turn it off.
                        bool aplicaPercFranquia = true;

                        // With CalcularFranquiaDesconto, items that do not accept a discount ("N"
                        // or "A") receive no deductible. This matches normTot being built only
                        // from negotiable totals.
                        if (dados.parametro.CalcularFranquiaDesconto == 'S')
                        {
                            if (itemTerceiro2.AcrescimoDesconto == "N"
                                || itemTerceiro2.AcrescimoDesconto == "A")
                            {
                                aplicaPercFranquia = false;
                            }
                        }

                        if (aplicaPercFranquia)
                        {
                            decimal valFranquiaTercAux = decimal.Zero;
                            if (itemTerceiro2.Tipo == "P" &&
                                rateioProporcional > decimal.Zero)
                            {
                                // Example: ValTotal 210.00 at a rate of 0.30 gives 63.00. A part's
                                // ValTotal includes IPI, so its IPI also draws a share.
                                valFranquiaTercAux = (decimal)((double)(itemTerceiro2.ValTotal * rateioProporcional)).RoundToFENLEMEX(-2);

                                // CompareValue with a 0.01 tolerance means a later item must be
                                // larger by more than a cent to take over. On ties the earliest
                                // Lancamento keeps the remainder.
                                if (FENLEMEXUtils.CompareValue(itemTerceiro2.ValTotal, maiorValorFranquia, 0.01) > 0)
                                {
                                    maiorValorFranquia = itemTerceiro2.ValTotal;
                                    nroLancamentoFranquia = itemTerceiro2.Lancamento;
                                }
                            }

                            if (itemTerceiro2.Tipo == "S" &&
                                vlrFranquiaTotal > decimal.Zero)
                            {
                                valFranquiaTercAux = (decimal)((double)(itemTerceiro2.ValTotal * vlrFranquiaTotal)).RoundToFENLEMEX(-2);

                                if (FENLEMEXUtils.CompareValue(itemTerceiro2.ValTotal, maiorValorFranquia, 0.01) > 0)
                                {
                                    maiorValorFranquia = itemTerceiro2.ValTotal;
                                    nroLancamentoFranquia = itemTerceiro2.Lancamento;
                                }
                            }

                            // Every line that passes the checks gets ValFranquia written, 0 when
                            // its type has no positive rate.
                            itemTerceiro2.ValFranquia = valFranquiaTercAux;

                            valAuxFranquiaTotal += valFranquiaTercAux;

                            if (itemTerceiro2.Tipo == "P")
                            {
                                vlrFranquiaTotal2 += valFranquiaTercAux;
                            }
                            else
                            {
                                vlrFranquiaTotal3 += valFranquiaTercAux;
                            }
                        }
                    }
                }

                // The per-item shares are rounded, so their sum can miss the deductible by a few
                // cents. The whole difference goes to the largest item, and the per-type totals
                // that are stored on the order move with it.
                if (FENLEMEXUtils.CompareValue(valFranquiaAuxiliar, valAuxFranquiaTotal, 0.005) != 0)
                {
                    // Lancamento is compared as decimal because nroLancamentoFranquia is declared
                    // decimal. If no item received a share, it stays 0, nothing matches and no
                    // adjustment happens.
                    var auxFranquiaRateioNroLanc = dados.response.Itens.Where(x => (decimal)x.Lancamento == nroLancamentoFranquia).FirstOrDefault();

                    if (auxFranquiaRateioNroLanc != null)
                    {
                        // Example: a deductible of 300 against shares summing 299.98 adds 0.02 to
                        // the chosen line; a sum of 300.02 subtracts 0.02.
                        decimal valNovo5 = (decimal)((double)(valFranquiaAuxiliar - valAuxFranquiaTotal)).RoundToFENLEMEX(-2);

                        auxFranquiaRateioNroLanc.ValFranquia = auxFranquiaRateioNroLanc.ValFranquia + valNovo5;

                        if (auxFranquiaRateioNroLanc.Tipo == "P")
                        {
                            vlrFranquiaTotal2 += valNovo5;
                        }
                        else
                        {
                            vlrFranquiaTotal3 += valNovo5;
                        }
                    }
                }

                // After the deductible is spread, ICMS ST is recalculated for parts only, always
                // with IndTot 1. totGeral and the ST totals swap the earlier per-item values for
                // the new ones, which keeps the running totals consistent.
                foreach (var itemTerceiro2 in dados.response.Itens)
                {

                    // Only part lines are recalculated, since service lines carry no ST.
                    if ("S" != itemTerceiro2.Tipo)
                    {
                        var pecaEmPromocao3 = pecItemEstoqueModulo.GetPecItemEstoque(request.Empresa, itemTerceiro2.Codigo);
                        int tributacaoItem = 0;

                        if (pecaEmPromocao3 != null)
                        {
                            tributacaoItem = pecaEmPromocao3.CodigoTributacaoS;
                        }

                        tributacaoItem = FuncoesGerais.RetornaCodTributacao(request.Empresa, request.Revenda, transacaoOS, tributacaoItem, nroClienteEmissaoNFPecas);

                        if (pecParametroDMSModulo.UsaMaisDeUmaTributacao(request.Empresa, request.Revenda))
                        {
                            var tributacaoBitrib = funcoesGerais.RetornaCodTributBitribOS(
                                                                    request.Empresa, request.Revenda, itemTerceiro2.Codigo,
                                                                    itemTerceiro2.NroOS, itemTerceiro2.NroSolicitacao,
                                                                    itemTerceiro2.Lancamento, itemTerceiro2.Contato);

                            if (!string.IsNullOrEmpty(tributacaoBitrib))
                            {
                                tributacaoItem = tributacaoBitrib.ToInt();
                            }
                        }

                        // The call repeats the first ST pass arguments with the line's current
                        // values and IndTot fixed at 1; SomaIpiBaseIcmsCalcSt now comes from the
                        // services invoice customer when one exists.
                        var valorIcmsRetido = FuncoesGerais.CalculaIcmsRetido(
                        request.Empresa, request.Revenda, uf, itemTerceiro2.Codigo, dados.ordemServico.Contato,
                        (double)itemTerceiro2.Qtde, (double)itemTerceiro2.ValDesconto, (double)itemTerceiro2.ValUnitario,
                        (double)(itemTerceiro2.ValFrete ?? 0), (double)(itemTerceiro2.ValSeguro ?? 0),
                        (double)(itemTerceiro2.ValEmbalagem ?? 0), (double)(itemTerceiro2.ValEncargosFinanceiros ?? 0),
                        (double)(itemTerceiro2.ValIPI ?? 0), transacaoOS, nroClienteIcmsRetido,
                        dados.consultaClienteEmissaoNf.SomaIpiBaseIcmsCalcSt.ToString(),
                        codIndPresenca ?? 0, tributacaoItem, 1
                       );

                        if (valorIcmsRetido.SomaIcmsRetido == 'S')
                        {
                            // Both the earlier item ST and the earlier FCP ST are taken out before
                            // the new values are added. Dropping either subtraction would count
                            // that tax twice in the invoice total.
                            dados.totGeral = dados.totGeral - (itemTerceiro2.ValICMSRetido ?? 0) - (itemTerceiro2.ValFCPST ?? 0) + (decimal)valorIcmsRetido.ValorIcmsRetido + (decimal)valorIcmsRetido.VlrFcpSt;
                            dados.totIcmsRetido = dados.totIcmsRetido - (itemTerceiro2.ValICMSRetido ?? 0) + (decimal)valorIcmsRetido.ValorIcmsRetido;
                            totBaseIcmsRetido = totBaseIcmsRetido - (itemTerceiro2.BaseICMSRetido ?? 0) + (decimal)valorIcmsRetido.BaseIcmsRetido;
                            totFcpSt = totFcpSt - (itemTerceiro2.ValFCPST ?? 0) + (decimal)valorIcmsRetido.VlrFcpSt;
                            totBcFcpSt = totBcFcpSt - (itemTerceiro2.ValBCFCP ?? 0) + (decimal)valorIcmsRetido.BaseFcpSt;
                        }
                        else if (valorIcmsRetido.CalcIcmsRetidoSemSomarNf == 'S')
                        {
                            // ST that is computed but not added swaps its old value for the new
                            // one in its separate total.
                            valorTotalICMSRetido = valorTotalICMSRetido - (itemTerceiro2.ValICMSRetido ?? 0) + (decimal)valorIcmsRetido.ValorIcmsRetido;
                        }

                        itemTerceiro2.ValICMSRetido = (decimal)valorIcmsRetido.ValorIcmsRetido;
                        itemTerceiro2.BaseICMSRetido = (decimal)valorIcmsRetido.BaseIcmsRetido;
                        itemTerceiro2.SomaICMSRetido = valorIcmsRetido.SomaIcmsRetido.ToString();

                        // Plain FCP fields are overwritten only when FCP is positive; otherwise
                        // the values from the first pass remain.
                        if (valorIcmsRetido.ValFcp > 0)
                        {
                            itemTerceiro2.ValBCFCP = (decimal)valorIcmsRetido.BaseIcmsRetido;
                            itemTerceiro2.AliqICMSCombPobre = (decimal)valorIcmsRetido.PctFcp;
                            itemTerceiro2.ValICMSCombPobreza = (decimal)valorIcmsRetido.ValFcp;
                        }

                        if (valorIcmsRetido.VlrFcpSt > 0)
                        {
                            itemTerceiro2.ValBCFCPST = (decimal)valorIcmsRetido.BaseFcpSt;
                            itemTerceiro2.AliqFCPST = (decimal)valorIcmsRetido.AliqFcpSt;
                            itemTerceiro2.ValFCPST = (decimal)valorIcmsRetido.VlrFcpSt;
                        }
                        else
                        {
                            itemTerceiro2.ValBCFCPST = decimal.Zero;
                            itemTerceiro2.AliqFCPST = decimal.Zero;
                            itemTerceiro2.ValFCPST = decimal.Zero;
                        }
                    }
                }

                // ISS retained on services is recomputed on a base net of discount and deductible.
                // totBaseIssRetido is reset here, so only this pass feeds it.
                decimal baseServicoFranquia = 0;
                totBaseIssRetido = 0;

                if (isentarInss == 'S' || request.CalculaIssqnRetidoFm == 'S')
                {
                    foreach (var itemTerceiro in dados.response.Itens)
                    {
                        if (itemTerceiro.Tipo == "S")
                        {
                            if (marca == "GM" && (itemTerceiro.TipoServicoOS == "G" || itemTerceiro.TipoServicoOS == "R"))
                            {
                                // For GM warranty or review ("G"/"R"), quantity × price is
                                // truncated to cents. Every other case rounds. The same split
                                // appears wherever a service value is built, and totals only match
                                // if all places agree.
                                baseServicoFranquia = (decimal)((double)(itemTerceiro.Qtde * itemTerceiro.ValUnitario)).TruncaValor(2) - (itemTerceiro.ValDesconto + (itemTerceiro.ValFranquia ?? 0));
                            }
                            else
                            {
                                baseServicoFranquia = (decimal)((double)(itemTerceiro.Qtde * itemTerceiro.ValUnitario)).RoundToFENLEMEX(-2) - (itemTerceiro.ValDesconto + (itemTerceiro.ValFranquia ?? 0));
                            }

                            // valDescontoIss follows the same conditional-discount rule as in the
                            // services loop.
                            if ((request.DescontoCondicional ?? 0) == 0)
                            {
                                valDescontoIss = itemTerceiro.ValDesconto;
                            }
                            else
                            {
                                valDescontoIss = 0;
                            }

                            // Untaxed services keep their earlier ValISSRetido, which is 0 from
                            // the services loop.
                            if (TributaisSqnServico(request.Empresa, request.Revenda, itemTerceiro.TipoServico, itemTerceiro.Codigo))
                            {
                                // The recomputed ISS uses the line's own tax code, 0 when null,
                                // and the base net of the line's discount and deductible.
                                CalculaIssRetidoResult retornoIss = processaFechamentoOsModulo.CalculaIssRetido(new CalculaIssRetidoRequest
                                {
                                    Empresa = request.Empresa,
                                    Revenda = request.Revenda,
                                    VlrServico = baseServicoFranquia,
                                    VlrDesconto = valDescontoIss,
                                    CodTributacao = itemTerceiro.CodigoTributacao ?? 0,
                                    ClienteNf = nroClienteEmissaoNFPecas,
                                    ClienteNfSer = 0,
                                    IndicadorPresenca = codIndPresenca ?? 0,
                                    TransacaoNf = transacaoOS,
                                    PctIssqnfm = request.PctIssqnfm,
                                    AjustaIssqnRetAux = ajustaIssqnRetidoAux,
                                    AliqIssqnRetAux = aliqIssRetidoAux
                                });

                                ajustaIssqnRetidoAux = retornoIss.AjustaIssqnRetAux;
                                aliqIssRetidoAux = retornoIss.AliqIssqnRetAux;

                                baseIssRetido = retornoIss.BaseIssRetido;
                                percBaseIss = retornoIss.PercBaseIss;
                                itemTerceiro.ValISSRetido = retornoIss.Result;

                                totBaseServicoIss += baseServicoFranquia;
                            }

                            if ((itemTerceiro.ValISSRetido ?? 0) != decimal.Zero)
                            {
                                itemTerceiro.ValBaseISSQNRetido = baseIssRetido;
                            }
                            else
                            {
                                itemTerceiro.ValBaseISSQNRetido = 0;
                            }

                            totIssRetido = totIssRetido + (itemTerceiro.ValISSRetido ?? 0);
                            totBaseIssRetido = totBaseIssRetido + (itemTerceiro.ValBaseISSQNRetido ?? 0);
                        }
                    }
                }

                decimal baseInssItem = 0;

                // ReterInss comes from the services invoice customer after the switch.
                // CalculaInssFm lets the request open this pass, but lines are written only when
                // that customer withholds.
                if (dados.consultaClienteEmissaoNf.ReterInss == 'S'
                    || request.CalculaInssFm.GetValueOrDefault('N') == 'S')
                {
                    if (reterInss == 'S')
                    {
                        foreach (var itemTerceiro in dados.response.Itens)
                        {
                            if (itemTerceiro.Tipo == "S")
                            {
                                if (dados.consultaClienteEmissaoNf.ReterInss == 'S')
                                {
                                    if (marca == "GM" && (itemTerceiro.TipoServicoOS == "G" || itemTerceiro.TipoServicoOS == "R"))
                                    {
                                        baseInssItem = (decimal)((double)(itemTerceiro.Qtde * itemTerceiro.ValUnitario)).TruncaValor(2);
                                    }
                                    else
                                    {
                                        // The INSS base here is rounded with RoundToFENLEMEX(2),
                                        // while the other base calculations use -2. The result can
                                        // therefore differ from the service base used elsewhere.
                                        baseInssItem = (decimal)((double)(itemTerceiro.Qtde * itemTerceiro.ValUnitario)).RoundToFENLEMEX(2);
                                    }

                                    // A base percentage applies only strictly between 0 and 100.
                                    // Any value outside that range leaves the full service value
                                    // as the INSS base.
                                    if (dados.pctBaseInssFm > decimal.Zero
                                        && dados.pctBaseInssFm < 100)
                                    {
                                        // Example: a base of 1000 with pctBaseInssFm 20 gives
                                        // 200.00.
                                        baseInssItem = (decimal)((double)(baseInssItem * (dados.pctBaseInssFm / 100))).RoundToFENLEMEX(-2);
                                    }

                                    dados.baseInssfm = dados.baseInssfm + baseInssItem;
                                    itemTerceiro.BaseINSS = baseInssItem;
                                    // Example: 200.00 at PctInss 11 % gives 22.00.
                                    itemTerceiro.ValINSSRetido = (decimal)((double)(baseInssItem * ((decimal)(dados.infoRevenda.PctInss ?? 0) / 100))).RoundToFENLEMEX(-2);

                                    dados.totBaseInssRetido = dados.totBaseInssRetido + (itemTerceiro.BaseINSS ?? 0);

                                    dados.totInssRetido = dados.totInssRetido + itemTerceiro.ValINSSRetido;
                                }
                            }
                        }
                    }
                }
            }

            // PCC is computed on a cash basis by order, or on accrual for the chosen PCC customer.
            if (dados.infoRevenda.PccRegimeCaixa == 'S')
            {
                // Both calls take dados by ref; the deduction below reads dados.totPccCsll and
                // dados.totPccPisCofinsSt afterwards.
                ConsultaImposto(request.NroOS, request.TipoServicoOS, ref dados);
            }
            else
            {
                CalcularBasePcc(nroClientePcc, ref dados);
            }

            // No PCC is deducted when the revenue has no positive CSLL rate.
            if ((dados.infoRevenda.PctCsll ?? 0) > 0)
            {
                // PCC reduces the total only for legal-person customers, and not for internal
                // orders unless the service was done outside the revenue.
                if (fisJurClientePcc == 'J'
                    && (request.TipoServicoOS != 'I' || dados.servicoFeitoForaRevenda == 'S'))
                {
                    if (request.TipoServicoOS == 'F')
                    {
                        // Deductible orders use the split values computed earlier, with rounding
                        // differences already assigned, replacing the PCC totals stored by the
                        // call above.
                        valPccPisCofinsTotal = valPisServicos + valCofinsServicos + valCsllServicos + valPisPecas + valCofinsPecas + valCsllPecas;
                        dados.totPccCsll = valCsllServicos + valCsllPecas;
                        dados.totPccPisCofinsSt = valPisServicos + valPisPecas + valCofinsServicos + valCofinsPecas;
                    }

                    if (dados.totPccCsll + dados.totPccPisCofinsSt > decimal.Zero)
                    {
                        // Example: CSLL 10.00 and PIS/COFINS 46.50 reduce the total by 56.50.
                        dados.totGeral = dados.totGeral - (decimal)((double)(dados.totPccCsll + dados.totPccPisCofinsSt)).RoundToFENLEMEX(-2);
                    }
                }
            }

            // If the total ISS retained is below the revenue minimum, it is not retained, and
            // every service line is cleared.
            if ((dados.infoRevenda.IssqnMinimoRetencao ?? 0) > decimal.Zero)
            {
                // Example: a minimum of 10.00 and a total of 8.50 clear the ISS completely.
                if (totIssRetido < (dados.infoRevenda.IssqnMinimoRetencao ?? 0))
                {
                    totIssRetido = decimal.Zero;

                    foreach (var itemTerceiro in dados.response.Itens)
                    {
                        if (itemTerceiro.Tipo == "S")
                        {
                            itemTerceiro.ValISSRetido = 0;
                            itemTerceiro.ValBaseISSQNRetido = 0;
                        }
                    }
                }
            }

            // IRRF below the customer's minimum is dropped for every item.
            if (valDescIrrfTotal > decimal.Zero)
            {
                // The minimum comes from the services invoice customer when one exists. Example:
                // 9.00 of IRRF against a minimum of 10.00 is dropped.
                if (valDescIrrfTotal < (dados.consultaClienteEmissaoNf.ValMinimoReterIrrfCli ?? 0))
                {
                    valDescIrrfTotal = decimal.Zero;

                    foreach (var itemTerceiro in dados.response.Itens)
                    {
                        itemTerceiro.ValDescontoIRRF = decimal.Zero;
                    }
                }
            }

            // After PCC, retentions come off the total in this order: PIS/COFINS withholding, ISS,
            // INSS, ICMS-as-discount when requested, then IRRF.
            dados.totGeral = dados.totGeral - valRetencaoPisCofinsTotal;

            // The deductible split per parts and services is written to the order during this
            // calculation.
            ofiOrdemServicoModulo.AlteraValFranquiaOs(request.Empresa, request.Revenda, request.NroOS,
                vlrFranquiaTotal2, vlrFranquiaTotal3);

            if (totIssRetido > decimal.Zero)
            {
                // ISS is subtracted rounded to cents, while INSS and IRRF are subtracted as
                // summed.
                dados.totGeral = dados.totGeral - (decimal)((double)totIssRetido).RoundToFENLEMEX(-2);
            }

            if (dados.totInssRetido > decimal.Zero)
            {
                dados.totGeral = dados.totGeral - dados.totInssRetido;
            }

            if (valIcmsComoDescontoTotal > decimal.Zero)
            {
                // ICMS-as-discount reduces the total only when the request asks for it, although
                // it is always reported in the totals.
                if (request.DescontarValorIcmsDesoneradoNota == 'S')
                {
                    dados.totGeral = dados.totGeral - valIcmsComoDescontoTotal;
                }
            }

            dados.totGeral = dados.totGeral - valDescIrrfTotal;

            // These labels are set before MontaIssRetido runs, so they are the defaults it finds
            // in dados.
            dados.response.Totais.HintIssRetido = "Valor do ISSQN Retido";
            dados.response.Totais.TextIssRetido = "ISS Retido (-)";
            dados.valorIssRetido = decimal.Zero;

            // With IRRF or ISS retained, the ISS total is filled by
            // MontaIssRetido. Otherwise zero is reported.
            if (valDescIrrfTotal > decimal.Zero || totIssRetido > decimal.Zero)
            {
                MontaIssRetido(valDescIrrfTotal, totIssRetido, ref dados);
            }
            else
            {
                dados.response.Totais.ISSRetido = dados.valorIssRetido;
            }

            // The reported PCC total is the CSLL plus PIS/COFINS held in dados, overriding the
            // earlier assignments of valPccPisCofinsTotal.
            valPccPisCofinsTotal = dados.totPccCsll + dados.totPccPisCofinsSt;

            // TotalFranquia is the discounted deductible, TotalPecas excludes IPI and extras, and
            // TotalGeral is the net total after every deduction above.
            dados.response.Totais.TotalAdicional = valorAdicional;
            dados.response.Totais.TotalFranquia = valFranquiaAuxiliar;
            dados.response.Totais.TotalPCC = valPccPisCofinsTotal;
            dados.response.Totais.TotalICMSComoDesconto = valIcmsComoDescontoTotal;
            dados.response.Totais.TotalINSSRetido = dados.totInssRetido;
            dados.response.Totais.TotalRetencaoPisCofins = valRetencaoPisCofinsTotal;
            dados.response.Totais.TotalIPI = totalIpi;
            dados.response.Totais.TotalICMSRetido = dados.totIcmsRetido;
            dados.response.Totais.TotalFundoCombateProbrezaST = vlrTotalFcpPobreza;
            dados.response.Totais.TotalGeral = dados.totGeral;
            dados.response.Totais.PermiteDescServicos = totServicosPermiteDesc;
            dados.response.Totais.PermiteDescPecas = totFranquiaPecas;
            dados.response.Totais.TotalServicos = totServicos;
            dados.response.Totais.TotalPecas = totGeralPecas;

            // permiteDesconto is read only to decide whether payment conditions are loaded.
            bool permiteDesconto = false;

            // permiteDesconto is true when negotiation is off for the order type, and always for
            // RENNOTIA warranty. In that case no payment conditions are loaded.
            if (request.TipoServicoOS == 'I'
                && dados.parametro.PermiteNegociarInt == 'N')
            {
                // Each order type checks only its own negotiation parameter; for 'F'
                // permiteDesconto stays false, so conditions are loaded.
                permiteDesconto = true;
            }
            else if (request.TipoServicoOS == 'E'
                && dados.parametro.PermiteNegociarExt == 'N')
            {
                permiteDesconto = true;
            }
            else if (request.TipoServicoOS == 'R'
                && dados.parametro.PermiteNegociarRev == 'N')
            {
                permiteDesconto = true;
            }
            else if (request.TipoServicoOS == 'G')
            {
                if (dados.parametro.PermiteNegociarGar == 'N'
                    || FENLEMEXMarcas.VerificaMarca(marca, "RENNOTIA"))
                {
                    permiteDesconto = true;
                }
            }

            if (!permiteDesconto)
            {
                // With CondicaoPagDiferente 'S' the condition list stays empty.
                if (dados.ordemServico.CondicaoPagDiferente != 'S')
                {
                    // The order's own conditions are looked up with origin 'G' for this order and
                    // type.
                    List<OfiFormaPagamentoOsComDescricaoModel> pagamentoOSForaAtendimento =
                        ofiFormaPagamentoOsModulo.ObterFormaPagamentoPorOrigem(request.Empresa, request.Revenda, request.NroOS, request.TipoServicoOS, 'G');

                    // Conditions recorded on the order with origin 'G' take precedence. Otherwise
                    // the service desk conditions are used, with invoice type 2 for deductible
                    // orders and 1 for the rest.
                    if (pagamentoOSForaAtendimento.IsNullOrEmpty())
                    {
                        int tipoFatura = request.TipoServicoOS == 'F' ? 2 : 1;

                        List<OfiFormaPagamentoComDescricaoModel> formaPagamentosAoAtendimento = ofiFormaPagamentoModulo.ObterFormaPagamentoAtendimento(
                            request.Empresa, request.Revenda, dados.ordemServico.Contato, tipoFatura);

                        // An empty service desk list leaves the response without conditions.
                        if (!formaPagamentosAoAtendimento.IsNullOrEmpty())
                        {
                            foreach (var itemPagamento in formaPagamentosAoAtendimento)
                            {
                                // Each condition is copied as stored; no amount is recomputed
                                // against TotalGeral.
                                CondicaoPagamentoOS auxCondicaoPagamento = new()
                                {
                                    Condicao = itemPagamento.Condicao,
                                    Descricao = itemPagamento.DescricaoCondicao,
                                    QuantidadeDias = itemPagamento.NroDias,
                                    Valor = itemPagamento.Valor
                                };

                                dados.response.CondicaoPagamento.Add(auxCondicaoPagamento);
                            }
                        }
                    }
                    else
                    {
                        foreach (var itemPagamento in pagamentoOSForaAtendimento)
                        {
                            CondicaoPagamentoOS auxCondicaoPagamento = new()
                            {
                                Condicao = itemPagamento.Condicao,
                                Descricao = itemPagamento.DescricaoCondicao,
                                QuantidadeDias = itemPagamento.NroDias,
                                Valor = itemPagamento.Valor
                            };

                            dados.response.CondicaoPagamento.Add(auxCondicaoPagamento);
                        }
                    }
                }
            }

            // The returned object is the one built in dados; the deductible split was already
            // written to the order before this point.
            return dados.response;
        }
    }
}
