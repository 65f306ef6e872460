/*
 * Validation steps for confirming receipt of vehicles from an invoice, kept as one part of a
 * partial class. Each check reads the request, and some also read dealer parameters or operation
 * info, then reports failure by throwing BeltaroException with a user-facing message. The first
 * rule that fails therefore stops the process. Dealer flags are enabled only by the character 'S'.
 * Some steps go beyond checking: the NCM step queries the database through DbContext, the
 * additional-data step can overwrite the entry date, and the last method writes ref outputs and
 * may update a contact.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral.Request;
using System;
using System.Linq;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Fabrica.Chrysler.Modulo;
using System.ServiceModel;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo : BaseModulo
    {
        /// <summary>
        /// Valida lotação de veículos
        /// </summary>
        private void ValidarLotacaoVeiculos(ConfirmarRecebimentoveiculosRequest request, VeiParametroGeralModel parametrosRevenda)
        {
            // Every vehicle on the invoice is checked, and an empty vehicle list passes without
            // any check.
            foreach (var veiculo in request.InformacoesNotaEVeiculos.VeiculosNota)
            {
                // Only 'S' enables the check, and any other value skips it; the flag does not
                // change inside the loop.
                if (parametrosRevenda.ObrigarLotacao == 'S')
                {
                    var modelModulo = new VeiModeloModulo();
                    // Seating capacity comes from the model registry, keyed by the invoice's model
                    // code, with a new module instance created for each vehicle.
                    var lotacao = modelModulo.Lotacao(veiculo.ModeloVeiculo);

                    // Zero and negative both count as not filled in, so a model registered with 0
                    // passengers blocks the receipt.
                    if (lotacao <= 0)
                    {
                        throw new BeltaroException(
                            $@"A parametrização de veículos obriga a informar o número de passageiros no arquivo xml da nota fiscal, mas esta 
                                      informação não foi preenchida no 'Cadastro de Modelos'. Por favor, acesse esta tela para preencher o numero de 
                                      passageiros do modelo [{veiculo.ModeloVeiculo}] e tente novamente ");
                    }
                }
            }
        }


        /// <summary>
        /// Valida empresa e revenda do veículo
        /// </summary>
        private void ValidarEmpresaRevendaVeiculos(ConfirmarRecebimentoveiculosRequest request)
        {
            foreach (var veiculo in request.InformacoesNotaEVeiculos.VeiculosNota)
            {
                // A vehicle whose empresa or revenda is 0 is skipped, so both must be non-zero for
                // the comparison to run.
                if ((veiculo.EmpresaVeiculo != 0) && (veiculo.RevendaVeiculo != 0))
                {
                    // A mismatch in either field is enough: a vehicle from 1.2 against a request
                    // for 1.3 throws.
                    if ((veiculo.EmpresaVeiculo != request.Empresa) || (veiculo.RevendaVeiculo != request.Revenda))
                    {
                        // The message shows the invoice's empresa and revenda, not the values on
                        // the vehicle.
                        throw new BeltaroException($@"Esta nota pertence a filial [
                                        {request.InformacoesNotaEVeiculos.EmpresaNota}.{request.InformacoesNotaEVeiculos.RevendaNota}]. 
                                        Efetue a entrada na revenda de origem.");
                    }
                }
            }
        }


        /// <summary>
        /// Valida nota fiscal
        /// </summary>
        private void ValidarNotaFiscal(ConfirmarRecebimentoveiculosRequest request)
        {
            // Both conditions apply only to non-complementary invoices, and a complementary
            // invoice never fails here. A non-complementary invoice is rejected if it is a
            // reversal adjustment, or if it has modality 2 without NfAjusta.
            if ((!request.NfComplementar && request.InformacoesNotaEVeiculos.AjusteEstorno) ||
                (!request.NfComplementar && (request.InformacoesNotaEVeiculos.Modalidade == 2
                    && !request.InformacoesNotaEVeiculos.NfAjusta)))
            {
                throw new BeltaroException("Nota Fiscal Não encontrada!\r\n Verificar Nota fiscal referenciada.");
            }
        }

        /// <summary>
        /// Valida os dados adicionais de cada veiculo
        /// </summary>
        private void ValidarDadosAdicionaisVeiculos(ConfirmarRecebimentoveiculosRequest request, OperacaoRecebimentoVeiculoModel infoOperacao, VeiParametroGeralModel parametrosRevenda)
        {
            foreach (var veiculo in request.InformacoesNotaEVeiculos.VeiculosNota)
            {
                // For the devolution subtype ('D') with no invoice series, both branches below
                // throw, so such a request never passes this point and the inner condition only
                // picks the message.
                if ((infoOperacao.SubtipoTransacao == 'D') && (string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.SerieNotafiscal)))
                {
                    // The "not informed" message is used only when the vehicle and the referenced
                    // access key are both empty and the invoice model is not "01".
                    if (string.IsNullOrEmpty(veiculo.Veiculo) && string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.RefChaveAcesso) && request.InformacoesNotaEVeiculos.ModeloNF != "01")
                    {
                        throw new BeltaroException("Nota Fiscal Não Informada!\r\n Verificar Nota fiscal referenciada.");
                    }
                    else
                    {
                        throw new BeltaroException("Para transação do tipo Devolução deve ser realizada a importação da nota fiscal de saída.");
                    }
                }

                //Verificar FC
                if (!VerificaFC(request.Empresa, request.Revenda, veiculo.Veiculo, request.PerguntaContatoENotaExistente))
                {
                    throw new BeltaroException("Operação abortada! \r\n Não foi confirmada a entrada do Veículo.");
                }

                //Validação do ncm
                if (parametrosRevenda.ObrigaNcmRecebVenda == 'S')
                {
                    // Runs only when the dealer requires an NCM, which must then exist and be
                    // allowed for vehicles.
                    this.ValidarNCM(veiculo.Ncm);
                }
                //Bloqueia data de entrada retroativa
                if (parametrosRevenda.BloquearDtaEntrada == 'S')
                {
                    // Replaces the request's entry date with the current local time, rewritten on
                    // each vehicle, so the last write wins.
                    request.InformacoesNotaEVeiculos.DataEntrada = DateTime.Now;
                }

                //Validar nedido de venda do veículo
                if ((parametrosRevenda.PedidoObrigatorio == 'S') &&
                    (infoOperacao.SubtipoTransacao == 'N') &&
                    (veiculo.NovoUsadoVeiculo == 'N') &&
                    (request.InformacoesNotaEVeiculos.FonteFornecedor == 0) &&
                    (string.IsNullOrEmpty(veiculo.PedidoFabricaVeiculo)) &&
                    (veiculo.PedidoVeiculo == null))
                {
                    // An order is demanded only for new vehicles on a new-subtype operation from
                    // supplier source 0, when neither a factory order nor a dealer order is
                    // present.
                    throw new BeltaroException("Número do Pedido deve ser informado");
                }
            }
        }

        private void ValidarNCM(long? ncm)
        {
            // A null NCM is rejected before any query is made.
            if (ncm is null)
            {
                throw new BeltaroException("É necessário informar o NCM para continuar a operação.");
            }
            // Matches the classification code and accepts only usage 'V' or 'A', with the NCM
            // bound as a parameter.
            var sql = "select CLASSIFICACAO from PEC_CLASS_FISCAL where CLASSIFICACAO = :ncm and UTILIZACAO_NCM  in ('V', 'A')";
            var validacao = this.DbContext.Obter<string>(sql, new { ncm });
            // A null or empty result means no matching row was found.
            if (string.IsNullOrEmpty(validacao))
            {
                throw new BeltaroException($"NCM: {ncm} não cadastrado ou não pode ser utilizado para veículo");
            }
        }

        private void ValidarJustificativaParaNotaestorno(ConfirmarRecebimentoveiculosRequest request)
        {
            // A reversal adjustment needs a non-empty justification in ObsAlterada.
            if (request.InformacoesNotaEVeiculos.AjusteEstorno && string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.ObsAlterada))
            {
                throw new BeltaroException("Necessario informar uma justificativa para a geração da nota de Ajuste de Estorno!");
            }
        }

        /// <summary>
        /// Atualiza contato, se NF for cancelamento indevido
        /// </summary>
        private void AtualizarContatoCancelamentoIndevido(ConfirmarRecebimentoveiculosRequest request, ref char? contatoCancelIndevida, ref char nfRefNotaCancel)
        {
            // Always reset to null, so the caller's value is discarded and null is what gets
            // passed on below.
            contatoCancelIndevida = null;
            // The boolean becomes an 'S'/'N' flag and is written back through ref even when no
            // contact is updated.
            nfRefNotaCancel = (request.InformacoesNotaEVeiculos.NfRefNotaCancel) ? 'S' : 'N';

            // The contact is updated only for a positive contact id, and otherwise only the ref
            // outputs change.
            if (request.InformacoesNotaEVeiculos.Contato > 0)
            {
                var cacContatoModule = new MelveLin.CRM.Modulo.CacContatoModulo();
                cacContatoModule.AtualizaContatoCancelIndevido(nfRefNotaCancel, contatoCancelIndevida, request.Empresa, request.Revenda, request.InformacoesNotaEVeiculos.Contato);
            }
        }
    }
}
