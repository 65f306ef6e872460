/*
 * Imports an origin invoice into a vehicle receipt, and prepares the vehicles listed on it.
 * ImportarNotaFiscalRecebimentoVeiculos validates the request, loads the invoice through
 * FatMovimentoCapaModulo and applies checks that depend on the internal subtype: 'D' for a return,
 * 'T' for a transfer. It then copies header, supplier, reference and tax fields into the result.
 * Last, it loads the vehicle movements of the invoice and hands them to DefineCamposDosVeiculos.
 * The private helpers each fill or check one aspect of a single VeiculosNota item: reservation,
 * situation, special needs, expenses and optionals. Every rule that fails is reported by throwing
 * BeltaroException, which also aborts the whole import.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.Veiculo.Modulo;
using MelveLin.Faturamento.Models;
using MelveLin.Geral.Compartilhado.Modulos;
using MelveLin.DTO;
using MelveLin.Utils.Enums;
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Oficina;
using RestSharp.Extensions;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo : BaseModulo
    {

        /// <summary>
        /// Copies the reservation from infoVeiculos in two independent groups. The seller fields
        /// are copied only when VendedorReserva is non-zero. The customer, end date and note are
        /// copied only when ClienteReserva is non-zero. A zero leaves the item's current values as
        /// they are.
        /// </summary>
        private void DefinirInformacoesReservaVeiculo(VeiculosNota item, ImportaVeiculoParaEstornoNotaResult infoVeiculos)
        {
            if (infoVeiculos.VendedorReserva != 0)
            {
                item.EmpresaVendedorReserva = infoVeiculos.EmpresaVendedorReserva;
                item.RevendaVendedorReserva = infoVeiculos.RevendaVendedorReserva;
                item.VendedorReserva = infoVeiculos.VendedorReserva;
            }

            if (infoVeiculos.ClienteReserva != 0)
            {
                item.ClienteReserva = infoVeiculos.ClienteReserva;
                item.DtaFimReserva = infoVeiculos.DtaFimReserva;
                item.ObservacaoReserva = infoVeiculos.ObservacaoReserva;
            }
        }

        /// <summary>
        /// Nothing is checked when the invoice refers to a cancelled note. Otherwise the item's
        /// situation is looked up for the company, and a situation whose DispEntrada is not "S"
        /// always throws. For "S", an empty answer throws a code-208 exception carrying a yes/no
        /// dialog with the situation text. An answer of "N" throws a cancellation, and any other
        /// non-empty answer, such as "S", lets the method return normally.
        /// </summary>
        private void VerificarConfirmacaoSituacao(bool nfRefNotaCancel, string perguntaConfirmacaoSituacao, VeiculosNota item, int empresa)
        {
            if (!nfRefNotaCancel)
            {
                var situacaoVeiculo = new MelveLin.Veiculo.Modulo.VeiSituacaoModulo().ObterRegistroVeiSituacao(empresa, item.Situacao);
                if (situacaoVeiculo.DispEntrada == "S")
                {
                    string msgVerificacaoSituacao = string.Format("Veículo com situação [{0}-{1}].\r\nConfirma recebimento?", situacaoVeiculo.Situacao, situacaoVeiculo.DesSituacao);

                    if (string.IsNullOrEmpty(perguntaConfirmacaoSituacao))
                    {
                        var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao(msgVerificacaoSituacao);
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
                    }
                    else if (perguntaConfirmacaoSituacao == "N")
                    {
                        throw new BeltaroException("Operação de Importação Cancelada");
                    }
                }
                else
                {
                    throw new BeltaroException($"Veículo na situação {situacaoVeiculo.Situacao}-{situacaoVeiculo.DesSituacao} está indisponível para entrada.");
                }
            }
        }

        /// <summary>
        /// Adds one entry per special-need description found for the chassis, each stamped with the
        /// item's Sequencia. Existing entries are kept, so the list only grows. The list is created
        /// when null, so it is non-null after the call even when the lookup returns nothing.
        /// </summary>
        private void AdicionarNecessidadesEspeciaisVeiculo(VeiculosNota item)
        {
            var listNecessidadestrRetornoVeiculo = new OfiNecessidadeEspecialModulo().RetornaDescricaoNecessidadeVeiculo(item.ChassiVeiculo);
            if (item.NecessidadeEspecialVeiculo == null)
            {
                item.NecessidadeEspecialVeiculo = new List<NecessidadeEspecialVeiculo>();
            }

            if (listNecessidadestrRetornoVeiculo != null)
            {
                foreach (var necObs in listNecessidadestrRetornoVeiculo)
                {
                    var necessidadeEspecialVeiculo = new NecessidadeEspecialVeiculo
                    {
                        Sequencia = item.Sequencia,
                        NecessidadeEspecial = necObs.NecessidadeEspecial,
                        DesNecessidadeEspecial = necObs.DesNecessidadeEspecial
                    };
                    item.NecessidadeEspecialVeiculo.Add(necessidadeEspecialVeiculo);
                }
            }
        }

        /// <summary>
        /// Copies the expenses of the same chassis recorded under other companies, as the vehicle
        /// receipt of 050 does: only when the settings allow copying and the operation subtype is
        /// 'S'. The list is created if missing and then appended to.
        /// </summary>
        private void AdicionarDespesasVeiculo(VeiculosNota item, VeiParametroGeralModel parametros, OperacaoRecebimentoVeiculoModel infoOperacao, int empresa)
        {
            // With null settings the copy flag becomes false, and with a null operation the
            // subtype is passed as null. The lookup receives both values as they are.
            var despesas = new VeiRecebimentoVeiculosModulo().BuscaDespesasOutrasEmpresas(parametros?.CopiarDespesas == 'S', empresa, item.ChassiVeiculo, infoOperacao?.SubtipoTransacao);
            if (item.DespesasVeiculo == null)
            {
                item.DespesasVeiculo = new List<DespesasRecebimentoVeiculos>();
            }

            if (despesas != null)
            {
                foreach (var despesa in despesas)
                {
                    // Each expense found is rebuilt as a new DespesasRecebimentoVeiculos with the
                    // same eight fields, then appended after any expenses the item already had.
                    item.DespesasVeiculo.Add(new DespesasRecebimentoVeiculos
                    {
                        Empresa = despesa.Empresa,
                        Veiculo = despesa.Veiculo,
                        Documento = despesa.Documento,
                        Contador = despesa.Contador,
                        Despesa = despesa.Despesa,
                        Tipo = despesa.Tipo,
                        DtaDespesaVeiculo = despesa.DtaDespesaVeiculo,
                        ValDespesaVeiculo = despesa.ValDespesaVeiculo
                    });
                }
            }
        }

        /// <summary>
        /// Fails before changing the item when the lookup reports an optional of the vehicle's
        /// model that is not registered in this company. That lookup returns one object, so error
        /// 2312 names one optional, model included. Otherwise the entry optionals for the chassis
        /// are appended.
        /// </summary>
        private void AdicionarOpcionaisVeiculo(VeiculosNota item, int empresa)
        {
            var opcionaisNaoExistentes = new OfiFichaOpcionalModulo().ObterOpcionaisModeloForaDaEmpresa(item.ChassiVeiculo, empresa);
            if (opcionaisNaoExistentes != null)
            {
                var opcionaisNaoPresentes = $"\n{opcionaisNaoExistentes.Opcional} - {opcionaisNaoExistentes.DesOpcional} Modelo: {opcionaisNaoExistentes.Modelo}";

                throw new BeltaroException($"[Erro 2312] O veículo [{item.ChassiVeiculo}] não pôde ser importado porque os seguintes opcionais não estão cadastrados nesta empresa: {opcionaisNaoPresentes}");
            }

            var listOpcionais = new VeiOpcionalModulo().ObterOpcionaisEntradaVeiculos(item.ChassiVeiculo);
            if (item.OpcionaisVeiculo == null)
            {
                item.OpcionaisVeiculo = new List<OpcionalVeiculo>();
            }

            if (listOpcionais != null)
            {
                // SequenciaOpcional counts from 0 in the order the lookup returns: three optionals
                // get 0, 1 and 2. Each one is tagged with the item's ModeloVeiculo rather than a
                // model from the lookup.
                var sequenciaOpcional = 0;
                foreach (var opcional in listOpcionais)
                {
                    var opcionalVeiculo = new OpcionalVeiculo
                    {
                        SequenciaOpcional = sequenciaOpcional,
                        ModeloOpcional = item.ModeloVeiculo,
                        Opcional = opcional.Opcional,
                        OpcionalPub = opcional.OpcionalPub,
                        DesOpcional = opcional.DesOpcional,
                        ValOpcional = opcional.ValOpcional
                    };
                    sequenciaOpcional++;
                    item.OpcionaisVeiculo.Add(opcionalVeiculo);
                }
            }
        }

        public ImportarNotaFiscalRecebimentoVeiculosResult ImportarNotaFiscalRecebimentoVeiculos(ImportarNotaFiscalRecebimentoVeiculosRequest request)
        {
            // Runs first, so a missing note number, series or return date fails before any
            // database lookup.
            ValidaParametrosSelecionadosImportacaoNotaFiscal(request);

            var result = new ImportarNotaFiscalRecebimentoVeiculosResult();

            var revendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            // codRevenda is the client code that stands for the current company and dealer. The
            // transfer check below compares the invoice's client against it.
            var codRevenda = revendaModulo.ObterRevendaCliente(request.Empresa, request.Revenda);

            var modulo = new FatMovimentoCapaModulo();
            var nfRefNotaCancel = request.NfRefNotaCancel;

            // A null selected company, dealer or note becomes 0 in the lookup. The cancel flag and
            // exit date are passed on to it too.
            var notaFiscal = modulo.RetornaImportacaoNotaFiscalRecebimentoVeiculos(nfRefNotaCancel, request.CodEmpresaSelecionada ?? 0, request.CodRevendaSelecionada ?? 0, request.NotaSelecionada ?? 0, request.SerieNotaSelecionada, request.DataSaidaNf);

            if (notaFiscal is null)
            {
                throw new BeltaroException("Nota de Origem (informada) não foi localizada.\r\n Para este tipo de transação deve ser importada a nota de origem.");
            }

            // Both lookups run once here and are reused by the branches below: the customer
            // details for a same-company return, and the issuing dealer record for the supplier.
            var detalhesCliente = new FatClienteModulo().DetalhesCliente(notaFiscal.Cliente.Value);
            var dadosEmpresaTransacao = revendaModulo.ObterGerRevenda(notaFiscal.Empresa, notaFiscal.Revenda);

            // A return cannot use an origin invoice whose own transaction subtype is "T".
            if (request.SubTipoTransacaoInterno == 'D')
            {
                var subTipoTransacao = new FatTipoTransacaoModulo().CarregaDadosTransacao(notaFiscal.TipoTransacao, false).SubtipoTransacao;
                if (subTipoTransacao.HasValue() && subTipoTransacao == "T")
                {
                    throw new BeltaroException("Não é possível realizar a devolução de um veículo em transferência.\r\nDeve ser utilizado uma transação em que seu subtipo seja de transferência para prosseguir com esta operação.");
                }
            }

            // A transfer needs an approved NF-e. A null NfeSituacao or 'A' passes, while any other
            // status throws when the subtype is 'T'. A return with the same status is not stopped
            // here.
            if (notaFiscal.NfeSituacao != null && notaFiscal.NfeSituacao != 'A' && request.SubTipoTransacaoInterno == 'T')
            {
                throw new BeltaroException("Nota Fiscal de Origem Informada não foi aprovada pela SEFAZ.");
            }

            result.DtaEntrada = notaFiscal.DtaEntradaSaida;

            result.UtilizouImportacao = true;

            // When the invoice refers to a cancelled note, the invoice's contact goes to
            // ContatoCancelIndevida and the request's contact to ContatoNFCancel. A null on either
            // side leaves that field unset. Without the reference, both contacts are cleared and
            // RefereOutraNota is 'N'.
            if (request.NfRefNotaCancel)
            {
                if (notaFiscal.Contato != null)
                {
                    result.ContatoCancelIndevida = notaFiscal.Contato;
                }

                if (request.ContatoCancelIndevida != null)
                {
                    result.ContatoNFCancel = request.ContatoCancelIndevida;
                }

                result.RefereOutraNota = 'S';
            }
            else
            {
                result.ContatoCancelIndevida = null;
                result.RefereOutraNota = 'N';
                result.ContatoNFCancel = null;
            }

            if (request.SubTipoTransacaoInterno == 'D')
            {
                // VerificaFC receives the user's stored answer in PerguntaContatoENotaExistente. A
                // false result aborts the entry.
                if (VerificaFC(request.Empresa, request.Revenda, notaFiscal.Veiculo, request.PerguntaContatoENotaExistente) == false)
                {
                    throw new BeltaroException("Operação abortada! \r\n Não foi confirmada a entrada do Veículo.");
                }

                result.UsuarioImportacao = notaFiscal.Usuario;

                // The PIS and COFINS bases are copied only when NovoUsado equals 85. Otherwise
                // they stay at their default.
                if (notaFiscal.NovoUsado != null && (int?)notaFiscal.NovoUsado == 85)
                {
                    result.BasePìsUsado = notaFiscal.ValBasePis;
                    result.BaseCofinsUsado = notaFiscal.ValBaseCofins;
                }

                result.SvVendedor = notaFiscal.Vendedor;
                // When the invoice was issued by another company or dealer, the supplier is that
                // issuer's client code, and the name is looked up only if a code exists. For the
                // same company, the invoice's own client and name are used.
                if (notaFiscal.Empresa != request.Empresa || notaFiscal.Revenda != request.Revenda)
                {
                    if (dadosEmpresaTransacao is not null)
                    {
                        result.Fornecedor = dadosEmpresaTransacao.Cliente;
                        if (result.Fornecedor.HasValue)
                        {
                            result.NomeFornecedor = new FatClienteModulo().ObterClienteNome(result.Fornecedor.Value);
                        }
                    }
                }
                else
                {
                    if (notaFiscal.Cliente != null)
                    {
                        result.Fornecedor = detalhesCliente.DadosCliente.Cliente;
                        result.NomeFornecedor = detalhesCliente.DadosCliente.Nome;
                    }
                }
            }
            else
            {
                if (request.SubTipoTransacaoInterno == 'T')
                {
                    // For a transfer, the invoice's client must be this dealer's client code.
                    // Otherwise the destination company.dealer behind that client is found and
                    // named in the error.
                    if (notaFiscal.Cliente != null && notaFiscal.Cliente != codRevenda)
                    {
                        int RevendaDestino = notaFiscal.Cliente.Value;
                        EmpresaRevendaDestinoModel empresaRevenda;

                        empresaRevenda = GerRevendaModulo.BuscaEmpresaRevendaDestino(RevendaDestino);

                        string empresaRevendaOrigem = $"{empresaRevenda.Empresa}.{empresaRevenda.Revenda}";
                        throw new BeltaroException("Importação cancelada!Nota Fiscal para revenda [" + empresaRevendaOrigem + "]");
                    }

                    if (notaFiscal.Cliente != null)
                    {
                        // The client must also have a CNPJ registered as a dealer of the current
                        // company. An empty result throws.
                        var cnpjEmpresaDestino = new FatPessoaJuridicaModulo().ObterCGCClienteRevenda(request.Empresa, notaFiscal.Cliente.Value);

                        if (string.IsNullOrEmpty(cnpjEmpresaDestino))
                        {
                            throw new BeltaroException("Emitente não é uma revenda da empresa");
                        }
                    }
                }


                // A selection from another company or dealer copies the note number and series
                // into the result. It also makes the issuer's client the supplier.
                if (request.Empresa != request.CodEmpresaSelecionada || request.Revenda != request.CodRevendaSelecionada)
                {
                    result.NotaFiscal = notaFiscal.NumeroNotaFiscal;
                    result.SerieNotafiscal = notaFiscal.SerieNotaFiscal;
                    if (dadosEmpresaTransacao is not null)
                    {
                        result.Fornecedor = dadosEmpresaTransacao.Cliente;
                        result.NomeFornecedor = new FatClienteModulo().ObterClienteNome(result.Fornecedor.Value);
                    }
                }

                result.SomaPisCofins = notaFiscal.SomaPisCofins;
                result.ViaTransporte = notaFiscal.ViaTransporte;
                // Modalidade is reset to 0 for every subtype except a return.
                result.Modalidade = 0;
            }

                // For a return ('D') the reference fields are filled and the origin invoice must
                // exist. Otherwise the access key is copied.
                if (request.SubTipoTransacaoInterno == 'D')
                {
                    // These reference fields also build the request used to confirm that the
                    // origin invoice still exists.
                    result.RefNumero = notaFiscal.NumeroNotaFiscal;
                    result.RefSerie = notaFiscal.SerieNotaFiscal;
                    result.RefContador = notaFiscal.Contador;
                    result.RefTransacao = notaFiscal.TipoTransacao;
                    result.FatOperacaoOrigem = notaFiscal.Fatoperacao;
                    result.EmpresaOrigem = notaFiscal.Empresa;
                    result.RevendaOrigem = notaFiscal.Revenda;

                    var requestResult = new FatMovimentoCapaRequest
                    {
                        Empresa = result.EmpresaOrigem,
                        Revenda = result.RevendaOrigem,
                        NumeroNotaFiscal = result.RefNumero,
                        SerieNotaFiscal = result.RefSerie,
                        TipoTransacao = result.RefTransacao,
                        Contador = result.RefContador
                    };

                    var resultEx = new AtendimentoBalcaoModulo().GetNotaFiscalExistente(requestResult, true);

                    // The existence check compares the returned message text exactly. Any other
                    // message is taken as found.
                    if (resultEx.Mensagem == "Nota fiscal não encontrada")
                    {
                        throw new BeltaroException("Nota Fiscal importada não localizada!");
                    }
                }
                else
                {
                    result.ChaveAcesso = notaFiscal.NfeChaveAcesso;
                }

                result.Departamento = notaFiscal.Departamento;
                result.ValorBonificacao = notaFiscal.ValBonusVeiculo;

            if (request.SubTipoTransacaoInterno == 'D')
            {
                var fatOperacao = notaFiscal.Fatoperacao;
                var modelo = new FatMovimentoCapaModulo().VerificaSeNotaFiscalTemDevolucao(notaFiscal.Empresa, notaFiscal.Revenda, fatOperacao);
                // A value from VerificaSeNotaFiscalTemDevolucao means the origin operation already
                // has a return. The import is then refused with error 2518.
                if (modelo.HasValue)
                {
                    throw new BeltaroException($"[Erro 2518] A NF selecionada já foi devolvida pela NF de devolução {notaFiscal.NumeroNotaFiscal}");
                }
            }

            // Only 'S' turns the flag on. Any other value, null included, gives false.
            result.DescontarValorICMSDesoneradoNota = notaFiscal.IcmsdesoneradoDescontadonota == 'S';
            result.EncFinanceiros = notaFiscal.ValEncargosFinanceiros;
            result.BaseIcmsFsee = notaFiscal.BaseIcmsFsee;
            result.ValIcmFreteSeguro = notaFiscal.ValIcmFreteSeguro;
            result.ValIsentoFsee = notaFiscal.ValIsentoFsee;
            result.ValOutrosFsee = notaFiscal.ValOutrosFsee;
            result.DiferIcmsReduzFsee = notaFiscal.DiferIcmsReduzFsee;

            // Vehicles are read with the keys selected in the request plus the counter and
            // transaction type of the invoice found. DefineCamposDosVeiculos then writes the
            // per-vehicle data into the same result.
            var listVeiculos = ObterMovimentoVeiculoPelaNota(
                request.CodEmpresaSelecionada.Value,
                request.CodRevendaSelecionada.Value,
                request.NotaSelecionada.Value,
                request.SerieNotaSelecionada,
                notaFiscal.Contador,
                notaFiscal.TipoTransacao);

            DefineCamposDosVeiculos(listVeiculos, result, notaFiscal, request);

            return result;
        }

        /// <summary>
        /// A return needs DataSaidaNf. Every subtype needs a non-zero note number and a non-empty
        /// series.
        /// </summary>
        private void ValidaParametrosSelecionadosImportacaoNotaFiscal(ImportarNotaFiscalRecebimentoVeiculosRequest request)
        {
            if (request.SubTipoTransacaoInterno == 'D')
            {
                // This throws when no date is present, asking for one to be entered.
                if (!request.DataSaidaNf.HasValue)
                {
                    throw new BeltaroException("Favor informar a Data Saída da N.F.");
                }
            }

            // One message names both fields, even when only one of them is missing.
            if (request.NotaSelecionada == 0 || string.IsNullOrEmpty(request.SerieNotaSelecionada))
            {
                throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "Nro Nota e Série Nota"));
            }
        }
    }
}
